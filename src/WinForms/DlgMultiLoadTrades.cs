/*
 * Downloads orders for every shop in AppCache.EnableTaobaoStatusList on a BackgroundWorker, with
 * one grid row per shop showing a progress bar and a status text. On load the grid is filled and
 * the worker started. DoWork first submits pending status updates, then for each shop checks its
 * session, reads the last trade-status sync time and dispatches on the nick's prefix to a
 * per-platform Request method, falling back to RequestData, which fetches a server-prepared file.
 * Every step reports through ReportProgress with a string array of nick, status text and an error
 * flag, which ProgressChanged applies to the matching row. When the worker ends, the dialog closes
 * with OK unless ConfirmError is set and an error was seen, in which case the button bar is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using JDCloudSDK.Evmenia;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using Top.Api.Response;
using Top.Api.Util;
using XPTable.Editors;
using XPTable.Models;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public class DlgMultiLoadTrades : Form
	{
		/// <summary>
		/// Defaults to true. When true, a run that saw any error keeps the dialog open with the
		/// button bar instead of closing it with OK (see requestDataWorker_RunWorkerCompleted).
		/// </summary>
		private bool confirmError = true;

		private IContainer components;

		private Table grdShops;

		private ColumnModel tbShopCols;

		private TableModel tbShopRow;

		private TextColumn colName;

		private ProgressBarColumn colProgress;

		private TextColumn colStatus;

		protected TableLayoutPanel pnlButtonBar;

		private FlowLayoutPanel flowLayoutPanel1;

		protected Button btnOK;

		protected Button btnCancel;

		/// <summary>
		/// Set at the start of DoWork and cleared in RunWorkerCompleted. FormClosing asks for
		/// confirmation only while it is true.
		/// </summary>
		private bool onRunning;

		/// <summary>
		/// Latched to true by any report whose third element is "1", by a failed
		/// SubmitUpdateStatus, or by an exception in the worker. It is never reset, and it is read
		/// once when the worker completes.
		/// </summary>
		private bool hasError;

		public bool ConfirmError
		{
			get
			{
				return confirmError;
			}
			set
			{
				confirmError = value;
			}
		}

		public DlgMultiLoadTrades()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The grid's three columns (name, progress bar, status) are the cells 0,
		/// 1 and 2 that BuildListItem fills and ProgressChanged updates by index. The button bar
		/// starts hidden and is only revealed after a run with errors.
		/// </summary>
		private void InitializeComponent()
		{
			grdShops = new Table();
			tbShopCols = new ColumnModel();
			colName = new TextColumn();
			colProgress = new ProgressBarColumn();
			colStatus = new TextColumn();
			tbShopRow = new TableModel();
			pnlButtonBar = new TableLayoutPanel();
			flowLayoutPanel1 = new FlowLayoutPanel();
			btnOK = new Button();
			btnCancel = new Button();
			((ISupportInitialize)grdShops).BeginInit();
			pnlButtonBar.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			SuspendLayout();
			grdShops.ColumnModel = tbShopCols;
			grdShops.Dock = DockStyle.Fill;
			grdShops.EditStartAction = EditStartAction.CustomKey;
			grdShops.GridLines = GridLines.Rows;
			grdShops.Location = new Point(0, 0);
			grdShops.MultiSelect = true;
			grdShops.Name = "grdShops";
			grdShops.NoItemsText = "没有店铺";
			grdShops.Size = new Size(442, 107);
			grdShops.TabIndex = 7;
			grdShops.TableModel = tbShopRow;
			tbShopCols.Columns.AddRange(new Column[3] { colName, colProgress, colStatus });
			colName.Editable = false;
			colName.Text = "店铺名称";
			colName.Width = 120;
			colProgress.Text = "下载进度";
			colProgress.Width = 150;
			colStatus.Editable = false;
			colStatus.Text = "状态";
			colStatus.Width = 150;
			tbShopRow.RowHeight = 25;
			pnlButtonBar.ColumnCount = 1;
			pnlButtonBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			pnlButtonBar.Controls.Add(flowLayoutPanel1, 0, 0);
			pnlButtonBar.Dock = DockStyle.Bottom;
			pnlButtonBar.Location = new Point(0, 107);
			pnlButtonBar.Name = "pnlButtonBar";
			pnlButtonBar.RightToLeft = RightToLeft.No;
			pnlButtonBar.RowCount = 1;
			pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
			pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
			pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
			pnlButtonBar.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
			pnlButtonBar.Size = new Size(442, 70);
			pnlButtonBar.TabIndex = 8;
			pnlButtonBar.Visible = false;
			flowLayoutPanel1.Anchor = AnchorStyles.None;
			flowLayoutPanel1.AutoSize = true;
			flowLayoutPanel1.Controls.Add(btnOK);
			flowLayoutPanel1.Controls.Add(btnCancel);
			flowLayoutPanel1.Location = new Point(112, 6);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new Size(218, 58);
			flowLayoutPanel1.TabIndex = 0;
			btnOK.Anchor = AnchorStyles.None;
			btnOK.AutoSize = true;
			btnOK.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_Check;
			btnOK.ImageAlign = ContentAlignment.MiddleLeft;
			btnOK.Location = new Point(10, 10);
			btnOK.Margin = new Padding(10);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(89, 38);
			btnOK.TabIndex = 11;
			btnOK.Text = "确定(&A)";
			btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += btnOK_Click;
			btnCancel.Anchor = AnchorStyles.None;
			btnCancel.AutoSize = true;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_undo;
			btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
			btnCancel.Location = new Point(119, 10);
			btnCancel.Margin = new Padding(10);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(89, 38);
			btnCancel.TabIndex = 12;
			btnCancel.TabStop = false;
			btnCancel.Text = "取消(&C)";
			btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(442, 177);
			Controls.Add(grdShops);
			Controls.Add(pnlButtonBar);
			Icon = global::Evmenia.DranoNo.Windows.Properties.Resources.app;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DlgMultiLoadTrades";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "下载订单";
			Load += DlgMultiLoadTrades_Load;
			FormClosing += DlgMultiLoadTrades_FormClosing;
			((ISupportInitialize)grdShops).EndInit();
			pnlButtonBar.ResumeLayout(false);
			pnlButtonBar.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// Rows are built from the same list that DoWork iterates, so every nick the worker reports
		/// on has a row that ProgressChanged can find by name. All handlers are attached before
		/// RunWorkerAsync, so no early report is lost.
		/// </summary>
		private void DlgMultiLoadTrades_Load(object sender, EventArgs e)
		{
			// Clearing first stops a second Load from leaving duplicate rows. A duplicate row
			// would never be updated, because ProgressChanged stops at the first match.
			tbShopRow.Rows.Clear();
			foreach (TaobaoStatus enableTaobaoStatus in AppCache.EnableTaobaoStatusList)
			{
				tbShopRow.Rows.Add(BuildListItem(enableTaobaoStatus));
			}
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += requestDataWorker_DoWork;
			backgroundWorker.WorkerReportsProgress = true;
			backgroundWorker.ProgressChanged += requestDataWorker_ProgressChanged;
			backgroundWorker.RunWorkerCompleted += requestDataWorker_RunWorkerCompleted;
			backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Cell 0 holds the nick, which is the key used to match progress reports. Cell 1 starts
		/// the progress bar at 0, and cell 2 shows the waiting text until the first report arrives.
		/// </summary>
		private Row BuildListItem(TaobaoStatus shop)
		{
			return new Row(new Cell[3] { new Cell(shop.Nick), new Cell(0), new Cell("等待...") });
		}

		/// <summary>
		/// Runs on a worker thread, so it never touches the grid directly. Each visible change goes
		/// through ReportProgress, and the per-shop methods run one after another, so shops are
		/// processed strictly in list order.
		/// </summary>
		private void requestDataWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			onRunning = true;
			// A non-empty return is an error message. In that case the whole run stops before any
			// shop is processed. Because the failure is not tied to one shop, it is shown on the
			// first shop's row with the error flag "1".
			string updateError = DlgLoadTrades.SubmitUpdateStatus();
			if (!string.IsNullOrEmpty(updateError))
			{
				e.Result = updateError + "，请重新刷新";
				hasError = true;
				((BackgroundWorker)sender).ReportProgress(0, new string[3]
				{
					AppCache.EnableTaobaoStatusList[0].Nick,
					updateError,
					"1"
				});
				return;
			}
			foreach (TaobaoStatus shop in AppCache.EnableTaobaoStatusList)
			{
				// The check returns a nullable result. Only an explicit false skips the shop, with
				// a re-authorisation message; null (result unknown) lets the download go ahead.
				bool? sessionValid = Utility.TestTopAppSessionKey(shop.Nick, shop.SessionKey);
				if (sessionValid.HasValue && !sessionValid.Value)
				{
					(sender as BackgroundWorker).ReportProgress(-1, new string[3] { shop.Nick, "授权已失效，请重新授权", "1" });
					continue;
				}
				string statusModified = null;
				// DateTime.MinValue means the statuses were never synced. statusModified then
				// stays null, and DownloadTradeStatus and RequestData treat null as "use the
				// default 30-day window" or "omit the parameter".
				DateTime topTradeStatusLastUpdated = TradeStatusManager.GetTopTradeStatusLastUpdated(shop.Nick);
				if (!topTradeStatusLastUpdated.Equals(DateTime.MinValue))
				{
					// This format sorts as text in the same order as time. The later string
					// CompareTo checks against the 30-day bound depend on that.
					statusModified = topTradeStatusLastUpdated.ToString("yyyy-MM-dd HH:mm:ss");
				}
				Utility.WriteLine(shop.Nick + " statusModified:" + statusModified);
				// Prefix dispatch: the first matching prefix wins, and each branch ends with
				// continue. The code after the last branch therefore runs only for nicks that
				// carry none of the listed prefixes.
				if (shop.Nick.StartsWith("JD:"))
				{
					RequestJDDataV2(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("AL:"))
				{
					RequestAlibabaData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("AS:"))
				{
					RequestAlibabaASCPData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("WD:"))
				{
					RequestWDData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("YZ:"))
				{
					RequestYZData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("ZH:"))
				{
					RequestZhe800Data(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("PD:"))
				{
					RequestPDData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("DY:"))
				{
					RequestDYData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("KS:"))
				{
					RequestKSData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("HS:"))
				{
					RequestXHSData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("WX:"))
				{
					RequestWXData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				if (shop.Nick.StartsWith("DW:"))
				{
					RequestDWData(sender as BackgroundWorker, shop.Nick, statusModified);
					continue;
				}
				// Fallback path: trades are fetched through the server-side file. The distribution
				// modify time is only looked up when the feature is enabled and the nick, followed
				// by a comma, is absent from UnfenxiaoNicks.
				string lastModified = TBTradeManager.GetLastModified(shop.Nick, false);
				string fenxiaoModified = null;
				if (Utility.EnableFenXiao && UserSetting.UnfenxiaoNicks.IndexOf(shop.Nick + ",") < 0)
				{
					fenxiaoModified = TBTradeManager.GetLastModified(shop.Nick, true);
				}
				else
				{
					// "no" is not empty, so RequestData still sends it as FenxiaoModify (passed
					// through CutOff30Day) rather than leaving the parameter out.
					fenxiaoModified = "no";
				}
				// The returned error text is ignored here, because RequestData has already
				// reported every outcome to the shop's row itself.
				RequestData(sender as BackgroundWorker, shop.Nick, lastModified, statusModified, fenxiaoModified);
			}
			e.Result = true;
		}

		/// <summary>
		/// Sequence for JD: optional product sync (progress 1 to 2), paged order search through
		/// HuFuTools (2 to 92), then memos and statuses, then 100 on success or -1 with the error.
		/// Memo and status downloads run even when the order loop failed, so the final report
		/// reflects only the first error recorded.
		/// </summary>
		private void RequestJDDataV2(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			string start_date = null;
			int total = 0;
			int downloaded = 0;
			// Also used as the stop test, since a page with fewer than 100 trades is treated as
			// the last one.
			int pageSize = 100;
			// Captured once, so that every page's end_date and the memo window end all use the
			// same instant.
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			else
			{
				// Product sync is skipped for the listed organ ids and for the named test shop.
				// Every other shop downloads products changed since the last saved product modify
				// time.
				if (!Utility.Ticket.OrganId.Equals("00001466") && !Utility.Ticket.OrganId.Equals("00043431") && !Utility.Ticket.OrganId.Equals("00020214") && !Utility.Ticket.OrganId.Equals("00008649") && !Utility.Ticket.OrganId.Equals("00001470") && !Utility.Ticket.OrganId.Equals("00034164") && !taobaoStatus.Nick.Equals("JD:服务市场测试店铺"))
				{
					List<ProductReference> products = JdUtil.RequestNewWareListV2(taobaoStatus.Nick, taobaoStatus.SessionKey, ProductReferenceManager.FindLastModified(taobaoStatus.Nick));
					backgroundWorker.ReportProgress(1, new string[3] { sellerNick, "下载产品", "0" });
					if (products.Count > 0)
					{
						ProductReferenceManager.SaveProductReferences(products);
					}
				}
				backgroundWorker.ReportProgress(2, new string[3] { sellerNick, "下载产品", "0" });
				int progressStart = 2;
				if (error == null)
				{
					bool firstLoad = false;
					start_date = TBTradeManager.GetLastModified(sellerNick, false);
					// Starts from the last saved trade modify time, clamped to no earlier than 30
					// days before SystemTime. For example, a stored value 40 days old compares
					// lower as text than the 30-day bound, so it is replaced by that bound and
					// firstLoad is set.
					if (string.IsNullOrEmpty(start_date) || start_date.CompareTo(AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
					{
						start_date = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
						firstLoad = true;
					}
					// The upper bound is effectively unlimited. The loop always ends through one
					// of its breaks: an API error, a parse error, a null result, or the short-page
					// / total-reached test at the bottom.
					for (int page = 1; page <= 2147483647; page++)
					{
						JsonObject jsonObject = new JsonObject();
						jsonObject.Put("token", taobaoStatus.SessionKey);
						jsonObject.Put("app_key", "YOUR_JD_APP_KEY");
						jsonObject.Put("start_date", start_date);
						jsonObject.Put("end_date", systemTime);
						jsonObject.Put("page", page.ToString());
						jsonObject.Put("page_size", pageSize.ToString());
						string param = jsonObject.ToString();
						HuFuResult huFuResult = HuFuTools.PostHufuApi("jingdong.hufu.order.popOrderSearch", param);
						if (huFuResult.Error != null)
						{
							error = huFuResult.Error.Message;
							break;
						}
						int totalCount = 0;
						List<Trade> trades = JdUtil.ParseTradesV3(sellerNick, huFuResult.Result, out totalCount, out error);
						if (error != null)
						{
							break;
						}
						if (trades == null)
						{
							error = "解析订单数据出错";
							break;
						}
						if (trades.Count > 0)
						{
							if (page == 1)
							{
								// The total comes from the first page only. Later pages only add
								// to downloaded.
								total = totalCount;
							}
							TBTradeManager.SaveTrades(trades);
							JdUtil.AsyncISVOrderInfoLog(sellerNick, trades, "1");
							downloaded += trades.Count;
							if (total > 0)
							{
								// With total 250: after page 1 (100 trades) progress is 2 +
								// (int)(0.4 × 90) = 38, after page 2 it is 74, and after page 3
								// (50 trades) it is 92.
								int progress = progressStart + (int)((float)downloaded / (float)total * 90f);
								backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
							}
						}
						else if (firstLoad && page == 1)
						{
							// An empty first page on a clamped window is recorded as an error
							// asking the user to refresh later. A shop-info request is also sent
							// for the nick.
							error = "刚授权有30分钟延时，等会再刷新";
							JdUtil.RequestJdShopInfo(sellerNick, taobaoStatus.SessionKey, true);
						}
						// With total 250 and page size 100, page 3 returns 50 trades and the loop
						// stops. If the first page is empty, total stays 0, downloaded >= total
						// holds, and the loop stops after one page.
						if (trades.Count < pageSize || downloaded >= total)
						{
							break;
						}
					}
				}
				// Memos are fetched for the same window as the orders, start_date to systemTime.
				// They are saved only when at least one memo was returned.
				string beginDate = start_date;
				string endDate = systemTime.ToString("yyyy-MM-dd HH:mm:ss");
				Dictionary<long, object[]> remarksByModifyTime = JdUtil.GetRemarksByModifyTime(taobaoStatus.SessionKey, beginDate, endDate);
				if (remarksByModifyTime.Count > 0)
				{
					TBTradeManager.SaveMemos(remarksByModifyTime);
				}
				DownloadTradeStatus(sellerNick, statusModified);
				if (error == null)
				{
					backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
				}
				else
				{
					backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
				}
				return;
			}
			// Only reached when no TaobaoStatus exists for the nick. In that case no products,
			// orders, memos or statuses are requested.
			backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
		}

		/// <summary>
		/// Posts the nick and a start time to the HTTP server's ExpressService. A usable reply has
		/// a timestamp on its first line followed by a JSON array of statuses, and must end with
		/// "]". Any other reply, or a non-OK status, returns silently with nothing saved and
		/// nothing reported. On success the timestamp is stored, and DoWork reads it back as the
		/// next run's statusModified.
		/// </summary>
		private static void DownloadTradeStatus(string sellerNick, string statusModified)
		{
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("service", "ExpressService");
			nameValueCollection.Add("action", "GetTopTradeStatusListV2");
			nameValueCollection.Add("param1", sellerNick);
			if (statusModified == null)
			{
				// No previous sync: the start is 30 days before SystemTime.
				nameValueCollection.Add("param2", AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss"));
			}
			else
			{
				// A previous sync older than 30 days is moved forward to the 30-day bound, so the
				// request window never exceeds 30 days.
				if (statusModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					statusModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				nameValueCollection.Add("param2", statusModified);
			}
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = myWebClient.Post(Utility.GetHttpServerAddress(), nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			if (!responseResult.Status.Equals(HttpStatusCode.OK) || !responseResult.Text.Trim().EndsWith("]"))
			{
				return;
			}
			using (StringReader stringReader = new StringReader(responseResult.Text.Trim()))
			{
				DateTime lastUpdated = Utility.ParseDateTime(stringReader.ReadLine());
				List<TopTradeStatus> statusList = TopTradeStatus.ParseJSONArray(stringReader.ReadToEnd());
				if (statusList.Count > 0)
				{
					TradeStatusManager.CreateOrUpdate(statusList);
				}
				// The server timestamp is stored even when the list is empty, so the next run does
				// not ask for the same window again.
				TradeStatusManager.SetTopTradeStatusLastUpdated(sellerNick, lastUpdated);
			}
		}

		/// <summary>
		/// Checks the session, syncs new offers (progress 1 to 2), then downloads trades in full or
		/// incremental mode (2 to 92), saves them (95), and fetches statuses. Statuses are fetched
		/// even when the shop is unauthorised or the trade download failed.
		/// </summary>
		private void RequestAlibabaData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			else
			{
				bool? sessionValid = AlibabaUtil.TestSessionKey(sellerNick, taobaoStatus.SessionKey);
				if (sessionValid.HasValue && !sessionValid.Value)
				{
					error = "店铺未授权，请重新授权！";
				}
			}
			if (error == null)
			{
				List<ProductReference> products = AlibabaUtil.RequestNewPublishOfferList(taobaoStatus.Nick, taobaoStatus.SessionKey, ProductReferenceManager.FindLastModified(taobaoStatus.Nick));
				backgroundWorker.ReportProgress(1, new string[3] { sellerNick, "更新产品", "0" });
				if (products.Count > 0)
				{
					ProductReferenceManager.SaveProductReferences(products);
				}
				backgroundWorker.ReportProgress(2, new string[3] { sellerNick, "更新产品", "0" });
				int progressStart = 2;
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				bool fullMode = false;
				// Full mode is used when no trade modify time is stored or it is older than 30
				// days. The window then starts at the 30-day bound.
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
					fullMode = true;
				}
				// The callback maps index/total onto 2 to 92. For example, total 40 and index 10
				// give 2 + (int)(0.25 × 90) = 24.
				AlibabaUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 90f);
					backgroundWorker.ReportProgress(progressStart + progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = new List<Trade>();
				trades = ((!fullMode) ? AlibabaUtil.RequestTradesV3(sellerNick, taobaoStatus.SessionKey, lastModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), reportRequestTradeProgress, out error) : AlibabaUtil.RequestFullTrades(sellerNick, taobaoStatus.SessionKey, lastModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), reportRequestTradeProgress, out error));
				// Trades are saved only when no error came back. Any trades returned together with
				// an error are dropped.
				if (string.IsNullOrEmpty(error))
				{
					if (trades.Count > 0)
					{
						TBTradeManager.SaveTrades(trades);
					}
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
			}
			else
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
			}
		}

		/// <summary>
		/// Same flow as RequestAlibabaData, but with no product sync and no full mode. The
		/// incremental request is always used, starting at the clamped modify time.
		/// </summary>
		private void RequestAlibabaASCPData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			else
			{
				bool? sessionValid = AlibabaASCPUtil.TestSessionKey(sellerNick, taobaoStatus.SessionKey);
				if (sessionValid.HasValue && !sessionValid.Value)
				{
					error = "店铺未授权，请重新授权！";
				}
			}
			if (error == null)
			{
				int progressStart = 2;
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				// Maps index/total onto 2 to 92, the same way as the other Alibaba path.
				AlibabaASCPUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 90f);
					backgroundWorker.ReportProgress(progressStart + progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = AlibabaASCPUtil.RequestTradesV2(sellerNick, taobaoStatus.SessionKey, lastModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), reportRequestTradeProgress, out error);
				if (string.IsNullOrEmpty(error))
				{
					if (trades.Count > 0)
					{
						TBTradeManager.SaveTrades(trades);
					}
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
			}
			else
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
			}
		}

		/// <summary>
		/// Two phases. First the trade ids changed since the clamped time are listed (progress 0 to
		/// 6), then details are fetched for those ids (6 to 89). Trades are saved and 90 reported
		/// only if both phases return no error.
		/// </summary>
		private void RequestWDData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			if (error == null)
			{
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				WeiDianUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					// For example, total 10 and index 5 give (int)(0.5 × 6) = 3.
					int progress = (int)((float)index / (float)total * 6f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				Dictionary<long, string> tradeIds = WeiDianUtil.RequestTradeIds(taobaoStatus.SessionKey, lastModified, reportRequestTradeProgress, out error);
				if (string.IsNullOrEmpty(error))
				{
					int count = tradeIds.Count;
					backgroundWorker.ReportProgress(6, new string[3] { sellerNick, "下载订单", "0" });
					// The second callback ignores its own total and divides by the number of ids
					// from phase one. With 50 ids and index 25 it reports 6 + (int)(0.5 × 83) =
					// 47.
					reportRequestTradeProgress = delegate(int total, int index)
					{
						int progress = 6 + (int)((float)index / (float)count * 83f);
						backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
					};
					List<Trade> trades = WeiDianUtil.RequestTrades(sellerNick, taobaoStatus.SessionKey, tradeIds, reportRequestTradeProgress, out error);
					if (string.IsNullOrEmpty(error))
					{
						if (trades.Count > 0)
						{
							TBTradeManager.SaveTrades(trades);
						}
						backgroundWorker.ReportProgress(90, new string[3] { sellerNick, "下载订单", "0" });
					}
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
			}
			else
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
			}
		}

		/// <summary>
		/// Single incremental request from the clamped modify time to SystemTime. Progress runs
		/// from 0 to 91, then 95 after saving; trades are dropped if an error came back.
		/// </summary>
		private void RequestYZData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			if (error == null)
			{
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				YouZanUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					// There is no offset here. For example, total 20 and index 5 give (int)(0.25 ×
					// 91) = 22.
					int progress = (int)((float)index / (float)total * 91f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = YouZanUtil.RequestTradesV4(sellerNick, taobaoStatus.SessionKey, lastModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), reportRequestTradeProgress, out error);
				if (string.IsNullOrEmpty(error))
				{
					if (trades.Count > 0)
					{
						TBTradeManager.SaveTrades(trades);
					}
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
			}
			else
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
			}
		}

		/// <summary>
		/// Passes the shop's UserId and a parsed start time. Unlike most other paths, returned
		/// trades are saved even if an error was also returned. 95 is reported only when something
		/// was saved.
		/// </summary>
		private void RequestPDData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			if (error == null)
			{
				bool firstLoad = false;
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
					firstLoad = true;
				}
				PinDuoDuoUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 91f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = null;
				trades = PinDuoDuoUtil.RequestTradesV2(taobaoStatus.UserId.ToString(), sellerNick, taobaoStatus.SessionKey, DateTime.ParseExact(lastModified, "yyyy-MM-dd HH:mm:ss", null), reportRequestTradeProgress, out error);
				// On a clamped (first) window, a result with no trades and no error is turned into
				// a "no orders yet, refresh later" error, and the shop is registered for data push
				// through AddToRDSDataPush.
				if (trades.Count <= 0 && string.IsNullOrEmpty(error) && firstLoad)
				{
					error = "暂未发现订单，等会再刷新";
					PinDuoDuoUtil.AddToRDSDataPush(taobaoStatus.UserId, taobaoStatus.SessionKey);
				}
				if (trades.Count > 0)
				{
					TBTradeManager.SaveTrades(trades);
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
			}
			else
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
			}
		}

		/// <summary>
		/// Same shape as RequestYZData: a clamped start, progress from 0 to 91, and saving only
		/// when no error came back.
		/// </summary>
		private void RequestZhe800Data(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			if (error == null)
			{
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				Zhe800Util.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 91f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = Zhe800Util.RequestTrades(sellerNick, taobaoStatus.SessionKey, lastModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), reportRequestTradeProgress, out error);
				if (string.IsNullOrEmpty(error))
				{
					if (trades.Count > 0)
					{
						TBTradeManager.SaveTrades(trades);
					}
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
			}
			else
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
			}
		}

		/// <summary>
		/// Trades are saved even when an error came back, so partial results are kept. Saved trades
		/// that are waiting for the seller to ship are also passed to TraceBatchRecord. Memos for
		/// the same window are fetched only when there was no error.
		/// </summary>
		private void RequestDYData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未绑定，请重新绑定";
			}
			if (error == null)
			{
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				DouYinUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 91f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = DouYinUtil.RequestTradesV2(sellerNick, taobaoStatus.SessionKey, lastModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), reportRequestTradeProgress, out error);
				if (trades.Count > 0)
				{
					TBTradeManager.SaveTrades(trades);
					List<Trade> waitSendTrades = new List<Trade>();
					foreach (Trade trade in trades)
					{
						if ("WAIT_SELLER_SEND_GOODS".Equals(trade.Status))
						{
							waitSendTrades.Add(trade);
						}
					}
					if (waitSendTrades.Count > 0)
					{
						DouYinUtil.TraceBatchRecord(waitSendTrades, "ERP_TRANSFER");
					}
				}
				if (error == null)
				{
					backgroundWorker.ReportProgress(91, new string[3] { sellerNick, "下载备注", "0" });
					DouYinUtil.RequestMemoList(taobaoStatus, lastModified, AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "保存订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
				return;
			}
			// "continue" marks an unfinished download. It is shown as a "not finished, refresh
			// again" message instead of an error text, but still flagged "1", so hasError is set.
			if ("continue".Equals(error))
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "未完，请继续刷新", "1" });
				return;
			}
			backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
		}

		/// <summary>
		/// Same pattern as RequestDYData without the trace and memo steps: partial trades are saved
		/// despite an error, and "continue" gets the "refresh again" message.
		/// </summary>
		private void RequestKSData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未绑定，请重新绑定";
			}
			if (error == null)
			{
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				KuaiShouUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 91f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = KuaiShouUtil.RequestTradesV2(sellerNick, taobaoStatus.SessionKey, DateTime.ParseExact(lastModified, "yyyy-MM-dd HH:mm:ss", null), reportRequestTradeProgress, out error);
				if (trades.Count > 0)
				{
					TBTradeManager.SaveTrades(trades);
				}
				if (error == null)
				{
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
				return;
			}
			if ("continue".Equals(error))
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "未完，请继续刷新", "1" });
				return;
			}
			backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
		}

		/// <summary>
		/// Full mode is used when the stored time is missing or more than 48 hours old. Full mode
		/// still starts the window 30 days back, so a 3-day-old stored time is replaced by the
		/// 30-day bound.
		/// </summary>
		private void RequestXHSData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未绑定，请重新绑定";
			}
			if (error == null)
			{
				bool fullMode = false;
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddHours(-48.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
					fullMode = true;
				}
				XiaoHongShuUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 91f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = XiaoHongShuUtil.RequestTrades(sellerNick, taobaoStatus.SessionKey, DateTime.ParseExact(lastModified, "yyyy-MM-dd HH:mm:ss", null), fullMode, reportRequestTradeProgress, out error);
				if (trades.Count > 0)
				{
					TBTradeManager.SaveTrades(trades);
				}
				if (error == null)
				{
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
				return;
			}
			if ("continue".Equals(error))
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "未完，请继续刷新", "1" });
				return;
			}
			backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
		}

		/// <summary>
		/// Requests by the shop's UserId instead of its session key. Otherwise it follows the same
		/// save-despite-error and "continue" handling as RequestKSData.
		/// </summary>
		private void RequestWXData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未绑定，请重新绑定";
			}
			if (error == null)
			{
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
				}
				WXUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 91f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = WXUtil.RequestTrades(sellerNick, taobaoStatus.UserId.ToString(), DateTime.ParseExact(lastModified, "yyyy-MM-dd HH:mm:ss", null), reportRequestTradeProgress, out error);
				if (trades.Count > 0)
				{
					TBTradeManager.SaveTrades(trades);
				}
				if (error == null)
				{
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
				return;
			}
			if ("continue".Equals(error))
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "未完，请继续刷新", "1" });
				return;
			}
			backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
		}

		/// <summary>
		/// Checks the session, then requests trades from the clamped start. The fourth argument is
		/// false in full mode and true otherwise. Progress runs from 0 to 90, then 95 after a clean
		/// save.
		/// </summary>
		private void RequestDWData(BackgroundWorker backgroundWorker, string sellerNick, string statusModified)
		{
			string error = null;
			DateTime systemTime = AppCache.SystemTime;
			TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
			if (taobaoStatus == null)
			{
				error = "店铺未授权，请重新授权！";
			}
			else
			{
				bool? sessionValid = DeWuUtil.TestSessionKey(sellerNick, taobaoStatus.SessionKey);
				if (sessionValid.HasValue && !sessionValid.Value)
				{
					error = "店铺未授权，请重新授权！";
				}
			}
			if (error == null)
			{
				bool fullMode = false;
				string lastModified = TBTradeManager.GetLastModified(sellerNick, false);
				if (string.IsNullOrEmpty(lastModified) || lastModified.CompareTo(DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss")) < 0)
				{
					lastModified = AppCache.SystemTime.AddDays(-30.0).ToString("yyyy-MM-dd HH:mm:ss");
					fullMode = true;
				}
				DeWuUtil.ReportRequestTradeProgress reportRequestTradeProgress = delegate(int total, int index)
				{
					int progress = (int)((float)index / (float)total * 90f);
					backgroundWorker.ReportProgress(progress, new string[3] { sellerNick, "下载订单", "0" });
				};
				List<Trade> trades = new List<Trade>();
				if (fullMode)
				{
					trades = DeWuUtil.RequestTrades(sellerNick, taobaoStatus.SessionKey, Utility.ParseDateTime(lastModified), false, reportRequestTradeProgress, out error);
				}
				else
				{
					trades = DeWuUtil.RequestTrades(sellerNick, taobaoStatus.SessionKey, Utility.ParseDateTime(lastModified), true, reportRequestTradeProgress, out error);
				}
				if (string.IsNullOrEmpty(error))
				{
					if (trades.Count > 0)
					{
						TBTradeManager.SaveTrades(trades);
					}
					backgroundWorker.ReportProgress(95, new string[3] { sellerNick, "下载订单", "0" });
				}
				else if (trades.Count > 0 && !fullMode)
				{
					TBTradeManager.SaveTrades(trades);
				}
			}
			DownloadTradeStatus(sellerNick, statusModified);
			if (error == null)
			{
				backgroundWorker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
			}
			else
			{
				backgroundWorker.ReportProgress(-1, new string[3] { sellerNick, "出错了：" + error, "1" });
			}
		}

		/// <summary>
		/// Fallback for nicks without a listed prefix. It posts the encrypted nick, session key and
		/// cut-off times to RdsTradeZipV4.aspx, whose reply body is a relative file path. That file
		/// is downloaded, decompressed if it is .txt, and read in sections. Returns the error text,
		/// or null on success and when the dialog has already been disposed.
		/// </summary>
		private string RequestData(BackgroundWorker worker, string sellerNick, string tradeModified, string statusModified, string fenxiaoModified)
		{
			string error = null;
			MyWebClient myWebClient = new MyWebClient();
			myWebClient.Encoding = Encoding.UTF8;
			NameValueCollection nameValueCollection = new NameValueCollection();
			nameValueCollection.Add("SellerNick", Utility.DESEncrypt(sellerNick));
			nameValueCollection.Add("SessionKey", Utility.GetSessionKey(sellerNick));
			// Only the times that are known are sent. A null trade or status time leaves its
			// parameter out of the request.
			if (tradeModified != null)
			{
				nameValueCollection.Add("TradeModified", DlgLoadTrades.CutOff30Day(tradeModified));
			}
			if (statusModified != null)
			{
				nameValueCollection.Add("StatusModify", DlgLoadTrades.CutOff30Day(statusModified));
			}
			if (!string.IsNullOrEmpty(fenxiaoModified))
			{
				nameValueCollection.Add("FenxiaoModify", DlgLoadTrades.CutOff30Day(fenxiaoModified));
			}
			Utility.WriteLine("SellerNick=" + sellerNick + ",TradeModified=" + nameValueCollection["TradeModified"] + ",StatusModify=" + nameValueCollection["StatusModify"]);
			ResponseResult responseResult = new ResponseResult();
			responseResult.Text = myWebClient.Post(Utility.RdsServerAddress + "/RdsTradeZipV4.aspx", nameValueCollection);
			responseResult.Status = myWebClient.StatusCode;
			myWebClient = null;
			// Stops if the dialog was closed while the post was in flight, so no report is sent to
			// a disposed form.
			if (IsDisposed)
			{
				return null;
			}
			if (responseResult.Status.Equals(HttpStatusCode.OK))
			{
				worker.ReportProgress(0, new string[3] { sellerNick, "下载中", "0" });
				// An OK reply with an empty body means there is no file to fetch, and it is
				// reported as a cloud-download error.
				if (responseResult.Text.Trim().Length > 0)
				{
					string dataFile = DownloadFile(worker, sellerNick, Utility.RdsServerAddress + "/" + responseResult.Text.Trim(), ref error);
					if (dataFile != null)
					{
						string cacheFile = dataFile;
						// A .txt path is a compressed file. It is expanded into a cache file whose
						// name ends with the current millisecond (0 to 999), and the downloaded
						// temp file is deleted. Any other path is read as it is.
						if (responseResult.Text.Trim().EndsWith(".txt"))
						{
							cacheFile = Application.StartupPath + "\\Data\\cache_" + Utility.Ticket.UserId + "_" + DateTime.Now.Millisecond + ".rds";
							GZipWrapper.DeCompressFile(dataFile, cacheFile);
							File.Delete(dataFile);
						}
						if (File.Exists(cacheFile))
						{
							using (StreamReader streamReader = new StreamReader(cacheFile, Encoding.UTF8))
							{
								// First section: one serialized trade response per line, read
								// until the first empty line. Each line is parsed independently,
								// so an unparseable line is skipped.
								for (string line = streamReader.ReadLine(); line.Length > 0; line = streamReader.ReadLine())
								{
									TradesSoldGetResponse tradesSoldGetResponse = TopUtils.ParseResponse<TradesSoldGetResponse>(line);
									if (tradesSoldGetResponse != null && tradesSoldGetResponse.Trades != null)
									{
										// Last-ship times are processed before the trades are
										// saved.
										TopUtil.ProcessLastShipTime(tradesSoldGetResponse.Trades);
										StringBuilder stringBuilder = new StringBuilder();
										foreach (Trade trade in tradesSoldGetResponse.Trades)
										{
											// Tids of trades waiting to ship are joined with ";"
											// (for example tids 11 and 12 give "11;12") and queued
											// as one trace push per line.
											if ("WAIT_SELLER_SEND_GOODS".Equals(trade.Status))
											{
												if (stringBuilder.Length > 0)
												{
													stringBuilder.Append(";");
												}
												stringBuilder.Append(trade.Tid);
											}
											// A masked nick (containing "*") gets the last five
											// characters of BuyerOpenUid appended in parentheses,
											// so anonymised buyers stay distinguishable. This only
											// happens when the uid is longer than five characters.
											if (trade.BuyerNick != null && trade.BuyerNick.Contains("*") && trade.BuyerOpenUid != null && trade.BuyerOpenUid.Length > 5)
											{
												trade.BuyerNick = trade.BuyerNick + "(" + trade.BuyerOpenUid.Substring(trade.BuyerOpenUid.Length - 5, 5) + ")";
											}
											// A missing nick becomes "匿名" plus the uid suffix, or
											// "匿名" alone when the uid is null or five characters
											// or fewer.
											if (trade.BuyerNick == null)
											{
												if (trade.BuyerOpenUid != null && trade.BuyerOpenUid.Length > 5)
												{
													trade.BuyerNick = "匿名(" + trade.BuyerOpenUid.Substring(trade.BuyerOpenUid.Length - 5, 5) + ")";
												}
												else
												{
													trade.BuyerNick = "匿名";
												}
											}
										}
										if (stringBuilder.Length > 0)
										{
											Main.PushTBTradeTraceToQueue(stringBuilder.ToString(), sellerNick, "QIMEN_ERP_TRANSFER");
										}
										TBTradeManager.SaveTrades(tradesSoldGetResponse.Trades);
									}
								}
								// The line after the blank separator holds the last status-update
								// time. It is stored only when it is non-empty.
								string lastUpdatedLine = streamReader.ReadLine();
								if (lastUpdatedLine.Length > 0)
								{
									DateTime modifyTime = Utility.ParseDateTime(lastUpdatedLine);
									TradeStatusManager.SetTopTradeStatusLastUpdated(sellerNick, modifyTime);
								}
								string statusLine = streamReader.ReadLine();
								// A status line longer than 10 characters is parsed as a JSON
								// array. The literal "null" instead triggers a separate
								// DownloadTradeStatus call. Any other short text is ignored.
								if (statusLine.Length > 10)
								{
									List<TopTradeStatus> statusList = TopTradeStatus.ParseJSONArray(statusLine);
									if (statusList.Count > 0)
									{
										TradeStatusManager.CreateOrUpdate(statusList);
									}
								}
								else if ("null".Equals(statusLine))
								{
									DownloadTradeStatus(sellerNick, statusModified);
								}
								// Everything that remains is a distribution purchase-order
								// response. It is converted to trades for this seller and saved
								// when it is longer than 10 characters and parses.
								string fenxiaoText = streamReader.ReadToEnd();
								if (fenxiaoText.Length > 10)
								{
									FenxiaoOrdersGetResponse fenxiaoOrdersGetResponse = TopUtils.ParseResponse<FenxiaoOrdersGetResponse>(fenxiaoText);
									if (fenxiaoOrdersGetResponse != null && fenxiaoOrdersGetResponse.PurchaseOrders != null)
									{
										TBTradeManager.SaveTrades(TBTradeManager.ParseTrades(sellerNick, fenxiaoOrdersGetResponse.PurchaseOrders));
									}
								}
								streamReader.Close();
								// Clears any earlier error, deletes the cache file and marks the
								// row complete.
								error = null;
								File.Delete(cacheFile);
								worker.ReportProgress(100, new string[3] { sellerNick, "完成", "0" });
							}
						}
						else
						{
							error = "出错了：缺少数据文件";
							worker.ReportProgress(-1, new string[3] { sellerNick, error, "1" });
						}
					}
					else
					{
						// DownloadFile has already put its message into error through the ref
						// parameter.
						worker.ReportProgress(-1, new string[3] { sellerNick, error, "1" });
					}
				}
				else
				{
					error = "出错了：无法从云端下载数据";
					worker.ReportProgress(-1, new string[3] { sellerNick, error, "1" });
				}
			}
			else
			{
				// Non-OK reply. With an empty body, a BadRequest status is shown as a timeout
				// message and any other status goes through ParseError. A non-empty body is shown
				// as the error itself. Progress is reset to 0 with the error flag.
				if (string.IsNullOrEmpty(responseResult.Text))
				{
					error = (responseResult.Status.Equals(HttpStatusCode.BadRequest) ? "下载订单超时，请尝试重新刷新" : Utility.ParseError(responseResult.Status).Message);
				}
				else
				{
					error = responseResult.Text;
				}
				worker.ReportProgress(0, new string[3] { sellerNick, error, "1" });
			}
			return error;
		}

		/// <summary>
		/// Streams the URL into a fixed per-user cache_&lt;UserId&gt;.tmp under Data, overwriting
		/// any earlier file, in 10 KB reads. Each read reports the percentage of ContentLength with
		/// a null status text; for example 51,200 of 204,800 bytes gives 25. 99 is reported when
		/// the file is complete.
		/// </summary>
		public static string DownloadFile(BackgroundWorker worker, string sellerNick, string url, ref string error)
		{
			string filePath = Application.StartupPath + "\\Data\\cache_" + Utility.Ticket.UserId + ".tmp";
			long received = 0L;
			try
			{
				WebRequest webRequest = WebRequest.Create(url);
				WebResponse response = webRequest.GetResponse();
				long contentLength = response.ContentLength;
				Stream responseStream = response.GetResponseStream();
				using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
				{
					byte[] buffer = new byte[10240];
					int read = 0;
					while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						received += read;
						fileStream.Write(buffer, 0, read);
						worker.ReportProgress((int)((float)received * 100f / (float)contentLength), new string[3] { sellerNick, null, "0" });
					}
					responseStream.Close();
					fileStream.Close();
				}
				worker.ReportProgress(99, new string[3] { sellerNick, "保存数据", "0" });
				return filePath;
			}
			catch (SocketException ex)
			{
				// A socket failure after some bytes were written resumes the download once through
				// the overload below. A failure before any data arrived becomes an error.
				if (received > 0)
				{
					return DownloadFile(worker, sellerNick, filePath, url, ref error);
				}
				error = "出错了：" + ex.Message;
				return null;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				error = "出错了：" + ex.Message;
				return null;
			}
		}

		/// <summary>
		/// Resume path. It opens the temp file for appending, asks the server for the bytes from
		/// the current file length onward with a Range header, and appends them. This overload has
		/// no further retry: any failure here becomes the error.
		/// </summary>
		private static string DownloadFile(BackgroundWorker worker, string sellerNick, string filePath, string url, ref string error)
		{
			using (FileStream fileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write))
			{
				long received = fileStream.Length;
				try
				{
					HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
					httpWebRequest.AddRange((int)received);
					WebResponse response = httpWebRequest.GetResponse();
					long contentLength = response.ContentLength;
					Stream responseStream = httpWebRequest.GetResponse().GetResponseStream();
					byte[] buffer = new byte[10240];
					int read = 0;
					while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						received += read;
						fileStream.Write(buffer, 0, read);
						worker.ReportProgress((int)((float)received * 100f / (float)contentLength), new string[3] { sellerNick, null, "0" });
					}
					responseStream.Close();
					fileStream.Close();
					worker.ReportProgress(99, new string[3] { sellerNick, "保存数据", "0" });
					return filePath;
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.ToString());
					error = "出错了：" + ex.Message;
					return null;
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread for each report. A negative percentage updates only the status
		/// text, so the progress bar keeps its last value. Only the first row whose name cell
		/// equals the nick is changed; a report for an unknown nick is ignored apart from setting
		/// hasError.
		/// </summary>
		private void requestDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (IsDisposed)
			{
				return;
			}
			string[] values = e.UserState as string[];
			string sellerNick = values[0];
			string status = values[1];
			bool isError = "1".Equals(values[2]);
			if (isError)
			{
				hasError = true;
			}
			for (int i = 0; i < tbShopRow.Rows.Count; i++)
			{
				if (!tbShopRow.Rows[i].Cells[0].Text.Equals(sellerNick))
				{
					continue;
				}
				if (e.ProgressPercentage >= 0)
				{
					tbShopRow.Rows[i].Cells[1].Data = e.ProgressPercentage;
					tbShopRow.Rows[i].Cells[2].Text = status;
				}
				else
				{
					tbShopRow.Rows[i].Cells[2].Text = status;
				}
				// The colour is set on every report, so a later non-error report on the same row
				// turns the text black again.
				if (isError)
				{
					tbShopRow.Rows[i].Cells[2].ForeColor = Color.Red;
				}
				else
				{
					tbShopRow.Rows[i].Cells[2].ForeColor = Color.Black;
				}
				break;
			}
		}

		/// <summary>
		/// Returns at once if the dialog is already gone. e.Error carries an exception that escaped
		/// DoWork and counts as an error. Without ConfirmError the dialog closes with OK even after
		/// errors.
		/// </summary>
		private void requestDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (IsDisposed)
			{
				return;
			}
			// Cleared before DialogResult is set, so the close triggered below does not raise the
			// cancel confirmation in FormClosing.
			onRunning = false;
			if (e.Error != null)
			{
				hasError = true;
			}
			if (!ConfirmError)
			{
				DialogResult = DialogResult.OK;
			}
			else if (hasError)
			{
				pnlButtonBar.Visible = true;
				// The dialog grows by the bar's height plus its vertical margins. With the
				// 70-pixel bar and 3-pixel margins, the height increases by 76.
				base.Height += pnlButtonBar.Height + pnlButtonBar.Margin.Top + pnlButtonBar.Margin.Bottom;
			}
			else
			{
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// While the worker runs, closing asks for confirmation and is cancelled if the user
		/// declines. An accepted close does not stop the worker; the IsDisposed checks in the
		/// handlers and RequestData cover later reports.
		/// </summary>
		private void DlgMultiLoadTrades_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (onRunning)
			{
				if (Utility.ShowConfirmDialog("正在下载订单，确定要取消吗？"))
				{
					e.Cancel = false;
				}
				else
				{
					e.Cancel = true;
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
