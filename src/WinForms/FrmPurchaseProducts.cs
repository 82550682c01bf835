/*
 * Shows a purchase report grouped by product for a chosen date range, warehouse and person in
 * charge, fetched from the HTTP server and listed with a totals row. The form first asks for a
 * date range in a dialog when shown. LoadData then copies the filter controls into fields, and a
 * BackgroundWorker posts them as the StockService action. The completion handler, back on the UI
 * thread, turns the JSON into SaleProfitPlus rows, fills the product codes from AppCache and binds
 * the list. Print, Excel export, the detail dialog and product search all work from that list or
 * from the filters kept by the last query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmPurchaseProducts : Form
    {
        /// <summary>
        /// Main form that is told to show its previous form once this one closes.
        /// </summary>
        private Main parent;
        private ImageList smallIconList = new ImageList();
        /// <summary>
        /// Set by the refresh button and cleared by bindList once the reloaded rows are bound.
        /// </summary>
        private bool isRefresh;
        /// <summary>
        /// Rows from the last successful query; bindList renders them and the printed report is
        /// bound to them.
        /// </summary>
        private List<SaleProfitPlus> list;
        /// <summary>
        /// Filter values copied from the controls by LoadData so the worker thread never reads a
        /// control; after a successful load they also feed the detail dialog.
        /// </summary>
        private DateTime dateBegin;
        private DateTime dateEnd;
        /// <summary>
        /// Warehouse id as text; "0" matches the placeholder entry that GetWareHouses puts first.
        /// </summary>
        private string warehouseId = "0";
        private string master = String.Empty;
        /// <summary>
        /// Sent as "1" or "0" in param6 and passed on to the detail dialog.
        /// </summary>
        private bool splitComp;

        /// <summary>
        /// Created on the first Find click and kept in this field, so later clicks reuse the same
        /// dialog instance.
        /// </summary>
        private DlgSearch dlgSearch;

        public FrmPurchaseProducts(Main parentForm)
        {
            this.parent = parentForm;

            InitializeComponent();

            // Formatting as "yyyy-MM-01" and parsing back gives day 1 of the previous month. If
            // the system time falls in month M, begin becomes the 1st of M-1.
            this.txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.AddMonths(-1).ToString("yyyy-MM-01"));
            // Day 1 of the current month minus one day, so the end date is the last day of the
            // previous month and the default range covers exactly one whole month.
            this.txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-01")).AddDays(-1);

            // The DataSource has a placeholder entry first, so the combo always has a selection
            // with WareHouseId 0 to fall back on.
            this.cmbWareHouse.DataSource = GetWareHouses(AppCache.WareHouseList);
            this.cmbWareHouse.DisplayMember = "Name";
            this.cmbWareHouse.ValueMember = "WareHouseId";

            this.cmbMaster.DataSource = AppCache.MasterList;
        }

        /// <summary>
        /// Copies the cached warehouses behind a "--请选择--" entry with id 0; an empty input list
        /// yields only that entry.
        /// </summary>
        private List<WareHouse> GetWareHouses(List<WareHouse> list)
        {
            List<WareHouse> items = new List<WareHouse>();

            WareHouse sel = new WareHouse();
            sel.WareHouseId = 0;
            sel.Name = "--请选择--";
            items.Add(sel);

            foreach (WareHouse item in list)
            {
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// 加载事件处理程序
        /// </summary>
        private void FrmPurchaseProducts_Load(object sender, EventArgs e)
        {
            // In Details view the row height follows the small image height, so a 1x20 image list
            // makes every row 20 pixels tall without showing an icon.
            smallIconList.ImageSize = new Size(1, 20);
            this.listview1.SmallImageList = smallIconList;

            // Clears the text the data-bound combo shows by default, so the first query sends an
            // empty person filter.
            this.cmbMaster.Text = String.Empty;
        }

        /// <summary>
        /// Shown事件处理程序
        /// </summary>
        private void FrmPurchaseProducts_Shown(object sender, EventArgs e)
        {
            DlgSelectDate dlgDate = new DlgSelectDate();
            dlgDate.DateBegin = this.txtDateBeign.Value;
            dlgDate.DateEnd = this.txtDateEnd.Value;
            dlgDate.DateFormat = "yyyy-MM-dd";
            // Data is loaded only when the dialog returns OK; on cancel the list stays empty until
            // Search or Refresh is used.
            if (dlgDate.ShowDialog(this).Equals(DialogResult.OK))
            {
                txtDateBeign.Value = dlgDate.DateBegin;
                txtDateEnd.Value = dlgDate.DateEnd;

                LoadData();
            }
        }

        /// <summary>
        /// 加载数据列表并绑定到控件中
        /// </summary>
        public void LoadData()
        {
            // The wait indicator stays up until the completion handler calls CancelWait.
            Utility.ShowWait(this, null);

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += requestListWorker_DoWork;
            requestListWorker.RunWorkerCompleted += requestListWorker_RunWorkerCompleted;

            // These copies are taken on the UI thread before RunWorkerAsync because DoWork runs on
            // a pool thread and must not touch the controls.
            this.dateBegin = this.txtDateBeign.Value;
            this.dateEnd = this.txtDateEnd.Value;
            // Falls back to "0" when nothing is selected; otherwise the bound WareHouseId is
            // turned into text.
            this.warehouseId = this.cmbWareHouse.SelectedItem == null ? "0" : this.cmbWareHouse.SelectedValue.ToString();
            this.master = this.cmbMaster.Text.Trim();
            this.splitComp = chkSplitComp.Checked;

            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 绑定列表控件
        /// </summary>
        private void bindList()
        {
            // Running sums for quantity, amount and tax, in that order, written to the final "合计"
            // row.
            decimal[] totals = new decimal[3] { 0, 0, 0 };
            listview1.Items.Clear();
            ListViewItem item;
            foreach (SaleProfitPlus profit in list)
            {
                // The running number is the row count before the add plus one, so the rows are
                // numbered 1, 2, 3 in list order.
                item = listview1.Items.Add(BuildListItem((listview1.Items.Count + 1).ToString(), profit));
                // The Tag holds the boxed int ProductId that ShowDetail and findProducts read back
                // with an (int) cast.
                item.Tag = profit.ProductId;

                totals[0] += profit.TotalNum;
                totals[1] += profit.TotalMoney;
                totals[2] += profit.Taxes;
            }

            // The totals row has no Tag, which is how findProducts skips it; ShowDetail spots it
            // by its "合计" text instead.
            listview1.Items.Add(new ListViewItem(new string[] { "合计", "", "", totals[0].ToString("0.###"), totals[1].ToString("0.##"), totals[2].ToString("0.##") }));

            if (isRefresh)
                isRefresh = false;
        }

        private ListViewItem BuildListItem(string linenum, SaleProfitPlus data)
        {
            ListViewItem item = new ListViewItem(new string[] { 
                linenum,
                data.ProductCode, 
                data.Product, 
                data.TotalNum.ToString("0.###"), 
                data.TotalMoney.ToString("0.##"),
                data.Taxes.ToString("0.##")
            });
            item.Tag = data.ProductId;
            return item;
        }

        #region requestListWorker

        /// <summary>
        /// Runs on a worker thread and reads only the fields that LoadData filled. The HTTP status
        /// is saved next to the body so the completion handler can branch on it.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wb = new MyWebClient();
            wb.Encoding = Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "PurchaseProductsReportV3");
            nvc.Add("param1", dateBegin.ToString("yyyy-MM-dd"));
            nvc.Add("param2", dateEnd.ToString("yyyy-MM-dd"));
            nvc.Add("param3", warehouseId);
            nvc.Add("param4", master);
            nvc.Add("param5", String.Empty);
            // The server receives the dates as yyyy-MM-dd, the warehouse id and person as text, an
            // empty param5 and the split flag as 1 or 0.
            nvc.Add("param6", splitComp ? "1" : "0");

            ResponseResult resp = new ResponseResult();
            resp.Text = wb.Post(Utility.GetHttpServerAddress(), nvc);
            resp.Status = wb.StatusCode;

            wb = null;
            e.Result = resp;
        }

        /// <summary>
        /// Runs on the UI thread once the worker ends; returns at once if the form was disposed
        /// while the request was running.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            ResponseResult result = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            // A non-OK status is shown as an error and leaves the current list and the saved
            // filter fields unchanged.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                // An OK response can still carry an error body, which ParseError detects; a null
                // result means the body is a JSON array of rows.
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    List<SaleProfit> resultlist = SaleProfit.ParseJSONArray(result.Text);
                    this.list = new List<SaleProfitPlus>();
                    SaleProfitPlus spp;
                    Product p;
                    foreach (SaleProfit sp in resultlist)
                    {
                        spp = new SaleProfitPlus(sp);
                        // A product missing from the cache gets a placeholder code, while its name
                        // and figures still come from the server.
                        p = AppCache.GetProduct(spp.ProductId);
                        if (p != null)
                        {
                            spp.ProductCode = p.Code;
                        }
                        else
                        {
                            spp.ProductCode = "<产品已删除>";
                        }
                        // Every figure is rounded to two decimals, e.g. 3.14159 becomes 3.14.
                        // TotalNum is rounded too, so its "0.###" format never shows a third
                        // decimal.
                        spp.TotalCost = Math.Round(spp.TotalCost, 2);
                        spp.Freight = Math.Round(spp.Freight, 2);
                        spp.GrossProfit = Math.Round(spp.GrossProfit, 2);
                        spp.Taxes = Math.Round(spp.Taxes, 2);
                        spp.TotalMoney = Math.Round(spp.TotalMoney, 2);
                        spp.TotalNum = Math.Round(spp.TotalNum, 2);
                        spp.Profit = Math.Round(spp.Profit, 2);
                        this.list.Add(spp);
                    }
                    this.bindList();

                    dateBegin = txtDateBeign.Value;
                    // After a successful load the end filter becomes the end date at 23:59:59, so
                    // the detail dialog covers the whole last day.
                    dateEnd = Utility.ParseDateTime(txtDateEnd.Value.ToString("yyyy-MM-dd 23:59:59"));
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        #endregion

        #region 控件的事件响应
        /// <summary>
        /// Form被关闭之后的退出处理
        /// </summary>
        private void FrmPurchaseProducts_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Hands control back to the main form whether the form was closed by Back or by the
            // window's close box.
            this.parent.ShowLastForm();
        }

        /// <summary>
        /// 返回按钮点击事件响应
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 刷新按钮事件响应
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.LoadData();
            // LoadData only starts the worker; the completion handler is queued to the UI thread
            // and so runs after this flag is set.
            isRefresh = true;
        }

        /// <summary>
        /// 搜索按钮事件响应
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            this.LoadData();
        }

        /// <summary>
        /// 打印按钮点击事件的响应
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            FastReport.Report report = new FastReport.Report();
            // The report layout file must sit in a Reports folder under the startup path; without
            // it printing stops with a message.
            string filename = Application.StartupPath + "/Reports/rptPurchaseProducts.frx";
            if (!File.Exists(filename))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }

            report.Load(filename);

            // 报表参数
            string title = "采购统计(产品) " + this.txtDateBeign.Text + "至" + this.txtDateEnd.Text;
            FastReport.Data.Parameter param = new FastReport.Data.Parameter("ReportTitle");
            param.Value = title;
            report.Parameters.Add(param);

            // Binds the current row list under the data source name "Products" that the layout
            // refers to.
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
                // The report is disposed whether Show succeeds or throws.
                report.Dispose();
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/report.htm");
        }

        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel文件|*.xls;*.xlsx";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".xls";
            dlg.FileName = "采购统计(产品)_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            dlg.CheckPathExists = true;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK))
            {
                string filename = dlg.FileName;
                // An empty template resource is written to the chosen path first; the table is
                // built and exported only if that write succeeds.
                if (Utility.SaveResourceToFile(Properties.Resources.oledb_empty, filename))
                {
                    dlg.Dispose();

                    // 打开保存的文件
                    DataSet ds = new DataSet();
                    ds.Tables.Add("采购统计(产品)");
                    for (int i = 0; i < listview1.Columns.Count; i++)
                    {
                        // Columns 1 and 2 (code and name) stay text and all others become Double,
                        // so the column types line up with the numbers in each row.
                        if (i == 1 || i == 2)
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[i].Text);
                        }
                        else
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[i].Text, Type.GetType("System.Double"));
                        }
                    }

                    // Every list row is exported, the "合计" row included; its first cell goes
                    // through ParseDouble like the running numbers.
                    for (int r = 0; r < listview1.Items.Count; r++)
                    {
                        object[] objs = new object[listview1.Columns.Count];
                        for (int c = 0; c < listview1.Columns.Count; c++)
                        {
                            if (c == 1 || c == 2)
                            {
                                objs[c] = listview1.Items[r].SubItems[c].Text;
                            }
                            else
                            {
                                objs[c] = Utility.ParseDouble(listview1.Items[r].SubItems[c].Text);
                            }
                        }
                        ds.Tables[0].Rows.Add(objs);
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

        /// <summary>
        /// Opens the detail dialog for the selected product using the filters saved by the last
        /// query, not the current control values. The totals row does nothing, and an empty
        /// selection shows a prompt.
        /// </summary>
        private void ShowDetail()
        {
            if (listview1.SelectedItems.Count > 0)
            {
                if (!listview1.SelectedItems[0].SubItems[0].Text.Equals("合计"))
                {
                    DlgPurchaseStatsDetail dlgDetail = new DlgPurchaseStatsDetail();
                    dlgDetail.ItemId = (int)listview1.SelectedItems[0].Tag;
                    dlgDetail.DateBegin = dateBegin;
                    dlgDetail.DateEnd = dateEnd;
                    // warehouseId always holds a WareHouseId converted to text, or "0", so it
                    // parses as an int.
                    dlgDetail.WarehouseId = int.Parse(warehouseId);
                    dlgDetail.Master = master;
                    dlgDetail.SplitComp = splitComp;

                    // Column 2 holds the product name that BuildListItem placed there.
                    dlgDetail.Title = "产品-" + listview1.SelectedItems[0].SubItems[2].Text;
                    dlgDetail.ShowDialog(this);
                }
            }
            else
            {
                MessageBox.Show("要查看明细请先选定某一行记录");
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ShowDetail();
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            ShowDetail();
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            if (dlgSearch == null)
            {
                dlgSearch = new DlgSearch();
                dlgSearch.DialogTitle = "查找产品";
                dlgSearch.FindLabel = "产品关键字";
                dlgSearch.FindNext = false;
            }

            if (dlgSearch.ShowDialog(this).Equals(DialogResult.OK))
            {
                // The keyword is lowercased here and every compared field is lowercased in
                // findProducts, so the match ignores case.
                if (!findProducts(dlgSearch.Result.ToLower()))
                    MessageBox.Show("没找到符合条件的产品");
            }
        }

        /// <summary>
        /// Selects and scrolls to the first list row whose cached product matches the keyword, and
        /// returns whether one was found. Name, code, model and brand match on a substring,
        /// barcodes go through MatchBarcode, and shelf must match exactly. SKU items are checked
        /// with the same rules. Rows whose product is not in the cache are skipped.
        /// </summary>
        private bool findProducts(string keyword)
        {
            bool ret = false;
            for (int i = 0; i < listview1.Items.Count; i++)
            {
                if (listview1.Items[i].Tag != null)
                {
                    int pid = (int)listview1.Items[i].Tag;
                    Product p = AppCache.GetProduct(pid);
                    if (p != null)
                    {
                        // An exception while checking a product, such as from a null field, skips
                        // that product and the scan moves on to the next row.
                        try
                        {
                            if (p.Name.ToLower().IndexOf(keyword) >= 0 || p.Code.ToLower().IndexOf(keyword) >= 0 || p.Model.ToLower().IndexOf(keyword) >= 0 || p.Brand.ToLower().IndexOf(keyword) >= 0 || Utility.MatchBarcode(p.Barcode.ToLower(), keyword) || p.Shelf.ToLower().Equals(keyword))
                            {
                                listview1.Items[i].Selected = true;
                                // Keeps the highlight visible after the search dialog closes and
                                // focus is not on the list.
                                listview1.HideSelection = false;
                                listview1.EnsureVisible(i);
                                ret = true;
                                break;
                            }

                            if (p.SkuItems != null)
                            {
                                foreach (SkuItem si in p.SkuItems)
                                {
                                    if (si.SkuCode.ToLower().IndexOf(keyword) >= 0 || si.SkuName.ToLower().IndexOf(keyword) >= 0 || Utility.MatchBarcode(si.Barcode.ToLower(), keyword) || (si.Shelf != null && si.Shelf.ToLower().Equals(keyword)))
                                    {
                                        listview1.Items[i].Selected = true;
                                        listview1.HideSelection = false;
                                        listview1.EnsureVisible(i);
                                        ret = true;
                                        break;
                                    }
                                }
                                // Leaving the inner SKU loop with break does not end the row loop,
                                // so ret is checked here to stop the scan.
                                if (ret)
                                    break;
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            return ret;
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Frees the designer container's components, then lets the base Form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar, the filter panel and the six-column list. At the end it wires the
        /// Load, Shown and FormClosed handlers that start the date prompt and hand control back on
        /// close.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnFind = new System.Windows.Forms.ToolStripButton();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.listview1 = new System.Windows.Forms.ListView();
            this.colOrder = new System.Windows.Forms.ColumnHeader();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colMoney = new System.Windows.Forms.ColumnHeader();
            this.colTax = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbMaster = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.chkSplitComp = new System.Windows.Forms.CheckBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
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
            this.btnFind,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1904, 70);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnPrint
            // 
            this.btnPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnPrint.Size = new System.Drawing.Size(117, 67);
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnPrint.ToolTipText = "打印预览";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExportToExcel});
            this.ddlExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new System.Drawing.Size(111, 67);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // btnExportToExcel
            // 
            this.btnExportToExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new System.Drawing.Size(246, 36);
            this.btnExportToExcel.Text = "导出为Excel(&E)";
            this.btnExportToExcel.Click += new System.EventHandler(this.btnExportToExcel_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_detail;
            this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.toolStripButton1.Size = new System.Drawing.Size(144, 67);
            this.toolStripButton1.Text = "明细表(&D)";
            this.toolStripButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton1.ToolTipText = "查看明细表";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 70);
            // 
            // btnFind
            // 
            this.btnFind.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.search;
            this.btnFind.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFind.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnFind.Name = "btnFind";
            this.btnFind.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnFind.Size = new System.Drawing.Size(115, 67);
            this.btnFind.Text = "查找(&F)";
            this.btnFind.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnFind.ToolTipText = "查找并定位产品";
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // btnBack
            // 
            this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new System.Drawing.Size(117, 67);
            this.btnBack.Text = "返回(&B)";
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBack.ToolTipText = "返回主界面";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Refresh_32;
            this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRefresh.Size = new System.Drawing.Size(118, 67);
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "刷新数据";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Help;
            this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnHelp.Size = new System.Drawing.Size(121, 67);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // listview1
            // 
            this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colOrder,
            this.colCode,
            this.colName,
            this.colNum,
            this.colMoney,
            this.colTax});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 142);
            this.listview1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new System.Drawing.Size(1904, 844);
            this.listview1.TabIndex = 1;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            // 
            // colOrder
            // 
            this.colOrder.Text = "排名";
            this.colOrder.Width = 50;
            // 
            // colCode
            // 
            this.colCode.Text = "产品编码";
            this.colCode.Width = 80;
            // 
            // colName
            // 
            this.colName.Text = "产品名称";
            this.colName.Width = 250;
            // 
            // colNum
            // 
            this.colNum.Text = "采购数量";
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Width = 80;
            // 
            // colMoney
            // 
            this.colMoney.Text = "采购金额(不含运费)";
            this.colMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMoney.Width = 130;
            // 
            // colTax
            // 
            this.colTax.Text = "税金";
            this.colTax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTax.Width = 80;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.chkSplitComp);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Controls.Add(this.cmbMaster);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 70);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1904, 72);
            this.panel1.TabIndex = 2;
            // 
            // cmbMaster
            // 
            this.cmbMaster.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbMaster.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMaster.Location = new System.Drawing.Point(798, 16);
            this.cmbMaster.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.cmbMaster.Name = "cmbMaster";
            this.cmbMaster.Size = new System.Drawing.Size(170, 32);
            this.cmbMaster.Sorted = true;
            this.cmbMaster.TabIndex = 23;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(710, 24);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(82, 24);
            this.label8.TabIndex = 22;
            this.label8.Text = "经办人";
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(1064, 16);
            this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(238, 32);
            this.cmbWareHouse.TabIndex = 21;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(1000, 24);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 24);
            this.label3.TabIndex = 20;
            this.label3.Text = "仓库";
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new System.Drawing.Point(458, 14);
            this.txtDateEnd.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(216, 35);
            this.txtDateEnd.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(410, 24);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(34, 24);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.Location = new System.Drawing.Point(180, 14);
            this.txtDateBeign.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(216, 35);
            this.txtDateBeign.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 22);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(154, 24);
            this.label1.TabIndex = 11;
            this.label1.Text = "日期范围：从";
            // 
            // chkSplitComp
            // 
            this.chkSplitComp.AutoSize = true;
            this.chkSplitComp.Location = new System.Drawing.Point(1340, 20);
            this.chkSplitComp.Name = "chkSplitComp";
            this.chkSplitComp.Size = new System.Drawing.Size(186, 28);
            this.chkSplitComp.TabIndex = 31;
            this.chkSplitComp.Text = "拆分组合明细";
            this.chkSplitComp.UseVisualStyleBackColor = true;
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSearch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearch.Location = new System.Drawing.Point(1547, 8);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.btnSearch.Size = new System.Drawing.Size(185, 52);
            this.btnSearch.TabIndex = 30;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // FrmPurchaseProducts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1904, 986);
            this.Controls.Add(this.listview1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Name = "FrmPurchaseProducts";
            this.Text = "采购统计-按产品";
            this.Load += new System.EventHandler(this.FrmPurchaseProducts_Load);
            this.Shown += new System.EventHandler(this.FrmPurchaseProducts_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPurchaseProducts_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ListView listview1;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colMoney;
        private System.Windows.Forms.ColumnHeader colTax;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// The date pickers, combos and their labels are protected, so a derived form can read
        /// them; the other controls are private.
        /// </summary>
        protected System.Windows.Forms.DateTimePicker txtDateBeign;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.DateTimePicker txtDateEnd;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ColumnHeader colOrder;
        private System.Windows.Forms.ColumnHeader colCode;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem btnExportToExcel;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        protected System.Windows.Forms.ComboBox cmbMaster;
        protected System.Windows.Forms.Label label8;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripButton btnFind;
        /// <summary>
        /// Its Checked state is copied into splitComp each time LoadData runs.
        /// </summary>
        private System.Windows.Forms.CheckBox chkSplitComp;
        private System.Windows.Forms.Button btnSearch;

        #endregion
    }
}
