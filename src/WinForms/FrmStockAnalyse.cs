/*
 * Builds a replenishment and slow-moving-stock report over the cached product list. Construction
 * and Load fill a tree of product rows, each with SKU or spec-property child rows. After the date
 * dialog, a search or a refresh, the first background request fetches per-warehouse stock.
 * BindStockList then sums that stock into column 9 for the checked warehouses, and a second
 * request fetches sales and profit for the chosen dates, category, source and split flag.
 * BindSaleData derives the remaining columns from columns 3 and 9. The filter, warehouse toggles
 * and export all work from stockList, saleList and the cell texts, without a new stock request.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using FastReport;
using FastReport.Data;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.WinForms.MyControl;
using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms {
    public partial class FrmStockAnalyse : Form {

        /// <summary>
        /// Owning main window; FormClosed asks it to show the previous form again.
        /// </summary>
        private Main parent;
        private bool isRefresh;
        /// <summary>
        /// Sales rows from the last successful sales request, kept so filter and warehouse changes
        /// can rebind without asking the server again.
        /// </summary>
        private List<SaleProfit> saleList;
        /// <summary>
        /// Stock rows from the last successful stock request; null until then, which makes
        /// cmbFilter changes and BindStockList do nothing.
        /// </summary>
        private List<Stock> stockList;
        /// <summary>
        /// Set when operation 1901 is granted; cost and profit cells are then overwritten with
        /// "*****" after the other values are written.
        /// </summary>
        private bool stopcost;
        /// <summary>
        /// Set when operation 1302 is granted; without it, sales money, taxes, profit, daily sales
        /// and days-of-stock show "*".
        /// </summary>
        private bool enableProfit;
        /// <summary>
        /// Split-component flag as of the last search; when true, component products get no rows
        /// and "1" is sent as the sixth sales parameter.
        /// </summary>
        private bool splitComp;
        /// <summary>
        /// Kept in a field so a new LoadStockList can cancel a stock request that is still running.
        /// </summary>
        private BackgroundWorker requestStockWorker;
        /// <summary>
        /// Created on the first find and reused, so the dialog keeps its state between searches.
        /// </summary>
        private DlgSearch dlgSearch;
        
        /// <summary>
        /// Parent rows use image 0 and child rows image 1 of the list built here. The constructor
        /// then fills the warehouse menu, the default dates, the source list and the two permission
        /// flags.
        /// </summary>
        public FrmStockAnalyse(Main parentForm) {
            parent = parentForm;
            InitializeComponent();

            ImageList imgList = new ImageList();
            imgList.Images.Add(Resources.product_16);
            imgList.Images.Add(Resources.icon_attr16);
            this.treeListView1.SmallImageList = imgList;

            // Replaces the designer's placeholder item with one entry per cached warehouse. The
            // entry text starts with "√ " to mark it as checked, and the Tag holds the warehouse
            // id that GetCheckedWHIds reads back.
            this.ddlWareHouse.DropDownItems.Clear();
            foreach (WareHouse wh in AppCache.WareHouseList) {
                ToolStripItem item = ddlWareHouse.DropDownItems.Add("√ " + wh.Name);
                item.Tag = wh.WareHouseId;
            }

            // Default range: from midnight two days before the system time to 23:59:59 today,
            // three calendar days in all.
            this.txtDateBeign.Value = Utility.ParseDateTime(AppCache.SystemTime.AddDays(-2).ToString("yyyy-MM-dd 00:00:00"));
            this.txtDateEnd.Value = Utility.ParseDateTime(AppCache.SystemTime.ToString("yyyy-MM-dd 23:59:59"));
            // This runs before stockList is set, so the SelectedIndexChanged handler it fires does
            // no work.
            cmbFilter.SelectedIndex = 0;//默认为“全部显示”

            BindCategorys();
            // Index 0 means all sources and is sent as an empty string; every other entry's
            // display text is sent as the source, so these labels must match what the server
            // expects.
            this.cmbOrigin.Items.Clear();
            this.cmbOrigin.Items.Add("--全部来源--");
            this.cmbOrigin.Items.Add("实体店");
            if(AppCache.TaobaoStatusList!=null) {
                foreach(TaobaoStatus ts in AppCache.TaobaoStatusList) {
                    // A nick that starts with one of the listed three-character prefixes gets that
                    // prefix's label with the prefix removed by Remove(0,3); any other nick is
                    // shown whole under the last label.
                    if(ts.Nick.StartsWith("JD:")) {
                        this.cmbOrigin.Items.Add("京东网店:" + ts.Nick.Remove(0,3));
                    } else if(ts.Nick.StartsWith("AL:")) {
                        this.cmbOrigin.Items.Add("阿里巴巴:" + ts.Nick.Remove(0, 3));
                    } else if(ts.Nick.StartsWith("AS:")) {
                        this.cmbOrigin.Items.Add("阿里淘工厂:" + ts.Nick.Remove(0, 3));
                    } else if(ts.Nick.StartsWith("WD:")) {
                        this.cmbOrigin.Items.Add("微店网店:" + ts.Nick.Remove(0, 3));
                    } else if(ts.Nick.StartsWith("YZ:")) {
                        this.cmbOrigin.Items.Add("有赞网店:" + ts.Nick.Remove(0, 3));
                    } else if(ts.Nick.StartsWith("ZH:")) {
                        this.cmbOrigin.Items.Add("折800商城:" + ts.Nick.Remove(0,3));
                    } else if(ts.Nick.StartsWith("PD:")) {
                        this.cmbOrigin.Items.Add("拼多多:" + ts.Nick.Remove(0,3));
                    } else if(ts.Nick.StartsWith("DY:")) {
                        this.cmbOrigin.Items.Add("抖音:" + ts.Nick.Remove(0, 3));
                    } else if(ts.Nick.StartsWith("KS:")) {
                        this.cmbOrigin.Items.Add("快手:" + ts.Nick.Remove(0, 3));
                    } else if(ts.Nick.StartsWith("HS:")) {
                        this.cmbOrigin.Items.Add("小红书:" + ts.Nick.Remove(0, 3));
                    } else if(ts.Nick.StartsWith("WX:")) {
                        this.cmbOrigin.Items.Add("微信小店:" + ts.Nick.Remove(0, 3));
                    } else {
                        this.cmbOrigin.Items.Add("淘宝网店:" + ts.Nick);
                    }
                }
            }
            // This fixed entry is added after the nick entries, so it is always the last item in
            // the list.
            this.cmbOrigin.Items.Add("其他网店");
            this.cmbOrigin.SelectedIndex = 0;

            if(Utility.CheckOperation(1901)) {
                this.stopcost = true;
            }
            if(Utility.CheckOperation(1302)) {
                this.enableProfit = true;
            }
        }

        /// <summary>
        /// Category 1 stands for all categories: BindProducts then skips category filtering, and
        /// LoadSaleData sends "0".
        /// </summary>
        private int currentCategoryId = 1;
        /// <summary>
        /// Puts a fresh category tree into the drop-down and preselects the current category when
        /// FindTreeNode finds it under the first root node.
        /// </summary>
        private void BindCategorys() {
            CategoryTreeView treeView = new CategoryTreeView();
            treeView.Dock = DockStyle.Fill;
            this.cmbCatetory.SetTreeView(treeView);
            TreeNode node = Utility.FindTreeNode(treeView.Nodes[0], currentCategoryId);
            if(node != null) {
                this.cmbCatetory.SetCurSelected(node);
            }
        }

        /// <summary>
        /// Rows appear at once with zero sales and the cached stock; real figures arrive only after
        /// a stock load.
        /// </summary>
        private void FrmStockAnalyse_Load(object sender, EventArgs e) {
            BindProducts();
        }

        /// <summary>
        /// Asks for the date range when the form first appears. Nothing is fetched if the dialog is
        /// cancelled, and the rows keep their placeholder values.
        /// </summary>
        private void FrmStockAnalyse_Shown(object sender, EventArgs e) {
            DlgSelectDate dialog = new DlgSelectDate();
            dialog.DateBegin = this.txtDateBeign.Value;
            dialog.DateEnd = this.txtDateEnd.Value;
            dialog.DateFormat = "yyyy-MM-dd";
            if (dialog.ShowDialog(this).Equals(DialogResult.OK)) {
                this.txtDateBeign.Value = dialog.DateBegin;
                this.txtDateEnd.Value = dialog.DateEnd;
                LoadStockList();
            }
        }

        /// <summary>
        /// Clears and rebuilds every row, so it also resets all computed columns and undoes rows
        /// that SetVisible removed. The column order written here (code, name, spec, quantity,
        /// money, cost, taxes, profit, daily, stock, days, replenishment, unsalable, shelf) is the
        /// order behind each SubItems index used below.
        /// </summary>
        private void BindProducts() {
            this.treeListView1.Items.Clear();
            bool skuMode = Utility.EnableSkuMode;
            foreach (Product product in AppCache.ProductList) {
                if (currentCategoryId == 1 || product.CategoryId == currentCategoryId) {
                    // Only enabled products with a non-blank code other than the "暂缺" placeholder
                    // are listed.
                    if (product.Enable.Equals("1") && product.Code.Trim().Length > 0 && !product.Code.Equals("暂缺")) {
                        // With splitComp on, component products are left out entirely.
                        if (!splitComp || product.IsComponent != 1)
                        {
                            string productName = null;
                            if (product.IsComponent == 1)
                            {
                                productName = "[组合]" + product.Name;
                            }
                            else
                            {
                                productName = product.Name;
                            }
                            TreeListViewItem item = new TreeListViewItem(product.Code, 0);
                            item.SubItems.Add(productName);//产品名称
                            item.SubItems.Add(string.Empty);//规格属性
                            item.SubItems.Add("0");//销售数量
                            item.SubItems.Add("0");//销售金额
                            item.SubItems.Add("0");//商品成本
                            item.SubItems.Add("0");//税金
                            item.SubItems.Add("0");//利润
                            item.SubItems.Add("0");//日均销量
                            item.SubItems.Add(product.CurrStock.ToString());//现有库存
                            item.SubItems.Add("0");//可销天数
                            item.SubItems.Add("0");//补货建议
                            item.SubItems.Add(string.Empty);//滞销
                            item.SubItems.Add(product.Shelf);//货架编号
                            // The parent Tag is the Product and the child Tags are strings; later
                            // handlers tell parent rows from child rows by this.
                            item.Tag = product;
                            this.treeListView1.Items.Add(item);


                            // In SKU mode the child rows come from SkuItems, and each Tag is the
                            // SKU code that GetStockNum and FindSaleProfit match on.
                            if (skuMode) {
                                if (product.SkuItems != null) {
                                    foreach (SkuItem sku in product.SkuItems) {
                                        TreeListViewItem childItem = new TreeListViewItem(sku.SkuCode, 1);
                                        childItem.SubItems.Add(sku.SkuName);  //产品名称
                                        childItem.SubItems.Add(sku.SkuName);  //规格属性
                                        childItem.SubItems.Add("0");//销售数量
                                        childItem.SubItems.Add("0");//销售金额
                                        childItem.SubItems.Add("0");//商品成本
                                        childItem.SubItems.Add("0");//税金
                                        childItem.SubItems.Add("0");//利润
                                        childItem.SubItems.Add("0");//日均销量
                                        childItem.SubItems.Add(sku.Stock.ToString());//现有库存
                                        childItem.SubItems.Add("0");//可销天数
                                        childItem.SubItems.Add("0");//补货建议
                                        childItem.SubItems.Add(string.Empty);//滞销
                                        // A SKU with no shelf of its own shows the product's
                                        // shelf.
                                        childItem.SubItems.Add(string.IsNullOrEmpty(sku.Shelf)? product.Shelf:sku.Shelf);//货架编号
                                        
                                        childItem.Tag = sku.SkuCode;
                                        item.Items.Add(childItem);
                                    }
                                }
                            } else {
                                // Without SKU mode, each flattened sale-property text becomes a
                                // child row. It keeps the product code, and its Tag is the
                                // property text matched later through BuildSpecPropsText.
                                List<string> list = Utility.TileSaleProps(product, 1);
                                if (list != null) {
                                    for (int i = 0; i < list.Count; i++) {
                                        TreeListViewItem childItem = new TreeListViewItem(product.Code, 1);
                                        childItem.SubItems.Add(list[i]);  //产品名称
                                        childItem.SubItems.Add(list[i]);  //规格属性
                                        childItem.SubItems.Add("0");//销售数量
                                        childItem.SubItems.Add("0");//销售金额
                                        childItem.SubItems.Add("0");//商品成本
                                        childItem.SubItems.Add("0");//税金
                                        childItem.SubItems.Add("0");//利润
                                        childItem.SubItems.Add("0");//日均销量
                                        childItem.SubItems.Add(product.CurrStock.ToString());//现有库存
                                        childItem.SubItems.Add("0");//可销天数
                                        childItem.SubItems.Add("0");//补货建议
                                        childItem.SubItems.Add(string.Empty);//滞销
                                        childItem.SubItems.Add(product.Shelf);//货架编号
                                        
                                        childItem.Tag = list[i];
                                        item.Items.Add(childItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //加载产品库存信息
        private void LoadStockList() {
            // A running request is asked to cancel and given half a second before a new worker
            // replaces it in the field.
            if(this.requestStockWorker != null && requestStockWorker.IsBusy) {
                requestStockWorker.CancelAsync();
                Thread.Sleep(500);
            }
            Utility.ShowWait(this);
            requestStockWorker = new BackgroundWorker();
            requestStockWorker.DoWork += new DoWorkEventHandler(requestStockWorker_DoWork);
            requestStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            requestStockWorker.WorkerSupportsCancellation = true;
            requestStockWorker.RunWorkerAsync();
            // Refresh stays disabled until the stock request completes, whether it succeeds or
            // fails.
            btnRefresh.Enabled = false;
        }

        /// <summary>
        /// Runs on the worker thread and posts the stock list request. e.Result stays null when the
        /// status is not OK, which the completion handler reports as a failed request. Otherwise it
        /// holds either the parsed stock list or the server's error.
        /// </summary>
        private void requestStockWorker_DoWork(object sender, DoWorkEventArgs e) {
            BackgroundWorker bgWorker = this.requestStockWorker;
            if(bgWorker != null) {
                if(bgWorker.CancellationPending) {
                    e.Cancel = true;
                    Utility.WriteLine("requestStockWorker Canceled on DoWork");
                }
            }
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetProductStocksList");
            ResponseResult result = new ResponseResult();

            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                ResponseError error = Utility.ParseError(result.Text);
                if(error == null) {
                    List<Stock> stocks = Stock.ParseJSONArray(result.Text);
                    e.Result = stocks;
                } else {
                    e.Result = error;
                }
            }
        }

        //有一个产品的库存出现在多仓库时，把库存做合并处理
        private List<Stock> MergerStocks(List<Stock> list) {
            Dictionary<string, Stock> tmp = new Dictionary<string, Stock>();
            string sign;
            Stock last;
            foreach(Stock stock in list) {
                sign = stock.ItemId + ":" + stock.SpecProps + ":" + stock.SkuCode;
                if(tmp.ContainsKey(sign)) {
                    last = tmp[sign];
                    last.EndNum += stock.EndNum;
                } else {
                    tmp.Add(sign, stock);
                }
            }
            return new List<Stock>(tmp.Values);
        }

        /// <summary>
        /// Back on the UI thread; the early return covers a form that was closed while the request
        /// was still running.
        /// </summary>
        private void requestStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if(this.IsDisposed) {
                return;
            }
            Utility.CancelWait(this);
            if(e.Result == null) {
                MessageBox.Show("访问失败，请稍后重试");
            } else {
                if(e.Result is ResponseError) {
                    Utility.ShowError((ResponseError)e.Result);
                } else {
                    // Stock has to be bound before sales, because BindSaleData reads the stock in
                    // column 9 for replenishment, days of stock and the unsalable check.
                    stockList = (List<Stock>)e.Result;
                    //加载产品后汇总数量
                    BindStockList();
                    //加载了产品库存，下面加载销售数量
                    LoadSaleData();
                }
            }
            btnRefresh.Enabled = true;
        }

        /// <summary>
        /// Recomputes column 9 for each parent and child row from stockList and the checked
        /// warehouses, and stores the total in product.CurrStock. It also stores the matching stock
        /// rows in product.StockDetail, changing the cached Product objects.
        /// </summary>
        private void BindStockList() {
            if(stockList == null) {
                return;
            }
            bool skuMode = Utility.EnableSkuMode;
            List<int> wareHouses = GetCheckedWHIds();//保存用户选中的显示库存仓库
            for(int i = 0; i < treeListView1.Items.Count; i++) {
                Product product = treeListView1.Items[i].Tag as Product;
                List<Stock> myStocks = null;
                // Component products take their stock from Main.SumComponentsStock, which is
                // expected to fill StockDetail; other products take their own rows from stockList.
                if (product.IsComponent == 0)
                {
                    myStocks = FindStocks(product.ItemId, stockList);
                    product.StockDetail = myStocks;//暂存以备下一步处理
                }
                else {
                    Main.SumComponentsStock(product, stockList);
                    myStocks = product.StockDetail;
                }
                double totalNum = 0;
                // A product with neither spec props nor SKU items counts only its stock rows that
                // carry no spec or SKU. Any other product's total is the sum of its child rows,
                // each matched by SKU code or spec text depending on the mode.
                if(product.SpecProps == null && product.SkuItems == null) {
                    totalNum = GetStockNum(myStocks, wareHouses, null, null);
                } else {
                    double subItemNum;
                    foreach(TreeListViewItem subItem in treeListView1.Items[i].Items) {
                        subItemNum = 0;
                        if(skuMode) {
                            subItemNum = GetStockNum(myStocks, wareHouses, null, subItem.Tag as string);
                        } else {
                            subItemNum = GetStockNum(myStocks, wareHouses, subItem.Tag as string, null);
                        }
                        totalNum += subItemNum;
                        subItem.SubItems[9].Text = subItemNum.ToString();
                    }
                }
                product.CurrStock = totalNum;//保存库存以备下一步计算销售成本
                treeListView1.Items[i].SubItems[9].Text = totalNum.ToString();
            }
        }

        //获取所有用户选中的库存仓库ID集合
        private List<int> GetCheckedWHIds() {
            // A warehouse counts as checked while its menu text starts with "√"; the click handler
            // swaps that mark with "□".
            List<int> list = new List<int>();
            for(int i = 0; i < this.ddlWareHouse.DropDownItems.Count; i++) {
                if(this.ddlWareHouse.DropDownItems[i].Text.StartsWith("√")) {
                    list.Add((int)this.ddlWareHouse.DropDownItems[i].Tag);
                }
            }
            return list;
        }

        //获取指定产品在指定仓库中的库存数量
        private double GetStockNum(List<Stock> stocks, List<int> warehouseIds,string specProps,string skuCode) {
            double totalNum = 0;
            if(stocks == null) {
                return 0;
            }
            foreach (int id in warehouseIds) {
                foreach (Stock stock in stocks) {
                    if (stock.WareHouseId == id) {
                        // For the plain product case, rows that carry spec props or a SKU code are
                        // skipped, so variant stock is not counted in the parent total.
                        if(string.IsNullOrEmpty(specProps) && string.IsNullOrEmpty(skuCode)) {
                            if(!string.IsNullOrEmpty(stock.SpecProps) || !string.IsNullOrEmpty(stock.SkuCode)) {
                                continue;
                            }
                            totalNum += stock.EndNum;
                            break;
                        } else {
                            if(!string.IsNullOrEmpty(specProps)) {//查询指定属性产品
                                // The raw SpecProps of the stock row is turned into display text
                                // so it can be compared with the child row's Tag.
                                if(!specProps.Equals(FrmStockQuery.BuildSpecPropsText(stock.SpecProps))) {
                                    continue;
                                }
                                totalNum += stock.EndNum;
                                break;
                            } else if(!string.IsNullOrEmpty(skuCode)) {
                                if(!skuCode.Equals(stock.SkuCode)) {
                                    continue;
                                }
                                totalNum += stock.EndNum;
                                break;
                            }
                        }
                    }
                }
            }
            return totalNum;
        }

        /// <summary>
        /// Linear search over parent rows only; returns null when no product has that item id.
        /// </summary>
        private TreeListViewItem FindItemByItemId(int productId) {
            for(int i = 0; i < treeListView1.Items.Count; i++) {
                Product product = treeListView1.Items[i].Tag as Product;
                if(product.ItemId == productId) {
                    return treeListView1.Items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every stock row for the item, from all warehouses; the list is empty, never
        /// null, when nothing matches.
        /// </summary>
        private List<Stock> FindStocks(int itemId, List<Stock> allStocks) {
            List<Stock> list = new List<Stock>();
            foreach(Stock item in allStocks) {
                if(item.ItemId == itemId) {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Starts the sales request. The array order sets param1 to param6: SKU-mode setting,
        /// category ("0" for all), begin and end dates as yyyy-MM-dd, the source text (empty for
        /// all), and the split flag.
        /// </summary>
        public void LoadSaleData() {
            Utility.ShowWait(this);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(new string[] { 
                AppCache.GetSystemSettingValue("SkuMode","0"),//SkuMode
                currentCategoryId<=1 ? "0" : currentCategoryId.ToString(),//CategoryId 
                txtDateBeign.Value.ToString("yyyy-MM-dd"),//dateBegin 
                txtDateEnd.Value.ToString("yyyy-MM-dd"),//dateEnd 
                this.cmbOrigin.SelectedIndex<=0? string.Empty:this.cmbOrigin.SelectedItem.ToString(),//source
                this.splitComp? "1":"0"});
        }

        /// <summary>
        /// Only the HTTP call runs here; the response is parsed on the UI thread. The timeout is
        /// set well above the stock request's because this report can take long.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e) {
            string[] args = e.Argument as string[];
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            wc.Timeout = 300000;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "SaleProfitToSkuReportV3");
            nvc.Add("param1", args[0]);
            nvc.Add("param2", args[1]);
            nvc.Add("param3", args[2]);
            nvc.Add("param4", args[3]);
            nvc.Add("param5", args[4]);
            nvc.Add("param6", args[5]);
            ResponseResult result = new ResponseResult();

            result.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = wc.StatusCode;
            wc = null;
            e.Result = result;
        }

        /// <summary>
        /// A non-OK status is turned into an error from the status code; an OK response can still
        /// carry a server error in its text.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if(this.IsDisposed) {
                return;
            }
            ResponseResult result = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                error = Utility.ParseError(result.Text);
                if(error == null) {
                    saleList = SaleProfit.ParseJSONArray(result.Text);
                    BindSaleData();
                } else {
                    Utility.ShowError(error);
                }
            } else {
                Utility.ShowError(Utility.ParseError(result.Status));
            }
        }

        /// <summary>
        /// Fills the sales-derived columns. Day is the span from midnight of the begin date to the
        /// end value; for the default range that is just under 3 (about 2.99999). Daily sales =
        /// sold / day, days of stock = stock × day / sold, and replenishment = sold − stock,
        /// floored at 0. For example, 30 sold with 12 in stock over 3 days gives 10 per day, 1.2
        /// days and 18 to reorder.
        /// </summary>
        private void BindSaleData() {
            if (saleList == null) {
                return;
            }
            bool skuMode = Utility.EnableSkuMode;
            // UnsalableOnDay is the minimum average daily quantity; a row with stock is flagged
            // when its period sales fall below that × day. With 1 and a 3-day range, selling 2 is
            // flagged and selling 3 is not.
            decimal unsalableOnDay = decimal.Parse(AppCache.GetSystemSettingValue("UnsalableOnDay", "1"));
            decimal day = decimal.Parse((this.txtDateEnd.Value - Utility.ParseDateTime(this.txtDateBeign.Value.ToString("yyyy-MM-dd 00:00:00"))).TotalDays.ToString());
            //先按产品级别进行统计
            for (int i = 0; i < treeListView1.Items.Count; i++) {
                Product product = treeListView1.Items[i].Tag as Product;
                if (product.SpecProps == null && product.SkuItems == null) {//没有属性的商品部分
                    // FindSaleProfit never returns null, so every row is filled, and a product
                    // with no sales gets an empty SaleProfit.
                    SaleProfit pSaleProfit = FindSaleProfit(product.ItemId, skuMode, null);
                    if (pSaleProfit != null) {
                        // Column 9 was written by BindStockList as a number, so it parses here as
                        // the stock for the checked warehouses.
                        decimal filter_stock = decimal.Parse(treeListView1.Items[i].SubItems[9].Text);
                        treeListView1.Items[i].SubItems[3].Text = Math.Round(pSaleProfit.TotalNum, 2).ToString("0.###");
                        treeListView1.Items[i].SubItems[5].Text = Math.Round(pSaleProfit.TotalCost, 2).ToString("0.##");
                        if (enableProfit)
                        {
                            treeListView1.Items[i].SubItems[4].Text = Math.Round(pSaleProfit.TotalMoney, 2).ToString("0.##");
                            treeListView1.Items[i].SubItems[6].Text = Math.Round(pSaleProfit.Taxes, 2).ToString("0.##");
                            treeListView1.Items[i].SubItems[7].Text = Math.Round(pSaleProfit.Profit, 2).ToString("0.##");
                            treeListView1.Items[i].SubItems[8].Text = Math.Round(pSaleProfit.TotalNum / day, 2).ToString("0.##");
                            // Days of stock is left blank when nothing sold, to avoid dividing by
                            // zero; the export turns a blank into 99999.
                            if (pSaleProfit.TotalNum > 0)
                            {
                                treeListView1.Items[i].SubItems[10].Text = Math.Round(filter_stock * day / pSaleProfit.TotalNum, 2).ToString("0.##");
                            }
                            else {
                                treeListView1.Items[i].SubItems[10].Text = "";
                            }
                        }
                        else
                        {
                            treeListView1.Items[i].SubItems[4].Text = "*";
                            treeListView1.Items[i].SubItems[6].Text = "*";
                            treeListView1.Items[i].SubItems[7].Text = "*";
                            treeListView1.Items[i].SubItems[8].Text = "*";
                            treeListView1.Items[i].SubItems[10].Text = "*";
                        }
                        // This runs after the profit branch, so cost and profit stay masked even
                        // when profit display is allowed.
                        if (stopcost)
                        {
                            treeListView1.Items[i].SubItems[5].Text = "*****";
                            treeListView1.Items[i].SubItems[7].Text = "*****";
                        }
                        
                        decimal replenishment = pSaleProfit.TotalNum - filter_stock;
                        if (replenishment <= 0) {
                            replenishment = 0;
                        }
                        treeListView1.Items[i].SubItems[11].Text = replenishment.ToString("0.##");
                        if (replenishment > 0) {
                            treeListView1.Items[i].SubItems[11].ForeColor = Color.Red;
                        } else {
                            treeListView1.Items[i].SubItems[11].ForeColor = Color.Black;
                        }

                        if (filter_stock > 0 && pSaleProfit.TotalNum < unsalableOnDay * day) {
                            treeListView1.Items[i].SubItems[12].Text = "滞销";
                            treeListView1.Items[i].SubItems[12].ForeColor = Color.FromArgb(202,9,177);
                        } else {
                            treeListView1.Items[i].SubItems[12].Text = string.Empty;
                        }
                    }
                } else {//有属性的商品部分
                    // The parent row shows the sum of its children, each rounded to two decimals
                    // first. Its replenishment is the sum of the children's floored values, not
                    // sold minus stock at parent level.
                    SaleProfit total = new SaleProfit();
                    decimal totalReplenishment = 0;
                    bool showPartUnsalable = false;//出现部分滞销标记
                    // Starts true and turns false on the first child that is not flagged. All
                    // children flagged gives "滞销", some gives "部分", none gives an empty cell.
                    bool onlyUnsalable = true;//除出现了部分滞销就是全部滞销
                    foreach (TreeListViewItem subItem in treeListView1.Items[i].Items) {
                        SaleProfit specPropsSaleProfit = FindSaleProfit(product.ItemId, skuMode, (string)subItem.Tag);
                        if (specPropsSaleProfit != null) {
                            decimal filter_stock = decimal.Parse(subItem.SubItems[9].Text);
                            subItem.SubItems[3].Text = Math.Round(specPropsSaleProfit.TotalNum, 2).ToString("0.##");
                            subItem.SubItems[5].Text = Math.Round(specPropsSaleProfit.TotalCost, 2).ToString("0.##");
                            if (enableProfit)
                            {
                                subItem.SubItems[4].Text = Math.Round(specPropsSaleProfit.TotalMoney, 2).ToString("0.##");
                                subItem.SubItems[6].Text = Math.Round(specPropsSaleProfit.Taxes, 2).ToString("0.##");
                                subItem.SubItems[7].Text = Math.Round(specPropsSaleProfit.Profit, 2).ToString("0.##");
                                subItem.SubItems[8].Text = Math.Round(specPropsSaleProfit.TotalNum / day, 2).ToString("0.##");
                                if (specPropsSaleProfit.TotalNum > 0)
                                {
                                    subItem.SubItems[10].Text = Math.Round(filter_stock * day / specPropsSaleProfit.TotalNum, 2).ToString("0.##");
                                }
                                else {
                                    subItem.SubItems[10].Text = "";
                                }
                            } else {
                                subItem.SubItems[4].Text = "*";
                                subItem.SubItems[6].Text = "*";
                                subItem.SubItems[7].Text = "*";
                                subItem.SubItems[8].Text = "*";
                                subItem.SubItems[10].Text = "*";
                            }
                            if (stopcost) {
                                subItem.SubItems[5].Text = "*****";
                                subItem.SubItems[7].Text = "*****";
                            }
                            // Here sold is rounded before subtracting, which the product-level
                            // branch does not do.
                            decimal replenishment = System.Math.Round(specPropsSaleProfit.TotalNum, 2) - filter_stock;
                            if (replenishment <= 0) {
                                replenishment = 0;
                            }
                            subItem.SubItems[11].Text = replenishment.ToString("0.##");
                            if (replenishment > 0) {
                                subItem.SubItems[11].ForeColor = Color.Red;
                            } else {
                                subItem.SubItems[11].ForeColor = Color.Black;
                            }

                            if (filter_stock > 0 && specPropsSaleProfit.TotalNum < unsalableOnDay * day) {
                                subItem.SubItems[12].Text = "滞销";
                                subItem.SubItems[12].ForeColor = Color.FromArgb(202, 9, 177);
                                showPartUnsalable = true;
                            } else {
                                onlyUnsalable = false;
                                subItem.SubItems[12].Text = string.Empty;
                            }

                            total.TotalNum += System.Math.Round(specPropsSaleProfit.TotalNum, 2);
                            total.TotalMoney += System.Math.Round(specPropsSaleProfit.TotalMoney, 2);
                            total.TotalCost += System.Math.Round(specPropsSaleProfit.TotalCost, 2);
                            total.Taxes += System.Math.Round(specPropsSaleProfit.Taxes, 2);
                            total.Profit += System.Math.Round(specPropsSaleProfit.Profit, 2);
                            totalReplenishment += replenishment;
                        }
                    }
                    treeListView1.Items[i].SubItems[3].Text = total.TotalNum.ToString("0.##");
                    treeListView1.Items[i].SubItems[5].Text = total.TotalCost.ToString("0.##");
                    if (enableProfit)
                    {
                        treeListView1.Items[i].SubItems[4].Text = total.TotalMoney.ToString("0.##");
                        treeListView1.Items[i].SubItems[6].Text = total.Taxes.ToString("0.##");
                        treeListView1.Items[i].SubItems[7].Text = total.Profit.ToString("0.##");
                        treeListView1.Items[i].SubItems[8].Text = Math.Round(total.TotalNum / day, 2).ToString("0.##");
                        // Uses the parent's summed stock in column 9 against the summed sales for
                        // the parent's days of stock.
                        decimal filter_stock = decimal.Parse(treeListView1.Items[i].SubItems[9].Text);
                        if (total.TotalNum > 0)
                        {
                            treeListView1.Items[i].SubItems[10].Text = Math.Round(filter_stock * day / total.TotalNum, 2).ToString("0.##");
                        }
                        else {
                            treeListView1.Items[i].SubItems[10].Text = "";
                        }
                    } else {
                        treeListView1.Items[i].SubItems[4].Text = "*";
                        treeListView1.Items[i].SubItems[6].Text = "*";
                        treeListView1.Items[i].SubItems[7].Text = "*";
                        treeListView1.Items[i].SubItems[8].Text = "*";
                        treeListView1.Items[i].SubItems[10].Text = "*";
                    }
                    if (stopcost) {
                        treeListView1.Items[i].SubItems[5].Text = "*****";
                        treeListView1.Items[i].SubItems[7].Text = "*****";
                    }
                    treeListView1.Items[i].SubItems[11].Text = totalReplenishment.ToString("0.##");
                    if (totalReplenishment > 0) {
                        treeListView1.Items[i].SubItems[11].ForeColor = Color.Red;
                    } else {
                        treeListView1.Items[i].SubItems[11].ForeColor = Color.Black;
                    }

                    if (showPartUnsalable) {
                        if (onlyUnsalable) {
                            treeListView1.Items[i].SubItems[12].Text = "滞销";
                            treeListView1.Items[i].SubItems[12].ForeColor = Color.FromArgb(202, 9, 177);
                        } else {
                            treeListView1.Items[i].SubItems[12].Text = "部分";
                            treeListView1.Items[i].SubItems[12].ForeColor = Color.FromArgb(238, 162, 87);
                        }
                    } else {
                        treeListView1.Items[i].SubItems[12].Text = string.Empty;
                    }
                }
            }
            // Filtering removes rows, so it must run after all columns are filled, because
            // SetVisible decides from columns 11 and 12.
            if (cmbFilter.SelectedItem != null && !"显示全部".Equals(cmbFilter.SelectedItem.ToString())) {
                SetVisible();
            }
        }

        /// <summary>
        /// Returns the first sales row for the item whose Product part matches. A product-level
        /// request (null) matches a row with no Product part. A child request matches the raw SKU
        /// code in SKU mode, or the built spec text otherwise. With no match it returns a new empty
        /// SaleProfit instead of null.
        /// </summary>
        private SaleProfit FindSaleProfit(int itemId, bool skuMode, string specProps) {
            foreach (SaleProfit item in saleList) {
                if (item.ProductId == itemId) {
                    if(item.Product == null && specProps == null) {
                        return item;
                    } else {
                        if(specProps != null) {
                            if(skuMode) {
                                if(specProps.Equals(item.Product)) {
                                    return item;
                                }
                            } else if(specProps.Equals(FrmStockQuery.BuildSpecPropsText(item.Product))) {
                                return item;
                            }
                        }
                    }
                }
            }
            return new SaleProfit();
        }

        private void FrmStockAnalyse_FormClosed(object sender, FormClosedEventArgs e) {
            this.parent.ShowLastForm();
        }

        private void btnBack_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the rows from the cache and refetches stock and sales, keeping the current
        /// category and split setting.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e) {
            BindProducts();
            LoadStockList();
            this.isRefresh = true;
        }

        /// <summary>
        /// The category box's Tag holds the selected category id; with nothing selected the search
        /// does nothing. Rows are rebuilt only when the category or split option changed, but stock
        /// and sales are always refetched.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e) {
            if(this.cmbCatetory.Tag == null) {
                return;
            }
            if (((int)this.cmbCatetory.Tag) != currentCategoryId || chkSplitComp.Checked != splitComp) {
                currentCategoryId = (int)this.cmbCatetory.Tag;
                splitComp = chkSplitComp.Checked;
                BindProducts();
            }
            LoadStockList();
        }

        /// <summary>
        /// Shows a FastReport report from Reports/rptSaleProfit.frx under the startup path, with a
        /// title built from the two date texts and saleList registered as "Products". The report is
        /// disposed whether showing succeeds or fails.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) {
            //打印
            Report report = new Report();
            string path = Application.StartupPath + "/Reports/rptSaleProfit.frx";
            if (!System.IO.File.Exists(path)) {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(path);
            //报表参数赋值
            string title = "销售利润统计报表 " + txtDateBeign.Text + "至" + txtDateEnd.Text;
            Parameter param = new Parameter("ReportTitle");
            param.Value = title;
            report.Parameters.Add(param);
            report.RegisterData(saleList, "Products");

            try {
                report.Show();
            } catch (Exception exp) {
                MessageBox.Show("显示报表时错误：" + exp.Message);
            } finally {
                report.Dispose();
            }
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            Utility.OpenWebUrl("http://www.inventory-help.example/help/report.htm");
        }

        /// <summary>
        /// First saves the empty workbook resource to the chosen path, then fills a table from the
        /// visible cell texts and writes it to that path. Masked "*" cells are passed through
        /// Utility.ParseDouble like any other number.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e) {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel文件|*.xls;*.xlsx";
            sfd.AddExtension = true;
            sfd.DefaultExt = ".xls";
            sfd.FileName = "补货与滞销预警_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            sfd.CheckPathExists = true;
            if (sfd.ShowDialog(this).Equals(DialogResult.OK)) {
                string path = sfd.FileName;
                //将excel模板保存到用户指定的路径
                if (Utility.SaveResourceToFile(Resources.oledb_empty, path)) {
                    sfd.Dispose();
                    DataSet ds = new DataSet();
                    ds.Tables.Add("补货与滞销预警");
                    ds.Tables[0].Columns.Add("产品编码");
                    ds.Tables[0].Columns.Add("产品名称");
                    ds.Tables[0].Columns.Add("SKU编码");
                    ds.Tables[0].Columns.Add("规格属性");
                    ds.Tables[0].Columns.Add("销售数量", typeof(double));
                    ds.Tables[0].Columns.Add("销售金额", typeof(double));
                    ds.Tables[0].Columns.Add("商品成本", typeof(double));
                    ds.Tables[0].Columns.Add("税金", typeof(double));
                    ds.Tables[0].Columns.Add("利润", typeof(double));
                    ds.Tables[0].Columns.Add("日均销量", typeof(double));
                    ds.Tables[0].Columns.Add("现有库存", typeof(double));
                    ds.Tables[0].Columns.Add("可销天数", typeof(double));
                    ds.Tables[0].Columns.Add("补货建议", typeof(double));
                    ds.Tables[0].Columns.Add("滞销提示");
                    ds.Tables[0].Columns.Add("货架编号");
                    for (int i = 0; i < treeListView1.Items.Count; i++) {
                        // A row with no children becomes one line with no SKU code. A parent with
                        // children becomes one line per child, repeating the parent's code and
                        // name and taking the SKU code from the child's first column.
                        if (treeListView1.Items[i].Items.Count <= 0) {
                            object[] arr = new object[ds.Tables[0].Columns.Count];
                            arr[0] = treeListView1.Items[i].SubItems[0].Text;
                            arr[1] = treeListView1.Items[i].SubItems[1].Text;
                            arr[3] = treeListView1.Items[i].SubItems[2].Text;
                            arr[4] = Utility.ParseDouble(treeListView1.Items[i].SubItems[3].Text);
                            arr[5] = Utility.ParseDouble(treeListView1.Items[i].SubItems[4].Text);
                            arr[6] = Utility.ParseDouble(treeListView1.Items[i].SubItems[5].Text);
                            arr[7] = Utility.ParseDouble(treeListView1.Items[i].SubItems[6].Text);
                            arr[8] = Utility.ParseDouble(treeListView1.Items[i].SubItems[7].Text);
                            arr[9] = Utility.ParseDouble(treeListView1.Items[i].SubItems[8].Text);
                            arr[10] = Utility.ParseDouble(treeListView1.Items[i].SubItems[9].Text);
                            if (treeListView1.Items[i].SubItems[10].Text.Trim().Length <= 0)
                            {
                                // A blank days-of-stock cell (nothing sold) is exported as 99999.
                                arr[11] = 99999;
                            }
                            else {
                                arr[11] = Utility.ParseDouble(treeListView1.Items[i].SubItems[10].Text);
                            }
                            arr[12] = Utility.ParseDouble(treeListView1.Items[i].SubItems[11].Text);
                            arr[13] = treeListView1.Items[i].SubItems[12].Text;
                            arr[14] = treeListView1.Items[i].SubItems[13].Text;
                            ds.Tables[0].Rows.Add(arr);
                            continue;
                        }
                        for(int j=0;j < treeListView1.Items[i].Items.Count;j++) {
                            object[] arr = new object[ds.Tables[0].Columns.Count];
                            arr[0] = treeListView1.Items[i].SubItems[0].Text;
                            arr[1] = treeListView1.Items[i].SubItems[1].Text;
                            arr[2] = treeListView1.Items[i].Items[j].SubItems[0].Text;
                            arr[3] = treeListView1.Items[i].Items[j].SubItems[2].Text;
                            arr[4] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[3].Text);
                            arr[5] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[4].Text);
                            arr[6] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[5].Text);
                            arr[7] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[6].Text);
                            arr[8] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[7].Text);
                            arr[9] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[8].Text);
                            arr[10] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[9].Text);
                            if (treeListView1.Items[i].Items[j].SubItems[10].Text.Trim().Length <= 0)
                            {
                                arr[11] = 99999;
                            }
                            else {
                                arr[11] = treeListView1.Items[i].Items[j].SubItems[10].Text;
                            }
                            arr[12] = Utility.ParseDouble(treeListView1.Items[i].Items[j].SubItems[11].Text);
                            arr[13] = treeListView1.Items[i].Items[j].SubItems[12].Text;
                            arr[14] = treeListView1.Items[i].Items[j].SubItems[13].Text;
                            ds.Tables[0].Rows.Add(arr);
                        }
                    }
                    // The SKU column is dropped when SKU mode is off, since in that mode child
                    // rows carry the product code, not a SKU.
                    if(!Utility.EnableSkuMode) {
                        ds.Tables[0].Columns.Remove("SKU编码");
                    }
                    try {
                        ExcelManager.ExportExcelWithMyXls(ds, path);
                        MessageBox.Show("导出成功！");
                    } catch (Exception exp) {
                        MessageBox.Show("导出失败：" + exp.Message);
                    } finally {
                        ds.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the sales detail dialog for one product with the current dates, split flag and
        /// source, passing the already displayed sold quantity as the total.
        /// </summary>
        private void ShowDetail(Product product, double totalNum) {
            DlgSaleStatsDetail dlg = new DlgSaleStatsDetail();
            dlg.ItemId = product.ItemId;
            dlg.DateBegin = txtDateBeign.Value;
            dlg.DateEnd = txtDateEnd.Value;
            dlg.FreightStats = false;
            dlg.SplitComp = splitComp;
            dlg.TotalNum = totalNum;
            if(this.cmbOrigin.SelectedIndex > 0) {
                dlg.Source = this.cmbOrigin.SelectedItem.ToString();
            }
            dlg.Title = "产品-" + product.Name;
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// A selected child row shows details for its parent product, using the parent's sold
        /// total.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e) {
            if(treeListView1.SelectedItems.Count > 0) {
                TreeListViewItem selectedItem = treeListView1.SelectedItems[0];
                if(selectedItem.Tag is Product) {
                    ShowDetail(selectedItem.Tag as Product, Utility.ParseDouble(selectedItem.SubItems[3].Text));
                } else {
                    ShowDetail(selectedItem.Parent.Tag as Product, Utility.ParseDouble(selectedItem.Parent.SubItems[3].Text));
                }
            } else {
                MessageBox.Show("请先选定一个产品");
            }
        }

        /// <summary>
        /// The dialog starts from the stored UnsalableOnDay setting. On OK, only the unsalable
        /// flags are recomputed with the new value; nothing is refetched.
        /// </summary>
        private void lnkUnsalableSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            DlgUnsalableSetting dlg = new DlgUnsalableSetting();
            dlg.UnsalableOnDay = decimal.Parse(AppCache.GetSystemSettingValue("UnsalableOnDay", "1"));
            if (dlg.ShowDialog(this).Equals(DialogResult.OK)) {
                RefreshUnsalable(dlg.UnsalableOnDay);
            }
        }

        /// <summary>
        /// Applies the same unsalable rule as BindSaleData to the quantity and stock already shown
        /// in columns 3 and 9, including the partial and whole marks on parent rows.
        /// </summary>
        private void RefreshUnsalable(decimal unsalableOnDay) {
            decimal day = decimal.Parse((this.txtDateEnd.Value - Utility.ParseDateTime(this.txtDateBeign.Value.ToString("yyyy-MM-dd 00:00:00"))).TotalDays.ToString());
            for (int i = 0; i < treeListView1.Items.Count; i++) {
                Product product = treeListView1.Items[i].Tag as Product;
                if (product.SpecProps == null && product.SkuItems == null) {
                    decimal myNum = decimal.Parse(treeListView1.Items[i].SubItems[3].Text);
                    if (decimal.Parse(treeListView1.Items[i].SubItems[9].Text) > 0 && myNum < unsalableOnDay * day) {
                        treeListView1.Items[i].SubItems[12].Text = "滞销";
                        treeListView1.Items[i].SubItems[12].ForeColor = Color.FromArgb(202, 9, 177);
                    } else {
                        treeListView1.Items[i].SubItems[12].Text = string.Empty;
                    }
                } else {
                    bool showPartUnsalable = false;//出现部分滞销标记
                    bool onlyUnsalable = true;//除出现了部分滞销就是全部滞销
                    foreach (TreeListViewItem subItem in treeListView1.Items[i].Items) {
                        decimal myNum = decimal.Parse(subItem.SubItems[3].Text);
                        if (decimal.Parse(subItem.SubItems[9].Text) > 0 && myNum < unsalableOnDay * day) {
                            subItem.SubItems[12].Text = "滞销";
                            subItem.SubItems[12].ForeColor = Color.FromArgb(202, 9, 177);
                            showPartUnsalable = true;
                        } else {
                            onlyUnsalable = false;
                            subItem.SubItems[12].Text = string.Empty;
                        }
                    }
                    if (showPartUnsalable) {
                        if (onlyUnsalable) {
                            treeListView1.Items[i].SubItems[12].Text = "滞销";
                            treeListView1.Items[i].SubItems[12].ForeColor = Color.FromArgb(202, 9, 177);
                        } else {
                            treeListView1.Items[i].SubItems[12].Text = "部分";
                            treeListView1.Items[i].SubItems[12].ForeColor = Color.FromArgb(238, 162, 87);
                        }
                    } else {
                        treeListView1.Items[i].SubItems[12].Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Rows removed by an earlier filter cannot be shown again, so the whole table is rebuilt
        /// from the cached stock and sales before the new filter applies.
        /// </summary>
        private void cmbFilter_SelectedIndexChanged(object sender, EventArgs e) {
            if(this.cmbFilter.SelectedItem != null && stockList != null) {
                BindProducts();
                BindStockList();
                BindSaleData();
            }
        }

        /// <summary>
        /// Walks the parent rows from last to first because Remove shifts the later indexes. Only
        /// parent rows are checked, so child rows go or stay with their parent.
        /// </summary>
        private void SetVisible() {
            if (cmbFilter.SelectedItem != null && !"显示全部".Equals(cmbFilter.SelectedItem.ToString())) {
                for( int i = treeListView1.Items.Count-1; i >= 0; i--) {
                    SetVisible(treeListView1.Items[i]);
                }
            }
        }

        private void SetVisible(TreeListViewItem treeListViewItem) {
            if ("仅显示补货产品".Equals(cmbFilter.SelectedItem.ToString())) {
                Utility.WriteLine(treeListViewItem.SubItems[0].Text + "," + Utility.ParseDouble(treeListViewItem.SubItems[11].Text));
                // Keeps only rows with a positive replenishment in column 11.
                if (Utility.ParseDouble(treeListViewItem.SubItems[11].Text) > 0) {
                    return;
                }
                treeListViewItem.Remove();
            } else if ("仅显示滞销产品".Equals(cmbFilter.SelectedItem.ToString())) {
                // Keeps any row with text in column 12, so partly unsalable parents stay as well.
                if (string.IsNullOrEmpty(treeListViewItem.SubItems[12].Text)) {
                    treeListViewItem.Remove();
                }
            }
        }

        /// <summary>
        /// Swaps only the first character between "√" and "□" and keeps the space and name. It then
        /// rebuilds every row from the cached lists, so the stock and sales columns reflect the new
        /// set of warehouses.
        /// </summary>
        private void ddlWareHouse_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if(e.ClickedItem.Text.StartsWith("√")) {
                e.ClickedItem.Text = "□" + e.ClickedItem.Text.Substring(1);
            } else {
                e.ClickedItem.Text = "√" + e.ClickedItem.Text.Substring(1);
            }
            BindProducts();
            BindStockList();
            BindSaleData();
        }

        private void treeListView1_DoubleClick(object sender, EventArgs e) {
            if(treeListView1.SelectedItems.Count > 0) {
                toolStripButton1_Click(sender, e);
            }
        }

        /// <summary>
        /// The keyword is lower-cased here; findProducts lower-cases the product fields before
        /// comparing.
        /// </summary>
        private void btnFind_Click(object sender, EventArgs e) {
            if(dlgSearch == null) {
                dlgSearch = new DlgSearch();
                dlgSearch.DialogTitle = "查找产品";
                dlgSearch.FindLabel = "产品关键字";
                dlgSearch.FindNext = false;
            }
            if(dlgSearch.ShowDialog(this).Equals(DialogResult.OK)) {
                if(!findProducts(dlgSearch.Result.ToLower())) {
                    MessageBox.Show("没找到符合条件的产品");
                }
            }
        }

        /// <summary>
        /// Selects, scrolls to and expands the first parent row that matches, then stops. Name,
        /// code, model and brand match as substrings, barcode through MatchBarcode, and shelf only
        /// exactly; SKU code, name, barcode and shelf are checked the same way. Any exception while
        /// reading a product's fields moves on to the next product.
        /// </summary>
        private bool findProducts(string keyword) {
            bool result = false;
            for(int i = 0; i < treeListView1.Items.Count; i++) {
                if(treeListView1.Items[i].Tag != null) {
                    Product product = treeListView1.Items[i].Tag as Product;
                    if(product != null) {
                        try {
                            if(product.Name.ToLower().IndexOf(keyword) >= 0 ||
                                    product.Code.ToLower().IndexOf(keyword) >= 0 ||
                                    product.Model.ToLower().IndexOf(keyword) >= 0 ||
                                    product.Brand.ToLower().IndexOf(keyword) >= 0 ||
                                    Utility.MatchBarcode(product.Barcode.ToLower(), keyword) ||
                                    product.Shelf.ToLower().Equals(keyword)) {
                                treeListView1.Items[i].Selected = true;
                                treeListView1.HideSelection = false;
                                treeListView1.EnsureVisible(i);
                                treeListView1.Items[i].Expand();
                                result = true;
                                break;
                            }
                            if(product.SkuItems != null) {
                                foreach(SkuItem sku in product.SkuItems) {
                                    if(sku.SkuCode.ToLower().IndexOf(keyword) >= 0 ||
                                            sku.SkuName.ToLower().IndexOf(keyword) >= 0 ||
                                            Utility.MatchBarcode(sku.Barcode.ToLower(), keyword) ||
                                            (sku.Shelf != null && sku.Shelf.ToLower().Equals(keyword))) {
                                        treeListView1.Items[i].Selected = true;
                                        treeListView1.HideSelection = false;
                                        treeListView1.EnsureVisible(i);
                                        treeListView1.Items[i].Expand();
                                        result = true;
                                        break;
                                    }
                                }
                                if(result) {
                                    break;
                                }
                            }
                        } catch(Exception) { }
                    }
                }
            }
            return result;
        }
    }
}
