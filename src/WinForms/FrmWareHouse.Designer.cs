namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class FrmWareHouse
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components=null;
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
        //小图标列表
        private System.Windows.Forms.ImageList smallIconList = new System.Windows.Forms.ImageList();

        private System.Windows.Forms.ImageList largeIconList = new System.Windows.Forms.ImageList();

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWareHouse));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.ddlImport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemFromExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.btnView = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.ddlView = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemBigIcon = new System.Windows.Forms.ToolStripMenuItem();
            this.itemListView = new System.Windows.Forms.ToolStripMenuItem();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.listview1 = new System.Windows.Forms.ListView();
            this.hdName = new System.Windows.Forms.ColumnHeader();
            this.hdCode = new System.Windows.Forms.ColumnHeader();
            this.hdAddress = new System.Windows.Forms.ColumnHeader();
            this.hdTelphone = new System.Windows.Forms.ColumnHeader();
            this.hdTotal = new System.Windows.Forms.ColumnHeader();
            this.btnSetDef = new System.Windows.Forms.ToolStripButton();
            this.hdDefault = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.ddlImport,
            this.ddlExport,
            this.btnView,
            this.btnEdit,
            this.btnDelete,
            this.btnSetDef,
            this.toolStripSeparator1,
            this.btnBack,
            this.btnRefresh,
            this.ddlView,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(850, 56);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Add;
            this.toolStripButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.toolStripButton1.Size = new System.Drawing.Size(72, 53);
            this.toolStripButton1.Text = "新增(&A)";
            this.toolStripButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton1.ToolTipText = "新增仓库";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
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
            this.ddlImport.ToolTipText = "从外部导入仓库资料";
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
            this.ddlExport.ToolTipText = "将仓库资料导出到本地";
            // 
            // itemToExcel
            // 
            this.itemToExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemToExcel.Name = "itemToExcel";
            this.itemToExcel.Size = new System.Drawing.Size(156, 22);
            this.itemToExcel.Text = "导出为Excel(&E)";
            this.itemToExcel.Click += new System.EventHandler(this.itemToExcel_Click);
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
            this.btnView.Size = new System.Drawing.Size(72, 53);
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
            this.btnEdit.Size = new System.Drawing.Size(71, 53);
            this.btnEdit.Text = "编辑(&E)";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnEdit.ToolTipText = "编辑选中仓库";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_DeleteRed;
            this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnDelete.Size = new System.Drawing.Size(71, 53);
            this.btnDelete.Text = "删除(&E)";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDelete.ToolTipText = "删除选中仓库";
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
            // ddlView
            // 
            this.ddlView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemBigIcon,
            this.itemListView});
            this.ddlView.Image = ((System.Drawing.Image)(resources.GetObject("ddlView.Image")));
            this.ddlView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlView.Name = "ddlView";
            this.ddlView.Size = new System.Drawing.Size(45, 53);
            this.ddlView.Text = "视图";
            this.ddlView.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlView.ToolTipText = "列表视图";
            this.ddlView.Visible = false;
            this.ddlView.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ddlView_DropDownItemClicked);
            // 
            // itemBigIcon
            // 
            this.itemBigIcon.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_picture;
            this.itemBigIcon.Name = "itemBigIcon";
            this.itemBigIcon.Size = new System.Drawing.Size(112, 22);
            this.itemBigIcon.Text = "大图标";
            // 
            // itemListView
            // 
            this.itemListView.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_list;
            this.itemListView.Name = "itemListView";
            this.itemListView.Size = new System.Drawing.Size(112, 22);
            this.itemListView.Text = "列表";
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
            // listview1
            // 
            this.listview1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdName,
            this.hdCode,
            this.hdAddress,
            this.hdTelphone,
            this.hdTotal,
            this.hdDefault});
            this.listview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listview1.FullRowSelect = true;
            this.listview1.GridLines = true;
            this.listview1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listview1.Location = new System.Drawing.Point(0, 56);
            this.listview1.MultiSelect = false;
            this.listview1.Name = "listview1";
            this.listview1.Size = new System.Drawing.Size(850, 388);
            this.listview1.TabIndex = 1;
            this.listview1.UseCompatibleStateImageBehavior = false;
            this.listview1.View = System.Windows.Forms.View.Details;
            this.listview1.SelectedIndexChanged += new System.EventHandler(this.listview1_SelectedIndexChanged);
            this.listview1.DoubleClick += new System.EventHandler(this.listview1_DoubleClick);
            this.listview1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listview1_KeyPress);
            // 
            // hdName
            // 
            this.hdName.Text = "仓库名称";
            this.hdName.Width = 120;
            // 
            // hdCode
            // 
            this.hdCode.Text = "仓库编码";
            this.hdCode.Width = 100;
            // 
            // hdAddress
            // 
            this.hdAddress.Text = "仓库地址";
            this.hdAddress.Width = 250;
            // 
            // hdTelphone
            // 
            this.hdTelphone.Text = "仓库电话";
            this.hdTelphone.Width = 120;
            // 
            // hdTotal
            // 
            this.hdTotal.Text = "存货数量";
            this.hdTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.hdTotal.Width = 0;
            // 
            // btnSetDef
            // 
            this.btnSetDef.Enabled = false;
            this.btnSetDef.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_default;
            this.btnSetDef.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSetDef.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSetDef.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnSetDef.Name = "btnSetDef";
            this.btnSetDef.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnSetDef.Size = new System.Drawing.Size(95, 53);
            this.btnSetDef.Text = "设为默认(&S)";
            this.btnSetDef.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSetDef.ToolTipText = "设置为个人默认仓库";
            this.btnSetDef.Click += new System.EventHandler(this.btnSetDef_Click);
            // 
            // hdDefault
            // 
            this.hdDefault.Text = "是否默认";
            this.hdDefault.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.hdDefault.Width = 70;
            // 
            // FrmWareHouse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(850, 444);
            this.Controls.Add(this.listview1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Name = "FrmWareHouse";
            this.Text = "仓库管理";
            this.Load += new System.EventHandler(this.FrmWareHouse_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmWareHouse_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnView;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ListView listview1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ColumnHeader hdName;
        private System.Windows.Forms.ColumnHeader hdAddress;
        private System.Windows.Forms.ColumnHeader hdTelphone;
        private System.Windows.Forms.ColumnHeader hdTotal;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripDropDownButton ddlView;
        private System.Windows.Forms.ToolStripMenuItem itemListView;
        private System.Windows.Forms.ToolStripMenuItem itemBigIcon;
        private System.Windows.Forms.ColumnHeader hdCode;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem itemToExcel;
        private System.Windows.Forms.ToolStripDropDownButton ddlImport;
        private System.Windows.Forms.ToolStripMenuItem itemFromExcel;
        private System.Windows.Forms.ToolStripButton btnSetDef;
        private System.Windows.Forms.ColumnHeader hdDefault;
    }
}
