/*
 * Shows a stock report: a category tree on the left filters a grid of products, which has nine
 * fixed columns followed by one column per warehouse. Loading takes two background requests.
 * requestListWorker fetches the product list into AppCache.ProductList, and BindList fills the
 * rows and appends a total row. GetStockList then fetches every stock record, and BindStocks
 * writes per-warehouse quantities, totals and tooltips. Each row carries its Product in Tag, and
 * later handlers (cell clicks, search, export, stock log) read it back from there. Stock can also
 * be imported from Excel: the import dialog validates rows and collects them into ImportItems, and
 * an upload worker posts them in batches of 50.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Newtonsoft.Json;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Specialized;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.Windows.Entities;
using System.Data;
using System.Drawing;
using System.Text;
using Evmenia.DranoNo.Windows.Properties;
using System.Threading;
using System.ComponentModel;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class FrmStockStats : Form
    {
        /// <summary>
        /// Category used to filter the grid. 1 is the tag of the root tree node, and BindList
        /// treats it as "show every category". Because it starts at 1, the first AfterSelect on the
        /// root does not trigger a rebind.
        /// </summary>
        private int categoryId = 1;
        /// <summary>
        /// Set by btnRefresh_Click after a reload has started, and cleared again in BindProductList
        /// once the list has been bound.
        /// </summary>
        private bool isRefresh = false;
        /// <summary>
        /// Created on first use and then reused. LoadProductData refuses to start a second list
        /// request while this one is busy.
        /// </summary>
        private BackgroundWorker requestListWorker = null;
        /// <summary>
        /// Unlike the list worker, a fresh worker is created on every GetStockList call. The field
        /// always points at the latest one, and that is the one FormClosed cancels.
        /// </summary>
        private BackgroundWorker requestStockWorker = null;
        /// <summary>
        /// True from the moment SubmitImportItems starts the upload worker until
        /// requestAddWorker_RunWorkerCompleted runs.
        /// </summary>
        private bool importingStocks = false;
        /// <summary>
        /// Stock rows accepted by dialog_OnImport during one import. Cleared when a new import
        /// starts or when the warehouse choice is cancelled.
        /// </summary>
        private List<Stock> ImportItems = new List<Stock>();

        /// <summary>
        /// Builds the grid layout before any data arrives. It applies permission checks to columns
        /// and buttons, sets the tree icons, and appends one warehouse column for each entry of
        /// AppCache.WareHouseList.
        /// </summary>
        public FrmStockStats(Main parent)
        {
            // Used for status-bar text, as the MDI parent of FrmStockLog, and for ShowLastForm
            // when the form closes.
            this.parent = parent;
            InitializeComponent();

            //隐藏成本列
            if (Utility.CheckOperation(1901))
            {
                // In the designer's column order, index 6 is colCost and index 8 is colMoney.
                // These indexes stay valid only while the fixed columns keep that order.
                grdProduct.Columns[6].Visible = false;
                grdProduct.Columns[8].Visible = false;
            }

            //导入
            if (Utility.CheckOperation(1204))
            {
                // The import drop-down is shown only when CheckOperation(1204) returns true.
                this.ddlImport.Visible = true;
            }
            else
            {
                this.ddlImport.Visible = false;
            }

            //出入库记录
            this.btnStockLog.Enabled = !Utility.CheckOperation(1902);

            // Image index 0 is the closed folder and index 1 the open folder. AfterExpand and
            // AfterCollapse switch nodes between these two indexes.
            ImageList imgList = new ImageList();
            imgList.Images.Add(Resources.folder_close);
            imgList.Images.Add(Resources.folder_open);
            treeView1.ImageList = imgList;

            // Right-aligned style assigned to every warehouse column created below.
            DataGridViewCellStyle dc = new DataGridViewCellStyle();
            dc.Alignment = DataGridViewContentAlignment.MiddleRight;

            //添加仓库动态列
            for (int i = 0; i < AppCache.WareHouseList.Count; i++)
            {
                // Warehouse i ends up at grid column 9 + i, because the nine designer columns come
                // first. BindList, BindStocks, CellClick and the export all rely on this offset
                // and on WareHouseList keeping the same order.
                WareHouse wh = AppCache.WareHouseList[i];

                DataGridViewTextBoxColumn tbc = new DataGridViewTextBoxColumn();
                tbc.DefaultCellStyle = dc;
                //让列可自动调整
                tbc.Resizable = DataGridViewTriState.True;
                tbc.Width = 80;
                //设置列名
                tbc.Name = "colWH_" + wh.WareHouseId;
                //设置列标题
                tbc.HeaderText = wh.Name;
                // Warehouse quantity cells use red text on a yellow background, which sets them
                // apart from the fixed columns.
                tbc.DefaultCellStyle.BackColor = Color.FromArgb(251, 241, 158);
                tbc.DefaultCellStyle.ForeColor = Color.Red;
                tbc.ReadOnly = true;

                //添加到表格列集合中
                this.grdProduct.Columns.Add(tbc);
            }
        }

        /// <summary>
        /// Builds the tree first, so the root is selected before any data exists. Since the root's
        /// tag equals the initial categoryId, that selection does not call BindList on an empty
        /// cache. The product request then starts with category argument 0.
        /// </summary>
        private void FrmStockQuery_Load(object sender, EventArgs e)
        {
            bindCategoryList();
            LoadProductData(0);
        }

        /// <summary>
        /// Turns header-click sorting on or off for every column, including the warehouse columns
        /// added in the constructor.
        /// </summary>
        private void SetSortable(Boolean sortable)
        {
            DataGridViewColumnSortMode mode = sortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            for (int i = 0; i < this.grdProduct.Columns.Count; i++)
            {
                //表格可排序
                this.grdProduct.Columns[i].SortMode = mode;
            }
        }

        /// <summary>
        /// Rebuilds the tree from AppCache.ProductCategoryList under a synthetic root tagged 1,
        /// expands every node and selects the root.
        /// </summary>
        private void bindCategoryList()
        {
            this.treeView1.Nodes.Clear();

            TreeNode tn = new TreeNode("产品类别");
            tn.Tag = 1;
            this.treeView1.Nodes.Add(tn);
            addChildNode(tn);
            this.treeView1.ExpandAll();
            this.treeView1.SelectedNode = this.treeView1.Nodes[0];
        }

        /// <summary>
        /// Builds the tree depth-first: each category whose ParentId equals this node's tag becomes
        /// a child and is expanded recursively. Tags are boxed ints, and the cast back to int
        /// relies on that. A cycle in the ParentId chain would make this recursion never end.
        /// </summary>
        private void addChildNode(TreeNode parent)
        {
            List<ProductCategory> childs = findChilds((int)parent.Tag);
            foreach (ProductCategory child in childs)
            {
                TreeNode tn = new TreeNode(child.CategoryName);
                tn.Tag = child.CategoryId;
                parent.Nodes.Add(tn);
                addChildNode(tn);
            }
        }

        /// <summary>
        /// Linear scan that returns direct children only, in cache order. An empty list ends the
        /// recursion in addChildNode.
        /// </summary>
        private List<ProductCategory> findChilds(int pid)
        {
            List<ProductCategory> childList = new List<ProductCategory>();
            foreach (ProductCategory tpc in AppCache.ProductCategoryList)
            {
                if (tpc.ParentId == pid)
                    childList.Add(tpc);
            }
            return childList;
        }

        /// <summary>
        /// Returns the first category with the given id, or null. On null, the export leaves the
        /// category name empty.
        /// </summary>
        private ProductCategory findCategory(int cid)
        {
            foreach (ProductCategory tpc in AppCache.ProductCategoryList)
            {
                if (tpc.CategoryId == cid)
                {
                    return tpc;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts the product list request unless one is already running, in which case the call is
        /// silently dropped. The argument is sent to the server only as param2; the local grid
        /// filter still uses the categoryId field.
        /// </summary>
        public void LoadProductData(int categoryId)
        {
            if (requestListWorker != null && requestListWorker.IsBusy)
            {
                return;
            }

            // The wait indicator shown here is removed in requestListWorker_RunWorkerCompleted.
            Utility.ShowWait(this);
            parent.SetFormStatus("正在加载...");
            
            // Handlers are attached only when the worker is first created, so reusing it does not
            // register them twice.
            if (requestListWorker == null)
            {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }
            
            requestListWorker.RunWorkerAsync(categoryId);
        }

        /// <summary>
        /// Runs on a worker thread and only performs the HTTP post. The response text and status
        /// are passed to the completed handler through e.Result and are not parsed here.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection values = new NameValueCollection();
            values.Add("service", "ProductService");

            // In SKU mode the server action includes each product's SKU items, which BindList and
            // BindStocks read from Product.SkuItems.
            if (Utility.EnableSkuMode)
            {
                values.Add("action", "GetProductListIncludeSku");
            }
            else
            {
                values.Add("action", "GetProductsNoStock");
            }

            values.Add("param1", Utility.Ticket.OrganId);
            values.Add("param2", e.Argument.ToString());
            values.Add("param3", "2");

            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), values);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        /// <summary>
        /// Runs on the UI thread. The response is deserialised only when the status is OK and
        /// ParseError finds no error in the body. Anything else is shown as an error, and the grid
        /// is left as it was.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have closed while the request was in flight, and touching its controls
            // afterwards would fail.
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);

            ResponseError error = null;

            if (result.Status.Equals(System.Net.HttpStatusCode.OK)) //正常返回
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    ProductListResult prListReturn = JsonConvert.DeserializeObject(result.Text, typeof(ProductListResult)) as ProductListResult;
                    // This cache is what BindList builds rows from, and the final loop of
                    // BindStocks also walks it.
                    AppCache.ProductList = prListReturn.Data;
                    this.BindProductList();
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else //返回服务器错误
            {
                // For a non-OK status, the error shown is built from the HTTP status code alone.
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Called after a fresh product list arrives and after a successful import. Both paths
        /// rebuild the rows and, through BindList, fetch stock again.
        /// </summary>
        private void BindProductList()
        {
            BindList();
            
            if (isRefresh)
            {
                isRefresh = false;
            }
        }

        /// <summary>
        /// Rebuilds every row from the cache for the current category, appends the total row and
        /// starts the stock request. Until BindStocks runs, the stock columns hold placeholder
        /// values.
        /// </summary>
        private void BindList()
        {
            bool showSku = Utility.EnableSkuMode;

            grdProduct.Rows.Clear();

            foreach (Product pt in AppCache.ProductList)
            {
                // Only enabled, non-component products get rows. Component products are handled
                // separately at the end of BindStocks.
                if (pt.Enable.Equals("1") && pt.IsComponent == 0)
                {
                    //类别为1表示所有
                    if (categoryId == 1 || pt.CategoryId == categoryId || AppCache.IsChildCategory(pt.CategoryId, categoryId))
                    {
                        // Each row array is sized to the full column count, so indexes 9 and up
                        // line up with the warehouse columns.
                        object[] o = new object[this.grdProduct.Columns.Count];
                        o[0] = pt.Code;

                        if (pt.IsComponent == 1)
                        {
                            o[1] = "[组合]" + pt.Name;
                        }
                        else
                        {
                            o[1] = pt.Name;
                        }

                        o[2] = pt.Brand;
                        o[3] = pt.Model;
                        o[4] = pt.Unit;
                        o[5] = pt.Shelf;
                        // The cost text is masked when CheckOperation(1901) is true. Otherwise it
                        // is the product cost, or in SKU mode the range of SKU costs.
                        string tmpCost = pt.Cost.ToString();
                        if (Utility.CheckOperation(1901))
                        {
                            tmpCost = "*****";
                        }
                        else if (showSku && pt.SkuItems != null && pt.SkuItems.Count > 0)
                        {
                            // Starting the minimum at int.MaxValue and the maximum at 0 lets the
                            // first SKU replace both. Example: costs 3 and 5 give "3-5"; costs 4
                            // and 4 differ by less than 0.000001 and give "4".
                            double minCost = int.MaxValue;
                            double maxCost = 0;

                            foreach (SkuItem item in pt.SkuItems)
                            {
                                if (item.Cost < minCost)
                                {
                                    minCost = item.Cost;
                                }

                                if (item.Cost > maxCost)
                                {
                                    maxCost = item.Cost;
                                }
                            }

                            if (Math.Abs(maxCost - minCost) < 0.000001)
                            {
                                tmpCost = minCost.ToString();
                            }
                            else
                            {
                                tmpCost = string.Format("{0}-{1}", minCost, maxCost);
                            }
                        }

                        o[6] = tmpCost;
                        o[7] = pt.CurrStock;
                        // Provisional money computed from the cached CurrStock. BindStocks
                        // overwrites both colStock and colMoney once the stock records arrive.
                        o[8] = Math.Round(pt.CurrStock * pt.Cost, 2);

                        for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                        {
                            // Warehouse cells start at "0" until BindStocks fills them.
                            o[9 + i] = "0";
                        }

                        int index = grdProduct.Rows.Add(o);

                        for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                        {
                            // The cell Tag holds the product's SKU list or its spec-props string.
                            // grdProduct_CellClick opens the detail dialog only when this Tag is
                            // not null.
                            DataGridViewCell dgvc = grdProduct.Rows[index].Cells[9 + i];
                            dgvc.ReadOnly = true;

                            if (Utility.EnableSkuMode)
                            {
                                dgvc.Tag = pt.SkuItems;
                            }
                            else
                            {
                                dgvc.Tag = pt.SpecProps;
                            }
                        }

                        // Row.Tag links the row back to its Product, and every handler that needs
                        // the product reads it from here. The total row is the only row without
                        // one.
                        grdProduct.Rows[index].Tag = pt;
                    }
                }
            }

            // Total row: the label goes in colCode and zeros in colStock and colMoney. It always
            // stays last, which is why BindStocks and the totals loop stop at Rows.Count - 1.
            this.grdProduct.Rows.Add(new object[] { "合计", null, null, null, null, null, null, 0, 0 });

            // Stock quantities are fetched again on every rebind, including category changes in
            // the tree.
            GetStockList();
            
            // Both counts come from the whole cached list, not from the number of rows shown for
            // the category.
            parent.SetFormStatus(String.Format("共 {0} 个对象，已加载 {1} 个.", AppCache.ProductList.Count, AppCache.ProductList.Count));

            // Each new binding clears FindNext, so the next search starts from position 0 instead
            // of continuing.
            if (dlgSearch != null)
            {
                dlgSearch.FindNext = false;
            }
        }

        /// <summary>
        /// Returns the EndNum of the first stock record in warehouse whId that matches the
        /// requested variant. Returns 0 when nothing matches or the list is null or empty. A null
        /// or empty sku asks for the product-level record, one with neither SkuCode nor SpecProps.
        /// In SKU mode, other records match on SkuCode equality; otherwise they match on
        /// FrmStockQuery.BuildSpecPropsText of the record's SpecProps. Only the first match counts,
        /// so duplicate records are not summed.
        /// </summary>
        private double GetStockByWH(List<Stock> stocks, int whId, string sku)
        {
            double tmpStock = 0;
            if (stocks != null && stocks.Count > 0)
            {
                foreach (Stock sk in stocks)
                {
                    Boolean isValidSku = false;

                    if (Utility.EnableSkuMode)
                    {
                        if (string.IsNullOrEmpty(sk.SkuCode) && string.IsNullOrEmpty(sku) && string.IsNullOrEmpty(sk.SpecProps))
                        {
                            isValidSku = true;
                        }
                        else if (sk.SkuCode != null && sk.SkuCode.Equals(sku))
                        {
                            isValidSku = true;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(sk.SpecProps) && string.IsNullOrEmpty(sku) && string.IsNullOrEmpty(sk.SkuCode))
                        {
                            isValidSku = true;
                        }
                        else if (sk.SpecProps != null && FrmStockQuery.BuildSpecPropsText(sk.SpecProps).Equals(sku))
                        {
                            isValidSku = true;
                        }
                    }

                    // Both conditions must hold; a variant match in another warehouse is skipped
                    // and the scan continues.
                    if (isValidSku && sk.WareHouseId == whId)
                    {
                        tmpStock = sk.EndNum;
                        break;
                    }
                }
            }

            return tmpStock;
        }

        /// <summary>
        /// Starts a new stock request. If one is already running, it first asks that one to cancel
        /// and pauses the UI thread for 500 ms. Refresh stays disabled until
        /// requestStockWorker_RunWorkerCompleted re-enables it.
        /// </summary>
        private void GetStockList()
        {
            //正在读取库存详细信息时，取消读取
            if (requestStockWorker != null && requestStockWorker.IsBusy)
            {
                requestStockWorker.CancelAsync();
                Thread.Sleep(500);
            }

            //读取库存详细信息
            Utility.ShowWait(this);

            requestStockWorker = new BackgroundWorker();
            requestStockWorker.DoWork += new DoWorkEventHandler(requestStockWorker_DoWork);
            requestStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            requestStockWorker.WorkerSupportsCancellation = true;
            requestStockWorker.RunWorkerAsync();
            this.btnRefresh.Enabled = false;
        }

        /// <summary>
        /// Fetches all product stock records in one post. No product or warehouse filter is sent,
        /// so BindStocks does all the matching locally.
        /// </summary>
        private void requestStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = requestStockWorker;

            // Marks the run as cancelled and logs it when cancellation is already pending on the
            // worker currently stored in the field.
            if (worker != null && worker.CancellationPending)
            {
                e.Cancel = true;
                Utility.WriteLine("requestStockWorker Canceled on DoWork");
            }

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection values = new NameValueCollection();
            values.Add("service", "StockService");
            values.Add("action", "GetProductStocksList");

            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), values);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        /// <summary>
        /// On success, parses the JSON array into Stock records and binds them. In every case it
        /// re-enables Refresh and removes the wait indicator.
        /// </summary>
        private void requestStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            ResponseResult result = e.Result as ResponseResult;
            ResponseError error = null;

            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);

                if (error == null)
                {
                    // The parsed list contains records for every product; BindStocks picks out
                    // each row's own records.
                    List<Stock> plist = Stock.ParseJSONArray(result.Text);
                    BindStocks(plist);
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

            this.btnRefresh.Enabled = true;
            Utility.CancelWait(this);
        }

        /// <summary>
        /// Fills warehouse quantities, total stock and money for every product row, skipping the
        /// final total row. It then recomputes the total row and the stock of component products.
        /// Each product's StockDetail is replaced here, and the dialogs and the export read it
        /// afterwards.
        /// </summary>
        private void BindStocks(List<Stock> list)
        {
            bool showSku = Utility.EnableSkuMode;
            bool weightedAverageCost = Utility.WeightedAverageCost;

            for (int i = 0; i < grdProduct.Rows.Count - 1; i++)
            {
                Product pt = grdProduct.Rows[i].Tag as Product;
                List<Stock> stocks = null;

                // Plain products take their own records from the full list. Component products get
                // theirs computed by Main.SumComponentsStock, and their cost is recalculated when
                // weighted average cost is on.
                if (pt.IsComponent == 0)
                {
                    stocks = this.FindItemStocks(list, pt.ItemId);
                    pt.StockDetail = stocks;
                }
                else
                {
                    Main.SumComponentsStock(pt, list);
                    if (weightedAverageCost)
                    {
                        Main.ComponentDynamicCost(pt);
                    }
                    stocks = pt.StockDetail;
                }

                double totalNum = 0;
                double totalMoney = 0;

                //根据仓库循环添加要库存数据
                for (int ii = 0; ii < AppCache.WareHouseList.Count; ii++)
                {
                    double tmpStock = 0;
                    StringBuilder tips = new StringBuilder();

                    // In SKU mode with SKUs, the cell sums each SKU's quantity, adds one tooltip
                    // line per SKU, and values each SKU at its own cost. Example: SKU A with 3 at
                    // cost 2 and SKU B with 5 at cost 4 give a cell of 8 and add 26 to the row
                    // money.
                    if (showSku)
                    {
                        // Products without SKUs use the product-level record and the product cost.
                        if (pt.SkuItems == null || pt.SkuItems.Count <= 0)
                        {
                            tmpStock = GetStockByWH(stocks, AppCache.WareHouseList[ii].WareHouseId, null);
                            totalNum += tmpStock;
                            totalMoney += tmpStock * pt.Cost;
                        }
                        else
                        {
                            foreach (SkuItem item in pt.SkuItems)
                            {
                                double itemStock = GetStockByWH(stocks, AppCache.WareHouseList[ii].WareHouseId, item.SkuCode);
                                tmpStock += itemStock;
                                tips.AppendLine(string.Format("{0} ({1}{2})", item.SkuName, itemStock, pt.Unit));
                                totalMoney += itemStock * item.Cost;
                            }

                            totalNum += tmpStock;
                        }
                    }
                    else
                    {
                        // A null SpecProps means the product has no variants, so the product-level
                        // record is used.
                        if (pt.SpecProps == null)
                        {
                            tmpStock = GetStockByWH(stocks, AppCache.WareHouseList[ii].WareHouseId, null);
                            totalNum += tmpStock;
                            totalMoney += tmpStock * pt.Cost;
                        }
                        else
                        {
                            // TileSaleProps with 1 gives the keys compared in GetStockByWH, and
                            // with 0 the matching tooltip labels; both lists are read with the
                            // same index k. Money here is the product's average cost times the
                            // summed quantity.
                            List<string> childs = Utility.TileSaleProps(pt, 1);
                            List<string> display = Utility.TileSaleProps(pt, 0);

                            if (childs != null)
                            {
                                for (int k = 0; k < childs.Count; k++)
                                {
                                    double propStock = GetStockByWH(stocks, AppCache.WareHouseList[ii].WareHouseId, childs[k]);
                                    tmpStock += propStock;
                                    tips.AppendLine(string.Format("{0} ({1}{2})", display[k], propStock, pt.Unit));
                                }

                                totalNum += tmpStock;
                                totalMoney += tmpStock * pt.Cost; //成本均价*合计库存
                            }
                        }
                    }

                    // Written even when zero, replacing the "0" placeholder from BindList.
                    grdProduct.Rows[i].Cells[9 + ii].Value = tmpStock;

                    if (tips.Length > 0)
                    {
                        grdProduct.Rows[i].Cells[9 + ii].ToolTipText = tips.ToString();
                    }
                }

                // Updates the cached product, so a later rebind for another category starts
                // colStock and colMoney from this total.
                pt.CurrStock = totalNum;

                grdProduct.Rows[i].Cells["colStock"].Value = totalNum;
                grdProduct.Rows[i].Cells["colMoney"].Value = Math.Round(totalMoney,2);
            }

            //到最后一行合计
            for (int i = 7; i < this.grdProduct.Columns.Count; i++)
            {
                // Totals start at column 7 (colStock), so colMoney and every warehouse column are
                // summed as well. Component rows are excluded, and each cell is read back through
                // its string form and parsed.
                double dTotal = 0;

                for (int j = 0; j < this.grdProduct.Rows.Count - 1; j++)
                {
                    Product pt = grdProduct.Rows[j].Tag as Product;

                    if (pt.IsComponent == 0)
                    {
                        dTotal += Utility.ParseDouble(grdProduct.Rows[j].Cells[i].Value.ToString());
                    }
                }

                // Rounded to two decimals and written into the last row, which is the total row
                // appended by BindList.
                this.grdProduct.Rows[this.grdProduct.Rows.Count - 1].Cells[i].Value = Math.Round(dTotal, 2);
            }

            // Walks the whole cache rather than the grid. Component products never get rows, but
            // they still need stock and cost computed from the new records.
            foreach (Product pt in AppCache.ProductList)
            {
                if (pt.IsComponent == 1 && pt.ComponentList != null)
                {
                    Main.SumComponentsStock(pt, list);
                    if (weightedAverageCost)
                    {
                        Main.ComponentDynamicCost(pt);
                    }
                }
            }
        }

        /// <summary>
        /// Linear filter by ItemId. Returns an empty list, never null, when the product has no
        /// records.
        /// </summary>
        private List<Stock> FindItemStocks(List<Stock> list, int itemid)
        {
            List<Stock> tmpStocks = new List<Stock>();
            foreach (Stock st in list)
            {
                if (itemid == st.ItemId)
                {
                    tmpStocks.Add(st);
                }
            }
            return tmpStocks;
        }

        /// <summary>
        /// Adds value to column colIndex of the last row, but only when that row has no Tag,
        /// meaning it is the total row rather than a product row. An empty cell counts as 0; any
        /// other value must already be a boxed double, because it is cast directly.
        /// </summary>
        private void SumHouseWareStock(int colIndex, double value)
        {
            if (this.grdProduct.Rows[this.grdProduct.Rows.Count - 1].Tag == null)
            {
                double dTotal = 0;

                if (this.grdProduct.Rows[this.grdProduct.Rows.Count - 1].Cells[colIndex].Value != null)
                {
                    dTotal = (double)this.grdProduct.Rows[this.grdProduct.Rows.Count - 1].Cells[colIndex].Value;
                }

                dTotal += value;
                this.grdProduct.Rows[this.grdProduct.Rows.Count - 1].Cells[colIndex].Value = Math.Round(dTotal, 2);
                this.grdProduct.Rows[this.grdProduct.Rows.Count - 1].Cells[colIndex].ReadOnly = true;
            }
        }

        /// <summary>
        /// Paints a 1-based row number into the row header, 12 px right and 5 px down from the
        /// row's top-left corner; row index 0 shows "1". It uses the row's inherited font and falls
        /// back to the grid's default cell font when that is null.
        /// </summary>
        private void grdProduct_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush solidBrush = new SolidBrush(Color.Black))
            {

                string strRowNumber = (e.RowIndex).ToString();
                int rowNumber = 0;
                rowNumber = Convert.ToInt32(strRowNumber) + 1;
                string showNumber = rowNumber.ToString();
                
                e.Graphics.DrawString(showNumber, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, solidBrush, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }

        /// <summary>
        /// Only warehouse columns (index 9 and up) whose cell Tag was set in BindList open a detail
        /// dialog. Column 9 + n maps to WareHouseList[n], so clicking column 10 shows warehouse 1.
        /// The product's StockDetail must also be present.
        /// </summary>
        private void grdProduct_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex >= 9 && e.ColumnIndex <= this.grdProduct.Columns.Count - 1 && grdProduct.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag != null)
                {
                    Product pt = grdProduct.Rows[e.RowIndex].Tag as Product;

                    if (pt != null && pt.StockDetail != null)
                    {
                        if (Utility.EnableSkuMode)
                        {
                            ShowSkusDialog(pt, AppCache.WareHouseList[e.ColumnIndex - 9].WareHouseId);
                        }
                        else
                        {
                            ShowPropsDialog(pt, AppCache.WareHouseList[e.ColumnIndex - 9].WareHouseId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the per-spec stock of one warehouse in a read-only selection dialog. Each of the
        /// product's records in that warehouse becomes an entry keyed by
        /// DlgSelectProps.ParseKeyFromProps of its parsed SpecProps, with EndNum as the value.
        /// Quantity input is hidden, and price is hidden when CheckOperation(1901) is true.
        /// </summary>
        private void ShowPropsDialog(Product product, int whId)
        {
            if (product == null) return;

            DlgSelectProps dlgSelProps = new DlgSelectProps(product, true);
            dlgSelProps.Title = product.Name;

            //将各仓库库存剥离，分别在相应仓库旁显示库存
            Dictionary<string, double> totalList = new Dictionary<string, double>();
            foreach (Stock stockItem in product.StockDetail)
            {
                if (stockItem.ItemId == product.ItemId && stockItem.WareHouseId == whId)
                {
                    totalList.Add(DlgSelectProps.ParseKeyFromProps(Prop.ParseXml(stockItem.SpecProps)), stockItem.EndNum);
                }
            }

            dlgSelProps.Result = totalList;
            dlgSelProps.WareHouseId = whId;
            dlgSelProps.IoType = StorageIO.OutStock;
            dlgSelProps.Price = product.Cost;

            dlgSelProps.HiddenPrice = Utility.CheckOperation(1901);
            dlgSelProps.HiddenNum = true;
            dlgSelProps.ShowDialog(this);
        }

        /// <summary>
        /// SKU-mode counterpart of ShowPropsDialog. Records in the warehouse with a non-empty
        /// SkuCode are keyed by that code, with the pair {EndNum, int.MinValue} as the value;
        /// because the indexer is used, a later record for the same SKU replaces an earlier one.
        /// Nothing is shown when the product has no SKU list.
        /// </summary>
        private void ShowSkusDialog(Product product, int whId)
        {
            if (product == null) return;
            if (product.SkuItems == null) return;

            DlgSelectSkus dlgSelProps = new DlgSelectSkus(product, true);
            dlgSelProps.Title = product.Name;

            //将各仓库库存剥离，分别在相应仓库旁显示库存
            Dictionary<string, double[]> totalList = new Dictionary<string, double[]>();
            foreach (Stock stockItem in product.StockDetail)
            {
                if (stockItem.ItemId == product.ItemId && stockItem.WareHouseId == whId && !string.IsNullOrEmpty(stockItem.SkuCode))
                {
                    totalList[stockItem.SkuCode] = new double[] { stockItem.EndNum, int.MinValue };
                }
            }

            dlgSelProps.Result = totalList;
            dlgSelProps.IoType = StorageIO.OutStock;
            dlgSelProps.WareHouseId = whId;
            dlgSelProps.PriceType = 0;

            dlgSelProps.HiddenPrice = Utility.CheckOperation(1901);
            dlgSelProps.HiddenNum = true;
            dlgSelProps.ShowDialog(this);
        }

        /// <summary>
        /// Collects every record of the product in one warehouse from StockDetail, returning an
        /// empty list when there are none. StockDetail must not be null.
        /// </summary>
        private List<Stock> GetOldStockDetail(Product product, int wareHouseId)
        {
            List<Stock> stocklist = new List<Stock>();
            foreach (Stock stockItem in product.StockDetail)
            {
                if (stockItem.ItemId == product.ItemId && stockItem.WareHouseId == wareHouseId)
                {
                    stocklist.Add(stockItem);
                }
            }
            return stocklist;
        }

        /// <summary>
        /// Returns the first record of the product in the warehouse, or null when none exists.
        /// </summary>
        private Stock GetStockDetailItem(Product product, int whId)
        {
            foreach (Stock stockItem in product.StockDetail)
            {
                if (stockItem.ItemId == product.ItemId && stockItem.WareHouseId == whId)
                {
                    return stockItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Switches the node to the open-folder image, index 1 of the list set in the constructor.
        /// </summary>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 1;
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 0;
        }

        /// <summary>
        /// Selecting a node also expands it. The grid is rebuilt only when the node's tag differs
        /// from the current categoryId, so reselecting the same category does nothing. A rebuild
        /// also fetches stock again through BindList.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Utility.WriteLine(e.Node.Text + " is selected");

            if(!e.Node.IsExpanded)
            {
                e.Node.Expand();
            }

            int cid = (int)e.Node.Tag;
            
            if (cid != this.categoryId)
            {
                this.categoryId = cid;
                this.BindList();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Asks any running stock request to stop, then hands control back through the main
        /// window's ShowLastForm.
        /// </summary>
        private void FrmStockQuery_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (requestStockWorker != null && requestStockWorker.IsBusy)
            {
                requestStockWorker.CancelAsync();
            }

            //将主窗体设置为激活状态
            parent.ShowLastForm();
        }

        /// <summary>
        /// Reloads with category argument 0. The tree selection and categoryId are kept, so rows
        /// are still filtered to the selected category.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadProductData(0);
            isRefresh = true;
        }

        /// <summary>
        /// Created once and reused, so the same dialog instance, including its FindNext state,
        /// carries over between searches.
        /// </summary>
        private DlgSearch dlgSearch = null;
        /// <summary>
        /// Reset to 0 whenever a search is not a find-next.
        /// </summary>
        private int lastFindPosition = 0;

        /// <summary>
        /// On OK, the lowercased keyword filters the grid rows through findProduct, and a message
        /// appears when no row matches.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if(dlgSearch == null)
            {
                dlgSearch=new DlgSearch();
                dlgSearch.DialogTitle = "查找产品";
                dlgSearch.FindLabel = "产品关键字";
            }

            if (dlgSearch.ShowDialog(this).Equals(DialogResult.OK))
            {
                if (!dlgSearch.FindNext)
                {
                    this.lastFindPosition = 0;
                }

                if (!this.findProduct(dlgSearch.Result.ToLower()) && !this.findProduct(dlgSearch.Result.ToLower()))
                {
                    MessageBox.Show("没找到符合条件的产品");
                }
            }
        }

        /// <summary>
        /// Filters the grid rather than jumping to a match: every row is made visible or hidden
        /// depending on whether it matches, so the total row, which has no product, is always
        /// hidden. Name, code, model and brand match on substring, barcode through
        /// Utility.MatchBarcode, and shelf only on exact equality. If none of these match, each
        /// SKU's code, name, barcode and shelf are tried the same way. The keyword must already be
        /// lowercase, since only the fields are lowercased. Returns true when at least one row
        /// stays visible.
        /// </summary>
        private bool findProduct(string keyword)
        {
            bool isFind = false;

            if (AppCache.ProductList != null)
            {
                for (int i = 0; i < this.grdProduct.Rows.Count; i++)
                {
                    Product pt = this.grdProduct.Rows[i].Tag as Product;

                    bool visible = false;

                    if (pt != null)
                    {
                        if (pt.Name.ToLower().IndexOf(keyword) >= 0 
                            || pt.Code.ToLower().IndexOf(keyword) >= 0
                            || pt.Model.ToLower().IndexOf(keyword) >= 0
                            || pt.Brand.ToLower().IndexOf(keyword) >= 0
                            || Utility.MatchBarcode(pt.Barcode.ToLower(), keyword)
                            || pt.Shelf.ToLower().Equals(keyword))
                        {
                            visible = true;
                            isFind = true;
                        }
                        else if (pt.SkuItems != null)
                        {
                            foreach (SkuItem item in pt.SkuItems)
                            {
                                if (item.SkuCode.ToLower().IndexOf(keyword) >= 0
                                    || item.SkuName.ToLower().IndexOf(keyword) >= 0
                                    || Utility.MatchBarcode(item.Barcode.ToLower(), keyword)
                                    || (item.Shelf != null && item.Shelf.ToLower().Equals(keyword)))
                                {
                                    visible = true;
                                    isFind = true;
                                    break;
                                }
                            }
                        }
                    }

                    this.grdProduct.Rows[i].Visible = visible;
                }

                this.grdProduct.ClearSelection();
            }

            return isFind;
        }
        
        private void btnPrint_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds one ProductStock per record in stocks, named by its spec text. Per-warehouse
        /// quantities are stored under keys Stock1 to StockN (1-based, in WareHouseList order), and
        /// their sum goes into CurrStock. Each quantity sums all records with the same SpecProps in
        /// that warehouse.
        /// </summary>
        private void CreateSpecPropsStock(ref List<ProductStock> ds, List<Stock> stocks)
        {
            foreach (Stock item in stocks)
            {
                ProductStock vds = new ProductStock();
                vds.Name = BuildSpecPropsText(item.SpecProps);

                double totalNum = 0;

                for (int i = 1; i <= AppCache.WareHouseList.Count; i++)
                {
                    double tmp = GetSpecPropsStockByWH(stocks, item.SpecProps, AppCache.WareHouseList[i - 1].WareHouseId);
                    totalNum += tmp;
                    vds["Stock" + i] = tmp;
                }

                vds.CurrStock = totalNum;
                ds.Add(vds);
            }
        }

        /// <summary>
        /// Orders records by SpecProps with null first: two nulls are equal, null sorts before any
        /// string, and otherwise ordinary string comparison applies.
        /// </summary>
        private int compare(Stock a, Stock b)
        {
            if (a.SpecProps == null && b.SpecProps == null)
            {
                return 0;
            }
            else if (a.SpecProps == null && b.SpecProps != null)
            {
                return -1;
            }
            
            return a.SpecProps.CompareTo(b.SpecProps);
        }

        /// <summary>
        /// Joins the values of the parsed properties with commas and drops their names; properties
        /// with values Red and XL give "Red,XL". A null input gives an empty string.
        /// </summary>
        public static string BuildSpecPropsText(string specProps)
        {
            if (specProps == null) return string.Empty;

            StringBuilder sb = new StringBuilder();
            List<Prop> props = Prop.ParseXml(specProps);
            foreach (Prop pp in props)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.AppendFormat("{0}", pp.Value);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Unlike GetStockByWH, this sums every record that matches both the spec props and the
        /// warehouse, so duplicate records add up. specProps must not be null, because Equals is
        /// called on it.
        /// </summary>
        public static double GetSpecPropsStockByWH(List<Stock> stocks, string specProps, int whId)
        {
            double tmpStock = 0;

            foreach (Stock sk in stocks)
            {
                if (specProps.Equals(sk.SpecProps) && sk.WareHouseId == whId)
                {
                    tmpStock += sk.EndNum;
                }
            }

            return tmpStock;
        }

        /// <summary>
        /// Opens the help page through Utility.OpenWebUrl.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/report.htm");
        }

        /// <summary>
        /// Exports the visible grid rows, so an active search filter also applies, into a file the
        /// user picks. An empty template resource is written to the path first, and nothing is
        /// exported if that fails. Products with SKUs, or with spec props outside SKU mode, are
        /// split into one row per variant with quantities recomputed from StockDetail. Other rows,
        /// including the total row, copy the grid cells.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel文件|*.xls;*.xlsx";
            sfd.AddExtension = true;
            sfd.DefaultExt = ".xls";
            // The default file name is the report title followed by the system date in yyyy-MM-dd
            // form.
            sfd.FileName = "库存统计_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            sfd.CheckPathExists = true;

            if (sfd.ShowDialog(this).Equals(DialogResult.OK))
            {
                string path = sfd.FileName;

                //创建空白的Excel文件
                if (Utility.SaveResourceToFile(Resources.oledb_empty, path))
                {
                    sfd.Dispose();

                    DataSet ds = new DataSet();
                    ds.Tables.Add("库存统计");
                    // This column order must match the order in which values are added to each row
                    // below: code, name, category, shelf, barcode, one or two variant columns,
                    // cost, stock cost, total, then one column per warehouse.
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

                    ds.Tables[0].Columns.Add("成本均价", typeof(double));
                    ds.Tables[0].Columns.Add("库存成本", typeof(double));
                    ds.Tables[0].Columns.Add("总库存", typeof(double));

                    for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                    {
                        ds.Tables[0].Columns.Add(AppCache.WareHouseList[i].Name, typeof(double));
                    }

                    bool showSku = Utility.EnableSkuMode;

                    for (int i = 0; i < this.grdProduct.Rows.Count; i++)
                    {
                        if (grdProduct.Rows[i].Visible)
                        {
                            Product pt = grdProduct.Rows[i].Tag as Product;

                            string categoryName = string.Empty;
                            if (pt != null)
                            {
                                ProductCategory category = findCategory(pt.CategoryId);
                                if (category != null)
                                {
                                    categoryName = category.CategoryName;
                                }
                            }

                            // Variant rows are produced when the product has SKUs or, outside SKU
                            // mode, a non-empty SpecProps. Everything else, including the total
                            // row with no product, falls through to the single-row branch.
                            if (pt != null && ((!showSku && !string.IsNullOrEmpty(pt.SpecProps)) || (pt.SkuItems != null && pt.SkuItems.Count > 0)))
                            {
                                if (pt.SkuItems != null && pt.SkuItems.Count > 0)
                                {
                                    foreach (SkuItem item in pt.SkuItems)
                                    {
                                        List<object> objs = new List<object>();
                                        objs.Add(this.grdProduct.Rows[i].Cells["colCode"].Value);
                                        objs.Add(this.grdProduct.Rows[i].Cells["colName"].Value);
                                        objs.Add(categoryName);
                                        // A SKU's own shelf takes precedence; the product shelf is
                                        // used when the SKU's is empty.
                                        objs.Add(string.IsNullOrEmpty(item.Shelf) ? pt.Shelf : item.Shelf);
                                        objs.Add(item.Barcode);
                                        objs.Add(item.SkuCode);
                                        objs.Add(item.SkuName);

                                        List<double> stocks = new List<double>();
                                        double totalNum = 0;
                                        double totalMoney = 0;

                                        for (int j = 0; j < AppCache.WareHouseList.Count; j++)
                                        {
                                            // Per-warehouse quantity for each SKU, taken from the
                                            // records BindStocks stored. Money uses the SKU's own
                                            // cost.
                                            double tmp = GetStockByWH(pt.StockDetail, AppCache.WareHouseList[j].WareHouseId, item.SkuCode);
                                            stocks.Add(tmp);
                                            totalNum += tmp;
                                            totalMoney += tmp * item.Cost;
                                        }

                                        // When CheckOperation(1901) is true, both cost columns are
                                        // written as 0, so each row keeps the header's column
                                        // count.
                                        if (Utility.CheckOperation(1901))
                                        {
                                            objs.Add(0);
                                            objs.Add(0);
                                        }
                                        else
                                        {
                                            objs.Add(item.Cost);
                                            objs.Add(Math.Round(totalMoney, 2));
                                        }
                                        objs.Add(totalNum);

                                        foreach (double stock in stocks)
                                        {
                                            objs.Add(stock);
                                        }

                                        ds.Tables[0].Rows.Add(objs.ToArray());
                                    }
                                }
                                else
                                {
                                    // Outside SKU mode, each tiled spec key from TileSaleProps
                                    // becomes a row, and a null list yields no rows. The key also
                                    // fills the single spec column, and money is the product cost
                                    // times the row total.
                                    if (!showSku)
                                    {
                                        List<string> childs = Utility.TileSaleProps(pt, 1);
                                        foreach (string item in childs ?? new List<string>())
                                        {
                                            List<object> objs = new List<object>();
                                            objs.Add(this.grdProduct.Rows[i].Cells[0].Value);
                                            objs.Add(this.grdProduct.Rows[i].Cells[1].Value);
                                            objs.Add(categoryName);
                                            objs.Add(pt.Shelf);
                                            objs.Add(pt.Barcode);
                                            objs.Add(item);

                                            List<double> stocks = new List<double>();
                                            double totalNum = 0;
                                            double totalMoney = 0;

                                            for (int j = 0; j < AppCache.WareHouseList.Count; j++)
                                            {
                                                double tmp = GetStockByWH(pt.StockDetail, AppCache.WareHouseList[j].WareHouseId, item);
                                                stocks.Add(tmp);
                                                totalNum += tmp;
                                            }
                                            totalMoney = totalNum * pt.Cost;

                                            if (Utility.CheckOperation(1901))
                                            {
                                                objs.Add(0);
                                                objs.Add(0);
                                            }
                                            else
                                            {
                                                objs.Add(pt.Cost);
                                                objs.Add(Math.Round(totalMoney, 2));
                                            }
                                            objs.Add(totalNum);

                                            foreach (double stock in stocks)
                                            {
                                                objs.Add(stock);
                                            }

                                            ds.Tables[0].Rows.Add(objs.ToArray());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The single-row branch copies the displayed grid values. The
                                // total row gets empty category, shelf and barcode cells because
                                // it has no product.
                                List<object> objs = new List<object>();
                                objs.Add(this.grdProduct.Rows[i].Cells[0].Value);
                                objs.Add(this.grdProduct.Rows[i].Cells[1].Value);

                                if (pt != null)
                                {
                                    objs.Add(categoryName);
                                    objs.Add(pt.Shelf);
                                    objs.Add(pt.Barcode);
                                }
                                else
                                {
                                    objs.Add(string.Empty);
                                    objs.Add(string.Empty);
                                    objs.Add(string.Empty);
                                }

                                // Pads one empty cell per variant column so the later values stay
                                // aligned with the header.
                                if (Utility.EnableSkuMode)
                                {
                                    objs.Add(string.Empty);
                                    objs.Add(string.Empty);
                                }
                                else
                                {
                                    objs.Add(string.Empty);
                                }

                                if (Utility.CheckOperation(1901))
                                {
                                    objs.Add(0);
                                    objs.Add(0);
                                }
                                else
                                {
                                    objs.Add(this.grdProduct.Rows[i].Cells["colCost"].Value);
                                    objs.Add(this.grdProduct.Rows[i].Cells["colMoney"].Value);
                                }
                                
                                objs.Add(this.grdProduct.Rows[i].Cells["colStock"].Value);

                                for (int j = 0; j < AppCache.WareHouseList.Count; j++)
                                {
                                    // Warehouse values are read from columns 9 + j, which matches
                                    // the header's warehouse order.
                                    objs.Add(this.grdProduct.Rows[i].Cells[9 + j].Value);
                                }

                                ds.Tables[0].Rows.Add(objs.ToArray());
                            }
                        }
                    }

                    try
                    {
                        // Above 65000 rows the data is written as CSV instead: the path is
                        // lowercased and .xls is replaced by .csv, so stock.xls becomes stock.csv.
                        // Smaller tables go to the Excel writer.
                        if (ds.Tables[0].Rows.Count > 65000)
                        {
                            path = path.ToLower().Replace(".xls", ".csv").Replace(".xlsx", ".csv");
                            ExcelManager.ExportToCSV(ds.Tables[0], path);
                        }
                        else
                        {
                            ExcelManager.ExportExcelWithMyXls(ds, path);
                        }
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception em)
                    {
                        // Any exception from either writer is reported with its message, and the
                        // data set is disposed either way.
                        MessageBox.Show("导出失败：" + em.Message);
                    }
                    finally
                    {
                        ds.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Hidden menu item carrying the Ctrl+F shortcut; it forwards to the search button handler.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.btnSearch_Click(this.btnSearch, e);
        }

        private void itemFromExcel_Click(object sender, EventArgs e)
        {
            ImportFromExcel();
        }

        /// <summary>
        /// Configures the import dialog and shows it modally. Destination fields are Code, then
        /// SkuCode or SpecProps depending on SKU mode, then Num. dialog_OnRowValidate reads the
        /// variant cell from the column next to Code, so this order matters. ImportItems is cleared
        /// first so that only rows from this import are submitted.
        /// </summary>
        public void ImportFromExcel()
        {
            DlgImportExcel dialog = new DlgImportExcel();
            
            if (Utility.EnableSkuMode)
            {
                dialog.TemplateUrl = Utility.HelpPortal + "stock_sku_template.xlsx";
            }
            else
            {
                dialog.TemplateUrl = Utility.HelpPortal + "stock_template.xlsx";
            }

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
        /// Once the dialog has processed all rows, asks which warehouse receives the stock and
        /// whether its existing stock should be cleared. Cancelling that choice discards the
        /// collected rows. Declining the clear confirmation returns without uploading and leaves
        /// the rows in ImportItems until the next import clears it.
        /// </summary>
        void dialog_OnImportCompleted(object sender, ImportCompletedEventArgs e)
        {
            if (ImportItems != null)
            {
                if (ImportItems.Count > 0)
                {
                    int whId = 0;
                    Boolean clearOldStocks = false;
                    DlgImportStockTo dlg = new DlgImportStockTo();
                    if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        whId = dlg.WareHouseId;
                        clearOldStocks = dlg.ClearOldStocks;
                    }
                    else
                    {
                        ImportItems.Clear();
                        return;
                    }

                    if (clearOldStocks)
                    {
                        if (!Utility.ShowConfirmDialog("继续将先清除该仓库原有库存，并导入新的数据？"))
                        {
                            return;
                        }
                    }

                    SubmitImportItems(ImportItems, whId, clearOldStocks);
                }
            }
        }

        /// <summary>
        /// Stamps the chosen warehouse on every item, disables the form, shows a progress bar sized
        /// to the item count and uploads on a new worker. The form is re-enabled only in
        /// requestAddWorker_RunWorkerCompleted.
        /// </summary>
        private void SubmitImportItems(List<Stock> importItems, int whId, Boolean clearOldStocks)
        {
            Utility.ShowProgressBar(this, importItems.Count, string.Format("正在上传库存数据，已完成{0}个...", 0));
            this.Enabled = false;

            foreach (Stock item in importItems)
            {
                item.WareHouseId = whId;
            }

            // The items and the clear flag travel together as the worker argument, and
            // requestAddWorker_DoWork unpacks them by index.
            object[] paramObjs = new object[] { importItems, clearOldStocks };

            BackgroundWorker requestAddWorker = new BackgroundWorker();
            requestAddWorker.DoWork += new DoWorkEventHandler(requestAddWorker_DoWork);
            requestAddWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAddWorker_RunWorkerCompleted);

            requestAddWorker.WorkerReportsProgress = true;
            requestAddWorker.ProgressChanged += new ProgressChangedEventHandler(requestAddWorker_ProgressChanged);

            importingStocks = true;

            requestAddWorker.RunWorkerAsync(paramObjs);
        }

        /// <summary>
        /// Uploads the items in batches of 50, so 120 items become batches of 50, 50 and 20. Each
        /// batch is sent as gzip-compressed JSON to an endpoint formed by replacing do.aspx in the
        /// server address with ImportStocks.aspx. It stops at the first failed batch, and batches
        /// already sent stay in place. The result is {success count, error message or null}.
        /// </summary>
        private void requestAddWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] paramObjs = e.Argument as object[];
            List<Stock> stocks = paramObjs[0] as List<Stock>;
            bool clearOldStocks = (bool)paramObjs[1];

            List<List<Stock>> splitStocks = new List<List<Stock>>();
            if (stocks.Count <= 50)
            {
                splitStocks.Add(stocks);
            }
            else
            {
                for (int i = 0; i < stocks.Count; i += 50)
                {
                    int length = 50;

                    // The last batch takes whatever remains; for example, it holds 20 when i is
                    // 100 out of 120.
                    if (stocks.Count - i < 50)
                    {
                        length = stocks.Count - i;
                    }

                    List<Stock> subList = new List<Stock>();
                    subList.AddRange(stocks.GetRange(i, length));

                    splitStocks.Add(subList);
                }
            }

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            //600秒响应时间
            wc.Timeout = 600000;
            // Running total of the counts the server returns, as a plain integer, for each batch.
            int success = 0;
            string errorMsg = null;
            object[] rets = new object[] { 0, null };
            foreach (List<Stock> item in splitStocks)
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("StocksJson", GZipWrapper.Compress(JsonConvert.SerializeObject(item), Encoding.UTF8));
                values.Add("option", clearOldStocks ? "1" : "0");

                ResponseResult rr = new ResponseResult();
                rr.Text = wc.Post(Utility.GetHttpServerAddress().Replace("do.aspx", "ImportStocks.aspx"), values);
                rr.Status = wc.StatusCode;
                // The clear option is sent only with the first batch, so later batches add to what
                // the first one imported instead of wiping it.
                clearOldStocks = false;

                if (rr.Status.Equals(System.Net.HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(rr.Text);

                    if (error == null)
                    {
                        success += Utility.ParseInt(rr.Text);
                        BackgroundWorker worker = sender as BackgroundWorker;
                        // The cumulative count is passed as progress, not a percentage;
                        // requestAddWorker_ProgressChanged displays it as the number completed.
                        worker.ReportProgress(success);
                    }
                    else
                    {
                        errorMsg = error.Message;
                        break;
                    }
                }
                else
                {
                    errorMsg = Utility.ParseError(rr.Status).Message;
                    break;
                }
            }

            rets[0] = success;
            rets[1] = errorMsg;
            wc = null;
            e.Result = rets;
        }

        /// <summary>
        /// ProgressPercentage here carries the row count reported by the worker.
        /// </summary>
        void requestAddWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, string.Format("正在上传库存数据，已完成{0}个...", e.ProgressPercentage));
        }

        /// <summary>
        /// Always removes the progress bar and re-enables the form. On success it reports the count
        /// and rebinds from the cached product list, which also fetches stock again. On failure it
        /// shows the error, and batches uploaded before the failure remain.
        /// </summary>
        private void requestAddWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            importingStocks = false;
            Utility.CancelProgressBar(this);
            this.Enabled = true;

            object[] rets = e.Result as object[];
            int success = (int)rets[0];
            string errMsg = rets[1] as string;

            if (errMsg == null)
            {
                MessageBox.Show("成功导入" + success + "个库存");
                this.BindProductList();
            }
            else
            {
                MessageBox.Show("导入失败：" + errMsg);
            }
        }

        /// <summary>
        /// Validates one preview row, checking each column whose Tag names an import field. Code
        /// must be non-empty and name a cached product, and outside SKU mode a product with
        /// SpecProps also needs the next cell to list its properties. SkuCode reads the product
        /// code from the previous cell, so it must sit right after Code. Errors are marked on the
        /// cell, in the row text and on the row background.
        /// </summary>
        void dialog_OnRowValidate(DataGridView sender, DataGridViewRowEventArgs e)
        {
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                if (sender.Columns[i].Tag != null)
                {
                    string cellData = e.Row.Cells[i].Value.ToString().Trim();
                    switch (sender.Columns[i].Tag.ToString())
                    {
                        case "Code":
                            if (cellData.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            else
                            {
                                Product pt = AppCache.GetProductByCode(cellData);
                                if (pt == null)
                                {
                                    e.Row.Cells[i].ErrorText = string.Format("未找到编码为{0}的产品", cellData);
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                                else if (Utility.EnableSkuMode == false && pt.SpecProps != null) //产品包含规格
                                {
                                    List<CustomProperty> plist = Utility.ParseSalePropsXml(pt.SpecProps, true);

                                    if (e.Row.Cells[i + 1].Value.ToString().Trim().Length <= 0)
                                    {
                                        e.Row.Cells[i + 1].ErrorText = string.Format("规格属性不能为空，正确的如：{0}",
                                            FrmTakeOut.BuildDemoSpecPropsText(plist));
                                        e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                    else
                                    {
                                        // The expected form is name=value pairs joined by commas,
                                        // such as Color=Red,Size=XL, and empty segments are
                                        // skipped. A segment without exactly one '=' stops
                                        // checking the rest.
                                        string[] cells = e.Row.Cells[i + 1].Value.ToString().Trim().Split(',');
                                        foreach (string cell in cells)
                                        {
                                            if (cell.Length > 0)
                                            {
                                                string[] props = cell.Split('=');
                                                if (props.Length != 2)
                                                {
                                                    e.Row.Cells[i + 1].ErrorText = string.Format("规格属性格式有误，正确的如：{0}",
                                                        FrmTakeOut.BuildDemoSpecPropsText(plist));
                                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;

                                                    break;
                                                }

                                                string propName = props[0];

                                                //在属性中找
                                                Boolean isExist = false;
                                                // A pair is accepted when some property with options
                                                // has that exact name and one of its option texts
                                                // equals the value exactly; both comparisons are
                                                // case-sensitive.
                                                foreach (CustomProperty cp in plist)
                                                {
                                                    if (cp.Options.Count > 0 && cp.Name.Equals(propName))
                                                    {
                                                        foreach (Option op in cp.Options)
                                                        {
                                                            if (op.Text.Equals(props[1]))
                                                            {
                                                                isExist = true;
                                                                break;
                                                            }
                                                        }
                                                        if (isExist) break;
                                                    }
                                                }

                                                // Checking continues after an unknown pair, so the
                                                // last bad pair determines the cell's error text.
                                                if (!isExist)
                                                {
                                                    e.Row.Cells[i + 1].ErrorText = string.Format("本产品不存在此规格属性，正确的如：{0}", FrmTakeOut.BuildDemoSpecPropsText(plist));
                                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "SkuCode":
                            // A given SKU code must exist among the product's SKUs. When the
                            // product code is unknown, the SKU is not checked, because the Code
                            // column already reports that.
                            if (cellData.Length > 0)
                            {
                                Product pt = AppCache.GetProductByCode(e.Row.Cells[i - 1].Value.ToString().Trim());
                                if (pt != null)
                                {
                                    SkuItem si = AppCache.FindSkuItem(pt.SkuItems, cellData);
                                    if (si == null)
                                    {
                                        e.Row.Cells[i].ErrorText = string.Format("SKU编码\"{0}\"不存在", cellData);
                                        e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                        e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                    }
                                }
                            }
                            else
                            {
                                // An empty SKU code is an error only for products that have a SKU
                                // list.
                                Product pt = AppCache.GetProductByCode(e.Row.Cells[i - 1].Value.ToString().Trim());
                                if (pt != null && pt.SkuItems != null)
                                {
                                    e.Row.Cells[i].ErrorText = "数据不能为空";
                                    e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                    e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                                }
                            }
                            break;
                        case "Num":
                            if (cellData.Length <= 0)
                            {
                                e.Row.Cells[i].ErrorText = "数据不能为空";
                                e.Row.ErrorText = "本行数据有严重错误，将不会被导入";
                                e.Row.DefaultCellStyle.BackColor = DlgImportExcel.ERROR_BGCOLOR;
                            }
                            else
                            {
                                // The quantity must match FormatTextBox's "num" pattern. This
                                // failure sets a different row message from the other checks.
                                System.Text.RegularExpressions.Regex expr = new System.Text.RegularExpressions.Regex(FormatTextBox.matchExpSet["num"]);
                                if (!expr.IsMatch(cellData))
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
        /// Turns one dialog row into a Stock and adds it to ImportItems. Rows whose Error cell is
        /// "1" are rejected without a lookup, and so are codes missing from the product cache. The
        /// warehouse is not set here; SubmitImportItems assigns it later.
        /// </summary>
        void dialog_OnImport(BackgroundWorker sender, ImportEventArgs e)
        {
            if ("1".Equals(DlgImportExcel.GetCellData(e.DataRow, "Error")))
            {
                e.IsError = true;
                e.ErrorMsg = "本行数据有严重错误，将不会被导入";
                return;
            }

            Stock si = new Stock();

            String pc = DlgImportExcel.GetCellData(e.DataRow, "Code");

            //根据编码找产品
            Product pt = AppCache.GetProductByCode(pc);

            //找到产品
            if (pt != null)
            {
                si.ItemId = pt.ItemId;

                if (Utility.EnableSkuMode)
                {
                    string skuCode = DlgImportExcel.GetCellData(e.DataRow, "SkuCode");

                    // An empty SKU code becomes null, so the record is the product-level stock
                    // that GetStockByWH matches with an empty sku.
                    if (!string.IsNullOrEmpty(skuCode))
                    {
                        si.SkuCode = skuCode;
                    }
                    else
                    {
                        si.SkuCode = null;
                    }
                }
                else
                {
                    // Outside SKU mode, the cell text is converted by FrmTakeOut.BuildFullSpecProp
                    // before being stored.
                    si.SpecProps = FrmTakeOut.BuildFullSpecProp(DlgImportExcel.GetCellData(e.DataRow, "SpecProps"));
                }

                string numText = DlgImportExcel.GetCellData(e.DataRow, "Num");
                // An empty quantity leaves EndNum at its default value.
                if (numText.Length > 0)
                {
                    si.EndNum = Utility.ParseDouble(numText);
                }

                ImportItems.Add(si);
                e.IsError = false;
            }
            else
            {
                e.IsError = true;
                e.ErrorMsg = string.Format("编码为：{0}的产品不存在", pc);
            }
        }

        /// <summary>
        /// Opens the stock log for the product in the row of the first selected cell, as a
        /// maximised MDI child of the main window. Shows a prompt when nothing is selected.
        /// </summary>
        private void btnStockLog_Click(object sender, EventArgs e)
        {
            if (grdProduct.SelectedCells.Count > 0)
            {
                int rindex = grdProduct.SelectedCells[0].RowIndex;
                Product product = grdProduct.Rows[rindex].Tag as Product;

                FrmStockLog fsl = new FrmStockLog(parent);
                fsl.MdiParent = parent;
                fsl.Product = product;
                fsl.Show();
                fsl.WindowState = FormWindowState.Maximized;
            }
            else
            {
                MessageBox.Show("请选择要查询的产品");
            }
        }

        private void grdProduct_DoubleClick(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking any of the nine fixed columns of a product row opens the product view.
        /// Warehouse columns are left to grdProduct_CellClick, and the total row is ignored because
        /// it has no product.
        /// </summary>
        private void grdProduct_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if(e.ColumnIndex >= 0 && e.ColumnIndex <= 8 && e.RowIndex >= 0)
            {
                Product pt = grdProduct.Rows[e.RowIndex].Tag as Product;

                if (pt != null)
                {
                    FrmProductView fpv = new FrmProductView(null, pt);
                    if (DialogResult.OK.Equals(fpv.ShowDialog(this)))
                    {
                    }
                }
            }
        }
	}
}
