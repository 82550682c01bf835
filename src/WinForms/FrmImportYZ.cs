/*
 * Lists a shop's items from the remote shop service in a table and imports the checked ones as
 * products on the application server. LoadData starts a cancellable BackgroundWorker that pages
 * through the item list and reports each page to the UI thread. There each page is added to
 * allItems, filtered by keyword and by products already cached in AppCache, and pushed into the
 * grid, and every row starts its own worker to fetch a thumbnail. On OK, the checked rows are
 * screened for duplicate codes and a category is chosen. A second worker then builds one Product
 * per item, posts it to the server and reports progress. Shop nick, status and keyword are copied
 * into fields on the UI thread before the workers start, and the workers read only those fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.Windows.Entities;
using System.ComponentModel;
using System.Net;
using System.IO;
using Evmenia.DranoNo.Windows.Trans;
using XPTable.Models;


namespace Evmenia.DranoNo.Windows.WinForms
{
	/// <summary>
	/// 有赞导入产品资料
	/// </summary>
	public class FrmImportYZ : Form
	{
		/// <summary>
		/// 构造新的实例
		/// </summary>
		public FrmImportYZ()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			// When the user setting is on, the form previews keys so Utility.Form_KeyPress sees
			// them before the focused control does.
			if (UserSetting.UseEnterForTab)
			{
				this.KeyPreview = true;
				this.KeyPress += new KeyPressEventHandler(Utility.Form_KeyPress);
			}

			// Option values are the status codes that RequestAllPublishOfferList compares against;
			// only onsale selects the on-sale request, and index 0 makes it the default.
			this.ddlStatus.Items.Add(new Option("onsale", "在售中"));
			this.ddlStatus.Items.Add(new Option("inventory", "仓库中"));
			this.ddlStatus.DisplayMember = "Text";
			this.ddlStatus.ValueMember = "Value";
			this.ddlStatus.SelectedIndex = 0;
		}

		/// <summary>
		/// BindShops fixes CurrentNick to the first listed shop before LoadData checks that shop's
		/// session key.
		/// </summary>
		private void FrmImportYZ_Load(object sender, EventArgs e)
		{
			this.BindShops();
			this.LoadData();
        }

		/// <summary>
		/// Fills the shop box with nicks of cached status entries whose Platform is 6; with none,
		/// it warns and closes the form. The change handler is attached only after SelectedIndex is
		/// set to 0, so picking the first shop does not start a second search.
		/// </summary>
		private void BindShops()
		{
			this.cmbShop.Items.Clear();
			foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
			{
				if (item.Platform == 6)
				{
					this.cmbShop.Items.Add(item.Nick);
				}
			}

			if (this.cmbShop.Items.Count <= 0)
			{
				MessageBox.Show("未发现有赞店铺，无法导入！请选择从Excel导入.");
				this.Close();
				return;
			}

			this.cmbShop.SelectedIndex = 0;
			this.cmbShop.SelectedIndexChanged += new EventHandler(cmbShop_SelectedIndexChanged);

			this.CurrentNick = cmbShop.SelectedItem.ToString();
		}

		/// <summary>
		/// Clearing both the grid rows and allItems before reloading keeps chkFilter_CheckedChanged
		/// from mixing in items of an earlier query.
		/// </summary>
		private void btnSearch_Click(object sender, EventArgs e)
		{
			this.grdItemsRows.Rows.Clear();
			allItems.Clear();
			this.LoadData();
		}

		/// <summary>
		/// Set from the category dialog in btnOK_Click when an import starts.
		/// </summary>
		private int categoryId;
		/// <summary>
		/// 导入产品的目标类别
		/// </summary>
		public int CategoryId
		{
			get { return categoryId; }
			set { categoryId = value; }
		}

		private string currentNick;
		/// <summary>
		/// 当前选定的店铺名
		/// </summary>
		public string CurrentNick
		{
			// While nothing has been stored, falls back to the first cached entry with Platform 6
			// and then to Utility.TaobaoMainNick; once a nick is stored, it is returned as is.
			get
			{
				if (currentNick != null) return currentNick;
				foreach (TaobaoStatus shop in AppCache.TaobaoStatusList)
				{
					if (shop.Platform == 6)
					{
						return shop.Nick;
					}
				}
				return Utility.TaobaoMainNick;
			}
			set { currentNick = value; }
		}

		/// <summary>
		/// Snapshot of the keyword box taken by LoadData on the UI thread; both the paging request
		/// and the progress filter read it.
		/// </summary>
		private string keyword;
		/// <summary>
		/// Every item received in the current listing, before keyword or existence filtering, so
		/// toggling chkFilter can rebuild the grid without a new request.
		/// </summary>
		private List<Top.Api.Domain.Item> allItems = new List<Top.Api.Domain.Item>();
		/// <summary>
		/// 加载产品资料
		/// </summary>
		public void LoadData()
		{
			// A failed session check sets DialogResult to Cancel, which closes a modally shown
			// form, and returns before any worker starts.
			if (!Utility.CheckTopAppSessionKey(this.CurrentNick, this))
			{
				MessageBox.Show("授权失败，拒绝访问");
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			// A list request still running is only asked to stop; the new worker starts
			// regardless, and the old worker's ProgressChanged drops its pages once
			// CancellationPending is set.
			if (this.requestListWorker != null)
			{
				this.requestListWorker.CancelAsync();
			}
			Utility.ShowWait(this, null);
			// Pending thumbnail workers from the previous listing are cancelled, and a fresh list
			// collects the workers for the rows about to be added.
			this.CancelLoadImage();
			this.loadImageThreadList = new List<BackgroundWorker>();
			this.requestListWorker = new BackgroundWorker();
			this.requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
			this.requestListWorker.WorkerSupportsCancellation = true;
			this.requestListWorker.WorkerReportsProgress = true;
			this.requestListWorker.ProgressChanged += new ProgressChangedEventHandler(requestListWorker_ProgressChanged);
			this.requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
			// Keyword and status are copied here because the worker thread reads these fields
			// rather than the controls.
			this.keyword = this.txtKeyword.Text.Trim();
			if (this.ddlStatus.SelectedItem != null)
			{
				this.status = (this.ddlStatus.SelectedItem as Option).Value;
			}
			this.requestListWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Empty until LoadData reads ddlStatus; any value other than onsale selects the inventory
		/// request.
		/// </summary>
		private string status = string.Empty;
		/// <summary>
		/// ThreadStatic gives each worker thread its own reference, set at the start of DoWork, so
		/// the paging loop can check cancellation and report progress without taking the worker as
		/// a parameter.
		/// </summary>
		[ThreadStatic]
		private static BackgroundWorker currentListWorker;
		private void requestListWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			currentListWorker = sender as BackgroundWorker;
			// The returned string is an error message, or null when paging finished without one;
			// RunWorkerCompleted shows it when it is not null.
			e.Result = RequestAllPublishOfferList(this.CurrentNick, Utility.GetSessionKey(this.CurrentNick));
		}
		/// <summary>
		/// Requests pages from 1 upward with pageSize items, for at most 249 pages. totalResults
		/// comes from the first page and pageIndex counts items received so far. The loop ends when
		/// that count reaches the total or a page comes back short. For example, with 45 in total,
		/// pages return 20, 20 and 5; after the third page pageIndex is 45 and the loop stops.
		/// </summary>
		private string RequestAllPublishOfferList(string sellerNick, string sessionKey)
		{
			string result = null;
			int totalResults = -1;
			int pageIndex = 0;
			int pageSize = 20;
			List<Top.Api.Domain.Item> productList = null;
			for (int i = 1; i < 250; i++)
			{
				// Checked once per page, so a cancel takes effect only between requests.
				if (currentListWorker != null && currentListWorker.CancellationPending) break;
				string errorMsg = null;
				int taobaoTotalResults = 0;
				if ("onsale".Equals(this.status))
				{
					productList = YouZanUtil.RequestOnsaleItems(sessionKey, this.keyword, i, pageSize, out taobaoTotalResults, out errorMsg);
				}
				else
				{
					productList = YouZanUtil.RequestInventoryItems(sessionKey, this.keyword, i, pageSize, out taobaoTotalResults, out errorMsg);
				}
				// Any error message stops paging and becomes the worker's result.
				if (!string.IsNullOrEmpty(errorMsg))
				{
					result = errorMsg;
					break;
				}

				if (totalResults < 0) totalResults = taobaoTotalResults;

				if (productList != null)
				{
					pageIndex += productList.Count;

                    // The page list travels as UserState to requestListWorker_ProgressChanged; the
                    // running item count is passed as the progress value.
                    currentListWorker.ReportProgress(pageIndex, productList);

					if (pageIndex >= totalResults) break;
					// A full page may have more after it; a short page is treated as the last one.
					if (productList.Count >= pageSize) continue;
					break;
				}
				else
				{
					// A null page with no error message is also reported as an error.
					result = "未知错误，结果为空";
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Runs on the UI thread for each page, and drops the pages of a cancelled worker so a
		/// stale search adds no rows. The whole page goes into allItems before filtering. The
		/// visible rows are the items whose title contains the keyword or whose item or SKU outer
		/// ID equals it, minus existing products when chkFilter is checked.
		/// </summary>
		private void requestListWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (((BackgroundWorker)sender).CancellationPending) return;
			List<Top.Api.Domain.Item> allProductList = e.UserState as List<Top.Api.Domain.Item>;

			allItems.AddRange(allProductList);

			List<Top.Api.Domain.Item> list = allProductList;
			// 过滤查询条件
			if (!string.IsNullOrEmpty(this.keyword))
			{
				list = new List<Top.Api.Domain.Item>();
				foreach (Top.Api.Domain.Item item in allProductList)
				{
					// The title test is a case-sensitive substring search, while outer IDs must
					// match exactly.
					if (item.Title.IndexOf(this.keyword) >= 0 || this.keyword.Equals(item.OuterId))
					{
						list.Add(item);
					}
					else if (item.Skus != null)
					{
						foreach (Top.Api.Domain.Sku p in item.Skus)
						{
							if (this.keyword.Equals(p.OuterId))
							{
								list.Add(item);
								break;
							}
						}
					}
				}
			}
			if (this.chkFilter.Checked)
			{
				list = filterExisted(list);
			}
			this.pushToList(list);
		}

		/// <summary>
		/// Keeps only items for which GetProduct finds no cached product by item ID or outer ID; it
		/// returns a new list and leaves the input unchanged.
		/// </summary>
		static List<Top.Api.Domain.Item> filterExisted(List<Top.Api.Domain.Item> items)
		{
			List<Top.Api.Domain.Item> filted = new List<Top.Api.Domain.Item>();
			foreach (Top.Api.Domain.Item item in items)
			{
				if (GetProduct(item.NumIid, item.OuterId) == null)
				{
					filted.Add(item);
				}
			}
			return filted;
		}

		private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A disposed form is left alone, since the wait indicator and message box would work
			// on a closed window.
			if (this.IsDisposed) { return; }
			Utility.CancelWait(this);
			if (e.Result != null)
			{
				MessageBox.Show(e.Result.ToString());
			}
		}

		/// <summary>
		/// Adds one row per item and starts its thumbnail download; each row shows the placeholder
		/// icon until requestImgWorker_RunWorkerCompleted replaces it.
		/// </summary>
		private void pushToList(List<Top.Api.Domain.Item> list)
		{
			foreach (Top.Api.Domain.Item product in list)
			{
				this.grdItemsRows.Rows.Add(this.BuildListItem(product));
                LoadImage(product);
            }
        }

      	/// <summary>
      	/// Cell order must match the column model: check, picture, title, outer ID, SellerCids,
      	/// price, stock. GetCheckedItems reads cells 0 and 2 and the image handler writes cell 1,
      	/// so reordering columns means updating those indexes. The item is kept in Tag for later
      	/// lookups.
      	/// </summary>
      	private Row BuildListItem(Top.Api.Domain.Item product)
		{
			Row row = new Row(
				new Cell[]{
				new Cell(string.Empty, true),
                new Cell(string.Empty, Properties.Resources.icon_product),
				new Cell(product.Title),
				new Cell(product.OuterId),
				new Cell(product.SellerCids),
				new Cell(product.Price),
				new Cell(product.Num.ToString())});
			row.Tag = product;
			return row;
        }

        private void LoadImage(Top.Api.Domain.Item product)
        {
			// Items without a picture URL keep the placeholder. Each worker is tracked in
			// loadImageThreadList so CancelLoadImage can reach it, and it is passed inside its own
			// parameter so DoWork and the completion handler can read its cancel flag.
			if (product.PicUrl != null)
			{
				BackgroundWorker requestImgWorker = new BackgroundWorker();
				this.loadImageThreadList.Add(requestImgWorker);
				requestImgWorker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
				requestImgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
				requestImgWorker.WorkerSupportsCancellation = true;
				ItemAsyncImage param = new ItemAsyncImage();
				param.ImgUrl = product.PicUrl;
				param.ItemId = product.NumIid;
				param.Thread = requestImgWorker;
				requestImgWorker.RunWorkerAsync(param);
			}
		}

		private BackgroundWorker requestListWorker = null;
		/// <summary>
		/// Replaced on every LoadData; it is null before the first load, which CancelLoadImage
		/// allows for.
		/// </summary>
		private List<BackgroundWorker> loadImageThreadList;
		/// <summary>
		/// Downloads the picture with a 15 second timeout and scales it with
		/// ImageLoader.CutForCustom to 90 by 90, matching the row height and picture column width.
		/// Any exception, from the network or from an unreadable image, yields a null result so the
		/// row keeps its icon.
		/// </summary>
		private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			ItemAsyncImage itemImg = e.Argument as ItemAsyncImage;
			try
			{
				if (itemImg.Thread.CancellationPending)
				{
					e.Result = null;
					return;
				}

				WebRequest webReq = WebRequest.Create(itemImg.ImgUrl);
				webReq.Timeout = 15000;
				using (WebResponse webResp = webReq.GetResponse())
				using (Stream stream = webResp.GetResponseStream())
				{
					itemImg.Image = ImageLoader.CutForCustom(Image.FromStream(stream), 90, 90, 80);
				}
				e.Result = itemImg;
			}
			catch (Exception) { e.Result = null; }
		}

		private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs on the UI thread. Rows are matched by item ID rather than by position, because
			// the grid may have been cleared or refiltered while the download ran; when no row
			// matches, the image is dropped.
			if (this.IsDisposed) { return; }
			if (e.Result != null)
			{
				ItemAsyncImage itemImage = e.Result as ItemAsyncImage;
				if (itemImage.Thread.CancellationPending) return;
				if (itemImage.Image != null)
				{
					var list = this.grdItemsRows.Rows;
					for (int i = 0; i < list.Count; i++)
					{
						if (((Top.Api.Domain.Item)list[i].Tag).NumIid == itemImage.ItemId)
						{
							list[i].Cells[1].Image = itemImage.Image;
							break;
						}
					}
				}
			}
        }

        /// <summary>
        /// Only sets cancel flags; a download already in progress finishes, and its result is
        /// discarded by the completion handler.
        /// </summary>
        private void CancelLoadImage()
        {
            if (this.loadImageThreadList != null)
            {
                foreach (BackgroundWorker thread in this.loadImageThreadList)
                {
                    thread.CancelAsync();
                }
            }
        }

		/// <summary>
		/// 获取当前系统已存在的产品资料
		/// </summary> 
		public static Product GetProduct(long numIid, string outerId)
		{
			// A product matches when its TaobaoId is positive and equals numIid, or when outerId
			// is non-empty and equals its Code. The first match in cache order wins, and null is
			// returned when the cache is null or nothing matches.
			if (AppCache.ProductList != null)
			{
				foreach (Product product in AppCache.ProductList)
				{
					if (((product.TaobaoId > 0 && product.TaobaoId == numIid) || (!string.IsNullOrEmpty(outerId) && product.Code.Equals(outerId))))
					{
						return product;
					}
				}
			}
			return null;
		}

		#region 【确定】与【取消】
		// 关闭对话框
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes a form shown modally.
			this.DialogResult = DialogResult.Cancel;
		}

		// 确认
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Checked items are screened before the category dialog. Within this batch, a repeated
			// outer ID asks whether to import it again, and any answer but Yes drops the repeat.
			// An outer ID matching an existing product asks whether to overwrite it, and Yes
			// stores that product's ItemId in the item so the import modifies it instead of
			// creating one.
			List<Top.Api.Domain.Item> items = this.GetCheckedItems();
			if (items.Count <= 0)
			{
				MessageBox.Show("请选择要导入的宝贝");
				return;
			}
			DlgSelectCategory f = new DlgSelectCategory();
			f.ImportNum = true;

			Dictionary<string, string> outerIdSet = new Dictionary<string, string>();
			List<long> excludeList = new List<long>();

			// Each question's answer is kept; once the dialog's SoOn flag is set, that answer is
			// reused for later items without asking again.
			DialogResult dr1 = DialogResult.No;
			bool so1 = false;
			DialogResult dr2 = DialogResult.No;
			bool so2 = false;

			foreach (Top.Api.Domain.Item item in items)
			{
				if (!string.IsNullOrEmpty(item.OuterId))
				{
					if (outerIdSet.ContainsKey(item.OuterId))
					{
						if (!so1)
						{
							var q1 = new DlgQuestion("货号为“" + item.OuterId + "”的宝贝已导过，是否重复导入？\n\n前宝贝标题：" + outerIdSet[item.OuterId] + "\n\n本宝贝标题：" + item.Title + "\n");
							dr1 = q1.ShowDialog(this);
							so1 = q1.SoOn;
						}
						if (!dr1.Equals(DialogResult.Yes))
						{
							excludeList.Add(item.NumIid);
							continue;//确定要重复导入?
						}
					}
					else
					{
						outerIdSet[item.OuterId] = item.Title;
					}

					Product exProduct = AppCache.GetSolidProductByCode(item.OuterId);
					if (exProduct != null)
					{
						if (!so2)
						{
							var q2 = new DlgQuestion("编码为“" + exProduct.Code + "”的产品资料已经存在，是否覆盖？");
							dr2 = q2.ShowDialog(this);
							so2 = q2.SoOn;
						}
						if (dr2.Equals(DialogResult.Yes))
						{
							item.ProductId = exProduct.ItemId;
						}
					}
				}
			}
			if (excludeList.Count > 0)
			{
				// Excluded items are removed by item ID, walking backwards so RemoveAt does not
				// shift indexes not yet visited.
				for (int i = items.Count - 1; i >= 0; i--)
				{
					if (excludeList.Contains(items[i].NumIid))
					{
						items.RemoveAt(i);
					}
				}
			}
			f.TipMessage = "将产品导入到下面的某个类别下：";
			DialogResult result = f.ShowDialog(this);
			if (result.Equals(DialogResult.OK))
			{
				// ImportNum from the dialog, which starts as true, decides whether stock
				// quantities are written during the import.
				this.CategoryId = f.CategoryId;
				this.importNum = f.ImportNum;
				this.ImportProduct(items, f.CategoryId);
			}
		}
		#endregion

		#region 导入产品资料
		/// <summary>
		/// 获取当前选定要导入的产品资料
		/// </summary>
		private List<Top.Api.Domain.Item> GetCheckedItems()
		{
			// The title cell is editable, so its current text is copied into InputStr, which
			// becomes the product name; the item is the same object stored in the row's Tag.
			List<Top.Api.Domain.Item> list = new List<Top.Api.Domain.Item>();
			var rows = this.grdItemsRows.Rows;
			for (int i = 0; i < rows.Count; i++)
			{
				// checkBox
				if (rows[i].Cells[0].Checked)
				{
					// 保存与当前行绑定的产品资料对象
					Top.Api.Domain.Item item = rows[i].Tag as Top.Api.Domain.Item;
					item.InputStr = rows[i].Cells[2].Text;
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// 导入产品资料
		/// </summary>
		/// <param name="items"></param>
		/// <param name="categoryId"></param>
		private void ImportProduct(List<Top.Api.Domain.Item> items, int categoryId)
		{
			// The worker is created once and reused, and a second request while it is busy is
			// refused. The progress bar maximum is the item count.
			if (this.requestImportWorker == null)
			{
				Utility.ShowProgressBar(this, items.Count, "正在准备...");
				this.requestImportWorker = new BackgroundWorker();
				this.requestImportWorker.DoWork += new DoWorkEventHandler(requestImportWorker_DoWork);
				this.requestImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImportWorker_RunWorkerCompleted);
				this.requestImportWorker.WorkerReportsProgress = true;
				this.requestImportWorker.ProgressChanged += new ProgressChangedEventHandler(requestImportWorker_ProgressChanged);
			}
			else if (this.requestImportWorker.IsBusy)
			{
				MessageBox.Show("系统正忙，请不要重复提交请求");
				return;
			}
			// Items and category travel as an object array and are unpacked by index in DoWork.
			this.requestImportWorker.RunWorkerAsync(new object[] { items, categoryId });
		}

		private BackgroundWorker requestImportWorker = null;
		private bool importNum = false;
		/// <summary>
		/// Builds and submits one product per item, in order. An item with ProductId set loads that
		/// cached product to modify; otherwise a new product is created in the chosen category.
		/// Progress reports the number processed and, as UserState, the number submitted
		/// successfully. The result is the total and the success count.
		/// </summary>
		private void requestImportWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			object[] param = e.Argument as object[];
			List<Top.Api.Domain.Item> items = param[0] as List<Top.Api.Domain.Item>;
			int skip = 0;
			int imported = 0;
			bool enableSkuMode = Utility.EnableSkuMode;
			string sessionKey = Utility.GetSessionKey(this.CurrentNick);
			for (int i = 0; i < items.Count; i++)
			{
				Top.Api.Domain.Item item = items[i];
				Product newProduct = null;
				if (item.ProductId > 0)
				{
					newProduct = AppCache.GetProduct((int)item.ProductId);
				}
				if (newProduct == null)
				{
					newProduct = new Product();
					newProduct.CategoryId = (int)param[1];
				}
				newProduct.OrganId = Utility.Ticket.OrganId;
				newProduct.Name = item.InputStr;
				if (!string.IsNullOrEmpty(item.OuterId))
				{
					newProduct.Code = item.OuterId;
				}
				else
				{
					// Items without an outer ID get a fixed placeholder code, which the outer ID
					// of a single unnamed SKU can replace below.
					newProduct.Code = "暂缺";
				}
				if (item.SellerCids != null)
				{
					newProduct.Brand = item.SellerCids;
				}
				if (item.Barcode != null) 
				{ 
					newProduct.Barcode = item.Barcode; 
				}
				newProduct.Unit = "件";
				if (!string.IsNullOrEmpty(item.ItemWeight))
				{
					newProduct.Weight = Utility.ParseDouble(item.ItemWeight);
				}
				newProduct.Note = "从有赞导入";
				newProduct.Enable = "1";
				newProduct.Price1 = Utility.ParseDouble(item.Price);
				newProduct.SkuMode = (enableSkuMode ? 1 : 0);
				List<Top.Api.Domain.Sku> skus = item.Skus;
				// List results may carry no SKUs, so the item is requested on its own; if that
				// request reports an error, the item is imported without SKUs.
				if (skus == null)
				{
					string skuErrorMsg = null;
					Top.Api.Domain.Item exitem = YouZanUtil.RequestItem(sessionKey, item.NumIid, out skuErrorMsg);
					if (skuErrorMsg == null)
					{
						skus = exitem.Skus;
					}
				}
				if (skus != null && skus.Count > 0)
				{
					// A single SKU with no property names is treated as a plain item. Its quantity
					// replaces item.Num, and stock is noted against the first warehouse with an
					// empty SKU part; for example, warehouse 3 and quantity 10 append :3,,10 to
					// the note.
					if (skus.Count == 1 && string.IsNullOrEmpty(skus[0].PropertiesName))
					{
						newProduct.SpecProps = null;
						item.Num = skus[0].Quantity;
						if (!string.IsNullOrEmpty(skus[0].OuterId) && string.IsNullOrEmpty(item.OuterId))
						{
							newProduct.Code = skus[0].OuterId;
						}
						if (this.importNum)
						{
							newProduct.Note += ":" + string.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);//仓库ID,SKU,数量
						}
					}
					else
					{
						// With SKU mode off, the SKUs become sale properties. When stock is
						// imported, each SKU adds warehouse, stock properties and quantity to the
						// note, separated by semicolons.
						if (!enableSkuMode)
						{
							newProduct.SpecProps = ParseSaleProps(skus);
							if (this.importNum)
							{
								StringBuilder stockNotes = new StringBuilder();
								foreach (Top.Api.Domain.Sku sku in skus)
								{
									if (stockNotes.Length > 0) { stockNotes.Append(";"); }
									stockNotes.AppendFormat("{0},{1},{2}", AppCache.WareHouseList[0].WareHouseId, ParseStockProps(sku), sku.Quantity);//仓库ID,SKU,数量
								}
								newProduct.Note += ":" + stockNotes.ToString();
							}
						}
						else
						{
							// With SKU mode on, only SKUs with an outer ID become SkuItems. A
							// price that double.Parse cannot read throws, which ends the whole
							// import through the error branch of RunWorkerCompleted.
							newProduct.SpecProps = null;
							newProduct.SkuItems = new List<SkuItem>();
							foreach (Top.Api.Domain.Sku sku in skus)
							{
								if (!string.IsNullOrEmpty(sku.OuterId))
								{
									SkuItem skuItem = new SkuItem();
									skuItem.SkuCode = sku.OuterId.Trim();
									if (!string.IsNullOrEmpty(sku.Price))
									{
										skuItem.Price1 = double.Parse(sku.Price);
									}
									skuItem.SkuName = GetSkuText(sku);
									if (this.importNum)
									{
										skuItem.Stock = sku.Quantity;
									}
									newProduct.TaobaoId = AppCache.WareHouseList[0].WareHouseId;//存仓库ID
									newProduct.SkuItems.Add(skuItem);
								}
							}
						}
					}
				}
				else if (this.importNum)
				{
					// Items without SKUs note stock the same way as the single-SKU case.
					newProduct.Note += ":" + string.Format("{0},,{1}", AppCache.WareHouseList[0].WareHouseId, item.Num);
				}
				// Failures are not counted here; the completion handler derives them as total
				// minus imported.
				if (SubmitProduct(newProduct))
				{
					imported++;
				}
				++skip;
				this.requestImportWorker.ReportProgress(skip, imported);
			}
			e.Result = new object[] { items.Count, imported };
        }

        private void requestImportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the count processed, used as the bar value against the
            // item-count maximum set in ImportProduct.
            Utility.SetProgressBar(this, e.ProgressPercentage, "正在导入，已成功 " + e.UserState + " 个...");
        }

        // 提交服务端导入产品资料
        static bool SubmitProduct(Product product)
		{
			// Posts the product JSON with action Create when ItemId is not positive, and Modify
			// otherwise. It returns true only for an HTTP 200 whose body Utility.ParseError reads
			// as no error; any other outcome returns false.
			MyWebClient client = new MyWebClient();
			client.Encoding = Encoding.UTF8;
			NameValueCollection postData = new NameValueCollection();
			postData.Add("service", "ProductService");
			if (product.ItemId <= 0)
			{
				postData.Add("action", "Create");
			}
			else
			{
				postData.Add("action", "Modify");
			}
			postData.Add("param1", product.ToJSONString());
			ResponseResult response = new ResponseResult();
			response.Text = client.Post(Utility.GetHttpServerAddress(), postData);
			response.Status = client.StatusCode;
			client = null;
			int times = 0;
			do
			{
				ResponseError error = null;
				if (response.Status.Equals(HttpStatusCode.OK))
				{
					error = Utility.ParseError(response.Text);
					if (error == null)
					{
						return true;
					}
				}
				times++;
			}
			while (times < 3);
			return false;
		}

		/// <summary>
		/// 解析SKU为销售属性
		/// </summary>
		public static string ParseSaleProps(List<Top.Api.Domain.Sku> skus)
        {
            // Each SKU's PropertiesName is parsed as a JSON object, and values are gathered per
            // property name without duplicates, in first-seen order. Each name becomes one Prop,
            // with every value as a selected Option. For example, SKUs {"Color":"Red","Size":"M"}
            // and {"Color":"Blue","Size":"M"} give Color with Red and Blue, and Size with M. A SKU
            // whose text fails to parse is logged and skipped.
            StringBuilder sb = new StringBuilder("<SaleProps>");

			Dictionary<string, List<string>> dicProps = new Dictionary<string, List<string>>();
			Jayrock.Json.JsonObject jo;
			foreach (Top.Api.Domain.Sku sku in skus)
			{
				if (!string.IsNullOrEmpty(sku.PropertiesName))
				{
					jo = new Jayrock.Json.JsonObject();
					try
					{
						jo.Import(new Jayrock.Json.JsonTextReader(new StringReader(sku.PropertiesName)));
						foreach (string key in jo.Names)
						{
							List<string> values = null;
							if (dicProps.ContainsKey(key))
							{
								values = dicProps[key];
							}
							else
							{
								values = new List<string>();
								dicProps[key] = values;
							}
							if (!values.Contains(jo[key].ToString()))
							{
								values.Add(jo[key].ToString());
							}
						}
					}
					catch (Exception ex) { Utility.WriteLine(ex.ToString()); }
				}
			}

			foreach (string propName in dicProps.Keys)
			{
				List<string> values = dicProps[propName];
				sb.AppendFormat("<Prop id=\"0\" Name=\"{0}\" InputMode=\"2\" MustInput=\"False\" Control=\"normal\">", System.Security.SecurityElement.Escape(propName));
				foreach (string value in values)
				{
					// The Value attribute is XML-escaped as raw text, while the display text is
					// first decoded by escapeProps and then escaped with Utility.EscapeXmlContent.
					sb.AppendFormat("<Option Selected=\"True\" Value=\"{0}\">{1}</Option>", System.Security.SecurityElement.Escape(value.Trim()), Utility.EscapeXmlContent(escapeProps(value.Trim())));
				}
				sb.Append("</Prop>");
			}
			sb.Append("</SaleProps>");

			return sb.ToString();
		}

		/// <summary>
		/// 解析SKU为仓库属性
		/// </summary>
		public static string ParseStockProps(Top.Api.Domain.Sku sku)
		{
			// Produces one self-closing Prop per property of a single SKU, used in the stock note
			// to identify that SKU; an empty or unparsable PropertiesName gives an empty SaleProps
			// element.
			StringBuilder sb = new StringBuilder("<SaleProps>");

			if (!string.IsNullOrEmpty(sku.PropertiesName))
			{
				Jayrock.Json.JsonObject jo = new Jayrock.Json.JsonObject();
				try
				{
					jo.Import(new Jayrock.Json.JsonTextReader(new StringReader(sku.PropertiesName)));
					foreach (string key in jo.Names)
					{
						sb.AppendFormat("<Prop Name=\"{0}\" Value=\"{1}\" />", key.Trim(), Utility.EscapeXmlContent(escapeProps(jo[key].ToString().Trim())));
					}
				}
				catch (Exception ex) { Utility.WriteLine(ex.ToString()); }
			}
			sb.Append("</SaleProps>");

			return sb.ToString();
        }

        public static string GetSkuText(Top.Api.Domain.Sku sku)
        {
            // Joins the property values with single spaces, so the Red and M SKU above becomes Red
            // M. Property names are dropped, and an empty or unparsable PropertiesName gives an
            // empty string.
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(sku.PropertiesName))
            {
                Jayrock.Json.JsonObject jo = new Jayrock.Json.JsonObject();
                try
                {
                    jo.Import(new Jayrock.Json.JsonTextReader(new StringReader(sku.PropertiesName)));
                    foreach (string key in jo.Names)
                    {
                        if (sb.Length > 0) { sb.Append(" "); }
                        sb.Append(escapeProps(jo[key].ToString().Trim()));
                    }
                }
                catch (Exception ex) { Utility.WriteLine(ex.ToString()); }
            }
            return sb.ToString();
        }

		private void requestImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// An exception from DoWork arrives in e.Error and is shown without closing the form.
			if (e.Error != null)
			{
				Utility.CancelProgressBar(this);
				MessageBox.Show(e.Error.Message);
				return;
			}
			if (e.Result != null)
			{
				Utility.CancelProgressBar(this);
				object[] result = e.Result as object[];
				int totalNum = (int)result[0];
				int addedNum = (int)result[1];
				string msg = "成功导入 " + addedNum + " 个产品";
				// Failures are total minus imported; for example, 10 items with 8 successes
				// reports 2 failures. DialogResult OK then closes the dialog.
				if (addedNum < totalNum)
				{
					msg += "，失败 " + (totalNum - addedNum) + " 个";
				}
				MessageBox.Show(msg);
				this.DialogResult = DialogResult.OK;
			}
		}
        #endregion

        // 全选
        private void btnCheckAll_Click(object sender, EventArgs e)
		{
			var rows = this.grdItemsRows.Rows;
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i].Cells[0].Checked = true;
			}
		}

		// 反选
		private void btnReCheck_Click(object sender, EventArgs e)
		{
			var rows = this.grdItemsRows.Rows;
			for (int i = 0; i < rows.Count; i++)
			{
				// Flips each row's check box independently, so checked rows become unchecked and
				// the rest become checked.
				rows[i].Cells[0].Checked = !rows[i].Cells[0].Checked;
			}
		}

		private void btnNextPage_Click(object sender, EventArgs e)
		{
			// Unlike btnSearch_Click, this calls LoadData without clearing the grid or allItems
			// first.
			this.LoadData();
		}

		private void FrmImportYZ_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Stops pending thumbnail downloads before the form goes away.
			CancelLoadImage();
		}

		private void chkFilter_CheckedChanged(object sender, EventArgs e)
		{
			// Rebuilds the grid from allItems, which holds every received item before keyword
			// filtering, so the rows shown here depend only on the check box.
			this.grdItemsRows.Rows.Clear();
			if (allItems.Count > 0)
			{
				if (this.chkFilter.Checked)
				{
					this.pushToList(filterExisted(allItems));
				}
				else
				{
					this.pushToList(allItems);
				}
			}
		}

		private void cmbShop_SelectedIndexChanged(object sender, EventArgs e)
		{
			// No selection or an unchanged nick does nothing; a new shop becomes CurrentNick and
			// reruns the search for it.
			if (this.cmbShop.SelectedIndex < 0)
			{
				return;
			}

			if (!this.cmbShop.SelectedItem.ToString().Equals(this.CurrentNick))
			{
				this.CurrentNick = this.cmbShop.SelectedItem.ToString();
				Utility.WriteLine("cmbShop_SelectedIndexChanged:" + this.CurrentNick);
				this.btnSearch_Click(btnSearch, e);
			}
		}

		private void grdItems_DoubleClick(object sender, EventArgs e)
		{
			// Opens the detail page of the first selected item when it has a URL.
			if (this.grdItemsRows.Selections.SelectedItems.Length > 0)
			{
				Top.Api.Domain.Item item = this.grdItemsRows.Selections.SelectedItems[0].Tag as Top.Api.Domain.Item;
				if (!string.IsNullOrEmpty(item.DetailUrl))
				{
					Utility.OpenWebUrl(item.DetailUrl);
				}
			}
		}

		public static string escapeProps(string input)
		{
			// Turns a fixed set of percent-encoded characters back into the characters themselves
			// and strips newlines; null or empty input is returned unchanged. For example,
			// Size%3AXL becomes Size:XL.
			if (string.IsNullOrEmpty(input)) { return input; }
			return input.Replace("%3A", ":")
				.Replace("%3B", ";")
				.Replace("%3D", "=")
				.Replace("%3C", "<")
				.Replace("%3E", ">")
				.Replace("%7E", "~")
				.Replace("%60", "`")
				.Replace("%5E", "^")
				.Replace("\n", string.Empty)
				.Replace("%24", "$");
		}

		#region Windows 窗体设计器生成的代码
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer components are released before the base form cleanup runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnSearch;
		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnCancel;
		protected System.Windows.Forms.TableLayoutPanel pnlButtonBar;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Button btnCheckAll;
		private System.Windows.Forms.Button btnReCheck;
		private System.Windows.Forms.CheckBox chkFilter;
		private System.Windows.Forms.TextBox txtKeyword;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbShop;
		private System.Windows.Forms.Label label26;
		private XPTable.Models.Table grdItems;
		private XPTable.Models.ColumnModel grdItemsCols;
		private XPTable.Models.ImageColumn colPic;
		private XPTable.Models.TextColumn colTitle;
		private XPTable.Models.TextColumn colOuterId;
		private XPTable.Models.TextColumn colCName;
		private XPTable.Models.TableModel grdItemsRows;
		private XPTable.Models.TextColumn colPrice;
		private XPTable.Models.TextColumn colNum;
		private XPTable.Models.CheckBoxColumn colCheck;
		private System.Windows.Forms.ComboBox ddlStatus;
		private System.Windows.Forms.Label label1;
		/// <summary> 
		/// 设计器支持所必需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ddlStatus = new System.Windows.Forms.ComboBox();
			this.cmbShop = new System.Windows.Forms.ComboBox();
			this.label26 = new System.Windows.Forms.Label();
			this.btnReCheck = new System.Windows.Forms.Button();
			this.txtKeyword = new System.Windows.Forms.TextBox();
			this.btnCheckAll = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.chkFilter = new System.Windows.Forms.CheckBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.pnlButtonBar = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grdItems = new XPTable.Models.Table();
			this.grdItemsCols = new XPTable.Models.ColumnModel();
			this.colCheck = new XPTable.Models.CheckBoxColumn();
			this.colPic = new XPTable.Models.ImageColumn();
			this.colTitle = new XPTable.Models.TextColumn();
			this.colOuterId = new XPTable.Models.TextColumn();
			this.colCName = new XPTable.Models.TextColumn();
			this.colPrice = new XPTable.Models.TextColumn();
			this.colNum = new XPTable.Models.TextColumn();
			this.grdItemsRows = new XPTable.Models.TableModel();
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
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(8, 0, 8, 8);
			this.panel1.Size = new System.Drawing.Size(832, 50);
			this.panel1.TabIndex = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ddlStatus);
			this.groupBox1.Controls.Add(this.cmbShop);
			this.groupBox1.Controls.Add(this.label26);
			this.groupBox1.Controls.Add(this.btnReCheck);
			this.groupBox1.Controls.Add(this.txtKeyword);
			this.groupBox1.Controls.Add(this.btnCheckAll);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.chkFilter);
			this.groupBox1.Controls.Add(this.btnSearch);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(8, 0);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(816, 42);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// ddlStatus
			// 
			this.ddlStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlStatus.FormattingEnabled = true;
			this.ddlStatus.Location = new System.Drawing.Point(349, 15);
			this.ddlStatus.Name = "ddlStatus";
			this.ddlStatus.Size = new System.Drawing.Size(101, 20);
			this.ddlStatus.TabIndex = 15;
			// 
			// cmbShop
			// 
			this.cmbShop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbShop.FormattingEnabled = true;
			this.cmbShop.Location = new System.Drawing.Point(38, 15);
			this.cmbShop.Name = "cmbShop";
			this.cmbShop.Size = new System.Drawing.Size(122, 20);
			this.cmbShop.TabIndex = 13;
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(6, 19);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(29, 12);
			this.label26.TabIndex = 12;
			this.label26.Text = "店铺";
			// 
			// btnReCheck
			// 
			this.btnReCheck.Location = new System.Drawing.Point(745, 14);
			this.btnReCheck.Name = "btnReCheck";
			this.btnReCheck.Size = new System.Drawing.Size(65, 23);
			this.btnReCheck.TabIndex = 4;
			this.btnReCheck.Text = "反选(&R)";
			this.btnReCheck.UseVisualStyleBackColor = true;
			this.btnReCheck.Click += new System.EventHandler(this.btnReCheck_Click);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(210, 15);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(99, 21);
            this.txtKeyword.TabIndex = 10;
			// 
			// btnCheckAll
			// 
			this.btnCheckAll.Location = new System.Drawing.Point(677, 14);
			this.btnCheckAll.Name = "btnCheckAll";
			this.btnCheckAll.Size = new System.Drawing.Size(65, 23);
			this.btnCheckAll.TabIndex = 3;
			this.btnCheckAll.Text = "全选(&A)";
			this.btnCheckAll.UseVisualStyleBackColor = true;
			this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(314, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(29, 12);
			this.label1.TabIndex = 9;
			this.label1.Text = "状态";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(166, 19);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(41, 12);
			this.label2.TabIndex = 9;
			this.label2.Text = "关键字";
			// 
			// chkFilter
			// 
			this.chkFilter.AutoSize = true;
			this.chkFilter.Checked = true;
			this.chkFilter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkFilter.Location = new System.Drawing.Point(477, 19);
			this.chkFilter.Name = "chkFilter";
			this.chkFilter.Size = new System.Drawing.Size(108, 16);
			this.chkFilter.TabIndex = 5;
			this.chkFilter.Text = "过滤已存在产品";
			this.chkFilter.UseVisualStyleBackColor = true;
			this.chkFilter.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(596, 14);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(75, 23);
			this.btnSearch.TabIndex = 2;
			this.btnSearch.Text = "查询(&F)";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // pnlButtonBar
            //
            this.pnlButtonBar.ColumnCount = 1;
            this.pnlButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.00F));
            this.pnlButtonBar.Controls.Add(this.flowLayoutPanel1, 0, 0);
			this.pnlButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtonBar.Location = new System.Drawing.Point(0, 403);
			this.pnlButtonBar.Name = "pnlButtonBar";
			this.pnlButtonBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pnlButtonBar.RowCount = 1;
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.00F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlButtonBar.Size = new System.Drawing.Size(832, 70);
			this.pnlButtonBar.TabIndex = 11;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(295, 6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(242, 58);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.AutoSize = true;
            this.btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(10, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(113, 38);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "开始导入(&A)";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(143, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 38);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // grdItems
            // 
            this.grdItems.ColumnModel = this.grdItemsCols;
            this.grdItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdItems.EditStartAction = XPTable.Editors.EditStartAction.CustomKey;
            this.grdItems.GridLines = XPTable.Models.GridLines.Both;
            this.grdItems.Location = new System.Drawing.Point(0, 50);
            this.grdItems.Name = "grdItems";
            this.grdItems.NoItemsText = "";
            this.grdItems.SelectionBackColor = System.Drawing.Color.White;
            this.grdItems.Size = new System.Drawing.Size(832, 353);
            this.grdItems.TabIndex = 12;
			this.grdItems.TableModel = this.grdItemsRows;
			this.grdItems.Text = "table1";
			this.grdItems.DoubleClick += new System.EventHandler(this.grdItems_DoubleClick);
            // 
            // grdItemsCols
            // 
            this.grdItemsCols.Columns.AddRange(new XPTable.Models.Column[] {
            this.colCheck,
            this.colPic,
            this.colTitle,
            this.colOuterId,
            this.colCName,
			this.colPrice,
			this.colNum});
			this.grdItemsCols.HeaderHeight = 22;
			this.colCheck.Alignment = XPTable.Models.ColumnAlignment.Center;
			this.colCheck.Text = "√";
			this.colCheck.Width = 22;
            this.colPic.Alignment = XPTable.Models.ColumnAlignment.Center;
            this.colPic.Text = "图片";
            this.colPic.Width = 90;
            this.colTitle.Text = "宝贝标题(点击可修改简化名称)";
            this.colTitle.Width = 400;
            this.colOuterId.Editable = false;
            this.colOuterId.Text = "货号";
            this.colOuterId.Width = 100;
            this.colCName.Editable = false;
            this.colCName.Text = "品牌";
            this.colPrice.Alignment = XPTable.Models.ColumnAlignment.Right;
			this.colPrice.Editable = false;
			this.colPrice.Text = "价格";
			this.colPrice.Width = 60;
            this.colNum.Alignment = XPTable.Models.ColumnAlignment.Right;
			this.colNum.Editable = false;
			this.colNum.Text = "库存";
			this.colNum.Width = 60;
            this.grdItemsRows.RowHeight = 90;
            // 
            // FrmImportYZ
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(832, 473);
			this.Controls.Add(this.grdItems);
			this.Controls.Add(this.pnlButtonBar);
			this.Controls.Add(this.panel1);
			this.Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
			this.Name = "FrmImportYZ";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "从有赞下载产品资料";
			this.Load += new System.EventHandler(this.FrmImportYZ_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmImportYZ_FormClosing);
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

        #endregion
    }
}
