/*
 * Builds a sales profit report window that queries a server for per-product sales totals over a
 * date range and shows them in a list with a totals row. Filter values are copied from the panel
 * controls into fields by LoadData. A BackgroundWorker posts those fields to the server, and its
 * completion handler parses the JSON reply into SaleProfitPlus rows that bindList renders. The
 * same fields and the loaded list then feed the detail dialog, printing, Excel export and the
 * product search. When a permission check passes, cost-derived columns are shown as asterisks in
 * every row and in the totals.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System.Text;
using System.Data;
using System.ComponentModel;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Report form hosted by a Main window; closing it hands control back to that window through
    /// ShowLastForm.
    /// </summary>
    public class FrmSaleProfit : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButton btnHelp;
        private ToolStripButton btnRefresh;
        private ListView listview1;
        private ColumnHeader colName;
        private ColumnHeader colMoney;
        private ColumnHeader colCost;
        private ColumnHeader colTax;
        private ToolStripSeparator toolStripSeparator1;
        private ColumnHeader colNum;
        private ToolStripButton btnBack;
        private ColumnHeader colGrossProfitRate;
        private ColumnHeader colGrossProfit;
        private Panel panel1;
        protected DateTimePicker txtDateBeign;
        protected Label label4;
        protected DateTimePicker txtDateEnd;
        private ToolStripButton btnPrint;
        private Label label1;
        private ColumnHeader colProfit;
        /// <summary>
        /// Used only to set the list view's row height; its images are never drawn.
        /// </summary>
        private ImageList smallIconList = new ImageList();
        private ColumnHeader colOrder;
        private ColumnHeader colCode;
        private ToolStripDropDownButton ddlExport;
        private ToolStripMenuItem btnExportToExcel;
        private ToolStripButton toolStripButton1;
        /// <summary>
        /// Warehouse filter as a string; "0" matches the placeholder entry GetWareHouses puts first
        /// and is also used when nothing is selected.
        /// </summary>
        private string warehouseId = "0";
        protected ComboBox cmbOrigin;
        protected Label labOrigin;
        protected ComboBox cmbMaster;
        protected Label label8;
        protected ComboBox cmbWareHouse;
        protected Label label3;
        /// <summary>
        /// Handler filter taken from the editable combo text, trimmed; empty means no filter.
        /// </summary>
        private string master = string.Empty;
        /// <summary>
        /// Source filter as the selected combo text, or empty when the first "all sources" entry is
        /// chosen.
        /// </summary>
        private string source = string.Empty;
        private ToolStripButton btnFind;
        private Button btnSearch;
        private CheckBox chkSplitComp;
        private Main parent;

        /// <summary>
        /// Set by btnRefresh_Click and cleared again in bindList; nothing else reads it.
        /// </summary>
        private bool isRefresh;
        /// <summary>
        /// Rows from the last successful query, or null before any load; bindList, printing and the
        /// completion handler all use it.
        /// </summary>
        private List<SaleProfitPlus> list;
        /// <summary>
        /// Range of the last request; after a successful load dateEnd is moved to 23:59:59 of the
        /// end date so detail queries cover the whole last day.
        /// </summary>
        private DateTime dateBegin;
        private DateTime dateEnd;
        /// <summary>
        /// Snapshot of the split checkbox, sent as param7 and passed on to the detail dialog.
        /// </summary>
        private bool splitComp = false;
        /// <summary>
        /// True when Utility.CheckOperation(1901) passes in the constructor; when it is true, the
        /// cost, gross profit, rate and profit cells become "*****".
        /// </summary>
        private bool stopcost = false;
        /// <summary>
        /// Releases designer components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout: toolbar at the top, filter panel docked under it, and a details-view
        /// list filling the rest, with ten columns in the order that BuildListItem and the export
        /// code index by position.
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
            this.colCost = new System.Windows.Forms.ColumnHeader();
            this.colTax = new System.Windows.Forms.ColumnHeader();
            this.colGrossProfit = new System.Windows.Forms.ColumnHeader();
            this.colGrossProfitRate = new System.Windows.Forms.ColumnHeader();
            this.colProfit = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkSplitComp = new System.Windows.Forms.CheckBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.cmbOrigin = new System.Windows.Forms.ComboBox();
            this.labOrigin = new System.Windows.Forms.Label();
            this.cmbMaster = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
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
            this.toolStrip1.Size = new System.Drawing.Size(2110, 67);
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
            this.ddlExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new System.Drawing.Size(98, 64);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // btnExportToExcel
            // 
            this.btnExportToExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new System.Drawing.Size(225, 32);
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
            // btnFind
            // 
            this.btnFind.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.search;
            this.btnFind.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnFind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFind.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnFind.Name = "btnFind";
            this.btnFind.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnFind.Size = new System.Drawing.Size(103, 64);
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
            this.btnBack.Size = new System.Drawing.Size(105, 64);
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
            this.btnRefresh.Size = new System.Drawing.Size(106, 64);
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
            this.btnHelp.Size = new System.Drawing.Size(108, 64);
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
            this.colCost,
            this.colTax,
            this.colGrossProfit,
            this.colGrossProfitRate,
            this.colProfit});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 131);
            this.listview1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new System.Drawing.Size(2110, 889);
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
            this.colNum.Text = "销售数量";
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Width = 80;
            // 
            // colMoney
            // 
            this.colMoney.Text = "销售金额(不含运费)";
            this.colMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMoney.Width = 130;
            // 
            // colCost
            // 
            this.colCost.Text = "商品成本";
            this.colCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCost.Width = 80;
            // 
            // colTax
            // 
            this.colTax.Text = "税金";
            this.colTax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTax.Width = 80;
            // 
            // colGrossProfit
            // 
            this.colGrossProfit.Text = "毛利";
            this.colGrossProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colGrossProfit.Width = 80;
            // 
            // colGrossProfitRate
            // 
            this.colGrossProfitRate.Text = "毛利率";
            this.colGrossProfitRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colGrossProfitRate.Width = 80;
            // 
            // colProfit
            // 
            this.colProfit.Text = "利润";
            this.colProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colProfit.Width = 80;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.chkSplitComp);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Controls.Add(this.cmbOrigin);
            this.panel1.Controls.Add(this.labOrigin);
            this.panel1.Controls.Add(this.cmbMaster);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 67);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(2110, 64);
            this.panel1.TabIndex = 2;
            // 
            // chkSplitComp
            // 
            this.chkSplitComp.AutoSize = true;
            this.chkSplitComp.Location = new System.Drawing.Point(1589, 18);
            this.chkSplitComp.Name = "chkSplitComp";
            this.chkSplitComp.Size = new System.Drawing.Size(162, 25);
            this.chkSplitComp.TabIndex = 27;
            this.chkSplitComp.Text = "拆分组合明细";
            this.chkSplitComp.UseVisualStyleBackColor = true; 
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSearch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearch.Location = new System.Drawing.Point(1778, 7);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnSearch.Size = new System.Drawing.Size(170, 46);
            this.btnSearch.TabIndex = 26;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // cmbOrigin
            // 
            this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigin.FormattingEnabled = true;
            this.cmbOrigin.Location = new System.Drawing.Point(961, 14);
            this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbOrigin.Name = "cmbOrigin";
            this.cmbOrigin.Size = new System.Drawing.Size(300, 29);
            this.cmbOrigin.TabIndex = 24;
            // 
            // labOrigin
            // 
            this.labOrigin.AutoSize = true;
            this.labOrigin.BackColor = System.Drawing.Color.Transparent;
            this.labOrigin.Location = new System.Drawing.Point(903, 21);
            this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrigin.Name = "labOrigin";
            this.labOrigin.Size = new System.Drawing.Size(52, 21);
            this.labOrigin.TabIndex = 25;
            this.labOrigin.Text = "来源";
            // 
            // cmbMaster
            // 
            this.cmbMaster.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbMaster.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMaster.Location = new System.Drawing.Point(719, 14);
            this.cmbMaster.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbMaster.Name = "cmbMaster";
            this.cmbMaster.Size = new System.Drawing.Size(156, 29);
            this.cmbMaster.Sorted = true;
            this.cmbMaster.TabIndex = 23;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(638, 21);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(73, 21);
            this.label8.TabIndex = 22;
            this.label8.Text = "经办人";
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(1346, 14);
            this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(219, 29);
            this.cmbWareHouse.TabIndex = 21;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(1287, 21);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 21);
            this.label3.TabIndex = 20;
            this.label3.Text = "仓库";
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new System.Drawing.Point(420, 12);
            this.txtDateEnd.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(198, 31);
            this.txtDateEnd.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(376, 21);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 21);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.Location = new System.Drawing.Point(165, 12);
            this.txtDateBeign.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(198, 31);
            this.txtDateBeign.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 19);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 21);
            this.label1.TabIndex = 11;
            this.label1.Text = "日期范围：从";
            // 
            // FrmSaleProfit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(2110, 1020);
            this.Controls.Add(this.listview1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.Name = "FrmSaleProfit";
            this.Text = "销售利润统计报表";
            this.Load += new System.EventHandler(this.FrmSaleProfit_Load);
            this.Shown += new System.EventHandler(this.FrmSaleProfit_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmSaleProfit_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Sets default dates, fills the warehouse, source and handler combos, and reads the
        /// cost-masking permission; nothing is loaded until the form is shown.
        /// </summary>
        public FrmSaleProfit(Main parentForm)
        {
            this.parent = parentForm;
            //加载界面内容
            InitializeComponent();
            //初始化
            txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.AddMonths(-1).ToString("yyyy-MM-01"));
            // End is the day before day 1 of the current month, which is the last day of the
            // previous month whatever its length.
            txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-01")).AddDays(-1);

            // The placeholder entry with id 0 comes first, so the default selection means no
            // warehouse filter.
            cmbWareHouse.DataSource = GetWareHouses(AppCache.WareHouseList);
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";

            // The first item must stay "all sources", because LoadData treats index 0 as no
            // filter.
            cmbOrigin.Items.Clear();
            cmbOrigin.Items.Add("--全部来源--");
            cmbOrigin.Items.Add("实体店");
            if (AppCache.TaobaoStatusList != null)
            {
                foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
                {
                    // Each known three-character prefix is stripped and replaced by a platform
                    // label; for example, a nick "PD:abc" becomes the PinDuoDuo label followed by
                    // "abc". A nick with no listed prefix is kept whole under the Taobao label.
                    if (item.Nick.StartsWith("JD:"))
                        cmbOrigin.Items.Add("京东网店:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("AL:"))
                        cmbOrigin.Items.Add("阿里巴巴:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("AS:"))
                        cmbOrigin.Items.Add("阿里淘工厂:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("WD:"))
                        cmbOrigin.Items.Add("微店网店:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("YZ:"))
                        cmbOrigin.Items.Add("有赞网店:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("ZH:"))
                        cmbOrigin.Items.Add("折800商城:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("PD:"))
                        cmbOrigin.Items.Add("拼多多:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("DY:"))
                        cmbOrigin.Items.Add("抖音:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("KS:"))
                        cmbOrigin.Items.Add("快手:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("HS:"))
                        cmbOrigin.Items.Add("小红书:" + item.Nick.Remove(0, 3));
                    else if (item.Nick.StartsWith("WX:"))
                        cmbOrigin.Items.Add("微信小店:" + item.Nick.Remove(0, 3));
                    else
                        cmbOrigin.Items.Add("淘宝网店:" + item.Nick);
                }
            }
            // Added after the shop entries, so it is always last.
            cmbOrigin.Items.Add("其他网店");
            cmbOrigin.SelectedIndex = 0;
            // The handler combo is bound straight to the cached list; FrmSaleProfit_Load later
            // clears its text so it starts with no filter.
            cmbMaster.DataSource = AppCache.MasterList;
            //权限
            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }
        }

        /// <summary>
        /// Returns a new list with a "please select" warehouse (id 0) followed by every entry of
        /// the given list in order; the cached list itself is not changed.
        /// </summary>
        private List<WareHouse> GetWareHouses(List<WareHouse> list)
        {
            List<WareHouse> newWhlist = new List<WareHouse>();

            WareHouse wh = new WareHouse();
            wh.WareHouseId = 0;
            wh.Name = "--请选择--";
            newWhlist.Add(wh);

            foreach (WareHouse item in list)
                newWhlist.Add(item);

            return newWhlist;
        }
        /// <summary>
        /// An image list 1 pixel wide and 20 high makes details-view rows 20 pixels tall without
        /// showing a visible icon.
        /// </summary>
        private void FrmSaleProfit_Load(object sender, EventArgs e)
        {
            smallIconList.ImageSize = new System.Drawing.Size(1, 20);
            this.listview1.SmallImageList = smallIconList;
            // Clears the text that data binding selected, so the handler filter starts empty.
            cmbMaster.Text = string.Empty;
        }
        /// <summary>
        /// Asks for a date range when the form first appears; if the dialog is cancelled the list
        /// stays empty until Search or Refresh is used.
        /// </summary>
        private void FrmSaleProfit_Shown(object sender, EventArgs e)
        {
            DlgSelectDate dialog = new DlgSelectDate();
            dialog.DateBegin = txtDateBeign.Value;
            dialog.DateEnd = txtDateEnd.Value;
            dialog.DateFormat = "yyyy-MM-dd";
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                txtDateBeign.Value = dialog.DateBegin;
                txtDateEnd.Value = dialog.DateEnd;

                LoadData();
            }
        }

        /// <summary>
        /// Shows the wait indicator and starts a new worker for each call; the indicator is
        /// cancelled in the completion handler.
        /// </summary>
        public void LoadData()
        {
            Utility.ShowWait(this, null);

            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);

            // Control values are copied into fields here, on the UI thread, because DoWork runs on
            // a background thread and reads only these fields.
            dateBegin = txtDateBeign.Value;
            dateEnd = txtDateEnd.Value;
            // SelectedValue is the WareHouseId chosen through ValueMember, turned into text for
            // the request.
            warehouseId = cmbWareHouse.SelectedItem == null ? "0" : cmbWareHouse.SelectedValue.ToString();
            master = cmbMaster.Text.Trim();
            source = cmbOrigin.SelectedIndex <= 0 ? string.Empty : cmbOrigin.SelectedItem.ToString();
            splitComp = chkSplitComp.Checked;
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds the list from the list field, numbering rows 1, 2, 3… as rank, then appends the
        /// totals row labeled "合计".
        /// </summary>
        private void bindList()
        {
            // Slots 0–6 hold quantity, money, cost, taxes, gross profit, gross profit rate and
            // profit.
            decimal[] total = new decimal[7];
            this.listview1.Items.Clear();
            ListViewItem item;
            foreach (SaleProfitPlus data in list)
            {
                // The rank is the item count before the add plus one, so the rank follows the
                // order the server returned.
                item = this.listview1.Items.Add(BuildListItem((this.listview1.Items.Count + 1).ToString(), data));
                item.Tag = data.ProductId;

                total[0] += data.TotalNum;
                total[1] += data.TotalMoney;
                total[2] += data.TotalCost;
                total[3] += data.Taxes;
                total[4] += data.GrossProfit;
                // Summing the per-row rates has no meaning; the slot is overwritten just below.
                total[5] += data.GrossProfitRate;
                total[6] += data.Profit;
            }

            //毛利率
            if (list.Count > 0 && total[1] > 0)
                total[5] = Math.Round(total[4] / total[1], 3);
            else
                total[5] = 0;

            // The totals row has no Tag; ShowDetail skips it by its label and findProducts skips
            // it by the null Tag.
            if (stopcost)
            {
                this.listview1.Items.Add(new ListViewItem(new string[] { "合计", "", "", total[0].ToString("0.###"), total[1].ToString("0.##"), "*****", total[3].ToString("0.##"), "*****", "*****", "*****" }));
            }
            else
            {
                this.listview1.Items.Add(new ListViewItem(new string[] { "合计", "", "", total[0].ToString("0.###"), total[1].ToString("0.##"), total[2].ToString("0.##"), total[3].ToString("0.##"), total[4].ToString("0.##"), total[5].ToString("0.##"), total[6].ToString("0.##") }));
            }
            if (isRefresh)
            {
                isRefresh = false;
            }
        }

        /// <summary>
        /// Builds one row in column order; quantity keeps up to three decimals and the money fields
        /// up to two. The product id goes in Tag so the detail and search code can find the
        /// product.
        /// </summary>
        private ListViewItem BuildListItem(string linenum, SaleProfitPlus data)
        {
            ListViewItem item = null;
            if (stopcost)
            {
                item = new ListViewItem(new string[] { linenum, data.ProductCode, data.Product, data.TotalNum.ToString("0.###"), data.TotalMoney.ToString("0.##"), "*****", data.Taxes.ToString("0.##"), "*****", "*****", "*****" });
            }
            else
            {
                item = new ListViewItem(new string[] { linenum, data.ProductCode, data.Product, data.TotalNum.ToString("0.###"), data.TotalMoney.ToString("0.##"), data.TotalCost.ToString("0.##"), data.Taxes.ToString("0.##"), data.GrossProfit.ToString("0.##"), data.GrossProfitRate.ToString("0.##"), data.Profit.ToString("0.##") });
            }
            item.Tag = data.ProductId;
            return item;
        }

        #region 销售产品列表
        /// <summary>
        /// Runs off the UI thread: posts the snapshot filters as form fields to the server address
        /// and returns the raw text and HTTP status as e.Result. Nothing here touches controls.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 300000;

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "StockService");
            parameters.Add("action", "SaleProfitReportV3");
            // Dates are sent as plain days; the server gets no time-of-day part.
            parameters.Add("param1", dateBegin.ToString("yyyy-MM-dd"));
            parameters.Add("param2", dateEnd.ToString("yyyy-MM-dd"));
            parameters.Add("param3", warehouseId);
            parameters.Add("param4", master);
            parameters.Add("param5", string.Empty);
            parameters.Add("param6", source);
            // The split flag is sent as "1" or "0".
            parameters.Add("param7", splitComp ? "1" : "0");

            Evmenia.DranoNo.Windows.Entities.ResponseResult result = new Evmenia.DranoNo.Windows.Entities.ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            result.Status = client.StatusCode;
            client = null;

            e.Result = result;
        }
        /// <summary>
        /// Runs on the UI thread. The IsDisposed check stops it from touching controls if the form
        /// was closed while the request was running.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Evmenia.DranoNo.Windows.Entities.ResponseResult result = e.Result as Evmenia.DranoNo.Windows.Entities.ResponseResult;
            Utility.CancelWait(this);

            Evmenia.DranoNo.Windows.Entities.ResponseError error = null;
            // A non-OK status is reported from the status code alone; an OK reply can still hold
            // an error body, which ParseError detects.
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Each server row is wrapped in a SaleProfitPlus and given a product code from
                    // the local cache; ids missing from the cache get a deleted-product marker.
                    List<Evmenia.DranoNo.DataProviders.Entities.SaleProfit> _list = Evmenia.DranoNo.DataProviders.Entities.SaleProfit.ParseJSONArray(result.Text);

                    list = new List<SaleProfitPlus>();
                    SaleProfitPlus item;
                    Product product;
                    foreach (SaleProfit data in _list)
                    {
                        item = new SaleProfitPlus(data);

                        product = AppCache.GetProduct(item.ProductId);
                        if (product != null)
                            item.ProductCode = product.Code;
                        else
                            item.ProductCode = "<产品已删除>";

                        // Every amount is rounded to 2 places before display, so the totals in
                        // bindList add up the rounded values.
                        item.TotalCost = Math.Round(item.TotalCost, 2);
                        item.Freight = Math.Round(item.Freight, 2);
                        item.GrossProfit = Math.Round(item.GrossProfit, 2);
                        item.Taxes = Math.Round(item.Taxes, 2);
                        item.TotalMoney = Math.Round(item.TotalMoney, 2);
                        item.TotalNum = Math.Round(item.TotalNum, 2);
                        item.Profit = Math.Round(item.Profit, 2);

                        list.Add(item);
                    }
                    bindList();
                    // Runs only after a successful load, so ShowDetail uses the range of the data
                    // on screen, widened to the end of its last day.
                    dateBegin = txtDateBeign.Value;
                    dateEnd = Utility.ParseDateTime(txtDateEnd.Value.ToString("yyyy-MM-dd 23:59:59"));
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(result.Status));
        }
        #endregion

        /// <summary>
        /// Fires on every close, including through btnBack, and returns to the parent's previous
        /// form.
        /// </summary>
        private void FrmSaleProfit_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.parent.ShowLastForm();
        }
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// isRefresh is set after the worker starts; the worker finishes asynchronously, and
        /// bindList clears the flag when it runs.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadData();
            isRefresh = true;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Loads the report template from the Reports folder under the start-up path, passes a
        /// title built from the picker texts, and binds the list field as "Products". The report is
        /// disposed in finally, whether Show succeeds or throws.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            FastReport.Report report = new FastReport.Report();

            string filename = System.Windows.Forms.Application.StartupPath + "/Reports/rptSaleProfit.frx";
            if (!System.IO.File.Exists(filename)) { MessageBox.Show("无法加载报表文件"); return; }
            report.Load(filename);

            string reportTitle = "销售利润统计报表 " + txtDateBeign.Text + "至" + txtDateEnd.Text;
            FastReport.Data.Parameter pm = new FastReport.Data.Parameter("ReportTitle");
            pm.Value = reportTitle;
            report.Parameters.Add(pm);

            report.RegisterData(this.list, "Products");

            try
            {
                //显示报表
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

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.help-site.example/help/report.htm");
        }

        /// <summary>
        /// Copies an empty workbook resource to the chosen path, then fills a DataSet from the
        /// visible list, including the totals row, and hands it to ExcelManager.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel文件|*.xls;*.xlsx";
            dialog.AddExtension = true;
            dialog.DefaultExt = ".xls";
            dialog.FileName = "销售统计(产品)_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            dialog.CheckPathExists = true;

            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string filename = dialog.FileName;
                if (Utility.SaveResourceToFile(global::Evmenia.DranoNo.Windows.Properties.Resources.oledb_empty, filename))
                {
                    dialog.Dispose();

                    DataSet ds = new DataSet();
                    ds.Tables.Add("销售统计_产品");

                    // Columns 1 and 2 (code and name) stay text; every other column is typed
                    // double and filled through Utility.ParseDouble.
                    for (int i = 0; i < this.listview1.Columns.Count; i++)
                    {
                        if (i == 1 || i == 2)
                            ds.Tables[0].Columns.Add(this.listview1.Columns[i].Text);
                        else
                            ds.Tables[0].Columns.Add(this.listview1.Columns[i].Text, typeof(double));
                    }
                    // Reads cell text as shown, so masked or rounded values are exported exactly
                    // as displayed.
                    for (int i = 0; i < this.listview1.Items.Count; i++)
                    {
                        object[] rows = new object[this.listview1.Columns.Count];
                        for (int j = 0; j < this.listview1.Columns.Count; j++)
                        {
                            if (j == 1 || j ==2 )
                                rows[j] = this.listview1.Items[i].SubItems[j].Text;
                            else
                                rows[j] = Utility.ParseDouble(this.listview1.Items[i].SubItems[j].Text);
                        }
                        ds.Tables[0].Rows.Add(rows);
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
        /// Opens the detail dialog for the selected product with the same filters as the last load.
        /// The totals row is recognised by its first cell and ignored without any message.
        /// </summary>
        private void ShowDetail()
        {
            if (this.listview1.SelectedItems.Count > 0)
            {
                if (!this.listview1.SelectedItems[0].SubItems[0].Text.Equals("合计"))
                {
                    DlgSaleStatsDetail frm = new DlgSaleStatsDetail();
                    // Tag holds the product id set in BuildListItem; product rows always have it.
                    frm.ItemId = (int)this.listview1.SelectedItems[0].Tag;
                    frm.DateBegin = dateBegin;
                    frm.DateEnd = dateEnd;
                    frm.WarehouseId = int.Parse(warehouseId);
                    frm.Master = master;
                    frm.Source = source;
                    frm.FreightStats = false;
                    frm.SplitComp = splitComp;
                    frm.Title = "产品-" + this.listview1.SelectedItems[0].SubItems[2].Text;
                    // The quantity is read back from the formatted cell text, not from the list
                    // field.
                    frm.TotalNum = Utility.ParseDouble(this.listview1.SelectedItems[0].SubItems[3].Text);
                    frm.ShowDialog(this);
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

        /// <summary>
        /// Created on the first Find and reused afterwards.
        /// </summary>
        private DlgSearch dlgSearch;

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
                // The keyword is lowercased here; findProducts compares it against lowercased
                // product fields.
                if (!findProducts(dlgSearch.Result.ToLower()))
                    MessageBox.Show("没找到符合条件的产品");
            }
        }

        /// <summary>
        /// Scans from the top and selects the first row whose cached product matches: a substring
        /// of name, code, model or brand, a barcode match, or an exact shelf match. Failing those,
        /// it tries the product's SKU codes, names, barcodes and shelves. Rows whose product is not
        /// in the cache are skipped.
        /// </summary>
        private bool findProducts(string keyword)
        {
            bool found = false;
            for (int i = 0; i < listview1.Items.Count; i++)
            {
                // Skips the totals row, which has no Tag.
                if (listview1.Items[i].Tag != null)
                {
                    int productId = (int)listview1.Items[i].Tag;
                    Product product = AppCache.GetProduct(productId);
                    if (product != null)
                    {
                        // An exception while reading one product's fields, such as a null
                        // property, skips only that product.
                        try
                        {
                            if (product.Name.ToLower().IndexOf(keyword) >= 0 ||
                                product.Code.ToLower().IndexOf(keyword) >= 0 ||
                                product.Model.ToLower().IndexOf(keyword) >= 0 ||
                                product.Brand.ToLower().IndexOf(keyword) >= 0 ||
                                Utility.MatchBarcode(product.Barcode.ToLower(), keyword) ||
                                product.Shelf.ToLower().Equals(keyword))
                            {
                                // MultiSelect is off, so selecting this row replaces any earlier
                                // selection; HideSelection is turned off so the highlight stays
                                // visible after the dialog closes.
                                listview1.Items[i].Selected = true;
                                listview1.HideSelection = false;
                                listview1.EnsureVisible(i);
                                found = true;
                                break;
                            }
                            else if (product.SkuItems != null)
                            {
                                foreach (Evmenia.DranoNo.DataProviders.Entities.SkuItem sku in product.SkuItems)
                                {
                                    if (sku.SkuCode.ToLower().IndexOf(keyword) >= 0 ||
                                        sku.SkuName.ToLower().IndexOf(keyword) >= 0 ||
                                        Utility.MatchBarcode(sku.Barcode.ToLower(), keyword) ||
                                        (sku.Shelf != null && sku.Shelf.ToLower().Equals(keyword)))
                                    {
                                        listview1.Items[i].Selected = true;
                                        listview1.HideSelection = false;
                                        listview1.EnsureVisible(i);
                                        found = true;
                                        break;
                                    }
                                }
                                // Leaves the row loop once a SKU matched, because the inner break
                                // only exits the SKU loop.
                                if (found) break;
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            return found;
        }
    }
}
