/*
 * Lists the products of a Weixin shop chosen from the enabled shop statuses, and lets the user
 * tick, rename and import them as local products. LoadData starts a background worker that pages
 * through the product-list API and fetches each product's details. Each page is reported to the UI
 * thread, which keeps the raw items in allItems, shows the filtered ones in the grid, and starts
 * separate workers to download thumbnails. btnOK_Click settles duplicate and already-existing
 * codes with the user and asks for a category. ImportProduct then hands the items to a second
 * worker that builds Product records and posts each one to the server. Each grid row's Tag holds
 * its Item, which ties the grid, the image workers and the import together.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Models;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// Handlers and workers share state only through fields set before a worker starts (keyword,
    /// status, importNum, CurrentNick) and through progress and completion events, which run on the
    /// UI thread.
    /// </summary>
    public class FrmImportWX : BasicForm
    {
        /// <summary>
        /// Category chosen in the category dialog; it is set only after the user confirms an
        /// import.
        /// </summary>
        private int categoryId;
        /// <summary>
        /// Shop nick in use. It stays null until BindShops or a shop change sets it, and until then
        /// the CurrentNick getter falls back.
        /// </summary>
        private string currentNick;
        /// <summary>
        /// Keyword trimmed from the text box when LoadData starts, so filtering of later pages uses
        /// the value from that search even if the box is edited meanwhile.
        /// </summary>
        private string keyword;
        /// <summary>
        /// Current list worker. LoadData replaces it on each call, and progress from older workers
        /// is ignored by comparing the sender to this field.
        /// </summary>
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// Image workers started for the current listing, kept so CancelLoadImage can signal every
        /// one of them.
        /// </summary>
        private List<BackgroundWorker> loadImageThreadList;
        /// <summary>
        /// Copied from the category dialog's ImportNum. When true, the import carries stock
        /// quantities into notes or into sku stock.
        /// </summary>
        private bool importNum;
        /// <summary>
        /// Created on the first import and then reused; its IsBusy state blocks overlapping
        /// imports.
        /// </summary>
        private BackgroundWorker requestImportWorker;
        private IContainer components;
        private Panel panel1;
        private GroupBox groupBox1;
        private Button btnSearch;
        protected TableLayoutPanel pnlButtonBar;
        private FlowLayoutPanel flowLayoutPanel1;
        protected Button btnOK;
        protected Button btnCancel;
        private Button btnCheckAll;
        private Button btnReCheck;
        private CheckBox chkFilter;
        private TextBox txtKeyword;
        private Label label2;
        private ComboBox cmbShop;
        private Label label26;
        private global::XPTable.Models.Table grdItems;
        private ColumnModel grdItemsCols;
        private ImageColumn colPic;
        private TextColumn colTitle;
        private TextColumn colOuterId;
        private TableModel grdItemsRows;
        private TextColumn colPrice;
        private TextColumn colNum;
        private CheckBoxColumn colCheck;
        private ComboBox ddlStatus;
        private Label label1;

        /// <summary>
        /// Status code sent as "status" in the list request. LoadData overwrites it from ddlStatus,
        /// whose first option is selected in the constructor, so this initial value applies only
        /// when nothing is selected.
        /// </summary>
        private String status = "1";

        public int CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }

        /// <summary>
        /// While no nick has been set, falls back to the nick of the first enabled status whose
        /// Platform is Weixin, then to Utility.TaobaoMainNick when there is none.
        /// </summary>
        public String CurrentNick
        {
            get
            {
                if (currentNick == null)
                {
                    foreach (TaobaoStatus p in AppCache.EnableTaobaoStatusList)
                    {
                        if (p.Platform == (int)PlatformTypes.Weixin)
                        {
                            return p.Nick;
                        }
                    }
                    return Utility.TaobaoMainNick;
                }
                return currentNick;
            }
            set { currentNick = value; }
        }

        /// <summary>
        /// Every item received for the current search, unfiltered by keyword or existence, so
        /// chkFilter can rebuild the grid without asking the server again; btnSearch_Click clears
        /// it.
        /// </summary>
        private List<Item> allItems = new List<Item>();

        public FrmImportWX()
        {
            InitializeComponent();
            this.Width = 850;
            this.Height = 600;
            InitializeLastSize();
            // With UseEnterForTab on, KeyPreview lets the form see key presses before the focused
            // control, so Utility.Form_KeyPress can act on them.
            if (UserSetting.UseEnterForTab)
            {
                this.KeyPreview = true;
                this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
            }
            // Each Option carries the status code in Value and the label in Text. DisplayMember
            // and ValueMember point the combo box at those properties, and LoadData reads Value
            // back.
            ddlStatus.Items.Add(new Option("5", "在售中"));
            ddlStatus.Items.Add(new Option("11", "已下架"));
            ddlStatus.DisplayMember = "Text";
            ddlStatus.ValueMember = "Value";
            ddlStatus.SelectedIndex = 0;
        }

        private void FrmImportWX_Load(object sender, EventArgs e)
        {
            // BindShops must run first because it sets CurrentNick, which LoadData uses for the
            // session check and the request.
            BindShops();
            LoadData();
        }

        private void BindShops()
        {
            cmbShop.Items.Clear();
            foreach (TaobaoStatus p in AppCache.EnableTaobaoStatusList)
            {
                if (p.Platform == (int)PlatformTypes.Weixin)
                {
                    cmbShop.Items.Add(p.Nick);
                }
            }
            // With no Weixin shop there is nothing to list, so the form closes after the message.
            if (cmbShop.Items.Count <= 0)
            {
                MessageBox.Show("未发现微信小店，无法导入！请选择从Excel导入.");
                this.Close();
                return;
            }
            // The management entry is always the last item, and cmbShop_SelectedIndexChanged
            // relies on that position to tell it apart from a shop nick.
            cmbShop.Items.Add("[管理多店铺]");
            cmbShop.SelectedIndex = 0;
            // On the first call the handler is attached after SelectedIndex is set to 0, so that
            // initial selection does not start a second search.
            cmbShop.SelectedIndexChanged += new EventHandler(cmbShop_SelectedIndexChanged);
            this.CurrentNick = cmbShop.SelectedItem.ToString();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Clearing both the rows and allItems before LoadData keeps a new search from mixing
            // with earlier results.
            this.grdItemsRows.Rows.Clear();
            this.allItems.Clear();
            LoadData();
        }

        /// <summary>
        /// Starts a fresh listing for CurrentNick. Pages are appended, so callers clear the grid
        /// and allItems first, as btnSearch_Click does.
        /// </summary>
        public void LoadData()
        {
            // When the session check fails, the form is cancelled before any worker starts.
            if (!Utility.CheckTopAppSessionKey(CurrentNick, this))
            {
                MessageBox.Show("授权失败，拒绝访问");
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            // CancelAsync only sets a flag. The old worker stops at its next CancellationPending
            // check, and any progress it still sends is dropped by the sender check in
            // requestListWorker_ProgressChanged.
            if (this.requestListWorker != null)
            {
                this.requestListWorker.CancelAsync();
            }
            Utility.ShowWait(this, null);
            // Image workers of the previous listing are signalled and a fresh list is started, so
            // their late results are discarded.
            CancelLoadImage();
            this.loadImageThreadList = new List<BackgroundWorker>();
            this.requestListWorker = new BackgroundWorker();
            this.requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
            this.requestListWorker.WorkerSupportsCancellation = true;
            this.requestListWorker.WorkerReportsProgress = true;
            this.requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
            this.requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            // keyword and status are read here on the UI thread because the worker and the
            // progress handler use these fields, not the controls.
            this.keyword = this.txtKeyword.Text.Trim();
            if (this.ddlStatus.SelectedItem != null)
            {
                status = (this.ddlStatus.SelectedItem as Option).Value;
            }
            this.requestListWorker.RunWorkerAsync();
        }

        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The shop id passed to the API is the UserId of the status found for the current
            // nick. The returned message becomes e.Result and is null on success.
            TaobaoStatus ts = (TaobaoStatus)AppCache.FindTaobaoStatus(this.CurrentNick);
            e.Result = RequestOfferList(CurrentNick, ts.UserId.ToString());
        }

        /// <summary>
        /// Requests pages of product ids, fetches each product's details and reports each page's
        /// items as progress. Returns null when the listing ends normally, otherwise an error
        /// message.
        /// </summary>
        private String RequestOfferList(String sellerNick, String shopId)
        {
            String message = null;
            var pageSize = 30;
            var total = -1;

            int processed = 0;
            System.String nextKey = null;
            BackgroundWorker worker = requestListWorker;
            // Pages continue while the server says more remain. Example with total_num 65 and page
            // size 30: page 1 gives 30 (processed 30) and page 2 gives 30 (60). Page 3 gives 5
            // (65); since 65 is not below 65 and 5 is below 30, the loop breaks. The counter caps
            // the loop at 199 requests.
            for (int page = 1; page < 200; page++)
            {
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("shopid", shopId);
                JsonObject jsonPath = new JsonObject();
                // status holds a numeric string, so int.Parse turns it into a JSON number.
                jsonPath.Put("status", int.Parse(status));
                jsonPath.Put("page_size", pageSize);
                // next_key from the previous response is the paging cursor; the first request
                // sends none.
                if (nextKey != null)
                {
                    jsonPath.Put("next_key", nextKey);
                }
                ResponseResult result = WXUtil.RequestApi("/channels/ec/product/list/get", nvc, jsonPath);

                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    JsonObject response = new JsonObject();                    
                    try
                    {
                        response.Import(new JsonTextReader(new System.IO.StringReader(result.Text)));
                        ResponseError error = WXUtil.ParseError(response);
                        if (error == null)
                        {
                            // total_num is read only from the first response that contains it. If
                            // no response has it, total stays -1, processed is never below it, and
                            // listing stops after one page.
                            if (total < 0 && response.Contains("total_num"))
                            {
                                total = int.Parse(response["total_num"].ToString());
                            }

                            nextKey = (String)response["next_key"];
                            if (response.Contains("product_ids"))
                            {
                                JsonArray products = response["product_ids"] as JsonArray;
                                List<Item> items = new List<Item>();
                                // processed counts the ids received, including products whose
                                // detail request returns null, so it can be compared with
                                // total_num.
                                processed += products.Count;
                                for(int i=0;i<products.Count;i++)
                                {
                                    String productId = products.GetString(i);
                                    // message is overwritten by each detail request. A product
                                    // that fails to load is left out of the page but does not stop
                                    // the listing.
                                    var item = WXUtil.RequestProduct(shopId, productId, out message);
                                    if (item != null)
                                    {
                                        items.Add(item);
                                    }
                                }
                                // Cancellation is checked only after a whole page of detail
                                // requests, so a cancelled worker neither reports that page nor
                                // requests another.
                                if (worker.CancellationPending)
                                {
                                    break;
                                }
                                // ReportProgress runs requestListWorker_ProgressChanged on the UI
                                // thread, with the page's items as UserState.
                                worker.ReportProgress(processed, (Object)items);
                                //每页处理30条，如果能整除（除不尽的情况代表已到最后一页）
                                //并且nextKey不为空，继续处理下一页
                                if (processed < total && products.Count >= pageSize && nextKey != null)
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            message = error.Message;
                        }
                        // Any response that fails the continue test ends the loop here, including
                        // one without product_ids or one carrying an API error.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from parsing or from detail requests are logged and turned
                        // into a message; the pages already reported stay in the grid.
                        Utility.WriteLine(ex.ToString());
                        message = "异常中断：" + ex.Message;
                        break;
                    }
                }
                else
                {
                    // A non-OK HTTP status is mapped to a message by Utility.ParseError.
                    message = Utility.ParseError(result.Status).Message;
                    break;
                }
            }
            return message;
        }


        private void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress from a worker replaced by a newer LoadData call is dropped.
            if (sender != this.requestListWorker)
            {
                return;
            }
            List<Item> list = e.UserState as List<Item>;
            // allItems receives the page before any filtering.
            this.allItems.AddRange(list);
            List<Item> temp = list;
            // An item matches when its title contains the keyword, its OuterId equals it exactly,
            // or any sku OuterId equals it. For example, keyword "A1" matches a title "Coat A1" or
            // a sku code "A1", but not a sku code "A10".
            if (!String.IsNullOrEmpty(keyword))
            {
                temp = new List<Item>();
                foreach (Item product in list)
                {
                    if (product.Title.IndexOf(keyword) >= 0 || keyword.Equals(product.OuterId))
                    {
                        temp.Add(product);
                    }
                    else if(product.Skus !=null)
                    {
                        foreach (Sku sku in product.Skus)
                        {
                            if (keyword.Equals(sku.OuterId))
                            {
                                temp.Add(product);
                                break;
                            }
                        }
                    }
                }
            }
            // Hides items that already exist in AppCache.ProductList.
            if (this.chkFilter.Checked)
            {
                temp = filterExisted(temp);
            }
            this.pushToList(temp);

        }

        /// <summary>
        /// Keeps the items for which GetProduct finds no local product by platform id or by code.
        /// </summary>
        private static List<Item> filterExisted(List<Item> items)
        {
            List<Item> temp = new List<Item>();
            foreach (Item pdt in items)
            {
                if (GetProduct(pdt.NumIid, pdt.OuterId) == null)
                {
                    temp.Add(pdt);
                }
            }
            return temp;
        }

        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The user closed the form before the BackgroundWorker completed.
            if (this.IsDisposed)
            {
                return;
            }
            // e.Result is the message from RequestOfferList; null means the listing finished
            // without error.
            Utility.CancelWait(this);
            if (e.Result != null)
            {
                MessageBox.Show(e.Result.ToString());
            }
        }

        /// <summary>
        /// Each row is added with a placeholder icon, and LoadImage starts a download that replaces
        /// it later.
        /// </summary>
        private void pushToList(List<Item> list)
        {
            foreach (Item product in list)
            {
                this.grdItemsRows.Rows.Add(BuildListItem(product));
                LoadImage(product);
            }
        }

        private XPTable.Models.Row BuildListItem(Item product)
        {
            // Cell order must match the columns in grdItemsCols: unchecked check box, picture with
            // placeholder icon, title, outer id, price, stock.
            XPTable.Models.Row row = new XPTable.Models.Row(new Cell[]{
				new Cell("", true),
                new Cell("", Resources.icon_product), 
				new Cell(product.Title),
				new Cell(product.OuterId),
				new Cell(product.Price),
				new Cell(product.Num.ToString())});
            // Tag keeps the Item so GetCheckedItems and requestImgWorker_RunWorkerCompleted can
            // map a row back to its product.
            row.Tag = product;
            return row;
        }

        private void LoadImage(Item product)
        {
            // Items without PicUrl keep the placeholder icon and start no worker.
            if (product.PicUrl != null)
            {
                BackgroundWorker requestImgWorker = new BackgroundWorker();
                this.loadImageThreadList.Add(requestImgWorker);
                requestImgWorker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
                requestImgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
                requestImgWorker.WorkerSupportsCancellation = true;
                ItemAsyncImage itemimg = new ItemAsyncImage();
                itemimg.ImgUrl = product.PicUrl;
                itemimg.ItemId = product.NumIid;
                // The worker travels with the request so that DoWork and the completion handler
                // can both check its own cancellation flag.
                itemimg.Thread = requestImgWorker;
                requestImgWorker.RunWorkerAsync(itemimg);
            }
        }

        private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ItemAsyncImage itemimg = e.Argument as ItemAsyncImage;
            try
            {
                // A worker cancelled before it runs returns without downloading.
                if (itemimg.Thread.CancellationPending)
                {
                    e.Result = null;
                    return;
                }
                WebRequest request = WebRequest.Create(itemimg.ImgUrl);
                // Timeout in milliseconds. A timeout and every other failure land in the catch
                // below with a null result, leaving the placeholder in place.
                request.Timeout = 15000;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    Image source = Image.FromStream(stream);
                    // CutForCustom makes the 90 by 90 thumbnail. When it returns a different
                    // Image, the downloaded one is disposed, since only the thumbnail is kept.
                    itemimg.Image = ImageLoader.CutForCustom(source, 90, 90, 80);
                    if (itemimg.Image != source)
                    {
                        source.Dispose();
                    }
                }
                e.Result = itemimg;
            }
            catch (Exception)
            {
                e.Result = null;
            }
        }

        private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The user closed the form before the BackgroundWorker completed.
            if (this.IsDisposed)
            {
                return;
            }
            if (e.Result != null)
            {
                ItemAsyncImage itemimg = e.Result as ItemAsyncImage;
                // Results from cancelled workers, such as those of a previous listing, are
                // discarded.
                if (itemimg.Thread.CancellationPending)
                {
                    return;
                }
                if (itemimg.Image != null)
                {
                    // The first row whose Item has the same NumIid gets the image in the picture
                    // column, index 1. If no row matches, for example after a new search, nothing
                    // changes.
                    for (int i = 0; i < this.grdItemsRows.Rows.Count; i++)
                    {
                        if (((Item)this.grdItemsRows.Rows[i].Tag).NumIid == itemimg.ItemId)
                        {
                            this.grdItemsRows.Rows[i].Cells[1].Image = itemimg.Image;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取消所有图片获取
        /// </summary>
        private void CancelLoadImage()
        {
            // loadImageThreadList is null until the first LoadData.
            if (this.loadImageThreadList != null)
            {
                foreach (BackgroundWorker worker in this.loadImageThreadList)
                {
                    worker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Looks up a local product in AppCache.ProductList. Because &amp;&amp; binds tighter than
        /// ||, a match is either a positive TaobaoId equal to numIid or, when outerId is not empty,
        /// a Code equal to outerId. Returns the first match, or null, including when the list is
        /// null.
        /// </summary>
        public static Product GetProduct(long numIid, String outerId)
        {
            if (AppCache.ProductList != null)
            {
                foreach (Product item in AppCache.ProductList)
                {
                    if (item.TaobaoId > 0 && item.TaobaoId == numIid || !String.IsNullOrEmpty(outerId) && item.Code.Equals(outerId))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<Item> items = GetCheckedItems();
            if (items.Count <= 0)
            {
                MessageBox.Show("请选择要导入的宝贝");
                return;
            }
            // ImportNum is set before the dialog is shown and read back from it afterwards.
            DlgSelectCategory dlg = new DlgSelectCategory();
            dlg.ImportNum = true;
            // Maps each outer id seen so far among the checked items to the first title that had
            // it, to detect duplicates within this import.
            Dictionary<String, String> existedOuterIds = new Dictionary<string, string>();
            // NumIids of duplicates the user chose to skip; they are removed from items after the
            // loop.
            List<long> productIds = new List<long>();
            // The answer and the SoOn flag of each question are kept. Once SoOn is set, later
            // cases of the same kind reuse the stored answer without asking again.
            DialogResult uireplaceResult = DialogResult.No;
            bool ask = false;

            DialogResult encilResult = DialogResult.No;
            bool ask2 = false;
            foreach (Item product in items)
            {
                // Items with an empty OuterId skip both the duplicate check and the
                // existing-product check.
                if (!String.IsNullOrEmpty(product.OuterId))
                {
                    // A later item with an already seen outer id is kept only on Yes. On any other
                    // answer it is marked for removal and skips the existing-product check.
                    if (existedOuterIds.ContainsKey(product.OuterId))
                    {
                        if (ask2)
                        {
                            if (encilResult.Equals(DialogResult.Yes))
                            {
                                //跳到编码判断处
                            }
                            else
                            {
                                productIds.Add(product.NumIid);
                                continue;
                            }
                        } else
                        {
                            DlgQuestion dlgQuestion = new DlgQuestion("货号为“" + product.OuterId + "”的宝贝已导过，是否重复导入？\n\n前宝贝标题：" + existedOuterIds[product.OuterId] + "\n\n本宝贝标题：" + product.Title + "\n");
                            encilResult = dlgQuestion.ShowDialog(this);
                            ask2 = dlgQuestion.SoOn;
                            if (encilResult.Equals(DialogResult.Yes))
                            {
                                //跳到编码判断处
                            } else { 
                                productIds.Add(product.NumIid);
                                continue;
                            }
                        }
                    } else { 
                        existedOuterIds[product.OuterId] = product.Title;
                    }
                    // If a kept item's code already exists as a product, Yes sets ProductId to
                    // that product's ItemId, so the import modifies it instead of creating one.
                    // Otherwise ProductId is left as it is.
                    Product old = AppCache.GetSolidProductByCode(product.OuterId);
                    if (old != null)
                    {
                        if (ask)
                        {
                            if (uireplaceResult.Equals(DialogResult.Yes))
                            {
                                product.ProductId = old.ItemId;
                            }
                        }
                        else
                        {
                            DlgQuestion dlgQuestion = new DlgQuestion("编码为“" + old.Code + "”的产品资料已经存在，是否覆盖？");
                            uireplaceResult = dlgQuestion.ShowDialog(this);
                            ask = dlgQuestion.SoOn;
                            if (uireplaceResult.Equals(DialogResult.Yes))
                            {
                                product.ProductId = old.ItemId;
                            }
                        }
                    }
                }
            }
            if (productIds.Count > 0)
            {
                // Runs backwards so RemoveAt does not shift indexes still to be visited. Every
                // item with a listed NumIid is removed; for example, with [a, b, c] and b listed,
                // i=2 keeps c, i=1 removes b and i=0 keeps a.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (productIds.Contains(items[i].NumIid))
                    {
                        items.RemoveAt(i);
                    }
                }
            }
            dlg.TipMessage = "将产品导入到下面的某个类别下：";
            DialogResult r = dlg.ShowDialog(this);
            // Nothing is imported unless the category dialog returns OK.
            if (r.Equals(DialogResult.OK))
            {
                this.CategoryId = dlg.CategoryId;
                importNum = dlg.ImportNum;
                ImportProduct(items, dlg.CategoryId);
            }
        }

        /// <summary>
        /// Collects the Items of rows whose check box is ticked, in grid order.
        /// </summary>
        private List<Item> GetCheckedItems()
        {
            List<Item> list = new List<Item>();
            for (int i = 0; i < this.grdItemsRows.Rows.Count; i++)
            {
                if (this.grdItemsRows.Rows[i].Cells[0].Checked)
                {
                    Item item = this.grdItemsRows.Rows[i].Tag as Item;
                    // colTitle is the one text column not marked read-only. Its current text,
                    // possibly shortened by the user, becomes InputStr and later the product name.
                    item.InputStr = this.grdItemsRows.Rows[i].Cells[2].Text;
                    list.Add(item);
                }
            }
            return list;
        }


        private void ImportProduct(List<Item> items, int categoryId)
        {
            if (requestImportWorker == null)
            {
                Utility.ShowProgressBar(this, items.Count, "正在准备...");
                requestImportWorker = new BackgroundWorker();
                requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
                requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
                requestImportWorker.WorkerReportsProgress = true;
                requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
            }
            else if (requestImportWorker.IsBusy)
            {
                // A second import while the worker runs is refused rather than queued.
                MessageBox.Show("系统正忙，请不要重复提交请求");
                return;
            }
            // Items and category id go in one array, which requestImportWorker_DoWork unpacks by
            // index.
            requestImportWorker.RunWorkerAsync(new System.Object[] { items, categoryId });
        }

        private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Object[] args = e.Argument as System.Object[];
            List<Item> list = args[0] as List<Item>;
            int cur = 0;
            int success = 0;
            // Read once so the whole import uses the same mode.
            bool enable = Utility.EnableSkuMode;
            for (int i = 0; i < list.Count; i++)
            {
                Item item = list[i];
                Product product = null;
                //判断是否更新
                if (item.ProductId > 0)
                { 
                    // An existing product is fetched only when btnOK_Click set ProductId.
                    product = AppCache.GetProduct((int)item.ProductId);
                }
                // New products, and ids that no longer resolve, get the chosen category; fetched
                // products keep their own.
                if (product == null)
                {
                    product = new Product();
                    product.CategoryId = (int)args[1];
                }
                product.OrganId = Utility.Ticket.OrganId;
                product.Name = item.InputStr;
                // Without an outer id, the product gets a fixed placeholder code.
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
                    product.Note = "从微信小店导入";
                    product.Enable = "1";
                    product.SkuMode = enable ? 1 : 0;
                    if (item.Skus != null && item.Skus.Count > 0)
                    {
                        // Without sku mode, the variations become one SpecProps document from
                        // ParseSaleProps. With importNum, each sku adds a
                        // "warehouseId,stockPropsXml,quantity" entry; entries are joined by ";"
                        // and appended to Note after ":". Every entry uses the first warehouse in
                        // AppCache.WareHouseList.
                        if (!enable)
                        {
                            product.SpecProps = ParseSaleProps(item.Skus);
                            if (importNum)
                            {
                                StringBuilder builder = new StringBuilder();
                                foreach (Sku sku in item.Skus)
                                {
                                    if (builder.Length > 0)
                                    {
                                        builder.Append(";");
                                    }
                                    builder.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, ParseStockProps(sku), sku.Quantity);
                                }
                                product.Note = product.Note + ":" + builder.ToString();
                            }
                        }
                        else
                        {
                            // In sku mode, one SkuItem is made for each sku that has an OuterId;
                            // skus without one are skipped.
                            product.SpecProps = null;
                            product.SkuItems = new List<SkuItem>();
                            foreach (Sku sku in item.Skus)
                            {
                                if (!String.IsNullOrEmpty(sku.OuterId))
                                {
                                    SkuItem si = new SkuItem();
                                    if (!String.IsNullOrEmpty(sku.OuterId))
                                    {
                                        si.SkuCode = sku.OuterId.Trim();
                                    }
                                    if (!String.IsNullOrEmpty(sku.Price))
                                    {
                                        si.Price1 = double.Parse(sku.Price);
                                    }
                                    si.SkuName = GetSkuText(sku);
                                    if (sku.Barcode != null)
                                    {
                                        si.Barcode = sku.Barcode;
                                    }
                                    if (importNum)
                                    {
                                        si.Stock = sku.Quantity;
                                    }
                                    //商品中的wareHouseId
                                    product.TaobaoId = AppCache.WareHouseList[0].WareHouseId;
                                    product.SkuItems.Add(si);
                                }
                            }
                        }
                    }
                    else if (importNum)
                    {
                        // An item without skus, with importNum on, gets one entry with an empty
                        // props field. For example, ":3,,12" is appended for warehouse id 3 and
                        // Num 12.
                        product.Note = product.Note + ":" + String.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
                    }
                    // Only products the server accepted count toward success.
                    if (SubmitProduct(product))
                    {
                        success++;
                    }
                }
                cur++;
                // Progress carries the processed count as ProgressPercentage and the success count
                // as UserState, both shown by requestImportWorker_ProgressChanged.
                requestImportWorker.ReportProgress(cur, success);
            }
            // Result is [total, success], read by requestImportWorker_RunWorkerCompleted.
            e.Result = new System.Object[] { list.Count, success };
        }

        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 " + e.UserState + " 个...");
        }

        /// <summary>
        /// Posts the product as JSON to the application server with service ProductService, using
        /// Create when ItemId is not positive and Modify otherwise. Returns true only when the HTTP
        /// status is OK and Utility.ParseError finds no error in the body.
        /// </summary>
        private static bool SubmitProduct(Product product)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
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
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.GetHttpServerAddress(), nvc);
            result.Status = client.StatusCode;
            client = null;
            int reTry = 0;
            do
            {
                ResponseError error = null;
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    error = Utility.ParseError(result.Text);
                    if (error == null)
                    {
                        return true;
                    }
                }
                reTry++;
            }
            while (reTry < 3);
            return false;
        }

        /// <summary>
        /// Merges the sku property JSON of all skus into one SaleProps XML. Each PropertiesName is
        /// a JSON object of name to value, and values are collected per name without duplicates, in
        /// first-seen order. Example: {"Color":"Red","Size":"L"} and {"Color":"Blue","Size":"L"}
        /// give a Color prop with options Red and Blue and a Size prop with L. A sku whose text
        /// fails to parse is logged, and the names read before the failure stay.
        /// </summary>
        public static String ParseSaleProps(List<Sku> skus)
        {
            StringBuilder saleProps = new StringBuilder("<SaleProps>");
            Dictionary<String, List<String>> reduce = new Dictionary<string, List<string>>();
            JsonObject jsonObj = null;
            List<String> items;
            foreach (Sku sku in skus)
            {
                if (!String.IsNullOrEmpty(sku.PropertiesName))
                {
                    jsonObj = new JsonObject();
                    try
                    {
                        jsonObj.Import(new JsonTextReader(new System.IO.StringReader(sku.PropertiesName)));
                        foreach (String n in jsonObj.Names)
                        {
                            items = null;
                            if (reduce.ContainsKey(n))
                            {
                                items = reduce[n];
                            }
                            else
                            {
                                items = new List<string>();
                                reduce[n] = items;
                            }
                            if (!items.Contains(jsonObj[n].ToString()))
                            {
                                items.Add(jsonObj[n].ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
            }

            foreach (String key in reduce.Keys)
            {
                items = reduce[key];
                // Names are escaped with SecurityElement.Escape, and every option is marked
                // Selected.
                saleProps.AppendFormat("<Prop id=\"0\" Name=\"{0}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", System.Security.SecurityElement.Escape(key));
                foreach (String s in items)
                {
                    // The Value attribute takes the trimmed raw text, XML-escaped; only the element
                    // text is unescaped first.
                    saleProps.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>", System.Security.SecurityElement.Escape(s.Trim()), Utility.EscapeXmlContent(escapeProps(s.Trim())));
                }
                saleProps.Append("</Prop>");
            }
            saleProps.Append("</SaleProps>");
            return saleProps.ToString();
        }

        /// <summary>
        /// Builds SaleProps XML for one sku, with one Prop element per JSON name and its value
        /// passed through escapeProps and then XML-escaped. On a parse failure the error is logged
        /// and the elements built so far are kept.
        /// </summary>
        public static String ParseStockProps(Sku sku)
        {
            StringBuilder stockProps = new StringBuilder("<SaleProps>");
            if (!String.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject jsonObj = new JsonObject();
                try
                {
                    jsonObj.Import(new JsonTextReader(new System.IO.StringReader(sku.PropertiesName)));
                    foreach (String n in jsonObj.Names)
                    {
                        stockProps.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", n.Trim(), Utility.EscapeXmlContent(escapeProps(jsonObj[n].ToString().Trim())));
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            stockProps.Append("</SaleProps>");
            return stockProps.ToString();
        }

        /// <summary>
        /// Joins one sku's property values with single spaces in the order the JSON names are
        /// enumerated, for example "Red L". Returns an empty string when PropertiesName is empty; a
        /// parse failure is logged and returns what was joined so far.
        /// </summary>
        public static String GetSkuText(Sku sku)
        {
            StringBuilder text = new StringBuilder();
            if (!String.IsNullOrEmpty(sku.PropertiesName))
            {
                JsonObject jsonObj = new JsonObject();
                try
                {
                    jsonObj.Import(new JsonTextReader(new System.IO.StringReader(sku.PropertiesName)));
                    foreach (String n in jsonObj.Names)
                    {
                        if (text.Length > 0)
                        {
                            text.Append(" ");
                        }
                        text.Append(escapeProps(jsonObj[n].ToString().Trim()));
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return text.ToString();
        }

        private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result != null)
            {
                Utility.CancelProgressBar(this);
                System.Object[] resArr = e.Result as System.Object[];
                int total = (int)resArr[0];
                int success = (int)resArr[1];
                String msg = "成功导入 " + success + " 个产品";
                // Example: total 10 and success 8 add a failure count of 2 to the message.
                if (success < total)
                {
                    msg = msg + "，失败 " + (total - success) + " 个";
                }
                MessageBox.Show(msg);
                // Setting DialogResult to OK closes the modal form after the summary.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.grdItemsRows.Rows.Count; i++)
            {
                this.grdItemsRows.Rows[i].Cells[0].Checked = true;
            }
        }

        private void btnReCheck_Click(object sender, EventArgs e)
        {
            // Inverts each row's check box independently.
            for (int i = 0; i < this.grdItemsRows.Rows.Count; i++)
            {
                this.grdItemsRows.Rows[i].Cells[0].Checked = !this.grdItemsRows.Rows[i].Cells[0].Checked;
            }
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void FrmImportWX_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Pending image downloads are signalled so their results are discarded.
            CancelLoadImage();
        }

        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            this.grdItemsRows.Rows.Clear();
            // Rebuilds the grid from allItems without a server request, applying the existence
            // filter only while the box is checked.
            if (this.allItems.Count > 0)
            {
                if (this.chkFilter.Checked)
                {
                    this.pushToList(filterExisted(this.allItems));
                }
                else
                {
                    this.pushToList(this.allItems);
                }
            }
        }

        private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbShop.SelectedIndex < 0)
            {
                return;
            }
            // The last entry is the management entry added by BindShops; picking it opens
            // FrmMultiShop modally.
            if (this.cmbShop.SelectedIndex == this.cmbShop.Items.Count - 1)
            {
                FrmMultiShop frmMultiShop = new FrmMultiShop();
                frmMultiShop.ShowDialog();
                if (frmMultiShop.IsChanged)
                {
                    // A changed shop list is rebuilt by BindShops. Otherwise the selection returns
                    // to the entry matching CurrentNick, searching all entries but the last.
                    BindShops();
                }
                else
                {
                    for (int i = 0; i < this.cmbShop.Items.Count - 1; i++)
                    {
                        if (this.cmbShop.Items[i].ToString().Equals(CurrentNick))
                        {
                            this.cmbShop.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Reselecting the current shop does nothing. A different shop becomes CurrentNick,
                // and the search reruns through btnSearch_Click, which clears the grid first.
                if (!this.cmbShop.SelectedItem.ToString().Equals(CurrentNick))
                {
                    CurrentNick = this.cmbShop.SelectedItem.ToString();
                    Evmenia.DranoNo.Windows.Utility.WriteLine("cmbShop_SelectedIndexChanged:" + CurrentNick);
                    btnSearch_Click(this.btnSearch, e);
                }
            }
        }

        private void grdItems_DoubleClick(object sender, EventArgs e)
        {
            int count = this.grdItemsRows.Selections.SelectedItems.Length;
        }

        /// <summary>
        /// 将一些转义字符转化为正常字符
        /// 如：%3A 转化为 冒号 :
        /// 如：%3B 转化为 分号 ;
        /// 如：%3D 转化为 等于 =
        /// 如：%3C 转化为 小于 <
        /// 如：%3E 转化为 大于 >
        /// 如：%7E 转化为 波浪号 ~
        /// 如：%60 转化为   ` 
        /// 如；%5E 转化为 ^
        /// 如：换行符 去除
        /// 如：%24 转化为 $
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static String escapeProps(String input)
        {
            // Null and empty input are returned unchanged.
            if (String.IsNullOrEmpty(input))
            {
                return input;
            }

            // The replacements are case-sensitive, so "%3a" stays, and codes not listed, such as
            // "%2F", are left as they are. Example: "Size%3A L\n" becomes "Size: L".
            return input.Replace("%3A", ":")
                .Replace("%3B", ";")
                .Replace("%3D", "=")
                .Replace("%3C", "<")
                .Replace("%3E", ">")
                .Replace("%7E", "~")
                .Replace("%60", "`")
                .Replace("%5E", "^")
                .Replace("\n", String.Empty)
                .Replace("%24", "$");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the filter bar, the button bar and the XPTable grid. The column order in
        /// grdItemsCols is the cell order BuildListItem relies on, and the title column is the only
        /// text column left editable.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.groupBox1 = new GroupBox();
            this.ddlStatus = new ComboBox();
            this.label1 = new Label();
            this.cmbShop = new ComboBox();
            this.label26 = new Label();
            this.btnReCheck = new Button();
            this.txtKeyword = new TextBox();
            this.btnCheckAll = new Button();
            this.label2 = new Label();
            this.chkFilter = new CheckBox();
            this.btnSearch = new Button();
            this.pnlButtonBar = new TableLayoutPanel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.grdItems = new XPTable.Models.Table();
            this.grdItemsCols = new ColumnModel();
            this.colCheck = new CheckBoxColumn();
            this.colPic = new ImageColumn();
            this.colTitle = new TextColumn();
            this.colOuterId = new TextColumn();
            this.colPrice = new TextColumn();
            this.colNum = new TextColumn();
            this.grdItemsRows = new TableModel();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlButtonBar.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(6);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(16, 0, 16, 16);
            this.panel1.Size = new Size(1670, 100);
            this.panel1.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ddlStatus);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cmbShop);
            this.groupBox1.Controls.Add(this.label26);
            this.groupBox1.Controls.Add(this.btnReCheck);
            this.groupBox1.Controls.Add(this.txtKeyword);
            this.groupBox1.Controls.Add(this.btnCheckAll);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.chkFilter);
            this.groupBox1.Controls.Add(this.btnSearch);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(16, 0);
            this.groupBox1.Margin = new Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(6);
            this.groupBox1.Size = new Size(1638, 84);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ddlStatus
            // 
            ddlStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            ddlStatus.FormattingEnabled = true;
            ddlStatus.Location = new Point(724, 30);
            ddlStatus.Margin = new Padding(6);
            ddlStatus.Name = "ddlStatus";
            ddlStatus.Size = new Size(198, 32);
            ddlStatus.TabIndex = 17;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(654, 38);
            label1.Margin = new Padding(6, 0, 6, 0);
            label1.Name = "label1";
            label1.Size = new Size(58, 24);
            label1.TabIndex = 16;
            label1.Text = "状态";
            // 
            // cmbShop
            // 
            this.cmbShop.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbShop.FormattingEnabled = true;
            this.cmbShop.Location = new Point(76, 30);
            this.cmbShop.Margin = new Padding(6);
            this.cmbShop.Name = "cmbShop";
            this.cmbShop.Size = new Size(254, 32);
            this.cmbShop.TabIndex = 13;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new Point(12, 38);
            this.label26.Margin = new Padding(6, 0, 6, 0);
            this.label26.Name = "label26";
            this.label26.Size = new Size(58, 24);
            this.label26.TabIndex = 12;
            this.label26.Text = "店铺";
            // 
            // btnReCheck
            // 
            this.btnReCheck.Location = new Point(1486, 28);
            this.btnReCheck.Margin = new Padding(6);
            this.btnReCheck.Name = "btnReCheck";
            this.btnReCheck.Size = new Size(130, 46);
            this.btnReCheck.TabIndex = 4;
            this.btnReCheck.Text = "反选(&R)";
            this.btnReCheck.UseVisualStyleBackColor = true;
            this.btnReCheck.Click += new EventHandler(this.btnReCheck_Click);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new Point(442, 30);
            this.txtKeyword.Margin = new Padding(6);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new Size(194, 35);
            this.txtKeyword.TabIndex = 10;
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Location = new Point(1350, 28);
            this.btnCheckAll.Margin = new Padding(6);
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Size = new Size(130, 46);
            this.btnCheckAll.TabIndex = 3;
            this.btnCheckAll.Text = "全选(&A)";
            this.btnCheckAll.UseVisualStyleBackColor = true;
            this.btnCheckAll.Click += new EventHandler(this.btnCheckAll_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(373, 38);
            this.label2.Margin = new Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(58, 24);
            this.label2.TabIndex = 9;
            this.label2.Text = "货号";
            // 
            // chkFilter
            // 
            this.chkFilter.AutoSize = true;
            this.chkFilter.Checked = true;
            this.chkFilter.CheckState = CheckState.Checked;
            this.chkFilter.Location = new Point(960, 40);
            this.chkFilter.Margin = new Padding(6);
            this.chkFilter.Name = "chkFilter";
            this.chkFilter.Size = new Size(210, 28);
            this.chkFilter.TabIndex = 5;
            this.chkFilter.Text = "过滤已存在产品";
            this.chkFilter.UseVisualStyleBackColor = true;
            this.chkFilter.CheckedChanged += new EventHandler(this.chkFilter_CheckedChanged);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new Point(1188, 28);
            this.btnSearch.Margin = new Padding(6);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(150, 46);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.Text = "查询(&F)";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            // 
            // pnlButtonBar
            // 
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.pnlButtonBar.Dock = DockStyle.Bottom;
            this.pnlButtonBar.Location = new Point(0, 850);
            this.pnlButtonBar.Margin = new Padding(6);
            this.pnlButtonBar.Name = "pnlButtonBar";
            this.pnlButtonBar.RightToLeft = RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 140F));
            this.pnlButtonBar.Size = new Size(1670, 140);
            this.pnlButtonBar.TabIndex = 11;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new Point(605, 12);
            this.flowLayoutPanel1.Margin = new Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(460, 116);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = Resources.icon_Check;
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(20, 20);
            this.btnOK.Margin = new Padding(20);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(200, 76);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "开始导入(&A)";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = Resources.icon_undo;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(260, 20);
            this.btnCancel.Margin = new Padding(20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(180, 76);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // grdItems
            // 
            this.grdItems.ColumnModel = this.grdItemsCols;
            this.grdItems.Dock = DockStyle.Fill;
            this.grdItems.EditStartAction = EditStartAction.CustomKey;
            this.grdItems.GridLines = GridLines.Both;
            this.grdItems.Location = new Point(0, 100);
            this.grdItems.Margin = new Padding(6);
            this.grdItems.Name = "grdItems";
            this.grdItems.NoItemsText = "";
            this.grdItems.SelectionBackColor = Color.White;
            this.grdItems.Size = new Size(1670, 750);
            this.grdItems.TabIndex = 12;
            this.grdItems.TableModel = this.grdItemsRows;
            this.grdItems.Text = "table1";
            this.grdItems.DoubleClick += new EventHandler(this.grdItems_DoubleClick);
            // 
            // grdItemsCols
            // 
            this.grdItemsCols.Columns.AddRange(new global::XPTable.Models.Column[] {
            this.colCheck,
            this.colPic,
            this.colTitle,
            this.colOuterId,
            this.colPrice,
            this.colNum});
            this.grdItemsCols.HeaderHeight = 22;
            // 
            // colCheck
            // 
            this.colCheck.Alignment = global::XPTable.Models.ColumnAlignment.Center;
            this.colCheck.Text = "√";
            this.colCheck.Width = 22;
            // 
            // colPic
            // 
            this.colPic.Alignment = global::XPTable.Models.ColumnAlignment.Center;
            this.colPic.Text = "图片";
            this.colPic.Width = 90;
            // 
            // colTitle
            // 
            this.colTitle.Text = "宝贝标题(点击可修改简化名称)";
            this.colTitle.Width = 400;
            // 
            // colOuterId
            // 
            this.colOuterId.Editable = false;
            this.colOuterId.Text = "商家编码";
            this.colOuterId.Width = 120;
            // 
            // colPrice
            // 
            this.colPrice.Alignment = global::XPTable.Models.ColumnAlignment.Right;
            this.colPrice.Editable = false;
            this.colPrice.Text = "价格";
            this.colPrice.Width = 60;
            // 
            // colNum
            // 
            this.colNum.Alignment = global::XPTable.Models.ColumnAlignment.Right;
            this.colNum.Editable = false;
            this.colNum.Text = "库存";
            this.colNum.Width = 80;
            // 
            // grdItemsRows
            // 
            this.grdItemsRows.RowHeight = 90;
            // 
            // FrmImportWX
            // 
            this.AutoScaleDimensions = new SizeF(12F, 24F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(1670, 990);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.pnlButtonBar);
            this.Controls.Add(this.panel1);
            this.Icon = Resources.app;
            this.Margin = new Padding(6);
            this.Name = "FrmImportWX";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "从微信小店下载产品资料";
            this.Load += new EventHandler(this.FrmImportWX_Load);
            this.FormClosing += new FormClosingEventHandler(this.FrmImportWX_FormClosing);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlButtonBar.ResumeLayout(false);
            this.pnlButtonBar.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
