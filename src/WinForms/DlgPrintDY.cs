/*
 * Runs a modal dialog that turns a list of ExpressMessage records into DY electronic waybills. It
 * loads branches, templates and the printer list, mostly in background workers, and shows one
 * editable grid row per record. From there it creates, updates, cancels and prints waybills
 * through DouYinUtil and DYPrinterManager. Each grid row keeps its ExpressMessage in Tag, and
 * every remote result is matched back to its row by a tab-joined key of order id and filtered
 * package id. Creating a waybill fills wlbWaybillCodeV2Result and waybillResponses, and printing
 * needs both entries for a key plus a matching saved record. The selected branch decides which
 * access token and extend object later requests use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.Net;
using System.Drawing.Printing;
using System.IO;

using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.DY;
using Evmenia.DranoNo.Windows.Reports.KS;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;

using System.Threading;
using System.Management;

using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Jayrock.Json;
using System.Text.RegularExpressions;
using Evmenia.DranoNo.Windows.Reports.PDD;

namespace Evmenia.DranoNo.Windows.WinForms
{
public partial class DlgPrintDY : BasicForm
{
	/// <summary>
	/// Records passed in by the caller; BindTrades adds one grid row per entry, in order, and
	/// stores the entry in that row's Tag.
	/// </summary>
	private List<ExpressMessage> expressList = new List<ExpressMessage>();
	public List<ExpressMessage> ExpressList
	{
		get { return this.expressList; }
		set { this.expressList = value; }
	}

	/// <summary>
	/// Backing field for SuccessCount. The progress handlers only ever set it to 1, so it works as
	/// a flag that at least one trade status record was written.
	/// </summary>
	private int sendSareSuccess;

	/// <summary>
	/// Read by the caller after the dialog closes; 0 means no waybill creation or cancellation
	/// reached the trade status table.
	/// </summary>
	public int SuccessCount
	{
		get { return this.sendSareSuccess; }
		set { this.sendSareSuccess = value; }
	}

	/// <summary>
	/// Server description chosen by the caller. Its Code, CpCode and WpCode build the settings
	/// keys, the local record fields and the remote request fields.
	/// </summary>
	private DYBase dyServer;

	public DYBase DyServer
	{
		get { return dyServer; }
		set { dyServer = value; }
	}

	/// <summary>
	/// Print layout options loaded by ImportPrintSetting; PrintWithDyPrinter reads only
	/// OrderWareExplainBreak from it when building custom template data.
	/// </summary>
	public CaiNiaoPrintSetting templateSetting = new CaiNiaoPrintSetting();
	/// <summary>
	/// Key into the ExpressMessage indexer that picks which goods-list text the grid shows and
	/// sends. cmbTemplate_SelectedIndexChanged replaces it when a template names its own format.
	/// </summary>
	private string wareExplainFormat = "OrderWareExplain";
	/// <summary>
	/// Taken from the first branch the site search returns. Values above 1 switch on the quota
	/// display and the balance check in btnCreate_Click; 1 shows the balance as unlimited.
	/// </summary>
	private int cpType = 1;
	/// <summary>
	/// Account nick the requests run under. The constructor resolves it, and
	/// cmbSite_SelectedIndexChanged swaps it for the shop name of a shared branch.
	/// </summary>
	private string sellerNick;
	/// <summary>
	/// Token passed to every DouYinUtil call. It is replaced by a shared branch's Contact value
	/// while such a branch is selected.
	/// </summary>
	private string accessToken;
	/// <summary>
	/// Starts as "0" and is overwritten with the user id of the resolved session, or with the
	/// server's ShopId on the other-shop path.
	/// </summary>
	private string sellerId = "0";

	/// <summary>
	/// Local waybill records keyed by BuildWaybillKey. OrderCreate and btnPrint_Click fill them,
	/// the request workers complete them, and the print completion reads them to set sorting and
	/// site fields on each form.
	/// </summary>
	private Dictionary<string, WlbWaybillCodeV2> wlbWaybillCodeV2Result = new Dictionary<string, WlbWaybillCodeV2>();
	/// <summary>
	/// Raw remote responses per waybill key: create or update results, later extended with
	/// print_data and sign. Printing skips a key that has no entry here.
	/// </summary>
	private Dictionary<string, JsonObject> waybillResponses = new Dictionary<string, JsonObject>();
	/// <summary>
	/// Task ids registered with DYPrinterManager for non-preview print jobs.
	/// </summary>
	private List<string> printTaskIdList = new List<string>();
	/// <summary>
	/// Time of the last real print of more than one form. Print compares against it to ask before
	/// printing again within 5 hours.
	/// </summary>
	private DateTime lastPrintAllTime = DateTime.MinValue;
	/// <summary>
	/// Worker for the create/update run. Kept in a field so Submit can ask an earlier run to cancel
	/// before starting a new one.
	/// </summary>
	private BackgroundWorker requestWorker;
	/// <summary>
	/// Extra request payload for a shared ("[超享]") branch, built in cmbSite_SelectedIndexChanged.
	/// It is null for the account's own branches; when set, requests also carry masked receiver
	/// values and the saved records get its ApplyId.
	/// </summary>
	private JsonObject extend;

	/// <summary>
	/// The designer size is overridden before InitializeLastSize, which presumably restores a saved
	/// size. The seller nick is resolved in stages: an other-shop identity, then the first record's
	/// own "DY:" nick, then the main DY nick, then the main nick.
	/// </summary>
	public DlgPrintDY(DYBase pddServer, List<ExpressMessage> ds)
	{
		InitializeComponent();
		this.Width = 1009;
		this.Height = 600;
		InitializeLastSize();
		Disposed += DlgPrintDY_Disposed;

		this.DyServer = pddServer;
		this.Text = string.Format("{0}抖店电子面单", this.DyServer.Name);
		this.ExpressList = ds;
		// The printer list does not depend on the account, so it is filled before the nick is
		// resolved.
		this.bindPrinterList();
		// The service type panel appears only when the server declares service types;
		// BindProductType makes it visible and fills it.
		if (this.DyServer.ServiceTypes != null && this.DyServer.ServiceTypes.Count > 0)
		{
			this.BindProductType();
		}
		else
		{
			this.pnlServiceType.Visible = false;
		}

		// Under uniform identity an other-shop nick wins. Its no-shop token is used as is; without
		// one, the nick falls back to the main DY nick when no cached session exists for it.
		if (DyServer.UniformIdentity)
		{
			if (!string.IsNullOrEmpty(DyServer.UniformIdentityOtherShop))
			{
				sellerNick = DyServer.UniformIdentityOtherShop;
				sellerId = DyServer.ShopId.ToString();
				if (!string.IsNullOrEmpty(DyServer.NoShopAccessToken))
				{
					accessToken = DyServer.NoShopAccessToken;
				}
				else if (AppCache.FindTaobaoStatus(sellerNick) == null)
				{
					sellerNick = Utility.DyMainNick;
				}
			}
			else
			{
				sellerNick = Utility.DyMainNick;
			}
		}
		else if (ds.Count > 0 && ds[0].SellerNick.StartsWith("DY:"))
		{
			// The first record's seller nick is used only when it already carries the "DY:"
			// prefix, so every record is printed under that one account.
			sellerNick = ds[0].SellerNick;
		}
		else
		{
			sellerNick = Utility.DyMainNick;
		}
		// Last fallback, so sellerNick is never left empty for the StartsWith checks below and in
		// DlgPrintDY_Load.
		if (string.IsNullOrEmpty(sellerNick))
		{
			sellerNick = Utility.TaobaoMainNick;
		}
		// The cached session, when found, supplies both the user id and the token, replacing any
		// no-shop token set above.
		TaobaoStatus session = AppCache.FindTaobaoStatus(sellerNick);
		if (session != null)
		{
			sellerId = session.UserId.ToString();
			accessToken = session.SessionKey;
		}
		// A non-DY nick stops setup here. DlgPrintDY_Load then shows the "not configured" message
		// and cancels, so no branch search runs for it.
		if (!sellerNick.StartsWith("DY:"))
		{
			return;
		}
		// The resolved nick and token are kept so cmbSite_SelectedIndexChanged can restore them
		// when the user switches from a shared branch back to an own branch.
		sellerNickInit = sellerNick;
		accessTokenInit = accessToken;
		// Starts the background branch search; its completion fills cmbSite and may go on to load
		// shared branches.
		RequestWaybillSearch();

		// The service column stays hidden until an own branch with service options is selected.
		pnlCainiao.Visible = true;
		colService.Visible = false;
	}

	/// <summary>
	/// Lists the installed printers and preselects one. A per-server printer saved under "D-"+Code
	/// overrides the global default, which overrides the system default printer. A Win32Exception
	/// while enumerating is logged and reported without closing the dialog.
	/// </summary>
	private void bindPrinterList()
	{
		string selectedItem = UserSetting.DefaultPrinter;
		int i;
		// An empty saved default means none was chosen, so the system default printer name from a
		// fresh PrintDocument is used instead.
		if (selectedItem.Length <= 0)
		{
			PrintDocument pd = new PrintDocument();
			selectedItem = pd.PrinterSettings.PrinterName;
		}
		this.lstPrinter.Items.Clear();  //清空列表
		try
		{
			// Item index i matches the enumeration index because the list was just cleared and
			// items are added in the same order.
			for (i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
			{
				string printer = PrinterSettings.InstalledPrinters[i];
				this.lstPrinter.Items.Add(printer);
				if (printer.Equals(selectedItem))
				{
					this.lstPrinter.SelectedIndex = i;
				}
			}
			// Applied after the loop so the per-server choice replaces the default selection made
			// inside it.
			if (UserSetting.ExpressTemplatePrinter.ContainsKey("D-" + DyServer.Code))
			{
				this.SelectedPrinter(UserSetting.ExpressTemplatePrinter["D-" + DyServer.Code]);
			}
		}
		catch (Win32Exception e)
		{
			// The error is logged and shown, and the dialog stays open with whatever printers were
			// added before the failure.
			Utility.WriteLine(e.ToString());
			MessageBox.Show("没有可用打印机：" + e.Message);
		}
	}

	/// <summary>
	/// Selects the first list entry whose text equals printer exactly; with no match the current
	/// selection is left unchanged.
	/// </summary>
	private void SelectedPrinter(string printer)
	{
		for (int i = 0; i < this.lstPrinter.Items.Count; i++)
		{
			if (this.lstPrinter.Items[i].ToString().Equals(printer))
			{
				this.lstPrinter.SelectedIndex = i;
				return;
			}
		}
	}

	/// <summary>
	/// Runs after the constructor. It cancels for a non-DY nick or a missing server, then loads
	/// print settings and starts receiver decryption. RequestTemplate and CheckPDDPrinter run while
	/// decryption is still in progress; the grid itself is filled only when the decryption worker
	/// completes.
	/// </summary>
	private void DlgPrintDY_Load(object sender, EventArgs e)
	{
		// Setting DialogResult on a modal form closes it, so returning here ends the dialog with
		// Cancel.
		if (!sellerNick.StartsWith("DY:"))
		{
			MessageBox.Show("抱歉，" + sellerNick + " 未配置抖店面单");
			this.DialogResult = DialogResult.Cancel;
			return;
		}
		if (DyServer == null)
		{
			this.DialogResult = DialogResult.Cancel;
			return;
		}
		// Loaded before any printing so templateSetting holds the saved layout options.
		ImportPrintSetting();
		Utility.ShowWait(this, null);
		// Collects trades whose receiver mobile is still masked with "*" and whose seller prefix
		// has its own decryption helper in the worker below.
		List<Trade> needDecryptTrades = new List<Trade>();
		foreach (ExpressMessage form in ExpressList)
		{
			if (form.Trade == null || form.Trade.SellerNick == null)
			{
				continue;
			}
			// An "AL:" trade whose buyer nick starts with "dy:" is not queued; OrderCreate later
			// reads its encrypted receiver data from TradeAttr instead.
			bool isNeed = false;
			if (!string.IsNullOrEmpty(form.Trade.ReceiverMobile) && form.Trade.ReceiverMobile.Contains("*"))
			{
				if (form.Trade.SellerNick.StartsWith("KS:"))
				{
					isNeed = true;
				}
				else if (form.Trade.SellerNick.StartsWith("HS:"))
				{
					isNeed = true;
				}
				else if (form.Trade.SellerNick.StartsWith("WX:") && !string.IsNullOrEmpty(form.Trade.ReceiverMobile) && form.Trade.ReceiverMobile.Contains("*"))
				{
					isNeed = true;
				}
				else if (form.Trade.SellerNick.StartsWith("AL:") && !(form.Trade.BuyerNick.StartsWith("dy:")))
				{
					isNeed = true;
				}
			}

			if (isNeed)
			{
				needDecryptTrades.Add(form.Trade);
			}
		}
		// 后台处理联网逻辑
		BackgroundWorker requestDecryptWorker = new BackgroundWorker();
		// The worker always runs, even with an empty list, because its completion handler is what
		// calls BindTrades.
		requestDecryptWorker.DoWork += new DoWorkEventHandler(requestDecryptWorker_DoWork);
		requestDecryptWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDecryptWorker_RunWorkerCompleted);
		requestDecryptWorker.RunWorkerAsync(needDecryptTrades);

		// The template list and the printer check do not wait for decryption.
		this.RequestTemplate();
		this.CheckPDDPrinter();
	}

	/// <summary>
	/// Runs off the UI thread. Trades are grouped by exact seller nick so each shop's trades are
	/// decrypted in one call with that helper. The trades are updated in place, and the same list
	/// object is handed back as the result.
	/// </summary>
	void requestDecryptWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		List<Trade> list = e.Argument as List<Trade>;
		if (list.Count > 0)
		{
			// Keys are full seller nicks, so two shops with the same prefix get separate batches.
			Dictionary<string, List<Trade>> platform2trades = new Dictionary<string, List<Trade>>();
			foreach (Trade trade in list)
			{
				if (!platform2trades.ContainsKey(trade.SellerNick))
				{
					platform2trades[trade.SellerNick] = new List<Trade>();
				}
				platform2trades[trade.SellerNick].Add(trade);
			}

			foreach (string platform in platform2trades.Keys)
			{
				if (platform.StartsWith("KS:"))
				{
					List<Trade> platformList = platform2trades[platform];
					KuaiShouUtil.DecryptTrades(ref platformList);
				}
				else if (platform.StartsWith("HS:"))
				{
					List<Trade> platformList = platform2trades[platform];
					XiaoHongShuUtil.DecryptTrades(ref platformList, "2");
				}
				else if (platform.StartsWith("WX:"))
				{
					List<Trade> platformList = platform2trades[platform];
					WXUtil.DecryptTrades(ref platformList);
				}
				else if (platform.StartsWith("AL:"))
				{
					// "AL:" trades are decrypted one by one, and only when the returned session
					// key is longer than 10 characters; otherwise they stay masked.
					string sessionKey = Utility.GetSessionKey(platform);
					if (sessionKey.Length > 10)
					{
						foreach (Trade trade in platform2trades[platform])
						{
							// A copy of the loop variable, because a foreach variable cannot be
							// passed by ref.
							var tmp = trade;
							AlibabaUtil.DecyrptRecevier(sessionKey, ref tmp);
						}
					}
				}
			}
		}
		// Set on every path, including the empty one, so the completion handler always gets a
		// list.
		e.Result = list;
	}
	/// <summary>
	/// Copies decrypted receiver data from each trade onto its ExpressMessage, then removes the
	/// wait overlay and fills the grid.
	/// </summary>
	void requestDecryptWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		// The dialog may have closed while the worker ran; touching its controls afterwards would
		// fail.
		if (this.IsDisposed) return;

		// Same list object the DoWork handler received, now holding decrypted values.
		List<Trade> list = e.Result as List<Trade>;
		foreach (Trade trade in list)
		{
			foreach (ExpressMessage form in ExpressList)
			{
				// Matching is by reference, so only the message that owns this trade instance is
				// updated, and only when the mobile has no "*" left.
				if (trade == form.Trade && trade.ReceiverMobile != null && !trade.ReceiverMobile.Contains("*"))
				{
					// 更新物流信息中的信息
					form.ReceiverMobile = trade.ReceiverMobile;
					// Emoji are stripped from the name and address before they reach the grid and
					// the waybill request.
					form.ReceiverName = Utility.CleanEmoji(trade.ReceiverName);
					form.ReceiverAddress = Utility.CleanEmoji(Utility.OutputReceiverAddress(trade));
					// The full address is rebuilt from the form's own province, city and town plus
					// the new street address.
					form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
				}
			}
		}

		// BindTrades runs last so the grid shows the decrypted values.
		Utility.CancelWait(this);
		// 显示界面
		BindTrades();

	}

	/// <summary>
	/// Picks the ".cnt" settings file next to the report file. For a report named "a.xml", CpCode
	/// "X" and organ id 7, it first tries "aX_7.cnt", then "aX.cnt", and finally falls back to
	/// default settings.
	/// </summary>
	private void ImportPrintSetting()
	{
		// The organization-specific file name is tried first, so one organization's layout
		// overrides the shared one.
		string templateFile = dyServer.GetReportFile().Replace(".xml", dyServer.CpCode + "_" + Utility.Ticket.OrganId + ".cnt");
		string filepath = Application.StartupPath + "/Reports/" + templateFile;

		if (File.Exists(filepath))
		{
			this.templateSetting = CaiNiaoPrintSetting.ImportFrom(filepath);
		}
		else
		{
			// The fallback name has no organ id; btnSetting_Click hands this same name to the
			// settings dialog.
			templateFile = dyServer.GetReportFile().Replace(".xml", dyServer.CpCode + ".cnt");
			filepath = Application.StartupPath + "/Reports/" + templateFile;
			if (File.Exists(filepath))
			{
				this.templateSetting = CaiNiaoPrintSetting.ImportFrom(filepath);
			}
			else
			{
				// With no file at all, defaults are used so templateSetting is never null.
				this.templateSetting = new CaiNiaoPrintSetting();
			}
		}
	}

	/// <summary>
	/// 在表格中显示结果
	/// </summary>
	private void BindTrades()
	{
		// Refills the grid from ExpressList, counts records from platforms that have their own
		// waybill services, and asks whether to go on printing DY waybills for them. allCODs ends
		// up true only when every record's TradeType is "货到付款".
		this.allCODs = true;
		// Clearing the rows makes this safe to call again without duplicating them.
		this.grdTrades.Rows.Clear();
		int taobaos = 0;
		int pdds = 0;
		int kss = 0;
		int xhs = 0;
		int index;
		foreach (ExpressMessage form in this.ExpressList)
		{
			// BuildListItem may rewrite the message's mobile, name and address before the row is
			// added.
			index = this.grdTrades.Rows.Add(this.BuildListItem(form));
			this.grdTrades.Rows[index].Tag = form;
			// Once one record is not cash on delivery, the flag stays false for the rest of the
			// loop.
			if (allCODs && !"货到付款".Equals(form.TradeType))
			{
				allCODs = false;
			}
			if (form.Trade == null || form.Trade.SellerNick == null)
			{
				continue;
			}
			// A nick without ":" is counted in the first group; "PD:", "KS:" and "HS:" nicks go to
			// their own counters.
			if (!form.Trade.SellerNick.Contains(":"))
			{
				taobaos++;
			}
			else if (form.Trade.SellerNick.StartsWith("AL:"))
			{
				// For "AL:" trades the buyer nick prefix decides the group; "dy:" buyers are not
				// counted at all, since they are printed as DY orders.
				if (!form.Trade.BuyerNick.StartsWith("dy:"))
				{
					if (form.Trade.BuyerNick.StartsWith("pd:"))
					{
						pdds++;
					}
					else if (form.Trade.BuyerNick.StartsWith("ks:"))
					{
						kss++;
					}
					else if (form.Trade.BuyerNick.StartsWith("hs:"))
					{
						xhs++;
					}
					else
					{
						taobaos++;
					}
				}
			}
			else if (form.Trade.SellerNick.StartsWith("PD:"))
			{
				pdds++;
			}
			else if (form.Trade.SellerNick.StartsWith("KS:"))
			{
				kss++;
			}
			else if (form.Trade.SellerNick.StartsWith("HS:"))
			{
				xhs++;
			}
		}
		// Setting the header box fires chkHeader1_CheckedChanged, which writes "True" into every
		// row's check cell.
		this.chkHeader1.Checked = true;
		this.grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
		// Subscribed only after the rows are filled, so the initial values do not run the package
		// handler. A second call to BindTrades would subscribe it again.
		grdTrades.CellValueChanged += new DataGridViewCellEventHandler(grdTrades_CellValueChanged);

		// Only the first three counters open the question. Records counted in xhs alone do not,
		// though they are included in the message when another counter triggers it.
		if (taobaos + pdds + kss > 0)
		{
			int supports = 0;
			string supportsInfo = string.Empty;
			if (taobaos > 0)
			{
				// A platform is counted as supported only when its own base class has an instance
				// for this server code.
				if (WlbBase.CreateInstance(DyServer.Code) != null)
				{
					supports += taobaos;
					supportsInfo += "淘系/";
				}
			}
			if (pdds > 0)
			{
				if (PDDBase.CreateInstance(DyServer.Code) != null)
				{
					supports += pdds;
					supportsInfo += "拼多多/";
				}
			}
			if (kss > 0)
			{
				if (KSBase.CreateInstance(DyServer.Code) != null)
				{
					supports += kss;
					supportsInfo += "快手/";
				}
			}
			if (xhs > 0)
			{
				if (XHSBase.CreateInstance(DyServer.Code) != null)
				{
					supports += xhs;
					supportsInfo += "小红书/";
				}
			}
			// Drops the trailing "/", so "淘系/拼多多/" is shown as "淘系/拼多多".
			if (supportsInfo.EndsWith("/")) supportsInfo = supportsInfo.Remove(supportsInfo.Length - 1);
			DlgQuestionS1 dlg = new DlgQuestionS1("发现" + supports + "个" + supportsInfo + "订单，是否继续打印抖店面单？");
			dlg.BtnOneText = "继续打印";
			dlg.BtnTowText = "取消打印";
			DialogResult result = dlg.ShowDialog(this);
			// Yes keeps the dialog open for printing, No closes it with Cancel, and any other
			// result leaves it open as well.
			if (result.Equals(DialogResult.Yes))
			{
				return;
			}
			if (result.Equals(DialogResult.No))
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}
	}

	/// <summary>
	/// Returns the 21 cell values in the same order as the grid columns. Index 0 is the check state
	/// "True", 4 the package id, 5 the goods list read through wareExplainFormat, and 18 the
	/// service placeholder "(点击添加)". CopyRows relies on these positions.
	/// </summary>
	private object[] BuildListItem(ExpressMessage form)
	{
		// Runs before the values are read so the grid shows the split mobile and extension.
		DlgPrintDY.CleanupVirtualMobile(form);

		return new object[] {"True", "等待处理", form.ExpressCode,
				form.AllOrderIds, form.PackageId, form[this.wareExplainFormat], form.OrderNum, form.Weight,
				form.ReceiverName, form.ReceiverTel, form.ReceiverMobile, form.ReceiverProvince, form.ReceiverCity,
				form.ReceiverTown, form.ReceiverAddress, form.ReceiverZipcode, form.BuyerMessage,
				form.OrderNote, "(点击添加)", form.SenderName, form.SenderMobile};
	}

	/// <summary>
	/// Splits a virtual mobile with an extension into the plain mobile and a "[nnnn]" suffix on
	/// name and address. For "12345678901-0042", the mobile becomes "12345678901", and "[0042]" is
	/// appended to the name and the address unless they already end with it.
	/// </summary>
	private static void CleanupVirtualMobile(ExpressMessage form)
	{
		if (form.ReceiverMobile != null)
		{
			Regex regex = null;

			// A separator past index 10 means at least eleven characters come before it, the
			// length the pattern requires for the mobile part.
			if (form.ReceiverMobile.IndexOf("-") > 10)
			{
				regex = new Regex(@"^(1\d{10})-(\d{4})$");
			}
			else if (form.ReceiverMobile.IndexOf("[") > 10)
			{
				regex = new Regex(@"^(1\d{10})\[(\d{4})\]$");
			}

			if (regex != null)
			{
				// Values that fail the full pattern, such as a longer extension, are left as they
				// are.
				Match match = regex.Match(form.ReceiverMobile);
				if (match.Success)
				{
					string rmobile = match.Groups[1].Value;
					string ext = "[" + match.Groups[2].Value + "]";

					form.ReceiverMobile = rmobile;
					// The EndsWith checks keep repeated calls from appending the suffix twice.
					if (!form.ReceiverName.EndsWith(ext))
					{
						form.ReceiverName += ext;
					}
					if (!form.ReceiverAddress.EndsWith(ext))
					{
						form.ReceiverAddress += ext;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the rows whose first cell reads as checked, in grid order.
	/// </summary>
	private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
	{
		List<DataGridViewRow> list = new List<DataGridViewRow>();
		for (int i = 0; i < grd.Rows.Count; i++)
		{
			// EditedFormattedValue includes a check box change that is still being edited; the
			// cell holds the strings "True" or "False", which bool.Parse accepts.
			if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
			{
				list.Add(grd.Rows[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Draws the 1-based row number in the row header, offset 12 px right and 5 px down from the
	/// row's top-left corner. For the first row (index 0) it draws "1".
	/// </summary>
	private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
	{
		using (SolidBrush b = new SolidBrush(Color.Black))
		{
			string RowIndex = e.RowIndex.ToString();
			int order = 0;
			order = System.Convert.ToInt32(RowIndex) + 1;
			string mystr = order.ToString();

			// The row style font may be null, so the grid's default cell font is used in that
			// case.
			e.Graphics.DrawString(mystr, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, (float)(e.RowBounds.Location.X + 12), (float)(e.RowBounds.Location.Y + 5));
		}
	}

	/// <summary>
	/// Handles edits of the package id column. After any change the waybill number cell is
	/// refreshed from wlbWaybillCodeV2Result for the new order/package key, or blanked when no
	/// record exists for that key. Choosing "自定义" opens a dialog for a free package id.
	/// </summary>
	private void grdTrades_CellValueChanged(object sender, DataGridViewCellEventArgs e)
	{
		// The event can report the header row (-1) or an index outside the current rows; both are
		// ignored.
		if (e.RowIndex < 0 || e.RowIndex >= grdTrades.Rows.Count) return;
		int columnIndex = e.ColumnIndex;
		// Column 4 is colPackageId; all other columns are ignored here.
		if (columnIndex != 4) return;

		string pid = grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
		string orderId = grdTrades.Rows[e.RowIndex].Cells["colOrderId"].Value.ToString();
		// "自定义" is the last combo item and is never stored as a real package id; the branches
		// below replace it.
		if ("自定义".Equals(pid))
		{
			DlgPackageDefine dlg = new DlgPackageDefine();
			// The dialog starts with the "apply to all" choice the user made last time.
			dlg.ApplyAll = this.packageApplyAll;
			if (dlg.ShowDialog(this).Equals(DialogResult.OK))
			{
				string newPackageId = dlg.PackageId;
				// A new id is inserted just before "自定义", so that item stays last in the list.
				if (!this.colPackageId.Items.Contains(newPackageId))
				{
					// Items must contain the value first, otherwise the combo cell would reject it
					// and raise a DataError.
					this.colPackageId.Items.Insert(this.colPackageId.Items.Count - 1, newPackageId);
				}
				packageApplyAll = dlg.ApplyAll;
				// Applying to all writes every row's package cell, which raises this handler again
				// for each row while the outer call is still running.
				if (dlg.ApplyAll)
				{
					for (int i = 0; i < grdTrades.Rows.Count; i++)
					{
						grdTrades.Rows[i].Cells[e.ColumnIndex].Value = dlg.PackageId;
						orderId = grdTrades.Rows[i].Cells["colOrderId"].Value.ToString();
						// The stored key uses the short form of the id, e.g. "包裹2" becomes "BG2",
						// to match how OrderCreate keyed the record.
						string wkey = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
						if (wlbWaybillCodeV2Result.ContainsKey(wkey))
						{
							grdTrades.Rows[i].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wkey].WaybillCode;
						}
						else
						{
							grdTrades.Rows[i].Cells["colMainNo"].Value = string.Empty;
						}
					}
				}
				else
				{
					grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.PackageId;
					string wkey = BuildWaybillKey(orderId, PackageIdFilter(dlg.PackageId));
					if (wlbWaybillCodeV2Result.ContainsKey(wkey))
					{
						grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wkey].WaybillCode;
					}
					else
					{
						grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
					}
				}
			}
			else
			{
				// A cancelled dialog leaves the row with no package id, and the waybill number is
				// looked up under the order id with an empty package part.
				grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
				string wkey = BuildWaybillKey(orderId, string.Empty);
				if (wlbWaybillCodeV2Result.ContainsKey(wkey))
				{
					grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wkey].WaybillCode;
				}
				else
				{
					grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
				}
			}
			// Pushes the programmatic values into a combo cell that may still be in edit mode.
			this.grdTrades.RefreshEdit();
		}
		else
		{
			// A predefined id is applied directly, with no dialog.
			string wkey = BuildWaybillKey(orderId, PackageIdFilter(pid));
			if (wlbWaybillCodeV2Result.ContainsKey(wkey))
			{
				grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[wkey].WaybillCode;
			}
			else
			{
				grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
			}
		}
	}

	/// <summary>
	///  加载抖店电子面单物流网点及配额
	/// </summary>
	private void LoadPublishBranchApplyList()
	{
		// 后台处理联网逻辑
		BackgroundWorker requestWorker = new BackgroundWorker();
		// Shared branches come from the application's own HTTP server, not from DouYinUtil; the
		// completion handler appends them to cmbSite.
		requestWorker.DoWork += new DoWorkEventHandler(requestPublishBranchApplyListWorker_DoWork);
		requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPublishBranchApplyListWorker_RunWorkerCompleted);
		requestWorker.RunWorkerAsync();
	}

	/// <summary>
	/// Posts a form request for valid shared branch applications for this server code. Only the
	/// response text and HTTP status are returned; parsing happens on the UI thread.
	/// </summary>
	void requestPublishBranchApplyListWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		// The worker is started without an argument, so this value is null.
		object arg = e.Argument;

		MyWebClient wc = new MyWebClient();
		wc.Encoding = Encoding.UTF8;

		System.Collections.Specialized.NameValueCollection ps = new System.Collections.Specialized.NameValueCollection();
		ps.Add("service", "RdsService");
		ps.Add("action", "GetPublishBranchApplyValidList");
		ps.Add("param1", "11");    // 平台代码为 11，对应抖店
		ps.Add("param2", DyServer.Code);
		ResponseResult result = new ResponseResult();

		// The request blocks this worker thread until the server answers.
		result.Text = wc.Post(Utility.GetHttpServerAddress(), ps);
		result.Status = wc.StatusCode;
		wc = null;
		e.Result = result;

	}

	/// <summary>
	/// Parses and binds the shared branches when the call succeeded. A non-OK status or an error
	/// body leaves cmbSite as it was, without showing a message.
	/// </summary>
	void requestPublishBranchApplyListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (this.IsDisposed) return;

		ResponseResult result = e.Result as ResponseResult;
		// The wait overlay is removed before the result is checked, so it is cleared on every
		// path.
		Utility.CancelWait(this);
		ResponseError error = null;
		// The list is parsed only when the HTTP status is OK and the body contains no error
		// object.
		if (result.Status.Equals(HttpStatusCode.OK))
		{
			error = Utility.ParseError(result.Text);
			if (error == null)
			{
				// An empty list still reaches BindPublishBranchApply, which then adds the apply
				// placeholder.
				List<PublishBranchApply> applyList = PublishBranchApply.ParseJSONArray(result.Text);
				Utility.WriteLine("applyList:" + applyList.Count);
				BindPublishBranchApply(applyList);
			}
		}
	}

	/// <summary>
	/// Turns shared branch applications into branch entries in cmbSite. The address gets the "[超享]"
	/// prefix that cmbSite_SelectedIndexChanged uses to recognise a shared branch, and Contact goes
	/// into SessionKey, which later becomes the access token.
	/// </summary>
	private void BindPublishBranchApply(List<PublishBranchApply> applyList)
	{
		foreach (PublishBranchApply apply in applyList)
		{
			DouYinUtil.DyBranchAccount account = new DouYinUtil.DyBranchAccount();
			account.BranchCode = apply.BranchCode;
			// The "[超享]" prefix is what marks the entry as shared elsewhere; changing it breaks
			// the token switch in cmbSite_SelectedIndexChanged.
			account.BranchAddress = "[超享]" + apply.City + apply.Town + apply.Address;
			account.Quantity = apply.Quantity;
			// The application's Contact value is stored as the session key for requests made
			// through this branch.
			account.SessionKey = apply.Contact;
			account.ApplyId = apply.ApplyId;
			account.ShareId = apply.ShareId;
			account.ParentId = apply.ParentId;
			// For the four listed municipalities "市" is appended, so "北京" becomes "北京市".
			if (Utility.ExistsString("北京,上海,天津,重庆", apply.Province))
			{
				apply.Province += "市";
			}
			account.Province = apply.Province;
			account.City = apply.City;
			account.District = apply.Town;
			account.Detail = apply.Address;
			account.ShopName = apply.ShopName;
			cmbSite.Items.Add(account);
		}
		// After adding, the saved per-server branch is reselected, else the global default branch
		// code is used; SelectedWLSite falls back to index 0.
		if (applyList.Count > 0)
		{
			// The saved value is compared with BranchAddress, so shared branches are recognised
			// with their "[超享]" prefix.
			if (UserSetting.DefaultELogisticsBranch.ContainsKey("D-" + DyServer.Code))
			{
				SelectedWLSite(cmbSite, UserSetting.DefaultELogisticsBranch["D-" + DyServer.Code]);
			}
			else
			{
				SelectedWLSite(cmbSite, UserSetting.DefaultPddBranchCode);
			}
		}
		else
		{
			// Placeholder with an empty BranchCode. Selecting it opens the application dialog in
			// cmbSite_SelectedIndexChanged.
			DouYinUtil.DyBranchAccount account = new DouYinUtil.DyBranchAccount();
			account.BranchAddress = "[超享]去申请超享网点，用别人的面单";
			account.Quantity = 0;
			account.BranchCode = string.Empty;
			account.BranchName = string.Empty;
			this.cmbSite.Items.Add(account);

			// Only here, when shared branches were requested and none exist, is the earlier branch
			// search error shown.
			if (waybillSearchError != null)
			{
				MessageBox.Show(waybillSearchError);
			}
		}
	}

	// 物流网点
	private string sellerNickInit;
	/// <summary>
	/// Token resolved by the constructor. The branch, template and cancel-free requests use it, and
	/// cmbSite_SelectedIndexChanged restores accessToken from it for own branches.
	/// </summary>
	private string accessTokenInit;
	/// <summary>
	/// Set by BindTrades: true when every record is cash on delivery.
	/// </summary>
	private bool allCODs;
	/// <summary>
	/// Remembers the "apply to all" choice of the custom package dialog between uses.
	/// </summary>
	private bool packageApplyAll;
	/// <summary>
	/// Error text from the own-branch search. Shown either right away or, when shared branches are
	/// loaded too, only if none of those exist.
	/// </summary>
	string waybillSearchError;
	/// <summary>
	/// Starts the own-branch search on a background worker; the constructor calls it once the nick
	/// is known to be a DY account.
	/// </summary>
	private void RequestWaybillSearch()
	{
		// 后台处理联网逻辑
		BackgroundWorker requestWorker = new BackgroundWorker();
		requestWorker.DoWork += new DoWorkEventHandler(wlbWaybillSearchWorker_DoWork);
		requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(wlbWaybillSearchWorker_RunWorkerCompleted);
		requestWorker.RunWorkerAsync();
	}

	/// <summary>
	/// Returns the branch list when the call reports no message, otherwise the message text. The
	/// completion handler tells the two apart by type.
	/// </summary>
	void wlbWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		string message;
		// Uses the initial token, since no branch is selected yet and accessToken may change
		// later.
		List<DouYinUtil.DyBranchAccount> list = DouYinUtil.RequestLogisticsSiteList(accessTokenInit, DyServer.WpCode, out message);
		// A null list with a null message yields a null Result, which the completion handler
		// reports as the service not being opened.
		if (message == null)
		{
			e.Result = list;
		}
		else
		{
			e.Result = message;
		}
	}

	/// <summary>
	/// Fills cmbSite with the own branches or records an error, then either loads shared branches
	/// or shows the error and cancels the dialog.
	/// </summary>
	void wlbWaybillSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (this.IsDisposed) return;

		// A null result means the search returned nothing and no message.
		if (e.Result == null)
		{
			waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + this.DyServer.Name + "抖店电子面单服务。";
		}
		else if (e.Result is List<DouYinUtil.DyBranchAccount>)
		{
			// Own branches replace any existing items, so this runs before shared branches are
			// appended.
			List<DouYinUtil.DyBranchAccount> list = e.Result as List<DouYinUtil.DyBranchAccount>;
			if (list != null && list.Count > 0)
			{
				this.cmbSite.Items.Clear();
				this.cmbSite.ValueMember = "BranchAddress";
				this.cmbSite.DisplayMember = "BranchAddress";
				// The first branch decides cpType for the whole dialog.
				cpType = list[0].CpType;
				foreach (var wlSite in list)
				{
					this.cmbSite.Items.Add(wlSite);
				}
				// Per-server saved branch first, then the global default branch code;
				// SelectedWLSite selects index 0 when neither matches.
				if (UserSetting.DefaultELogisticsBranch.ContainsKey("D-" + DyServer.Code))
				{
					this.SelectedWLSite(cmbSite, UserSetting.DefaultELogisticsBranch["D-" + DyServer.Code]);
				}
				else
				{
					SelectedWLSite(cmbSite, UserSetting.DefaultPddBranchCode);
				}
			}
			else
			{
				waybillSearchError = "抱歉，" + sellerNick + " 尚未开通" + this.DyServer.Name + "抖店电子面单服务。";
			}
		}
		else
		{
			// Any other result is the error message from the search.
			string errorText = e.Result as string;
			waybillSearchError = "检测电子面单服务时出错：" + errorText;
		}

		// For server codes with shared branches the error is deferred; BindPublishBranchApply
		// shows it only if no shared branch is found either.
		if (PublishBranchUtil.ContainsCode(DyServer.Code))
		{
			LoadPublishBranchApplyList();
		}
		else
		{
			// Without shared branches there is nothing to print with, so the error is shown and
			// the dialog closes.
			if (!string.IsNullOrEmpty(waybillSearchError))
			{
				MessageBox.Show(waybillSearchError);
				this.DialogResult = DialogResult.Cancel;
			}
		}
	}

	/// <summary>
	/// Selects the first entry whose BranchAddress equals value; with no match it selects index 0,
	/// which raises cmbSite_SelectedIndexChanged for that entry.
	/// </summary>
	private void SelectedWLSite(ComboBox cmb, string value)
	{
		for (int i = 0; i < cmb.Items.Count; i++)
		{
			DouYinUtil.DyBranchAccount account = cmb.Items[i] as DouYinUtil.DyBranchAccount;
			if (value.Equals(account.BranchAddress))
			{
				cmb.SelectedIndex = i;
				return;
			}
		}
		// The fallback always selects something, so a branch is active right after loading.
		cmb.SelectedIndex = 0;
	}

	/// <summary>
	/// Fills the service type combo from the server's ServiceTypes, with each key as Value and its
	/// entry as Text. It then selects a saved value: the per-server key "D-PT-"+Code first, then
	/// "D-PT", then the server default.
	/// </summary>
	private void BindProductType()
	{
		this.pnlServiceType.Visible = true;
		// Option is used because DataSource binding reads the Text and Value properties set below.
		List<Option> list = new List<Option>();
		foreach (string key in this.DyServer.ServiceTypes.Keys)
		{
			list.Add(new Option(key, this.DyServer.ServiceTypes[key]));
		}
		this.cmbServiceType.DisplayMember = "Text";
		this.cmbServiceType.ValueMember = "Value";
		this.cmbServiceType.DataSource = list;
		// Index 0 is selected first so something is chosen even when no saved value matches.
		this.cmbServiceType.SelectedIndex = 0;

		// The server default is used only when neither settings key exists.
		string savedText = this.DyServer.DefaultServiceType;
		// The same "D-PT-" key is written by UpdatePrintStatus after a real print.
		if (UserSetting.ExpressTemplate.ContainsKey("D-PT-" + DyServer.Code))
		{
			savedText = UserSetting.ExpressTemplate["D-PT-" + DyServer.Code];
		}
		else if (UserSetting.ExpressTemplate.ContainsKey("D-PT"))
		{
			savedText = UserSetting.ExpressTemplate["D-PT"];
		}
		// A saved value that no longer matches any option keeps index 0.
		if (savedText != null)
		{
			for (int i = 0; i < this.cmbServiceType.Items.Count; i++)
			{
				// Comparison is against Value, the key, not the displayed text.
				if (((Option)this.cmbServiceType.Items[i]).Value.Equals(savedText))
				{
					this.cmbServiceType.SelectedIndex = i;
					return;
				}
			}
		}
	}

	/// <summary>
	///  加载电子面单模板
	/// </summary>
	private void RequestTemplate()
	{
		// 后台处理联网逻辑
		BackgroundWorker requestWorker = new BackgroundWorker();
		// The completed handler fills cmbTemplate; until then the template list is empty and
		// printing is refused.
		requestWorker.DoWork += new DoWorkEventHandler(requestDyTemplateWorker_DoWork);
		requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDyTemplateWorker_RunWorkerCompleted);
		requestWorker.RunWorkerAsync();
	}
	/// <summary>
	/// Fetches standard templates and, when that succeeds, custom ones, merged into one list. A
	/// message from the second call also makes the whole result null.
	/// </summary>
	void requestDyTemplateWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		string message;
		// Uses the initial token, because templates belong to the account that resolved in the
		// constructor.
		List<DouYinUtil.DyTemplate> list = DouYinUtil.RequestStandardTemplateList(accessTokenInit, DyServer.WpCode, out message);
		// Custom templates are requested only when the standard list came back non-null.
		if (list != null)
		{
			List<DouYinUtil.DyTemplate> listCustom = DouYinUtil.RequestCustomTemplateListV2(accessTokenInit, DyServer.WpCode, out message);
			if (listCustom != null && listCustom.Count > 0)
			{
				list.AddRange(listCustom);
			}
		}
		// message holds the last call's output, so an error fetching custom templates also drops
		// the standard ones.
		if (message == null)
		{
			e.Result = list;
		}
		else
		{
			e.Result = null;
		}
	}

	/// <summary>
	/// Rebuilds cmbTemplate: an optional local template first, then the remote templates, and
	/// finally a design entry with no TemplateId, which must stay last. It then selects the saved
	/// template or index 0.
	/// </summary>
	void requestDyTemplateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (this.IsDisposed) return;

		var list = e.Result as List<DouYinUtil.DyTemplate>;
		// A null or empty result leaves the combo untouched, and btnPrint_Click then refuses to
		// print.
		if (list != null && list.Count > 0)
		{
			this.cmbTemplate.Items.Clear();
			// Items are DyTemplate objects; the combo shows their TemplateName.
			cmbTemplate.DisplayMember = "TemplateName";

			// A local report file for this server adds a local template ahead of the remote ones.
			string dir = Application.StartupPath + "/Reports/" + this.DyServer.GetReportFile();
			if (File.Exists(dir))
			{
				// The local entry counts as custom (Type 20). Its ParentId "local-1" makes
				// FindStdTemplateUrl pick the first standard template of Type 11 as its base.
				DouYinUtil.DyTemplate t = new DouYinUtil.DyTemplate();
				t.TemplateName = "银狐本地临时模板";
				t.TemplateId = "[local]";
				t.TemplateUrl = "file:///" + dir;
				// Type 20 or above marks a custom template in PrintWithDyPrinter and
				// FindStdTemplateUrl.
				t.Type = 20;
				t.ParentId = "local-1";
				cmbTemplate.Items.Add(t);
			}

			foreach (var t in list)
			{
				cmbTemplate.Items.Add(t);
			}

			// Design entry with an empty TemplateId. cmbTemplate_SelectedIndexChanged opens the
			// designer for it, and btnPrint_Click rejects it as the last index.
			DouYinUtil.DyTemplate t1 = new DouYinUtil.DyTemplate();
			t1.TemplateName = "[设计抖店云模板]";
			t1.Type = 40;
			cmbTemplate.Items.Add(t1);

			// The saved id is written by UpdatePrintStatus under "D-"+Code.
			if (UserSetting.ExpressTemplate.ContainsKey("D-" + DyServer.Code))
			{
				int idx = this.SelectedTemplate(UserSetting.ExpressTemplate["D-" + DyServer.Code]);
				// An unmatched saved id falls back to the first template.
				if (idx < 0) this.cmbTemplate.SelectedIndex = 0;
			}
			else
			{
				this.cmbTemplate.SelectedIndex = 0;
			}
		}
	}

	/// <summary>
	/// Selects the first template whose id or name equals templateId and returns its index, or -1
	/// without changing the selection.
	/// </summary>
	private int SelectedTemplate(string templateId)
	{
		for (int i = 0; i < cmbTemplate.Items.Count; i++)
		{
			DouYinUtil.DyTemplate temp = cmbTemplate.Items[i] as DouYinUtil.DyTemplate;
			if (templateId.Equals(temp.TemplateId) || templateId.Equals(temp.TemplateName))
			{
				cmbTemplate.SelectedIndex = i;
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Checks each checked row and sets the row ErrorText for the first problem found. Required
	/// fields are checked in a fixed order: order id, name, province, city, district, street, and a
	/// phone or mobile. Returns true only when no row failed; a masked mobile that cannot be
	/// resolved stops the check at once.
	/// </summary>
	private bool checkData()
	{
		bool hasErr = false;
		// Checked rows only; unchecked rows keep any earlier ErrorText.
		List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
		for (int i = 0; i < rows.Count; i++)
		{
			// The else-if chain reports one error per row even when several fields are empty.
			if (IsEmptyCell(rows[i].Cells["colOrderId"]))
			{
				rows[i].ErrorText = "订单编号为空";
				hasErr = true;
			}
			else if (IsEmptyCell(rows[i].Cells["colName"]))
			{
				rows[i].ErrorText = "收件人为空";
				hasErr = true;
			}
			else if (IsEmptyCell(rows[i].Cells["colState"]))
			{
				rows[i].ErrorText = "省份/直辖市为空";
				hasErr = true;
			}
			else if (IsEmptyCell(rows[i].Cells["colCity"]))
			{
				rows[i].ErrorText = "城市为空";
				hasErr = true;
			}
			else if (IsEmptyCell(rows[i].Cells["colDistrict"]))
			{
				// The earlier branch already rejected an empty city, so an empty district is
				// filled with "-" and the row passes.
				if (!IsEmptyCell(rows[i].Cells["colCity"]))
				{
					rows[i].Cells["colDistrict"].Value = "-";
				}
				else
				{
					rows[i].ErrorText = "城区/县为空";
					hasErr = true;
				}
			}
			else if (IsEmptyCell(rows[i].Cells["colAddress"]))
			{
				rows[i].ErrorText = "街道地址为空";
				hasErr = true;
			}
			else if (IsEmptyCell(rows[i].Cells["colPhone"]) && IsEmptyCell(rows[i].Cells["colMobile"]))
			{
				rows[i].ErrorText = "电话和手机号需提供一项";
				hasErr = true;
			}
			else
			{
				// Reached only when every required field is present; it then checks for a mobile
				// that still contains "**".
				var form = rows[i].Tag as ExpressMessage;
				var trade = form.Trade;
				if (!IsEmptyCell(rows[i].Cells["colMobile"]))
				{
					// A masked mobile is allowed when the trade's Sid holds encrypted data or the
					// buyer is "dy:"; OrderCreate then sends the encrypted values.
					if (rows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
					{
						// 当存在未减密收件人数据且非加密分销订单时，报错
						if (trade == null || trade.BuyerNick == null || (!DouYinUtil.IsEncryptData(trade.Sid) && !trade.BuyerNick.StartsWith("dy:")))
						{
							// The error text comes from Utility.AlterEncryptError for this trade.
							rows[i].ErrorText = Utility.AlterEncryptError(trade);
							hasErr = true;
							// Returns false immediately, so rows after this one are not checked.
							return !hasErr;
						}
					}
				}
			}
		}
		// true means every checked row passed.
		return !hasErr;
	}

	/// <summary>
	/// A null cell and one whose text is empty are treated alike.
	/// </summary>
	private bool IsEmptyCell(DataGridViewCell cell)
	{
		return cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString());
	}

	/// <summary>
	/// Returns the trimmed cell text, or null for a null cell; callers must handle null.
	/// </summary>
	private string GetCellValue(DataGridViewCell cell)
	{
		if (cell.Value == null)
		{
			return null;
		}
		return cell.Value.ToString().Trim();
	}

	/// <summary>
	/// 下单
	/// </summary>
	private void OrderCreate()
	{
		// Builds create and update requests from the checked rows and submits them. Rows are
		// grouped by shop and sender. A row that already has a waybill number longer than 2
		// characters becomes a single update request; other rows are merged into batches of up to
		// 10 order infos per sender group. A local WlbWaybillCodeV2 record is staged for every
		// row.
		List<DataGridViewRow> rows = GetCheckedRows(this.grdTrades);
		if (rows.Count <= 0)
		{
			MessageBox.Show("请先选择订单");
			return;
		}
		// The selected branch supplies sender address fields and the Branch of each staged record.
		DouYinUtil.DyBranchAccount account = this.cmbSite.SelectedItem as DouYinUtil.DyBranchAccount;
		if (account == null)
		{
			MessageBox.Show("请先选择物流网点");
			return;
		}
		// 设置物品序号
		Dictionary<string, List<ExpressMessage>> sender2forms = new Dictionary<string, List<ExpressMessage>>();
		// Grid edits are pushed into each message before grouping, so requests use what the user
		// typed.
		for (int i = 0; i < rows.Count; i++)
		{
			ExpressMessage form = rows[i].Tag as ExpressMessage;
			string orderId = GetCellValue(rows[i].Cells["colOrderId"]);
			string expressCode = GetCellValue(rows[i].Cells["colMainNo"]);
			form.OrderId = orderId;
			form.ExpressCode = expressCode;
			// The stored package id is the short form, e.g. "补发1" becomes "BF1".
			form.PackageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));
			// Copies the remaining edited cells, including sender overrides, onto the form before
			// the sender key is built.
			this.PushRowDataToForm(rows[i], form);

			// Rows with the same shop and sender name, mobile and phone share a key and therefore
			// a merged request and sender block.
			string senderKey = form.SellerNick + "-" + form.SenderName + "-" + form.SenderMobile + "-" + form.SenderTel + "-";
			if (!sender2forms.ContainsKey(senderKey))
			{
				sender2forms[senderKey] = new List<ExpressMessage>();
			}
			sender2forms[senderKey].Add(form);
		}

		// 下单请求表单
		List<JsonObject> dics = new List<JsonObject>();
		// Holds single update requests; they are appended after the merged batches.
		List<JsonObject> orders = new List<JsonObject>();    // 合并订单集合
		// Each sender group starts a fresh merged request, so batches never mix senders.
		foreach (string senderKey in sender2forms.Keys)
		{
			// This empty object is the group's first batch; the merge branch below reads it as
			// dics[dics.Count - 1].
			dics.Add(new JsonObject());
			foreach (ExpressMessage form in sender2forms[senderKey])
			{
				string orderId = form.OrderId;
				// For merged ids such as "11,12" the first id becomes order_id, while
				// order_id_list keeps the whole string.
				if (orderId.Contains(","))
				{
					// BuildFullOrderIdList skips blank parts, so "11,,12" yields "11" then "12".
					orderId = BuildFullOrderIdList(orderId)[0];
				}
				string expressCode = form.ExpressCode;

				JsonObject dic = new JsonObject();
				dic.Put("order_id", orderId);
				// order_id_list carries the id string as shown in the grid; responses are matched
				// back through this field.
				dic.Put("order_id_list", form.OrderId);
				string shopName = form.SellerNick;
				// Any nick that starts with the assistant prefix is sent with the fixed shop name
				// "EX:微商打单助手".
				if (shopName.StartsWith("EX:微商打单助手("))
				{
					shopName = "EX:微商打单助手";
				}
				dic.Put("shop_name", shopName);

				// pack_id is sent only when a package id is set.
				string packageId = String.IsNullOrEmpty(form.PackageId) ? string.Empty : form.PackageId;
				if (!string.IsNullOrEmpty(packageId))
				{
					dic.Put("pack_id", packageId);
				}
				// 收件人信息
				JsonObject receiverInfo = new JsonObject();
				JsonObject receiverAddress = new JsonObject();
				// Country is fixed to "CHN" and the address parts come from the edited form.
				receiverAddress.Put("country_code", "CHN");
				receiverAddress.Put("province_name", form.ReceiverProvince);
				receiverAddress.Put("city_name", form.ReceiverCity);
				receiverAddress.Put("district_name", form.ReceiverTown);
				receiverAddress.Put("detail_address", form.ReceiverAddress);
				receiverInfo.Put("address", receiverAddress);
				JsonObject receiverContact = new JsonObject();
				receiverContact.Put("name", form.ReceiverName);
				// The receiver mobile falls back to the landline when the mobile is empty.
				receiverContact.Put("mobile", string.IsNullOrEmpty(form.ReceiverMobile) ? form.ReceiverTel : form.ReceiverMobile);
				receiverInfo.Put("contact", receiverContact);

				// For masked values the trade's ShopPick, Sid and Snapshot fields replace the
				// name, mobile and street. With a shared branch (extend set) the masked values are
				// also sent as mask_* fields.
				if (form.Trade != null)
				{
					// A name is replaced only when it contains "*" and the trade has a ShopPick
					// value.
					if (form.ReceiverName.Contains("*") && (!string.IsNullOrEmpty(form.Trade.ShopPick)))
					{
						if (extend != null)
						{
							receiverContact.Put("mask_name", form.ReceiverName);
						}
						receiverContact.Put("name", form.Trade.ShopPick);
					}
					// A mobile is replaced only when it contains "*" and the trade has a Sid
					// value.
					if (!string.IsNullOrEmpty(form.ReceiverMobile) && form.ReceiverMobile.Contains("*") && (!string.IsNullOrEmpty(form.Trade.Sid)))
					{
						if (extend != null)
						{
							receiverContact.Put("mask_mobile", form.ReceiverMobile);
						}
						receiverContact.Put("mobile", form.Trade.Sid);
					}
					// The address is replaced by Snapshot, and the trade's ReceiverTown is sent as
					// street_name when present.
					if (form.ReceiverAddress.Contains("*") && (!string.IsNullOrEmpty(form.Trade.Snapshot)))
					{
						if (extend != null)
						{
							receiverAddress.Put("mask_address", form.ReceiverAddress);
						}
						receiverAddress.Put("detail_address", form.Trade.Snapshot);
						string town = form.Trade.ReceiverTown;
						if (!string.IsNullOrEmpty(town))
						{
							receiverAddress.Put("street_name", town);
						}
					}
				}

				dic.Put("receiver_info", receiverInfo);

				// 商品信息
				JsonArray itemArr = new JsonArray();
				// Each non-blank line of the goods text becomes one item with count 1.
				string[] wares = form[wareExplainFormat].ToString().Split('\n');
				foreach (string ware in wares)
				{
					if (ware.Trim().Length > 0)
					{
						JsonObject item = new JsonObject();
						var wname = ware.Trim();
						// Item names are cut to 64 characters, so a 70-character line keeps its
						// first 64.
						if (wname.Length > 64)
						{
							wname = wname.Substring(0, 64);
						}
						item.Put("item_name", wname);
						// The count is always 1, whatever quantity appears in the text.
						item.Put("item_count", 1);
						itemArr.Add(item);
						// At most 100 items are sent; further lines are dropped.
						if (itemArr.Count >= 100)
						{
							break;
						}
					}
				}

				// A request always carries at least one item; "普通货品" is used when the list is
				// empty.
				if (itemArr.Count <= 0)
				{
					JsonObject item = new JsonObject();
					item.Put("item_name", "普通货品");
					item.Put("item_count", 1);
					itemArr.Add(item);
				}

				dic.Put("items", itemArr);

				if (!string.IsNullOrEmpty(form.Weight))
				{
					// Weight text such as "1.5KG" becomes 1500 after stripping "KG" and
					// multiplying by 1000. Zero or unparsable weight is left out.
					long weight = (long)(Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim()) * 1000);
					if (weight > 0)
					{
						dic.Put("total_weight", weight.ToString());
					}
				}

				// Set only when the service type panel is visible and an option is selected.
				string productTypeCode = this.GetProductTypeCode();

				if (!string.IsNullOrEmpty(productTypeCode))
				{
					dic.Put("product_type", productTypeCode);
				}

				// 物流服务
				if (form.ExtendData != null && form.ExtendData is JsonObject)
				{
					// Each key of the service object becomes one service_code entry, with its
					// value serialized as text.
					JsonObject service = form.ExtendData as JsonObject;
					JsonArray services = new JsonArray();
					foreach (var key in service.Names)
					{
						JsonObject srv = new JsonObject();
						srv.Put("service_code", key);
						srv.Put("service_value", service[key].ToString());
						services.Add(srv);
					}
					dic.Put("service_list", services);
				}

				// DY trades whose TradeAttr contains "sug_home_deliver" get the SVC-WBHOMEDELIVERY
				// service, unless the list already has it.
				if (form.Trade != null && "DY".Equals(form.Trade.TradeFrom)
					&& form.Trade.TradeAttr != null && form.Trade.TradeAttr.Contains("sug_home_deliver"))
				{
					JsonArray services = null;
					if (!dic.Contains("service_list"))
					{
						services = new JsonArray();
						dic["service_list"] = services;
					}
					else
					{
						services = dic["service_list"] as JsonArray;
					}
					// The check is a text search on the serialized list, so a code set by the
					// service dialog is not added twice.
					if (!services.ToString().Contains("\"SVC-WBHOMEDELIVERY\""))
					{
						JsonObject srv = new JsonObject();
						srv.Put("service_code", "SVC-WBHOMEDELIVERY");
						// The service value is itself a JSON string with an empty value field.
						srv.Put("service_value", "{\"value\":\"\"}");
						services.Add(srv);
					}
				}

				// Fixed remark sent with every order.
				dic.Put("remark", "银狐库存管家");
				// 订单渠道来源
				string orderChannel = "1";
				// A prefix-based channel code is chosen only when the order id is unchanged from
				// AllOrderIds and the trade has a positive Tid; edited or free orders get "54".
				if (form.OrderId.Equals(form.AllOrderIds) && form.Trade != null && form.Trade.Tid > 0)
				{
					if (!string.IsNullOrEmpty(form.SellerNick))
					{
						if (form.SellerNick.StartsWith("PD:"))
						{
							orderChannel = "27";
						}
						else if (form.SellerNick.StartsWith("JD:"))
						{
							orderChannel = "5";
						}
						else if (form.SellerNick.StartsWith("DY:"))
						{
							orderChannel = "1";
						}
						else if (form.SellerNick.StartsWith("AL:"))
						{
							orderChannel = "25";
						}
						else if (form.SellerNick.StartsWith("YZ:"))
						{
							orderChannel = "26";
						}
						else if (form.SellerNick.StartsWith("ZH:"))
						{
							orderChannel = "28";
						}
						else if (form.SellerNick.StartsWith("HS:"))
						{
							orderChannel = "47";
						}
						else if (form.SellerNick.StartsWith("KS:"))
						{
							orderChannel = "2";
						}
						else if (form.SellerNick.IndexOf(":") < 0)
						{
							// A nick without ":" gets its own code, and any other prefix not
							// listed gets "54".
							orderChannel = "3";
						}
						else
						{
							orderChannel = "54";
						}
					}
				}
				else
				{
					// Also used when the user changed the order id cell or the record has no real
					// trade.
					orderChannel = "54";
				}

				long userId = 0;
				TaobaoStatus session = null;
				// A "DY:" shop uses its own session's user id; other shops use the dialog's
				// current account.
				if (form.SellerNick != null && form.SellerNick.StartsWith("DY:"))
				{
					session = AppCache.FindTaobaoStatus(form.SellerNick);
				}
				else
				{
					session = AppCache.FindTaobaoStatus(this.sellerNick);
				}
				if (session != null)
				{
					userId = session.UserId;
				}

				// Set only on the encrypted distribution path and appended to the record memo.
				string otherPlatformOrderNo = null;   // 其他平台的订单号
				if (form.Trade != null && form.Trade.SellerNick != null && form.Trade.BuyerNick != null)
				{
					// "AL:" trades sold to a "dy:" buyer carry encrypted receiver data in
					// TradeAttr, which replaces the receiver fields and the order id.
					if (form.Trade.SellerNick.StartsWith("AL:") && form.Trade.BuyerNick.StartsWith("dy:") && !string.IsNullOrEmpty(form.Trade.TradeAttr))
					{
						// 需处理 “加密分销” ，把订单号，auth code，买家id对上
						JsonObject ta = new JsonObject();
						try
						{
							// TradeAttr must be JSON; a parse failure is logged and the request
							// keeps the values built above.
							ta.Import(new JsonTextReader(new StringReader(form.Trade.TradeAttr)));
							if (ta.Contains("encryptOutOrderInfo"))
							{
								JsonObject jo = ta["encryptOutOrderInfo"] as JsonObject;
								receiverContact.Put("name", jo["encryptReceiverName"]);
								receiverContact.Put("mobile", jo["encryptReceiverMobile"]);
								receiverAddress.Put("detail_address", jo["encryptReceiverAddress"]);
								// The order id from the other platform becomes order_id, and the
								// local variable changes too, so a single update request also uses
								// it.
								otherPlatformOrderNo = (string)jo["outPlatformOrderNo"];
								orderId = otherPlatformOrderNo;
								dic.Put("order_id", orderId);
								orderChannel = "1";
								// -1 replaces the session user id on this path.
								userId = -1;
								// Ids starting with "CT" take the user id from outShopId and
								// channel "101".
								if (orderId.StartsWith("CT"))
								{
									userId = Utility.ParseLong((string)jo["outShopId"]);
									orderChannel = "101";
								}
							}
						}
						catch (Exception ee)
						{
							// Errors here are only logged, so one malformed TradeAttr does not
							// stop the batch.
							Utility.WriteLine(ee.ToString());
						}
					}
				}
				// Assistant orders whose id does not start with the current "yyMM" get channel "1"
				// and user id -1.
				if (shopName.Equals("EX:微商打单助手"))
				{
					// For a system date in March 2025, ids must start with "2503" to keep the
					// channel set above.
					if (!form.OrderId.StartsWith(AppCache.SystemTime.ToString("yyMM")))
					{
						orderChannel = "1";
						userId = -1;
					}
				}

				// A waybill number longer than 2 characters means the row already has one, so a
				// single request with track_no is built; requestWorker_DoWork treats it as an
				// update.
				if (!string.IsNullOrEmpty(expressCode) && expressCode.Length > 2)
				{
					// 单个派发
					JsonObject singleRequest = new JsonObject();
					// Top-level fields duplicate the order info so the worker can find the stored
					// record and remove order_infos before calling update.
					singleRequest.Put("order_id", orderId);
					singleRequest.Put("order_id_list", form.OrderId);
					if (!string.IsNullOrEmpty(packageId))
					{
						singleRequest.Put("pack_id", packageId);
					}
					singleRequest.Put("shop_name", shopName);
					singleRequest.Put("sender_info", BuildSenderInfo(account, form));
					singleRequest.Put("logistics_code", this.DyServer.WpCode);
					singleRequest.Put("track_no", expressCode);
					singleRequest.Put("receiver_info", receiverInfo);
					singleRequest.Put("items", itemArr);
					// Unlike merged requests, each single request carries its own user id and
					// channel.
					singleRequest.Put("user_id", userId);
					singleRequest.Put("order_channel", orderChannel);
					if (!string.IsNullOrEmpty(form.Weight))
					{
						long weight = (long)(Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim()) * 1000);
						if (weight > 0)
						{
							singleRequest.Put("weight", weight.ToString());
						}
					}
					// order_infos holds exactly this one order, so the request can also serve as a
					// create request after ParseToCreateReqDomain.
					JsonArray sings = new JsonArray();   // 订单列表
					sings.Add(dic);          // 容量只有 1 个
					singleRequest.Put("order_infos", sings);
					orders.Add(singleRequest);
				}
				else
				{
					// 合并派发
					JsonObject mergedRequest = dics[dics.Count - 1];
					// A new group object has no order_infos yet, so a fresh array is started.
					JsonArray arr = mergedRequest["order_infos"] as JsonArray;
					// 数量超了就新构建一个
					if (arr == null)
					{
						// First order of this batch.
						arr = new JsonArray();
					}
					// With 10 orders in the current batch a new batch is started, so 23 rows of
					// one sender give batches of 10, 10 and 3.
					if (arr.Count >= 10)
					{
						mergedRequest = new JsonObject();
						arr = new JsonArray();
						dics.Add(mergedRequest);
					}
					// 加入订单
					arr.Add(dic);
					// Put is repeated on every add; after a new batch starts it attaches the fresh
					// array to the fresh object.
					mergedRequest.Put("order_infos", arr);
					// Sender, logistics code, user id and channel come from the first order of
					// each batch; later orders do not change them.
					if (!mergedRequest.Contains("sender_info"))
					{
						mergedRequest.Put("sender_info", BuildSenderInfo(account, form));
						mergedRequest.Put("logistics_code", this.DyServer.WpCode);
						mergedRequest.Put("user_id", userId);
						mergedRequest.Put("order_channel", orderChannel);
					}

				}

				// 创建本地数据库实体
				string wkey = BuildWaybillKey(form.OrderId, packageId);
				// The record is keyed by the full id string and the short package id, the same key
				// FindRow and the progress handlers rebuild.
				var eObj = new WlbWaybillCodeV2();
				eObj.Branch = account.BranchCode;
				eObj.ProductType = this.GetProductTypeName();
				eObj.SellerNick = form.SellerNick;
				eObj.OrderId = form.OrderId;
				eObj.PackageId = packageId;
				eObj.CP = this.DyServer.CpCode;
				eObj.Province = form.ReceiverProvince;
				eObj.City = form.ReceiverCity;
				eObj.Town = form.ReceiverTown;
				eObj.Address = form.ReceiverAddress;
				// Same landline fallback as the request contact.
				eObj.Mobile = form.ReceiverMobile;
				if (string.IsNullOrEmpty(eObj.Mobile))
				{
					eObj.Mobile = form.ReceiverTel;
				}
				eObj.Name = form.ReceiverName;
				if (!string.IsNullOrEmpty(form.Weight))
				{
					eObj.Weight = Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim());
				}
				// The goods text is kept in PrintConfig.
				eObj.PrintConfig = form[wareExplainFormat].ToString();
				eObj.Memo = form.OrderNote;   // 摘要为卖家备注
				// Encrypted distribution orders get the outer order number appended to the memo;
				// requestPrintWorker_DoWork looks for "加密分销" in that memo.
				if (!string.IsNullOrEmpty(otherPlatformOrderNo))
				{
					eObj.Memo += ",抖店加密分销" + otherPlatformOrderNo;
				}

				// Staged before any request; requestWorker_DoWork fills in the waybill number on
				// success.
				wlbWaybillCodeV2Result[wkey] = eObj;
			}
		}
		// 排除订单号列表为空的订单
		List<JsonObject> dics2 = new List<JsonObject>();
		// Batches with no order infos exist for groups whose rows all became single requests, and
		// are dropped here.
		foreach (JsonObject obj in dics)
		{
			JsonArray arr = obj["order_infos"] as JsonArray;
			// Each kept batch is logged with its position and order count.
			if (arr != null && arr.Count > 0)
			{
				dics2.Add(obj);
				Utility.WriteLine("group " + dics2.Count + ",order count=" + arr.Count);
			}
		}
		// 加入单份下单
		dics2.AddRange(orders);

		// Nothing to send means every group was empty and there were no single requests.
		if (dics2.Count <= 0)
		{
			MessageBox.Show("没有可打印的订单数据");
			return;
		}
		// 提交
		this.Submit(dics2);
	}

	/// <summary>
	/// Sender address comes from the selected branch and the contact from the form; street_name is
	/// added only when the branch has a town.
	/// </summary>
	private static JsonObject BuildSenderInfo(DouYinUtil.DyBranchAccount account, ExpressMessage form)
	{
		JsonObject senderInfo = new JsonObject();
		JsonObject senderAddress = new JsonObject();
		senderAddress.Put("country_code", "CHN");
		senderAddress.Put("province_name", account.Province);
		senderAddress.Put("city_name", account.City);
		senderAddress.Put("district_name", account.District);
		// Empty Town is left out entirely rather than sent as an empty field.
		if (!string.IsNullOrEmpty(account.Town))
		{
			senderAddress.Put("street_name", account.Town);
		}
		senderAddress.Put("detail_address", account.Detail);
		senderInfo.Put("address", senderAddress);
		JsonObject senderContact = new JsonObject();
		// Name and mobile may be the grid overrides copied in PushRowDataToForm.
		senderContact.Put("name", form.SenderName);
		senderContact.Put("mobile", form.SenderMobile);
		senderInfo.Put("contact", senderContact);
		return senderInfo;
	}

	/// <summary>
	/// Maps the displayed package labels to the short codes used in keys and requests: "包裹3" gives
	/// "BG3", "换货1" gives "HH1", "补发2" gives "BF2", "其他4" gives "QT4". Custom ids without these
	/// words pass through unchanged; null or empty gives an empty string.
	/// </summary>
	string PackageIdFilter(string pid)
	{
		if (string.IsNullOrEmpty(pid)) return string.Empty;
		// The replacements are independent, so a custom id containing one of these words is
		// shortened too.
		return pid.Replace("包裹", "BG").Replace("换货", "HH").Replace("补发", "BF").Replace("其他", "QT");
	}

	/// <summary>
	/// Display text of the selected service type for local records, or "标准快递" when the panel is
	/// hidden or nothing is selected.
	/// </summary>
	private string GetProductTypeName()
	{
		if (this.pnlServiceType.Visible && this.cmbServiceType.SelectedItem != null)
		{
			return ((Option)this.cmbServiceType.SelectedItem).Text;
		}
		return "标准快递";
	}

	/// <summary>
	/// Code of the selected service type sent as product_type, or null so the field is left out.
	/// </summary>
	private string GetProductTypeCode()
	{
		if (this.pnlServiceType.Visible && this.cmbServiceType.SelectedItem != null)
		{
			return ((Option)this.cmbServiceType.SelectedItem).Value;
		}
		return null;
	}

	/// <summary>
	/// Quotes each non-blank id and joins them with commas: "11,12" gives "\"11\",\"12\"", a single
	/// "11" gives "\"11\"", and null or empty gives "\"0\"".
	/// </summary>
	public static string BuildFullOrderIds(string orderIds)
	{
		// An empty list still yields a quoted "0", so the output is never empty.
		if (string.IsNullOrEmpty(orderIds)) return "\"0\"";

		var arr = orderIds.Split(',');
		if (arr.Length > 1)
		{
			var sb = new StringBuilder();
			foreach (var item in arr)
			{
				if (item.Trim().Length > 0)
				{
					if (sb.Length > 0)
					{
						sb.Append(",");
					}
					// Items are quoted untrimmed; only all-blank parts are skipped.
					sb.Append("\"" + item + "\"");
				}
			}
			return sb.ToString();
		}

		// A single id is quoted even if it is blank.
		return "\"" + arr[0] + "\"";
	}

	/// <summary>
	/// List form of BuildFullOrderIds without quotes; null or empty gives a list holding "0", so
	/// index 0 always exists.
	/// </summary>
	public static List<string> BuildFullOrderIdList(string orderIds)
	{
		List<string> idList = new List<string>();
		if (string.IsNullOrEmpty(orderIds))
		{
			// OrderCreate reads element 0, so this placeholder prevents an index error.
			idList.Add("0");
			return idList;
		}

		var arr = orderIds.Split(',');
		if (arr.Length > 1)
		{
			foreach (var item in arr)
			{
				// Blank parts are skipped, but kept items are not trimmed.
				if (item.Trim().Length > 0)
				{
					idList.Add(item);
				}
			}
			return idList;
		}

		idList.Add(arr[0]);
		return idList;
	}

	/// <summary>
	/// Returns a JSON fragment that starts with a comma and carries the services array, or an empty
	/// string for anything that is not a JsonArray.
	/// </summary>
	private string BuildServices(object services)
	{
		if (services != null && services is JsonArray)
		{
			return ",\"logistics_service_list\":" + services.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// Starts the create/update worker with progress reporting; the progress bar is scaled to 100
	/// because the worker reports percentages.
	/// </summary>
	private void Submit(List<JsonObject> orders)
	{
		if (requestWorker != null)
		{
			// An earlier run is only asked to stop; it may still report progress on the same grid.
			requestWorker.CancelAsync();
		}
		// The bar is shown before the worker starts so the user sees activity at once.
		Utility.ShowProgressBar(this, 100, "正在准备...");
		requestWorker = new BackgroundWorker();
		// Cancellation support is what makes CancelAsync above valid on this worker.
		requestWorker.WorkerSupportsCancellation = true;
		requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
		requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
		requestWorker.WorkerReportsProgress = true;
		requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);

		// The request list is passed as the argument, so the worker does not read the grid.
		requestWorker.RunWorkerAsync(orders);
	}

	/// <summary>
	/// Sends each request in order. A request with track_no is checked against the saved waybill
	/// record and sent as an update when it still matches; a mismatch, an unsupported logistics
	/// code or "电子面单号不存在" turns it into a create. Results are reported per waybill key, and
	/// successful records are saved in one batch at the end.
	/// </summary>
	void requestWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		List<JsonObject> list = e.Argument as List<JsonObject>;
		BackgroundWorker work = sender as BackgroundWorker;

		List<WlbWaybillCodeV2> waybillCodes = new List<WlbWaybillCodeV2>();
		// k is the 1-based position of the current request, used for the percentage.
		int k = 1;

		// The returned value is not stored.
		AppCache.GetSystemSettingValue("DYInterceptAftersale", string.Empty);

		// Progress is k*100/count: with 3 requests, the second one reports 66.
		foreach (JsonObject singleOrder in list)
		{
			// 区分更新地址请求还是单个订单请求
			string expressCode = null;

			// Every request is a create unless the update path below clears this flag.
			bool createOrder = true;
			// Only single requests from OrderCreate carry track_no.
			if (singleOrder.Contains("track_no"))
			{
				expressCode = singleOrder["track_no"].ToString();
				// 提取接口订单号
				string orderId = singleOrder["order_id_list"].ToString();
				// pack_id may be absent, in which case the cast gives null.
				string packageId = (string)singleOrder["pack_id"];

				// 判断合法性
				var eObj = Evmenia.DranoNo.Windows.Dbase.WlbWaybillCodeV2Manager.FindCode(orderId, packageId);
				// The stored record must hold the same waybill number and the same carrier code;
				// otherwise the request is sent as a new create.
				if (eObj == null || !expressCode.Equals(eObj.WaybillCode) || !DyServer.CpCode.Equals(eObj.CP))
				{
					// 创建订单中的物流网点查询面单不相同的情况
					createOrder = true;
					//失效面单重新下单
					ParseToCreateReqDomain(singleOrder, null);
				}
				else if (Utility.ExistsString("shunfeng,youzhengguonei,ems,jd,fengwang", DyServer.WpCode))
				{
					// 部分物流不支持
					createOrder = true;
					//失效面单重新下单
					ParseToCreateReqDomain(singleOrder, null);
				}
				else
				{
					// Key built from the full id string, the same key OrderCreate used for the
					// staged record.
					string wkey = BuildWaybillKey(singleOrder["order_id_list"].ToString(), packageId);
					JsonArray orderInfoDtos = singleOrder["order_infos"] as JsonArray;
					// The update call takes the top-level fields without the order list; the list
					// is kept for a possible fallback to create.
					singleOrder.Remove("order_infos");

					string message = null;
					// With a shared branch, extend goes along with the update.
					JsonObject waybillApplyUpdate = DouYinUtil.PostWaybillUpdate(accessToken, singleOrder, extend, out message);
					// Success needs both no message and a response object.
					if (message == null && waybillApplyUpdate != null)
					{
						// 回写下单结果
						waybillResponses[wkey] = waybillApplyUpdate;
						// The number may differ from the one sent, so the returned value is used.
						expressCode = DouYinUtil.GetStringValue(waybillApplyUpdate["track_no"]);
						var code = wlbWaybillCodeV2Result[wkey];
						code.WaybillCode = expressCode;
						if (extend != null)
						{
							// ApplyId links the record to the shared branch application.
							code.ApplyId = long.Parse(extend["ApplyId"].ToString());
						}
						FillToWlbWaybillCodeV2(waybillApplyUpdate, code);
						waybillCodes.Add(code);
						createOrder = false;
						// The progress payload is { key, error or null, waybill number }.
						work.ReportProgress((int)(k * 100 / list.Count), new object[] { wkey, null, expressCode });
					}
					else
					{
						// Only this exact message falls back to create; the removed order list is
						// put back first.
						if ("电子面单号不存在".Equals(message))
						{
							// 标记过期订单做创建订单
							createOrder = true;
							//失效面单重新下单
							ParseToCreateReqDomain(singleOrder, orderInfoDtos);
						}
						else
						{
							// Other update errors are reported and the request is not retried.
							work.ReportProgress((int)(k * 100 / list.Count), new object[] { wkey, message, expressCode });
							createOrder = false;
						}
					}
				}

			}

			// 当需要下单时
			if (createOrder)
			{
				string message = null;
				// Create returns one result per order info, each with its own order_id and
				// pack_id.
				JsonArray data = DouYinUtil.PostWaybillCreate(accessToken, singleOrder, extend, out message);
				// An empty array without a message reports nothing for this request.
				if (message == null && data != null && data.Count > 0)
				{
					for (int i = 0; i < data.Count; i++)
					{
						JsonObject rd = data.GetObject(i);
						string returnOrderId = (string)rd["order_id"];
						string returnPackageId = (string)rd["pack_id"];
						// Results are matched to the order info that was sent, because the key
						// uses order_id_list, which the response does not return.
						JsonObject waybillOrderInfoDto = FindTradeOrderInfoDto(singleOrder, returnOrderId, returnPackageId);
						if (waybillOrderInfoDto != null)
						{
							// Rows whose order info cannot be found are skipped without a report.
							string wkey = BuildWaybillKey((string)waybillOrderInfoDto["order_id_list"], returnPackageId);
							// An err_code in one result fails that order only; others in the batch
							// can still succeed.
							if (rd.Contains("err_code"))
							{
								string err_msg = (string)rd["err_msg"];
								work.ReportProgress((int)(k * 100 / list.Count), new object[] { wkey, err_msg, null });
							}
							else
							{
								waybillResponses[wkey] = rd;
								// The staged record is updated in place, so it must exist under
								// this key; OrderCreate staged it.
								expressCode = Utility.GetStringValue(rd["track_no"]);
								WlbWaybillCodeV2 code = wlbWaybillCodeV2Result[wkey];
								code.WaybillCode = expressCode;
								if (extend != null)
								{
									code.ApplyId = long.Parse(extend["ApplyId"].ToString());
								}
								FillToWlbWaybillCodeV2(rd, code);
								waybillCodes.Add(code);
								work.ReportProgress((int)(k * 100 / list.Count), new object[] { wkey, null, expressCode });
							}
						}
					}
				}
				else if (message != null)
				{
					// A whole-request failure reports the same message for each order in the
					// batch, from last to first.
					JsonArray arr = singleOrder["order_infos"] as JsonArray;
					// order_infos is present here because ParseToCreateReqDomain put it back or it
					// was never removed.
					for (int y = arr.Count - 1; y >= 0; y--)
					{
						JsonObject dto1 = arr.GetObject(y);
						string wkey = BuildWaybillKey((string)dto1["order_id_list"], (string)dto1["pack_id"]);
						work.ReportProgress((int)(k * 100 / list.Count), new object[] { wkey, message, null });
					}
				}
			}
			// Increases once per request, not per order.
			k++;
		}

		// Records are saved only when at least one waybill succeeded, after every request has been
		// sent.
		if (waybillCodes.Count > 0)
		{
			// Saved from this worker thread, before the completion handler runs.
			Dbase.WlbWaybillCodeV2Manager.SaveWlbWaybillCode(waybillCodes);
			// Trace uploads run only when the matching join flags are on.
			if (Utility.IsJoinInDY())
			{
				DouYinUtil.TraceBatchRecord(waybillCodes, "PRINT");
			}
			if (Utility.IsJoinInKS())
			{
				// 上传到快手
				KuaiShouUtil.LogSendOrder(waybillCodes, "https://op.jinritemai.com/");
			}
		}

		// The completion handler does not read this value.
		e.Result = true;
	}

	/// <summary>
	/// Turns a single update request into a create-shaped one by removing its per-order top-level
	/// fields; sender_info, logistics_code, user_id and order_channel are kept.
	/// </summary>
	private void ParseToCreateReqDomain(JsonObject reqDomain, JsonArray order_infos)
	{
		// 清空派发小票的快递单信息，当下单时需要
		if (order_infos != null)
		{
			// After an update attempt the order list was removed, so the caller hands it back;
			// when order_infos is still present the caller passes null.
			reqDomain.Put("order_infos", order_infos);
		}
		// These fields also exist inside the order info, so they are removed from the top level.
		reqDomain.Remove("order_id");
		reqDomain.Remove("order_id_list");
		reqDomain.Remove("track_no");
		reqDomain.Remove("shop_name");
		reqDomain.Remove("items");
		reqDomain.Remove("receiver_info");
	}

	/// <summary>
	/// 更新接口数据
	/// </summary>
	void FillToWlbWaybillCodeV2(JsonObject data, WlbWaybillCodeV2 code)
	{
		// Copies the short address, package center code and name, and sort code from a create or
		// update response onto the local record; the print completion later copies them onto the
		// form.
		code.ShortAddress = Utility.GetStringValue(data["short_address_code"]);
		code.PackageCenterCode = Utility.GetStringValue(data["package_center_code"]);
		code.PackageCenterName = Utility.GetStringValue(data["package_center_name"]);
		code.ConsigneeCode = Utility.GetStringValue(data["sort_code"]);
	}

	/// <summary>
	/// Finds the order info in a request whose order_id equals singleOrderId and whose pack_id
	/// equals packId, treating a missing pack_id as empty. Returns null when none matches.
	/// </summary>
	private JsonObject FindTradeOrderInfoDto(JsonObject reqDomain, string singleOrderId, string packId)
	{
		JsonArray arr = reqDomain["order_infos"] as JsonArray;
		// Searched from last to first, so with duplicates the last matching entry is returned.
		for (int j = arr.Count - 1; j >= 0; j--)
		{
			JsonObject dto = arr.GetObject(j);
			string orderId = dto["order_id"].ToString();
			string packageId = (string)dto["pack_id"];
			// A missing pack_id is treated as empty, so it matches a response without one.
			if (packageId == null)
			{
				packageId = string.Empty;
			}
			if (orderId.Equals(singleOrderId))
			{
				// Both sides empty counts as a match; the Equals check below covers the non-empty
				// case.
				if (string.IsNullOrEmpty(packageId) && string.IsNullOrEmpty(packId))
				{
					return dto;
				}
				else if (packageId.Equals(packId))
				{
					return dto;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reverses BuildWaybillKey: "11,12\tBG1" gives ["11,12", "BG1"]. Because BuildWaybillKey
	/// always writes the tab, an empty package id still yields two parts.
	/// </summary>
	static string[] ParseWaybillKey(string key)
	{
		return key.Split(new char[] { '\t' });
	}

	/// <summary>
	/// Joins the trimmed order id string and the package id with a tab, e.g. "11 " and "BG2" give
	/// "11\tBG2". Used as the key in both dictionaries and in every progress payload.
	/// </summary>
	static string BuildWaybillKey(string orderId, string packageId)
	{
		return orderId.Trim() + "\t" + packageId;
	}

	/// <summary>
	/// Applies one create/update result to its grid row: red error text, or "下单成功" with the number
	/// written to the cell and the form. It then records the waybill in the trade status table for
	/// each trade id. Runs on the UI thread.
	/// </summary>
	void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		object[] objs = e.UserState as object[];
		// The first payload item is the waybill key; the order id and short package id are split
		// from it.
		string[] parts = ParseWaybillKey(objs[0] as string);
		string orderId = parts[0];
		string packageId = parts[1];
		string message = (string)objs[1];
		string expressCode = (string)objs[2];
		// The row is found again by its current cell values, so a row edited during the run may
		// not be found.
		DataGridViewRow row = this.FindRow(orderId, packageId);
		if (row != null)
		{
			// A non-null message means this order failed.
			if (message != null)
			{
				row.Cells["colResult"].Value = message;
				row.Cells["colResult"].Style.ForeColor = Color.Red;
			}
			else
			{
				// The status text is set even when the number comes back empty.
				row.Cells["colResult"].Value = "下单成功";
				row.Cells["colMainNo"].Value = expressCode;
				row.Cells["colResult"].Style.ForeColor = Color.Blue;
				if (!string.IsNullOrEmpty(expressCode))
				{
					row.Cells["colMainNo"].Value = expressCode;
					if (row.Tag != null)
					{
						// The form keeps the new number so later printing uses it.
						ExpressMessage form = row.Tag as ExpressMessage;
						form.ExpressCode = expressCode;

						// 存入数据库状态表
						if (form.Trade != null && form.Trade.Tid > 0 && !string.IsNullOrEmpty(form.Trade.SellerNick))
						{
							// 入库
							if (!string.IsNullOrEmpty(form.Trade.BuyerMemo))
							{
								// BuyerMemo holds a comma-separated list of trade ids; each id
								// gets a status record and the waybill number.
								string[] tids = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
								foreach (string tidStr in tids)
								{
									// Each id must parse as a long; empty parts were already
									// removed by the split options.
									long tid = long.Parse(tidStr);
									// A status record is created first when none exists, so
									// SaveExpressInfo has a row to update.
									if (TradeStatusManager.FindTrade(tid) <= 0)
									{
										TradeStatusManager.CreateTrade(form.Trade.SellerNick, tid, form.Trade.BuyerNick,
											form.Trade.Created, form.Trade.Modified);
									}
									// The server Code, not CpCode, is stored with the number.
									TradeStatusManager.SaveExpressInfo(tid, this.DyServer.Code, expressCode);
									// Only trades that Utility.IsTBTrade accepts are queued for
									// the trace push.
									if (Utility.IsTBTrade(form.Trade.SellerNick))
									{
										Main.PushTBTradeTraceToQueue(tid.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
									}
									// Marks that at least one status record was written.
									this.SuccessCount = 1;
								}
							}
							else
							{
								// Without BuyerMemo, the trade's own Tid is used.
								if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0)
								{
									TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick,
										form.Trade.Created, form.Trade.Modified);
								}
								TradeStatusManager.SaveExpressInfo(form.Trade.Tid, this.DyServer.Code, expressCode);
								if (Utility.IsTBTrade(form.Trade.SellerNick))
								{
									Main.PushTBTradeTraceToQueue(form.Trade.Tid.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
								}
								this.SuccessCount = 1;
							}
						}
					}
				}
			}
		}
		Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " %...");
	}

	/// <summary>
	/// Saves the branch used for this run as the per-server default, then removes the progress bar.
	/// </summary>
	void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		// The dialog may have closed during the run.
		if (this.IsDisposed) return;

		// 保存默认使用的物流网点
		DouYinUtil.DyBranchAccount account = this.cmbSite.SelectedItem as DouYinUtil.DyBranchAccount;
		// The address text is saved, because SelectedWLSite matches on BranchAddress when the
		// dialog opens next time.
		if (account != null)
		{
			UserSetting.DefaultELogisticsBranch["D-" + dyServer.Code] = account.BranchAddress;
			UserSetting.SaveSettingValue("DefaultELogisticsBranch", UserSetting.DefaultELogisticsBranchToString());
		}

		// Removed last so the bar stays up while the setting is written.
		Utility.CancelProgressBar(this);
	}

	/// <summary>
	/// Returns the first row whose trimmed order id cell equals orderNo and whose short package id
	/// equals packageId; rows with a null order id are skipped.
	/// </summary>
	private DataGridViewRow FindRow(string orderNo, string packageId)
	{
		for (int i = 0; i < this.grdTrades.Rows.Count; i++)
		{
			// 订单号匹配上，并且包裹号也相同
			if (this.grdTrades.Rows[i].Cells["colOrderId"].Value != null
				&& orderNo.Equals(this.grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim())
				&& packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
			{
				return this.grdTrades.Rows[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same search, but matched on the trimmed waybill number cell instead of the package id; used
	/// by cancellation, where the key holds the number.
	/// </summary>
	private DataGridViewRow FindRowByCode(string orderNo, string waybillCode)
	{
		for (int i = 0; i < this.grdTrades.Rows.Count; i++)
		{
			// 订单号匹配上，并且运单号也相同
			if (this.grdTrades.Rows[i].Cells["colOrderId"].Value != null
				&& orderNo.Equals(this.grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim())
				&& waybillCode.Equals(GetCellValue(grdTrades.Rows[i].Cells["colMainNo"])))
			{
				return this.grdTrades.Rows[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Checks that a branch is selected, checks the quota when cpType is above 1, validates the
	/// rows, then creates waybills. The service type is saved as the server default once requests
	/// are submitted.
	/// </summary>
	private void btnCreate_Click(object sender, EventArgs e)
	{
		// Without a branch there is no sender address or branch code for the request.
		if (cmbSite.SelectedItem == null)
		{
			MessageBox.Show("请先选择物流网点");
			return;
		}

		// 检查余额是否足够
		if (cpType > 1)
		{
			// needCount counts checked rows with an order id and no waybill number yet (cell null
			// or at most 1 character).
			List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
			int needCount = 0;
			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i].Cells["colOrderId"].Value != null)
				{
					// A single "0" counts as no number, because cancellation writes "0" into the
					// form.
					if (rows[i].Cells["colMainNo"].Value == null
						|| rows[i].Cells["colMainNo"].Value.ToString().Length <= 1)
					{
						needCount++;
					}
				}
			}
			DouYinUtil.DyBranchAccount account = this.cmbSite.SelectedItem as DouYinUtil.DyBranchAccount;
			// A zero or negative balance stops creation only when at least one new waybill is
			// needed.
			if (account.Quantity <= 0 && needCount > 0)
			{
				MessageBox.Show("面单余额不足，请与该物流网点联系");
				return;
			}
			// A balance of 3 with 5 needed asks whether to go on; the user can still continue.
			if (account.Quantity < needCount)
			{
				if (!Utility.ShowQuestionDialog("面单余额不足" + needCount + "单，是否继续生成电子面单？"))
				{
					return;
				}
			}
		}

		// Validation also fills an empty district with "-" before the requests are built.
		if (checkData())
		{
			// Returns as soon as the worker has started; results arrive through the progress
			// events.
			this.OrderCreate();
			// The default is saved only when there is a real choice, i.e. more than one option.
			if (this.pnlServiceType.Visible && cmbServiceType.Items.Count > 1
				&& this.cmbServiceType.SelectedItem != null)
			{
				this.DyServer.SetDefaultServiceType(((Option)this.cmbServiceType.SelectedItem).Value);
			}
		}
		else
		{
			MessageBox.Show("数据有误，请先排查红叹号标注的行");
		}
	}

	/// <summary>
	/// Collects checked rows that have a waybill number longer than 1 character, keyed by waybill
	/// key, asks for confirmation with the count, and cancels them.
	/// </summary>
	private void btnCancel_Click(object sender, EventArgs e)
	{
		Dictionary<string, string> orderId2ExpressCode = new Dictionary<string, string>();
		List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
		if (rows.Count <= 0)
		{
			MessageBox.Show("请先选择订单");
			return;
		}
		for (int i = 0; i < rows.Count; i++)
		{
			// Rows with no number, or a one-character placeholder, are skipped.
			if (rows[i].Cells["colOrderId"].Value != null
				&& rows[i].Cells["colMainNo"].Value != null
				&& rows[i].Cells["colMainNo"].Value.ToString().Trim().Length > 1)
			{
				string orderNo = rows[i].Cells["colOrderId"].Value.ToString().Trim();
				// Same key shape as creation, so progress messages can be split into order id and
				// package id.
				string wkey = BuildWaybillKey(orderNo, PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"])));
				orderId2ExpressCode[wkey] = rows[i].Cells["colMainNo"].Value.ToString().Trim();
			}
		}
		// All checked rows without numbers leave nothing to cancel.
		if (orderId2ExpressCode.Count <= 0)
		{
			MessageBox.Show("没有可取消的订单");
			return;
		}
		// The count in the question is the number of distinct keys, not checked rows.
		if (Utility.ShowConfirmDialog("确定取消这" + orderId2ExpressCode.Count + "个电子面单吗？"))
		{
			this.Cancel(orderId2ExpressCode);
		}
	}

	/// <summary>
	/// Starts the cancel worker; the bar maximum is the number of waybills because progress is
	/// reported as a running count.
	/// </summary>
	private void Cancel(Dictionary<string, string> orders)
	{
		// The bar is scaled to the count, not to 100.
		Utility.ShowProgressBar(this, orders.Count, "正在准备...");
		BackgroundWorker requestWorker = new BackgroundWorker();
		requestWorker.WorkerSupportsCancellation = true;
		requestWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
		requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
		requestWorker.WorkerReportsProgress = true;
		requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);

		requestWorker.RunWorkerAsync(orders);
	}

	/// <summary>
	/// Cancels each waybill one at a time and reports { key, number, message }. Successfully
	/// cancelled numbers are then marked cancelled in the local store in one call.
	/// </summary>
	void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		Dictionary<string, string> dict = e.Argument as Dictionary<string, string>;
		BackgroundWorker work = sender as BackgroundWorker;
		List<string> paths = new List<string>();
		int i = 0;
		foreach (string orderId in dict.Keys)
		{
			string expressCode = dict[orderId];
			// Sent with the current token and extend, so a shared branch must still be selected
			// when cancelling its waybills.
			string message = DouYinUtil.PostWaybillCancel(accessToken, DyServer.WpCode, expressCode, extend);
			if (message == null)
			{
				paths.Add(expressCode);
			}
			i++;
			// The progress value is the count so far, e.g. 2 after the second waybill.
			work.ReportProgress(i, new object[] { orderId, expressCode, message });
		}
		// The local update runs only when at least one cancel succeeded.
		if (paths.Count > 0)
		{
			WlbWaybillCodeV2Manager.UpdateCanceled(this.DyServer.CpCode, paths);
		}
		e.Result = true;
	}

	void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		// The payload is the waybill key, tracking number, then the error message (null on success).
		object[] objs = e.UserState as object[];
		// Only the order id is needed, because the row is found by order id and waybill number.
		string orderId = ParseWaybillKey(objs[0] as string)[0];
		string expressCode = objs[1] as string;
		string message = objs[2] as string;
		// The row must still show the cancelled number, since FindRowByCode matches on it.
		DataGridViewRow row = this.FindRowByCode(orderId, expressCode);
		if (row != null)
		{
			if (message != null)
			{
				// Errors stay in red and the number is kept.
				row.Cells["colResult"].Value = message;
				row.Cells["colResult"].Style.ForeColor = Color.Red;
			}
			else
			{
				row.Cells["colResult"].Value = "取消成功";
				row.Cells["colMainNo"].Value = string.Empty;
				row.Cells["colResult"].Style.ForeColor = Color.Blue;

				// 清空本地缓存结果
				List<string> ids = new List<string>();
				// Every cached response with this track number is found first and removed
				// afterwards, because a dictionary cannot be changed while it is being enumerated.
				foreach (string wkey in waybillResponses.Keys)
				{
					if (expressCode.Equals(Utility.GetStringValue(waybillResponses[wkey]["track_no"])))
					{
						ids.Add(wkey);
					}
				}
				// The staged record goes too, so a later print cannot use the cancelled waybill.
				foreach (string id in ids)
				{
					waybillResponses.Remove(id);
					wlbWaybillCodeV2Result.Remove(id);
				}

				// "0" is written instead of an empty number; btnCreate_Click and btnCancel_Click
				// treat any value of 1 character or less as no waybill.
				string expressCode0 = "0";
				if (row.Tag != null)
				{
					ExpressMessage form = row.Tag as ExpressMessage;
					// The form is updated in memory; the trade ids below are handled exactly as on
					// creation.
					form.ExpressCode = "0";
					// 存入数据库状态表
					if (form.Trade != null && form.Trade.Tid > 0 && !string.IsNullOrEmpty(form.Trade.SellerNick))
					{
						// 入库
						if (!string.IsNullOrEmpty(form.Trade.BuyerMemo))
						{
							// Each id in BuyerMemo gets the "0" number.
							string[] tids = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
							foreach (string tidStr in tids)
							{
								long tid = long.Parse(tidStr);
								if (TradeStatusManager.FindTrade(tid) <= 0)
								{
									TradeStatusManager.CreateTrade(form.Trade.SellerNick, tid, form.Trade.BuyerNick,
										form.Trade.Created, form.Trade.Modified);
								}
								TradeStatusManager.SaveExpressInfo(tid, this.DyServer.Code, expressCode0);
								this.SuccessCount = 1;
							}
						}
						else
						{
							if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0)
							{
								TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick,
									form.Trade.Created, form.Trade.Modified);
							}
							TradeStatusManager.SaveExpressInfo(form.Trade.Tid, this.DyServer.Code, expressCode0);
							this.SuccessCount = 1;
						}
					}
				}
			}
		}
		Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单中，已完成 " + e.ProgressPercentage + " 个...");
	}

	/// <summary>
	/// Closes the bar when the dialog is still open.
	/// </summary>
	void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (this.IsDisposed) return;
		Utility.CancelProgressBar(this);
	}

	/// <summary>
	/// Preview shares the print path; btnPrint_Click tells them apart by comparing sender with
	/// btnPreview.
	/// </summary>
	private void btnPreview_Click(object sender, EventArgs e)
	{
		this.btnPrint_Click(sender, e);
	}

	/// <summary>
	/// Builds a key-to-number map for the checked rows and stages local records for keys not seen
	/// yet, then starts print checking. A row without a usable number is kept with an empty value
	/// so the worker can report it.
	/// </summary>
	private void btnPrint_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
		if (rows.Count <= 0)
		{
			MessageBox.Show("请先选择订单");
			return;
		}

		// 准备打印
		if (lstPrinter.SelectedIndex < 0)
		{
			MessageBox.Show("请选择打印机");
			return;
		}
		// The last template is the design entry, so it is refused like no selection.
		if (cmbTemplate.SelectedIndex < 0 || cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1)
		{
			MessageBox.Show("请选择打印模板");
			return;
		}

		// The branch code is needed for the staged records below.
		DouYinUtil.DyBranchAccount account = this.cmbSite.SelectedItem as DouYinUtil.DyBranchAccount;
		if (account == null)
		{
			MessageBox.Show("请先选择物流网点");
			return;
		}

		// Maps waybill key to number; two checked rows with the same key produce one entry.
		Dictionary<string, string> orderId2ExpressCode = new Dictionary<string, string>();
		for (int i = 0; i < rows.Count; i++)
		{
			string orderNo = GetCellValue(rows[i].Cells["colOrderId"]);
			string expressCode = GetCellValue(rows[i].Cells["colMainNo"]);
			string packageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));

			string wkey = BuildWaybillKey(orderNo, packageId);
			// Numbers of 2 characters or fewer count as missing.
			if (string.IsNullOrEmpty(expressCode) || expressCode.Length <= 2)
			{
				orderId2ExpressCode[wkey] = string.Empty;
			}
			else
			{
				orderId2ExpressCode[wkey] = expressCode;
			}

			// Records already staged by OrderCreate are not replaced; the worker replaces them
			// later with the saved record.
			if (!this.wlbWaybillCodeV2Result.ContainsKey(wkey))
			{
				ExpressMessage form = rows[i].Tag as ExpressMessage;
				WlbWaybillCodeV2 eObj = new WlbWaybillCodeV2();
				eObj.WaybillCode = expressCode;
				eObj.Branch = account.BranchCode;
				eObj.ProductType = this.GetProductTypeName();
				eObj.SellerNick = form.SellerNick;
				eObj.OrderId = orderNo;
				eObj.PackageId = packageId;
				eObj.CP = this.DyServer.CpCode;
				eObj.Province = form.ReceiverProvince;
				eObj.City = form.ReceiverCity;
				eObj.Town = form.ReceiverTown;
				eObj.Address = form.ReceiverAddress;
				eObj.Mobile = form.ReceiverMobile;
				if (string.IsNullOrEmpty(eObj.Mobile))
				{
					eObj.Mobile = form.ReceiverTel;
				}
				eObj.Name = form.ReceiverName;
				if (!string.IsNullOrEmpty(form.Weight))
				{
					eObj.Weight = Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim());
				}
				eObj.PrintConfig = form[wareExplainFormat].ToString();
				eObj.Memo = form.OrderNote;   // 摘要为卖家备注
				wlbWaybillCodeV2Result[wkey] = eObj;
			}
		}

		// Only a preview of more than 100 waybills asks first.
		if (sender == this.btnPreview && orderId2ExpressCode.Count > 100)
		{
			if (!Utility.ShowConfirmDialog("预览过多面单可能导致电脑卡死，确定要预览吗" + orderId2ExpressCode.Count + "个面单吗？"))
			{
				return;
			}
		}
		if (orderId2ExpressCode.Count > 0)
		{
			// The map is passed on, and the worker may remove keys from it.
			this.CheckPrint(orderId2ExpressCode, sender == this.btnPreview);
		}
		else
		{
			MessageBox.Show("打印失败，无有效订单");
		}
	}

	/// <summary>
	/// Starts the print-check worker with the key map and the preview flag; the bar maximum is the
	/// number of keys.
	/// </summary>
	private void CheckPrint(Dictionary<string, string> orders, bool preview)
	{
		// Progress values are counts up to orders.Count.
		Utility.ShowProgressBar(this, orders.Count, "正在准备...");
		BackgroundWorker requestWorker = new BackgroundWorker();
		requestWorker.WorkerSupportsCancellation = true;
		requestWorker.DoWork += new DoWorkEventHandler(requestPrintWorker_DoWork);
		requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintWorker_RunWorkerCompleted);
		requestWorker.WorkerReportsProgress = true;
		requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestPrintWorker_ProgressChanged);

		// The map and flag travel together as one argument and come back in the result.
		requestWorker.RunWorkerAsync(new object[] { orders, preview });
	}

	/// <summary>
	/// Sorts keys into three groups. Keys already created in this session are checked against the
	/// saved record: a duplicate encrypted distribution is dropped, and a printed one is flagged.
	/// Keys without a number get an error. Every other key must match a saved record. Print data is
	/// then fetched in blocks of 10 numbers and stored in waybillResponses.
	/// </summary>
	void requestPrintWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		object[] objs = e.Argument as object[];
		Dictionary<string, string> dict = objs[0] as Dictionary<string, string>;
		bool preview = (bool)objs[1];
		BackgroundWorker work = sender as BackgroundWorker;
		int i = 1;
		// delIds collects keys to remove from the map after the loop, since it cannot change while
		// being enumerated.
		List<string> delIds = new List<string>();
		List<string> codes = new List<string>();
		// Progress payloads here are { key, number to show, null / "PRINTED" / error }.
		foreach (string wkey in dict.Keys)
		{
			// Keys created during this session already have a response and are checked against the
			// store first.
			if (this.waybillResponses.ContainsKey(wkey))
			{
				string waybillCode = dict[wkey];
				// Looked up by carrier and number, because another order may hold the same number.
				WlbWaybillCodeV2 code1 = Dbase.WlbWaybillCodeV2Manager.FindCodeByCode(this.DyServer.CpCode, waybillCode);
				if (code1 != null)
				{
					var parts = ParseWaybillKey(wkey);
					string orderNo = parts[0];
					// The same number saved for another order with a distribution memo means an
					// earlier encrypted distribution order; the key is dropped and the user is
					// told to choose a package id.
					if (!code1.OrderId.Equals(orderNo) && code1.Memo != null && code1.Memo.Contains("加密分销"))
					{
						delIds.Add(wkey);
						// continue skips codes.Add, so this key is not printed.
						work.ReportProgress(0, new object[] { wkey, waybillCode, "分销重复下单，请选择包裹号再生成" });
						continue;
					}
					else
					{
						// Any print time after the 1970 epoch means the waybill was printed
						// before; it is still printed, with an orange warning.
						if (code1.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
						{
							// "PRINTED" in the third slot is the marker
							// requestPrintWorker_ProgressChanged checks for.
							work.ReportProgress(0, new object[] { wkey, waybillCode, "PRINTED" });
						}
						else
						{
							// The number shown comes from the response's waybill_code field.
							work.ReportProgress(0, new object[] { wkey, DouYinUtil.GetStringValue(this.waybillResponses[wkey]["waybill_code"]), null });
						}
					}
				}
				else
				{
					// No saved record: still printed, showing the response number.
					work.ReportProgress(0, new object[] { wkey, DouYinUtil.GetStringValue(this.waybillResponses[wkey]["waybill_code"]), null });
				}
				// Both branches above that do not skip end up here and go on to validation.
				codes.Add(wkey);
			}
			else if (string.IsNullOrEmpty(dict[wkey]))
			{
				// i is increased only when a row is reported as failed or handled.
				work.ReportProgress(i++, new object[] { wkey, null, "请生成面单后再打印" });
			}
			else
			{
				// Numbers entered or kept from earlier sessions go to validation without a session
				// response.
				codes.Add(wkey);
			}
		}

		// Dropped keys are removed so the completion handler does not print them.
		foreach (string wkey in delIds)
		{
			dict.Remove(wkey);
		}

		// 根据物流订单，已下单成功的订单获取打印面单数据
		List<string> expressCodes = new List<string>();
		// Every key must match a saved record with the same number and carrier; the saved record
		// then replaces the staged one.
		foreach (string wkey in codes)
		{
			string expressCode = dict[wkey];
			var parts = ParseWaybillKey(wkey);
			string orderId = parts[0];
			WlbWaybillCodeV2 eObj = Dbase.WlbWaybillCodeV2Manager.FindCode(orderId, parts[1]);
			// A number typed by hand that was never saved fails here.
			if (eObj == null || !expressCode.Equals(eObj.WaybillCode) || !DyServer.CpCode.Equals(eObj.CP))
			{
				work.ReportProgress(i++, new object[] { wkey, null, "请生成面单后再打印" });
				continue;
			}
			else
			{
				expressCodes.Add(expressCode);
				// The saved record supplies sorting fields that were not staged.
				wlbWaybillCodeV2Result[wkey] = eObj;
			}
		}

		// Nothing is requested when no key passed validation.
		if (expressCodes.Count > 0)
		{
			List<List<string>> blocks = new List<List<string>>();
			// Up to 10 numbers go in one block; 23 numbers give blocks of 10, 10 and 3.
			if (expressCodes.Count <= 10)
			{
				blocks.Add(expressCodes);
			}
			else
			{
				// 每段 10 个
				for (int j = 0; j < expressCodes.Count; j += 10)
				{
					// Each block holds 10 numbers except the last, which holds what remains.
					int len = 10;
					// With 23 numbers and j = 20, 3 remain, so len becomes 3.
					if (expressCodes.Count - j < 10)
					{
						len = expressCodes.Count - j;
					}
					List<string> splits = new List<string>();
					splits.AddRange(expressCodes.GetRange(j, len));
					blocks.Add(splits);
				}
			}

			foreach (List<string> ecs in blocks)
			{
				string message = null;
				// Print data is requested per block with the current token.
				JsonArray arr = DouYinUtil.RequestWaybillPrintData(accessToken, DyServer.WpCode, ecs, out message);
				if (message == null)
				{
					// Each returned item is matched back to its key by track number.
					for (int j = 0; j < arr.Count; j++)
					{
						JsonObject rd = arr.GetObject(j);
						string returnExpressCode = (string)rd["track_no"];
						// The first key whose number equals the returned one is used.
						string wkey = FindKeyByWaybillCode(dict, returnExpressCode);
						if (wkey != null)
						{
							var parts = ParseWaybillKey(wkey);
							string orderNo = parts[0];
							string packageId = parts[1];

							// A per-item error fails only that waybill.
							if (rd.Contains("err_code"))
							{
								string err_msg = (string)rd["err_msg"];
								work.ReportProgress(i++, new object[] { wkey, returnExpressCode, err_msg });
							}
							else
							{
								// Keys entered by number have no response yet, so a minimal one
								// with order, package and track number is made.
								if (!this.waybillResponses.ContainsKey(wkey))
								{
									// 需保留用户配置的面单对象信息
									JsonObject rd1 = new JsonObject();
									rd1.Put("order_id", orderNo);
									rd1.Put("pack_id", packageId);
									rd1.Put("track_no", returnExpressCode);
									waybillResponses[wkey] = rd1;
								}
								// print_data and sign are added to the response; the completion
								// handler copies them onto the form.
								waybillResponses[wkey].Put("print_data", (string)rd["print_data"]);
								waybillResponses[wkey].Put("sign", (string)rd["sign"]);
							}
						}
					}
				}
				else
				{
					// A block-level error is reported for each number in the block; the loop
					// variable holds a waybill number.
					foreach (string singleOrderId in ecs)
					{
						string wkey = FindKeyByWaybillCode(dict, singleOrderId);
						if (wkey != null)
						{
							work.ReportProgress(i++, new object[] { wkey, singleOrderId, message });
						}
					}
				}
			}
		}

		// The possibly reduced map and the flag are handed to the completion handler.
		e.Result = new object[] { dict, preview };
	}

	/// <summary>
	/// Linear search for the first key whose number equals waybillCode; null when none does. Keys
	/// with empty numbers never match a non-empty code.
	/// </summary>
	private string FindKeyByWaybillCode(Dictionary<string, string> orders, string waybillCode)
	{
		foreach (string key in orders.Keys)
		{
			if (orders[key].Equals(waybillCode)) { return key; }
		}
		return null;
	}

	/// <summary>
	/// Shows print-check results. The payload is { key, number to show, marker }: despite the local
	/// names, message holds the number and expressCode holds null, "PRINTED" or an error text.
	/// </summary>
	void requestPrintWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		object[] objs = e.UserState as object[];
		var parts = ParseWaybillKey(objs[0] as string);
		string orderId = parts[0];
		string packageId = parts[1];
		// objs[1] is the waybill number to display, or null.
		string message = objs[1] as string;
		string expressCode = objs[2] as string;
		// The row is found by order id and short package id.
		DataGridViewRow row = this.FindRow(orderId, packageId);
		if (row != null)
		{
			if (expressCode != null)
			{
				// "PRINTED" means a repeat print, shown in orange; the number is still written
				// when one was sent.
				if ("PRINTED".Equals(expressCode))
				{
					if (!string.IsNullOrEmpty(message))
					{
						row.Cells["colMainNo"].Value = message;
					}
					row.Cells["colResult"].Value = "已校验，面单属重复打印";
					row.Cells["colResult"].Style.ForeColor = Color.Orange;
				}
				else
				{
					// Any other non-null marker is an error text, shown in red.
					row.Cells["colResult"].Value = expressCode;
					row.Cells["colResult"].Style.ForeColor = Color.Red;
				}
			}
			else
			{
				// A null marker means the check passed.
				row.Cells["colResult"].Value = "打印校验成功";
				row.Cells["colResult"].Style.ForeColor = Color.Blue;
				if (!string.IsNullOrEmpty(message))
				{
					row.Cells["colMainNo"].Value = message;
				}
			}
		}
		// The progress value is a count, not a percent.
		Utility.SetProgressBar(this, e.ProgressPercentage, "打印校验，已完成 " + e.ProgressPercentage + " 个...");
	}

	/// <summary>
	/// Builds the forms to print from keys that still have a row, a response and a local record. It
	/// copies grid edits, routing fields and the sign/print data onto each form, numbers the pages
	/// from 1, and hands the list to Print.
	/// </summary>
	void requestPrintWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (this.IsDisposed) return;

		Utility.CancelProgressBar(this);

		// The map may have lost dropped keys in the worker.
		object[] objs = e.Result as object[];
		Dictionary<string, string> dict = objs[0] as Dictionary<string, string>;
		bool preview = (bool)objs[1];

		List<ExpressMessage> forms = new List<ExpressMessage>();
		int k = 1;
		// Map order decides page order.
		foreach (string wkey in dict.Keys)
		{
			var parts = ParseWaybillKey(wkey);
			string orderId = parts[0];
			DataGridViewRow row = this.FindRow(orderId, parts[1]);
			// Keys without a response were not fetched or failed, and are skipped quietly.
			if (row != null && this.waybillResponses.ContainsKey(wkey))
			{
				WlbWaybillCodeV2 eObj = null;
				if (this.wlbWaybillCodeV2Result.ContainsKey(wkey))
				{
					eObj = this.wlbWaybillCodeV2Result[wkey];
				}
				if (eObj != null)
				{
					ExpressMessage form = row.Tag as ExpressMessage;
					// A merged id list like "11,12,13" becomes "11H3" for printing.
					form.OrderId = this.BuildSimpleOrderId(this.GetCellValue(row.Cells["colOrderId"]));
					form.ExpressCode = dict[wkey];
					PushRowDataToForm(row, form);
					// A weight above 0 is printed with "KG" appended, e.g. "1.2" becomes "1.2KG";
					// otherwise it is cleared.
					double w = Utility.ParseDouble(this.GetCellValue(row.Cells["colWeight"]));
					if (w > 0)
					{
						form.Weight = this.GetCellValue(row.Cells["colWeight"]) + "KG";
					}
					else
					{
						form.Weight = string.Empty;
					}
					// eObj is known to be non-null here, so this block always runs.
					if (eObj != null)
					{
						// 设置合同物流
						if (!string.IsNullOrEmpty(eObj.ShortAddress))
						{
							// The short address replaces the route name PushRowDataToForm set, but
							// only when present.
							form.ReceiverSite = eObj.ShortAddress;
						}
						form.ReceiverSiteCode = eObj.ConsigneeCode;
						// 设置始发物流
						if (!string.IsNullOrEmpty(eObj.ShippingName))
						{
							form.SenderSite = eObj.ShippingName;
						}
						form.SenderSiteCode = eObj.ShippingCode;
						// 设置道口及集包
						form.PackageCenterCode = eObj.PackageCenterCode;
						form.PackageCenterName = eObj.PackageCenterName;
					}
					//面单类型
					if (this.cmbServiceType.Visible && cmbServiceType.SelectedItem != null)
					{
						form.Extend1 = ((Option)this.cmbServiceType.SelectedItem).Text;
					}
					// The shop's website fills in only when the form has none.
					ShopMail mail = AppCache.GetShopMail(form.SellerNick);
					if (mail != null && !string.IsNullOrEmpty(mail.Website.Trim()) && string.IsNullOrEmpty(form.Website))
					{
						form.Website = mail.Website;
					}
					// The server may return a different form object, which replaces the local
					// reference.
					form = this.DyServer.ReBuildForm(form);

					// Extend9 holds the signature and Extend10 the encrypted print data;
					// PrintWithDyPrinter sends them as signature and encryptedData.
					form.Extend9 = DouYinUtil.GetStringValue(waybillResponses[wkey]["sign"]);
					form.Extend10 = DouYinUtil.GetStringValue(waybillResponses[wkey]["print_data"]);
					// Page numbers count only printed forms.
					form.PageNo = k.ToString();
					k++;

					forms.Add(form);
				}
			}
		}
		// Every key failed or was dropped.
		if (forms.Count <= 0)
		{
			MessageBox.Show("打印失败，无有效订单");
			return;
		}

		// Print decides between preview and real printing and repeats the printer check.
		this.Print(forms, preview);
	}

	/// <summary>
	/// Copies the editable cells back onto the form, rebuilds the front and full address text, sets
	/// the route name from city and town, and takes the service config from the cell Tag only while
	/// the service column is visible. Sender name and mobile are replaced only by non-empty cells.
	/// </summary>
	private void PushRowDataToForm(DataGridViewRow row, ExpressMessage form)
	{
		// The goods text is written back under the key that wareExplainFormat currently selects.
		form[this.wareExplainFormat] = this.GetCellValue(row.Cells["colExplain1"]);
		form.OrderNum = this.GetCellValue(row.Cells["colNum"]);
		form.Weight = this.GetCellValue(row.Cells["colWeight"]);
		form.ReceiverName = this.GetCellValue(row.Cells["colName"]);
		form.ReceiverTel = this.GetCellValue(row.Cells["colPhone"]);
		form.ReceiverMobile = this.GetCellValue(row.Cells["colMobile"]);
		form.ReceiverProvince = this.GetCellValue(row.Cells["colState"]);
		form.ReceiverCity = this.GetCellValue(row.Cells["colCity"]);
		form.ReceiverTown = this.GetCellValue(row.Cells["colDistrict"]);
		form.ReceiverAddress = this.GetCellValue(row.Cells["colAddress"]);
		form.ReceiverZipcode = this.GetCellValue(row.Cells["colZipcode"]);
		// Front address is province, city and town joined by single spaces; the full address adds
		// the street.
		form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
		form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
		// Route name from the city and town; the print completion may replace it with the
		// response's short address.
		form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);  //物流线路
		form.BuyerMessage = this.GetCellValue(row.Cells["colBuyerMessage"]);
		form.OrderNote = this.GetCellValue(row.Cells["colMemo"]);
		// A hidden column means no services, so ExtendData is cleared and OrderCreate sends none.
		if (this.colService.Visible)
		{
			// 物流服务
			form.ExtendData = row.Cells["colService"].Tag;
		}
		else
		{
			form.ExtendData = null;
		}

		// Empty sender cells keep the values already on the form.
		string senderName = this.GetCellValue(row.Cells["colSenderName"]);
		if (!string.IsNullOrEmpty(senderName))
		{
			form.SenderName = senderName;
		}
		string senderMobile = this.GetCellValue(row.Cells["colSenderMobil"]);
		if (!string.IsNullOrEmpty(senderMobile))
		{
			form.SenderMobile = senderMobile;
		}
	}

	/// <summary>
	/// Shortens a merged id list to its first id plus "H" and the part count: "11,12,13" gives
	/// "11H3". Single ids and null or empty values come back unchanged.
	/// </summary>
	private string BuildSimpleOrderId(string orderIds)
	{
		if (string.IsNullOrEmpty(orderIds)) return orderIds;

		var arr = orderIds.Split(',');
		if (arr.Length > 1)
		{
			// The count includes blank parts, so "11,,12" gives "11H3".
			return arr[0] + "H" + arr.Length;
		}

		return arr[0];
	}


	/// <summary>
	/// Final step before sending: for a real print of more than one form it asks whether to repeat
	/// when the last such print was less than 5 hours ago. It then records status and reports the
	/// orders before printing.
	/// </summary>
	private void Print(List<ExpressMessage> ds, bool preview)
	{
		if (this.lstPrinter.SelectedIndex < 0)
		{
			Utility.ShowToolTip(this.lstPrinter, "请选择打印机", ToolTipIcon.Error);
			return;
		}
		// Single forms and previews never ask; the alert can be switched off in user settings.
		if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint)
		{
			// t is the time since the last multi-form real print; at the start it is huge because
			// lastPrintAllTime starts at MinValue.
			TimeSpan t = DateTime.Now - lastPrintAllTime;
			// 12.3 minutes ago is shown as "13分钟前"; a "no" answer cancels the print.
			if (t.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(t.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
			{
				return;
			}
		}
		// Status is recorded and orders are reported only for real prints, not previews.
		if (!preview)
		{
			// Set before printing, so a print that later fails still counts for the repeat
			// warning.
			lastPrintAllTime = DateTime.Now;
			UpdatePrintStatus(ds);
			if (Utility.IsJoinInKS())
			{
				// 日志发送
				KuaiShouUtil.LogOrder(ds, 8);
			}
			DouYinUtil.ReportOrderQuery(ds, "print_order_list", false);
		}
		// The printer name is the selected list text.
		PrintWithDyPrinter(ds, lstPrinter.SelectedItem.ToString(), preview);
	}

	/// <summary>
	/// Saves the printer, template and service type per server plus the last used platform. It then
	/// makes sure every printed trade id has a status record, and queues a notice for each shop
	/// whose nick has no ":", with that shop's trade ids joined by ";".
	/// </summary>
	void UpdatePrintStatus(List<ExpressMessage> ds)
	{
		// Read back by bindPrinterList under the same "D-"+Code key.
		UserSetting.ExpressTemplatePrinter["D-" + this.DyServer.Code] = lstPrinter.SelectedItem.ToString();
		UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

		// 记录物流模板选择
		DouYinUtil.DyTemplate temp = cmbTemplate.SelectedItem as DouYinUtil.DyTemplate;
		// The template id is saved; SelectedTemplate accepts an id or a name.
		UserSetting.ExpressTemplate["D-" + this.DyServer.Code] = temp.TemplateId;
		UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());

		// Written only when the service panel is in use.
		if (pnlServiceType.Visible && cmbServiceType.SelectedValue != null)
		{
			UserSetting.ExpressTemplate["D-PT-" + DyServer.Code] = cmbServiceType.SelectedValue.ToString();
			UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
		}

		// Stores the platform as "DY:" plus the carrier code.
		WSHelper.UserSetting.LastPrintEPlatform = "DY:" + this.DyServer.CpCode;
		WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

		// Only forms with a real trade (Tid above 0) get status records.
		foreach (var form in ds)
		{
			if (form.Trade != null && form.Trade.Tid > 0)
			{
				SetPrintedStatus(form.Trade.Tid, form);
				// Merged trades list their ids in BuyerMemo; ids other than the main Tid get
				// records too.
				if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0)
				{
					string[] arr = form.Trade.BuyerMemo.Split(',');
					foreach (string id in arr)
					{
						// Non-empty parts must parse as long.
						if (id.Length > 0 && long.Parse(id) != form.Trade.Tid)
						{
							SetPrintedStatus(long.Parse(id), form);
						}
					}
				}
			}
		}

		// 发送状态同步到淘系标记
		Dictionary<string, List<long>> storeTids = new Dictionary<string, List<long>>();
		// Groups trade ids per shop, for nicks that have no ":" before their first character.
		foreach (var form in ds)
		{
			Trade trade = form.Trade;
			// IndexOf(":") <= 0 means no colon, or a colon only at position 0.
			if (trade != null && (!string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":") <= 0))
			{
				if (!storeTids.ContainsKey(trade.SellerNick))
				{
					storeTids[trade.SellerNick] = new List<long>();
				}
				// With BuyerMemo only its ids are listed; otherwise the main Tid is.
				if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0)
				{
					string[] arr = form.Trade.BuyerMemo.Split(',');
					foreach (string id in arr)
					{
						if (id.Length > 0) storeTids[trade.SellerNick].Add(long.Parse(id));
					}
				}
				else
				{
					storeTids[trade.SellerNick].Add(trade.Tid);
				}
			}
		}
		// One queued notice per shop, e.g. ids 1 and 2 become "1;2".
		foreach (string storeId in storeTids.Keys)
		{
			StringBuilder sb = new StringBuilder();
			foreach (long tid in storeTids[storeId])
			{
				if (sb.Length > 0)
				{
					sb.Append(";");
				}
				sb.Append(tid);
			}
			if (sb.Length > 0)
			{
				// Queued with the "QIMEN_CP_NOTIFY" action.
				Main.PushTBTradeTraceToQueue(sb.ToString(), storeId, "QIMEN_CP_NOTIFY");
			}
		}
	}

	/// <summary>
	/// Creates a status record for tradeId only when FindTrade returns 0 or less, copying seller,
	/// buyer and the trade's dates from msg; it writes no print flag itself.
	/// </summary>
	static void SetPrintedStatus(long tradeId, ExpressMessage msg)
	{
		if (TradeStatusManager.FindTrade(tradeId) <= 0)
		{
			TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick,
				msg.Trade.Created, msg.Trade.Modified);
		}
	}

	/// <summary>
	/// Writes "True" or "False" into every row's check cell, matching the column's TrueValue and
	/// FalseValue strings.
	/// </summary>
	private void chkHeader1_CheckedChanged(object sender, EventArgs e)
	{
		CheckBox chk = sender as CheckBox;
		for (int i = 0; i < this.grdTrades.Rows.Count; i++)
		{
			// Strings are written, not booleans, because GetCheckedRows parses the cell's
			// formatted text.
			this.grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
		}
	}

	/// <summary>
	/// Setting DialogResult closes the modal dialog with Cancel.
	/// </summary>
	private void btnBack_Click(object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.Cancel;
	}

	/// <summary>
	/// Opens an editor for two read-only columns: the goods list (index 5) and the logistics
	/// service (index 18). Header and row-header clicks, with index -1, are ignored.
	/// </summary>
	private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
	{
		if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
		{
			// Column 5 is colExplain1, which is read-only, so editing goes through this dialog.
			if (e.ColumnIndex == 5)
			{
				DlgWareExplainText dlg = new DlgWareExplainText();
				dlg.Title = "商品清单";
				// The dialog starts with the current cell text, which may be null.
				string oldValue = this.GetCellValue(this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
				dlg.Content = oldValue;
				if (dlg.ShowDialog(this).Equals(DialogResult.OK))
				{
					this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.Content;
					// The form is updated only when the text actually changed.
					if (!dlg.Content.Equals(oldValue))
					{
						ExpressMessage form = this.grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
						if (form != null)
						{
							// The same text goes to OrderWareExplain and OrderWareExplain1 to 10,
							// so every goods-list format the template may pick shows the edit.
							for (int i = 0; i <= 10; i++)
							{
								if (i == 0)
								{
									form["OrderWareExplain"] = dlg.Content;
								}
								else
								{
									form["OrderWareExplain" + i] = dlg.Content;
								}
							}
						}
					}
				}
			}
			else if (e.ColumnIndex == 18)
			{
				// The service dialog needs a branch, as the services depend on it.
				if (this.cmbSite.SelectedItem == null)
				{
					MessageBox.Show("请先选择物流网点");
					return;
				}
				// Opens with the server's service options and this row's current config from the
				// cell Tag.
				DlgWLBLogisticsService dlg = new DlgWLBLogisticsService(this.DyServer.ServiceInfos,
					this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as JsonObject);
				dlg.CpName = DyServer.Name;
				var form = this.grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
				// The order payment is passed as the amount.
				dlg.Money = Utility.ParseDouble(form.OrderPayment);
				// For every server code other than "SF" the amount is multiplied by 100, so 12.5
				// becomes 1250.
				if (!"SF".Equals(DyServer.Code))
				{
					dlg.Money = Utility.ParseDouble(form.OrderPayment) * 100;
				}
				dlg.IsLogisticsService = false;
				if (dlg.ShowDialog(this).Equals(DialogResult.OK))
				{
					// The saved settings value holds both the config and its display text.
					JsonObject jo = new JsonObject();
					jo.Put("data", dlg.ServiceConfig);
					jo.Put("text", dlg.ServiceText);
					// An empty description shows the "(点击添加)" placeholder again.
					string displayText = string.IsNullOrEmpty(dlg.ServiceText) ? "(点击添加)" : dlg.ServiceText;
					// Applying to all saves the choice for this server and copies config and text
					// into every row.
					if (dlg.ApplyToAllLine)
					{
						UserSetting.WLBLogisticsService["DY:" + DyServer.Code] = jo.ToString();
						UserSetting.SaveSettingValue("WLBLogisticsService", UserSetting.WLBLogisticsServiceToString());
						for (int i = 0; i < this.grdTrades.Rows.Count; i++)
						{
							this.grdTrades.Rows[i].Cells["colService"].Tag = dlg.ServiceConfig;
							this.grdTrades.Rows[i].Cells["colService"].Value = displayText;
						}
					}
					else
					{
						// Otherwise only this row changes; the config lives in the cell Tag, which
						// PushRowDataToForm reads.
						this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = displayText;
						this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag = dlg.ServiceConfig;
					}
				}
			}
		}
	}

	/// <summary>
	/// Commits check box and package combo edits as soon as they change, so CellValueChanged runs
	/// at once instead of when the cell loses focus.
	/// </summary>
	private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
	{
		DataGridView grd = sender as DataGridView;
		if (grd.IsCurrentCellDirty)
		{
			// Column 0 is the check box and 4 the package combo; other columns commit normally.
			if (grd.CurrentCell.ColumnIndex == 0
				|| grd.CurrentCell.ColumnIndex == 4)
			{
				grd.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}
	}

	/// <summary>
	/// Applies the selected branch. An entry with no branch code opens the shared branch
	/// application dialog and clears the selection. A "[超享]" branch switches token, nick and extend
	/// to that branch; an own branch restores the initial values and shows the service column when
	/// services exist.
	/// </summary>
	private void cmbSite_SelectedIndexChanged(object sender, EventArgs e)
	{
		// 设置余额显示
		var account = cmbSite.SelectedItem as DouYinUtil.DyBranchAccount;
		// Clearing the selection below raises this handler again with a null item, which is
		// ignored here.
		if (account != null)
		{
			// Only the placeholder added by BindPublishBranchApply has an empty code.
			if (string.IsNullOrEmpty(account.BranchCode))
			{
				var dlgApply = new DlgPublishBranchApplyAdd();
				dlgApply.StartPosition = FormStartPosition.CenterParent;
				dlgApply.Platform = 11;
				dlgApply.CpCode = this.DyServer.Code;
				dlgApply.ShowDialog(this);
				// Clearing the selection means the placeholder cannot stay selected after the
				// dialog.
				cmbSite.SelectedItem = null;
				return;
			}

			// With cpType 1 the balance is shown as unlimited.
			if (cpType > 1)
			{
				this.labRemain.Text = "电子面单余额：" + account.Quantity + "单";
			}
			else
			{
				this.labRemain.Text = "电子面单余额：不限";
			}
			// Hidden first; only the own-branch path below may show it again.
			this.colService.Visible = false;
			// The "[超享]" prefix is set in BindPublishBranchApply.
			if (account.BranchAddress.StartsWith("[超享]"))
			{
				// 设置当前body参数
				this.labRemain.Text = "电子面单余额：" + account.Quantity + "单";
				// From here on every request uses the shared branch's token.
				this.accessToken = account.SessionKey;
				this.sellerNick = account.ShopName;
				// extend travels with create, update and cancel requests and gives saved records
				// their ApplyId.
				extend = new JsonObject();
				extend.Put("ApplyId", account.ApplyId);
				extend.Put("OrganId", Utility.Ticket.OrganId);
				extend.Put("ParentId", account.ParentId);
				extend.Put("ShareId", account.ShareId);
				extend.Put("ApplyId", account.ApplyId);
				extend.Put("CpCode", this.DyServer.Code);
				extend.Put("BranchCode", account.BranchCode);
				extend.Put("UserName", Utility.Ticket.UserName);
			}
			else
			{
				// Restores the values the constructor resolved.
				this.accessToken = this.accessTokenInit;
				this.sellerNick = this.sellerNickInit;
				extend = null;
				// 物流服务
				if (DyServer.ServiceInfos.Count > 0)
				{
					this.colService.Visible = true;
				}
				else
				{
					this.colService.Visible = false;
				}
			}


		}
	}

	/// <summary>
	/// Makes sure the DY print service is reachable. A failed connect offers installation, and
	/// answering No closes the dialog; a connected but unresponsive service only shows a message.
	/// </summary>
	private void CheckPDDPrinter()
	{
		// The library is set up before connecting; PrintWithDyPrinter does the same before
		// sending.
		DYPrinterManager.InitLibrary();
		if (DYPrinterManager.Connect())
		{
			// A connection whose test fails is reported, but the dialog stays open.
			if (!DYPrinterManager.TestConnect())
			{
				MessageBox.Show("无法连接打印服务，请检查抖店打印组件是否已开启.");
				return;
			}
		}
		else
		{
			MessageBox.Show("检测失败，请先安装抖店云打印服务.");
			// The install dialog's result decides whether this dialog closes.
			DlgInstallDyPrint install = new DlgInstallDyPrint();
			if (install.ShowDialog(this).Equals(DialogResult.No))
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}
	}

	/// <summary>
	/// Builds print commands for the forms in groups of UserSetting.CNPrintLimit and sends them on
	/// a background worker. A standard template is used alone; a custom template adds a second
	/// content with the form's data over its parent standard template. Real prints also register
	/// their task ids and waybill numbers with DYPrinterManager.
	/// </summary>
	private void PrintWithDyPrinter(List<ExpressMessage> ds, string printer, bool preview)
	{
		// 准备打印
		DouYinUtil.DyTemplate temp = cmbTemplate.SelectedItem as DouYinUtil.DyTemplate;
		string templateUrl = null;
		string customTemplateURL = null;
		// Types below 20 are standard templates; custom ones, including the local entry, need a
		// standard parent.
		if (temp.Type < 20)   // 标准模板
		{
			templateUrl = temp.TemplateUrl;
		}
		else  // 自有模板
		{
			customTemplateURL = temp.TemplateUrl;
			// The parent's URL serves as the base layout; a missing parent stops printing below.
			templateUrl = this.FindStdTemplateUrl(temp.ParentId);
		}

		// Without a standard template nothing is printed.
		if (templateUrl == null)
		{
			MessageBox.Show(DyServer.Name + " 暂未开放使用(缺少标准模板)，敬请关注");
			return;
		}

		List<JsonObject> praparedTasks = new List<JsonObject>();

		// Group size from user settings; with a limit of 50, 120 forms give groups of 50, 50 and
		// 20.
		int limit = UserSetting.CNPrintLimit;
		var formsGroup = new List<List<ExpressMessage>>();
		// Up to the limit, the list is sent as one group.
		if (ds.Count <= limit)
		{
			formsGroup.Add(ds);
		}
		else
		{
			// i moves by limit each time and len shrinks for the last group.
			for (int i = 0; i < ds.Count;)
			{
				int len = limit;
				if ((ds.Count - i) < limit)
				{
					len = ds.Count - i;
				}
				var arr = new List<ExpressMessage>();
				arr.AddRange(ds.GetRange(i, len));
				formsGroup.Add(arr);
				i += limit;
			}
		}

		// k numbers documents across all groups and also becomes each form's page number.
		int k = 1;
		// 作业编号
		string taskId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
		// Each group becomes one print command with its own request id.
		foreach (var forms in formsGroup)
		{
			JsonObject print = new JsonObject();
			print.Put("cmd", "print");
			print.Put("requestID", Guid.NewGuid().ToString("N"));
			print.Put("verson", "1.0");
			JsonObject setting = new JsonObject();
			print.Put("task", setting);
			// Task id is the timestamp plus the document range, e.g. "20250101120000000:51-100"
			// for the second group of 50.
			setting.Put("taskID", string.Format("{0}:{1}-{2}", taskId, k, k + forms.Count - 1));
			setting.Put("preview", preview ? true : false);
			setting.Put("printer", printer);
			// Numbering continues across groups, so the second group starts at 51.
			setting.Put("firstDocumentNumber", k);
			// The total counts every form, not just this group.
			setting.Put("totalDocumentCount", ds.Count);

			JsonArray docs = new JsonArray();
			setting.Put("documents", docs);

			List<string> ecs = new List<string>();    
			List<string> tradeIds = new List<string>();

			foreach (var form in forms)
			{
				JsonObject doc = new JsonObject();
				// The waybill number is the document id.
				doc.Put("documentID", form.ExpressCode);
				ecs.Add(form.ExpressCode);
				// Trade ids, including merged ones from BuyerMemo, are collected for task
				// registration.
				if (form.Trade != null && form.Trade.Tid > 0)
				{
					tradeIds.Add(form.Trade.Tid.ToString());
					// 打印环节上报可能是另外订单
					if (form.Trade.BuyerMemo != null && form.Trade.BuyerMemo.Length > 0)
					{
						// Ids equal to the main Tid are not added twice.
						string[] arr = form.Trade.BuyerMemo.Split(',');
						foreach (string id in arr)
						{
							if (id.Length > 0 && long.Parse(id) != form.Trade.Tid)
							{
								tradeIds.Add(id);
							}
						}
					}
				}
				JsonArray contents = new JsonArray();

				JsonObject content = new JsonObject();
				// Each document carries request parameters built for "logistics.getShopKey" with
				// the current token.
				string params0 = DouYinUtil.BindRequestParamsAsString(new JsonObject(), "logistics.getShopKey", accessToken);
				content.Put("params", params0);
				// Signature and encrypted print data were copied onto the form from the print-data
				// response.
				content.Put("signature", form.Extend9);
				content.Put("encryptedData", form.Extend10);
				content.Put("templateURL", templateUrl);
				// When enabled, the form's sender address and contact are sent as addData to
				// replace the platform's sender block.
				if (UserSetting.UseLocalSenderInfoForCaiNiao)
				{
					// 开启本地发件人信息覆盖平台规则
					JsonObject local = new JsonObject();
					JsonObject senderInfo = new JsonObject();
					JsonObject senderAddress = new JsonObject();
					senderAddress.Put("countryCode", "CHN");
					senderAddress.Put("provinceName", form.SenderProvince);
					senderAddress.Put("cityName", form.SenderCity);
					senderAddress.Put("districtName", form.SenderTown);
					senderAddress.Put("detailAddress", form.SenderAddress);
					senderInfo.Put("address", senderAddress);
					JsonObject senderContact = new JsonObject();
					senderContact.Put("name", form.SenderName);
					senderContact.Put("mobile", form.SenderMobile);
					senderInfo.Put("contact", senderContact);
					local.Put("senderInfo", senderInfo);
					content.Put("addData", local);
				}
				contents.Add(content);

				// 打印配置项
				if (customTemplateURL != null)
				{
					// The second content carries the custom data for the custom template's fields.
					JsonObject content2 = new JsonObject();
					JsonObject data = new JsonObject();
					// 构建自定义数据JSON数据
					PushCustomPrintData(form, data, this.templateSetting.OrderWareExplainBreak);
					content2.Put("data", data);
					content2.Put("templateURL", customTemplateURL);
					contents.Add(content2);
				}

				doc.Put("contents", contents);

				docs.Add(doc);
				// Page numbers are reassigned in print order.
				form.PageNo = k.ToString();
				k++;
			}

			praparedTasks.Add(print);

			// Previews are not registered, and neither are groups without waybills.
			if (!preview && ecs.Count > 0)
			{
				// Registered before sending, with the carrier code, waybill numbers and trade ids.
				DYPrinterManager.RegisterPrintTask(setting["taskID"].ToString(), DyServer.CpCode, ecs, tradeIds);
				printTaskIdList.Add(setting["taskID"].ToString());
			}
		}

		// Any exception while reaching the print service is treated as a broken connector.
		try
		{
			// Setup is repeated because the service may have gone away since CheckPDDPrinter ran.
			DYPrinterManager.InitLibrary();
			if (DYPrinterManager.TestConnect())
			{
				// 请求打印
				Utility.ShowWait(this, null);
				// 后台处理联网逻辑
				BackgroundWorker requestPrintCainiaoWorker = new BackgroundWorker();
				requestPrintCainiaoWorker.DoWork += new DoWorkEventHandler(requestPrintCainiaoWorker_DoWork);
				requestPrintCainiaoWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintCainiaoWorker_RunWorkerCompleted);
				// Sending runs in the background; the wait overlay stays until it completes.
				requestPrintCainiaoWorker.RunWorkerAsync(praparedTasks);
			}
			else
			{
				MessageBox.Show("无法连接打印服务，请检查抖店打印组件是否已开启.");
			}
		}
		catch (Exception)
		{
			// Shows the reinstall message and opens the download page.
			MessageBox.Show("云打印连接器已损坏，请安装抖店打印组件最新版.");
			Utility.OpenWebUrl("https://logistics.douyinec.com/davinci/index");
		}
	}

	/// <summary>
	/// Returns the URL of the standard template (Type below 20) whose id equals parentId. For
	/// parentId "local-1" it returns the first standard template of Type 11. Returns null when none
	/// matches.
	/// </summary>
	private string FindStdTemplateUrl(string parentId)
	{
		for (int i = 0; i < cmbTemplate.Items.Count; i++)
		{
			DouYinUtil.DyTemplate temp = cmbTemplate.Items[i] as DouYinUtil.DyTemplate;
			if (temp.Type < 20)
			{
				// && binds tighter than ||, so this reads: id equals parentId, or (parentId is
				// "local-1" and Type is 11).
				if (temp.TemplateId.Equals(parentId) || (parentId.Equals("local-1")) && temp.Type == 11)
				{
					return temp.TemplateUrl;
				}
			}
		}
		return null;
	}


	/// <summary>
	/// Fills the custom template data with order, goods, money, receiver, sender and operator
	/// fields. Null text fields become empty strings through ClearNull. When orderWareExplainBreak
	/// is false, goods text is joined on one line: "A\nB" becomes "A / B".
	/// </summary>
	public static void PushCustomPrintData(ExpressMessage form, JsonObject customData, bool orderWareExplainBreak)
	{
		customData.Put("shopName", form.SellerNick);
		// The original order id, when present, takes precedence over the printed id.
		customData.Put("orderId", string.IsNullOrEmpty(form.OriginalOrderId) ? form.OrderId : form.OriginalOrderId);
		customData.Put("remark", ClearNull(form.OrderNote));
		// Without breaks, lines are joined with " / " and carriage returns removed.
		customData.Put("productInfo", orderWareExplainBreak ? form.OrderWareExplain : form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("productCount", form.OrderNum);
		// 自定义变量（需与平台规则设置里的自定义字段一致，如果一致系统会自动填充）
		customData.Put("OrderShop", ClearNull(form.OrderShop));
		customData.Put("OrderId", string.IsNullOrEmpty(form.OriginalOrderId) ? form.OrderId : form.OriginalOrderId);
		customData.Put("OrderNote", ClearNull(form.OrderNote));
		customData.Put("BuyerMessage", ClearNull(form.BuyerMessage));
		customData.Put("OrderWareExplain", orderWareExplainBreak ? form.OrderWareExplain : form.OrderWareExplain.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain1", orderWareExplainBreak ? form.OrderWareExplain1 : form.OrderWareExplain1.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain2", orderWareExplainBreak ? form.OrderWareExplain2 : form.OrderWareExplain2.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain3", orderWareExplainBreak ? form.OrderWareExplain3 : form.OrderWareExplain3.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain4", orderWareExplainBreak ? form.OrderWareExplain4 : form.OrderWareExplain4.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain5", orderWareExplainBreak ? form.OrderWareExplain5 : form.OrderWareExplain5.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain6", orderWareExplainBreak ? form.OrderWareExplain6 : form.OrderWareExplain6.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain7", orderWareExplainBreak ? form.OrderWareExplain7 : form.OrderWareExplain7.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain8", orderWareExplainBreak ? form.OrderWareExplain8 : form.OrderWareExplain8.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain9", orderWareExplainBreak ? form.OrderWareExplain9 : form.OrderWareExplain9.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain10", orderWareExplainBreak ? form.OrderWareExplain10 : form.OrderWareExplain10.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
		customData.Put("OrderWareExplain11", orderWareExplainBreak ? form.OrderWareExplain11 : form.OrderWareExplain11.Trim().Replace("\n", " / ").Replace("\r", string.Empty));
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

		// The operator's nickname, or the user name when it is empty.
		customData.Put("Master", ClearNull(string.IsNullOrEmpty(Utility.Ticket.NickName) ? Utility.Ticket.UserName : Utility.Ticket.NickName));
	}

	/// <summary>
	/// Turns null into an empty string; other values pass through unchanged.
	/// </summary>
	private static string ClearNull(string val)
	{
		if (val == null)
		{
			return string.Empty;
		}
		return val;
	}

	/// <summary>
	/// Sends each prepared command to the print service, trying up to 3 times with 200 ms between
	/// tries. A command that still fails is skipped and the next one is sent.
	/// </summary>
	private void requestPrintCainiaoWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		List<JsonObject> tasks = e.Argument as List<JsonObject>;
		foreach (var task in tasks)
		{
			// At most 3 attempts per command.
			for (int i = 0; i < 3; i++)
			{
				bool sended = DYPrinterManager.Send(task.ToString());
				if (sended)
				{
					break;
				}
				// A failed send waits 200 ms before the next try.
				Thread.Sleep(200);
			}
		}
	}

	/// <summary>
	/// Only removes the wait overlay.
	/// </summary>
	private void requestPrintCainiaoWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		Utility.CancelWait(this);
	}

	/// <summary>
	/// The design entry, which has an empty TemplateId, opens the cloud template designer in the
	/// browser instead of being used. A template with its own WareExplain switches the goods-list
	/// format and refreshes the grid.
	/// </summary>
	private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (this.cmbTemplate.SelectedItem != null)
		{
			DouYinUtil.DyTemplate temp = this.cmbTemplate.SelectedItem as DouYinUtil.DyTemplate;
			// The selection stays on the design entry; btnPrint_Click refuses it.
			if (string.IsNullOrEmpty(temp.TemplateId))
			{
				// 设计云模板
				Utility.OpenWebUrl("https://cloudprint.douyinec.com");
				MessageBox.Show("提醒：修改云模板后，请重启抖店打印组件方使其生效.");
				return;
			}
			// Templates without a WareExplain keep the current format.
			if (temp.WareExplain != null)
			{
				wareExplainFormat = temp.WareExplain;
				UpdateRowWareExplain();
			}
		}
	}

	/// <summary>
	/// Rewrites the goods-list cells from each row's form using the current format; rows without a
	/// form are skipped, and earlier grid edits to that cell are replaced.
	/// </summary>
	private void UpdateRowWareExplain()
	{
		for (int i = 0; i < this.grdTrades.Rows.Count; i++)
		{
			ExpressMessage form = this.grdTrades.Rows[i].Tag as ExpressMessage;
			if (form != null)
			{
				this.grdTrades.Rows[i].Cells["colExplain1"].Value = form[this.wareExplainFormat];
			}
		}
	}

	/// <summary>
	/// Opens the template settings dialog for the selected printer and template, then reloads the
	/// settings file so changes apply to the next print.
	/// </summary>
	private void btnSetting_Click(object sender, EventArgs e)
	{
		if (this.lstPrinter.SelectedIndex < 0)
		{
			MessageBox.Show("请选择打印机");
			return;
		}
		if (this.cmbTemplate.SelectedItem == null)
		{
			MessageBox.Show("请选择打印模板");
			return;
		}
		DouYinUtil.DyTemplate temp = this.cmbTemplate.SelectedItem as DouYinUtil.DyTemplate;
		// The template name is stored in the shared settings object before the dialog edits it.
		this.templateSetting.TemplateName = temp.TemplateName;
		DlgDyTemplateSetting dlg = new DlgDyTemplateSetting();
		dlg.CpCode = dyServer.CpCode;
		dlg.CpName = dyServer.Name;
		dlg.TemplateSetting = templateSetting;
		// Same file name as ImportPrintSetting's fallback, without the organ id.
		dlg.TemplateFile = this.DyServer.GetReportFile().Replace(".xml", dyServer.CpCode + ".cnt");
		dlg.Printer = lstPrinter.SelectedItem.ToString();
		dlg.ShowDialog(this);

		// 字段配置反映到界面
		ImportPrintSetting();

		// Design changes need a restart of this window, since templates load only on open.
		if (dlg.HadDesignTemplate)
		{
			MessageBox.Show("提醒：新增或修改抖店云模板后，请重启本打印窗口使其生效.");
		}
	}

	/// <summary>
	/// Shared by the "生成 N 份" items and menuCopyMore. Each checked row is copied into N rows with
	/// package ids 包裹1 to 包裹N, and then creation runs. N comes from the item name ("menuCopy12"
	/// gives 12) or from menuCopyMore.Tag.
	/// </summary>
	private void menuCopy2_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
		if (rows.Count <= 0)
		{
			MessageBox.Show("请先选择订单");
			return;
		}
		int want = 0;
		ToolStripMenuItem item = sender as ToolStripMenuItem;
		// menuCopyMore must be checked first, because its name also starts with "menuCopy".
		if (item.Name.Equals("menuCopyMore"))
		{
			want = int.Parse((string)item.Tag);
		}
		else if (item.Name.StartsWith("menuCopy"))
		{
			// Characters after the 8-character prefix form the count: "menuCopy5" gives 5.
			want = int.Parse(item.Name.Substring(8));
		}
		if (want > 0)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				ExpressMessage form = rows[i].Tag as ExpressMessage;
				// Current edits are copied onto the form before it is cloned, so copies carry
				// them.
				PushRowDataToForm(rows[i], form);
				CopyRows(rows[i], want);
			}
			// Creation then runs on all checked rows, including the new copies, which
			// GetCheckedRows picks up because their check cell is "True".
			this.btnCreate_Click(sender, e);
		}
	}

	/// <summary>
	/// Sets this row to 包裹1 and inserts n-1 copies below it with 包裹2 to 包裹n, empty waybill numbers
	/// and the same service text and config. For n = 3 two rows are inserted, at row.Index+1 and
	/// row.Index+2.
	/// </summary>
	private void CopyRows(DataGridViewRow row, int n)
	{
		// Setting the cell raises CellValueChanged, which looks up a waybill number under the new
		// key.
		row.Cells["colPackageId"].Value = "包裹1";
		ExpressMessage form = row.Tag as ExpressMessage;
		for (int i = 1; i < n; i++)
		{
			string pname = "包裹" + (i + 1);
			// Missing labels are inserted before "自定义" so the combo cells accept them.
			if (!this.colPackageId.Items.Contains(pname))
			{
				this.colPackageId.Items.Insert(this.colPackageId.Items.Count - 1, pname);
			}
			// Each copy gets its own cloned form in Tag.
			ExpressMessage newForm = form.Clone();
			object[] cells = this.BuildListItem(newForm);
			// Index 2 is the waybill number and 4 the package id, following BuildListItem's column
			// order.
			cells[2] = string.Empty;
			cells[4] = pname;
			cells[18] = row.Cells["colService"].Value;
			// Copies go right after the source row, in order.
			int index = row.Index + i;
			this.grdTrades.Rows.Insert(index, cells);
			this.grdTrades.Rows[index].Tag = newForm;
			// The service config lives in the cell Tag, which the inserted values do not carry, so
			// it is copied separately.
			this.grdTrades.Rows[index].Cells["colService"].Tag = row.Cells["colService"].Tag;
		}
	}

	/// <summary>
	/// Asks for a count (default 30) and, for counts above 1, runs the shared copy handler with the
	/// count stored in menuCopyMore.Tag.
	/// </summary>
	private void menuCopyMore_Click(object sender, EventArgs e)
	{
		DlgSetProductValue dlg = new DlgSetProductValue();
		dlg.Title = "打印多份";
		dlg.FieldName = "份数";
		dlg.Value = "30";
		// The input pattern is "int+".
		dlg.RegexMatch = "int+";
		if (dlg.ShowDialog(this).Equals(DialogResult.OK))
		{
			int count = Utility.ParseInt(dlg.Value);
			// A count of 1 or less does nothing.
			if (count > 1)
			{
				this.menuCopyMore.Tag = count.ToString();
				this.menuCopy2_Click(this.menuCopyMore, e);
			}
		}
	}

	/// <summary>
	/// Removes every row that has a selected cell; the Contains check skips rows already gone.
	/// </summary>
	private void menuDelRow_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		foreach (DataGridViewRow row in list)
		{
			// The new-row line cannot be removed, though this grid does not allow adding rows.
			if (this.grdTrades.Rows.Contains(row) && !row.IsNewRow)
			{
				this.grdTrades.Rows.Remove(row);
			}
		}
	}

	/// <summary>
	/// Selects all cells; it does not change the check boxes.
	/// </summary>
	private void menuCheckAll_Click(object sender, EventArgs e)
	{
		this.grdTrades.SelectAll();
	}

	/// <summary>
	/// Checks every row that has a selected cell.
	/// </summary>
	private void menuInversion_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Cells[0].Value = true.ToString();
		}
	}

	/// <summary>
	/// Returns each row that has a selected cell once, sorted by row index.
	/// </summary>
	private List<DataGridViewRow> GetSelectedRows()
	{
		List<DataGridViewRow> rows = new List<DataGridViewRow>();
		for (int i = 0; i < this.grdTrades.SelectedCells.Count; i++)
		{
			if (!rows.Contains(this.grdTrades.Rows[this.grdTrades.SelectedCells[i].RowIndex]))
			{
				rows.Add(this.grdTrades.Rows[this.grdTrades.SelectedCells[i].RowIndex]);
			}
		}
		// SelectedCells is not in row order, so the list is sorted.
		rows.Sort(new Comparison<DataGridViewRow>(SelectedRowCompare));
		return rows;
	}

	/// <summary>
	/// Orders rows by ascending grid index.
	/// </summary>
	private static int SelectedRowCompare(DataGridViewRow a, DataGridViewRow b)
	{
		return a.Index.CompareTo(b.Index);
	}

	/// <summary>
	/// Unchecks every row that has a selected cell.
	/// </summary>
	private void menuUnCheck_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Cells[0].Value = false.ToString();
		}
	}

	/// <summary>
	/// Copies one line per selected row: server name, a space, and the waybill number. A clipboard
	/// failure shows a message instead of throwing.
	/// </summary>
	private void menuCopyCode_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		if (list.Count > 0)
		{
			var sb = new StringBuilder();
			foreach (var row in list)
			{
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				// A null waybill cell throws here; BuildListItem fills it from the form's
				// ExpressCode.
				sb.Append(this.DyServer.Name + " " + row.Cells["colMainNo"].Value.ToString());
			}
			// The clipboard can be locked by another program, which raises ExternalException.
			try
			{
				System.Windows.Forms.Clipboard.SetText(sb.ToString());
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				System.Windows.Forms.MessageBox.Show("复制失败，粘贴板操作被拦截");
			}
		}
	}

	/// <summary>
	/// Copies the order id cells, one per line.
	/// </summary>
	private void menuCopyOrderId_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		if (list.Count > 0)
		{
			var sb = new StringBuilder();
			foreach (var row in list)
			{
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				sb.Append(row.Cells["colOrderId"].Value.ToString());
			}
			try
			{
				System.Windows.Forms.Clipboard.SetText(sb.ToString());
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				System.Windows.Forms.MessageBox.Show("复制失败，粘贴板操作被拦截");
			}
		}
	}

	/// <summary>
	/// Adds the receiver name after a tab.
	/// </summary>
	private void menuCopyCodeAndName_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		if (list.Count > 0)
		{
			var sb = new StringBuilder();
			foreach (var row in list)
			{
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				sb.Append(this.DyServer.Name + " " + row.Cells["colMainNo"].Value.ToString() + "\t" + row.Cells["colName"].Value.ToString());
			}
			try
			{
				System.Windows.Forms.Clipboard.SetText(sb.ToString());
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				System.Windows.Forms.MessageBox.Show("复制失败，粘贴板操作被拦截");
			}
		}
	}

	/// <summary>
	/// Adds name and province+city, separated by tabs.
	/// </summary>
	private void menuCopyCodeNameArea_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		if (list.Count > 0)
		{
			var sb = new StringBuilder();
			foreach (var row in list)
			{
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				// Province and city are joined without a separator.
				sb.Append(this.DyServer.Name + " " + row.Cells["colMainNo"].Value.ToString()
					+ "\t" + row.Cells["colName"].Value.ToString()
					+ "\t" + row.Cells["colState"].Value.ToString() + row.Cells["colCity"].Value.ToString());
			}
			try
			{
				System.Windows.Forms.Clipboard.SetText(sb.ToString());
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				System.Windows.Forms.MessageBox.Show("复制失败，粘贴板操作被拦截");
			}
		}
	}

	/// <summary>
	/// Adds name and the goods list on one line, with newlines turned into ";".
	/// </summary>
	private void menuCopyCodeNameWare_Click(object sender, EventArgs e)
	{
		List<DataGridViewRow> list = GetSelectedRows();
		if (list.Count > 0)
		{
			var sb = new StringBuilder();
			foreach (var row in list)
			{
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				// Carriage returns are removed so each row stays on one line.
				sb.Append(this.DyServer.Name + " " + row.Cells["colMainNo"].Value.ToString()
					+ "\t" + row.Cells["colName"].Value.ToString() + "\t" + row.Cells["colExplain1"].Value.ToString()
					.Replace("\n", ";").Replace("\r", string.Empty));
			}
			try
			{
				System.Windows.Forms.Clipboard.SetText(sb.ToString());
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
				System.Windows.Forms.MessageBox.Show("复制失败，粘贴板操作被拦截");
			}
		}
	}

	/// <summary>
	/// Logs the value that caused the error. Handling this event stops the grid from showing its
	/// default error dialog.
	/// </summary>
	private void grdTrades_DataError(object sender, DataGridViewDataErrorEventArgs e)
	{
		DataGridView grd = sender as DataGridView;
		if (e.RowIndex >= 0)
		{
			Utility.WriteLine("grdTrades_DataError:" + grd.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
		}
	}

	/// <summary>
	/// No work here; the background completion handlers check IsDisposed themselves.
	/// </summary>
	private void DlgPrintDY_FormClosed(object sender, FormClosedEventArgs e)
	{

	}

	/// <summary>
	/// Subscribed in the constructor; it does nothing.
	/// </summary>
	private void DlgPrintDY_Disposed(object sender, EventArgs e)
	{
	}

}
}
