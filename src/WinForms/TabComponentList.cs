/*
 * Lists the cached combination products (IsComponent 1) in an XPTable grid beside a category tree,
 * and handles editing, moving, deleting, batch updates, search, printing, and Excel export and
 * import for them. Each server call is a form POST run on a BackgroundWorker. Its completion
 * handler checks IsDisposed, treats an OK status with no parsed error as success, and writes the
 * result into AppCache before redrawing. Loading binds the product list first, then fetches SKU
 * items (in SKU mode) and stock rows, and AssignStocks patches stock and cost into rows already
 * shown. The categoryId field is the shared filter, and every grid row keeps its Product in
 * Row.Tag.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using XPTable.Events;
using XPTable.Models;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Newtonsoft.Json;
using Component = Evmenia.DranoNo.DataProviders.Entities.Component;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// User control that receives the hosting Main form in its constructor. It uses that form to
    /// write status-bar text and to parent the stock log window. The public AddNewProduct and
    /// UpdateProduct methods let other code push a saved product into the grid without a server
    /// reload, and LoadCategoryData and LoadProductData let it request a fresh fetch.
    /// </summary>
    public class TabComponentList : UserControl, ITabProductList
    {
        /// <summary>
        /// Designer container that owns the context menu so that Dispose releases it with the
        /// control.
        /// </summary>
        private IContainer components;
        private TreeView treeView1;
        private ToolStripButton btnSearch;
        private ToolStripButton btnBack;
        private ToolStripButton btnRefresh;
        private ToolStripButton btnHelp;
        private ToolStripButton btnEdit;
        private ToolStripButton btnAdd;
        private ToolStripSeparator toolStripSeparator1;
        private SplitContainer splitContainer1;
        private ToolStripButton btnView;
        private ToolStripButton btnDelete;
        private ToolStrip toolStrip1;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Grid of combination products, bound to tbProductsCols for its columns and tbProductsRows
        /// for its rows. Every row it shows is built by buildListItem, so each Row.Tag holds the
        /// Product that the click, export and print handlers cast back.
        /// </summary>
        private Table tbProducts;
        /// <summary>
        /// Column set filled in the constructor. Column positions are fixed by the order of the Add
        /// calls, and the cell indexes 6, 7, 9 and 10 used elsewhere in this class depend on that
        /// order.
        /// </summary>
        private ColumnModel tbProductsCols;
        /// <summary>
        /// Row store for the grid. Its Rows collection is the current filtered view that export,
        /// printing and FindRowById walk; the full data set stays in AppCache.ProductList.
        /// </summary>
        private TableModel tbProductsRows;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuCheckAll;
        private ToolStripButton btnMoveto;
        /// <summary>
        /// Menu strip created with Visible set to false. It exists to carry a single menu item
        /// whose Ctrl+F shortcut forwards to the search button handler.
        /// </summary>
        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripDropDownButton btnBatch;
        private ToolStripMenuItem btnUpdateCost;
        private ToolStripMenuItem btnUpdateBrand;
        private ToolStripMenuItem btnUpdateNote;
        private ToolStripMenuItem btnUpdateMinStock;
        private ToolStripMenuItem btnUpdateMaxStock;
        private ToolStripMenuItem btnUpdatePrice1;
        private ToolStripMenuItem btnUpdatePrice2;
        private ToolStripMenuItem btnUpdateTbVirtualNum;
        private ToolStripDropDownButton ddlExport;
        private ToolStripMenuItem itemToExcel;
        private ToolStripMenuItem btnUpdateWeight;
        private ToolStripButton btnStockLog;
        private ToolStripButton btnCopy;
        private ToolStripDropDownButton ddlPrint;
        private ToolStripMenuItem menuPrintList;
        private ToolStripMenuItem menuPrintLabel;
        private ToolStripMenuItem menuLabelTemplate;
        private ToolStripMenuItem menuDefaultLabelTemplate;
        private ToolStripDropDownButton ddlImport;
        private ToolStripMenuItem itemFromExcel;

        /// <summary>
        /// Staging list for Excel import, filled row by row in dialog_OnImport and submitted by
        /// SubmitProducts. It is static, so all instances of this control share one list, and
        /// itemFromExcel_Click clears it before each import.
        /// </summary>
        private static List<Product> ImportItems = new List<Product>();
        /// <summary>
        /// Icons for the category tree. Index 0 is the closed folder and index 1 the open folder,
        /// matching the ImageIndex values set in the expand and collapse handlers.
        /// </summary>
        private ImageList categoryIconList = new ImageList();
        /// <summary>
        /// Main form passed in by the creator. It is used for SetFormStatus messages and as the MDI
        /// parent of the stock log form.
        /// </summary>
        private Main parent;
        /// <summary>
        /// Current category filter. A value of 1 is the tree root and shows every combination
        /// product, a value above 1 limits the grid to that category and its descendants, and the
        /// search handler sets it to -1 so that refreshList shows every combination product.
        /// </summary>
        private int categoryId = 1;
        /// <summary>
        /// Set after a manual refresh starts and cleared by bindProductList once the new list has
        /// been bound.
        /// </summary>
        private bool isRefresh;
        /// <summary>
        /// Record count taken from the server's list response. AddNewProduct increments it when a
        /// product is appended locally.
        /// </summary>
        private int Records;
        /// <summary>
        /// True when Utility.CheckOperation reports HideProductPrice for the current user. It makes
        /// the grid show "*****" instead of cost and makes the Excel export write "0" as the cost.
        /// </summary>
        private bool stopcost = false;
        /// <summary>
        /// Single reused worker for the product list request. LoadProductData creates it once and
        /// uses its IsBusy flag to drop overlapping load requests.
        /// </summary>
        private BackgroundWorker requestListWorker;

        /// <summary>
        /// Standard designer disposal. Releasing the components container also releases the context
        /// menu it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a toolbar on top and a split container with the category tree on the
        /// left and the product grid on the right. All click and tree event handlers are wired
        /// here. View, Edit, Copy, Batch and Stock log start disabled, and the selection handler
        /// enables them once a row is selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.treeView1 = new TreeView();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.splitContainer1 = new SplitContainer();
            this.tbProducts = new Table();
            this.tbProductsCols = new ColumnModel();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.menuCheckAll = new ToolStripMenuItem();
            this.tbProductsRows = new TableModel();
            this.toolStrip1 = new ToolStrip();
            this.btnAdd = new ToolStripButton();
            this.ddlImport = new ToolStripDropDownButton();
            this.itemFromExcel = new ToolStripMenuItem();
            this.ddlExport = new ToolStripDropDownButton();
            this.itemToExcel = new ToolStripMenuItem();
            this.btnView = new ToolStripButton();
            this.btnEdit = new ToolStripButton();
            this.btnCopy = new ToolStripButton();
            this.btnBatch = new ToolStripDropDownButton();
            this.btnUpdateCost = new ToolStripMenuItem();
            this.btnUpdateBrand = new ToolStripMenuItem();
            this.btnUpdateNote = new ToolStripMenuItem();
            this.btnUpdateMinStock = new ToolStripMenuItem();
            this.btnUpdateMaxStock = new ToolStripMenuItem();
            this.btnUpdatePrice1 = new ToolStripMenuItem();
            this.btnUpdatePrice2 = new ToolStripMenuItem();
            this.btnUpdateTbVirtualNum = new ToolStripMenuItem();
            this.btnUpdateWeight = new ToolStripMenuItem();
            this.btnSearch = new ToolStripButton();
            this.btnRefresh = new ToolStripButton();
            this.btnMoveto = new ToolStripButton();
            this.btnDelete = new ToolStripButton();
            this.btnStockLog = new ToolStripButton();
            this.ddlPrint = new ToolStripDropDownButton();
            this.menuPrintList = new ToolStripMenuItem();
            this.menuPrintLabel = new ToolStripMenuItem();
            this.menuLabelTemplate = new ToolStripMenuItem();
            this.menuDefaultLabelTemplate = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.btnBack = new ToolStripButton();
            this.btnHelp = new ToolStripButton();
            this.menuStrip1 = new MenuStrip();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)this.tbProducts).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.Font = new Font("宋体", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ItemHeight = 24;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Margin = new System.Windows.Forms.Padding(6);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(360, 906);
            this.treeView1.TabIndex = 7;
            this.treeView1.AfterCollapse += new TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.Leave += new EventHandler(this.treeView1_Leave);
            this.treeView1.AfterExpand += new TreeViewEventHandler(this.treeView1_AfterExpand);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 56);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 70);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(6);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1MinSize = 0;
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.tbProducts);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new Size(2130, 906);
            this.splitContainer1.SplitterDistance = 360;
            this.splitContainer1.SplitterWidth = 8;
            this.splitContainer1.TabIndex = 8;
            // 
            // tbProducts
            // 
            this.tbProducts.ColumnModel = this.tbProductsCols;
            this.tbProducts.ContextMenuStrip = this.contextMenuStrip1;
            this.tbProducts.Dock = DockStyle.Fill;
            this.tbProducts.ForeColor = SystemColors.ControlText;
            this.tbProducts.FullRowSelect = true;
            this.tbProducts.GridLines = GridLines.Both;
            this.tbProducts.Location = new Point(0, 0);
            this.tbProducts.Margin = new System.Windows.Forms.Padding(6);
            this.tbProducts.MultiSelect = true;
            this.tbProducts.Name = "tbProducts";
            this.tbProducts.NoItemsText = "没有组合产品，请先新建组合产品资料";
            this.tbProducts.SelectionStyle = SelectionStyle.Grid;
            this.tbProducts.Size = new Size(1762, 906);
            this.tbProducts.TabIndex = 0;
            this.tbProducts.TableModel = this.tbProductsRows;
            this.tbProducts.Text = "table1";
            this.tbProducts.CellDoubleClick += new CellMouseEventHandler(this.tbProducts_CellDoubleClick);
            this.tbProducts.CellClick += new CellMouseEventHandler(this.tbProducts_CellClick);
            this.tbProducts.DoubleClick += new EventHandler(this.tbProducts_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.menuCheckAll});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(170, 40);
            // 
            // menuCheckAll
            // 
            this.menuCheckAll.Name = "menuCheckAll";
            this.menuCheckAll.Size = new Size(169, 36);
            this.menuCheckAll.Text = "全选(A)";
            this.menuCheckAll.Click += new EventHandler(this.menuCheckAll_Click);
            // 
            // tbProductsRows
            // 
            this.tbProductsRows.RowHeight = 24;
            this.tbProductsRows.SelectionChanged += new SelectionEventHandler(this.tbProductsRows_SelectionChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new Size(32, 32);
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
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
            this.btnStockLog,
            this.ddlPrint,
            this.toolStripSeparator2,
            this.btnBack,
            this.btnHelp});
            this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new Size(2130, 70);
            this.toolStrip1.TabIndex = 6;
            this.toolStrip1.Text = "工具栏";
            // 
            // btnAdd
            // 
            this.btnAdd.Image = Properties.Resources.icon_Add;
            this.btnAdd.ImageScaling = ToolStripItemImageScaling.None;
            this.btnAdd.ImageTransparentColor = Color.Magenta;
            this.btnAdd.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnAdd.Size = new Size(119, 67);
            this.btnAdd.Text = "新增(&A)";
            this.btnAdd.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnAdd.ToolTipText = "增加新产品";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // ddlImport
            // 
            this.ddlImport.DropDownItems.AddRange(new ToolStripItem[] {
            this.itemFromExcel});
            this.ddlImport.Image = Properties.Resources.btn_import;
            this.ddlImport.ImageTransparentColor = Color.Magenta;
            this.ddlImport.Name = "ddlImport";
            this.ddlImport.Size = new Size(98, 67);
            this.ddlImport.Text = "导入(&I)";
            this.ddlImport.TextImageRelation = TextImageRelation.ImageAboveText;
            this.ddlImport.ToolTipText = "从外部导入产品资料";
            // 
            // itemFromExcel
            // 
            this.itemFromExcel.Image = Properties.Resources.btn_excel;
            this.itemFromExcel.Name = "itemFromExcel";
            this.itemFromExcel.Size = new Size(246, 36);
            this.itemFromExcel.Text = "从Excel导入(&E)";
            this.itemFromExcel.Click += new EventHandler(this.itemFromExcel_Click);
            // 
            // ddlExport
            // 
            this.ddlExport.DropDownItems.AddRange(new ToolStripItem[] {
            this.itemToExcel});
            this.ddlExport.Image = Properties.Resources.btn_export;
            this.ddlExport.ImageTransparentColor = Color.Magenta;
            this.ddlExport.Name = "ddlExport";
            this.ddlExport.Size = new Size(111, 67);
            this.ddlExport.Text = "导出(&O)";
            this.ddlExport.TextImageRelation = TextImageRelation.ImageAboveText;
            this.ddlExport.ToolTipText = "将产品资料导出到本地";
            // 
            // itemToExcel
            // 
            this.itemToExcel.Image = Properties.Resources.btn_excel;
            this.itemToExcel.Name = "itemToExcel";
            this.itemToExcel.Size = new Size(262, 38);
            this.itemToExcel.Text = "导出到Excel(&E)";
            this.itemToExcel.Click += new EventHandler(this.itemToExcel_Click);
            // 
            // btnView
            // 
            this.btnView.Enabled = false;
            this.btnView.Image = Properties.Resources.icon_find;
            this.btnView.ImageScaling = ToolStripItemImageScaling.None;
            this.btnView.ImageTransparentColor = Color.Magenta;
            this.btnView.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnView.Name = "btnView";
            this.btnView.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnView.Size = new Size(118, 67);
            this.btnView.Text = "查看(&V)";
            this.btnView.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnView.ToolTipText = "查看详细";
            this.btnView.Click += new EventHandler(this.btnView_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Enabled = false;
            this.btnEdit.Image = Properties.Resources.icon_edit_notes;
            this.btnEdit.ImageScaling = ToolStripItemImageScaling.None;
            this.btnEdit.ImageTransparentColor = Color.Magenta;
            this.btnEdit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnEdit.Size = new Size(115, 67);
            this.btnEdit.Text = "编辑(&E)";
            this.btnEdit.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnEdit.ToolTipText = "编辑选中产品";
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Enabled = false;
            this.btnCopy.Image = Properties.Resources.btn_copy;
            this.btnCopy.ImageScaling = ToolStripItemImageScaling.None;
            this.btnCopy.ImageTransparentColor = Color.Magenta;
            this.btnCopy.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnCopy.Size = new Size(118, 67);
            this.btnCopy.Text = "复制(&C)";
            this.btnCopy.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnCopy.ToolTipText = "编辑选中产品";
            this.btnCopy.Click += new EventHandler(this.btnCopy_Click);
            // 
            // btnBatch
            // 
            this.btnBatch.DropDownItems.AddRange(new ToolStripItem[] {
            this.btnUpdateCost,
            this.btnUpdateBrand,
            this.btnUpdateNote,
            this.btnUpdateMinStock,
            this.btnUpdateMaxStock,
            this.btnUpdatePrice1,
            this.btnUpdatePrice2,
            this.btnUpdateTbVirtualNum,
            this.btnUpdateWeight});
            this.btnBatch.Enabled = false;
            this.btnBatch.Image = Properties.Resources.icon_batchupdate;
            this.btnBatch.ImageTransparentColor = Color.Magenta;
            this.btnBatch.Name = "btnBatch";
            this.btnBatch.Size = new Size(123, 67);
            this.btnBatch.Text = "批量修改";
            this.btnBatch.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnBatch.ToolTipText = "批量修改";
            // 
            // btnUpdateCost
            // 
            this.btnUpdateCost.Name = "btnUpdateCost";
            this.btnUpdateCost.Size = new Size(336, 36);
            this.btnUpdateCost.Text = "批量修改成本价(&C)";
            this.btnUpdateCost.Click += new EventHandler(this.btnUpdateCost_Click);
            // 
            // btnUpdateBrand
            // 
            this.btnUpdateBrand.Name = "btnUpdateBrand";
            this.btnUpdateBrand.Size = new Size(336, 36);
            this.btnUpdateBrand.Text = "批量修改品牌(&B)";
            this.btnUpdateBrand.Click += new EventHandler(this.btnUpdateBrand_Click);
            // 
            // btnUpdateNote
            // 
            this.btnUpdateNote.Name = "btnUpdateNote";
            this.btnUpdateNote.Size = new Size(336, 36);
            this.btnUpdateNote.Text = "批量修改备注(&N)";
            this.btnUpdateNote.Click += new EventHandler(this.btnUpdateNote_Click);
            // 
            // btnUpdateMinStock
            // 
            this.btnUpdateMinStock.Name = "btnUpdateMinStock";
            this.btnUpdateMinStock.Size = new Size(336, 36);
            this.btnUpdateMinStock.Text = "批量修改库存下限(&S)";
            this.btnUpdateMinStock.Click += new EventHandler(this.btnUpdateMinStock_Click);
            // 
            // btnUpdateMaxStock
            // 
            this.btnUpdateMaxStock.Name = "btnUpdateMaxStock";
            this.btnUpdateMaxStock.Size = new Size(336, 36);
            this.btnUpdateMaxStock.Text = "批量修改库存上限(&X)";
            this.btnUpdateMaxStock.Click += new EventHandler(this.btnUpdateMaxStock_Click);
            // 
            // btnUpdatePrice1
            // 
            this.btnUpdatePrice1.Name = "btnUpdatePrice1";
            this.btnUpdatePrice1.Size = new Size(336, 36);
            this.btnUpdatePrice1.Text = "批量修改市场价(&M)";
            this.btnUpdatePrice1.Click += new EventHandler(this.btnUpdatePrice1_Click);
            // 
            // btnUpdatePrice2
            // 
            this.btnUpdatePrice2.Name = "btnUpdatePrice2";
            this.btnUpdatePrice2.Size = new Size(336, 36);
            this.btnUpdatePrice2.Text = "批量修改批发价(&P)";
            this.btnUpdatePrice2.Click += new EventHandler(this.btnUpdatePrice2_Click);
            // 
            // btnUpdateTbVirtualNum
            // 
            this.btnUpdateTbVirtualNum.Name = "btnUpdateTbVirtualNum";
            this.btnUpdateTbVirtualNum.Size = new Size(336, 36);
            this.btnUpdateTbVirtualNum.Text = "批量修改虚拟库存数(&V)";
            this.btnUpdateTbVirtualNum.Click += new EventHandler(this.btnUpdateTbVirtualNum_Click);
            // 
            // btnUpdateWeight
            // 
            this.btnUpdateWeight.Name = "btnUpdateWeight";
            this.btnUpdateWeight.Size = new Size(336, 36);
            this.btnUpdateWeight.Text = "批量修改重量(&W)";
            this.btnUpdateWeight.Click += new EventHandler(this.btnUpdateWeight_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Image = Properties.Resources.search;
            this.btnSearch.ImageScaling = ToolStripItemImageScaling.None;
            this.btnSearch.ImageTransparentColor = Color.Magenta;
            this.btnSearch.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnSearch.Size = new Size(115, 67);
            this.btnSearch.Text = "查找(&F)";
            this.btnSearch.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnSearch.ToolTipText = "搜索产品";
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = Properties.Resources.icon_Refresh_32;
            this.btnRefresh.ImageScaling = ToolStripItemImageScaling.None;
            this.btnRefresh.ImageTransparentColor = Color.Magenta;
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnRefresh.Size = new Size(118, 67);
            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnRefresh.ToolTipText = "刷新数据";
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // btnMoveto
            // 
            this.btnMoveto.Image = Properties.Resources.btn_move_to_folder;
            this.btnMoveto.ImageScaling = ToolStripItemImageScaling.None;
            this.btnMoveto.ImageTransparentColor = Color.Magenta;
            this.btnMoveto.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnMoveto.Name = "btnMoveto";
            this.btnMoveto.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnMoveto.Size = new Size(116, 67);
            this.btnMoveto.Text = "转移(&T)";
            this.btnMoveto.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnMoveto.ToolTipText = "转移选中产品到指定类别";
            this.btnMoveto.Click += new EventHandler(this.btnMoveto_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = Properties.Resources.icon_DeleteRed;
            this.btnDelete.ImageScaling = ToolStripItemImageScaling.None;
            this.btnDelete.ImageTransparentColor = Color.Magenta;
            this.btnDelete.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnDelete.Size = new Size(120, 67);
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnDelete.ToolTipText = "删除钩选中产品";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // btnStockLog
            // 
            this.btnStockLog.Enabled = false;
            this.btnStockLog.Image = Properties.Resources.icon_detail;
            this.btnStockLog.ImageScaling = ToolStripItemImageScaling.None;
            this.btnStockLog.ImageTransparentColor = Color.Magenta;
            this.btnStockLog.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnStockLog.Name = "btnStockLog";
            this.btnStockLog.Size = new Size(148, 67);
            this.btnStockLog.Text = "出入记录(&D)";
            this.btnStockLog.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnStockLog.ToolTipText = "查看出入库明细记录";
            this.btnStockLog.Click += new EventHandler(this.btnStockLog_Click);
            // 
            // ddlPrint
            // 
            this.ddlPrint.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuPrintList,
            this.menuPrintLabel,
            this.menuLabelTemplate,
            this.menuDefaultLabelTemplate});
            this.ddlPrint.Image = Properties.Resources.btn_print;
            this.ddlPrint.ImageTransparentColor = Color.Magenta;
            this.ddlPrint.Name = "ddlPrint";
            this.ddlPrint.Size = new Size(106, 67);
            this.ddlPrint.Text = "打印(&P)";
            this.ddlPrint.TextImageRelation = TextImageRelation.ImageAboveText;
            this.ddlPrint.ToolTipText = "将产品资料导出到本地";
            // 
            // menuPrintList
            // 
            this.menuPrintList.Image = Properties.Resources.btn_print;
            this.menuPrintList.Name = "menuPrintList";
            this.menuPrintList.Size = new Size(280, 36);
            this.menuPrintList.Text = "打印产品列表(&P)";
            this.menuPrintList.Click += new EventHandler(this.menuPrintList_Click);
            // 
            // menuPrintLabel
            // 
            this.menuPrintLabel.Image = Properties.Resources.btn_tags;
            this.menuPrintLabel.Name = "menuPrintLabel";
            this.menuPrintLabel.Size = new Size(280, 36);
            this.menuPrintLabel.Text = "打印产品标签(&L)";
            this.menuPrintLabel.Click += new EventHandler(this.menuPrintLabel_Click);
            // 
            // menuLabelTemplate
            // 
            this.menuLabelTemplate.Image = Properties.Resources.btn_diagram;
            this.menuLabelTemplate.Name = "menuLabelTemplate";
            this.menuLabelTemplate.Size = new Size(280, 36);
            this.menuLabelTemplate.Text = "产品标签模板设计";
            this.menuLabelTemplate.Click += new EventHandler(this.menuLabelTemplate_Click);
            // 
            // menuDefaultLabelTemplate
            // 
            this.menuDefaultLabelTemplate.Image = Properties.Resources.btn_revert;
            this.menuDefaultLabelTemplate.Name = "menuDefaultLabelTemplate";
            this.menuDefaultLabelTemplate.Size = new Size(280, 36);
            this.menuDefaultLabelTemplate.Text = "恢复默认标签模板";
            this.menuDefaultLabelTemplate.Click += new EventHandler(this.menuDefaultLabelTemplate_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 70);
            // 
            // btnBack
            // 
            this.btnBack.Image = Properties.Resources.icon_Previous;
            this.btnBack.ImageScaling = ToolStripItemImageScaling.None;
            this.btnBack.ImageTransparentColor = Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnBack.Size = new Size(117, 67);
            this.btnBack.Text = "返回(&B)";
            this.btnBack.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnBack.ToolTipText = "返回主界面";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = Properties.Resources.icon_Help;
            this.btnHelp.ImageScaling = ToolStripItemImageScaling.None;
            this.btnHelp.ImageTransparentColor = Color.Magenta;
            this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 5, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnHelp.Size = new Size(121, 67);
            this.btnHelp.Text = "帮助(&H)";
            this.btnHelp.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btnHelp.ToolTipText = "在线帮助";
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripMenuItem1});
            this.menuStrip1.Location = new Point(0, 112);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(12, 4, 0, 4);
            this.menuStrip1.Size = new Size(1530, 50);
            this.menuStrip1.TabIndex = 11;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShortcutKeys = ((Keys)((Keys.Control | Keys.F)));
            this.toolStripMenuItem1.Size = new Size(74, 42);
            this.toolStripMenuItem1.Text = "查找";
            this.toolStripMenuItem1.Visible = false;
            this.toolStripMenuItem1.Click += new EventHandler(this.toolStripMenuItem1_Click);
            // 
            // TabComponentList
            // 
            this.AutoScaleDimensions = new SizeF(12F, 24F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TabComponentList";
            this.Size = new Size(2130, 976);
            this.Load += new EventHandler(this.TabComponentList_Load);
            this.Enter += new EventHandler(this.TabComponentList_Enter);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)this.tbProducts).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds the grid columns in code after InitializeComponent has created the column model.
        /// The tree image list must be attached before any node is added, because the expand and
        /// collapse handlers switch ImageIndex between its two icons.
        /// </summary>
        public TabComponentList(Main parent)
        {
            this.parent = parent;
            InitializeComponent();
            // Reads the cost-hiding permission once at construction, so a permission change only
            // affects instances created after it.
            stopcost = Utility.CheckOperation(Operation.HideProductPrice);
            // The stock log button is enabled only when CheckOperation(ViewStockLog) returns
            // false. The selection handler repeats the same test whenever rows are selected.
            btnStockLog.Enabled = !Utility.CheckOperation(Operation.ViewStockLog);
            categoryIconList.Images.Add(Properties.Resources.folder_close);
            categoryIconList.Images.Add(Properties.Resources.folder_open);
            treeView1.ImageList = categoryIconList;
            // Column 0 is the product icon. The order of the Add calls below fixes the indexes:
            // code 1, name 2, brand 3, model 4, note 5, cost 6, stock 7, enabled 8, sync 9, stock
            // query 10, min 11, max 12, price1 13, price2 14, shelf 15, created 16.
            ImageColumn icon = new ImageColumn();
            icon.Width = 24;
            icon.Editable = false;
            icon.Alignment = ColumnAlignment.Center;
            tbProductsCols.Columns.Add(icon);
            TextColumn codeCol = new TextColumn();
            codeCol.Width = 100;
            codeCol.Editable = false;
            codeCol.Text = "产品编码";
            tbProductsCols.Columns.Add(codeCol);
            TextColumn nameCol = new TextColumn();
            nameCol.Width = 250;
            nameCol.Editable = false;
            nameCol.Text = "组合产品名称";
            tbProductsCols.Columns.Add(nameCol);
            TextColumn brandCol = new TextColumn();
            brandCol.Width = 80;
            brandCol.Editable = false;
            brandCol.Text = "品牌";
            tbProductsCols.Columns.Add(brandCol);
            TextColumn modelCol = new TextColumn();
            modelCol.Width = 60;
            modelCol.Editable = false;
            modelCol.Text = "型号";
            tbProductsCols.Columns.Add(modelCol);
            TextColumn noteCol = new TextColumn();
            noteCol.Width = 60;
            noteCol.Editable = false;
            noteCol.Text = "备注";
            tbProductsCols.Columns.Add(noteCol);
            TextColumn costCol = new TextColumn();
            costCol.Width = 60;
            costCol.Editable = false;
            costCol.Text = "成本均价";
            costCol.Alignment = ColumnAlignment.Right;
            tbProductsCols.Columns.Add(costCol);
            NumberColumn currStockCol = new NumberColumn();
            currStockCol.Width = 60;
            currStockCol.Editable = false;
            currStockCol.Text = "库存总数";
            currStockCol.Alignment = ColumnAlignment.Right;
            tbProductsCols.Columns.Add(currStockCol);
            TextColumn enableCol = new TextColumn();
            enableCol.Width = 60;
            enableCol.Editable = false;
            enableCol.Text = "启用状态";
            enableCol.Alignment = ColumnAlignment.Center;
            tbProductsCols.Columns.Add(enableCol);
            // Button column at index 9. The cell click handler reacts to clicks on it, and its
            // cell data holds the product's TaobaoId.
            ButtonColumn taobaoCol = new ButtonColumn();
            taobaoCol.Width = 80;
            taobaoCol.Editable = false;
            taobaoCol.Text = "同步绑定";
            taobaoCol.Alignment = ColumnAlignment.Center;
            taobaoCol.Visible = false;
            tbProductsCols.Columns.Add(taobaoCol);
            // Button column at index 10. Clicking it opens FrmStockQuery for the row's product.
            ButtonColumn stockCol = new ButtonColumn();
            stockCol.Width = 80;
            stockCol.Editable = false;
            stockCol.Text = "查询库存";
            stockCol.Alignment = ColumnAlignment.Center;
            tbProductsCols.Columns.Add(stockCol);

            TextColumn minStockCol = new TextColumn();
            minStockCol.Width = 60;
            minStockCol.Editable = false;
            minStockCol.Text = "最低库存";
            minStockCol.Alignment = ColumnAlignment.Center;
            tbProductsCols.Columns.Add(minStockCol);
            TextColumn maxStockCol = new TextColumn();
            maxStockCol.Width = 60;
            maxStockCol.Editable = false;
            maxStockCol.Text = "最高库存";
            maxStockCol.Alignment = ColumnAlignment.Center;
            tbProductsCols.Columns.Add(maxStockCol);

            NumberColumn price1Col = new NumberColumn();
            price1Col.Width = 50;
            price1Col.Editable = false;
            price1Col.Text = "零售价";
            price1Col.Alignment = ColumnAlignment.Right;
            tbProductsCols.Columns.Add(price1Col);
            NumberColumn price2Col = new NumberColumn();
            price2Col.Width = 50;
            price2Col.Editable = false;
            price2Col.Text = "批发价";
            price2Col.Alignment = ColumnAlignment.Right;
            tbProductsCols.Columns.Add(price2Col);
            TextColumn shelfCol = new TextColumn();
            shelfCol.Width = 80;
            shelfCol.Editable = false;
            shelfCol.Text = "货架编号";
            shelfCol.Alignment = ColumnAlignment.Left;
            tbProductsCols.Columns.Add(shelfCol);
            TextColumn createdCol = new TextColumn();
            createdCol.Width = 80;
            createdCol.Editable = false;
            createdCol.Text = "创建日期";
            createdCol.Alignment = ColumnAlignment.Center;
            tbProductsCols.Columns.Add(createdCol);
            // With an empty Taobao status list the sync column is hidden again. It was already
            // created with Visible set to false, so it stays hidden in both cases here.
            if (AppCache.TaobaoStatusList.Count <= 0)
                taobaoCol.Visible = false;
        }

        /// <summary>
        /// Builds the category tree from the cached categories first, so the tree selection exists
        /// before the grid is filled. If no product list is cached yet, it fetches every product.
        /// Otherwise it reuses the cache, recomputing component costs first when weighted average
        /// costing is on, and redraws.
        /// </summary>
        private void TabComponentList_Load(object sender, EventArgs e)
        {
            bindCategoryList();
            if (AppCache.ProductList == null)
            {
                LoadProductData(0);
            }
            else
            {
                if (Utility.WeightedAverageCost)
                    Main.ComponentDynamicCosts();
                refreshList();
            }
        }

        /// <summary>
        /// Fetches the category list from the server on a one-off worker. On success the completion
        /// handler replaces AppCache.ProductCategoryList and rebuilds the tree. The tree shows a
        /// wait indicator until the completion handler cancels it.
        /// </summary>
        public void LoadCategoryData()
        {
            Utility.ShowWait(treeView1, null);
            BackgroundWorker requestCategoryWorker = new BackgroundWorker();
            requestCategoryWorker.DoWork += new DoWorkEventHandler(requestCategoryWorker_DoWork);
            requestCategoryWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCategoryWorker_RunWorkerCompleted);
            requestCategoryWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds the whole tree from AppCache.ProductCategoryList under a synthetic root node.
        /// It then tries to reselect the node for the current categoryId; if that category no
        /// longer exists, it selects the root and resets the filter to 1.
        /// </summary>
        public void bindCategoryList()
        {
            treeView1.Nodes.Clear();
            TreeNode root = new TreeNode("产品类别");
            // The root's tag is 1, so categories whose ParentId is 1 become top-level nodes, and a
            // categoryId of 1 means "no filter".
            root.Tag = 1;
            treeView1.Nodes.Add(root);
            addChildNode(root);

            treeView1.ExpandAll();
            // Setting SelectedNode raises AfterSelect. That handler only redraws the grid when the
            // node's id differs from categoryId, so reselecting the same category causes no extra
            // refresh.
            TreeNode node = Utility.FindTreeNode(root, categoryId);
            if (node != null)
            {
                treeView1.SelectedNode = node;
            }
            else
            {
                treeView1.SelectedNode = root;
                categoryId = 1;
            }
        }

        /// <summary>
        /// Adds one tree node per child category and recurses into each, giving a depth-first build
        /// of the full hierarchy. The ParentId links must form a tree, because a category that is
        /// its own ancestor would recurse without end.
        /// </summary>
        private void addChildNode(TreeNode parent)
        {
            TreeNode tn;
            // Node tags are boxed ints set from CategoryId (or 1 for the root), so this unboxing
            // cast holds for every node built here.
            List<ProductCategory> childs = findChilds((int)parent.Tag);
            foreach (ProductCategory category in childs)
            {
                tn = new TreeNode(category.CategoryName);
                tn.Tag = category.CategoryId;
                parent.Nodes.Add(tn);
                addChildNode(tn);
            }
        }

        /// <summary>
        /// Linear scan of the cached categories that returns those with the given ParentId, in
        /// cache order. The result is an empty list when there are none, which ends the recursion
        /// in addChildNode.
        /// </summary>
        private List<ProductCategory> findChilds(int pid)
        {
            List<ProductCategory> childs = new List<ProductCategory>();
            foreach (ProductCategory category in AppCache.ProductCategoryList)
            {
                if (category.ParentId == pid)
                    childs.Add(category);
            }
            return childs;
        }

        /// <summary>
        /// Linear lookup of a cached category by id. It returns null when the id is not present,
        /// for example -1 after a search, and btnAdd_Click handles that case by falling back to the
        /// first category.
        /// </summary>
        private ProductCategory findCategory(int cid)
        {
            foreach (ProductCategory category in AppCache.ProductCategoryList)
            {
                if (category.CategoryId == cid)
                    return category;
            }
            return null;
        }

        /// <summary>
        /// Walks the nodes in order and returns the first node whose tag equals the id. On reaching
        /// a node that has children, it returns whatever the search of that node's children yields,
        /// without going on to later siblings.
        /// </summary>
        private TreeNode SelectedCategory(TreeNodeCollection nodes, int categoryId)
        {
            foreach (TreeNode node in nodes)
            {
                if ((int)node.Tag == categoryId)
                    return node;
                if (node.Nodes.Count > 0)
                    return SelectedCategory(node.Nodes, categoryId);
            }
            return null;
        }

        /// <summary>
        /// Runs on the worker thread: it posts the category request for the current organisation
        /// and stores the body text and HTTP status in a ResponseResult for the completion handler.
        /// No UI is touched here.
        /// </summary>
        private void requestCategoryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "CategoryService");
            postValues.Add("action", "GetProductCategoryList");
            postValues.Add("param1", Utility.Ticket.OrganId);
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// Runs back on the UI thread. The wait indicator is cleared before the status is checked,
        /// so it disappears on failure as well as on success.
        /// </summary>
        private void requestCategoryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The control may be closed while the request is in flight; touching the disposed tree
            // would throw, so the handler returns early.
            if (this.IsDisposed)
                return;
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Utility.CancelWait(treeView1);
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    AppCache.ProductCategoryList = ProductCategory.ParseJSONArray(rr.Text);
                    bindCategoryList();
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Starts the product list request for the given category id (every caller here passes 0).
        /// If the shared worker is still busy, the call returns at once, so a second click on
        /// Refresh during a load is ignored rather than queued.
        /// </summary>
        public void LoadProductData(int categoryId)
        {
            if (requestListWorker != null)
            {
                if (requestListWorker.IsBusy)
                    return;
            }
            Utility.ShowWait(tbProducts, null);
            parent.SetFormStatus("正在加载...");
            // The worker and its handlers are created only once. Subscribing on every call would
            // make each completion run the handler several times.
            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }
            requestListWorker.RunWorkerAsync(categoryId);
        }

        /// <summary>
        /// Chooses the SKU-aware list action when SKU mode is on and the no-stock action otherwise.
        /// The worker argument, the category id, is sent as param2.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "ProductService");
            if (Utility.EnableSkuMode)
                postValues.Add("action", "GetProductListIncludeSku");
            else
                postValues.Add("action", "GetProductsNoStock");
            postValues.Add("param1", Utility.Ticket.OrganId);
            postValues.Add("param2", e.Argument.ToString());
            postValues.Add("param3", "2");
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// After a successful list response, it starts the SKU and stock chain and then binds the
        /// list immediately. The grid therefore first shows the stock and cost values from the list
        /// response, and AssignStocks overwrites the component rows when the stock request
        /// finishes.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Utility.CancelWait(tbProducts);
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    // In SKU mode the SKU items must be cached before stocks are assigned, so
                    // LoadSkuItems itself starts LoadStockList on success; otherwise stocks are
                    // fetched directly.
                    if (Utility.EnableSkuMode)
                        LoadSkuItems();
                    else
                        LoadStockList();
                    bindProductList(rr.Text);
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Deserializes the response with Json.NET into ProductListResult. It replaces the whole
        /// cached product list and the record count, then redraws the grid under the current
        /// category filter.
        /// </summary>
        private void bindProductList(string result)
        {
            ProductListResult data = JsonConvert.DeserializeObject(result, typeof(ProductListResult)) as ProductListResult;
            AppCache.ProductList = data.Data;
            Records = data.Records;
            refreshList();
            if (isRefresh)
                isRefresh = false;
        }

        /// <summary>
        /// Replaces the grid selection with the first cell of one row and scrolls it into view. It
        /// returns false without changing the selection when the index is past the last row.
        /// </summary>
        private bool SelectedRow(int rowIndex)
        {
            if (tbProductsRows.Rows.Count > rowIndex)
            {
                tbProductsRows.Selections.Clear();
                tbProductsRows.Selections.AddCell(rowIndex, 0);
                return tbProducts.EnsureVisible(rowIndex, 0);
            }
            return false;
        }

        /// <summary>
        /// Appends a newly saved product to the cache and to the grid, whatever the current
        /// category filter is, then focuses and selects its row. The next refreshList applies the
        /// filter again.
        /// </summary>
        public void AddNewProduct(Product product)
        {
            AppCache.ProductList.Add(product);
            Records++;
            addItemToList(product);
            tbProducts.Focus();
            Row itemRow = FindRowById(product.ItemId);
            if (itemRow != null)
                SelectedRow(itemRow.Index);
        }

        /// <summary>
        /// Swaps the grid row for an edited product in place. The new row is inserted at the old
        /// row's index, which pushes the old row down by one, and then the old row is removed, so
        /// the replacement keeps the original position. A product with no row yet is appended
        /// instead.
        /// </summary>
        public void UpdateProduct(Product item)
        {
            Row itemRow = FindRowById(item.ItemId);
            if (itemRow != null)
            {
                int rowIndex = itemRow.Index;
                tbProductsRows.Rows.Insert(rowIndex, buildListItem(item));
                tbProductsRows.Rows.Remove(itemRow);

                tbProducts.Focus();
                SelectedRow(rowIndex);
            }
            else
            {
                addItemToList(item);
            }
        }

        /// <summary>
        /// Clears the grid and re-adds every cached product with IsComponent equal to 1 that passes
        /// the category filter. The status bar then shows the row count. Products with IsComponent
        /// 0 (the component parts) are never listed here.
        /// </summary>
        private void refreshList()
        {
            tbProductsRows.Rows.Clear();
            foreach (Product item in AppCache.ProductList)
            {
                if (item.IsComponent == 1)
                {
                    // A filter above 1 keeps products in that category or, through
                    // AppCache.IsChildCategory, in any descendant of it. For 1 (root) or -1 (after
                    // a search), every combination product is shown.
                    if (categoryId > 1)
                    {
                        if (item.CategoryId == categoryId || AppCache.IsChildCategory(item.CategoryId, categoryId))
                        {
                            addItemToList(item);
                        }
                    }
                    else
                        addItemToList(item);
                }
            }
            // Both placeholders receive the same row count, so the total and the loaded figure
            // always match here.
            parent.SetFormStatus(string.Format("共 {0} 个对象，已加载 {1} 个.", tbProductsRows.Rows.Count, tbProductsRows.Rows.Count));
        }

        private void addItemToList(Product item)
        {
            tbProductsRows.Rows.Add(buildListItem(item));
        }

        /// <summary>
        /// Builds one grid row in the column order set up in the constructor. Cost is masked when
        /// stopcost is true, Enable "1" shows a check mark, and any other value shows a cross. Null
        /// stock limits display as unlimited, and the two button cells carry TaobaoId and ItemId as
        /// data.
        /// </summary>
        private Row buildListItem(Product item)
        {
            Row row = new Row(new Cell[] {
                new Cell("", Properties.Resources.product_16),
                new Cell(item.Code),
                new Cell(item.Name),
                new Cell(item.Brand),
                new Cell(item.Model),
                new Cell(item.Note),
                new Cell(stopcost?"*****":item.Cost.ToString()),
                new Cell(item.CurrStock),
                new Cell(item.Enable.Equals("1") ? "√" : "×"),
                new Cell("同步设置", item.TaobaoId),
                new Cell("查询库存",item.ItemId),
                new Cell(item.MinStock.HasValue?item.MinStock.Value.ToString():"不限"),
                new Cell(item.MaxStock.HasValue?item.MaxStock.Value.ToString():"不限"),
                new Cell(item.Price1),
                new Cell(item.Price2),
                new Cell(item.Shelf),
                new Cell(item.Created.ToString("yyyy-MM-dd"))});
            // Storing the product in the row tag is what FindRowById, the click handlers, export
            // and printing rely on to get back from a row to its data.
            row.Tag = item;
            return row;
        }

        /// <summary>
        /// Linear search of the visible rows by product id. It returns null when the product is
        /// filtered out of the current view, so callers that patch cells do nothing for hidden
        /// products.
        /// </summary>
        private Row FindRowById(int itemId)
        {
            foreach (Row row in tbProductsRows.Rows)
            {
                if (((Product)row.Tag).ItemId == itemId)
                    return row;
            }
            return null;
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 1;
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 0;
        }

        /// <summary>
        /// Expands the chosen node, then applies its category as the filter. The grid is redrawn
        /// only when the id actually changes, which avoids a full rebuild on reselecting the
        /// current node.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Utility.WriteLine(e.Node.Text + " is selected");
            if (!e.Node.IsExpanded)
                e.Node.Expand();
            int id = (int)e.Node.Tag;
            if (id != categoryId)
            {
                categoryId = id;
                refreshList();
            }
        }

        private void treeView1_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Edits only the first selected row, even when several rows are selected.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                Product product = (Product)tbProducts.SelectedItems[0].Tag;
                FrmComponentEdit dlg = new FrmComponentEdit(this, product);
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Opens the add dialog with a copy of the first selected product. The copy's name gets a
        /// suffix, its id is cleared, and it gets its own component list.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                Product product = (Product)tbProducts.SelectedItems[0].Tag;
                Product newProduct = product.Clone();
                newProduct.Name = product.Name + "(副本)";
                // An ItemId of 0 marks the copy as not yet saved; the import path uses the same
                // rule, where ItemId <= 0 selects the Create action.
                newProduct.ItemId = 0;

                // A separate list is built, so adding or removing components on the copy does not
                // change the source product's list. A null source list gives the copy an empty
                // list.
                newProduct.ComponentList = new List<Component>();
                if (product.ComponentList != null)
                {
                    foreach (Component comp in product.ComponentList)
                    {
                        newProduct.ComponentList.Add(comp);
                    }
                }
                FrmComponentAdd dlg = new FrmComponentAdd(this, newProduct);
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Joins the ids of all selected rows with commas, asks for a destination category, and
        /// posts a move request for them. With no selection it only shows a hint.
        /// </summary>
        private void btnMoveto_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSelectCategory selDialog = new DlgSelectCategory();
                selDialog.ShowImportNum = false;
                if (selDialog.ShowDialog().Equals(DialogResult.OK))
                {
                    int newCategoryId = selDialog.CategoryId;
                    if (newCategoryId > 0)
                    {
                        // The filter is switched to the destination before the request is sent,
                        // because the completion handler reads categoryId to know where the
                        // products went.
                        categoryId = newCategoryId;
                        Utility.ShowWait(this, null);
                        BackgroundWorker requestMoveWorker = new BackgroundWorker();
                        requestMoveWorker.DoWork += new DoWorkEventHandler(requestMoveWorker_DoWork);
                        requestMoveWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMoveWorker_RunWorkerCompleted);
                        string[] argument = { productIds.ToString(), newCategoryId.ToString() };
                        requestMoveWorker.RunWorkerAsync(argument);
                    }
                }
            }
            else
            {
                MessageBox.Show("请先选择要转移类别的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Fetches all SKU items into AppCache.SkuItems. On success it continues with
        /// LoadStockList, so AssignStocks can match stock rows against SKU costs.
        /// </summary>
        public void LoadSkuItems()
        {
            Utility.ShowWait(tbProducts, null);
            BackgroundWorker requestLoadSkuWorker = new BackgroundWorker();
            requestLoadSkuWorker.DoWork += new DoWorkEventHandler(requestLoadSkuWorker_DoWork);
            requestLoadSkuWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestLoadSkuWorker_RunWorkerCompleted);
            requestLoadSkuWorker.RunWorkerAsync();
        }

        private void requestLoadSkuWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "ProductService");
            postValues.Add("action", "GetSkuList");
            postValues.Add("param1", "");
            postValues.Add("param2", "1");
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// Clears the wait indicator that LoadSkuItems set. On success it replaces the cached SKU
        /// list and starts the stock request, which puts up its own wait indicator.
        /// </summary>
        private void requestLoadSkuWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Utility.CancelWait(tbProducts);
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    AppCache.SkuItems = SkuItem.ParseJSONArray(rr.Text);
                    LoadStockList();
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Requests the stock rows on a new worker each time. The result is handed to AssignStocks,
        /// which recomputes stock totals and costs in the cached products.
        /// </summary>
        private void LoadStockList()
        {
            Utility.ShowWait(tbProducts, null);
            BackgroundWorker requestStockWorker = new BackgroundWorker();
            requestStockWorker.DoWork += new DoWorkEventHandler(requestStockWorker_DoWork);
            requestStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            requestStockWorker.WorkerSupportsCancellation = true;
            requestStockWorker.RunWorkerAsync();
        }

        private void requestStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "StockService");
            postValues.Add("action", "GetProductStocksList");
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success it parses the stock rows and applies them. On any failure the cached products
        /// keep the stock and cost values they already had.
        /// </summary>
        private void requestStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Utility.CancelWait(tbProducts);
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    List<Stock> stocks = Stock.ParseJSONArray(rr.Text);
                    AssignStocks(stocks);
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Runs in two passes. The first pass sums matching stock rows into CurrStock for every
        /// plain product (IsComponent 0) and, in SKU mode, recomputes its cost. The second pass
        /// runs only after every plain product has been updated; it works out the combination
        /// products and patches their visible cost and stock cells.
        /// </summary>
        private void AssignStocks(List<Stock> list)
        {
            bool skuMode = Utility.EnableSkuMode;
            foreach (Product product in AppCache.ProductList)
            {
                // Combination products are skipped here and handled in the second loop below.
                if (product.IsComponent != 0)
                    continue;
                // Outside SKU mode, a product with spec properties gets its valid sale options
                // parsed once, so the spec matching below has the option list it needs.
                if (!skuMode && product.SalePropsValidOptions == null && !string.IsNullOrEmpty(product.SpecProps))
                {
                    Utility.ParseSaleProps(product);
                }
                List<string> saleProps = null;
                List<Stock> stocks = FindItemStocks(list, product.ItemId);
                product.StockDetail = stocks;
                double currStock = 0;
                double stockCost = 0;
                if (stocks != null)
                {
                    foreach (Stock stock in stocks)
                    {
                        SkuItem skuItem = null;
                        bool match = false;
                        // In SKU mode, a stock row counts when neither the stock nor the product
                        // has SKU data, or when the stock's SkuCode is found among the product's
                        // own SKU items. The matched SkuItem supplies the cost used below.
                        if (skuMode)
                        {
                            if (stock.SkuCode == null && product.SkuItems == null)
                            {
                                match = true;
                            }
                            else if (product.SkuItems != null)
                            {
                                skuItem = AppCache.FindSkuItem(product.SkuItems, stock.SkuCode);
                                if (skuItem != null)
                                {
                                    match = true;
                                }
                            }
                        }
                        else
                        {
                            // Without SKU mode, a stock row counts when both spec strings are
                            // empty, or when the stock's spec text is one of the product's tiled
                            // sale-property combinations.
                            if (string.IsNullOrEmpty(stock.SpecProps)
                                    && string.IsNullOrEmpty(product.SpecProps))
                            {
                                match = true;
                            }
                            else if (!string.IsNullOrEmpty(product.SpecProps)
                                    && product.SalePropsValidOptions != null && stock.SpecProps != null)
                            {
                                // The tiled combinations are built lazily, at most once per
                                // product, and only when a stock row needs them.
                                if (saleProps == null)
                                    saleProps = Utility.TileSaleProps(product.SalePropsValidOptions, 1);

                                //判断是否满足库存属性
                                string sku = FrmStockQuery.BuildSpecPropsText(stock.SpecProps);
                                if (saleProps.Contains(FrmStockQuery.BuildSpecPropsText(stock.SpecProps)))
                                {
                                    match = true;
                                }
                            }
                        }

                        // Only matched rows add to the total. For example, two matched SKU rows
                        // with EndNum 4 at SKU cost 10 and EndNum 6 at SKU cost 5 give currStock
                        // 10 and stockCost 40 + 30 = 70.
                        if (match)
                        {
                            currStock += stock.EndNum;
                            if (skuMode && stock.SkuCode != null)
                            {
                                if (skuItem != null)
                                {
                                    stockCost += stock.EndNum * skuItem.Cost;
                                }
                            }
                        }
                    }
                }
                product.CurrStock = currStock;
                // Continuing that example, the cost becomes round(|70 / 10|, 3) = 7. The Math.Abs
                // check skips a zero total, so no division by zero happens, and products without
                // SKU items keep their existing cost.
                if (skuMode && product.SkuItems != null && Math.Abs(currStock) > 0)
                {
                    product.Cost = Math.Round(Math.Abs(stockCost / currStock), 3);
                }
            }
            // Calculate component products
            bool weightedAverageCost = Utility.WeightedAverageCost;
            // Second pass: for each combination product with a component list,
            // Main.SumComponentsStock receives the raw stock list. When weighted average costing
            // is on, Main.ComponentDynamicCost then recomputes the product's cost.
            foreach (Product product in AppCache.ProductList)
            {
                if (product.IsComponent == 1 && product.ComponentList != null)
                {
                    Main.SumComponentsStock(product, list);

                    if (weightedAverageCost)
                        Main.ComponentDynamicCost(product); //重新计算组合产品的成本占用

                    // Only rows currently visible are patched: cell 6 is cost and cell 7 is stock,
                    // matching the column order from the constructor.
                    Row row = FindRowById(product.ItemId);
                    if (row != null)
                    {
                        row.Cells[6].Text = stopcost?"*****":product.Cost.ToString();
                        row.Cells[7].Data = product.CurrStock;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stock rows for one product id in list order. The result is an empty list,
        /// never null, when there are none, so the null check in AssignStocks never skips the loop.
        /// </summary>
        private List<Stock> FindItemStocks(List<Stock> list, int itemid)
        {
            List<Stock> stocks = new List<Stock>();
            foreach (Stock stock in list)
            {
                if (itemid == stock.ItemId)
                {
                    stocks.Add(stock);
                }
            }
            return stocks;
        }

        /// <summary>
        /// Posts the comma-separated product ids as param1 and the destination category id as
        /// param2.
        /// </summary>
        private void requestMoveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] arg = e.Argument as string[];
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "ProductService");
            postValues.Add("action", "MoveTo");
            postValues.Add("param1", arg[0]);
            postValues.Add("param2", arg[1]);
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success, the response text is read as the comma-separated ids that were moved. Each
        /// cached product gets the new CategoryId, then the tree selects the destination and the
        /// grid redraws there.
        /// </summary>
        private void requestMoveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Utility.CancelWait(this);
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    // Every entry goes through int.Parse, so the response must be a plain list of
                    // integers such as "12,15".
                    string[] ids = rr.Text.Split(new char[] { ',' });
                    Product item;
                    foreach (string id in ids)
                    {
                        item = AppCache.GetProduct(int.Parse(id));
                        if (item != null)
                            item.CategoryId = categoryId;
                    }
                    MessageBox.Show("成功将产品转移到 【" + AppCache.GetProductCategory(categoryId).CategoryName + "】");
                    // Selecting the node may trigger AfterSelect, but categoryId already equals
                    // the destination, so the explicit refreshList below is what redraws the grid.
                    treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                    refreshList();
                    this.ActiveControl = treeView1;
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Collects the ids of all selected rows, confirms with the user, and posts a delete
        /// request for them. With no selection it only shows a hint.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                // The count shown is the number of comma-separated ids. For ids "3,8,21" the
                // confirmation reports 3.
                if (Utility.ShowConfirmDialog(string.Format("确定要删除所选产品吗？\n共 {0} 个.", productIds.ToString().Split(new char[] { ',' }).Length)))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestDeleteWorker = new BackgroundWorker();
                    requestDeleteWorker.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                    requestDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);
                    requestDeleteWorker.RunWorkerAsync(productIds);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择要删除的产品，支持Ctrl、Shift键多选");
            }
        }

        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "ProductService");
            postValues.Add("action", "Delete");
            postValues.Add("param1", e.Argument.ToString());
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// Removes from the cache only the ids the server returns, so products the server did not
        /// delete stay listed.
        /// </summary>
        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Utility.CancelWait(this);
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    // Empty entries are dropped. An empty response therefore yields zero ids and
                    // leads to the failure message below instead of a parse error.
                    string[] ids = rr.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string id in ids)
                    {
                        AppCache.ProductList.Remove(AppCache.GetProduct(int.Parse(id)));
                    }
                    if (ids.Length > 0)
                    {
                        refreshList();
                    }
                    else
                    {
                        MessageBox.Show("删除失败");
                    }
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Starts a full reload of all products and rebuilds the tree from the cached categories.
        /// The categories themselves are not fetched again here.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadProductData(0);
            isRefresh = true;
            bindCategoryList();
        }

        /// <summary>
        /// Closes the whole hosting form, not just this tab.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        /// <summary>
        /// Prepares an empty combination product and opens the add dialog. It uses the selected
        /// category, or the first cached category when the filter is the root or a search, and
        /// refuses when no categories exist.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            ProductCategory category = findCategory(categoryId);
            if (category == null)
            {
                if (AppCache.ProductCategoryList.Count > 0)
                {
                    category = AppCache.ProductCategoryList[0];
                }
                else
                {
                    MessageBox.Show("在新建产品前，请先创建产品类别");
                    return;
                }
            }
            Product item = new Product();
            item.CategoryId = category.CategoryId;
            item.Unit = "组合";
            FrmComponentAdd dlg = new FrmComponentAdd(this, item);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Opens the read-only view for the first selected row.
        /// </summary>
        private void btnView_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                FrmComponentView dlg = new FrmComponentView(this, (Product)tbProducts.SelectedItems[0].Tag);
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// The search dialog is kept after its first use, so the keyword and the enabled-only
        /// option persist between searches.
        /// </summary>
        private DlgSearch dlgSearch;

        /// <summary>
        /// Runs a local search over the cached products instead of a server query. The tree
        /// selection is cleared and the filter is set to -1, so a later refreshList shows all
        /// combination products until a category is picked again.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (dlgSearch == null)
            {
                dlgSearch = new DlgSearch();
                dlgSearch.DialogTitle = "查找产品";
                dlgSearch.FindLabel = "产品关键字";
                Evmenia.DranoNo.DataProviders.Entities.CustomProperty cp = new CustomProperty();
                cp.InputMode = InputMode.选择框组;
                cp.Options = new List<Evmenia.DranoNo.DataProviders.Entities.Option>();
                cp.Options.Add(new Evmenia.DranoNo.DataProviders.Entities.Option("", "只查找启用的产品"));
                dlgSearch.Property = cp;
                dlgSearch.FindNext = false;
            }
            if (dlgSearch.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = -1;
                treeView1.SelectedNode = null;
                if (!findProducts(dlgSearch.Result.ToLower(), dlgSearch.PropertyResultSet[0].Selected))
                {
                    MessageBox.Show("没找到符合条件的产品");
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid with matching combination products and returns whether any were found.
        /// The keyword must already be lower case; the caller passes it lowered.
        /// </summary>
        private bool findProducts(string keyword, bool onlyEnable)
        {
            tbProductsRows.Rows.Clear();
            if (AppCache.ProductList != null)
            {
                bool find;
                Product item;
                foreach (Product product in AppCache.ProductList)
                {
                    if (onlyEnable && product.Enable.Equals("0"))
                        continue;
                    if (product.IsComponent == 0)
                        continue;
                    // Name, code, model and brand match on a substring, the barcode is matched
                    // through Utility.MatchBarcode, and the shelf must match exactly. For the
                    // keyword "ab", a name "Cable AB" matches, but a shelf "AB-1" does not.
                    if (product.Name.ToLower().IndexOf(keyword) >= 0
                        || product.Code.ToLower().IndexOf(keyword) >= 0
                        || product.Model.ToLower().IndexOf(keyword) >= 0
                        || product.Brand.ToLower().IndexOf(keyword) >= 0
                        || Utility.MatchBarcode(product.Barcode.ToLower(), keyword)
                        || product.Shelf.ToLower().Equals(keyword))
                    {
                        tbProductsRows.Rows.Add(buildListItem(product));
                    }
                    else if(product.ComponentList != null) {
                        // If the product's own fields do not match, it still matches when any
                        // component part's code or component SKU code equals the keyword exactly,
                        // so a search for a part code finds every combination that uses it.
                        find = false;
                        foreach (Component comp in product.ComponentList)
                        {
                            item = AppCache.GetProduct(comp.CompItemId);
                            if (item != null && item.Code.ToLower().Equals(keyword))
                            {
                                find = true;
                                break;
                            }
                            if (comp.SkuCode != null && comp.SkuCode.ToLower().Equals(keyword))
                            {
                                find = true;
                                break;
                            }
                        }
                        if (find)
                        {
                            tbProductsRows.Rows.Add(buildListItem(product));
                        }
                    }
                }
            }
            return tbProductsRows.Rows.Count > 0 ? true : false;
        }

        private void tbProducts_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking a data row opens the edit dialog for that row. Header clicks report a
        /// negative row and are ignored.
        /// </summary>
        private void tbProducts_CellDoubleClick(object sender, CellMouseEventArgs e)
        {
            if (e.Row >= 0)
            {
                FrmComponentEdit dlg = new FrmComponentEdit(this, (Product)tbProductsRows.Rows[e.Row].Tag);
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Enables the row actions when at least one row is selected and disables them all
        /// otherwise. The stock log button also needs the same permission test used in the
        /// constructor.
        /// </summary>
        private void tbProductsRows_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                btnView.Enabled = true;
                btnEdit.Enabled = true;
                btnCopy.Enabled = true;
                btnBatch.Enabled = true;
                btnStockLog.Enabled = !Utility.CheckOperation(Operation.ViewStockLog);
            }
            else
            {
                btnView.Enabled = false;
                btnEdit.Enabled = false;
                btnCopy.Enabled = false;
                btnBatch.Enabled = false;
                btnStockLog.Enabled = false;
            }
        }

        /// <summary>
        /// Handles clicks on the two button columns, index 9 for sync and index 10 for stock query.
        /// Both first select the clicked row, so the selection matches the row acted on.
        /// </summary>
        private void tbProducts_CellClick(object sender, CellMouseEventArgs e)
        {
            if (e.Row >= 0)
            {
                Product product = tbProductsRows.Rows[e.Row].Tag as Product;
                if (e.Cell.Index == 9)
                {  //点击同步绑定列
                    SelectedRow(e.Row);
                    // Sync requires a product code that is neither blank nor the placeholder "暂缺";
                    // otherwise a message explains how to set one, and nothing else happens.
                    if (product.Code.Trim().Length <= 0 || product.Code.Equals("暂缺"))
                    {
                        MessageBox.Show("缺少产品编码无法进行库存同步，请按下面两步统一商家编码：\n  1)填写本地产品编码\n  2)登录淘宝，将对应编码填到宝贝资料“商家编码”一栏");
                        return;
                    }
                    ShowSyncOptionDialog(product.ItemId, product.TaobaoId, product.Code, product.SyncStockToTaobao, product.TbVirtualNum);
                }
                else if (e.Cell.Index == 10)
                {  //点击查询库存
                    SelectedRow(e.Row);
                    FrmStockQuery dlg = new FrmStockQuery();
                    dlg.Product = product;
                    dlg.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Fetches the current sync settings for one product id on a worker. The completion handler
        /// writes them into the cached product.
        /// </summary>
        private void RequestSyncStockInfo(int itemId)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker requestSyncInfoWorker = new BackgroundWorker();
            requestSyncInfoWorker.DoWork += new DoWorkEventHandler(requestSyncInfoWorker_DoWork);
            requestSyncInfoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestSyncInfoWorker_RunWorkerCompleted);
            requestSyncInfoWorker.RunWorkerAsync(itemId);
        }

        private void requestSyncInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "ProductService");
            postValues.Add("action", "GetSyncStockInfo");
            postValues.Add("param1", ((int)e.Argument).ToString());
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success, the response is expected as five comma-separated fields: item id, Taobao id,
        /// outer id, an optional boolean, and an optional integer. Empty optional fields become
        /// null.
        /// </summary>
        private void requestSyncInfoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Utility.CancelWait(this);
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    // For example, "12,0,ABC,,5" gives item 12, Taobao id 0, outer id "ABC", a
                    // null sync flag and a virtual number of 5.
                    string[] result = rr.Text.Trim().Split(new char[] { ',' });
                    int itemId = Int32.Parse(result[0]);
                    long taobaoId = Int64.Parse(result[1]);
                    string outerId = result[2];
                    bool? enableSyncStockToTaobao = null;
                    if (result[3].Length > 0)
                        enableSyncStockToTaobao = Boolean.Parse(result[3]);
                    int? tbVirtualNum = null;
                    if (result[4].Length > 0)
                        tbVirtualNum = Int32.Parse(result[4]);
                    ShowSyncOptionDialog(itemId, taobaoId, outerId, enableSyncStockToTaobao, tbVirtualNum);
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Copies the sync values onto the cached product with that id. If the product is not
        /// cached, nothing changes, and nothing is redrawn in either case.
        /// </summary>
        private void ShowSyncOptionDialog(int itemId, long taobaoId, string outerId, bool? enableSyncStockToTaobao, int? tbVirtualNum)
        {
            Product product = AppCache.GetProduct(itemId);
            if (product != null)
            {
                product.TaobaoId = taobaoId;
                product.OuterId = outerId;
                product.SyncStockToTaobao = enableSyncStockToTaobao;
                product.TbVirtualNum = tbVirtualNum;
            }
        }

        /// <summary>
        /// Posts a product's item id, Taobao id and outer id as the bind request. The worker
        /// argument must be a Product.
        /// </summary>
        private void requestBindWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "ProductService");
            postValues.Add("action", "Bind");
            Product product = e.Argument as Product;
            postValues.Add("param1", product.ItemId.ToString());//itemId
            postValues.Add("param2", product.TaobaoId.ToString());//taobaoId
            postValues.Add("param3", product.OuterId);//outerId
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success the response is the bound item id. If that product's row is visible, cell 9
        /// gets its TaobaoId as data and a caption that depends on whether the id is 0.
        /// </summary>
        private void requestBindWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Utility.CancelWait(this);
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    int itemId = int.Parse(rr.Text);
                    Row itemRow = FindRowById(itemId);
                    if (itemRow != null)
                    {
                        Product product = itemRow.Tag as Product;
                        itemRow.Cells[9].Data = product.TaobaoId;
                        if (product.TaobaoId == 0)
                        {
                            itemRow.Cells[9].Text = "未绑定";
                        }
                        else
                        {
                            itemRow.Cells[9].Text = "同步设置";
                        }
                    }
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        private void TabComponentList_Enter(object sender, EventArgs e)
        {
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/product.htm");
        }

        /// <summary>
        /// Adds the first cell of every row to the current selection without clearing it first,
        /// which in effect selects all rows.
        /// </summary>
        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < tbProductsRows.Rows.Count; i++)
            {
                tbProductsRows.Selections.AddCell(i, 0);
            }
        }

        /// <summary>
        /// Lets the hidden menu item's Ctrl+F shortcut open the same search as the toolbar button.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            btnSearch_Click(btnSearch, e);
        }

        /// <summary>
        /// Batch cost update. This and the other batch handlers below share one pattern: join the
        /// selected ids, ask for a single value in DlgSetProductValue with a field label, a default
        /// and a RegexMatch key, then post all three to requestUpdateWorker. They differ only in
        /// the label, the default, the regex key and the field name sent.
        /// </summary>
        private void btnUpdateCost_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "成本价";
                dialog.Value = "0";
                dialog.RegexMatch = "num+";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    // The worker expects exactly three strings: the id list, the server-side field
                    // name, and the new value entered in the dialog.
                    string[] argument = { productIds.ToString(), "Cost", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdateBrand_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "品牌";
                dialog.Value = "";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "Brand", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdateNote_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "备注";
                dialog.Value = "";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "Note", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdateMinStock_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "库存下限";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "MinStock", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdateMaxStock_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "库存上限";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "MaxStock", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdatePrice1_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "市场价";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "Price1", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdatePrice2_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "批发价";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "Price2", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdateTbVirtualNum_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "虚拟库存数";
                dialog.Value = "0";
                dialog.RegexMatch = "int";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "TbVirtualNum", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        private void btnUpdateWeight_Click(object sender, EventArgs e)
        {
            StringBuilder productIds = new StringBuilder();
            foreach (Row userRow in tbProducts.SelectedItems)
            {
                if (productIds.Length > 0)
                    productIds.Append(",");
                productIds.Append(((Product)userRow.Tag).ItemId.ToString());
            }
            if (productIds.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "重量";
                dialog.Value = "0";
                dialog.RegexMatch = "num+";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    string[] argument = { productIds.ToString(), "Weight", dialog.Value };
                    requestUpdateWorker.RunWorkerAsync(argument);
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Posts one batch update for all listed ids. In SKU mode, fields from the fixed list are
        /// sent to the SKU-level action and the others to the product-level action.
        /// </summary>
        private void requestUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] arg = e.Argument as string[];
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
            postValues.Add("service", "ProductService");
            // The test is a substring search in the comma-joined list. "Price1" and "Weight" go to
            // the SKU action, while "Brand", "Note" and "TbVirtualNum" go to the product action.
            if (Utility.EnableSkuMode && "Cost,Price1,Price2,MinStock,MaxStock,Weight,Shelf".IndexOf(arg[1]) >= 0)
                postValues.Add("action", "BatchUpdateProductSkus");
            else
                postValues.Add("action", "BatchUpdateProducts");
            postValues.Add("param1", arg[0]);
            postValues.Add("param2", arg[1]);
            postValues.Add("param3", arg[2]);
            Entities.ResponseResult rr = new Entities.ResponseResult();
            rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
            rr.Status = webClient.StatusCode;
            webClient = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success, the response text is read as the number of products changed. A positive
        /// count reports success and reloads every product, because the grid does not patch the
        /// changed fields itself.
        /// </summary>
        private void requestUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            Entities.ResponseResult rr = e.Result as Entities.ResponseResult;
            Utility.CancelWait(this);
            Entities.ResponseError error = null;
            if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    if (Int16.Parse(rr.Text) > 0)
                    {
                        MessageBox.Show("成功修改了" + rr.Text + "个产品");
                        LoadProductData(0);
                    }
                    else
                    {
                        MessageBox.Show("更新失败");
                    }
                }
                else
                    Utility.ShowError(error);
            }
            else
                Utility.ShowError(Utility.ParseError(rr.Status));
        }

        /// <summary>
        /// Opens the SKU mode dialog and reloads all products only when the dialog reports that it
        /// finished.
        /// </summary>
        private void btnSkuMode_Click(object sender, EventArgs e)
        {
            FrmSkuMode dlg = new FrmSkuMode();
            dlg.ShowDialog(this);
            if (dlg.Finished)
            {
                LoadProductData(0);
            }
        }

        /// <summary>
        /// Exports the rows currently shown in the grid, so the active category filter or search
        /// limits the output. The export writes two workbooks: the product sheet at the chosen path
        /// and a component sheet at a derived path.
        /// </summary>
        private void itemToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel文件|*.xls;*.xlsx";
            dialog.AddExtension = true;
            dialog.DefaultExt = ".xls";
            dialog.CheckPathExists = true;
            dialog.FileName = "组合产品资料_" + DateTime.Now.ToString("yyyy-MM-dd");
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string fileName = dialog.FileName;
                // An empty workbook resource is written to the chosen path first. The export goes
                // ahead only if that write succeeds.
                if (Utility.SaveResourceToFile(Properties.Resources.oledb_empty, fileName))
                {
                    dialog.Dispose();
                    DataSet ds = new DataSet();
                    ds.Tables.Add("产品资料");
                    ds.Tables[0].Columns.Add("产品编码");
                    ds.Tables[0].Columns.Add("产品名称");
                    ds.Tables[0].Columns.Add("类别");
                    ds.Tables[0].Columns.Add("品牌");
                    ds.Tables[0].Columns.Add("型号");
                    ds.Tables[0].Columns.Add("计量单位");
                    ds.Tables[0].Columns.Add("条形码");
                    ds.Tables[0].Columns.Add("成本价", typeof(double));
                    ds.Tables[0].Columns.Add("库存", typeof(double));
                    ds.Tables[0].Columns.Add("市场价", typeof(double));
                    ds.Tables[0].Columns.Add("批发价", typeof(double));
                    ds.Tables[0].Columns.Add("重量", typeof(double));
                    ds.Tables[0].Columns.Add("货架编号");
                    ds.Tables[0].Columns.Add("备注");

                    Product product;
                    // One row per visible product. Cost becomes "0" when costs are hidden, and the
                    // category name comes from the cached category list.
                    for (int rowIndex = 0; rowIndex < tbProductsRows.Rows.Count; rowIndex++)
                    {
                        product = tbProductsRows.Rows[rowIndex].Tag as Product;
                        ds.Tables[0].Rows.Add(new object[] { product.Code, product.Name, findCategory(product.CategoryId).CategoryName, product.Brand, product.Model,
                            product.Unit, product.Barcode, stopcost? "0":product.Cost.ToString(),product.CurrStock,product.Price1,product.Price2,
                            product.Weight, product.Shelf, product.Note });
                    }
                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(ds, fileName);
                        // The component sheet's name is derived from the chosen one. If it
                        // contains the default prefix, the prefix is swapped; otherwise a suffix
                        // goes before ".xls", so "out.xls" becomes "out_组合组件列表.xls" and "out.xlsx"
                        // becomes "out_组合组件列表.xlsx".
                        if (fileName.IndexOf("组合产品资料") >= 0)
                        {
                            fileName = fileName.Replace("组合产品资料", "组合组件列表");
                        }
                        else
                        {
                            fileName = fileName.Replace(".xls", "_组合组件列表.xls");
                        }
                        ExportCompItemList(fileName);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception exp)
                    {
                        System.Windows.Forms.MessageBox.Show("导出失败：" + exp.Message);
                    }
                    finally
                    {
                        ds.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one sheet row per component of each visible product. In SKU mode the rows have
        /// seven columns, adding the component SKU code and name; otherwise they have six, adding
        /// the component spec text. Each row array must match the columns added for that mode.
        /// </summary>
        private void ExportCompItemList(string fileName)
        {
            using (DataSet ds = new DataSet())
            {
                ds.Tables.Add("组合组件列表");
                ds.Tables[0].Columns.Add("产品编码");
                ds.Tables[0].Columns.Add("产品名称");
                ds.Tables[0].Columns.Add("品牌");
                ds.Tables[0].Columns.Add("组件编码");
                if (Utility.EnableSkuMode)
                {
                    ds.Tables[0].Columns.Add("组件SKU编码");
                    ds.Tables[0].Columns.Add("组件SKU名称");
                }
                else
                {
                    ds.Tables[0].Columns.Add("组件规格属性");
                }
                ds.Tables[0].Columns.Add("组件数量", typeof(double));

                Product product;
                Product comp;
                for (int rowIndex = 0; rowIndex < tbProductsRows.Rows.Count; rowIndex++)
                {
                    product = tbProductsRows.Rows[rowIndex].Tag as Product;
                    if (product.ComponentList != null)
                    {
                        foreach (Component component in product.ComponentList)
                        {
                            comp = AppCache.GetProduct(component.CompItemId);
                            // A component whose part is no longer cached still gets a row, under a
                            // placeholder product whose name embeds the component's ItemId.
                            if (comp == null)
                            {
                                comp = new Product();
                                comp.Name = "<组件" + component.ItemId + "已删除>";
                            }
                            // The SKU name stays empty when the component has no SkuCode or the
                            // part has no SKU item with that code.
                            if (Utility.EnableSkuMode)
                            {
                                string skuName = string.Empty;
                                if (!string.IsNullOrEmpty(component.SkuCode))
                                {
                                    SkuItem item = AppCache.FindSkuItem(comp.SkuItems, component.SkuCode);
                                    if (item != null)
                                    {
                                        skuName = item.SkuName;
                                    }
                                }
                                ds.Tables[0].Rows.Add(new object[] { product.Code, product.Name, product.Brand, comp.Code,
                                    component.SkuCode ,skuName, component.Count});
                            }
                            else
                            {
                                string specProps = FrmStockQuery.BuildSpecPropsText(component.SpecProps);
                                ds.Tables[0].Rows.Add(new object[] { product.Code, product.Name, product.Brand, comp.Code,
                                    specProps, component.Count});
                            }
                        }
                    }
                }
                ExcelManager.ExportExcelWithMyXls(ds, fileName);
            }
        }

        /// <summary>
        /// Opens the stock log for the first selected product as a maximized MDI child of the main
        /// form. It is not modal, so several logs can be open at once.
        /// </summary>
        private void btnStockLog_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                FrmStockLog stockLogForm = new FrmStockLog(parent);
                stockLogForm.MdiParent = parent;
                stockLogForm.Product = (Product)tbProducts.SelectedItems[0].Tag;
                stockLogForm.Show();
                stockLogForm.WindowState = FormWindowState.Maximized;
            }
        }

        private void menuPrintList_Click(object sender, EventArgs e)
        {
            PrintProductList();
        }

        private void menuPrintLabel_Click(object sender, EventArgs e)
        {
            PrintProductLabel();
        }

        /// <summary>
        /// Edits the label template kept for the current organisation. If that file is missing, it
        /// is first copied from the shared default, and the call stops with a message when the
        /// default is missing too.
        /// </summary>
        private void menuLabelTemplate_Click(object sender, EventArgs e)
        {
            string customReport = Application.StartupPath + "/Reports/rptProductLabel" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(customReport))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/rptProductLabel.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(Application.StartupPath + "/Reports/rptProductLabel.frx", customReport);
            }
            if (!File.Exists(customReport))
            {
                MessageBox.Show("无法加载报表文件：" + customReport);
                return;
            }
            //启动设计器
            FrmCustomDesigner designer = new FrmCustomDesigner(customReport);
            designer.ShowDialog(this);
        }

        /// <summary>
        /// Deletes the organisation's label template after confirmation. The next label print or
        /// design then copies the shared default again.
        /// </summary>
        private void menuDefaultLabelTemplate_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("确定要恢复默认模板吗？"))
            {
                string customReport = Application.StartupPath + "/Reports/rptProductLabel" + Utility.Ticket.OrganId + ".frx";
                if (File.Exists(customReport))
                    File.Delete(customReport);
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// Passes the products in the visible rows to the list report, along with a title and a
        /// HiddenCost flag from the same permission used for stopcost. The report is disposed even
        /// if Show throws.
        /// </summary>
        private void PrintProductList()
        {
            List<Product> list = new List<Product>();
            foreach (Row tbRow in tbProductsRows.Rows)
            {
                list.Add((Product)tbRow.Tag);
            }

            string filePath = Application.StartupPath + "/Reports/rptProducts.frx";
            if (!File.Exists(filePath))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            FastReport.Report report = new FastReport.Report();
            report.Load(filePath);
            FastReport.Data.Parameter rpName = new FastReport.Data.Parameter("ReportTitle");
            rpName.Value = "产品资料列表";
            report.Parameters.Add(rpName);
            FastReport.Data.Parameter rpHiddenCost = new FastReport.Data.Parameter("HiddenCost");
            rpHiddenCost.Value = Utility.CheckOperation(Operation.HideProductPrice);
            report.Parameters.Add(rpHiddenCost);
            report.RegisterData(list, "Products");
            try
            {
                report.Show();
            }
            catch (Exception exp)
            {
                MessageBox.Show("显示报表时错误：" + exp.Message);
            }
            finally
            {
                report.Dispose();
            }
        }

        /// <summary>
        /// Builds one label per visible product. In SKU mode, a product with SKU items instead
        /// yields one label per SKU, cloned from the base label.
        /// </summary>
        private void PrintProductLabel()
        {
            List<Entities.ProductLabel> data = new List<Entities.ProductLabel>();
            bool skuMode = Utility.EnableSkuMode;
            foreach (Row tbRow in tbProductsRows.Rows)
            {
                Product item = (Product)tbRow.Tag;
                Entities.ProductLabel label = new Entities.ProductLabel();
                label.ItemId = item.ItemId;
                label.Code = item.Code;
                label.Name = item.Name;
                label.Brand = item.Brand;
                // The category name is only looked up for real categories above the root id 1, so
                // products filed under the root print without one.
                if (item.CategoryId > 1)
                {
                    ProductCategory cat = AppCache.GetProductCategory(item.CategoryId);
                    if (cat != null)
                        label.Category = cat.CategoryName;
                }
                label.Model = item.Model;
                label.Unit = item.Unit;
                label.Barcode = item.Barcode;
                label.Price1 = item.Price1;
                label.Price2 = item.Price2;
                label.Note = item.Note;
                label.Shelf = item.Shelf;
                label.Weight = item.Weight;
                // On a SKU label, the SKU's shelf, barcode and positive weight override the
                // product's values; empty or zero SKU values keep the product's.
                if (skuMode && item.SkuItems != null && item.SkuItems.Count > 0)
                {
                    foreach (SkuItem skuItem in item.SkuItems)
                    {
                        Entities.ProductLabel newLabel = label.Clone();
                        newLabel.SkuCode = skuItem.SkuCode;
                        newLabel.SkuName = skuItem.SkuName;
                        if (!string.IsNullOrEmpty(skuItem.Shelf))
                            newLabel.Shelf = skuItem.Shelf;

                        if (skuItem.Weight > 0)
                            newLabel.Weight = skuItem.Weight;
                        if (!string.IsNullOrEmpty(skuItem.Barcode))
                            newLabel.Barcode = skuItem.Barcode;
                        data.Add(newLabel);
                    }
                }
                else
                {
                    data.Add(label);
                }
            }
            // Uses the same per-organisation template as menuLabelTemplate_Click and creates it
            // from the default in the same way when it is missing.
            string customReport = Application.StartupPath + "/Reports/rptProductLabel" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(customReport))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/rptProductLabel.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(Application.StartupPath + "/Reports/rptProductLabel.frx", customReport);
            }
            if (!File.Exists(customReport))
            {
                MessageBox.Show("无法加载报表文件：" + customReport);
                return;
            }
            FastReport.Report report = new FastReport.Report();
            report.Load(customReport);
            report.RegisterData(data, "Product");
            try
            {
                report.Show();
            }
            catch (Exception exp)
            {
                MessageBox.Show("显示报表时错误：" + exp.Message);
            }
            finally
            {
                report.Dispose();
            }
        }

        /// <summary>
        /// Imports combination products from Excel into the selected category. The dialog validates
        /// rows through dialog_OnRowValidate and hands accepted rows to dialog_OnImport, which
        /// groups them by product code into ImportItems; the grouped products are then submitted.
        /// </summary>
        private void itemFromExcel_Click(object sender, EventArgs e)
        {
            // A real category must be selected, because every newly created product takes
            // categoryId. The root (1) and the search state (-1) are both refused.
            if (categoryId <= 1)
            {
                MessageBox.Show("请先在左边选择产品类别");
                return;
            }
            ProductCategory cat = AppCache.GetProductCategory(categoryId);
            if (cat == null)
            {
                MessageBox.Show("请先在左边选择产品类别");
                return;
            }
            if (!Utility.ShowQuestionDialog(string.Format("确定从Excel导入组合产品到类别“{0}”？", cat.CategoryName)))
                return;
            DlgImportExcel dialog = new DlgImportExcel();
            // The template file and the component column differ by mode: SKU mode asks for a
            // component SKU code, and spec mode asks for component spec properties.
            if (Utility.EnableSkuMode)
                dialog.TemplateUrl = Utility.HelpPortal + "component_template1.xlsx";
            else
                dialog.TemplateUrl = Utility.HelpPortal + "component_template.xlsx";
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("Code", "产品编码", true));
            dialog.DestFields.Add(new ImportField("Name", "产品名称", true));
            dialog.DestFields.Add(new ImportField("Brand", "品牌", false));
            dialog.DestFields.Add(new ImportField("Shelf", "货架编号", false));
            dialog.DestFields.Add(new ImportField("Weight", "重量", false));
            dialog.DestFields.Add(new ImportField("CompItemCode", "组件编码", true));
            if (Utility.EnableSkuMode)
            {
                dialog.DestFields.Add(new ImportField("CompItemSkuCode", "组件SKU编码", false));
            }
            else
            {
                dialog.DestFields.Add(new ImportField("CompItemSpecProps", "组件规格属性", false));
            }
            dialog.DestFields.Add(new ImportField("CompCount", "组件数量", true));
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);

            // Clears the shared staging list so products from an earlier import are not submitted
            // again.
            ImportItems.Clear();
            dialog.ShowDialog(this);
            Utility.WriteLine(@"dialog.SuccessRows:" + dialog.SuccessRows);
            if (dialog.SuccessRows > 0)
            {
                // Only up to 2000 grouped products are submitted in one run. More than that stops
                // the import with a message, and none of them is sent.
                if (ImportItems.Count > 2000)
                {
                    MessageBox.Show("超过2000个组合产品，请分批处理");
                    return;
                }
                else if (ImportItems.Count <= 0)
                {
                    MessageBox.Show("没有导入任何产品");
                    return;
                }
                SubmitProducts(ImportItems);
            }
        }

        /// <summary>
        /// Shows a progress bar sized to the product count and sends the products on a single
        /// reused worker. The whole control is disabled until the completion handler turns it back
        /// on, which also blocks a second import while one is running.
        /// </summary>
        private void SubmitProducts(List<Product> products)
        {
            Utility.ShowProgressBar(this, products.Count, "正在准备提交...");
            this.Enabled = false;
            if (requestImportWorker == null)
            {
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }
            requestImportWorker.RunWorkerAsync(products);
        }

        private BackgroundWorker requestImportWorker;

        /// <summary>
        /// Sends one Create or Modify request per product, in order. A failed request is only
        /// logged, and the loop goes on to the next product. The result is the number of products
        /// the server accepted.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int progress = 0;
            int changedRecords = 0;
            List<Product> products = e.Argument as List<Product>;
            foreach (Product product in products)
            {
                MyWebClient webClient = new MyWebClient();
                webClient.Encoding = Encoding.UTF8;
                System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
                postValues.Add("service", "ProductService");
                // Products with no id yet (new rows from the import) are created; products found
                // in the cache keep their id and are modified.
                if (product.ItemId <= 0)
                {
                    postValues.Add("action", "Create");
                }
                else
                {
                    postValues.Add("action", "Modify");
                }
                postValues.Add("param1", product.ToJSONString());
                Entities.ResponseResult rr = new Entities.ResponseResult();
                rr.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
                rr.Status = webClient.StatusCode;
                webClient = null;
                Entities.ResponseError error = null;
                if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
                {
                    error = Utility.ParseError(rr.Text);
                    if (error == null)
                    {
                        changedRecords++;
                    }
                    else
                    {
                        Utility.WriteLine(error.Message);
                    }
                }
                else
                {
                    Utility.WriteLine(rr.Status.ToString());
                }
                progress++;
                // The ProgressPercentage slot carries the count of products processed so far, not
                // a percentage; the progress handler displays it as a count.
                requestImportWorker.ReportProgress(progress, changedRecords);
            }
            e.Result = changedRecords;
        }

        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在提交产品，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// Skipped when the control is already disposed. Otherwise it removes the progress bar,
        /// re-enables the control, reports the accepted count, and runs the refresh handler to
        /// reload products and rebuild the tree.
        /// </summary>
        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                Utility.CancelProgressBar(this);
                this.Enabled = true;
                MessageBox.Show("共成功导入" + e.Result + "个组合产品");
                btnRefresh_Click(null, null);
            }
        }

        /// <summary>
        /// Checks each tagged column of one preview row. Errors are reported by setting ErrorText
        /// on the cell and row and colouring the row. Code, Name and CompItemCode must be
        /// non-empty, the component code must name a cached product, and CompCount, when present,
        /// must match the "num" pattern.
        /// </summary>
        private void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                Product product = null;
                if (sender.Columns[i].Tag != null)
                {
                    string cellValue = e.Row.Cells[i].Value.ToString().Trim();
                    switch (sender.Columns[i].Tag.ToString())
                    {
                        case "Code":
                            if (cellValue.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                        case "Name":
                            if (cellValue.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                        case "CompItemCode":
                            if (cellValue.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            else
                            {
                                // The component must already exist in the cache under that code.
                                // The SKU or spec checks below depend on that product's own SKU
                                // items or spec properties.
                                product = AppCache.GetProductByCode(cellValue);
                                if (product == null)
                                {
                                    e.Row.Cells[i].ErrorText = string.Format("未找到编号为{0}的组件产品", cellValue);
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                                else if (Utility.EnableSkuMode)
                                {
                                    //验证SKU编码是否有效
                                    string skuCode = string.Empty;
                                    int colIndex = FindColumnIndex(e.Row.DataGridView, "CompItemSkuCode");
                                    if (colIndex >= 0)
                                    {
                                        skuCode = e.Row.Cells[colIndex].Value.ToString().Trim();
                                    }
                                    // A part with SKU items needs a SKU code that exists among
                                    // them. The error message suggests the first SKU code as an
                                    // example.
                                    if (product.SkuItems != null && product.SkuItems.Count > 0)
                                    {
                                        if (skuCode.Length <= 0)
                                        {
                                            if (colIndex >= 0)
                                            {
                                                e.Row.Cells[colIndex].ErrorText = string.Format("组件SKU不能为空，正确的如：{0}", product.SkuItems[0].SkuCode);
                                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                            else
                                            {
                                                e.Row.ErrorText = string.Format("组件SKU不能为空，正确的如：{0}", product.SkuItems[0].SkuCode);
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                        }
                                        else
                                        {
                                            SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, skuCode);
                                            if (skuItem == null)
                                            {
                                                e.Row.Cells[i].ErrorText = string.Format("组件SKU编码\"{0}\"不存在", skuCode);
                                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A part without SKU items must have an empty SKU code. A
                                        // non-empty code can only have come from an existing
                                        // column, so colIndex is valid here.
                                        if (skuCode.Length > 0)
                                        {
                                            e.Row.Cells[colIndex].ErrorText = "此组件SKU应为空";
                                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                        }
                                    }
                                }
                                else
                                {
                                    string specProps = string.Empty;
                                    int colIndex = FindColumnIndex(e.Row.DataGridView, "CompItemSpecProps");
                                    if (colIndex >= 0)
                                    {
                                        specProps = e.Row.Cells[colIndex].Value.ToString().Trim();
                                    }
                                    // A part with spec properties needs a spec value. Each pair
                                    // must have the form "name=value" and name an option of that
                                    // property, as in "Color=Red,Size=L", and empty entries
                                    // between commas are skipped.
                                    if (product.SpecProps != null)
                                    {
                                        List<CustomProperty> saleProps = Utility.ParseSalePropsXml(product.SpecProps, true);
                                        if (specProps.Length <= 0)
                                        {
                                            if (colIndex >= 0)
                                            {
                                                e.Row.Cells[colIndex].ErrorText = string.Format("组件规格属性不能为空，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(saleProps));
                                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                            else
                                            {
                                                e.Row.ErrorText = string.Format("组件规格属性不能为空，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(saleProps));
                                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            }
                                        }
                                        else
                                        {
                                            // Only the first malformed pair stops the scan with a
                                            // break. A pair that is well formed but unknown marks
                                            // the row and the scan goes on.
                                            string[] specs = specProps.Split(new char[] { ',' });
                                            foreach (string spec in specs)
                                            {
                                                if (spec.Length > 0)
                                                {
                                                    string[] kvPair = spec.Split(new char[] { '=' });
                                                    if (kvPair.Length != 2)
                                                    {
                                                        e.Row.Cells["CompItemSpecProps"].ErrorText = string.Format("组件规格属性格式有误，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(saleProps));
                                                        e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        string propName = kvPair[0];
                                                        bool found = false;
                                                        foreach (CustomProperty saleProp in saleProps)
                                                        {
                                                            if (saleProp.Options.Count > 0 && saleProp.Name.Equals(propName))
                                                            {
                                                                foreach (Option option in saleProp.Options)
                                                                {
                                                                    if (option.Text.Equals(kvPair[1]))
                                                                    {
                                                                        found = true;
                                                                        break;
                                                                    }
                                                                }
                                                                if (found)
                                                                    break;
                                                            }
                                                        }
                                                        if (!found)
                                                        {
                                                            e.Row.Cells[colIndex].ErrorText = string.Format("组件产品不存在此规格属性，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(saleProps));
                                                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (specProps.Length > 0)
                                        {
                                            e.Row.Cells[colIndex].ErrorText = "此组件规格属性应为空";
                                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                        }
                                    }
                                }
                            }
                            break;
                        // An empty count is accepted here; the import step parses the count with
                        // Utility.ParseDouble.
                        case "CompCount":
                            if (cellValue.Length > 0)
                            {
                                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(FormatTextBox.matchExpSet["num"]);
                                if (!reg.IsMatch(cellValue))
                                {
                                    e.Row.Cells[i].ErrorText = "格式错误";
                                    e.Row.ErrorText = "本行数据有错误";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds a grid column by its Tag, which holds the import field key, not the header text.
        /// It returns -1 when the sheet has no such column.
        /// </summary>
        private int FindColumnIndex(DataGridView dv, string name)
        {
            for (int i = 0; i < dv.Columns.Count; i++)
            {
                if (dv.Columns[i].Tag != null && name.Equals(dv.Columns[i].Tag.ToString()))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Turns one accepted sheet row into a component of a combination product. Rows sharing a
        /// product code build up one product in ImportItems, and each row adds one component.
        /// </summary>
        private void dialog_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            // Rows that the dialog marked with an Error value of "1" are rejected before any
            // lookup.
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "数据不能为空";
                return;
            }
            string code = DlgImportExcel.GetCellData(e.DataRow, "Code");

            // First looks for an existing combination product in the cache. If there is none, it
            // looks among products already staged by earlier rows of this import.
            Product product = AppCache.GetCompProductByCode(code);
            if (product == null)
            {
                product = FindProductByCode(ImportItems, code);
            }
            else if (FindProductByCode(ImportItems, product.Code) == null)
            {
                // The first time a cached product appears in the import, its component list is
                // replaced with an empty one, so the sheet's rows replace its components. This
                // changes the cached object itself.
                product.ComponentList = new List<Component>();
                ImportItems.Add(product);
            }

            //如果之前没有，则创建一个新产品
            if (product == null)
            {
                // A code found nowhere becomes a new enabled combination product in the selected
                // category, built from the row's columns, and is staged for a Create request.
                product = new Product();
                product.OrganId = Utility.Ticket.OrganId;
                product.CategoryId = categoryId;
                product.IsComponent = 1;
                if (DlgImportExcel.ContainColumn(e.DataRow, "Name"))
                {
                    product.Name = DlgImportExcel.GetCellData(e.DataRow, "Name");
                }
                product.Code = code;
                if (DlgImportExcel.ContainColumn(e.DataRow, "Brand"))
                {
                    product.Brand = DlgImportExcel.GetCellData(e.DataRow, "Brand");
                }
                if(DlgImportExcel.ContainColumn(e.DataRow, "Weight"))
                {
                    product.Weight = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "Weight"));
                }
                if(DlgImportExcel.ContainColumn(e.DataRow, "Shelf"))
                {
                    product.Shelf = DlgImportExcel.GetCellData(e.DataRow, "Shelf");
                }
                product.Unit = "组合";
                product.Enable = "1";
                product.SkuMode = Utility.EnableSkuMode ? 1 : 0;
                product.Note = "从Excel导入";
                product.ComponentList = new List<Component>();
                ImportItems.Add(product);
            }
            else
            {
                // For a product that already exists, a row only overwrites name, brand and shelf
                // when the cell is non-empty, and weight only when it parses above 0. Blank cells
                // in later rows keep the earlier values.
                if (DlgImportExcel.ContainColumn(e.DataRow, "Name"))
                {
                    string Name = DlgImportExcel.GetCellData(e.DataRow, "Name");
                    if (!string.IsNullOrEmpty(Name))
                        product.Name = Name;
                }
                if (DlgImportExcel.ContainColumn(e.DataRow, "Brand"))
                {
                    string Brand = DlgImportExcel.GetCellData(e.DataRow, "Brand");
                    if (!string.IsNullOrEmpty(Brand))
                        product.Brand = Brand;
                }
                if(DlgImportExcel.ContainColumn(e.DataRow, "Weight"))
                {
                    string weight = DlgImportExcel.GetCellData(e.DataRow, "Weight");
                    if (!string.IsNullOrEmpty(weight) && Utility.ParseDouble(weight) > 0)
                        product.Weight = Utility.ParseDouble(weight);
                }
                if(DlgImportExcel.ContainColumn(e.DataRow, "Shelf"))
                {
                    string Shelf = DlgImportExcel.GetCellData(e.DataRow, "Shelf");
                    if (!string.IsNullOrEmpty(Shelf))
                        product.Shelf = Shelf;
                }
            }

            string compCode = DlgImportExcel.GetCellData(e.DataRow, "CompItemCode");
            string compCount = DlgImportExcel.GetCellData(e.DataRow, "CompCount");
            //查找组件产品
            Product compitem = AppCache.GetSolidProductByCode(compCode);
            // A part code not found as a plain product rejects the row with an error and adds no
            // component.
            if (compitem != null)
            {
                Component component = new Component();
                component.ItemId = product.ItemId;
                component.CompItemId = compitem.ItemId;
                component.Count = Utility.ParseDouble(compCount);
                component.OrganId = compitem.OrganId;
                // With weighted average costing, the row's cost is the part cost (or the SKU cost
                // when a SKU code matches) times the count. For example, count 2 at cost 3.5 adds
                // 7 to the product's Cost, on top of whatever it already carries.
                double cost = 0;
                string shelf = compitem.Shelf;
                if(Utility.EnableSkuMode)
                {
                    string compItemSkuCode = DlgImportExcel.GetCellData(e.DataRow, "CompItemSkuCode");
                    if (!string.IsNullOrEmpty(compItemSkuCode))
                        component.SkuCode = compItemSkuCode;
                    if(Utility.WeightedAverageCost)
                    {
                        if(!string.IsNullOrEmpty(compItemSkuCode))
                        {
                            SkuItem skuItem = AppCache.FindSkuItem(compitem.SkuItems, compItemSkuCode);
                            if(skuItem != null)
                            {
                                cost = skuItem.Cost * component.Count;
                                if (!string.IsNullOrEmpty(skuItem.Shelf))
                                    shelf = skuItem.Shelf;
                            }
                        }
                        else
                        {
                            cost = compitem.Cost * component.Count;
                        }
                    }
                }
                else
                {
                    string compItemSpecProps = DlgImportExcel.GetCellData(e.DataRow, "CompItemSpecProps");
                    if (!string.IsNullOrEmpty(compItemSpecProps))
                        component.SpecProps = FrmTakeOut.BuildFullSpecProp(compItemSpecProps);
                    if (Utility.WeightedAverageCost)
                    {
                        cost = compitem.Cost * component.Count;
                    }
                }
                if (cost > 0)
                {
                    product.Cost += cost;
                }
                // For new products only, each part's shelf (or its SKU's shelf) is appended with a
                // "/" separator. Two rows with parts on shelves "S1" and "S2" and an empty shelf
                // cell give "S1/S2".
                if(!string.IsNullOrEmpty(shelf) && product.ItemId <= 0)
                {
                    if (product.Shelf.Length > 0)
                        product.Shelf += "/";
                    product.Shelf += shelf;
                }
                product.ComponentList.Add(component);
                e.IsError = false;
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = "组件不存在";
            }
        }

        /// <summary>
        /// Linear, case-sensitive search of the given list by product code. It returns null when no
        /// code matches.
        /// </summary>
        private Product FindProductByCode(List<Product> ImportItems, string code)
        {
            foreach (Product item in ImportItems)
            {
                if (code.Equals(item.Code))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Converts a property string such as "Color:Red,Blue;Size:L" into a SaleProps XML document
        /// with one Prop element per property and one selected Option element per value. Empty
        /// segments and empty values are skipped, option text is XML-escaped, and any non-empty
        /// segment without exactly one colon makes the whole result null.
        /// </summary>
        private string ParseSaleProps(string specProps) {
            StringBuilder strSaleProps = new StringBuilder("<SaleProps>");
            string[] kvList = specProps.Split(new char[] { ';' });
            string[] keyValue;
            string[] options;
            foreach (string kv in kvList)
            {
                if (kv.Length > 0)
                {
                    keyValue = kv.Split(new char[] { ':' });
                    if (keyValue.Length != 2)
                        return null;

                    strSaleProps.AppendFormat("<Prop id=\"{0}\" Name=\"{1}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">",
                        0, keyValue[0]);
                    options = keyValue[1].Split(new char[] { ',' });
                    foreach (string option in options)
                    {
                        if (option.Length > 0)
                        {
                            strSaleProps.AppendFormat("<Option Selected=\"True\">{0}</Option>",
                                Utility.EscapeXmlContent(option));
                        }
                    }
                    strSaleProps.Append("</Prop>");
                }
            }
            strSaleProps.Append("</SaleProps>");
            return strSaleProps.ToString();
        }
    }
}
