namespace Evmenia.DranoNo.Windows.WinForms
{
    partial class TabProductList
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tbProducts = new XPTable.Models.Table();
            this.tbProductsCols = new XPTable.Models.ColumnModel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuCheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tbProductsRows = new XPTable.Models.TableModel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.ddlImport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemFromTaobao = new System.Windows.Forms.ToolStripMenuItem();
            this.itemFromAlibaba = new System.Windows.Forms.ToolStripMenuItem();
            this.itemFromJD = new System.Windows.Forms.ToolStripMenuItem();
            this.itemFromPDD = new System.Windows.Forms.ToolStripMenuItem();
            this.itemFromYZ = new System.Windows.Forms.ToolStripMenuItem();
            this.itemFromExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.itemSkuFromExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.ddlExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.itemToExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.btnView = new System.Windows.Forms.ToolStripButton();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnCopy = new System.Windows.Forms.ToolStripButton();
            this.btnBatch = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnUpdateCost = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdateBrand = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdateNote = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdateMinStock = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdateMaxStock = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdatePrice1 = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdatePrice2 = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdateTbVirtualNum = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdateWeight = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdateShelf = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnMoveto = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnSkuMode = new System.Windows.Forms.ToolStripButton();
            this.btnStockLog = new System.Windows.Forms.ToolStripButton();
            this.ddlPrint = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuPrintList = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPrintLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLabelTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDefaultLabelTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.itemFromXHS = new System.Windows.Forms.ToolStripMenuItem();
            this.itemFromWX = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbProducts)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ItemHeight = 24;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(436, 906);
            this.treeView1.TabIndex = 7;
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.Leave += new System.EventHandler(this.treeView1_Leave);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 56);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 70);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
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
            this.splitContainer1.Panel2.Controls.Add(this.tbProducts);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(2588, 906);
            this.splitContainer1.SplitterDistance = 436;
            this.splitContainer1.SplitterWidth = 8;
            this.splitContainer1.TabIndex = 8;
            // 
            // tbProducts
            // 
            this.tbProducts.ColumnModel = this.tbProductsCols;
            this.tbProducts.ContextMenuStrip = this.contextMenuStrip1;
            this.tbProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbProducts.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbProducts.FullRowSelect = true;
            this.tbProducts.GridLines = XPTable.Models.GridLines.Both;
            this.tbProducts.Location = new System.Drawing.Point(0, 0);
            this.tbProducts.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.tbProducts.MultiSelect = true;
            this.tbProducts.Name = "tbProducts";
            this.tbProducts.NoItemsText = "没有产品，请先导入或新建立产品资料";
            this.tbProducts.SelectionStyle = XPTable.Models.SelectionStyle.Grid;
            this.tbProducts.Size = new System.Drawing.Size(2144, 906);
            this.tbProducts.TabIndex = 0;
            this.tbProducts.TableModel = this.tbProductsRows;
            this.tbProducts.Text = "table1";
            this.tbProducts.CellDoubleClick += new XPTable.Events.CellMouseEventHandler(this.tbProducts_CellDoubleClick);
            this.tbProducts.CellClick += new XPTable.Events.CellMouseEventHandler(this.tbProducts_CellClick);
            this.tbProducts.DoubleClick += new System.EventHandler(this.tbProducts_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCheckAll});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(170, 40);
            // 
            // menuCheckAll
            // 
            this.menuCheckAll.Name = "menuCheckAll";
            this.menuCheckAll.Size = new System.Drawing.Size(169, 36);
            this.menuCheckAll.Text = "全选(A)";
            this.menuCheckAll.Click += new System.EventHandler(this.menuCheckAll_Click);
            // 
            // tbProductsRows
            // 
            this.tbProductsRows.RowHeight = 24;
            this.tbProductsRows.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.tbProductsRows_SelectionChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.ddlImport,
            this.ddlExport,
            this.btnView,
            this.btnEdit,
            this.btnCopy,
            this.btnBatch,
            this.btnSearch,
            this.btnRefresh,
            this.btnMoveto,
            this.btnDelete,
            this.btnSkuMode,
            this.btnStockLog,
            this.ddlPrint,
            this.toolStripSeparator2,
            this.btnBack,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(2588, 70);
            this.toolStrip1.TabIndex = 6;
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
            this.btnAdd.Size = new System.Drawing.Size(119, 67);
            this.btnAdd.Text = "新增(&A)";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAdd.ToolTipText = "增加新产品";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // ddlImport
            // 
            this.ddlImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemFromTaobao,
            this.itemFromAlibaba,
            this.itemFromJD,
            this.itemFromPDD,
            this.itemFromXHS,
            this.itemFromWX,
            this.itemFromYZ,
            this.itemFromExcel,
            this.itemSkuFromExcel});
            this.ddlImport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_import;
            this.ddlImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlImport.Name = "ddlImport";
            this.ddlImport.Size = new System.Drawing.Size(98, 67);
            this.ddlImport.Text = "导入(&I)";
            this.ddlImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlImport.ToolTipText = "从外部导入产品资料";
            // 
            // itemFromTaobao
            // 
            this.itemFromTaobao.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_taobao;
            this.itemFromTaobao.Name = "itemFromTaobao";
            this.itemFromTaobao.Size = new System.Drawing.Size(310, 38);
            this.itemFromTaobao.Text = "从淘宝下载(&T)";
            this.itemFromTaobao.Click += new System.EventHandler(this.itemFromTaobao_Click);
            // 
            // itemFromAlibaba
            // 
            this.itemFromAlibaba.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_alibaba;
            this.itemFromAlibaba.Name = "itemFromAlibaba";
            this.itemFromAlibaba.Size = new System.Drawing.Size(310, 38);
            this.itemFromAlibaba.Text = "从阿里巴巴下载(&A)";
            this.itemFromAlibaba.Click += new System.EventHandler(this.itemFromAlibaba_Click);
            // 
            // itemFromJD
            // 
            this.itemFromJD.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_jdkd32;
            this.itemFromJD.Name = "itemFromJD";
            this.itemFromJD.Size = new System.Drawing.Size(310, 38);
            this.itemFromJD.Text = "从京东下载(&J)";
            this.itemFromJD.Click += new System.EventHandler(this.itemFromJD_Click);
            // 
            // itemFromPDD
            // 
            this.itemFromPDD.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_pdd32;
            this.itemFromPDD.Name = "itemFromPDD";
            this.itemFromPDD.Size = new System.Drawing.Size(310, 38);
            this.itemFromPDD.Text = "从拼多多下载(&P)";
            this.itemFromPDD.Click += new System.EventHandler(this.itemFromPDD_Click);
            // 
            // itemFromYZ
            // 
            this.itemFromYZ.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_yz_32;
            this.itemFromYZ.Name = "itemFromYZ";
            this.itemFromYZ.Size = new System.Drawing.Size(310, 38);
            this.itemFromYZ.Text = "从有赞下载(&Y)";
            this.itemFromYZ.Click += new System.EventHandler(this.itemFromYZ_Click);
            // 
            // itemFromExcel
            // 
            this.itemFromExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemFromExcel.Name = "itemFromExcel";
            this.itemFromExcel.Size = new System.Drawing.Size(310, 38);
            this.itemFromExcel.Text = "从Excel导入产品(&E)";
            this.itemFromExcel.Click += new System.EventHandler(this.itemFromExcel_Click);
            // 
            // itemSkuFromExcel
            // 
            this.itemSkuFromExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemSkuFromExcel.Name = "itemSkuFromExcel";
            this.itemSkuFromExcel.Size = new System.Drawing.Size(310, 38);
            this.itemSkuFromExcel.Text = "从Excel导入SKU(&S)";
            this.itemSkuFromExcel.Click += new System.EventHandler(this.itemSkuFromExcel_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemToExcel});
            this.ddlExport.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new System.Drawing.Size(111, 67);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // itemToExcel
            // 
            this.itemToExcel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_excel;
            this.itemToExcel.Name = "itemToExcel";
            this.itemToExcel.Size = new System.Drawing.Size(246, 36);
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
            this.btnView.Size = new System.Drawing.Size(118, 67);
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
            this.btnEdit.Size = new System.Drawing.Size(115, 67);
            this.btnEdit.Text = "编辑(&E)";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnEdit.ToolTipText = "编辑选中产品";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Enabled = false;
            this.btnCopy.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_copy;
            this.btnCopy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCopy.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnCopy.Size = new System.Drawing.Size(118, 67);
            this.btnCopy.Text = "复制(&C)";
            this.btnCopy.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnCopy.ToolTipText = "编辑选中产品";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnBatch
            // 
            this.btnBatch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnUpdateCost,
            this.btnUpdateBrand,
            this.btnUpdateNote,
            this.btnUpdateMinStock,
            this.btnUpdateMaxStock,
            this.btnUpdatePrice1,
            this.btnUpdatePrice2,
            this.btnUpdateTbVirtualNum,
            this.btnUpdateWeight,
            this.btnUpdateShelf});
            this.btnBatch.Enabled = false;
            this.btnBatch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_batchupdate;
            this.btnBatch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBatch.Name = "btnBatch";
            this.btnBatch.Size = new System.Drawing.Size(123, 67);
            this.btnBatch.Text = "批量修改";
            this.btnBatch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnBatch.ToolTipText = "批量修改";
            // 
            // btnUpdateCost
            // 
            this.btnUpdateCost.Name = "btnUpdateCost";
            this.btnUpdateCost.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateCost.Text = "批量修改成本价(&C)";
            this.btnUpdateCost.Click += new System.EventHandler(this.btnUpdateCost_Click);
            // 
            // btnUpdateBrand
            // 
            this.btnUpdateBrand.Name = "btnUpdateBrand";
            this.btnUpdateBrand.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateBrand.Text = "批量修改品牌(&B)";
            this.btnUpdateBrand.Click += new System.EventHandler(this.btnUpdateBrand_Click);
            // 
            // btnUpdateNote
            // 
            this.btnUpdateNote.Name = "btnUpdateNote";
            this.btnUpdateNote.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateNote.Text = "批量修改备注(&N)";
            this.btnUpdateNote.Click += new System.EventHandler(this.btnUpdateNote_Click);
            // 
            // btnUpdateMinStock
            // 
            this.btnUpdateMinStock.Name = "btnUpdateMinStock";
            this.btnUpdateMinStock.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateMinStock.Text = "批量修改库存下限(&S)";
            this.btnUpdateMinStock.Click += new System.EventHandler(this.btnUpdateMinStock_Click);
            // 
            // btnUpdateMaxStock
            // 
            this.btnUpdateMaxStock.Name = "btnUpdateMaxStock";
            this.btnUpdateMaxStock.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateMaxStock.Text = "批量修改库存上限(&X)";
            this.btnUpdateMaxStock.Click += new System.EventHandler(this.btnUpdateMaxStock_Click);
            // 
            // btnUpdatePrice1
            // 
            this.btnUpdatePrice1.Name = "btnUpdatePrice1";
            this.btnUpdatePrice1.Size = new System.Drawing.Size(336, 36);
            this.btnUpdatePrice1.Text = "批量修改市场价(&M)";
            this.btnUpdatePrice1.Click += new System.EventHandler(this.btnUpdatePrice1_Click);
            // 
            // btnUpdatePrice2
            // 
            this.btnUpdatePrice2.Name = "btnUpdatePrice2";
            this.btnUpdatePrice2.Size = new System.Drawing.Size(336, 36);
            this.btnUpdatePrice2.Text = "批量修改批发价(&P)";
            this.btnUpdatePrice2.Click += new System.EventHandler(this.btnUpdatePrice2_Click);
            // 
            // btnUpdateTbVirtualNum
            // 
            this.btnUpdateTbVirtualNum.Name = "btnUpdateTbVirtualNum";
            this.btnUpdateTbVirtualNum.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateTbVirtualNum.Text = "批量修改虚拟库存数(&V)";
            this.btnUpdateTbVirtualNum.Click += new System.EventHandler(this.btnUpdateTbVirtualNum_Click);
            // 
            // btnUpdateWeight
            // 
            this.btnUpdateWeight.Name = "btnUpdateWeight";
            this.btnUpdateWeight.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateWeight.Text = "批量修改重量(&W)";
            this.btnUpdateWeight.Click += new System.EventHandler(this.btnUpdateWeight_Click);
            // 
            // btnUpdateShelf
            // 
            this.btnUpdateShelf.Name = "btnUpdateShelf";
            this.btnUpdateShelf.Size = new System.Drawing.Size(336, 36);
            this.btnUpdateShelf.Text = "批量修改货架(&H)";
            this.btnUpdateShelf.Click += new System.EventHandler(this.btnUpdateShelf_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.search;
            this.btnSearch.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSearch.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnSearch.Size = new System.Drawing.Size(115, 67);
            this.btnSearch.Text = "查找(&F)";
            this.btnSearch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSearch.ToolTipText = "搜索产品";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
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
            // btnMoveto
            // 
            this.btnMoveto.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_move_to_folder;
            this.btnMoveto.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnMoveto.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMoveto.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnMoveto.Name = "btnMoveto";
            this.btnMoveto.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnMoveto.Size = new System.Drawing.Size(116, 67);
            this.btnMoveto.Text = "转移(&T)";
            this.btnMoveto.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnMoveto.ToolTipText = "转移选中产品到指定类别";
            this.btnMoveto.Click += new System.EventHandler(this.btnMoveto_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_DeleteRed;
            this.btnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnDelete.Size = new System.Drawing.Size(120, 67);
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDelete.ToolTipText = "删除钩选中产品";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnSkuMode
            // 
            this.btnSkuMode.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_skumode_32;
            this.btnSkuMode.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSkuMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSkuMode.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnSkuMode.Name = "btnSkuMode";
            this.btnSkuMode.Size = new System.Drawing.Size(143, 67);
            this.btnSkuMode.Text = "SKU模式(&S)";
            this.btnSkuMode.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnSkuMode.ToolTipText = "启用SKU模式，每个产品SKU都需要进行编码，适合大商家";
            this.btnSkuMode.Click += new System.EventHandler(this.btnSkuMode_Click);
            // 
            // btnStockLog
            // 
            this.btnStockLog.Enabled = false;
            this.btnStockLog.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_detail;
            this.btnStockLog.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnStockLog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStockLog.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnStockLog.Name = "btnStockLog";
            this.btnStockLog.Size = new System.Drawing.Size(148, 67);
            this.btnStockLog.Text = "出入记录(&D)";
            this.btnStockLog.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnStockLog.ToolTipText = "查看出入库明细记录";
            this.btnStockLog.Click += new System.EventHandler(this.btnStockLog_Click);
            // 
            // ddlPrint
            // 
            this.ddlPrint.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPrintList,
            this.menuPrintLabel,
            this.menuLabelTemplate,
            this.menuDefaultLabelTemplate});
            this.ddlPrint.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.ddlPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddlPrint.Name = "ddlPrint";
            this.ddlPrint.Size = new System.Drawing.Size(106, 67);
            this.ddlPrint.Text = "打印(&P)";
            this.ddlPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.ddlPrint.ToolTipText = "将产品资料导出到本地";
            // 
            // menuPrintList
            // 
            this.menuPrintList.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_print;
            this.menuPrintList.Name = "menuPrintList";
            this.menuPrintList.Size = new System.Drawing.Size(280, 36);
            this.menuPrintList.Text = "打印产品列表(&P)";
            this.menuPrintList.Click += new System.EventHandler(this.menuPrintList_Click);
            // 
            // menuPrintLabel
            // 
            this.menuPrintLabel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_tags;
            this.menuPrintLabel.Name = "menuPrintLabel";
            this.menuPrintLabel.Size = new System.Drawing.Size(280, 36);
            this.menuPrintLabel.Text = "打印产品标签(&L)";
            this.menuPrintLabel.Click += new System.EventHandler(this.menuPrintLabel_Click);
            // 
            // menuLabelTemplate
            // 
            this.menuLabelTemplate.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_diagram;
            this.menuLabelTemplate.Name = "menuLabelTemplate";
            this.menuLabelTemplate.Size = new System.Drawing.Size(280, 36);
            this.menuLabelTemplate.Text = "产品标签模板设计";
            this.menuLabelTemplate.Click += new System.EventHandler(this.menuLabelTemplate_Click);
            // 
            // menuDefaultLabelTemplate
            // 
            this.menuDefaultLabelTemplate.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.btn_revert;
            this.menuDefaultLabelTemplate.Name = "menuDefaultLabelTemplate";
            this.menuDefaultLabelTemplate.Size = new System.Drawing.Size(280, 36);
            this.menuDefaultLabelTemplate.Text = "恢复默认标签模板";
            this.menuDefaultLabelTemplate.Click += new System.EventHandler(this.menuDefaultLabelTemplate_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 70);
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
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 112);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(12, 4, 0, 4);
            this.menuStrip1.Size = new System.Drawing.Size(1530, 50);
            this.menuStrip1.TabIndex = 11;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.toolStripMenuItem1.Size = new System.Drawing.Size(74, 42);
            this.toolStripMenuItem1.Text = "查找";
            this.toolStripMenuItem1.Visible = false;
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // itemFromXHS
            // 
            this.itemFromXHS.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_xhs_32;
            this.itemFromXHS.Name = "itemFromXHS";
            this.itemFromXHS.Size = new System.Drawing.Size(310, 38);
            this.itemFromXHS.Text = "从小红书下载(&S)";
            this.itemFromXHS.Click += new System.EventHandler(this.itemFromXHS_Click);
            // 
            // itemFromWX
            // 
            this.itemFromWX.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_wxshop32;
            this.itemFromWX.Name = "itemFromWX";
            this.itemFromWX.Size = new System.Drawing.Size(310, 38);
            this.itemFromWX.Text = "从微信小店下载(&S)";
            this.itemFromWX.Click += new System.EventHandler(this.itemFromWX_Click);
            // 
            // TabProductList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TabProductList";
            this.Size = new System.Drawing.Size(2588, 976);
            this.Load += new System.EventHandler(this.TabProductList_Load);
            this.Enter += new System.EventHandler(this.TabProductList_Enter);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbProducts)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripButton btnView;
        private System.Windows.Forms.ToolStripDropDownButton ddlImport;
        private System.Windows.Forms.ToolStripMenuItem itemFromTaobao;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripDropDownButton ddlExport;
        private System.Windows.Forms.ToolStripMenuItem itemToExcel;
        private System.Windows.Forms.ToolStripMenuItem itemFromExcel;
        private XPTable.Models.Table tbProducts;
        private XPTable.Models.ColumnModel tbProductsCols;
        private XPTable.Models.TableModel tbProductsRows;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuCheckAll;
        private System.Windows.Forms.ToolStripButton btnMoveto;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripButton btnCopy;
        private System.Windows.Forms.ToolStripDropDownButton btnBatch;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateCost;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateBrand;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateNote;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateMinStock;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateMaxStock;
        private System.Windows.Forms.ToolStripMenuItem btnUpdatePrice1;
        private System.Windows.Forms.ToolStripMenuItem btnUpdatePrice2;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateTbVirtualNum;
        private System.Windows.Forms.ToolStripButton btnSkuMode;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateWeight;
        private System.Windows.Forms.ToolStripButton btnStockLog;
        private System.Windows.Forms.ToolStripMenuItem btnUpdateShelf;
        private System.Windows.Forms.ToolStripMenuItem itemSkuFromExcel;
        private System.Windows.Forms.ToolStripMenuItem itemFromAlibaba;
        private System.Windows.Forms.ToolStripMenuItem itemFromJD;
        private System.Windows.Forms.ToolStripMenuItem itemFromPDD;
        private System.Windows.Forms.ToolStripMenuItem itemFromYZ;
        private System.Windows.Forms.ToolStripDropDownButton ddlPrint;
        private System.Windows.Forms.ToolStripMenuItem menuPrintList;
        private System.Windows.Forms.ToolStripMenuItem menuPrintLabel;
        private System.Windows.Forms.ToolStripMenuItem menuLabelTemplate;
        private System.Windows.Forms.ToolStripMenuItem menuDefaultLabelTemplate;
        private System.Windows.Forms.ToolStripMenuItem itemFromXHS;
        private System.Windows.Forms.ToolStripMenuItem itemFromWX;
    }
}
