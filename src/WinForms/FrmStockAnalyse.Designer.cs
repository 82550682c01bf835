namespace Evmenia.DranoNo.Windows.WinForms {
    partial class FrmStockAnalyse {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer1 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkSplitComp = new System.Windows.Forms.CheckBox();
            this.cmbOrigin = new System.Windows.Forms.ComboBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.labOrigin = new System.Windows.Forms.Label();
            this.cmbCatetory = new Evmenia.DranoNo.Windows.WinForms.MyControl.ComboBoxTreeView();
            this.label5 = new System.Windows.Forms.Label();
            this.txtDateEnd = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDateBeign = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cmbFilter = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lnkUnsalableSetting = new System.Windows.Forms.LinkLabel();
            this.treeListView1 = new System.Windows.Forms.TreeListView();
            this.colCode = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colSpecProps = new System.Windows.Forms.ColumnHeader();
            this.colSaleNum = new System.Windows.Forms.ColumnHeader();
            this.colSaleMoney = new System.Windows.Forms.ColumnHeader();
            this.colCost = new System.Windows.Forms.ColumnHeader();
            this.colTaxes = new System.Windows.Forms.ColumnHeader();
            this.colProfit = new System.Windows.Forms.ColumnHeader();
            this.colDailySales = new System.Windows.Forms.ColumnHeader();
            this.colStock = new System.Windows.Forms.ColumnHeader();
            this.colExpendDays = new System.Windows.Forms.ColumnHeader();
            this.colReplenishment = new System.Windows.Forms.ColumnHeader();
            this.colUnsalable = new System.Windows.Forms.ColumnHeader();
            this.colShelf = new System.Windows.Forms.ColumnHeader();
            this.ddlWareHouse = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnFind = new System.Windows.Forms.ToolStripButton();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.chkSplitComp);
            this.panel1.Controls.Add(this.cmbOrigin);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Controls.Add(this.labOrigin);
            this.panel1.Controls.Add(this.cmbCatetory);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.txtDateEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtDateBeign);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 67);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1989, 64);
            this.panel1.TabIndex = 2;
            // 
            // chkSplitComp
            // 
            this.chkSplitComp.AutoSize = true;
            this.chkSplitComp.Location = new System.Drawing.Point(1385, 17);
            this.chkSplitComp.Name = "chkSplitComp";
            this.chkSplitComp.Size = new System.Drawing.Size(162, 25);
            this.chkSplitComp.TabIndex = 29;
            this.chkSplitComp.Text = "拆分组合明细";
            this.chkSplitComp.UseVisualStyleBackColor = true;
            // 
            // cmbOrigin
            // 
            this.cmbOrigin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrigin.FormattingEnabled = true;
            this.cmbOrigin.Location = new System.Drawing.Point(1054, 12);
            this.cmbOrigin.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbOrigin.Name = "cmbOrigin";
            this.cmbOrigin.Size = new System.Drawing.Size(300, 29);
            this.cmbOrigin.TabIndex = 20;
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnSearch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_search_161;
            this.btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearch.Location = new System.Drawing.Point(1575, 6);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnSearch.Size = new System.Drawing.Size(170, 46);
            this.btnSearch.TabIndex = 28;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // labOrigin
            // 
            this.labOrigin.AutoSize = true;
            this.labOrigin.BackColor = System.Drawing.Color.Transparent;
            this.labOrigin.Location = new System.Drawing.Point(990, 19);
            this.labOrigin.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labOrigin.Name = "labOrigin";
            this.labOrigin.Size = new System.Drawing.Size(52, 21);
            this.labOrigin.TabIndex = 21;
            this.labOrigin.Text = "来源";
            // 
            // cmbCatetory
            // 
            this.cmbCatetory.DropDownHeight = 150;
            this.cmbCatetory.FormattingEnabled = true;
            this.cmbCatetory.IntegralHeight = false;
            this.cmbCatetory.Location = new System.Drawing.Point(737, 12);
            this.cmbCatetory.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbCatetory.Name = "cmbCatetory";
            this.cmbCatetory.Size = new System.Drawing.Size(233, 29);
            this.cmbCatetory.TabIndex = 12;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(629, 19);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(94, 21);
            this.label5.TabIndex = 13;
            this.label5.Text = "产品类别";
            // 
            // txtDateEnd
            // 
            this.txtDateEnd.Location = new System.Drawing.Point(411, 12);
            this.txtDateEnd.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateEnd.Name = "txtDateEnd";
            this.txtDateEnd.Size = new System.Drawing.Size(198, 31);
            this.txtDateEnd.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(367, 19);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 21);
            this.label4.TabIndex = 10;
            this.label4.Text = "至";
            // 
            // txtDateBeign
            // 
            this.txtDateBeign.CustomFormat = "";
            this.txtDateBeign.Location = new System.Drawing.Point(156, 12);
            this.txtDateBeign.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.txtDateBeign.Name = "txtDateBeign";
            this.txtDateBeign.Size = new System.Drawing.Size(198, 31);
            this.txtDateBeign.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 19);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 21);
            this.label1.TabIndex = 11;
            this.label1.Text = "日期范围：从";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cmbFilter);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.lnkUnsalableSetting);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(1571, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(414, 60);
            this.panel2.TabIndex = 14;
            // 
            // cmbFilter
            // 
            this.cmbFilter.AutoCompleteCustomSource.AddRange(new string[] {
            "全部显示",
            "只列补货产品",
            "只列滞销产品"});
            this.cmbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilter.FormattingEnabled = true;
            this.cmbFilter.Items.AddRange(new object[] {
            "显示全部",
            "仅显示补货产品",
            "仅显示滞销产品"});
            this.cmbFilter.Location = new System.Drawing.Point(119, 12);
            this.cmbFilter.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.cmbFilter.Name = "cmbFilter";
            this.cmbFilter.Size = new System.Drawing.Size(167, 29);
            this.cmbFilter.TabIndex = 20;
            this.cmbFilter.SelectedIndexChanged += new System.EventHandler(this.cmbFilter_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 19);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 21);
            this.label2.TabIndex = 19;
            this.label2.Text = "显示选项";
            // 
            // lnkUnsalableSetting
            // 
            this.lnkUnsalableSetting.AutoSize = true;
            this.lnkUnsalableSetting.Location = new System.Drawing.Point(306, 19);
            this.lnkUnsalableSetting.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lnkUnsalableSetting.Name = "lnkUnsalableSetting";
            this.lnkUnsalableSetting.Size = new System.Drawing.Size(94, 21);
            this.lnkUnsalableSetting.TabIndex = 18;
            this.lnkUnsalableSetting.TabStop = true;
            this.lnkUnsalableSetting.Text = "滞销设置";
            this.lnkUnsalableSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUnsalableSetting_LinkClicked);
            // 
            // treeListView1
            // 
            this.treeListView1.AllowColumnReorder = true;
            this.treeListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCode,
            this.colName,
            this.colSpecProps,
            this.colSaleNum,
            this.colSaleMoney,
            this.colCost,
            this.colTaxes,
            this.colProfit,
            this.colDailySales,
            this.colStock,
            this.colExpendDays,
            this.colReplenishment,
            this.colUnsalable,
            this.colShelf});
            treeListViewItemCollectionComparer1.Column = 0;
            treeListViewItemCollectionComparer1.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListView1.Comparer = treeListViewItemCollectionComparer1;
            this.treeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListView1.ExpandMethod = System.Windows.Forms.TreeListViewExpandMethod.None;
            this.treeListView1.GridLines = true;
            this.treeListView1.Location = new System.Drawing.Point(0, 131);
            this.treeListView1.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.treeListView1.MultiSelect = false;
            this.treeListView1.Name = "treeListView1";
            this.treeListView1.ShowItemToolTips = true;
            this.treeListView1.Size = new System.Drawing.Size(1989, 732);
            this.treeListView1.TabIndex = 4;
            this.treeListView1.UseCompatibleStateImageBehavior = false;
            this.treeListView1.DoubleClick += new System.EventHandler(this.treeListView1_DoubleClick);
            // 
            // colCode
            // 
            this.colCode.Text = "产品编码";
            this.colCode.Width = 110;
            // 
            // colName
            // 
            this.colName.Text = "产品名称";
            this.colName.Width = 320;
            // 
            // colSpecProps
            // 
            this.colSpecProps.Text = "规格属性";
            this.colSpecProps.Width = 0;
            // 
            // colSaleNum
            // 
            this.colSaleNum.Text = "销售数量";
            this.colSaleNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colSaleNum.Width = 70;
            // 
            // colSaleMoney
            // 
            this.colSaleMoney.Text = "销售金额";
            this.colSaleMoney.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colSaleMoney.Width = 70;
            // 
            // colCost
            // 
            this.colCost.Text = "商品成本";
            this.colCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCost.Width = 70;
            // 
            // colTaxes
            // 
            this.colTaxes.Text = "税金";
            this.colTaxes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colProfit
            // 
            this.colProfit.Text = "利润";
            this.colProfit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colDailySales
            // 
            this.colDailySales.Text = "日均销量";
            this.colDailySales.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colStock
            // 
            this.colStock.Text = "现有库存";
            this.colStock.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colStock.Width = 70;
            // 
            // colExpendDays
            // 
            this.colExpendDays.Text = "可销天数";
            this.colExpendDays.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colReplenishment
            // 
            this.colReplenishment.Text = "补货建议";
            this.colReplenishment.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colReplenishment.Width = 70;
            // 
            // colUnsalable
            // 
            this.colUnsalable.Text = "滞销提示";
            this.colUnsalable.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colUnsalable.Width = 70;
            // 
            // colShelf
            // 
            this.colShelf.Text = "货架编号";
            this.colShelf.Width = 80;
            // 
            // ddlWareHouse
            // 
            this.ddlWareHouse.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.ddlWareHouse.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Home32;
            this.ddlWareHouse.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlWareHouse.Name = "ddlWareHouse";
            this.ddlWareHouse.Size = new System.Drawing.Size(109, 64);
            this.ddlWareHouse.Text = "筛选仓库";
            this.ddlWareHouse.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlWareHouse.ToolTipText = "显示指定仓库的库存";
            this.ddlWareHouse.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ddlWareHouse_DropDownItemClicked);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(147, 32);
            this.toolStripMenuItem1.Text = "主仓库";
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
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ddlWareHouse,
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
            this.toolStrip1.Size = new System.Drawing.Size(1989, 67);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "工具栏";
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
            // FrmStockAnalyse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1989, 863);
            this.Controls.Add(this.treeListView1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
            this.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.Name = "FrmStockAnalyse";
            this.Text = "补货与滞销预警分析";
            this.Load += new System.EventHandler(this.FrmStockAnalyse_Load);
            this.Shown += new System.EventHandler(this.FrmStockAnalyse_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmStockAnalyse_FormClosed);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.DateTimePicker txtDateBeign;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.DateTimePicker txtDateEnd;
        private System.Windows.Forms.Label label1;
        protected Evmenia.DranoNo.Windows.WinForms.MyControl.ComboBoxTreeView cmbCatetory;
        protected System.Windows.Forms.Label label5;
        private System.Windows.Forms.TreeListView treeListView1;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colCode;
        private System.Windows.Forms.ColumnHeader colStock;
        private System.Windows.Forms.ColumnHeader colSaleNum;
        private System.Windows.Forms.ColumnHeader colSaleMoney;
        private System.Windows.Forms.ColumnHeader colCost;
        private System.Windows.Forms.ColumnHeader colTaxes;
        private System.Windows.Forms.ColumnHeader colProfit;
        private System.Windows.Forms.ColumnHeader colDailySales;
        private System.Windows.Forms.ColumnHeader colExpendDays;
        private System.Windows.Forms.ColumnHeader colReplenishment;
        private System.Windows.Forms.ColumnHeader colUnsalable;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox cmbFilter;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel lnkUnsalableSetting;
        private System.Windows.Forms.ToolStripDropDownButton ddlWareHouse;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem btnExportToExcel;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ColumnHeader colSpecProps;
        protected System.Windows.Forms.ComboBox cmbOrigin;
        protected System.Windows.Forms.Label labOrigin;
        private System.Windows.Forms.ToolStripButton btnFind;
        private System.Windows.Forms.ColumnHeader colShelf;
        private System.Windows.Forms.CheckBox chkSplitComp;
        private System.Windows.Forms.Button btnSearch;
    }
}
