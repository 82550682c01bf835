namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmCompany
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.ddlImport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemFromExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.grdConsumer = new XPTable.Models.Table();
            this.colsCompany = new XPTable.Models.ColumnModel();
            this.colIcon = new XPTable.Models.ImageColumn();
            this.colName = new XPTable.Models.TextColumn();
            this.colTel = new XPTable.Models.TextColumn();
            this.txtMobile = new XPTable.Models.TextColumn();
            this.colFax = new XPTable.Models.TextColumn();
            this.colContact = new XPTable.Models.TextColumn();
            this.colAddress = new XPTable.Models.TextColumn();
            this.colZipCode = new XPTable.Models.TextColumn();
            this.colEmail = new XPTable.Models.TextColumn();
            this.colBankName = new XPTable.Models.TextColumn();
            this.colBankAccount = new XPTable.Models.TextColumn();
            this.colNote = new XPTable.Models.TextColumn();
            this.rowsConsumer = new XPTable.Models.TableModel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.grdSupplier = new XPTable.Models.Table();
            this.rowsSupplier = new XPTable.Models.TableModel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdConsumer)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSupplier)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.ddlImport,
            this.ddlExport,
            this.btnEdit,
            this.btnDelete,
            this.btnSearch,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnRefresh,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(954, 56);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnAdd
            // 
            this.btnAdd.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Add;
            this.btnAdd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAdd.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnAdd.Size = new System.Drawing.Size(72, 53);
            this.btnAdd.Text = "新增(&A)";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdd.ToolTipText = "新增";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // ddlImport
            // 
            this.ddlImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemFromExcel});
            this.ddlImport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_import;
            this.ddlImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlImport.Name = "ddlImport";
            this.ddlImport.Size = new System.Drawing.Size(57, 53);
            this.ddlImport.Text = "导入(&I)";
            this.ddlImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlImport.ToolTipText = "从外部导入资料";
            // 
            // itemFromExcel
            // 
            this.itemFromExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemFromExcel.Name = "itemFromExcel";
            this.itemFromExcel.Size = new System.Drawing.Size(156, 22);
            this.itemFromExcel.Text = "从Excel导入(&E)";
            this.itemFromExcel.Click += new System.EventHandler(this.itemFromExcel_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemToExcel});
            this.ddlExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new System.Drawing.Size(63, 53);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将资料导出到本地";
            // 
            // itemToExcel
            // 
            this.itemToExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemToExcel.Name = "itemToExcel";
            this.itemToExcel.Size = new System.Drawing.Size(156, 22);
            this.itemToExcel.Text = "导出为Excel(&E)";
            this.itemToExcel.Click += new System.EventHandler(this.itemToExcel_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_edit_notes;
            this.btnEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEdit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnEdit.Size = new System.Drawing.Size(71, 53);
            this.btnEdit.Text = "编辑(&E)";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnEdit.ToolTipText = "编辑选中对象";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_DeleteRed;
            this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnDelete.Size = new System.Drawing.Size(71, 53);
            this.btnDelete.Text = "删除(&E)";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDelete.ToolTipText = "删除选中对象";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 56);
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
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(6, 6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(942, 376);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.grdConsumer);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(934, 350);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "客户资料";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // grdConsumer
            // 
            this.grdConsumer.ColumnModel = this.colsCompany;
            this.grdConsumer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdConsumer.FullRowSelect = true;
            this.grdConsumer.GridLines = XPTable.Models.GridLines.Both;
            this.grdConsumer.Location = new System.Drawing.Point(0, 0);
            this.grdConsumer.MultiSelect = true;
            this.grdConsumer.Name = "grdConsumer";
            this.grdConsumer.NoItemsText = "尚未添加客户资料";
            this.grdConsumer.Size = new System.Drawing.Size(934, 350);
            this.grdConsumer.TabIndex = 0;
            this.grdConsumer.TableModel = this.rowsConsumer;
            this.grdConsumer.Text = "table1";
            this.grdConsumer.DoubleClick += new System.EventHandler(this.grdConsumer_DoubleClick);
            // 
            // colsCompany
            // 
            this.colsCompany.Columns.AddRange(new XPTable.Models.Column[] {
            this.colIcon,
            this.colName,
            this.colTel,
            this.txtMobile,
            this.colFax,
            this.colContact,
            this.colAddress,
            this.colZipCode,
            this.colEmail,
            this.colBankName,
            this.colBankAccount,
                                   this.colNote});
            this.colsCompany.HeaderHeight = 22;
            // 
            // colIcon
            // 
            this.colIcon.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colIcon.Selectable = false;
            this.colIcon.Sortable = false;
            this.colIcon.Width = 23;
            // 
            // colName
            // 
            this.colName.Editable = false;
            this.colName.Text = "名称";
            this.colName.Width = 150;
            // 
            // colTel
            // 
            this.colTel.Editable = false;
            this.colTel.Text = "电话";
            // 
            // txtMobile
            // 
            this.txtMobile.Editable = false;
            this.txtMobile.Text = "手机";
            // 
            // colFax
            // 
            this.colFax.Editable = false;
            this.colFax.Text = "传真";
            // 
            // colContact
            // 
            this.colContact.Editable = false;
            this.colContact.Text = "联系人";
            this.colContact.Width = 60;
            // 
            // colAddress
            // 
            this.colAddress.Editable = false;
            this.colAddress.Text = "详细地址";
            this.colAddress.Width = 150;
            // 
            // colZipCode
            // 
            this.colZipCode.Editable = false;
            this.colZipCode.Text = "邮编";
            this.colZipCode.Width = 60;
            // 
            // colEmail
            // 
            this.colEmail.Editable = false;
            this.colEmail.Text = "电子邮箱";
            this.colEmail.Width = 100;
            // 
            // colBankName
            // 
            this.colBankName.Editable = false;
            this.colBankName.Text = "开户银行";
            this.colBankName.Width = 90;
            // 
            // colBankAccount
            // 
            this.colBankAccount.Editable = false;
            this.colBankAccount.Text = "银行账号";
            this.colBankAccount.Width = 150;
            // 
            // colNote
            // 
            this.colNote.Editable = false;
            this.colNote.Text = "备注";
            this.colNote.Width = 150;
            // 
            // rowsConsumer
            // 
            this.rowsConsumer.RowHeight = 22;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.grdSupplier);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(934, 350);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "供应商资料";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // grdSupplier
            // 
            this.grdSupplier.ColumnModel = this.colsCompany;
            this.grdSupplier.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSupplier.FullRowSelect = true;
            this.grdSupplier.GridLines = XPTable.Models.GridLines.Both;
            this.grdSupplier.Location = new System.Drawing.Point(0, 0);
            this.grdSupplier.MultiSelect = true;
            this.grdSupplier.Name = "grdSupplier";
            this.grdSupplier.NoItemsText = "尚未添加供应商资料";
            this.grdSupplier.Size = new System.Drawing.Size(934, 350);
            this.grdSupplier.TabIndex = 1;
            this.grdSupplier.TableModel = this.rowsSupplier;
            this.grdSupplier.Text = "table1";
            this.grdSupplier.DoubleClick += new System.EventHandler(this.grdConsumer_DoubleClick);
            // 
            // rowsSupplier
            // 
            this.rowsSupplier.RowHeight = 22;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 56);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(6);
            this.panel1.Size = new System.Drawing.Size(954, 388);
            this.panel1.TabIndex = 3;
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
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // FrmCompany
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(954, 444);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmCompany";
            this.Text = "客户及供应商管理";
            this.Load += new System.EventHandler(this.FrmCompany_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCompany_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdConsumer)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdSupplier)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnAdd;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem itemToExcel;
        private System.Windows.Forms.ToolStripDropDownButton ddlImport;
        private System.Windows.Forms.ToolStripMenuItem itemFromExcel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private XPTable.Models.Table grdConsumer;
        private System.Windows.Forms.TabPage tabPage2;
        private XPTable.Models.Table grdSupplier;
        private XPTable.Models.ColumnModel colsCompany;
        private XPTable.Models.TextColumn colName;
        private XPTable.Models.TextColumn colTel;
        private XPTable.Models.ImageColumn colIcon;
        private XPTable.Models.TextColumn colAddress;
        private XPTable.Models.TextColumn colEmail;
        private XPTable.Models.TextColumn colZipCode;
        private XPTable.Models.TextColumn colContact;
        private XPTable.Models.TextColumn colBankName;
        private XPTable.Models.TextColumn colNote;
        private XPTable.Models.TextColumn colBankAccount;
        private XPTable.Models.TableModel rowsConsumer;
        private XPTable.Models.TableModel rowsSupplier;
        private System.Windows.Forms.Panel panel1;
        private XPTable.Models.TextColumn colFax;
        private XPTable.Models.TextColumn txtMobile;
        private System.Windows.Forms.ToolStripButton btnSearch;
    }
}
