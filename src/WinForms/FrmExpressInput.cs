/*
 * Reviews and prints a batch of waybills on a multi-part pin printer, with one tab per
 * ExpressMessage. On load, it collects trades whose receiver data is masked and may show two
 * decrypt dialogs. It then decrypts by seller-nick prefix on a background worker, copies the
 * results back into the messages, and builds one empty tab per message. An ExpressForm editor is
 * created only for the selected tab; editors on the other tabs are saved back into their messages
 * and disposed. Printing goes through PrePrint, which may first fetch routing marks on a worker,
 * then Print, which renders the selected template and records the printed trades.
 */
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Diagnostics;
using System.Linq;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Dbase;
using static Evmenia.DranoNo.Windows.ZTOApi;
using System.Web.Services.Description;
using EbillSdk;
using Evmenia.DranoNo.Windows.WinForms.MyControl;

namespace Evmenia.DranoNo.Windows.WinForms {
    public partial class FrmExpressInput : Form {
        /// <summary>
        /// Messages to print, in tab order: tab i always shows ExpressList[i], so any removal must
        /// drop the tab and the list entry at the same index.
        /// </summary>
        private List<ExpressMessage> expressList = new List<ExpressMessage>();
        /// <summary>
        /// Messages the user excluded with the remove button, in the order they were removed;
        /// callers read them through RemovedExpressList.
        /// </summary>
        private List<ExpressMessage> removedExpressList = new List<ExpressMessage>();
        /// <summary>
        /// Rows gathered for a preview; each preview click replaces the list instead of appending
        /// to it.
        /// </summary>
        private List<ExpressMessage> dataSource = new List<ExpressMessage>();
        /// <summary>
        /// Backing store for SuccessCount; within this form only that property reads or writes it.
        /// </summary>
        private int sendSareSuccess = 0;
        /// <summary>
        /// Time of the last single-page print, keyed by OrderId concatenated with ReceiverName,
        /// used for the repeat-print warning in btnPrint_Click.
        /// </summary>
        private Dictionary<string, DateTime> lastPrintOneTime = new Dictionary<string, DateTime>();
        /// <summary>
        /// Time of the last print-all; MinValue makes the first span many years long, so the first
        /// print-all never asks for confirmation.
        /// </summary>
        private DateTime lastPrintAllTime = DateTime.MinValue;
        /// <summary>
        /// Fetches the template list; created once by LoadTemplateData and reused, with IsBusy
        /// preventing overlapping requests.
        /// </summary>
        private BackgroundWorker requestListWorker;
        /// <summary>
        /// Downloads a template background; created once by LoadImage and reused in the same way as
        /// requestListWorker.
        /// </summary>
        private BackgroundWorker requestImgWorker;
        /// <summary>
        /// Last company reported by any editor; bindTemplateList uses it to prefer a custom
        /// template that applies to that company.
        /// </summary>
        private LogisticsCompany lastCompany;
        /// <summary>
        /// Long-running worker that drains checkWangWangStatusQueue; it is started on first use and
        /// loops until the form is disposed.
        /// </summary>
        private BackgroundWorker checkWangWangStatusWorker;
        /// <summary>
        /// Queue shared between the UI thread, which enqueues, and the status worker, which
        /// dequeues; an entry is either a nick or "nick,site".
        /// </summary>
        private ThreadSafeQueue<string> checkWangWangStatusQueue = new ThreadSafeQueue<string>();

        /// <summary>
        /// Designer constructor: it only builds the controls, so no printers or templates are
        /// bound.
        /// </summary>
        public FrmExpressInput() {
            InitializeComponent();
        }

        /// <summary>
        /// Binds printers before templates so bindTemplateList can select a saved printer, and sets
        /// DisplayMember and ValueMember before any items are added. When the template cache is
        /// empty, the list is fetched asynchronously and bound in
        /// requestListWorker_RunWorkerCompleted; otherwise it is bound immediately from AppCache.
        /// </summary>
        public FrmExpressInput(List<ExpressMessage> expressList) {
            this.ExpressList = expressList;
            InitializeComponent();
            bindPrinterList();
            cmbTemplate.DisplayMember = "Name";
            cmbTemplate.ValueMember = "TemplateId";
            if (AppCache.ExpressTemplateList == null) {
                LoadTemplateData();
            } else {
                bindTemplateList();
            }
        }

        /// <summary>
        /// 打印的快递单
        /// </summary>
        public List<ExpressMessage> ExpressList {
            get {
                return expressList;
            }
            set {
                expressList = value;
            }
        }

        /// <summary>
        /// 已排除的快递单
        /// </summary>
        public List<ExpressMessage> RemovedExpressList {
            get {
                return removedExpressList;
            }
            set {
                removedExpressList = value;
            }
        }

        public int SuccessCount {
            get {
                return sendSareSuccess;
            }
            set {
                sendSareSuccess = value;
            }
        }

        #region Load
        /// <summary>
        /// Picks the trades that need receiver decryption, offers the decrypt dialogs, then hands
        /// the same list to a worker whose completion builds the tabs. Messages with a null Trade
        /// or SellerNick are never queued. Example: a nick starting "PD:" qualifies with any
        /// non-empty mobile, while a nick starting "DY:" qualifies only when its mobile contains
        /// '*'.
        /// </summary>
        private void FrmExpressInput_Load(object sender, EventArgs e) {
            // Matched by CancelWait in requestDecryptWorker_RunWorkerCompleted, so the wait
            // indicator stays up until the tabs exist.
            Utility.ShowWait(this);
            List<Trade> trades = new List<Trade>();
            foreach (ExpressMessage em in ExpressList) {
                if (em.Trade != null && em.Trade.SellerNick != null) {
                    bool need = false;
                    // The prefix rules differ: "PD:" needs only a mobile; "AS:" and "AL:" need an
                    // Oaid; "JD:" accepts '*' in either mobile or phone; "DY:", "KS:", "HS:" and
                    // "WX:" need '*' in the mobile.
                    if (em.Trade.SellerNick.StartsWith("PD:") && !String.IsNullOrEmpty(em.Trade.ReceiverMobile)) {
                        need = true;
                    } else if (em.Trade.SellerNick.StartsWith("AS:") && !String.IsNullOrEmpty(em.Trade.Oaid)) {
                        need = true;
                    } else if (em.Trade.SellerNick.StartsWith("AL:") && !String.IsNullOrEmpty(em.Trade.Oaid)) {
                        need = true;
                    } else if (em.Trade.SellerNick.StartsWith("JD:") &&
                        ((!String.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*")) ||
                        (!String.IsNullOrEmpty(em.Trade.ReceiverPhone) && em.Trade.ReceiverPhone.Contains("*")))) {
                        need = true;
                    } else if (em.Trade.SellerNick.StartsWith("DY:") && !String.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*")) {
                        need = true;
                    } else if (em.Trade.SellerNick.StartsWith("KS:") && !String.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*")) {
                        need = true;
                    }
                    else if (em.Trade.SellerNick.StartsWith("HS:") && !String.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*")) {
                        need = true;
                    }
                    else if (em.Trade.SellerNick.StartsWith("WX:") && !String.IsNullOrEmpty(em.Trade.ReceiverMobile) && em.Trade.ReceiverMobile.Contains("*")) {
                        need = true;
                    }
                    else if (!em.Trade.SellerNick.Contains(":") && !String.IsNullOrEmpty(em.Trade.Oaid)) {
                        if ((em.Trade.ReceiverMobile != null && em.Trade.ReceiverMobile.Contains("**")) || (em.Trade.ReceiverPhone != null && em.Trade.ReceiverPhone.Contains("**"))) {
                            need = true;
                        }                        
                    }

                    if (need) {
                        trades.Add(em.Trade);
                    }
                }
            }

            // The dialog is shown only when its static TradeQueueSize is positive; after OK, the
            // current process window is brought back to the front.
            DlgTopOrderDecrypt dlgDecrypt = new DlgTopOrderDecrypt(trades, "1007");
            if(DlgTopOrderDecrypt.TradeQueueSize > 0) {
                if (dlgDecrypt.ShowDialog(this).Equals(DialogResult.OK)) {
                    Utility.SwitchToThisWindow(Process.GetCurrentProcess());
                }
            }
            // This setting also turns off "DY:" decryption in requestDecryptWorker_DoWork, so
            // trades under that prefix go through either this dialog or the worker, not both.
            if (Utility.DecryptDyTradeWithWeb) {
                DlgDyOrderDecrypt dyDlg = new DlgDyOrderDecrypt(trades);
                if (DlgDyOrderDecrypt.TradeListSize > 0) {
                    if (dyDlg.ShowDialog(this).Equals(DialogResult.OK)) {
                        Utility.SwitchToThisWindow(Process.GetCurrentProcess());
                    }
                }
            }


            // The completion handler matches results to messages by reference (tc == em.Trade), so
            // the worker must return the same Trade objects it was given.
            BackgroundWorker decryptWorker = new BackgroundWorker();
            decryptWorker.DoWork += new DoWorkEventHandler(requestDecryptWorker_DoWork);
            decryptWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestDecryptWorker_RunWorkerCompleted);
            decryptWorker.RunWorkerAsync(trades);

            // For this one organ id, the tip panel is hidden and the two anchored top-right
            // controls are moved up by its height, exactly as btnCloseTip_Click does.
            if(Utility.Ticket.OrganId.Equals("00043431")) {
                labCount.Top -= this.pnlTip.Height;
                btnRemove.Top -= this.pnlTip.Height;
                pnlTip.Visible = false;
            }
        }

        /// <summary>
        /// Runs off the UI thread. It groups the queued trades by SellerNick, then calls the
        /// decrypt helper for each group's prefix, so the helper runs once per shop. Example:
        /// trades from "PD:a", "PD:a" and "JD:b" form two groups and make two helper calls. A nick
        /// without a colon whose Oaid is set but whose numbers lack "**" is dropped.
        /// </summary>
        private void requestDecryptWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<Trade> trades = e.Argument as List<Trade>;
            // With an empty list nothing is grouped, and the empty list is returned as the result.
            if (trades.Count > 0) {
                Dictionary<string, List<Trade>> ds = new Dictionary<string, List<Trade>>();
                foreach (Trade trade in trades) {
                    if (!trade.SellerNick.Contains(":")) {
                        if(!String.IsNullOrEmpty(trade.Oaid)) {
                            bool need = false;
                            if ((trade.ReceiverMobile != null && trade.ReceiverMobile.Contains("**")) || (trade.ReceiverPhone != null && trade.ReceiverPhone.Contains("**"))) {
                                need = true;
                            }
                            if (!need) {
                                continue;
                            }
                        }
                    }
                    if (!ds.ContainsKey(trade.SellerNick)) {
                        ds[trade.SellerNick] = new List<Trade>();
                    }
                    ds[trade.SellerNick].Add(trade);
                }
                foreach (string si in ds.Keys) {
                    if (si.StartsWith("PD:")) {
                        List<Trade> trs = ds[si];
                        PinDuoDuoUtil.DecryptTrades(ref trs);
                    } else if (si.StartsWith("AS:")) {
                        // These two prefixes need a session key longer than 10 characters;
                        // otherwise the group is left untouched. Each trade is copied to a local
                        // because a foreach variable cannot be passed by ref.
                        string sessionKey = Utility.GetSessionKey(si);
                        if (sessionKey.Length > 10) {
                            foreach (Trade st in ds[si]) {
                                Trade tc = st;
                                AlibabaASCPUtil.DecyrptRecevier(sessionKey, ref tc);
                            }
                        }
                    } else if (si.StartsWith("AL:")) {
                        string sessionKey = Utility.GetSessionKey(si);
                        if (sessionKey.Length > 10) {
                            foreach (Trade st in ds[si]) {
                                Trade tc = st;
                                AlibabaUtil.DecyrptRecevier(sessionKey, ref tc);
                            }
                        }
                    }
                    else if (si.StartsWith("JD:")) {
                        List<Trade> trs = ds[si];
                        JdUtil.DecryptTradeMobile(ref trs);
                    } else if (si.StartsWith("DY:")) {
                        // Decrypted here only when print-time decryption is on and web decryption
                        // is off; the web path runs earlier through DlgDyOrderDecrypt.
                        if (Utility.DecryptDyTradePrint && !Utility.DecryptDyTradeWithWeb) {
                            List<Trade> trs = ds[si];
                            DouYinUtil.DecryptTrades(ref trs);
                        }
                    } else if (si.StartsWith("KS:")) {
                        // Decryption for this prefix happens only when
                        // AllowDecryptForCp("offline") permits it.
                        if (KuaiShouUtil.AllowDecryptForCp("offline")) {
                            List<Trade> trs = ds[si];
                            KuaiShouUtil.DecryptTrades(ref trs);
                        }
                    } else if (si.StartsWith("HS:")) {
                        List<Trade> trs = ds[si];
                        XiaoHongShuUtil.DecryptTrades(ref trs, "2");
                    } else if (si.StartsWith("WX:")) {
                        List<Trade> trs = ds[si];
                        WXUtil.DecryptTrades(ref trs);
                    }
                }
            }
            // Returns the whole input list, not only the trades that were decrypted; the
            // completion handler filters them by whether the mobile still holds '*'.
            e.Result = trades;
        }

        /// <summary>
        /// Returns early if the form was closed meanwhile. On a worker error it logs and uses an
        /// empty list, so BindData still runs with the original data. For each trade whose mobile
        /// no longer contains '*', every message that shares that Trade object gets the name,
        /// address and mobile with emoji removed. The full address is rebuilt as "province city
        /// town address", separated by spaces.
        /// </summary>
        private void requestDecryptWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (IsDisposed) {
                return;
            }
            if (e.Error != null) {
                Utility.WriteLine(e.Error);
            }
            List<Trade> changedTrades = e.Error == null ? e.Result as List<Trade> : new List<Trade>();
            foreach (Trade tc in changedTrades) {
                foreach (ExpressMessage em in ExpressList) {
                    if (tc == em.Trade && tc.ReceiverMobile != null && !tc.ReceiverMobile.Contains("*")) {
                        em.ReceiverName = Utility.CleanEmoji(tc.ReceiverName);
                        em.ReceiverAddress = Utility.CleanEmoji(Utility.OutputReceiverAddress(tc));
                        em.ReceiverFullAddress = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown + " " + em.ReceiverAddress;
                        em.ReceiverMobile = tc.ReceiverMobile;
                    }
                }
            }
            BindData();
            Utility.CancelWait(this);
        }

        /// <summary>
        /// Creates one empty TabPage per message, named "tab_i" and titled "i+1.ReceiverName"; for
        /// example, the second message for Li shows "2.Li". Editors are built later in
        /// tabContainer_SelectedIndexChanged, which is called directly here so the first tab gets
        /// its editor even if selecting it raises no event.
        /// </summary>
        private void BindData() {
            tabContainer.Controls.Clear();
            for (int i = 0; i < ExpressList.Count; i++) {
                TabPage page = new TabPage();
                page.BorderStyle = BorderStyle.Fixed3D;
                page.Location = new System.Drawing.Point(4, 22);
                page.Padding = new System.Windows.Forms.Padding(3);
                page.Text = (i + 1) + "." + ExpressList[i].ReceiverName;
                page.Name = "tab_" + i;
                page.UseVisualStyleBackColor = true;
                tabContainer.Controls.Add(page);
            }
            // A batch of one tab or fewer has nothing to print together, group or exclude, so
            // those controls are turned off.
            if (tabContainer.TabPages.Count <= 1) {
                btnPrintAll.Enabled = false;
                btnDistribution.Enabled = false;
                btnRemove.Visible = false;
            }
            tabContainer.SelectTab(0);
            this.tabContainer_SelectedIndexChanged(tabContainer, null);
            labCount.Text = "共" + tabContainer.TabPages.Count + "单";
            // The count label only appears for batches of 10 or more tabs.
            labCount.Visible = tabContainer.TabPages.Count >= 10;
        }

        /// <summary>
        /// Does nothing while a fetch is running. The worker and its handlers are created only
        /// once, so repeat calls never subscribe twice; the wait indicator is cleared in
        /// requestListWorker_RunWorkerCompleted.
        /// </summary>
        public void LoadTemplateData() {
            if (requestListWorker != null && requestListWorker.IsBusy) { return; }

            Utility.ShowWait(this);
            if (requestListWorker == null) {
                requestListWorker = new BackgroundWorker();
                requestListWorker.DoWork += new DoWorkEventHandler(requestListWorker_DoWork);
                requestListWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestListWorker_RunWorkerCompleted);
            }
            requestListWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds the template combo from AppCache and skips hidden ids. It adds clones whose
        /// names carry "[自定义]" when OrganId is non-empty and "[内置]" otherwise, so the cached names
        /// stay unchanged. The saved default is selected first, and then the first custom template
        /// whose ApplyTo lists lastCompany takes over. Each SelectedIndex assignment raises
        /// cmbTemplate_SelectedIndexChanged.
        /// </summary>
        private void bindTemplateList() {
            cmbTemplate.Items.Clear();            
            for (int i = 0; i < AppCache.ExpressTemplateList.Count; i++) {
                if (!IsHidden(AppCache.ExpressTemplateList[i].TemplateId)) {
                    ExpressTemplate temp = AppCache.ExpressTemplateList[i].Clone();
                    string suff = temp.OrganId.Length > 0 ? "[自定义]" : "[内置]";
                    temp.Name += suff;
                    cmbTemplate.Items.Add(temp);
                    if (temp.TemplateId == UserSetting.DefaultExpress) {
                        cmbTemplate.SelectedIndex = cmbTemplate.Items.Count - 1;
                    }
                }
            }
            if (lastCompany != null) {
                for (int i = 0; i < cmbTemplate.Items.Count; i++) {
                    ExpressTemplate temp = cmbTemplate.Items[i] as ExpressTemplate;
                    if (!String.IsNullOrEmpty(temp.OrganId) && !String.IsNullOrEmpty(temp.ApplyTo)) {
                        // ApplyTo is matched by exact comma-split entries, with no trimming: "A,B"
                        // matches company "B", but "A, B" yields " B" and does not.
                        List<string> items = new List<string>(temp.ApplyTo.Split(new char[] { ',' }));
                        if (items.Contains(lastCompany.Name)) {
                            cmbTemplate.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            // After the template is chosen, the printer last used with it successfully is
            // selected, if it is still installed.
            if(cmbTemplate.SelectedItem != null) {
                ExpressTemplate tc = cmbTemplate.SelectedItem as ExpressTemplate;
                if (UserSetting.ExpressTemplatePrinter.ContainsKey(tc.TemplateId.ToString())) {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter[tc.TemplateId.ToString()]);
                }
            }
        }

        /// <summary>
        /// Selects the first printer whose name equals the given string exactly; when none matches,
        /// the current selection is kept.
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
        /// Template ids are compared as strings against the hidden list; a null list means nothing
        /// is hidden.
        /// </summary>
        private bool IsHidden(int templateId) {
            if (UserSetting.HideExpressTemplates == null) { return false; }
            return UserSetting.HideExpressTemplates.Contains(templateId.ToString());
        }

        /// <summary>
        /// Falls back to the system default printer name when no default is saved. If enumerating
        /// installed printers throws Win32Exception, the user sees a message and the list keeps
        /// whatever was added before the failure. When no name matches, nothing is selected and
        /// PrePrint refuses to print.
        /// </summary>
        private void bindPrinterList() {
            string defaultPrinter = UserSetting.DefaultPrinter;
            if (defaultPrinter.Length <= 0) {
                PrintDocument doc = new PrintDocument();
                defaultPrinter = doc.PrinterSettings.PrinterName;
            }
            lstPrinter.Items.Clear();
            try {
                foreach (String FPrinterName in PrinterSettings.InstalledPrinters) {
                    lstPrinter.Items.Add(FPrinterName);
                    if (FPrinterName.Equals(defaultPrinter)) {
                        //那么，就是它了
                        lstPrinter.SelectedIndex = lstPrinter.Items.Count - 1;
                    }
                }
            } catch (Win32Exception ex) {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// 快递单模板排序
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private int Compare(ExpressTemplate a, ExpressTemplate b) {
            // A template with a longer OrganId sorts first; with equal lengths, the higher
            // TemplateId sorts first. Example: ids 5 and 9 with the same OrganId length give
            // Compare(5, 9) = 1, so 9 comes before 5.
            if (a.Equals(b)) {
                return 0;
            } else {
                int result = 1;
                if (a.OrganId.Length != b.OrganId.Length) {
                    if (a.OrganId.Length < b.OrganId.Length) {
                        result = 1;
                    } else {
                        result = -1;
                    }
                } else {
                    if (a.TemplateId < b.TemplateId) {
                        result = 1;
                    } else {
                        result = -1;
                    }
                }
                return result;
            }
        }

        #region 打印请求
        /// <summary>
        /// Posts the service and action form fields to the server on the worker thread and wraps
        /// the body and status code in a ResponseResult; it touches no controls.
        /// </summary>
        private void requestListWorker_DoWork(object sender, DoWorkEventArgs e) {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection nc = new NameValueCollection();
            nc.Add("service", "ExpressService");
            nc.Add("action", "GetTemplateList");
            ResponseResult rr = new ResponseResult();
            rr.Text = client.Post(Utility.GetHttpServerAddress(), nc);
            rr.Status = client.StatusCode;
            client = null;
            e.Result = rr;
        }

        /// <summary>
        /// Returns early if the form has closed. With status OK, the body is still checked for an
        /// error payload before being parsed into AppCache, so later forms bind from the cache
        /// without a request; any other status is turned into an error and shown.
        /// </summary>
        private void requestListWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (IsDisposed) {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;
            Utility.CancelWait(this);
            ResponseError error = null;
            if (rr.Status.Equals(HttpStatusCode.OK)) {
                error = Utility.ParseError(rr.Text);
                if (error == null) {
                    AppCache.ExpressTemplateList = ExpressTemplate.ParseJSONArray(rr.Text);
                    bindTemplateList();
                } else {
                    Utility.ShowError(error);
                }
            } else {
                error = Utility.ParseError(rr.Status);
                Utility.ShowError(error);
            }
        }
        #endregion

        /// <summary>
        /// Returns null and shows a tooltip when no template is selected, so every caller must
        /// check for null before using the result.
        /// </summary>
        private ExpressTemplate GetCurrentTemplate() {
            if (cmbTemplate.SelectedIndex >= 0) {
                return cmbTemplate.SelectedItem as ExpressTemplate;
            } else {
                Utility.ShowToolTip(lstPrinter, "请选择快递单模板", ToolTipIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Fires for user changes and also for programmatic selection in bindTemplateList, so the
        /// default-template question can appear while the form loads. The question is asked only
        /// while no default is saved (DefaultExpress &lt;= 0). Each live editor's ware explanation
        /// is saved before SetWareExplain switches all editors to the new template's label.
        /// </summary>
        private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e) {            
            if (cmbTemplate.SelectedIndex >= 0 && UserSetting.DefaultExpress <= 0) {
                ExpressTemplate et = cmbTemplate.SelectedItem as ExpressTemplate;
                if (Utility.ShowQuestionDialog("是否将“" + et.Name + "”设为默认快递单模板？")) {
                    UserSetting.DefaultExpress = et.TemplateId;
                    UserSetting.SaveSettingValue("DefaultExpress", UserSetting.DefaultExpress);
                }
            }

            if(cmbTemplate.SelectedItem != null) {
                ExpressTemplate tc = cmbTemplate.SelectedItem as ExpressTemplate;
                if (UserSetting.ExpressTemplatePrinter.ContainsKey(tc.TemplateId.ToString())) {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter[tc.TemplateId.ToString()]);
                }
                for (int i = 0; i < tabContainer.TabPages.Count; i++) {
                    if (tabContainer.TabPages[i].Controls.Count > 0) {
                        ExpressForm expressForm = tabContainer.TabPages[i].Controls[0] as ExpressForm;
                        expressForm.SaveWareExplain();
                    }
                }
                SetWareExplain(null, tc);
            }
        }

        /// <summary>
        /// Parses the template XML and passes the name of the first label starting with
        /// "OrderWareExplain" to the given editor, or to every live editor when expressForm is
        /// null. Only the first matching label is used. A null template, empty content or missing
        /// label set leaves the editors unchanged.
        /// </summary>
        private void SetWareExplain(ExpressForm expressForm, ExpressTemplate temp) {
            if (temp != null && !String.IsNullOrEmpty(temp.Content)) {
                ExpressTemplateContent content = ExpressTemplateContent.ParseXml(temp.Content);
                if(content.LabelSet != null) {
                    foreach(ExpressLabel label in content.LabelSet) {
                        if (label.Name.StartsWith("OrderWareExplain")) {
                            if(expressForm == null) {
                                for (int i = 0; i < tabContainer.TabPages.Count; i++) {
                                    if (tabContainer.TabPages[i].Controls.Count > 0) {
                                        expressForm = tabContainer.TabPages[i].Controls[0] as ExpressForm;
                                        expressForm.SetWareExplain(label.Name);
                                    }
                                }
                            } else {
                                expressForm.SetWareExplain(label.Name);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Previews the current tab at once when its background file is already cached; otherwise
        /// the download runs first and requestImgWorker_RunWorkerCompleted carries on.
        /// </summary>
        private void btnPreview_Click(object sender, EventArgs e) {

            ExpressTemplate temp = GetCurrentTemplate();
            if (temp == null) { return; }

            ExpressForm expressForm = tabContainer.SelectedTab.Controls[0] as ExpressForm;
            ExpressMessage em = expressForm.GetResult();

            dataSource = new List<ExpressMessage>();
            dataSource.Add(em);
            string bg = LoadBackground(temp.Background);
            if (bg != null) {
                Preview(temp, bg);
            }
        }

        private void Preview(ExpressTemplate template, String bgData) {
        }


        /// <summary>
        /// With AlertRepeatPrint on, a second print of the same OrderId and receiver within 5 hours
        /// asks for confirmation, showing the minutes rounded up; for example, 12.3 minutes shows
        /// "13". The time is recorded before printing, so a confirmed or first attempt is
        /// remembered even if PrePrint later stops.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) {
            ExpressForm expressForm = tabContainer.SelectedTab.Controls[0] as ExpressForm;
            ExpressMessage em = expressForm.GetResult();
            if (UserSetting.AlertRepeatPrint) {
                string id = em.OrderId + em.ReceiverName;
                if (lastPrintOneTime.ContainsKey(id)) {
                    TimeSpan span = DateTime.Now - lastPrintOneTime[id];
                    if(span.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(span.TotalMinutes) + "分钟前已点过打印，是否再次打印？")) {
                        return;
                    }
                }
                lastPrintOneTime[id] = DateTime.Now;
            }
            List<ExpressMessage> ems = new List<ExpressMessage>();
            ems.Add(em);
            PrePrint(ems);
        }

        /// <summary>
        /// Checks the template and printer, then builds routing-mark requests. Messages with the
        /// first carrier code are batched into requests of up to 40 addresses, and messages with
        /// the second code get one request each. Example: 95 messages with the first code make
        /// requests of 40, 40 and 15. If any requests exist, a worker fetches the marks and
        /// printing continues in its completion; otherwise Print runs immediately.
        /// </summary>
        private void PrePrint(List<ExpressMessage> ds) {

            ExpressTemplate temp = GetCurrentTemplate();
            if (temp == null) { return; }

            if (lstPrinter.SelectedIndex < 0) {
                Utility.ShowToolTip(cmbTemplate, "请选择打印机", ToolTipIcon.Error);
                return;
            }

            List<TTKDBigMarkRequest> bigMarkRequests = new List<TTKDBigMarkRequest>();
            List<ZTOMarkeRequest> ztoMarkRequests = new List<ZTOMarkeRequest>();

            TTKDBigMarkRequest tr = new TTKDBigMarkRequest();
            for (int i = 0; i < ds.Count; i++) {
                ExpressMessage dr = ds[i];
                if ("TTKDEX".Equals(dr.LogisticsCompany)) {
                    // The batch size is checked before adding, so a batch is closed once it holds
                    // 40 addresses and the current address starts a new one.
                    if (tr.Address.Count >= 40) {
                        bigMarkRequests.Add(tr);
                        tr = new TTKDBigMarkRequest();
                    }
                    TTKDAddress addr = new TTKDAddress();
                    addr.OrderId = dr.OrderId;
                    addr.Province = dr.ReceiverProvince;
                    addr.City = dr.ReceiverCity;
                    addr.Area = dr.ReceiverTown;
                    tr.Address.Add(addr);
                } else if ("ZTO".Equals(dr.LogisticsCompany)) {
                    ZTOMarkeRequest zmr = new ZTOMarkeRequest();
                    zmr.send_province = dr.SenderProvince;
                    zmr.send_city = dr.SenderCity;
                    zmr.send_district = dr.SenderTown;
                    zmr.send_address = dr.SenderAddress;
                    zmr.receive_province = dr.ReceiverProvince;
                    zmr.receive_city = dr.ReceiverCity;
                    zmr.receive_district = dr.ReceiverTown;
                    zmr.receive_address = dr.ReceiverAddress;
                    zmr.order_id = dr.OrderId;
                    ztoMarkRequests.Add(zmr);
                }
            }
            // Keeps the final, partly filled batch; an empty batch is never sent.
            if (tr.Address.Count > 0) {
                bigMarkRequests.Add(tr);
            }

            if (bigMarkRequests.Count > 0 || ztoMarkRequests.Count > 0) {
                // The progress total is the number of requests, not messages, and the button bar
                // stays disabled until requestBigMarkWorker_RunWorkerCompleted.
                Utility.ShowProgressBar(this, bigMarkRequests.Count + ztoMarkRequests.Count, "正在准备...");
                pnlButtonBar.Enabled = false;
                BackgroundWorker requestBigMarkWorker = new BackgroundWorker();
                requestBigMarkWorker.DoWork += new DoWorkEventHandler(requestBigMarkWorker_DoWork);
                requestBigMarkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestBigMarkWorker_RunWorkerCompleted);
                requestBigMarkWorker.WorkerReportsProgress = true;
                requestBigMarkWorker.ProgressChanged += new ProgressChangedEventHandler(requestBigMarkWorker_ProgressChanged);
                requestBigMarkWorker.RunWorkerAsync(new object[] { bigMarkRequests, ztoMarkRequests, ds});
            } else {
                Print(ds);
            }
        }

        /// <summary>
        /// Sends the requests one after another and reports one progress step for each. A non-empty
        /// mark is written to ReceiverSite on the message with the same OrderId. These are the same
        /// objects later passed to Print, so marks show up on the printed waybills. The loop stops
        /// early once the form is disposed.
        /// </summary>
        private void requestBigMarkWorker_DoWork(object sender, DoWorkEventArgs e) {
            int progress = 0;
            object[] args = e.Argument as object[];
            List<TTKDBigMarkRequest> ttkdBigMarks = args[0] as List<TTKDBigMarkRequest>;
            List<ZTOMarkeRequest> ztoBigMarks = args[1] as List<ZTOMarkeRequest>;
            List<ExpressMessage> resultDs = args[2] as List<ExpressMessage>;
            //天天快递
            foreach (TTKDBigMarkRequest tr in ttkdBigMarks) {
                if (IsDisposed) {
                    break;
                }
                TTKDBigMarkResponse marks = TTKDApi.RequestBigMark(tr);
                if (!marks.IsError && marks.Data != null) {
                    foreach (TTKDBigMarkItem itemi in marks.Data) {
                        if (!String.IsNullOrEmpty(itemi.BigMark)) {                            
                            ExpressMessage em = FindExpressMessage(resultDs, itemi.OrderId);
                            if (em != null) {
                                em.ReceiverSite = itemi.BigMark;
                            }
                        }
                    }
                }
                ((BackgroundWorker)sender).ReportProgress(++progress, null);
            }
            //中通快递
            foreach (ZTOMarkeRequest tr in ztoBigMarks) {
                if (IsDisposed) {
                    break;
                }
                string mark = ZTOApi.RequestMark(tr);
                if (!String.IsNullOrEmpty(mark)) {
                    ExpressMessage em = FindExpressMessage(resultDs, tr.order_id);
                    if (em != null) {
                        em.ReceiverSite = mark;
                    }
                }
                ((BackgroundWorker)sender).ReportProgress(++progress, null);
            }
            e.Result = resultDs;
        }

        /// <summary>
        /// Linear search returning the first message whose OrderId equals the given id, or null
        /// when none does.
        /// </summary>
        private ExpressMessage FindExpressMessage(List<ExpressMessage> ds, string orderId) {
            foreach (ExpressMessage dr in ds) {
                if (dr.OrderId.Equals(orderId)) {
                    return dr;
                }
            }
            return null;
        }

        /// <summary>
        /// ProgressPercentage carries the running step count, which matches the request total
        /// passed to ShowProgressBar.
        /// </summary>
        private void requestBigMarkWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (!IsDisposed) {
                Utility.SetProgressBar(this, e.ProgressPercentage, "正在获取大头笔数据...");
            }
        }

        /// <summary>
        /// Always re-enables the button bar once the form is still open. A worker error is shown
        /// and nothing is printed; otherwise the messages updated with marks are printed.
        /// </summary>
        private void requestBigMarkWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (!IsDisposed) {
                Utility.CancelProgressBar(this);
                pnlButtonBar.Enabled = true;
                if (e.Error != null) {
                    Utility.WriteLine(e.Error);
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                List<ExpressMessage> ds = e.Result as List<ExpressMessage>;
                Print(ds);
            }
        }

        /// <summary>
        /// Clones the template content for each message and prints them all as one job on the
        /// selected printer. The job name is "快递单:" followed by comma-separated receiver names.
        /// Only a successful print saves the printer for this template, records the last print
        /// platform, marks the trades printed and queues notifications.
        /// </summary>
        private void Print(List<ExpressMessage> ds) {
            ExpressTemplate temp = GetCurrentTemplate();
            ExpressTemplateContent content = ExpressTemplateContent.ParseXml(temp.Content);
            StringBuilder sb = new StringBuilder("快递单:");
            List<ExpressTemplateContent> tplList = new List<ExpressTemplateContent>();
            foreach (ExpressMessage em in ds) {
                ExpressTemplateContent tpl = content.Clone(em);                
                tplList.Add(tpl);
                // "快递单:" is 4 characters long, so a comma is added only after the first name;
                // names A and B give "快递单:A,B".
                if (sb.Length > 4) {
                    sb.Append(",");
                }
                sb.AppendFormat("{0}", em.ReceiverName);
            }

            CustomPrintDocument doc = new CustomPrintDocument(sb.ToString(), tplList, content.Width, content.Height);
            bool result = doc.Print(lstPrinter.SelectedItem.ToString());

            if (result) {                
                UserSetting.ExpressTemplatePrinter[temp.TemplateId.ToString()] = lstPrinter.SelectedItem.ToString();
                UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());
                WSHelper.UserSetting.LastPrintEPlatform = "OTHER:OLD";
                WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);
                // The id list starts with "0" so every id can be appended with a leading comma,
                // giving for example "0,101,102".
                StringBuilder tids = new StringBuilder("0");
                foreach (ExpressMessage em in ds) {
                    if (em.Trade != null && em.Trade.Tid > 0) {
                        if (!String.IsNullOrEmpty(em.Trade.SellerNick) && TradeStatusManager.FindTrade(em.Trade.Tid) <= 0) {
                            TradeStatusManager.CreateTrade(em.Trade.SellerNick, em.Trade.Tid, em.Trade.BuyerNick, em.Trade.Created, em.Trade.Modified);
                        }
                        tids.Append("," + em.Trade.Tid);
                        // BuyerMemo is read as a comma list of merged trade ids; each id other
                        // than the trade's own Tid is added, and created in the local store if
                        // missing.
                        if(em.Trade.BuyerMemo != null && em.Trade.BuyerMemo.Length > 0) {
                            string[] items = em.Trade.BuyerMemo.Split(new char[] { ',' });
                            foreach(string item in items) {
                                if(item.Length > 0 && Int64.Parse(item) != em.Trade.Tid) { 
                                    if (!String.IsNullOrEmpty(em.Trade.SellerNick) && TradeStatusManager.FindTrade(Int64.Parse(item)) <= 0) {
                                        TradeStatusManager.CreateTrade(em.Trade.SellerNick, Int64.Parse(item), em.Trade.BuyerNick, em.Trade.Created, em.Trade.Modified);
                                    }
                                    tids.Append("," + item);
                                }
                            }
                        }
                    }
                }
                TradeStatusManager.SetPrintedExpress(tids.ToString(), true);
                // Groups trade ids by seller for nicks without a colon, using the memo ids when
                // present and the Tid otherwise. Each seller's ids are joined with ';' and queued
                // once; for example, memo "101,102" yields "101;102".
                Dictionary<string, List<long>> queueIds = new Dictionary<string, List<long>>();
                foreach (ExpressMessage em in ds) {
                    Trade tr = em.Trade;
                    if (tr != null && !String.IsNullOrEmpty(tr.SellerNick) && tr.SellerNick.IndexOf(":") <= 0) {
                        if (!queueIds.ContainsKey(tr.SellerNick)) {
                            queueIds[tr.SellerNick] = new List<long>();
                        }
                        if (em.Trade.BuyerMemo != null && em.Trade.BuyerMemo.Length > 0) {
                            string[] items = em.Trade.BuyerMemo.Split(new char[] { ',' });
                            foreach (string tc in items) {
                                if (tc.Length > 0) {
                                    queueIds[tr.SellerNick].Add(Int64.Parse(tc));
                                }
                            }
                        } else {
                            queueIds[tr.SellerNick].Add(tr.Tid);
                        }
                    }
                }
                foreach (string tc in queueIds.Keys) {
                    StringBuilder builder = new StringBuilder();
                    foreach (long tradeId in queueIds[tc]) {
                        if (builder.Length > 0) {
                            builder.Append(";");
                        }
                        builder.Append(tradeId);
                    }
                    if (builder.Length > 0) {
                        Main.PushTBTradeTraceToQueue(builder.ToString(), tc, "QIMEN_CP_NOTIFY");
                    }
                }
                //JIT 只打印快递单的仓库，通知云鼎1007订单
                JdUtil.AsyncISVOrderInfoLog(ds, "6");
                // The print report is sent only when Utility.IsJoinInDY() is true.
                if (Utility.IsJoinInDY()) {
                    DouYinUtil.ReportOrderQuery(ds, "print_order_list", true);
                }
            }
        }

        /// <summary>
        /// Ignores the call while a download is running; the worker is created once and its
        /// handlers are attached once.
        /// </summary>
        private void LoadImage(String url) {
            if (requestImgWorker != null && requestImgWorker.IsBusy) { return; }

            Utility.ShowWait(this);
            if (requestImgWorker == null) {
                requestImgWorker = new BackgroundWorker();
                requestImgWorker.DoWork += new DoWorkEventHandler(requestImgWorker_DoWork);
                requestImgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestImgWorker_RunWorkerCompleted);
            }
            requestImgWorker.RunWorkerAsync(url);
        }

        /// <summary>
        /// Downloads into memory with a 15-second timeout, then writes the bytes to the local path
        /// built from the URL, overwriting any existing file. Any failure is logged and yields a
        /// null result, and the completion handler then previews with an empty background.
        /// </summary>
        private void requestImgWorker_DoWork(object sender, DoWorkEventArgs e) {
            try {
                WebRequest request = WebRequest.Create(e.Argument.ToString());
                request.Timeout = 15000;
                Stream stream = request.GetResponse().GetResponseStream();
                MemoryStream ms = new MemoryStream();
                byte[] bytes = new byte[4096];
                int i;
                while ((i = stream.Read(bytes, 0, bytes.Length)) > 0) {
                    ms.Write(bytes, 0, i);
                }
                stream.Close();
                ms.Close();
                string localPath = BuildLocalPath(e.Argument.ToString());
                FileStream fs = new FileStream(localPath, FileMode.Create);
                bytes = ms.ToArray();
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                fs.Close();
                bytes = null;
                Utility.WriteLine("download img save at :" + localPath);
                e.Result = localPath;
            } catch (Exception ex) {
                Utility.WriteLine("download img:" + e.Argument + " faild:" + ex.Message);
                e.Result = null;
            }
        }

        /// <summary>
        /// Keeps the text after the last '/' or '\'; for example, "a/b/bg.jpg" maps to
        /// StartupPath\Data\bg.jpg. Two URLs ending in the same file name therefore share one
        /// cached file.
        /// </summary>
        private static string BuildLocalPath(string url) {
            Utility.CheckDataDir();
            int lastIndex = url.Replace("\\", "/").LastIndexOf("/");
            string fileName = url.Substring(lastIndex + 1);
            return Application.StartupPath + "\\Data\\" + fileName;
        }

        /// <summary>
        /// Clears the wait indicator before checking the template, so it is removed even when no
        /// template is selected.
        /// </summary>
        private void requestImgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            Utility.CancelWait(this);
            ExpressTemplate temp = GetCurrentTemplate();
            if (temp == null) { return; }

            if (e.Result != null) {
                Preview(temp, EncodeBackgroud(e.Result.ToString()));
            } else {
                Preview(temp, string.Empty);
            }
        }


        /// <summary>
        /// Returns the cached file as Base64 when it exists. Otherwise it starts the download and
        /// returns null, so callers skip the preview and requestImgWorker_RunWorkerCompleted does
        /// it instead.
        /// </summary>
        private string LoadBackground(string url) {
            string localPath = BuildLocalPath(url);
            if (File.Exists(localPath)) {
                return EncodeBackgroud(localPath);
            } else {
                LoadImage(url);
            }
            return null;
        }

        /// <summary>
        /// Reads the whole file into one buffer sized from the stream length and returns it
        /// Base64-encoded.
        /// </summary>
        private string EncodeBackgroud(string filePath) {
            FileStream stream = new FileStream(filePath, FileMode.Open);
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            stream.Close();
            return Convert.ToBase64String(bytes);
        }


        private void btnPrinter_Click(object sender, EventArgs e) {
            DlgLockPrinter dlg = new DlgLockPrinter();
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Takes the shop record before the dialog and compares it by reference afterwards to tell
        /// whether it changed. Sender fields are then updated on every message from the same
        /// seller: live editors through GetResult and BindSenderData, inactive tabs directly in
        /// ExpressList. The address is split on '|' into province, city, town and street, and the
        /// city also becomes SenderSite.
        /// </summary>
        private void expressForm_SetShopMail(object sender, ExpressMessage message) {
            ShopMail tempShop = AppCache.GetShopMail(message.SellerNick);
            DlgOrganInfo organInfoDlg = new DlgOrganInfo();
            organInfoDlg.Shop = message.SellerNick;
            if (organInfoDlg.ShowDialog(this).Equals(DialogResult.OK)) {
                ShopMail sm = AppCache.GetShopMail(message.SellerNick);
                if (sm != tempShop) { //修改了数据
                    for (int i = 0; i < tabContainer.TabPages.Count; i++) {
                        ExpressMessage em = null;
                        ExpressForm expressForm = null;
                        if (tabContainer.TabPages[i].Controls.Count > 0) {
                            expressForm = tabContainer.TabPages[i].Controls[0] as ExpressForm;
                            em = expressForm.GetResult();
                        } else {
                            em = ExpressList[i];
                        }
                        if (em.SellerNick.Equals(message.SellerNick)) {
                            em.SenderName = sm.ContactMan;
                            em.SenderOrgan = sm.Name;
                            string[] segs = sm.Address.Split(new char[] { '|' });
                            if (segs.Length >= 1) { em.SenderProvince = segs[0]; }
                            if (segs.Length >= 2) { em.SenderCity = segs[1]; em.SenderSite = em.SenderCity; }
                            if (segs.Length >= 3) { em.SenderTown = segs[2]; }
                            if (segs.Length >= 4) { em.SenderAddress = segs[3]; }
                            // Province, city and town are joined without spaces and the street
                            // follows after one space; "P|C|T|Road 1" gives "PCT Road 1".
                            em.SenderFullAddress = em.SenderProvince + em.SenderCity + em.SenderTown + " " + em.SenderAddress;
                            em.SenderZipcode = sm.Postcode;
                            em.SenderTel = sm.Tel;
                            em.SenderMobile = sm.ContactTel;
                            if (expressForm != null) { expressForm.BindSenderData(em); }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation when the last print-all was under 5 hours ago. It collects one
        /// message per tab: a live editor's result, or a clone of the stored message with both
        /// addresses rewrapped at 17 and "KG" appended to Weight, so the stored message stays
        /// untouched. PageNo is 1-based. lastPrintAllTime is set once PrePrint returns, even if
        /// printing continues asynchronously or stops on a missing template or printer.
        /// </summary>
        private void btnPrintAll_Click(object sender, EventArgs e) {

            if (UserSetting.AlertRepeatPrint) {
                TimeSpan span = DateTime.Now - lastPrintAllTime;
                if (span.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(span.TotalMinutes) + "分钟前已点过打印，是否再次打印？")) {
                    return;
                }
            }

            List<ExpressMessage> ems = new List<ExpressMessage>();
            for (int i = 0; i < tabContainer.TabPages.Count; i++) {
                ExpressMessage em = null;
                ExpressForm expressForm = null;
                if (tabContainer.TabPages[i].Controls.Count > 0) {
                    expressForm = tabContainer.TabPages[i].Controls[0] as ExpressForm;
                    em = expressForm.GetResult();
                } else {
                    em = ExpressList[i].Clone();
                    em.SenderFullAddress = ExpressForm.AutoReLine(em.SenderFullAddress, 17);
                    em.ReceiverFullAddress = ExpressForm.AutoReLine(em.ReceiverFullAddress, 17);
                    em.Weight += "KG";
                }
                em.PageNo = (i + 1).ToString();
                ems.Add(em);
            }
            if (ems.Count > 0) {
                PrePrint(ems);
                lastPrintAllTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Builds the preview rows the same way btnPrintAll_Click does, without page numbers, and
        /// then previews them when the background is cached.
        /// </summary>
        private void btnPreviewAll_Click(object sender, EventArgs e) {
            ExpressTemplate temp = GetCurrentTemplate();
            if (temp == null) { return; }

            dataSource = new List<ExpressMessage>();
            for (int i = 0; i < tabContainer.TabPages.Count; i++) {
                ExpressMessage em = null;
                ExpressForm expressForm = null;
                if (tabContainer.TabPages[i].Controls.Count > 0) {
                    expressForm = tabContainer.TabPages[i].Controls[0] as ExpressForm;
                    em = expressForm.GetResult();
                } else {
                    em = ExpressList[i].Clone();
                    em.SenderFullAddress = ExpressForm.AutoReLine(em.SenderFullAddress, 17);
                    em.ReceiverFullAddress = ExpressForm.AutoReLine(em.ReceiverFullAddress, 17);
                    em.Weight += "KG";
                }
                dataSource.Add(em);
            }
            string bg = LoadBackground(temp.Background);
            if (bg != null) {
                Preview(temp, bg);
            }
        }

        /// <summary>
        /// Saves the current editor's ware info, then moves its message to RemovedExpressList and
        /// removes it from ExpressList at the same index, so tabs and messages stay aligned. The
        /// next selection is the same index, or the previous one when the last tab was removed.
        /// Example: with 3 tabs, removing index 2 selects 1, and removing index 1 also selects 1
        /// (the former third tab).
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e) {
            if (tabContainer.SelectedTab != null) {
                ExpressForm expressForm = tabContainer.SelectedTab.Controls[0] as ExpressForm;
                expressForm.SaveSendWareInfo(true);

                int index = tabContainer.SelectedIndex;
                int newIndex = 0;
                if (tabContainer.SelectedIndex < tabContainer.TabPages.Count - 1) {
                    newIndex = index;
                } else {
                    newIndex = index - 1;
                }

                RemovedExpressList.Add(ExpressList[index]);
                ExpressList.RemoveAt(index);
                Control another = tabContainer.TabPages[index].Controls[0];
                tabContainer.TabPages.Remove(tabContainer.TabPages[index]);
                another.Dispose();
                // Setting SelectedIndex raises tabContainer_SelectedIndexChanged, which builds the
                // editor for the newly selected tab.
                tabContainer.SelectedIndex = newIndex;
            }
            if (tabContainer.TabPages.Count <= 1) {
                btnPrintAll.Enabled = false;
                btnDistribution.Enabled = false;
                btnRemove.Visible = false;
            }
            labCount.Text = "共" + tabContainer.TabPages.Count + "单";
            labCount.Visible = tabContainer.TabPages.Count >= 10;
        }

        private void tabContainer_ControlRemoved(object sender, ControlEventArgs e) {

        }

        /// <summary>
        /// Saves the ware info of every live editor with false, unlike the true passed when a tab
        /// is removed or its editor cleared.
        /// </summary>
        private void FrmExpressInput_FormClosing(object sender, FormClosingEventArgs e) {
            foreach (TabPage page in tabContainer.TabPages) {
                if (page.Controls.Count > 0) {
                    ExpressForm expressForm = page.Controls[0] as ExpressForm;
                    expressForm.SaveSendWareInfo(false);
                }
            }
        }

        private void btnMerge_Click(object sender, EventArgs e) {

        }

        private void btnDesign_Click(object sender, EventArgs e) {
        }

        /// <summary>
        /// Opens offset calibration for the selected printer; nothing happens until a printer is
        /// chosen.
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e) {
            if (lstPrinter.SelectedItem == null) {
                MessageBox.Show("请先选择打印机");
                return;
            }
            DlgPrinterOffset dlg = new DlgPrinterOffset(lstPrinter.SelectedItem as String);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// On first selection of a tab, creates its editor from the message at the same index,
        /// hooks the shop-mail and company events, and applies the template's ware label. It then
        /// runs the online logistics check when settings allow and queues a status check for the
        /// buyer nick; for "AL:" sellers a site suffix follows a comma. Finally, editors on all
        /// other tabs are saved and disposed.
        /// </summary>
        private void tabContainer_SelectedIndexChanged(object sender, EventArgs e) {
            if (tabContainer.SelectedTab.Controls.Count <= 0) {
                int index = tabContainer.SelectedIndex;
                ExpressForm ui = new ExpressForm(ExpressList[index]);
                ui.BackColor = System.Drawing.Color.Transparent;
                ui.Location = new System.Drawing.Point(7, 9);
                ui.Name = "form_" + index;
                ui.Size = new System.Drawing.Size(tabContainer.SelectedTab.Width, tabContainer.SelectedTab.Height);
                ui.SetShopMail += new ExpressForm.OnSetShopMail(expressForm_SetShopMail);
                ui.OnLogisticsCompanyChanged += new ExpressForm.LogisticsCompanyChanged(expressForm_OnLogisticsCompanyChanged);
                tabContainer.SelectedTab.Controls.Add(ui);
                ui.SetExpressNoAndCompany(ui.Message.LogisticsCompany, ui.Message.ExpressCode); // Mono moves the grid's current cell to its first row while the form is added
                SetWareExplain(ui, cmbTemplate.SelectedItem as ExpressTemplate);
                Utility.WriteLine("add form:" + ui.Name);
            }
            ExpressForm expressForm = tabContainer.SelectedTab.Controls[0] as ExpressForm;            
            if(!Utility.ApplyTBOfflineSend || UserSetting.AlwayOnlineLogistics) {
                expressForm.CheckOnlineLogistic();
            }
            if(expressForm.Message.SellerNick != null) {
                if (expressForm.Message.SellerNick.StartsWith("AL:")) {
                    CheckWangWangStatus(expressForm.Message.OrderNick + ",cnalichn");
                } else if (expressForm.Message.SellerNick.IndexOf(":") < 0) {
                    CheckWangWangStatus(expressForm.Message.OrderNick);
                }
            }
            
            // Leaves at most one editor alive, on the selected tab; the others keep their data in
            // their messages.
            ClearTabControls(tabContainer.SelectedIndex);
        }

        /// <summary>
        /// Clears the tabs after the current one from the end backwards, then the tabs before it
        /// from the start.
        /// </summary>
        private void ClearTabControls(int currentIndex) {
            for(int i = tabContainer.TabCount-1;i>=(currentIndex+1);i--) {                
                if (tabContainer.TabPages[i].Controls.Count > 0) {
                    ClearTabForm(i);
                }
            }

            for (int i = 0; i <= (currentIndex - 1); i++) {
                if (tabContainer.TabPages[i].Controls.Count > 0) {
                    ClearTabForm(i);
                }
            }
        }

        /// <summary>
        /// Saves ware info and writes the editor's contents into its Message before removing and
        /// disposing it, so the tab can be rebuilt later from that message.
        /// </summary>
        private void ClearTabForm(int index) {
            Utility.WriteLine("reomve form:" + index);
            ExpressForm expressForm = tabContainer.TabPages[index].Controls[0] as ExpressForm;
            expressForm.SaveSendWareInfo(true);
            expressForm.SaveTo(expressForm.Message);
            tabContainer.TabPages[index].Controls.Clear();
            expressForm.Dispose();
        }

        /// <summary>
        /// Numbers every tab from BeginNo: tab 0 gets BeginNo, and each later tab gets BuildNextNo
        /// of the previous number and the increment. Live editors are updated through
        /// SetExpressNoAndCompany, while inactive tabs update their stored message and persist it
        /// through SaveSendWareInfo. One more number is then computed and saved as the next start;
        /// with three tabs, N, next(N) and next(next(N)) are used, and next(next(next(N))) is
        /// saved.
        /// </summary>
        private void btnAutoNo_Click(object sender, EventArgs e) {
            ExpressForm expressForm = tabContainer.SelectedTab.Controls[0] as ExpressForm;
            DlgAutoFillNo dlg = new DlgAutoFillNo();
            dlg.Company = expressForm.LogisticsCompany;
            if (dlg.ShowDialog(this).Equals(DialogResult.OK)) {
                int increment = dlg.Increment;
                string expressNo = dlg.BeginNo;
                for (int i = 0; i < tabContainer.TabCount; i++) {
                    if (i > 0) {
                        expressNo = DlgAutoFillNo.BuildNextNo(dlg.Company.Code, dlg.Company.Name, expressNo, increment);
                    }
                    if (tabContainer.TabPages[i].Controls.Count > 0) {
                        expressForm = tabContainer.TabPages[i].Controls[0] as ExpressForm;
                        expressForm.SetExpressNoAndCompany(dlg.Company.Code, expressNo);
                    } else {
                        ExpressMessage em = ExpressList[i];
                        em.LogisticsCompany = dlg.Company.Code;
                        em.ExpressCode = expressNo;
                        SaveSendWareInfo(em);
                    }
                }
                expressNo = DlgAutoFillNo.BuildNextNo(dlg.Company.Code, dlg.Company.Name, expressNo, increment);
                DlgAutoFillNo.SaveBeginExpressCode(dlg.Company.Code, expressNo);
            }
        }

        /// <summary>
        /// Acts only on trades with status WAIT_SELLER_SEND_GOODS or SELLER_CONSIGNED_PART. The ids
        /// come from the comma-separated BuyerMemo when it is set, otherwise from the trade's own
        /// Tid. Each positive id is created in the local store if missing, gets the company and
        /// waybill number saved, and is queued for a check when IsTBTrade holds.
        /// </summary>
        private void SaveSendWareInfo(ExpressMessage em) {
            if (em.Trade != null && !String.IsNullOrEmpty(em.Trade.SellerNick)) {
                if (em.Trade.Status.Equals("WAIT_SELLER_SEND_GOODS") || em.Trade.Status.Equals("SELLER_CONSIGNED_PART")) {
                    //保存发货信息
                    Trade trade = em.Trade;
                    List<long> tids = new List<long>();
                    if (trade.BuyerMemo != null && trade.BuyerMemo.Length > 0) {
                        string[] items = trade.BuyerMemo.Split(new char[] { ',' });
                        foreach (string item in items) {
                            if (item.Length > 0) {
                                tids.Add(Int64.Parse(item));
                            }
                        }
                    } else {
                        tids.Add(trade.Tid);
                    }
                    foreach (long id in tids) {
                        if (id > 0) {
                            if (TradeStatusManager.FindTrade(id) <= 0) {
                                TradeStatusManager.CreateTrade(trade.SellerNick, id, trade.BuyerNick, trade.Created, trade.Modified);
                            }
                            TradeStatusManager.SaveExpressInfo(id, em.LogisticsCompany, em.ExpressCode);
                            if (Utility.IsTBTrade(trade.SellerNick)) {
                                Main.PushTBTradeTraceToQueue(id.ToString(), trade.SellerNick, "QIMEN_ERP_CHECK");
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Remembers the company and selects the first custom template whose comma-separated
        /// ApplyTo lists the company name; that selection raises cmbTemplate_SelectedIndexChanged.
        /// A null company changes nothing besides the log line.
        /// </summary>
        private void expressForm_OnLogisticsCompanyChanged(object sender, LogisticsCompany company) {
            if (company != null) {
                Utility.WriteLine("expressForm_OnLogisticsCompanyChanged:" + company.Name);
                lastCompany = company;
            } else {
                Utility.WriteLine("expressForm_OnLogisticsCompanyChanged:null");
            }
            if (company != null) {
                lastCompany = company;
                for (int i = 0; i < cmbTemplate.Items.Count; i++) {
                    ExpressTemplate temp = cmbTemplate.Items[i] as ExpressTemplate;
                    if (!String.IsNullOrEmpty(temp.OrganId) && !String.IsNullOrEmpty(temp.ApplyTo)) {
                        List<string> items = new List<string>(temp.ApplyTo.Split(new char[] { ',' }));
                        if (items.Contains(company.Name)) {
                            cmbTemplate.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The dialog receives the same list instance, not a copy.
        /// </summary>
        private void btnDistribution_Click(object sender, EventArgs e) {
            DlgDistributionOption dlg = new DlgDistributionOption();
            dlg.ExpressList = this.ExpressList;
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="saveFileName"></param>
        /// <param name="titleWidth"></param>
        private void ExportExcelWithMyXls(DataSet ds, string saveFileName, int titleWidth) {

            // Writes each table to its own worksheet using one shared cell format: 11-point text
            // (height in twentieths of a point, 11 * 20 = 220), wrapping, vertical centering and
            // thin black borders on all sides. Column names go in row 1 and data from row 2, with
            // 1-based column numbers; DBNull cells are left empty. The file is saved under
            // saveFileName's name in its directory, with overwrite set to true.
            org.in2bits.MyXls.XlsDocument xls = new org.in2bits.MyXls.XlsDocument();
            xls.ForceStandardOle2Stream = true;
            org.in2bits.MyXls.XF xf = xls.NewXF();

            xf.Font.Height = 11 * 20;
            xf.TextWrapRight = true;
            xf.VerticalAlignment = org.in2bits.MyXls.VerticalAlignments.Centered;
            xf.UseBorder = true;

            xf.LeftLineStyle = 1;
            xf.LeftLineColor = org.in2bits.MyXls.Colors.Black;
            xf.BottomLineStyle = 1;
            xf.BottomLineColor = org.in2bits.MyXls.Colors.Black;
            xf.TopLineStyle = 1;
            xf.TopLineColor = org.in2bits.MyXls.Colors.Black;
            xf.RightLineStyle = 1;
            xf.RightLineColor = org.in2bits.MyXls.Colors.Black;

            foreach (DataTable dt in ds.Tables) {
                //1.添加sheet
                org.in2bits.MyXls.Worksheet sheet = xls.Workbook.Worksheets.Add(dt.TableName);
                // Sheets whose name ends with "货单" get four width bands, the first scaled from
                // titleWidth (titleWidth 20 gives 240); other sheets get two bands.
                if (dt.TableName.EndsWith("货单")) {
                    //买家信息设置
                    org.in2bits.MyXls.ColumnInfo colInfoTitle = new org.in2bits.MyXls.ColumnInfo(xls, sheet);
                    colInfoTitle.ColumnIndexStart = 0;
                    colInfoTitle.ColumnIndexEnd = 0;
                    colInfoTitle.Width = (ushort)(12 * titleWidth);
                    sheet.AddColumnInfo(colInfoTitle);

                    org.in2bits.MyXls.ColumnInfo colInfoName = new org.in2bits.MyXls.ColumnInfo(xls, sheet);
                    colInfoName.ColumnIndexStart = 1;
                    colInfoName.ColumnIndexEnd = 1;
                    colInfoName.Width = (ushort)(12 * 150);
                    sheet.AddColumnInfo(colInfoName);


                    org.in2bits.MyXls.ColumnInfo colInfoMobile = new org.in2bits.MyXls.ColumnInfo(xls, sheet);
                    colInfoMobile.ColumnIndexStart = 2;
                    colInfoMobile.ColumnIndexEnd = 2;
                    colInfoMobile.Width = (ushort)(11 * 240);
                    sheet.AddColumnInfo(colInfoMobile);

                    org.in2bits.MyXls.ColumnInfo colInfoOther = new org.in2bits.MyXls.ColumnInfo(xls, sheet);
                    colInfoOther.ColumnIndexStart = 3;
                    colInfoOther.ColumnIndexEnd = (ushort)(dt.Columns.Count);
                    colInfoOther.Width = (ushort)(10 * 360);
                    sheet.AddColumnInfo(colInfoOther);
                }else {
                    org.in2bits.MyXls.ColumnInfo colInfoHeader = new org.in2bits.MyXls.ColumnInfo(xls, sheet);
                    colInfoHeader.ColumnIndexStart = 0;
                    colInfoHeader.ColumnIndexEnd = 0;
                    colInfoHeader.Width = (ushort)(10 * 300);
                    sheet.AddColumnInfo(colInfoHeader);

                    org.in2bits.MyXls.ColumnInfo colInfoFooter = new org.in2bits.MyXls.ColumnInfo(xls, sheet);
                    colInfoFooter.ColumnIndexStart = 1;
                    colInfoFooter.ColumnIndexEnd = (ushort)(dt.Columns.Count);
                    colInfoFooter.Width = (ushort)(10 * 420);
                    sheet.AddColumnInfo(colInfoFooter);
                }

                //列说明
                for (int i = 0; i < dt.Columns.Count; i++) {
                    sheet.Cells.Add(1, i+1, dt.Columns[i].ColumnName, xf);
                }

                for (int i = 0; i < dt.Rows.Count; i++) {
                    for (int j = 0; j < dt.Columns.Count; j++) {
                        //检测cell是否为空
                        if (dt.Rows[i][j] != DBNull.Value) {
                            //数据从第2行开始，第1行是列标题
                            sheet.Cells.Add(i + 2, j+1, dt.Rows[i][j], xf);
                        }
                    }
                }
            }

            //保存
            FileInfo fi = new FileInfo(saveFileName);
            xls.FileName = fi.Name;
            xls.Save(fi.Directory.FullName, true);
            xls = null;
        }


        /// <summary>
        /// Does nothing unless status display is on. The worker is started by the first enqueued
        /// nick and then keeps draining the queue.
        /// </summary>
        private void CheckWangWangStatus(string nick) {
            if (UserSetting.ShowWangWangStatus) {
                checkWangWangStatusQueue.Enqueue(nick);
                if (checkWangWangStatusWorker == null) {
                    StartCheckWangWangStatusThread();
                }
            }
        }

        private void StartCheckWangWangStatusThread() {
            if (checkWangWangStatusWorker == null) {
                checkWangWangStatusWorker = new BackgroundWorker();
                checkWangWangStatusWorker.DoWork += new DoWorkEventHandler(checkWangWangStatusWorker_DoWork);
                checkWangWangStatusWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(checkWangWangStatusWorker_RunWorkerCompleted);
                checkWangWangStatusWorker.WorkerReportsProgress = true;
                checkWangWangStatusWorker.ProgressChanged += new ProgressChangedEventHandler(checkWangWangStatusWorker_ProgressChanged);
                checkWangWangStatusWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Polls the queue every 100 ms until the form is disposed. An entry "nick,site" is split
        /// into nick and site, with a default site used otherwise. The content length of the status
        /// request is reported to the UI thread together with the bare nick. An exception is logged
        /// and the loop goes on with the next entry.
        /// </summary>
        private void checkWangWangStatusWorker_DoWork(object sender, DoWorkEventArgs e) {
            Utility.WriteLine("start check checkWangWangStatus queue");
            while (!IsDisposed && checkWangWangStatusQueue != null) {
                if(checkWangWangStatusQueue.Count <= 0) {
                    Thread.Sleep(100);
                    continue;
                }
                try {
                    string nick = checkWangWangStatusQueue.Dequeue();
                    string company = "cntaobao";
                    if(nick.IndexOf(",") > 0) {
                        string[] items = nick.Split(new char[] { ',' });
                        nick = items[0];
                        company = items[1];
                    }
                    MyWebClient client = new MyWebClient();
                    long length = client.RequestContentLength("https://amos.alicdn.com/online.aw?v=3&uid=" + Utility.UrlEncode(nick) + "&site="+company+"&s=2&charset=utf-8");
                    checkWangWangStatusWorker.ReportProgress(0, new object[] { nick, length});
                } catch(Exception ex) {
                    Utility.WriteLine(ex);
                }
            }
            e.Result = null;
        }

        /// <summary>
        /// Passes length &gt;= 1980 as the status flag to every live editor whose OrderNick equals
        /// the reported nick; tabs without an editor are skipped.
        /// </summary>
        private void checkWangWangStatusWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (IsDisposed) { return; }
            object[] items = e.UserState as object[];
            string nick = items[0] as string;
            long length = (long)items[1];
            for (int i = 0; i < tabContainer.TabPages.Count; i++) {
                if (tabContainer.TabPages[i].Controls.Count > 0) {
                    ExpressForm ef = tabContainer.TabPages[i].Controls[0] as ExpressForm;
                    if (nick.Equals(ef.Message.OrderNick)) {
                        ef.SetWangWangStatus(length >= 1980);
                    }
                }
            }
        }

        private void checkWangWangStatusWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {

        }

        private void FrmExpressInput_FormClosed(object sender, FormClosedEventArgs e) {
            Utility.WriteLine("FrmExpressInput_FormClosed");
        }

        private void btnHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Utility.OpenWebUrl("http://www.help-center.example/help/elogistics.htm");
        }

        /// <summary>
        /// labCount and btnRemove are anchored over the tab area rather than docked, so they are
        /// moved up by the panel's height to follow the space the hidden panel frees.
        /// </summary>
        private void btnCloseTip_Click(object sender, EventArgs e) {
            labCount.Top -= this.pnlTip.Height;
            btnRemove.Top -= this.pnlTip.Height;
            pnlTip.Visible = false;
        }

        private void btnCaiNiaoHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Utility.OpenWebUrl("http://www.help-center.example/help/elogistics.htm");
        }

        private void btnFeiCaiNiaoHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Utility.OpenWebUrl("http://www.help-center.example/help/elogistics1.htm");
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            Utility.OpenWebUrl("http://www.help-center.example/help/elogistics_pdd.htm");
        }
    }
}
