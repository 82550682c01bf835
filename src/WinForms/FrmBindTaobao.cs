/*
 * Lets the user pick one remote shop item to bind to the local Product passed to the constructor.
 * On Load, one background worker fetches the seller's category tree and another pages through
 * on-sale and then inventory items; each page goes to the UI thread, is appended to allItems and
 * shown in listview1, and every row with a picture URL starts its own thumbnail worker. The filter
 * checkbox rebuilds the list from allItems, hiding items already matched in AppCache.ProductList.
 * Bind runs a third worker that fetches the item detail and compares sale property names with the
 * local product. Only on a match does it set TaobaoId and close the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Top.Api.Response;
using Top.Api.Request;
using Top.Api.Domain;

using Evmenia.DranoNo.Windows.Properties;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class FrmBindTaobao : Form
    {
        private long taobaoId = 0;
        /// <summary>
        /// 初始化时为0，表示不进行绑定
        /// </summary>
        public long TaobaoId
        {
            get { return taobaoId; }
            set { taobaoId = value; }
        }

        /// <summary>
        /// Filled from the chosen item's OuterId in btnOK_Click when that value is non-null;
        /// otherwise it keeps whatever the caller set.
        /// </summary>
        private string outerId = string.Empty;
        /// <summary>
        /// 如果设置了淘宝平台宝贝商家编码（淘宝宝贝的OuterId）将使用该编码
        /// </summary>
        public string OuterId
        {
            set { this.outerId = value; }
            get { return this.outerId; }
        }

        /// <summary>
        /// Copied into txtKeyword once, in FrmBindTaobao_Load, so it must be set before the form is
        /// shown to affect the first search.
        /// </summary>
        private string keyword = string.Empty;
        public string Keyword
        {
            set { this.keyword = value; }
            get { return this.keyword; }
        }

        /// <summary>
        /// Sent as PageSize on both list requests; the paging loops compare a running item count
        /// against totalCount, not a page count.
        /// </summary>
        private static int PAGE_SIZE = 100;
        /// <summary>
        /// Holds TotalResults from the most recent successful page response. btnSearch_Click resets
        /// it to 0. Because each loop is do-while, its first page is fetched and overwrites this
        /// value before the loop condition is tested.
        /// </summary>
        private int totalCount = 0;
        /// <summary>
        /// Row index of the selected list item, or -1 when none; btnOK is enabled only while it is
        /// not -1.
        /// </summary>
        private int selectedIndex = -1;

        private Evmenia.DranoNo.DataProviders.Entities.Product localProduct;

        /// <summary>
        /// The running list worker; LoadData cancels it before replacing it, so pages from an older
        /// search are dropped by the cancellation check in requestListWorker_ProgressChanged.
        /// </summary>
        private BackgroundWorker requestListWorker = null;//后台请求列表
        /// <summary>
        /// Set at the start of requestListWorker_DoWork on the worker thread, so the paging loops
        /// running on that same thread can check CancellationPending and report progress without
        /// the worker being passed in.
        /// </summary>
        [ThreadStatic]
        private static BackgroundWorker currentListWorker;//当前线程所属的列表请求
        /// <summary>
        /// Every thumbnail worker started since the last LoadData; CancelLoadImage walks this list.
        /// LoadData replaces it with a new list after cancelling the old workers.
        /// </summary>
        private List<BackgroundWorker> loadImageThreadList = null;//后台请求图片列表
        private BackgroundWorker requestCategoryWorker = null;//加载商家类别
        private BackgroundWorker requestImportWorker = null;//后台加载宝贝，校对规格
        /* 
         * 
         * 主要目的：
         * 最大限度的实现商品同步（包括商品的类别关系）
         * 
         * 问题：
         * 1、商品有可能在类别树中会再出现，商品的imageurl可能算是一种定位方式，但如果图片本身发生变化，这种定位就会出现问题
         * 
         */

        /// <summary>
        /// 淘宝店铺商品类别树缓存
        /// </summary>
        private List<Evmenia.DranoNo.DataProviders.Entities.ProductCategory> categoryList = new List<Evmenia.DranoNo.DataProviders.Entities.ProductCategory>();

        /// <summary>
        /// Index 0 is the placeholder icon that BuildListItem assigns to every row; downloaded
        /// thumbnails are added under the item's NumIid as key.
        /// </summary>
        private ImageList imageList = new ImageList();//列表显示的缩略图
        /// <summary>
        /// Every fetched item, unfiltered, in arrival order; chkFilter_CheckedChanged rebuilds the
        /// list from it, and btnSearch_Click clears it.
        /// </summary>
        private List<Item> allItems = new List<Item>();

        public FrmBindTaobao(Evmenia.DranoNo.DataProviders.Entities.Product product)
        {
            localProduct = product;      

            InitializeComponent();

            // Must be added before any row is built, because BuildListItem sets ImageIndex = 0 on
            // every row. The 90x90 size matches the thumbnail size requested from CutForCustom.
            this.imageList.Images.Add(Resources.icon_product);
            this.imageList.ImageSize = new System.Drawing.Size(90, 90);
            this.listview1.SmallImageList = this.imageList;
        }

        #region 加载数据


        private void FrmBindTaobao_Load(object sender, EventArgs e)
        {
            // The category load and the item load run at the same time; the first item search
            // therefore uses no category, since the tree still holds only the untagged "loading"
            // node.
            this.txtKeyword.Text = this.Keyword;

            LoadCategoryData();
            //1.首先请加载宝贝列表
            LoadData();
        }

        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            // Only the rows are rebuilt from allItems, with no new request. pushToList starts a
            // fresh thumbnail download for every row it adds.
            this.listview1.Items.Clear();
            if (this.allItems.Count > 0)
            {
                if (this.chkFilter.Checked)
                {
                    pushToList(filterExisted(this.allItems));
                }
                else
                {
                    pushToList(this.allItems);
                }
            }
        }
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Clearing allItems and the rows before LoadData keeps results of the new query from
            // being mixed with the old ones.
            totalCount = 0;
            this.listview1.Items.Clear();
            this.allItems.Clear();
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            // If the session key check fails, the dialog closes as Cancel and no request is sent.
            if (!Utility.CheckTopAppSessionKey(this))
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

            // Cancels the thumbnail workers of the old rows before their list is replaced, so
            // their completion handlers ignore their results.
            this.CancelLoadImage();

            loadImageThreadList = new List<BackgroundWorker>();

            requestListWorker = new BackgroundWorker();
            requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            requestListWorker.WorkerSupportsCancellation = true;
            requestListWorker.WorkerReportsProgress = true;
            requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
            requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            // The worker argument is a two-element array: the selected node's Tag as a string, or
            // null when no node or no Tag is selected, and the trimmed keyword. The root node's
            // Tag 0 becomes "0", which the request methods treat as "no category filter".
            requestListWorker.RunWorkerAsync(new string[] { cmbCatetory.TreeView.SelectedNode != null && cmbCatetory.TreeView.SelectedNode.Tag != null ? cmbCatetory.TreeView.SelectedNode.Tag.ToString() : null, txtKeyword.Text.Trim() });
        }
        /// <summary>
        /// 请求列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] args = e.Argument as string[];
            currentListWorker = sender as BackgroundWorker;
            // On-sale items are fetched first, then inventory items, on the same worker thread;
            // both stream their pages through ReportProgress.
            requestOnsaleItems(args);
            requestInventoryItems(args);
            // The result is a constant; the completion handler reads only the fact that the work
            // has finished.
            e.Result = true;
        }

        private void requestOnsaleItems(string[] args)
        {
            //1.发送请求
            ItemsOnsaleGetRequest req = new ItemsOnsaleGetRequest();
            req.Fields = "num_iid,nick,title,cid,outer_id,pic_url,price,delist_time,approve_status";
            // A null or "0" category leaves SellerCids unset, so all of the seller's categories
            // are searched.
            if (args[0] != null && !args[0].Equals("0"))
            {
                req.SellerCids = args[0];
            }
            req.Q = args[1];
            req.PageSize = PAGE_SIZE;
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret, Utility.GetSessionKey());
            int pageindex = 1;//默认显示第一页数据
            int pageCount = 0;
            // Worked example with totalCount 250 and pages of 100: the loop reports 100, 200 and
            // then 250 items and stops after the third page. A failed or empty response ends the
            // loop early.
            do
            {

                if (currentListWorker.CancellationPending)
                {
                    break;
                }
                List<Item> result = requestOnsaleListWithPage(client, req, pageindex);
                pageindex++;
                if (result == null)
                {
                    break;
                }
                pageCount += result.Count;
                // The running item count is passed as the progress value, and the page itself is
                // passed as UserState for requestListWorker_ProgressChanged.
                currentListWorker.ReportProgress(pageCount, result);
            } while (pageCount < totalCount);
        }
        //加载一页数据
        private List<Item> requestOnsaleListWithPage(Evmenia.DranoNo.Windows.Trans.TopClient client, ItemsOnsaleGetRequest req, int pageIndex)
        {
            req.PageNo = pageIndex;
            ItemsOnsaleGetResponse response = client.Request(req);
            if (!response.IsError && response.Items != null)
            {
                // Each successful page refreshes the shared totalCount that the calling loop
                // tests.
                totalCount = (int)response.TotalResults;
                return response.Items;
            }
            else
            {
                // A null return, for an error or for no Items, tells the caller to stop paging.
                return null;
            }
        }

        /// <summary>
        /// Same paging scheme as requestOnsaleItems, but for items that are not on sale; its first
        /// page replaces the on-sale totalCount with the inventory total.
        /// </summary>
        private void requestInventoryItems(string[] args)
        {
            //1.发送请求
            ItemsInventoryGetRequest req = new ItemsInventoryGetRequest();
            req.Fields = "num_iid,nick,title,cid,outer_id,pic_url,price,delist_time,approve_status";
            if (args[0] != null && !args[0].Equals("0"))
            {
                req.SellerCids = args[0];
            }
            req.Q = args[1];
            req.PageSize = PAGE_SIZE;
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret, Utility.GetSessionKey());
            int pageindex = 1;//默认显示第一页数据
            int pageCount = 0;
            do
            {

                if (currentListWorker.CancellationPending)
                {
                    break;
                }
                List<Item> result = requestInventoryListWithPage(client, req, pageindex);
                pageindex++;
                if (result == null)
                {
                    break;
                }
                pageCount += result.Count;
                currentListWorker.ReportProgress(pageCount, result);
            } while (pageCount < totalCount);
        }
        //加载一页数据
        private List<Item> requestInventoryListWithPage(Evmenia.DranoNo.Windows.Trans.TopClient client, ItemsInventoryGetRequest req, int pageIndex)
        {
            req.PageNo = pageIndex;
            ItemsInventoryGetResponse response = client.Request(req);
            if (!response.IsError && response.Items != null)
            {
                totalCount = (int)response.TotalResults;
                return response.Items;
            }
            else
            {
                return null;
            }
        }


        //请求产品列表
        private void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the thread that started the worker. Pages that arrive after a newer LoadData
            // has cancelled this worker are discarded here.
            if (((BackgroundWorker)sender).CancellationPending)
            {
                return;
            }
            List<Item> products = e.UserState as List<Item>;
            // allItems receives every page unfiltered, while only the rows shown depend on the
            // checkbox.
            this.allItems.AddRange(products);
            if (this.chkFilter.Checked)
            {
                pushToList(filterExisted(products));
            }
            else
            {
                pushToList(products);
            }
        }

        /// <summary>
        /// Keeps, in input order, only the items for which GetProduct finds no local product by
        /// remote id or by code.
        /// </summary>
        private static List<Item> filterExisted(List<Item> items)
        {
            List<Item> result = new List<Item>();
            foreach (Item p in items)
            {
                if (GetProduct(p.NumIid, p.OuterId) == null)
                {
                    result.Add(p);
                }
            }
            return result;
        }
        /// <summary>
        /// 请求宝贝列表完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the worker ran; this check keeps the handler
            // from touching a disposed form.
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
        }
        private void pushToList(List<Item> list)
        {
            foreach (Item product in list)
            {
                listview1.Items.Add(BuildListItem(product));
                // Each row is added with the placeholder image first; the thumbnail replaces it
                // later through requestImgWorker_RunWorkerCompleted.
                LoadImage(product);//多线程加载缩略图
            }
        }
        //后台加载图片
        private void LoadImage(Item product)
        {
            // Items without a picture URL keep the placeholder and start no worker.
            if (product.PicUrl != null)
            {
                BackgroundWorker worker = new BackgroundWorker();
                // Registered before starting, so that CancelLoadImage can reach the worker while
                // it is running.
                loadImageThreadList.Add(worker);
                worker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
                worker.WorkerSupportsCancellation = true;

                // The worker reference travels with the request, so that both the worker thread
                // and the completion handler can read its cancellation flag.
                ItemAsyncImage item = new ItemAsyncImage();
                item.ImgUrl = product.PicUrl;
                item.ItemId = product.NumIid;
                item.Thread = worker;

                Utility.WriteLine("begin download img:" + item.ImgUrl);
                worker.RunWorkerAsync(item);
            }
        }

        private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemAsyncImage item = e.Argument as ItemAsyncImage;
            try
            {
                // Cancellation is checked only once, before the request; a download already under
                // way runs to the end and is discarded in the completion handler.
                if (item.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }
                System.Net.WebRequest request = System.Net.WebRequest.Create(item.ImgUrl);
                // Timeout in milliseconds: 15 seconds per image.
                request.Timeout = 15000;
                using (System.Net.WebResponse response = request.GetResponse())
                using (System.IO.Stream stream = response.GetResponseStream())
                using (Image source = Image.FromStream(stream))
                {
                    // The new Bitmap copy does not depend on the stream, so it stays valid after
                    // the using blocks dispose source and stream. CutForCustom then returns either
                    // this copy or a new 90x90 image.
                    item.Image = CutForCustom(new Bitmap(source), 90, 90, 80);
                }
                Utility.WriteLine("download img:" + item.ImgUrl + " success");
                e.Result = item;
            }
            catch (Exception err)
            {
                Utility.WriteLine("download img:" + item.ImgUrl + " faild:" + err.Message);
                // Any download or decode failure leaves the row with the placeholder image.
                e.Result = null;//如果抛出异常直接忽略
            }
        }

        private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Result != null)
            {
                ItemAsyncImage item = e.Result as ItemAsyncImage;
                // Drops thumbnails whose worker was cancelled by a new search or by the form
                // closing.
                if (item.Thread.CancellationPending)
                {
                    return;
                }
                if (item.Image != null)
                {
                    // The key is the item's NumIid as a string; the loop that follows points the
                    // row with the same NumIid at that key.
                    imageList.Images.Add(item.ItemId.ToString(), item.Image);
                    for (int i = 0; i < listview1.Items.Count; i++)
                    {
                        if (((Item)listview1.Items[i].Tag).NumIid == item.ItemId)
                        {
                            listview1.Items[i].ImageKey = item.ItemId.ToString();
                            // Only the first row whose tagged item has this NumIid gets the image.
                            break;//找到退出
                        }
                    }
                }
            }
        }
        //取消加载图片
        private void CancelLoadImage()
        {
            // Null until the first LoadData. CancelAsync only sets a flag that
            // requestImgWorker_DoWork and requestImgWorker_RunWorkerCompleted check.
            if (loadImageThreadList != null)
            {
                foreach (BackgroundWorker t in loadImageThreadList)
                {
                    if (t.IsBusy)
                    {
                        t.CancelAsync();
                    }
                }
            }
        }

        /// <summary>
        /// 按指定的坐标及大小，从原始图中，截取指定的图片
        /// </summary>
        /// <returns></returns>
        public static System.Drawing.Image CutForCustom(System.Drawing.Image initImage, int maxWidth, int maxHeight, int quality)
        {
            // Images no larger than maxWidth x maxHeight come back unchanged and undisposed.
            // Larger ones are first cropped about the centre to the target aspect ratio, then
            // scaled onto a white maxWidth x maxHeight bitmap. With the 90x90 call, a 400x300
            // picture keeps its middle 300x300, from X = floor((400 - 300) / 2) = 50.
            System.Drawing.Image rtnImage = initImage;
            if (initImage.Width <= maxWidth && initImage.Height <= maxHeight)
            {
                return initImage;
            }

            double targetProportion = ((double)maxWidth) / (double)(maxHeight);
            double widthProportion = ((double)initImage.Width) / (double)(initImage.Height);

            // Same aspect ratio: the whole image is scaled straight onto the white canvas. For
            // example, 180x180 becomes 90x90.
            if (targetProportion == widthProportion)
            {
                Image bit = new Bitmap(maxWidth, maxHeight);
                Graphics graphics = Graphics.FromImage(bit);
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.Clear(Color.White);
                graphics.DrawImage(initImage, new Rectangle(0, 0, maxWidth, maxHeight), new Rectangle(0, 0, initImage.Width, initImage.Height), GraphicsUnit.Pixel);

                rtnImage = bit;
            }
            else
            {
                //处理修饰图像 
                Bitmap MdyImg = null;
                Graphics AdjuImg = null;

                //截图参数;
                Rectangle rectCutImg = new Rectangle(0, 0, 0, 0);
                Rectangle rectCutAdjuImg = new Rectangle(0, 0, 0, 0);
                // The source is taller than the target ratio, so rows are cut from the top and
                // bottom. For 300x400 with a 90x90 target, MdyImg is 300x300 and the cut starts at
                // Y = floor((400 - 300) / 2) = 50.
                if (widthProportion < targetProportion)
                {
                    //原图的高缩减；
                    MdyImg = new Bitmap(initImage.Width, (int)System.Math.Floor(initImage.Width / targetProportion));
                    AdjuImg = Graphics.FromImage(MdyImg);

                    //截取原图；
                    rectCutImg.X = 0;
                    rectCutImg.Y = (int)System.Math.Floor((initImage.Height - (initImage.Width / targetProportion)) / 2);
                    rectCutImg.Width = initImage.Width;
                    rectCutImg.Height = (int)System.Math.Floor(initImage.Width / targetProportion);

                    //设置图像参数;
                    rectCutAdjuImg.X = 0;
                    rectCutAdjuImg.Y = 0;
                    rectCutAdjuImg.Width = initImage.Width;
                    rectCutAdjuImg.Height = (int)System.Math.Floor(initImage.Width / targetProportion);
                }
                else
                {
                    //原图的宽缩减；
                    MdyImg = new Bitmap((int)System.Math.Floor(initImage.Height * targetProportion), initImage.Height);
                    AdjuImg = Graphics.FromImage(MdyImg);

                    //截取原图；
                    rectCutImg.X = (int)System.Math.Floor((initImage.Width - initImage.Height * targetProportion) / 2);
                    rectCutImg.Y = 0;
                    rectCutImg.Width = (int)System.Math.Floor(initImage.Height * targetProportion);
                    rectCutImg.Height = initImage.Height;

                    //设置图像参数;
                    rectCutAdjuImg.X = 0;
                    rectCutAdjuImg.Y = 0;
                    rectCutAdjuImg.Width = (int)System.Math.Floor(initImage.Height * targetProportion);
                    rectCutAdjuImg.Height = initImage.Height;
                }
                AdjuImg.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                AdjuImg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // First pass: copies the centred crop at 1:1 into MdyImg. The second pass below
                // scales MdyImg onto the canvas.
                AdjuImg.DrawImage(initImage, rectCutAdjuImg, rectCutImg, GraphicsUnit.Pixel);

                //外接画布;
                Image bitImg = new Bitmap(maxWidth, maxHeight);
                Graphics graphics = Graphics.FromImage(bitImg);
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.Clear(Color.White);
                graphics.DrawImage(MdyImg, new Rectangle(0, 0, maxWidth, maxHeight), new Rectangle(0, 0, MdyImg.Width, MdyImg.Height), GraphicsUnit.Pixel);

                //设置 JPEG 参数；
                System.Drawing.Imaging.ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                foreach (System.Drawing.Imaging.ImageCodecInfo ici in codecs)
                {
                    if (ici.MimeType == "image/jpeg" || ici.MimeType == "image/bmp" || ici.MimeType == "image/png" || ici.MimeType == "image/gif")
                    { }
                }
                System.Drawing.Imaging.EncoderParameters ps = new System.Drawing.Imaging.EncoderParameters(1);
                ps.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);

                // The returned canvas outlives the graphics objects and the intermediate bitmap
                // disposed after this line.
                rtnImage = bitImg;
                graphics.Dispose();
                AdjuImg.Dispose();
                MdyImg.Dispose();
            }
            initImage.Dispose();

            return rtnImage;
        }

        /// <summary>
        /// Linear scan of AppCache.ProductList that returns the first product whose TaobaoId equals
        /// numIid or whose Code equals outerId. Returns null when the cache is null or nothing
        /// matches.
        /// </summary>
        public static Evmenia.DranoNo.DataProviders.Entities.Product GetProduct(long numIid, string outerId)
        {
            if (AppCache.ProductList != null)
            {
                foreach (Evmenia.DranoNo.DataProviders.Entities.Product p in AppCache.ProductList)
                {
                    if ((p.TaobaoId == numIid || p.Code.Equals(outerId)))
                    {
                        return p;
                    }
                }
            }
            return null;
        }
        #endregion

        #region 分类功能处理

        private void LoadCategoryData()
        {
            // A second call while a load is running only writes a log line; the tree is left as it
            // is.
            if (requestCategoryWorker != null && requestCategoryWorker.IsBusy)
            {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            // Replaces the combo box's tree with a new empty TreeView before the "loading"
            // placeholder is added to it.
            InitCategorys();
            AddTempNode("正在加载...");

            // The worker is created once and reused, so the handlers are attached only once.
            if (requestCategoryWorker == null)
            {
                requestCategoryWorker = new BackgroundWorker();
                requestCategoryWorker.DoWork += new DoWorkEventHandler(requestCategoryWorker_DoWork);
                requestCategoryWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCategoryWorker_RunWorkerCompleted);
            }
            requestCategoryWorker.RunWorkerAsync();
        }

        //加载数据
        private void requestCategoryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //获取类别列表
            SellercatsListGetRequest req = new SellercatsListGetRequest();
            req.Nick = Utility.TaobaoMainNick;
            // Unlike the item requests, this client is built without a session key.
            Evmenia.DranoNo.Windows.Trans.TopClient client = new Evmenia.DranoNo.Windows.Trans.TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret);
            SellercatsListGetResponse response = client.Request(req);
            e.Result = response;
        }

        private void requestCategoryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            // An exception in DoWork arrives here as e.Error and shows the same failure node as an
            // error response.
            if (e.Error == null && e.Result != null)
            {
                SellercatsListGetResponse response = e.Result as SellercatsListGetResponse;
                if (response.IsError)
                {
                    //显示默认类别
                    AddTempNode("加载商家类别失败");
                }
                else if (response.SellerCats == null)
                {
                    AddTempNode("没有自定义分类");
                }
                else
                {
                    // The cache is replaced, not merged, so that a reload cannot duplicate
                    // categories.
                    categoryList.Clear();
                    foreach (SellerCat cat in response.SellerCats)
                    {
                        Evmenia.DranoNo.DataProviders.Entities.ProductCategory category = new Evmenia.DranoNo.DataProviders.Entities.ProductCategory();
                        // The long ids from the response are narrowed to int here; addChildNode
                        // later casts node Tags back with (int).
                        category.CategoryId = (int)cat.Cid;
                        category.ParentId = (int)cat.ParentCid;
                        category.CategoryName = cat.Name;
                        categoryList.Add(category);
                    }
                    this.BindCategorys();
                }
            }
            else
            {
                AddTempNode("加载商家类别失败");
            }
        }

        private void InitCategorys()
        {
            System.Windows.Forms.TreeView tvwCategorys = new TreeView();
            tvwCategorys.Dock = DockStyle.Fill;
            this.cmbCatetory.SetTreeView(tvwCategorys);
        }
        //只是显示缺省内容
        private void AddTempNode(string msg)
        {
            TreeView tvwCategorys = cmbCatetory.TreeView;
            tvwCategorys.Nodes.Clear();
            TreeNode parentNode = new TreeNode(msg);
            tvwCategorys.Nodes.Add(parentNode);
        }
        private void BindCategorys()
        {
            TreeView tvwCategorys = cmbCatetory.TreeView;
            tvwCategorys.Nodes.Clear();

            // The root's Tag 0 serves two purposes: findChilds(0) collects the top-level
            // categories, and selecting the root makes LoadData pass "0", meaning no category
            // filter.
            TreeNode parentNode = new TreeNode("商品类别");
            parentNode.Tag = 0;
            tvwCategorys.Nodes.Add(parentNode);
            this.addChildNode(parentNode);

            tvwCategorys.ExpandAll();
        }
        //根据上一级递归
        private void addChildNode(TreeNode parent)
        {
            // Depth-first build that uses each node's Tag as the parent id. For example,
            // categories {5, parent 0} and {7, parent 5} give root > 5 > 7.
            foreach (Evmenia.DranoNo.DataProviders.Entities.ProductCategory category in this.findChilds((int)parent.Tag))
            {
                TreeNode subNode = new TreeNode(category.CategoryName);
                subNode.Tag = category.CategoryId;
                parent.Nodes.Add(subNode);
                addChildNode(subNode);
            }
        }

        /// <summary>
        /// Returns the categories with the given parent id, in the order of categoryList.
        /// </summary>
        private List<Evmenia.DranoNo.DataProviders.Entities.ProductCategory> findChilds(int pid)
        {
            List<Evmenia.DranoNo.DataProviders.Entities.ProductCategory> list = new List<Evmenia.DranoNo.DataProviders.Entities.ProductCategory>();
            foreach (Evmenia.DranoNo.DataProviders.Entities.ProductCategory category in categoryList)
            {
                if (category.ParentId == pid)
                {
                    list.Add(category);
                }
            }
            return list;
        }

        #endregion

        //由宝贝对象转换成一行ListItem
        private ListViewItem BuildListItem(Item product)
        {
            // The subitems follow the designer's column order: code, price, delist time, status.
            // Any ApproveStatus other than "onsale" is shown as off shelf. Tag keeps the Item for
            // the thumbnail lookup, the double-click handler and binding.
            return new ListViewItem(product.Title)
            {
                SubItems = { product.OuterId, product.Price, product.DelistTime, "onsale".Equals(product.ApproveStatus) ? "在售中" : "已下架" },
                ImageIndex = 0,
                Tag = product,
                ToolTipText = "点击名称可以重命名"
            };
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 关于淘宝的宝贝，有几点需要说明，如
        /// 1、宝贝图片问题：淘宝的图片是url的方式存储的，同时因为上架时间的原因会经常变动
        ///    如果本地程序根据图片一相对或绝对路径的方式保存（这是常规作法），会造成不同步
        /// 2、宝贝存在的唯一性：可以利用商家编码进行识别，但有时也会出现变动，如比如在比价后
        ///    商家编码又会被覆盖
        /// 3、商品规格不能准确匹配：产品和宝贝的规格需要严格一致，但大部分时候都是不同的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            //校验商品规格
            Item item = listview1.Items[selectedIndex].Tag as Item;
            // The selected row's Item supplies OuterId, and its NumIid goes to CheckProduct. btnOK
            // is enabled only while selectedIndex points at a row.
            if (item.OuterId != null)//如果宝贝要求绑定的宝贝存在商家编码
            {
                this.OuterId = item.OuterId;//让名称是指定的OuterId
            }
            CheckProduct(item.NumIid, Utility.TaobaoMainNick);
        }
        /// <summary>
        /// 选中项变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listview1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            Utility.WriteLine("listview1_ItemSelectionChanged");
            if (e.IsSelected)
            {
                // MultiSelect is false, so one index is enough to track the selection.
                selectedIndex = e.ItemIndex;
                this.btnOK.Enabled = true;
            }
            else
            {
                selectedIndex = -1;
                this.btnOK.Enabled = false;
            }
        }

        private void listview1_DoubleClick(object sender, EventArgs e)
        {
            if (listview1.SelectedItems.Count > 0)
            {
                // Opens the item's web page in the browser, using the NumIid of the first selected
                // row.
                Utility.OpenWebUrl("http://item.taobao.com/item.htm?id=" + ((Item)this.listview1.SelectedItems[0].Tag).NumIid);
            }
        }

        private void CheckProduct(long numIid, string nick)
        {
            // The wait indicator is cleared in requestImportWorker_RunWorkerCompleted on every
            // outcome.
            Utility.ShowWait(this);
            if (requestImportWorker == null)
            {
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
            }
            // The argument is an object array holding the item id and the seller nick, unpacked by
            // position in requestImportWorker_DoWork.
            requestImportWorker.RunWorkerAsync(new object[] { numIid, nick });
        }

        //验证商品规格是否一致
        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The result has three possible shapes: empty when the detail lookup returns null;
            // [NumIid] when the item has no SKUs or the property names match; [NumIid, local
            // names, remote names] on a mismatch.
            List<object> result = new List<object>();//正确时只返回tabaoId，错误时，返回3项
            object[] args = e.Argument as object[];
            Item product = FrmImportTaobao.GetItemDetail((long)args[0], (string)args[1]);
            if (product != null)
            {
                result.Add(product.NumIid);
                if (product.Skus != null)
                {
                    string localPropsName = ParseSalePropsName(this.localProduct.SpecProps);
                    string taobaoPropsName = ParseSalePropsName(product.PropsName, product.Skus);
                    // Plain string comparison, so both the order of the names and the trailing
                    // commas must agree. For example, "Color,Size," does not equal "Size,Color,".
                    if (!localPropsName.Equals(taobaoPropsName))
                    {
                        result.Add(localPropsName);
                        result.Add(taobaoPropsName);
                    }
                }
            }
            e.Result = result;
        }
        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Utility.CancelWait(this);
            if (e.Error == null && e.Result != null)
            {
                List<object> list = e.Result as List<object>;
                // One entry means a match: TaobaoId is set and the OK result closes the modal
                // dialog. An empty list leaves the dialog open with nothing shown.
                if (list.Count == 1)
                {
                    this.TaobaoId = (long)list[0];
                    this.DialogResult = DialogResult.OK;
                }
                else if (list.Count > 1)
                {
                    // An empty local property string is shown as "[无]"; the remote names are shown
                    // as built.
                    MessageBox.Show(string.Format("绑定失败，本地产品与淘宝宝贝规格不匹配：\n本地产品：{0}\n淘宝宝贝：{1}\n\n请通过修改其类别的商品规格来匹配\n",
                        list[1].Equals("") ? "[无]" : list[1], list[2]));
                }
            }
        }

        private string ParseSalePropsName(string propsname, List<Sku> skus)
        {
            StringBuilder result = new StringBuilder();
            // Property ids come only from the first SKU, in its order. Properties has the form
            // "pid:vid;pid:vid".
            string[] pids = skus[0].Properties.Split(';');
            foreach (string t in pids)
            {
                string pid = t.Split(':')[0];
                // Looks for "pid:vid:name:value" in PropsName and keeps the name group. With
                // Properties "10:1;20:2" and PropsName "10:1:Color:Black;20:2:Size:M", the result
                // is "Color,Size,".
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\W?" + pid + @":(\d+):([^:;]+):([^:;]+)\W?");
                System.Text.RegularExpressions.Match match = regex.Match(propsname);
                if (match.Success)
                {
                    result.Append(match.Groups[2].Value + ",");
                }
            }
            return result.ToString();
        }

        //提取属性名
        private string ParseSalePropsName(string propsxml)
        {
            // A null input yields an empty string, which the mismatch message shows as "[无]".
            if (propsxml == null)
            {
                return string.Empty;
            }
            StringBuilder result = new StringBuilder();
            // Collects every Name="..." attribute value in the local product's SpecProps text, in
            // order and each followed by a comma. For example, two entries named Color and Size
            // give "Color,Size,".
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"Name=""([^""]+)""");
            System.Text.RegularExpressions.Match match = regex.Match(localProduct.SpecProps);
            while (match.Success)
            {
                result.Append(match.Groups[1].Value + ",");
                match = match.NextMatch();
            }
            return result.ToString();
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        private void FrmImportTaobao_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing only flags the thumbnail workers; their completion handlers return early
            // once the form is disposed.
            CancelLoadImage();
        }
    }
}
