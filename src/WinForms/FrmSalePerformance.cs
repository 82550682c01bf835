/*
 * Builds a per-salesperson sales performance report. The user picks a date range and, optionally,
 * one enabled product. The form posts that query to the HTTP server on a background worker, and
 * the returned rows fill a list with a totals row and a ZedGraph pie chart of sales money. Loading
 * starts from the date dialog shown on first display, or from the search or refresh buttons. The
 * completion handler stores the rows in the shared list and records the query parameters that the
 * detail dialog later reuses, and the same list feeds the FastReport print preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using System.Net;
using System.ComponentModel;
using System.IO;
using ZedGraph;
using Label = System.Windows.Forms.Label;
using System.Drawing;
using FastReport.Data;
using System.Text;
using System.Data;
using FastReport;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmSalePerformance : Form
    {
        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton btnHelp;
        private ToolStripButton btnRefresh;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnBack;
        private Panel panel1;
        private Button btnSearch;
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
        private ToolStripDropDownButton ddlExport;
        private ToolStripMenuItem btnExportToExcel;
        private ToolStripButton toolStripButton1;
        private ColumnHeader colFreight;
        private ColumnHeader colFreightCost;
        private ColumnHeader colFreightProfit;
        private ZedGraphControl zg1;

        /// <summary>
        /// Main form that gets control back through ShowLastForm when this form closes.
        /// </summary>
        private Main parent;
        private bool isRefresh = false;
        /// <summary>
        /// Rows from the last successful load, sorted by sales money in descending order; the list
        /// view, the chart and the printed report all read from it.
        /// </summary>
        private List<SaleStats> list;
        /// <summary>
        /// Only used for its 1x20 image size, which sets the row height of the list view.
        /// </summary>
        private ImageList smallIconList = new ImageList();

        /// <summary>
        /// Product id and date range of the last successful query, recorded on load completion so
        /// the detail dialog matches the rows on screen even if the inputs were edited afterwards.
        /// </summary>
        private int ItemId;
        private DateTime DateBegin;
        private DateTime DateEnd;
        /// <summary>
        /// When true, cost- and profit-related cells in both the data rows and the totals row are
        /// replaced by "*****".
        /// </summary>
        private bool stopcost = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout that also wires every toolbar, search, list and form event used
        /// below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolStrip1 = new ToolStrip();
            this.btnPrint = new ToolStripButton();
            this.ddlExport = new ToolStripDropDownButton();
            this.btnExportToExcel = new ToolStripMenuItem();
            this.toolStripButton1 = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btnBack = new ToolStripButton();
            this.btnRefresh = new ToolStripButton();
            this.btnHelp = new ToolStripButton();
            this.panel1 = new Panel();
            this.cmbProduct = new ComboBox();
            this.txtDateEnd = new DateTimePicker();
            this.label4 = new Label();
            this.txtDateBeign = new DateTimePicker();
            this.label2 = new Label();
            this.label1 = new Label();
            this.btnSearch = new Button();
            this.splitContainer1 = new SplitContainer();
            this.listview1 = new ListView();
            this.colName = new ColumnHeader();
            this.colNum = new ColumnHeader();
            this.colMoney = new ColumnHeader();
            this.colCost = new ColumnHeader();
            this.colFreight = new ColumnHeader();
            this.colTax = new ColumnHeader();
            this.colGrossProfit = new ColumnHeader();
            this.colGrossProfitRate = new ColumnHeader();
            this.colProfit = new ColumnHeader();
            this.colFreightCost = new ColumnHeader();
            this.colFreightProfit = new ColumnHeader();
            this.zg1 = new ZedGraphControl();
            this.timer1 = new Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new Size(32, 32);
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.btnPrint,
                this.ddlExport,
                this.toolStripButton1,
                this.toolStripSeparator1,
                this.btnBack,
                this.btnRefresh,
                this.btnHelp});
            this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(1007, 56);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnPrint
            // 
            this.btnPrint.Image = Resources.btn_print;
            this.btnPrint.ImageScaling = ToolStripItemImageScaling.None;
            this.btnPrint.ImageTransparentColor = Color.Magenta;
            this.btnPrint.Margin = new Padding(5, 1, 5, 2);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Padding = new Padding(10, 0, 10, 0);
            this.btnPrint.Size = new Size(71, 53);
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnPrint.ToolTipText = "打印预览";
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new ToolStripItem[] {
                this.btnExportToExcel});
            this.ddlExport.Image = Resources.btn_export;
            this.ddlExport.ImageTransparentColor = Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new Size(63, 53);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // btnExportToExcel
            // 
            this.btnExportToExcel.Image = Resources.btn_excel;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new Size(156, 22);
            this.btnExportToExcel.Text = "导出为Excel(&E)";
            this.btnExportToExcel.Click += new EventHandler(this.btnExportToExcel_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = Resources.icon_detail;
            this.toolStripButton1.ImageScaling = ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripButton1.Margin = new Padding(5, 1, 5, 2);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Padding = new Padding(10, 0, 10, 0);
            this.toolStripButton1.Size = new Size(85, 53);
            this.toolStripButton1.Text = "明细表(&D)";
            this.toolStripButton1.TextImageRelation = TextImageRelation.ImageAboveText;
            this.toolStripButton1.ToolTipText = "查看明细表";
            this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 56);
            // 
            // btnBack
            // 
            this.btnBack.Image = Resources.icon_Previous;
            this.btnBack.ImageScaling = ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = Color.Magenta;
            this.btnBack.Margin = new Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new Padding(10, 0, 10, 0);
            this.btnBack.Size = new Size(72, 53);
            this.btnBack.Text = "返回(&B)";
            this.btnBack.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnBack.ToolTipText = "返回主界面";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = Resources.icon_Refresh_32;
            this.btnRefresh.ImageScaling = ToolStripItemImageScaling.None;
            this.btnRefresh.ImageTransparentColor = Color.Magenta;
            this.btnRefresh.Margin = new Padding(5, 1, 5, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new Padding(10, 0, 10, 0);
            this.btnRefresh.Size = new Size(72, 53);
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "刷新数据";
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = Resources.icon_Help;
            this.btnHelp.ImageScaling = ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = Color.Magenta;
            this.btnHelp.Margin = new Padding(5, 1, 5, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new Padding(10, 0, 10, 0);
            this.btnHelp.Size = new Size(73, 53);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.cmbProduct);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1007, 38);
            this.panel1.TabIndex = 2;
            // 
            // cmbProduct
            // 
            this.cmbProduct.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cmbProduct.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbProduct.FormattingEnabled = true;
            this.cmbProduct.Location = new Point(422, 8);
            this.cmbProduct.Name = "cmbProduct";
            this.cmbProduct.Size = new Size(250, 20);
            this.cmbProduct.TabIndex = 12;
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new Point(229, 8);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new Size(110, 21);
            this.txtDateEnd.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(205, 12);
            this.label4.Name = "label4";
            this.label4.Size = new Size(17, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.Location = new Point(90, 8);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new Size(110, 21);
            this.txtDateBeign.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(357, 12);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 12);
            this.label2.TabIndex = 11;
            this.label2.Text = "指定商品：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(77, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "日期范围：从";
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImage = Resources.btn_search_161;
            this.btnSearch.BackgroundImageLayout = ImageLayout.None;
            this.btnSearch.Location = new Point(688, 6);
            this.btnSearch.Margin = new Padding(3, 0, 3, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new Padding(16, 0, 0, 0);
            this.btnSearch.Size = new Size(98, 24);
            this.btnSearch.TabIndex = 9;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 94);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.listview1);
            this.splitContainer1.Panel2.Controls.Add(this.zg1);
            this.splitContainer1.Panel2.Resize += new EventHandler(this.splitContainer1_Panel2_Resize);
            this.splitContainer1.Size = new Size(1007, 432);
            this.splitContainer1.SplitterDistance = 708;
            this.splitContainer1.TabIndex = 3;
            // 
            // listview1
            // 
            this.listview1.Columns.AddRange(new ColumnHeader[] {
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
            this.listview1.Dock = DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new Point(0, 0);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new Size(708, 432);
            this.listview1.TabIndex = 2;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = View.Details;
            this.listview1.DoubleClick += new EventHandler(this.listview1_DoubleClick);
            // 
            // colName
            // 
            this.colName.Text = "业务员";
            this.colName.Width = 100;
            // 
            // colNum
            // 
            this.colNum.Text = "销售数量";
            this.colNum.TextAlign = HorizontalAlignment.Right;
            this.colNum.Width = 70;
            // 
            // colMoney
            // 
            this.colMoney.Text = "销售金额(含运费)";
            this.colMoney.TextAlign = HorizontalAlignment.Right;
            this.colMoney.Width = 120;
            // 
            // colCost
            // 
            this.colCost.Text = "商品成本";
            this.colCost.TextAlign = HorizontalAlignment.Right;
            this.colCost.Width = 70;
            // 
            // colFreight
            // 
            this.colFreight.Text = "收取运费";
            this.colFreight.TextAlign = HorizontalAlignment.Right;
            this.colFreight.Width = 70;
            // 
            // colTax
            // 
            this.colTax.Text = "税金";
            this.colTax.TextAlign = HorizontalAlignment.Right;
            this.colTax.Width = 70;
            // 
            // colGrossProfit
            // 
            this.colGrossProfit.Text = "毛利";
            this.colGrossProfit.TextAlign = HorizontalAlignment.Right;
            this.colGrossProfit.Width = 70;
            // 
            // colGrossProfitRate
            // 
            this.colGrossProfitRate.Text = "毛利率";
            this.colGrossProfitRate.TextAlign = HorizontalAlignment.Right;
            this.colGrossProfitRate.Width = 70;
            // 
            // colProfit
            // 
            this.colProfit.Text = "利润";
            this.colProfit.TextAlign = HorizontalAlignment.Right;
            this.colProfit.Width = 70;
            // 
            // colFreightCost
            // 
            this.colFreightCost.Text = "运费成本";
            this.colFreightCost.TextAlign = HorizontalAlignment.Right;
            this.colFreightCost.Width = 70;
            // 
            // colFreightProfit
            // 
            this.colFreightProfit.Text = "含运费利润";
            this.colFreightProfit.TextAlign = HorizontalAlignment.Right;
            this.colFreightProfit.Width = 80;
            // 
            // zg1
            // 
            this.zg1.Location = new Point(0, 0);
            this.zg1.Name = "zg1";
            this.zg1.ScrollGrace = 0D;
            this.zg1.ScrollMaxX = 0D;
            this.zg1.ScrollMaxY = 0D;
            this.zg1.ScrollMaxY2 = 0D;
            this.zg1.ScrollMinX = 0D;
            this.zg1.ScrollMinY = 0D;
            this.zg1.ScrollMinY2 = 0D;
            this.zg1.Size = new Size(200, 300);
            this.zg1.TabIndex = 10;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // FrmSalePerformance
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1007, 526);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = Resources.app;
            this.Name = "FrmSalePerformance";
            this.Text = "员工销售业绩统计报表";
            this.Load += new EventHandler(this.FrmSalePerformance_Load);
            this.Shown += new EventHandler(this.FrmSalePerformance_Shown);
            this.FormClosed += new FormClosedEventHandler(this.FrmSalePerformance_FormClosed);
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

        public FrmSalePerformance(Main parentForm)
        {
            parent = parentForm;
            InitializeComponent();
            //加载查询控件的默认值
            txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.AddMonths(-1).ToString("yyyy-MM-01"));
            txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-01")).AddDays(-1);
            // The placeholder entry with ItemId 0 comes first, so an unchanged selection means
            // "all products".
            cmbProduct.DataSource = GetProducts(AppCache.ProductList);
            cmbProduct.DisplayMember = "Name";
            cmbProduct.ValueMember = "ItemId";
            // Whether operation 1901 passes decides whether cost figures are masked.
            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }
        }

        /// <summary>
        /// Returns a new list: the placeholder, then only the products whose Enable string equals
        /// "1", in their original order.
        /// </summary>
        private List<Product> GetProducts(List<Product> list)
        {
            List<Product> products = new List<Product>();
            Product p = new Product();
            p.ItemId = 0;
            p.Name = "--请选择--";
            products.Add(p);
            foreach (Product product in list)
            {
                if (product.Enable.Equals("1")) products.Add(product);
            }
            return products;
        }

        private void FrmSalePerformance_Load(object sender, EventArgs e)
        {
            // A 1-pixel-wide, 20-pixel-high image list makes the list view rows 20 pixels tall
            // without showing a visible icon.
            smallIconList.ImageSize = new Size(1, 20);
            this.listview1.SmallImageList = smallIconList;
        }

        private void FrmSalePerformance_Shown(object sender, EventArgs e)
        {
            // Asks for the range once when the form first appears; if the dialog is cancelled,
            // nothing loads until search or refresh is used.
            DlgSelectDate frm = new DlgSelectDate();
            frm.DateBegin = txtDateBeign.Value;
            frm.DateEnd = txtDateEnd.Value;
            frm.DateFormat = "yyyy-MM-dd";
            if (frm.ShowDialog(this).Equals(System.Windows.Forms.DialogResult.OK))
            {
                txtDateBeign.Value = frm.DateBegin;
                txtDateEnd.Value = frm.DateEnd;
                LoadData();
            }
        }

        /// <summary>
        /// 开始读取数据加载到报表
        /// </summary>
        public void LoadData()
        {
            // The wait indicator is cancelled in the completion handler on both the error path and
            // the success path.
            Utility.ShowWait(this, null);
            BackgroundWorker RequestListReportDate = new BackgroundWorker();

            RequestListReportDate.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            RequestListReportDate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);

            // The worker argument becomes param3 of the request; it is "0" when no product is
            // selected.
            RequestListReportDate.RunWorkerAsync(cmbProduct.SelectedItem == null ? "0" : cmbProduct.SelectedValue);
        }

        private void bindList()
        {
            // Index map: 0 quantity, 1 money, 2 cost, 3 freight, 4 tax, 5 gross profit, 6 gross
            // profit rate, 7 profit, 8 freight cost, 9 profit plus freight minus freight cost.
            decimal[] TotalData = new decimal[10];
            this.listview1.Items.Clear();
            foreach (SaleStats p in list)
            {
                listview1.Items.Add(BuildListItem((listview1.Items.Count + 1).ToString(), p));
                TotalData[0] += p.TotalNum;
                TotalData[1] += p.TotalMoney;
                TotalData[2] += p.TotalCost;
                TotalData[3] += p.Freight;
                TotalData[4] += p.Taxes;
                TotalData[5] += p.GrossProfit;
                TotalData[6] += p.GrossProfitRate;
                TotalData[7] += p.Profit;
                TotalData[8] += p.FreightCost;
                TotalData[9] += p.Profit + p.Freight - p.FreightCost;
            }
            if (list.Count > 0 && TotalData[1] > 0)
            {
                // The summed per-row rates are replaced by the overall rate, gross profit divided
                // by sales money to three places; for example, 250 over 1000 gives 0.25. The guard
                // leaves 0 when there are no rows or no positive sales money.
                TotalData[6] = Math.Round(TotalData[5] / TotalData[1], 3);
            }
            else
            {
                TotalData[6] = 0;
            }
            // The totals row is appended last, after the data rows, and is later recognised by its
            // first cell text "合计".
            if (stopcost)
            {
                listview1.Items.Add(new ListViewItem(new string[] {"合计", TotalData[0].ToString("0.###"),
                    TotalData[1].ToString("0.##"), "*****",
                    TotalData[3].ToString("0.##"), TotalData[4].ToString("0.##"), "*****",
                    "*****", "*****","*****","*****"}));
            }
            else
            {
                listview1.Items.Add(new ListViewItem(new string[] {"合计", TotalData[0].ToString("0.###"),
                    TotalData[1].ToString("0.##"), TotalData[2].ToString("0.##"),
                    TotalData[3].ToString("0.##"), TotalData[4].ToString("0.##"),TotalData[5].ToString("0.##"),
                    TotalData[6].ToString("0.##"),TotalData[7].ToString("0.##"),
                    TotalData[8].ToString("0.##"),TotalData[9].ToString("0.##")}));
            }
            if (isRefresh) { isRefresh = false; }
            // The chart is redrawn from the same list after the rows are bound.
            ShowFlashChart();
            timer1.Enabled = true;
        }

        /// <summary>
        /// Builds one row whose column order matches the headers; the last column is derived as
        /// Profit + Freight - FreightCost. The row number argument is not shown, and the source
        /// record is kept in Tag.
        /// </summary>
        private ListViewItem BuildListItem(string linenum, SaleStats data)
        {
            ListViewItem item = null;
            if (stopcost)
            {
                item = new ListViewItem(new string[] {
                    data.DateRate, 
                    data.TotalNum.ToString("0.###"), 
                    data.TotalMoney.ToString("0.##"),
                    "*****",
                    data.Freight.ToString("0.##"),data.Taxes.ToString("0.##"),
                    "*****", 
                    "*****",
                    "*****",
                    "*****","*****"});
            }
            else
            {
                item = new ListViewItem(new string[] {
                    data.DateRate, 
                    data.TotalNum.ToString("0.###"), 
                    data.TotalMoney.ToString("0.##"),
                    data.TotalCost.ToString("0.##"),
                    data.Freight.ToString("0.##"),data.Taxes.ToString("0.##"),
                    data.GrossProfit.ToString("0.##"), 
                    data.GrossProfitRate.ToString("0.##"),
                    data.Profit.ToString("0.##"),
                    data.FreightCost.ToString("0.##"),
                    (data.Profit+data.Freight-data.FreightCost).ToString("0.##") });
            }
            item.Tag = data;
            return item;
        }

        /// <summary>
        /// 显示统计图表
        /// </summary>
        private void ShowFlashChart()
        {
            this.zg1.Visible = true;
            GraphPane gp = zg1.GraphPane;
            gp.CurveList.Clear();
            gp.Title.Text = "金额比例";
            gp.Fill = new Fill(Color.White);
            gp.Legend.FontSpec.Size = 14;
            List<string> labelAry = new List<string>();
            List<decimal> valueAry = new List<decimal>();
            for (int i = 0; i < list.Count; i++)
            {
                // The first nine rows get their own slices. The tenth row opens a "其他" slice, and
                // any later rows add their money to it. For example, 12 rows give 9 named slices
                // plus one slice summing rows 10 to 12, so there are never more than 10 slices.
                if (i < 9) { labelAry.Add(list[i].DateRate); valueAry.Add(list[i].TotalMoney); }
                else
                    if (labelAry.Count < 10) { labelAry.Add("其他"); valueAry.Add(list[i].TotalMoney); }
                    else valueAry[9] += list[i].TotalMoney;
            }
            // Ten colours, one for each possible slice, indexed in slice order.
            Color[] color = new Color[10]{
                Color.FromArgb(245, 55, 50),
                Color.FromArgb(5, 124, 251),
                Color.FromArgb(55, 55, 160),
                Color.FromArgb(201, 27, 138),
                Color.FromArgb(26, 133, 93),
                Color.FromArgb(251, 251, 5),
                Color.FromArgb(134, 9, 137),
                Color.FromArgb(235, 150, 24),
                Color.FromArgb(53, 159, 151),
                Color.FromArgb(159, 208, 53)};
            for (int i = 0; i < labelAry.Count; i++)
            {
                // The decimal is converted to the double that ZedGraph expects by going through
                // its string form.
                PieItem pie = gp.AddPieSlice(double.Parse(valueAry[i].ToString()), color[i], 0, labelAry[i]);
                pie.LabelDetail.FontSpec.Size = 14;
            }
            zg1.IsShowPointValues = true;
            SetSize();
            zg1.AxisChange();
            zg1.Invalidate();
        }

        private int moneyComparison(SaleStats l, SaleStats r)
        {
            // Compares right against left, so sorting puts the highest TotalMoney first.
            return r.TotalMoney.CompareTo(l.TotalMoney);
        }

        private void SetSize()
        {
            // Stretches the chart to the width of the right split panel and keeps its current
            // height; it is called on panel resize and after each redraw.
            zg1.Size = new Size(splitContainer1.Panel2.ClientRectangle.Width, zg1.Height);
        }

        private void splitContainer1_Panel2_Resize(object sender, EventArgs e)
        {
            SetSize();
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The timeout of 300000 ms allows up to five minutes for the report query.
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            client.Timeout = 300000;
            NameValueCollection postData = new NameValueCollection();
            postData.Add("service", "StockService");
            postData.Add("action", "SalePerformanceReport");
            postData.Add("param1", txtDateBeign.Value.ToString("yyyy-MM-dd"));
            // The end date is sent as 23:59:59 of the chosen day, so sales on that whole day are
            // included.
            postData.Add("param2", txtDateEnd.Value.ToString("yyyy-MM-dd 23:59:59"));
            postData.Add("param3", e.Argument.ToString());
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), postData);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Skips all UI work if the form was closed while the request was running.
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Error != null)
            {
                Utility.CancelWait(this);
                MessageBox.Show("加载数据失败：" + e.Error.Message);
                return;
            }
            ResponseResult result = (ResponseResult)e.Result;
            Utility.CancelWait(this);
            ResponseError error = null;
            // A non-OK HTTP status and an error payload inside an OK response both go to
            // ShowError, and in either case the previous list stays in place.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    list = SaleStats.ParseJSONArray(result.Text);
                    foreach (SaleStats p in list)
                    {
                        // Seven amounts are rounded to two decimals before display;
                        // GrossProfitRate and FreightCost are left as received.
                        p.TotalCost = Math.Round(p.TotalCost, 2);
                        p.Freight = Math.Round(p.Freight, 2);
                        p.GrossProfit = Math.Round(p.GrossProfit, 2);
                        p.Taxes = Math.Round(p.Taxes, 2);
                        p.TotalMoney = Math.Round(p.TotalMoney, 2);
                        p.TotalNum = Math.Round(p.TotalNum, 2);
                        p.Profit = Math.Round(p.Profit, 2);
                    }
                    // The order must be set before binding, because the chart takes the first nine
                    // rows as the largest sellers.
                    list.Sort(new Comparison<SaleStats>(moneyComparison));
                    bindList();
                    // The recorded end date is pushed to 23:59:59, matching the end bound sent in
                    // the request.
                    this.ItemId = cmbProduct.SelectedItem == null ? 0 : int.Parse(cmbProduct.SelectedValue.ToString());
                    this.DateBegin = txtDateBeign.Value;
                    this.DateEnd = Utility.ParseDateTime( txtDateEnd.Value.ToString("yyyy-MM-dd 23:59:59"));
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

        private void FrmSalePerformance_FormClosed(object sender, FormClosedEventArgs e)
        {
            parent.ShowLastForm();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadData();
            isRefresh = true;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (cmbProduct.SelectedIndex < 0) cmbProduct.SelectedIndex = 0;
            LoadData();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            //打开报表模板
            Report report = new Report();
            // The template must exist under Reports in the startup folder; otherwise the user sees
            // a message and nothing is printed.
            string reportFile = Application.StartupPath + "/Reports/rptSalePerformance.frx";
            if (!File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(reportFile);
            //报表参数
            string ReportTitle = "销售业绩统计报表 " + txtDateBeign.Text + "至" +
                txtDateEnd.Text;
            Parameter ReportTitleParam = new Parameter("ReportTitle");
            ReportTitleParam.Value = ReportTitle;
            report.Parameters.Add(ReportTitleParam);
            //注入数据源
            report.RegisterData(list, "Products");
            //显示报表
            try
            {
                // Show opens the preview with the title parameter and the list registered as
                // "Products"; the report is disposed afterwards whether or not showing it failed.
                report.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show("显示报表时错误：" + ex.Message);
            }
            finally
            {
                report.Dispose();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disables itself on its first tick, 500 ms after bindList enables it.
            timer1.Enabled = false;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/report.htm");
        }

        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel文件|*.xls;*.xlsx";
            sfd.AddExtension = true;
            sfd.DefaultExt = ".xls";
            sfd.FileName = "销售统计(员工)_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            sfd.CheckPathExists = true;
            if (sfd.ShowDialog(this).Equals(System.Windows.Forms.DialogResult.OK))
            {
                string filepath = sfd.FileName;
                // Copies an empty workbook resource to the chosen path first, and builds and
                // exports the table only if that copy succeeds.
                if (Utility.SaveResourceToFile(Resources.oledb_empty, filepath))
                {
                    sfd.Dispose();
                    DataSet ds = new DataSet();
                    ds.Tables.Add("销售统计_员工");
                    for (int i = 0; i < this.listview1.Columns.Count; i++)
                    {
                        // The first column is kept as text and every other column is typed double,
                        // with cell text converted through Utility.ParseDouble.
                        if (i == 0)
                        {
                            ds.Tables[0].Columns.Add(this.listview1.Columns[i].Text);
                        }
                        else
                        {
                            ds.Tables[0].Columns.Add(this.listview1.Columns[i].Text, typeof(double));
                        }
                    }
                    // All list view rows are exported, including the totals row.
                    for (int i = 0; i < this.listview1.Items.Count; i++)
                    {
                        object[] arr = new object[this.listview1.Columns.Count];
                        for (int j = 0; j < this.listview1.Columns.Count; j++)
                        {
                            if (j == 0)
                            {
                                arr[j] = this.listview1.Items[i].SubItems[j].Text;
                            }
                            else
                            {
                                arr[j] = Utility.ParseDouble(this.listview1.Items[i].SubItems[j].Text);
                            }
                        }
                        ds.Tables[0].Rows.Add(arr);
                    }
                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(ds, filepath);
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

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ShowDetail();
        }

        private void ShowDetail()
        {
            if (listview1.SelectedItems.Count > 0)
            {
                // Selecting the totals row does nothing, since it has no single salesperson behind
                // it.
                if (!listview1.SelectedItems[0].SubItems[0].Text.Equals("合计"))
                {
                    DlgSaleStatsDetail detailSheet = new DlgSaleStatsDetail();
                    // Passes the recorded query parameters, not the current input values, together
                    // with the salesperson text from the first column.
                    detailSheet.ItemId = ItemId;
                    detailSheet.DateBegin = DateBegin;
                    detailSheet.DateEnd = DateEnd;
                    detailSheet.Master = listview1.SelectedItems[0].SubItems[0].Text;
                    detailSheet.Title = "员工-" + detailSheet.Master;
                    // The row's sales quantity is read back from the second column's displayed
                    // text.
                    detailSheet.TotalNum = Utility.ParseDouble(listview1.SelectedItems[0].SubItems[1].Text);
                    detailSheet.ShowDialog(this);
                }
            }
            else MessageBox.Show("要查看明细请先选定某一行记录");
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            ShowDetail();
        }
    }
}
