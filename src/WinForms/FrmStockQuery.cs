/*
 * Looks up a product by keyword and lays out one grid row for each SKU, spec-property combination
 * or component, with every per-warehouse cell set to zero. It then fetches stock from the HTTP
 * server on a BackgroundWorker and adds the returned quantities into those rows. Every path that
 * picks a product runs BindList before LoadStocks, because the stock handlers find rows by the Tag
 * strings that BindList wrote. Plain products go through requestStockWorker and BindStockList.
 * Combination products send their component ids through requestComponentStockWorker, then fill
 * their own rows with BindStockList and the component rows with BindComponentStockList. The column
 * order set in FrmStockQuery_Load is name, SKU code, properties, total, one column per warehouse,
 * then shelf, and every row builder and reader indexes cells by that layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Component = Evmenia.DranoNo.DataProviders.Entities.Component;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using XPTable.Models;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 库存查询
    /// </summary>
    public partial class FrmStockQuery : BasicForm
    {
        /// <summary>
        /// Product whose rows are shown. LoadStocks reassigns it, and the completion handlers and
        /// BindStockList read it to decide how to treat a response.
        /// </summary>
        Product product;// 开单中选择的当前选中的商品
        private ImageList imgList = new ImageList();// 解决提示框item高度问题

        /// <summary>
        /// Setting this before the form loads makes FrmStockQuery_Load bind and query this product
        /// at once. LoadStocks later overwrites it with whatever product the user picks.
        /// </summary>
        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        public FrmStockQuery()
        {
            InitializeComponent();
            this.MinimumSize = new Size(200, 160);
            InitializeLastSize();
            imgList.ImageSize = new Size(1, (int)(22)); // 改变ImageList的大小，用来间接调整Imagelist的高度，一般大于ListView的item.Height就可以了
            lvProduct.SmallImageList = imgList;  // 显示调整项的高度                     
        }

        /// <summary>
        /// Warehouse columns must be appended here, after the four designer columns and before any
        /// row is bound. BuildListItem creates WareHouseList.Count + 5 cells and puts the stock for
        /// warehouse i at index 4 + i. With three warehouses the columns are 0 name, 1 SKU code, 2
        /// properties, 3 total, 4 to 6 warehouses and 7 shelf.
        /// </summary>
        private void FrmStockQuery_Load(object sender, EventArgs e)
        {
            // 生成表头
            for (int i = 0; i < AppCache.WareHouseList.Count; i++)
            {
                NumberColumn col = new NumberColumn();
                col.Width = 70;
                col.Editable = false;
                col.Alignment = ColumnAlignment.Right;
                col.Text = AppCache.WareHouseList[i].Name;
                this.grdSkusCols.Columns.Add(col);
            }
            // The shelf column is added last, so Columns.Count - 1 in ShowShelfCol and
            // cells.Length - 1 in BuildListItem both point at it.
            TextColumn shelfCol = new TextColumn();
            shelfCol.Width = 80;
            shelfCol.Editable = false;
            shelfCol.Text = "货架编号";
            this.grdSkusCols.Columns.Add(shelfCol);
            // Only a product passed in through the Product property is shown on load; otherwise
            // the grid stays empty until a search.
            if (product != null)
            {
                this.BindList(product);
                this.LoadStocks(product);
            }           
        }

        // 产品参数绑定到grdSkus，也就是绑定到表格
        private void BindList(Product product)
        {
            // Rows from a previous product, including any total row, are dropped. The new rows all
            // start at zero stock until a worker's response is added into them.
            this.grdSkusRows.Rows.Clear();
            
            // 判断是否为多属性规格类型，属性有：a:SKU模式Sku , b:非SKU模式，property

            // 如果开启多规格
            if (Utility.EnableSkuMode)
            {
                colSkuCode.Visible = true;
                this.BindSkus(product);
            }
            else 
            {
                // The SKU code column is hidden, but cell 1 still exists in every row, so the cell
                // indices stay aligned with the column model.
                colSkuCode.Visible = false;
                this.BindSpecProps(product);
            }

            // 如果是组合产品，绑定组合产品对应的组件
            if (product.IsComponent == 1)
            {
                // Component rows are appended after the product's own rows. BindStockList relies
                // on that order when it colors only row 0 for combination products.
                this.BindComponent(product);
            }
            
            this.Text = "[" + product.Code + "]" + product.Name + " - 库存查询";
            // Runs after every row exists, since it scans each row's last cell.
            this.ShowShelfCol();
        }

        // 根据是否有存储过货架编号来决定是否显示该列
        private void ShowShelfCol()
        {
            int shelfColIdx = this.grdSkusCols.Columns.Count - 1;
            // The flag stays true only when every row's shelf cell is empty, and then the column
            // is hidden. A single non-empty shelf shows it, and with no rows at all it is hidden.
            bool visible = true;
            for (int i = 0; i < this.grdSkusRows.Rows.Count; i++)
            {
                if (!string.IsNullOrEmpty(this.grdSkusRows.Rows[i].Cells[shelfColIdx].Text))
                {
                    visible = false;
                    break;
                }
            }
            if (visible)
            {
                this.grdSkusCols.Columns[shelfColIdx].Visible = false;
            }
            else
            {
                this.grdSkusCols.Columns[shelfColIdx].Visible = true;
            }
        }

        /// <summary>
        /// Each SKU row carries its SkuCode as its Tag, which FindRowWithSkuCode and the coloring
        /// in BindStockList look up. A product without SKU items gets one row with an empty tag,
        /// and FindRowWithSkuCode matches that row for a stock whose SkuCode is null.
        /// </summary>
        private void BindSkus(Product product) {
             //SKU模式
            if (product.SkuItems == null)
            {
                // 构建一行表格Sku数据
                this.grdSkusRows.Rows.Add(
                    this.BuildListItem(
                        product.Name,
                        string.Empty,
                        string.Empty,
                        new double[AppCache.WareHouseList.Count],
                        product.Shelf,
                        string.Empty));
                return;
            }
            // A SKU without its own shelf falls back to the product's shelf.
            foreach (SkuItem skuItem in product.SkuItems)
            {
                // 构建一行表格Sku数据
                this.grdSkusRows.Rows.Add(
                    this.BuildListItem(
                        product.Name,
                        skuItem.SkuCode,
                        skuItem.SkuName,
                        new double[AppCache.WareHouseList.Count],
                        string.IsNullOrEmpty(skuItem.Shelf) ? product.Shelf : skuItem.Shelf,
                        skuItem.SkuCode));
            }
        }

        /// <summary>
        /// Without spec properties the product gets one row with an empty tag. Otherwise each
        /// string from Utility.TileSaleProps becomes both the properties cell and the tag.
        /// FindRowWithSpecProp compares these tags with BuildSpecPropsText output, so stock only
        /// lands in a row when the two strings are identical.
        /// </summary>
        private void BindSpecProps(Product product) {
            //非SKU模式
            if (string.IsNullOrEmpty(product.SpecProps))
            {
                // 构建一行表格Sku数据
                this.grdSkusRows.Rows.Add(
                    this.BuildListItem(
                        product.Name,
                        string.Empty,
                        string.Empty,
                        new double[AppCache.WareHouseList.Count],
                        product.Shelf,
                        string.Empty));
                return;
            }

            List<string> saleProps = Utility.TileSaleProps(product, 1);           
            foreach (string specProps in saleProps)
            {
                // 构建一行表格Sku数据
                this.grdSkusRows.Rows.Add(
                    this.BuildListItem(
                        product.Name,
                        string.Empty,
                        specProps,
                        new double[AppCache.WareHouseList.Count],
                        product.Shelf,
                        specProps));
            }
        }

        //绑定组和商品的组件
        private void BindComponent(Product product) {
            // Each component gets one grey row tagged with the item id, a hyphen, then the SKU
            // code in SKU mode or the property text otherwise. BindComponentStockList rebuilds the
            // same key from each stock. For component 12 with SKU code A01 the tag is 12-A01, and
            // with neither a code nor properties it is 12-.
            if (product.ComponentList != null)
            {
                foreach (Component comp in product.ComponentList)
                {
                    // 绑定组合商品行
                    int idx = 0;
                    // A component whose product is not found in AppCache still gets a row, with an
                    // empty tag and no shelf. FindRowWithTag never matches that row, since
                    // component tags always contain a hyphen.
                    Product pp = AppCache.GetProduct(comp.CompItemId);
                    if (pp != null)
                    {
                        string skuName = string.Empty;
                        string shelf = pp.Shelf;
                        if (Utility.EnableSkuMode)
                        {
                            // The SKU item's name and shelf replace the defaults only when the
                            // component names a SKU code that exists among the product's SKU
                            // items.
                            if (pp.SkuItems != null && !string.IsNullOrEmpty(comp.SkuCode))
                            {
                                SkuItem si = AppCache.FindSkuItem(pp.SkuItems, comp.SkuCode);
                                if (si != null)
                                {
                                    skuName = si.SkuName;
                                    if (!string.IsNullOrEmpty(si.Shelf))
                                    {
                                        shelf = si.Shelf;
                                    }
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(comp.SpecProps))
                        {
                            // In non-SKU mode the property XML is shown as Name=Value text, and
                            // the same text goes into the tag.
                            skuName = FrmStockQuery.BuildSpecPropsText(comp.SpecProps);
                        }
                        // 构建一行表格Sku数据
                        idx = this.grdSkusRows.Rows.Add(
                            this.BuildListItem(
                            "-->组件：" + pp.Name, comp.SkuCode, skuName,
                            new double[AppCache.WareHouseList.Count],
                            shelf,
                            comp.CompItemId + "-" + (Utility.EnableSkuMode ? comp.SkuCode : skuName)));
                    }
                    else
                    {
                        // 构建一行表格Sku数据
                        idx = this.grdSkusRows.Rows.Add(
                            this.BuildListItem(
                            "-->组件：[组件已删除]", comp.SkuCode, comp.SpecProps,
                            new double[AppCache.WareHouseList.Count],
                            string.Empty,
                            string.Empty));
                    }
                    // Rows.Add returns the new row's index, used here to grey out the row whether
                    // or not the component's product was found.
                    this.grdSkusRows.Rows[idx].ForeColor = Color.FromArgb(102, 102, 102);
                }
            }
        }

        /// <summary>
        /// Cells follow the column model: 0 name, 1 SKU code, 2 properties, 3 total of stocks, 4 +
        /// i for each warehouse, and the last index for the shelf. For two warehouses with stocks
        /// {3, 5} the array has 7 cells: cells 4 and 5 hold 3 and 5, cell 3 holds 8 and cell 6
        /// holds the shelf. stocks needs at least WareHouseList.Count entries.
        /// </summary>
        private Row BuildListItem(string name, string skuCode, string props, double[] stocks, string shelf, string tag)
        {
            Cell[] cells = new Cell[AppCache.WareHouseList.Count + 5];
            cells[0] = new Cell(name);
            cells[1] = new Cell(skuCode);
            cells[2] = new Cell(props);
            double totalStock = 0;
            for (int i = 0; i < AppCache.WareHouseList.Count; i++)
            {
                cells[4 + i] = new Cell(stocks[i]);
                totalStock += stocks[i];
            }
            cells[3] = new Cell(totalStock);
            cells[cells.Length - 1] = new Cell(shelf);
            Row row = new Row(cells);
            // The tag is the key the Find methods and the coloring loop match on. The total row
            // passes null, so no lookup finds it.
            row.Tag = tag;
            return row;
        }

        private void txtKeyword_Enter(object sender, EventArgs e)
        {
            // Selecting the whole text lets the first keystroke replace the prompt text or the
            // previous keyword.
            this.txtKeyword.SelectAll();
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            // An empty keyword clears the grid instead of searching.
            if (this.txtKeyword.Text.Length > 0)
            {
                SearchProduct();
            }
            else
            {
                this.lvProduct.Visible = false;
                this.grdSkusRows.Rows.Clear();
            }
        }

        private void SearchProduct()
        {
            // A null or empty result leaves the dropdown and grid as they were.
            List<Product> list = AppCache.FindProducts(this.txtKeyword.Text.ToLower(), 2, 500);
            if (list != null)
            {
                // 搜索关键字返回多个结果
                if (list.Count > 1)
                {
                    // Several matches go to the dropdown without moving focus, so the user can
                    // keep typing.
                    this.BindProdictList(list, false);
                }
                else if (list.Count == 1)	// 只获得一个结果直接显示，不需要再选择一次
                {
                    this.BindList(list[0]);
                    this.LoadStocks(list[0]);
                }
            }
        }

        // 联想搜索，匹配商品列表的绑定
        private void BindProdictList(List<Product> list, bool foucs)
        {
            // Each item keeps its Product in Tag, which the click and Enter handlers read back.
            this.lvProduct.Items.Clear();
            this.lvProduct.Visible = true;
            foreach (Product p in list)
            {
                ListViewItem li = new ListViewItem(new string[] { p.Code, p.Name });
                li.Name = "item_" + p.ItemId;
                li.Tag = p;
                lvProduct.Items.Add(li);
            }

            // 显示的行数
            int maxSize = list.Count > 3 ? 3 : list.Count;
            // 商品显示列表的高度
            lvProduct.Height = 25 + maxSize * 24;
            // The height fits at most three rows: 25 pixels plus 24 per row, so 5 matches give 97
            // and 2 give 73. When focus is requested the first item is selected, which needs the
            // list to be non-empty.
            if (foucs)
            {
                this.ActiveControl = this.lvProduct;
                this.lvProduct.Items[0].Selected = true;
            }
        }

        // 显示选中商品的每个门店的库存，组合商品有不同的处理方式：就是显示组合中的每个商品的库存汇总信息
        private void LoadStocks(Product p)
        {
            // When Utility.CheckOperation fails, the rows already bound by the caller stay at zero
            // and product is left unchanged.
            if (!Utility.CheckOperation(1205))
            {
                MessageBox.Show("缺乏库存查询权限");
                return;
            }
            // This is assigned before the request starts because the completion handlers compare
            // the response with this field.
            this.product = p;
            this.lvProduct.Visible = false;
            if (p.IsComponent == 0)
            {
                // 根据产品ItemId加载库存数据
                this.LoadStockList(p.ItemId);
            }
            else
            {
                // Component ids are joined with commas and sent as one request; components 12 and
                // 15 give 12,15.
                StringBuilder itemIds = new StringBuilder();
                if (p.ComponentList != null)
                {
                    foreach (Component comp in p.ComponentList)
                    {
                        if (itemIds.Length > 0)
                        {
                            itemIds.Append(",");
                        }
                        itemIds.Append(comp.CompItemId);
                    }
                }
                // 如果该组合商品是一个没有组件的组合商品，那么没有相关数据需要加载
                if (itemIds.Length <= 0)
                {
                    // No request is made, and the grid keeps its zero rows.
                    MessageBox.Show("该组合产品未定义相关组件，请到组合产品资料里修改完善");
                    return;
                }
                // 使用组件ItemId查询
                this.LoadComponentStockList(itemIds.ToString());
            }
        }

        private void lvProduct_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter on a selected item does the same as clicking it: bind the rows first, then
            // load the stocks.
            if (e.KeyCode.Equals(Keys.Return) && this.lvProduct.SelectedIndices.Count > 0)
            {
                Product p = this.lvProduct.SelectedItems[0].Tag as Product;
                this.BindList(p);
                this.LoadStocks(p);
                this.lvProduct.Visible = false;
            }
        }

        private void lvProduct_Click(object sender, EventArgs e)
        {
            if (this.lvProduct.SelectedIndices.Count > 0)
            {
                Product p = this.lvProduct.SelectedItems[0].Tag as Product;
                this.BindList(p);
                this.LoadStocks(p);
                this.lvProduct.Visible = false;
            }
        }

        private void lvProduct_Leave(object sender, EventArgs e)
        {
            Utility.WriteLine("lvProduct_Leave");
            this.lvProduct.Visible = false;
        }

        private void FrmStockQuery_MouseDown(object sender, MouseEventArgs e)
        {
            // A click on the form's own surface hides the dropdown.
            this.lvProduct.Visible = false;
        }

        private void txtKeyword_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter in the keyword box runs the query button's logic, then reselects the text so
            // the next keyword replaces it.
            if (e.KeyCode.Equals(Keys.Return))
            {
                this.btnQuery_Click(sender, e);
                this.txtKeyword.SelectAll();
            }
        }

        /// <summary>
        /// Created on first use and reused for every plain-product request, with its handlers
        /// attached only once.
        /// </summary>
        private BackgroundWorker requestStockWorker;// 开启线程，查询库存
        /// <summary>
        /// Item id of the request last started. On completion it is compared with the current
        /// product to detect a stale response.
        /// </summary>
        private int stockRequestItemId;// 正在查询库存的ItemId

        // 根据ItemId加载库存数据
        private void LoadStockList(int itemId)
        {
            // A request made while one is still running is not started here. The completion
            // handler then requests the current product instead.
            if (this.requestStockWorker != null && this.requestStockWorker.IsBusy)
            {
                return;
            }
            // The wait indicator stays up until a completion handler calls Utility.CancelWait,
            // including across the restart done there.
            Utility.ShowWait(this);
            if (requestStockWorker == null)
            {
                requestStockWorker = new BackgroundWorker();
                requestStockWorker.DoWork += new DoWorkEventHandler(requestStockWorker_DoWork);
                requestStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestStockWorker_RunWorkerCompleted);
            }
            this.stockRequestItemId = itemId;
            requestStockWorker.RunWorkerAsync(itemId);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it touches no controls. It posts the service, the
        /// action and the item id to the server address, then hands the body and HTTP status back
        /// in a ResponseResult.
        /// </summary>
        private void requestStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetStockList");
            nvc.Add("param1", e.Argument.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread once the worker is no longer busy, which
        /// is why it can call RunWorkerAsync again.
        /// </summary>
        private void requestStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 如果从Form来的请求已经依然断开，那么此时不需要操作
            if (this.IsDisposed)
            {
                return;
            }
            // If the user picked another plain product while this request ran, LoadStockList
            // returned early. So the response is discarded and the current id is requested, with
            // the wait indicator still up. Example: 101 is in flight, the user picks 205, and on
            // completion 101 differs from 205, so 205 is fetched.
            if (this.product.IsComponent == 0 && this.product.ItemId != this.stockRequestItemId)
            {
                this.stockRequestItemId = this.product.ItemId;
                this.requestStockWorker.RunWorkerAsync(this.stockRequestItemId);
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            // If a combination product was chosen in the meantime, it has its own request, so this
            // response is dropped.
            if (this.product.IsComponent != 0)
            {
                return;
            }
            ResponseError error = null;
            // A 200 status can still carry an error in the body, so Utility.ParseError checks the
            // text before it is parsed as stock.
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    List<Stock> stocks = Stock.ParseJSONArray(rr.Text);
                    this.BindStockList(stocks);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        // 用返回的库存数据刷新界面显示
        private void BindStockList(List<Stock> list)
        {
            // An empty response leaves all rows at zero, adds no total row and leaves
            // product.CurrStock unchanged.
            if (list.Count <= 0)
            {
                return;
            }
            double[] totalStocks = new double[AppCache.WareHouseList.Count];
            double totalStock = 0;
            bool isSku = Utility.EnableSkuMode;
            foreach (Stock stock in list)
            {
                // isValid keeps only stocks whose kind fits the product. In SKU mode a stock with
                // no code or properties is kept only for a product without SKU items; otherwise a
                // stock needs a SKU code. In non-SKU mode a stock with no properties or code is
                // kept only for a product without properties; otherwise the stock needs non-null
                // properties, and the product needs properties and valid sale-prop options.
                bool isValid = false;
                // SKU模式：避免SKU表格列表中不存在的情况
                if (isSku)
                {
                    if (string.IsNullOrEmpty(stock.SkuCode) && string.IsNullOrEmpty(stock.SpecProps) && product.SkuItems == null)
                    {
                        isValid = true;
                    }
                    else if (product.SkuItems != null && !string.IsNullOrEmpty(stock.SkuCode))
                    {
                        isValid = true;
                    }
                }
                // 非SKU模式
                else
                {
                    if (string.IsNullOrEmpty(stock.SpecProps) && string.IsNullOrEmpty(stock.SkuCode) && string.IsNullOrEmpty(product.SpecProps))
                    {
                        isValid = true;
                    }
                    else if (!string.IsNullOrEmpty(product.SpecProps) && product.SalePropsValidOptions != null && stock.SpecProps != null)
                    {
                        isValid = true;
                    }
                }
                if (isValid)
                {
                    Row row = null;
                    // SKU
                    if (isSku)
                    {
                        // A null SKU code matches the single empty-tag row made for a product
                        // without SKU items.
                        row = this.FindRowWithSkuCode(stock.SkuCode);
                    }
                    // 非SKU
                    else
                    {
                        // The stock's property XML is turned into Name=Value text before it is
                        // compared with the row tags.
                        row = this.FindRowWithSpecProp(stock.SpecProps);
                    }

                    if (row != null)
                    {
                        // Stock is added rather than assigned, so several records for one row and
                        // warehouse accumulate. A stock whose WareHouseId is not in WareHouseList
                        // is skipped. Example: with warehouses W1 and W2 and a W2 stock of 4, cell
                        // 5, cell 3 and totalStocks[1] each grow by 4.
                        for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                        {
                            if (AppCache.WareHouseList[i].WareHouseId == stock.WareHouseId)
                            {
                                double temp = (double)row.Cells[4 + i].Data;
                                temp += stock.EndNum;
                                row.Cells[4 + i].Data = temp;
                                totalStocks[i] += stock.EndNum;
                                totalStock += stock.EndNum;
                                row.Cells[3].Data = (double)row.Cells[3].Data + stock.EndNum;
                                break;
                            }
                        }
                    }
                }
            }
            Row detailRow = null;
            // A row whose total is at or above its maximum, or at or below its minimum, turns red;
            // with a minimum of 10, totals of 8 and 10 are both red. For a combination product
            // only row 0 is checked, since its component rows follow.
            for (int i = 0; i < this.grdSkusRows.Rows.Count; i++)
            {
                if (this.product.IsComponent == 1 && i > 0)
                {
                    break;
                }
                // An empty tag marks the product's single row, which is checked against the
                // product's own limits.
                if (this.grdSkusRows.Rows[i].Tag.ToString().Length == 0)
                {
                    // 非SKU
                    if ((product.MaxStock != null && (double)this.grdSkusRows.Rows[i].Cells[3].Data >= product.MaxStock)
                        || (product.MinStock != null && (double)this.grdSkusRows.Rows[i].Cells[3].Data <= product.MinStock))
                    {
                        this.grdSkusRows.Rows[i].ForeColor = Color.Red;
                    }
                }
                else
                {
                    if (Utility.EnableSkuMode)
                    {
                        SkuItem si = AppCache.FindSkuItem(product.SkuItems, this.grdSkusRows.Rows[i].Tag.ToString());

                        if (si != null)
                        {
                            if ((si.MaxStock != null && (double)this.grdSkusRows.Rows[i].Cells[3].Data >= si.MaxStock)
                                || (si.MinStock != null && (double)this.grdSkusRows.Rows[i].Cells[3].Data <= si.MinStock))
                            {
                                this.grdSkusRows.Rows[i].ForeColor = Color.Red;
                            }
                        }
                        // In SKU mode the row whose SKU code equals the trimmed keyword is painted
                        // blue, overriding red.
                        if (si.SkuCode.Equals(this.txtKeyword.Text.Trim()))
                        {
                            this.grdSkusRows.Rows[i].ForeColor = Color.Blue;
                        }
                    }
                    else
                    {
                        if ((product.MaxStock != null && (double)this.grdSkusRows.Rows[i].Cells[3].Data >= product.MaxStock)
                            || (product.MinStock != null && (double)this.grdSkusRows.Rows[i].Cells[3].Data <= product.MinStock))
                        {
                            this.grdSkusRows.Rows[i].ForeColor = Color.Red;
                        }
                    }
                }
            }
            // The grand total is written back to the product object, not only to the grid.
            product.CurrStock = totalStock;
            // A total row is added only for plain products with more than one row. BuildListItem
            // sums totalStocks into its total cell, and its null tag keeps it out of later
            // lookups.
            if (this.product.IsComponent == 0 && this.grdSkusRows.Rows.Count > 1)
            {
                this.grdSkusRows.Rows.Add(this.BuildListItem("合 计", string.Empty, string.Empty, totalStocks, null, null));
            }
        }

        /// <summary>
        /// Returns the first row whose tag equals skuCode. Rows with a null tag, such as the total
        /// row, are skipped, and a null skuCode matches the first row with an empty tag.
        /// </summary>
        private Row FindRowWithSkuCode(string skuCode)
        {
            for (int i = 0; i < this.grdSkusRows.Rows.Count; i++)
            {
                if (this.grdSkusRows.Rows[i].Tag != null)
                {
                    if (this.grdSkusRows.Rows[i].Tag.ToString().Equals(skuCode)
                        || (this.grdSkusRows.Rows[i].Tag.ToString().Length == 0 && skuCode == null))
                    {
                        return this.grdSkusRows.Rows[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Null or empty specProps becomes an empty string, so it matches the empty-tag row of a
        /// product without properties.
        /// </summary>
        private Row FindRowWithSpecProp(string specProps)
        {
            for (int i = 0; i < this.grdSkusRows.Rows.Count; i++)
            {
                if (this.grdSkusRows.Rows[i].Tag != null && this.grdSkusRows.Rows[i].Tag.ToString().Equals(BuildSpecPropsText(specProps)))
                {
                    return this.grdSkusRows.Rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Exact tag match used for component rows.
        /// </summary>
        private Row FindRowWithTag(string tag)
        {
            for (int i = 0; i < this.grdSkusRows.Rows.Count; i++)
            {
                if (this.grdSkusRows.Rows[i].Tag != null && this.grdSkusRows.Rows[i].Tag.ToString().Equals(tag))
                {
                    return this.grdSkusRows.Rows[i];
                }
            }
            return null;
        }

        // 将属性由xml转为文字，如：特色:桂皮,辣度:招牌辣
        public static string BuildSpecPropsText(string specProps)
        {
            // Props parsed from the XML are written as Name=Value pairs joined by commas; props
            // (a, x) and (b, y) give a=x,b=y. Null or empty input gives an empty string. Row tags
            // and component tags are compared against this exact text.
            if (string.IsNullOrEmpty(specProps))
            {
                return string.Empty;
            }
            StringBuilder sbSpec = new StringBuilder();
            List<Prop> allProps = Prop.ParseXml(specProps);
            foreach (Prop prop in allProps)
            {
                if (sbSpec.Length > 0)
                {
                    sbSpec.Append(",");
                }
                sbSpec.AppendFormat("{0}={1}", prop.Name, prop.Value);
            }
            return sbSpec.ToString();
        }

        // 属性由xml转为文字，且没有属性名，如：桂皮 招牌辣
        public static string BuildSpecPropsSimplifyText(string specProps)
        {
            // Same parsing, but only the values are kept, joined by spaces: the same two props
            // give x y.
            if (string.IsNullOrEmpty(specProps))
            {
                return string.Empty;
            }
            StringBuilder sbSpec = new StringBuilder();
            List<Prop> allProps = Prop.ParseXml(specProps);
            foreach (Prop prop in allProps)
            {
                if (sbSpec.Length > 0)
                {
                    sbSpec.Append(" ");
                }
                sbSpec.Append(prop.Value);
            }
            return sbSpec.ToString();
        }

        /// <summary>
        /// Unlike requestStockWorker it records no item id. A call made while it is busy is simply
        /// not started, and nothing requests it again later.
        /// </summary>
        private BackgroundWorker requestComponentStockWorker;

        // 根据ItemId串的库存明细
        private void LoadComponentStockList(string itemIds)
        {
            if (this.requestComponentStockWorker != null && this.requestComponentStockWorker.IsBusy)
            {
                return;
            }
            Utility.ShowWait(this);
            if (this.requestComponentStockWorker == null)
            {
                requestComponentStockWorker = new BackgroundWorker();
                requestComponentStockWorker.DoWork += new DoWorkEventHandler(requestComponentStockWorker_DoWork);
                requestComponentStockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestComponentStockWorker_RunWorkerCompleted);
            }
            requestComponentStockWorker.RunWorkerAsync(itemIds);
        }

        private void requestComponentStockWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same request shape as requestStockWorker_DoWork, but with the
            // GetComponentStockDetail action and a comma-separated id list as param1.
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "StockService");
            nvc.Add("action", "GetComponentStockDetail");
            nvc.Add("param1", e.Argument.ToString());
            ResponseResult rr = new ResponseResult();
            rr.Text = wc.Post(Utility.GetHttpServerAddress(), nvc);
            rr.Status = wc.StatusCode;
            wc = null;
            e.Result = rr;
        }

        private void requestComponentStockWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 如果从Form来的请求已经依然断开，那么此时不需要操作
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    List<Stock> stocks = Stock.ParseJSONArray(rr.Text);
                    // 根据组件的库存查询结果计算组合商品的总体库存（组合商品的最小库存）
                    Main.SumComponentsStock(this.Product, stocks);
                    // After Main.SumComponentsStock runs, BindStockList fills the combination
                    // product's own rows from Product.StockDetail. The raw component stocks then
                    // go into the component rows. Both steps rely on the rows that BindList built.
                    this.BindStockList(this.Product.StockDetail);
                    this.BindComponentStockList(stocks);
                }
                else
                {
                    Utility.ShowError(error);
                }
            }
            else
            {
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        // 用返回的库存数据刷新界面显示
        private void BindComponentStockList(List<Stock> list)
        {
            // Component rows get no grand total or coloring; quantities are only added into the
            // warehouse cell and the row total.
            if (list.Count <= 0)
            {
                return;
            }
            // Only stocks of the active kind are used: SKU mode skips stocks with properties, and
            // non-SKU mode skips stocks with a SKU code. The key rebuilt here must equal the tag
            // that BindComponent wrote.
            foreach (Stock stock in list)
            {
                Row row = null;
                string tag = null;
                if (Utility.EnableSkuMode)
                {
                    if (!string.IsNullOrEmpty(stock.SpecProps))
                    {
                        continue;
                    }
                    tag = stock.ItemId + "-" + stock.SkuCode;
                }
                else
                {
                    if (!string.IsNullOrEmpty(stock.SkuCode))
                    {
                        continue;
                    }
                    tag = stock.ItemId + "-" + FrmStockQuery.BuildSpecPropsText(stock.SpecProps);
                }
                row = this.FindRowWithTag(tag);
                if (row != null)
                {
                    // Example: a stock of 7 in the first warehouse for item 12 with SKU code A01
                    // finds row 12-A01 and adds 7 to its cell 4 and cell 3.
                    for (int i = 0; i < AppCache.WareHouseList.Count; i++)
                    {
                        if (AppCache.WareHouseList[i].WareHouseId == stock.WareHouseId)
                        {
                            double temp = (double)row.Cells[4 + i].Data;
                            temp += stock.EndNum;
                            row.Cells[4 + i].Data = temp;
                            row.Cells[3].Data = (double)row.Cells[3].Data + stock.EndNum;
                            break;
                        }
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also makes this the form's CancelButton, so Esc takes the same path.
            this.Close();
        }

        private void txtKeyword_TextChanged(object sender, EventArgs e)
        {
            // Six or more characters run the full search, so a single match is bound and queried
            // right away, and focus returns to the box so typing continues. From one to five
            // characters only the dropdown is filled, even for one match, and an empty non-null
            // result still shows it at 25 pixels high. An empty box hides the dropdown and clears
            // the grid.
            if (txtKeyword.Text.Length >= 6)
            {
                SearchProduct();
                ActiveControl = txtKeyword;
            }
            else if (txtKeyword.Text.Length >= 1)
            {
                List<Product> list = AppCache.FindProducts(this.txtKeyword.Text.ToLower(), 2, 500);
                if (list != null)
                {
                    this.BindProdictList(list, false);
                }
                else
                {
                    this.lvProduct.Visible = false;
                }
            }
            else
            {
                this.lvProduct.Visible = false;
                this.grdSkusRows.Rows.Clear();
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Rows exist only after a product has been bound.
            if (grdSkusRows.Rows.Count <= 0)
            {
                MessageBox.Show("没有数据可供导出");
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Excel文件|*.xls;*.xlsx";
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = ".xls";
            saveFileDialog.CheckPathExists = true;
            // The default file name is the prefix plus AppCache.SystemTime formatted as
            // yyyy-MM-dd.
            saveFileDialog.FileName = "库存查询_" + AppCache.SystemTime.ToString("yyyy-MM-dd");
            if (saveFileDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                string strName = saveFileDialog.FileName;
                // The bundled resource is written to the chosen path before the export. If that
                // write fails, the export stops.
                if (!Utility.SaveResourceToFile(Resources.oledb_empty, strName))
                {
                    return;
                }
                saveFileDialog.Dispose();
                DataSet ds = new DataSet();
                ds.Tables.Add("库存查询");
                // Every grid column is exported, including those hidden by BindList or
                // ShowShelfCol. Number columns become double columns so their values are written
                // as numbers; the others become text.
                for (int i = 0; i < this.grdSkusCols.Columns.Count; i++)
                {
                    if (this.grdSkusCols.Columns[i] is NumberColumn)
                    {
                        ds.Tables[0].Columns.Add(this.grdSkusCols.Columns[i].Text, typeof(double));
                    }
                    else
                    {
                        ds.Tables[0].Columns.Add(this.grdSkusCols.Columns[i].Text);
                    }
                }
                for (int i = 0; i < this.grdSkusRows.Rows.Count; i++)
                {
                    object[] values = new object[this.grdSkusCols.Columns.Count];
                    for (int j = 0; j < this.grdSkusCols.Columns.Count; j++)
                    {
                        // Number cells export their Data, the double built up by the bind code;
                        // text cells export their Text.
                        if (this.grdSkusCols.Columns[j] is NumberColumn)
                        {
                            values[j] = this.grdSkusRows.Rows[i].Cells[j].Data;
                        }
                        else
                        {
                            values[j] = this.grdSkusRows.Rows[i].Cells[j].Text;
                        }
                    }
                    ds.Tables[0].Rows.Add(values);
                }
                try
                {
                    // Failures are logged and reported to the user, and the DataSet is disposed
                    // either way.
                    try
                    {
                        ExcelManager.ExportExcelWithMyXls(ds, strName);
                        MessageBox.Show("导出成功！");
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        MessageBox.Show("导出失败：" + ex.Message);

                    }
                }
                finally
                {
                    ds.Dispose();
                }
            }
        }
    }
}
