/*
 * Opens a print dialog for Xiaohongshu electronic waybills over a list of ExpressMessage orders.
 * The constructor picks the seller identity and access token, fills the printer list and starts a
 * waybill-subscription search on a background worker. On load it reads the print-template
 * settings, then unmasks receiver data for orders whose mobile contains "*" on a second worker.
 * When that worker finishes, the order grid is filled and the user is warned about orders that
 * belong to other platforms. Package choices in the grid are looked up in wlbWaybillCodeV2Result
 * to show any waybill number already known for that order and package.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Net;
using System.Windows.Forms;
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Reports.XHS;
using System.IO;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Reports.DY;
using Evmenia.DranoNo.Windows.Reports.KS;
using System.Collections.Specialized;
using Jayrock.Json;
using System.Text;
using Evmenia.DranoNo.Windows.Reports.PDD;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintXHS : Evmenia.DranoNo.Windows.WinForms.BasicForm
    {
        /// <summary>
        /// Backing field for SuccessCount; nothing shown in this class changes it except that
        /// property's setter.
        /// </summary>
        private int sendSareSuccess;

        /// <summary>
        /// Backing field for XhsServer, set once in the constructor; its Code, CpCode, WpCode and
        /// BrandCode drive printer lookup, settings file names and the waybill search.
        /// </summary>
        private Evmenia.DranoNo.Windows.Reports.XHS.XHSBase xhsServer;

        /// <summary>
        /// Copy of sellerNick, saved only when the constructor accepts an "HS:" or "无店:" nick, so
        /// the starting identity is kept even if sellerNick changes later.
        /// </summary>
        private string sellerNickInit;

        private string accessTokenInit;

        /// <summary>
        /// Nick whose cached status gives sellerId and accessToken; DlgPrintXHS_Load cancels the
        /// dialog unless it starts with "HS:" or "无店:".
        /// </summary>
        private string sellerNick;

        /// <summary>
        /// Session key from the cached TaobaoStatus of sellerNick; stays null when that nick is not
        /// in the cache, and is passed as-is to the waybill search.
        /// </summary>
        private string accessToken;

        /// <summary>
        /// True after BindTrades only when every listed order's TradeType equals "货到付款"; an empty
        /// list leaves it true.
        /// </summary>
        private bool allCODs;

        /// <summary>
        /// Remembers the "apply to all" choice from the last custom-package dialog so the next
        /// dialog opens with the same setting.
        /// </summary>
        private bool packageApplyAll;

        private string waybillSearchError;

        private string stdtemplateUrl;

        private bool hasCnTemplate;

        private BackgroundWorker requestWorker;

        private JsonObject extend;

        private IContainer components;

        private ToolTip toolTip1;

        private TabPage tabPage1;

        private CheckBox chkHeader1;

        private DataGridView grdTrades;

        private Panel panel2;

        private Label labRemain;

        private Panel panel3;

        private ComboBox cmbSite;

        private Label label2;

        private Label label5;

        private Button btnCancel;

        private ComboBox lstPrinter;

        private Panel pnlServiceType;

        private ComboBox cmbServiceType;

        private Label label1;

        private Button btnPrint;

        private TabControl tabControl1;

        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;

        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;

        private Panel pnlCainiao;

        private Label label3;

        private ComboBox cmbTemplate;

        private Button btnSetting;

        private Button btnPreview;

        private SplitButtonDemo.SplitButton btnCreate;

        private ContextMenuStrip menuCopys;

        private ToolStripMenuItem menuCopy2;

        private ToolStripMenuItem menuCopy3;

        private ToolStripMenuItem menuCopy4;

        private ToolStripMenuItem menuCopy5;

        private ToolStripMenuItem menuCopy6;

        private ToolStripMenuItem menuCopy7;

        private ToolStripMenuItem menuCopy8;

        private ToolStripMenuItem menuCopy9;

        private ToolStripMenuItem menuCopy10;

        private ToolStripMenuItem menuCopy11;

        private ToolStripMenuItem menuCopy12;

        private ToolStripMenuItem menuCopy13;

        private ToolStripMenuItem menuCopy14;

        private ToolStripMenuItem menuCopy15;

        private ToolStripMenuItem menuCopy16;

        private ToolStripMenuItem menuCopy17;

        private ToolStripMenuItem menuCopy18;

        private ToolStripMenuItem menuCopy19;

        private ToolStripMenuItem menuCopy20;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripMenuItem menuCopyMore;

        private ContextMenuStrip contextMenuStrip1;

        private ToolStripMenuItem menuDelRow;

        private ToolStripMenuItem menuInversion;

        private ToolStripMenuItem menuCheckAll;

        private ToolStripMenuItem menuUnCheck;

        /// <summary>
        /// Check box column at index 0; BuildListItem fills it with the string "True" and
        /// GetCheckedRows parses it back with bool.Parse.
        /// </summary>
        private DataGridViewCheckBoxColumn colId;

        private DataGridViewTextBoxColumn colResult;

        private DataGridViewTextBoxColumn colMainNo;

        private DataGridViewTextBoxColumn colOrderId;

        /// <summary>
        /// Package column at index 4; grdTrades_CellValueChanged reacts to this index only, and
        /// custom package ids are inserted into its item list.
        /// </summary>
        private DataGridViewComboBoxColumn colPackageId;

        private DataGridViewTextBoxColumn colExplain1;

        private DataGridViewTextBoxColumn colNum;

        private DataGridViewTextBoxColumn colWeight;

        private DataGridViewTextBoxColumn colName;

        private DataGridViewTextBoxColumn colPhone;

        private DataGridViewTextBoxColumn colMobile;

        private DataGridViewTextBoxColumn colState;

        private DataGridViewTextBoxColumn colCity;

        private DataGridViewTextBoxColumn colDistrict;

        private DataGridViewTextBoxColumn colAddress;

        private DataGridViewTextBoxColumn colZipcode;

        private DataGridViewTextBoxColumn colBuyerMessage;

        private DataGridViewTextBoxColumn colMemo;

        private DataGridViewTextBoxColumn colService;

        private DataGridViewTextBoxColumn colSenderName;

        private DataGridViewTextBoxColumn colSenderMobil;

        private ToolStripMenuItem menuCopyCode;

        private ToolStripMenuItem menuCopyOrderId;

        private ToolStripMenuItem menuCopyCodeAndName;

        private ToolStripMenuItem menuCopyCodeNameArea;

        private ToolStripMenuItem menuCopyCodeNameWare;

        private Panel pnlPayMethod;

        private ComboBox cmbPayMethod;

        private Label label23;

        private Button btnNewVer;

        public List<ExpressMessage> ExpressList
        {
            get
            {
                return expressList;
            }
            set
            {
                expressList = value;
            }
        }

        /// <summary>
        /// Plain pass-through to sendSareSuccess, readable by the caller after the dialog closes.
        /// </summary>
        public int SuccessCount
        {
            get
            {
                return sendSareSuccess;
            }
            set
            {
                sendSareSuccess = value;
            }
        }

        public Evmenia.DranoNo.Windows.Reports.XHS.XHSBase XhsServer
        {
            get
            {
                return xhsServer;
            }
            set
            {
                xhsServer = value;
            }
        }

        private List<ExpressMessage> expressList = new List<ExpressMessage>();

        /// <summary>
        /// Replaced by ImportPrintSetting on load with the settings read from a .cnt file, or with
        /// a fresh default when no file is found.
        /// </summary>
        public CaiNiaoPrintSetting templateSetting = new CaiNiaoPrintSetting();

        /// <summary>
        /// Key passed to the ExpressMessage indexer in BuildListItem to fill the goods-explanation
        /// column.
        /// </summary>
        private string wareExplainFormat = "OrderWareExplain";

        private int cpType = 1;

        /// <summary>
        /// Starts as "0"; the constructor may set it from XhsServer.ShopId and then overwrite it
        /// with the cached UserId of sellerNick.
        /// </summary>
        private string sellerId = "0";

        /// <summary>
        /// Waybills already known, keyed by BuildWaybillKey(order id, filtered package id); the
        /// grid reads it to fill colMainNo and clears that cell on a miss.
        /// </summary>
        private Dictionary<string, WlbWaybillCodeV2> wlbWaybillCodeV2Result = new Dictionary<string, WlbWaybillCodeV2>();

        private Dictionary<string, JsonObject> waybillResponses = new Dictionary<string, JsonObject>();

        private List<string> printTaskIdList = new List<string>();

        private long stdtemplateId = 1L;

        private DateTime lastPrintAllTime = DateTime.MinValue;
        /// <summary>
        /// Builds the form and resolves the seller identity. When ds is empty and UniformIdentity
        /// is off, the nick falls back to Utility.XhsMainNick. Example: UniformIdentity off and
        /// ds[0].SellerNick "HS:abc" gives sellerNick "HS:abc"; if that nick is cached, sellerId
        /// and accessToken come from its status and the waybill search starts at once.
        /// </summary>
        public DlgPrintXHS(Evmenia.DranoNo.Windows.Reports.XHS.XHSBase xhsServer, List<ExpressMessage> ds)
        {
            InitializeComponent();
            this.Width = 1009;
            this.Height = 600;
            this.InitializeLastSize();
            this.Disposed += DlgPrintXHS_Disposed;
            XhsServer = xhsServer;
            this.Text = string.Format("{0}小红书电子面单", XhsServer.Name);
            // The new-version button is shown only when BillVersion is 1; the same BillVersion is
            // later passed to the waybill search.
            btnNewVer.Visible = BillVersion == 1;
            ExpressList = ds;
            this.bindPrinterList();
            // The service-type panel stays visible only when the server offers at least one
            // service type.
            if (XhsServer.ServiceTypes != null && XhsServer.ServiceTypes.Count > 0)
            {
                this.BindProductType();
            }
            else
            {
                this.pnlServiceType.Visible = false;
            }
            this.pnlPayMethod.Visible = false;
            // With UniformIdentity set, an other-shop nick is used only if it is cached; otherwise
            // XhsMainNick is used, while sellerId keeps the ShopId value unless the lookup below
            // replaces it.
            if (XhsServer.UniformIdentity)
            {
                if (!string.IsNullOrEmpty(XhsServer.UniformIdentityOtherShop))
                {
                    sellerNick = XhsServer.UniformIdentityOtherShop;
                    sellerId = XhsServer.ShopId.ToString();
                    if (AppCache.FindTaobaoStatus(sellerNick) == null)
                    {
                        sellerNick = Utility.XhsMainNick;
                    }
                }
                else
                {
                    sellerNick = Utility.XhsMainNick;
                }
            }
            else if (ds.Count > 0 && ds[0].SellerNick.StartsWith("HS:"))
            {
                // Without uniform identity, the first order's nick is used only when it already
                // carries the "HS:" prefix.
                sellerNick = ds[0].SellerNick;
            }
            else
            {
                sellerNick = Utility.XhsMainNick;
            }
            // Last fallback when XhsMainNick was also empty, so the prefix checks below never see
            // a null or empty nick from this path.
            if (string.IsNullOrEmpty(sellerNick))
            {
                sellerNick = Utility.TaobaoMainNick;
            }
            // When the nick is cached, its UserId replaces any sellerId set above and its
            // SessionKey becomes the access token.
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
            if (null != taobaoStatus)
            {
                sellerId = taobaoStatus.UserId.ToString();
                accessToken = taobaoStatus.SessionKey;
            }
            // Only "HS:" and "无店:" nicks start the waybill search and show the template panel; for
            // any other nick nothing is requested, and the Load handler then cancels the dialog.
            if (sellerNick.StartsWith("HS:") || sellerNick.StartsWith("无店:"))
            {
                sellerNickInit = sellerNick;
                accessTokenInit = accessToken;
                RequestWaybillSearch();
                this.pnlCainiao.Visible = true;
                this.colService.Visible = false;
            }
        }

        /// <summary>
        /// Fills lstPrinter with the installed printers and selects the first match found in this
        /// order: a printer saved for this server under "H-" + Code, else
        /// UserSetting.DefaultPrinter, else the system default. For example, a server Code of "ABC"
        /// reads the key "H-ABC".
        /// </summary>
        private void bindPrinterList()
        {
            string defaultPrinter = UserSetting.DefaultPrinter;
            // An empty saved default falls back to the printer name of a new PrintDocument.
            if (defaultPrinter.Length <= 0)
            {
                PrintDocument printDocument = new PrintDocument();
                defaultPrinter = printDocument.PrinterSettings.PrinterName;
            }
            this.lstPrinter.Items.Clear();
            try
            {
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string printerName = PrinterSettings.InstalledPrinters[i];
                    this.lstPrinter.Items.Add(printerName);
                    if (printerName.Equals(defaultPrinter))
                    {
                        this.lstPrinter.SelectedIndex = i;
                    }
                }
                // The saved printer for this server runs last, so it overrides the default
                // selection made in the loop.
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("H-" + XhsServer.Code))
                {
                    this.SelectedPrinter(UserSetting.ExpressTemplatePrinter["H-" + XhsServer.Code]);
                }
            }
            catch (Win32Exception ex)
            {
                // Listing printers can throw Win32Exception; the error is logged and shown, and
                // the list keeps whatever was added before the failure.
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Selects the first item whose text equals the given name exactly and case-sensitively;
        /// when nothing matches, the current selection is kept.
        /// </summary>
        private void SelectedPrinter(string printer)
        {
            for (int i = 0; i < this.lstPrinter.Items.Count; i++)
            {
                if (this.lstPrinter.Items[i].ToString().Equals(printer))
                {
                    this.lstPrinter.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Checks the identity and server, loads print settings, then starts decryption of masked
        /// receivers in the background. RequestTemplate and CheckXHSPrinter run right away without
        /// waiting for that worker, and the grid is filled only when the worker completes.
        /// </summary>
        private void DlgPrintXHS_Load(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, so an unsupported nick ends the
            // dialog before any worker starts.
            if (!sellerNick.StartsWith("HS:") && !sellerNick.StartsWith("无店:"))
            {
                MessageBox.Show("抱歉，" + sellerNick + " 未配置小红书面单");
                base.DialogResult = DialogResult.Cancel;
                return;
            }
            if (XhsServer == null)
            {
                base.DialogResult = DialogResult.Cancel;
                return;
            }
            // Settings must be loaded before the grid or template are used, since they replace
            // templateSetting.
            ImportPrintSetting();
            // The wait indicator shown here is closed in requestDecryptWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            List<Trade> list = new List<Trade>();
            foreach (ExpressMessage item in ExpressList)
            {
                // Orders without a Trade or a SellerNick are never decrypted and keep their
                // ExpressMessage fields as given.
                if (item.Trade != null && item.Trade.SellerNick != null)
                {
                    // A receiver mobile containing "*" marks a masked order; only "DY:", "KS:",
                    // "WX:" and "AL:" sellers are checked.
                    bool needsDecrypt = false;
                    if (item.Trade.SellerNick.StartsWith("DY:"))
                    {
                        if (!string.IsNullOrEmpty(item.Trade.ReceiverMobile) && item.Trade.ReceiverMobile.Contains("*"))
                        {
                            needsDecrypt = true;
                        }
                    }
                    else if (item.Trade.SellerNick.StartsWith("KS:"))
                    {
                        if (!string.IsNullOrEmpty(item.Trade.ReceiverMobile) && item.Trade.ReceiverMobile.Contains("*"))
                        {
                            needsDecrypt = true;
                        }
                    }
                    else if (item.Trade.SellerNick.StartsWith("WX:"))
                    {
                        if (!string.IsNullOrEmpty(item.Trade.ReceiverMobile) && item.Trade.ReceiverMobile.Contains("*"))
                        {
                            needsDecrypt = true;
                        }
                    }
                    else if (item.Trade.SellerNick.StartsWith("AL:") && !string.IsNullOrEmpty(item.Trade.ReceiverMobile) && item.Trade.ReceiverMobile.Contains("*") && !item.Trade.BuyerNick.StartsWith("hs:"))
                    {
                        // "AL:" orders whose BuyerNick starts with "hs:" are left masked.
                        needsDecrypt = true;
                    }
                    if (needsDecrypt)
                    {
                        list.Add(item.Trade);
                    }
                }
            }
            // This worker is local and not stored, so it cannot be cancelled; its completion
            // handler checks IsDisposed instead.
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += requestDecryptWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += requestDecryptWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync(list);
            RequestTemplate();
            CheckXHSPrinter();
        }

        /// <summary>
        /// Groups the masked trades by SellerNick and decrypts each group in place through the
        /// platform helpers, then hands the same list back as the result. Trades whose group
        /// matches no branch come back unchanged.
        /// </summary>
        private void requestDecryptWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<Trade> list = e.Argument as List<Trade>;
            if (list.Count > 0)
            {
                // Grouping lets each helper handle all trades of one seller in a single call.
                Dictionary<string, List<Trade>> dictionary = new Dictionary<string, List<Trade>>();
                foreach (Trade item in list)
                {
                    if (!dictionary.ContainsKey(item.SellerNick))
                    {
                        dictionary[item.SellerNick] = new List<Trade>();
                    }
                    dictionary[item.SellerNick].Add(item);
                }
                foreach (string key in dictionary.Keys)
                {
                    // "DY:" groups are decrypted here only when DecryptDyTradePrint is on and
                    // DecryptDyTradeWithWeb is off; otherwise they stay masked.
                    if (key.StartsWith("DY:") && Utility.DecryptDyTradePrint && !Utility.DecryptDyTradeWithWeb)
                    {
                        List<Trade> trades = dictionary[key];
                        DouYinUtil.DecryptTrades(ref trades);
                    }
                    // This if/else chain is separate from the "DY:" check above, so a "DY:" key
                    // falls through it without effect.
                    if (key.StartsWith("KS:"))
                    {
                        List<Trade> kuaishouTrades = dictionary[key];
                        KuaiShouUtil.DecryptTrades(ref kuaishouTrades);
                    }
                    else if (key.StartsWith("WX:"))
                    {
                        List<Trade> weixinTrades = dictionary[key];
                        WXUtil.DecryptTrades(ref weixinTrades);
                    }
                    else if (key.StartsWith("AL:"))
                    {
                        // "AL:" trades are decrypted one by one, and only when the seller's
                        // session key is longer than 10 characters.
                        string sessionKey = Utility.GetSessionKey(key);
                        if (sessionKey.Length > 10)
                        {
                            foreach (Trade item in dictionary[key])
                            {
                                Trade trade = item;
                                AlibabaUtil.DecyrptRecevier(sessionKey, ref trade);
                            }
                        }
                    }
                }
            }
            // The result is the input list itself; decryption has changed its Trade objects, not
            // replaced them.
            e.Result = list;
        }

        /// <summary>
        /// Copies the decrypted receiver data into the matching ExpressMessage rows, then closes
        /// the wait indicator and fills the grid. A worker error yields an empty list, so the grid
        /// is still filled with the original values.
        /// </summary>
        private void requestDecryptWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!IsDisposed)
            {
                // On error e.Result would throw when read, so the error case switches to an empty
                // list instead.
                List<Trade> list = (e.Error == null) ? (e.Result as List<Trade>) : new List<Trade>();
                foreach (Trade item in list)
                {
                    foreach (ExpressMessage expressList in ExpressList)
                    {
                        // A trade is matched to its message with ==, and data is copied only when
                        // the mobile no longer contains "*", so a trade that stayed masked keeps
                        // its old fields.
                        if (item == expressList.Trade && item.ReceiverMobile != null && !item.ReceiverMobile.Contains("*"))
                        {
                            expressList.ReceiverMobile = item.ReceiverMobile;
                            expressList.ReceiverName = Utility.CleanEmoji(item.ReceiverName);
                            expressList.ReceiverAddress = Utility.CleanEmoji(Utility.OutputReceiverAddress(item));
                            // The full address is rebuilt from province, city, town and the newly
                            // cleaned address, joined by single spaces.
                            expressList.ReceiverFullAddress = expressList.ReceiverProvince + " " + expressList.ReceiverCity + " " + expressList.ReceiverTown + " " + expressList.ReceiverAddress;
                        }
                    }
                }
                // Runs only when the form is not disposed, so a dialog closed early never shows
                // the grid or warning.
                Utility.CancelWait(this);
                BindTrades();
            }
        }

        /// <summary>
        /// Loads the print-template settings from the Reports folder, preferring a file specific to
        /// the organisation. For example, with report file "X.xml", CpCode "C" and OrganId 7 it
        /// first tries "XC_7.cnt", then "XC.cnt", and uses default settings if neither exists.
        /// </summary>
        private void ImportPrintSetting()
        {
            // Replace swaps every ".xml" in the report file name, not just the extension.
            string settingFile = xhsServer.GetReportFile().Replace(".xml", xhsServer.CpCode + "_" + Utility.Ticket.OrganId + ".cnt");
            string settingPath = Application.StartupPath + "/Reports/" + settingFile;
            if (File.Exists(settingPath))
            {
                templateSetting = CaiNiaoPrintSetting.ImportFrom(settingPath);
                return;
            }
            // Fallback file without the organisation id, shared by all organisations.
            settingFile = xhsServer.GetReportFile().Replace(".xml", xhsServer.CpCode + ".cnt");
            settingPath = Application.StartupPath + "/Reports/" + settingFile;
            if (File.Exists(settingPath))
            {
                templateSetting = CaiNiaoPrintSetting.ImportFrom(settingPath);
            }
            else
            {
                // A new default object is used so templateSetting is never left holding the
                // settings of an earlier load.
                templateSetting = new CaiNiaoPrintSetting();
            }
        }

        /// <summary>
        /// Refills the grid from ExpressList, setting each row's Tag to its ExpressMessage, and
        /// counts orders from other platforms. If any such platform also has a factory for this
        /// server code, the user is asked whether to keep printing; choosing cancel closes the
        /// dialog.
        /// </summary>
        private void BindTrades()
        {
            // Reset before the loop so one order without the COD trade type turns it false.
            allCODs = true;
            this.grdTrades.Rows.Clear();
            int taobaoCount = 0;
            int pinduoduoCount = 0;
            int douyinCount = 0;
            int kuaishouCount = 0;
            foreach (ExpressMessage item in ExpressList)
            {
                int index = this.grdTrades.Rows.Add(this.BuildListItem(item));
                this.grdTrades.Rows[index].Tag = item;
                // Once false, the TradeType check is skipped for the remaining rows.
                if (allCODs && !"货到付款".Equals(item.TradeType))
                {
                    allCODs = false;
                }
                // The counters track orders from other platforms. taobaoCount counts unprefixed nicks and
                // plain "AL:" buyers, pinduoduoCount counts Pinduoduo, douyinCount counts Douyin and kuaishouCount counts
                // Kuaishou. "AL:" orders with an "hs:" buyer are not counted.
                if (item.Trade != null && item.Trade.SellerNick != null)
                {
                    if (!item.Trade.SellerNick.Contains(":"))
                    {
                        taobaoCount++;
                    }
                    else if (item.Trade.SellerNick.StartsWith("AL:"))
                    {
                        if (!item.Trade.BuyerNick.StartsWith("hs:"))
                        {
                            if (item.Trade.BuyerNick.StartsWith("dy:"))
                            {
                                douyinCount++;
                            }
                            else if (item.Trade.BuyerNick.StartsWith("pd:"))
                            {
                                pinduoduoCount++;
                            }
                            else if (item.Trade.BuyerNick.StartsWith("ks:"))
                            {
                                kuaishouCount++;
                            }
                            else
                            {
                                taobaoCount++;
                            }
                        }
                    }
                    else if (item.Trade.SellerNick.StartsWith("PD:"))
                    {
                        pinduoduoCount++;
                    }
                    else if (item.Trade.SellerNick.StartsWith("DY:"))
                    {
                        douyinCount++;
                    }
                    else if (item.Trade.SellerNick.StartsWith("KS:"))
                    {
                        kuaishouCount++;
                    }
                }
            }
            // All rows start checked, matching the "True" value each row was added with.
            chkHeader1.Checked = true;
            grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
            // The value-changed handler is attached only after the rows are filled, so adding rows
            // does not trigger package lookups.
            grdTrades.CellValueChanged += grdTrades_CellValueChanged;
            // Example: two unprefixed orders and one "PD:" order, where both factories return an
            // instance, give warnCount 3 and the text "淘系/拼多多" after the last slash is removed.
            if (taobaoCount + pinduoduoCount + douyinCount + kuaishouCount > 0)
            {
                int warnCount = 0;
                string platformNames = string.Empty;
                if (taobaoCount > 0 && WlbBase.CreateInstance(XhsServer.Code) != null)
                {
                    warnCount += taobaoCount;
                    platformNames += "淘系/";
                }
                // The "DY:" count is considered only when this branch does not run, so it is not
                // added to the warning when the other branch already matched.
                if (pinduoduoCount > 0 && PDDBase.CreateInstance(XhsServer.Code) != null)
                {
                    warnCount += pinduoduoCount;
                    platformNames += "拼多多/";
                }
                else if (douyinCount > 0 && DYBase.CreateInstance(XhsServer.Code) != null)
                {
                    warnCount += douyinCount;
                    platformNames += "抖店/";
                }
                if (kuaishouCount > 0 && KSBase.CreateInstance(XhsServer.Code) != null)
                {
                    warnCount += kuaishouCount;
                    platformNames += "快手/";
                }
                // Each name is added with a trailing slash; only the last one is trimmed.
                if (platformNames.EndsWith("/"))
                {
                    platformNames = platformNames.Remove(platformNames.Length - 1);
                }
                DlgQuestionS1 dlgQuestionS = new DlgQuestionS1("发现" + warnCount + "个" + platformNames + "订单，是否继续打印小红书面单？");
                dlgQuestionS.BtnOneText = "继续打印";
                dlgQuestionS.BtnTowText = "取消打印";
                DialogResult dialogResult = dlgQuestionS.ShowDialog(this);
                // Yes keeps the dialog open and No cancels it; any other result from the question
                // dialog leaves the dialog open without a return value.
                if (dialogResult.Equals(DialogResult.Yes))
                {
                    return;
                }
                if (dialogResult.Equals(DialogResult.No))
                {
                    base.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Returns the 21 cell values of one grid row; their order must match the column order,
        /// since other code reads cells by index (0 for the check box, 4 for the package).
        /// </summary>
        private object[] BuildListItem(ExpressMessage form)
        {
            // The check box starts as the string "True", the result column starts with its waiting
            // text, and the service column shows a click-to-add placeholder.
            return new object[21]
            {
            "True",
            "等待处理",
            form.ExpressCode,
            form.AllOrderIds,
            form.PackageId,
            form[wareExplainFormat],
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
        }

        /// <summary>
        /// Returns the rows whose first cell reads as checked, in grid order.
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            List<DataGridViewRow> list = new List<DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                // EditedFormattedValue includes a check box click that is not yet committed;
                // bool.Parse needs the text to be "True" or "False".
                if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    list.Add(grd.Rows[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Draws the 1-based row number in the row header; RowIndex 0 is drawn as "1" at 12 pixels
        /// right and 5 pixels down from the row's top-left corner.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                string rowIndexText = e.RowIndex.ToString();
                int rowNumber = 0;
                rowNumber = Convert.ToInt32(rowIndexText) + 1;
                string s = rowNumber.ToString();
                // The row's inherited font is used, falling back to the grid's default cell style
                // font when it is null.
                e.Graphics.DrawString(s, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, brush, (float)(e.RowBounds.Location.X + 12), (float)(e.RowBounds.Location.Y + 5));
            }
        }

        /// <summary>
        /// Handles changes to the package column only. A normal package choice looks up its waybill
        /// number for that row. The custom entry opens DlgPackageDefine, adds the new id to the
        /// column's list and applies it to this row or to every row, refreshing colMainNo the same
        /// way.
        /// </summary>
        private void grdTrades_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < grdTrades.Rows.Count)
            {
                int columnIndex = e.ColumnIndex;
                // Index 4 is the package column, matching the order in BuildListItem.
                if (4 == columnIndex)
                {
                    string packageChoice = grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                    string tid = grdTrades.Rows[e.RowIndex].Cells["colOrderId"].Value.ToString();
                    // The custom entry is never left as the package value; it is replaced by the
                    // entered id, or by an empty string when the dialog is not confirmed.
                    if ("自定义".Equals(packageChoice))
                    {
                        DlgPackageDefine dlgPackageDefine = new DlgPackageDefine();
                        dlgPackageDefine.ApplyAll = packageApplyAll;
                        if (dlgPackageDefine.ShowDialog(this).Equals(DialogResult.OK))
                        {
                            string packageId = dlgPackageDefine.PackageId;
                            if (!this.colPackageId.Items.Contains(packageId))
                            {
                                // New ids are inserted just before the last existing item, and
                                // only once, since duplicates are skipped.
                                this.colPackageId.Items.Insert(this.colPackageId.Items.Count - 1, packageId);
                            }
                            packageApplyAll = dlgPackageDefine.ApplyAll;
                            // With apply-all, each row's package cell and waybill number are set
                            // from that row's own order id.
                            if (dlgPackageDefine.ApplyAll)
                            {
                                for (int i = 0; i < grdTrades.Rows.Count; i++)
                                {
                                    grdTrades.Rows[i].Cells[e.ColumnIndex].Value = dlgPackageDefine.PackageId;
                                    tid = grdTrades.Rows[i].Cells["colOrderId"].Value.ToString();
                                    string key = BuildWaybillKey(tid, PackageIdFilter(dlgPackageDefine.PackageId));
                                    if (wlbWaybillCodeV2Result.ContainsKey(key))
                                    {
                                        grdTrades.Rows[i].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
                                    }
                                    else
                                    {
                                        grdTrades.Rows[i].Cells["colMainNo"].Value = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlgPackageDefine.PackageId;
                                string key = BuildWaybillKey(tid, PackageIdFilter(dlgPackageDefine.PackageId));
                                if (wlbWaybillCodeV2Result.ContainsKey(key))
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
                                }
                                else
                                {
                                    grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            // On cancel the package is cleared and the waybill number is looked up
                            // with an empty package id.
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                            string key = BuildWaybillKey(tid, string.Empty);
                            if (wlbWaybillCodeV2Result.ContainsKey(key))
                            {
                                grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
                            }
                            else
                            {
                                grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                            }
                        }
                        // Refreshes the cell being edited so it shows the value set in code
                        // instead of the custom entry.
                        grdTrades.RefreshEdit();
                    }
                    else
                    {
                        // The chosen id goes through PackageIdFilter before building the key, so
                        // it matches the keys used in the custom branches.
                        string key = BuildWaybillKey(tid, PackageIdFilter(packageChoice));
                        if (wlbWaybillCodeV2Result.ContainsKey(key))
                        {
                            grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = wlbWaybillCodeV2Result[key].WaybillCode;
                        }
                        else
                        {
                            grdTrades.Rows[e.RowIndex].Cells["colMainNo"].Value = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a background request for the branch-application list; the completion handler
        /// parses it and passes it to BindPublishBranchApply.
        /// </summary>
        private void LoadPublishBranchApplyList()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(requestPublishBranchApplyListWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPublishBranchApplyListWorker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Posts the service, action and parameters as form fields to the app's HTTP server and
        /// returns the raw text and HTTP status in a ResponseResult.
        /// </summary>
        private void requestPublishBranchApplyListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MyWebClient myWebClient = new MyWebClient();
            myWebClient.Encoding = Encoding.UTF8;
            NameValueCollection nameValueCollection = new NameValueCollection();
            nameValueCollection.Add("service", "RdsService");
            nameValueCollection.Add("action", "GetPublishBranchApplyValidList");
            nameValueCollection.Add("param1", "12");
            nameValueCollection.Add("param2", XhsServer.Code);
            ResponseResult responseResult = new ResponseResult();
            // Post runs on the worker thread; a thrown exception ends the worker with an error and
            // no ResponseResult.
            responseResult.Text = myWebClient.Post(Utility.GetHttpServerAddress(), nameValueCollection);
            responseResult.Status = myWebClient.StatusCode;
            myWebClient = null;
            e.Result = responseResult;
        }

        /// <summary>
        /// Closes the wait indicator, then binds the list only when the status is OK and the body
        /// does not parse as an error; any other response is dropped without a message.
        /// </summary>
        private void requestPublishBranchApplyListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!IsDisposed)
            {
                ResponseResult responseResult = e.Result as ResponseResult;
                Utility.CancelWait(this);
                ResponseError responseError = null;
                // responseResult is null when the worker failed, because reading e.Result then
                // throws before this line is reached.
                if (responseResult.Status.Equals(HttpStatusCode.OK))
                {
                    responseError = Utility.ParseError(responseResult.Text);
                    if (responseError == null)
                    {
                        List<PublishBranchApply> list = PublishBranchApply.ParseJSONArray(responseResult.Text);
                        Utility.WriteLine("applyList:" + list.Count);
                        BindPublishBranchApply(list);
                    }
                }
            }
        }

        private void BindPublishBranchApply(List<PublishBranchApply> applyList)
        {
        }

        /// <summary>
        /// Runs the waybill-subscription search off the UI thread; the constructor calls it only
        /// for "HS:" or "无店:" nicks.
        /// </summary>
        private void RequestWaybillSearch()
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += wlbWaybillSearchWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += wlbWaybillSearchWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Queries the branch accounts subscribed for this server's WpCode and BrandCode with the
        /// current access token and bill version.
        /// </summary>
        private void wlbWaybillSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string errorText = null;
            // The call reports failure through errorText instead of throwing, so a null errorText
            // means the list is valid.
            List<XiaoHongShuUtil.XhsBranchAccount> list = XiaoHongShuUtil.RequestWaybillSubscribe(accessToken, XhsServer.WpCode, XhsServer.BrandCode, BillVersion, out errorText);
            // e.Result holds either the account list or the error text, so whoever reads it must
            // check which type it received.
            if (errorText == null)
            {
                e.Result = list;
            }
            else
            {
                e.Result = errorText;
            }
        }
    }
}
