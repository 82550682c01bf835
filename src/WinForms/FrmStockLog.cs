/*
 * Shows a paged list of stock movement records for one product, fetched from an HTTP service on a
 * background worker and displayed in a virtual-mode list view. The Product property must be set
 * before the form loads: Load fills the SKU or spec combo and the warehouse combo, sets a
 * one-month default date range and requests the first page. Each completed request parses the
 * records (plus current stock rows when the body has a second line), then either replaces or
 * appends to the cached list, and bindList sizes the list view and updates the stock label.
 * Scrolling to the last loaded row asks for the next page while hasMore is true, and search or
 * refresh restart from page 1 through isRefresh. Double-clicking a row fetches that record's full
 * stock form and opens a read-only dialog chosen by its IO type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Net;

using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Components.Enumerations;
using LORLARA.MMS.Components.Enumerations;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class FrmStockLog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnSearch;
        protected System.Windows.Forms.DateTimePicker txtDateBeign;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.DateTimePicker txtDateEnd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbSpecProps;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView listview1;
        private System.Windows.Forms.ColumnHeader colDate;
        private System.Windows.Forms.ColumnHeader colFormType;
        private System.Windows.Forms.ColumnHeader colFormNo;
        private System.Windows.Forms.ColumnHeader colTargetWH;
        private System.Windows.Forms.ColumnHeader colSku;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem btnExportToExcel;
        private System.Windows.Forms.Label labItemName;
        private System.Windows.Forms.Label label3;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labStocks;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ColumnHeader colOldWH;
        private System.Windows.Forms.ColumnHeader colMaster;
        private System.Windows.Forms.ColumnHeader colOperator;
        private System.Windows.Forms.ColumnHeader colNum;
        private System.Windows.Forms.ColumnHeader colCompany;

        /// <summary>
        /// Main window passed to the constructor; used to show the loaded-count status text and to
        /// bring back the previous form when this one closes.
        /// </summary>
        private Main parent;

        /// <summary>
        /// Empty image list sized 1x20 that Load assigns as SmallImageList, which makes each list
        /// row 20 pixels tall.
        /// </summary>
        private ImageList smallIconList = new ImageList();

        /// <summary>
        /// Next page number to request. LoadData resets it to 1 when refreshing or when nothing is
        /// loaded yet, and the completion handler adds one only after a successful parse, so a
        /// failed page is requested again next time.
        /// </summary>
        private int pageIndex = 1;

        /// <summary>
        /// Lock taken by both LoadData and the list completion handler, so starting a request and
        /// merging its result do not interleave.
        /// </summary>
        private object cacheLocker = new object();

        /// <summary>
        /// Whether more pages may exist. LoadData sets it to true; it is cleared when a page
        /// returns fewer than 50 records or a request fails, and CacheVirtualItems only asks for
        /// another page while it is true.
        /// </summary>
        private bool hasMore = true;

        /// <summary>
        /// Set by a search so the next LoadData starts at page 1 and its result replaces the list
        /// instead of being appended; bindList clears it once that result is shown.
        /// </summary>
        private bool isRefresh;

        /// <summary>
        /// Copy of Utility.EnableSkuMode taken in Load; it decides whether rows and stock are
        /// matched by SkuCode or by SpecProps.
        /// </summary>
        private bool skuMode;

        /// <summary>
        /// SKU filter sent as param5; set by btnSearch_Click only in SKU mode, otherwise left
        /// empty.
        /// </summary>
        private string skuCode = string.Empty;

        /// <summary>
        /// Spec filter sent as param4, in the XML-like form produced by BuildSpecProps; set only
        /// outside SKU mode.
        /// </summary>
        private string specProps = string.Empty;

        /// <summary>
        /// Warehouse filter sent as param6. The default "0" matches the placeholder entry from
        /// GetWareHouses, and BuildListItem parses it to compare with a record's source warehouse.
        /// </summary>
        private string warehouseId = "0";

        private Product product;

        /// <summary>
        /// Product whose log is shown; must be assigned before the form loads, or Load shows an
        /// error and closes the form.
        /// </summary>
        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        /// <summary>
        /// All records loaded so far across pages, in the order received; its indices are the
        /// virtual list view indices.
        /// </summary>
        private List<StockLog> list;

        /// <summary>
        /// Per-warehouse stock rows from the second line of the latest response that had one;
        /// BindStocks sums them for the stock label.
        /// </summary>
        private List<Stock> stockList;

        /// <summary>
        /// Worker for the current page request; LoadData refuses to start another while this one is
        /// busy.
        /// </summary>
        private BackgroundWorker requestListWorker;

        public FrmStockLog(Main parentForm)
        {
            // Creates the controls and wires the Load, FormClosed, button and double-click
            // handlers before the owner reference is stored.
            InitializeComponent();

            parent = parentForm;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar, the filter panel and the ten-column list view; the column order here
        /// is the cell order that BuildListItem fills and the export copies.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbSpecProps = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.labStocks = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labItemName = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listview1 = new System.Windows.Forms.ListView();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colFormType = new System.Windows.Forms.ColumnHeader();
            this.colFormNo = new System.Windows.Forms.ColumnHeader();
            this.colSku = new System.Windows.Forms.ColumnHeader();
            this.colNum = new System.Windows.Forms.ColumnHeader();
            this.colTargetWH = new System.Windows.Forms.ColumnHeader();
            this.colOldWH = new System.Windows.Forms.ColumnHeader();
            this.colMaster = new System.Windows.Forms.ColumnHeader();
            this.colCompany = new System.Windows.Forms.ColumnHeader();
            this.colOperator = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ddlExport,
            this.toolStripSeparator1,
            this.btnRefresh,
            this.btnBack,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1007, 56);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExportToExcel});
            this.ddlExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new System.Drawing.Size(63, 53);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // btnExportToExcel
            // 
            this.btnExportToExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.btnExportToExcel.Name = "btnExportToExcel";
            this.btnExportToExcel.Size = new System.Drawing.Size(156, 22);
            this.btnExportToExcel.Text = "导出为Excel(&E)";
            this.btnExportToExcel.Click += new System.EventHandler(this.btnExportToExcel_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 56);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Refresh_32;
            this.btnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRefresh.Size = new System.Drawing.Size(72, 53);
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "刷新数据";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnBack
            // 
            this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new System.Drawing.Size(72, 53);
            this.btnBack.Text = "返回(&B)";
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBack.ToolTipText = "返回主界面";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Help;
            this.btnHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnHelp.Size = new System.Drawing.Size(73, 53);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.cmbSpecProps);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.labStocks);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.labItemName);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1007, 66);
            this.panel1.TabIndex = 2;
            // 
            // cmbSpecProps
            // 
            this.cmbSpecProps.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbSpecProps.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbSpecProps.FormattingEnabled = true;
            this.cmbSpecProps.Location = new System.Drawing.Point(530, 5);
            this.cmbSpecProps.Name = "cmbSpecProps";
            this.cmbSpecProps.Size = new System.Drawing.Size(215, 20);
            this.cmbSpecProps.TabIndex = 12;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(468, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 11;
            this.label2.Text = "规格属性：";
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(530, 33);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(215, 20);
            this.cmbWareHouse.TabIndex = 16;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(492, 37);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 15;
            this.label5.Text = "仓库：";
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new System.Drawing.Point(220, 33);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(110, 21);
            this.txtDateEnd.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(200, 37);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.Location = new System.Drawing.Point(87, 33);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(110, 21);
            this.txtDateBeign.TabIndex = 4;
            // 
            // labStocks
            // 
            this.labStocks.AutoSize = true;
            this.labStocks.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labStocks.Location = new System.Drawing.Point(845, 9);
            this.labStocks.Name = "labStocks";
            this.labStocks.Size = new System.Drawing.Size(12, 12);
            this.labStocks.TabIndex = 11;
            this.labStocks.Text = "0";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(777, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "当前库存：";
            // 
            // labItemName
            // 
            this.labItemName.AutoSize = true;
            this.labItemName.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labItemName.Location = new System.Drawing.Point(70, 9);
            this.labItemName.Name = "labItemName";
            this.labItemName.Size = new System.Drawing.Size(234, 12);
            this.labItemName.TabIndex = 11;
            this.labItemName.Text = "9月起试行私家车6年内免检 可异地验车";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 11;
            this.label3.Text = "指定商品：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "日期范围：从";
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImage = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnSearch.Location = new System.Drawing.Point(779, 30);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.btnSearch.Size = new System.Drawing.Size(98, 24);
            this.btnSearch.TabIndex = 9;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 122);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Size = new System.Drawing.Size(1007, 404);
            this.splitContainer1.SplitterDistance = 650;
            this.splitContainer1.TabIndex = 3;
            // 
            // listview1
            // 
            this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDate,
            this.colFormType,
            this.colFormNo,
            this.colSku,
            this.colNum,
            this.colTargetWH,
            this.colOldWH,
            this.colMaster,
            this.colCompany,
            this.colOperator});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 122);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.ShowGroups = false;
            this.listview1.Size = new System.Drawing.Size(1007, 404);
            this.listview1.TabIndex = 2;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            // 
            // colDate
            // 
            this.colDate.Text = "审核日期";
            this.colDate.Width = 130;
            // 
            // colFormType
            // 
            this.colFormType.Text = "单据类型";
            this.colFormType.Width = 70;
            // 
            // colFormNo
            // 
            this.colFormNo.Text = "单据编号";
            this.colFormNo.Width = 120;
            // 
            // colSku
            // 
            this.colSku.Text = "规格属性(SKU)";
            this.colSku.Width = 200;
            // 
            // colNum
            // 
            this.colNum.Text = "数量";
            this.colNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colNum.Width = 50;
            // 
            // colTargetWH
            // 
            this.colTargetWH.Text = "目标仓库";
            this.colTargetWH.Width = 80;
            // 
            // colOldWH
            // 
            this.colOldWH.Text = "源仓库";
            this.colOldWH.Width = 80;
            // 
            // colMaster
            // 
            this.colMaster.Text = "经办人";
            this.colMaster.Width = 80;
            // 
            // colCompany
            // 
            this.colCompany.Text = "客户/供应商";
            this.colCompany.Width = 100;
            // 
            // colOperator
            // 
            this.colOperator.Text = "录单员";
            this.colOperator.Width = 80;
            // 
            // FrmStockLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1007, 526);
            this.Controls.Add(this.listview1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmStockLog";
            this.Text = "出入库明细记录 - ";
            this.Load += new System.EventHandler(this.FrmSaleStats_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmSaleStats_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region 辅助方法

        /// <summary>
        /// 获取仓库列表
        /// </summary>
        /// <returns></returns>
        private List<WareHouse> GetWareHouses(List<WareHouse> list)
        {
            // Returns a new list that starts with a placeholder warehouse of id 0 followed by
            // every input warehouse, leaving the input unchanged. For two warehouses the result
            // has three entries, and selecting index 0 makes the warehouse filter "0". A null
            // input makes the foreach throw.
            List<WareHouse> StorageList = new List<WareHouse>();
            WareHouse whs = new WareHouse();
            whs.WareHouseId = 0;
            whs.Name = "--请选择--";
            StorageList.Add(whs);
            foreach (WareHouse w in list)
            {
                StorageList.Add(w);
            }
            return StorageList;
        }
        #endregion

        private void FrmSaleStats_Load(object sender, EventArgs e)
        {
            // Nothing can be queried without a product, so the form closes right away.
            if (product == null)
            {
                MessageBox.Show("参数错误");
                this.Close();
                return;
            }

            this.Text = this.Text + product.Name;
            labItemName.Text = "[" + product.Code + "]" + product.Name;

            // The first option has an empty Value, meaning all SKUs; BindStocks and
            // btnSearch_Click both treat an empty Value as no SKU filter.
            cmbSpecProps.Items.Add(new Option(string.Empty, "全部规格(SKU)"));

            // Only the source that matches the current mode is bound, and only when it is
            // non-null; otherwise the combo keeps just the all-SKUs entry.
            if ((Utility.EnableSkuMode && product.SkuItems != null)
                || !Utility.EnableSkuMode && product.SalePropsValidOptions != null)
            {
                if (Utility.EnableSkuMode)
                {
                    this.BindSkus(product);
                }
                else
                {
                    this.BindSpecProps(product);
                }
            }

            cmbSpecProps.DisplayMember = "Text";
            cmbSpecProps.ValueMember = "Value";
            cmbSpecProps.SelectedIndex = 0;
            // The handler is attached after selecting index 0, so that initial selection does not
            // recompute stock before any stock rows exist.
            cmbSpecProps.SelectedIndexChanged += new EventHandler(cmbSpecProps_SelectedIndexChanged);

            // The warehouse list comes from the application cache with the placeholder first, and
            // the selected value is read back as WareHouseId.
            cmbWareHouse.DataSource = GetWareHouses(AppCache.WareHouseList);
            cmbWareHouse.DisplayMember = "Name";
            cmbWareHouse.ValueMember = "WareHouseId";
            cmbWareHouse.SelectedIndex = 0;

            // Formatting to a date string and parsing it back drops the time part, so a server
            // time of 15:30 gives midnight of that day; the range starts one month earlier.
            txtDateBeign.Value = DateTime.Parse(AppCache.SystemTime.AddMonths(-1).ToString("yyyy-MM-dd"));
            txtDateEnd.Value = DateTime.Parse(AppCache.SystemTime.ToString("yyyy-MM-dd"));

            skuMode = Utility.EnableSkuMode;
            smallIconList.ImageSize = new Size(1, 20);
            listview1.SmallImageList = smallIconList;

            // First request, using the default empty filters and warehouse "0", since the filter
            // fields are only set by a search.
            this.LoadData();
        }

        /// <summary>
        /// 绑定Sku
        /// </summary>
        private void BindSkus(Product product)
        {
            if (product == null)
            {
                return;
            }

            if (product.SkuItems == null || product.SkuItems.Count <= 0)
            {
                return;
            }

            // Each option keeps the SKU code as its value and shows the SKU name.
            foreach (SkuItem s in product.SkuItems)
            {
                cmbSpecProps.Items.Add(new Option(s.SkuCode, s.SkuName));
            }
        }

        private void BindSpecProps(Product product)
        {
            if (product == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(product.SpecProps))
            {
                return;
            }

            if (product.SalePropsValidOptions == null)
            {
                return;
            }

            // Each returned combination is a JSON object string; its value is kept as the option
            // value so BuildSpecProps can turn it into a filter later.
            List<string> skuCombines = Utility.TileSaleProps(product.SalePropsValidOptions, 2);

            if (skuCombines == null)
            {
                return;
            }

            foreach (string sku in skuCombines)
            {
                Jayrock.Json.JsonObject jsonData = Jayrock.Json.Conversion.JsonConvert.Import(sku) as Jayrock.Json.JsonObject;

                StringBuilder sb = new StringBuilder();

                // The display text joins the property values with spaces, in the order Names
                // yields them; for example {"color":"red","size":"L"} shows as "red L".
                foreach (string key in jsonData.Names)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }

                    sb.Append(jsonData[key]);
                }

                cmbSpecProps.Items.Add(new Option(sku, sb.ToString()));
            }
        }

        /// <summary>
        /// Last row built by RetrieveVirtualItem, reused when the list view asks again for the same
        /// record.
        /// </summary>
        private ListViewItem lastItem;

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            lock (cacheLocker)
            {
                // A call made while a page is still loading is dropped rather than queued; the
                // next scroll to the end will ask again.
                if (requestListWorker != null && requestListWorker.IsBusy)
                {
                    Utility.WriteLine("requestListWorker.IsBusy");
                    return;
                }

                if (isRefresh || list == null || list.Count <= 0)
                {
                    pageIndex = 1;
                }

                Utility.WriteLine("LoadData:pageIndex=" + pageIndex);

                // The wait indicator shown here is closed by the completion handler.
                Utility.ShowWait(this);

                // A new worker is made for each page, and its handlers are bound to this form's
                // DoWork and completion methods.
                this.requestListWorker = new BackgroundWorker();
                this.requestListWorker.DoWork += new DoWorkEventHandler(this.requestListWorker_DoWork);
                this.requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestListWorker_RunWorkerCompleted);

                hasMore = true;
                // The order here matters: DoWork sends items 0 to 3 as param4 to param7, namely
                // spec filter, SKU code, warehouse and page number.
                requestListWorker.RunWorkerAsync(new string[] { this.specProps, this.skuCode, this.warehouseId, pageIndex.ToString() });
            }
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection pNvc = new NameValueCollection();
            pNvc.Add("service", "StockService");
            pNvc.Add("action", "GetStockLogListV2");
            // The dates are read straight from the pickers at request time, unlike the other
            // filters, which were captured at the last search.
            pNvc.Add("param1", txtDateBeign.Value.ToString("yyyy-MM-dd"));
            pNvc.Add("param2", txtDateEnd.Value.ToString("yyyy-MM-dd"));
            pNvc.Add("param3", this.Product.ItemId.ToString());
            pNvc.Add("param4", args[0]);
            pNvc.Add("param5", args[1]);
            pNvc.Add("param6", args[2]);
            pNvc.Add("param7", args[3]);

            ResponseResult response = new ResponseResult();
            // The status code is read after Post returns and stored with the body for the
            // completion handler.
            response.Text = webClient.Post(Utility.GetHttpServerAddress(), pNvc);
            response.Status = webClient.StatusCode;

            webClient = null;
            e.Result = response;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running; its controls must not
            // be touched then.
            if (this.IsDisposed)
            {
                return;
            }

            lock (cacheLocker)
            {
                ResponseResult response = e.Result as ResponseResult;

                Utility.CancelWait(this);

                ResponseError error = null;
                if (response.Status.Equals(HttpStatusCode.OK))
                {
                    // The body is first checked for a service error; only when none is found is it
                    // parsed as data.
                    error = Utility.ParseError(response.Text);

                    if (error == null)
                    {
                        pageIndex++;

                        string s = response.Text;

                        // A body with a newline after trimming holds two parts: line one is the
                        // record array and line two is the stock array. Without a newline, the
                        // stock rows from an earlier response are kept.
                        if (response.Text.Trim().IndexOf("\n") > 0)
                        {
                            string[] ss = response.Text.Trim().Split('\n');

                            s = ss[0];
                            this.stockList = Stock.ParseJSONArray(ss[1]);
                        }

                        List<StockLog> orders = StockLog.ParseJSONArray(s);
                        // A refresh or a first load replaces the list; any other page is appended
                        // after the records already loaded.
                        if (list == null || isRefresh)
                        {
                            list = orders;
                        }
                        else
                        {
                            list.AddRange(orders);
                        }

                        // Pages are assumed to hold 50 records, so a shorter page ends paging. A
                        // page of 37 stops further requests, while a full last page of 50 costs
                        // one extra request that comes back short.
                        if (orders.Count < 50)
                        {
                            hasMore = false;
                        }

                        this.bindList();
                    }
                    else
                    {
                        hasMore = false;
                        Utility.ShowError(error);
                    }
                }
                else
                {
                    hasMore = false;
                    Utility.ShowError(Utility.ParseError(response.Status));
                }
            }
        }

        private void bindList()
        {
            // Clearing the flag here means the following pages append instead of replacing.
            this.isRefresh = false;

            // For products with IsComponent 0 the stock label is computed from the returned stock
            // rows; otherwise the product's own CurrStock is shown.
            if (product.IsComponent == 0)
            {
                if (this.stockList != null && this.stockList.Count > 0)
                {
                    this.BindStocks();
                }
            }
            else
            {
                this.labStocks.Text = product.CurrStock.ToString();
            }
            
            // Virtual mode is only switched on when there are records to show.
            if (list.Count > 0)
            {
                // The handlers come first: Mono asks for items as soon as the size is set.
                this.listview1.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(listview1_RetrieveVirtualItem);
                this.listview1.CacheVirtualItems += new CacheVirtualItemsEventHandler(listview1_CacheVirtualItems);
                listview1.VirtualMode = true;
                // Setting the size makes the list view request rows through RetrieveVirtualItem
                // and ranges through CacheVirtualItems.
                listview1.VirtualListSize = list.Count;
            }

            parent.SetFormStatus("已加载" + list.Count + "项");
        }

        /// <summary>
        /// Sets the stock label to the total of EndNum over every cached warehouse for the SKU
        /// choice in the combo.
        /// </summary>
        private void BindStocks()
        {
            double stocks = 0;
            Option option = cmbSpecProps.SelectedItem as Option;

            // The all-SKUs entry is selected: a product with no SKU options counts only stock rows
            // that have neither SkuCode nor SpecProps, while a product with options sums every
            // option across all warehouses.
            if (string.IsNullOrEmpty(option.Value))
            {
                if (cmbSpecProps.Items.Count <= 1)
                {
                    // 全部商品时默认全部仓库
                    for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                    {
                        stocks += GetSpecPropsStockByWH(stockList, null, AppCache.WareHouseList[i].WareHouseId);
                    }
                }
                else
                {
                    foreach (Option op in cmbSpecProps.Items)
                    {
                        if (!string.IsNullOrEmpty(op.Value))
                        {
                            for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                            {
                                stocks += GetSpecPropsStockByWH(stockList, skuMode ? op.Value : BuildSpecProps(op.Value), AppCache.WareHouseList[i].WareHouseId);
                            }
                        }
                    }
                }
            }
            else
            {
                // A single option is summed across all warehouses; with SKU A holding 3 in one
                // warehouse and 5 in another, the label shows 8.
                for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                {
                    stocks += GetSpecPropsStockByWH(stockList, skuMode ? option.Value : BuildSpecProps(option.Value), AppCache.WareHouseList[i].WareHouseId);
                }
            }

            labStocks.Text = stocks.ToString();
        }

        /// <summary>
        /// Sums EndNum of the stock rows in one warehouse. A null spec matches only rows with no
        /// SkuCode and no SpecProps; otherwise it needs exact string equality with SkuCode in SKU
        /// mode or with SpecProps outside it. Callers only pass a non-empty list.
        /// </summary>
        private double GetSpecPropsStockByWH(List<Stock> stocks, string specProps, int whId)
        {
            double stock = 0;

            foreach (Stock s in stocks)
            {
                if (s.WareHouseId == whId)
                {
                    if (specProps == null)
                    {
                        if (string.IsNullOrEmpty(s.SkuCode) && string.IsNullOrEmpty(s.SpecProps))
                        {
                            stock += s.EndNum;
                        }
                    }
                    else
                    {
                        if (skuMode)
                        {
                            if (specProps.Equals(s.SkuCode))
                            {
                                stock += s.EndNum;
                            }
                        }
                        else
                        {
                            if (specProps.Equals(s.SpecProps))
                            {
                                stock += s.EndNum;
                            }
                        }
                    }
                }
            }

            return stock;
        }

        void listview1_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Indices past the loaded records get a blank row with one empty cell for each of the
            // ten columns.
            if (this.list == null || this.list.Count == 0 || e.ItemIndex >= this.list.Count)
            {
                e.Item = new ListViewItem(new string[10]);
                return;
            }

            // The Tag check compares references, so the cached row is only reused for the very
            // same record object.
            if (lastItem != null && list[e.ItemIndex] == lastItem.Tag)
            {
                e.Item = lastItem;
                return;
            }

            lastItem = BuildListItem(list[e.ItemIndex]);
            e.Item = lastItem;
        }

        /// <summary>
        /// Turns one record into a ten-cell row with sign, colour and font set; used both for
        /// display and for the export.
        /// </summary>
        private ListViewItem BuildListItem(StockLog data)
        {
            string sku = string.Empty;

            if (skuMode)
            {
                if (!string.IsNullOrEmpty(data.SkuCode))
                {
                    SkuItem item = null;
                    if (product != null)
                    {
                        item = AppCache.FindSkuItem(product.SkuItems, data.SkuCode);
                        if (item != null)
                        {
                            sku = item.SkuName + "(" + item.SkuCode + ")";
                        }
                    }
                    // When the SKU is not found, or no product is set, only the code in
                    // parentheses is shown.
                    if (item == null)
                    {
                        sku = "(" + data.SkuCode + ")";
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(data.SpecProps))
                {
                    sku = FrmStockQuery.BuildSpecPropsSimplifyText(data.SpecProps);
                }
            }

            // Quantities are signed: outbound records are negative, and so is an allocation whose
            // source warehouse equals the filter. With filter "3", an allocation of 10 from
            // warehouse 3 shows "-10".
            double quantity = data.Num;
            if (data.IOType == (int)StorageIO.Out)
            {
                quantity = -quantity;
            }
            else
            {
                if (data.SBCID == (int)FormType.AllocateForm && data.OldWAID == int.Parse(warehouseId))
                {
                    quantity = -quantity;
                }
            }

            // Cell 4 is the signed quantity; the export relies on that position to write it as a
            // number.
            ListViewItem listItem = new ListViewItem(new string[] { data.CreateDate.ToString("yyyy-MM-dd HH:mm:ss"), data.SBCName, data.Code,  sku,
                quantity.ToString(), AppCache.GetWareHouseName(data.TargetWAID),AppCache.GetWareHouseName(data.OldWAID), data.Master, data.Company, AppCache.GetUserName(data.OperatorId) });
            listItem.Tag = data;

            // Inbound rows other than IA records are tinted green and outbound rows yellow; other
            // rows keep the default colour.
            if (data.IOType == (int)StorageIO.In && data.SBCID != (int)FormType.IA)
            {
                listItem.BackColor = Color.FromArgb(218, 255, 212);
            }
            else if (data.IOType == (int)StorageIO.Out)
            {
                listItem.BackColor = Color.FromArgb(255, 255, 195);
            }
            // IA records whose OrganId starts with "DEL" are drawn struck through.
            if (data.SBCID == (int)FormType.IA && data.OrganId.StartsWith("DEL"))
            {
                listItem.Font = new Font("宋体", 9F, FontStyle.Strikeout, GraphicsUnit.Point, ((byte)(134)));
            }

            return listItem;
        }

        void listview1_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
        {
            Utility.WriteLine("listview1_CacheVirtualItems:" + e.EndIndex + ",hasMore=" + hasMore);
            // When the cached range reaches the last loaded record, the next page is requested;
            // LoadData drops the call if a request is still running.
            if (hasMore && e.EndIndex == this.list.Count - 1)
            {
                LoadData();
            }
        }

        void cmbSpecProps_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the SKU choice only recomputes the stock label from the rows already held;
            // the record list stays as it is until the next search.
            if (this.stockList != null && this.stockList.Count > 0)
            {
                this.BindStocks();
            }
        }

        #region 事件处理
        private void FrmSaleStats_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Lets the main window show the form that was active before this one.
            parent.ShowLastForm();
        }

        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Refresh runs the same path as a search, reloading from page 1 with the current
            // filters.
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Set before LoadData so the request starts at page 1 and its result replaces the
            // list.
            isRefresh = true;

            if (cmbSpecProps.SelectedIndex < 0)
            {
                cmbSpecProps.SelectedIndex = 0;
            }

            // The filters are captured into fields here, so later page requests keep the same
            // filter even if the combos change in the meantime.
            this.skuCode = string.Empty;
            this.specProps = string.Empty;
            this.warehouseId = cmbWareHouse.SelectedValue.ToString();
            Option option = cmbSpecProps.SelectedItem as Option;
            // An empty value means all SKUs. In SKU mode the code is sent as it is; otherwise the
            // JSON value is converted to the XML-like spec string.
            if (!string.IsNullOrEmpty(option.Value))
            {
                if (Utility.EnableSkuMode)
                {
                    this.skuCode = option.Value;
                }
                else
                {
                    this.specProps = this.BuildSpecProps(option.Value);
                }
            }

            this.LoadData();
        }

        /// <summary>
        /// Converts a spec JSON object into the string form used as the spec filter and compared
        /// with Stock.SpecProps; {"color":"red"} becomes &lt;SaleProps&gt;&lt;Prop Name="color"
        /// Value="red" /&gt;&lt;/SaleProps&gt;. The key order follows Names, and the match only
        /// succeeds if it equals the stored string exactly.
        /// </summary>
        private string BuildSpecProps(string specPropsJson)
        {
            Jayrock.Json.JsonObject jsonData = Jayrock.Json.Conversion.JsonConvert.Import(specPropsJson) as Jayrock.Json.JsonObject;

            StringBuilder sb = new StringBuilder("<SaleProps>");
            foreach (string key in jsonData.Names)
            {
                sb.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", key, jsonData[key]);
            }
            sb.Append("</SaleProps>");

            return sb.ToString();
        }
        /// <summary>
        /// 帮助
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the report help page through Utility.
            Utility.OpenWebUrl("http://www.inventory-help.example/help/report.htm");
        }

        /// <summary>
        /// 导出到EXCEL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel文件|*.xls;*.xlsx";
            sfd.AddExtension = true;
            sfd.DefaultExt = ".xls";
            sfd.FileName = "出入库明细_" + Product.Code;
            sfd.CheckPathExists = true;
            if (sfd.ShowDialog(this).Equals(DialogResult.OK))
            {
                string path = sfd.FileName;

                // An empty workbook resource is first written to the chosen path, and the export
                // only goes ahead when that copy succeeds.
                if (Utility.SaveResourceToFile(global::Evmenia.DranoNo.Windows.Properties.Resources.oledb_empty, path))
                {
                    sfd.Dispose();
                    DataSet ds = new DataSet();
                    ds.Tables.Add("出入库明细记录");

                    // One column is made for each list view header, and column 4 is typed as
                    // double so the quantity is exported as a number.
                    for (int i = 0; i < listview1.Columns.Count; i++)
                    {   // 数量用导出浮点数
                        if (i == 4)
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[i].Text, typeof(double));
                        }
                        else
                        {
                            ds.Tables[0].Columns.Add(listview1.Columns[i].Text);
                        }
                    }

                    // Rows are rebuilt from every record loaded so far, not only the visible ones;
                    // pages not yet fetched are left out.
                    for (int i = 0; i < list.Count; i++)
                    {
                        object[] vals = new object[listview1.Columns.Count];
                        ListViewItem item = BuildListItem(list[i]);

                        for (int j = 0; j < listview1.Columns.Count; j++)
                        {
                            if (j == 4)
                            {
                                // The signed quantity text is parsed back into a number for the
                                // numeric column.
                                vals[j] = Utility.ParseDouble(item.SubItems[j].Text);
                            }
                            else
                            {
                                vals[j] = item.SubItems[j].Text;
                            }
                        }
                        ds.Tables[0].Rows.Add(vals);
                    }

                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(ds, path);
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
            if (listview1.SelectedIndices.Count > 0)
            {
                // In virtual mode the selected index is also the index into list.
                int index = listview1.SelectedIndices[0];
                if (index >= 0 && index < list.Count)
                {
                    // The record's SBID identifies the stock form to fetch.
                    LoadStockForm(list[index].SBID);
                }
            }
        }

        /// <summary>
        /// Each double-click starts its own worker with no busy check, showing the wait indicator
        /// until its completion handler runs.
        /// </summary>
        private void LoadStockForm(int sbid)
        {
            Utility.ShowWait(this);

            BackgroundWorker requestStockForms = new BackgroundWorker();
            requestStockForms.DoWork += new DoWorkEventHandler(requestStockFormWorker_DoWork);
            requestStockForms.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockFormWorker_RunWorkerCompleted);
            requestStockForms.RunWorkerAsync(sbid);
        }

        private void requestStockFormWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection pNvc = new NameValueCollection();
            pNvc.Add("service", "StockService");
            pNvc.Add("action", "GetStockForm");
            // The only parameter is the form id passed in as the worker argument.
            pNvc.Add("param1", e.Argument.ToString());

            ResponseResult response = new ResponseResult();
            response.Text = webClient.Post(Utility.GetHttpServerAddress(), pNvc);
            response.Status = webClient.StatusCode;

            webClient = null;
            e.Result = response;
        }

        private void requestStockFormWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request ran; opening a dialog then is
            // skipped.
            if (this.IsDisposed)
            {
                return;
            }

            ResponseResult response = e.Result as ResponseResult;

            Utility.CancelWait(this);

            ResponseError error = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(response.Text);

                if (error == null)
                {
                    // Only a body that carries no service error is parsed into the stock form that
                    // is shown.
                    StockForm sf = StockForm.ParseJSON(response.Text);

                    this.ShowViewDialog(sf);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(response.Status));
            }
        }

        private void ShowViewDialog(StockForm sf)
        {
            // Inbound IA forms open the stocktake view and other inbound forms the put-in view;
            // outbound forms open the take-out view, and every other IO type opens the allocation
            // view, each as a modal dialog owned by this form.
            switch ((StorageIO)sf.IOType)
            {
                case StorageIO.In:
                    {
                        if (sf.SBCID == (int)LORLARA.MMS.Components.Enumerations.FormType.IA)
                        {
                            var stockTakeForm = new FrmStocktakeForm(
                                (LORLARA.MMS.Components.Enumerations.FormType)sf.SBCID,
                                sf);

                            stockTakeForm.ShowDialog(this);
                        }
                        else
                        {
                            var putInForm = new FrmPutInBasic(
                                (LORLARA.MMS.Components.Enumerations.FormType)sf.SBCID,
                                sf, true);

                            putInForm.ShowDialog(this);
                        }
                    }
                    break;
                case StorageIO.Out:
                    {
                        var takeOutForm = new FrmTakeOut(
                            (LORLARA.MMS.Components.Enumerations.FormType)sf.SBCID,
                            sf, true);

                        takeOutForm.ShowDialog(this);
                    }
                    break;
                default:
                    {
                        var allocateForm = new FrmAllocate(sf, true);

                        allocateForm.ShowDialog(this);
                    }
                    break;
            }
        }
        #endregion
    }
}
