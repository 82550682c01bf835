/*
 * Fills in a logistics company code for each order row passed in, after the user presses the start
 * button. Load first makes sure three caches in AppCache are filled: the area-to-company map (by
 * server request), the company list, and the area list (from a local file, or from the areas API
 * when that fails). The start button collects the Trade objects from the rows' Tag values and
 * hands them to a BackgroundWorker. That worker matches each trade either by receiver province
 * (WorkMode 1) or by keywords in the seller memo and buyer message. Progress events then write
 * each code into the row's "colCompany1" cell on the UI thread. Completion closes the dialog with
 * OK; a failed load closes it with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Top.Api.Domain;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms {
    public partial class dlgSelectLogistics : Form {
        private int workMode = 1; // 1=地区上匹配 其他=留言备注上匹配
        /// <summary>
        /// Set this before the form is shown, because Load reads it to decide whether the area map
        /// must be loaded and whether the settings link is visible.
        /// </summary>
        public int WorkMode {
            get { return this.workMode; }
            set { this.workMode = value; }
        }

        /// <summary>
        /// Rows whose Tag holds a Top.Api.Domain.Trade; matched codes are written back into these
        /// rows, and the count sets the progress bar's maximum.
        /// </summary>
        private List<DataGridViewRow> waitFillRows;

        public dlgSelectLogistics() {
            InitializeComponent();
        }

        public dlgSelectLogistics(List<DataGridViewRow> waitFillRows) {
            InitializeComponent();
            this.waitFillRows = waitFillRows;
        }

        /// <summary>
        /// Load reads waitFillRows.Count, so the form needs the constructor that supplies the list;
        /// the label text from the designer is a format template with a {0} slot for the count.
        /// </summary>
        private void dlgSelectLogistics_Load(object sender, EventArgs e) {
            labTotalCount.Text = string.Format(labTotalCount.Text, waitFillRows.Count);
            labProgress.Text = string.Format("{0}/{1}", 0, waitFillRows.Count);
            progressBar1.Maximum = waitFillRows.Count;
            // In area mode a null map means it was never loaded, so it is requested; an empty map
            // means it was loaded but has no entries, so the user is offered the settings dialog
            // instead.
            if (this.WorkMode == 1) {
                btnSetting.Visible = true;
                if (AppCache.AreaLogisticsMap == null) {
                    LoadAreaLogistics();
                } else if (AppCache.AreaLogisticsMap.Count <= 0) {
                    if (Utility.ShowQuestionDialog("尚未设置地区物流关系，是否前往设置？")) {
                        dlgAreaLogisticsMap dlg = new dlgAreaLogisticsMap();
                        dlg.ShowDialog(this);
                    }
                }
            } else {
                btnSetting.Visible = false;
            }
            // The company list is loaded in the background here; MatchWithMemo returns null while
            // it is still null.
            if (AppCache.LogisticsCompanyList == null) {
                LoadCompanyData();
            }
            if (AppCache.AreaMap == null) {
                if (System.IO.File.Exists(FrmImportTaobaoOrder.AreaMapDatPath)) {
                    try {
                        using (System.IO.FileStream fs = new System.IO.FileStream(FrmImportTaobaoOrder.AreaMapDatPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)) {
                            // A file that is missing, unreadable or not a List<Area> falls back to
                            // the areas API; an unreadable file throws and is caught below, while
                            // a wrong type leaves AreaMap null through the as-cast.
                            AppCache.AreaMap = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(fs) as List<Area>;
                        }
                        Utility.WriteLine("loaded AreaMap from File.");
                    } catch (Exception ex) {
                        Utility.WriteLine(ex.ToString());
                        LoadAreaMapData();
                    }
                } else {
                    LoadAreaMapData();
                }
            }
        }

        /// <summary>
        /// Shows the wait indicator and fetches the area-to-company map on a worker thread; the
        /// completed handler removes the indicator and stores the result.
        /// </summary>
        public void LoadAreaLogistics() {
            Utility.ShowWait(this, null);
            BackgroundWorker requestLoadAreaLogisticsWorker = new BackgroundWorker();
            requestLoadAreaLogisticsWorker.DoWork += new DoWorkEventHandler(requestLoadAreaLogisticsWorker_DoWork);
            requestLoadAreaLogisticsWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestLoadAreaLogisticsWorker_RunWorkerCompleted);
            requestLoadAreaLogisticsWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Posts service=ExpressService and action=GetAreaLogisticsList to the configured server
        /// and wraps the body text and HTTP status in a ResponseResult; any exception surfaces as
        /// e.Error in the completed handler.
        /// </summary>
        void requestLoadAreaLogisticsWorker_DoWork(object sender, DoWorkEventArgs e) {
            Trans.MyWebClient webClient = new Trans.MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("service", "ExpressService");
            nvc.Add("action", "GetAreaLogisticsList");
            Entities.ResponseResult result = new Entities.ResponseResult();
            result.Text = webClient.Post(Utility.GetHttpServerAddress(), nvc as NameValueCollection);
            result.Status = webClient.StatusCode;
            webClient = null;
            e.Result = result;
        }

        /// <summary>
        /// Every failure path sets DialogResult to Cancel, which closes the modal dialog, because
        /// area matching cannot run without the map.
        /// </summary>
        private void requestLoadAreaLogisticsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (this.IsDisposed) return;
            Utility.CancelWait(this);
            if (e.Error != null) {
                Utility.WriteLine(e.Error.ToString());
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            Entities.ResponseResult reals = e.Result as Entities.ResponseResult;
            if (reals == null) {
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            Entities.ResponseError re = null;
            // Even an HTTP 200 body may carry an error object, so it is parsed as an error first
            // and only read as a JSON array of AreaLogistics when ParseError returns null.
            if (reals.Status.Equals(HttpStatusCode.OK)) {
                re = Utility.ParseError(reals.Text);
                if (re == null) {
                    AppCache.AreaLogisticsMap = DataProviders.Entities.AreaLogistics.ParseJSONArray(reals.Text);
                    if (AppCache.AreaLogisticsMap.Count <= 0) {
                        if (Utility.ShowQuestionDialog("尚未设置地区物流关系，是否前往设置？")) {
                            dlgAreaLogisticsMap dlg = new dlgAreaLogisticsMap();
                            dlg.ShowDialog(this);
                        }
                    }
                } else {
                    Utility.ShowError(re);
                    this.DialogResult = DialogResult.Cancel;
                }
            } else {
                Utility.ShowError(Utility.ParseError(reals.Status));
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// An empty or missing row list ends the dialog with Cancel at once; otherwise the label is
        /// reset to 0 of N before matching starts.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            if (waitFillRows == null || waitFillRows.Count <= 0) {
                this.DialogResult = DialogResult.Cancel;
                return;
            } else {
                labProgress.Text = "0/" + waitFillRows.Count;
            }
            if (WorkMode == 1) { // 指定地区物流关系
                // In area mode, matching does not start without a non-empty map; the user may open
                // the settings dialog, and has to press start again afterwards.
                if (AppCache.AreaLogisticsMap == null || AppCache.AreaLogisticsMap.Count <= 0) {
                    if (Utility.ShowQuestionDialog("尚未设置地区物流关系，是否前往设置？")) {
                        dlgAreaLogisticsMap dlg = new dlgAreaLogisticsMap();
                        dlg.ShowDialog(this);
                    }
                    return;
                }
            }
            AutoFillCompanyAsync();
        }

        /// <summary>
        /// The Trade objects are read from the row Tags here on the UI thread and passed as the
        /// worker argument, so the worker reads only this list and never touches the grid; a row
        /// whose Tag is not a Trade adds a null entry.
        /// </summary>
        private void AutoFillCompanyAsync() {
            List<Trade> tradeList = new List<Trade>();
            for (int i = 0; i < waitFillRows.Count; i++) {
                Trade t = waitFillRows[i].Tag as Trade;
                tradeList.Add(t);
            }
            BackgroundWorker autoFillCompanyWorker = new BackgroundWorker();
            autoFillCompanyWorker.DoWork += new DoWorkEventHandler(autoFillCompanyWorker_DoWork);
            autoFillCompanyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(autoFillCompanyWorker_RunWorkerCompleted);
            autoFillCompanyWorker.WorkerReportsProgress = true;
            autoFillCompanyWorker.ProgressChanged += new ProgressChangedEventHandler(autoFillCompanyWorker_ProgressChanged);
            autoFillCompanyWorker.WorkerSupportsCancellation = true;
            autoFillCompanyWorker.RunWorkerAsync(tradeList);
        }

        /// <summary>
        /// The form's disposal and cancellation are checked before each trade, so the loop stops
        /// between trades, never partway through one; e.Result is set to true even after an early
        /// break.
        /// </summary>
        void autoFillCompanyWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<Trade> tradeList = e.Argument as List<Trade>;
            BackgroundWorker bw = (sender as BackgroundWorker);
            int i = 0;
            foreach (Trade trade in tradeList) {
                if (this.IsDisposed || bw.CancellationPending) {
                    break;
                }
                String value = null;
                if (WorkMode == 1) {
                    value = MatchWithAddress(trade);
                } else {
                    value = MatchWithMemo(trade, true, true);
                }
                // Each report carries the Tid and the matched code, which may be null; the
                // progress number is the zero-based index of the trade just matched, so three
                // trades report 0, 1 and 2.
                bw.ReportProgress(i++, new object[] { trade.Tid, value });
            }
            e.Result = true; 
        }

        /// <summary>
        /// Returns the company code for the receiver's province from the area map, or null when no
        /// area entry matches or no candidate passes the online check.
        /// </summary>
        public static String MatchWithAddress(Trade trade) {
            String companyCode = null;
            DataProviders.Entities.AreaLogistics al = FindAreaLogistics(trade.ReceiverState);
            if (al != null) {
                // With option 0 the first company code is returned as stored, with no online
                // check, even when it is empty.
                if (al.AutoFillOption == 0) {
                    companyCode = al.FirstCompanyCode;
                } else {
                    bool check = false;
                    if (!string.IsNullOrEmpty(al.FirstCompanyCode)) {
                        if (string.IsNullOrEmpty(al.SecondCompanyCode)) {
                            companyCode = al.FirstCompanyCode;
                        } else {
                            // When both codes are set, the first is used if CheckOnlineLogisticsV2
                            // accepts it for this trade, else the second if accepted; if neither
                            // is accepted the result stays null. A lone first code is returned
                            // unchecked, while a lone second code still has to pass the check.
                            check = FrmImportTaobaoOrder.CheckOnlineLogisticsV2(trade, al.FirstCompanyCode);
                            if (check) {
                                companyCode = al.FirstCompanyCode;
                            } else if (!string.IsNullOrEmpty(al.SecondCompanyCode)) {
                                check = FrmImportTaobaoOrder.CheckOnlineLogisticsV2(trade, al.SecondCompanyCode);
                                if (check) {
                                    companyCode = al.SecondCompanyCode;
                                }
                            }
                        }
                    } else if (!string.IsNullOrEmpty(al.SecondCompanyCode)) {
                        check = FrmImportTaobaoOrder.CheckOnlineLogisticsV2(trade, al.SecondCompanyCode);
                        if (check) {
                            companyCode = al.SecondCompanyCode;
                        }
                    }
                }
            }
            return companyCode;
        }

        /// <summary>
        /// Returns the first map entry, in list order, whose AreaName contains the receiver state
        /// as a substring, or null when the map is null or nothing matches.
        /// </summary>
        private static DataProviders.Entities.AreaLogistics FindAreaLogistics(string receiverState) {
            if (AppCache.AreaLogisticsMap != null) {
                foreach (var item in AppCache.AreaLogisticsMap) {
                    // IndexOf with an empty string returns 0, so an empty receiver state matches
                    // the first entry; a null one makes IndexOf throw ArgumentNullException.
                    if (item.AreaName.IndexOf(receiverState) >= 0) {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs on the UI thread, so it may update the label, progress bar and grid cells directly.
        /// </summary>
        private void autoFillCompanyWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (this.IsDisposed) return;
            labProgress.Text = string.Format("{0}/{1}", e.ProgressPercentage, waitFillRows.Count);
            // The value is written to the bar only while it does not exceed Maximum, the row count
            // set in Load.
            if ((e.ProgressPercentage) <= progressBar1.Maximum) {
                progressBar1.Value = e.ProgressPercentage;
            }
            object[] uss = e.UserState as object[];
            long tid = (long)uss[0];
            string value = (string)uss[1];
            DataGridViewRow row = FindTradeRow(tid);
            // A null or empty code leaves the cell's existing value unchanged, and nothing is
            // written when the grid has no "colCompany1" column.
            if (row != null && !string.IsNullOrEmpty(value) && row.DataGridView.Columns.Contains("colCompany1")) {
                row.Cells["colCompany1"].Value = value;
            }
        }

        /// <summary>
        /// Linear search through the rows by Tid; returns the first row whose Trade has that Tid,
        /// or null when none does.
        /// </summary>
        private DataGridViewRow FindTradeRow(long tid) {
            for (int i = 0; i < this.waitFillRows.Count; i++) {
                Top.Api.Domain.Trade t = this.waitFillRows[i].Tag as Top.Api.Domain.Trade;
                if (t.Tid == tid) {
                    return this.waitFillRows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sets OK whether the loop finished or stopped early, which closes the dialog.
        /// </summary>
        void autoFillCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            this.DialogResult = DialogResult.OK;
        }

        // 自动匹配物流公司的关键词类
        static String[] negatorBefore = new String[] {"不要","不发", "勿发", "拒绝", "拒收", "不收", "别发", "没有", "不要发", "不要寄", "拒绝收" };
        /// <summary>
        /// Negation words that, written directly before a company name or keyword (negatorBefore)
        /// or directly after it (negatorAfter), make that mention count as a refusal rather than a
        /// request; hasExclude applies them.
        /// </summary>
        static String[] negatorAfter = new String[] { "不到", "拒收" };
        /// <summary>
        /// Built once, on the first call to MatchWithMemo, and kept for the life of the process; it
        /// maps a company code to extra keywords tried when the company's own name is not found in
        /// the text.
        /// </summary>
        static Dictionary<String, String[]> companyKeys;

        /// <summary>
        /// 匹配物流公司
        /// </summary>
        private static string MatchWithMemo(Trade trade, bool useBuyerMessage, bool useMemo) {
            return MatchWithMemo(trade.BuyerMessage, trade.SellerMemo, useBuyerMessage, useMemo);
        }

        /// <summary>
        /// Walks the enabled companies in list order and returns the first company code whose name
        /// or keyword appears in the seller memo or buyer message without a negation. Matching is
        /// case-insensitive because both the text and the key are upper-cased.
        /// </summary>
        public static string MatchWithMemo(string buyerMessage, string sellerMemo, bool useBuyerMessage, bool useMemo) {
            if (AppCache.LogisticsCompanyList == null) {
                return null;
            }
            if (companyKeys == null) {
                companyKeys = new Dictionary<string, string[]>();
                // Several keywords belong to more than one code, such as the postal keyword here,
                // so when two enabled companies share one, the company earlier in the enabled list
                // wins.
                companyKeys.Add("POSTB", new string[] { "邮政", "小包", "邮政快递", "邮政包裹", "邮局", "邮政快递包裹", "包裹" });
                companyKeys.Add("EYB", new string[] { "邮政", "经济快递", "经济邮", "邮政电商标快", "经济EMS", "EMS快递包裹" });
                companyKeys.Add("EMS", new string[] { "邮政", "邮局" });
                companyKeys.Add("DISTRIBUTOR_1710055", new string[] { "邮政标快", "邮政", "国内标快" });
                companyKeys.Add("HZABC", new string[] { "爱彼西", "飞远ABC" });
                companyKeys.Add("GZLT", new string[] { "飞远" });
                companyKeys.Add("MGSD", new string[] { "美速" });
                companyKeys.Add("PKGJWL", new string[] { "派易" });
                companyKeys.Add("YCT", new string[] { "黑猫" });
                companyKeys.Add("NEDA", new string[] { "能达" });
                companyKeys.Add("UC", new string[] { "优速" });
                companyKeys.Add("FAST", new string[] { "快捷" });
                companyKeys.Add("QFKD", new string[] { "全峰" });
                companyKeys.Add("LB", new string[] { "龙邦","极兔" });
                companyKeys.Add("SF", new string[] { "顺丰" });
                companyKeys.Add("FEDEX", new string[] { "联邦" });
                companyKeys.Add("UAPEX", new string[] { "全一" });
                companyKeys.Add("ZTO", new string[] { "中通" });
                companyKeys.Add("TTKDEX", new string[] { "天天" });
                companyKeys.Add("YTO", new string[] { "圆通" });
                companyKeys.Add("YUNDA", new string[] { "韵达" });
                companyKeys.Add("CNEX", new string[] { "佳吉" });
                companyKeys.Add("STO", new string[] { "申通" });
                companyKeys.Add("XFWL", new string[] { "信丰" });
                companyKeys.Add("SHQ", new string[] { "华强" });
                companyKeys.Add("HTKY", new string[] { "汇通", "百世","极兔" });
                companyKeys.Add("BESTQJT", new string[] { "百世" });

                companyKeys.Add("DBKD", new string[] { "德邦" });
                companyKeys.Add("DBL", new string[] { "德邦" });
                companyKeys.Add("JDKD", new string[] { "京东", "京邦达" });
                companyKeys.Add("ZYKD", new string[] { "众邮" });
                companyKeys.Add("HOAU", new string[] { "天地", "华宇" });
                companyKeys.Add("XB", new string[] { "新邦" });
                companyKeys.Add("QRT", new string[] { "增益" });
                companyKeys.Add("LTS", new string[] { "联昊" });
                companyKeys.Add("ZHQKD", new string[] { "汇强" });
                companyKeys.Add("BJCS", new string[] { "城市100" });
                companyKeys.Add("GTO", new string[] { "国通" });
                companyKeys.Add("GZFY", new string[] { "凡宇" });
                companyKeys.Add("CRE", new string[] { "中铁" });
                companyKeys.Add("ESB", new string[] { "E速宝", "速宝" });
                companyKeys.Add("JWY", new string[] { "居无忧" });
                companyKeys.Add("YS", new string[] { "合众", "阳晟" });
                companyKeys.Add("DISTRIBUTOR_12017865", new string[] { "安能" });
                companyKeys.Add("DISTRIBUTOR_13211725", new string[] { "跨越" });
                companyKeys.Add("DISTRIBUTOR_13469985", new string[] { "承诺" });
                companyKeys.Add("DISTRIBUTOR_13503931", new string[] { "丹鸟" });
                companyKeys.Add("BOYOL", new string[] { "贝业", "新兄弟" });
                companyKeys.Add("2744832184_543", new string[] { "壹米", "滴答" });
                companyKeys.Add("SURE", new string[] { "速尔" });
                companyKeys.Add("FWSY", new string[] { "丰网" });
          }
            List<LogisticsCompany> companyList = AppCache.EnableLogisticsCompanyList;
            // For each company the seller memo is checked before the buyer message, so the memo's
            // match takes priority over the message's match for that same company.
            foreach (LogisticsCompany c in companyList) {
                if (useMemo && !string.IsNullOrEmpty(sellerMemo)) {
                    if (sellerMemo.ToUpper().IndexOf(c.Name.ToUpper()) >= 0) {
                        // A negated name mention skips the keyword check and also the buyer
                        // message check for this company, moving on to the next company.
                        if (hasExclude(sellerMemo.ToUpper(), c.Name.ToUpper())) continue;
                        return c.Code;
                    } else if (companyKeys.ContainsKey(c.Code)) {
                        string[] key = companyKeys[c.Code];
                        foreach (string k in key) {
                            if (sellerMemo.ToUpper().IndexOf(k.ToUpper()) >= 0
                                && !hasExclude(sellerMemo.ToUpper(), k.ToUpper())) {
                                return c.Code;
                            }
                        }
                    }
                }
                // The same name-then-keyword test applied to the buyer message; a keyword match
                // returns only if that keyword is not negated in the message.
                if (useBuyerMessage && !string.IsNullOrEmpty(buyerMessage)) {
                    if (buyerMessage.ToUpper().IndexOf(c.Name.ToUpper()) >= 0) {
                        if (hasExclude(buyerMessage.ToUpper(), c.Name.ToUpper())) continue;
                        return c.Code;
                    } else if (companyKeys.ContainsKey(c.Code)) {
                        string[] key = companyKeys[c.Code];
                        foreach (string k in key) {
                            if (buyerMessage.ToUpper().IndexOf(k.ToUpper()) >= 0
                                && !hasExclude(buyerMessage.ToUpper(), k.ToUpper())) {
                                return c.Code;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when the key appears with a negation word directly before it or directly after it.
        /// For example, with key "顺丰", the memo "不要顺丰" matches "不要"+"顺丰" and "顺丰不到" matches
        /// "顺丰"+"不到", but a gap between the words is not caught. Callers pass both strings already
        /// upper-cased.
        /// </summary>
        private static bool hasExclude(String memo, String key) {
            foreach (String nb in negatorBefore) {
                if (memo.IndexOf(nb + key) >= 0) return true;
            }
            foreach (String na in negatorAfter) {
                if (memo.IndexOf(key + na) >= 0) return true;
            }
            return false;
        }


        private void btnCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            dlgAreaLogisticsMap dlg = new dlgAreaLogisticsMap();
            dlg.ShowDialog(this);
        }

        #region 加载 物流公司 地区 

        BackgroundWorker requestCompanyWorker;
        /// <summary>
        /// One worker is reused across calls; a second call while it is still running only logs a
        /// message, since starting a busy BackgroundWorker throws InvalidOperationException.
        /// </summary>
        public void LoadCompanyData() {
            if (requestCompanyWorker != null && requestCompanyWorker.IsBusy) {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            if (requestCompanyWorker == null) {
                requestCompanyWorker = new BackgroundWorker();
                requestCompanyWorker.DoWork += new DoWorkEventHandler(requestCompanyWorker_DoWork);
                requestCompanyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCompanyWorker_RunWorkerCompleted);
            }
            requestCompanyWorker.RunWorkerAsync();
        }

        void requestCompanyWorker_DoWork(object sender, DoWorkEventArgs e) {
            e.Result = FrmImportTaobaoOrder.LoadLogisticsCompanys();
        }

        /// <summary>
        /// The cached company list is replaced only when the loader returned a value; a null result
        /// leaves any earlier list in place.
        /// </summary>
        void requestCompanyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (this.IsDisposed) return;
            if (e.Result != null) {
                AppCache.LogisticsCompanyList = e.Result as List<LogisticsCompany>;
            }
        }

        BackgroundWorker requestAreasWorker;
        /// <summary>
        /// Same single-worker, skip-while-busy pattern as LoadCompanyData, here for the area list.
        /// </summary>
        public void LoadAreaMapData() {
            if (requestAreasWorker != null && requestAreasWorker.IsBusy) {
                Utility.WriteLine("正在加载，请等待...");
                return;
            }
            if (requestAreasWorker == null) {
                requestAreasWorker = new BackgroundWorker();
                requestAreasWorker.DoWork += new DoWorkEventHandler(requestAreasWorker_DoWork);
                requestAreasWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestAreasWorker_RunWorkerCompleted);
            }
            requestAreasWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Requests the full area list from the areas API with the main app key, asking for the id,
        /// type, name, parent_id and zip fields.
        /// </summary>
        void requestAreasWorker_DoWork(object sender, DoWorkEventArgs e) {
            Top.Api.Request.AreasGetRequest request = new Top.Api.Request.AreasGetRequest();
            request.Fields = "id,type,name,parent_id,zip";
            Trans.TopClient client = new Trans.TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret);
            Top.Api.Response.AreasGetResponse response = client.Request(request);
            e.Result = response;
        }

        /// <summary>
        /// On success the areas go into AppCache and are also written to disk so that later loads
        /// can read the file; API errors and null responses are only logged.
        /// </summary>
        void requestAreasWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (this.IsDisposed) return;
            Top.Api.Response.AreasGetResponse response = e.Result as Top.Api.Response.AreasGetResponse;
            if (response != null) {
                if (!response.IsError && response.Areas != null) {
                    AppCache.AreaMap = response.Areas;
                    try {
                        // A failure to write the file is logged and does not undo the in-memory
                        // cache.
                        using (System.IO.FileStream fs = new System.IO.FileStream(Application.StartupPath + "/Data/AreaMap.dat", System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, AppCache.AreaMap);
                        }
                    } catch (Exception ex) {
                        Utility.WriteLine(ex.ToString());
                    }
                    Utility.WriteLine("AreaMap request success:" + response.Areas);
                } else {
                    Utility.WriteLine("AreaMap request Error:" + response.ErrCode + "," + response.SubErrCode);
                }
            } else {
                Utility.WriteLine("AreaMap request exception.");
            }
        }
        #endregion


        /// <summary>
        /// Picks a company code for one trade in priority order: a code stored in the 3PL timing
        /// attribute, then memo and buyer-message keywords, then the rule in json. For example,
        /// with {"Buyer":false,"Memo":false,"Type":"fixed","Value":"SF"} and no attribute, the memo
        /// step is skipped and "SF" is returned.
        /// </summary>
        public static string AutoFillCompany(Trade trade, JsonObject json, bool withAddress) {
            string code = null;
            object[] attr = DlgPrintWLB.GetThreePlTimingAttr(trade);
            // When the attribute's flag is true and its text is not null, the first
            // comma-separated item is returned at once; a null text falls through to the later
            // steps.
            if (attr != null && ((bool)attr[0])) { //解析3pl打单时的attr
                String j = (String)attr[1];
                if (j != null) {
                    String[] items = j.Split(',');
                    code = items[0];
                    return code;
                }
            }

            // Both flags default to true when missing; a present "Buyer" or "Memo" value must be a
            // boolean, or the cast throws.
            bool o1 = true; bool o2 = true;
            if (json.Contains("Buyer")) o1 = (bool)json["Buyer"];
            if (json.Contains("Memo")) o2 = (bool)json["Memo"];
            if (o1 || o2) {
                code = MatchWithMemo(trade, o1, o2);
            }
            if (!String.IsNullOrEmpty(code)) return code;

            // Type "fixed" returns the configured Value; type "map" uses the area map only when
            // withAddress is true; any other type, or no type, leaves the result null.
            if (json.Contains("Type")) {
                string t = json["Type"].ToString();
                if ("fixed".Equals(t)) {
                    code = json["Value"].ToString();
                } else if ("map".Equals(t)) {
                    if (withAddress) {
                        code = dlgSelectLogistics.MatchWithAddress(trade);
                    }
                }
            }
            return code;
        }
    }
}
