namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmStockForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnView = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnAudit = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnBatchNotes = new System.Windows.Forms.ToolStripButton();
            this.btnTakeProduct = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.ddlImport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemSOFromExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSync = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbOrigin = new System.Windows.Forms.ComboBox();
            this.labOrigin = new System.Windows.Forms.Label();
            this.cmbCompany = new Evmenia.DranoNo.Windows.WinForms.MyControl.CompanyCombox(this.components);
            this.chkOnlyNoAudit = new System.Windows.Forms.CheckBox();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.btnSearch = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbMaster = new System.Windows.Forms.ComboBox();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.cmbWareHouse = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labType = new System.Windows.Forms.Label();
            this.chkHeader = new System.Windows.Forms.CheckBox();
            this.grdForm = new XPTable.Models.Table();
            this.grdFormCols = new XPTable.Models.ColumnModel();
            this.chkFirst = new XPTable.Models.CheckBoxColumn();
            this.colCode = new XPTable.Models.ImageColumn();
            this.col_Type = new XPTable.Models.TextColumn();
            this.col_Audit = new XPTable.Models.TextColumn();
            this.col_TargetWH = new XPTable.Models.TextColumn();
            this.col_FromWH = new XPTable.Models.TextColumn();
            this.col_Company = new XPTable.Models.TextColumn();
            this.colNum = new XPTable.Models.NumberColumn();
            this.col_Freight = new XPTable.Models.NumberColumn();
            this.col_FreightCost = new XPTable.Models.NumberColumn();
            this.col_Money = new XPTable.Models.NumberColumn();
            this.col_Tax = new XPTable.Models.NumberColumn();
            this.col_Master = new XPTable.Models.TextColumn();
            this.col_Date = new XPTable.Models.TextColumn();
            this.col_Operator = new XPTable.Models.TextColumn();
            this.col_Note = new XPTable.Models.TextColumn();
            this.col_Source = new XPTable.Models.TextColumn();
            this.colLogistics = new XPTable.Models.TextColumn();
            this.grdFormRows = new XPTable.Models.TableModel();
            this.pnlTotal = new System.Windows.Forms.Panel();
            this.labTax = new System.Windows.Forms.Label();
            this.labMoney = new System.Windows.Forms.Label();
            this.labNum = new System.Windows.Forms.Label();
            this.labFreightCost = new System.Windows.Forms.Label();
            this.labFreight = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdForm)).BeginInit();
            this.pnlTotal.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnView,
            this.btnEdit,
            this.btnAudit,
            this.btnDelete,
            this.btnBatchNotes,
            this.btnTakeProduct,
            this.btnPrint,
            this.ddlExport,
            this.ddlImport,
            this.btnSync,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1883, 77);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnView
            // 
            this.btnView.Enabled = false;
            this.btnView.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_find;
            this.btnView.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnView.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnView.Name = "btnView";
            this.btnView.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnView.Size = new System.Drawing.Size(106, 74);
            this.btnView.Text = "查看(&V)";
            this.btnView.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnView.ToolTipText = "查看详细";
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Enabled = false;
            this.btnEdit.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_edit_notes;
            this.btnEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEdit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnEdit.Size = new System.Drawing.Size(104, 74);
            this.btnEdit.Text = "编辑(&E)";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnEdit.ToolTipText = "编辑选中单据";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAudit
            // 
            this.btnAudit.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnAudit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAudit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAudit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnAudit.Name = "btnAudit";
            this.btnAudit.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnAudit.Size = new System.Drawing.Size(107, 74);
            this.btnAudit.Text = "审核(&A)";
            this.btnAudit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAudit.ToolTipText = "请先钩选单据";
            this.btnAudit.Click += new System.EventHandler(this.btnAudit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_DeleteRed;
            this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnDelete.Size = new System.Drawing.Size(108, 74);
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDelete.ToolTipText = "请先钩选单据";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnBatchNotes
            // 
            this.btnBatchNotes.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_note32_;
            this.btnBatchNotes.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBatchNotes.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBatchNotes.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBatchNotes.Name = "btnBatchNotes";
            this.btnBatchNotes.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBatchNotes.Size = new System.Drawing.Size(155, 74);
            this.btnBatchNotes.Text = "批量备注(&M)";
            this.btnBatchNotes.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBatchNotes.ToolTipText = "批量备注钩选单据";
            this.btnBatchNotes.Click += new System.EventHandler(this.btnBatchNotes_Click);
            // 
            // btnTakeProduct
            // 
            this.btnTakeProduct.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_database_table;
            this.btnTakeProduct.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnTakeProduct.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTakeProduct.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnTakeProduct.Name = "btnTakeProduct";
            this.btnTakeProduct.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnTakeProduct.Size = new System.Drawing.Size(125, 74);
            this.btnTakeProduct.Text = "提货表(&T)";
            this.btnTakeProduct.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnTakeProduct.ToolTipText = "请先钩选单据";
            this.btnTakeProduct.Click += new System.EventHandler(this.btnTakeProduct_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.btnPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnPrint.Size = new System.Drawing.Size(105, 74);
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnPrint.ToolTipText = "请先钩选单据";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExportToExcel});
            this.ddlExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.ddlExport.Size = new System.Drawing.Size(118, 74);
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
            // ddlImport
            // 
            this.ddlImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemSOFromExcel});
            this.ddlImport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_import;
            this.ddlImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlImport.Name = "ddlImport";
            this.ddlImport.Size = new System.Drawing.Size(87, 74);
            this.ddlImport.Text = "导入(&I)";
            this.ddlImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlImport.ToolTipText = "从外部导入产品资料";
            // 
            // itemSOFromExcel
            // 
            this.itemSOFromExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemSOFromExcel.Name = "itemSOFromExcel";
            this.itemSOFromExcel.Size = new System.Drawing.Size(309, 32);
            this.itemSOFromExcel.Text = "从Excel导入销售出库(&S)";
            this.itemSOFromExcel.Click += new System.EventHandler(this.itemSOFromExcel_Click);
            // 
            // btnSync
            // 
            this.btnSync.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_sync32;
            this.btnSync.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSync.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSync.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnSync.Name = "btnSync";
            this.btnSync.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnSync.Size = new System.Drawing.Size(149, 74);
            this.btnSync.Text = "同步库存(&A)";
            this.btnSync.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSync.ToolTipText = "将选中单据中的商品最新库存同步到网店";
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 77);
            // 
            // btnBack
            // 
            this.btnBack.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new System.Drawing.Size(105, 74);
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
            this.btnRefresh.Size = new System.Drawing.Size(106, 74);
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
            this.btnHelp.Size = new System.Drawing.Size(108, 74);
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
            this.panel1.Controls.Add(this.cmbCompany);
            this.panel1.Controls.Add(this.chkOnlyNoAudit);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.cmbMaster);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.txtKeyword);
            this.panel1.Controls.Add(this.txtCode);
            this.panel1.Controls.Add(this.cmbWareHouse);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cmbType);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.labType);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 77);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1883, 121);
            this.panel1.TabIndex = 1;
            // 
            // cmbOrigin
            // 
            this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigin.FormattingEnabled = true;
            this.cmbOrigin.Location = new System.Drawing.Point(1373, 16);
            this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbOrigin.Name = "cmbOrigin";
            this.cmbOrigin.Size = new System.Drawing.Size(300, 29);
            this.cmbOrigin.TabIndex = 12;
            // 
            // labOrigin
            // 
            this.labOrigin.AutoSize = true;
            this.labOrigin.BackColor = System.Drawing.Color.Transparent;
            this.labOrigin.Location = new System.Drawing.Point(1298, 23);
            this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrigin.Name = "labOrigin";
            this.labOrigin.Size = new System.Drawing.Size(63, 21);
            this.labOrigin.TabIndex = 13;
            this.labOrigin.Text = "来 源";
            // 
            // cmbCompany
            // 
            this.cmbCompany.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbCompany.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbCompany.CompanyType = 0;
            this.cmbCompany.Location = new System.Drawing.Point(1373, 68);
            this.cmbCompany.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(300, 29);
            this.cmbCompany.Sorted = true;
            this.cmbCompany.TabIndex = 11;
            // 
            // chkOnlyNoAudit
            // 
            this.chkOnlyNoAudit.AutoSize = true;
            this.chkOnlyNoAudit.Location = new System.Drawing.Point(1034, 74);
            this.chkOnlyNoAudit.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkOnlyNoAudit.Name = "chkOnlyNoAudit";
            this.chkOnlyNoAudit.Size = new System.Drawing.Size(162, 25);
            this.chkOnlyNoAudit.TabIndex = 8;
            this.chkOnlyNoAudit.Text = "仅显待审单据";
            this.chkOnlyNoAudit.UseVisualStyleBackColor = true;
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.Location = new System.Drawing.Point(807, 16);
            this.txtDateBeign.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(176, 31);
            this.txtDateBeign.TabIndex = 0;
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSearch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearch.Location = new System.Drawing.Point(1709, 14);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnSearch.Size = new System.Drawing.Size(194, 89);
            this.btnSearch.TabIndex = 9;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(996, 23);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 21);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // cmbMaster
            // 
            this.cmbMaster.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbMaster.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbMaster.FormattingEnabled = true;
            this.cmbMaster.ItemHeight = 21;
            this.cmbMaster.Location = new System.Drawing.Point(809, 70);
            this.cmbMaster.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbMaster.Name = "cmbMaster";
            this.cmbMaster.Size = new System.Drawing.Size(184, 29);
            this.cmbMaster.TabIndex = 2;
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new System.Drawing.Point(1032, 16);
            this.txtDateEnd.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(176, 31);
            this.txtDateEnd.TabIndex = 1;
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(477, 68);
            this.txtKeyword.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(198, 31);
            this.txtKeyword.TabIndex = 1;
            this.txtKeyword.Enter += new System.EventHandler(this.txtKeyword_Enter);
            this.txtKeyword.Click += new System.EventHandler(this.txtKeyword_Enter);
            this.txtKeyword.DoubleClick += new System.EventHandler(this.txtKeyword_Enter);
            // 
            // txtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(132, 68);
            this.txtCode.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(198, 31);
            this.txtCode.TabIndex = 0;
            // 
            // cmbWareHouse
            // 
            this.cmbWareHouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWareHouse.FormattingEnabled = true;
            this.cmbWareHouse.Location = new System.Drawing.Point(477, 16);
            this.cmbWareHouse.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbWareHouse.Name = "cmbWareHouse";
            this.cmbWareHouse.Size = new System.Drawing.Size(198, 29);
            this.cmbWareHouse.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(374, 23);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 21);
            this.label2.TabIndex = 8;
            this.label2.Text = "相关仓库";
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Location = new System.Drawing.Point(132, 16);
            this.cmbType.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(198, 29);
            this.cmbType.TabIndex = 3;
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(352, 75);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(115, 21);
            this.label5.TabIndex = 5;
            this.label5.Text = "产品关键字";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(704, 23);
            this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(94, 21);
            this.label6.TabIndex = 5;
            this.label6.Text = "日期范围";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(1232, 75);
            this.label8.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(126, 21);
            this.label8.TabIndex = 5;
            this.label8.Text = "供应商/客户";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(706, 75);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 21);
            this.label3.TabIndex = 5;
            this.label3.Text = "经 办 人";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(22, 75);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 21);
            this.label1.TabIndex = 5;
            this.label1.Text = "单据编号";
            // 
            // labType
            // 
            this.labType.AutoSize = true;
            this.labType.BackColor = System.Drawing.Color.Transparent;
            this.labType.Location = new System.Drawing.Point(22, 23);
            this.labType.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labType.Name = "labType";
            this.labType.Size = new System.Drawing.Size(94, 21);
            this.labType.TabIndex = 5;
            this.labType.Text = "单据类型";
            // 
            // chkHeader
            // 
            this.chkHeader.AutoSize = true;
            this.chkHeader.Location = new System.Drawing.Point(6, 247);
            this.chkHeader.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Size = new System.Drawing.Size(22, 21);
            this.chkHeader.TabIndex = 3;
            this.chkHeader.UseVisualStyleBackColor = true;
            this.chkHeader.CheckedChanged += new System.EventHandler(this.chkHeader_CheckedChanged);
            // 
            // grdForm
            // 
            this.grdForm.ColumnModel = this.grdFormCols;
            this.grdForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdForm.EditStartAction = XPTable.Editors.EditStartAction.CustomKey;
            this.grdForm.FullRowSelect = true;
            this.grdForm.GridLines = XPTable.Models.GridLines.Both;
            this.grdForm.Location = new System.Drawing.Point(0, 198);
            this.grdForm.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.grdForm.MultiSelect = true;
            this.grdForm.Name = "grdForm";
            this.grdForm.NoItemsText = "没有符合条件的数据，请调整查询条件后再试.";
            this.grdForm.Size = new System.Drawing.Size(1883, 700);
            this.grdForm.TabIndex = 4;
            this.grdForm.TableModel = this.grdFormRows;
            this.grdForm.Text = "table1";
            this.grdForm.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.grdForm_SelectionChanged);
            this.grdForm.DoubleClick += new System.EventHandler(this.grdForm_DoubleClick);
            this.grdForm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdForm_KeyDown);
            // 
            // grdFormCols
            // 
            this.grdFormCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.chkFirst,
            this.colCode,
            this.col_Type,
            this.col_Audit,
            this.col_TargetWH,
            this.col_FromWH,
            this.col_Company,
            this.colNum,
            this.col_Freight,
            this.col_FreightCost,
            this.col_Money,
            this.col_Tax,
            this.col_Master,
            this.col_Date,
            this.col_Operator,
            this.col_Note,
            this.col_Source,
            this.colLogistics});
            // 
            // chkFirst
            // 
            this.chkFirst.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.chkFirst.Sortable = false;
            this.chkFirst.Width = 20;
            // 
            // colCode
            // 
            this.colCode.Text = "编号";
            this.colCode.Width = 135;
            // 
            // col_Type
            // 
            this.col_Type.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.col_Type.Editable = false;
            this.col_Type.Text = "单据类型";
            this.col_Type.Width = 80;
            // 
            // col_Audit
            // 
            this.col_Audit.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.col_Audit.Editable = false;
            this.col_Audit.Text = "审核状态";
            // 
            // col_TargetWH
            // 
            this.col_TargetWH.Editable = false;
            this.col_TargetWH.Text = "目标仓库";
            this.col_TargetWH.Width = 100;
            // 
            // col_FromWH
            // 
            this.col_FromWH.Editable = false;
            this.col_FromWH.Text = "调拨仓库";
            this.col_FromWH.Width = 100;
            // 
            // col_Company
            // 
            this.col_Company.Editable = false;
            this.col_Company.Text = "供应商/客户名称";
            this.col_Company.Width = 150;
            // 
            // colNum
            // 
            this.colNum.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.colNum.Editable = false;
            this.colNum.Text = "数量";
            this.colNum.Width = 60;
            // 
            // col_Freight
            // 
            this.col_Freight.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.col_Freight.Editable = false;
            this.col_Freight.Text = "运费";
            this.col_Freight.Width = 60;
            // 
            // col_FreightCost
            // 
            this.col_FreightCost.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.col_FreightCost.Editable = false;
            this.col_FreightCost.Text = "运费成本";
            this.col_FreightCost.Width = 60;
            // 
            // col_Money
            // 
            this.col_Money.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.col_Money.Editable = false;
            this.col_Money.Text = "金额(含运费)";
            this.col_Money.Width = 100;
            // 
            // col_Tax
            // 
            this.col_Tax.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.col_Tax.Editable = false;
            this.col_Tax.Text = "税金";
            this.col_Tax.Width = 70;
            // 
            // col_Master
            // 
            this.col_Master.Editable = false;
            this.col_Master.Text = "经办人";
            this.col_Master.Width = 80;
            // 
            // col_Date
            // 
            this.col_Date.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.col_Date.Editable = false;
            this.col_Date.Text = "日期";
            this.col_Date.Width = 130;
            // 
            // col_Operator
            // 
            this.col_Operator.Editable = false;
            this.col_Operator.Text = "操作员";
            // 
            // col_Note
            // 
            this.col_Note.Editable = false;
            this.col_Note.Text = "备注";
            this.col_Note.Width = 100;
            // 
            // col_Source
            // 
            this.col_Source.Editable = false;
            this.col_Source.Text = "来源";
            this.col_Source.Width = 180;
            // 
            // colLogistics
            // 
            this.colLogistics.Editable = false;
            this.colLogistics.Text = "物流公司";
            this.colLogistics.Width = 80;
            // 
            // grdFormRows
            // 
            this.grdFormRows.RowHeight = 22;
            // 
            // pnlTotal
            // 
            this.pnlTotal.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlTotal.Controls.Add(this.labTax);
            this.pnlTotal.Controls.Add(this.labMoney);
            this.pnlTotal.Controls.Add(this.labNum);
            this.pnlTotal.Controls.Add(this.labFreightCost);
            this.pnlTotal.Controls.Add(this.labFreight);
            this.pnlTotal.Controls.Add(this.label7);
            this.pnlTotal.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlTotal.Location = new System.Drawing.Point(0, 898);
            this.pnlTotal.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.pnlTotal.Name = "pnlTotal";
            this.pnlTotal.Size = new System.Drawing.Size(1883, 42);
            this.pnlTotal.TabIndex = 5;
            this.pnlTotal.Visible = false;
            // 
            // labTax
            // 
            this.labTax.AutoSize = true;
            this.labTax.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTax.Location = new System.Drawing.Point(831, 9);
            this.labTax.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labTax.Name = "labTax";
            this.labTax.Size = new System.Drawing.Size(102, 21);
            this.labTax.TabIndex = 1;
            this.labTax.Text = "税金={0}";
            // 
            // labMoney
            // 
            this.labMoney.AutoSize = true;
            this.labMoney.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labMoney.Location = new System.Drawing.Point(638, 9);
            this.labMoney.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labMoney.Name = "labMoney";
            this.labMoney.Size = new System.Drawing.Size(102, 21);
            this.labMoney.TabIndex = 1;
            this.labMoney.Text = "金额={0}";
            // 
            // labNum
            // 
            this.labNum.AutoSize = true;
            this.labNum.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labNum.Location = new System.Drawing.Point(117, 9);
            this.labNum.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labNum.Name = "labNum";
            this.labNum.Size = new System.Drawing.Size(102, 21);
            this.labNum.TabIndex = 1;
            this.labNum.Text = "数量={0}";
            // 
            // labFreightCost
            // 
            this.labFreightCost.AutoSize = true;
            this.labFreightCost.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labFreightCost.Location = new System.Drawing.Point(433, 9);
            this.labFreightCost.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labFreightCost.Name = "labFreightCost";
            this.labFreightCost.Size = new System.Drawing.Size(146, 21);
            this.labFreightCost.TabIndex = 1;
            this.labFreightCost.Text = "运费成本={0}";
            // 
            // labFreight
            // 
            this.labFreight.AutoSize = true;
            this.labFreight.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labFreight.Location = new System.Drawing.Point(275, 9);
            this.labFreight.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labFreight.Name = "labFreight";
            this.labFreight.Size = new System.Drawing.Size(102, 21);
            this.labFreight.TabIndex = 1;
            this.labFreight.Text = "运费={0}";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label7.Location = new System.Drawing.Point(11, 9);
            this.label7.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(54, 21);
            this.label7.TabIndex = 0;
            this.label7.Text = "合计";
            // 
            // FrmStockForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1883, 940);
            this.Controls.Add(this.chkHeader);
            this.Controls.Add(this.grdForm);
            this.Controls.Add(this.pnlTotal);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.Name = "FrmStockForm";
            this.Text = "单据管理";
            this.Load += new System.EventHandler(this.FrmStockForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmStockForm_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdForm)).EndInit();
            this.pnlTotal.ResumeLayout(false);
            this.pnlTotal.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnView;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnAudit;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.TextBox txtCode;
        protected System.Windows.Forms.ComboBox cmbWareHouse;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.ComboBox cmbType;
        protected System.Windows.Forms.Label label5;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.Label labType;
        protected System.Windows.Forms.DateTimePicker txtDateBeign;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.DateTimePicker txtDateEnd;
        private System.Windows.Forms.CheckBox chkOnlyNoAudit;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.ComboBox cmbMaster;
        protected System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripButton btnTakeProduct;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.CheckBox chkHeader;
        private XPTable.Models.Table grdForm;
        private XPTable.Models.ColumnModel grdFormCols;
        private XPTable.Models.TableModel grdFormRows;
        private XPTable.Models.CheckBoxColumn chkFirst;
        private XPTable.Models.TextColumn col_Type;
        private XPTable.Models.TextColumn col_Audit;
        private XPTable.Models.TextColumn col_TargetWH;
        private XPTable.Models.TextColumn col_FromWH;
        private XPTable.Models.TextColumn col_Company;
        private XPTable.Models.NumberColumn col_Freight;
        private XPTable.Models.NumberColumn col_Money;
        private XPTable.Models.NumberColumn col_Tax;
        private XPTable.Models.TextColumn col_Master;
        private XPTable.Models.TextColumn col_Date;
        private XPTable.Models.TextColumn col_Note;
        private XPTable.Models.TextColumn col_Operator;
        protected System.Windows.Forms.Label label6;
        private XPTable.Models.ImageColumn colCode;
        private System.Windows.Forms.Panel pnlTotal;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label labTax;
        private System.Windows.Forms.Label labMoney;
        private System.Windows.Forms.Label labFreight;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem btnExportToExcel;
        protected MyControl.CompanyCombox cmbCompany;
        protected System.Windows.Forms.Label label8;
        private XPTable.Models.NumberColumn colNum;
        private System.Windows.Forms.Label labNum;
        protected System.Windows.Forms.ComboBox cmbOrigin;
        protected System.Windows.Forms.Label labOrigin;
        private XPTable.Models.NumberColumn col_FreightCost;
        private System.Windows.Forms.Label labFreightCost;
        private System.Windows.Forms.ToolStripButton btnBatchNotes;
        private XPTable.Models.TextColumn col_Source;
        private System.Windows.Forms.ToolStripButton btnSync;
        private XPTable.Models.TextColumn colLogistics;
        private System.Windows.Forms.ToolStripDropDownButton ddlImport;
        private System.Windows.Forms.ToolStripMenuItem itemSOFromExcel;

    }
}
