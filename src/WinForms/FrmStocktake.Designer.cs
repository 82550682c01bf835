namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmStocktake
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.ddlImport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemFromExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPDJ = new System.Windows.Forms.ToolStripMenuItem();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.ddlSync = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuSyncNear = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSyncRow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSyncAll = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnStockLog = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.grdProduct = new System.Windows.Forms.DataGridView();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.colCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBrand = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colShelf = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStock = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colCheckedTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdProduct)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSave,
            this.ddlImport,
            this.ddlExport,
            this.ddlSync,
            this.btnSearch,
            this.btnStockLog,
            this.toolStripSeparator2,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(836, 56);
            this.toolStrip1.TabIndex = 7;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnSave
            // 
            this.btnSave.Enabled = false;
            this.btnSave.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_save;
            this.btnSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnSave.Size = new System.Drawing.Size(71, 53);
            this.btnSave.Text = "保存(&S)";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSave.ToolTipText = "保存";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // ddlImport
            // 
            this.ddlImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemFromExcel,
            this.menuItemPDJ});
            this.ddlImport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_import;
            this.ddlImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlImport.Name = "ddlImport";
            this.ddlImport.Size = new System.Drawing.Size(57, 53);
            this.ddlImport.Text = "导入(&I)";
            this.ddlImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlImport.ToolTipText = "从外部导入产品资料";
            // 
            // itemFromExcel
            // 
            this.itemFromExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemFromExcel.Name = "itemFromExcel";
            this.itemFromExcel.Size = new System.Drawing.Size(163, 22);
            this.itemFromExcel.Text = "从Excel导入(&E)";
            this.itemFromExcel.Click += new System.EventHandler(this.itemFromExcel_Click);
            // 
            // menuItemPDJ
            // 
            this.menuItemPDJ.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.menuItemPDJ.Name = "menuItemPDJ";
            this.menuItemPDJ.Size = new System.Drawing.Size(163, 22);
            this.menuItemPDJ.Text = "从盘点机导入(&P)";
            this.menuItemPDJ.Click += new System.EventHandler(this.menuItemPDJ_Click);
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
            // ddlSync
            // 
            this.ddlSync.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSyncNear,
            this.menuSyncRow,
            this.menuSyncAll});
            this.ddlSync.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_sync32;
            this.ddlSync.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlSync.Name = "ddlSync";
            this.ddlSync.Size = new System.Drawing.Size(85, 53);
            this.ddlSync.Text = "同步库存(&A)";
            this.ddlSync.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlSync.ToolTipText = "把库存同步到网店";
            // 
            // menuSyncNear
            // 
            this.menuSyncNear.Name = "menuSyncNear";
            this.menuSyncNear.Size = new System.Drawing.Size(176, 22);
            this.menuSyncNear.Text = "1.同步最近盘点(&N)";
            this.menuSyncNear.Click += new System.EventHandler(this.menuSyncNear_Click);
            // 
            // menuSyncRow
            // 
            this.menuSyncRow.Name = "menuSyncRow";
            this.menuSyncRow.Size = new System.Drawing.Size(176, 22);
            this.menuSyncRow.Text = "2.同步选中行(&R)";
            this.menuSyncRow.Click += new System.EventHandler(this.menuSyncRow_Click);
            // 
            // menuSyncAll
            // 
            this.menuSyncAll.Name = "menuSyncAll";
            this.menuSyncAll.Size = new System.Drawing.Size(176, 22);
            this.menuSyncAll.Text = "3.同步所有产品(&A)";
            this.menuSyncAll.Click += new System.EventHandler(this.menuSyncAll_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.search;
            this.btnSearch.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSearch.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnSearch.Size = new System.Drawing.Size(70, 53);
            this.btnSearch.Text = "查找(&F)";
            this.btnSearch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSearch.ToolTipText = "搜索产品";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnStockLog
            // 
            this.btnStockLog.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_detail;
            this.btnStockLog.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnStockLog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStockLog.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnStockLog.Name = "btnStockLog";
            this.btnStockLog.Size = new System.Drawing.Size(77, 53);
            this.btnStockLog.Text = "出入记录(&D)";
            this.btnStockLog.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnStockLog.ToolTipText = "查看出入库明细记录";
            this.btnStockLog.Click += new System.EventHandler(this.btnStockLog_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 56);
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
            this.btnBack.Text = "返回(&C)";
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
            this.btnRefresh.Size = new System.Drawing.Size(72, 53);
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
            this.btnHelp.Size = new System.Drawing.Size(73, 53);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 56);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1MinSize = 0;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.grdProduct);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(836, 464);
            this.splitContainer1.SplitterDistance = 150;
            this.splitContainer1.TabIndex = 9;
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ItemHeight = 24;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(150, 464);
            this.treeView1.TabIndex = 7;
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            // 
            // grdProduct
            // 
            this.grdProduct.AllowUserToAddRows = false;
            this.grdProduct.AllowUserToDeleteRows = false;
            this.grdProduct.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdProduct.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCode,
            this.colName,
            this.colBrand,
            this.colModel,
            this.colUnit,
            this.colShelf,
            this.colCost,
            this.colStock,
            this.colStatus,
            this.colCheckedTime});
            this.grdProduct.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdProduct.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdProduct.Location = new System.Drawing.Point(0, 0);
            this.grdProduct.Name = "grdProduct";
            this.grdProduct.RowTemplate.Height = 23;
            this.grdProduct.Size = new System.Drawing.Size(682, 464);
            this.grdProduct.TabIndex = 10;
            this.grdProduct.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.grdProduct_RowPostPaint);
            this.grdProduct.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdProduct_CellClick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 56);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(836, 25);
            this.menuStrip1.TabIndex = 11;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem1.Size = new System.Drawing.Size(44, 21);
            this.toolStripMenuItem1.Text = "查找";
            this.toolStripMenuItem1.Visible = false;
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // colCode
            // 
            this.colCode.Frozen = true;
            this.colCode.HeaderText = "产品编码";
            this.colCode.Name = "colCode";
            this.colCode.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.Frozen = true;
            this.colName.HeaderText = "产品名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 150;
            // 
            // colBrand
            // 
            this.colBrand.HeaderText = "品牌";
            this.colBrand.Name = "colBrand";
            this.colBrand.ReadOnly = true;
            this.colBrand.Visible = false;
            this.colBrand.Width = 80;
            // 
            // colModel
            // 
            this.colModel.HeaderText = "型 号";
            this.colModel.Name = "colModel";
            this.colModel.ReadOnly = true;
            this.colModel.Width = 60;
            // 
            // colUnit
            // 
            this.colUnit.HeaderText = "计量单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Width = 80;
            // 
            // colShelf
            // 
            this.colShelf.HeaderText = "货架编号";
            this.colShelf.Name = "colShelf";
            this.colShelf.ReadOnly = true;
            this.colShelf.Width = 80;
            // 
            // colCost
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colCost.DefaultCellStyle = dataGridViewCellStyle1;
            this.colCost.HeaderText = "成本均价";
            this.colCost.Name = "colCost";
            this.colCost.ReadOnly = true;
            this.colCost.Width = 80;
            // 
            // colStock
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colStock.DefaultCellStyle = dataGridViewCellStyle2;
            this.colStock.HeaderText = "总库存";
            this.colStock.Name = "colStock";
            this.colStock.ReadOnly = true;
            this.colStock.Visible = false;
            this.colStock.Width = 80;
            // 
            // colStatus
            // 
            this.colStatus.HeaderText = "助盘标识";
            this.colStatus.Name = "colStatus";
            this.colStatus.ToolTipText = "仅是标记产品已盘点过，不影响盘点结果";
            this.colStatus.Width = 80;
            // 
            // colCheckedTime
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colCheckedTime.DefaultCellStyle = dataGridViewCellStyle3;
            this.colCheckedTime.HeaderText = "最后盘点时间";
            this.colCheckedTime.Name = "colCheckedTime";
            this.colCheckedTime.ReadOnly = true;
            // 
            // FrmStocktake
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(836, 520);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmStocktake";
            this.ShowInTaskbar = false;
            this.Text = "库存盘点";
            this.Load += new System.EventHandler(this.FrmStocktake_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmStocktake_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmStocktake_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdProduct)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.DataGridView grdProduct;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripDropDownButton ddlImport;
        private System.Windows.Forms.ToolStripMenuItem itemFromExcel;
        private System.Windows.Forms.ToolStripDropDownButton ddlSync;
        private System.Windows.Forms.ToolStripMenuItem menuSyncNear;
        private System.Windows.Forms.ToolStripMenuItem menuSyncRow;
        private System.Windows.Forms.ToolStripMenuItem menuSyncAll;
        private System.Windows.Forms.ToolStripButton btnStockLog;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem btnExportToExcel;
        private System.Windows.Forms.ToolStripMenuItem menuItemPDJ;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBrand;
        private System.Windows.Forms.DataGridViewTextBoxColumn colModel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colShelf;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCost;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStock;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCheckedTime;
    }
}
