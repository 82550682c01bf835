/*
 * Product-list tab: a category tree on the left filters a table of products held in
 * AppCache.ProductList, and a toolbar drives add, edit, copy, move, delete, batch field updates,
 * search, spreadsheet import and export, store imports and report printing. Every server call runs
 * in a BackgroundWorker: DoWork posts service, action and param fields with MyWebClient, and the
 * completion handler, back on the UI thread, checks the HTTP status and Utility.ParseError before
 * it touches the cache or the table. Loading is a chain: the product list arrives first, then the
 * SKU list in SKU mode, then the stock list, which AssignStocks folds into each cached product and
 * the visible rows. The categoryId field is the shared filter state read by refreshList, the
 * import handlers and the add button; 1 is the tree root and -1 marks shown search results. Each
 * table row carries its Product in Row.Tag, and the column order built in the constructor fixes
 * the cell indices used by number elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using XPTable.Models;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Data;
using Jayrock.Json;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class TabProductList : UserControl, ITabProductList
    {
        /// <summary>
        /// Owning main window; this tab writes its status text through SetFormStatus and uses it as
        /// the MDI parent of the stock-log window.
        /// </summary>
        private Main parent;
        /// <summary>
        /// Index 0 is the closed-folder icon and index 1 the open one; treeView1_AfterExpand and
        /// treeView1_AfterCollapse switch node.ImageIndex between these two positions, so the add
        /// order in the constructor has to stay as it is.
        /// </summary>
        private ImageList categoryIconList = new ImageList();
        /// <summary>
        /// Set by btnRefresh_Click after it starts a reload and cleared again by bindProductList
        /// once the reloaded list is bound; nothing else in this class reads it.
        /// </summary>
        private bool isRefresh;
        /// <summary>
        /// Current category filter read by refreshList: 1 is the tree root and shows every
        /// non-component product, a larger id shows that category and its descendants, and -1 is
        /// set while search results are shown; because -1 equals no node Tag, the next click on any
        /// tree node counts as a change and triggers refreshList.
        /// </summary>
        private int categoryId = 1;
        /// <summary>
        /// Record count reported by the server in ProductListResult; AddNewProduct increments it
        /// locally, and the status line shows visible rows instead of this value.
        /// </summary>
        private int Records;
        /// <summary>
        /// Snapshot of Utility.EnableSkuMode used by buildListItem for the cost cell; refreshList
        /// re-reads it before rebuilding rows, so a mode change shows up on the next full rebuild.
        /// </summary>
        private bool skuMode = Utility.EnableSkuMode;//启用SKU模式
        /// <summary>
        /// When true, cost cells show asterisks and exports write 0 in place of cost; it is set
        /// once in the constructor from the result of operation check 1901 and stays fixed for the
        /// life of this control.
        /// </summary>
        private bool stopcost = false;
        /// <summary>
        /// Created lazily and reused for every product-list load; LoadProductData checks IsBusy on
        /// it, so at most one list request runs at a time and its handlers are attached only once.
        /// </summary>
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// Search dialog created on the first search and kept, so every later search shows the same
        /// instance.
        /// </summary>
        private DlgSearch dlgSearch;

        /// <summary>
        /// Builds the table columns and sets button and menu visibility from cached settings. The
        /// column add order below defines the cell indices, 0 for the icon through 16 for the
        /// created date, that buildListItem fills in the same order and that tbProducts_CellClick
        /// (9 and 10), AssignStocks (7) and requestBindWorker_RunWorkerCompleted (9) address by
        /// number, so inserting or moving a column means updating all of them.
        /// </summary>
        public TabProductList(Main parent)
        {
            this.parent = parent;
            InitializeComponent();

            // stopcost is decided here once; a later change in the result of check 1901 does not
            // unmask costs in this tab until a new tab is built.
            if (Utility.CheckOperation(1901))
            {
                stopcost = true;
            }

            // The stock-log button starts enabled unless check 1902 passes;
            // tbProductsRows_SelectionChanged applies the same rule again on every selection
            // change and disables it when nothing is selected.
            this.btnStockLog.Enabled = !Utility.CheckOperation(1902);

            categoryIconList.Images.Add(Resources.folder_close);
            categoryIconList.Images.Add(Resources.folder_open);
            this.treeView1.ImageList = categoryIconList;

            // With no entries in EnableTaobaoStatusList the first store import item is disabled
            // here, and the block further down hides it as well, together with every other store
            // import item.
            if (AppCache.EnableTaobaoStatusList.Count <= 0)
            {
                this.itemFromTaobao.Enabled = false;
            }

            //初始化字段列

            //icon
            ImageColumn icon = new ImageColumn();
            // Every column is created read-only; changes to a product go through the dialogs
            // opened from the toolbar, by double-click or from the two button columns.
            icon.Width = 24;
            icon.Editable = false;
            icon.Alignment = ColumnAlignment.Center;
            this.tbProductsCols.Columns.Add(icon);

            //编码
            TextColumn code = new TextColumn();
            code.Width = 100;
            code.Editable = false;
            code.Text = "产品编码";
            this.tbProductsCols.Columns.Add(code);

            //名称
            TextColumn itemName = new TextColumn();
            itemName.Width = 250;
            itemName.Editable = false;
            itemName.Text = "产品名称";
            this.tbProductsCols.Columns.Add(itemName);

            //品牌
            TextColumn brand = new TextColumn();
            brand.Width = 80;
            brand.Editable = false;
            brand.Text = "品牌";
            this.tbProductsCols.Columns.Add(brand);

            //型号
            TextColumn model = new TextColumn();
            model.Width = 60;
            model.Editable = false;
            model.Text = "型号";
            this.tbProductsCols.Columns.Add(model);

            //备注
            TextColumn note = new TextColumn();
            note.Width = 60;
            note.Editable = false;
            note.Text = "备注";
            this.tbProductsCols.Columns.Add(note);

            //成本均价
            TextColumn cost = new TextColumn();
            cost.Width = 60;
            cost.Editable = false;
            cost.Text = "成本均价";
            cost.Alignment = ColumnAlignment.Right;
            // A text column rather than a number column because buildListItem may place a range
            // such as "3.5-5" or the masked "*****" in this cell.
            this.tbProductsCols.Columns.Add(cost);

            //库存总数
            NumberColumn totalStock = new NumberColumn();
            totalStock.Width = 60;
            totalStock.Editable = false;
            totalStock.Text = "库存总数";
            totalStock.Alignment = ColumnAlignment.Right;
            // Column index 7; AssignStocks writes each recomputed stock figure straight into
            // Cells[7] of the existing row without rebuilding it.
            this.tbProductsCols.Columns.Add(totalStock);

            //启用状态
            TextColumn enable = new TextColumn();
            enable.Width = 60;
            enable.Editable = false;
            enable.Text = "启用状态";
            enable.Alignment = ColumnAlignment.Center;
            this.tbProductsCols.Columns.Add(enable);

            //淘宝同步设置
            ButtonColumn taobaoId = new ButtonColumn();
            taobaoId.Width = 80;
            taobaoId.Editable = false;
            taobaoId.Text = "同步设置";
            taobaoId.Alignment = ColumnAlignment.Center;
            // Column index 9; tbProducts_CellClick treats a click in this column as a request to
            // open the sync option dialog for that row's product.
            this.tbProductsCols.Columns.Add(taobaoId);

            //查询库存
            ButtonColumn itemId = new ButtonColumn();
            itemId.Width = 80;
            itemId.Editable = false;
            itemId.Text = "查询库存";
            itemId.Alignment = ColumnAlignment.Center;
            // Column index 10; tbProducts_CellClick opens FrmStockQuery for that row's product
            // when a cell here is clicked.
            this.tbProductsCols.Columns.Add(itemId);

            //库存下限
            TextColumn minStock = new TextColumn();
            minStock.Width = 60;
            minStock.Editable = false;
            minStock.Text = "最低库存";
            minStock.Alignment = ColumnAlignment.Center;
            // A text column, like the maximum-stock column below, so that a product without a
            // limit can show the "不限" marker instead of a number.
            this.tbProductsCols.Columns.Add(minStock);

            //库存上限
            TextColumn maxStock = new TextColumn();
            maxStock.Width = 60;
            maxStock.Editable = false;
            maxStock.Text = "最高库存";
            maxStock.Alignment = ColumnAlignment.Center;
            this.tbProductsCols.Columns.Add(maxStock);

            //市场价
            NumberColumn price1 = new NumberColumn();
            price1.Width = 50;
            price1.Editable = false;
            price1.Text = "市场价";
            price1.Alignment = ColumnAlignment.Right;
            this.tbProductsCols.Columns.Add(price1);

            //批发价
            NumberColumn price2 = new NumberColumn();
            price2.Width = 50;
            price2.Editable = false;
            price2.Text = "批发价";
            price2.Alignment = ColumnAlignment.Right;
            this.tbProductsCols.Columns.Add(price2);

            //货架
            TextColumn shelf = new TextColumn();
            shelf.Width = 80;
            shelf.Editable = false;
            shelf.Text = "货架编号";
            shelf.Alignment = ColumnAlignment.Left;
            this.tbProductsCols.Columns.Add(shelf);

            //创建日期
            TextColumn created = new TextColumn();
            created.Width = 80;
            created.Editable = false;
            created.Text = "创建日期";
            created.Alignment = ColumnAlignment.Center;
            // Last column, index 16; buildListItem formats the created date as yyyy-MM-dd before
            // placing it here.
            this.tbProductsCols.Columns.Add(created);

            //如果淘宝未启用，隐藏数据列
            if (AppCache.EnableTaobaoStatusList.Count <= 0)
            {
                // An empty status list hides the sync column and all seven store import items,
                // regardless of what the per-store join checks would return.
                taobaoId.Visible = false;
                this.itemFromTaobao.Visible = false;
                this.itemFromAlibaba.Visible = false;
                this.itemFromJD.Visible = false;
                this.itemFromPDD.Visible = false;
                this.itemFromYZ.Visible = false;
                this.itemFromXHS.Visible = false;
                this.itemFromWX.Visible = false;
            }
            else
            {
                // Otherwise each store import item follows its own join check, and the sync column
                // shows when either the first or the JD join check passes.
                this.itemFromTaobao.Visible = Utility.IsJoinInTop();
                taobaoId.Visible = (Utility.IsJoinInTop() || Utility.IsJoinInJD());
                this.itemFromAlibaba.Visible = Utility.IsJoinInAlibaba();
                this.itemFromJD.Visible = Utility.IsJoinInJD();
                this.itemFromPDD.Visible = Utility.IsJoinInPDD();
                this.itemFromYZ.Visible = Utility.IsJoinInYZ();
                this.itemFromXHS.Visible = Utility.IsJoinInXHS();
                this.itemFromWX.Visible = Utility.IsJoinInWX();
            }
            // The SKU spreadsheet import item is visible only when SKU mode is on at construction
            // time; it is not re-evaluated when the mode changes later.
            this.itemSkuFromExcel.Visible = Utility.EnableSkuMode;
        }

        /// <summary>
        /// The tree is drawn from the cached categories first; products are fetched from the server
        /// only when the cache holds no list yet, otherwise the cached list is redrawn without any
        /// request.
        /// </summary>
        private void TabProductList_Load(object sender, EventArgs e)
        {
            bindCategoryList();

            if (AppCache.ProductList == null)
            {
                LoadProductData(0);
            }
            else
            {
                refreshList();
            }
        }

        //获取商品分类列表
        public void LoadCategoryData()
        {
            // Public entry that refreshes the category cache from the server; the tree shows a
            // wait indicator until requestCategoryWorker_RunWorkerCompleted cancels it and
            // rebuilds the tree.
            Utility.ShowWait(treeView1, null);

            // A new worker is made for each call, so overlapping calls each post their own request
            // and each rebinds the tree when it finishes.
            BackgroundWorker requestCategoryWorker = new BackgroundWorker();
            requestCategoryWorker.DoWork += new DoWorkEventHandler(requestCategoryWorker_DoWork);
            requestCategoryWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCategoryWorker_RunWorkerCompleted);
            requestCategoryWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds the tree from AppCache.ProductCategoryList under a synthetic root whose Tag is
        /// 1, expands all nodes and tries to reselect the current categoryId. Since
        /// treeView1_AfterSelect compares ids, reselecting the same id fires the event without
        /// redrawing the table.
        /// </summary>
        public void bindCategoryList()
        {
            treeView1.Nodes.Clear();

            TreeNode node = new TreeNode("产品类别");
            node.Tag = 1; //将类别ID放在Tag属性中
            treeView1.Nodes.Add(node);

            // Categories whose ParentId is 1 become the root's children; only categories reachable
            // through ParentId links from 1 end up in the tree, and any others stay out of it.
            addChildNode(node);
            treeView1.ExpandAll();

            // Falls back to the root when the remembered category is no longer in the tree, for
            // instance after the category cache was replaced; the filter is then reset to 1.
            TreeNode selected = Utility.FindTreeNode(node, this.categoryId);
            if (selected != null)
            {
                treeView1.SelectedNode = selected;
            }
            else
            {
                treeView1.SelectedNode = node;
                this.categoryId = 1;
            }
        }

        /// <summary>
        /// Depth-first recursion: each cached category whose ParentId equals this node's Tag gets a
        /// child node, and its own children are added beneath it before the next sibling, so the
        /// tree mirrors the ParentId links level by level.
        /// </summary>
        private void addChildNode(TreeNode parent)
        {
            foreach (ProductCategory category in findChilds((int)parent.Tag))
            {
                TreeNode node = new TreeNode(category.CategoryName);
                node.Tag = category.CategoryId;
                parent.Nodes.Add(node);
                addChildNode(node);
            }
        }

        /// <summary>
        /// Scans the whole category cache on every call, so building the tree costs one full scan
        /// per node; a leaf category gets an empty list and ends the recursion.
        /// </summary>
        private List<ProductCategory> findChilds(int pid)
        {
            List<ProductCategory> list = new List<ProductCategory>();
            foreach (ProductCategory category in AppCache.ProductCategoryList)
            {
                if (category.ParentId == pid)
                {
                    list.Add(category);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first cached category with that id, or null when none matches; btnAdd_Click
        /// and the spreadsheet export both handle the null case themselves.
        /// </summary>
        private ProductCategory findCategory(int cid)
        {
            foreach (ProductCategory category in AppCache.ProductCategoryList)
            {
                if (category.CategoryId == cid)
                {
                    return category;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the nodes in order and returns a node whose Tag equals categoryId; for the first
        /// non-matching node that has children, the result of searching those children is returned
        /// as the answer, null included.
        /// </summary>
        private TreeNode SelectedCategory(TreeNodeCollection nodes, int categoryId)
        {
            foreach (TreeNode node in nodes)
            {
                if ((int)node.Tag == categoryId)
                {
                    return node;
                }
                else if (node.Nodes.Count > 0)
                {
                    return SelectedCategory(node.Nodes, categoryId);
                }
            }
            return null;
        }

        /// <summary>
        /// Runs on a worker thread: posts the service, the action and the organisation id from the
        /// login ticket as form fields to the server address, and hands back both the body text and
        /// the HTTP status so all parsing happens on the UI thread.
        /// </summary>
        private void requestCategoryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "CategoryService"); nvc.Add("action", "GetProductCategoryList");
            nvc.Add("param1", Utility.Ticket.OrganId);
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        /// <summary>
        /// The IsDisposed check comes first because the tab may be closed while the request is
        /// still in flight; touching treeView1 after that would fail.
        /// </summary>
        private void requestCategoryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(treeView1);

            ResponseError err = null;
            // A 200 response can still carry an error payload, so the body goes through
            // Utility.ParseError; only a null result counts as success, replaces the cached
            // category list and rebinds the tree.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    AppCache.ProductCategoryList = ProductCategory.ParseJSONArray(result.Text);
                    bindCategoryList();
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            // Non-200 statuses are turned into an error from the status code alone, since the body
            // is not parsed in that case.
            Utility.ShowError(Utility.ParseError(result.Status));
        }

        public void LoadProductData(int categoryId)
        { 
            // Requests the product list; every caller in this class passes 0. A call made while a
            // load is still running returns at once, so repeated refresh clicks do not stack
            // requests and the pending wait indicator stays until the first load ends.
            if (requestListWorker != null && requestListWorker.IsBusy) return;

            Utility.ShowWait(tbProducts, null);
            parent.SetFormStatus("正在加载...");

            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }
            requestListWorker.RunWorkerAsync(categoryId);
        }

        /// <summary>
        /// The action depends on SKU mode: one variant includes SKUs and the other leaves out
        /// stock, which arrives later through the separate stock request started by the completion
        /// handler.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            if (Utility.EnableSkuMode)
            {
                nvc.Add("action", "GetProductListIncludeSku");
            }
            else
            {
                nvc.Add("action", "GetProductsNoStock");
            }
            nvc.Add("param1", Utility.Ticket.OrganId);
            // param2 is the category id given to RunWorkerAsync, turned into text; param3 is
            // always the fixed string shown.
            nvc.Add("param2", e.Argument.ToString());
            nvc.Add("param3", "2");
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        /// <summary>
        /// Completion of the product-list request: on success it starts the next step of the load
        /// chain and binds the list; on any error the chain stops and stock figures are not
        /// recomputed.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(tbProducts);

            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    // The follow-up request is started before bindProductList, yet its completion
                    // cannot run until this handler returns, because BackgroundWorker raises
                    // RunWorkerCompleted on the UI thread; by then AppCache.ProductList and the
                    // rows are in place for AssignStocks to update.
                    if (Utility.EnableSkuMode)
                    {
                        // Sku模式下先强制刷新SKU，再加载库存
                        LoadSkuItems();
                    }
                    else
                    {
                        LoadStockList();
                    }
                    bindProductList(result.Text); 
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            Utility.ShowError(Utility.ParseError(result.Status));
        }

        /// <summary>
        /// Deserialises the response with Json.NET into ProductListResult, replaces the whole
        /// cached list with its Data, stores its Records count and redraws through refreshList,
        /// which applies the current category filter.
        /// </summary>
        private void bindProductList(string result)
        {
            ProductListResult list = JsonConvert.DeserializeObject(result, typeof(ProductListResult)) as ProductListResult;
            AppCache.ProductList = list.Data;
            Records = list.Records;
            refreshList();
            if (isRefresh)
            {
                isRefresh = false;
            }
        }

        /// <summary>
        /// Replaces the current selection with cell (rowIndex, 0) and scrolls it into view,
        /// returning what EnsureVisible returns. An index at or past the row count leaves the
        /// selection untouched and returns false; with 5 rows, index 5 returns false.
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

        //平行用户新增产品后调用本方法
        public void AddNewProduct(Product product)
        {
            // Appends to the cache and the table without applying the category filter, so a
            // product added to another category still shows until the next refreshList; the new
            // row is then found by id, focused and selected.
            AppCache.ProductList.Add(product);
            Records++;
            addItemToList(product);
            tbProducts.Focus();
            Row row = FindRowById(product.ItemId);
            if (row != null)
            {
                SelectedRow(row.Index);
            }
        }

        //平行用户更新产品后调用本方法
        public void UpdateProduct(Product item)
        {
            // Swaps the row for a freshly built one at the same position. Inserting before
            // removing keeps the index: with the old row at 3, the new row goes in at 3, the old
            // one shifts to 4 and is removed by reference, leaving the new row at 3. A product
            // without a visible row is appended instead. Only the table is touched here; the
            // cached product list is not changed.
            Row row = FindRowById(item.ItemId);
            if (row != null)
            {
                int rowIndex = row.Index;
                tbProductsRows.Rows.Insert(rowIndex, buildListItem(item));
                tbProductsRows.Rows.Remove(row);
                tbProducts.Focus();
                SelectedRow(rowIndex);
            }
            else
            {
                addItemToList(item);
            }
        }

        /// <summary>
        /// Rebuilds every row from the cache. Component products (IsComponent not 0) never appear;
        /// with categoryId above 1 a product shows when its category is that one or a descendant
        /// according to AppCache.IsChildCategory, and with 1 or -1 all non-component products show.
        /// Example: categoryId 5 with a child category 8 shows products of 5 and 8 only.
        /// </summary>
        private void refreshList()
        {
            // Re-read here so that buildListItem uses the current mode for every row of this
            // rebuild.
            skuMode = Utility.EnableSkuMode;

            tbProductsRows.Rows.Clear();
            foreach (Product item in AppCache.ProductList)
            {
                if (item.IsComponent == 0)
                {
                    if (categoryId > 1)
                    {
                        if (item.CategoryId == categoryId || AppCache.IsChildCategory(item.CategoryId, categoryId))
                        {
                            addItemToList(item);
                        }
                    }
                    else
                    {
                        addItemToList(item);
                    }
                }
            }
            // Both placeholders receive the same row count, so the status line reports how many
            // rows are visible under the current filter, not the server's Records value.
            parent.SetFormStatus(string.Format("共 {0} 个对象，已加载 {1} 个.", tbProductsRows.Rows.Count, tbProductsRows.Rows.Count));
        }

        private void addItemToList(Product item)
        {
            tbProductsRows.Rows.Add(buildListItem(item));
        }

        /// <summary>
        /// Creates one table row whose 17 cells follow the constructor's column order, with the
        /// Product kept in Tag for later lookups. In SKU mode with SKUs the cost cell shows the
        /// spread of SKU costs: costs 3.5, 5 and 4 give "3.5-5", while costs 2 and 2 differ by less
        /// than 0.000001 and give "2". Without SKUs it shows item.Cost as is.
        /// </summary>
        private Row buildListItem(Product item)
        {
            string cost = item.Cost.ToString();
            if (skuMode && item.SkuItems != null && item.SkuItems.Count > 0)
            {
                // minCost starts at int.MaxValue so the first SKU cost replaces it; at least one
                // SKU is present in this branch, so minCost always ends at a real SKU cost.
                double minCost = int.MaxValue;
                double maxCost = 0;
                foreach (SkuItem s in item.SkuItems)
                {
                    if (s.Cost < minCost)
                    {
                        minCost = s.Cost;
                    }
                    if (s.Cost > maxCost)
                    {
                        maxCost = s.Cost;
                    }
                }
                if (Math.Abs(maxCost - minCost) < 0.000001)
                {
                    cost = minCost.ToString();
                } 
                else
                {
                    cost = string.Format("{0}-{1}", minCost, maxCost);
                }
            }

            // The sync cell carries TaobaoId as its data and the stock-query cell carries ItemId;
            // a null MinStock or MaxStock shows "不限"; Enable "1" shows a tick and any other value
            // a cross; a masked cost shows "*****".
            Row row = new Row(new Cell[] { 
                        new Cell("", Resources.product_16),
                        new Cell(item.Code),
                        new Cell(item.Name),
                        new Cell(item.Brand),
                        new Cell(item.Model),
                        new Cell(item.Note),
                        new Cell(stopcost ? "*****" : cost),
                        new Cell(item.CurrStock),
                        new Cell(item.Enable.Equals("1") ? "√" : "×"),
                        new Cell("同步设置", item.TaobaoId),
                        new Cell("查询库存", item.ItemId),
                        new Cell(!item.MinStock.HasValue ? "不限" : item.MinStock.Value.ToString()),
                        new Cell(!item.MaxStock.HasValue ? "不限" : item.MaxStock.Value.ToString()),
                        new Cell(item.Price1),
                        new Cell(item.Price2),
                        new Cell(item.Shelf),
                        new Cell(item.Created.ToString("yyyy-MM-dd"))
            });
            row.Tag = item;
            return row;
        }

        /// <summary>
        /// Linear search of the visible rows only; a product that is cached but filtered out of the
        /// table returns null. Every row has a Product in Tag, as buildListItem sets it.
        /// </summary>
        private Row FindRowById(int itemId)
        {
            foreach (Row row in tbProductsRows.Rows)
            {
                if (((Product)row.Tag).ItemId == itemId)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Image index 1 is the open-folder icon, the second image added in the constructor.
        /// </summary>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 1;
        }

        /// <summary>
        /// Back to image index 0, the closed-folder icon.
        /// </summary>
        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 0;
        }

        /// <summary>
        /// Selecting a node expands it and redraws the table only when its Tag differs from
        /// categoryId. Code that sets categoryId before changing SelectedNode, such as the move
        /// completion and the store imports, therefore gets no redraw from here and does its own.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Utility.WriteLine(e.Node.Text + " is selected");
            if (!e.Node.IsExpanded)
            {
                e.Node.Expand();
            }
            int selectedcategoryId = (int)e.Node.Tag;
            if (selectedcategoryId != this.categoryId)
            {
                this.categoryId = selectedcategoryId;
                refreshList();
            }
        }

        private void treeView1_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only the first selected row is edited; the dialog receives this tab together with that
        /// row's Product.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                FrmProductEdit dialog = new FrmProductEdit(this, tbProducts.SelectedItems[0].Tag as Product);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Copy opens the add dialog prefilled from the first selected product, not the edit
        /// dialog, so saving it creates a new product.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                FrmProductAdd dialog = new FrmProductAdd(this, tbProducts.SelectedItems[0].Tag as Product);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Collects the selected ItemIds as a comma list such as "12,15,20", asks for a destination
        /// and posts the move in the background. categoryId is switched to the destination before
        /// the request, so the completion handler tags moved products with it and the tree
        /// selection change there does not cause a second redraw.
        /// </summary>
        private void btnMoveto_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSelectCategory dialog = new DlgSelectCategory();
                dialog.ShowImportNum = false;
                if (dialog.ShowDialog().Equals(DialogResult.OK))
                {
                    int destcategoryId = dialog.CategoryId;
                    // A destination id of 0 or less means no category was chosen, and nothing is
                    // sent.
                    if (destcategoryId > 0)
                    {
                        this.categoryId = destcategoryId;
                        Utility.ShowWait(this, null);

                        BackgroundWorker requestMoveWorker = new BackgroundWorker();
                        requestMoveWorker.DoWork += new DoWorkEventHandler(requestMoveWorker_DoWork);
                        requestMoveWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestMoveWorker_RunWorkerCompleted);
                        requestMoveWorker.RunWorkerAsync(new string[] { ids.ToString(), destcategoryId.ToString() } );
                    }
                }
            }
            else
            {
                MessageBox.Show("请先选择要转移类别的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// 获取SKU列表的异步调用，返回值为void
        /// </summary>
        public void LoadSkuItems()
        {
            // Second step of the SKU-mode load chain: fetches the SKU list with a forced refresh
            // and, on success, starts LoadStockList; on any error the chain stops there.
            Utility.ShowWait(this.tbProducts, null);

            BackgroundWorker requestSkuWorker = new BackgroundWorker();
            requestSkuWorker.DoWork += new DoWorkEventHandler(requestLoadSkuWorker_DoWork);
            requestSkuWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestLoadSkuWorker_RunWorkerCompleted);
            requestSkuWorker.RunWorkerAsync();
        }

        /// <summary>
        /// param1 is sent as an empty string, and the reply is parsed into the shared SKU cache by
        /// the completion handler.
        /// </summary>
        private void requestLoadSkuWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            nvc.Add("action", "GetSkuList");
            nvc.Add("param1", string.Empty);
            nvc.Add("param2", "1"); //强制刷新SKU缓存
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        /// <summary>
        /// Stores the parsed list in AppCache.SkuItems before starting the stock request, so
        /// anything reading the SKU cache during AssignStocks sees the fresh list.
        /// </summary>
        private void requestLoadSkuWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this.tbProducts);
            ResponseResult result = e.Result as ResponseResult;

            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    AppCache.SkuItems = SkuItem.ParseJSONArray(result.Text);
                    LoadStockList();
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            Utility.ShowError(Utility.ParseError(result.Status));
        }


        /// <summary>
        /// 异步获取产品库存列表
        /// </summary>
        private void LoadStockList()
        {
            // Final step of the load chain in both modes; a new worker is made for each call and
            // its completion hands the stock rows to AssignStocks.
            Utility.ShowWait(this.tbProducts, null);

            BackgroundWorker requestSkuWorker = new BackgroundWorker();
            requestSkuWorker.DoWork += new DoWorkEventHandler(requestStockWorker_DoWork);
            requestSkuWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            requestSkuWorker.WorkerSupportsCancellation = true;
            requestSkuWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Only service and action are posted; AssignStocks later splits whatever list comes back
        /// by ItemId.
        /// </summary>
        private void requestStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetProductStocksList");
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        /// <summary>
        /// Parses the stock rows and passes them to AssignStocks, which writes into cached products
        /// and visible rows; an error leaves the previous stock figures in place.
        /// </summary>
        private void requestStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this.tbProducts);
            ResponseResult result = e.Result as ResponseResult;

            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    List<Stock> list = Stock.ParseJSONArray(result.Text);

                    AssignStocks(list);
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            Utility.ShowError(Utility.ParseError(result.Status));
        }


        /// <summary>
        /// Recomputes CurrStock and StockDetail, and in SKU mode Cost, for each non-component
        /// product in the cache, then updates component products. A stock row counts toward a
        /// product only when it fits the product's SKU or spec layout; rows that do not fit stay in
        /// StockDetail but add nothing to CurrStock.
        /// </summary>
        private void AssignStocks(List<Stock> list)
        {
            // This local shadows the skuMode field and reflects the live setting, not the snapshot
            // used by buildListItem.
            bool skuMode = Utility.EnableSkuMode;

            foreach (Product product in AppCache.ProductList)
            {
                if (product.IsComponent != 0)       //组件产品不计库存
                {
                    continue;
                }

                // 兼容历史数据
                if (!skuMode && product.SalePropsValidOptions == null && !string.IsNullOrEmpty(product.SpecProps))
                {
                    // Products with SpecProps text but no parsed options get parsed here in
                    // non-SKU mode, so the spec matching below has options to tile.
                    Utility.ParseSaleProps(product);
                }

                // Filled lazily once per product, on the first stock row that needs spec matching,
                // and reused for the rest of that product's rows.
                List<string> tiledSaleProps = null;

                // StockDetail is replaced by the full per-product list even when no row matches;
                // ExportSkuList later reads it through GetSkuStockNum. FindItemStocks returns an
                // empty list rather than null when nothing matches.
                List<Stock> newStocks = FindItemStocks(list, product.ItemId);
                product.StockDetail = newStocks;

                double currStock = 0;
                double stockCost = 0;
                if (newStocks != null)
                {
                    foreach (Stock stock in newStocks)
                    {
                        SkuItem skuItem = null;
                        bool found = false;

                        // SKU mode: a stock row without SKU code or spec counts only for a product
                        // with no SKU list; otherwise its SkuCode must resolve through
                        // AppCache.FindSkuItem to one of the product's SKUs, whose cost is then
                        // used for the weighted cost below.
                        if (skuMode)
                        {
                            if (string.IsNullOrEmpty(stock.SkuCode) 
                                && string.IsNullOrEmpty(stock.SpecProps)
                                && product.SkuItems == null)
                            {
                                // 商品没有SKU并且该库存没有SKU编号或者规格属性，那么这一条库存也即商品总库存
                                found = true;
                            }
                            else if (product.SkuItems != null && !string.IsNullOrEmpty(stock.SkuCode))
                            {
                                skuItem = AppCache.FindSkuItem(product.SkuItems, stock.SkuCode);
                                if (skuItem != null)
                                {
                                    found = true;
                                }
                            }
                        }
                        else
                        {
                            // Non-SKU mode: a plain stock row counts for a product without
                            // SpecProps; for a product with specs, the text
                            // FrmStockQuery.BuildSpecPropsText makes from the row's spec must
                            // equal one of the tiled option strings exactly.
                            if (string.IsNullOrEmpty(stock.SpecProps) && string.IsNullOrEmpty(stock.SkuCode)
                                && string.IsNullOrEmpty(product.SpecProps))
                            {
                                found = true;
                            }
                            else if (!string.IsNullOrEmpty(product.SpecProps) 
                                && product.SalePropsValidOptions != null && stock.SpecProps != null)
                            {
                                if (tiledSaleProps == null)
                                {
                                    tiledSaleProps = Utility.TileSaleProps(product.SalePropsValidOptions, ModeType.NORMAL);
                                }
                                string specValue = FrmStockQuery.BuildSpecPropsText(stock.SpecProps);
                                if (tiledSaleProps.Contains(specValue))
                                {
                                    found = true;
                                }
                            }
                        }

                        if (found)
                        {
                            // Stock is the sum of EndNum over matched rows; cost accumulates
                            // EndNum times the matched SKU's cost, so SKUs with more stock weigh
                            // more.
                            currStock += stock.EndNum;
                            if (skuMode && stock.SkuCode != null && skuItem != null)
                            {
                                stockCost += stock.EndNum * skuItem.Cost;
                            }
                        }
                    }
                }
                product.CurrStock = currStock;
                if (skuMode && product.SkuItems != null && product.SkuItems.Count > 0)
                {
                    // Weighted average cost across SKUs: 10 units at cost 2 plus 5 at cost 4 give
                    // stockCost 40 and currStock 15, so Cost becomes 40/15 rounded to 2.667. With
                    // a stock total of zero the first SKU's cost is used, which also avoids
                    // dividing by zero.
                    if (Math.Abs(currStock) > 0)
                    {
                        product.Cost = Math.Round(Math.Abs(stockCost / currStock), 3);
                    }
                    else
                    {
                        product.Cost = product.SkuItems[0].Cost;
                    }
                }

                // 更新产品当前库存
                Row parentRow = FindRowById(product.ItemId);
                if (parentRow != null)
                {
                    // Only cell 7 of a visible row is written; other cells keep what buildListItem
                    // put there, and a product not currently shown carries the new figure in the
                    // cache until the next rebuild.
                    parentRow.Cells[7].Data = product.CurrStock;
                }
            }

            //更新组合产品库存
            bool enableWeighted = Utility.WeightedAverageCost;
            // Component products are handled after the loop above, so every non-component product
            // already carries its new stock and cost when Main.SumComponentsStock runs, and
            // Main.ComponentDynamicCost as well when weighted averaging is on.
            foreach (Product product in AppCache.ProductList)
            {
                if (product.IsComponent == 1 && product.ComponentList != null)
                {
                    Main.SumComponentsStock(product, list);
                    //更新动态成本
                    if (enableWeighted)
                    {
                        Main.ComponentDynamicCost(product);
                    }
                }
            }
        }

        /// <summary>
        /// 从库存列表中筛选出特定产品的库存数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="itemid"></param>
        /// <returns></returns>
        private List<Stock> FindItemStocks(List<Stock> list, int itemid)
        {
            // Returns a new list holding the stock rows whose ItemId equals itemid; the list is
            // empty, never null, when none match.
            List<Stock> found = new List<Stock>();
            foreach (Stock stock in list)
            {
                if (itemid == stock.ItemId)
                {
                    found.Add(stock);
                }
            }
            return found;
        }

        /// <summary>
        /// args[0] is the comma id list and args[1] the destination id, both as text, in the order
        /// btnMoveto_Click packed them.
        /// </summary>
        private void requestMoveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];

            MyWebClient wc = new MyWebClient();          
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService"); nvc.Add("action", "MoveTo");
            nvc.Add("param1", args[0]);
            nvc.Add("param2", args[1]);
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        private void requestMoveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    // The reply body is read as the comma list of moved ids; each cached product
                    // found gets the destination id still held in categoryId, and ids missing from
                    // the cache are skipped.
                    string[] ids = result.Text.Split(new char[]{','});
                    foreach (string id in ids)
                    {
                        Product product = AppCache.GetProduct(int.Parse(id));
                        if (product != null)
                        {
                            product.CategoryId = categoryId;
                        }
                    }
                    // The category name comes from the cache; the tree node is then selected by
                    // id, and since categoryId already equals its Tag, the explicit refreshList
                    // below does the redraw.
                    MessageBox.Show("成功将产品转移到 【" + AppCache.GetProductCategory(categoryId).CategoryName + "】");

                    //切换类别
                    treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                    refreshList();
                    // Focus goes back to the tree after the move.
                    ActiveControl = treeView1;
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            Utility.ShowError(Utility.ParseError(result.Status));
        }

        /// <summary>
        /// Builds the same comma id list as the move and confirms with a count taken by splitting
        /// it: "12,15,20" gives 3.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                if (Utility.ShowConfirmDialog(string.Format("确定要删除所选产品吗？\n共 {0} 个.", ids.ToString().Split(new char[]{','}).Length)))
                {
                    Utility.ShowWait(this, null);

                    BackgroundWorker requestDeleteWorker = new BackgroundWorker();
                    requestDeleteWorker.DoWork += new DoWorkEventHandler(requestDeleteWorker_DoWork);
                    requestDeleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDeleteWorker_RunWorkerCompleted);

                    // The StringBuilder itself is the worker argument; requestDeleteWorker_DoWork
                    // turns it into text with ToString.
                    requestDeleteWorker.RunWorkerAsync(ids);
                }
            }
            else
            {
                MessageBox.Show("请先选择要删除的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// param1 is the comma id list as text, for example "12,15,20".
        /// </summary>
        private void requestDeleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();          
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService"); nvc.Add("action", "Delete");
            nvc.Add("param1", e.Argument.ToString());
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        private void requestDeleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    // Removes from the cache only the ids the server returns; an empty reply, with
                    // no ids left after removing empty entries, is reported as a failed delete and
                    // the table is not redrawn.
                    string[] ids = result.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string id in ids)
                    {
                        // AppCache.GetProduct supplies the cached instance for List.Remove; an id
                        // not in the cache passes null, which removes nothing.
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
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            Utility.ShowError(Utility.ParseError(result.Status));
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // If a list load is already running this call does nothing, and isRefresh is still
            // set; the tree is then redrawn from cached categories, since categories are fetched
            // only by LoadCategoryData.
            LoadProductData(0);
            isRefresh = true;
            bindCategoryList();
        }

        /// <summary>
        /// Closes the whole hosting form, not only this tab.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // An empty category cache stops the add with a message, so a new product always
            // receives some category id.
            ProductCategory proudctCategory = findCategory(this.categoryId);
            if (proudctCategory == null)
            {
                if (AppCache.ProductCategoryList.Count > 0)
                {
                    proudctCategory = AppCache.ProductCategoryList[0];
                }
                else
                {
                    MessageBox.Show("在新建产品前，请先创建产品类别");
                    return;
                }
            }
            Product product = new Product();
            // The new product takes the resolved category, which falls back to the first cached
            // category when the current id is not in the list.
            product.CategoryId = proudctCategory.CategoryId;
            FrmProductAdd dialog = new FrmProductAdd(this, product);
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Read-only view of the first selected product.
        /// </summary>
        private void btnView_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                FrmProductView dialog = new FrmProductView(this, tbProducts.SelectedItems[0].Tag as Product);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// The dialog's single option group is built once with one checkbox, read back as
        /// PropertyResultSet[0].Selected; the keyword is lower-cased before the search so it
        /// compares against lower-cased fields.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (this.dlgSearch == null)
            {
                dlgSearch = new DlgSearch();
                dlgSearch.DialogTitle = "查找产品";
                dlgSearch.FindLabel = "产品关键字";
                CustomProperty prop = new CustomProperty();
                prop.InputMode = InputMode.选择框组;
                prop.Options = new List<Option>();
                prop.Options.Add(new Option("", "只查找启用的产品"));
                dlgSearch.Property = prop;
                dlgSearch.FindNext = false;
            }
            if (dlgSearch.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = -1; //关闭类别过滤，准备搜索
                // With no node selected and categoryId at -1, clicking any node afterwards, the
                // root included, differs from the filter and restores the category view.
                treeView1.SelectedNode = null;
                if (!findProducts(dlgSearch.Result.ToLower(), dlgSearch.PropertyResultSet[0].Selected))
                {
                    MessageBox.Show("没找到符合条件的产品");
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows from the whole cache, ignoring categories. A product matches on a
        /// substring of name, code, model or brand, on Utility.MatchBarcode, or on an exact shelf;
        /// failing those, the first SKU matching on code, name, barcode or exact shelf adds the
        /// product once. Example: keyword "a1" matches code "SKA1-X", but a shelf only when it is
        /// exactly "a1" after lower-casing.
        /// </summary>
        private bool findProducts(string keyword, bool onlyEnable)
        {
            tbProductsRows.Rows.Clear();
            if (AppCache.ProductList != null)
            {
                foreach (Product item in AppCache.ProductList)
                {
                    // Enable "0" marks a disabled product; with the option ticked those products
                    // are skipped.
                    if (onlyEnable && item.Enable.Equals("0")) continue;

                    if (item.IsComponent == 1) continue;        //组合产品不参加搜索比较

                    // Any exception while comparing one product, such as a null field being
                    // lower-cased, skips only that product and the search goes on with the next.
                    try
                    {
                        if (item.Name.ToLower().IndexOf(keyword) >= 0
                            || item.Code.ToLower().IndexOf(keyword) >= 0
                            || item.Model.ToLower().IndexOf(keyword) >= 0
                            || item.Brand.ToLower().IndexOf(keyword) >= 0
                            || Utility.MatchBarcode(item.Barcode.ToLower(), keyword) 
                            || item.Shelf.ToLower().Equals(keyword)
                            )
                        {
                            tbProductsRows.Rows.Add(buildListItem(item));
                            continue;
                        }
                        else if (item.SkuItems != null)
                        {
                            List<SkuItem> skuItems = item.SkuItems;
                            foreach (SkuItem sku in skuItems)
                            {
                                if (sku.SkuCode.ToLower().IndexOf(keyword) >= 0
                                    || sku.SkuName.ToLower().IndexOf(keyword) >= 0
                                    || Utility.MatchBarcode(sku.Barcode.ToLower(), keyword)
                                    || (sku.Shelf != null && sku.Shelf.ToLower().Equals(keyword)) )
                                {
                                    tbProductsRows.Rows.Add(buildListItem(item));
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // True when at least one row was added; btnSearch_Click shows a not-found message
            // otherwise, leaving the emptied table.
            return tbProductsRows.Rows.Count > 0;
        }

        private void tbProducts_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking a row opens the edit dialog for that row's product; only non-negative
        /// row indices are handled.
        /// </summary>
        private void tbProducts_CellDoubleClick(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            if (e.Row >= 0)
            {
                FrmProductEdit dialog = new FrmProductEdit(this, tbProductsRows.Rows[e.Row].Tag as Product);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Keeps the row buttons in step with the selection: view, edit, copy and batch are all
        /// enabled when anything is selected and all disabled otherwise, with the stock-log button
        /// also subject to check 1902.
        /// </summary>
        private void tbProductsRows_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                btnView.Enabled = true;
                btnEdit.Enabled = true;
                btnCopy.Enabled = true;
                btnBatch.Enabled = true;
                this.btnStockLog.Enabled = !Utility.CheckOperation(1902);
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
        /// Only the two button columns react: index 9 for sync settings and index 10 for stock
        /// query, matching the constructor's column order. The row is selected first so the clicked
        /// product is highlighted while its dialog is open.
        /// </summary>
        private void tbProducts_CellClick(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            if (e.Row >= 0)
            {
                Product item = tbProductsRows.Rows[e.Row].Tag as Product;
                if (e.Cell.Index == 9)
                {
                    SelectedRow(e.Row);
                    // Sync needs a product code; a blank code or the "暂缺" placeholder stops with
                    // instructions instead of opening the dialog.
                    if (item.Code.Trim().Length <= 0 || item.Code.Equals("暂缺"))
                    {
                        MessageBox.Show("缺少产品编码无法进行库存同步，请按下面两步统一商家编码：\n  1)填写本地产品编码\n  2)登录淘宝，将对应编码填到宝贝资料“商家编码”一栏");
                    }
                    else
                    {
                        this.ShowSyncOptionDialog(item.ItemId, item.TaobaoId, item.Code, item.SyncStockToTaobao, item.TbVirtualNum);
                    }
                }
                else if (e.Cell.Index == 10)
                {
                    SelectedRow(e.Row);
                    FrmStockQuery dialog = new FrmStockQuery();
                    dialog.Product = item;
                    dialog.ShowDialog(this);
                }
            }
        }

        /**
         * 获取同步库存信息
         */
        private void RequestSyncStockInfo(int itemId)
        {
            // Fetches the sync fields for one item from the server and opens the same option
            // dialog as the sync column, using those server values instead of the cached ones.
            Utility.ShowWait(this, null);

            BackgroundWorker requestSyncInfoWorker = new BackgroundWorker();
            requestSyncInfoWorker.DoWork += new DoWorkEventHandler(requestSyncInfoWorker_DoWork);
            requestSyncInfoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestSyncInfoWorker_RunWorkerCompleted);
            requestSyncInfoWorker.RunWorkerAsync(itemId);
        }

        private void requestSyncInfoWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService"); nvc.Add("action", "GetSyncStockInfo");
            // The item id is unboxed from the worker argument, so RequestSyncStockInfo must pass
            // it as an int.
            int itemId = (int)e.Argument;
            nvc.Add("param1", itemId.ToString());
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        private void requestSyncInfoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelWait(this);
            ResponseResult result = e.Result as ResponseResult;
            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    // Expects five comma-separated fields: item id, taobaoId, outer id, sync flag
                    // and virtual count. "15,8800,AB12,true,3" yields 15, 8800, "AB12", true and
                    // 3; an empty fourth or fifth field leaves that nullable value null.
                    string[] fields = result.Text.Trim().Split(new char[] { ',' });
                    int itemId1 = int.Parse(fields[0]);
                    long taobaoId = long.Parse(fields[1]);
                    string outerId = fields[2];
                    bool? syncEnable = null;
                    if (fields[3].Length > 0)
                        syncEnable = bool.Parse(fields[3]);
                    int? tbvn = null;
                    if (fields[4].Length > 0)
                        tbvn = int.Parse(fields[4]);

                    this.ShowSyncOptionDialog(itemId1, taobaoId, outerId, syncEnable, tbvn);
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            Utility.ShowError(Utility.ParseError(result.Status));
        }


        /// <summary>
        /// Copies the given values onto the cached product first, then opens DlgBindOption with
        /// them. A No result is taken as unbinding: the cached product's TaobaoId drops to 0 and
        /// OuterId to an empty string. Any other result leaves the cache as set above.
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

            DlgBindOption dialog = new DlgBindOption(this);
            dialog.ItemId = itemId;
            dialog.TaobaoItemId = taobaoId;
            dialog.OuterId = outerId;
            dialog.EnableSyncStockToTaobao = enableSyncStockToTaobao;
            dialog.TbVirtualNum = tbVirtualNum;

            if (dialog.ShowDialog(this).Equals(DialogResult.No))
            {
                //取消绑定
                if (product != null)
                {
                    product.TaobaoId = 0;
                    product.OuterId = string.Empty;
                }
            }
        }

        /// <summary>
        /// Posts the ItemId, TaobaoId and OuterId of the Product passed as the worker argument.
        /// </summary>
        private void requestBindWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService"); nvc.Add("action", "Bind");
            Product product = e.Argument as Product;
            nvc.Add("param1", product.ItemId.ToString());
            nvc.Add("param2", product.TaobaoId.ToString());
            nvc.Add("param3", product.OuterId);
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        /// <summary>
        /// On success the reply is parsed as an item id; the matching visible row gets its sync
        /// cell data from the cached product and its text set to "未绑定" when TaobaoId is 0,
        /// otherwise to the normal sync label.
        /// </summary>
        private void requestBindWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    int id = int.Parse(result.Text);
                    Row row = FindRowById(id);
                    if (row != null)
                    {
                        Product item = row.Tag as Product;
                        row.Cells[9].Data = item.TaobaoId;
                        if (item.TaobaoId == 0)
                        {
                            row.Cells[9].Text = "未绑定";
                        }
                        else
                        {
                            row.Cells[9].Text = "同步设置";
                        }
                        return;
                    }
                }
                else
                {
                    Utility.ShowError(err);
                    return;
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }


        /// <summary>
        /// Store import: blocked with a message unless the store is joined. After a successful
        /// import, categoryId and the tree move to the dialog's target category and the full list
        /// is reloaded; because categoryId is set before the node, AfterSelect sees no change and
        /// bindProductList does the redraw.
        /// </summary>
        private void itemFromTaobao_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInTop())
            {
                MessageBox.Show("当前操作需要与淘宝/天猫店铺对接");
                return;
            }
            FrmImportTaobao dialog = new FrmImportTaobao();
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = dialog.CategoryId;
                treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                this.LoadProductData(0);
            }
        }

        /// <summary>
        /// Same flow as itemFromTaobao_Click, with its own join check and import dialog.
        /// </summary>
        private void itemFromAlibaba_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInAlibaba())
            {
                MessageBox.Show("当前操作需要与阿里巴巴(1688)店铺对接");
                return;
            }

            FrmImportAlibaba dialog = new FrmImportAlibaba();
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = dialog.CategoryId;
                treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                this.LoadProductData(0);
            }
        }

        /// <summary>
        /// Same flow as itemFromTaobao_Click, with the JD join check and import dialog.
        /// </summary>
        private void itemFromJD_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInJD())
            {
                MessageBox.Show("当前操作需要与京东店铺对接");
                return;
            }
            FrmImportJD dialog = new FrmImportJD();
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = dialog.CategoryId;
                treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                this.LoadProductData(0);
            }
        }

        /// <summary>
        /// Same flow as itemFromTaobao_Click, with its own join check and import dialog.
        /// </summary>
        private void itemFromYZ_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInYZ())
            {
                MessageBox.Show("当前操作需要与有赞店铺对接");
                return;
            }
            FrmImportYZ dialog = new FrmImportYZ();
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = dialog.CategoryId;
                treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                this.LoadProductData(0);
            }
        }

        /// <summary>
        /// Same flow as itemFromTaobao_Click, with its own join check and import dialog.
        /// </summary>
        private void itemFromPDD_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInPDD()) 
            {
                MessageBox.Show("当前操作需要与拼多多店铺对接");
                return;
            }
            FrmImportPDD dialog = new FrmImportPDD();
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = dialog.CategoryId;
                treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                this.LoadProductData(0);
            }
        }

        /// <summary>
        /// Same flow as itemFromTaobao_Click, with its own join check and import dialog.
        /// </summary>
        private void itemFromXHS_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInXHS())
            {
                MessageBox.Show("当前操作需要与小红书店铺对接");
                return;
            }
            FrmImportXHS dialog = new FrmImportXHS();
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = dialog.CategoryId;
                treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                this.LoadProductData(0);
            }
        }

        /// <summary>
        /// Same flow as itemFromTaobao_Click, with its own join check and import dialog.
        /// </summary>
        private void itemFromWX_Click(object sender, EventArgs e)
        {
            if (!Utility.IsJoinInWX())
            {
                MessageBox.Show("当前操作需要与微信小店对接");
                return;
            }
            FrmImportWX dialog = new FrmImportWX();
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                categoryId = dialog.CategoryId;
                treeView1.SelectedNode = Utility.FindTreeNode(treeView1.Nodes[0], categoryId);
                this.LoadProductData(0);
            }
        }

        private void TabProductList_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the help page for products through Utility.OpenWebUrl.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/product.htm");
        }

        /// <summary>
        /// 将ListView中的资料导出Excel
        /// </summary>
        private void itemToExcel_Click(object sender, EventArgs e)
        {
            // Exports only the rows currently shown, so the category filter or a search decides
            // what is written. An empty workbook resource is first saved to the chosen path; only
            // when that succeeds is the data set built and written with
            // ExcelManager.ExportExcelWithMyXls.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel文件|*.xls;*.xlsx";
            dialog.AddExtension = true;
            dialog.DefaultExt = ".xls";
            dialog.CheckPathExists = true;
            dialog.FileName = "产品资料_" + DateTime.Now.ToString("yyyy-MM-dd");
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string fileName = dialog.FileName;
                if (Utility.SaveResourceToFile(Resources.oledb_empty, fileName))
                {
                    dialog.Dispose();
                    DataSet exceldataset = new DataSet();
                    exceldataset.Tables.Add("产品资料");
                    exceldataset.Tables[0].Columns.Add("产品编码");
                    exceldataset.Tables[0].Columns.Add("产品名称");
                    exceldataset.Tables[0].Columns.Add("类别");
                    exceldataset.Tables[0].Columns.Add("品牌");
                    exceldataset.Tables[0].Columns.Add("型号");
                    // The sixth column's header and content follow SKU mode: SKU names joined by
                    // ";" from BuildSkusText, or the spec text from BuildPropsText.
                    if (Utility.EnableSkuMode)
                    {
                        exceldataset.Tables[0].Columns.Add("SKU属性");
                    }
                    else
                    {
                        exceldataset.Tables[0].Columns.Add("规格属性");
                    }
                    exceldataset.Tables[0].Columns.Add("计量单位");
                    exceldataset.Tables[0].Columns.Add("条形码");
                    exceldataset.Tables[0].Columns.Add("成本价", typeof(System.Double));
                    exceldataset.Tables[0].Columns.Add("库存", typeof(System.Double));
                    exceldataset.Tables[0].Columns.Add("市场价", typeof(System.Double));
                    exceldataset.Tables[0].Columns.Add("批发价", typeof(System.Double));
                    exceldataset.Tables[0].Columns.Add("重量", typeof(System.Double));
                    exceldataset.Tables[0].Columns.Add("货架编号");
                    exceldataset.Tables[0].Columns.Add("库存下限");
                    exceldataset.Tables[0].Columns.Add("库存上限");
                    exceldataset.Tables[0].Columns.Add("备注");

                    for (int i = 0; i < tbProductsRows.Rows.Count; i++)
                    {
                        Product item = tbProductsRows.Rows[i].Tag as Product;
                        ProductCategory pc = findCategory(item.CategoryId);
                        // Masked costs are written as "0", which the Double column converts; a
                        // missing stock limit is written as "不限"; a category missing from the
                        // cache gives an empty category cell.
                        exceldataset.Tables[0].Rows.Add(new object[] { 
                            item.Code, item.Name, pc == null ? string.Empty : pc.CategoryName, 
                            item.Brand, item.Model, Utility.EnableSkuMode ? this.BuildSkusText(item) : TabProductList.BuildPropsText(item), 
                            item.Unit, item.Barcode, stopcost ? "0" : item.Cost.ToString(), item.CurrStock, item.Price1, item.Price2, item.Weight,
                            item.Shelf, !item.MinStock.HasValue ? "不限" : item.MinStock.ToString(),
                            !item.MaxStock.HasValue ? "不限" : item.MaxStock.ToString(), item.Note });
                    }

                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(exceldataset, fileName);
                        if (Utility.EnableSkuMode)
                        {
                            // The SKU sheet goes to a second file next to the first. A name
                            // containing 产品资料 has it swapped for 产品SKU列表; otherwise ".xls" is
                            // replaced, so "out.xlsx" becomes "out_产品SKU列表.xlsx".
                            if (fileName.IndexOf("产品资料") >= 0)
                            {
                                fileName = fileName.Replace("产品资料", "产品SKU列表");
                            }
                            else
                            {
                                fileName = fileName.Replace(".xls", "_产品SKU列表.xls");
                            }
                            ExportSkuList(fileName);
                        }
                        // A failure in either file is reported with the exception message, and the
                        // data set is disposed either way.
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                    finally
                    {
                        exceldataset.Dispose();
                    }
                }

            }
        }

        /// <summary>
        /// Writes one row per SKU of each shown product, with stock taken from GetSkuStockNum over
        /// the product's StockDetail; products without SKUs add no rows.
        /// </summary>
        private void ExportSkuList(string fileName)
        {
            using (DataSet exceldataset = new DataSet())
            {
                exceldataset.Tables.Add("SKU列表");
                exceldataset.Tables[0].Columns.Add("产品编码");
                exceldataset.Tables[0].Columns.Add("SKU编码");
                exceldataset.Tables[0].Columns.Add("SKU名称");
                exceldataset.Tables[0].Columns.Add("条形码");
                exceldataset.Tables[0].Columns.Add("成本价", typeof(System.Double));
                exceldataset.Tables[0].Columns.Add("库存", typeof(System.Double));
                exceldataset.Tables[0].Columns.Add("市场价", typeof(System.Double));
                exceldataset.Tables[0].Columns.Add("批发价", typeof(System.Double));
                exceldataset.Tables[0].Columns.Add("重量", typeof(System.Double));
                exceldataset.Tables[0].Columns.Add("货架编号");
                exceldataset.Tables[0].Columns.Add("库存下限");
                exceldataset.Tables[0].Columns.Add("库存上限");

                for (int i = 0; i < tbProductsRows.Rows.Count; i++)
                {
                    Product item = tbProductsRows.Rows[i].Tag as Product;
                    if (item.SkuItems != null)
                    {
                        foreach (SkuItem sku in item.SkuItems)
                        {
                            double enableNum = this.GetSkuStockNum(item.StockDetail, sku.SkuCode);
                            exceldataset.Tables[0].Rows.Add(new object[] { 
                            item.Code, sku.SkuCode, sku.SkuName, sku.Barcode, stopcost ? "0" : sku.Cost.ToString(), enableNum, 
                            sku.Price1, sku.Price2, sku.Weight, sku.Shelf, 
                            !sku.MinStock.HasValue ? "不限" : sku.MinStock.ToString(),
                            !sku.MaxStock.HasValue ? "不限" : sku.MaxStock.ToString() });
                        }
                    }
                }
                ExcelManager.ExportExcelWithMyXls(exceldataset, fileName);
            }
        }

        /// <summary>
        /// Joins SKU names with ";", e.g. "Red L;Blue M"; a product without SKUs gives an empty
        /// string.
        /// </summary>
        private string BuildSkusText(Product product)
        {
            StringBuilder sb = new StringBuilder();
            if (product.SkuItems != null)
            {
                foreach (SkuItem item in product.SkuItems)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }
                    sb.Append(item.SkuName);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses the product's SpecProps into SalePropsValidOptions and renders each property as
        /// its name, a colon, its comma-joined option texts and a semicolon: options Red and Blue
        /// under Color and L under Size give "Color:Red,Blue;Size:L;". When parsing leaves
        /// SalePropsValidOptions null the result is empty.
        /// </summary>
        public static string BuildPropsText(Product product)
        {
            Utility.ParseSaleProps(product);
            if (product.SalePropsValidOptions == null)
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            foreach (string prop in product.SalePropsValidOptions.Keys)
            {
                List<Option> options = product.SalePropsValidOptions[prop];
                StringBuilder sb = new StringBuilder();
                foreach (Option opt in options)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.AppendFormat("{0}", opt.Text);
                }
                result.AppendFormat("{0}:{1};", prop, sb);
            }
            return result.ToString();
        }

        /// <summary>
        /// 获取SKU可用库存
        /// </summary>
        /// <param name="stocks"></param>
        /// <param name="skuCode"></param>
        /// <returns></returns>
        private double GetSkuStockNum(List<Stock> stocks, string skuCode)
        {
            // Sums at most one stock row per warehouse in AppCache.WareHouseList: the first row
            // for that warehouse whose SkuCode equals skuCode, or, for an empty skuCode, the first
            // row with neither SKU code nor spec. Rows of warehouses not in the list are ignored.
            // Example: rows of 3 in warehouse A and 4 in warehouse B for the same code give 7.
            double result = 0;
            if (stocks == null)
            {
                return 0;
            }
            foreach (WareHouse house in AppCache.WareHouseList)
            {
                foreach (Stock stock in stocks)
                {
                    if (stock.WareHouseId == house.WareHouseId)
                    {
                        if(string.IsNullOrEmpty(skuCode))
                        {
                            if (string.IsNullOrEmpty(stock.SpecProps) && string.IsNullOrEmpty(stock.SkuCode))
                            {
                                result += stock.EndNum;
                                break;
                            }
                        }
                        else if (!string.IsNullOrEmpty(skuCode) && skuCode.Equals(stock.SkuCode))
                        {
                            result += stock.EndNum;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Imports products into the selected category, so the root (1) and the search state (-1)
        /// are rejected, as is an id no longer in the cache. The dialog checks each row through
        /// dialog_OnRowValidate and saves each through dialog_OnImport; any successful row triggers
        /// a full refresh.
        /// </summary>
        private void itemFromExcel_Click(object sender, EventArgs e)
        {
            if (categoryId <= 1)
            {
                MessageBox.Show("请先在左边选择产品类别");
                return;
            }

            ProductCategory cate = AppCache.GetProductCategory(categoryId);
            if (cate == null)
            {
                MessageBox.Show("请先在左边选择产品类别");
                return;
            }
            if (!Utility.ShowQuestionDialog(string.Format("确定从Excel导入产品到类别“{0}”？", cate.CategoryName)))
            {
                return;
            }
            DlgImportExcel dialog = new DlgImportExcel();
            // The template file and the field list both follow SKU mode; the spec column is
            // offered only when SKU mode is off.
            if (Utility.EnableSkuMode)
            {
                dialog.TemplateUrl = Utility.HelpPortal + "product_template1.xlsx";
            }
            else
            {
                dialog.TemplateUrl = Utility.HelpPortal + "product_template.xlsx";
            }

            dialog.DestFields = new List<ImportField>();
            // Each ImportField pairs a property name, which the validators and importer read back
            // as the column Tag or key, with its column header; Code and Name are the two passed
            // true, and the validator requires them to be filled.
            dialog.DestFields.Add(new ImportField("Code", "产品编码", true));
            dialog.DestFields.Add(new ImportField("Name", "产品名称", true));

            if (!Utility.EnableSkuMode)
            {
                dialog.DestFields.Add(new ImportField("SpecProps", "规格属性", false));
            }

            dialog.DestFields.Add(new ImportField("Brand", "品牌", false));
            dialog.DestFields.Add(new ImportField("Model", "型号", false));
            dialog.DestFields.Add(new ImportField("Unit", "计量单位", false));
            dialog.DestFields.Add(new ImportField("Barcode", "条形码", false));
            dialog.DestFields.Add(new ImportField("Shelf", "货架编号", false));
            dialog.DestFields.Add(new ImportField("Cost", "成本价", false));
            dialog.DestFields.Add(new ImportField("Price1", "市场价", false));
            dialog.DestFields.Add(new ImportField("Price2", "批发价", false));
            dialog.DestFields.Add(new ImportField("Weight", "重量", false));
            dialog.DestFields.Add(new ImportField("CurrStock", "库存", false));
            dialog.DestFields.Add(new ImportField("MinStock", "库存下限", false));
            dialog.DestFields.Add(new ImportField("MaxStock", "库存上限", false));
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);
            dialog.ShowDialog(this);
            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
            if (dialog.SuccessRows > 0)
            {
                btnRefresh_Click(null, null);
            }
        }

        /// <summary>
        /// Checks each mapped cell by the property name in its column Tag. A blank code or name
        /// marks the row as a serious error; numeric fields must match
        /// FormatTextBox.matchExpSet["num"] when not blank; spec text must parse through
        /// ParseSaleProps; stock limits may also be blank or "不限". Each error colours the row with
        /// ERROR_BGCOLOR.
        /// </summary>
        private void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            for (int j = 0; j < e.Row.Cells.Count; j++)
            {
                if (sender.Columns[j].Tag != null)
                {
                    // Values are trimmed before checking, so a cell holding only spaces counts as
                    // blank.
                    string currValue = e.Row.Cells[j].Value.ToString().Trim();
                    switch (sender.Columns[j].Tag.ToString())
                    {
                        case "Code":
                        case "Name":
                            {
                                if (currValue.Length <= 0)
                                {
                                    e.Row.Cells[j].ErrorText = "数据不能为空";
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                        case "CurrStock":
                        case "Cost":
                        case "Price1":
                        case "Price2":
                        case "Weight":
                            {
                                if (currValue.Length > 0)
                                {
                                    Regex re = new Regex(FormatTextBox.matchExpSet["num"]);
                                    if (!re.IsMatch(currValue))
                                    {
                                        e.Row.Cells[j].ErrorText = "格式错误";
                                        e.Row.ErrorText = "本行数据有错误";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                }
                            }
                            break;
                        case "SpecProps":
                            {
                                // ParseSaleProps returns null when any group lacks exactly one
                                // colon, which is the only spec format error caught here.
                                if (currValue.Length > 0 && this.ParseSaleProps(currValue) == null)
                                {
                                    e.Row.Cells[j].ErrorText = "格式错误";
                                    e.Row.ErrorText = "本行数据有错误";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                                Utility.WriteLine("dialog_OnRowValidate, rowIndex:" + e.Row.Index + ", error:" + e.Row.Cells[j].ErrorText);
                            }
                            break;
                        case "MinStock":
                        case "MaxStock":
                            {
                                if (currValue.Length > 0 && !"不限".Equals(currValue.Trim()))
                                {
                                    Regex re = new Regex(FormatTextBox.matchExpSet["num"]);
                                    if (!re.IsMatch(currValue))
                                    {
                                        e.Row.Cells[j].ErrorText = "格式错误";
                                        e.Row.ErrorText = "本行数据有错误";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Saves one row, called with the import worker as sender, and posts synchronously on that
        /// thread. A row flagged Error "1" fails at once. A product returned by
        /// AppCache.GetSolidProductByCode for the code is updated in place; otherwise a new Product
        /// is filled and created.
        /// </summary>
        private void dialog_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "数据不能为空";
                return;
            }
            string productCode = DlgImportExcel.GetCellData(e.DataRow, "Code");
            Product productItem = AppCache.GetSolidProductByCode(productCode);
            if (productItem == null)
            {
                productItem = new Product();
            }
            
            // Organisation and category come from the login ticket and the selected tree category,
            // never from the sheet.
            productItem.OrganId = Utility.Ticket.OrganId;
            productItem.CategoryId = categoryId;            //Excel不指定类型，按用户指定
            if (DlgImportExcel.ContainColumn(e.DataRow, "Name"))
            {
                productItem.Name = DlgImportExcel.GetCellData(e.DataRow, "Name");
            }
            productItem.Code = productCode;
            if (DlgImportExcel.ContainColumn(e.DataRow, "Brand"))
            {
                productItem.Brand = DlgImportExcel.GetCellData(e.DataRow, "Brand");
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Model"))
            {
                productItem.Model = DlgImportExcel.GetCellData(e.DataRow, "Model");
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Unit"))
            {
                productItem.Unit = DlgImportExcel.GetCellData(e.DataRow, "Unit");
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Barcode"))
            {
                productItem.Barcode = DlgImportExcel.GetCellData(e.DataRow, "Barcode");
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Shelf"))
            {
                productItem.Shelf = DlgImportExcel.GetCellData(e.DataRow, "Shelf");
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Note"))
            {
                productItem.Note = DlgImportExcel.GetCellData(e.DataRow, "Note");
            }
            // Imported products are always saved as enabled, with SkuMode following the current
            // setting.
            productItem.Enable = "1";
            productItem.SkuMode = Utility.EnableSkuMode ? 1 : 0;

            // Numeric columns overwrite the product only when they match the same pattern used in
            // validation; a non-matching value keeps the existing figure, or the default on a new
            // product.
            Regex re = new Regex(FormatTextBox.matchExpSet["num"]);
            if (DlgImportExcel.ContainColumn(e.DataRow, "Cost"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "Cost");
                if (re.IsMatch(currValue))
                {
                    productItem.Cost = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Price1"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "Price1");
                if (re.IsMatch(currValue))
                {
                    productItem.Price1 = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Price2"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "Price2");
                if (re.IsMatch(currValue))
                {
                    productItem.Price2 = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Weight"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "Weight");
                if (re.IsMatch(currValue))
                {
                    productItem.Weight = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "CurrStock"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "CurrStock");
                if (re.IsMatch(currValue))
                {
                    productItem.CurrStock = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "MinStock"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "MinStock");
                // A blank or "不限" limit is stored as null, the same state the table shows as "不限";
                // any other text goes through Utility.ParseDouble.
                if ("不限".Equals(currValue) || currValue.Trim().Length <= 0)
                {
                    productItem.MinStock = null;
                }
                else
                {
                    productItem.MinStock = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "MaxStock"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "MaxStock");
                if ("不限".Equals(currValue) || currValue.Trim().Length <= 0)
                {
                    productItem.MaxStock = null;
                }
                else
                {
                    productItem.MaxStock = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "SpecProps"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "SpecProps");
                if (currValue != null && currValue.Length > 0)
                {
                    // The spec text is stored in the SaleProps XML form produced by
                    // ParseSaleProps.
                    productItem.SpecProps = this.ParseSaleProps(currValue);
                }
            }

            if (productItem.CurrStock > 0 && productItem.ItemId <= 0)   //只有新建产品资料才强制初始化库存
            {
                // Opening stock travels in Note, replacing any note read from the sheet, as
                // "从Excel导入:" followed by the first warehouse id, an optional spec XML and the
                // quantity; without specs the middle part is empty, giving two commas in a row.
                if (productItem.SpecProps == null)
                {
                    productItem.Note = string.Format("从Excel导入:{0},,{1}", AppCache.WareHouseList[0].WareHouseId, productItem.CurrStock);
                }
                else
                {
                    // With specs, opening stock is written only when tiling yields exactly one
                    // combination; that combination's JSON object names and values become Prop
                    // entries serialised by Prop.ToXml. A product with several combinations gets
                    // no opening stock from this import.
                    List<string> tiledSpecProps = Utility.TileSaleProps(productItem, ModeType.INIT);
                    if (tiledSpecProps != null && tiledSpecProps.Count == 1)
                    {
                        JsonObject jobj = Jayrock.Json.Conversion.JsonConvert.Import(tiledSpecProps[0]) as JsonObject;
                        List<Prop> list = new List<Prop>();
                        foreach (string propname in jobj.Names)
                        {
                            list.Add(new Prop(null, propname, jobj[propname].ToString()));
                        }
                        productItem.Note = string.Format("从Excel导入:{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, Prop.ToXml(list), productItem.CurrStock);
                    }
                }
            }

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            // ItemId at or below 0 marks a new product, so Create is posted; otherwise Modify
            // updates the existing one.
            if (productItem.ItemId <= 0)
                nvc.Add("action", "Create");
            else
                nvc.Add("action", "Modify");
            nvc.Add("param1", productItem.ToJSONString());
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;

            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    // e.Result carries the reply text back to the import dialog; failures set
                    // IsError and a message instead, from the error payload or the HTTP status.
                    e.IsError = false;
                    e.Result = result.Text;
                    return;
                }
                else
                {
                    e.IsError = true;
                    e.ErrorMsg = err.Message;
                    return;
                }
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = result.Status.ToString();
            }
        }

        /// <summary>
        /// Turns "Color:Red,Blue;Size:L" into a SaleProps XML string with one Prop element per
        /// group and one selected Option per value, escaping option text with
        /// Utility.EscapeXmlContent. Empty groups and empty values are skipped, so a trailing ";"
        /// or "," does no harm; a group such as "A:B:C" or "A" makes the whole result null.
        /// </summary>
        private string ParseSaleProps(string specProps)
        {
            StringBuilder sbXml = new StringBuilder("<SaleProps>");
            string[] groups = specProps.Split(new char[] { ';' });
            foreach (string group in groups)
            {
                if (group.Length > 0)
                {
                    string[] propValues = group.Split(new char[] { ':' });
                    if (propValues.Length != 2) return null;

                    sbXml.AppendFormat("<Prop id=\"{0}\" Name=\"{1}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", 0, propValues[0]);

                    string[] parts = propValues[1].Split(new char[]{','});
                    foreach (string val in parts)
                    {
                        if (val.Length > 0)
                        {
                            sbXml.AppendFormat("<Option Selected=\"True\">{0}</Option>", Utility.EscapeXmlContent(val));
                        }
                    }
                    sbXml.Append("</Prop>");
                }
            }
            sbXml.Append("</SaleProps>");
            return sbXml.ToString();
        }

        /// <summary>
        /// SKU import needs no selected category because each row names its product by code; any
        /// successful row triggers the same full refresh.
        /// </summary>
        private void itemSkuFromExcel_Click(object sender, EventArgs e)
        {
            DlgImportExcel dialog = new DlgImportExcel();
            dialog.TemplateUrl = Utility.HelpPortal + "product_sku_template.xlsx";

            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("Code", "产品编码", true));
            dialog.DestFields.Add(new ImportField("SkuCode", "SKU编码", true));
            dialog.DestFields.Add(new ImportField("SkuName", "SKU名称", true));
            dialog.DestFields.Add(new ImportField("Barcode", "条形码", false));
            dialog.DestFields.Add(new ImportField("Shelf", "货架编号", false));
            dialog.DestFields.Add(new ImportField("Cost", "成本价", false));
            dialog.DestFields.Add(new ImportField("Price1", "市场价", false));
            dialog.DestFields.Add(new ImportField("Price2", "批发价", false));
            dialog.DestFields.Add(new ImportField("Weight", "重量", false));
            dialog.DestFields.Add(new ImportField("MinStock", "库存下限", false));
            dialog.DestFields.Add(new ImportField("MaxStock", "库存上限", false));
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialogSku_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialogSku_OnImport);
            dialog.ShowDialog(this);
            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
            if (dialog.SuccessRows > 0)
            {
                btnRefresh_Click(null, null);
            }
        }

        /// <summary>
        /// Like the product validator, but SKU code and SKU name are also required, there is no
        /// spec column, and a non-blank product code must resolve through
        /// AppCache.GetSolidProductByCode or the row is marked as a serious error.
        /// </summary>
        private void dialogSku_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            for (int j = 0; j < e.Row.Cells.Count; j++)
            {
                if (sender.Columns[j].Tag != null)
                {
                    string currValue = e.Row.Cells[j].Value.ToString().Trim();
                    switch (sender.Columns[j].Tag.ToString())
                    {
                        case "Code":
                            {
                                if (currValue.Length <= 0)
                                {
                                    e.Row.Cells[j].ErrorText = "数据不能为空";
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                        case "SkuCode":
                        case "SkuName":
                            {
                                if (currValue.Length <= 0)
                                {
                                    e.Row.Cells[j].ErrorText = "数据不能为空";
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                        case "Cost":
                        case "Price1":
                        case "Price2":
                        case "Weight":
                            {
                                if (currValue.Length > 0)
                                {
                                    Regex re = new Regex(FormatTextBox.matchExpSet["num"]);
                                    if (!re.IsMatch(currValue))
                                    {
                                        e.Row.Cells[j].ErrorText = "格式错误";
                                        e.Row.ErrorText = "本行数据有错误";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                }
                            }
                            break;
                        case "MinStock":
                        case "MaxStock":
                            {
                                if (currValue.Length > 0 && !"不限".Equals(currValue.Trim()))
                                {
                                    Regex re = new Regex(FormatTextBox.matchExpSet["num"]);
                                    if (!re.IsMatch(currValue))
                                    {
                                        e.Row.Cells[j].ErrorText = "格式错误";
                                        e.Row.ErrorText = "本行数据有错误";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                }
                            }
                            break;
                    }
                    //检查产品编号是否存在
                    if (sender.Columns[j].Tag.ToString().Equals("Code") && currValue.Length > 0)
                    {
                        // This lookup runs after the switch, so a code that passes the blank check
                        // is still rejected when no product has it.
                        Product product = AppCache.GetSolidProductByCode(currValue);
                        if (product == null)
                        {
                            e.Row.Cells[j].ErrorText = string.Format("未找到编号为{0}的产品", currValue);
                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a SkuItem for the product found by code and posts it with the ImportSku action on
        /// the import worker's thread; a missing product or an Error "1" flag fails the row before
        /// anything is sent.
        /// </summary>
        private void dialogSku_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "数据不能为空";
                return;
            }
            string productCode = DlgImportExcel.GetCellData(e.DataRow, "Code");
            Product product = AppCache.GetSolidProductByCode(productCode);
            if (product == null)
            {
                e.IsError = true;
                e.ErrorMsg = string.Format("未找到编号为{0}的产品", productCode);
                return;
            }

            //开始处理导入
            SkuItem item = new SkuItem();
            item.ItemId = product.ItemId;
            item.OrganId = product.OrganId;
            item.SkuCode = DlgImportExcel.GetCellData(e.DataRow, "SkuCode");
            item.SkuName = DlgImportExcel.GetCellData(e.DataRow, "SkuName");

            if (DlgImportExcel.ContainColumn(e.DataRow, "Barcode"))
            {
                item.Barcode = DlgImportExcel.GetCellData(e.DataRow, "Barcode");
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Shelf"))
            {
                item.Shelf = DlgImportExcel.GetCellData(e.DataRow, "Shelf");
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Cost"))
            {
                // Numeric cells go straight to Utility.ParseDouble here, with no pattern check at
                // this step.
                item.Cost = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "Cost"));
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Price1"))
            {
                item.Price1 = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "Price1"));
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Price2"))
            {
                item.Price2 = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "Price2"));
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "Weight"))
            {
                item.Weight = Utility.ParseDouble(DlgImportExcel.GetCellData(e.DataRow, "Weight"));
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "MinStock"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "MinStock").Trim();
                if ("不限".Equals(currValue) || currValue.Trim().Length <= 0)
                {
                    item.MinStock = null;
                }
                else
                {
                    item.MinStock = Utility.ParseDouble(currValue);
                }
            }
            if (DlgImportExcel.ContainColumn(e.DataRow, "MaxStock"))
            {
                string currValue = DlgImportExcel.GetCellData(e.DataRow, "MaxStock").Trim();
                if ("不限".Equals(currValue) || currValue.Trim().Length <= 0)
                {
                    item.MaxStock = null;
                }
                else
                {
                    item.MaxStock = Utility.ParseDouble(currValue);
                }
            }

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            nvc.Add("action", "ImportSku");
            nvc.Add("param1", item.ToJSONString());
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;

            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    e.IsError = false;
                    e.Result = result.Text;
                    return;
                }
                else
                {
                    e.IsError = true;
                    e.ErrorMsg = err.Message;
                    return;
                }
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = result.Status.ToString();
            }
        }

        /// <summary>
        /// Adds the column-0 cell of every row to the selection without clearing it first;
        /// SelectionChanged then enables the row buttons.
        /// </summary>
        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.tbProductsRows.Rows.Count; i++)
            {
                this.tbProductsRows.Selections.AddCell(i, 0);
            }
        }

        /// <summary>
        /// Hidden menu item carrying the Ctrl+F shortcut; it forwards to the search button handler.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            btnSearch_Click(btnSearch, e);
        }

        /// <summary>
        /// Batch updates share one pattern: collect the selected ids, ask DlgSetProductValue for a
        /// value with an initial text and an optional RegexMatch name, and post [ids, property
        /// name, value] to requestUpdateWorker. The property name is what
        /// requestUpdateWorker_DoWork uses to choose between the product and SKU actions.
        /// </summary>
        private void btnUpdateCost_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "成本价";
                dialog.Value = "0";
                dialog.RegexMatch = "num+";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "Cost", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// No RegexMatch is set, so the brand is free text and starts empty; "Brand" is not in the
        /// SKU field list, so it always goes to the product-level update.
        /// </summary>
        private void btnUpdateBrand_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "品牌";
                dialog.Value = "";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "Brand", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Free-text note for all selected products; "Note" always goes to the product-level
        /// update.
        /// </summary>
        private void btnUpdateNote_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "备注";
                dialog.Value = "";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "Note", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Sent as "MinStock" with the "num" pattern and initial value 0; in SKU mode this name
        /// routes to the SKU-level update.
        /// </summary>
        private void btnUpdateMinStock_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "库存下限";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "MinStock", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Sent as "MaxStock" with the "num" pattern; in SKU mode it also routes to the SKU-level
        /// update.
        /// </summary>
        private void btnUpdateMaxStock_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "库存上限";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "MaxStock", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Sent as "Price1" with the "num" pattern; in SKU mode it routes to the SKU-level update.
        /// </summary>
        private void btnUpdatePrice1_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "市场价";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "Price1", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Sent as "Price2" with the "num" pattern; in SKU mode it routes to the SKU-level update.
        /// </summary>
        private void btnUpdatePrice2_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "批发价";
                dialog.Value = "0";
                dialog.RegexMatch = "num";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "Price2", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Uses the "int" pattern; "TbVirtualNum" is not in the SKU field list, so it always goes
        /// to the product-level update.
        /// </summary>
        private void btnUpdateTbVirtualNum_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "虚拟库存数";
                dialog.Value = "0";
                dialog.RegexMatch = "int";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "TbVirtualNum", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// Uses the "num+" pattern, like cost; in SKU mode "Weight" routes to the SKU-level update.
        /// </summary>
        private void btnUpdateWeight_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "重量";
                dialog.Value = "0";
                dialog.RegexMatch = "num+";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "Weight", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }

        /// <summary>
        /// The shelf is free text, yet "Shelf" is in the SKU field list, so in SKU mode it goes to
        /// the SKU-level update.
        /// </summary>
        private void btnUpdateShelf_Click(object sender, EventArgs e)
        {
            StringBuilder ids = new StringBuilder();
            foreach (Row row in tbProducts.SelectedItems)
            {
                if (ids.Length > 0) ids.Append(",");
                ids.Append(((Product)row.Tag).ItemId.ToString());
            }
            if (ids.Length > 0)
            {
                DlgSetProductValue dialog = new DlgSetProductValue();
                dialog.FieldName = "货架编号";
                dialog.Value = "";
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    //更改
                    Utility.ShowWait(this, null);
                    BackgroundWorker requestUpdateWorker = new BackgroundWorker();
                    requestUpdateWorker.DoWork += new DoWorkEventHandler(requestUpdateWorker_DoWork);
                    requestUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestUpdateWorker_RunWorkerCompleted);
                    requestUpdateWorker.RunWorkerAsync(new string[]{ids.ToString(), "Shelf", dialog.Value} );
                }
            }
            else
            {
                MessageBox.Show("请先选择修改的产品，支持Ctrl、Shift键多选");
            }
        }


        /// <summary>
        /// Chooses the action by searching for the property name inside the fixed comma-separated
        /// list: "Cost" is found, "Brand" is not. With SKU mode on, listed fields go to
        /// BatchUpdateProductSkus; everything else, and everything when SKU mode is off, goes to
        /// BatchUpdateProducts.
        /// </summary>
        private void requestUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];

            MyWebClient wc = new MyWebClient();          
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            if (Utility.EnableSkuMode && "Cost,Price1,Price2,MinStock,MaxStock,Weight,Shelf".IndexOf(args[1]) >= 0)
            {
                nvc.Add("action", "BatchUpdateProductSkus");
            }
            else
            {
                nvc.Add("action", "BatchUpdateProducts");
            }
            nvc.Add("param1", args[0]);
            nvc.Add("param2", args[1]);
            nvc.Add("param3", args[2]);
            ResponseResult result = new ResponseResult();
            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        private void requestUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                err = Utility.ParseError(result.Text);
                if (err == null)
                {
                    // The reply is the updated count parsed as a short; above zero the count is
                    // shown and the whole list reloads, otherwise the update is reported as
                    // failed.
                    if (short.Parse(result.Text) > 0)
                    {
                        MessageBox.Show("成功修改了" + result.Text + "个产品");
                        this.LoadProductData(0);
                    }
                    else
                    {
                        MessageBox.Show("更新失败");
                    }
                    return;
                }
                Utility.ShowError(err);
                return;
            }
            Utility.ShowError(Utility.ParseError(result.Status));
        }

        /// <summary>
        /// Reloads products only when the SKU mode dialog reports Finished; refreshList then picks
        /// up the new mode for the cost cells.
        /// </summary>
        private void btnSkuMode_Click(object sender, EventArgs e)
        {
            FrmSkuMode dialog = new FrmSkuMode();
            dialog.ShowDialog(this);
            if (dialog.Finished)
            {
                this.LoadProductData(0);
            }
        }

        /// <summary>
        /// Opens the stock log for the first selected product as a maximised MDI child of the main
        /// window, without blocking this tab.
        /// </summary>
        private void btnStockLog_Click(object sender, EventArgs e)
        {
            if (tbProducts.SelectedItems.Length > 0)
            {
                Product product = (Product)tbProducts.SelectedItems[0].Tag;
                FrmStockLog frm = new FrmStockLog(this.parent);
                frm.MdiParent = this.parent;
                frm.Product = product;
                frm.Show();
                frm.WindowState = FormWindowState.Maximized;
            }
        }

        private void menuPrintList_Click(object sender, EventArgs e)
        {
            this.PrintProductList();
        }

        private void menuPrintLabel_Click(object sender, EventArgs e)
        {
            this.PrintProductLabel();
        }

        /// <summary>
        /// Each organisation gets its own label template file named with its id; the shared
        /// template is copied to it on first use, and the designer edits only that copy. The second
        /// existence check reports a copy that still failed to appear.
        /// </summary>
        private void menuLabelTemplate_Click(object sender, EventArgs e)
        {
            string reportFile = Application.StartupPath + "/Reports/rptProductLabel" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(reportFile))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/rptProductLabel.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(Application.StartupPath + "/Reports/rptProductLabel.frx", reportFile);
            }
            if (!File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件：" + reportFile);
                return;
            }
            FrmCustomDesigner dialog = new FrmCustomDesigner(reportFile);
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Deleting the organisation's copy is enough to restore the default, because the next
        /// design or print copies the shared template again.
        /// </summary>
        private void menuDefaultLabelTemplate_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("确定要恢复默认模板吗？"))
            {
                string reportFile = Application.StartupPath + "/Reports/rptProductLabel" + Utility.Ticket.OrganId + ".frx";
                if (File.Exists(reportFile))
                {
                    File.Delete(reportFile);
                }
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// Prints the visible rows in table order. The template must use the data name "Products"
        /// and can read the ReportTitle and HiddenCost parameters; HiddenCost takes the same 1901
        /// check that masks cost in the table.
        /// </summary>
        private void PrintProductList()
        {
            List<Product> collection = new List<Product>();
            foreach (Row row in tbProductsRows.Rows)
            {
                collection.Add(row.Tag as Product);
            }
            string reportFile = Application.StartupPath + "/Reports/rptProducts.frx";
            if (!File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }

            FastReport.Report report = new FastReport.Report();
            report.Load(reportFile);
            FastReport.Data.Parameter param = new FastReport.Data.Parameter("ReportTitle");
            param.Value = "产品资料列表";
            report.Parameters.Add(param);

            FastReport.Data.Parameter param1 = new FastReport.Data.Parameter("HiddenCost");
            param1.Value = Utility.CheckOperation(1901);
            report.Parameters.Add(param1);

            report.RegisterData(collection, "Products");
            try
            {
                // Errors while showing are caught and reported, and the report object is disposed
                // either way.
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

        /// <summary>
        /// Builds one label per visible product, or in SKU mode one per SKU cloned from the product
        /// label, registered as "Product". A SKU overrides shelf and barcode only when non-empty
        /// and weight only when positive; otherwise the product value stays. Category names are
        /// looked up only for ids above 1.
        /// </summary>
        private void PrintProductLabel()
        {
            List<ProductLabel> collection = new List<ProductLabel>();
            bool skuMode = Utility.EnableSkuMode;

            foreach (Row row in tbProductsRows.Rows)
            {
                Product product = row.Tag as Product;

                ProductLabel label = new ProductLabel();
                label.ItemId = product.ItemId;
                label.Code = product.Code;
                label.Name = product.Name;
                label.Brand = product.Brand;
                if (product.CategoryId > 1)
                {
                    ProductCategory category = AppCache.GetProductCategory(product.CategoryId);
                    if (category != null)
                    {
                        label.Category = category.CategoryName;
                    }
                }
                label.Model = product.Model;
                label.Unit = product.Unit;
                label.Barcode = product.Barcode;
                label.Price1 = product.Price1;
                label.Price2 = product.Price2;
                label.Note = product.Note;
                label.Shelf = product.Shelf;
                label.Weight = product.Weight;

                if (skuMode && product.SkuItems != null && product.SkuItems.Count > 0)
                {
                    foreach (SkuItem skuItem in product.SkuItems)
                    {
                        ProductLabel label1 = label.Clone();
                        label1.SkuCode = skuItem.SkuCode;
                        label1.SkuName = skuItem.SkuName;
                        if (!string.IsNullOrEmpty(skuItem.Shelf))
                        {
                            label1.Shelf = skuItem.Shelf;
                        }
                        if (skuItem.Weight > 0)
                        {
                            label1.Weight = skuItem.Weight;
                        }
                        if (!string.IsNullOrEmpty(skuItem.Barcode))
                        {
                            label1.Barcode = skuItem.Barcode;
                        }
                        collection.Add(label1);
                    }
                }
                else
                {
                    collection.Add(label);
                }
            }

            // Same per-organisation template resolution as menuLabelTemplate_Click, so a first
            // print also creates the copy.
            string reportFile = Application.StartupPath + "/Reports/rptProductLabel" + Utility.Ticket.OrganId + ".frx";
            if (!File.Exists(reportFile))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/rptProductLabel.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(Application.StartupPath + "/Reports/rptProductLabel.frx", reportFile);
            }
            if (!File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件：" + reportFile);
                return;
            }

            FastReport.Report report = new FastReport.Report();
            report.Load(reportFile);

            report.RegisterData(collection, "Product");
            try
            {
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
    }
}
