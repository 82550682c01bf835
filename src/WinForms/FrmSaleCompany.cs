/*
 * Builds a per-customer sales profit report from data fetched from the HTTP server, shown as a
 * list with a totals row beside a pie chart of sales amounts. The constructor fills the date
 * range, product and source filters. LoadData copies the filter values into fields and starts a
 * background worker whose DoWork posts them to the server. The completion handler parses, rounds
 * and sorts the rows by amount, then bindList fills the list and calls ShowFlashChart. Print,
 * Excel export and the detail dialog all read the shared list, the list view rows or the copied
 * filter fields, so they only show data after a load has finished.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Web;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using FastReport;
using FastReport.Data;
using ZedGraph;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 销售利润统计（按客户）
    /// </summary>
    public partial class FrmSaleCompany : Form
    {

        /// <summary>
        /// Owning main form; it is told to show its previous form when this one closes.
        /// </summary>
        private Main parent;
        private bool isRefresh = false;
        private ImageList smallIconList = new System.Windows.Forms.ImageList();
        /// <summary>
        /// Rows from the last successful load, sorted by descending TotalMoney; null until the
        /// first load completes.
        /// </summary>
        private List<SaleStats> list;
        /// <summary>
        /// Product id, range and source captured in LoadData so the worker thread never reads
        /// controls, and reused by ShowDetail so the detail dialog matches the loaded data.
        /// </summary>
        private int ItemId;
        private DateTime DateBegin;
        private DateTime DateEnd;
        public string Source = string.Empty;
        /// <summary>
        /// When true, cost and profit cells in both data rows and the totals row are replaced by
        /// asterisks.
        /// </summary>
        private bool stopcost = false;//隐藏成本数据
        public FrmSaleCompany(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();

            // The start defaults to the first day of the month before the system time.
            txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.AddMonths(-1).ToString("yyyy-MM-01"));
            // Taking the first day of the current month and stepping back one day gives the last
            // day of the previous month, so the default range covers that whole month.
            txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-01")).AddDays(-1);
            // The product list starts with a placeholder whose ItemId is 0, which LoadData sends
            // when no product is chosen.
            cmbProduct.DataSource = GetProducts(AppCache.ProductList);
            cmbProduct.DisplayMember = "Name";
            cmbProduct.ValueMember = "ItemId";
            cmbOrigin.Items.Clear();
            // Index 0 stands for all sources; LoadData sends an empty source for it.
            cmbOrigin.Items.Add("--全部来源--");
            cmbOrigin.Items.Add("实体店");

            if (AppCache.TaobaoStatusList != null)
            {
                foreach (var n in AppCache.TaobaoStatusList)
                {
                    // A known three-character prefix such as "JD:" is removed and replaced by a
                    // channel label, so "JD:abc" becomes the JD label followed by "abc".
                    if (n.Nick.StartsWith("JD:"))
                    {
                        cmbOrigin.Items.Add("京东网店:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("AL:"))
                    {
                        cmbOrigin.Items.Add("阿里巴巴:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("AS:"))
                    {
                        cmbOrigin.Items.Add("阿里淘工厂:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("WD:"))
                    {
                        cmbOrigin.Items.Add("微店网店:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("YZ:"))
                    {
                        cmbOrigin.Items.Add("有赞网店:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("ZH:"))
                    {
                        cmbOrigin.Items.Add("折800商城:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("PD:"))
                    {
                        cmbOrigin.Items.Add("拼多多:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("DY:"))
                    {
                        cmbOrigin.Items.Add("抖音:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("KS:"))
                    {
                        cmbOrigin.Items.Add("快手:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("HS:"))
                    {
                        cmbOrigin.Items.Add("小红书:" + n.Nick.Remove(0, 3));
                    }
                    else if (n.Nick.StartsWith("WX:"))
                    {
                        cmbOrigin.Items.Add("微信小店:" + n.Nick.Remove(0, 3));
                    }
                    else
                    {
                        // Any nick without a recognised prefix is kept whole under the Taobao
                        // label.
                        cmbOrigin.Items.Add("淘宝网店:" + n.Nick);
                    }
                }
            }
            // The item text itself, not an index, becomes the source filter, so the labels built
            // here are exactly what the server receives.
            cmbOrigin.Items.Add("其他网店");
            cmbOrigin.SelectedIndex = 0;
            // When this check passes, cost figures are masked for the whole life of the form.
            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }
        }

        /// <summary>
        /// Returns a new list holding the ItemId 0 placeholder followed only by products whose
        /// Enable value is the string "1"; the input list is not changed.
        /// </summary>
        private List<Evmenia.DranoNo.DataProviders.Entities.Product> GetProducts(List<Evmenia.DranoNo.DataProviders.Entities.Product> list)
        {
            List<Evmenia.DranoNo.DataProviders.Entities.Product> result = new List<Evmenia.DranoNo.DataProviders.Entities.Product>();

            Evmenia.DranoNo.DataProviders.Entities.Product all = new Evmenia.DranoNo.DataProviders.Entities.Product();
            all.ItemId = 0;
            all.Name = "--请选择--";
            result.Add(all);

            foreach (Evmenia.DranoNo.DataProviders.Entities.Product info in list)
            {
                if (info.Enable.Equals("1"))
                {
                    result.Add(info);
                }
            }
            return result;
        }

        private void FrmSaleCompany_Load(object sender, EventArgs e)
        {
            // An image list 1 pixel wide and 20 high gives the list view rows a 20-pixel height
            // without showing any visible icon.
            smallIconList.ImageSize = new Size(1, 20);
            listview1.SmallImageList = smallIconList;
        }

        private void FrmSaleCompany_Shown(object sender, EventArgs e)
        {
            // Asks for a date range before any data is loaded; if the dialog is cancelled nothing
            // is fetched and the list stays empty.
            DlgSelectDate dlg = new DlgSelectDate();
            dlg.DateBegin = txtDateBeign.Value;
            dlg.DateEnd = txtDateEnd.Value;
            dlg.DateFormat = "yyyy-MM-dd";
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                txtDateBeign.Value = dlg.DateBegin;
                txtDateEnd.Value = dlg.DateEnd;
                this.LoadData();
            }
        }

        /// <summary>
        /// Shows the wait indicator, captures the filters on the UI thread, then starts the request
        /// on a worker thread. The indicator is cleared in the completion handler.
        /// </summary>
        public void LoadData()
        {
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            // The placeholder product yields 0, which means no product filter.
            this.ItemId = cmbProduct.SelectedItem == null ? 0 : int.Parse(cmbProduct.SelectedValue.ToString());
            this.DateBegin = txtDateBeign.Value;
            // The end is moved to 23:59:59 of the chosen day so the whole last day is included.
            this.DateEnd = Utility.ParseDateTime(txtDateEnd.Value.ToString("yyyy-MM-dd 23:59:59"));
            if (cmbOrigin.SelectedIndex > 0)
            {
                this.Source =cmbOrigin.SelectedItem.ToString();
            }
            else
            {
                this.Source = string.Empty;
            }
            worker.RunWorkerAsync();
        }

        private void bindList()
        {
            // Slots follow the list columns after the name: quantity, amount, cost, freight, tax,
            // gross profit, rate, profit, freight cost, and profit including freight.
            Decimal[] total = new Decimal[10];

            listview1.Items.Clear();
            foreach (SaleStats data in list)
            {
                // The line-number argument is not used by BuildListItem, so the first cell is
                // always the customer name.
                listview1.Items.Add(this.BuildListItem((listview1.Items.Count + 1).ToString(), data));
                total[0] += data.TotalNum;
                total[1] += data.TotalMoney;
                total[2] += data.TotalCost;
                total[3] += data.Freight;
                total[4] += data.Taxes;
                total[5] += data.GrossProfit;
                // This slot collects a sum of rates that is replaced below, because rates cannot
                // be added across rows.
                total[6] += data.GrossProfitRate;
                total[7] += data.Profit;
                total[8] += data.FreightCost;
                // Profit including freight is profit plus freight charged minus freight cost, e.g.
                // 100 + 20 - 15 = 105.
                total[9] += (data.Profit + data.Freight - data.FreightCost);
            }
            if (list.Count > 0 && total[1] > 0)
            {
                // The overall rate is total gross profit divided by total sales, e.g. 250 / 1000 =
                // 0.25, rounded to three places; it is zero when there are no rows or sales are
                // not positive, which also avoids dividing by zero.
                total[6] = Math.Round(total[5] / total[1], 3);
            }
            else
            {
                total[6] = 0;
            }

            if (stopcost)
            {
                // The totals row is labelled "合计"; ShowDetail relies on this text to ignore it.
                listview1.Items.Add(new ListViewItem(new string[] { "合计", total[0].ToString("0.###"), total[1].ToString("0.##"), "*****", total[3].ToString("0.##"), total[4].ToString("0.##"), "*****", "*****", "*****", "*****", "*****" }));
            }
            else
            {
                listview1.Items.Add(new ListViewItem(new string[] { "合计", total[0].ToString("0.###"), total[1].ToString("0.##"), total[2].ToString("0.##"), total[3].ToString("0.##"), total[4].ToString("0.##"), total[5].ToString("0.##"), total[6].ToString("0.##"), total[7].ToString("0.##"), total[8].ToString("0.##"), total[9].ToString("0.##") }));
            }
            if (isRefresh)
            {
                isRefresh = false;
            }
            // The chart is redrawn from the same sorted list after every load.
            this.ShowFlashChart();
            timer1.Enabled = true;
        }

        /// <summary>
        /// Builds one row in column order and stores the source SaleStats in Tag. Quantity keeps up
        /// to three decimals and money up to two, with trailing zeros dropped.
        /// </summary>
        private ListViewItem BuildListItem(string linenum, SaleStats data)
        {
            ListViewItem item = null;
            if (stopcost)
            {
                item = new ListViewItem(new string[] { data.DateRate, data.TotalNum.ToString("0.###"), data.TotalMoney.ToString("0.##"), "*****", data.Freight.ToString("0.##"), data.Taxes.ToString("0.##"), "*****", "*****", "*****", "*****", "*****" });
            }
            else
            {
                // The last column is computed here in the same way as the totals row computes it.
                item = new ListViewItem(new string[] { data.DateRate, data.TotalNum.ToString("0.###"), data.TotalMoney.ToString("0.##"), data.TotalCost.ToString("0.##"), data.Freight.ToString("0.##"), data.Taxes.ToString("0.##"), data.GrossProfit.ToString("0.##"), data.GrossProfitRate.ToString("0.##"), data.Profit.ToString("0.##"), data.FreightCost.ToString("0.##"), (data.Profit + data.Freight - data.FreightCost).ToString("0.##") });
            }           
            item.Tag = data;
            return item;
        }

        /// <summary>
        /// 显示金额比例饼图
        /// </summary>
        private void ShowFlashChart()
        {
            zg1.Visible = true;
            GraphPane myPane = zg1.GraphPane;

            // Existing slices are cleared so that repeated loads do not pile up on the chart.
            myPane.CurveList.Clear();
            myPane.Title.Text = "金额比例";
            myPane.Fill = new ZedGraph.Fill(Color.White);
            myPane.Legend.FontSpec.Size = 14f;

            List<String> keys = new List<String>();
            List<Decimal> vals = new List<Decimal>();
            // Because the list is sorted by descending amount, the first nine customers get their
            // own slices and every later customer is merged into one "其他" slice, so at most ten
            // slices are drawn and the ten colours always suffice. With 12 customers, the slice at
            // index 9 holds the sum of customers 10, 11 and 12.
            for (int i = 0; i < list.Count; i++)
            {
                if (i < 9)
                {
                    keys.Add(list[i].DateRate);
                    vals.Add(list[i].TotalMoney);
                }
                else
                {
                    // The first customer past the ninth creates the tenth slice; every later one
                    // adds its amount to that slice at index 9.
                    if (keys.Count< 10) {
                        keys.Add("其他");
                        vals.Add(list[i].TotalMoney);
                    }
                    else
                    {
                        vals[9] += list[i].TotalMoney;
                    }
                }
            }
            Color[] colors = new Color[10] { Color.FromArgb(245, 55, 50), Color.FromArgb(5, 124, 251), Color.FromArgb(55, 55, 160), Color.FromArgb(201, 27, 138), Color.FromArgb(26, 133, 93), Color.FromArgb(251, 251, 5), Color.FromArgb(134, 9, 137), Color.FromArgb(235, 150, 24), Color.FromArgb(53, 159, 151), Color.FromArgb(159, 208, 53) };
            for (int i=0;i< keys.Count;i++)
            {
                PieItem curve1 = myPane.AddPieSlice((double)vals[i], colors[i], 0, keys[i]);
                curve1.LabelDetail.FontSpec.Size = 14f;
            }
             
            zg1.IsShowPointValues = true;
            // The chart is resized before AxisChange so the layout is computed for the final
            // width.
            this.SetSize();
            zg1.AxisChange();
            zg1.Invalidate();
        }

        /// <summary>
        /// Compares right to left, giving a descending sort by TotalMoney.
        /// </summary>
        private int moneyComparison(SaleStats l, SaleStats r)
        {
            return r.TotalMoney.CompareTo(l.TotalMoney);
        }

        private void SetSize()
        {
            // Only the width follows the split panel; the chart keeps the height it has.
            zg1.Size = new System.Drawing.Size(splitContainer1.Panel2.ClientRectangle.Width, zg1.Height);
        }
              

        private void splitContainer1_Panel2_Resize(object sender, EventArgs e)
        {
            SetSize();
        }

        #region 页面初始化后台线程
        /// <summary>
        /// Runs on the worker thread and reads only the fields captured in LoadData. The raw
        /// response text and HTTP status are passed to the completion handler through e.Result, and
        /// the request timeout is set to 300000 milliseconds.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            wc.Timeout = 300000;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "SaleCompanyReport");
            nvc.Add("param1", DateBegin.ToString("yyyy-MM-dd"));
            // The end date is sent formatted to 23:59:59 of its day, matching the field set in
            // LoadData.
            nvc.Add("param2", DateEnd.ToString("yyyy-MM-dd 23:59:59"));
            nvc.Add("param3", ItemId.ToString());
            nvc.Add("param4", this.Source);
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running; in that case the result
            // is dropped before any control is touched.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;

            // An OK status can still carry an error body, so the text is checked for an error
            // before it is parsed as rows.
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    list = SaleStats.ParseJSONArray(result.Text);
                    foreach (SaleStats info in list)
                    {
                        // Values are rounded to two decimals before summing and display, so the
                        // totals row adds the rounded figures.
                        info.TotalCost = Math.Round(info.TotalCost, 2);
                        info.Freight = Math.Round(info.Freight, 2);
                        info.GrossProfit = Math.Round(info.GrossProfit, 2);
                        info.Taxes = Math.Round(info.Taxes, 2);
                        info.TotalMoney = Math.Round(info.TotalMoney, 2);
                        info.TotalNum = Math.Round(info.TotalNum, 2);
                        info.Profit = Math.Round(info.Profit, 2);
                    }
                    // Sorting must come before bindList because the pie chart groups everything
                    // after the first nine rows.
                    list.Sort(new System.Comparison<SaleStats>(moneyComparison));
                    this.bindList();
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                error = Utility.ParseError(result.Status);
                Utility.ShowError(error);
            }
        }

        #endregion

        #region 窗体事件绑定

        private void FrmSaleCompany_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing this form, including through the Back button, returns the main window to the
            // form shown before it.
            parent.ShowLastForm();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // The data is reloaded with the filters currently in the controls.
            LoadData();
            isRefresh = true;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // If no product is chosen, the placeholder is selected so that LoadData reads 0.
            if (cmbProduct.SelectedIndex < 0)
            {
                cmbProduct.SelectedIndex = 0;
            }
            LoadData();
        }
        #endregion

        private void btnPrint_Click(object sender, EventArgs e)
        {
            Report report = new Report();
            // The report template is read from the Reports folder under the application start-up
            // path; if it is missing, a message is shown and no report is built.
            string filename = Application.StartupPath + "/Reports/rptSalePerformance.frx";
            if (!File.Exists(filename))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(filename);
            // The title uses the date pickers' display text, which may differ from the range of
            // the last load if the pickers were changed since then.
            String reportTitle = "销售利润-按客户统计报表 " + txtDateBeign.Text + "至" + txtDateEnd.Text; 
            FastReport.Data.Parameter pr = new FastReport.Data.Parameter("ReportTitle");
            pr.Value = reportTitle;
            report.Parameters.Add(pr);

            // The loaded rows are handed to the template under the data source name "Products".
            // The report is disposed in finally whether or not showing it throws.
            report.RegisterData(list, "Products");
            try
            {
                report.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally {
                report.Dispose();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer turns itself off on its first tick, 500 milliseconds after bindList
            // enables it.
            timer1.Enabled = false;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.help.example/help/report.htm");
        }

        /// <summary>
        /// Exports exactly what the list view shows, the totals row included. A bundled empty
        /// workbook is first written to the chosen path, then a table is built with the first
        /// column as text and every other column as double, and the table is written into that
        /// file.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel文件|*.xls;*.xlsx";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".xls";
            dlg.FileName = "销售利润(按客户)_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            dlg.CheckPathExists = true;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                string filename = dlg.FileName;
                // If the template cannot be written to the path, nothing further happens and no
                // message is shown.
                if (Utility.SaveResourceToFile(Resources.oledb_empty, filename))
                {
                    dlg.Dispose();
                    DataSet ds = new DataSet();
                    ds.Tables.Add("销售统计_按客户");
                    for (int c = 0; c < listview1.Columns.Count; c++)
                    {
                        if (c == 0)
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[c].Text);
                        }
                        else
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[c].Text, typeof(double));
                        }
                    }
                    for (int i = 0; i < listview1.Items.Count; i++)
                    {
                        object[] oValue = new object[listview1.Columns.Count];
                        for (int c = 0; c < listview1.Columns.Count; c++)
                        {
                            if (c == 0)
                            {
                                oValue[c] = listview1.Items[i].SubItems[c].Text;
                            }
                            else
                            {
                                // Cell text is parsed back into numbers here, including any masked
                                // cells.
                                oValue[c] = Utility.ParseDouble(listview1.Items[i].SubItems[c].Text);
                            }
                        }
                        ds.Tables[0].Rows.Add(oValue);
                    }
                    try
                    {   
                        ExcelManager.ExportExcelWithMyXls(ds, filename);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally {
                        ds.Dispose();
                    }
                }
            }          
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            this.ShowDetail();
        }

        /// <summary>
        /// Opens the detail dialog for the selected customer with the product, range and source of
        /// the last load, not the current control values. The totals row is ignored, and an empty
        /// customer name is sent as "[Empty]".
        /// </summary>
        private void ShowDetail()
        {
            if (listview1.SelectedItems.Count > 0)
            {
                if (!listview1.SelectedItems[0].SubItems[0].Text.Equals("合计"))
                {
                    DlgSaleStatsDetail dlg = new DlgSaleStatsDetail();
                    dlg.ItemId = this.ItemId;
                    dlg.DateBegin = DateBegin;
                    dlg.DateEnd = DateEnd;
                    dlg.Company = listview1.SelectedItems[0].SubItems[0].Text;
                    if (dlg.Company.Length <= 0)
                    {
                        dlg.Company = "[Empty]";
                    }
                    // The source is passed only when a specific source was chosen; for all sources
                    // the dialog keeps its own default.
                    if (!String.IsNullOrEmpty(Source))
                    {
                        dlg.Source = Source;
                    }
                    dlg.Title = "客户-" + dlg.Company;
                    dlg.ShowDialog(this);
                }
            }
            else
            {
                MessageBox.Show("要查看明细请先选定某一行记录");
            }
        }
       
        /// <summary>
        /// Double-clicking a row opens the same detail view as the toolbar button.
        /// </summary>
        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            this.ShowDetail();
        }
    }
}
