/*
 * Shows sales figures grouped by day or by month over a date range, filtered by product,
 * warehouse, customer and source, as a grid with a total row and as a two-curve chart. LoadData
 * snapshots the date pickers into fields and starts a BackgroundWorker that posts the filters to
 * the HTTP server. The completion handler parses the JSON into the shared list, rounds it and
 * calls bindList, which fills the ListView and then redraws the ZedGraph chart from the same list.
 * Printing and the detail dialog also read that list or the grid rows. When the stopcost flag is
 * set, cost and profit cells are shown as asterisks.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Data.OleDb;
using Evmenia.DranoNo.DataProviders.Entities;
using System.IO;
using ZedGraph;
using Label = System.Windows.Forms.Label;
using Evmenia.DranoNo.Windows.Entities;
using System.Web;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmSaleStats : Form
    {
        /// <summary>
        /// Owning main form; FormClosed calls its ShowLastForm.
        /// </summary>
        private Main parent;
        /// <summary>
        /// Set by the refresh button after LoadData starts; bindList clears it when the reloaded
        /// data is bound.
        /// </summary>
        private bool isRefresh;

        /// <summary>
        /// Given a 1×20 image size in the Load handler so ListView rows are 20 pixels tall; it
        /// holds no images.
        /// </summary>
        private ImageList smallIconList = new ImageList();

        /// <summary>
        /// Product and warehouse ids recorded after a successful load; ShowDetail passes them to
        /// the detail dialog. Zero comes from the placeholder entry.
        /// </summary>
        private int ItemId;
        private int WarehouseId;
        /// <summary>
        /// 30 means monthly grouping; the constructor and chart treat any other value as daily,
        /// ShowDetail tests for 1 as daily, and the value is sent to the server as param6.
        /// </summary>
        private int dateRate = 1;
        /// <summary>
        /// Snapshots of the date pickers taken in LoadData, so the worker thread never touches the
        /// controls. ShowDetail uses them to clamp month ranges.
        /// </summary>
        private DateTime dateBeign = AppCache.SystemTime;
        private DateTime dateEnd = AppCache.SystemTime;
        /// <summary>
        /// Rows of the last successful query, already rounded; null until the first load completes.
        /// </summary>
        private List<SaleStats> list;
        /// <summary>
        /// When true, rows and totals hide cost and profit figures behind "*****".
        /// </summary>
        private bool stopcost = false;

        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton btnHelp;
        private ToolStripButton btnRefresh;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnBack;
        private Panel panel1;
        protected DateTimePicker txtDateBeign;
        protected Label label4;
        protected DateTimePicker txtDateEnd;
        private ToolStripButton btnPrint;
        private Label label1;
        private ComboBox cmbProduct;
        private Label label2;
        private SplitContainer splitContainer1;
        private ListView listview1;
        private ColumnHeader colName;
        private ColumnHeader colNum;
        private ColumnHeader colMoney;
        private ColumnHeader colCost;
        private ColumnHeader colTax;
        private ColumnHeader colGrossProfit;
        private ColumnHeader colGrossProfitRate;
        private ColumnHeader colProfit;
        private Timer timer1;
        private ColumnHeader colFreight;
        private ToolStripDropDownButton ddlExport;
        private ToolStripMenuItem btnExportToExcel;
        protected ComboBox cmbWareHouse;
        protected Label label3;
        private ToolStripButton toolStripButton1;
        protected MyControl.CompanyCombox cmbCompany;
        protected Label label8;
        private ColumnHeader colFreightCost;
        private ColumnHeader colFreightProfit;
        private Button btnSearch;
        protected ComboBox cmbOrigin;
        protected Label labOrigin;
        private ZedGraphControl zg1;

        /// <summary>
        /// Sets the window title suffix, the first column caption and the default start date from
        /// the grouping mode, then fills the filter combos.
        /// </summary>
        public FrmSaleStats(Main parentForm, int dateRate)
        {
            this.parent = parentForm;
            this.dateRate = dateRate;

            InitializeComponent();

            // Monthly starts at January 1 of the current system year, daily at the first of the
            // current month.
            if (dateRate == 30)
            {
                //月
                txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.ToString("yyyy-01-01"));
                this.Text += " - 按月";
                listview1.Columns[0].Text = "月份";
            }
            else
            {
                //日
                this.Text += " - 按日";
                listview1.Columns[0].Text = "日期";
                txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.ToString("yyyy-MM-01"));
            }

            // The end time is 23:59:59 so the whole current day is inside the range.
            txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-dd 23:59:59"));
            // Each combo gets a placeholder with id 0 at index 0. LoadData sends that id as "0",
            // the same value it sends when nothing is selected.
            cmbProduct.DataSource = GetProducts(AppCache.ProductList);
            cmbProduct.DisplayMember = "Name";
            cmbProduct.ValueMember = "ItemId";

            cmbWareHouse.DataSource = GetWareHouses(AppCache.WareHouseList);
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            // Index 0 means all sources and makes LoadData omit the Source field. Any other
            // entry's display text is itself sent as Source and passed to the detail dialog, so
            // these labels are the filter values.
            cmbOrigin.Items.Clear();
            cmbOrigin.Items.Add("--全部来源--");
            cmbOrigin.Items.Add("实体店");
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus entity in AppCache.TaobaoStatusList)
                {
                    // A known three-character prefix on the nick is removed and replaced by a
                    // channel label; a nick with no known prefix is kept whole under the default
                    // shop label.
                    if (entity.Nick.StartsWith("JD:"))
                        cmbOrigin.Items.Add("京东网店:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("AL:"))
                        cmbOrigin.Items.Add("阿里巴巴:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("AS:"))
                        cmbOrigin.Items.Add("阿里淘工厂:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("WD:"))
                        cmbOrigin.Items.Add("微店网店:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("YZ:"))
                        cmbOrigin.Items.Add("有赞网店:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("ZH:"))
                        cmbOrigin.Items.Add("折800商城:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("PD:"))
                        cmbOrigin.Items.Add("拼多多:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("DY:"))
                        cmbOrigin.Items.Add("抖音:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("KS:"))
                        cmbOrigin.Items.Add("快手:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("HS:"))
                        cmbOrigin.Items.Add("小红书:" + entity.Nick.Remove(0, 3));
                    else if (entity.Nick.StartsWith("WX:"))
                        cmbOrigin.Items.Add("微信小店:" + entity.Nick.Remove(0, 3));
                    else
                        cmbOrigin.Items.Add("淘宝网店:" + entity.Nick);
                }
            }
            // A fixed entry added after all per-shop entries.
            cmbOrigin.Items.Add("其他网店");
            cmbOrigin.SelectedIndex = 0;

            // Turns on cost masking when this operation check passes; the flag is never cleared
            // afterwards.
            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }
        }

        /// <summary>
        /// Returns the placeholder followed by only the products whose Enable value equals "1", in
        /// their original order.
        /// </summary>
        private List<Product> GetProducts(List<Product> list)
        {
            List<Product> l = new List<Product>();
            Product placeholder = new Product();
            placeholder.ItemId = 0; placeholder.Name = "--请选择--";
            l.Add(placeholder);
            foreach (Product entity in list)
            {
                if (entity.Enable.Equals("1"))
                {
                    l.Add(entity);
                }
            }
            return l;
        }

        /// <summary>
        /// Unlike GetProducts, copies every warehouse with no filter, after the placeholder.
        /// </summary>
        private List<WareHouse> GetWareHouses(List<WareHouse> list)
        {
            List<WareHouse> l = new List<WareHouse>();
            WareHouse placeholder = new WareHouse();
            placeholder.WareHouseId = 0; placeholder.Name = "--请选择--";
            l.Add(placeholder);
            foreach (WareHouse entity in list)
            {
                l.Add(entity);
            }
            return l;
        }

        /// <summary>
        /// Sets the row height before the first query, which runs with the constructor's default
        /// filters.
        /// </summary>
        private void FrmSaleStats_Load(object sender, EventArgs e)
        {
            smallIconList.ImageSize = new Size(1, 20);
            listview1.SmallImageList = smallIconList;
            this.LoadData();
        }

        /// <summary>
        /// Each call shows the wait indicator and starts a new worker. The dates are copied to
        /// fields before RunWorkerAsync because DoWork reads them off the UI thread.
        /// </summary>
        public void LoadData()
        {
            Utility.ShowWait(this, null);
            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            this.dateBeign = txtDateBeign.Value;
            this.dateEnd = txtDateEnd.Value;
            // Argument order is product id, warehouse id, customer text with '*' replaced by the
            // full-width '＊', and source text or null for all sources. DoWork reads these by
            // index.
            requestListWorker.RunWorkerAsync(new string[]{(cmbProduct.SelectedItem == null)? "0": cmbProduct.SelectedValue.ToString(),   
                (cmbWareHouse.SelectedItem == null)? "0": cmbWareHouse.SelectedValue.ToString(),   
                cmbCompany.Text.Replace("*","＊"),
                (cmbOrigin.SelectedIndex <=0) ? null: cmbOrigin.SelectedItem.ToString()
            }); //传入参数，商品
        }
        /// <summary>
        /// total[k] accumulates the value shown in grid column k+1, so the total row lines up with
        /// the column order set in InitializeComponent.
        /// </summary>
        private void bindList()
        {
            decimal[] total = new decimal[10];

            listview1.Items.Clear();
            foreach (SaleStats data in list)
            {
                listview1.Items.Add(BuildListItem((this.listview1.Items.Count + 1).ToString(), data));

                total[0] += data.TotalNum;
                total[1] += data.TotalMoney;
                total[2] += data.TotalCost;
                total[3] += data.Freight;
                total[4] += data.Taxes;
                total[5] += data.GrossProfit;
                // The summed per-row rates are replaced below, because rates cannot be added.
                total[6] += data.GrossProfitRate;
                total[7] += data.Profit;
                total[8] += data.FreightCost;
                // Freight profit is profit plus freight charged minus freight cost, the same
                // formula BuildListItem uses per row.
                total[9] += data.Profit + data.Freight - data.FreightCost;
            }
            //合计求毛利率
            if ((list.Count > 0) && (total[1] > 0) && (Math.Abs(total[1] - total[3]) > 0))
            {//求合计的毛利率，明细的情况在DataProvider中处理了
                // Example: money 1000, freight 100 and gross profit 270 give 270 / 900 = 0.3. The
                // guard yields 0 when there are no rows, when money is not positive, or when money
                // equals freight, since the divisor would then be zero.
                total[6] = Math.Round(total[5] / (total[1] - total[3]), 3);
            }
            else
            {
                total[6] = 0;
            }
            // The masked total row still shows quantity, money, freight and taxes; its 11 cells
            // match the 11 columns.
            if (stopcost)
            {
                listview1.Items.Add(new ListViewItem(new string[] { "合计", total[0].ToString("0.###"), 
                  total[1].ToString("0.##"),   "*****", total[3].ToString("0.##") ,
                  total[4].ToString("0.##"),  "*****", "*****", "*****", "*****", "*****" }));
            }
            else
            {
                listview1.Items.Add(new ListViewItem(new string[] { "合计", total[0].ToString("0.###"), 
                    total[1].ToString("0.##"),   total[2].ToString("0.##"),  total[3].ToString("0.##") ,
                    total[4].ToString("0.##"),  total[5].ToString("0.##"), total[6].ToString("0.##"),
                    total[7].ToString("0.##") , total[8].ToString("0.##"), total[9].ToString("0.##") }));
            }

            if (isRefresh)
            {
                isRefresh = false;
            }
            // The chart is redrawn only after a successful bind. timer1 runs once, because its
            // Tick handler disables it after the 500 ms interval.
            this.ShowFlashChart();
            timer1.Enabled = true;
        }

        /// <summary>
        /// Cells follow the column order given in InitializeComponent, not the display order.
        /// Example for the last cell: profit 50, freight 10 and freight cost 8 give 52. Tag keeps
        /// the source entity.
        /// </summary>
        private ListViewItem BuildListItem(string linenum, SaleStats data)
        {
            ListViewItem item = null;
            if (stopcost)
            {
                item = new ListViewItem(new string[] { 
                    data.DateRate, data.TotalNum.ToString("0.###"), data.TotalMoney.ToString("0.##"),  "*****" , data.Freight.ToString("0.##") ,
                    data.Taxes.ToString("0.##"),  "*****", "*****", "*****", "*****", "*****" });
            }
            else
            {
                item = new ListViewItem(new string[] { 
                    data.DateRate, data.TotalNum.ToString("0.###"), data.TotalMoney.ToString("0.##"),  data.TotalCost.ToString("0.##") , data.Freight.ToString("0.##") ,
                    data.Taxes.ToString("0.##"),  data.GrossProfit.ToString("0.##"), data.GrossProfitRate.ToString("0.##"),
                    data.Profit.ToString("0.##") , data.FreightCost.ToString("0.##"), (data.Profit + data.Freight - data.FreightCost).ToString("0.##") });
            }
            item.Tag = data;

            return item;
        }

        /// <summary>
        /// Plots quantity against the left Y axis and money against Y2, with row index i as the X
        /// value. The period labels are stored in pane.Tag for the axis formatter and the tooltip
        /// handler.
        /// </summary>
        private void ShowFlashChart()
        {
            this.zg1.Visible = true;
            GraphPane myPane = this.zg1.GraphPane;

            myPane.CurveList.Clear();
            myPane.Title.Text = string.Empty;
            myPane.XAxis.Title.Text = "";
            myPane.XAxis.Type = AxisType.DateAsOrdinal;
            myPane.YAxis.Title.Text = "数量";
            myPane.Y2Axis.Title.Text = "金额";

            string[] labels = new string[this.list.Count];
            PointPairList pcurveItemList = new PointPairList();
            PointPairList scurveItemList = new PointPairList();

            double maxNum = 0;
            double maxMoney = 0;
            for (int i = 0; i < this.list.Count; i++)
            {
                SaleStats entity = this.list[i];
                // Monthly keys keep what follows the first four characters, the month part that
                // ShowDetail also splits off. Daily keys drop the first five characters, so a
                // yyyy-MM-dd key becomes MM-dd.
                if (dateRate == 30)
                {
                    labels[i] = entity.DateRate.Substring(4);
                }
                else
                {
                    labels[i] = entity.DateRate.Substring(5);
                }
                pcurveItemList.Add((double)i, double.Parse(entity.TotalNum.ToString()));
                scurveItemList.Add((double)i, double.Parse(entity.TotalMoney.ToString()));
                // The maxima set the top of each axis below.
                if (double.Parse(entity.TotalNum.ToString()) > maxNum)
                {
                    maxNum = double.Parse(entity.TotalNum.ToString());
                }
                if (double.Parse(entity.TotalMoney.ToString()) > maxMoney)
                {
                    maxMoney = double.Parse(entity.TotalMoney.ToString());
                }
            }
            myPane.Tag = labels;
            LineItem numCurve = myPane.AddCurve("数量", pcurveItemList, System.Drawing.Color.Blue, SymbolType.None);     //横坐标键值数组,数量
            numCurve.Symbol.Fill = new Fill(Color.White);
            LineItem moneyCurve = myPane.AddCurve("金额", scurveItemList, System.Drawing.Color.Red, SymbolType.None);       //横坐标键值数组，金额
            moneyCurve.Symbol.Fill = new Fill(Color.White);
            moneyCurve.IsY2Axis = true;

            myPane.XAxis.MajorGrid.IsVisible = true;
            myPane.XAxis.ScaleFormatEvent += new Axis.ScaleFormatHandler(XAxis_ScaleFormatEvent);

            //主纵坐标
            myPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Red;
            myPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Red;
            myPane.YAxis.MajorTic.IsOpposite = false;
            myPane.YAxis.MinorTic.IsOpposite = false;
            myPane.YAxis.MajorGrid.IsZeroLine = false;
            myPane.YAxis.Scale.Align = AlignP.Inside;
            myPane.YAxis.Scale.Min = 0;
            // Adds 10% headroom above the largest value; for example, a peak of 200 gives an axis
            // maximum of 220.
            myPane.YAxis.Scale.Max = maxNum + maxNum * 0.1;

            //副纵坐标
            myPane.Y2Axis.IsVisible = true;
            myPane.Y2Axis.Scale.FontSpec.FontColor = System.Drawing.Color.Blue;
            myPane.Y2Axis.Title.FontSpec.FontColor = System.Drawing.Color.Blue;
            myPane.Y2Axis.MajorTic.IsOpposite = false;
            myPane.Y2Axis.MinorTic.IsOpposite = false;
            myPane.Y2Axis.MajorGrid.IsVisible = true;
            myPane.Y2Axis.Scale.Align = AlignP.Inside;
            myPane.Y2Axis.Scale.Min = 0;
            myPane.Y2Axis.Scale.Max = maxMoney + maxMoney * 0.1;

            myPane.Chart.Fill = new Fill(Color.White, Color.LightGray, 45.0f);

            // Scroll ranges follow the data automatically, and point values are shown on hover
            // through MyPointValueHandler.
            this.zg1.IsShowHScrollBar = true;
            this.zg1.IsShowVScrollBar = true;
            this.zg1.IsAutoScrollRange = true;
            this.zg1.IsScrollY2 = true;
            this.zg1.IsShowPointValues = true;
            this.zg1.PointValueEvent += new ZedGraph.ZedGraphControl.PointValueHandler(this.MyPointValueHandler);
            // The width is set before AxisChange so the scales are laid out for the final size;
            // Invalidate then repaints.
            this.SetSize();
            this.zg1.AxisChange();
            this.zg1.Invalidate();
        }

        /// <summary>
        /// Tooltip of a chart point: its date label, the curve name and the value.
        /// </summary>
        string MyPointValueHandler(ZedGraphControl control, GraphPane pane, CurveItem curve, int iPt)
        {
            string[] labels = pane.Tag as string[];
            // Falls back to an empty label when the tag holds no labels or the index is past the
            // end; the value is formatted with up to two decimals.
            string label = labels != null && iPt < labels.Length ? labels[iPt] : string.Empty;
            return label + " " + curve.Label.Text + "：" + curve[iPt].Y.ToString("0.##");
        }

        string XAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // Scale value 1 maps to labels[0]. Values outside the label range, such as ticks
            // beyond the data, get empty text.
            int i = (int)(val - 1);
            string[] labels = pane.Tag as string[];
            if (i >= 0 && i < labels.Length)
            {
                return labels[i];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only the width follows Panel2; the height keeps its designer value. The Panel2 resize
        /// handler calls this again to keep the width in sync.
        /// </summary>
        private void SetSize()
        {
            this.zg1.Size = new Size(this.splitContainer1.Panel2.ClientRectangle.Width, this.zg1.Height);
        }

        private void splitContainer1_Panel2_Resize(object sender, EventArgs e)
        {
            this.SetSize();
        }

        /// <summary>
        /// Runs on a worker thread and uses only the argument array and the fields copied before
        /// the worker started.
        /// </summary>
        void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] param = e.Argument as string[];

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 300000; //设为5分钟
            NameValueCollection postData = new NameValueCollection();
            postData.Add("service", "StockService");
            postData.Add("action", "SaleStatsReportPlus");
            // Only the date part is sent, so the picker times, including the 23:59:59 end, do not
            // reach the server.
            postData.Add("param1", this.dateBeign.ToString("yyyy-MM-dd"));
            postData.Add("param2", this.dateEnd.ToString("yyyy-MM-dd"));
            postData.Add("param3", param[0]);//itemid
            postData.Add("param4", param[1]);//warehouse
            postData.Add("param5", param[2]);//往来单位
            postData.Add("param6", dateRate.ToString());//累计方式
            // Source is sent only when a specific origin was chosen; a null argument means all
            // sources.
            if (param[3] != null)
                postData.Add("Source", param[3]);//来源类型

            ResponseResult result = new ResponseResult();
            // Status and body are packed together so the UI-thread handler can tell a transport
            // failure from an error returned in the body.
            result.Text = client.Post(Utility.GetHttpServerAddress(), postData);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running; in that case the result
            // is dropped.
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);
            ResponseError error = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                // An OK status can still carry an error body; ParseError returns null only when
                // the text is data.
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    this.list = SaleStats.ParseJSONArray(result.Text);
                    foreach (SaleStats data in this.list)
                    {
                        // Figures are rounded to two decimals before binding, so the grid, the
                        // totals (sums of rounded values), the chart and the print all use the
                        // same rounded numbers.
                        data.TotalCost = Math.Round(data.TotalCost, 2);
                        data.Freight = Math.Round(data.Freight, 2);
                        data.FreightCost = Math.Round(data.FreightCost, 2);
                        data.GrossProfit = Math.Round(data.GrossProfit, 2);
                        data.Taxes = Math.Round(data.Taxes, 2);
                        data.TotalMoney = Math.Round(data.TotalMoney, 2);
                        data.TotalNum = Math.Round(data.TotalNum, 2);
                        data.Profit = Math.Round(data.Profit, 2);
                    }
                    this.bindList();
                    // Read from the combos after binding and kept for ShowDetail. The placeholder
                    // gives 0.
                    this.ItemId = (cmbProduct.SelectedItem == null) ? 0 : int.Parse(cmbProduct.SelectedValue.ToString());
                    this.WarehouseId = (cmbWareHouse.SelectedItem == null) ? 0 : int.Parse(cmbWareHouse.SelectedValue.ToString());
                }
                else
                    Utility.ShowError(error);
            }
            else
            {//出错
                // For a non-OK status, the error is built from the status code instead of the
                // body.
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        private void FrmSaleStats_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Returns control to the main form's previous view.
            parent.ShowLastForm();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.LoadData();
            // Set after LoadData returns. The completion handler runs later on the UI thread, so
            // bindList still sees the flag.
            isRefresh = true;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // A product typed without matching any item leaves SelectedIndex at -1; resetting it
            // to the placeholder makes the query run without a product filter.
            if (cmbProduct.SelectedIndex < 0)
            {//问题：选择条件全部为空的情况下点击查询没反应
                cmbProduct.SelectedIndex = 0;
            }
            this.LoadData();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            FastReport.Report report = new FastReport.Report();
            // The report layout is loaded from the Reports folder under the startup path; without
            // it, nothing is printed.
            string filename = Application.StartupPath + "/Reports/rptSaleStats.frx";
            if (!File.Exists(filename))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(filename);

            // The title uses the pickers' current text, which can differ from the range of the
            // loaded data if the pickers were changed after the query.
            string title = "销售利润统计报表 " + txtDateBeign.Text + "至" + txtDateEnd.Text;
            report.Parameters.Add(new FastReport.Data.Parameter("ReportTitle") { Value = title });
            // The caption for the period column follows the grouping mode.
            report.Parameters.Add(new FastReport.Data.Parameter("DataRate") { Value = (dateRate == 30) ? "月份" : "日期" });


            // The report's data source is named "Products" and is bound to the loaded rows, not to
            // the grid, so it has no total row or masking.
            report.RegisterData(this.list, "Products");
            try
            {
                report.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally
            {
                // The report is disposed whether or not display succeeded.
                report.Dispose();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // One-shot: the timer stops itself on its first tick.
            timer1.Enabled = false;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the help page in the browser through Utility.
            Utility.OpenWebUrl("http://www.inventory-help.example/help/report.htm");
        }

        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            fileDialog.AddExtension = true;
            fileDialog.DefaultExt = ".xls";
            fileDialog.FileName = "销售统计_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            fileDialog.CheckPathExists = true;

            if (fileDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string filename = fileDialog.FileName;

                // An empty workbook from the resources is first written to the chosen path; the
                // export runs only if that write succeeds.
                if (Utility.SaveResourceToFile(Resources.oledb_empty, filename))
                {
                    fileDialog.Dispose();

                    DataSet ds = new DataSet();
                    ds.Tables.Add("销售统计");
                    // Column 0 holds the period text; every other column is typed as double.
                    for (int i = 0; i < listview1.Columns.Count; i++)
                    {
                        if (i == 0)
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[i].Text);
                        }
                        else
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[i].Text, typeof(System.Double));
                        }
                    }

                    // Rows come from the grid, including the total row and any masked cells, so
                    // the exported numbers carry the grid's display rounding.
                    for (int i = 0; i < listview1.Items.Count; i++)
                    {
                        object[] items = new object[listview1.Columns.Count];
                        for (int j = 0; j < listview1.Columns.Count; j++)
                        {
                            if (j == 0)
                            {
                                items[j] = listview1.Items[i].SubItems[j].Text;
                            }
                            else
                            {
                                // The displayed strings are converted back to numbers through
                                // Utility.ParseDouble.
                                items[j] = Utility.ParseDouble(listview1.Items[i].SubItems[j].Text);
                            }
                        }
                        ds.Tables[0].Rows.Add(items);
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
                    finally
                    {
                        ds.Dispose();
                    }
                }
            }
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a row opens the same detail dialog as the toolbar button.
            this.ShowDetail();
        }

        private void ShowDetail()
        {
            if (listview1.SelectedItems.Count > 0)
            {
                // The total row has no period of its own, so selecting it does nothing.
                if (!listview1.SelectedItems[0].SubItems[0].Text.Equals("合计"))
                {
                    DlgSaleStatsDetail dlg = new DlgSaleStatsDetail();
                    dlg.ItemId = this.ItemId;
                    dlg.WarehouseId = this.WarehouseId;
                    string Text = listview1.SelectedItems[0].SubItems[0].Text;
                    // Daily rows cover the key date from midnight to 23:59:59.
                    if (dateRate == 1)
                    {
                        dlg.DateBegin = Utility.ParseDateTime(Text);
                        dlg.DateEnd = Utility.ParseDateTime(Text + " 23:59:59");
                        dlg.Title = "按天-" + listview1.SelectedItems[0].SubItems[0].Text;
                    }
                    else
                    {
                        // The monthly key is split into the first four characters for the year and
                        // the rest for the month, then rebuilt as the first day of that month at
                        // midnight.
                        string year = Text.Substring(0, 4);
                        string month = Text.Substring(4, Text.Length - 4);
                        dlg.DateBegin = Utility.ParseDateTime(string.Format("{0}-{1}-01 00:00:00", year, month));
                        // The first and last months can be partial. The end is one second before
                        // the next month, then clamped to the query end; the start is clamped to
                        // the query start.
                        dlg.DateEnd = dlg.DateBegin.AddMonths(1).AddSeconds(-1);
                        if ((dlg.DateBegin).CompareTo(dateBeign) < 0)
                        {
                            dlg.DateBegin = dateBeign;
                        }
                        if ((dlg.DateEnd).CompareTo(dateEnd) > 0)
                        {
                            dlg.DateEnd = dateEnd;
                        }
                        dlg.Title = "按月-" + listview1.SelectedItems[0].SubItems[0].Text;
                    }
                    // Customer and source filters are passed on so the detail matches the grid's
                    // query.
                    dlg.Company = cmbCompany.Text;
                    if (cmbOrigin.SelectedIndex > 0)
                    {
                        dlg.Source = cmbOrigin.SelectedItem.ToString();
                    }
                    // The row's quantity cell is handed to the dialog as a number.
                    dlg.TotalNum = Utility.ParseDouble(listview1.SelectedItems[0].SubItems[1].Text);
                    dlg.ShowDialog(this);
                }
            }
            else
            {
                MessageBox.Show("要查看明细请先选定某一行记录");
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            //查看销售统计明细
            this.ShowDetail();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the timer and the customer combo, which were created with it in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The order of listview1 columns in AddRange fixes the SubItem
        /// indices used by BuildListItem, bindList, export and ShowDetail; the DisplayIndex values
        /// only change the on-screen order, for example showing freight cost at position 5.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbOrigin = new System.Windows.Forms.ComboBox();
            this.labOrigin = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.cmbCompany = new Evmenia.DranoNo.Windows.WinForms.MyControl.CompanyCombox(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbProduct = new System.Windows.Forms.ComboBox();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listview1 = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colMoney = new System.Windows.Forms.ColumnHeader();
            this.colCost = new System.Windows.Forms.ColumnHeader();
            this.colFreight = new System.Windows.Forms.ColumnHeader();
            this.colTax = new System.Windows.Forms.ColumnHeader();
            this.colGrossProfit = new System.Windows.Forms.ColumnHeader();
            this.colGrossProfitRate = new System.Windows.Forms.ColumnHeader();
            this.colProfit = new System.Windows.Forms.ColumnHeader();
            this.colFreightCost = new System.Windows.Forms.ColumnHeader();
            this.colFreightProfit = new System.Windows.Forms.ColumnHeader();
            this.zg1 = new ZedGraph.ZedGraphControl();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPrint,
            this.ddlExport,
            this.toolStripButton1,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1848, 67);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnPrint
            // 
            this.btnPrint.Image = Resources.btn_print;
            this.btnPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnPrint.Size = new System.Drawing.Size(105, 64);
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnPrint.ToolTipText = "打印预览";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExportToExcel});
            this.ddlExport.Image = Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new System.Drawing.Size(98, 64);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // btnExportToExcel
            // 
            this.btnExportToExcel.Image = Resources.btn_excel;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new System.Drawing.Size(225, 32);
            this.btnExportToExcel.Text = "导出为Excel(&E)";
            this.btnExportToExcel.Click += new System.EventHandler(this.btnExportToExcel_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = Resources.icon_detail;
            this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.toolStripButton1.Size = new System.Drawing.Size(129, 64);
            this.toolStripButton1.Text = "明细表(&D)";
            this.toolStripButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton1.ToolTipText = "查看明细表";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 67);
            // 
            // btnBack
            // 
            this.btnBack.Image = Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new System.Drawing.Size(105, 64);
            this.btnBack.Text = "返回(&B)";
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBack.ToolTipText = "返回主界面";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = Resources.icon_Refresh_32;
            this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRefresh.Size = new System.Drawing.Size(106, 64);
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "刷新数据";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = Resources.icon_Help;
            this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnHelp.Size = new System.Drawing.Size(108, 64);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.cmbOrigin);
            this.panel1.Controls.Add(this.labOrigin);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Controls.Add(this.cmbCompany);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.cmbProduct);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 67);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1848, 114);
            this.panel1.TabIndex = 2;
            // 
            // cmbOrigin
            // 
            this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigin.FormattingEnabled = true;
            this.cmbOrigin.Location = new System.Drawing.Point(939, 12);
            this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbOrigin.Name = "cmbOrigin";
            this.cmbOrigin.Size = new System.Drawing.Size(300, 29);
            this.cmbOrigin.TabIndex = 18;
            // 
            // labOrigin
            // 
            this.labOrigin.AutoSize = true;
            this.labOrigin.BackColor = System.Drawing.Color.Transparent;
            this.labOrigin.Location = new System.Drawing.Point(875, 19);
            this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrigin.Name = "labOrigin";
            this.labOrigin.Size = new System.Drawing.Size(52, 21);
            this.labOrigin.TabIndex = 19;
            this.labOrigin.Text = "来源";
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSearch.Image = Resources.btn_search_161;
            this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearch.Location = new System.Drawing.Point(1292, 14);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnSearch.Size = new System.Drawing.Size(185, 75);
            this.btnSearch.TabIndex = 17;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // cmbCompany
            // 
            this.cmbCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbCompany.CompanyType = 1;
            this.cmbCompany.Location = new System.Drawing.Point(482, 12);
            this.cmbCompany.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(336, 29);
            this.cmbCompany.Sorted = true;
            this.cmbCompany.TabIndex = 16;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(416, 19);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(52, 21);
            this.label8.TabIndex = 15;
            this.label8.Text = "客户";
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(939, 61);
            this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(300, 29);
            this.cmbWareHouse.TabIndex = 14;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(875, 68);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 21);
            this.label3.TabIndex = 13;
            this.label3.Text = "仓库";
            // 
            // cmbProduct
            // 
            this.cmbProduct.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbProduct.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbProduct.FormattingEnabled = true;
            this.cmbProduct.Location = new System.Drawing.Point(482, 61);
            this.cmbProduct.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbProduct.Name = "cmbProduct";
            this.cmbProduct.Size = new System.Drawing.Size(336, 29);
            this.cmbProduct.TabIndex = 12;
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new System.Drawing.Point(141, 61);
            this.txtDateEnd.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(195, 31);
            this.txtDateEnd.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(105, 68);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 21);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.Location = new System.Drawing.Point(141, 14);
            this.txtDateBeign.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(195, 31);
            this.txtDateBeign.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(372, 68);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 21);
            this.label2.TabIndex = 11;
            this.label2.Text = "指定商品";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 21);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(126, 21);
            this.label1.TabIndex = 11;
            this.label1.Text = "日期范围 从";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 181);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.listview1);
            this.splitContainer1.Panel2.Controls.Add(this.zg1);
            this.splitContainer1.Panel2.Resize += new System.EventHandler(this.splitContainer1_Panel2_Resize);
            this.splitContainer1.Size = new System.Drawing.Size(1848, 739);
            this.splitContainer1.SplitterDistance = 1334;
            this.splitContainer1.SplitterWidth = 7;
            this.splitContainer1.TabIndex = 3;
            // 
            // listview1
            // 
            this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colNum,
            this.colMoney,
            this.colCost,
            this.colFreight,
            this.colTax,
            this.colGrossProfit,
            this.colGrossProfitRate,
            this.colProfit,
            this.colFreightCost,
            this.colFreightProfit});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 0);
            this.listview1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new System.Drawing.Size(1334, 739);
            this.listview1.TabIndex = 2;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            // 
            // colName
            // 
            this.colName.Text = "日期";
            this.colName.Width = 80;
            // 
            // colNum
            // 
            this.colNum.Text = "销售数量";
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Width = 70;
            // 
            // colMoney
            // 
            this.colMoney.Text = "销售金额(含运费)";
            this.colMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMoney.Width = 120;
            // 
            // colCost
            // 
            this.colCost.Text = "商品成本";
            this.colCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCost.Width = 70;
            // 
            // colFreight
            // 
            this.colFreight.Text = "收取运费";
            this.colFreight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreight.Width = 70;
            // 
            // colTax
            // 
            this.colTax.DisplayIndex = 6;
            this.colTax.Text = "税金";
            this.colTax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTax.Width = 45;
            // 
            // colGrossProfit
            // 
            this.colGrossProfit.DisplayIndex = 7;
            this.colGrossProfit.Text = "毛利";
            this.colGrossProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colGrossProfitRate
            // 
            this.colGrossProfitRate.DisplayIndex = 8;
            this.colGrossProfitRate.Text = "毛利率";
            this.colGrossProfitRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colGrossProfitRate.Width = 55;
            // 
            // colProfit
            // 
            this.colProfit.DisplayIndex = 9;
            this.colProfit.Text = "利润";
            this.colProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colProfit.Width = 70;
            // 
            // colFreightCost
            // 
            this.colFreightCost.DisplayIndex = 5;
            this.colFreightCost.Text = "运费成本";
            this.colFreightCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreightCost.Width = 70;
            // 
            // colFreightProfit
            // 
            this.colFreightProfit.Text = "含运费利润";
            this.colFreightProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreightProfit.Width = 80;
            // 
            // zg1
            // 
            this.zg1.Location = new System.Drawing.Point(0, 0);
            this.zg1.Margin = new System.Windows.Forms.Padding(11, 9, 11, 9);
            this.zg1.Name = "zg1";
            this.zg1.ScrollGrace = 0D;
            this.zg1.ScrollMaxX = 0D;
            this.zg1.ScrollMaxY = 0D;
            this.zg1.ScrollMaxY2 = 0D;
            this.zg1.ScrollMinX = 0D;
            this.zg1.ScrollMinY = 0D;
            this.zg1.ScrollMinY2 = 0D;
            this.zg1.Size = new System.Drawing.Size(367, 525);
            this.zg1.TabIndex = 9;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FrmSaleStats
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1848, 920);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.Name = "FrmSaleStats";
            this.Text = "销售统计报表 - ";
            this.Load += new System.EventHandler(this.FrmSaleStats_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmSaleStats_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
