/*
 * Dialog that prints PDD waybills (the title says 拼多多电子面单) for a batch of ExpressMessage orders.
 * The constructor works out which seller nick and access token to use from PddServer settings and
 * AppCache, fills the printer list, and shows the service-type combo only for SF and JDKD. On
 * Load, the form checks the nick again and loads the template settings. It then gathers trades
 * whose receiver mobile is still masked and decrypts them per shop on a BackgroundWorker. Only
 * after that does BindTrades fill grdTrades, tagging each row with its ExpressMessage, and ask
 * before printing orders from other platforms.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Top.Api.Domain;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Reports.KS;
using Evmenia.DranoNo.Windows.Reports.DY;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Evmenia.DranoNo.Windows.Entities;


using Newtonsoft.Json;
using Jayrock.Json;
using Jayrock.Json.Conversion;


using WSHelper;
using WSHelper.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 拼多多V2
    /// </summary>
    public partial class DlgPrintPDDV2 : BasicForm
    {
        /// <summary>
        /// Exposed through SuccessCount.
        /// </summary>
        private int sendSareSuccess; //销售成功计数
        /// <summary>
        /// Orders to print. The constructor sets this from its ds argument, and BindTrades builds
        /// one grid row per entry, in order.
        /// </summary>
        List<ExpressMessage> expressList = new List<ExpressMessage>(); //待处理的销售单

        private Evmenia.DranoNo.Windows.Reports.PDD.PDDBase pddServer;
        /// <summary>
        /// Copies of sellerNick and accessToken, taken once the constructor has resolved them. They
        /// are set only when the nick has the "PD:" or "无店:" prefix.
        /// </summary>
        private string sellerNickInit;
        private string accessTokenInit;
        private string sellerNick;
        private string accessToken;
        private bool allCODs;
        private bool packageApplyAll;
        private string waybillSearchError;
        private string pddStdtemplateUrl;
        private System.ComponentModel.BackgroundWorker requestWorker;
        private Jayrock.Json.JsonObject extend;
        private ParserMap parserMap;
        private int orderNo;
        /// <summary>
        /// Delegate fields for the nested OnWaybillCreated and OnAutoFillChanged types.
        /// </summary>
        private DlgPrintPDDV2.OnWaybillCreated onWaybillCreatedEvent;
        internal DlgPrintPDDV2.OnAutoFillChanged onAutoFillChangedEvent;

        public CaiNiaoPrintSetting templateSetting = new CaiNiaoPrintSetting();
        /// <summary>
        /// Key passed to the ExpressMessage indexer in BuildListItem to get the ware-explain text
        /// for colExplain1.
        /// </summary>
        private string wareExplainFormat = "OrderWareExplain";
        private int cpType = 1;
        /// <summary>
        /// Stays "0" unless the constructor finds a no-shop id or a cached status for the resolved
        /// nick.
        /// </summary>
        private string sellerId = "0";
        private Dictionary<string, WlbWaybillCodeV2> pddWaybillCodeV2Result = new Dictionary<string, WlbWaybillCodeV2>();
        private Dictionary<string, Jayrock.Json.JsonObject> waybillResponses = new Dictionary<string, Jayrock.Json.JsonObject>();
        private List<string> printTaskIdList = new List<string>();
        private bool? refreshTokenOk = null;
        private DateTime lastPrintAllTime = DateTime.MinValue;
        private DateTime startTime = DateTime.Now;

        private System.ComponentModel.IContainer components;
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
        private DataGridViewCheckBoxColumn colId;
        private DataGridViewTextBoxColumn colResult;
        private DataGridViewTextBoxColumn colMainNo;
        private DataGridViewTextBoxColumn colOrderId;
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
        private TabPage tabPage2;
        private Panel pnlForm;
        private GroupBox groupBox3;
        private Button btnWSHelperSetting;
        private TextBox txtSenderAddress;
        private Label label22;
        private TextBox txtSenderTown;
        private Label label21;
        private TextBox txtSenderCity;
        private Label label20;
        private TextBox txtSenderProvince;
        private Label label19;
        private TextBox txtSenderMobile;
        private Label label18;
        private TextBox txtSenderName;
        private Label label17;
        private GroupBox groupBox2;
        private CheckBox chkAutoFill;
        private LinkLabel btnCopyWaybill;
        private TextBox txtWaybillCode;
        private Label label16;
        private Button btnQuickPrint;
        private TextBox txtReceiverCity;
        private Label label11;
        private TextBox txtWareExplain;
        private Label label14;
        private TextBox txtOrderNote;
        private Label label15;
        private TextBox txtReceiverAddress;
        private Label label13;
        private TextBox txtReceiverProvince;
        private Label label10;
        private TextBox txtReceiverTown;
        private Label label12;
        private TextBox txtReceiverTel;
        private Label label9;
        private TextBox txtReceiverMobile;
        private Label label8;
        private TextBox txtReceiverName;
        private Label label7;
        private Button btnAnalyze;
        private TextBox txtContent;
        private Label label6;
        private Panel panel1;
        private GroupBox groupBox1;
        private Label labResultMsg;
        private Label label4;

        /// <summary>
        /// Same list the constructor received; BindTrades and the decrypt handlers read it, and the
        /// completion handler edits its entries in place.
        /// </summary>
        public List<ExpressMessage> ExpressList
        {
            get { return expressList; }
            set { expressList = value; }
        }

        public int SuccessCount
        {
            get { return sendSareSuccess; }
            set { sendSareSuccess = value; }
        }

        public Evmenia.DranoNo.Windows.Reports.PDD.PDDBase PddServer
        {
            get { return pddServer; }
            set { pddServer = value; }
        }

        /// <summary>
        /// The order of steps matters. PddServer must be assigned before bindPrinterList, because
        /// that method reads PddServer.Code for the saved per-courier printer.
        /// </summary>
        public DlgPrintPDDV2( Evmenia.DranoNo.Windows.Reports.PDD.PDDBase pddServer,List<ExpressMessage> ds)
        {
            InitializeComponent();
            InitializeLastSize();
            this.Disposed += new EventHandler(DlgPrintPDDV2_Disposed);

            this.PddServer = pddServer;
            this.Text = string.Format("{0}拼多多电子面单",  PddServer.Name);
            this.ExpressList = ds;

            bindPrinterList();
            // Only the SF and JDKD couriers get a product-type choice; for every other code the
            // service-type panel is hidden.
            if (PddServer.Code.Equals("SF"))
            {
                BindSFProductType();
            }
            else if (PddServer.Code.Equals("JDKD"))
            {
                BindJDProductType();
            }
            else
            {
                this.pnlServiceType.Visible = false;
            }
            
            // Seller nick resolution. With UniformIdentity, a configured other shop wins and the
            // main PDD nick is the fallback. Without it, the first order's nick is used when it
            // starts with "PD:", otherwise the main PDD nick.
            if (PddServer.UniformIdentity)
            {
                if (!string.IsNullOrEmpty(PddServer.UniformIdentityOtherShop))
                {
                    this.sellerNick = PddServer.UniformIdentityOtherShop;                
                    // A "无店:" shop with its own token uses the token and NoShopId directly. Any
                    // other shop that has no cached status falls back to the main PDD nick.
                    if (pddServer.UniformIdentityOtherShop.StartsWith("无店:") && !string.IsNullOrEmpty(PddServer.NoShopAccessToken))
                    {
                        this.accessToken = PddServer.NoShopAccessToken;
                        this.sellerId = PddServer.NoShopId;
                    }
                    else if (AppCache.FindTaobaoStatus(this.sellerNick) == null)
                    {
                        this.sellerNick = Utility.PddMainNick;
                    }
                }
                else
                {
                    this.sellerNick = Utility.PddMainNick;
                }
            }
            else if (ds.Count>0 && ds[0].SellerNick.StartsWith("PD:"))
            {                
                sellerNick = ds[0].SellerNick;
            }
            else
            {
                sellerNick = Utility.PddMainNick;
            }

            // Last fallback when no PDD nick was found. That nick usually lacks the "PD:" prefix,
            // so Load will refuse to continue.
            if (string.IsNullOrEmpty(sellerNick))
            {
                sellerNick = Utility.TaobaoMainNick;
            }

            // When a cached status exists it replaces sellerId and accessToken, even those just
            // taken from the no-shop settings.
            TaobaoStatus pddTS = AppCache.FindTaobaoStatus(this.sellerNick);
            if (pddTS != null)
            {
                sellerId = pddTS.UserId.ToString();
                accessToken = pddTS.SessionKey;
            }

            // Returning here leaves the Init copies unset and skips the remaining setup.
            // DlgPrintPDDV2_Load repeats this prefix check, shows a message and cancels the
            // dialog.
            if (!this.sellerNick.StartsWith("PD:") && !this.sellerNick.StartsWith("无店:"))
            {
                return ;
            }

            this.sellerNickInit = this.sellerNick;
            this.accessTokenInit = this.accessToken;

            //请求拼多多面单
            RequestWaybillSearch();

            this.pnlCainiao.Visible = true;
            this.colService.Visible = false;
        }

        /// <summary>
        /// Preselects a printer in two passes. First the user's default, or the system default from
        /// a fresh PrintDocument when that setting is empty. Then the printer saved under "P-" plus
        /// the courier code, which overrides the first choice when present.
        /// </summary>
        private void bindPrinterList()
        {
            string defaultPrinter = UserSetting.DefaultPrinter;
            if (defaultPrinter.Length <= 0)
            {
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                defaultPrinter = pd.PrinterSettings.PrinterName;
            }
            this.lstPrinter.Items.Clear();
            // Enumerating InstalledPrinters can throw Win32Exception, for example when no print
            // spooler is available. The list is then left empty and the user is told.
            try
            {
                for (int i = 0; i < System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count; i++)
                {
                    string printer = System.Drawing.Printing.PrinterSettings.InstalledPrinters[i];

                    this.lstPrinter.Items.Add(printer);
                    if (printer.Equals(defaultPrinter))

                    {
                        this.lstPrinter.SelectedIndex = i;
                    }
                }

                if (UserSetting.ExpressTemplatePrinter.ContainsKey("P-" + PddServer.Code))
                {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter["P-" + PddServer.Code]);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Selects the first entry whose text equals printer exactly. When nothing matches, the
        /// current selection stays as it was.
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

        private void DlgPrintPDDV2_Load(object sender, EventArgs e)
        {
            // The constructor returned early for such nicks, so the dialog must close here before
            // any PDD work is attempted.
            if (!this.sellerNick.StartsWith("PD:") && !this.sellerNick.StartsWith("无店:"))
            {
                MessageBox.Show("抱歉，" + this.sellerNick + " 未配置拼多多面单");
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            if (PddServer == null)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // The template settings are loaded before any rows are bound.
            this.ImportPrintSetting();

            List<Trade> list = new List<Trade>();
            bool requestDecrypt = false;
            // Collects trades whose receiver mobile still contains "*", meaning it is masked, from
            // DY:, KS:, HS:, WX: and AL: shops. AL: trades whose buyer nick starts with "pd:" are
            // left out. requestDecrypt is reset for each order so one trade's flag cannot carry
            // over to the next.
            foreach (ExpressMessage em in ExpressList)
            {
                requestDecrypt = false;
                if (em.Trade != null && em.Trade.SellerNick != null)
                {
                    if (em.Trade.SellerNick.StartsWith("DY:") && !string.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*"))
                    {
                        requestDecrypt = true;
                    }
                    if (em.Trade.SellerNick.StartsWith("KS:") && !string.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*"))
                    {
                        requestDecrypt = true;
                    }
                    if (em.Trade.SellerNick.StartsWith("HS:") && !string.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*"))
                    {
                        requestDecrypt = true;
                    }
                    else if (em.Trade.SellerNick.StartsWith("WX:") && !string.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*"))
                    {
                        requestDecrypt = true;
                    }
                    else if (em.Trade.SellerNick.StartsWith("AL:") && !string.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*") && !em.Trade.BuyerNick.StartsWith("pd:"))
                    {
                        requestDecrypt = true;
                    }

                    if (requestDecrypt)
                    {
                        list.Add(em.Trade);
                    }
                }
            }

            // In web-decrypt mode a separate dialog is opened first, and this window is brought
            // back to the front when it returns OK. The DY: branch of the background worker skips
            // its own decryption in this mode.
            if (Utility.DecryptDyTradeWithWeb)
            {
                DlgDyOrderDecrypt dlg = new DlgDyOrderDecrypt(list);
                if (DlgDyOrderDecrypt.TradeListSize > 0)
                {
                    if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        Utility.SwitchToThisWindow(System.Diagnostics.Process.GetCurrentProcess());
                    }
                }
            }

            // With trades to decrypt, binding is postponed until the worker completes, so the grid
            // never shows rows that are still masked. RequestPddTemplate and CheckPDDPrinter below
            // run at once either way, while the worker may still be busy.
            if (list.Count > 0)
            {
                Utility.ShowWait(this);

                System.ComponentModel.BackgroundWorker requestDecryptWorker = new System.ComponentModel.BackgroundWorker();
                requestDecryptWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestDecryptWorker_DoWork);
                requestDecryptWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestDecryptWorker_RunWorkerCompleted);
                requestDecryptWorker.RunWorkerAsync(list);
            }
            else
            {
                BindTrades();
            }

            RequestPddTemplate();
            CheckPDDPrinter();
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls. It groups trades by SellerNick so each
        /// shop is decrypted in one batch, then calls the utility for that shop's prefix, each
        /// under its own condition.
        /// </summary>
        private void requestDecryptWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            List<Trade> list = e.Argument as List<Trade>;
            if (list.Count > 0)
            {
                Dictionary<string, List<Trade>> shopDecryptList = new Dictionary<string, List<Trade>>();
                foreach (Trade trade in list)
                {
                    if (!shopDecryptList.ContainsKey(trade.SellerNick))
                    {
                        shopDecryptList[trade.SellerNick] = new List<Top.Api.Domain.Trade>();
                    }
                    shopDecryptList[trade.SellerNick].Add(trade);
                }

                foreach (string shopNick in shopDecryptList.Keys)
                {
                    if (shopNick.StartsWith("DY:"))
                    {
                        // DY: trades are decrypted here only when print decryption is enabled and
                        // web mode is off; otherwise they are left as they are.
                        if (Utility.DecryptDyTradePrint && !Utility.DecryptDyTradeWithWeb)
                        {
                            var dyList = shopDecryptList[shopNick];
                            DouYinUtil.DecryptTrades(ref dyList);
                        }
                    }
                    else if (shopNick.StartsWith("KS:"))
                    {
                        // KS: trades are decrypted only when KuaiShouUtil allows it for this
                        // courier code.
                        if (KuaiShouUtil.AllowDecryptForCp(this.PddServer.Code))
                        {
                            var ksList = shopDecryptList[shopNick];
                            KuaiShouUtil.DecryptTrades(ref ksList);
                        }
                    }
                    else if (shopNick.StartsWith("HS:"))
                    {
                        var xlhList = shopDecryptList[shopNick];
                        XiaoHongShuUtil.DecryptTrades(ref xlhList,"2");
                    }
                    else if (shopNick.StartsWith("WX:"))
                    {
                        var wxhaoList = shopDecryptList[shopNick];
                        WXUtil.DecryptTrades(ref wxhaoList);
                    }
                    else if (shopNick.StartsWith("AL:"))
                    {
                        // AL: trades are decrypted one by one, and only when the shop's session
                        // key is longer than 10 characters; shorter keys skip the whole shop.
                        string sessionKey = Utility.GetSessionKey(shopNick);
                        if (sessionKey.Length > 10)
                        {
                            foreach (Trade trade in shopDecryptList[shopNick])
                            {
                                Trade currentTrade = trade;
                                AlibabaUtil.DecyrptRecevier(sessionKey, ref currentTrade);
                            }
                        }
                    }
                }
            }

            // The original list goes back as the result. Only changes made on the Trade objects
            // themselves reach the completion handler; a new list assigned through a ref local
            // above is not carried back.
            e.Result = list;
        }

        private void requestDecryptWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The user may close the form while the worker runs; binding to a disposed grid is
            // avoided.
            if (this.IsDisposed)
            {
                return;
            }

            // Result throws when the worker failed, so an empty list is used instead. No order is
            // updated, but the wait cursor is still cleared and the rows are still bound.
            List<Trade> list = e.Error == null ? e.Result as List<Trade> : new List<Trade>();
            foreach (Trade t in list)
            {
                foreach (ExpressMessage em in ExpressList)
                {
                    // Matches each trade back to its order by reference. The order is overwritten
                    // only when the mobile no longer holds "*", so a failed decryption keeps the
                    // order's current values.
                    if ((object)t == (object)em.Trade && t.ReceiverMobile != null && !t.ReceiverMobile.Contains("*"))
                    {
                        em.ReceiverMobile = t.ReceiverMobile;
                        em.ReceiverName = Utility.CleanEmoji(t.ReceiverName);
                        em.ReceiverAddress = Utility.CleanEmoji(Utility.OutputReceiverAddress(t));
                        // Rebuilt from the order's existing province, city and town plus the new
                        // address, separated by single spaces.
                        em.ReceiverFullAddress = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown + " " + em.ReceiverAddress;
                    }
                }
            }

            Utility.CancelWait(this);
            BindTrades();
        }

        /// <summary>
        /// Looks for a template file in two places, then falls back. First comes an
        /// organisation-specific file, then a per-courier file, and otherwise default settings. For
        /// example, with report "A.xml", CpCode "X" and OrganId 7, it tries Reports/AX_7.cnt, then
        /// Reports/AX.cnt.
        /// </summary>
        private void ImportPrintSetting()
        {
            //允许每个机构独立打印模板
            string reportCfgFile = this.pddServer.GetReportFile().Replace(".xml", pddServer.CpCode + "_" + Utility.Ticket.OrganId + ".cnt");
            string filename = System.Windows.Forms.Application.StartupPath + "/Reports/" + reportCfgFile;
            if (File.Exists(filename))
            {
                this.templateSetting = CaiNiaoPrintSetting.ImportFrom(filename);
                return;
            }

            reportCfgFile = this.pddServer.GetReportFile().Replace(".xml", pddServer.CpCode + ".cnt");
            filename = System.Windows.Forms.Application.StartupPath + "/Reports/" + reportCfgFile;
            if (File.Exists(filename))
            {
                this.templateSetting = CaiNiaoPrintSetting.ImportFrom(filename);
            }
            else
            {
                this.templateSetting = new CaiNiaoPrintSetting();
            }
        }

        /// <summary>
        /// 绑定交易数据
        /// </summary>
        private void BindTrades()
        {
            // Starts true and turns false at the first order whose TradeType is not "货到付款", so it
            // stays true only when every order is cash on delivery, or when there are no orders.
            this.allCODs = true;

            this.grdTrades.Rows.Clear();

            // Counters for orders from other platforms. A nick without ":" counts in tbCount. AL:
            // orders are split by buyer-nick prefix, and "pd:" buyers are not counted. PD: and WX:
            // orders are not counted.
            int tbCount = 0, dyCount = 0, ksCount = 0, xlhCount = 0;

            foreach (ExpressMessage em in ExpressList)
            {                
                // Each row keeps its ExpressMessage in Tag, so later row handling can reach the
                // order without looking it up by index.
                int index = this.grdTrades.Rows.Add(this.BuildListItem(em));
                this.grdTrades.Rows[index].Tag = em;

                if (allCODs && !"货到付款".Equals(em.TradeType))
                {
                    allCODs = false;
                }

                if (em.Trade != null && em.Trade.SellerNick != null)
                {
                    if (!em.Trade.SellerNick.Contains(":"))
                    {
                        tbCount++;
                    }
                    else if (em.Trade.SellerNick.StartsWith("AL:"))
                    {
                        if (em.Trade.BuyerNick.StartsWith("dy:"))
                        {
                            dyCount++;
                        }
                        else if (!em.Trade.BuyerNick.StartsWith("pd:"))
                        {
                            if (em.Trade.BuyerNick.StartsWith("ks:"))
                            {
                                ksCount++;
                            }
                            else if (em.Trade.BuyerNick.StartsWith("hs:"))
                            {
                                xlhCount++;
                            }
                            else
                            {
                                tbCount++;
                            }
                        }
                    }
                    else if (em.Trade.SellerNick.StartsWith("DY:"))
                    {
                        dyCount++;
                    }
                    else if (em.Trade.SellerNick.StartsWith("KS:"))
                    {
                        ksCount++;
                    }
                    else if (em.Trade.SellerNick.StartsWith("HS:"))
                    {
                        xlhCount++;
                    }
                }
            }

            this.chkHeader1.Checked = true;
            this.grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
            this.grdTrades.CellValueChanged += new DataGridViewCellEventHandler(grdTrades_CellValueChanged);
            // A platform is included in the prompt only when a matching base class exists for this
            // courier code. For example, 3 unprefixed orders and 2 DY: orders, with both instances
            // available, give count 5 and "淘系/抖店", once the trailing "/" is trimmed.
            if (tbCount + dyCount + ksCount + xlhCount > 0)
            {
                int count = 0;
                string typeText = string.Empty;

                if (tbCount>0 && WlbBase.CreateInstance(this.PddServer.Code) != null)
                {
                    count += tbCount;
                    typeText += "淘系/";
                }

                if (dyCount>0 && DYBase.CreateInstance(this.PddServer.Code) != null)
                {
                    count += dyCount;
                    typeText += "抖店/";
                }

                if (ksCount > 0 && KSBase.CreateInstance(this.PddServer.Code) != null)
                {
                    count += ksCount;
                    typeText += "快手/";
                }

                if (xlhCount > 0 && XHSBase.CreateInstance(this.PddServer.Code) != null)
                {
                    count += xlhCount;
                    typeText += "小红书/";
                }

                if (typeText.EndsWith("/"))
                {
                    typeText = typeText.Remove(typeText.Length - 1);
                }

                DlgQuestionS1 dlgQuestion = new DlgQuestionS1("发现" + count + "个" + typeText + "订单，是否继续打印拼多多面单？");
                dlgQuestion.BtnOneText = "继续打印";
                dlgQuestion.BtnTowText = "取消打印";
                DialogResult dlgResult = dlgQuestion.ShowDialog(this);
                // Only No cancels the dialog; Yes, or any other result such as closing the
                // question box, goes on to printing.
                if (dlgResult.Equals(DialogResult.Yes))
                {
                }
                else if (dlgResult.Equals(DialogResult.No))
                {
                    this.DialogResult = DialogResult.Cancel;
                    return; //取消发货
                }
            }

            //如果没有需要打印的订单，则切换到第二页
            if (this.ExpressList.Count <= 0)
            {
                this.tabControl1.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// One value per grid column, in the order colId through colSenderMobil. The row starts
        /// checked ("True") and in the waiting state, and colService shows "(点击添加)" as its prompt.
        /// </summary>
        private object[] BuildListItem(ExpressMessage form)
        {
            return new object[] { "True",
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
        /// Reads EditedFormattedValue so that a checkbox still being edited counts with its new
        /// state. bool.Parse expects "True" or "False" as the cell text.
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            List<DataGridViewRow> checkedRows = new List<DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    checkedRows.Add(grd.Rows[i]);
                }
            }
            return checkedRows;
        }

        /// <summary>
        /// Paints a 1-based row number in each row header, 12 and 5 pixels inside the row's
        /// top-left corner. Row index 0 shows "1". The row font is used when set, otherwise the
        /// grid's default cell font.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
            {
                string strRowNumber = (e.RowIndex).ToString();
                int newNo = 0;
                newNo = Convert.ToInt32(strRowNumber) + 1;
                string LAX = newNo.ToString();
                e.Graphics.DrawString(LAX, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }
    }
}
