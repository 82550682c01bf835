/*
 * Lists a Pinduoduo seller's goods in a checkable grid and imports the chosen ones as local
 * products. LoadData starts a list worker that pages through the pdd.goods.list.get API, turns
 * each goods entry into an Item with optional Skus, and reports each page back to the UI thread.
 * There, the items are filtered by keyword and, optionally, by whether they already exist locally,
 * then shown as rows whose thumbnails load on separate workers. btnOK_Click checks the selection
 * for duplicate or existing codes, asks for a category, and hands the items to an import worker
 * that builds each Product and posts it to the server.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.IO;
using System.Threading;
using Jayrock.Json;
using System.Text;
using System.Collections.Specialized;

using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.DataProviders.Entities;

using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 从拼多多下载资料
    /// </summary>
    public partial class FrmImportPDD : BasicForm
    {
        /// <summary>
        /// 类型ID
        /// </summary>
        public int CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }

        /// <summary>
        /// Set from the category dialog once the user confirms; the import worker takes its
        /// category from its own argument, not from this field.
        /// </summary>
        private int categoryId;

        /// <summary>
        /// 当前操作的淘宝用户昵称
        /// </summary>
        public string CurrentNick {
            // When no shop has been chosen, this falls back to the first enabled account whose
            // Platform is 8, and then to the main nick; an explicit value always wins.
            get
            {
                if (currentNick == null)
                {
                    foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList)
                    {
                        if (status.Platform == 8)
                        {
                            return status.Nick;
                        }
                    }
                    return Utility.TaobaoMainNick;
                }
                return currentNick; 
            }
            set { currentNick = value; }
        }
        /// <summary>
        /// Null until BindShops or the shop combo assigns a nick.
        /// </summary>
        private string currentNick;
        /// <summary>
        /// Every item fetched by the current search, before the keyword and existing-product
        /// filters, so those filters can be re-run without another request.
        /// </summary>
        private List<Item> allItems = new List<Item>();

        /// <summary>
        /// Copied from the text box on the UI thread before the list worker starts, because the
        /// progress handler reads it while pages keep arriving.
        /// </summary>
        private string keyword;
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// One copy per thread; requestListWorker_DoWork sets it on the worker's own thread so
        /// RequestOfferList, running on that same thread, checks and reports through the worker
        /// that is actually running it.
        /// </summary>
        [ThreadStatic]
        private static BackgroundWorker runningListWorker;
        /// <summary>
        /// Holds every thumbnail worker started for the current list so CancelLoadImage can flag
        /// all of them when a new search starts or the form closes.
        /// </summary>
        private List<BackgroundWorker> loadImageThreadList;
        /// <summary>
        /// Copied from the category dialog; when true, the import writes stock quantities into the
        /// product note or SKU items.
        /// </summary>
        private bool importNum;
        /// <summary>
        /// Created on the first import and reused afterwards; IsBusy guards against starting a
        /// second run while one is still going.
        /// </summary>
        private BackgroundWorker requestImportWorker;
        /// <summary>
        /// Sent as is_onsale; "1" matches the first status option, which is selected by default.
        /// </summary>
        private string status = "1";

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public FrmImportPDD()
        {
            this.InitializeComponent();

            // The size is set before InitializeLastSize, so these values apply only when no
            // earlier size takes over.
            this.Width = 850;
            this.Height = 600;
            this.InitializeLastSize();

            // KeyPreview lets the form see key presses before the focused control, which the
            // shared handler needs in order to turn Enter into a move to the next field.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += Utility.Form_KeyPress;
            }

            // The option values are the exact is_onsale values the list request sends; the
            // captions are what the user sees.
            ddlStatus.Items.Add(new DataProviders.Entities.Option("1", "在售中"));
            ddlStatus.Items.Add(new DataProviders.Entities.Option("0", "已下架"));
            ddlStatus.DisplayMember = "Text";
            ddlStatus.ValueMember = "Value";
            ddlStatus.SelectedIndex = 0;
        }

        private void FrmImportPDD_Load(object sender, EventArgs e)
        {
            // Shops are bound first because LoadData asks CurrentNick for the token, and BindShops
            // sets it to the first listed shop.
            this.BindShops();
            LoadData();            
        }

        /// <summary>
        /// Lists only accounts whose Platform is 8, appends a trailing entry that opens the
        /// multi-shop dialog, and selects the first shop.
        /// </summary>
        private void BindShops() //将记录的店铺负责人账户显示到下拉
        {
            cmbShop.Items.Clear();

            foreach (TaobaoStatus status in AppCache.EnableTaobaoStatusList)
            {
                if (status.Platform == 8)
                {
                    cmbShop.Items.Add(status.Nick);
                }
            }

            // With no matching shop the form closes at once, because every request needs a seller
            // account.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("未发现拼多多店铺，无法导入！请选择从Excel导入.");
                this.Close();
                return;
            }

            // This entry must stay last: cmbShop_SelectedIndexChanged treats the last index as the
            // request to manage shops.
            cmbShop.Items.Add("[管理多店铺]");
            cmbShop.SelectedIndex = 0;
            // The handler is attached only after index 0 is set, so the first selection does not
            // start a second search on top of the one in the Load event.
            cmbShop.SelectedIndexChanged += this.cmbShop_SelectedIndexChanged;
            CurrentNick = cmbShop.SelectedItem.ToString();
        }

        /// <summary>
        /// Both the grid and the cached list are emptied so results from the previous search or
        /// shop do not mix with the new pages.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            grdItemsRows.Rows.Clear();
            allItems.Clear();
            LoadData();
        }
        /// <summary>
        /// Starts a fresh list worker for CurrentNick. Any previous worker is flagged for
        /// cancellation rather than awaited; its later progress reports are ignored by the sender
        /// check in requestListWorker_ProgressChanged.
        /// </summary>
        public void LoadData()
        {
            // If the session key fails the check, setting DialogResult closes a modal form without
            // starting a request.
            if (!Utility.CheckTopAppSessionKey(CurrentNick, this))
            {
                MessageBox.Show("授权失败，拒绝访问");
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            if (requestListWorker != null)
            {
                requestListWorker.CancelAsync();
            } 
            Utility.ShowWait(this);
            // Flags thumbnail downloads from the previous list; a new list replaces the tracking
            // list, so old workers are no longer reachable here.
            CancelLoadImage();
            loadImageThreadList = new List<BackgroundWorker>();
            requestListWorker = new BackgroundWorker(); 

            requestListWorker.DoWork += requestListWorker_DoWork; 
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.WorkerReportsProgress = true;
            requestListWorker.ProgressChanged += requestListWorker_ProgressChanged;
            requestListWorker.RunWorkerCompleted += requestListWorker_RunWorkerCompleted;

            // The keyword and status are read here, on the UI thread, because the worker uses the
            // fields and must not touch the controls.
            keyword = txtKeyword.Text.Trim();

            if(ddlStatus.SelectedItem != null)
            {
                status = (ddlStatus.SelectedItem as DataProviders.Entities.Option).Value;
            }

            requestListWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on a pool thread. The result is null when every page loaded, or an error message,
        /// which requestListWorker_RunWorkerCompleted shows.
        /// </summary>
        void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This must come before RequestOfferList, which reads the ThreadStatic field and would
            // otherwise see another thread's worker or null.
            runningListWorker = sender as BackgroundWorker;
            e.Result = RequestOfferList(CurrentNick, Utility.GetSessionKey(CurrentNick));
        }

        /// <summary>
        /// Requests pages one at a time and reports each parsed page through runningListWorker. It
        /// returns null on success and a message on the first failure; pages already reported stay
        /// in the grid.
        /// </summary>
        string RequestOfferList(string sellerNick, string accessToken)
        {
            string err = null;
            bool? refreshStatus = null;

            // With 50 per page and page numbers 1 to 99, one search fetches at most 4950 goods.
            int pageSize = 50; //最大100            
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            ResponseResult resp = new ResponseResult(); //响应结果
            int totalCount = -1; int iidCount = 0;

            for (int pageNo = 1; pageNo < 100; pageNo++)
            {                
                // Cancellation is checked only between pages, so a request already sent finishes
                // first.
                if (runningListWorker.CancellationPending)
                {
                    break;
                }
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("type", "pdd.goods.list.get");
                nvc.Add("data_type", "JSON");
                nvc.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
                nvc.Add("is_onsale", status);
                nvc.Add("page_size", pageSize.ToString()); //每页条数 
                nvc.Add("page", pageNo.ToString()); //当前页面数
                nvc.Add("access_token", accessToken);
                nvc.Add("client_id", "YOUR_PDD_CLIENT_ID");
                // The signature covers every parameter added above, so it must be added last and
                // the request must not be changed afterwards.
                nvc.Add("sign", PinDuoDuoUtil.SignRequest(nvc));
                
                resp = new ResponseResult();
                resp.Text = PinDuoDuoUtil.RequestApi(client, nvc);
                resp.Status = client.StatusCode;
                // Any other HTTP status ends the loop with a message from Utility.ParseError.
                if (resp.Status.Equals(HttpStatusCode.OK))
                {
                    var jsonObj = new JsonObject();
                    try
                    {
                        jsonObj.Import(new JsonTextReader(new StringReader(resp.Text)));
                        ResponseError error = PinDuoDuoUtil.ParseError(jsonObj);
                        if (error == null)
                        {
                            if (jsonObj.Contains("goods_list_get_response"))
                            {
                                var goods = jsonObj["goods_list_get_response"] as JsonObject;
                                // total_count is read only from the first page that has one. If it
                                // is never present, totalCount stays -1 and the first non-empty
                                // page ends the loop.
                                if (totalCount < 0)
                                {
                                    if (goods.Contains("total_count"))
                                    {
                                        totalCount = int.Parse(goods["total_count"].ToString());
                                    }
                                }

                                if (goods.Contains("goods_list"))
                                {
                                    List<Top.Api.Domain.Item> items = new List<Item>();

                                    var goodsList = goods["goods_list"] as JsonArray;
                                    // A running total across pages, compared with totalCount below
                                    // to decide when to stop.
                                    iidCount += goodsList.Count;
                                    for (int i = 0; i < goodsList.Count; i++)
                                    {
                                        var product = goodsList.GetObject(i);
                                        var goodsID = PinDuoDuoUtil.GetLongValue(product["goods_id"]);
                                        if (goodsID == 1417715257) {
                                            Utility.WriteLine(product);
                                        }

                                        Top.Api.Domain.Item item = new Item();
                                        
                                        string OuterId = null;

                                        // Only goods flagged as multi-SKU keep their SKU list;
                                        // single-SKU goods are imported as simple products, yet
                                        // they can still get OuterId from their SKU.
                                        bool isMoreSku = "1".Equals(product["is_more_sku"].ToString());
                                        if (product.Contains("sku_list")) //sku 内容
                                        {
                                            var skus = product["sku_list"] as JsonArray;
                                            if (skus.Count > 0)
                                            {
                                                List<Sku> ts = new List<Sku>();
                                                for (int j = 0; j < skus.Count; j++)
                                                {
                                                    var sku = skus.GetObject(j);
                                                    Sku ts_sku = new Sku();
                                                    ts_sku.NumIid = goodsID;
                                                    ts_sku.SkuId = PinDuoDuoUtil.GetLongValue(sku["sku_id"]); ;
                                                    var specString = PinDuoDuoUtil.GetStringValue(sku["spec"]);
                                                    if (!string.IsNullOrEmpty(specString))
                                                    {
                                                        // Wraps the spec text as a one-key JSON object so
                                                        // ParseSaleProps, ParseStockProps and GetSkuText can
                                                        // parse it; double quotes are removed so the
                                                        // hand-built JSON stays valid.
                                                        ts_sku.PropertiesName = "{\"规格属性\":\"" + specString.Replace("\"", string.Empty) + "\"}";
                                                    }                                                  

                                                    ts_sku.Quantity = PinDuoDuoUtil.GetLongValue(sku["sku_quantity"]);
                                                    ts_sku.OuterId = PinDuoDuoUtil.GetStringValue(sku["outer_id"]);

                                                    ts.Add(ts_sku);

                                                    // OuterId stays null until some SKU gives a non-null
                                                    // outer_goods_id, so the first such SKU decides the
                                                    // goods code; goods without SKUs keep a null code.
                                                    if (OuterId == null)
                                                    {
                                                        //商家编码取第一个SKU的商家编码                                                                                                        
                                                        OuterId = PinDuoDuoUtil.GetStringValue(sku["outer_goods_id"]);
                                                    }
                                                }
                                                if (ts.Count > 0)
                                                {
                                                    //D模式才设置SKU
                                                    if (isMoreSku) {
                                                        item.Skus = ts;
                                                    }                                                    
                                                }
                                            }
                                        }

                                        item.NumIid = goodsID;
                                        item.OuterId = OuterId;
                                        item.Title = PinDuoDuoUtil.GetStringValue(product["goods_name"]);
                                        item.PicUrl = PinDuoDuoUtil.GetStringValue(product["thumb_url"]);
                                        item.Num = PinDuoDuoUtil.GetLongValue(product["goods_quantity"]);

                                        items.Add(item);
                                    }

                                    // The whole page goes to the UI thread as one list; iidCount
                                    // is passed as the progress value, but the handler only uses
                                    // the list.
                                    runningListWorker.ReportProgress(iidCount, items);

                                    // With total_count 120, the pages give 50, 100, then 120
                                    // items, and the third page ends the loop; an empty page ends
                                    // it early.
                                    if (iidCount >= totalCount || goodsList.Count == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Error 10019 triggers a single token refresh, since refreshStatus
                            // gets a value after the first attempt. On success the token is passed
                            // by ref, so the page is decremented and the loop's increment repeats
                            // the same page with the new token.
                            if ("10019".Equals(error.Error) && !refreshStatus.HasValue)
                            {
                                AppCache.AddExpiredSessionKey(accessToken);
                                refreshStatus = PinDuoDuoUtil.RefreshTokenOk(sellerNick, ref accessToken);
                                if (refreshStatus.HasValue && refreshStatus.Value)
                                {
                                    //尝试重新获取Token
                                    //重试
                                    pageNo--;
                                    continue;
                                }
                                else
                                {
                                    //获取失败                                                                         
                                    err = error.Message;
                                    break;
                                }
                            }
                            else
                            {
                                err = error.Message;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any parse failure, such as a missing field or an unexpected JSON shape,
                        // stops paging and returns the exception message.
                        Utility.WriteLine(ex.ToString());
                        err = "异常中断：" + ex.Message;
                        break;
                    }
                }
                else
                {
                    err = Utility.ParseError(resp.Status).Message;
                    break;
                }
            }

            client = null;

            // Null means every requested page loaded without an error.
            return err;
        }

        /// <summary>
        /// Runs on the UI thread for each page. The unfiltered page goes into allItems, and only
        /// the rows that pass the keyword and existing-product filters are added to the grid.
        /// </summary>
        void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports from a worker that LoadData has since replaced are dropped, so a cancelled
            // search cannot add rows to the new list.
            if (sender != requestListWorker) { return; }
            var list = e.UserState as List<Top.Api.Domain.Item>;
            allItems.AddRange(list);
            var items = list;
            // An item is kept when its title contains the keyword, or its code or any SKU's code
            // equals the keyword exactly. For example, keyword "A1" keeps code "A1" but not "A12",
            // unless the title contains "A1".
            if (!string.IsNullOrEmpty(keyword))
            {
                items = new List<Item>();
                foreach (Item item in list)
                {
                    if (item.Title.IndexOf(keyword) >= 0
                        || keyword.Equals(item.OuterId))
                    {
                        items.Add(item);
                    }
                    else if (item.Skus != null)
                    {
                        foreach (Sku sku in item.Skus)
                        {
                            if (keyword.Equals(sku.OuterId))
                            {
                                items.Add(item);
                                break;
                            }
                        }
                    }
                }
            }

            // The filter uses the checkbox state at the moment each page arrives.
            if (chkFilter.Checked)
            {
                items = filterExisted(items);
            }

            this.pushToList(items);
        }

        /// <summary>
        /// Keeps only items for which GetProduct finds no local product with the same Taobao id or
        /// code.
        /// </summary>
        private static List<Item> filterExisted(List<Item> items)
        {
            var result = new List<Item>(); //过滤
            foreach (Item item in items)
            {
                if (FrmImportPDD.GetProduct(item.NumIid, item.OuterId) == null)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Ends the wait indicator and shows an exception message or the error string from
        /// RequestOfferList. A null result means success and shows nothing.
        /// </summary>
        void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker can finish after the form has closed, and touching a disposed form would
            // throw.
            if (this.IsDisposed) { return; } 

            Utility.CancelWait(this);

            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }

            if (e.Result != null)
            {
                MessageBox.Show(e.Result.ToString());
                return;
            }           
        }

        /// <summary>
        /// Adds one row per item and starts its thumbnail download, so each row shows a placeholder
        /// until the image arrives.
        /// </summary>
        private void pushToList(List<Item> list)
        {
            foreach (Item product in list)
            {
                grdItemsRows.Rows.Add(this.BuildListItem(product));
                this.LoadImage(product);
            }
        }

        /// <summary>
        /// The cell order must match the column order in the designer: check, picture, title, code,
        /// price and stock. The check cell starts checked, so every listed item is selected by
        /// default.
        /// </summary>
        private XPTable.Models.Row BuildListItem(Top.Api.Domain.Item product)
        {
            XPTable.Models.Row row = new XPTable.Models.Row(new XPTable.Models.Cell[]{
                new XPTable.Models.Cell("", true),
                new XPTable.Models.Cell("", Resources.icon_product),
                new XPTable.Models.Cell(product.Title),
                new XPTable.Models.Cell(product.OuterId),
                new XPTable.Models.Cell(product.Price),
                new XPTable.Models.Cell(product.Num.ToString())
            });
            // The Item is stored on the row so thumbnail updates, selection and import can get it
            // back from the grid.
            row.Tag = product;
            return row;
        }

        /// <summary>
        /// Starts one worker per item with a picture URL. ItemAsyncImage carries the URL, the item
        /// id used to find the row, and the worker, so the completion handler can check
        /// cancellation.
        /// </summary>
        private void LoadImage(Top.Api.Domain.Item product)
        {
            if (product.PicUrl != null)
            {
                BackgroundWorker asyncImageThread = new BackgroundWorker();
                this.loadImageThreadList.Add(asyncImageThread);
                asyncImageThread.DoWork += requestImgWorker_DoWork;
                asyncImageThread.RunWorkerCompleted += requestImgWorker_RunWorkerCompleted;
                asyncImageThread.WorkerSupportsCancellation = true;
                ItemAsyncImage data = new ItemAsyncImage();
                data.ImgUrl = product.PicUrl;
                data.ItemId = product.NumIid;
                data.Thread = asyncImageThread;
                asyncImageThread.RunWorkerAsync(data);
            }
        }

        /// <summary>
        /// Runs on a pool thread. Any failure sets a null result, so the row keeps its placeholder
        /// icon.
        /// </summary>
        void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemAsyncImage data = (ItemAsyncImage)e.Argument;
            try
            {
                // Cancellation is checked only before the download starts; a download in progress
                // completes and is discarded by the completion handler.
                if (data.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }
                WebRequest req = WebRequest.Create(data.ImgUrl);
                // Timeout is in milliseconds, 15 seconds per image.
                req.Timeout = 15000;
                using (WebResponse response = req.GetResponse())
                using (Stream resp = response.GetResponseStream())
                using (Image source = Image.FromStream(resp))
                {
                    // Scaled to 90 by 90 pixels to fit the picture column width and the row height
                    // set in the designer.
                    data.Image = ImageLoader.CutForCustom(new Bitmap(source), 90, 90, 80);
                }
                e.Result = data;
            }
            catch (Exception)
            {
                e.Result = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread and places the image in the picture cell of the row with the
        /// matching item id.
        /// </summary>
        void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) { return; } 

            if (e.Result != null)
            {
                ItemAsyncImage data = (ItemAsyncImage)e.Result;
                // A worker cancelled after its download finished still lands here, so the image is
                // thrown away instead of being put on a list that may have been replaced.
                if (data.Thread.CancellationPending) { return; }
                if (data.Image != null)
                {
                    // Only the first row with that NumIid gets the image.
                    for (int i = 0; i < grdItemsRows.Rows.Count; i++)
                    {
                        if (((Item)grdItemsRows.Rows[i].Tag).NumIid == data.ItemId)
                        {
                            grdItemsRows.Rows[i].Cells[1].Image = data.Image;//赋图片
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CancelAsync only sets the CancellationPending flag; each worker checks it before
        /// downloading and again on completion.
        /// </summary>
        private void CancelLoadImage()
        {
            if (loadImageThreadList != null)
            {
                foreach (BackgroundWorker thread in loadImageThreadList)
                {
                    thread.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Returns the first cached product whose positive TaobaoId equals numIid, or whose Code
        /// equals a non-empty outerId. It returns null when the cache is null or nothing matches.
        /// </summary>
        public static Product GetProduct(long numIid, string outerId)
        {
            if (AppCache.ProductList != null)
            {
                foreach (Product product in AppCache.ProductList)
                {
                    // The TaobaoId > 0 check keeps a zero id from matching products that have no
                    // Taobao id.
                    if ((product.TaobaoId > 0 && product.TaobaoId == numIid)
                        || (!string.IsNullOrEmpty(outerId) && product.Code.Equals(outerId)))
                    {
                        return product;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Setting DialogResult closes the form when it is shown modally.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Checks the selection, asks about duplicate codes within it and about codes that already
        /// exist locally, then asks for a target category and starts the import.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            List<Top.Api.Domain.Item> items = this.GetCheckedItems();
            if (items.Count <= 0)
            {
                MessageBox.Show("请选择要导入的宝贝");
                return;
            }

            // ImportNum is set to true before the dialog opens, so stock import is on unless the
            // user clears it; the value is read back after OK.
            DlgSelectCategory dlg = new DlgSelectCategory();
            dlg.ImportNum = true;

            Dictionary<string, string> assertList = new Dictionary<string, string>();
            List<long> removeList = new List<long>();

            DialogResult answer = DialogResult.No;
            bool soOn = false;
            DialogResult repeatAnswer = DialogResult.No;
            bool repeatSoOn = false;
            // The SoOn flags remember an answer for all later items. Once the user ticks it, the
            // same choice applies to every later duplicate or existing-code prompt without asking
            // again.
            foreach (Item item in items) //数据验证
            {
                // Items without a code skip both checks and are always imported as new products.
                if (string.IsNullOrEmpty(item.OuterId)) { continue; } //货号为空的，默认覆盖

                // The first item with a code is recorded and kept. Later items with the same code
                // are removed unless the answer is Yes; for example, three checked items coded "X"
                // with the answers No and Yes keep the first and the third.
                if (assertList.ContainsKey(item.OuterId))
                {
                    if (!repeatSoOn)
                    {
                        DlgQuestion repeatQuestion = new DlgQuestion("货号为“" + item.OuterId + "”的宝贝已导过，是否重复导入？\n\n前宝贝标题：" + assertList[item.OuterId] + "\n\n本宝贝标题：" + item.Title + "\n");
                        repeatAnswer = repeatQuestion.ShowDialog(this);
                        repeatSoOn = repeatQuestion.SoOn;
                    }
                    if (!repeatAnswer.Equals(DialogResult.Yes))
                    {
                        removeList.Add(item.NumIid);
                        continue;
                    }
                }
                else
                {
                    // Stores the title so a later duplicate's prompt can show both titles.
                    assertList[item.OuterId] = item.Title;
                }

                // When the user agrees to overwrite, ProductId points at the existing product, so
                // the import worker loads and modifies it instead of creating a new one.
                Product product = AppCache.GetSolidProductByCode(item.OuterId);
                if (product != null)
                {
                    if (soOn)
                    {
                        if (answer.Equals(DialogResult.Yes)) { item.ProductId = product.ItemId; }
                    }
                    else
                    {
                        DlgQuestion question = new DlgQuestion("编码为“" + product.Code + "”的产品资料已经存在，是否覆盖？");
                        answer = question.ShowDialog(this);
                        soOn = question.SoOn;
                        if (answer.Equals(DialogResult.Yes)) { item.ProductId = product.ItemId; }
                    }
                }
            }

            // Removal is by NumIid and runs backwards so RemoveAt does not shift indexes still to
            // be visited.
            if (removeList.Count > 0) //删除导重复的项
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (removeList.Contains(items[i].NumIid))
                    {
                        items.RemoveAt(i); //移除
                    }
                }
            }

            dlg.TipMessage = "将产品导入到下面的某个类别下：";
            // Nothing is imported unless the category dialog returns OK.
            DialogResult ret = dlg.ShowDialog(this);
            if (ret.Equals(DialogResult.OK)) {
                this.CategoryId = dlg.CategoryId;
                this.importNum = dlg.ImportNum;
                this.ImportProduct(items, dlg.CategoryId); 
            }
        }
        /// <summary>
        /// Collects the Item behind every checked row in grid order.
        /// </summary>
        private List<Top.Api.Domain.Item> GetCheckedItems()
        {
            List<Top.Api.Domain.Item> items = new List<Item>();
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                if (grdItemsRows.Rows[i].Cells[0].Checked)
                {
                    Top.Api.Domain.Item item = grdItemsRows.Rows[i].Tag as Top.Api.Domain.Item;
                    // The title cell is editable, and its current text becomes the product name
                    // through InputStr.
                    item.InputStr = grdItemsRows.Rows[i].Cells[2].Text;
                    items.Add(item);
                }
            }
            return items;
        }
        /// <summary>
        /// Shows a progress bar sized to the item count and runs the import on the shared worker.
        /// Items and category travel as an object array that requestImportWorker_DoWork unpacks in
        /// the same order.
        /// </summary>
        private void ImportProduct(List<Top.Api.Domain.Item> items, int categoryId)
        {
            if (this.requestImportWorker == null)
            {
                Utility.ShowProgressBar(this, items.Count, "正在准备...");
                this.requestImportWorker = new BackgroundWorker();
                this.requestImportWorker.DoWork += this.requestImportWorker_DoWork;
                this.requestImportWorker.RunWorkerCompleted += this.requestImportWorker_RunWorkerCompleted;
                this.requestImportWorker.WorkerReportsProgress = true;
                this.requestImportWorker.ProgressChanged += this.requestImportWorker_ProgressChanged;
            }
            else if (this.requestImportWorker.IsBusy)
            {
                // A second import is refused while one is still running.
                MessageBox.Show("系统正忙，请不要重复提交请求");
                return;
            }
            // A worker that finished earlier can be started again because its handlers stay
            // attached.
            this.requestImportWorker.RunWorkerAsync(new object[] { items, categoryId });
        }
        /// <summary>
        /// Runs on a pool thread and submits products one at a time. It reports the processed count
        /// as the progress value and the running success count as the state, then returns the total
        /// and the success count.
        /// </summary>
        void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] argList = e.Argument as object[];
            List<Top.Api.Domain.Item> items = argList[0] as List<Item>;
            int index = 0;
            int successCount = 0;
            // Read once so every product in the run uses the same mode: custom SKU items when on,
            // sale-property XML when off.
            bool customSku = Utility.EnableSkuMode;
            for (int i = 0; i < items.Count; i++)
            {
                Top.Api.Domain.Item item = items[i];

                Product product = null;
                // A positive ProductId comes from the overwrite prompt. If that product is no
                // longer cached, a new product is created instead.
                if (item.ProductId > 0)
                {
                    product = AppCache.GetProduct((int)item.ProductId);
                }
                // The category is applied only to new products; an overwritten product keeps its
                // own category.
                if (product == null)
                {
                    product = new Product();
                    product.CategoryId = (int)argList[1]; ;
                }

                product.OrganId = Utility.Ticket.OrganId;
                // The name comes from the grid's title cell, including any edit made there.
                product.Name = item.InputStr;
                //如果没有货号，则暂缺
                if (item.OuterId != null && item.OuterId.Length > 0)
                {
                    product.Code = item.OuterId;
                }
                else
                {
                    product.Code = "暂缺";
                }

                if (item != null)
                {
                    product.Unit = "件";
                    product.Note = "从拼多多导入";

                    product.Enable = "1"; //是否启用
                    product.SkuMode = customSku ? 1 : 0;

                    // Skus is set only for goods flagged as multi-SKU, so single-SKU goods take
                    // the simple-product branch below.
                    if (item.Skus != null && item.Skus.Count > 0)
                    {
                        if (!customSku)
                        {
                            // Builds the sale-property XML from every SKU's spec text.
                            product.SpecProps = ParseSaleProps(item.Skus);

                            // Each stock entry has the form "warehouseId,stockPropsXml,quantity",
                            // and entries are joined with ";"; the first warehouse in the cache
                            // receives all of the stock.
                            if (importNum)
                            {
                                //备注增加库存信息
                                StringBuilder stockNote = new StringBuilder();
                                foreach (Sku sku in item.Skus)
                                {
                                    if (stockNote.Length > 0)
                                    {
                                        stockNote.Append(";");
                                    }
                                    stockNote.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId,
                                        ParseStockProps(sku), sku.Quantity);
                                }
                                // The stock data goes after ":" in the note.
                                product.Note = product.Note + ":" + stockNote.ToString();
                            }
                        }
                        else
                        {
                            // In custom SKU mode the product carries SKU items instead of
                            // sale-property XML; SKUs without a code are left out.
                            product.SpecProps = null;
                            product.SkuItems = new List<SkuItem>();
                            foreach (Sku sku in item.Skus)
                            {
                                if (string.IsNullOrEmpty(sku.OuterId))
                                {
                                    continue;
                                }
                                SkuItem skuItem = new SkuItem();
                                if (!string.IsNullOrEmpty(sku.OuterId))
                                {
                                    skuItem.SkuCode = sku.OuterId.Trim();
                                }

                                if (!string.IsNullOrEmpty(sku.Price))
                                {
                                    skuItem.Price1 = double.Parse(sku.Price);
                                }
                                skuItem.SkuName = GetSkuText(sku);

                                if (sku.Barcode != null)
                                {
                                    skuItem.Barcode = sku.Barcode;
                                }

                                // Stock is copied only when the user kept ImportNum ticked.
                                if (importNum) { skuItem.Stock = sku.Quantity; }
                                product.TaobaoId = AppCache.WareHouseList[0].WareHouseId; //保存仓库ID
                                product.SkuItems.Add(skuItem);
                            }
                        }
                    }
                    else if(importNum)
                    {   //简单商品增加库存信息
                        // A simple product's stock entry leaves the property field empty, for
                        // example "3,,25" for warehouse 3 with 25 in stock.
                        product.Note = product.Note + ":" + String.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
                    }

                    // Failures are only counted; the loop goes on with the next item.
                    if (SubmitProduct(product)) { successCount++; }
                }

                index++;

                // Sending index as the progress value works because the progress bar was sized to
                // the item count, not to 100.
                this.requestImportWorker.ReportProgress(index, successCount);
            }
            // requestImportWorker_RunWorkerCompleted uses these two counts to tell successes from
            // failures.
            e.Result = new object[] { items.Count, successCount };
        }

        /// <summary>
        /// Runs on the UI thread; UserState is the number of products submitted successfully so
        /// far.
        /// </summary>
        void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 " + e.UserState + " 个...");
        }

        /// <summary>
        /// Posts the product as JSON to ProductService. The action is Create for a product without
        /// a positive ItemId and Modify otherwise. It returns true only when the response is HTTP
        /// OK and Utility.ParseError finds no error in the body.
        /// </summary>
        private static bool SubmitProduct(Product product)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ProductService");
            if (product.ItemId <= 0)
            {
                nvc.Add("action", "Create");
            }
            else
            {
                nvc.Add("action", "Modify");
            }
            nvc.Add("param1", product.ToJSONString());

            ResponseResult resp = new ResponseResult(); //响应结果
            resp.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            resp.Status = client.StatusCode;
            client = null;

            ResponseError error = null;
            int tryTimes = 0;
            do
            {
                if (resp.Status.Equals(HttpStatusCode.OK))
                {
                    error = Utility.ParseError(resp.Text);
                    if (error == null)
                    {
                        return true;
                    }
                    break;
                }
                tryTimes++;
            }
            while (tryTimes < 3);
            return false;
        }

        /// <summary>
        /// Merges the spec JSON of all SKUs into one SaleProps XML document, with one Prop per key
        /// and one selected Option per distinct value. For example, specs {"c":"Red"} and
        /// {"c":"Blue"} give one Prop named c with the options Red and Blue.
        /// </summary>
        public static string ParseSaleProps(List<Sku> skus)
        {
            StringBuilder xml = new StringBuilder("<SaleProps>");

            Dictionary<string, List<string>> propDic = new Dictionary<string, List<string>>();
            //分析各个SKU规格属性
            foreach (Sku sku in skus)
            {
                // SKUs without spec text add nothing, so a list where no SKU has spec text gives
                // an empty SaleProps element.
                if (!string.IsNullOrEmpty(sku.PropertiesName))//添加一个属性           
                {
                    JsonObject jsonObj = new JsonObject();

                    try {
                        jsonObj.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                        foreach (string key in jsonObj.Names)
                        {

                            List<string> memberList = null;
                            if (propDic.ContainsKey(key))
                            {
                                memberList = propDic[key];
                            }
                            else
                            {
                                memberList = new List<string>();
                                propDic[key] = memberList;
                            }
                            // Values are compared before trimming, so two values that differ only
                            // in surrounding spaces each produce an option.
                            if (!memberList.Contains(jsonObj[key].ToString()))
                            {
                                memberList.Add(jsonObj[key].ToString());
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // A SKU with malformed spec JSON is logged and skipped; the others still
                        // contribute.
                        Utility.WriteLine(ex.ToString());
                    }
                }
            }

            // The option value attribute is escaped from the raw trimmed value, while the option
            // text is first decoded by escapeProps and then escaped for XML content.
            foreach (string key in propDic.Keys)
            {
                List<string> memberList = propDic[key];
                xml.AppendFormat("<Prop id=\"0\" Name=\"{0}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", System.Security.SecurityElement.Escape(key));
                foreach (string member in memberList)
                {
                    xml.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>",
                        System.Security.SecurityElement.Escape(member.Trim()), Utility.EscapeXmlContent(escapeProps(member.Trim())));                   
                }
                xml.Append("</Prop>");
            }
            xml.Append("</SaleProps>");
            return xml.ToString();
        }

        /// <summary>
        /// Describes one SKU's properties as one Prop element per key with its value, for example
        /// {"c":"Red"} gives one Prop with Name c and Value Red. An SKU without spec text gives an
        /// empty SaleProps element.
        /// </summary>
        public static string ParseStockProps(Sku sku)
        {
            StringBuilder xml = new StringBuilder("<SaleProps>");

            if (!string.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject jsonObj = new JsonObject();

                try {
                    jsonObj.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                    foreach (string key in jsonObj.Names)
                    {
                        xml.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", key.Trim(),
                            Utility.EscapeXmlContent(escapeProps(jsonObj[key].ToString().Trim())));
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            xml.Append("</SaleProps>");
            return xml.ToString();
        }

        /// <summary>
        /// Joins the decoded values of an SKU's spec JSON with single spaces, for example
        /// {"a":"Red","b":"L"} gives "Red L". An SKU without spec text or with malformed spec text
        /// gives an empty string.
        /// </summary>
        public static string GetSkuText(Sku sku)
        {
            StringBuilder xml = new StringBuilder();

            if (!string.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject jsonObj = new JsonObject();

                try {
                    jsonObj.Import(new JsonTextReader(new StringReader(sku.PropertiesName)));
                    foreach (string key in jsonObj.Names)
                    {
                        if (xml.Length > 0)
                        {
                            xml.Append(" ");
                        }
                        xml.Append(escapeProps(jsonObj[key].ToString().Trim()));
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }

            return xml.ToString();
        }

        /// <summary>
        /// An exception inside the worker shows its message and leaves the form open. Otherwise a
        /// summary is shown, for example 10 submitted and 8 succeeded gives a message reporting 8
        /// imported and 2 failed.
        /// </summary>
        void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Utility.CancelProgressBar(this);
                MessageBox.Show(e.Error.Message);
                return;
            }
            if (e.Result != null)
            {
                Utility.CancelProgressBar(this);
                object[] argList = e.Result as object[];
                int totalSize = (int)argList[0];
                int successSize = (int)argList[1];
                string msg = "成功导入 " + successSize + " 个产品";
                if (successSize < totalSize)
                {
                    msg += "，失败 " + (totalSize - successSize) + " 个";
                }
                MessageBox.Show(msg);
                // Closes a modal form with OK so the caller knows products were imported.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Checks every row in the grid, whichever filter produced it.
        /// </summary>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = true;
            }
        }

        /// <summary>
        /// Inverts the check state of each row separately, so rows that were checked become
        /// unchecked and the rest become checked.
        /// </summary>
        private void btnReCheck_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = !grdItemsRows.Rows[i].Cells[0].Checked;
            }
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Stops pending thumbnail work so completion handlers do not update a closed form.
        /// </summary>
        private void FrmImportPDD_FormClosing(object sender, FormClosingEventArgs e)
        {
            CancelLoadImage();
        }

        /// <summary>
        /// Rebuilds the grid from allItems without a new request; the keyword filter used while
        /// paging is not applied here, so the rows shown can differ from the original search.
        /// </summary>
        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            grdItemsRows.Rows.Clear();
            if (allItems.Count > 0)
            {
                if (chkFilter.Checked)
                {
                    this.pushToList(FrmImportPDD.filterExisted(allItems));
                }
                else
                {
                    this.pushToList(allItems);
                }
            }
        }
        /// <summary>
        /// Picking the last entry opens shop management; picking another shop that differs from
        /// CurrentNick switches to it and runs a new search.
        /// </summary>
        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbShop.SelectedIndex < 0)
            {
                return;
            }
            // After the dialog, the list is rebound if shops changed; otherwise the previously
            // used shop is reselected.
            if (cmbShop.SelectedIndex == cmbShop.Items.Count - 1)
            {
                FrmMultiShop frmMultiShop = new FrmMultiShop();
                frmMultiShop.ShowDialog();
                if (frmMultiShop.IsChanged)
                {
                    this.BindShops();
                }
                else
                {
                    // Reselecting raises this handler again, but the nick then matches
                    // CurrentNick, so no new search starts.
                    for (int i = 0; i < cmbShop.Items.Count - 1; i++)
                    {
                        if (cmbShop.Items[i].ToString().Equals(this.CurrentNick))
                        {
                            cmbShop.SelectedIndex = i;
                            return;
                        }
                    }
                }
            }
            else if (!cmbShop.SelectedItem.ToString().Equals(this.CurrentNick))
            {
                // CurrentNick must be set before the search, because LoadData and the list worker
                // use it for the token and the request.
                this.CurrentNick = cmbShop.SelectedItem.ToString();
                Utility.WriteLine("cmbShop_SelectedIndexChanged:" + this.CurrentNick);

                this.btnSearch_Click(this.btnSearch, e);
            }
        }
        private void grdItems_DoubleClick(object sender, EventArgs e)
        {
            int count = grdItemsRows.Selections.SelectedItems.Length;
        }

        /// <summary>
        /// Decodes a fixed set of percent codes for punctuation and symbols, removes newlines, and
        /// returns null or empty input unchanged. For example, "a%3Ab" becomes "a:b", while codes
        /// outside the list, such as "%25", stay as they are.
        /// </summary>
        public static string escapeProps(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            return input.Replace("%3A", ":").Replace("%3B", ";").Replace("%3D", "=")
                .Replace("%3C", "<").Replace("%3E", ">")
                .Replace("%7E", "~").Replace("%60", "`").Replace("%5E", "^").Replace("\n", string.Empty)
                .Replace("%24", "$");
        }
    }
}
