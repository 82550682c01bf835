/*
 * Prepares a batch of ExpressMessage shipments for printing electronic waybills through a WlbBase
 * server, in a dialog with a checkable grid. The constructor picks the seller identity
 * (sellerNick, sellerId, accessToken) from the server settings or the first message, and stops
 * setup early unless that nick starts with "AL:". The Load handler checks that identity and its
 * session key again, imports the print setting file, and collects trades whose receiver mobile is
 * masked with '*'. It offers those trades to the decrypt dialogs and then hands them to a
 * BackgroundWorker; when the worker completes, the decrypted receiver fields are copied onto the
 * matching messages and the grid is filled by BindTrades. Load goes on to the waybill search,
 * template request and printer check without waiting for that worker. Row selection is read back
 * through GetCheckedRows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Jayrock.Json;
using Newtonsoft.Json;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;
using Top.Api.Response;
using WSHelper.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;

namespace Evmenia.DranoNo.Windows.WinForms
{
	public partial class DlgPrintAL : BasicForm
	{
        /// <summary>
        /// Shipments shown in the grid; BindTrades adds one row per item and stores the item in
        /// that row's Tag, so later code can map a row back to its message.
        /// </summary>
        public List<ExpressMessage> ExpressList
        {
            set { expressList = value; }
            get { return expressList; }
        }
        /// <summary>
        /// Backing field of SuccessCount; in the code shown it is written only through that setter.
        /// </summary>
        private int sendSareSuccess;

        public int SuccessCount
        {
            set { sendSareSuccess = value; }
            get { return sendSareSuccess; }
        }
	    /// <summary>
	    /// Server that supplies Name, CpCode, CompanyCode, the report file name and the
	    /// ALUniformIdentity settings read by the constructor, bindPrinterList and Load.
	    /// </summary>
	    private Evmenia.DranoNo.Windows.Reports.WLB.WlbBase wlbServer;

        public Evmenia.DranoNo.Windows.Reports.WLB.WlbBase WlbServer
        {
            get { return wlbServer; }
            set { wlbServer = value; }
        }

	    /// <summary>
	    /// Starts as an empty list, but the constructor replaces it with the caller's list.
	    /// </summary>
	    private List<ExpressMessage> expressList = new List<ExpressMessage>();
        /// <summary>
        /// Replaced on Load by ImportCaiNiaoPrintSetting, which falls back to a new default
        /// instance when neither setting file exists.
        /// </summary>
        public CaiNiaoPrintSetting caiNiaoTemplate = new CaiNiaoPrintSetting();
        /// <summary>
        /// sellerNickInit and accessTokenInit keep the identity chosen in the constructor; they are
        /// set only when the nick starts with "AL:", and Load refreshes accessTokenInit from the
        /// cache after the session check.
        /// </summary>
        private string sellerNickInit;
        private string accessTokenInit;
        /// <summary>
        /// Chosen in the constructor; when the usual rules leave it null or empty, it falls back to
        /// Utility.AlMainNick.
        /// </summary>
        private string sellerNick = null;
        private string accessToken = null;
        /// <summary>
        /// Key passed to the ExpressMessage indexer in BuildListItem to pick the value for the
        /// goods-description column.
        /// </summary>
        private string wareExplainFormat = "OrderWareExplain";
        private int cpType = 2;
        /// <summary>
        /// Stays "0" when AppCache has no status for the chosen nick; otherwise it holds that
        /// status's UserId as text.
        /// </summary>
        private string sellerId = "0";
        /// <summary>
        /// BindTrades sets this to true and clears it at the first message whose TradeType is not
        /// the cash-on-delivery literal, so an empty list leaves it true.
        /// </summary>
        private bool allCODs = false;
	    private bool packageApplyAll = false;
        private string waybillSearchError;
        private Dictionary<string, WlbWaybillCodeV2> wlbWaybillCodeV2Result = new Dictionary<string, WlbWaybillCodeV2>();
        private string cainiaoStdtemplateUrl;
        private Dictionary<string, JsonObject> waybillResponses = new Dictionary<string, JsonObject>();
        private List<string> printTaskIdList = new List<string>();
	    private DateTime lastPrintAllTime = DateTime.MinValue;
        BackgroundWorker requestWorker;
	    private DateTime startTime = DateTime.Now;
        JsonObject extend = null;
	    ParserMap parserMap;
        int orderNo = 0;
        private DlgPrintAL.OnWaybillCreated onWaybillCreatedEvent;
        internal DlgPrintAL.OnAutoFillChanged onAutoFillChangedEvent;

	    /// <summary>
	    /// The fixed width and height are applied first, and InitializeLastSize runs after them.
	    /// </summary>
	    public DlgPrintAL(Evmenia.DranoNo.Windows.Reports.WLB.WlbBase wlbServer, List<ExpressMessage> ds)
		{
			InitializeComponent();
			this.Width = 1009;
			this.Height = 600;
			this.InitializeLastSize();
			this.Disposed += DlgPrintAL_Disposed;

            this.WlbServer = wlbServer;
            // The window title is built from the server Name placed before a fixed suffix.
            this.Text = string.Format("{0}阿里电子面单", this.WlbServer.Name);
            this.ExpressList = ds;
            // Must run after WlbServer is assigned, because bindPrinterList reads WlbServer.CpCode
            // for the per-company printer key.
            this.bindPrinterList();
            pnlServiceType.Visible = false;
            
            // The shared identity is used when the server asks for it, or when the first message's
            // nick has a prefix before a ':' that is not "AL:". For example, "DY:shop" gives
            // IndexOf 2 and matches; "AL:shop" is excluded by StartsWith; "shop" gives IndexOf -1
            // and does not match. The ds.Count check keeps ds[0] from being read on an empty list.
            if(this.WlbServer.ALUniformIdentity || (ds.Count > 0 && ds[0].SellerNick.IndexOf(":") > 0 && !ds[0].SellerNick.StartsWith("AL:")))
            {
                // The other-shop nick is used only when it is set and AppCache holds a status for
                // it; otherwise the main nick is used.
                if (!string.IsNullOrEmpty(this.WlbServer.ALUniformIdentityOtherShop) && AppCache.FindTaobaoStatus(this.WlbServer.ALUniformIdentityOtherShop) != null)
                {
                    this.sellerNick = this.WlbServer.ALUniformIdentityOtherShop;
                }
                else
                {
                    this.sellerNick = Utility.AlMainNick;
                }
            }
            else if (ds.Count > 0)
            {
                // Plain nicks and "AL:" nicks from the first message are used as they stand.
                this.sellerNick = ds[0].SellerNick;
            }
            // Covers an empty ds, where no branch above assigned a nick.
            if (string.IsNullOrEmpty(this.sellerNick))
            {
                this.sellerNick = Utility.AlMainNick;
            }
            
            // The cached status supplies the numeric user id and the session key; when it is
            // missing, accessToken stays null and sellerId is "0".
            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(this.sellerNick);
            if (ts != null)
            {
                this.sellerId = ts.UserId.ToString();
                this.accessToken = ts.SessionKey;
            }
            else
            {
                this.sellerId = "0";
            }
            // A nick without the "AL:" prefix ends construction here, leaving sellerNickInit and
            // accessTokenInit null and colService visible; Load then shows a message and cancels.
            if (!this.sellerNick.StartsWith("AL:"))
            {
                return;
            }
            this.sellerNickInit = this.sellerNick;
            this.accessTokenInit = this.accessToken;
            colService.Visible = false;
            labPublishBranchHelp.Visible = false;
		}

        /// <summary>
        /// Fills lstPrinter with the installed printers and selects one. It prefers
        /// UserSetting.DefaultPrinter, falling back to the system default taken from a new
        /// PrintDocument's settings. A per-company saved printer then overrides that choice, and
        /// the first printer is used when nothing else matched.
        /// </summary>
        private void bindPrinterList()
        {
            string printerName = UserSetting.DefaultPrinter;
            // An empty saved name means no user choice, so the system default printer name is used
            // for matching instead.
            if (printerName.Length <= 0)
            {
                PrintDocument pd = new PrintDocument();
                printerName = pd.PrinterSettings.PrinterName;
            }
            lstPrinter.Items.Clear();
            try
            {
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string s = PrinterSettings.InstalledPrinters[i];
                    lstPrinter.Items.Add(s);
                    // The match is exact and case-sensitive; if several entries match, the last
                    // one found stays selected.
                    if (s.Equals(printerName))
                    {
                        lstPrinter.SelectedIndex = i;
                    }
                }
                // The key is "E-" followed by the company code; for example, a CpCode of X1 gives
                // "E-X1".
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-" + WlbServer.CpCode))
                {
                    // If the saved printer is no longer installed, SelectedPrinter leaves the
                    // earlier selection, and the fallback to index 0 below is skipped because this
                    // branch was taken.
                    this.SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-" + WlbServer.CpCode]);
                }
                else if (lstPrinter.SelectedIndex < 0 && lstPrinter.Items.Count > 0)
                {
                    lstPrinter.SelectedIndex = 0;
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; the first match wins, and no match leaves
        /// SelectedIndex unchanged.
        /// </summary>
        private void SelectedPrinter(string printer)
        {
            for (int i = 0; i < lstPrinter.Items.Count; i++)
            {
                if (lstPrinter.Items[i].ToString().Equals(printer))
                {
                    lstPrinter.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Checks run in this order: nick prefix, server presence, then session key. Each failure
        /// sets DialogResult to Cancel, which closes the modal form, and returns before any data is
        /// loaded.
        /// </summary>
        private void DlgPrintAL_Load(object sender, EventArgs e)
        {
            if (!this.sellerNick.StartsWith("AL:"))
            {
                MessageBox.Show("抱歉，" + this.sellerNick + " 不能使用阿里电子面单");
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            if (this.WlbServer == null)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            // TestSessionKey returns a nullable bool. Only an explicit false cancels; null (no
            // answer) lets loading continue.
            bool? isvalid = Evmenia.DranoNo.Windows.AlibabaUtil.TestSessionKey(this.sellerNick, accessTokenInit);
            if (isvalid.HasValue && !isvalid.Value)
            {
                MessageBox.Show("抱歉，" + this.sellerNick + " 授权已失效，请重新授权");
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            // Reloads the token from the cache so that accessToken and accessTokenInit hold the
            // same current session key.
            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(this.sellerNick);
            if (ts != null)
            {
                this.accessToken = ts.SessionKey;
                this.accessTokenInit = this.accessToken;
            }
	        // The print setting is imported before the trades are bound and the templates are
	        // requested.
	        ImportCaiNiaoPrintSetting();

	        List<Top.Api.Domain.Trade> decryptTradeList = new List<Top.Api.Domain.Trade>();
            bool needDecrypt = false;
	        foreach (ExpressMessage ex in this.ExpressList)
	        {
                // Reset for each message so that one trade's result does not carry over to the
                // next.
                needDecrypt = false;
                if (ex.Trade != null && ex.Trade.SellerNick != null)
                {
                    // A plain nick (no ':') needs a masked mobile and a non-empty Oaid. This test
                    // is separate from the prefix chain below, so either one can set the flag.
                    if (ex.Trade.SellerNick.IndexOf(":") < 0 && !string.IsNullOrEmpty(ex.Trade.ReceiverMobile) && ex.Trade.ReceiverMobile.Contains("*") && !string.IsNullOrEmpty(ex.Trade.Oaid))
                    {
                        needDecrypt = true;
                    }
                    // Nicks prefixed DY:, KS:, HS: or WX: need only a masked mobile; other
                    // prefixes such as AL: or PD: are never queued.
                    if (ex.Trade.SellerNick.StartsWith("DY:") && !string.IsNullOrEmpty(ex.Trade.ReceiverMobile) && ex.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    else if (ex.Trade.SellerNick.StartsWith("KS:") && !string.IsNullOrEmpty(ex.Trade.ReceiverMobile) && ex.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    else if (ex.Trade.SellerNick.StartsWith("HS:") && !string.IsNullOrEmpty(ex.Trade.ReceiverMobile) && ex.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    else if (ex.Trade.SellerNick.StartsWith("WX:") && !string.IsNullOrEmpty(ex.Trade.ReceiverMobile) && ex.Trade.ReceiverMobile.Contains("*"))
                    {
                        needDecrypt = true;
                    }
                    if (needDecrypt)
                    {
                        decryptTradeList.Add(ex.Trade);
                    }
                }
	        }
            // The dialog is always constructed, but it is shown only when its static
            // TradeQueueSize is positive. An OK result brings this process's window back to the
            // front.
            DlgTopOrderDecrypt decryptDialog = new DlgTopOrderDecrypt(decryptTradeList, "1007");
            if (DlgTopOrderDecrypt.TradeQueueSize > 0 && decryptDialog.ShowDialog(this).Equals(DialogResult.OK))
            {
                Utility.SwitchToThisWindow(System.Diagnostics.Process.GetCurrentProcess());
            }
            // The web decrypt dialog runs only in web mode, and in that mode DoWork skips DY
            // trades.
            if (Utility.DecryptDyTradeWithWeb)
            {
                DlgDyOrderDecrypt dyDecryptDialog = new DlgDyOrderDecrypt(decryptTradeList);
                if (DlgDyOrderDecrypt.TradeListSize > 0 && dyDecryptDialog.ShowDialog(this).Equals(DialogResult.OK))
                {
                    Utility.SwitchToThisWindow(System.Diagnostics.Process.GetCurrentProcess());
                }
            }
            // A non-empty list shows the wait indicator and decrypts on a worker thread; its
            // completion handler binds the grid. An empty list binds at once.
            if (decryptTradeList.Count > 0)
            {
                Utility.ShowWait(this, null);
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(requestDecryptWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDecryptWorker_RunWorkerCompleted);
                worker.RunWorkerAsync(decryptTradeList);
            }
            else
            {
                this.BindTrades();
            }
            // These three calls run right after the worker starts, so they do not wait for
            // decryption or for the grid to be filled.
            WlbWaybillSearch();
            RequestCainiaoTemplate();
            this.CheckCaiNiaoPrinter();
        }

        /// <summary>
        /// Runs on the worker thread and touches no controls. It groups trades by SellerNick and
        /// sends each group to the decrypt helper for its prefix. Plain-nick trades match no branch
        /// and are returned unchanged. The same list object is returned in e.Result for the
        /// completion handler.
        /// </summary>
        void requestDecryptWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<Top.Api.Domain.Trade> list = e.Argument as List<Top.Api.Domain.Trade>;
            if (list.Count > 0)
            {
                Dictionary<string, List<Top.Api.Domain.Trade>> dic = new Dictionary<string, List<Top.Api.Domain.Trade>>();
                foreach (Top.Api.Domain.Trade trade in list)
                {
                    if (!dic.ContainsKey(trade.SellerNick))
                    {
                        dic[trade.SellerNick] = new List<Top.Api.Domain.Trade>();
                    }
                    dic[trade.SellerNick].Add(trade);
                }
                foreach (string shop in dic.Keys)
                {
                    if (shop.StartsWith("DY:"))
                    {
                        // DY trades are decrypted here only when print-time decryption is on and
                        // web mode is off, since web mode was already handled by the dialog in
                        // Load.
                        if (Utility.DecryptDyTradePrint && !Utility.DecryptDyTradeWithWeb)
                        {
                            List<Top.Api.Domain.Trade> ts = dic[shop];
                            DouYinUtil.DecryptTrades(ref ts);
                        }
                    }
                    else if (shop.StartsWith("KS:"))
                    {
                        // KS decryption is attempted only when the helper allows it for this
                        // server's CompanyCode.
                        if (KuaiShouUtil.AllowDecryptForCp(this.WlbServer.CompanyCode))
                        {
                            List<Top.Api.Domain.Trade> ts = dic[shop];
                            KuaiShouUtil.DecryptTrades(ref ts);
                        }
                    }
                    else if (shop.StartsWith("HS:"))
                    {
                        List<Top.Api.Domain.Trade> ts = dic[shop];
                        XiaoHongShuUtil.DecryptTrades(ref ts, "2");
                    }
                    else if (shop.StartsWith("WX:"))
                    {
                        List<Top.Api.Domain.Trade> ts = dic[shop];
                        WXUtil.DecryptTrades(ref ts);
                    }
                }
            }
            e.Result = list;
        }

        /// <summary>
        /// Runs on the UI thread after DoWork. It copies the decrypted receiver data onto the
        /// messages, closes the wait indicator and fills the grid.
        /// </summary>
        void requestDecryptWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the worker ran; returning here avoids touching
            // disposed controls. The wait indicator and BindTrades are skipped in that case.
            if (this.IsDisposed)
            {
                return;
            }
            List<Top.Api.Domain.Trade> list = e.Result as List<Top.Api.Domain.Trade>;
            foreach (Top.Api.Domain.Trade trade in list)
            {
                foreach (ExpressMessage ex in this.ExpressList)
                {
                    // Matching is by object reference against the list in e.Result, so only
                    // changes visible through those same Trade objects are picked up. A mobile
                    // that is still masked keeps the message's old receiver fields.
                    if (trade == ex.Trade && trade.ReceiverMobile != null && !trade.ReceiverMobile.Contains("*"))
                    {
                        ex.ReceiverMobile = trade.ReceiverMobile;
                        ex.ReceiverName = Utility.CleanEmoji(trade.ReceiverName);
                        ex.ReceiverAddress = Utility.CleanEmoji(Utility.OutputReceiverAddress(trade));
                        // For example, province P, city C, town T and address A give "P C T A";
                        // the address used is the one just cleaned.
                        ex.ReceiverFullAddress = ex.ReceiverProvince + " " + ex.ReceiverCity + " " + ex.ReceiverTown + " " + ex.ReceiverAddress;
                    }
                }
            }
            // Pairs with the ShowWait call in Load.
            Utility.CancelWait(this);
            this.BindTrades();
        }

        /// <summary>
        /// Loads the print setting from the Reports folder under the startup path. It tries an
        /// organisation-specific file first, then the server's generic file, then falls back to
        /// defaults.
        /// </summary>
        private void ImportCaiNiaoPrintSetting()
        {
            // Every ".cnt" in the report file name gets the organisation id inserted; for example,
            // "a.cnt" with OrganId 42 becomes "a_42.cnt".
            string settingFile = WlbServer.GetReportFile(true).Replace(".cnt", "_"+Utility.Ticket.OrganId+".cnt");
            string dt = Application.StartupPath + "/Reports/" + settingFile;
            if (File.Exists(dt))
            {
                this.caiNiaoTemplate = Evmenia.DranoNo.Windows.Reports.WLB.CaiNiaoPrintSetting.ImportFrom(dt);
                return;
            }
            dt = Application.StartupPath + "/Reports/" + this.WlbServer.GetReportFile(true);
            if (File.Exists(dt))
            {
                this.caiNiaoTemplate = Evmenia.DranoNo.Windows.Reports.WLB.CaiNiaoPrintSetting.ImportFrom(dt);
                return;
            }
            this.caiNiaoTemplate = new CaiNiaoPrintSetting();
        }

        /// <summary>
        /// Rebuilds the grid from ExpressList, works out allCODs, and counts messages per order
        /// source to decide whether to ask before printing. Messages with a null Trade or null
        /// SellerNick get a row but are counted nowhere.
        /// </summary>
        private void BindTrades()
        {
            allCODs = true;
            grdTrades.Rows.Clear();
            int processCount = 0;
            int ddCount = 0;
            int pddCount = 0;
            int ksCount = 0;
            int xhsCount = 0;
            foreach (ExpressMessage ex in this.ExpressList)
            {
                int newIndex = grdTrades.Rows.Add(BuildListItem(ex));
                grdTrades.Rows[newIndex].Tag = ex;
                if (allCODs && !"货到付款".Equals(ex.TradeType))
                {
                    allCODs = false;
                }
                if (ex.Trade != null && ex.Trade.SellerNick != null)
                {
                    // For "AL:" sellers the source comes from the lowercase buyer-nick prefix; an
                    // AL trade whose buyer nick has none of these prefixes is not counted.
                    if (ex.Trade.SellerNick.StartsWith("AL:"))
                    {
                        if (ex.Trade.BuyerNick.StartsWith("dy:"))
                        {
                            ddCount++;
                        }
                        else if (ex.Trade.BuyerNick.StartsWith("pd:"))
                        {
                            pddCount++;
                        }
                        else if (ex.Trade.BuyerNick.StartsWith("ks:"))
                        {
                            ksCount++;
                        }
                        else if (ex.Trade.BuyerNick.StartsWith("hs:"))
                        {
                            xhsCount++;
                        }
                    }
                    else if (ex.Trade.SellerNick.StartsWith("DY:"))
                    {
                        ddCount++;
                    }
                    else if (ex.Trade.SellerNick.StartsWith("PD:"))
                    {
                        pddCount++;
                    }
                    else if (ex.Trade.SellerNick.StartsWith("KS:"))
                    {
                        ksCount++;
                    }
                    else if (ex.Trade.SellerNick.StartsWith("HS:"))
                    {
                        xhsCount++;
                    }
                    else if (ex.Trade.SellerNick.IndexOf(":") < 0)
                    {
                        processCount++;
                    }
                }
            }
            this.chkHeader1.Checked = true;
            this.grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
            // Subscribed only after the rows are filled, so adding the initial values does not
            // fire the handler.
            grdTrades.CellValueChanged += new DataGridViewCellEventHandler(grdTrades_CellValueChanged);

            // The prompt appears only when the DY, PD or KS count is non-zero; the HS and plain
            // counts are added to the total only inside this branch. Each count is included only
            // when the matching factory returns an instance for this CompanyCode. For example,
            // ddCount 2 and xhsCount 1 with both factories returning instances give realTotal 3
            // and two labels joined by '/'.
            if (ddCount + pddCount + ksCount > 0)
            {
                int realTotal = 0;
                string names = string.Empty;
                if (ddCount > 0 && Evmenia.DranoNo.Windows.Reports.DY.DYBase.CreateInstance(this.WlbServer.CompanyCode) != null)
                {
                    realTotal += ddCount;
                    names += "抖店/";
                }
                if (pddCount > 0 && Evmenia.DranoNo.Windows.Reports.PDD.PDDBase.CreateInstance(this.WlbServer.CompanyCode) != null)
                {
                    realTotal += pddCount;
                    names += "拼多多/";
                }
                if (ksCount > 0 && Evmenia.DranoNo.Windows.Reports.KS.KSBase.CreateInstance(this.WlbServer.CompanyCode) != null)
                {
                    realTotal += ksCount;
                    names += "快手/";
                }
                if (xhsCount > 0 && Evmenia.DranoNo.Windows.Reports.XHS.XHSBase.CreateInstance(this.WlbServer.CompanyCode) != null)
                {
                    realTotal += xhsCount;
                    names += "小红书/";
                }
                if (processCount > 0 && Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.CreateInstance(this.WlbServer.CompanyCode) != null)
                {
                    realTotal += processCount;
                    names += "淘宝天猫/";
                }
                // Removes the trailing '/' left by the last label that was added.
                if (names.EndsWith("/"))
                {
                    names = names.Remove(names.Length - 1);
                }
                DlgQuestionS1 d = new DlgQuestionS1("发现" + realTotal + "个" + names + "订单，是否继续打印阿里面单？");
                d.BtnOneText = "继续打印";
                d.BtnTowText = "取消打印";
                DialogResult r = d.ShowDialog(this);
                // Yes continues to the code below; No cancels the dialog and skips the tab check.
                // Any other result also continues.
                if (r.Equals(DialogResult.Yes))
                {

                }
                else if (r.Equals(DialogResult.No))
                {
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
            }
            // With no shipments the grid is empty, so the second tab (index 1) is shown instead.
            if (ExpressList.Count <= 0)
            {
                tabControl1.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// The values are positional: element i fills cell i of the new row. There are 21 values,
        /// matching the 21 column fields declared below, so a new column needs a value at the same
        /// position here. The first value is the checkbox text that GetCheckedRows later parses.
        /// </summary>
        private object[] BuildListItem(ExpressMessage form)
        {
            object[] objs = { 
                                "True",
                                "等待处理",
                                form.ExpressCode,
                                form.AllOrderIds,
                                form.PackageId,
                                form[this.wareExplainFormat],
                                form.OrderNum,
                                form.Weight,
                                form.ReceiverName,
                                form.ReceiverTel,
                                form.ReceiverMobile,
                                form.ReceiverProvince,
                                form.ReceiverCity,
                                form.ReceiverTown,
                                form.ReceiverAddress,
                                form.ReceiverZipcode,
                                form.BuyerMessage,
                                form.OrderNote,
                                "(点击添加)",
								form.SenderName,
								form.SenderMobile
							};
            return objs;
        }

        /// <summary>
        /// Reads EditedFormattedValue rather than Value, so a checkbox the user is still editing
        /// counts in its pending state. bool.Parse accepts "True" and "False" in any letter case
        /// and throws on any other text.
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            List<DataGridViewRow> result = new List<DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    result.Add(grd.Rows[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Draws a 1-based row number in the row header area, 12 px right of and 5 px below the
        /// row's top-left corner. For example, RowIndex 0 is drawn as "1". The row's inherited font
        /// is used, or the grid's default font when that is null.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
            {
                String rows = e.RowIndex.ToString();
                int i = 0;
                i = Convert.ToInt32(rows) + 1;
                String s = i.ToString();
                e.Graphics.DrawString(s, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }

        /// <summary>
        /// Control fields created by InitializeComponent. The code above uses lstPrinter,
        /// grdTrades, chkHeader1, tabControl1, pnlServiceType, colService and labPublishBranchHelp.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.CheckBox chkHeader1;
        private System.Windows.Forms.DataGridView grdTrades;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label labRemain;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ComboBox cmbSite;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox lstPrinter;
        private System.Windows.Forms.Panel pnlServiceType;
        private System.Windows.Forms.ComboBox cmbServiceType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        private SplitButtonDemo.SplitButton btnCreate;
        private System.Windows.Forms.ContextMenuStrip menuCopys;
        private System.Windows.Forms.ToolStripMenuItem menuCopy2;
        private System.Windows.Forms.ToolStripMenuItem menuCopy3;
        private System.Windows.Forms.ToolStripMenuItem menuCopy4;
        private System.Windows.Forms.ToolStripMenuItem menuCopy5;
        private System.Windows.Forms.ToolStripMenuItem menuCopy6;
        private System.Windows.Forms.ToolStripMenuItem menuCopy7;
        private System.Windows.Forms.ToolStripMenuItem menuCopy8;
        private System.Windows.Forms.ToolStripMenuItem menuCopy9;
        private System.Windows.Forms.ToolStripMenuItem menuCopy10;
        private System.Windows.Forms.ToolStripMenuItem menuCopy11;
        private System.Windows.Forms.ToolStripMenuItem menuCopy12;
        private System.Windows.Forms.ToolStripMenuItem menuCopy13;
        private System.Windows.Forms.ToolStripMenuItem menuCopy14;
        private System.Windows.Forms.ToolStripMenuItem menuCopy15;
        private System.Windows.Forms.ToolStripMenuItem menuCopy16;
        private System.Windows.Forms.ToolStripMenuItem menuCopy17;
        private System.Windows.Forms.ToolStripMenuItem menuCopy18;
        private System.Windows.Forms.ToolStripMenuItem menuCopy19;
        private System.Windows.Forms.ToolStripMenuItem menuCopy20;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuCopyMore;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuDelRow;
        private System.Windows.Forms.ToolStripMenuItem menuInversion;
        private System.Windows.Forms.ToolStripMenuItem menuCheckAll;
        private System.Windows.Forms.ToolStripMenuItem menuUnCheck;
        /// <summary>
        /// Grid columns of grdTrades, declared in the same order as the values BuildListItem
        /// returns, from the checkbox (colId) through the sender mobile (colSenderMobil).
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn colId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colResult;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMainNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrderId;
        private System.Windows.Forms.DataGridViewComboBoxColumn colPackageId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExplain1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPhone;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMobile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colState;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCity;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDistrict;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn colZipcode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBuyerMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMemo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colService;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSenderName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSenderMobil;
        private System.Windows.Forms.ToolStripMenuItem menuCopyCode;
        private System.Windows.Forms.ToolStripMenuItem menuCopyOrderId;
        private System.Windows.Forms.ToolStripMenuItem menuCopyCodeAndName;
        private System.Windows.Forms.ToolStripMenuItem menuCopyCodeNameArea;
        private System.Windows.Forms.ToolStripMenuItem menuCopyCodeNameWare;
        private System.Windows.Forms.Panel pnlCainiao;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbTemplate;
        private System.Windows.Forms.Button btnTemplateCainiao;
        private System.Windows.Forms.Button btnPreviewCainiao;
        private System.Windows.Forms.LinkLabel labPublishBranchHelp;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labResultMsg;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtContent;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnAnalyze;
        private System.Windows.Forms.TextBox txtReceiverMobile;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtReceiverName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtReceiverCity;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtReceiverProvince;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtReceiverTown;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtReceiverTel;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtReceiverAddress;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtWareExplain;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtOrderNote;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel pnlForm;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtSenderName;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtSenderTown;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox txtSenderCity;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtSenderProvince;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtSenderMobile;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txtSenderAddress;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Button btnWSHelperSetting;
        private System.Windows.Forms.Button btnQuickPrint;
        private System.Windows.Forms.TextBox txtWaybillCode;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.LinkLabel btnCopyWaybill;
        private System.Windows.Forms.CheckBox chkAutoFill;
        private System.Windows.Forms.Panel pnlPayMethod;
        private System.Windows.Forms.ComboBox cmbPayMethod;
        private System.Windows.Forms.Label label23;
    }
}
