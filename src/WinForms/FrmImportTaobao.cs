/*
 * Lets the user pick a Taobao/Tmall shop, list its items through the Top API, tick some of them
 * and import them as products. LoadData starts a BackgroundWorker that pages through on-sale
 * and/or warehouse items and reports each page back to the UI thread, which adds it to allItems
 * and shows it in the grid. Each shown row starts its own image worker. Categories load on another
 * worker into the tree combo box. btnOK_Click settles duplicate and existing codes with the user,
 * then an import worker fetches each item's details, turns them into Product objects and posts
 * them to the HTTP server one by one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.WinForms.MyControl;
using XPTable.Models;
using System.IO;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Drawing;
using XPTable.Editors;
using System.Text.RegularExpressions;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Properties;


namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmImportTaobao : BasicForm
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmImportTaobao()
        {
            // The 1050x600 size is assigned before InitializeLastSize runs, so the designer's
            // 923x473 client size is not what the user sees.
            InitializeComponent();
            this.Width = 1050;
            this.Height = 600;
            this.InitializeLastSize();

            // KeyPreview lets the form see each key press before the focused control, so
            // Utility.Form_KeyPress can treat Enter as a field change.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(Utility.Form_KeyPress);
            }
        }

        private void FrmImportTaobao_Load(object sender, EventArgs e)
        {
            // BindShops fills the shop list, sets CurrentNick and starts the category load. It
            // must run before LoadData, because the list request uses CurrentNick for its keys.
            this.BindShops();

            // Index 1 is the second entry of ddlStatus, the on-sale items. Setting it here makes
            // the first load list only those.
            ddlStatus.SelectedIndex = 1;
            LoadData();
        }

        /// <summary>
        /// Rebuilds the shop combo from the cached shop list. If no shop qualifies, it closes the
        /// form. Otherwise it selects the first shop and only then subscribes to
        /// SelectedIndexChanged, so setting SelectedIndex = 0 here does not trigger a second
        /// reload.
        /// </summary>
        private void BindShops()
        {
            cmbShop.Items.Clear();
            foreach (TaobaoStatus ti in AppCache.EnableTaobaoStatusList)
            {
                // Only entries whose Platform is 1 or lower are offered as shops.
                if (ti.Platform <= 1)
                {
                    cmbShop.Items.Add(ti.Nick);
                }
            }

            // With no usable shop there is nothing to query, so the user is told to use the Excel
            // import and the form closes.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("未发现淘宝/天猫店铺，无法导入！请选择从Excel导入.");
                this.Close();
                return;
            }

            // The extra entry is appended after every shop nick, so it is always the last item.
            // cmbShop_SelectedIndexChanged relies on that position when it restores the previous
            // selection.
            if (Utility.CheckOperation(1005) &&
                !Utility.Ticket.UserName.StartsWith("evmenia520"))
            {
                cmbShop.Items.Add("[管理多店铺]");
            }
            cmbShop.SelectedIndex = 0;
            // CurrentNick is set from the selected text. Every later TopClient and category
            // request is built with this nick.
            this.CurrentNick = cmbShop.SelectedItem.ToString();
            cmbShop.SelectedIndexChanged += new EventHandler(cmbShop_SelectedIndexChanged);

            // Categories are reloaded on every rebind, so the tree always matches the shop now
            // selected.
            LoadCategoryData();
        }

        /// <summary>
        /// Set from the import category dialog when an import is confirmed.
        /// </summary>
        int categoryId;
        /// <summary>
        /// Backing field of CurrentNick. While it is null, the property falls back to
        /// Utility.TaobaoMainNick.
        /// </summary>
        string currentNick;
        /// <summary>
        /// Every item received by the current search, before the "filter existing" check.
        /// chkFilter_CheckedChanged rebuilds the grid from it without another request.
        /// </summary>
        List<Top.Api.Domain.Item> allItems = new List<Top.Api.Domain.Item>();
        /// <summary>
        /// ThreadStatic gives each worker thread its own copy. The overlapping list workers of an
        /// old search and a new one therefore never share this page total, which DoWork resets to 0
        /// before use.
        /// </summary>
        [ThreadStatic]
        static int totalCount;
        /// <summary>
        /// The list worker of the latest search. Progress and completion events from any other
        /// worker are ignored by comparing the sender with this field.
        /// </summary>
        BackgroundWorker requestListWorker;
        /// <summary>
        /// Set by requestListWorker_DoWork on its own thread, so the paging helpers can check
        /// cancellation and report progress without a parameter.
        /// </summary>
        [ThreadStatic]
        static BackgroundWorker currentListWorker;
        /// <summary>
        /// Items requested per page. With 100, a shop of 250 matching items needs three requests.
        /// </summary>
        private static int PAGE_SIZE = 100;

        /// <summary>
        /// Copy of ddlStatus.SelectedIndex taken on the UI thread before the worker starts: 0 means
        /// all, 1 on-sale only, 2 warehouse only.
        /// </summary>
        int status;
        /// <summary>
        /// Set when a reported total passes 5000. The worker then stops paging and returns false as
        /// its result.
        /// </summary>
        [ThreadStatic]
        static bool overflow5000;

        /// <summary>
        /// Image workers started for the current grid contents. CancelLoadImage asks each of them
        /// to cancel.
        /// </summary>
        List<BackgroundWorker> loadImageThreadList;
        /// <summary>
        /// Flat list of the seller categories of the current shop. It builds the tree and maps
        /// category ids to names in the grid.
        /// </summary>
        List<ProductCategory> categoryList = new List<ProductCategory>();
        BackgroundWorker requestCategoryWorker;

        /// <summary>
        /// Not read by any code in this form.
        /// </summary>
        int no = 1;

        /// <summary>
        /// Whether stock quantities go into the import. It is copied from the category dialog and
        /// read by the import worker.
        /// </summary>
        bool importNum;
        /// <summary>
        /// Created on the first import and reused afterwards.
        /// </summary>
        BackgroundWorker requestImportWorker;

        /// <summary>
        /// A new search starts from an empty grid and an empty allItems. Without the clears, the
        /// rows of the previous search would stay mixed with the new pages.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            grdItemsRows.Rows.Clear();
            allItems.Clear();

            this.LoadData();
        }

        /// <summary>
        /// Checks the shop's session key, cancels any running list worker and image workers, then
        /// starts a new list worker. The category tag and trimmed keyword go to it in a two-element
        /// string array.
        /// </summary>
        public void LoadData()
        {
			if (!Utility.CheckTopAppSessionKey(CurrentNick, this))
			{
                // If the session check fails, no request is made. The dialog result is set to
                // Cancel.
                MessageBox.Show("授权失败，拒绝访问");
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
			}
			
			// Cancellation is only requested here; the old worker may still deliver a page.
			// requestListWorker is replaced below, so those late events fail the sender check and
			// are dropped.
			if (requestListWorker != null)
            {
                requestListWorker.CancelAsync();
            }

			
			// The wait indicator stays up until requestListWorker_RunWorkerCompleted calls
			// Utility.CancelWait for the current worker.
			Utility.ShowWait(this, null);
		
            // Image workers of the old rows are cancelled and a fresh list is started, so the
            // cancellation on the next search only reaches workers of rows that are still shown.
            CancelLoadImage();
            loadImageThreadList = new List<BackgroundWorker>();

            requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.WorkerReportsProgress = true;
            requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);

            string[] args = new string[2];
            // The root node's Tag is 0, which becomes "0", and a placeholder node has no Tag, which
            // gives null. Both mean no category filter in the requests.
            args[0] = cmbCatetory.TreeView != null && cmbCatetory.TreeView.SelectedNode != null && cmbCatetory.TreeView.SelectedNode.Tag != null ?
                cmbCatetory.TreeView.SelectedNode.Tag.ToString() : null;
            args[1] = txtKeyword.Text.Trim();

            // Read on the UI thread because DoWork uses the field. Reading the combo box from the
            // worker thread would touch a control off its own thread.
            status = ddlStatus.SelectedIndex;
            requestListWorker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Runs on a pool thread. It resets the per-thread counters, then pages through on-sale
        /// items, warehouse items or both, depending on status. Its result is true unless a total
        /// above 5000 was seen.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            overflow5000 = false;
            totalCount = 0;
            // The paging helpers below reach the worker only through this field, so it has to be
            // set before either of them is called.
            currentListWorker = sender as BackgroundWorker;
            string[] args = e.Argument as string[];
            // A status of -1 (nothing selected) is handled like 0 and runs both branches.
            if (status <= 0 || status == 1)
            {
                Utility.WriteLine("requestListWorker_DoWork.requestOnsaleItems");
                requestOnsaleItems(args);
            }
            if (status <= 0 || status == 2)
            {
                // Warehouse items are requested twice: first with the sold_out banner, then
                // without a banner. Each call pages on its own from count 0.
                requestInventoryItems(args, true);
                requestInventoryItems(args, false);
            }
            // false makes RunWorkerCompleted show the "more than 5000 items" message.
            e.Result = !overflow5000;
        }

        /// <summary>
        /// Pages through the on-sale list until the running count reaches the total from the latest
        /// response, cancellation is requested, a page fails, or the total passes 5000. Each page
        /// goes to the UI through ReportProgress.
        /// </summary>
        private void requestOnsaleItems(string[] args)
        {
            Top.Api.Request.ItemsOnsaleGetRequest req = new Top.Api.Request.ItemsOnsaleGetRequest();
            req.Fields = "num_iid,nick,title,seller_cids,outer_id,pic_url,price,delist_time,approve_status,num";
            // A missing tag and the root node's "0" both send no SellerCids, so the search covers
            // all categories.
            if (args[0] != null && !args[0].Equals("0"))
            {
                req.SellerCids = args[0];
            }
            // The keyword is always sent, even when empty after trimming.
            req.Q = args[1];
            req.PageSize = PAGE_SIZE;

            // A single client is built for the whole paging loop, with the key, secret and session
            // of CurrentNick.
            TopClient top = new TopClient(Utility.GetTaobaoAppKey(CurrentNick), Utility.GetTaoBaoAppSecret(CurrentNick), Utility.GetSessionKey(CurrentNick));
            int pageIndex = 1;
            int count = 0;
            // do-while so the first page is always requested; totalCount only becomes known from
            // that first response. Example with a total of 250: count goes 100, 200, 250, and the
            // loop stops.
            do
            {
                if (currentListWorker.CancellationPending)
                {
                    break;
                }
                Utility.WriteLine("requestOnsaleItems:" + pageIndex + "," + Thread.CurrentThread.ManagedThreadId);
                List<Top.Api.Domain.Item> items = requestOnsaleListWithPage(top, req, pageIndex++);
                // The total is checked after the first page arrives. A shop with more than 5000
                // matches reports no rows and sets the overflow flag.
                if (totalCount > 5000)
                {
                    overflow5000 = true;
                    return;
                }
                // A failed or empty response ends paging quietly. Rows already reported stay in
                // the grid.
                if (items == null)
                {
                    break;
                }
                // The progress value is the running item count, not a percentage. The handler only
                // uses UserState.
                count += items.Count;
                currentListWorker.ReportProgress(count, items);
            } while (count < totalCount);
        }

        /// <summary>
        /// Sets the page number on the shared request and sends it. On success, it updates
        /// totalCount from TotalResults and returns the page's items. Otherwise it returns null and
        /// leaves totalCount as it was.
        /// </summary>
        private List<Top.Api.Domain.Item> requestOnsaleListWithPage(TopClient client, Top.Api.Request.ItemsOnsaleGetRequest req, int pageIndex)
        {
            req.PageNo = pageIndex;
            Top.Api.Response.ItemsOnsaleGetResponse items = client.Request<Top.Api.Response.ItemsOnsaleGetResponse>(req);
            if (items != null && !items.IsError && items.Items != null)
            {
                totalCount = (int)items.TotalResults;
                Utility.WriteLine("OnsaleList Count=" + totalCount);
                return items.Items;
            }
            return null;
        }

        /// <summary>
        /// Same paging as requestOnsaleItems, against the warehouse list. With soldout set, the
        /// request asks for the sold_out banner only.
        /// </summary>
        private void requestInventoryItems(string[] args, bool soldout)
        {
            Top.Api.Request.ItemsInventoryGetRequest req = new Top.Api.Request.ItemsInventoryGetRequest();
            req.Fields = "num_iid,nick,title,seller_cids,outer_id,pic_url,price,delist_time,approve_status,num";
            if (args[0] != null && !args[0].Equals("0"))
            {
                req.SellerCids = args[0];
            }
            // Without soldout, no banner is set and the service's default warehouse listing is
            // returned.
            if (soldout)
            {
                req.Banner = "sold_out";
            }
            req.Q = args[1];
            req.PageSize = PAGE_SIZE;
            TopClient top = new TopClient(Utility.GetTaobaoAppKey(CurrentNick), Utility.GetTaoBaoAppSecret(CurrentNick), Utility.GetSessionKey(CurrentNick));
            int pageIndex = 1;
            int count = 0;
            // totalCount still holds the total of the previous listing when this loop starts. It
            // is overwritten by the first page of this one before the while condition is checked.
            do
            {
                if (currentListWorker.CancellationPending)
                {
                    break;
                }
                List<Top.Api.Domain.Item> items = requestInventoryListWithPage(top, req, pageIndex++);
                if (soldout && items != null)
                {
                    Utility.WriteLine("sold_out items:" + items.Count);
                }
                if (totalCount > 5000)
                {
                    overflow5000 = true;
                    return;
                }
                if (items == null)
                {
                    break;
                }
                count += items.Count;
                currentListWorker.ReportProgress(count, items);
            } while (count < totalCount);
        }

        /// <summary>
        /// Warehouse counterpart of requestOnsaleListWithPage, with the same result rules.
        /// </summary>
        private List<Top.Api.Domain.Item> requestInventoryListWithPage(TopClient client, Top.Api.Request.ItemsInventoryGetRequest req, int pageIndex)
        {
            req.PageNo = pageIndex;
            Top.Api.Response.ItemsInventoryGetResponse items = client.Request<Top.Api.Response.ItemsInventoryGetResponse>(req);
            if (items != null && !items.IsError && items.Items != null)
            {
                totalCount = (int)items.TotalResults;
                Utility.WriteLine("InventoryList Count=" + totalCount);
                return items.Items;
            }
            return null;
        }

        /// <summary>
        /// Runs on the UI thread for each page. The page is stored unfiltered in allItems, and then
        /// shown either whole or without items that already exist locally.
        /// </summary>
        void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Pages from a list worker that a newer search has replaced are dropped here, so only
            // the latest search reaches the grid.
            if (sender != requestListWorker)
            {
                return;
            }
           List<Top.Api.Domain.Item> items = e.UserState as List<Top.Api.Domain.Item>;
            // allItems keeps every received item, whatever chkFilter says. The filter can then be
            // switched without another request.
            this.allItems.AddRange(items);
            if (chkFilter.Checked)
            {
                pushToList(filterExisted(items));
            }
            else
            {
                pushToList(items);
            }
        }

        /// <summary>
        /// Returns the items with no local product, matched through GetProduct. The list passed in
        /// is not changed.
        /// </summary>
        private static List<Top.Api.Domain.Item> filterExisted(List<Top.Api.Domain.Item> items)
        {
            List<Top.Api.Domain.Item> restItems = new List<Top.Api.Domain.Item>();
            foreach (Top.Api.Domain.Item item in items)
            {
                // A match on either the Taobao id or the outer code counts as existing.
                if (GetProduct(item.NumIid, item.OuterId) == null)
                {
                    restItems.Add(item);
                }
            }
            return restItems;
        }

        void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the worker was still running, or a newer search
            // may have replaced it.
            if (this.IsDisposed || sender != requestListWorker)
            {
                return;
            }
            // The wait indicator is removed for both success and failure. After that, an exception
            // from the worker or the 5000 overflow is shown in a message box.
            Utility.CancelWait(this);
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else if (!((bool)e.Result))
            {
                MessageBox.Show("发现淘宝上有超过5000款宝贝，请输入关键字筛选");
            }
        }

        /// <summary>
        /// Adds one grid row per item and starts one image download per item. It must run on the UI
        /// thread because it changes the table model.
        /// </summary>
        private void pushToList(List<Top.Api.Domain.Item> list)
        {
            foreach (Top.Api.Domain.Item productInfo in list)
            {
                grdItemsRows.Rows.Add(BuildListItem(productInfo));
                LoadImage(productInfo);
            }
        }

        /// <summary>
        /// Cell order must match the designer's column order: check, picture, title, outer id,
        /// category names, status, price, stock. Other code reads Cells[0], Cells[1] and Cells[2]
        /// by position. The check cell starts ticked and the picture cell starts with a stock
        /// product icon.
        /// </summary>
        private Row BuildListItem(Top.Api.Domain.Item product)
        {
            Row item = new Row(new Cell[] {
                new Cell("", true),
                new Cell("",Resources.icon_product),
                new Cell(product.Title),
                new Cell(product.OuterId),
                new Cell(GetCategoryNames(product.SellerCids)),
                new Cell("onsale".Equals(product.ApproveStatus) ? "在售中" : "已下架"),
                new Cell(product.Price),
                new Cell(product.Num.ToString())
            });
            // The Tag keeps the whole API item. Image completion, double-click and import read it
            // back from the row.
            item.Tag = product;
            return item;
        }

        /// <summary>
        /// Starts one BackgroundWorker per item with a PicUrl. Items without one keep the stock
        /// icon.
        /// </summary>
        private void LoadImage(Top.Api.Domain.Item pr)
        {
            if (pr.PicUrl != null)
            {
                BackgroundWorker requestImgWorker = new BackgroundWorker();
                loadImageThreadList.Add(requestImgWorker);
                requestImgWorker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
                requestImgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
                requestImgWorker.WorkerSupportsCancellation = true;

                // The worker travels inside the argument, so DoWork and RunWorkerCompleted can
                // check its cancellation flag without a field.
                ItemAsyncImage image = new ItemAsyncImage();
                image.ImgUrl = pr.PicUrl;
                image.ItemId = pr.NumIid;
                image.Thread = requestImgWorker;

                requestImgWorker.RunWorkerAsync(image);
            }
        }

        /// <summary>
        /// Downloads the picture with a 15 s timeout and cuts it to 90x90, which matches the
        /// 90-pixel row height and picture column width. Any exception gives a null result, so a
        /// failed download just keeps the stock icon.
        /// </summary>
        void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemAsyncImage ai = e.Argument as ItemAsyncImage;
            try
            {
                // Only cancellation requested before the download starts is seen here. A download
                // already under way finishes and is discarded at completion.
                if (ai.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }
                WebRequest imgrequest = WebRequest.Create(ai.ImgUrl);
                imgrequest.Timeout = 15000;
                using (WebResponse imgResponse = imgrequest.GetResponse())
                using (Stream resStream = imgResponse.GetResponseStream())
                using (Image source = Image.FromStream(resStream))
                {
                    ai.Image = ImageLoader.CutForCustom(new Bitmap(source), 90, 90, 80);
                }
                e.Result = ai;
            }
            catch (Exception)
            {
                // Timeouts, HTTP errors and bad image data all end here.
                e.Result = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread. It puts the image into the picture cell of the first row whose
        /// item has the same NumIid. Images from cancelled workers, or after the form is disposed,
        /// are dropped.
        /// </summary>
        void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Result != null)
            {
                ItemAsyncImage ai = e.Result as ItemAsyncImage;
                // The rows this worker belonged to may have been cleared by a new search, so a
                // cancelled worker's image is not applied.
                if (ai.Thread.CancellationPending)
                {
                    return;
                }
                if (ai.Image != null)
                {
                    // Linear search by NumIid, because rows can be cleared and rebuilt after the
                    // image was requested. If no row matches, nothing happens.
                    for (int i = 0; i < grdItemsRows.Rows.Count; i++)
                    {
                        if (((Top.Api.Domain.Item)grdItemsRows.Rows[i].Tag).NumIid == ai.ItemId)
                        {
                            grdItemsRows.Rows[i].Cells[1].Image = ai.Image;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests cancellation of every image worker in the current list. It does nothing before
        /// the first search, while the list is still null.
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
        /// Finds the cached product linked to an item. A product matches if its TaobaoId is
        /// positive and equal to numIid, or if outerId is non-empty and equals the product's Code.
        /// The first match in cache order wins, and the method returns null when the cache is null.
        /// </summary>
        public static Product GetProduct(long numIid, String outerId)
        {
            if (AppCache.ProductList != null)
            {
                foreach (Product p in AppCache.ProductList)
                {
                    if ((p.TaobaoId > 0 && p.TaobaoId == numIid) ||
                            (!string.IsNullOrEmpty(outerId) && p.Code.Equals(outerId)))
                    {
                        return p;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Cancels any running category worker, shows a fresh tree with a "loading" node and starts
        /// a worker that fetches the seller categories of CurrentNick.
        /// </summary>
        private void LoadCategoryData()
        {
            // The old worker cannot be stopped mid-request. Its completion handler sees
            // CancellationPending and leaves the new tree alone.
            if (requestCategoryWorker != null && requestCategoryWorker.IsBusy)
            {
                requestCategoryWorker.CancelAsync();
            }

            InitCategorys();
            AddTempNode("正在加载...");
            requestCategoryWorker = new BackgroundWorker();
            requestCategoryWorker.WorkerSupportsCancellation = true;
            requestCategoryWorker.DoWork += new DoWorkEventHandler(requestCategoryWorker_DoWork);
            requestCategoryWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCategoryWorker_RunWorkerCompleted);
            requestCategoryWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Performs a single blocking Top API request for CurrentNick's seller categories and hands
        /// the raw response to the completion handler.
        /// </summary>
        void requestCategoryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Top.Api.Request.SellercatsListGetRequest req = new Top.Api.Request.SellercatsListGetRequest();
            req.Nick = CurrentNick;
            TopClient top = new TopClient(Utility.GetTaobaoAppKey(CurrentNick), Utility.GetTaoBaoAppSecret(CurrentNick), Utility.GetSessionKey(CurrentNick));
            Top.Api.Response.SellercatsListGetResponse rsp = top.Request<Top.Api.Response.SellercatsListGetResponse>(req);

            e.Result = rsp;
        }

        /// <summary>
        /// Builds categoryList and the tree from the response. A cancelled worker, a null result,
        /// an API error or an empty category list shows a one-line message node instead.
        /// </summary>
        void requestCategoryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            if (this.IsDisposed || worker.CancellationPending)
            {
                return;
            }
            // e.Result is null when DoWork threw, because the response was never assigned.
            if (e.Result == null)
            {
                AddTempNode("加载商家类别失败");
                return;
            }
            Top.Api.Response.SellercatsListGetResponse cat = e.Result as Top.Api.Response.SellercatsListGetResponse;
            // On an API error, categoryList keeps its previous contents. GetCategoryNames may then
            // still show names from the earlier shop.
            if (cat.IsError)
            {
                AddTempNode("加载商家类别失败");
                return;
            }
            if (cat.SellerCats == null)
            {
                AddTempNode("没有自定义分类");
                return;
            }
            // The list is cleared only once a usable response has arrived.
            categoryList.Clear();
            foreach (Top.Api.Domain.SellerCat sc in cat.SellerCats)
            {
                ProductCategory pc = new ProductCategory();
                // Cid and ParentCid are cast to int; the tree tags and ProductCategory use int
                // ids.
                pc.CategoryId = (int)sc.Cid;
                pc.ParentId = (int)sc.ParentCid;
                pc.CategoryName = sc.Name;
                categoryList.Add(pc);
            }
            BindCategorys();
        }

        /// <summary>
        /// Gives the combo box a new empty TreeView. AddTempNode and BindCategorys fill it later
        /// through cmbCatetory.TreeView.
        /// </summary>
        private void InitCategorys()
        {
            TreeView treeCat = new TreeView();
            treeCat.Dock = DockStyle.Fill;
            cmbCatetory.SetTreeView(treeCat);
        }

        /// <summary>
        /// Replaces every node with one untagged message node. LoadData turns a missing tag into
        /// "no category filter".
        /// </summary>
        private void AddTempNode(string msg)
        {
            TreeView treeCat = cmbCatetory.TreeView;
            treeCat.Nodes.Clear();
            TreeNode tn = new TreeNode(msg);
            treeCat.Nodes.Add(tn);
        }

        /// <summary>
        /// Creates a root node tagged 0 and hangs every category under it by parent id,
        /// recursively. The whole tree is then expanded.
        /// </summary>
        private void BindCategorys()
        {
            TreeView treeCat = cmbCatetory.TreeView;
            treeCat.Nodes.Clear();
            TreeNode root = new TreeNode("商品类别");
            // 0 is both the root's tag and the parent id that findChilds looks up first, so
            // categories with ParentId 0 become the top level.
            root.Tag = 0;
            treeCat.Nodes.Add(root);
            addChildNode(root);
            treeCat.ExpandAll();
        }

        /// <summary>
        /// Depth-first build: each child found for the parent's tag is added and then gets its own
        /// children. Example: categories 5 (parent 0) and 7 (parent 5) give root &gt; 5 &gt; 7.
        /// </summary>
        private void addChildNode(TreeNode parent)
        {
            foreach (ProductCategory pc in findChilds((int)parent.Tag))
            {
                TreeNode node = new TreeNode(pc.CategoryName);
                node.Tag = pc.CategoryId;
                parent.Nodes.Add(node);
                addChildNode(node);
            }
        }

        /// <summary>
        /// Linear scan of categoryList. Categories keep their list order among siblings.
        /// </summary>
        private List<ProductCategory> findChilds(int pid)
        {
            List<ProductCategory> vciList = new List<ProductCategory>();
            foreach (ProductCategory ci in this.categoryList)
            {
                if (ci.ParentId == pid)
                {
                    vciList.Add(ci);
                }
            }
            return vciList;
        }

        /// <summary>
        /// Turns a comma-separated cid list into comma-separated category names. Empty entries and
        /// unknown ids are skipped. Example: "5,7," with 5 and 7 named "A" and "B" gives "A,B".
        /// Before the categories have loaded, every id is unknown and the result is empty.
        /// </summary>
        private string GetCategoryNames(String cids)
        {
            StringBuilder names = new StringBuilder();
            if (string.IsNullOrEmpty(cids))
            {
                return string.Empty;
            }
            String[] idArray = cids.Split(',');
            foreach (String cid in idArray)
            {
                if (!string.IsNullOrEmpty(cid))
                {
                    ProductCategory cat = FindCategory(int.Parse(cid));
                    if (cat != null)
                    {
                        if (names.Length > 0)
                        {
                            names.Append(",");
                        }
                        names.Append(cat.CategoryName);
                    }
                }
            }
            return names.ToString();
        }
        /// <summary>
        /// Linear lookup by id. It returns null when no category has that id.
        /// </summary>
        private ProductCategory FindCategory(int cid)
        {
            if (categoryList != null)
            {
                foreach (ProductCategory pi in categoryList)
                {
                    if (pi.CategoryId == cid)
                    {
                        return pi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Setting DialogResult ends a modal ShowDialog. The designer also sets this button as
        /// CancelButton, so Esc does the same.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Import entry point: collects the ticked rows, asks about repeated outer codes in the
        /// selection and about codes that already exist locally, drops the items the user declined,
        /// asks for a target category, then starts the import worker.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            List<Top.Api.Domain.Item> items = GetCheckedItems();
            if (items.Count <= 0)
            {
                MessageBox.Show("请选择要导入的宝贝");
                return;
            }
            // ImportNum is set to true before the dialog is shown. Its value after OK decides
            // whether stock quantities are imported.
            DlgSelectCategory dlg = new DlgSelectCategory();
            dlg.ImportNum = true;
            // Outer code -> title of the first selected item with that code, to detect repeats
            // within this selection.
            Dictionary<string, string> oc = new Dictionary < string,string>();
            // NumIids of items the user chose not to import again. They are removed from the list
            // after the loop.
            List < long> overr = new List < long>();
            // Last answer and "apply to the rest" flag for the existing-product question. While
            // sliAp is false, every existing code asks again.
            DialogResult scon = DialogResult.No;
            bool sliAp = false;

            // Same pair for the question about a code repeated inside the selection.
            DialogResult sconiden = DialogResult.No;
            bool slidenAp = false;

            // Items without an outer code skip both checks and are always imported as new
            // products.
            foreach (Top.Api.Domain.Item item in items)
            {
                if (!string.IsNullOrEmpty(item.OuterId))
                {
                    // A repeat of a code seen earlier in this selection. A Yes answer (stored or
                    // new) lets it through; any other answer records it for removal and skips the
                    // existing-product check.
                    if (oc.ContainsKey(item.OuterId))
                    {
                        // Once the user asked to reuse the answer, later repeats follow the stored
                        // answer without asking.
                        if (slidenAp)
                        {
                            if (sconiden.Equals(DialogResult.Yes))
                            {

                            }
                            else
                            {
                                overr.Add(item.NumIid);
                                continue;
                            }

                        }
                        else
                        {
                            // The message shows the titles of the first and the current item with
                            // that code, so the user can compare them.
                            DlgQuestion questionden = new DlgQuestion("编码为“" + item.OuterId + "”的宝贝已导过，是否重复导入？\n\n前宝贝标题："
                            + oc[item.OuterId] + "\n\n本宝贝标题：" + item.Title + "\n");
                            sconiden = questionden.ShowDialog(this);
                            // SoOn from the dialog decides whether this answer is reused for the
                            // remaining repeats.
                            slidenAp = questionden.SoOn;
                            if (sconiden.Equals(DialogResult.Yes))
                            {

                            }
                            else
                            {
                                overr.Add(item.NumIid );
                                continue;
                            }

                        }
                    }
                        else
                    {
                        // Only the first item with a code is recorded, so every later repeat is
                        // compared against that first title.
                        oc[item.OuterId] = item.Title ;
                    }

                    // A Yes here sets the item's ProductId, and the import worker then loads that
                    // product and modifies it instead of creating a new one.
                    Product oldProduct = AppCache.GetSolidProductByCode(item.OuterId);
                    if (oldProduct != null)
                    {
                        // With a stored answer, only Yes links the product. Any other stored
                        // answer leaves ProductId unset and the item is imported as new.
                        if (sliAp)
                        {
                            if (scon.Equals(DialogResult.Yes))
                            {
                                item.ProductId = oldProduct.ItemId;
                            }
                        }
                        else
                        {
                            DlgQuestion question = new DlgQuestion("编码为“" + oldProduct.Code + "”的产品资料已经存在，是否覆盖？");
                            scon = question.ShowDialog(this);
                            sliAp = question.SoOn;
                            if (scon.Equals(DialogResult.Yes))
                            {
                                item.ProductId = oldProduct.ItemId;
                            }
                        }
                    }
                }
            }
            // Removal runs backwards, so RemoveAt does not shift the indexes still to be visited.
            if (overr.Count>0)
            {
                for (int sk = items.Count - 1; sk >= 0; sk--)
                {
                    if (overr.Contains(items[sk].NumIid))
                    {
                        items.RemoveAt(sk);
                    }

                }
            }

            dlg.TipMessage = "将产品导入到下面的某个类别下：";
            DialogResult drdlg = dlg.ShowDialog(this);
            if (drdlg.Equals(System.Windows.Forms.DialogResult.OK))
            {
                // The chosen category is kept on the form and also passed to ImportProduct; the
                // worker uses the passed value.
                this.CategoryId = dlg.CategoryId;

                // Copied before the worker starts, because requestImportWorker_DoWork reads the
                // field.
                this.importNum = dlg.ImportNum;

               
                // If the category dialog is not confirmed, nothing is imported, even though
                // ProductId may already have been set on some items.
                ImportProduct(items, dlg.CategoryId);
            }
        }

        /// <summary>
        /// Returns the API items of the ticked rows in grid order.
        /// </summary>
        private List<Top.Api.Domain.Item> GetCheckedItems()
        {
            List<Top.Api.Domain.Item> rl = new List<Top.Api.Domain.Item>();
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
				if (grdItemsRows.Rows[i].Cells[0].Checked)
				{
					Top.Api.Domain.Item item = grdItemsRows.Rows[i].Tag as Top.Api.Domain.Item;
					// The title cell is editable in the grid. Its current text goes into InputStr,
					// and the import uses it as the product name.
					item.InputStr = grdItemsRows.Rows[i].Cells[2].Text;
                    rl.Add(item);
				}
            }
            return rl;
        }

        /// <summary>
        /// Runs the import on one reused worker with the items and category id as arguments. A
        /// second request while it is busy is refused with a message.
        /// </summary>
        private void ImportProduct(List<Top.Api.Domain.Item> items, int categoryId)
        {
            // The worker, its handlers and the progress bar are set up only when it is first
            // created, so each handler is attached once.
            if (this.requestImportWorker == null)
            {
                Utility.ShowProgressBar(this, items.Count, "正在准备...");
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }
            else
            {
                if (requestImportWorker.IsBusy)
                {
                    MessageBox.Show("系统正忙，请不要重复提交请求");
                    return;
                }
            }
            requestImportWorker.RunWorkerAsync(new object[] { items, categoryId });
        }

        /// <summary>
        /// For each item: loads the linked product or makes a new one in the chosen category, fills
        /// name and code, fetches the item's details, maps brand, model, barcode, weight, price,
        /// specs or SKUs and stock, then posts the product. It reports the processed count and
        /// success count after each item and returns both.
        /// </summary>
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            List<Top.Api.Domain.Item> items = args[0] as List<Top.Api.Domain.Item>;
            int index = 0;
            int successCount = 0;

            // The SKU mode is read once, so every item in this run uses the same mode.
            bool skuMode = Utility.EnableSkuMode;
            for (int i = 0; i < items.Count; i++)
            {
                Top.Api.Domain.Item item = items[i];

                Product product = null;
                if (item.ProductId > 0)
                {
                    product = AppCache.GetProduct((int)item.ProductId);
                }
                // A new product is also made when the linked id is no longer in the cache. Only a
                // new product gets the chosen category; an existing one keeps its own.
                if (product == null)
                {
                    product = new Product();
                    product.CategoryId = (int)args[1];
                }

                product.OrganId = Utility.Ticket.OrganId;
                product.Name = item.InputStr;
                // With no outer code, the fixed placeholder text is used as the product code.
                if(item.OuterId != null && item.OuterId.Length>0)
                {
                    product.Code = item.OuterId;
                }
                else
                {
                    product.Code = "暂缺";
                }
                // The list item is replaced by the detail response, which carries the props, SKUs,
                // barcode and weight fields. Name and code were taken from the list item first.
                item = GetItemDetail(item.NumIid, CurrentNick);
                // If the details cannot be fetched, the product is not submitted. The item still
                // counts as processed, and the final message reports it as a failure.
                if(item != null)
                {
                    // Each pattern takes the text after the label up to the next ';'. Example:
                    // "...;品牌:Foo;..." sets Brand to "Foo".
                    Regex reg = new Regex(@"\W?品牌:([^;]+)\W?");
                    Match match = reg.Match(item.PropsName);
                    if (match.Success)
                    {
                        product.Brand = match.Groups[1].Value;
                    }
                    reg = new Regex(@"\W?型号:([^;]+)\W?");
                    match = reg.Match(item.PropsName);
                    if (match.Success)
                    {
                        product.Model = match.Groups[1].Value;
                    }
                    else
                    {
                        // The 货号 value is used as the model only when no 型号 entry exists.
                        reg = new Regex(@"\W?货号:([^;]+)\W?");
                        match = reg.Match(item.PropsName);
                        if (match.Success)
                        {
                            product.Model = match.Groups[1].Value;
                        }
                    }

                    // The item's own barcode field takes priority. The 条形码 entry in PropsName is
                    // only read when that field is empty.
                    if (string.IsNullOrEmpty(item.Barcode))
                    {
                        reg = new Regex(@"\W?条形码:([^;]+)\W?");
                        match = reg.Match(item.PropsName);
                        if (match.Success)
                        {
                            product.Barcode = match.Groups[1].Value;
                        }
                    }
                    else
                    {
                        product.Barcode = item.Barcode;
                    }
                    product.Unit = "件";
                    if (!string.IsNullOrEmpty(item.ItemWeight))
                    {
                        product.Weight = Utility.ParseDouble(item.ItemWeight);
                    }
                    product.Note = "从淘宝网导入";
                    product.Enable = "1";
                    // Price1 is set from the detail price. Unit, note and enabled flag get fixed
                    // values for every imported product.
                    product.Price1 = Utility.ParseDouble(item.Price);
                    product.SkuMode = skuMode ? 1 : 0;
                    if (item.Skus != null)
                    {
                        // Without SKU mode, variants become a SpecProps XML description and stock
                        // goes into the note. In SKU mode, each SKU with an outer code becomes a
                        // SkuItem.
                        if (!skuMode)
                        {
                            // ParseSaleProps reads the property ids from the first SKU only.
                            product.SpecProps = ParseSaleProps(item.PropsName, item.PropertyAlias, item.Skus);
                            if (importNum)
                            {
                                StringBuilder stockList = new StringBuilder();
                                foreach (Top.Api.Domain.Sku sku in item.Skus)
                                {
                                    if (stockList.Length > 0)
                                    {
                                        stockList.Append(";");
                                    }
                                    // One entry per SKU: first warehouse id, the SKU's property
                                    // XML, quantity. Entries are joined with ';' and appended to
                                    // the note after a ':'. Example:
                                    // "Note:3,<SaleProps>...</SaleProps>,12;3,<SaleProps>...</SaleProps>,4".
                                    stockList.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, ParseStockProps(item.PropsName, item.PropertyAlias, sku), sku.Quantity);
                                }
                                product.Note = product.Note + ":" + stockList.ToString();
                            }
                        }
                        else
                        {
                            // In SKU mode, specs are cleared and the SKU list is rebuilt from the
                            // API, replacing any list the loaded product had.
                            product.SpecProps = null;
                            product.SkuItems = new List<SkuItem>();
                            foreach (Top.Api.Domain.Sku sku in item.Skus)
                            {
                                // SKUs without an outer code are skipped, so they get no SkuItem.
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
                                // The SKU name is the space-joined property values, with aliases
                                // preferred. See GetSkuText.
                                skuItem.SkuName = GetSkuText(item.PropsName, item.PropertyAlias, sku);
                                if (sku.Barcode != null)
                                {
                                    skuItem.Barcode = sku.Barcode;
                                }
                                // Stock is only copied when the dialog's ImportNum was left on.
                                if (importNum)
                                {
                                    skuItem.Stock = sku.Quantity;
                                }
                                product.TaobaoId = AppCache.WareHouseList[0].WareHouseId;
                                product.SkuItems.Add(skuItem);
                            }
                        }
                    }
                    else
                    {
                        // Items without SKUs record their whole quantity against the first
                        // warehouse. The empty middle field is where the SKU properties would go.
                        if (importNum)
                        {
                            //只支持1个仓库的时候
                            product.Note = product.Note + ":" + string.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
                        }
                    }
                    // Only products the server accepts count towards successCount.
                    if (SubmitProduct(product))
                    {
                        successCount++;
                    }

                }
                index++;
                // ProgressPercentage carries the processed count, not a percentage; the progress
                // bar was set up with items.Count as its range. The success count goes as
                // UserState for the status text.
                requestImportWorker.ReportProgress(index, successCount);
            }
            // The final total is the size of the list after unwanted repeats were removed, so the
            // completion message counts only items the worker tried.
            e.Result = new object[] { items.Count, successCount };
        }



        /// <summary>
        /// Runs on the UI thread, showing how many items were processed and how many succeeded.
        /// </summary>
        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 " + e.UserState + " 个...");
        }

        /// <summary>
        /// Posts the product as JSON with service ProductService, using Create when ItemId is 0 or
        /// less and Modify otherwise. It returns true only for HTTP 200 with a body that
        /// Utility.ParseError reports as error-free.
        /// </summary>
        private static bool SubmitProduct(Product product)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection vs = new System.Collections.Specialized.NameValueCollection();
            vs.Add("service", "ProductService");
            if (product.ItemId <= 0)
            {
                vs.Add("action", "Create");
            }
            else
            {
                vs.Add("action", "Modify");
            }
            vs.Add("param1", product.ToJSONString());
            ResponseResult result = new ResponseResult();
            // The response text and status code are read from the client after Post returns.
            result.Text = client.Post(Utility.GetHttpServerAddress(), vs);
            result.Status = client.StatusCode;
            client = null;
            ResponseError error = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Text);
                if (error == null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Fetches one item with the fields the import needs, through GetItemDetailPlus.
        /// </summary>
        public static Top.Api.Domain.Item GetItemDetail(long numIid, String nick)
        {
            return GetItemDetailPlus(numIid, nick, "num_iid,props_name,price,property_alias,barcode,sku,num,item_weight");
        }
        /// <summary>
        /// Static, so for the life of the process it remembers every item id that a detail request
        /// reported as missing or deleted, across all instances of this form.
        /// </summary>
        private static List<long> deletedItems = new List<long>();
        /// <summary>
        /// Returns the item for numIid with the given fields, or null. Ids already known as deleted
        /// return null without a request. Any other failure returns null but does not mark the id,
        /// so it is tried again next time.
        /// </summary>
        public static Top.Api.Domain.Item GetItemDetailPlus(long numIid, String nick, String fields)
        {
            if (deletedItems.Contains(numIid))
            {
                return null;
            }
            Top.Api.Request.ItemGetRequest reqd = new Top.Api.Request.ItemGetRequest();
            reqd.Fields = fields;
            reqd.NumIid = numIid;
            TopClient topd = new TopClient(Utility.GetTaobaoAppKey(nick), Utility.GetTaoBaoAppSecret(nick), Utility.GetSessionKey(nick));
            Top.Api.Response.ItemGetResponse item = topd.Request<Top.Api.Response.ItemGetResponse>(reqd);
            if (item != null && !item.IsError && item.Item != null)
            {
                return item.Item;
            }
            else if (item != null)
            {
                // Only these sub-error codes mark an item as deleted.
                if("isv.item-get-service-error:ITEM_NOT_FOUND-tmall".Equals(item.SubErrCode)
                    || "isv.item-get-service-error:ITEM_NOT_FOUN".Equals(item.SubErrCode)
                    || "isv.item-is-delete:invalid-numIid-or-iid-tmall".Equals(item.SubErrCode)
                    || "isv.item-is-delete:invalid-numIid-or-iid".Equals(item.SubErrCode))
                {
                    deletedItems.Add(numIid);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a SaleProps XML block from the property ids in the first SKU. Example:
        /// skus[0].Properties "10:101;20:201" with propsName
        /// "10:101:Color:Red;10:102:Color:Blue;..." gives Prop id 10 named Color with options 101
        /// Red and 102 Blue, then a Prop for 20 built the same way.
        /// </summary>
        public static String ParseSaleProps(String propsName, String propertyAlias, List<Top.Api.Domain.Sku> skus)
        {
            StringBuilder props = new StringBuilder("<SaleProps>");
            // Only skus[0] is read for the property ids. Every SKU is assumed to use the same
            // property ids.
            String[] skuProps = skus[0].Properties.Split(';');
            foreach (String skuProp in skuProps)
            {
                String pid = skuProp.Split(':')[0];
                String propText = null;
                // Positive ids take every value from the item's propsName. Other ids are read from
                // each SKU's own PropertiesName.
                if (long.Parse(pid) > 0)
                {
                    // Groups: 1 value id, 2 property name, 3 value text. The name of the first
                    // match becomes the Prop's Name.
                    Regex reg = new Regex(@"\W?" + pid + @":(\d+):([^:;]+):([^:;]+)\W?");
                    for (Match match = reg.Match(propsName); match.Success; match = match.NextMatch())
                    {
                        if (propText == null)
                        {
                            propText = match.Groups[2].Value;
                            props.AppendFormat("<Prop id=\"{0}\" Name=\"{1}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", pid, propText);
                        }
                        String propValue = match.Groups[3].Value;
                        // An alias entry "pid:vid:text" overrides the value text for that value
                        // id.
                        if (propertyAlias != null)
                        {
                            Regex reg2 = new Regex(pid + @":" + match.Groups[1].Value + @":([^;$]+)");
                            Match m2 = reg2.Match(propertyAlias);
                            if (m2.Success)
                            {
                                propValue = m2.Groups[1].Value;
                            }
                        }
                        // The value is escaped twice: TopUtil.EscapeProps first, then XML
                        // escaping, so it is safe inside the element text.
                        props.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>", match.Groups[1].Value.Trim(), Utility.EscapeXmlContent(escapeProps(propValue.Trim())));
                    }
                    props.Append("</Prop>");
                }
                else
                {
                    // Only negative value ids match here. The value text is collected from every
                    // SKU, and ctlKVs keeps each value text once, in first-seen order.
                    Regex reg = new Regex(@"\W?" + pid + @":(-\d+):([^:;]+):([^:;]+)\W?");
                    Dictionary<string, bool> ctlKVs = new Dictionary<string, bool>();
                    foreach (Top.Api.Domain.Sku sku in skus)
                    {
                        Match match = reg.Match(sku.PropertiesName);
                        if (match.Success)
                        {
                            if (propText == null)
                            {
                                propText = match.Groups[2].Value;
                                props.AppendFormat("<Prop id=\"{0}\" Name=\"{1}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", pid, propText);
                            }
                            String propValue = match.Groups[3].Value;
                            if (!ctlKVs.ContainsKey(propValue))
                            {
                                props.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>", match.Groups[1].Value.Trim(), Utility.EscapeXmlContent(escapeProps(propValue.Trim())));
                                ctlKVs[propValue] = true;
                            }
                        }

                    }
                    props.Append("</Prop>");
                }
            }
            props.Append("</SaleProps>");
            return props.ToString();
        }

        /// <summary>
        /// Builds a SaleProps XML block with one Prop Name/Value element per property of a single
        /// SKU. The value is the alias if present, otherwise the text in propsName, otherwise both
        /// come from the SKU's PropertiesName. Example: "10:101" with propsName "10:101:Color:Red"
        /// gives Prop Name "Color" Value "Red".
        /// </summary>
        public static String ParseStockProps(String propsName, String propertyAlias, Top.Api.Domain.Sku sku)
        {
            StringBuilder props = new StringBuilder("<SaleProps>");
            String[] skuProps = sku.Properties.Split(';');
            foreach (String skuProp in skuProps)
            {
                String pid = skuProp.Split(':')[0];
                // The full "pid:vid" goes into the pattern, so only that exact value's alias text
                // is captured. A null alias string is matched as empty and finds nothing.
                Regex reg = new Regex(@"\W?" + skuProp + @":([^:;]+)\W?");
                Match match = reg.Match(propertyAlias ?? string.Empty);
                String propName = null;
                String propValue = null;
                if (match.Success)
                {
                    propValue = match.Groups[1].Value;
                }

                // Groups: 1 property name, 2 value text. The alias found above, if any, wins over
                // group 2.
                reg = new Regex(@"\W?" + skuProp + @":([^:;]+):([^:;]+)\W?");
                match = reg.Match(propsName);
                if (match.Success)
                {
                    propName = match.Groups[1].Value;
                    if (propValue == null)
                    {
                        propValue = match.Groups[2].Value;
                    }
                    props.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", propName.Trim(),  Utility.EscapeXmlContent(escapeProps(propValue.Trim())));
                }
                // Reached only when neither the alias nor propsName supplied a value. The same
                // pattern is then tried on the SKU's own PropertiesName.
                if (propValue == null)
                {
                    match = reg.Match(sku.PropertiesName);
                    if (match.Success)
                    {
                        propName = match.Groups[1].Value;
                        propValue = match.Groups[2].Value;
                        props.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", propName.Trim(), Utility.EscapeXmlContent(escapeProps(propValue.Trim())));
                    }
                }
            }
            props.Append("</SaleProps>");
            return props.ToString();
        }

        /// <summary>
        /// Same lookup order as ParseStockProps, but returns only the values joined by single
        /// spaces, with no XML. Example: "10:101;20:201" resolving to Red and L gives "Red L".
        /// </summary>
        public static String GetSkuText(String propsName, String propertyAlias, Top.Api.Domain.Sku sku)
        {
            StringBuilder props = new StringBuilder();
            String[] skuProps = sku.Properties.Split(';');
            foreach (String skuProp in skuProps)
            {
                String pid = skuProp.Split(':')[0];
                 Regex reg = new Regex(@"\W?" + skuProp + @":([^:;]+)\W?");
                Match match = reg.Match(propertyAlias ?? string.Empty);
                String propName = null;
                String propValue = null;
                if (match.Success)
                {
                    propValue = match.Groups[1].Value;
                }
                reg = new Regex(@"\W?" + skuProp + @":([^:;]+):([^:;]+)\W?");
                match = reg.Match(propsName);
                if (match.Success)
                {
                    propName = match.Groups[1].Value;
                    if (propValue == null)
                    {
                        propValue = match.Groups[2].Value;
                    }

                    if (props.Length > 0)
                    {
                        props.Append(" ");
                    }
                    // Only TopUtil.EscapeProps is applied here, no XML escaping, because the text
                    // becomes the SKU name rather than XML.
                    props.Append(escapeProps(propValue));
                }
                // Falls back to the SKU's PropertiesName when neither the alias nor propsName had
                // the value.
                if (propValue == null)
                {
                    match = reg.Match(sku.PropertiesName);
                    if (match.Success)
                    {
                        propValue = match.Groups[2].Value;
                        if (props.Length > 0)
                        {
                            props.Append(" ");
                        }
                        props.Append(escapeProps(propValue));
                    }
                }
            }
            return props.ToString();
        }

        /// <summary>
        /// On error, the progress bar is removed and the message shown, and the form stays open. On
        /// success, it reports the counts and sets DialogResult to OK, which ends a modal
        /// ShowDialog.
        /// </summary>
        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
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
                object[] patterns = e.Result as object[];
                int totalCount = (int)patterns[0];
                int sucessCount = (int)patterns[1];
                String msg = "成功导入 " + sucessCount + " 个产品";
                // Example: 10 attempted and 8 posted gives "8 imported, 2 failed". Failures
                // include items whose details could not be fetched.
                if (sucessCount < totalCount)
                {
                    msg += "，失败 " + (totalCount - sucessCount) + " 个";
                }
                MessageBox.Show(msg);
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// Ticks every row now in the grid. Rows added later by a running search come in ticked
        /// anyway.
        /// </summary>
        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = true;
            }
        }

        /// <summary>
        /// Flips each row's tick on its own.
        /// </summary>
        private void btnReCheck_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < grdItemsRows.Rows.Count; i++)
            {
                grdItemsRows.Rows[i].Cells[0].Checked = !grdItemsRows.Rows[i].Cells[0].Checked;
            }
        }

        /// <summary>
        /// Reloads with the current filters without clearing the grid, so the new pages are
        /// appended to the rows already shown.
        /// </summary>
        private void btnNextPage_Click(object sender, EventArgs e)
        {
            LoadData();
        }


        /// <summary>
        /// Stops pending image downloads. Their completion handlers also return early once the form
        /// is disposed.
        /// </summary>
        private void FrmImportTaobao_FormClosing(object sender, FormClosingEventArgs e)
        {
            CancelLoadImage();
        }

        /// <summary>
        /// Rebuilds the grid from allItems, filtered or not, without a new request. Rebuilt rows
        /// start ticked again and start new image downloads.
        /// </summary>
        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            grdItemsRows.Rows.Clear();
            // Before any page has arrived, the grid is just left empty.
            if (allItems.Count > 0)
            {
                if (chkFilter.Checked)
                {
                    pushToList(filterExisted(allItems));
                }
                else
                {
                    pushToList(allItems);
                }
            }
        }

        /// <summary>
        /// Handles the manage-shops entry by opening FrmMultiShop and then rebinding or restoring
        /// the previous selection. Choosing a different shop switches CurrentNick and reloads
        /// categories and items.
        /// </summary>
        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbShop.SelectedIndex < 0)
            {
                return;
            }
            // The entry text matches the one BindShops appends, which always sits last in the
            // list.
            if ("[管理多店铺]".Equals(cmbShop.SelectedItem.ToString()))
            {
                FrmMultiShop fms = new FrmMultiShop();
                fms.ShowDialog(this);
                // If the shops changed, BindShops rebuilds the list and selects the first shop.
                if (fms.IsChanged)
                {
                    this.BindShops();
                    return;
                }
                // The bound Count - 1 skips the last entry, the management entry itself. Setting
                // SelectedIndex re-enters this handler, but the nick then equals CurrentNick, so
                // nothing reloads.
                for (int i = 0; i < cmbShop.Items.Count - 1; i++)
                {
                    if (cmbShop.Items[i].ToString().Equals(CurrentNick))
                    {
                        cmbShop.SelectedIndex = i;
                        return;
                    }
                }
                return;
            }

            // Reselecting the current shop causes no reload.
            if (!cmbShop.SelectedItem.ToString().Equals(CurrentNick))
            {
                CurrentNick = cmbShop.SelectedItem.ToString();
                Utility.WriteLine("cmbShop_SelectedIndexChanged:" + CurrentNick );
                LoadCategoryData();
                // Reuses the search button handler, so the grid and allItems are cleared before
                // the new shop's items load.
                btnSearch_Click(btnSearch, e);
            }
        }

        /// <summary>
        /// Opens the Taobao item page for the first selected row, built from that row's NumIid.
        /// </summary>
        private void grdItems_DoubleClick(object sender, EventArgs e)
        {
            if (grdItemsRows.Selections.SelectedItems.Length > 0)
            {
                Utility.OpenWebUrl("http://item.taobao.com/item.htm?id=" + ((Top.Api.Domain.Item)grdItemsRows.Selections.SelectedItems[0].Tag).NumIid);
            }
        }

        /// <summary>
        /// Delegates to TopUtil.EscapeProps. Used on every property value before it goes into spec
        /// XML or SKU names.
        /// </summary>
        public static String escapeProps(String input)
        {
            return TopUtil.EscapeProps(input);
        }

        /// <summary>
        /// Removes every bracketed segment from the text. Null or empty input is returned
        /// unchanged.
        /// </summary>
        public static String ClearTbOrderProps(String input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            // The lazy .+? ends each match at the first ']'. Example: "[a]b[c]" gives "b", and
            // "[]" is kept because the pattern needs at least one character inside.
            Regex reg = new Regex(@"\[.+?\]");
            return reg.Replace(input, string.Empty);
        }
    }
}
