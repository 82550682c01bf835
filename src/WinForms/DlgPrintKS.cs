/*
 * Runs a dialog that takes a batch of ExpressMessage orders, shows them in an editable grid, asks
 * KuaiShouUtil for waybill codes, cancels them, and sends signed print jobs to the local print
 * component through KSPrinterManager. The constructor picks the seller nick and access token and
 * starts the branch lookup. Load then decrypts masked receivers on a worker, fills the grid
 * through BindTrades, loads templates and checks the print component. Creating runs checkData,
 * OrderCreate, Submit and requestWorker_DoWork; printing runs btnPrint_Click, CheckPrint,
 * requestPrintWorker_DoWork and PrintWithKsPrinter. Both flows share wlbWaybillCodeV2Result and
 * waybillResponses, keyed by BuildWaybillKey, and a row is printable only once waybillResponses
 * holds its key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Top.Api.Domain;
using Jayrock.Json;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.KS;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.WinForms;
using SplitButtonDemo;

namespace Evmenia.DranoNo.Windows.WinForms {
	/// <summary>
	/// 用于批量打印电子面单
	/// </summary>
	public partial class DlgPrintKS : BasicForm {
		/// <summary>
		/// Backing field of SuccessCount. The create and cancel progress handlers set it to 1 once
		/// they have written express info for a trade; it is never incremented.
		/// </summary>
		private int sendSareSuccess = 0;
		/// <summary>
		/// The orders passed in. BindTrades points each grid row's Tag at one of these objects.
		/// Rows added later by CopyRows hold clones that are not in this list.
		/// </summary>
		private List<ExpressMessage> expressList = new List<ExpressMessage>();
		/// <summary>
		/// Filled from a .cnt file by ImportPrintSetting. Here only OrderWareExplainBreak is read,
		/// in PushCustomPrintData; btnSetting_Click writes TemplateName before handing the object
		/// to the settings dialog.
		/// </summary>
		public CaiNiaoPrintSetting templateSetting = new CaiNiaoPrintSetting();

		/// <summary>
		/// Backing field of KsServer. It supplies Code, CpCode and WpCode, which appear in setting
		/// keys, requests and saved records.
		/// </summary>
		private KSBase ksServer;
		/// <summary>
		/// Name of the ExpressMessage field shown in the goods column and sent as the item list. It
		/// starts as "OrderWareExplain" and is replaced by the WareExplain of whichever template is
		/// selected.
		/// </summary>
		private string wareExplainFormat = "OrderWareExplain";
		/// <summary>
		/// Copied from the first branch account in wlbWaybillCodeV2Completed. A value above 1 turns
		/// on the balance check in btnCreate_Click and lets OrderCreate send update requests for
		/// rows that already have a code. A value of 1 turns on payMethod in requests and the
		/// IsvClientCode check.
		/// </summary>
		private int cpType = 1;

		/// <summary>
		/// Current seller identity used in requests and messages. cmbSite_SelectedIndexChanged
		/// swaps it for the branch's ShopName when a "[超享]" branch is chosen.
		/// </summary>
		private string sellerNick;
		/// <summary>
		/// Session key passed to every KuaiShouUtil call. It follows sellerNick, so choosing a
		/// "[超享]" branch replaces it with that branch's SessionKey.
		/// </summary>
		private string accessToken;
		/// <summary>
		/// Copies of the identity chosen in the constructor. cmbSite_SelectedIndexChanged restores
		/// sellerNick and accessToken from them when a normal branch is picked again. The template
		/// worker always uses accessTokenInit.
		/// </summary>
		private string sellerNickInit;
		private string accessTokenInit;
		/// <summary>
		/// Sent as merchantCode. It stays "0" unless the constructor finds a shop id or a cached
		/// status for the chosen nick.
		/// </summary>
		private string sellerId = "0";
		private bool allCODs = false;
		/// <summary>
		/// Remembers the last "apply to all" choice of the custom package dialog, so the next time
		/// the dialog opens it starts with that choice.
		/// </summary>
		private bool packageApplyAll = false;
		/// <summary>
		/// Set by the branch lookup when no account is available or the lookup fails. Any non-empty
		/// value shows a message and closes the dialog.
		/// </summary>
		private string waybillSearchError = null;
		/// <summary>
		/// URL of the first template in the loaded list whose Type is below 20. BuildRequestData
		/// sends it as templateUrl, so it is null in requests made before the template worker has
		/// finished.
		/// </summary>
		private string stdtemplateUrl = null;
		/// <summary>
		/// Waybill records keyed by BuildWaybillKey, the same string used as each request's
		/// requestId. OrderCreate or btnPrint_Click fills them, the create worker sets WaybillCode
		/// and saves them, and cancelling removes them.
		/// </summary>
		private Dictionary<string, WlbWaybillCodeV2> wlbWaybillCodeV2Result = new Dictionary<string, WlbWaybillCodeV2>();
		/// <summary>
		/// Kept in a field so that a second Submit can call CancelAsync on the previous worker
		/// before starting a new one.
		/// </summary>
		private BackgroundWorker requestWorker;
		/// <summary>
		/// Response object per waybill key from create or update calls. Its version, key, signature
		/// and printData fields become Extend7 to Extend10 of the print form. A key present here is
		/// treated as already checked by requestPrintWorker_DoWork.
		/// </summary>
		private Dictionary<string, JsonObject> waybillResponses = new Dictionary<string, JsonObject>();
		/// <summary>
		/// Non-null only while a "[超享]" branch is selected. It is passed to every create, update
		/// and cancel call, and its ApplyId is copied onto saved records.
		/// </summary>
		private JsonObject extend;
		/// <summary>
		/// Collects the taskID of every print job registered with
		/// KSPrinterManager.RegisterPrintTask.
		/// </summary>
		private List<string> printTaskIdList = new List<string>();
		/// <summary>
		/// Time of the last non-preview print, used by Print to warn about a repeat. MinValue makes
		/// the gap far larger than the 5-hour window, so the first print never prompts.
		/// </summary>
		DateTime lastPrintAllTime = DateTime.MinValue;

		public List<ExpressMessage> ExpressList {
			get { return expressList; }
			set { expressList = value; }
		}
		/// <summary>
		/// Holds only 0 or 1 in this class, never a real count.
		/// </summary>
		public int SuccessCount { get { return sendSareSuccess; } set { sendSareSuccess = value; } }
		public KSBase KsServer { get { return ksServer; } set { ksServer = value; } }

		/// <summary>
		/// Receives the server description and the orders. The grid itself is filled later by
		/// BindTrades, after the decrypt worker that Load starts has finished.
		/// </summary>
		public DlgPrintKS(KSBase ksServer, List<ExpressMessage> ds) {
			InitializeComponent();

			// initialize window size
			this.Width = 1009;
			this.Height = 600;
			// The fixed width and height above are set before InitializeLastSize runs.
			InitializeLastSize();

			// The handler attached here has an empty body.
			this.Disposed += new EventHandler(DlgPrintKS_Disposed);

			KsServer = ksServer;
			// The window title starts with the server's Name so the user can see which carrier the
			// dialog is for.
			this.Text = string.Format("{0}快手电子面单", KsServer.Name);
			ExpressList = ds;
			// Filled here so a saved printer for "K-" plus Code can be selected before the form is
			// shown.
			bindPrinterList();

			// BindProductType makes the service panel visible itself, so the panel shows only when
			// ServiceTypes has entries. The same rule applies to PayMethods and BindPayMethod just
			// below.
			if (KsServer.ServiceTypes != null && KsServer.ServiceTypes.Count > 0) {
				BindProductType();
			} else {
				pnlServiceType.Visible = false;
			}

			if (KsServer.PayMethods != null && KsServer.PayMethods.Count > 0) {
				BindPayMethod();
			} else {
				pnlPayMethod.Visible = false;
			}

			// Chooses the shop whose waybill account is used. With UniformIdentity, a configured
			// other shop is used only if AppCache knows its status; otherwise KsMainNick is used.
			// Without it, the first order's nick is used when it starts with "KS:". For example,
			// orders from "KS:shopA" without uniform identity give sellerNick "KS:shopA".
			if (KsServer.UniformIdentity) {
				if (!string.IsNullOrEmpty(KsServer.UniformIdentityOtherShop)) {
					sellerNick = KsServer.UniformIdentityOtherShop;
					// Only a provisional value: the status lookup below overwrites sellerId
					// whenever a status is found.
					sellerId = KsServer.ShopId.ToString();
					if (AppCache.FindTaobaoStatus(sellerNick) == null) {
						sellerNick = Utility.KsMainNick;
					}
				} else {
					sellerNick = Utility.KsMainNick;
				}
			} else {
				if (ds.Count > 0 && ds[0].SellerNick.StartsWith("KS:")) {
					sellerNick = ds[0].SellerNick;
				} else {
					sellerNick = Utility.KsMainNick;
				}
			}

			// Last fallback when no KS nick is configured. If the nick chosen here starts with
			// neither "KS:" nor "无店:", the branch lookup below is skipped and DlgPrintKS_Load
			// closes the dialog.
			if (string.IsNullOrEmpty(sellerNick)) {
				sellerNick = Utility.TaobaoMainNick;
			}
			// The cached status supplies the user id sent as merchantCode and the session key used
			// for all calls.
			TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
			if (status != null) {
				sellerId = status.UserId.ToString();
				accessToken = status.SessionKey;
			}

			// Only nicks with these prefixes have a waybill account. The Init copies are taken
			// before the lookup so a "[超享]" branch can later replace the identity and still be
			// undone. The service column stays hidden until a normal branch with ServiceInfos is
			// selected.
			if (sellerNick.StartsWith("KS:") || sellerNick.StartsWith("无店:")) {
				sellerNickInit = sellerNick;
				accessTokenInit = accessToken;

				RequestWaybillSearch();
				pnlCainiao.Visible = true;
				colService.Visible = false;
			}
		}

		/// <summary>
		/// Fills the printer list and picks the preferred printer: first the saved default printer,
		/// or the system default when that setting is empty, then a per-server override saved by
		/// UpdatePrintStatus.
		/// </summary>
		private void bindPrinterList() {
			String defaultPrinter = Evmenia.DranoNo.Windows.UserSetting.DefaultPrinter;
			if (defaultPrinter.Length <= 0) {
				// A new PrintDocument starts with the system default printer, so its PrinterName
				// gives that default.
				PrintDocument aPrintJob = new PrintDocument();
				defaultPrinter = aPrintJob.PrinterSettings.PrinterName;
			}

			lstPrinter.Items.Clear();
			try {
				for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++) {
					string name = PrinterSettings.InstalledPrinters[i];
					lstPrinter.Items.Add(name);
					if (name.Equals(defaultPrinter)) {
						// Items are added in the same order they are enumerated, so index i in
						// InstalledPrinters is also index i in the list.
						lstPrinter.SelectedIndex = i;
					}
				}

				// The printer saved for this server wins over the default. If that printer is no
				// longer installed, SelectedPrinter leaves the earlier choice in place.
				if (UserSetting.ExpressTemplatePrinter.ContainsKey("K-" + KsServer.Code)) {
					SelectedPrinter(UserSetting.ExpressTemplatePrinter["K-" + KsServer.Code]);
				}
			} catch (Win32Exception e) {
				Utility.WriteLine(e.ToString());
				MessageBox.Show("没有可用打印机：" + e.Message);
			}
		}

		/// <summary>
		/// Selects the first item whose text equals printer exactly, including case. The selection
		/// does not change when nothing matches.
		/// </summary>
		private void SelectedPrinter(string printer) {
			for (int i = 0; i < lstPrinter.Items.Count; i++) {
				if (lstPrinter.Items[i].ToString().Equals(printer)) {
					lstPrinter.SelectedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// Runs when the form first loads. It starts the work that fills the grid, the template
		/// list and the printer check. An unsupported nick or a missing server closes the modal
		/// dialog by setting DialogResult.
		/// </summary>
		private void DlgPrintKS_Load(object sender, EventArgs e) {
			if (!sellerNick.StartsWith("KS:") &&
				!sellerNick.StartsWith("无店:")) {
				MessageBox.Show("抱歉，" + sellerNick + " 未配置快手面单");
				DialogResult = DialogResult.Cancel;
				return;
			}
			if (KsServer == null) {
				DialogResult = DialogResult.Cancel;
				return;
			}

			// Loaded before the wait cursor appears so templateSetting is ready before any print
			// data is built.
			ImportPrintSetting();
			Utility.ShowWait(this);

			// Collects trades whose receiver mobile is masked with "*" and comes from a DY:, HS:,
			// WX: or AL: shop. AL: trades with a "ks:" buyer are left out; BuildRequestData takes
			// their receiver from TradeAttr instead.
			List<Trade> tradeList = new List<Trade>();
			foreach (ExpressMessage express in ExpressList) {
				if (express.Trade == null) continue;
				if (express.Trade.SellerNick == null) continue;

				bool needDecrypt = false;
				if (express.Trade.SellerNick.StartsWith("DY:") && !string.IsNullOrEmpty(express.Trade.ReceiverMobile) && express.Trade.ReceiverMobile.Contains("*")) {
					needDecrypt = true;
				} else if (express.Trade.SellerNick.StartsWith("HS:") && !string.IsNullOrEmpty(express.Trade.ReceiverMobile) && express.Trade.ReceiverMobile.Contains("*")) {
					needDecrypt = true;
				} else if (express.Trade.SellerNick.StartsWith("WX:") && !string.IsNullOrEmpty(express.Trade.ReceiverMobile) && express.Trade.ReceiverMobile.Contains("*")) {
					needDecrypt = true;
				} else if (express.Trade.SellerNick.StartsWith("AL:") && !string.IsNullOrEmpty(express.Trade.ReceiverMobile) && express.Trade.ReceiverMobile.Contains("*") && !express.Trade.BuyerNick.StartsWith("ks:")) {
					needDecrypt = true;
				}

				if (needDecrypt) {
					tradeList.Add(express.Trade);
				}
			}

			// When web decryption is turned on, the decrypt dialog is shown only if it reports
			// trades to process. Afterwards this window is brought back to the front.
			if (Utility.DecryptDyTradeWithWeb) {
				DlgDyOrderDecrypt frm = new DlgDyOrderDecrypt(tradeList);
				if (DlgDyOrderDecrypt.TradeListSize > 0) {
					if (frm.ShowDialog(this).Equals(DialogResult.OK)) {
						Utility.SwitchToThisWindow(System.Diagnostics.Process.GetCurrentProcess());
					}
				}
			}

			// Always started, even with an empty list. Its completion handler cancels the wait
			// cursor and calls BindTrades, so the grid stays empty until it finishes.
			BackgroundWorker requestDecryptWorker = new BackgroundWorker();
			requestDecryptWorker.DoWork += new DoWorkEventHandler(requestDecryptWorker_DoWork);
			requestDecryptWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDecryptWorker_RunWorkerCompleted);
			requestDecryptWorker.RunWorkerAsync(tradeList);

			// Both run right away on the UI thread, in parallel with the decrypt worker. The
			// template list therefore fills independently of the grid.
			RequestTemplate();
			CheckKSPrinter();
		}
		
		/// <summary>
		/// Runs on a worker thread. Trades are grouped by seller nick so each platform helper is
		/// called once per shop with that shop's list. The completion handler matches trades by
		/// reference, so only changes written into these same Trade objects reach the grid.
		/// </summary>
		private void requestDecryptWorker_DoWork(object sender, DoWorkEventArgs e) {
			List<Trade> tradeList = e.Argument as List<Trade>;
			if (tradeList.Count > 0) {
				Dictionary<string, List<Trade>> groupByShops = new Dictionary<string,List<Trade>>();
				foreach (Trade trade in tradeList) {
					if (!groupByShops.ContainsKey(trade.SellerNick)) {
						groupByShops[trade.SellerNick] = new List<Trade>();
					}
					groupByShops[trade.SellerNick].Add(trade);
				}

				foreach (string sellerNick in groupByShops.Keys) {
					// DY: trades are decrypted here only when print decryption is on and the web
					// dialog is not in use.
					if (sellerNick.StartsWith("DY:") && Utility.DecryptDyTradePrint && !Utility.DecryptDyTradeWithWeb) {
						List<Trade> dyTradeList = groupByShops[sellerNick];
						DouYinUtil.DecryptTrades(ref dyTradeList);
					}

					if (sellerNick.StartsWith("HS:")) {
						List<Trade> hsTradeList = groupByShops[sellerNick];
						XiaoHongShuUtil.DecryptTrades(ref hsTradeList, "2");
					} else if (sellerNick.StartsWith("WX:")) {
						List<Trade> wxTradeList = groupByShops[sellerNick];
						WXUtil.DecryptTrades(ref wxTradeList);
					} else if (sellerNick.StartsWith("AL:")) {
						// AL: trades are decrypted only when the shop's session key is longer than
						// 10 characters; otherwise they stay masked.
						string sessionKey = Utility.GetSessionKey(sellerNick);
						if (sessionKey.Length > 10) {
							foreach (Trade trade in groupByShops[sellerNick]) {
								Trade decryptTrade = trade;
								AlibabaUtil.DecyrptRecevier(sessionKey, ref decryptTrade);
							}
						}
					}
				}
			}

			// The same list object is returned so the completion handler can compare each entry
			// with ExpressMessage.Trade by reference.
			e.Result = tradeList;
		}

		/// <summary>
		/// Copies decrypted receiver data into the matching orders, then fills the grid.
		/// </summary>
		private void requestDecryptWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			// The dialog may already be closed when the worker ends. Touching controls then would
			// fail.
			if (this.IsDisposed) return;

			List<Trade> tradeList = e.Result as List<Trade>;
			foreach (Trade trade in tradeList) {
				foreach (ExpressMessage express in ExpressList) {
					if (trade == express.Trade) {
						// Only trades whose mobile no longer contains "*" are treated as
						// decrypted. ReceiverFullAddress is rebuilt as province, city, town and
						// address joined by single spaces.
						if (trade.ReceiverMobile != null && !trade.ReceiverMobile.Contains("*")) {
							express.ReceiverMobile = trade.ReceiverMobile;
							express.ReceiverName = Utility.CleanEmoji(trade.ReceiverName);
							express.ReceiverAddress = Utility.CleanEmoji(Utility.OutputReceiverAddress(trade));
							express.ReceiverFullAddress = express.ReceiverProvince + " " + express.ReceiverCity + " " + express.ReceiverTown + " " + express.ReceiverAddress;
						}
					}
				}
			}

			// The wait started in Load ends here, just before the grid is filled, so the user
			// never sees an empty grid without the wait cursor.
			Utility.CancelWait(this);
			BindTrades();
		}

		/// <summary>
		/// Looks for a print-setting file named after the report file, with ".xml" replaced by
		/// CpCode, "_", OrganId and ".cnt". For example, report "a.xml", CpCode "X" and OrganId 7
		/// give "aX_7.cnt". If that is missing it tries "aX.cnt", and failing both it uses
		/// defaults.
		/// </summary>
		private void ImportPrintSetting() {
			string tempFile = KsServer.GetReportFile().Replace(".xml", KsServer.CpCode + "_" + Utility.Ticket.OrganId + ".cnt");
			string templateFile = System.Windows.Forms.Application.StartupPath + "/Reports/" + tempFile;
			if (System.IO.File.Exists(templateFile)) {
				templateSetting = CaiNiaoPrintSetting.ImportFrom(templateFile);
				return;
			}
			tempFile = KsServer.GetReportFile().Replace(".xml", KsServer.CpCode + ".cnt");
			templateFile = System.Windows.Forms.Application.StartupPath + "/Reports/" + tempFile;
			if (System.IO.File.Exists(templateFile)) {
				templateSetting = CaiNiaoPrintSetting.ImportFrom(templateFile);
				return;
			}
			templateSetting = new CaiNiaoPrintSetting();
		}

		/// <summary>
		/// Rebuilds every row from ExpressList and counts orders whose source platform differs, so
		/// the user can confirm before printing them on this carrier.
		/// </summary>
		private void BindTrades() {
			// Starts true and is cleared as soon as one order's TradeType is not "货到付款".
			allCODs = true;
			grdTrades.Rows.Clear();
			int aliCount = 0, pddCount = 0, dyCount = 0, hsCount = 0;
			foreach (ExpressMessage form in ExpressList) {
				int idx = grdTrades.Rows.Add(BuildListItem(form));
				grdTrades.Rows[idx].Tag = form;
				if (allCODs && !"货到付款".Equals(form.TradeType)) {
					allCODs = false;
				}
				if (form.Trade != null && form.Trade.SellerNick != null) {
					// A nick without ":" counts as the default platform. An AL: shop is counted by
					// its buyer nick prefix, and buyer nicks starting with "ks:" are not counted
					// at all.
					if (!form.Trade.SellerNick.Contains(":")) {
						aliCount++;
					} else if (form.Trade.SellerNick.StartsWith("AL:")) {
						if (form.Trade.BuyerNick.StartsWith("dy:")) {
							dyCount++;
						} else if (form.Trade.BuyerNick.StartsWith("pd:")) {
							pddCount++;
						} else if (!form.Trade.BuyerNick.StartsWith("ks:")) {
							if (form.Trade.BuyerNick.StartsWith("hs:")) {
								hsCount++;
							} else {
								aliCount++;
							}
						}
					} else if (form.Trade.SellerNick.StartsWith("PD:")) {
						pddCount++;
					} else if (form.Trade.SellerNick.StartsWith("DY:")) {
						dyCount++;
					} else if (form.Trade.SellerNick.StartsWith("HS:")) {
						hsCount++;
					}
				}
			}

			// Setting the header box raises chkHeader1_CheckedChanged, which writes "True" into
			// column 0 of every row.
			chkHeader1.Checked = true;
			grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
			// Attached only after the rows are filled, so adding them does not start package
			// lookups. From here on, every package change runs grdTrades_CellPackageClick.
			grdTrades.CellValueChanged += new DataGridViewCellEventHandler(grdTrades_CellValueChanged);

			// The prompt appears when default-platform, PDD or DY orders are present; XHS orders
			// alone do not trigger it. Each platform adds its count only if that platform's
			// factory returns an instance for this Code. For example, 3 default-platform orders
			// with a WlbBase instance give "发现3个淘系订单…".
			if (aliCount + pddCount + dyCount > 0) {
				int cnt = 0;
				string other = string.Empty;
				if (aliCount > 0 && WlbBase.CreateInstance(KsServer.Code) != null) {
					cnt += aliCount;
					other += "淘系/";
				}
				if (pddCount > 0 && Reports.PDD.PDDBase.CreateInstance(KsServer.Code) != null) {
					cnt += pddCount;
					other += "拼多多/";
				}
				if (dyCount > 0 && Reports.DY.DYBase.CreateInstance(KsServer.Code) != null) {
					cnt += dyCount;
					other += "抖店/";
				}
				if (hsCount > 0 && Reports.XHS.XHSBase.CreateInstance(KsServer.Code) != null) {
					cnt += hsCount;
					other += "小红书/";
				}
				// Removes the trailing "/" so "淘系/拼多多/" becomes "淘系/拼多多".
				if (other.EndsWith("/")) other = other.Remove(other.Length - 1);

				DlgQuestionS1 dlg = new DlgQuestionS1("发现" + cnt + "个" + other + "订单，是否继续打印快手面单？");
				dlg.BtnOneText = "继续打印";
				dlg.BtnTowText = "取消打印";
				DialogResult dr = dlg.ShowDialog(this);
				// Yes continues with printing. No closes the dialog. Any other result just returns
				// and leaves the dialog open.
				if (dr.Equals(DialogResult.Yes)) {
					return;
				} else {
					if (dr.Equals(DialogResult.No)) {
						DialogResult = DialogResult.Cancel;
					}
					return;
				}
			}
		}

		/// <summary>
		/// Values must follow the grid's column order. Column 0 gets "True" so the row starts
		/// checked, 2 is the waybill code, 4 the package, 5 the goods text and 18 the service
		/// placeholder. grdTrades_CellClick, grdTrades_CellValueChanged and CopyRows rely on these
		/// indices.
		/// </summary>
		private object[] BuildListItem(ExpressMessage form) {
			return new object[] { "True", "等待处理", form.ExpressCode,
				form.AllOrderIds, form.PackageId, form[wareExplainFormat], form.OrderNum, form.Weight,
				form.ReceiverName, form.ReceiverTel, form.ReceiverMobile, 
				form.ReceiverProvince, form.ReceiverCity, form.ReceiverTown, form.ReceiverAddress, form.ReceiverZipcode, 
				form.BuyerMessage, form.OrderNote, "(点击添加)", form.SenderName, form.SenderMobile
			};
		}

		/// <summary>
		/// Uses EditedFormattedValue so a check box the user is still editing counts with its new
		/// state. bool.Parse accepts the "True" and "False" strings that colId stores.
		/// </summary>
		private List<DataGridViewRow> GetCheckedRows(DataGridView grd) {
			List<DataGridViewRow> ret = new List<DataGridViewRow>();

			for (int i = 0; i < grd.Rows.Count; i++) {
				if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString())) {
					ret.Add(grd.Rows[i]);
				}
			}

			return ret;
		}

		/// <summary>
		/// Draws a 1-based row number in the row header, 12 pixels right and 5 down from the row's
		/// corner. For example, RowIndex 0 draws "1".
		/// </summary>
		private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e) {
			using (SolidBrush b = new SolidBrush(Color.Black)) {
				string strRowNumber = e.RowIndex.ToString();
				int id = 0;
				id = Convert.ToInt32(strRowNumber) + 1;
				strRowNumber = id.ToString();
				e.Graphics.DrawString(strRowNumber, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font,
					b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
			}
		}

		//处理 包裹号列的点击事件
		private void grdTrades_CellPackageClick(int rowIdx, int colIdx) {
			// Picking "自定义" opens the custom package dialog. A new id is inserted just before the
			// last item, so "自定义" always stays last in the list.
			if ("自定义".Equals(grdTrades.Rows[rowIdx].Cells[colIdx].Value)) {
				DlgPackageDefine dlg = new DlgPackageDefine();
				dlg.ApplyAll = packageApplyAll;
				if (dlg.ShowDialog(this).Equals(DialogResult.OK)) {
					string packageId = dlg.PackageId;
					if (!colPackageId.Items.Contains(packageId)) {
						colPackageId.Items.Insert(colPackageId.Items.Count - 1, packageId);
					}

					packageApplyAll = dlg.ApplyAll;
					// With "apply to all", every row gets the new package. Each row's waybill cell
					// then shows the cached code for its new key, or goes blank.
					if (dlg.ApplyAll) {
						for (int i = 0; i < grdTrades.Rows.Count; i++) {
							grdTrades.Rows[i].Cells[colIdx].Value = dlg.PackageId;
							string orderId = grdTrades.Rows[i].Cells["colOrderId"].Value.ToString();
							string key = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
							if (wlbWaybillCodeV2Result.ContainsKey(key)) {
								grdTrades.Rows[i].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
							} else {
								grdTrades.Rows[i].Cells["colMainNo"].Value = string.Empty;
							}
						}
					} else {
						grdTrades.Rows[rowIdx].Cells[colIdx].Value = dlg.PackageId;
						string orderId = grdTrades.Rows[rowIdx].Cells["colOrderId"].Value.ToString();
						string key = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
						if (wlbWaybillCodeV2Result.ContainsKey(key)) {
							grdTrades.Rows[rowIdx].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
						} else {
							grdTrades.Rows[rowIdx].Cells["colMainNo"].Value = string.Empty;
						}
					}
				} else {
					grdTrades.Rows[rowIdx].Cells[colIdx].Value = string.Empty;
					string orderId = grdTrades.Rows[rowIdx].Cells["colOrderId"].Value.ToString();
					string key = BuildWaybillKey(orderId, string.Empty);
					if (wlbWaybillCodeV2Result.ContainsKey(key)) {
						grdTrades.Rows[rowIdx].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
					} else {
						grdTrades.Rows[rowIdx].Cells["colMainNo"].Value = string.Empty;
					}
				}
				// Without this, the open combo editor would keep showing "自定义" instead of the
				// value just written into the cell.
				grdTrades.RefreshEdit();
			} else {
				// An ordinary package pick only refreshes the waybill cell from the cache. For
				// example, choosing "包裹2" on order 123 looks up "123|BG2".
				string orderId = grdTrades.Rows[rowIdx].Cells["colOrderId"].Value.ToString();
				string key = BuildWaybillKey(orderId, PackageIdFilter(grdTrades.Rows[rowIdx].Cells[colIdx].Value.ToString()));
				if (wlbWaybillCodeV2Result.ContainsKey(key)) {
					grdTrades.Rows[rowIdx].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
				} else {
					grdTrades.Rows[rowIdx].Cells["colMainNo"].Value = string.Empty;
				}
			}
		}

		/// <summary>
		/// Column 4 is colPackageId. grdTrades_CurrentCellDirtyStateChanged commits that column at
		/// once, so every pick in the combo reaches this handler right away.
		/// </summary>
		private void grdTrades_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			if (e.RowIndex < 0 || e.RowIndex >= this.grdTrades.Rows.Count) return;
			int colIdx = e.ColumnIndex;
			if (colIdx == 4) {
				grdTrades_CellPackageClick(e.RowIndex, e.ColumnIndex);
			}
		}

		private void LoadPublishBranchApplyList() {
		}

		/// <summary>
		/// Posts to the application's HTTP server asking for the list of valid branch applications.
		/// The platform number and this server's Code are sent as parameters, and the HTTP status
		/// is kept so the completion handler can check it.
		/// </summary>
		private void requestPublishBranchApplyListWorker_DoWork(object sender, DoWorkEventArgs e) {
			MyWebClient client = new MyWebClient();
			client.Encoding = Encoding.UTF8;

			NameValueCollection concurrent = new NameValueCollection();
			concurrent.Add("service", "RdsService");
			concurrent.Add("action", "GetPublishBranchApplyValidList");
			concurrent.Add("param1", "12");
			concurrent.Add("param2", KsServer.Code);

			ResponseResult result = new ResponseResult();
			result.Text = client.Post(Utility.GetHttpServerAddress(), concurrent);
			result.Status = client.StatusCode;
			client = null;
			e.Result = result;
		}

		/// <summary>
		/// Parses the application list only when the status is OK and the body is not an error
		/// object, then passes the list to BindPublishBranchApply.
		/// </summary>
		private void requestPublishBranchApplyListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if (this.IsDisposed) return;

			ResponseResult result = e.Result as ResponseResult;
			Utility.CancelWait(this);
			ResponseError error = null;
			if (result.Status.Equals(HttpStatusCode.OK)) {
				error = Utility.ParseError(result.Text);
				if (error == null) {
					List<PublishBranchApply> applyList = PublishBranchApply.ParseJSONArray(result.Text);
					Utility.WriteLine("applyList:" + applyList.Count);
					
					BindPublishBranchApply(applyList);
				}
			}
		}

		/// <summary>
		/// 绑定请求查询返回结果
		/// </summary>
		/// <param name="applyList"></param>
		private void BindPublishBranchApply(List<PublishBranchApply> applyList) {
		}

		#region creat

		/// <summary>
		/// 请求查询物流网点
		/// </summary>
		private void RequestWaybillSearch() {
			// Started from the constructor so branches load while the form opens. The result
			// arrives in wlbWaybillSearchWorker_RunWorkerCompleted.
			BackgroundWorker wlbWaybillSearchWorker;
			wlbWaybillSearchWorker = new BackgroundWorker();
			wlbWaybillSearchWorker.DoWork += new DoWorkEventHandler(wlbWaybillSearchWorker_DoWork);
			wlbWaybillSearchWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(wlbWaybillSearchWorker_RunWorkerCompleted);
			wlbWaybillSearchWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Returns the account list, or the error string when KuaiShouUtil reports one. A null list
		/// without an error leaves Result null, which the completion handler treats as "service not
		/// opened".
		/// </summary>
		private void wlbWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e) {
			string error = null;
			List<KuaiShouUtil.KsBranchAccount> accounts = KuaiShouUtil.RequestWaybillSubscribe(accessToken, KsServer.WpCode, out error);

			if (error == null) {
				e.Result = accounts;
			} else {
				e.Result = error;
			}
		}

		private void wlbWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if (this.IsDisposed) return;

			if (e.Result == null) {
				waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + KsServer.Name + "快手电子面单服务。";
			} else if (e.Result is List<KuaiShouUtil.KsBranchAccount>) {
				List<KuaiShouUtil.KsBranchAccount> accounts = e.Result as List<KuaiShouUtil.KsBranchAccount>;
				if (accounts != null && accounts.Count > 0) {
					cmbSite.Items.Clear();
					cmbSite.ValueMember = "BranchAddress";
					cmbSite.DisplayMember = "BranchAddress";
					cpType = accounts[0].CpType;
					foreach (KuaiShouUtil.KsBranchAccount account in accounts) {
						cmbSite.Items.Add(account);
					}

					if (UserSetting.DefaultELogisticsBranch.ContainsKey("K-" + KsServer.Code)) {
						SelectedWLSite(cmbSite, UserSetting.DefaultELogisticsBranch["K-" + KsServer.Code]);
					} else {
						SelectedWLSite(cmbSite, UserSetting.DefaultPddBranchCode);
					}
				} else {
					waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + KsServer.Name + "快手电子面单服务。";
				}
			} else {
				string msg = e.Result as string;
				waybillSearchError = "检测电子面单服务时出错：" + msg;
			}

			// Any branch lookup problem closes the dialog after the message, because nothing can
			// be created without a branch.
			if (!string.IsNullOrEmpty(waybillSearchError)) {
				MessageBox.Show(waybillSearchError);
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Selects the first branch whose BranchAddress equals value. When none matches it falls
		/// back to the first entry, so a non-empty list always ends up with a selection.
		/// </summary>
		private void SelectedWLSite(ComboBox cmb, string value) {
			for (int i = 0; i < cmb.Items.Count; i++) {
				KuaiShouUtil.KsBranchAccount account = cmb.Items[i] as KuaiShouUtil.KsBranchAccount;
				if (value.Equals(account.BranchAddress)) {
					cmb.SelectedIndex = i;
					return;
				}
			}
			cmb.SelectedIndex = 0;
		}

		/// <summary>
		/// 绑定服务类型列表
		/// </summary>
		private void BindProductType() {
			// Builds Option items from ServiceTypes. The preferred choice is the per-server
			// "K-PT-" setting, then the shared "K-PT" setting, then DefaultServiceType. It is
			// matched against Option.Value, and no match keeps the first item.
			pnlServiceType.Visible = true;
			List<Option> ls = new List<Option>();
			foreach (string key in KsServer.ServiceTypes.Keys) {
				ls.Add(new Option(key, KsServer.ServiceTypes[key]));
			}
			cmbServiceType.DisplayMember = "Text";
			cmbServiceType.ValueMember = "Value";
			// DataSource is assigned before SelectedIndex. Setting the index on an empty list
			// would throw.
			cmbServiceType.DataSource = ls;
			cmbServiceType.SelectedIndex = 0;

			string serviceType = KsServer.DefaultServiceType;
			if (UserSetting.ExpressTemplate.ContainsKey("K-PT-" + KsServer.Code)) {
				serviceType = UserSetting.ExpressTemplate["K-PT-" + KsServer.Code];
			} else if (UserSetting.ExpressTemplate.ContainsKey("K-PT")) {
				serviceType = UserSetting.ExpressTemplate["K-PT"];
			}
			if (serviceType != null) {
				for (int i = 0; i < cmbServiceType.Items.Count; i++) {
					if (((Option)cmbServiceType.Items[i]).Value.Equals(serviceType)) {
						cmbServiceType.SelectedIndex = i;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Unlike service types, the pay method has no built-in default. Only a value saved under
		/// "K-PM-" plus Code changes the first-item selection.
		/// </summary>
		private void BindPayMethod() {
			pnlPayMethod.Visible = true;
			List<Option> ls = new List<Option>();
			foreach (string key in KsServer.PayMethods.Keys) {
				ls.Add(new Option(key, KsServer.PayMethods[key]));
			}
			cmbPayMethod.DataSource = ls;
			cmbPayMethod.DisplayMember = "Text";
			cmbPayMethod.ValueMember = "Value";
			cmbPayMethod.SelectedIndex = 0;

			string payMethod = null;
			if (UserSetting.ExpressTemplate.ContainsKey("K-PM-" + KsServer.Code)) {
				payMethod = UserSetting.ExpressTemplate["K-PM-" + KsServer.Code];
				for (int i = 0; i < cmbPayMethod.Items.Count; i++) {
					if (((Option)cmbPayMethod.Items[i]).Value.Equals(payMethod)) {
						cmbPayMethod.SelectedIndex = i;
						break;
					}
				}
			}
		}

		/// <summary>
		/// 请求模板
		/// </summary>
		private void RequestTemplate() {
			// Started from Load. Results reach requestKsTemplateWorker_RunWorkerCompleted on the
			// UI thread.
			BackgroundWorker templateWorker;
			templateWorker = new BackgroundWorker();
			templateWorker.DoWork += new DoWorkEventHandler(requestKsTemplateWorker_DoWork);
			templateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestKsTemplateWorker_RunWorkerCompleted);
			templateWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Custom templates are requested only if the standard list came back, and they are placed
		/// before the standard ones. An error from either call makes Result null, so the template
		/// list stays empty.
		/// </summary>
		private void requestKsTemplateWorker_DoWork(object sender, DoWorkEventArgs e) {
			string error = null;
			List<KuaiShouUtil.KsTemplate> ret = new List<KuaiShouUtil.KsTemplate>();
			List<KuaiShouUtil.KsTemplate> myTemplates = KuaiShouUtil.RequestStandardTemplateList(accessTokenInit, KsServer.WpCode, out error);
			if (myTemplates != null) {
				List<KuaiShouUtil.KsTemplate> cusTemplates = KuaiShouUtil.RequestCustomTemplateList(accessTokenInit, KsServer.WpCode, out error);
				if (cusTemplates != null && cusTemplates.Count > 0) {
					ret.AddRange(cusTemplates);
				}
				ret.AddRange(myTemplates);
			}

			if (error == null) {
				e.Result = ret;
			} else {
				e.Result = null;
			}
		}

		/// <summary>
		/// Fills the template list. Then stdtemplateUrl is set to the first template with Type
		/// below 20, which create requests send.
		/// </summary>
		private void requestKsTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if (this.IsDisposed) return;

			List<KuaiShouUtil.KsTemplate> templates = e.Result as List<KuaiShouUtil.KsTemplate>;
			if (templates != null && templates.Count > 0) {
				cmbTemplate.Items.Clear();
				cmbTemplate.DisplayMember = "TemplateName";

				foreach (KuaiShouUtil.KsTemplate template in templates) {
					cmbTemplate.Items.Add(template);
					if (stdtemplateUrl == null && template.Type < 20) {
						stdtemplateUrl = template.TemplateUrl;
					}
				}

				// A last entry with no TemplateId. Selecting it opens the online designer in
				// cmbTemplate_SelectedIndexChanged, and btnPrint_Click refuses to print with the
				// last index.
				KuaiShouUtil.KsTemplate dummy = new KuaiShouUtil.KsTemplate();
				dummy.TemplateName = "[设计快手云模板]";
				dummy.Type = 40;
				cmbTemplate.Items.Add(dummy);

				// The saved template for "K-" plus Code is matched by id or name; otherwise the
				// first template is used. Setting SelectedIndex raises
				// cmbTemplate_SelectedIndexChanged, which may switch wareExplainFormat.
				if (UserSetting.ExpressTemplate.ContainsKey("K-" + KsServer.Code)) {
					int idx = SelectedTemplate(UserSetting.ExpressTemplate["K-" + KsServer.Code]);
					if (idx < 0) {
						cmbTemplate.SelectedIndex = 0;
					}
				} else {
					cmbTemplate.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Returns the index of the first template whose id or name equals templateId, or -1. The
		/// placeholder entry has no id, so it can match only by name.
		/// </summary>
		private int SelectedTemplate(string templateId) {
			for (int i = 0; i < cmbTemplate.Items.Count; i++) {
				KuaiShouUtil.KsTemplate tpl = cmbTemplate.Items[i] as KuaiShouUtil.KsTemplate;
				if (templateId.Equals(tpl.TemplateId) || templateId.Equals(tpl.TemplateName)) {
					cmbTemplate.SelectedIndex = i;
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// 验证表单
		/// </summary>
		/// <returns></returns>
		private bool checkData() {
			// Checks each checked row and reports only the first missing field per row, in the
			// order below. ErrorText shows as a red mark on the row header. The method returns
			// true only when no row failed.
			bool hasError = false;
			List<DataGridViewRow> rows = GetCheckedRows(this.grdTrades);
			for (int i = 0; i < rows.Count; i++) {
				if (IsEmptyCell(rows[i].Cells["colOrderId"])) {
					rows[i].ErrorText = "订单编号为空";
					hasError = true;
				} else if (IsEmptyCell(rows[i].Cells["colName"])) {
					rows[i].ErrorText = "收件人为空";
					hasError = true;
				} else if (IsEmptyCell(rows[i].Cells["colState"])) {
					rows[i].ErrorText = "省份/直辖市为空";
					hasError = true;
				} else if (IsEmptyCell(rows[i].Cells["colCity"])) {
					rows[i].ErrorText = "城市为空";
					hasError = true;
				} else if (IsEmptyCell(rows[i].Cells["colDistrict"])) {
					if (!IsEmptyCell(rows[i].Cells["colCity"])) {
						rows[i].Cells["colDistrict"].Value = "-";
					} else {
						rows[i].ErrorText = "城区/县为空";
						hasError = true;
					}
				} else if (IsEmptyCell(rows[i].Cells["colAddress"])) {
					rows[i].ErrorText = "街道地址为空";
					hasError = true;
				} else if (IsEmptyCell(rows[i].Cells["colPhone"]) && IsEmptyCell(rows[i].Cells["colMobile"])) {
					rows[i].ErrorText = "电话和手机号需提供一项";
					hasError = true;
				} else {
					ExpressMessage msg = rows[i].Tag as ExpressMessage;
					Trade trade = msg.Trade;
					
					// A mobile containing "**" is accepted only if Trade.Sid is encrypted data per
					// KuaiShouUtil.IsEncryptData, or the buyer nick starts with "ks:". Otherwise
					// the method returns false at once and later rows are not checked.
					if (!IsEmptyCell(rows[i].Cells["colMobile"]) && rows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0) {
						if (trade == null || trade.BuyerNick == null || (!KuaiShouUtil.IsEncryptData(trade.Sid) && !trade.BuyerNick.StartsWith("ks:"))) {
							rows[i].ErrorText = Utility.AlterEncryptError(trade);
							hasError = true;
							return !hasError;
						}
					}
				}
			}

			return !hasError;
		}

		/// <summary>
		/// Treats null and an empty string as empty. A cell holding only spaces counts as filled.
		/// </summary>
		private bool IsEmptyCell(DataGridViewCell cell) {
			return cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString());
		}

		/// <summary>
		/// Trims the text but keeps null as null. PushRowDataToForm therefore writes null for cells
		/// that were never filled.
		/// </summary>
		private string GetCellValue(DataGridViewCell cell) {
			if (cell.Value == null) return null;
			return cell.Value.ToString().Trim();
		}

		/// <summary>
		/// Turns the checked rows into create or update requests. Edits are written back into each
		/// form first. Forms are grouped by seller nick and sender name, mobile and phone, and each
		/// group is cut into batches of at most 10 create requests. For example, 23 rows with one
		/// sender and no codes give batches of 10, 10 and 3.
		/// </summary>
		private void OrderCreate() {
			List<DataGridViewRow> rows = GetCheckedRows(this.grdTrades);
			if (rows.Count <= 0) {
				MessageBox.Show("请先选择订单");
				return;
			}
			// A branch is required because its code, name and sender address go into every
			// request.
			KuaiShouUtil.KsBranchAccount account = this.cmbSite.SelectedItem as KuaiShouUtil.KsBranchAccount;
			if (account == null) {
				MessageBox.Show("请先选择物流网点");
				return;
			}

			Dictionary<string, List<ExpressMessage>> expressGroups = new Dictionary<string, List<ExpressMessage>>();
			for (int i = 0; i < rows.Count; i++) {
				ExpressMessage form = rows[i].Tag as ExpressMessage;
				string orderId = GetCellValue(rows[i].Cells["colOrderId"]);
				string expressCode = GetCellValue(rows[i].Cells["colMainNo"]);
				form.OrderId = orderId;
				form.ExpressCode = expressCode;
                form.PackageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));
				PushRowDataToForm(rows[i], form);

				// The trailing "-" and "-" separators keep values from running into each other. A
				// different sender always starts a new batch.
				string key = form.SellerNick + "-" + form.SenderName + "-" + form.SenderMobile + "-" + form.SenderTel + "-";
				if (!expressGroups.ContainsKey(key)) {
					expressGroups[key] = new List<ExpressMessage>();
				}
				expressGroups[key].Add(form);
			}

			List<JsonArray> jsonOrders = new List<JsonArray>();
			List<JsonObject> jsonOrders2 = new List<JsonObject>();
			
			foreach (string groupKey in expressGroups.Keys) {
				jsonOrders.Add(new JsonArray());
				
				foreach (ExpressMessage form in expressGroups[groupKey]) {
					string waybillCode = form.ExpressCode;
					string packageId = string.IsNullOrEmpty(form.PackageId) ? string.Empty : form.PackageId;
					JsonObject item = BuildRequestData(account, form);
					// With cpType above 1, a row that already has a code longer than 2 characters
					// is sent alone as an update request. All other rows are added to the current
					// create batch.
					if (waybillCode != null && waybillCode.Length > 2 && cpType > 1) {
						item.Put("waybillCode", waybillCode);
						jsonOrders2.Add(item);
					} else {
						JsonArray wl = jsonOrders[jsonOrders.Count - 1];
						if (wl.Count >= 10) {
							wl = new JsonArray();
							jsonOrders.Add(wl);
						}
						wl.Add(item);
					}
					// The record is cached under the same key as the request's requestId, which is
					// how the worker finds it again when a response arrives.
					string key = BuildWaybillKey(form.OrderId, packageId);
					WlbWaybillCodeV2 code = new WlbWaybillCodeV2();
					code.Branch = account.BranchCode;
					code.ProductType = GetProductTypeName();
					code.SellerNick = form.SellerNick;
					code.OrderId = form.OrderId;
					code.PackageId = packageId;
					code.CP = KsServer.CpCode;
					code.Province = form.ReceiverProvince;
					code.City = form.ReceiverCity;
					code.Town = form.ReceiverTown;
					code.Address = form.ReceiverAddress;
					code.Mobile = form.ReceiverMobile;
					if (string.IsNullOrEmpty(code.Mobile)) {
						code.Mobile = form.ReceiverTel;
					}
					code.Name = form.ReceiverName;
					if (!string.IsNullOrEmpty(form.Weight)) {
						code.Weight = Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim());
					}
					code.PrintConfig = form[wareExplainFormat].ToString();
					code.Memo = form.OrderNote;
					// BuildRequestData adds outPlatformOrderNo only for encrypted distribution
					// orders. Its value is kept in the memo, where requestPrintWorker_DoWork looks
					// for "加密分销". It is then removed from the request object, which is already in
					// a batch, so the sent request lacks it.
					if (item.Contains("outPlatformOrderNo")) {
						code.Memo += ",快手加密分销" + item["outPlatformOrderNo"];
						item.Remove("outPlatformOrderNo");
					}
					this.wlbWaybillCodeV2Result[key] = code;
				}
			}

			List<JsonObject> result = new List<JsonObject>();
			foreach (JsonArray jsonOrders3 in jsonOrders) {
				// A group's first array stays empty when all its rows became updates, so empty
				// batches are skipped.
				if (jsonOrders3.Count > 0) {
					JsonObject obj = new JsonObject();
					obj.Put("newRequest", jsonOrders3);
					result.Add(obj);
				}
				Utility.WriteLine("group " + result.Count + " new,order count=" + jsonOrders3.Count);
			}
			// Every update request becomes its own object. The worker handles update and create
			// objects in the order they appear in this list.
			foreach (JsonObject updateRequest in jsonOrders2) {
				JsonObject obj = new JsonObject();
				obj.Put("updateRequest", updateRequest);
				result.Add(obj);
				Utility.WriteLine("group " + result.Count + "update,waybillCode=" + updateRequest["waybillCode"]);
			}

			if (result.Count <= 0) {
				MessageBox.Show("没有可打印的订单数据");
				return;
			}

			Submit(result);
		}

		/// <summary>
		/// Builds one create request in the JSON shape KuaiShouUtil expects. requestId is the
		/// waybill key, so responses can be matched back to grid rows through FindRowByKey.
		/// </summary>
		private JsonObject BuildRequestData(KuaiShouUtil.KsBranchAccount account, ExpressMessage form) {
			string packageId = string.IsNullOrEmpty(form.PackageId) ? string.Empty : form.PackageId;
			JsonObject request = new JsonObject();
			request.Put("requestId", BuildWaybillKey(form.OrderId, packageId));
			// tradeOrderCode is the first id of the merged order list. For example, "11,22" gives
			// "11".
			request.Put("tradeOrderCode", BuildFullOrderIdList(form.AllOrderIds)[0]);
			request.Put("order_id", form.OrderId);
			request.Put("order_id_list", form.AllOrderIds);
			string shop_name = form.SellerNick;
			// Every nick starting with this prefix is reduced to the same shop name.
			if (shop_name.StartsWith("EX:微商打单助手(")) {
				shop_name = "EX:微商打单助手";
			}
			request.Put("shop_name", shop_name);
			request.Put("merchantCode", sellerId);
			// Drops the three-character prefix, "KS:" or "无店:", the only prefixes the constructor
			// and Load accept.
			request.Put("merchantName", sellerNick.Substring(3));
			// A "ks:" prefix on the branch code is stripped before sending.
			request.Put("netSiteCode", account.BranchCode.StartsWith("ks:") ? account.BranchCode.Substring(3) : account.BranchCode);
			request.Put("netSiteName", account.BranchName);
			request.Put("expressCompanyCode", KsServer.WpCode);

			request.Put("templateUrl", stdtemplateUrl);
			// payMethod is sent only for cpType 1 and is parsed as an integer from the selected
			// value.
			if (cpType == 1 && cmbPayMethod.SelectedValue != null) {
				string payMethod = cmbPayMethod.SelectedValue.ToString();
				if (!string.IsNullOrEmpty(payMethod)) {
					request.Put("payMethod", int.Parse(payMethod));
				}
			}

			// The extra JSON depends on the carrier code. For "SF" it carries the IsvClientCode
			// print option that btnCreate_Click requires.
			if ("EMS".Equals(KsServer.WpCode) || "POSTB".Equals(KsServer.WpCode) || "POST_DSBK".Equals(KsServer.WpCode)) {
				request.Put("extData", "{\"oneBillFeeType\":1}");
			} else if ("SF".Equals(KsServer.WpCode)) {
				request.Put("extData", "{\"isvClientCode\":\"" + KSBase.GetPrintOption("IsvClientCode") + "\"}");
			}

			string settleAccount = account.SettleAccount;
			if (!string.IsNullOrEmpty(settleAccount)) {
				request.Put("settleAccount", settleAccount);
			}

			//京东特殊参数。
			//格式是iso8601定义的字符串 例 “2020-12-29T20:30:00+0800” （2020年12月29号20点30分） 表示预约上门装车时间 
			if ("JD".Equals(KsServer.WpCode)) {
				// The reserve time is set 12 hours after AppCache.SystemTime.
				request.Put("reserveTime", Utility.ParseTimeStamp(AppCache.SystemTime.AddHours(12)));
			}

			//商家包裹号，快手系统默认包裹号是-1，且使用此包裹号面单溯源状态会缺失【派件揽件】环节；
			//商家使用-1以外的包裹号，可以获取2221+ 新版的全链路溯源，面单溯源状态展示更完整，包含【派件揽件】，快递员配送、揽件的超链状态。
			if (string.IsNullOrEmpty(packageId)) {
				request.Put("packageCode", "-1");
			} else {
				request.Put("packageCode", packageId);
			}

			JsonObject senderContract = new JsonObject();
			senderContract.Put("name", form.SenderName);
			senderContract.Put("mobile", form.SenderMobile);
			request.Put("senderContract", senderContract);

			JsonObject senderAddress = new JsonObject();
			senderAddress.Put("provinceName", account.Province);
			senderAddress.Put("cityName", account.City);
			senderAddress.Put("districtName", account.District);
			senderAddress.Put("streetName", account.Town);
			senderAddress.Put("detailAddress", account.Detail);
			request.Put("senderAddress", senderAddress);

			JsonObject receiverContract = new JsonObject();
			receiverContract.Put("name", form.ReceiverName);
			receiverContract.Put("mobile", form.ReceiverMobile);
			// The landline is sent only when there is no mobile.
			if (string.IsNullOrEmpty(form.ReceiverMobile)) {
				receiverContract.Put("telephone", form.ReceiverTel);
			}
			request.Put("receiverContract", receiverContract);

			JsonObject receiverAddress = new JsonObject();
			receiverAddress.Put("provinceName", form.ReceiverProvince);
			receiverAddress.Put("cityName", form.ReceiverCity);
			if (string.IsNullOrEmpty(form.ReceiverTown)) {
				// A single space is sent when the district is empty.
				receiverAddress.Put("districtName", " ");
			} else {
				receiverAddress.Put("districtName", form.ReceiverTown);
			}
			receiverAddress.Put("detailAddress", form.ReceiverAddress);
			request.Put("receiverAddress", receiverAddress);

			// Masked receiver values ("*") are replaced with the trade's ShopPick, Sid and
			// Snapshot fields when those are present. While a "[超享]" branch is active (extend
			// set), the masked originals are also sent as mask_name, mask_mobile and mask_address.
			if (form.Trade != null) {
				if (form.ReceiverName.Contains("*") && !string.IsNullOrEmpty(form.Trade.ShopPick)) {
					if (extend != null) {
						receiverContract.Put("mask_name", form.ReceiverName);
					}
					receiverContract.Put("name", form.Trade.ShopPick);
				}
				if (!string.IsNullOrEmpty(form.ReceiverMobile) && form.ReceiverMobile.Contains("*") && !string.IsNullOrEmpty(form.Trade.Sid)) {
					if (extend != null) {
						receiverContract.Put("mask_mobile", form.ReceiverMobile);
					}
					receiverContract.Put("mobile", form.Trade.Sid);
				}
				if (form.ReceiverAddress.Contains("*") && !string.IsNullOrEmpty(form.Trade.Snapshot)) {
					if (extend != null) {
						receiverAddress.Put("mask_address", form.ReceiverAddress);
					}
					receiverAddress.Put("detailAddress", form.Trade.Snapshot);
					string receiverStreet = form.Trade.ReceiverTown;
					if (!string.IsNullOrEmpty(receiverStreet)) {
						receiverAddress.Put("streetName", receiverStreet);
					}
				}
			}

			request.Put("totalPackageQuantity", 1);
			// The weight text is read with "KG" removed and multiplied by 1000. For example,
			// "1.5KG" gives 1500. Zero or negative results are not sent.
			if (!string.IsNullOrEmpty(form.Weight)) {
				long weight = (long)(Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim()) * 1000);
				if (weight > 0) {
					request.Put("totalPackageWeight", weight);
				}
			}

			JsonArray itemList = new JsonArray();
			// Each non-blank line of the goods text becomes one item with quantity 1, trimmed to
			// 64 characters, with at most 100 items. When there are none, a single "普通货品" item is
			// sent.
			string[] lines = form[wareExplainFormat].ToString().Split(new char[] { '\n' });
			foreach (string line in lines) {
				if (line.Trim().Length > 0) {
					JsonObject item = new JsonObject();
					string content = line.Trim();
					if (content.Length > 64) {
						content = content.Substring(0, 64);
					}
					item.Put("itemTitle", content);
					item.Put("itemQuantity", 1);
					itemList.Add(item);
					if (itemList.Count >= 100) {
						break;
					}
				}
			}
			if (itemList.Count <= 0) {
				JsonObject item = new JsonObject();
				item.Put("itemTitle", "普通货品");
				item.Put("itemQuantity", 1);
				itemList.Add(item);
			}
			request.Put("itemList", itemList);

			request.Put("tradeOrderRemark", form.SellerNick + "，订单：" + form.AllOrderIds);
			string orderChannel = "KUAI_SHOU";
			// A channel is derived from the nick prefix only for a single, non-merged order
			// (OrderId equals AllOrderIds) with a positive Tid. For example, "PD:shop" gives
			// "PIN_DUO_DUO". Merged or free orders get "OTHERS", and an empty nick keeps
			// "KUAI_SHOU".
			if (form.OrderId.Equals(form.AllOrderIds) && form.Trade != null && form.Trade.Tid > 0) {
				if (!string.IsNullOrEmpty(form.SellerNick)) {
					if (form.SellerNick.StartsWith("PD:")) {
						orderChannel = "PIN_DUO_DUO";
					} else if (form.SellerNick.StartsWith("JD:")) {
						orderChannel = "JD";
					} else if (form.SellerNick.StartsWith("DY:")) {
						orderChannel = "DOU_YIN";
					} else if (form.SellerNick.StartsWith("AL:")) {
						orderChannel = "1688";
					} else if (form.SellerNick.StartsWith("YZ:")) {
						orderChannel = "YOU_ZAN";
					} else if (form.SellerNick.StartsWith("ZH:")) {
						orderChannel = "ZHE_800";
					} else if (form.SellerNick.StartsWith("HS:")) {
						orderChannel = "XIAO_HONG_SHU";
					} else if (form.Trade != null && "KS".Equals(form.Trade.TradeFrom)) {
						orderChannel = "KUAI_SHOU";
					} else if (form.SellerNick.IndexOf(":") < 0) {
						orderChannel = "TB";
					} else {
						orderChannel = "OTHERS";
					}
				}
			} else {
				orderChannel = "OTHERS";
			}
			request.Put("orderChannel", orderChannel);
			
			// Sent only when the service-type panel is visible and has a selection.
			string productType = GetProductTypeCode();
			if (!string.IsNullOrEmpty(productType)) {
				request.Put("expressProductCode", productType);
			}

			// ExtendData comes from the service cell's Tag through PushRowDataToForm. Each of its
			// names becomes a code/value pair in expressServices.
			if (form.ExtendData != null && form.ExtendData is JsonObject) {
				JsonObject extendData = form.ExtendData as JsonObject;
				JsonArray services = new JsonArray();
				foreach (string name in extendData.Names) {
					JsonObject nameValue = new JsonObject();
					nameValue.Put("code", name);
					nameValue.Put("value", extendData[name].ToString());
					services.Add(nameValue);
				}
				request.Put("expressServices", services);
			}

			// For an AL: shop with a "ks:" buyer, the encrypted receiver in TradeAttr replaces
			// name, mobile and address, and the outside order number becomes tradeOrderCode with
			// channel "KUAI_SHOU". If the JSON cannot be read, the error is logged and the request
			// is kept as built.
			string extString = null;
			if (form.Trade != null && form.Trade.SellerNick != null && form.Trade.BuyerNick != null &&
				form.Trade.SellerNick.StartsWith("AL:") && form.Trade.BuyerNick.StartsWith("ks:") && !string.IsNullOrEmpty(form.Trade.TradeAttr)) {
				JsonObject trade = new JsonObject();
				try {
					trade.Import(new JsonTextReader(new System.IO.StringReader(form.Trade.TradeAttr)));
					if (trade.Contains("encryptOutOrderInfo")) {
						JsonObject encryptOutOrderInfo = trade["encryptOutOrderInfo"] as JsonObject;
						receiverContract.Put("name", encryptOutOrderInfo["encryptReceiverName"]);
						receiverContract.Put("mobile", encryptOutOrderInfo["encryptReceiverMobile"]);
						receiverAddress.Put("detailAddress", encryptOutOrderInfo["encryptReceiverAddress"]);
						extString = (string)encryptOutOrderInfo["outPlatformOrderNo"];

						request.Put("outPlatformOrderNo", extString);
						request.Put("tradeOrderCode", extString);
						request.Put("orderChannel", "KUAI_SHOU");
					}
				} catch (Exception ex) {
					Utility.WriteLine(ex.ToString());
				}
			}

			return request;
		}

		/// <summary>
		/// Turns the display names into the codes used in keys and packageCode. For example, "包裹3"
		/// becomes "BG3" and "换货1" becomes "HH1". A custom id without these words is kept as is,
		/// and an empty value gives "".
		/// </summary>
		private string PackageIdFilter(string pid) {
			if (string.IsNullOrEmpty(pid)) {
				return string.Empty;
			}
			return pid.Replace("包裹", "BG").Replace("换货", "HH").Replace("补发", "BF").Replace("其他", "QT");
		}

		/// <summary>
		/// The name stored on the saved record. "标准快递" is used when the service panel is hidden or
		/// has no selection.
		/// </summary>
		private string GetProductTypeName() {
			if (pnlServiceType.Visible && cmbServiceType.SelectedItem != null) {
				return ((Option)cmbServiceType.SelectedItem).Text;
            }
			return "标准快递";
		}

		/// <summary>
		/// Null means no expressProductCode is sent.
		/// </summary>
		private string GetProductTypeCode() {
			if (pnlServiceType.Visible && cmbServiceType.SelectedItem != null) {
                return ((Option)cmbServiceType.SelectedItem).Value;
			}
			return null;
		}

		/// <summary>
		/// 创建订单id字段
		/// </summary>
		/// <param name="orderIds">订单id多个用逗号分割</param>
		/// <returns></returns>
		public static string BuildFullOrderIds(string orderIds) {
			if (string.IsNullOrEmpty(orderIds)) {
				return "\"0\"";
			}
			string[] ids = orderIds.Split(new char[] { ',' });
			if (ids.Length > 1) {
				StringBuilder ret = new StringBuilder();
				foreach (string id in ids) {
					if (id.Trim().Length > 0) {
						if (ret.Length > 0) {
							ret.Append(",");
						}
						ret.Append("\"" + id + "\"");
					}
				}
				return ret.ToString();
			} else {
				return "\"" + ids[0] + "\"";
			}
		}
		/// <summary>
		/// Same splitting as BuildFullOrderIds, but returns a list. For example, ",5" gives ["5"],
		/// and empty input gives ["0"], so element 0 always exists.
		/// </summary>
		public static List<string> BuildFullOrderIdList(string orderIds) {
			List<string> ret = new List<string>();
			if (string.IsNullOrEmpty(orderIds)) {
				ret.Add("0");
				return ret;
			}
			string[] ids = orderIds.Split(new char[] { ',' });
			if (ids.Length > 1) {
				foreach (string id in ids) {
					if (id.Trim().Length > 0) {
						ret.Add(id);
					}
				}
				return ret;
			} else {
				ret.Add(ids[0]);
				return ret;
			}
		}

		#endregion

		#region Submit

		/// <summary>
		/// 提交
		/// </summary>
		/// <param name="orders"></param>
		private void Submit(List<JsonObject> orders) {
			// Calls CancelAsync on any earlier worker first. The progress bar range is 100 because
			// the worker reports percentages.
			if (requestWorker != null) {
				requestWorker.CancelAsync();
			}
			Utility.ShowProgressBar(this, 100, "正在准备...");

			requestWorker = new BackgroundWorker();
			requestWorker.WorkerSupportsCancellation = true;
			requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
			requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
			requestWorker.WorkerReportsProgress = true;
			requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);
			requestWorker.RunWorkerAsync(orders);
		}

        /// <summary>
        /// Sends each request object in order. The counter i advances once per object, so a batch
        /// of 10 creates moves the bar by one step. For example, with 4 objects the second reports
        /// 2*100/4 = 50.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<JsonObject> orders = e.Argument as List<JsonObject>;
            BackgroundWorker worker = sender as BackgroundWorker;
            List<WlbWaybillCodeV2> result = new List<WlbWaybillCodeV2>();
            int i = 1;

            AppCache.GetSystemSettingValue("DYInterceptAftersale", string.Empty);

            foreach (JsonObject obj in orders) {
                string waybillCode = null;
                bool tryForNew = true;
                // Updates are sent only when the saved record for this order and package has the
                // same code and the same CP. Otherwise, and on the "not found", "not updatable"
                // and "unsupported carrier" errors, the object is turned into a create request and
                // handled below.
                if (obj.Contains("updateRequest")) {
                    JsonObject reqDomain = obj["updateRequest"] as JsonObject;
                    waybillCode = reqDomain["waybillCode"].ToString();

                    string orderId = reqDomain["order_id"].ToString();
                    string packageCode = (string)reqDomain["packageCode"];
                    WlbWaybillCodeV2 code = WlbWaybillCodeV2Manager.FindCode(orderId, packageCode);
                    if (code == null || !waybillCode.Equals(code.WaybillCode) || !KsServer.CpCode.Equals(code.CP)) {
                        ParseToCreateReqDomain(obj);
                        tryForNew = true;
                    } else {
                        string reqId = reqDomain["requestId"].ToString();
                        string error2 = null;

                        JsonArray ja = KuaiShouUtil.WaybillUpdate(accessToken, reqDomain, extend, out error2);

                        if (error2 == null && ja != null && ja.Count > 0) {
                            waybillResponses[reqId] = ja.GetObject(0);

                            // The record exists because OrderCreate cached it under the same
                            // string that is the requestId.
                            WlbWaybillCodeV2 searchKey = wlbWaybillCodeV2Result[reqId];
                            searchKey.WaybillCode = waybillCode;
                            if (extend != null) {
                                searchKey.ApplyId = long.Parse(extend["ApplyId"].ToString());
                            }
                            result.Add(searchKey);
                            tryForNew = false;
                            worker.ReportProgress(i * 100 / orders.Count, new object[] { reqId, null, waybillCode });
                        } else if ("查询电子面单不存在".Equals(error2) || "当前状态的电子面单不允许更新".Equals(error2) ||
                            (error2 != null && error2.Contains("不支持的物流公司类型"))) {
                            ParseToCreateReqDomain(obj);
                            tryForNew = true;
                        } else {
                            worker.ReportProgress(i * 100 / orders.Count, new object[] { reqId, error2, waybillCode });
                            tryForNew = false;
                        }
                    }
                }
                // Handles a create batch. Each response entry is matched by its requestId. Success
                // takes the first element of data; failure uses baseResponse.message, falling back
                // to the entry's message.
                if (tryForNew) {
                    string error = null;
                    JsonArray wl = obj["newRequest"] as JsonArray;
                    JsonArray ja = KuaiShouUtil.WaybillCreate(accessToken,
                        wl, extend, out error);
                    if (error == null && ja != null && ja.Count > 0) {
                        for (int j = 0; j < ja.Count; j++) {
                            JsonObject entry = ja.GetObject(j);
                            string reqId = entry["requestId"].ToString();

                            if (entry.Contains("baseResponse")) {
                                JsonObject baseResponse = entry["baseResponse"] as JsonObject;
                                bool success = bool.Parse(baseResponse["success"].ToString());
                                if (success) {
                                    JsonArray data = entry["data"] as JsonArray;
                                    if (data.Count > 0) {
                                        JsonObject waybill = data.GetObject(0);
                                        waybillResponses[reqId] = waybill;

                                        waybillCode = Utility.GetStringValue(waybill["waybillCode"]);

                                        WlbWaybillCodeV2 searchKey = wlbWaybillCodeV2Result[reqId];
                                        searchKey.WaybillCode = waybillCode;
                                        if (extend != null) {
                                            searchKey.ApplyId = long.Parse(extend["ApplyId"].ToString());
                                        }
                                        result.Add(searchKey);
                                        worker.ReportProgress(i * 100 / orders.Count, new object[] { reqId, null, waybillCode });
                                    }
                                } else {
                                    string msg = (string)baseResponse["message"];
                                    if (string.IsNullOrEmpty(msg)) {
                                        msg = (string)entry["message"];
                                    }
                                    worker.ReportProgress(i * 100 / orders.Count, new object[] { reqId, msg, null });
                                }
                            }
                        }
                    } else if (error != null) {
                        for (int j = wl.Count - 1; j >= 0; j--) {
                            JsonObject item = wl.GetObject(j);
                            string reqId = item["requestId"].ToString();
                            worker.ReportProgress(i * 100 / orders.Count, new object[] { reqId, error, null });
                        }
                    }
                }
                i++;
            }
            // All successes are saved in one call after the loop. They are also traced when the
            // user has joined DY.
            if (result.Count > 0) {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(result);
                if (Utility.IsJoinInDY()) {
                    DouYinUtil.TraceBatchRecord(result, "PRINT");
                }
            }
            e.Result = true;
        }

        /// <summary>
        /// Removes waybillCode and wraps the update payload as a one-element newRequest array. The
        /// object is changed in place because the create branch reads obj["newRequest"].
        /// </summary>
        private static void ParseToCreateReqDomain(JsonObject reqDomain) {
            JsonObject updateRequest = reqDomain["updateRequest"] as JsonObject;
            JsonArray newRequest = new JsonArray();
            updateRequest.Remove("waybillCode");
            newRequest.Add(updateRequest);
            reqDomain.Put("newRequest", newRequest);
            reqDomain.Remove("updateRequest");
        }

		/// <summary>
		/// Splits "order|package" into its parts. Hashed keys contain no "|" and give a single
		/// part, which requestPrintWorker_DoWork treats as having no saved record.
		/// </summary>
		private static string[] ParseWaybillKey(string key) {
			return key.Split(new char[] { '|' });
		}

		/// <summary>
		/// Joins the trimmed order id and the filtered package with "|". For example, ("123 ",
		/// "BG2") gives "123|BG2" and an empty package gives "123|". Keys longer than 128
		/// characters are replaced by their MD5 over UTF-32 bytes.
		/// </summary>
		private static string BuildWaybillKey(string orderId, string packageId) {
			string ret = orderId.Trim() + "|" + packageId;
			if (ret.Length > 128) {
				ret = Utility.MD5Encode(ret, Encoding.UTF32);
			}
			return ret;
		}

		/// <summary>
		/// UserState is {key, error, waybillCode}. The row is found by recomputing each row's key,
		/// so a row whose order id or package changed since the request was built gets no update.
		/// </summary>
		private void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
			object[] result = e.UserState as object[];
			string orderNo = result[0] as string;
			string error = (string)result[1];
			string waybillCode = (string)result[2];

			DataGridViewRow row = FindRowByKey(orderNo);
			if (row != null) {
				if (error != null) {
					row.Cells["colResult"].Value = error;
					row.Cells["colResult"].Style.ForeColor = Color.Red;
				} else {
					row.Cells["colResult"].Value = "下单成功";
					row.Cells["colMainNo"].Value = waybillCode;
					row.Cells["colResult"].Style.ForeColor = Color.Blue;

					// On success the code is written to the form and to TradeStatusManager. That
					// is done for each id in BuyerMemo when it is set, otherwise for the trade's
					// own Tid. Trades that Utility.IsTBTrade accepts are also queued for a trace.
					if (!string.IsNullOrEmpty(waybillCode)) {
						row.Cells["colMainNo"].Value = waybillCode;
						if (row.Tag != null) {
							ExpressMessage form = row.Tag as ExpressMessage;
							form.ExpressCode = waybillCode;
							if (form.Trade != null && form.Trade.Tid > 0 && !string.IsNullOrEmpty(form.Trade.SellerNick)) {
								if (!string.IsNullOrEmpty(form.Trade.BuyerMemo)) {
									string[] orderNós = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
									foreach (string orderNo2 in orderNós) {
										long tid = long.Parse(orderNo2);
										if (TradeStatusManager.FindTrade(tid) <= 0) {
											TradeStatusManager.CreateTrade(form.Trade.SellerNick, tid, form.Trade.BuyerNick,
											form.Trade.Created, form.Trade.Modified);
										}
										TradeStatusManager.SaveExpressInfo(tid, KsServer.Code, waybillCode);
										if (Utility.IsTBTrade(form.Trade.SellerNick)) {
											Main.PushTBTradeTraceToQueue(tid.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
										}
										SuccessCount = 1;
									}
								} else {
									if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0) {
										TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick,
										form.Trade.Created, form.Trade.Modified);
									}
									TradeStatusManager.SaveExpressInfo(form.Trade.Tid, KsServer.Code, waybillCode);
									if (Utility.IsTBTrade(form.Trade.SellerNick)) {
										Main.PushTBTradeTraceToQueue(form.Trade.Tid.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
									}
									SuccessCount = 1;
								}
							}
						}
					}
				}
			}

			// ProgressPercentage is the percentage computed in the worker, out of 100.
			Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " %...");
		}

		/// <summary>
		/// After any run, whatever its outcome, the selected branch is saved as the default for
		/// "K-" plus Code, so the next dialog preselects it.
		/// </summary>
		private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if (this.IsDisposed) return;

			KuaiShouUtil.KsBranchAccount account = this.cmbSite.SelectedItem as KuaiShouUtil.KsBranchAccount;
			if (account != null) {
				UserSetting.DefaultELogisticsBranch["K-" + ksServer.Code] = account.BranchAddress;
				UserSetting.SaveSettingValue("DefaultELogisticsBranch", UserSetting.DefaultELogisticsBranchToString());
			}
			Utility.CancelProgressBar(this);
		}

		#endregion

		#region findrow

		/// <summary>
		/// Finds the first row with this order id and a package that gives packageId after
		/// PackageIdFilter.
		/// </summary>
		private DataGridViewRow FindRow(string orderNo, string packageId) {
			for (int i = 0; i < grdTrades.Rows.Count; i++) {
				if (grdTrades.Rows[i].Cells["colOrderId"].Value != null &&
					orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()) &&
                    packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"])))) {
					return grdTrades.Rows[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Recomputes each row's key from its current cells and returns the first match, or null.
		/// </summary>
		private DataGridViewRow FindRowByKey(string key) {
			for (int i = 0; i < grdTrades.Rows.Count; i++) {
				if (grdTrades.Rows[i].Cells["colOrderId"].Value != null) {
					string value = BuildWaybillKey(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim(),
                    PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"])));
					if (value.Equals(key)) {
						return grdTrades.Rows[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Used by the cancel flow. It matches the order id together with the code currently shown,
		/// so a row whose code cell changed is not found.
		/// </summary>
		private DataGridViewRow FindRowByCode(string orderNo, string waybillCode) {
			for (int i = 0; i < grdTrades.Rows.Count; i++) {
				if (grdTrades.Rows[i].Cells["colOrderId"].Value != null &&
					orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()) &&
					waybillCode.Equals(GetCellValue(grdTrades.Rows[i].Cells["colMainNo"]))) {
					return grdTrades.Rows[i];
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Checks before creating. With cpType above 1, rows without a code (null or 1 character at
		/// most) are counted against the branch balance. A zero balance blocks creation; a smaller
		/// balance asks first, for example Quantity 5 with 8 pending rows.
		/// </summary>
		private void btnCreate_Click(object sender, EventArgs e) {
			if (cmbSite.SelectedItem == null) {
				MessageBox.Show("请先选择物流网点");
                return;
			}
		    if (cpType > 1) {
                // 根据余额检查下单数量
                List<DataGridViewRow> rows = GetCheckedRows(this.grdTrades);
                int waitCount = 0;
                for (int i = 0; i < rows.Count; i++) {
                    if (rows[i].Cells["colOrderId"].Value != null) {
                        if (rows[i].Cells["colMainNo"].Value == null || 
                            rows[i].Cells["colMainNo"].Value.ToString().Length <= 1) {
                            waitCount++;
                        }
                    }
                }
		        KuaiShouUtil.KsBranchAccount account = this.cmbSite.SelectedItem as KuaiShouUtil.KsBranchAccount;
                if (account.Quantity <= 0 && waitCount > 0) {
                    MessageBox.Show("面单余额不足，请与该物流网点联系");
                    return;
                }
                if (account.Quantity < waitCount && !Utility.ShowQuestionDialog("面单余额不足" + waitCount + "单，是否继续生成电子面单？")) {
                    return;
                }
            } else if (cpType == 1){
                // For cpType 1 and CpCode "SF", a missing customer code opens the settings dialog
                // instead of creating.
                string code = KSBase.GetPrintOption("IsvClientCode");
                if ("SF".Equals(KsServer.CpCode) && string.IsNullOrEmpty(code)) {
                    MessageBox.Show(KsServer.Name + "需要先设置好顾客编码");
                    btnSetting_Click(btnCreate, e);
                    return;
                }
            }
            // After a create, the service type is saved as the server default, but only when there
            // was more than one to choose from.
            if (checkData()) {
				OrderCreate();
				if (pnlServiceType.Visible && cmbServiceType.Items.Count > 1 && cmbServiceType.SelectedItem != null) {
					ksServer.SetDefaultServiceType(((Option)cmbServiceType.SelectedItem).Value);
				}
            } else {
				MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

		/// <summary>
		/// Collects checked rows whose code is longer than 1 character. The dictionary is keyed by
		/// order id, so when several checked rows share an order, only the last row's code is kept.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e) {
			Dictionary<string, string> delSubscribe = new Dictionary<string, string>();

			List<DataGridViewRow> rows = GetCheckedRows(this.grdTrades);
			if (rows.Count <= 0) {
				MessageBox.Show("请先选择订单");
				return;
			}
			for (int i = 0; i < rows.Count; i++) {
				if (rows[i].Cells["colOrderId"].Value != null &&
					rows[i].Cells["colMainNo"].Value != null && rows[i].Cells["colMainNo"].Value.ToString().Trim().Length > 1) {
					string orderId = rows[i].Cells["colOrderId"].Value.ToString().Trim();
					delSubscribe[orderId] = rows[i].Cells["colMainNo"].Value.ToString().Trim();
				}
			}

			if (delSubscribe.Count <= 0) {
				MessageBox.Show("没有可取消的订单");
				return;
			}

			if (Utility.ShowConfirmDialog("确定取消这" + delSubscribe.Count + "个电子面单吗？")) {
				Cancel(delSubscribe);
			}
		}

		//cancel
		#region cancel
		private void Cancel(Dictionary<string, string> orders) {
			// The bar's maximum is the number of codes because the cancel worker reports a running
			// count, not a percentage.
			Utility.ShowProgressBar(this, orders.Count, "正在准备...");
			BackgroundWorker requestCancelWorker;
			requestCancelWorker = new BackgroundWorker();
			requestCancelWorker.WorkerSupportsCancellation = true;
			requestCancelWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
			requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
			requestCancelWorker.WorkerReportsProgress = true;
			requestCancelWorker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);
			requestCancelWorker.RunWorkerAsync(orders);
		}

		/// <summary>
		/// Cancels one code at a time. Codes that succeed are marked cancelled in one call after
		/// the loop.
		/// </summary>
		private void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e) {
			Dictionary<string, string> orders = e.Argument as Dictionary<string, string>;
			BackgroundWorker worker = sender as BackgroundWorker;
			List<string> delSubscribes = new List<string>();
			int i = 0;
			foreach (string orderNo in orders.Keys) {
				string waybillCode = orders[orderNo];
				string error = KuaiShouUtil.WaybillCancel(accessToken, KsServer.WpCode, waybillCode, extend);

				if (error == null) {
					delSubscribes.Add(waybillCode);
				}
				i++;
				worker.ReportProgress(i, new object[] { orderNo, waybillCode, error });
			}
			if (delSubscribes.Count > 0) {
				WlbWaybillCodeV2Manager.UpdateCanceled(KsServer.CpCode, delSubscribes);
			}
			e.Result = true;
		}

		/// <summary>
		/// UserState is {order id, code, error}. On success the row's code is cleared. Every cached
		/// response and record whose waybillCode is this code is removed, so btnPrint_Click cannot
		/// reuse them. "0" is saved as the express info for the trade ids.
		/// </summary>
		private void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
			object[] result = e.UserState as object[];
			string orderNo = result[0] as string;
			string waybillCode = result[1] as string;
			string error = result[2] as string;

			DataGridViewRow row = FindRowByCode(orderNo, waybillCode);
			if (row != null) {
				if (error != null) {
					row.Cells["colResult"].Value = error;
					row.Cells["colResult"].Style.ForeColor = Color.Red;
				} else {
					row.Cells["colResult"].Value = "取消成功";
					row.Cells["colMainNo"].Value = string.Empty;
					row.Cells["colResult"].Style.ForeColor = Color.Blue;

					List<string> keys = new List<string>();
					foreach (string orderId in waybillResponses.Keys) {
						if (waybillCode.Equals(Utility.GetStringValue(waybillResponses[orderId]["waybillCode"]))) {
							keys.Add(orderId);
						}
					}
					foreach (string key in keys) {
						waybillResponses.Remove(key);
						wlbWaybillCodeV2Result.Remove(key);
					}

					//remove express info
					string waybillNo = "0";
					if (row.Tag != null) {
						ExpressMessage form = row.Tag as ExpressMessage;
						form.ExpressCode = "0";
						if (form.Trade != null && form.Trade.Tid > 0 && !string.IsNullOrEmpty(form.Trade.SellerNick)) {
							if (!string.IsNullOrEmpty(form.Trade.BuyerMemo)) {
								string[] orderNós = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
								foreach (string orderNo2 in orderNós) {
									long tid = long.Parse(orderNo2);
									if (TradeStatusManager.FindTrade(tid) <= 0) {
										TradeStatusManager.CreateTrade(form.Trade.SellerNick, tid, form.Trade.BuyerNick,
										form.Trade.Created, form.Trade.Modified);
									}
									TradeStatusManager.SaveExpressInfo(tid, KsServer.Code, waybillNo);
									SuccessCount = 1;
								}
							} else {
								if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0) {
									TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick,
									form.Trade.Created, form.Trade.Modified);
								}
								TradeStatusManager.SaveExpressInfo(form.Trade.Tid, KsServer.Code, waybillNo);
								SuccessCount = 1;
							}
						}
					}
				}
			}

			// ProgressPercentage here holds the running count of processed codes.
			Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单中，已完成 " + e.ProgressPercentage + " 个...");
		}

		private void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if (this.IsDisposed) return;

			Utility.CancelProgressBar(this);
		}
		#endregion

		//print
		#region Print

		private void btnPreview_Click(object sender, EventArgs e) {
			// Preview is not offered, so this handler does not go on to btnPrint_Click.
			MessageBox.Show("快手电子面单暂时不支持预览");
		}
		/// <summary>
		/// Validates printer, template and branch, then prepares the checked rows. The last
		/// template entry is the designer placeholder and cannot be printed.
		/// </summary>
		private void btnPrint_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetCheckedRows(this.grdTrades);
			if (rows.Count <= 0) {
				MessageBox.Show("请先选择订单");
				return;
			}
			if (this.lstPrinter.SelectedIndex < 0) {
				MessageBox.Show("请选择打印机");
				return;
			}
			if (this.cmbTemplate.SelectedIndex < 0 || this.cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1) {
				MessageBox.Show("请选择打印模板");
				return;
			}
			KuaiShouUtil.KsBranchAccount account = this.cmbSite.SelectedItem as KuaiShouUtil.KsBranchAccount;
			if (account == null) {
				MessageBox.Show("请先选择物流网点");
				return;
			}

			Dictionary<string, ExpressMessage> orders = new Dictionary<string, ExpressMessage>();
			for (int i = 0; i < rows.Count; i++) {
				ExpressMessage form = rows[i].Tag as ExpressMessage;
				string orderId = GetCellValue(rows[i].Cells["colOrderId"]);
				string expressCode = GetCellValue(rows[i].Cells["colMainNo"]);
				form.OrderId = orderId;
				form.ExpressCode = expressCode;
				form.PackageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));
				PushRowDataToForm(rows[i], form);

				string codeKey = BuildWaybillKey(orderId, form.PackageId);
				// Rows without a real code (empty or 2 characters at most) are kept as null, and
				// the worker reports them as needing a waybill first.
				if (string.IsNullOrEmpty(expressCode) || expressCode.Length <= 2) {
					orders[codeKey] = null;
				} else {
					orders[codeKey] = form;
				}

				// A record created by OrderCreate in this session is kept as is. Only rows with no
				// cached record get one built from the grid.
				if (!this.wlbWaybillCodeV2Result.ContainsKey(codeKey)) {
					WlbWaybillCodeV2 code = new WlbWaybillCodeV2();
					code.WaybillCode = expressCode;
					code.Branch = account.BranchCode;
					code.ProductType = GetProductTypeName();
					code.SellerNick = form.SellerNick;
					code.OrderId = form.OrderId;
					code.PackageId = form.PackageId;
					code.CP = KsServer.CpCode;
					code.Province = form.ReceiverProvince;
					code.City = form.ReceiverCity;
					code.Town = form.ReceiverTown;
					code.Address = form.ReceiverAddress;
					code.Mobile = form.ReceiverMobile;
					if (string.IsNullOrEmpty(code.Mobile)) {
						code.Mobile = form.ReceiverTel;
					}
					code.Name = form.ReceiverName;
					if (!string.IsNullOrEmpty(form.Weight)) {
						code.Weight = Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim());
					}
					code.PrintConfig = form[wareExplainFormat].ToString();
					code.Memo = form.OrderNote;
					this.wlbWaybillCodeV2Result[codeKey] = code;
				}
			}

			// Preview is asked for confirmation above 100 waybills.
			if (sender == btnPreview) {
				if (orders.Count > 100) {
					if (!Utility.ShowConfirmDialog("预览过多面单可能导致电脑卡死，确定要预览吗" + orders.Count + "个面单吗？")) {
						return;
					}
				}
			}

			if (orders.Count > 0) {
				CheckPrint(orders, account, sender == btnPreview);
			} else {
				MessageBox.Show("打印失败，无有效订单");
			}
		}

		/// <summary>
		/// The bar's maximum is the number of orders. The worker receives orders, account and
		/// preview as one object array.
		/// </summary>
		private void CheckPrint(Dictionary<string, ExpressMessage> orders, KuaiShouUtil.KsBranchAccount account, bool preview) {
			Utility.ShowProgressBar(this, orders.Count, "正在准备...");
			BackgroundWorker requestPrintWorker;
			requestPrintWorker = new BackgroundWorker();
			requestPrintWorker.WorkerSupportsCancellation = true;
			requestPrintWorker.DoWork += new DoWorkEventHandler(requestPrintWorker_DoWork);
			requestPrintWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintWorker_RunWorkerCompleted);
			requestPrintWorker.WorkerReportsProgress = true;
			requestPrintWorker.ProgressChanged += new ProgressChangedEventHandler(requestPrintWorker_ProgressChanged);
			requestPrintWorker.RunWorkerAsync(new object[] { orders, account, preview });
		}

		/// <summary>
		/// Checks each key before printing. Keys with a response from this session are checked
		/// against the saved record. An encrypted distribution record whose order differs is
		/// dropped, and a printed record is reported as "PRINTED" but still printed. Other keys are
		/// checked against their saved record and then refreshed with an update call so fresh print
		/// data is stored.
		/// </summary>
		private void requestPrintWorker_DoWork(object sender, DoWorkEventArgs e) {
			object[] req = e.Argument as object[];
			Dictionary<string, ExpressMessage> orders = req[0] as Dictionary<string, ExpressMessage>;
			KuaiShouUtil.KsBranchAccount account = req[1] as KuaiShouUtil.KsBranchAccount;
			bool preview = (bool)req[2];
			BackgroundWorker worker = sender as BackgroundWorker;

			int i = 1;
			List<string> toQueryForms = new List<string>();
			List<string> badForms = new List<string>();
			foreach (string key in orders.Keys) {
				if (this.waybillResponses.ContainsKey(key)) {
					string waybillCode = orders[key].ExpressCode;
					WlbWaybillCodeV2 code = WlbWaybillCodeV2Manager.FindCodeByCode(KsServer.CpCode, waybillCode);
					if (code != null) {
						string[] codeKeys = ParseWaybillKey(key);
						string orderId = codeKeys[0];
						if (!code.OrderId.Equals(orderId) && code.Memo != null && code.Memo.Contains("加密分销")) {
							badForms.Add(key);
							worker.ReportProgress(0, new object[] { key, waybillCode, "分销重复下单，请选择包裹号再生成" });
						} else if (code.Printed > Utility.ParseDateTime("1970-01-01 00:00:00")) {
							worker.ReportProgress(0, new object[] { key, waybillCode, "PRINTED" });
						} else {
							worker.ReportProgress(0, new object[] { key, waybillCode, null });
						}
					} else {
						worker.ReportProgress(0, new object[] { key, waybillCode, null });
					}
				} else {
					if (orders[key] == null) {
						worker.ReportProgress(i++, new object[] { key, null, "请生成面单后再打印" });
					} else {
						toQueryForms.Add(key);
					}
				}
			}
			// Only the distribution conflicts are removed. Keys that failed other checks stay in
			// orders, but they have no response, so the completion handler skips them.
			foreach (string key in badForms) {
				orders.Remove(key);
			}

			List<ExpressMessage> nulls = new List<ExpressMessage>();
			foreach (string key in toQueryForms) {
				string waybillCode = orders[key].ExpressCode;
				string[] codeKeys = ParseWaybillKey(key);
				WlbWaybillCodeV2 code = null;
				if (codeKeys.Length == 2) {
					string orderId = codeKeys[0];
					code = WlbWaybillCodeV2Manager.FindCode(orderId, codeKeys[1]);
				}
				// Printing a code that was not created this session needs a saved record with the
				// same order and package, the same code and CP, and the same receiver name and
				// mobile, or landline when there is no mobile. Any difference is reported and the
				// key is skipped.
				if (code == null || !waybillCode.Equals(code.WaybillCode) || !KsServer.CpCode.Equals(code.CP)) {
					worker.ReportProgress(i++, new object[] { key, null, "请生成面单后再打印" });
					continue;
				} else if (!code.Name.Equals(orders[key].ReceiverName) || !code.Mobile.Equals(string.IsNullOrEmpty(orders[key].ReceiverMobile) ? orders[key].ReceiverTel : orders[key].ReceiverMobile)) {
					worker.ReportProgress(i++, new object[] { key, null, "收件信息已变，请重生成面单" });
					continue;
				}
				nulls.Add(orders[key]);
				this.wlbWaybillCodeV2Result[key] = code; 
			}

			if (nulls.Count > 0) {
				foreach (ExpressMessage form in nulls) {
					JsonObject item = BuildRequestData(account, form);
					string reqId = (string)item["requestId"];
					string waybillCode = form.ExpressCode;

					// Sending the existing code as an update fetches the signed print data again
					// without creating a new waybill.
					item.Put("waybillCode", waybillCode);
					string error = null;
					JsonArray ja = KuaiShouUtil.WaybillUpdate(accessToken, item, extend, out error);
					
					if (error == null) {
						if (ja != null && ja.Count > 0) {
							waybillResponses[reqId] = ja.GetObject(0);
                            WlbWaybillCodeV2 code = WlbWaybillCodeV2Manager.FindCodeByCode(KsServer.CpCode, waybillCode);
                            if (code != null && code.Printed > Utility.ParseDateTime("1970-01-01 00:00:00")) {
                                worker.ReportProgress(i++, new object[] { reqId, waybillCode, "PRINTED" });
                            } else {
                                worker.ReportProgress(i++, new object[] { reqId, waybillCode, null });
                            }
                        }
					} else {
						// Two known service errors are replaced with messages telling the user to
						// generate again.
						if ("当前状态的电子面单不允许更新".Equals(error)) {
							error = "面单已失效，请重新生成";
						} else if ("查询电子面单不存在".Equals(error)) {
							error = "请生成面单后再打印";
						}
						worker.ReportProgress(i++, new object[] { reqId, waybillCode, error });
					}
				}
			}

			// Returns the orders that were not dropped, plus the preview flag, for the completion
			// handler.
			e.Result = new object[] { orders, preview };
		}

		/// <summary>
		/// "PRINTED" is shown in orange as a repeat print, other errors in red, and successful
		/// checks in blue. Each updates the code cell when a code was sent.
		/// </summary>
		private void requestPrintWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
			object[] result = e.UserState as object[];

			string orderNo = result[0] as string;
			string waybillCode = result[1] as string;
			string error = result[2] as string;
			DataGridViewRow row = FindRowByKey(orderNo);
			if (row != null) {
				if (error != null) {
					if ("PRINTED".Equals(error)) {
						if (!string.IsNullOrEmpty(waybillCode)) {
							row.Cells["colMainNo"].Value = waybillCode;
						}
						row.Cells["colResult"].Value = "已校验，面单属重复打印";
						row.Cells["colResult"].Style.ForeColor = Color.Orange;
					} else {
						row.Cells["colResult"].Value = error;
						row.Cells["colResult"].Style.ForeColor = Color.Red;
					}
				} else {
					row.Cells["colResult"].Value = "打印校验成功";
					row.Cells["colResult"].Style.ForeColor = Color.Blue;
					if (!string.IsNullOrEmpty(waybillCode)) {
						row.Cells["colMainNo"].Value = waybillCode;
					}
				}
			}

			Utility.SetProgressBar(this, e.ProgressPercentage, "打印校验，已完成 " + e.ProgressPercentage + " 个...");
		}

		/// <summary>
		/// Builds one print form for each key that has both a response and a record. The order is
		/// cloned so print changes stay out of the grid's data. Weight gets "KG" appended when it
		/// lacks it, an empty Website is filled from the shop mail, and Extend7 to Extend10 hold
		/// the response's version, key, signature and printData. PageNo counts from 1.
		/// </summary>
		private void requestPrintWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if (this.IsDisposed) return;

			Utility.CancelProgressBar(this);
			object[] result = e.Result as object[];
			Dictionary<string, ExpressMessage> orders = result[0] as Dictionary<string, ExpressMessage>;
			bool preview = (bool)result[1];
			
			List<ExpressMessage> forms = new List<ExpressMessage>();
			int i = 1;
			foreach (string key in orders.Keys) {
				if (waybillResponses.ContainsKey(key)) {
					WlbWaybillCodeV2 code = null;
					if (this.wlbWaybillCodeV2Result.ContainsKey(key)) {
						code = this.wlbWaybillCodeV2Result[key];
					}
					if (code != null) {
						ExpressMessage form = orders[key].Clone();
						if (!form.Weight.ToUpper().Contains("KG")) {
							form.Weight = form.Weight + "KG";
						}

						ShopMail shopMail = AppCache.GetShopMail(form.SellerNick);
						if (shopMail != null && !string.IsNullOrEmpty(shopMail.Website.Trim()) && string.IsNullOrEmpty(form.Website)) {
							form.Website = shopMail.Website;
						}

						form = KsServer.ReBuildForm(form);
						form.Extend7 = KuaiShouUtil.GetStringValue(waybillResponses[key]["version"]);
						form.Extend8 = KuaiShouUtil.GetStringValue(waybillResponses[key]["key"]);
						form.Extend9 = KuaiShouUtil.GetStringValue(waybillResponses[key]["signature"]);
						form.Extend10 = KuaiShouUtil.GetStringValue(waybillResponses[key]["printData"]);
						form.PageNo = i.ToString();
						i++;
						forms.Add(form);
					}
				}
			}

			if (forms.Count <= 0) {
				MessageBox.Show("打印失败，无有效订单");
				return;
			}

			Print(forms, preview);
		}

		/// <summary>
		/// Copies every grid cell back into the form so edits are what gets sent or printed. The
		/// forepart and full addresses are rebuilt with single spaces. Sender name and mobile are
		/// overwritten only when their cells are not empty.
		/// </summary>
		private void PushRowDataToForm(DataGridViewRow row, ExpressMessage form) {
			form[wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);
			form.OrderNum = GetCellValue(row.Cells["colNum"]);
			form.Weight = GetCellValue(row.Cells["colWeight"]);
			form.ReceiverName = GetCellValue(row.Cells["colName"]);
			form.ReceiverMobile = GetCellValue(row.Cells["colMobile"]);
			form.ReceiverTel = GetCellValue(row.Cells["colPhone"]);
			form.ReceiverProvince = GetCellValue(row.Cells["colState"]);
			form.ReceiverCity = GetCellValue(row.Cells["colCity"]);
			form.ReceiverTown = GetCellValue(row.Cells["colDistrict"]);
			form.ReceiverAddress = GetCellValue(row.Cells["colAddress"]);
			form.ReceiverZipcode = GetCellValue(row.Cells["colZipcode"]);
			form.ReceiverForepartAdd = form.ReceiverProvince + ' ' + form.ReceiverCity + ' ' + form.ReceiverTown;
			form.ReceiverFullAddress = form.ReceiverProvince + ' ' + form.ReceiverCity + ' ' + form.ReceiverTown + ' ' + form.ReceiverAddress;
			form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
			form.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
			form.OrderNote = GetCellValue(row.Cells["colMemo"]);
			// Service settings come from the service cell's Tag only while that column is visible;
			// otherwise they are cleared.
			if (colService.Visible) {
				form.ExtendData = row.Cells["colService"].Tag;
			} else {
				form.ExtendData = null;
			}

			string tmp = GetCellValue(row.Cells["colSenderName"]);
			if (!string.IsNullOrEmpty(tmp)) {
				form.SenderName = tmp;
			}
			tmp = GetCellValue(row.Cells["colSenderMobil"]);
			if (!string.IsNullOrEmpty(tmp)) {
				form.SenderMobile = tmp;
			}
		}

		/// <summary>
		/// Shortens a merged id list to the first id plus "H" and the count. For example,
		/// "11,22,33" gives "11H3", "11" stays "11", and null or empty is returned as is.
		/// </summary>
		private string BuildSimpleOrderId(string orderIds) {
			if (string.IsNullOrEmpty(orderIds)) {
				return orderIds;
			}
			string[] orderIdList = orderIds.Split(',');
			if (orderIdList.Length > 1) {
				return orderIdList[0] + "H" + orderIdList.Length;
			} else {
				return orderIdList[0];
			}
		}

		/// <summary>
		/// Asks for confirmation when a batch of more than one waybill is printed within 5 hours of
		/// the last one and the repeat alert is on. The minutes are rounded up: 12.3 minutes gives
		/// "13分钟前…". A real print records the time, saves choices and logs the orders before
		/// sending.
		/// </summary>
		private void Print(List<ExpressMessage> ds, bool preview) {
			if (lstPrinter.SelectedIndex < 0) {
				Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
				return;
			}
			if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint) {
				TimeSpan sp = DateTime.Now - lastPrintAllTime;
				if (sp.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(sp.TotalMinutes) + "分钟前已点过打印，是否再次打印？")) {
					return;
				}
			}
			if (!preview) {
				lastPrintAllTime = DateTime.Now;
				UpdatePrintStatus(ds);
				if (Utility.IsJoinInKS()) {
					KuaiShouUtil.LogOrder(ds, QMTalkAction.PRINT_LOGO);
				}
				DouYinUtil.ReportOrderQuery(ds, "print_order_list", false);
			}

			PrintWithKsPrinter(ds, lstPrinter.SelectedItem.ToString(), preview);
		}

		/// <summary>
		/// Saves printer, template id, service type and pay method under this server's Code. It
		/// then makes sure a status record exists for each trade and for each other id in
		/// BuyerMemo, and queues notices for shops whose nick has no ":" after the first character.
		/// </summary>
		private void UpdatePrintStatus(List<ExpressMessage> ds) {
			//save printer
			UserSetting.ExpressTemplatePrinter["K-" + ksServer.Code] = lstPrinter.SelectedItem.ToString();
			UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

			KuaiShouUtil.KsTemplate template = cmbTemplate.SelectedItem as KuaiShouUtil.KsTemplate;
			UserSetting.ExpressTemplate["K-" + ksServer.Code] = template.TemplateId;
			UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());

			if (pnlServiceType.Visible && cmbServiceType.SelectedValue != null) {
				UserSetting.ExpressTemplate["K-PT-" + KsServer.Code] = cmbServiceType.SelectedValue.ToString();
				UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
			}
			if (pnlPayMethod.Visible && cmbPayMethod.SelectedValue != null) {
				UserSetting.ExpressTemplate["K-PM-" + KsServer.Code] = cmbPayMethod.SelectedValue.ToString();
				UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
			}

			WSHelper.UserSetting.LastPrintEPlatform = "KS:" + KsServer.CpCode;
			WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

			foreach (ExpressMessage msg in ds) {
				if (msg.Trade != null && msg.Trade.Tid > 0) {
					SetPrintedStatus(msg.Trade.Tid, msg);
					if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0) {
						string[] orderNos = msg.Trade.BuyerMemo.Split(new char[] { ',' });
						foreach (string orderNo in orderNos) {
							if (orderNo.Length > 0 && long.Parse(orderNo) != msg.Trade.Tid) {
								SetPrintedStatus(long.Parse(orderNo), msg);
							}
						}
					}
				}
			}

			//一次发多笔
			Dictionary<string, List<long>> plats = new Dictionary<string, List<long>>();
			foreach (ExpressMessage ss in ds) {
				Trade trade = ss.Trade;
				if (trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":") <= 0) {
					if (!plats.ContainsKey(trade.SellerNick)) {
						plats[trade.SellerNick] = new List<long>();
					}
					if (ss.Trade.BuyerMemo != null && ss.Trade.BuyerMemo.Length > 0) {
						string[] orderNos = ss.Trade.BuyerMemo.Split(new char[] { ',' });
						foreach (string orderNo in orderNos) {
							if (orderNo.Length > 0) plats[trade.SellerNick].Add(long.Parse(orderNo));
						}
					} else {
						plats[trade.SellerNick].Add(trade.Tid);
					}
				}
			}
			foreach (string platform in plats.Keys) {
				StringBuilder sb = new StringBuilder();
				foreach (long tid in plats[platform]) {
					if (sb.Length > 0) {
						sb.Append(";");
					}
					sb.Append(tid);
				}
				if (sb.Length > 0) {
					Main.PushTBTradeTraceToQueue(sb.ToString(),platform, "QIMEN_CP_NOTIFY");
				}
			}
		}

		/// <summary>
		/// Only makes sure a TradeStatusManager record exists for the id. Missing records are
		/// created from the message's trade.
		/// </summary>
		private static void SetPrintedStatus(long tradeId, ExpressMessage msg) {
			if (TradeStatusManager.FindTrade(tradeId) <= 0) {
				TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick,
				msg.Trade.Created, msg.Trade.Modified);
			}
		}
		#endregion

		#region 表格切换
		/// <summary>
		/// Writes the strings "True" and "False" because colId's TrueValue and FalseValue are
		/// strings, and GetCheckedRows parses them.
		/// </summary>
		private void chkHeader1_CheckedChanged(object sender, EventArgs e) {
			CheckBox chkHeader = sender as CheckBox;
			for (int i = 0; i < grdTrades.Rows.Count; i++) {
				grdTrades.Rows[i].Cells[0].Value = chkHeader.Checked.ToString();
			}
		}

		private void btnBack_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Column 5 opens the goods text editor. A changed text is written to OrderWareExplain and
		/// OrderWareExplain1 to 10, so whichever field wareExplainFormat names holds the edit.
		/// Column 18 opens the service editor.
		/// </summary>
		private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e) {
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0) {
				if (e.ColumnIndex == 5) {
					DlgWareExplainText frm = new DlgWareExplainText();
					frm.Title = "商品清单";
					string value = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
					frm.Content = value;
					if (frm.ShowDialog(this).Equals(DialogResult.OK)) {
						grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = frm.Content;
						if (!frm.Content.Equals(value)) {
							ExpressMessage form = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
							if (form != null) {
								for (int i = 0; i <= 10; i++) {
									if (i == 0) {
										form["OrderWareExplain"] = frm.Content;
									} else {
										form["OrderWareExplain" + i] = frm.Content;
									}
								}
							}
						}
					}
				} else if (e.ColumnIndex == 18) {
					if (cmbSite.SelectedItem == null) {
						MessageBox.Show("请先选择物流网点");
						return;
					}
					DlgWLBLogisticsService frm = new DlgWLBLogisticsService(KsServer.ServiceInfos,
					grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as JsonObject);
					frm.CpName = KsServer.Name;
					ExpressMessage form = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
					// The order payment is passed multiplied by 100. For example, "12.5" gives
					// 1250.
					frm.Money = Utility.ParseDouble(form.OrderPayment) * 100;
					frm.IsLogisticsService = false;
					if (frm.ShowDialog(this).Equals(DialogResult.OK)) {
						JsonObject obj = new JsonObject();
						obj.Put("data", frm.ServiceConfig);
						obj.Put("text", frm.ServiceText);
						string serviceText = string.IsNullOrEmpty(frm.ServiceText) ? "(点击添加)" : frm.ServiceText;
						// "Apply to all" saves the configuration under "KS:" plus Code and gives
						// every row the same service Tag and text.
						if (frm.ApplyToAllLine) {
							UserSetting.WLBLogisticsService["KS:" + KsServer.Code] = obj.ToString();
							UserSetting.SaveSettingValue("WLBLogisticsService", UserSetting.WLBLogisticsServiceToString());
							for (int i = 0; i < grdTrades.Rows.Count; i++) {
								grdTrades.Rows[i].Cells["colService"].Tag = frm.ServiceConfig;
								grdTrades.Rows[i].Cells["colService"].Value = serviceText;
							}
						} else {
							grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = serviceText;
							grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag = frm.ServiceConfig;
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Commits the check box (column 0) and the package combo (column 4) as soon as they
		/// change. CellValueChanged then fires at once and GetCheckedRows sees the current state.
		/// </summary>
		private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
			DataGridView grid = sender as DataGridView;
			if (grid.IsCurrentCellDirty) {//提交有改动的情况
				if (grid.CurrentCell.ColumnIndex == 0 || grid.CurrentCell.ColumnIndex == 4) {
					grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
				}
			}
		}
		/// <summary>
		/// A branch with no BranchCode opens the branch application dialog and then clears the
		/// selection, which raises this handler again with nothing selected. Otherwise it updates
		/// the balance label and sets the identity used for calls.
		/// </summary>
		private void cmbSite_SelectedIndexChanged(object sender, EventArgs e) {
			KuaiShouUtil.KsBranchAccount account = this.cmbSite.SelectedItem as KuaiShouUtil.KsBranchAccount;
			if (account != null) {
				if (string.IsNullOrEmpty(account.BranchCode)) {
					DlgPublishBranchApplyAdd frm = new DlgPublishBranchApplyAdd();
					frm.StartPosition = FormStartPosition.CenterParent;
					frm.Platform = 12;//快手
					frm.CpCode = KsServer.Code;
					frm.ShowDialog(this);

					cmbSite.SelectedItem = null;
				} else {
					if (cpType > 1) {
						this.labRemain.Text = "电子面单余额：" + account.Quantity + "单";
					} else {
						this.labRemain.Text = "电子面单余额：不限";
					}

					colService.Visible = false;

					// A "[超享]" branch supplies its own session key, shop name and an extend object
					// that is sent with every call. Any other branch restores the constructor's
					// identity and shows the service column if ServiceInfos is not empty.
					if (account.BranchAddress.StartsWith("[超享]")) {
						this.labRemain.Text = "电子面单余额：" + account.Quantity + "单";
						accessToken = account.SessionKey;
						sellerNick = account.ShopName;
						extend = new JsonObject();
						extend.Put("ApplyId", account.ApplyId);
						extend.Put("OrganId", Utility.Ticket.OrganId);
						extend.Put("ParentId", account.ParentId);
						extend.Put("ShareId", account.ShareId);
						extend.Put("ApplyId", account.ApplyId);
						extend.Put("CpCode", KsServer.Code);
						extend.Put("BranchCode", account.BranchCode);
						extend.Put("UserName", Utility.Ticket.UserName);
					} else {
						accessToken = accessTokenInit;
						sellerNick = sellerNickInit;
						extend = null;

						if (KsServer.ServiceInfos.Count > 0) {
							colService.Visible = true;
						} else {
							colService.Visible = false;
						}
					}
				}
			}
		}

		#region ks printer

		/// <summary>
		/// Offers the installer when the print component cannot be reached. Answering No closes the
		/// dialog.
		/// </summary>
		private void CheckKSPrinter() {
			KSPrinterManager.InitLibrary();
			if (KSPrinterManager.Connect()) {
				if (!KSPrinterManager.TestConnect()) {
					MessageBox.Show("无法连接打印服务，请检查快手打印组件是否已开启.");
				}
			} else {
				MessageBox.Show("检测失败，请先安装快手云打印服务.");
				DlgInstallKsPrint frm = new DlgInstallKsPrint();
				if (frm.ShowDialog(this).Equals(DialogResult.No)) {
					DialogResult = DialogResult.Cancel;
				}
			}
		}

		/// <summary>
		/// Builds and sends the print jobs. A template with Type below 20 is standard. Otherwise it
		/// is custom, and its parent's standard URL is looked up, since every document needs a
		/// standard URL.
		/// </summary>
		private void PrintWithKsPrinter(List<ExpressMessage> ds, string printer, bool preview) {
			KuaiShouUtil.KsTemplate ksTemplate = cmbTemplate.SelectedItem as KuaiShouUtil.KsTemplate;
			string stdTemplateUrl = null;
			string cusTemplateUrl = null;
			if (ksTemplate.Type < 20) {
				stdTemplateUrl = ksTemplate.TemplateUrl;
			} else {
				cusTemplateUrl = ksTemplate.TemplateUrl;
				stdTemplateUrl = FindStdTemplateUrl(ksTemplate.ParentId);
			}
			if (stdTemplateUrl == null) {
				MessageBox.Show(KsServer.Name + " 暂未开放使用(缺少标准模板)，敬请关注");
				return;
			}

			//拆分任务
			List<JsonObject> ret = new List<JsonObject>();
			// Splits the forms into jobs of CNPrintLimit each. For example, 45 forms with limit 20
			// give jobs of 20, 20 and 5.
			int splitCnt = UserSetting.CNPrintLimit;
			List<List<ExpressMessage>> splitFormList = new List<List<ExpressMessage>>();
			if (ds.Count <= splitCnt) {
				splitFormList.Add(ds);
			} else {
				for (int i = 0; i < ds.Count; ) {
					int maxSize = splitCnt;
					if (ds.Count - i < splitCnt) {
						maxSize = ds.Count - i;
					}
					List<ExpressMessage> sss = new List<ExpressMessage>();
					sss.AddRange(ds.GetRange(i, maxSize));
					splitFormList.Add(sss);
					i += splitCnt;
				}
			}

			int pageNo = 1;
			// The millisecond timestamp makes task ids differ between runs. Each id also carries
			// its document range, for example ":21-40".
			string sequences = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
			foreach (List<ExpressMessage> forms in splitFormList) {
				JsonObject jsonOrder = new JsonObject();
				jsonOrder.Put("cmd", "print");
				jsonOrder.Put("requestID", System.Guid.NewGuid().ToString("N"));
				jsonOrder.Put("verson", "1.0");

				JsonObject orderInfo = new JsonObject();
				jsonOrder.Put("task", orderInfo);
				orderInfo.Put("taskID", string.Format("{0}:{1}-{2}", sequences, pageNo, pageNo + forms.Count - 1));
				orderInfo.Put("printer", printer);
				orderInfo.Put("firstDocumentNumber", pageNo);
				orderInfo.Put("totalDocumentCount", ds.Count);

				JsonArray groups = new JsonArray();
				orderInfo.Put("documents", groups);

				List<string> pIds = new List<string>(); //登记的打印任务id
				List<string> tIds = new List<string>(); //登记的订单
				// Each document's ID is its waybill code. Its contents hold the signed standard
				// data, the sender as addData when local sender info is turned on, and a custom
				// block when a custom template is used.
				foreach (ExpressMessage form in forms) {
					JsonObject group = new JsonObject();
					group.Put("documentID", form.ExpressCode);
					pIds.Add(form.ExpressCode);

					if (form.Trade != null && form.Trade.Tid > 0) {
						tIds.Add(form.Trade.Tid.ToString());
						if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0) {
							string[] orderNos = form.Trade.BuyerMemo.Split(new char[] { ',' });
							foreach (string orderNo in orderNos) {
								if (orderNo.Length > 0 && long.Parse(orderNo) != form.Trade.Tid) {
									tIds.Add(orderNo);
								}
							}
						}
					}

					JsonArray contents = new JsonArray();
					JsonObject item = new JsonObject();
					item.Put("ver", form.Extend7);
					item.Put("key", form.Extend8);
					item.Put("signature", form.Extend9);
					item.Put("encryptedData", form.Extend10);
					item.Put("templateURL", stdTemplateUrl);

					if (UserSetting.UseLocalSenderInfoForCaiNiao) {
						JsonObject senderInfo = new JsonObject();
						JsonObject address = new JsonObject();
						JsonObject address2 = new JsonObject();
						address2.Put("countryCode", "CHN");
						address2.Put("provinceName", form.SenderProvince);
						address2.Put("cityName", form.SenderCity);
						address2.Put("districtName", form.SenderTown);
						address2.Put("detailAddress", form.SenderAddress);
						address.Put("address", address2);

						JsonObject contact = new JsonObject();
						contact.Put("name", form.SenderName);
						contact.Put("mobile", form.SenderMobile);
						address.Put("contact", contact);
						senderInfo.Put("senderInfo", address);
						item.Put("addData", senderInfo);
					}
					contents.Add(item);

					if (cusTemplateUrl != null) {
						JsonObject customContent = new JsonObject();
						JsonObject customData = new JsonObject();
						PushCustomPrintData(form, customData);

						customContent.Put("customData", customData);
						customContent.Put("templateURL", cusTemplateUrl);
						contents.Add(customContent);
					}

					group.Put("contents", contents);
					groups.Add(group);
					form.PageNo = pageNo.ToString();
					pageNo++;
				}
				ret.Add(jsonOrder);
				//发往cloudprint后，需要登记打印任务
				if (!preview && pIds.Count > 0) {
					KSPrinterManager.RegisterPrintTask(orderInfo["taskID"].ToString(), KsServer.CpCode, pIds, tIds);
					printTaskIdList.Add(orderInfo["taskID"].ToString());
				}
			}

			// Jobs are sent on a worker after a connection test. A failure here suggests
			// reinstalling the component and opens its download page.
			try {
				KSPrinterManager.InitLibrary();
				if (KSPrinterManager.TestConnect()) {
					Utility.ShowWait(this);

					BackgroundWorker requestPrintCainiaoWorker;
					requestPrintCainiaoWorker = new BackgroundWorker();
					requestPrintCainiaoWorker.DoWork += new DoWorkEventHandler(requestPrintCainiaoWorker_DoWork);
					requestPrintCainiaoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintCainiaoWorker_RunWorkerCompleted);
					requestPrintCainiaoWorker.RunWorkerAsync(ret);
				} else {
					MessageBox.Show("无法连接打印服务，请检查快手打印组件是否已开启.");
				}
			} catch (Exception) {
				MessageBox.Show("云打印连接器已损坏，请安装快手打印组件最新版.");
				Utility.OpenWebUrl("https://cloudprint.kwaixiaodian.com/rest/pc/scm/ebill/print/installer/download");
			}
		}

		/// <summary>
		/// Returns the URL of the first standard template whose id equals parentId. A parent of
		/// "local-1" accepts the first standard template.
		/// </summary>
		private string FindStdTemplateUrl(string parentId) {
			for (int i = 0; i < cmbTemplate.Items.Count; i++) {
				KuaiShouUtil.KsTemplate template = cmbTemplate.Items[i] as KuaiShouUtil.KsTemplate;
				if (template.Type < 20) {
					if (template.TemplateId.Equals(parentId) || parentId.Equals("local-1")) {
						return template.TemplateUrl;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Fills the fields a custom template can show. Goods text keeps its line breaks when
		/// OrderWareExplainBreak is set; otherwise it is trimmed, "\n" becomes " / " and "\r" is
		/// removed. For example, "A\r\nB" gives "A / B".
		/// </summary>
		private void PushCustomPrintData(ExpressMessage form, JsonObject customData) {
			customData.Put("shopName", form.SellerNick);
			customData.Put("orderId", string.IsNullOrEmpty(form.OriginalOrderId) ? form.OrderId : form.OriginalOrderId);
			customData.Put("remark", ClearNull(form.OrderNote));
			customData.Put("productInfo", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain : form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("productCount", form.OrderNum);

			//加入小结界面的所有宏
			customData.Put("OrderShop", ClearNull(form.OrderShop));
			customData.Put("OrderId", string.IsNullOrEmpty(form.OriginalOrderId) ? form.OrderId : form.OriginalOrderId);
			customData.Put("OrderNote", ClearNull(form.OrderNote));
			customData.Put("BuyerMessage", ClearNull(form.BuyerMessage));

			customData.Put("OrderWareExplain", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain : form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain1", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain1 : form.OrderWareExplain1.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain2", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain2 : form.OrderWareExplain2.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain3", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain3 : form.OrderWareExplain3.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain4", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain4 : form.OrderWareExplain4.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain5", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain5 : form.OrderWareExplain5.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain6", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain6 : form.OrderWareExplain6.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain7", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain7 : form.OrderWareExplain7.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain8", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain8 : form.OrderWareExplain8.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain9", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain9 : form.OrderWareExplain9.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain10", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain10 : form.OrderWareExplain10.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
			customData.Put("OrderWareExplain11", templateSetting.OrderWareExplainBreak ? form.OrderWareExplain11 : form.OrderWareExplain11.Trim().Replace("\n", " / ").Replace("\r", string.Empty));

			customData.Put("OrderNum", form.OrderNum);
			customData.Put("Weight", ClearNull(form.Weight));
			customData.Put("OrderNick", ClearNull(form.OrderNick));
			customData.Put("SellerNick", form.SellerNick);
			customData.Put("OrderMoney", form.OrderMoney);
			customData.Put("OrderPayment", form.OrderPayment);
			customData.Put("OrderPostFee", form.OrderPostFee);
			customData.Put("PageNo", form.PageNo);
			customData.Put("PayedDate", form.PayedDate);
			customData.Put("CurrDate", form.CurrDate);
			customData.Put("InvoiceName", ClearNull(form.InvoiceName));
			customData.Put("Website", ClearNull(form.Website));
			customData.Put("ReceiverName", form.ReceiverName);
			customData.Put("ReceiverFullAddress", form.ReceiverFullAddress);
			customData.Put("ReceiverTel", ClearNull(form.ReceiverTel));
			customData.Put("ReceiverMobile", ClearNull(form.ReceiverMobile));
			customData.Put("SenderName", ClearNull(form.SenderName));
			customData.Put("SenderFullAddress", ClearNull(form.SenderFullAddress));
			customData.Put("SenderTel", ClearNull(form.SenderTel));
			customData.Put("SenderMobile", ClearNull(form.SenderMobile));
			// The ticket's NickName is used, or UserName when the nick is empty.
			customData.Put("Master", ClearNull(string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName));
		}

		/// <summary>
		/// Turns null into an empty string so the JSON gets "" rather than a null value.
		/// </summary>
		private string ClearNull(string val) {
			if (val == null) {
				return string.Empty;
			} else {
				return val;
			}
		}
		
		/// <summary>
		/// Tries each job up to 3 times with 200 ms between attempts. A job that still fails is
		/// skipped and the next one is sent.
		/// </summary>
		private void requestPrintCainiaoWorker_DoWork(object sender, DoWorkEventArgs e) {
			List<JsonObject> jsonDatas = e.Argument as List<JsonObject>;
			foreach (JsonObject obj in jsonDatas) {
				for (int i = 0; i < 3; i++) {
					bool ret = KSPrinterManager.Send(obj.ToString());
					if (ret) {
						break;
					}
					Thread.Sleep(200);
				}
			}
		}

		private void requestPrintCainiaoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			Utility.CancelWait(this);
		}
		#endregion

		/// <summary>
		/// An entry without TemplateId is the designer placeholder: it opens the designer page and
		/// leaves that entry selected. A real template with a WareExplain setting switches the
		/// goods column to that field.
		/// </summary>
		private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e) {
			if (cmbTemplate.SelectedItem != null) {
				KuaiShouUtil.KsTemplate template = cmbTemplate.SelectedItem as KuaiShouUtil.KsTemplate;
				if (string.IsNullOrEmpty(template.TemplateId)) {
					Utility.OpenWebUrl("https://cloudprint.kwaixiaodian.com/page/fangzhou/customTemplate");
					MessageBox.Show("提醒：修改云模板后，请重启快手打印组件方使其生效.");
				} else {
					if (template.WareExplain != null) {
						wareExplainFormat = template.WareExplain;
						UpdateRowWareExplain();
					}
				}
			}
		}

		/// <summary>
		/// Shows the field named by wareExplainFormat for every row that has a form in its Tag.
		/// </summary>
		private void UpdateRowWareExplain() {
			for (int i = 0; i < grdTrades.Rows.Count; i++) {
				ExpressMessage form = grdTrades.Rows[i].Tag as ExpressMessage;
				if (form != null) {
					grdTrades.Rows[i].Cells["colExplain1"].Value = form[wareExplainFormat];
				}
			}
		}

		/// <summary>
		/// Opens the template settings with the current printer and template, then reloads
		/// templateSetting from disk so changes apply to this dialog.
		/// </summary>
		private void btnSetting_Click(object sender, EventArgs e) {
			if (this.lstPrinter.SelectedIndex < 0) {
				MessageBox.Show("请选择打印机");
				return;
			}
			if (this.cmbTemplate.SelectedItem == null) {
				MessageBox.Show("请选择打印模板");
				return;
			}
			KuaiShouUtil.KsTemplate template = cmbTemplate.SelectedItem as KuaiShouUtil.KsTemplate;
			templateSetting.TemplateName = template.TemplateName;

			DlgKsTemplateSetting frm = new DlgKsTemplateSetting();
			frm.CpCode = ksServer.CpCode;
			frm.CpName = ksServer.Name;
			frm.CpType = this.cpType;
			frm.TemplateSetting = templateSetting;
			frm.TemplateFile = ksServer.GetReportFile().Replace(".xml", ksServer.CpCode + ".cnt");
			frm.Printer = lstPrinter.SelectedItem.ToString();
			frm.ShowDialog(this);
			ImportPrintSetting();

			if (frm.HadDesignTemplate) {
				MessageBox.Show("提醒：新增或修改快手云模板后，请重启本打印窗口使其生效.");
			}
		}

		/// <summary>
		/// Shared by menuCopy2 to menuCopy20 and menuCopyMore. The count comes from the name
		/// suffix, so menuCopy7 gives 7, or from menuCopyMore's Tag. Each checked row is copied
		/// that many times, then btnCreate_Click runs for all checked rows.
		/// </summary>
		private void menuCopy2_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
			if (rows.Count <= 0) {
				MessageBox.Show("请先选择订单");
				return;
			}

			int n = 0;
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			if (menu.Name.Equals("menuCopyMore")) {
				n = int.Parse(menu.Tag as string);
			} else if (menu.Name.StartsWith("menuCopy")) {
				n = int.Parse(menu.Name.Substring(8));
			}
			if (n > 0) {
				for (int k = 0; k < rows.Count; k++) {
					ExpressMessage form = rows[k].Tag as ExpressMessage;
					PushRowDataToForm(rows[k], form);
					CopyRows(rows[k], n);
				}
				btnCreate_Click(sender, e);
			}
		}

		#region contextMenuStrip1
		/// <summary>
		/// The original row becomes "包裹1", and clones "包裹2" to "包裹n" are inserted directly below it
		/// with an empty code and the same service text and Tag. For example, n = 3 adds "包裹2" and
		/// "包裹3". The new rows start checked, and new package names go in before "自定义".
		/// </summary>
		private void CopyRows(DataGridViewRow row, int n) {
			// Setting this cell raises grdTrades_CellValueChanged, which refreshes the row's code
			// cell from the cache for key "…|BG1".
			row.Cells["colPackageId"].Value = "包裹1";

			ExpressMessage form = row.Tag as ExpressMessage;
			for (int i = 1; i < n; i++) {
				string packageId = "包裹" + (i + 1);
				if (!colPackageId.Items.Contains(packageId)) {
                    colPackageId.Items.Insert(colPackageId.Items.Count - 1, packageId);
				}
				ExpressMessage form2 = form.Clone();

				object[] item = BuildListItem(form2);
				item[2] = string.Empty;
				item[4] = packageId;
				item[18] = row.Cells["colService"].Value;

				int idx = row.Index + i;
				grdTrades.Rows.Insert(idx, item);
				grdTrades.Rows[idx].Tag = form2;
				grdTrades.Rows[idx].Cells["colService"].Tag = row.Cells["colService"].Tag;
			}
		}

		/// <summary>
		/// Asks for a count, 30 by default, and runs the copy only for values above 1. The count is
		/// passed through menuCopyMore's Tag.
		/// </summary>
		private void menuCopyMore_Click(object sender, EventArgs e) {
			DlgSetProductValue frm = new DlgSetProductValue();
			frm.Title = "打印多份";
			frm.FieldName = "份数";
			frm.Value = "30";
			frm.RegexMatch = @"int+";
			DialogResult dr = frm.ShowDialog(this);
			if (dr.Equals(DialogResult.OK)) {
				int n = Utility.ParseInt(frm.Value);
				if (n > 1) {
					menuCopyMore.Tag = n.ToString();
					menuCopy2_Click(menuCopyMore, e);
				}
			}
		}

		/// <summary>
		/// Deletes the rows of the selected cells, not the checked rows.
		/// </summary>
		private void menuDelRow_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			foreach (DataGridViewRow row in rows) {
				if (grdTrades.Rows.Contains(row) && !row.IsNewRow) {
					grdTrades.Rows.Remove(row);
				}
			}
		}

		/// <summary>
		/// Selects every cell. The check boxes change only through the header box or the other menu
		/// items.
		/// </summary>
		private void menuCheckAll_Click(object sender, EventArgs e) {
			grdTrades.SelectAll();
		}

		/// <summary>
		/// Ticks the rows that contain selected cells.
		/// </summary>
		private void menuInversion_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			for (int i = 0; i < rows.Count; i++) {
				rows[i].Cells[0].Value = true.ToString();
			}
		}

		/// <summary>
		/// Collects each row that has a selected cell once and sorts them by grid position, so
		/// copied text follows the grid order.
		/// </summary>
		private List<DataGridViewRow> GetSelectedRows() {
			List<DataGridViewRow> ret = new List<DataGridViewRow>();
			for (int i = 0; i < grdTrades.SelectedCells.Count; i++) {
				if (!ret.Contains(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex])) {
					ret.Add(grdTrades.Rows[grdTrades.SelectedCells[i].RowIndex]);
				}
			}
			ret.Sort(SelectedRowCompare);
			return ret;
		}

		private static int SelectedRowCompare(DataGridViewRow a, DataGridViewRow b) {
			return a.Index.CompareTo(b.Index);
		}

		private void menuUnCheck_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			for (int i = 0; i < rows.Count; i++) {
				rows[i].Cells[0].Value = false.ToString();
			}
		}

		/// <summary>
		/// Copies one line per selected row, with the server name and the waybill code. Clipboard
		/// access can throw ExternalException when another program holds the clipboard.
		/// </summary>
		private void menuCopyCode_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			if (rows.Count > 0) {
				StringBuilder sb = new StringBuilder();
				foreach (DataGridViewRow row in rows) {
					if (sb.Length > 0) {
						sb.AppendLine();
					}
					sb.Append(KsServer.Name + " " + row.Cells["colMainNo"].Value.ToString());
				}
				try {
					Clipboard.SetText(sb.ToString());
				} catch (ExternalException) {
					MessageBox.Show("复制失败，粘贴板操作被拦截");
				}
			}
		}

		private void menuCopyOrderId_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			if (rows.Count > 0) {
				StringBuilder sb = new StringBuilder();
				foreach (DataGridViewRow row in rows) {
					if (sb.Length > 0) {
						sb.AppendLine();
					}
					sb.Append(row.Cells["colOrderId"].Value.ToString());
				}
				try {
					Clipboard.SetText(sb.ToString());
				} catch (ExternalException) {
					MessageBox.Show("复制失败，粘贴板操作被拦截");
				}
			}
		}

		/// <summary>
		/// Same as menuCopyCode_Click with the receiver name added after a tab.
		/// </summary>
		private void menuCopyCodeAndName_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			if (rows.Count > 0) {
				StringBuilder sb = new StringBuilder();
				foreach (DataGridViewRow row in rows) {
					if (sb.Length > 0) {
						sb.AppendLine();
					}
					sb.Append(KsServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString());
				}
				try {
					Clipboard.SetText(sb.ToString());
				} catch (ExternalException) {
					MessageBox.Show("复制失败，粘贴板操作被拦截");
				}
			}
		}

		/// <summary>
		/// Adds name and then province and city, with no separator between province and city.
		/// </summary>
		private void menuCopyCodeNameArea_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			if (rows.Count > 0) {
				StringBuilder sb = new StringBuilder();
				foreach (DataGridViewRow row in rows) {
					if (sb.Length > 0) {
						sb.AppendLine();
					}
					sb.Append(KsServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString() + "\t" + row.Cells["colState"].Value.ToString() + row.Cells["colCity"].Value.ToString());
				}
				try {
					Clipboard.SetText(sb.ToString());
				} catch (ExternalException) {
					MessageBox.Show("复制失败，粘贴板操作被拦截");
				}
			}
		}

		/// <summary>
		/// Adds name and the goods text. Line breaks in the goods text become ";" so each row stays
		/// on one line.
		/// </summary>
		private void menuCopyCodeNameWare_Click(object sender, EventArgs e) {
			List<DataGridViewRow> rows = GetSelectedRows();
			if (rows.Count > 0) {
				StringBuilder sb = new StringBuilder();
				foreach (DataGridViewRow row in rows) {
					if (sb.Length > 0) {
						sb.AppendLine();
					}
					sb.Append(KsServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString() + "\t" + row.Cells["colExplain1"].Value.ToString().Replace("\n", ";").Replace("\r", string.Empty));
				}
				try {
					Clipboard.SetText(sb.ToString());
				} catch (ExternalException) {
					MessageBox.Show("复制失败，粘贴板操作被拦截");
				}
			}
		}
		#endregion

		/// <summary>
		/// Logs the bad cell value. Handling DataError keeps the grid from showing its default
		/// error dialog.
		/// </summary>
		private void grdTrades_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			DataGridView grid = sender as DataGridView;
			if (e.RowIndex >= 0) {
				Utility.WriteLine("grdTrades_DataError:" + grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
			}
		}

		private void DlgPrintKS_FormClosed(object sender, FormClosedEventArgs e) {
		}

		private void DlgPrintKS_Disposed(object sender, EventArgs e) {
		}
	}
}
