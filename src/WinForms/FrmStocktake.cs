/*
 * Drives the stocktake screen: it lists products filtered by a category tree, fetches
 * per-warehouse stock and last stocktake dates from the HTTP service on background workers, lets
 * the user enter counted quantities, and turns changed cells into one adjustment form per
 * warehouse. BindList must build the rows first, because BindStocks and BindTimes fill them later
 * through each row's Product tag. Warehouse columns start at index 8 and follow
 * AppCache.WareHouseList order, a mapping that all grid methods rely on. Counts can also come from
 * Excel or scanner sheets, which are validated, collected in ImportItems and uploaded in blocks of
 * 50.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LORLARA.MMS.Components.Enumerations;
using Newtonsoft.Json;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Enumerations;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using XPTable;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmStocktake : Form
    {
        #region 成员变量
        /// <summary>
        /// The owning main window. It is used for the status bar text, for returning to the
        /// previous form on close, and as the MDI parent of the sync and stock log forms opened
        /// from here.
        /// </summary>
        private Main parent;
        /// <summary>
        /// Set by the refresh button before rebinding, and cleared in BindProductList once the
        /// rebind has run.
        /// </summary>
        private bool isRefresh;
        /// <summary>
        /// Created on the first load and then reused, so its DoWork and RunWorkerCompleted handlers
        /// are attached only once. LoadProductData returns early while this worker is busy.
        /// </summary>
        private BackgroundWorker requestListWorker;     // 请求产品资料数据后台工作线程对象
        /// <summary>
        /// Replaced by a new instance on every GetStockList call, so this field always points at
        /// the newest stock request. Older instances may still be running in the background.
        /// </summary>
        private BackgroundWorker requestStockWorker;    // 请求库存数据后台工作线程对象
        /// <summary>
        /// Created on the first search and shown again on later clicks. BindList resets its
        /// FindNext flag whenever the rows are rebuilt.
        /// </summary>
        private DlgSearch dlgSearch;        // 全局搜索对话框
        private int lastFindPosition;       // 最后一次查找的位置
        /// <summary>
        /// The category that currently filters the grid. The value 1 is the tag of the tree's root
        /// node and makes BindList show every category. Because the field already holds 1 when the
        /// root is first selected, that selection does not trigger a rebind.
        /// </summary>
        private int categoryId = 1;
        /// <summary>
        /// The newest last-stocktake date among the grid rows, kept as yyyy-MM-dd text so that an
        /// ordinal string comparison orders it like a date. menuSyncNear selects the rows that
        /// carry this value.
        /// </summary>
        private string lastDate = string.Empty;

        /// <summary>
        /// Stock entries collected by the Excel and scanner import handlers. The list is cleared
        /// before each import dialog opens and handed to SubmitImportItems once a warehouse has
        /// been chosen.
        /// </summary>
        private List<Evmenia.DranoNo.DataProviders.Entities.Stock> ImportItems = new List<Evmenia.DranoNo.DataProviders.Entities.Stock>(); // 导入的库存
        /// <summary>
        /// True while the upload worker runs. During that time FormClosing asks a separate import
        /// confirmation instead of the unsaved-data question.
        /// </summary>
        private bool importingStocks = false;
        #endregion

        #region 窗体事件相应处理
        /// <summary>
        /// 构造方法
        /// </summary>
        public FrmStocktake(Main parent)
        {
            this.parent = parent;
            InitializeComponent();
            // When operation check 1901 passes, the column at index 6 (colCost in the designer
            // order) is hidden. BindList masks the cost text under the same check.
            if (Utility.CheckOperation(1901))
            {
                grdProduct.Columns[6].Visible = false;
            }

            // Image index 0 is the closed folder and index 1 the open folder. The AfterExpand and
            // AfterCollapse handlers switch nodes between these two indices.
            ImageList imgLst = new ImageList();
            imgLst.Images.Add(Evmenia.DranoNo.Windows.Properties.Resources.folder_close);
            imgLst.Images.Add(Evmenia.DranoNo.Windows.Properties.Resources.folder_open);
            treeView1.ImageList = imgLst;

            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // One numeric column per warehouse is inserted at Count - 2, which puts it before the
            // status and checked-time columns. With 3 warehouses the grid ends with 13 columns: 8,
            // 9 and 10 are warehouses, 11 is colStatus and 12 is colCheckedTime. Count - 3 is
            // therefore the last warehouse column, the bound every handler uses.
            for (int i = 0; i < AppCache.WareHouseList.Count; i++)
            {
                Evmenia.DranoNo.DataProviders.Entities.WareHouse wh = AppCache.WareHouseList[i];
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                col.DefaultCellStyle = cellStyle;
                col.Resizable = DataGridViewTriState.True;
                col.Width = 80;
                // The column name embeds the warehouse id. The rest of the form finds warehouse
                // cells by position (8 + list index), not by this name.
                col.Name = "colWH_" + wh.WareHouseId;
                col.HeaderText = wh.Name;
                col.DefaultCellStyle.BackColor = Color.FromArgb(251, 241, 158);
                col.DefaultCellStyle.ForeColor = Color.Red;
                col.ValueType = typeof(double);
                grdProduct.Columns.Insert(grdProduct.Columns.Count - 2, col);
            }

            if (Utility.EnableSkuMode)
            {
                colCost.Visible = false;
            }
            if (!Utility.CheckOperation(1206))
            {
                // 屏蔽掉同步库存按钮
                ddlSync.Enabled = false;
            }

            // The stock-log button is enabled only when check 1902 fails, which is the inverse of
            // how check 1206 is used just above.
            btnStockLog.Enabled = !Utility.CheckOperation(1902);
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void FrmStocktake_Load(object sender, EventArgs e)
        {
            // The tree is built first. Its initial selection of the root finds categoryId already
            // equal to the root id, so it does not rebind the grid. The product request then runs
            // with category argument 0.
            bindCategoryList();
            LoadProductData(0);
        }

        /// <summary>
        /// Switches every column between automatic sorting and no sorting. Sorting only reorders
        /// rows, and each row carries its Product in Tag, so methods that read product data from
        /// rows still get the right product; row indices do change.
        /// </summary>
        private void SetSortable(bool sortable)
        {
            for (int i = 0; i < grdProduct.Columns.Count; i++)
            {
                grdProduct.Columns[i].SortMode = sortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            }
        }

        /// <summary>
        /// 显示类别树
        /// </summary>
        private void bindCategoryList()
        {
            // Rebuilds the whole tree from AppCache.ProductCategoryList. The root is a synthetic
            // node tagged 1, so categories whose ParentId is 1 become its children.
            treeView1.Nodes.Clear();
            TreeNode root = new TreeNode("产品类别");
            root.Tag = 1;
            treeView1.Nodes.Add(root);
            addChildNode(root);
            treeView1.ExpandAll();//展开树所有节点
            // Selecting the root raises AfterSelect, which expands the node and compares its tag
            // with categoryId.
            treeView1.SelectedNode = treeView1.Nodes[0];
        }

        /// <summary>
        /// 递归增加子节点
        /// </summary>
        private void addChildNode(TreeNode parent)
        {
            // Depth-first: each child found by findChilds gets its own node, tagged with its
            // CategoryId, before the recursion descends into that child. The tree therefore
            // mirrors the ParentId links of the cached category list.
            foreach (ProductCategory item in findChilds((int)parent.Tag))
            {
                TreeNode node = new TreeNode(item.CategoryName);
                node.Tag = item.CategoryId;
                parent.Nodes.Add(node);
                addChildNode(node);
            }
        }

        /// <summary>
        /// 根据父ID查找所有子类别
        /// </summary>
        /// <param name="pid">类别ID</param>
        /// <returns>子类别列表</returns>
        private List<ProductCategory> findChilds(int pid)
        {
            // A linear scan over the cached list on every call, so building the tree takes O(n²)
            // for n categories. An id with no children yields an empty list, which ends the
            // recursion.
            List<ProductCategory> list = new List<ProductCategory>();
            foreach (ProductCategory item in AppCache.ProductCategoryList)
            {
                if (item.ParentId == pid)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first cached category with the given id, or null. The Excel export turns
        /// null into an empty category name.
        /// </summary>
        private ProductCategory findCategory(int cid)
        {
            foreach (ProductCategory item in AppCache.ProductCategoryList)
            {
                if (item.CategoryId == cid)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 读取产品资料
        /// </summary>
        public void LoadProductData(int categoryId)
        {
            // A second call while a product request is still running is dropped, not queued, and
            // its category argument is lost.
            if (requestListWorker != null && requestListWorker.IsBusy)
            {
                return;
            }
            // The wait indicator shown here is cleared in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            parent.SetFormStatus("正在加载...");
            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }
            // The category id travels as the worker argument and is sent as param2. The form's own
            // categoryId field is not changed here.
            requestListWorker.RunWorkerAsync(categoryId);
        }

        // 请求产品资料数据线程工作方法
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it only builds the request and stores the raw reply;
            // parsing and all UI work happen in the completion handler. In SKU mode the action
            // asks for products including their SKU lists, otherwise for products without stock
            // data. The organ id from the login ticket goes in param1.
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection param = new System.Collections.Specialized.NameValueCollection();
            param.Add("service", "ProductService");
            if (Utility.EnableSkuMode)
                param.Add("action", "GetProductListIncludeSku");
            else
                param.Add("action", "GetProductsNoStock");
            param.Add("param1", Utility.Ticket.OrganId);
            param.Add("param2", e.Argument.ToString());
            param.Add("param3", "2");//电脑端读取
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), param);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        // 请求产品资料数据线程完成后触发的方法
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was running, and touching disposed
            // controls would throw, so the handler returns first.
            if (this.IsDisposed)
                return;
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;	// API错误信息对象
            // A reply can fail in two ways: an HTTP status other than OK, or an OK reply whose
            // body ParseError recognises as an API error. Only a body with neither problem is
            // deserialized.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    ProductListResult productResult = JsonConvert.DeserializeObject(result.Text, typeof(ProductListResult)) as ProductListResult;
                    // The product list is kept in the application cache rather than in this form.
                    // BindList, BindStocks, findProduct and ScanProductBarcode all read it from
                    // there.
                    AppCache.ProductList = productResult.Data;
                    BindProductList();
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Rebinds the grid from the cached product list without requesting products again;
        /// BindList itself starts the stock and date requests. Save is disabled because the rebuilt
        /// rows hold no edits.
        /// </summary>
        private void BindProductList()
        {
            BindList();
            //清除刷新参数
            if (isRefresh)
            {
                isRefresh = false;
            }
            btnSave.Enabled = false;
        }

        private void BindList()
        {
            // The change handler is detached while rows are rebuilt, so values written here and
            // later by BindStocks are not treated as user edits.
            // requestStockWorker_RunWorkerCompleted attaches it again after a successful stock
            // bind.
            grdProduct.CellValueChanged -= new DataGridViewCellEventHandler(grdProduct_CellValueChanged);
            bool skuMode = Utility.EnableSkuMode;
            grdProduct.Rows.Clear();
            foreach (Product p in AppCache.ProductList)
            {
                // A product is listed only if its Enable text is exactly "1" and it is not a
                // component. It must also pass the category filter: the filter is the root (1),
                // equals the product's category, or is an ancestor of it according to
                // AppCache.IsChildCategory.
                if (!"1".Equals(p.Enable))
                {
                    continue;
                }
                if (p.IsComponent != 0)
                {
                    continue;
                }
                if (!(categoryId == 1 || p.CategoryId == categoryId || AppCache.IsChildCategory(p.CategoryId, categoryId)))
                {
                    continue;
                }
                // The row array matches the grid's current column count, so it also covers the
                // warehouse columns added in the constructor.
                object[] rowdata = new object[grdProduct.Columns.Count];
                rowdata[0] = p.Code;
                rowdata[1] = p.Name;
                rowdata[2] = p.Brand;
                rowdata[3] = p.Model;
                rowdata[4] = p.Unit;
                rowdata[5] = p.Shelf;
                // The cost text is "*****" when check 1901 passes. In SKU mode, a product with
                // SKUs shows its lowest and highest SKU cost instead. The lowest starts at
                // int.MaxValue and the highest at 0, so SKU costs 3, 5 and 5 give "3-5", while
                // costs that all equal 4 differ by less than 1e-6 and give "4". A product without
                // SKUs keeps its own Cost text.
                string costText = p.Cost.ToString();
                if (Utility.CheckOperation(1901))
                {
                    costText = "*****";
                }
                else if (skuMode)
                {
                    if (p.SkuItems != null && p.SkuItems.Count > 0)
                    {
                        double lowest = int.MaxValue;
                        double highest = 0;
                        foreach (SkuItem item in p.SkuItems)
                        {
                            if (item.Cost < lowest)
                                lowest = item.Cost;
                            if (item.Cost > highest)
                                highest = item.Cost;
                        }
                        if (Math.Abs(highest - lowest) < 0.000001)
                        {
                            costText = lowest.ToString();
                        }
                        else
                        {
                            costText = string.Format("{0}-{1}", lowest, highest);
                        }
                    }
                }
                rowdata[6] = costText;
                rowdata[7] = p.CurrStock;
                // Warehouse cells start at 0 and read-only. BindStocks later fills in the real
                // quantities and makes the cells editable for products that have no SKUs or spec
                // props.
                for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                    rowdata[8 + i] = 0;
                // colStatus starts unchecked and the checked-time cell starts empty; BindTimes
                // fills the latter.
                rowdata[grdProduct.Columns.Count - 2] = false;
                rowdata[grdProduct.Columns.Count - 1] = string.Empty;
                int n = grdProduct.Rows.Add(rowdata);
                for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                {
                    DataGridViewCell cell = grdProduct.Rows[n].Cells[8 + i];
                    cell.ReadOnly = true;
                }
                // The Product object is stored in the row Tag. Every later handler takes the
                // product from here instead of looking up its code, so rows stay correct when they
                // are sorted or hidden.
                grdProduct.Rows[n].Tag = p;
                grdProduct.Rows[n].Cells["colStatus"].ToolTipText = grdProduct.Columns["colStatus"].ToolTipText;
            }
            // Both requests start only after the rows exist, because their completion handlers
            // walk grdProduct.Rows. They run independently, and either may finish first.
            GetStockList();
            GetStocktakeTimes();
            // Both numbers in the status text are the size of the whole cached list, regardless of
            // how many rows the category filter kept.
            parent.SetFormStatus(string.Format("共 {0} 个对象，已加载 {1} 个.", AppCache.ProductList.Count, AppCache.ProductList.Count));
            if (dlgSearch != null)
            {
                dlgSearch.FindNext = false;
            }
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Returns the EndNum of the first stock entry in the given warehouse whose variant key
        /// matches sku, or 0 when nothing matches or the list is null or empty. A null or empty sku
        /// matches only an entry with neither SkuCode nor SpecProps, which is the plain stock of a
        /// product without variants. Otherwise SKU mode compares SkuCode directly, and the other
        /// mode compares the text FrmStockQuery.BuildSpecPropsText makes from the entry's
        /// SpecProps.
        /// </summary>
        private double GetStockByWH(List<Stock> stocks, int whId, string sku)
        {
            double stock = 0;
            if (stocks != null && stocks.Count > 0)
            {
                foreach (Stock s in stocks)
                {
                    bool skuMatch = false;
                    if (Utility.EnableSkuMode)
                    {
                        if (string.IsNullOrEmpty(s.SkuCode) && string.IsNullOrEmpty(sku) && string.IsNullOrEmpty(s.SpecProps))
                            skuMatch = true;
                        else if (s.SkuCode != null && s.SkuCode.Equals(sku))
                            skuMatch = true;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(s.SpecProps) && string.IsNullOrEmpty(sku) && string.IsNullOrEmpty(s.SkuCode))
                            skuMatch = true;
                        else if (s.SpecProps != null && FrmStockQuery.BuildSpecPropsText(s.SpecProps).Equals(sku))
                            skuMatch = true;
                    }

                    if (skuMatch && s.WareHouseId == whId)
                    {
                        stock = s.EndNum;
                        break;
                    }
                }
            }
            return stock;
        }

        /// <summary>
        /// Builds a multi-line tooltip for one product in one warehouse. For each matching stock
        /// entry it writes the entry's spec prop values separated by spaces, then the quantity and
        /// unit in parentheses, then a line break. The result is an empty string when the product
        /// has no stock detail.
        /// </summary>
        public static string BuildToolTipText(Product item, int whId)
        {
            StringBuilder tip = new StringBuilder();
            if (item.StockDetail != null && item.StockDetail.Count > 0)
            {
                foreach (Stock stock in item.StockDetail)
                {
                    if (stock.ItemId == item.ItemId
                        && stock.WareHouseId == whId)
                    {
                        List<Prop> specList = Prop.ParseXml(stock.SpecProps);
                        foreach (Prop prop in specList)
                        {
                            tip.Append(prop.Value);
                            tip.Append(" ");
                        }
                        tip.AppendFormat("({0}{1})", stock.EndNum, item.Unit);
                        tip.AppendLine();
                    }
                }
            }
            return tip.ToString();
        }

        #region UI辅助方法
        /// <summary>
        /// 读取库存数据
        /// </summary>
        private void GetStockList()
        {
            // A running stock request is asked to cancel, and then the UI thread sleeps 500 ms.
            // DoWork checks the cancel flag only once, before its HTTP call, so a request already
            // sent finishes anyway. Its result is then dropped by the sender check in the
            // completion handler.
            if (requestStockWorker != null && requestStockWorker.IsBusy)
            {
                requestStockWorker.CancelAsync();  //发送取消异步请求的消息 
                System.Threading.Thread.Sleep(500);
            }
            // Refresh stays disabled until one of the two completion handlers (stock or dates)
            // turns it back on.
            Utility.ShowWait(this, null);
            requestStockWorker = new BackgroundWorker();
            requestStockWorker.DoWork += new DoWorkEventHandler(requestStockWorker_DoWork);
            requestStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            // Cancellation support must be switched on, or CancelAsync on this worker would throw.
            requestStockWorker.WorkerSupportsCancellation = true;
            requestStockWorker.RunWorkerAsync();
            btnRefresh.Enabled = false;
        }

        // 请求库存数据线程工作方法
        private void requestStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null
                && worker.CancellationPending)
            {
                e.Cancel = true;
                Utility.WriteLine("requestStockWorker Canceled on DoWork");
                return;
            }
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection param = new System.Collections.Specialized.NameValueCollection();
            // The request has no product or organ parameter, so the reply holds stock entries for
            // all items. FindItemStocks later splits them per product.
            param.Add("service", "StockService");
            param.Add("action", "GetProductStocksList");
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), param);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        // 请求库存数据线程完成后触发的方法
        private void requestStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            // A cancelled or superseded request leaves the grid to the latest request.
            if (e.Cancelled || sender != requestStockWorker)
                return;
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;	// API错误信息对象
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // Attaching the change handler only after BindStocks keeps the quantities just
                    // written from counting as edits. BindList detaches it once per rebuild, so
                    // attach and detach stay paired.
                    List<Stock> list = Stock.ParseJSONArray(result.Text);
                    BindStocks(list);
                    grdProduct.CellValueChanged += new DataGridViewCellEventHandler(grdProduct_CellValueChanged);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
            // Refresh is re-enabled and the wait from GetStockList cleared on success and on error
            // alike.
            btnRefresh.Enabled = true;
            Utility.CancelWait(this);
        }

        /// <summary>
        /// 绑定库存数据到列表控件
        /// </summary>
        /// <param name="list">库存数据列表</param>
        private void BindStocks(List<Stock> list)
        {
            // For every grid row, the product's stock entries are selected and stored in
            // Product.StockDetail. That detail later serves as the before-edit stock for saving,
            // as the seed for the variant dialogs, and as the source for the export. Each
            // warehouse cell then gets a quantity, and the row total goes to column 7 and to
            // Product.CurrStock.
            bool skuMode = Utility.EnableSkuMode;
            bool weightedAverageCost = Utility.WeightedAverageCost;
            for (int i = 0; i < grdProduct.Rows.Count; i++)
            {
                Product item = (Product)grdProduct.Rows[i].Tag;
                List<Stock> stocks = null;
                // Component products take their stock from Main.SumComponentsStock over the full
                // list. When weighted average cost is on, they also get a recalculated cost.
                if (item.IsComponent == 0)
                {
                    stocks = FindItemStocks(list, item.ItemId);
                    item.StockDetail = stocks;
                }
                else
                {
                    Main.SumComponentsStock(item, list);
                    if (weightedAverageCost)
                    {
                        Main.ComponentDynamicCost(item); //计算组装商品成本 
                    }
                    stocks = item.StockDetail;
                }

                double stockSum = 0;
                for (int j = 0; j < AppCache.WareHouseList.Count; j++)
                {
                    double warehouseStock = 0;
                    StringBuilder tooltips = new StringBuilder();
                    // In SKU mode, a product without SKUs reads its plain entry and its cell
                    // becomes editable. A product with SKUs sums its SKUs instead: for example,
                    // SKU A with 3 and SKU B with 2 in one warehouse give 5 and a two-line
                    // tooltip. That cell stays read-only, so a click opens the SKU dialog.
                    if (skuMode)
                    {
                        if (item.SkuItems == null || item.SkuItems.Count <= 0)
                        {
                            warehouseStock = GetStockByWH(stocks, AppCache.WareHouseList[j].WareHouseId, null);
                            stockSum += warehouseStock;
                            grdProduct.Rows[i].Cells[8 + j].ReadOnly = false;
                        }
                        else
                        {
                            foreach (SkuItem skuItem in item.SkuItems)
                            {
                                double skuValue = GetStockByWH(stocks, AppCache.WareHouseList[j].WareHouseId, skuItem.SkuCode);
                                warehouseStock += skuValue;
                                tooltips.AppendLine(string.Format("{0} ({1}{2})", skuItem.SkuName, skuValue, item.Unit));
                            }
                            stockSum += warehouseStock;
                        }
                    }
                    else
                    {
                        // Outside SKU mode the same split is made on SpecProps: null means a plain
                        // editable cell, and otherwise every tiled property combination from
                        // Utility.TileSaleProps is summed. The call with 1 gives the keys matched
                        // against stock entries, and the call with 0 gives the tooltip names, read
                        // at the same index jj. If the key list is null, the cell shows 0.
                        if (item.SpecProps == null)
                        {
                            warehouseStock = GetStockByWH(stocks, AppCache.WareHouseList[j].WareHouseId, null);
                            stockSum += warehouseStock;
                            grdProduct.Rows[i].Cells[8 + j].ReadOnly = false;
                        }
                        else
                        {
                            List<string> dictProps = Utility.TileSaleProps(item, 1);
                            List<string> strProps = Utility.TileSaleProps(item, 0);
                            if (dictProps != null)
                            {
                                for (int jj = 0; jj < dictProps.Count; jj++)
                                {
                                    double skuValue = GetStockByWH(stocks, AppCache.WareHouseList[j].WareHouseId, dictProps[jj]);
                                    warehouseStock += skuValue;
                                    tooltips.AppendLine(string.Format("{0} ({1}{2})", strProps[jj], skuValue, item.Unit));
                                }
                                stockSum += warehouseStock;
                            }
                        }
                    }
                    // Writing Value here does not mark the row as changed, because the
                    // CellValueChanged handler stays detached until this bind has finished.
                    grdProduct.Rows[i].Cells[8 + j].Value = warehouseStock;
                    if (tooltips.Length > 0)
                    {
                        grdProduct.Rows[i].Cells[8 + j].ToolTipText = tooltips.ToString();
                    }
                }
                item.CurrStock = stockSum;
                // Column 7 is the hidden total column. The export reads it back for products
                // without variants.
                grdProduct.Rows[i].Cells[7].Value = stockSum;
            }

            // Component products are not grid rows, so their cached stock and cost are recomputed
            // from the same stock list in a separate pass over the whole product cache.
            foreach (Product item in AppCache.ProductList)
            {
                if (item.IsComponent == 1 && item.ComponentList != null)
                {
                    Main.SumComponentsStock(item, list);
                    if (weightedAverageCost)
                    {
                        Main.ComponentDynamicCost(item);//计算组装商品成本 
                    }
                }
            }
        }

        /// <summary>
        /// 查找某商品的库存数据
        /// </summary>
        /// <param name="list">库存数据列表</param>
        /// <param name="itemid">商品ID</param>
        /// <returns>该商品的库存数据</returns>
        private List<Stock> FindItemStocks(List<Stock> list, int itemid)
        {
            // A linear filter by ItemId. A product with no entries gets an empty list, which
            // GetStockByWH reads as 0 for every warehouse.
            List<Stock> findstocks = new List<Stock>();
            foreach (Stock s in list)
            {
                if (itemid == s.ItemId)
                {
                    findstocks.Add(s);
                }
            }
            return findstocks;
        }

        /// <summary>
        /// 读取最后盘点时间
        /// </summary>
        private void GetStocktakeTimes()
        {
            // This local variable has the same name as the requestListWorker field and shadows it,
            // so this worker is never stored. LoadProductData's busy check does not see it, and
            // FormClosed cannot cancel it.
            BackgroundWorker requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestTimesWorker_DoWork);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestTimesWorker_RunWorkerCompleted);
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.RunWorkerAsync();
        }

        // 请求库存数据线程工作方法
        private void requestTimesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same request pattern as the stock worker, asking the stock service for the last
            // stocktake date of each item. No cancel check is made here.
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection param = new System.Collections.Specialized.NameValueCollection();
            param.Add("service", "StockService");
            param.Add("action", "GetLastCheckedTimes");
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), param);
            result.Status = client.StatusCode;
            client = null;
            e.Result = result;
        }

        // 请求库存数据线程完成后触发的方法
        private void requestTimesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;	// API错误信息对象
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    // The reply is plain text, not JSON. Entries are separated by ';', and each
                    // entry is an item id and a date in "yy-M-d" form separated by ','. Entries
                    // that do not split into exactly two parts are skipped, and a later entry for
                    // the same item overwrites an earlier one. An empty body yields an empty map,
                    // and BindTimes then changes nothing.
                    Dictionary<int, DateTime> list = new Dictionary<int, DateTime>();
                    if (!string.IsNullOrEmpty(result.Text))
                    {
                        string[] texts = result.Text.Split(';');
                        foreach (string s in texts)
                        {
                            string[] nodes = s.Split(',');
                            if (nodes.Length == 2)
                            {
                                // int.Parse and DateTime.ParseExact throw on malformed text. The
                                // "yy-M-d" pattern also accepts one-digit months and days.
                                list[int.Parse(nodes[0])] = DateTime.ParseExact(nodes[1], "yy-M-d", null);
                            }
                        }
                    }

                    BindTimes(list);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
            btnRefresh.Enabled = true;
            Utility.CancelWait(this);
        }

        /// <summary>
        /// For each row whose product id is in the map, writes the date as yyyy-MM-dd, colours it
        /// blue when it is recent, and raises lastDate when this date text sorts after it. lastDate
        /// is never lowered here, so it holds the newest date seen since the form opened.
        /// </summary>
        private void BindTimes(Dictionary<int, DateTime> lastCheckedTimes)
        {
            for (int i = 0; i < grdProduct.Rows.Count; i++)
            {
                Product item = (Product)grdProduct.Rows[i].Tag;
                if (lastCheckedTimes.ContainsKey(item.ItemId))
                {
                    string checkedDate = lastCheckedTimes[item.ItemId].ToString("yyyy-MM-dd");
                    grdProduct.Rows[i].Cells["colCheckedTime"].Value = checkedDate;
                    // A date exactly 7.0 days before AppCache.SystemTime is still blue, and 7.5
                    // days is not. A date after SystemTime gives a negative delta and is blue as
                    // well.
                    TimeSpan delta = AppCache.SystemTime - lastCheckedTimes[item.ItemId];
                    if (delta.TotalDays <= 7)
                    {
                        grdProduct.Rows[i].Cells["colCheckedTime"].Style.ForeColor = Color.Blue;
                    }
                    if (checkedDate.CompareTo(lastDate) > 0)
                        lastDate = checkedDate;
                }
            }
        }

        /// <summary>
        /// 绘制行标题
        /// </summary>
        private void grdProduct_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Draws the 1-based row number at a fixed offset of 12 by 5 pixels inside the row
            // bounds, after the row has been painted; row index 0 shows "1". The row style's font
            // is used when it is set, otherwise the grid's default font.
            using (SolidBrush rowIndexPen = new SolidBrush(Color.Black))
            {
                //自定义行标头
                string RowNum = e.RowIndex.ToString();
                int RowNumInt = 0;
                RowNumInt = Convert.ToInt32(RowNum) + 1;
                RowNum = RowNumInt.ToString();
                e.Graphics.DrawString(RowNum, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, rowIndexPen, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }

        /// <summary>
        /// 单元格数据已经被改变就保存修改后的值 
        /// 使用CellValueChanged事件不能用户不能连续编辑
        /// </summary>
        private void grdProduct_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header events carry row index -1 and are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }
            Utility.WriteLine("grdProduct_CellValueChanged,col:" + e.ColumnIndex);
            // For the status column: checking it paints the row green-yellow, but only if no
            // warehouse cell in the row has error text; unchecking paints the row white. This
            // handler itself sets colStatus to true at the end of a valid numeric edit, which
            // raises the event again and colours the row through this branch.
            if (e.ColumnIndex == grdProduct.Columns.Count - 2)
            {
                if (grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null && ((bool)grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex].Value))
                {
                    if (CheckRowData(grdProduct.Rows[e.RowIndex]))
                    {
                        grdProduct.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.GreenYellow;
                    }
                }
                else
                {
                    grdProduct.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.White;
                }
            }
            // Only editable warehouse cells (columns 8 to Count - 3 that are not read-only) are
            // validated, and null or "loading.." values are ignored. An empty value becomes 0,
            // which raises this event once more and then passes the pattern. The pattern accepts
            // an optional sign, digits, and at most one decimal point followed by digits: "12",
            // "-3" and ".5" pass, while "1.", "1,000" and "1e3" get the error text and keep the
            // row out of saving.
            if (e.ColumnIndex >= 8 && e.ColumnIndex <= grdProduct.Columns.Count - 3
                && !grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
            {
                DataGridViewCell cell = grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (cell.Value == null || cell.Value.ToString().Equals("loading.."))
                {
                    return;
                }
                if (cell.Value.ToString().Length <= 0)
                {
                    cell.Value = 0;
                    return;
                }
                Regex r = new Regex("^([+-]?)[0-9]*\\.?[0-9]+$");
                if (!r.IsMatch(cell.Value.ToString()))
                {
                    cell.ErrorText = "格式错误";
                    return;
                }
                cell.ErrorText = string.Empty;
                cell.Tag = cell.Value;
                // Marks the row as counted and enables Save. FormClosing treats Save's enabled
                // state as the unsaved-data flag.
                grdProduct.Rows[e.RowIndex].Cells["colStatus"].Value = true;
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// A row can be saved only when none of its warehouse cells carries error text.
        /// btnSave_Click skips failing rows entirely, and the status handler does not colour them.
        /// </summary>
        private bool CheckRowData(DataGridViewRow row)
        {
            for (int i = 8; i <= grdProduct.Columns.Count - 3; i++)
            {
                if (row.Cells[i].ErrorText.Length > 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 单元格点击事件
        /// </summary>
        private void grdProduct_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only read-only warehouse cells open a dialog. After BindStocks those are the cells
            // of products with SKUs or spec props; before the stock request finishes, every
            // warehouse cell is still read-only. The column index minus 8 gives the warehouse's
            // position in AppCache.WareHouseList, and the cell Tag holds the quantities from an
            // earlier dialog, or null.
            if (e.RowIndex < 0 || e.RowIndex >= grdProduct.Rows.Count)
            {
                return;
            }
            if (e.ColumnIndex >= 8 && e.ColumnIndex <= grdProduct.Columns.Count - 3
                && grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
            {
                Product item = (Product)grdProduct.Rows[e.RowIndex].Tag;
                if (Utility.EnableSkuMode)
                {
                    ShowSkusDialog(item, AppCache.WareHouseList[e.ColumnIndex - 8].WareHouseId,
                         (Dictionary<string, double>)grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag, e.ColumnIndex);
                }
                else
                {
                    ShowPropsDialog(item, AppCache.WareHouseList[e.ColumnIndex - 8].WareHouseId,
                        (Dictionary<string, double>)grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag, e.ColumnIndex);
                }
            }
        }

        /// <summary>
        /// 弹出规格属性选择配置对话框
        /// </summary>
        /// <param name="product">产品对象</param>
        private void ShowPropsDialog(Product product, int whId, Dictionary<string, double> stocksData, int columnIndex)
        {
            if (product == null)
                return;

            Utility.ParseSaleProps(product);

            DlgSelectProps dialog = new DlgSelectProps(product, false);
            dialog.Title = product.Name;

            // The first time a cell is opened, the dialog is seeded from Product.StockDetail. Each
            // entry of this item in this warehouse is keyed by DlgSelectProps.ParseKeyFromProps,
            // and for duplicate keys the first quantity is kept. Later opens reuse the dictionary
            // stored in the cell Tag, so edits survive reopening the dialog.
            if (stocksData == null && product.StockDetail != null)
            {
                stocksData = new Dictionary<string, double>();
                foreach (Stock s in product.StockDetail)
                {
                    if (s.ItemId == product.ItemId
                        && s.WareHouseId == whId)
                    {
                        List<Prop> props = Prop.ParseXml(s.SpecProps);
                        string key = DlgSelectProps.ParseKeyFromProps(props);
                        if (!stocksData.ContainsKey(key))
                            stocksData.Add(key, s.EndNum);
                    }
                }
            }

            // The dialog receives the current quantities, the warehouse, the product cost as
            // price, a hidden-price flag under check 1901 and an inbound IO type.
            dialog.Result = stocksData;
            dialog.WareHouseId = whId;
            dialog.Price = product.Cost;
            dialog.HiddenPrice = Utility.CheckOperation(1901);
            dialog.IoType = StorageIO.STORAGE_IN;

            // On OK the cell shows the dialog total, keeps the per-variant quantities in Tag for
            // saving, and lists the positive variants in its tooltip; the row is then flagged and
            // Save enabled. Cancel leaves the cell unchanged.
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                grdProduct.CurrentRow.Cells[columnIndex].Value = dialog.Total;
                grdProduct.CurrentRow.Cells[columnIndex].Tag = dialog.Result; // props
                grdProduct.CurrentRow.Cells[columnIndex].ToolTipText = BuildSalePropsText(dialog.Result, product.Unit);
                grdProduct.CurrentRow.Cells["colStatus"].Value = true;
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// 弹出Sku选择配置对话框
        /// </summary>
        /// <param name="product">产品对象</param>
        private void ShowSkusDialog(Product product, int whId, Dictionary<string, double> stocksData, int columnIndex)
        {
            if (product == null)
                return;

            // A product without a SKU list gets no dialog.
            if (product.SkuItems == null)
                return;

            DlgSelectSkus dialog = new DlgSelectSkus(product, false);
            dialog.Title = product.Name;

            // 将库存的两重字典转成三重字典
            Dictionary<string, double[]> newDict = new Dictionary<string, double[]>();
            // The dialog expects each SKU code mapped to a pair: the quantity goes first and
            // int.MinValue fills the second slot. Values from an earlier dialog in the cell Tag
            // take priority over Product.StockDetail. From the stock detail, only entries in this
            // warehouse that have a SKU code are taken, and a later entry for the same code
            // overwrites an earlier one.
            if (stocksData != null)
            {
                foreach (string key in stocksData.Keys)
                {
                    newDict[key] = new double[] { stocksData[key], int.MinValue };
                }
            }
            else if (product.StockDetail != null)
            {
                foreach (Stock s in product.StockDetail)
                {
                    if (!string.IsNullOrEmpty(s.SkuCode) && s.WareHouseId == whId)
                    {
                        newDict[s.SkuCode] = new double[] { s.EndNum, int.MinValue };
                    }
                }
            }

            dialog.Result = newDict;
            dialog.IoType = StorageIO.STORAGE_IN;
            dialog.WareHouseId = whId;
            dialog.PriceType = 0;
            dialog.HiddenPrice = Utility.CheckOperation(1901);

            // On OK, only the first element of each pair is stored in the cell Tag. That is the
            // same code-to-quantity form ShowPropsDialog stores, so btnSave_Click handles both
            // modes alike. Tooltip lines are written only for codes found in the product's SKU
            // list.
            if (dialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                grdProduct.CurrentRow.Cells[columnIndex].Value = dialog.TotalNum;
                Dictionary<string, double> props = new Dictionary<string, double>();
                foreach (string key in dialog.Result.Keys)
                {
                    props[key] = dialog.Result[key][0];
                }
                grdProduct.CurrentRow.Cells[columnIndex].Tag = props;
                StringBuilder tooltips = new StringBuilder();
                foreach (string key in dialog.Result.Keys)
                {
                    SkuItem skuItem = AppCache.FindSkuItem(product.SkuItems, key);
                    if (skuItem != null)
                    {
                        tooltips.AppendLine(string.Format("{0} ({1}{2})", skuItem.SkuName, dialog.Result[key][0], product.Unit));
                    }
                }
                grdProduct.CurrentRow.Cells[columnIndex].ToolTipText = tooltips.ToString();
                grdProduct.CurrentRow.Cells["colStatus"].Value = true;
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// Returns this product's stock entries in one warehouse from StockDetail, or an empty list
        /// when no detail has been bound yet.
        /// </summary>
        private List<Stock> GetOldStockDetail(Product product, int wareHouseId)
        {
            List<Stock> list = new List<Stock>();
            if (product.StockDetail == null)
            {
                return list;
            }
            foreach (Stock stock in product.StockDetail)
            {
                if (stock.ItemId == product.ItemId && stock.WareHouseId == wareHouseId)
                {
                    list.Add(stock);
                }
            }
            return list;
        }

        /// <summary>
        /// Lists each positive quantity on its own line as "name (quantity unit)". The pattern
        /// removes every "name=" prefix and every double quote from the key, and then commas become
        /// underscores. For a key such as color="red",size="L" with quantity 2 and unit pcs, the
        /// line reads red_L (2pcs). Zero and negative entries are left out.
        /// </summary>
        public static string BuildSalePropsText(Dictionary<string, double> props, string unit)
        {
            StringBuilder tip = new StringBuilder();
            foreach (string key in props.Keys)
            {
                if (props[key] <= 0)
                    continue;
                Regex r = new Regex("([^=,]+)=|\"");
                tip.AppendLine(string.Format("{0} ({1}{2})", r.Replace(key, string.Empty).Replace(",", "_"), props[key], unit));
            }
            return tip.ToString();
        }

        #endregion
        #endregion

        #region 分类树事件响应处理
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 1;
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 0;
        }

        /// <summary>
        /// Selecting a node also expands it. The grid is rebuilt from the cached products only when
        /// the category actually changes, so reselecting the current node does nothing more. The
        /// node Tag must be an int, as bindCategoryList sets it.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Utility.WriteLine(e.Node.Text + " is selected");
            if (!e.Node.IsExpanded)
            {
                e.Node.Expand();
            }
            int currCategoryId = (int)e.Node.Tag;
            if (currCategoryId != categoryId)
            {
                categoryId = currCategoryId;
                BindList();
            }
        }
        #endregion

        #region 事件相应处理

        #region 工具栏
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Close runs FormClosing, which may cancel the close when data is unsaved or an import
            // is still running.
            Close();
        }

        private void FrmStocktake_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only the stock worker is asked to cancel. Its completion handler, like the others,
            // returns early once the form is disposed.
            if (requestStockWorker != null && requestStockWorker.IsBusy)
            {
                requestStockWorker.CancelAsync();  //发送取消异步请求的消息 
            }
            parent.ShowLastForm();
        }


        private void FrmStocktake_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A running import is checked first and gets its own question about leaving during the
            // upload. Otherwise an enabled Save button is taken to mean unsaved edits. Answering
            // no sets e.Cancel and keeps the form open.
            if (importingStocks)
            {
                if (!Utility.ShowConfirmDialog("正在导入库存(最长需等待10分钟)，确认退出吗？"))
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                if (btnSave.Enabled && !Utility.ShowConfirmDialog("有数据尚未保存，确认退出盘点吗？"))
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Refresh does not request the product list again. BindProductList rebuilds the rows
            // from the cache and BindList requests stocks and dates again, so any unsaved counts
            // are discarded.
            isRefresh = true;
            BindProductList();
        }

        private void btnSearch_Click(object sender, EventArgs e)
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
                // The keyword is lower-cased once here; findProduct lower-cases each product field
                // before comparing.
                if (!findProduct(dlgSearch.Result.ToLower()))
                {
                    MessageBox.Show("没找到符合条件的产品");
                }
            }
        }

        /// <summary>
        /// 查找产品资料
        /// </summary>
        /// <param name="keyword">关键字</param>
        private bool findProduct(string keyword)
        {
            // Filters the grid in place: every row is shown or hidden depending on whether its
            // product matches. Name, code, model and brand match by substring, the barcode through
            // Utility.MatchBarcode, and the shelf only by exact equality; if the product does not
            // match, its SKUs are tried the same way. Hidden rows stay hidden until BindList
            // rebuilds the grid, and row sync and export skip them. The method returns true when
            // at least one row matched.
            bool find = false;
            if (AppCache.ProductList != null)
            {
                for (int i = 0; i < grdProduct.Rows.Count; i++)
                {
                    bool match = false;
                    Product product = grdProduct.Rows[i].Tag as Product;
                    if (product != null)
                    {
                        if (product.Name.ToLower().IndexOf(keyword) >= 0
                                || product.Code.ToLower().IndexOf(keyword) >= 0
                                || product.Model.ToLower().IndexOf(keyword) >= 0
                                || product.Brand.ToLower().IndexOf(keyword) >= 0
                                || Utility.MatchBarcode(product.Barcode.ToLower(), keyword)
                                || product.Shelf.ToLower().Equals(keyword))
                        {
                            match = true;
                            find = true;
                        }
                    }
                    if (!match && product.SkuItems != null)
                    {
                        foreach (Evmenia.DranoNo.DataProviders.Entities.SkuItem sku in product.SkuItems)
                        {
                            if (sku.SkuCode.ToLower().IndexOf(keyword) >= 0
                                || sku.SkuName.ToLower().IndexOf(keyword) >= 0
                                || Utility.MatchBarcode(sku.Barcode.ToLower(), keyword)
                                || (sku.Shelf != null && sku.Shelf.ToLower().Equals(keyword)))
                            {
                                match = true;
                                find = true;
                                break;
                            }
                        }
                    }
                    grdProduct.Rows[i].Visible = match;
                }
                // Selection is cleared, so no hidden row stays selected.
                grdProduct.ClearSelection();
            }
            return find;
        }

        /// <summary>
        /// 保存盘点的增益数量
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Each warehouse cell with variant changes gets one group number, shared by all of its
            // detail lines. The counter runs across all rows and warehouses, so numbers are unique
            // within one save.
            int group = 0;
            // One stock form per warehouse id, created by CreateStockForm the first time a change
            // in that warehouse is found.
            Dictionary<int, StockForm> stockForms = new Dictionary<int, StockForm>();
            for (int i = 0; i < grdProduct.Rows.Count; i++)
            {
                if (CheckRowData(grdProduct.Rows[i]))
                {
                    Product item = (Product)grdProduct.Rows[i].Tag;
                    //检测每一个格的数据是否被修改过
                    for (int j = 8; j <= grdProduct.ColumnCount - 3; j++)
                    {
                        DataGridViewCell cell = grdProduct.Rows[i].Cells[j];
                        // Cells are scanned left to right, and a null or "loading.." value stops
                        // the scan for the rest of this row.
                        if (cell.Value == null || cell.Value.ToString().Equals("loading.."))
                        {
                            break;
                        }
                        int currWareHouseId = AppCache.WareHouseList[j - 8].WareHouseId;
                        // Read-only cells belong to variant products. Their new quantities come
                        // from the cell Tag, which is an empty map when the dialog was never used,
                        // so nothing is saved for them in that case. Each key is compared with the
                        // stock before the change and counts as changed when it differs by more
                        // than 1e-6. Keys that exist only in the old stock are not compared.
                        if (cell.ReadOnly)
                        {
                            Dictionary<string, double> newStock = new Dictionary<string, double>();
                            if (cell.Tag != null)
                            {
                                newStock = cell.Tag as Dictionary<string, double>;
                            }
                            Dictionary<string, double> oldStock = GetStockBeforeChange(cell.RowIndex, currWareHouseId);
                            Dictionary<string, double> diffStock = new Dictionary<string, double>();
                            foreach (string sku in newStock.Keys)
                            {
                                double oldValue = 0;
                                if (oldStock.ContainsKey(sku))
                                {
                                    oldValue = oldStock[sku];
                                }
                                if (Math.Abs(newStock[sku] - oldValue) > 0.000001)
                                {
                                    diffStock.Add(sku, newStock[sku]);
                                }
                            }
                            if (diffStock.Count > 0)
                            {
                                CreateStockForm(stockForms, currWareHouseId);
                                foreach (string sku in diffStock.Keys)
                                {
                                    // Each detail line carries the counted quantity as Num and the
                                    // previous stock as StockNum, not the difference between them.
                                    // In SKU mode the price is the SKU's cost, found by code;
                                    // otherwise the key is turned back into spec prop XML and the
                                    // product cost is used. Example: old 10, counted 12 and price
                                    // 5 give Num 12, StockNum 10 and Money 60.
                                    StockFormDetail sfd = new StockFormDetail();
                                    sfd.ItemId = item.ItemId;
                                    sfd.ItemName = item.Name;

                                    if (Utility.EnableSkuMode)
                                    {
                                        sfd.SkuCode = sku;
                                        SkuItem skuItem = AppCache.FindSkuItem(item.SkuItems, sfd.SkuCode);
                                        sfd.Price = skuItem.Cost;
                                    }
                                    else
                                    {
                                        sfd.SpecProps = Prop.ToXml(DlgSelectProps.ParsePropFromString(sku));
                                        sfd.Price = item.Cost;
                                    }

                                    sfd.Num = diffStock[sku];
                                    if (oldStock.ContainsKey(sku))
                                    {
                                        sfd.StockNum = oldStock[sku];
                                    }
                                    else
                                    {
                                        sfd.StockNum = 0;
                                    }
                                    // Variant lines round the amount to 6 decimals and record no
                                    // discount (rate 1, value 0), so the discounted price and
                                    // amount equal the plain ones.
                                    sfd.Money = Math.Round(sfd.Num * sfd.Price, 6); //金额计算
                                    sfd.DiscountValue = 0;
                                    sfd.DiscountRate = 1;
                                    sfd.DiscountPrice = sfd.Price;
                                    sfd.DiscountMoney = sfd.Money;
                                    sfd.Group = group;
                                    stockForms[currWareHouseId].Items.Add(sfd);
                                }
                                group++;
                            }
                        }
                        else
                        {
                            // An editable cell is compared with the product's plain stock in that
                            // warehouse. For example, a typed 7 against a stored 7.0000001 counts
                            // as no change, because the difference stays under 1e-6. Plain lines
                            // round Money to 2 decimals and leave the discount and group fields at
                            // their defaults.
                            double oldStock = GetStockByWH(item.StockDetail, currWareHouseId, null);
                            if (Math.Abs(Utility.ParseDouble(cell.Value.ToString()) - oldStock) > 0.000001)
                            {
                                //生成单据
                                CreateStockForm(stockForms, currWareHouseId);
                                StockFormDetail sfd = new StockFormDetail();
                                sfd.ItemId = item.ItemId;
                                sfd.ItemName = item.Name;
                                sfd.Num = Utility.ParseDouble(cell.Value.ToString());
                                sfd.StockNum = oldStock;
                                sfd.Price = item.Cost;
                                sfd.Money = Math.Round(sfd.Num * sfd.Price, 2); //金额计算
                                stockForms[currWareHouseId].Items.Add(sfd);
                            }
                        }
                    }
                }
            }
            // FrmStockAdjust receives the forms and is shown modally, and only its OK result
            // counts as saved. After OK the grid is rebuilt and stocks are fetched again, so the
            // new quantities become the baseline. If nothing differs, no form is created and the
            // user is told that nothing needs saving.
            if (stockForms.Count > 0)
            {
                //显示单据明细
                FrmStockAdjust dialog = new FrmStockAdjust(stockForms);
                DialogResult d = dialog.ShowDialog(this);
                if (d.Equals(DialogResult.OK))
                {
                    MessageBox.Show("盘点保存完毕");
                    BindProductList();
                    btnSave.Enabled = false;
                }
            }
            else
            {
                MessageBox.Show("没有修改数据，无需保存");
            }
        }

        /// <summary>
        /// Adds a stock form for the warehouse only when none exists yet, so later calls for the
        /// same warehouse add nothing. The code is the name of FormType.IA followed by the system
        /// time as yyyyMM. Trade type and IO type are both set to 1, the target is the given
        /// warehouse, and operator and organ come from the login ticket.
        /// </summary>
        private static void CreateStockForm(Dictionary<int,StockForm> stockForms, int wareHouseId)
        {
            if (!stockForms.ContainsKey(wareHouseId))
            {
                StockForm stockForm = new StockForm();
                stockForm.Code = FormType.IA.ToString() + AppCache.SystemTime.ToString("yyyyMM");
                stockForm.SBCID = (int)FormType.IA;
                stockForm.SBCName = EnumCollection.GetFormTypeName(FormType.IA);
                stockForm.OrganId = Utility.Ticket.OrganId;
                stockForm.TradeType = 1;
                stockForm.IOType = 1;
                stockForm.TargetWAID = wareHouseId;
                stockForm.OperatorId = Utility.Ticket.UserId;
                stockForm.Items = new List<StockFormDetail>();
                stockForms.Add(wareHouseId, stockForm);
            }
        }

        /// <summary>
        /// Rebuilds the per-variant quantities from before editing, using Product.StockDetail for
        /// one warehouse and keying them as the dialogs do: SKU code in SKU mode, otherwise the key
        /// from ParseKeyFromProps. Products with neither SpecProps nor SKUs give an empty map.
        /// Entries with an empty key are skipped, and later duplicates overwrite earlier ones.
        /// </summary>
        private Dictionary<string, double> GetStockBeforeChange(int rowIndex, int wareHouseId)
        {
            Dictionary<string, double> oldStock = new Dictionary<string, double>();
            Product product = (Product)grdProduct.Rows[rowIndex].Tag;
            if (product.SpecProps != null || product.SkuItems != null)
            {
                List<Stock> stocks = GetOldStockDetail(product, wareHouseId);
                foreach (Stock stock in stocks)
                {
                    string prop = null;
                    if (Utility.EnableSkuMode)
                        prop = stock.SkuCode;
                    else
                        prop = DlgSelectProps.ParseKeyFromProps(Prop.ParseXml(stock.SpecProps));
                    if (!string.IsNullOrEmpty(prop))
                        oldStock[prop] = stock.EndNum;
                }
            }
            return oldStock;
        }

        /// <summary>
        /// 打开帮助地址
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory.example/help/adjust.htm");
        }

        /// <summary>
        /// The hidden menu item carries the Ctrl+F shortcut set in the designer and forwards to the
        /// search handler.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            btnSearch_Click(btnSearch, e);
        }
        #endregion

        #region 从Excel中导入盘点数据
        private void itemFromExcel_Click(object sender, EventArgs e)
        {
            ImportFromExcel();
        }

        private void menuItemPDJ_Click(object sender, EventArgs e)
        {
            ImportFromPDJ();
        }

        // 从Excel中导入盘点数据
        public void ImportFromExcel()
        {
            // The Excel import maps three fields: the required product code, an optional SKU code
            // or spec props depending on the mode, and the required quantity; the template link
            // depends on the same mode. ImportItems is cleared before the modal dialog opens, and
            // the dialog reports through the three handlers attached here.
            DlgImportExcel dialog = new DlgImportExcel();
            if (Utility.EnableSkuMode)
                dialog.TemplateUrl = Utility.HelpPortal + "stock_sku_template.xlsx";
            else
                dialog.TemplateUrl = Utility.HelpPortal + "stock_template.xlsx";
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("Code", "产品编码", true));
            if (Utility.EnableSkuMode)
            {
                dialog.DestFields.Add(new ImportField("SkuCode", "Sku编码", false));
            }
            else
            {
                dialog.DestFields.Add(new ImportField("SpecProps", "规格属性", false));
            }
            dialog.DestFields.Add(new ImportField("Num", "数量", true));
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialog_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialog_OnImport);
            dialog.OnImportCompleted += new DlgImportExcel.OnImportCompletedEventHandler(dialog_OnImportCompleted);
            ImportItems.Clear();
            dialog.ShowDialog();
            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
}

/// <summary>
/// After the import, the collected items go to a second dialog that asks for the target warehouse
/// and whether to clear old stock. Cancelling that dialog drops the items. Choosing to clear asks
/// once more, and declining returns without uploading, while the items stay in ImportItems until
/// the next import clears them.
/// </summary>
void dialog_OnImportCompleted(object sender, ImportCompletedEventArgs e)
{
            if (ImportItems != null && ImportItems.Count > 0)
            {
                int wareHouseId = 0;
                bool clear = false;
                DlgImportStockTo dialog = new DlgImportStockTo();
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    wareHouseId = dialog.WareHouseId;
                    clear = dialog.ClearOldStocks;
                }
                else
                {
                    ImportItems.Clear();
                    return;
                }
                if (clear && !Utility.ShowConfirmDialog("继续将先清除该仓库原有库存，并导入新的数据？"))
                {
                    return;
                }
                SubmitImportItems(ImportItems, wareHouseId, clear);
            }
}

void dialog_OnRowValidate(DataGridView sender, System.Windows.Forms.DataGridViewRowEventArgs e)
{
            // Checks each cell whose column Tag names a target field. An error writes text on the
            // cell and on the row and sets the error background. A continue inside the switch
            // moves on to the next column and skips the remaining checks for this one.
            DataGridView grid = sender;

            // Validate the Code entries in the row that has changed.
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (grid.Columns[i].Tag != null)
                {
                    string value = e.Row.Cells[i].Value.ToString().Trim();
                    switch (grid.Columns[i].Tag.ToString())
                    {
                        case "Code":
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            // The code must be non-empty and found by
                            // AppCache.GetSolidProductByCode. In SKU mode the SKU column is
                            // checked in its own case. Otherwise a product with spec props
                            // requires the next column (i + 1) to hold its properties, so this
                            // assumes the spec props column comes right after the code.
                            Product p = AppCache.GetSolidProductByCode(value);
                            if (p == null)
                            {
                                e.Row.Cells[i].ErrorText = string.Format("未找到编码为{0}的产品", value);
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            if (Utility.EnableSkuMode)
                                continue;
                            if (p.SpecProps != null)
                            {
                                List<CustomProperty> columns = Utility.ParseSalePropsXml(p.SpecProps, true);
                                if (e.Row.Cells[i+1].Value.ToString().Trim().Length <= 0)
                                {
                                    e.Row.Cells[i+1].ErrorText = string.Format("规格属性不能为空，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(columns));
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    continue;
                                }
                                // Properties are comma-separated pairs written as name=value or
                                // name:value, for example color=red,size:L. A pair that does not
                                // split into exactly two parts on either separator stops the check
                                // with a format error. Otherwise the name must match a property
                                // that has options, and the value must equal one option's text, or
                                // the row gets the no-such-property error. Empty pairs from stray
                                // commas are skipped.
                                string[] propValues = e.Row.Cells[i + 1].Value.ToString().Trim().Split(',');
                                foreach (string pv in propValues)
                                {
                                    if (pv.Length > 0)
                                    {
                                        string[] name_values = pv.Split('=');
                                        if (name_values.Length != 2)
                                        {
                                            name_values = pv.Split(':');
                                        }
                                        if (name_values.Length != 2)
                                        {
                                            e.Row.Cells[i+1].ErrorText = string.Format("规格属性格式有误，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(columns));
                                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                            break;
                                        }
                                        string name = name_values[0];
                                        bool match = false;
                                        foreach (CustomProperty column in columns)
                                        {
                                            if (column.Options.Count > 0 && column.Name.Equals(name))
                                            {
                                                foreach (Option option in column.Options)
                                                {
                                                    if (option.Text.Equals(name_values[1]))
                                                    {
                                                        match = true;
                                                        break;
                                                    }
                                                }
                                                if (match)
                                                    break;
                                            }
                                        }
                                        if (!match)
                                        {
                                            e.Row.Cells[i+1].ErrorText = string.Format("本产品不存在此规格属性，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(columns));
                                            e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                            e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                        }
                                    }
                                }
                            }
                            break;
                        // An empty SKU code is an error only when the product in the previous
                        // column (i - 1) has SKUs. An unknown product is left to the code check,
                        // and a non-empty code must exist in the product's SKU list.
                        case "SkuCode":
                            if (value.Length <= 0)
                            {
                                Product p1 = AppCache.GetSolidProductByCode(e.Row.Cells[i - 1].Value.ToString().Trim());
                                if (p1 != null && p1.SkuItems != null && p1.SkuItems.Count > 0)
                                {
                                    e.Row.Cells[i].ErrorText = "数据不能为空";
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                                continue;
                            }
                            Product p2 = AppCache.GetSolidProductByCode(e.Row.Cells[i - 1].Value.ToString().Trim());
                            if (p2 == null)
                            {
                                continue;
                            }
                            SkuItem sku = AppCache.FindSkuItem(p2.SkuItems, value);
                            if (sku == null)
                            {
                                e.Row.Cells[i].ErrorText = string.Format("SKU编码\"{0}\"不存在", value);
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                        // Quantities must match the shared "num" pattern of FormatTextBox. A
                        // mismatch uses the milder row text but the same error colour.
                        case "Num":
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            Regex r = new Regex(FormatTextBox.matchExpSet["num"]);
                            if (!r.IsMatch(value))
                            {
                                e.Row.Cells[i].ErrorText = "格式错误";
                                e.Row.ErrorText = "本行数据有错误";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                    }
                }
            }
}

/// <summary>
/// Turns one validated row into a Stock entry. Rows whose "Error" field is "1" are refused, and the
/// product is looked up by code with AppCache.GetProductByCode. The entry carries the item id, then
/// either the SKU code (null when empty) or the full spec props built by
/// FrmTakeOut.BuildFullSpecProp, and the counted quantity. An empty quantity leaves EndNum at its
/// default, and SubmitImportItems sets the warehouse later.
/// </summary>
void dialog_OnImport(BackgroundWorker sender, ImportEventArgs e)
{
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "本行数据有严重错误，将不会被导入";
                return;
            }
            Stock stock = new Stock();
            // 指定工作表导入
            string code = DlgImportExcel.GetCellData(e.DataRow, "Code");
            Product product = AppCache.GetProductByCode(code);
            if (product != null)
            {
                stock.ItemId = product.ItemId;
                if (Utility.EnableSkuMode)
                {
                    string sku = DlgImportExcel.GetCellData(e.DataRow, "SkuCode");
                    if (!string.IsNullOrEmpty(sku))
                    {
                        stock.SkuCode = sku;
                    }
                    else
                    {
                        stock.SkuCode = null;
                    }
                }
                else
                {
                    stock.SpecProps = FrmTakeOut.BuildFullSpecProp(DlgImportExcel.GetCellData(e.DataRow, "SpecProps"));
                }
                string value = DlgImportExcel.GetCellData(e.DataRow, "Num");
                if (value.Length > 0)
                {
                    stock.EndNum = Utility.ParseDouble(value);
                }
                ImportItems.Add(stock);
                e.IsError = false;
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = string.Format("编码为：{0}的产品不存在", code);
            }
}
        #endregion

        #region 从盘点机导入盘点数据
        /// <summary>
        /// The scanner import follows the same flow as the Excel import, but its rows hold only a
        /// barcode and a quantity. MinColumnCount 2 lets a sheet with just these two columns pass.
        /// Both imports share ImportItems and SubmitImportItems.
        /// </summary>
        public void ImportFromPDJ()
        {
            DlgImportExcel dialog = new DlgImportExcel();
            dialog.TemplateUrl = Utility.HelpPortal + "stock_pdj_template.xlsx";
            dialog.MinColumnCount = 2;// 模板兼容性处理
            dialog.DestFields = new List<ImportField>();
            dialog.DestFields.Add(new ImportField("Barcode", "条形码", true));
            dialog.DestFields.Add(new ImportField("Num", "数量", true));
            dialog.OnRowValidate += new DlgImportExcel.OnRowValidateEventHandler(dialogPDJ_OnRowValidate);
            dialog.OnImport += new DlgImportExcel.OnImportEventHandler(dialogPDJ_OnImport);
            dialog.OnImportCompleted += new DlgImportExcel.OnImportCompletedEventHandler(dialogPDJ_OnImportCompleted);
            ImportItems.Clear();
            dialog.ShowDialog();
            Utility.WriteLine("dialog.SuccessRows:" + dialog.SuccessRows);
        }
        // 導入數據時每行數據有效性校驗
        void dialogPDJ_OnRowValidate(DataGridView sender, System.Windows.Forms.DataGridViewRowEventArgs e)
        {
            DataGridView grid = sender;
            // Validate the Code entries in the row that has changed.
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (grid.Columns[i].Tag != null)
                {
                    string value = e.Row.Cells[i].Value.ToString().Trim();
                    switch (grid.Columns[i].Tag.ToString())
                    {
                        case "Barcode":
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            // The barcode must resolve through ScanProductBarcode to a product or
                            // SKU. The returned object is discarded here and looked up again in
                            // dialogPDJ_OnImport.
                            object itemBarcodeResult = ScanProductBarcode(value);
                            if (itemBarcodeResult == null)
                            {
                                e.Row.Cells[i].ErrorText = string.Format("未找到条码{0}对应的产品", value);
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            break;
                        case "Num":
                            if (value.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                continue;
                            }
                            Regex r = new Regex(FormatTextBox.matchExpSet["num"]);
                            if (!r.IsMatch(value))
                            {
                                e.Row.Cells[i].ErrorText = "格式错误";
                                e.Row.ErrorText = "本行数据有错误";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first match in cache order, as an object that is either a Product or a
        /// SkuItem, or null when nothing matches; products whose Enable is "0" are skipped. A
        /// product without SKUs and without spec props matches on its own barcode. In SKU mode, a
        /// product with SKUs matches on a SKU barcode. Products with spec props but no SKUs, or
        /// with SKUs outside SKU mode, never match.
        /// </summary>
        private object ScanProductBarcode(string barcode)
        {
            foreach (Product product in AppCache.ProductList)
            {
                if ("0".Equals(product.Enable))
                    continue;
                if (product.SkuItems == null && string.IsNullOrEmpty(product.SpecProps))
                {
                    if (!Utility.MatchBarcode(product.Barcode, barcode))
                        continue;
                    return product;
                }
                else if (product.SkuItems != null && Utility.EnableSkuMode)
                {
                    foreach (SkuItem sku in product.SkuItems)
                    {
                        if (Utility.MatchBarcode(sku.Barcode, barcode))
                        {
                            // The product's ItemId is written into the cached SkuItem, so the
                            // caller can build a stock entry from the SKU alone.
                            sku.ItemId = product.ItemId;
                            return sku;
                        }
                    }
                    continue;
                }
            }
            return null;
        }

        // 导入数据前最后一次校验
        void dialogPDJ_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "本行数据有严重错误，将不会被导入";
                return;
            }
            Stock stock = new Stock();
            // 指定工作表导入
            string barcode = DlgImportExcel.GetCellData(e.DataRow, "Barcode");
            object itemResult = ScanProductBarcode(barcode);
            if (itemResult != null)
            {
                // A product match gives a plain stock entry with only the item id, and a SKU match
                // also sets the SKU code. An unmatched barcode is reported as a row error and adds
                // nothing.
                if (itemResult is Product)
                {
                    Product product = itemResult as Product;
                    stock.ItemId = product.ItemId;
                }
                else
                {
                    SkuItem skuItem = itemResult as SkuItem;
                    stock.ItemId = skuItem.ItemId;
                    stock.SkuCode = skuItem.SkuCode;
                }
                string value = DlgImportExcel.GetCellData(e.DataRow, "Num");
                if (value.Length > 0)
                {
                    stock.EndNum = Utility.ParseDouble(value);
                }
                ImportItems.Add(stock);
                e.IsError = false;
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = string.Format("未找到条码{0}对应的产品", barcode);
            }
        }


        /// <summary>
        /// Same warehouse choice, clear confirmation and upload as the Excel import's completion
        /// handler.
        /// </summary>
        void dialogPDJ_OnImportCompleted(object sender, ImportCompletedEventArgs e)
        {
            if (ImportItems != null && ImportItems.Count > 0)
            {
                int wareHouseId = 0;
                bool clear = false;
                DlgImportStockTo dialog = new DlgImportStockTo();
                if (dialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    wareHouseId = dialog.WareHouseId;
                    clear = dialog.ClearOldStocks;
                }
                else
                {
                    ImportItems.Clear();
                    return;
                }
                if (clear && !Utility.ShowConfirmDialog("继续将先清除该仓库原有库存，并导入新的数据？"))
                {
                    return;
                }
                SubmitImportItems(ImportItems, wareHouseId, clear);
            }
        }
        #endregion

        private void SubmitImportItems(List<Evmenia.DranoNo.DataProviders.Entities.Stock> importItems, int whId, bool clearOldStocks)
        {
            // Shows a progress bar sized to the item count, disables the whole form, stamps the
            // chosen warehouse id on every item, and starts the upload worker with the items and
            // the clear flag in an object array. The form is re-enabled, and importingStocks
            // reset, only in the worker's completion handler.
            Utility.ShowProgressBar(this, importItems.Count, string.Format("正在上传库存数据，已完成{0}个...", 0));
            this.Enabled = false;
            foreach (Evmenia.DranoNo.DataProviders.Entities.Stock stock in importItems)
                stock.WareHouseId = whId;
            BackgroundWorker requestAddWorker = new BackgroundWorker();
            requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
            requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);
            requestAddWorker.WorkerReportsProgress = true;
            requestAddWorker.ProgressChanged += new ProgressChangedEventHandler(requestAddWorker_ProgressChanged);
            importingStocks = true;
            requestAddWorker.RunWorkerAsync(new object[] { importItems, clearOldStocks});
        }

        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] reqData = e.Argument as object[];
            List<Evmenia.DranoNo.DataProviders.Entities.Stock> importItems = reqData[0] as List<Evmenia.DranoNo.DataProviders.Entities.Stock>;
            bool clearOldStocks = (bool)reqData[1];

            // Items are split into blocks of at most 50. For example, 120 items give blocks of 50,
            // 50 and 20 starting at indices 0, 50 and 100. Lists of 50 or fewer are sent as the
            // original list without copying.
            List<List<Evmenia.DranoNo.DataProviders.Entities.Stock>> blocks = new List<List<Evmenia.DranoNo.DataProviders.Entities.Stock>>();
            if (importItems.Count <= 50)
            {
                blocks.Add(importItems);
            }
            else
            {
                for (int i = 0; i < importItems.Count; i += 50)
                {
                    int count = 50;
                    if (importItems.Count - i < 50)
                    {
                        count = importItems.Count - i;
                    }
                    List<Evmenia.DranoNo.DataProviders.Entities.Stock> part = new List<Evmenia.DranoNo.DataProviders.Entities.Stock>();
                    part.AddRange(importItems.GetRange(i, count));
                    blocks.Add(part);
                }
            }

            // The timeout is 600000 ms. Each block is serialized to JSON, GZip-compressed and
            // posted to the service address with "do.aspx" replaced by "ImportStocks.aspx".
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            client.Timeout = 600000; //请求超时设置为600秒
            int oldProcessValue = 0;
            string errorMessage = null;
            object[] result = new object[2] {0, null};
            foreach (List<Evmenia.DranoNo.DataProviders.Entities.Stock> block in blocks)
            {
                NameValueCollection param = new NameValueCollection();
                param.Add("StocksJson", GZipWrapper.Compress(JsonConvert.SerializeObject(block), Encoding.UTF8));
                param.Add("option", clearOldStocks? "1" : "0");
                ResponseResult response = new ResponseResult();
                response.Text = client.Post(Utility.GetHttpServerAddress().Replace("do.aspx", "ImportStocks.aspx"), param);
                response.Status = client.StatusCode;
                // The clear option goes only with the first block and is then reset, so later
                // blocks add to the warehouse instead of clearing what the earlier blocks just
                // imported.
                clearOldStocks = false;
                if (response.Status.Equals(HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(response.Text);
                    if (error == null)
                    {
                        // The reply text is read as the number of items accepted and added to a
                        // running total, which is reported as the progress value; blocks answering
                        // 50 and 48 report 50 and then 98. The first API or HTTP error stops the
                        // loop, and its message is returned together with the count reached so
                        // far.
                        oldProcessValue += Utility.ParseInt(response.Text);
                        BackgroundWorker worker = sender as BackgroundWorker;
                        worker.ReportProgress(oldProcessValue);
                    }
                    else
                    {
                        errorMessage = error.Message;
                        break;
                    }
                }
                else
                {
                    errorMessage = Utility.ParseError(response.Status).Message;
                    break;
                }
            }
            result[0] = oldProcessValue;
            result[1] = errorMessage;
            client = null;
            e.Result = result;
        }

        private void requestAddWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the cumulative item count here, not a percentage, which
            // matches the bar's maximum set to the item count.
            Utility.SetProgressBar(this, e.ProgressPercentage, string.Format("正在上传库存数据，已完成{0}个...", e.ProgressPercentage));
        }

        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            // The form is restored whether the upload failed or not. Only a null error message
            // counts as success, which rebinds the grid so the imported stock appears.
            importingStocks = false;
            Utility.CancelProgressBar(this);
            this.Enabled = true;
            object[] reqData = e.Result as object[];
            int successNum = (int)reqData[0];
            string errorMessage = reqData[1] as string;
            if (errorMessage == null)
            {
                MessageBox.Show("成功导入" + successNum + "个库存");
                BindProductList();
            }
            else
            {
                MessageBox.Show("导入失败：" + errorMessage);
            }
        }

        private void menuSyncRow_Click(object sender, EventArgs e)
        {
            // Saving first is offered when edits are pending. Choosing to save runs the save flow
            // and returns without syncing. Otherwise the distinct item ids of the visible rows
            // that have a selected cell are collected.
            if (btnSave.Enabled && Utility.ShowQuestionDialog("有数据尚未保存，是否先保存再同步？"))
            {
                btnSave_Click(sender, e);
                return;
            }
            if (grdProduct.SelectedCells.Count > 0)
            {
                List<int> items = new List<int>();
                for (int i=0; i<grdProduct.SelectedCells.Count; i++)
                {
                    int rowIndex = grdProduct.SelectedCells[i].RowIndex;
                    if (grdProduct.Rows[rowIndex].Visible)
                    {
                        Product product = grdProduct.Rows[rowIndex].Tag as Product;
                        if(!items.Contains(product.ItemId))
                            items.Add(product.ItemId);
                    }
                }
                if (items.Count > 0)
                {
                    // Every bundle product whose component list contains a selected item is added
                    // as well. A bundle that contains two selected items is added twice, because
                    // only the first list is deduplicated.
                    List<int> combios = new List<int>();
                    foreach (int itemId in items)
                    {
                        foreach (Product item in AppCache.ProductList)
                        {
                            if (item.IsComponent == 1 && item.ComponentList != null)
                            {
                                foreach (Evmenia.DranoNo.DataProviders.Entities.Component comp in item.ComponentList)
                                {
                                    if (comp.CompItemId == itemId)
                                    {
                                        combios.Add(item.ItemId);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    items.AddRange(combios);
                    // The sync form opens as a maximized MDI child with these ids preselected.
                    FrmSynctotaobao frmStockTo = new FrmSynctotaobao(parent);
                    frmStockTo.PreselectedItemIds = items;
                    frmStockTo.MdiParent = parent;
                    frmStockTo.Show();
                    frmStockTo.WindowState = FormWindowState.Maximized;
                }
            }
        }

        private void menuSyncNear_Click(object sender, EventArgs e)
        {
            // Selects exactly the rows whose checked-time cell equals lastDate, then runs the
            // selected-row sync. If no date has been loaded, lastDate is empty and matches every
            // row whose checked-time cell still holds the empty string from BindList.
            for (int i = 0; i < grdProduct.Rows.Count; i++)
            {
                if (lastDate.Equals(grdProduct.Rows[i].Cells["colCheckedTime"].Value))
                {
                    grdProduct.Rows[i].Selected = true;
                }
                else
                {
                    grdProduct.Rows[i].Selected = false;
                }
            }
            menuSyncRow_Click(sender, e);
        }

        private void menuSyncAll_Click(object sender, EventArgs e)
        {
            if (btnSave.Enabled && Utility.ShowQuestionDialog("有数据尚未保存，是否先保存再同步？"))
            {
                btnSave_Click(sender, e);
                return;
            }
            Welcome.ShowFrmSynctotaobao(parent);
        }

        private void btnStockLog_Click(object sender, EventArgs e)
        {
            // Only the product of the first selected cell is shown, even when several rows are
            // selected.
            if (grdProduct.SelectedCells.Count > 0)
            {
                int rowIndex = grdProduct.SelectedCells[0].RowIndex;
                Product item = (Product)grdProduct.Rows[rowIndex].Tag;
                FrmStockLog frm = new FrmStockLog(parent);
                frm.MdiParent = parent;
                frm.Product = item;
                frm.Show();
                frm.WindowState = FormWindowState.Maximized;
            }
            else
            {
                MessageBox.Show("请选择要查询的产品");
            }
        }

        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            fileDialog.AddExtension = true;
            fileDialog.DefaultExt = ".xls";
            fileDialog.FileName = "库存统计_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            fileDialog.CheckPathExists = true;

            if (fileDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string exportFile = fileDialog.FileName;
                // The target file is first written from the empty workbook resource, and the table
                // is built and exported only when that write succeeds.
                if (Utility.SaveResourceToFile(Resources.oledb_empty, exportFile))
                {
                    fileDialog.Dispose();
                    #region 数据源
                    DataSet ds = new DataSet();
                    ds.Tables.Add("库存统计");
                    ds.Tables[0].Columns.Add("产品编码");
                    ds.Tables[0].Columns.Add("产品名称");
                    ds.Tables[0].Columns.Add("产品类别");
                    ds.Tables[0].Columns.Add("货架编号");
                    ds.Tables[0].Columns.Add("条形码");
                    if (Utility.EnableSkuMode)
                    {
                        ds.Tables[0].Columns.Add("Sku编码");
                        ds.Tables[0].Columns.Add("Sku名称");
                    }
                    else
                    {
                        ds.Tables[0].Columns.Add("规格属性");
                    }
                    // For one specific organ id, two extra price columns are added. Every row
                    // branch adds the two matching values under the same check, so the values stay
                    // aligned with the columns.
                    if ("00045585".Equals(Utility.Ticket.OrganId))
                    {
                        ds.Tables[0].Columns.Add("市场价", typeof(double));
                        ds.Tables[0].Columns.Add("批发价", typeof(double));
                    }
                    ds.Tables[0].Columns.Add("成本均价", typeof(double));
                    ds.Tables[0].Columns.Add("库存成本", typeof(double));
                    ds.Tables[0].Columns.Add("总库存", typeof(double));
                    for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                    {
                        ds.Tables[0].Columns.Add(AppCache.WareHouseList[i].Name, typeof(double));
                    }

                    bool skuMode = Utility.EnableSkuMode;
                    // Hidden rows are skipped, so a search filter limits the export. Products with
                    // SKUs get one row per SKU, products with spec props outside SKU mode get one
                    // row per tiled combination, and all other products get one row copied from
                    // the grid cells.
                    for (int i = 0; i < grdProduct.Rows.Count; i++)
                    {
                        if (!grdProduct.Rows[i].Visible)
                        {
                            continue;
                        }
                        Product item = (Product)grdProduct.Rows[i].Tag;
                        string categoryName = string.Empty;
                        if (item != null)
                        {
                            ProductCategory category = findCategory(item.CategoryId);
                            if (category != null)
                            {
                                categoryName = category.CategoryName;
                            }
                        }

                        if (item != null && ((!skuMode && !string.IsNullOrEmpty(item.SpecProps)) || item.SkuItems != null))
                        {
                            if (item.SkuItems != null)
                            {
                                foreach (SkuItem sku in item.SkuItems)
                                {
                                    List<object> values = new List<object>();
                                    values.Add(grdProduct.Rows[i].Cells[0].Value);
                                    values.Add(grdProduct.Rows[i].Cells[1].Value);
                                    values.Add(categoryName);
                                    values.Add(string.IsNullOrEmpty(sku.Shelf)? item.Shelf : sku.Shelf);
                                    values.Add(sku.Barcode);
                                    values.Add(sku.SkuCode);
                                    values.Add(sku.SkuName);
                                    if ("00045585".Equals(Utility.Ticket.OrganId))
                                    {
                                        values.Add(sku.Price1);
                                        values.Add(sku.Price2);
                                    }
                                    List<double> stocks = new List<double>();
                                    double stockSum = 0;
                                    double moneySum = 0;
                                    // SKU rows compute the stock per warehouse from
                                    // Product.StockDetail and value it at the SKU cost. For
                                    // example, 3 and 2 units at cost 4 give a total of 5 and a
                                    // stock cost of 20, rounded to 2 decimals. Under check 1901
                                    // both cost columns are written as 0.
                                    for (int j = 0; j < AppCache.WareHouseList.Count; j++)
                                    {
                                        Int32 wareHouseId = AppCache.WareHouseList[j].WareHouseId;
                                        double stock = GetStockByWH(item.StockDetail, wareHouseId, sku.SkuCode);
                                        stocks.Add(stock);
                                        stockSum += stock;
                                        moneySum += stock * sku.Cost;
                                    }
                                    if (Utility.CheckOperation(1901))
                                    {
                                        values.Add(0);
                                        values.Add(0);
                                    }
                                    else
                                    {
                                        values.Add(sku.Cost);
                                        values.Add(Math.Round(moneySum, 2));
                                    }
                                    values.Add(stockSum);
                                    foreach (var s in stocks)
                                    {
                                        double s1 = (double)s;
                                        values.Add(s1);
                                    }
                                    ds.Tables[0].Rows.Add(values.ToArray());
                                }
                            }
                            else
                            {
                                if(skuMode)
                                    continue;
                                List<string> props = Utility.TileSaleProps(item, 1);
                                foreach (string prop in props)
                                {
                                    List<object> values = new List<object>();
                                    values.Add(grdProduct.Rows[i].Cells[0].Value);
                                    values.Add(grdProduct.Rows[i].Cells[1].Value);
                                    values.Add(categoryName);
                                    values.Add(item.Shelf);
                                    values.Add(item.Barcode);
                                    values.Add(prop);
                                    if ("00045585".Equals(Utility.Ticket.OrganId))
                                    {
                                        values.Add(item.Price1);
                                        values.Add(item.Price2);
                                    }
                                    List<double> stocks = new List<double>();
                                    double stockSum = 0; //当前商品总库存
                                    double moneySum = 0; //当前商品总成本
                                    for (int j = 0; j < AppCache.WareHouseList.Count; j++)
                                    {
                                        Int32 wareHouseId = AppCache.WareHouseList[j].WareHouseId;
                                        double stock = GetStockByWH(item.StockDetail, wareHouseId, prop);
                                        stocks.Add(stock);
                                        stockSum += stock;
                                    }
                                    // Property rows value the combined stock at the product cost,
                                    // because spec props carry no cost of their own.
                                    moneySum = stockSum * item.Cost;
                                    if (Utility.CheckOperation(1901))
                                    {
                                        values.Add(0);
                                        values.Add(0);
                                    }
                                    else
                                    {
                                        values.Add(item.Cost);
                                        values.Add(Math.Round(moneySum, 2));
                                    }
                                    values.Add(stockSum);
                                    foreach (var s in stocks)
                                    {
                                        double s1 = (double)s;
                                        values.Add(s1);
                                    }
                                    ds.Tables[0].Rows.Add(values.ToArray());
                                }
                            }
                        }
                        else
                        {
                            List<object> values = new List<object>();
                            values.Add(grdProduct.Rows[i].Cells[0].Value);
                            values.Add(grdProduct.Rows[i].Cells[1].Value);
                            if (item != null)
                            {
                                values.Add(categoryName);
                                values.Add(item.Shelf);
                                values.Add(item.Barcode);
                            }
                            else
                            {
                                values.Add(string.Empty);
                                values.Add(string.Empty);
                                values.Add(string.Empty);
                            }
                            if (Utility.EnableSkuMode)
                            {
                                values.Add(string.Empty);
                                values.Add(string.Empty);
                            }
                            else
                            {
                                values.Add(string.Empty);
                            }
                            // Plain rows read the total from hidden column 7 and the warehouse
                            // quantities straight from the grid, so counts typed but not yet saved
                            // are exported too. The stock cost here is not rounded.
                            double stockSum = Utility.ParseDouble(grdProduct.Rows[i].Cells[7].Value.ToString());
                            if (Utility.CheckOperation(1901))
                            {
                                values.Add(0);
                                values.Add(0);
                            }
                            else
                            {
                                values.Add(item.Cost);
                                values.Add(stockSum * item.Cost);
                            }
                            values.Add(stockSum);
                            for (int j = 0; j < AppCache.WareHouseList.Count; j++)
                            {
                                values.Add(grdProduct.Rows[i].Cells[8 + j].Value);
                            }
                            ds.Tables[0].Rows.Add(values.ToArray());
                        }
                    }
                    #endregion
                    try
                    {
                        // More than 65000 rows switch the export to CSV, which stays under the
                        // 65536-row limit of an .xls sheet; otherwise MyXls writes the workbook.
                        // Errors are shown in a message box, and the DataSet is disposed in every
                        // case.
                        if (ds.Tables[0].Rows.Count > 65000)
                        {
                            exportFile = exportFile.ToLower().Replace(".xls", ".csv").Replace(".xlsx", ".csv");
                            ExcelManager.ExportToCSV(ds.Tables[0], exportFile);
                        }
                        else
                        {
                            ExcelManager.ExportExcelWithMyXls(ds, exportFile);
                        }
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
        #endregion
    }
}
