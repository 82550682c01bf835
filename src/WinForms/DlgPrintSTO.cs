/*
 * Shows the given express messages in an editable grid, turns the checked rows into courier orders
 * through STOApi on a background worker, and prints the accepted ones with a FastReport template.
 * The constructor stores the list and fills the printer combo. Load builds the API token from
 * saved JSON settings, picks the ware-explain key from the template, then binds one row per
 * message with the message in the row's Tag. Create validates the checked rows, copies the cells
 * back into the messages and queues them on the worker, whose progress handler fills
 * orderResponses. Print only accepts rows that have an entry there, so an order must be created in
 * this dialog before it can be printed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;
using Top.Api.Domain;
using Jayrock.Json;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintSTO : BasicForm
    {
        /// <summary>
        /// InitializeComponent must run before bindPrinterList, which fills the lstPrinter combo it
        /// creates. Rows are not bound here: binding waits for Load, after the token check.
        /// </summary>
        public DlgPrintSTO(List<ExpressMessage> ds)
        {
            InitializeComponent();

            InitializeLastSize();

            ExpressList = ds;

            bindPrinterList();
        }

        #region 获取打印内容

        /// <summary>
        /// The same ExpressMessage objects end up in the row Tags and are changed in place by
        /// OrderCreate, the progress handler and btnPrint_Click, so the caller's list sees those
        /// edits.
        /// </summary>
        private List<ExpressMessage> expressList = new List<ExpressMessage>();
        /// <summary>
        /// Trades
        /// </summary>
        public List<ExpressMessage> ExpressList
        {
            get { return expressList; }
            set { expressList = value; }
        }

        /// <summary>
        /// Starts at 0. The progress handler writes 1 into it once an express number has been saved
        /// against a trade, so callers can read it as a yes/no flag.
        /// </summary>
        private int sendSareSuccess;
        public int SuccessCount
        {
            get { return sendSareSuccess; }
            set { sendSareSuccess = value; }
        }

        /// <summary>
        /// The first pass selects the user's saved default printer, or the system default taken
        /// from a fresh PrintDocument when none is saved. The printer saved for the "E-STO"
        /// template is applied afterwards, so it wins when it is still installed. A Win32Exception
        /// while listing printers is logged and shown, and the combo keeps whatever was added
        /// before the failure. UserSetting.DefaultPrinter must not be null, because its Length is
        /// read.
        /// </summary>
        void bindPrinterList()
        {
            String userDefaultPrinter = UserSetting.DefaultPrinter;
            if (userDefaultPrinter.Length <= 0)
            {
                PrintDocument print = new PrintDocument();
                userDefaultPrinter = print.PrinterSettings.PrinterName;
            }
            lstPrinter.Items.Clear();
            try
            {
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; ++i)
                {
                    var printerName = PrinterSettings.InstalledPrinters[i];
                    lstPrinter.Items.Add(printerName);
                    if (printerName.Equals(userDefaultPrinter))
                    {
                        lstPrinter.SelectedIndex = i;
                    }
                }

                // UpdatePrintStatus stores this entry after each successful print, so the dialog
                // reopens on the printer that was last used for this template.
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-STO"))
                {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-STO"]);
                }
            }
            catch (Win32Exception te)
            {
                Utility.WriteLine(te.ToString());
                MessageBox.Show("没有可用打印机：" + te.Message);
            }
        }

        /// <summary>
        /// Compares the display text of each item and selects the first exact match. When no item
        /// matches, the current selection is left unchanged.
        /// </summary>
        void SelectedPrinter(string printer)
        {
            for (int i = 0; i < lstPrinter.Items.Count; i++)
            {
                if (lstPrinter.Items[i].ToString().Equals(printer))
                {
                    lstPrinter.SelectedIndex = i;
                    return;
                }
            }
        }

        #endregion

        #region 数据交换

        /// <summary>
        /// Filled only by the progress handler for successful posts and keyed by order number.
        /// btnPrint_Click uses it to decide which rows are printable. Entries persist for the life
        /// of the dialog, and a later success for the same order overwrites the earlier one.
        /// </summary>
        Dictionary<string, StoPostOrderResponse> orderResponses = new Dictionary<string, StoPostOrderResponse>();

        /// <summary>
        /// Parsed in Load from UserSetting.STOELogisticsOption. It must provide SiteName, CusName
        /// and CusPwd, otherwise the token is not built.
        /// </summary>
        JsonObject STOOption;

        /// <summary>
        /// Stays null when the settings are missing or cannot be parsed, and in that case Load
        /// closes the dialog. The create path reads SiteName and CusName from it without a null
        /// check.
        /// </summary>
        STOApi.STOToken token;

        /// <summary>
        /// OrderCreate fills it on the UI thread, keyed by order id. The worker then looks entries
        /// up by response order number and sets WaybillCode and ShortAddress on the records it
        /// saves.
        /// </summary>
        Dictionary<string, WlbWaybillCodeV2> waybillCodeMap = new Dictionary<string, WlbWaybillCodeV2>();

        #endregion

        /// <summary>
        /// Key passed to the ExpressMessage indexer. It chooses which ware-description text is
        /// shown in colExplain1 and written back before printing. ParseExplainFormat may replace
        /// this default.
        /// </summary>
        string wareExplainFormat = "OrderWareExplain";

        /// <summary>
        /// If parsing fails or a key is missing, the exception is caught and the token stays null.
        /// The null check below then cancels, and setting DialogResult on a modal form closes it.
        /// BindTrades runs last so that BuildListItem already uses the ware-explain key chosen from
        /// the template.
        /// </summary>
        private void DlgPrintSTO_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(UserSetting.STOELogisticsOption))
            {
                STOOption = new JsonObject();
                try
                {
                    STOOption.Import(new JsonTextReader(new StringReader(UserSetting.STOELogisticsOption)));
                    string siteName = STOOption["SiteName"].ToString();
                    string cusName = STOOption["CusName"].ToString();
                    string cusPwd = STOOption["CusPwd"].ToString();
                    token = STOApi.CreateToken(cusName, cusPwd, siteName);
                }
                catch (Exception)
                {
                    MessageBox.Show("电子面单尚未配置");
                }
            }

            if (token == null)
            {
                MessageBox.Show("电子面单尚未配置");
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }

            // The organization's own template is preferred and the shared template is the
            // fallback. For example, OrganId 42 gives Reports/rptExpressStoOfficial_42.frx under
            // the startup path. When neither file exists, the default key is kept.
            string stoOffFile = "rptExpressStoOfficial_" + Utility.Ticket.OrganId + ".frx";
            string reportFile = Application.StartupPath + "/Reports/" + stoOffFile;
            if (File.Exists(reportFile))
            {
                ParseExplainFormat(reportFile);
            }
            else
            {
                reportFile = Application.StartupPath + "/Reports/rptExpressStoOfficial.frx";
                if (File.Exists(reportFile))
                {
                    ParseExplainFormat(reportFile);
                }
            }

            BindTrades();
        }

        /// <summary>
        /// Searches the raw template text for a field reference of the form "[快递单.&lt;label&gt;]"
        /// for each supported key and stops at the first match. For example, text containing
        /// "[快递单.物件说明(名称+数量)]" sets wareExplainFormat to "OrderWareExplain5". When nothing matches
        /// or the file is empty, the current key stays.
        /// </summary>
        private void ParseExplainFormat(string reportFile)
        {
            var supportFormats = new Dictionary<string, string>();
            supportFormats["OrderWareExplain"] = "物件说明(自动)";
            supportFormats["OrderWareExplain1"] = "物件说明(编码+规格+数量)";
            supportFormats["OrderWareExplain2"] = "物件说明(名称+规格+数量)";
            supportFormats["OrderWareExplain3"] = "物件说明(编码+数量)";
            supportFormats["OrderWareExplain4"] = "物件说明(规格+数量)";
            supportFormats["OrderWareExplain5"] = "物件说明(名称+数量)";
            supportFormats["OrderWareExplain6"] = "物件说明(编码+SKU本地名+数量)";
            supportFormats["OrderWareExplain7"] = "物件说明(编码+规格+数量+货架)";
            supportFormats["OrderWareExplain8"] = "物件说明(名称+SKU本地名+数量)";
            supportFormats["OrderWareExplain9"] = "物件说明(编码+数量+货架)";
            
            string reportFileContent = Utility.ReadTextFile(reportFile);

            if (!string.IsNullOrEmpty(reportFileContent))
            {
                foreach (var key in supportFormats.Keys)
                {
                    if (reportFileContent.IndexOf("[快递单." + supportFormats[key] + "]") > 0)
                    {
                        wareExplainFormat = key;
                        break;
                    }
                }
            }

            reportFileContent = null;
        }

        /// <summary>
        /// Adds rows in list order. Each row's Tag holds its message, which OrderCreate, the
        /// progress handler and btnPrint_Click read back. Setting chkHeader1 raises CheckedChanged
        /// only when its state actually changes, and rows already start checked from BuildListItem.
        /// </summary>
        private void BindTrades()
        {
            this.grdTrades.Rows.Clear();

            foreach (var form in this.ExpressList)
            {
                var rowIndex = grdTrades.Rows.Add(BuildListItem(form));
                grdTrades.Rows[rowIndex].Tag = form;
            }
            chkHeader1.Checked = true;
            grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
        }

        /// <summary>
        /// The 17 values must follow the designer's column order from colId to colMemo. The first
        /// value is the string "True" so that it matches colId's TrueValue. colResult starts as the
        /// pending text until the worker reports a result.
        /// </summary>
        private Object[] BuildListItem(ExpressMessage form)
        {
            return new object[] { "True", "等待处理", form.ExpressCode, form.OrderId, form[wareExplainFormat], form.OrderNum,
            form.Weight,form.ReceiverName,form.ReceiverTel,form.ReceiverMobile,form.ReceiverProvince,form.ReceiverCity,
            form.ReceiverTown,form.ReceiverAddress,form.ReceiverZipcode,form.BuyerMessage,form.OrderNote};
        }

        /// <summary>
        /// Reads EditedFormattedValue, so a check box that has been toggled but not yet committed
        /// still counts. Its text must parse as a bool, for example "True" or "False", otherwise
        /// bool.Parse throws.
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            var rs = new List<DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    rs.Add(grd.Rows[i]);
                }
            }
            return rs;
        }

        /// <summary>
        /// Expects checkData to have passed. Edited cells are copied back into each message before
        /// the post data is built, so the request carries what the user sees. The record's OrderId
        /// and SellerNick must not be null, because Equals and StartsWith are called on them.
        /// </summary>
        private void OrderCreate()
        {
            var orders = new List<StoOrderPostData>();

            var rows = GetCheckedRows(grdTrades);

            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }

            for (int i = 0; i < rows.Count; i++)
            {
                var form = rows[i].Tag as ExpressMessage;
                string orderId = GetCellValue(rows[i].Cells["colOrderId"]);
                // Compares the record's order id before it is overwritten with the order id cell.
                // When they differ, billno is left null so that the worker assigns a fresh number.
                // Otherwise the colMainNo value is reused.
                bool expCodeChanged = !form.OrderId.Equals(orderId);
                form.OrderId = orderId;
                form.ReceiverName = GetCellValue(rows[i].Cells["colName"]);
                form.ReceiverProvince = GetCellValue(rows[i].Cells["colState"]);
                form.ReceiverCity = GetCellValue(rows[i].Cells["colCity"]);
                form.ReceiverTown = GetCellValue(rows[i].Cells["colDistrict"]);
                form.ReceiverAddress = GetCellValue(rows[i].Cells["colAddress"]);
                form.ReceiverTel = GetCellValue(rows[i].Cells["colPhone"]);
                form.ReceiverMobile = GetCellValue(rows[i].Cells["colMobile"]);
                form.ExpressCode = GetCellValue(rows[i].Cells["colMainNo"]);
                form.Weight = GetCellValue(rows[i].Cells["colWeight"]);
                var stoOrder = new StoOrderPostData();
                if (!expCodeChanged)
                {
                    stoOrder.billno = form.ExpressCode;
                }
                else
                {
                    stoOrder.billno = null;
                }
                stoOrder.senddate = DateTime.Now.ToString("yyyy-MM-dd");
                stoOrder.sendsite = token.SiteName;
                stoOrder.sendcus = token.CusName;
                stoOrder.sendperson = form.SenderName;
                // The mobile number is preferred and the landline is the fallback when the mobile
                // is null or empty. The receiver phone below follows the same rule.
                stoOrder.sendtel = string.IsNullOrEmpty(form.SenderMobile) ? form.SenderTel : form.SenderMobile;
                stoOrder.sendprovince = form.SenderProvince;
                stoOrder.sendcity = form.SenderCity;
                stoOrder.sendarea = form.SenderTown;
                stoOrder.sendaddress = form.SenderAddress;
                stoOrder.receivecus = form.ReceiverOrgan;
                stoOrder.receiveperson = form.ReceiverName;
                stoOrder.receivetel = string.IsNullOrEmpty(form.ReceiverMobile) ? form.ReceiverTel : form.ReceiverMobile;
                // For sellers whose nick starts with "JD:", the receiver phone is replaced by a
                // fixed string of eleven zeros.
                if (form.SellerNick.StartsWith("JD:"))
                {
                    stoOrder.receivetel = "00000000000";
                }
                stoOrder.goodsname = "普通货物";
                stoOrder.receiveprovince = form.ReceiverProvince;
                stoOrder.receivecity = form.ReceiverCity;
                stoOrder.receivearea = form.ReceiverTown;
                stoOrder.receiveaddress = form.ReceiverAddress;
                // Removes the unit suffix, so "1.5KG" becomes "1.5". A null weight becomes an
                // empty string.
                stoOrder.weight = (form.Weight ?? string.Empty).Replace("KG", string.Empty);
                stoOrder.orderno = form.OrderId;
                orders.Add(stoOrder);


                // Saved later by the worker only if the post succeeds. WaybillCode starts as
                // billno, which may be null, and is replaced by the returned number. Two rows with
                // the same order id share one map key, and the last row wins.
                WlbWaybillCodeV2 waybill = new WlbWaybillCodeV2();
                waybill.Branch = "申通直联"; waybill.ProductType = "STANDARD_EXPRESS"; waybill.SellerNick = form.SellerNick;
                waybill.OrderId = orderId; waybill.CP = "STO"; waybill.WaybillCode = stoOrder.billno;
                waybill.Province = form.ReceiverProvince; waybill.City = form.ReceiverCity; waybill.Town = form.ReceiverTown;
                waybill.Address = form.ReceiverAddress; waybill.Mobile = form.ReceiverMobile;
                if (string.IsNullOrEmpty(waybill.Mobile))
                {
                    waybill.Mobile = form.ReceiverTel;
                }
                waybill.Name = form.ReceiverName;
                if (!string.IsNullOrEmpty(form.Weight))
                {
                    // Strips the unit and surrounding spaces before parsing, so " 2KG" is parsed
                    // from "2". When the weight is empty, Weight is left at its default.
                    waybill.Weight = Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim());
                }
                waybill.PrintConfig = GetCellValue(rows[i].Cells["colExplain1"]);
                waybill.Memo = GetCellValue(rows[i].Cells["colMemo"]);
                waybillCodeMap[orderId] = waybill;
            }

            if (orders.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
                return;
            }

            Submit(orders);
        }

        /// <summary>
        /// Checks every checked row without stopping at the first failure, so all bad rows are
        /// marked. Within one row each failing rule overwrites ErrorText, so only the last failing
        /// rule's text is shown. The row's ErrorText appears as an icon in the row header.
        /// </summary>
        bool checkData()
        {
            bool error = false;

            var rows = GetCheckedRows(grdTrades);

            for (int i = 0; i < rows.Count; i++)
            {
                //check null values
                if (IsEmptyCell(rows[i].Cells["colOrderId"]))
                { rows[i].ErrorText = "订单编号为空"; error = true; }
                if (IsEmptyCell(rows[i].Cells["colName"]))
                { rows[i].ErrorText = "收件人为空"; error = true; }
                if (IsEmptyCell(rows[i].Cells["colState"]))
                { rows[i].ErrorText = "省份/直辖市为空"; error = true; }
                if (IsEmptyCell(rows[i].Cells["colCity"]))
                { rows[i].ErrorText = "城市为空"; error = true; }
                if (IsEmptyCell(rows[i].Cells["colAddress"]))
                { rows[i].ErrorText = "街道地址为空"; error = true; }

                // At least one of phone or mobile is required. A mobile that contains "**" is
                // rejected as incomplete.
                if (IsEmptyCell(rows[i].Cells["colPhone"]) && IsEmptyCell(rows[i].Cells["colMobile"]))
                { rows[i].ErrorText = "电话和手机号需提供一项"; error = true; }
                else if (!IsEmptyCell(rows[i].Cells["colMobile"]) && rows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
                { rows[i].ErrorText = "手机号不完整"; error = true; }
            }

            return !error;
        }

        /// <summary>
        /// A value that contains only whitespace counts as not empty.
        /// </summary>
        bool IsEmptyCell(DataGridViewCell cell)
        {
            return cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString());
        }

        /// <summary>
        /// Returns null rather than an empty string for a null value, so fields copied back from
        /// the grid can be null.
        /// </summary>
        string GetCellValue(DataGridViewCell cell)
        {
            if (cell.Value == null) return null;
            return cell.Value.ToString();
        }

        /// <summary>
        /// Holds the most recent worker. Submit requests cancellation of the previous one before
        /// replacing it.
        /// </summary>
        BackgroundWorker requestWorker;

        /// <summary>
        /// The progress bar's maximum is the order count. DoWork reports the number of orders
        /// completed (i + 1) rather than a percentage, so the bar and its text count orders.
        /// </summary>
        void Submit(List<StoOrderPostData> orders)
        {
            if (requestWorker != null) requestWorker.CancelAsync();

            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            requestWorker = new BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.WorkerReportsProgress = true;
            requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);
            requestWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs on the worker thread and touches the grid only through ReportProgress. For each
        /// order it either keeps a billno of at least 3 characters or takes one from
        /// STOApi.ExpnosQueue, and requests a single number only when that queue is empty. If the
        /// request fails, a made-up error response is reported and the loop moves on. If a later
        /// exception ends the loop, the finally block still saves the successes so far and the
        /// exception reaches the completed handler as e.Error.
        /// </summary>
        void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var orders = e.Argument as List<StoOrderPostData>;
            BackgroundWorker worker = sender as BackgroundWorker;

            List<WlbWaybillCodeV2> submitedWaybillList = new List<WlbWaybillCodeV2>();
            List<string> sidList = new List<string>();
            try
            {
            for (int i = 0; i < orders.Count; i++)
            {
                StoPostOrderResponse response = null;
                string myExpno = orders[i].billno;
                bool newMyExpno = false;
                // A null, empty or short value such as "12" is treated as having no number.
                if (string.IsNullOrEmpty(myExpno) || myExpno.Length < 3)
                {
                    if (STOApi.ExpnosQueue.Count > 0)
                    {
                        myExpno = STOApi.ExpnosQueue.Dequeue();
                        newMyExpno = true;
                    }
                    else
                    {
                        StoExpnosResponse expnosRs = STOApi.RequestExpnos(token, 1);
                        if (expnosRs.IsError || expnosRs.Expnos == null || expnosRs.Expnos.Length <= 0)
                        {
                            response = new StoPostOrderResponse();
                            response.IsError = true;
                            response.ErrorCode = expnosRs.ErrorCode;
                            response.ErrorMessage = expnosRs.ErrorMessage;
                            response.orderno = orders[i].orderno;
                            worker.ReportProgress(i + 1, response);
                            continue;
                        }
                        myExpno = expnosRs.Expnos[0];
                        newMyExpno = true;
                    }
                }

                // The number is written into the post data so the request carries it.
                orders[i].billno = myExpno;

                response = STOApi.PostOrders(token, orders[i]);
                // Filling orderno lets the progress handler and the waybill lookup match the
                // response to its row.
                if (response.orderno == null)
                {
                    response.orderno = orders[i].orderno;
                }
                if (!response.IsError && !string.IsNullOrEmpty(response.expno))
                {
                    if (waybillCodeMap.ContainsKey(response.orderno))
                    {
                        var waybill = waybillCodeMap[response.orderno];
                        waybill.WaybillCode = response.expno;
                        waybill.ShortAddress = response.bigchar;
                        submitedWaybillList.Add(waybill);
                    }
                }
                else
                {
                    // Only a number obtained in this iteration goes back to the queue, so it can
                    // be used by the next order. A number the user supplied is never queued.
                    if (newMyExpno)
                    {
                        STOApi.ExpnosQueue.Enqueue(myExpno);
                    }
                }

                worker.ReportProgress(i + 1, response);

                if (!string.IsNullOrEmpty(AppCache.IpAddress))
                {
                    // One response's orderno may hold several comma-separated ids. Ids are sent in
                    // batches once 90 have gathered, so 95 ids go out as one batch of 95 when the
                    // count reaches 90, or as 90 plus a remainder, depending on how they arrive.
                    sidList.AddRange(response.orderno.Split(','));
                    if (sidList.Count >= 90)
                    {
                        YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress,
                            HardwareInfo.GetSID(), "http://vip.sto.cn/", sidList, "申通");
                        sidList.Clear();
                    }
                }
            }
            // Sends whatever is left in sidList after the loop.
            YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress,
                            HardwareInfo.GetSID(), "http://vip.sto.cn/", sidList, "申通");
            }
            finally
            {
            if (submitedWaybillList.Count > 0)
            {
                // Successful waybills are saved in one call after the posting stops, not
                // one by one.
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(submitedWaybillList);
                // The log text records how many waybills were saved in this run.
                Utility.ReportUserLog("14", "非菜鸟面单", "1434", "申通直联", "生成申通电子面单(" + submitedWaybillList.Count + "单)");
            }
            }
            e.Result = true;
        }

        /// <summary>
        /// Runs on the UI thread. The row is found by the exact order number text. An error
        /// response writes its message in red. A success writes the result in blue, sets colMainNo
        /// and stores the response in orderResponses, which unlocks printing for that row.
        /// </summary>
        void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var response = e.UserState as StoPostOrderResponse;
            var row = FindRow(response.orderno);
            if (row != null)
            {
                if (response.IsError)
                {
                    row.Cells["colResult"].Value = response.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "下单成功";
                    row.Cells["colMainNo"].Value = response.expno;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    orderResponses[response.orderno] = response;
                }
                // When there is a trade, the express number is saved against each trade id, and a
                // trade status record is created first when FindTrade returns 0 or less.
                if (!string.IsNullOrEmpty(response.expno))
                {
                    row.Cells["colMainNo"].Value = response.expno;
                    if (row.Tag != null)
                    {
                        var form = row.Tag as ExpressMessage;
                        form.ExpressCode = response.expno;
                        if (form.Trade != null)
                        {
                            if (!string.IsNullOrEmpty(form.Trade.BuyerMemo))
                            {
                                // For example, a BuyerMemo of "1001,1002" saves the same express
                                // number for trades 1001 and 1002. Any part that is not numeric
                                // makes long.Parse throw.
                                var tids = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (var tid in tids)
                                {
                                    var ltid = long.Parse(tid);
                                    if (TradeStatusManager.FindTrade(ltid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(form.Trade.SellerNick, ltid, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(ltid, "STO", response.expno);
                                    if (Utility.IsTBTrade(form.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(ltid.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }
                                    this.SuccessCount = 1;
                                }
                            }
                            else
                            {
                                if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(form.Trade.Tid, "STO", response.expno);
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
            // The text shows the completed count passed as ProgressPercentage, for example "已完成 3
            // 个" after the third order.
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        YundaOrder FindOrder(List<YundaOrder> orders, string orderId)
        {
            foreach (var order in orders)
            {
                if (order.order_serial_no.Equals(orderId))
                    return order;
            }
            return null;
        }

        /// <summary>
        /// The guard avoids touching the progress bar on a dialog that was closed while the worker
        /// was still running. An exception thrown in DoWork arrives here as e.Error.
        /// </summary>
        void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            Utility.CancelProgressBar(this);
            if (e.Error != null)
            {
                MessageBox.Show("下单失败：" + e.Error.Message);
            }
        }

        /// <summary>
        /// Caches QR code bytes per SellerNick for the life of the dialog, so each shop's website
        /// is encoded only once even across several prints.
        /// </summary>
        Dictionary<string, byte[]> shopMailQRCodeList = new Dictionary<string, byte[]>();

        /// <summary>
        /// Returns the first row whose colOrderId text equals orderNo exactly, or null when none
        /// does. orderNo must not be null.
        /// </summary>
        DataGridViewRow FindRow(string orderNo)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString()))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// A single invalid checked row blocks the whole batch. The message points the user to the
        /// rows marked by checkData.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                OrderCreate();
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

        /// <summary>
        /// Only shows a message. No request is sent.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            MessageBox.Show("取消面单接口已停用。\n请登录申通大客户平台上取消面单！");
        }

        /// <summary>
        /// Shared by the print and preview buttons, and the sender decides the mode. Checked rows
        /// without a stored response are marked red and skipped. For printable rows the cells are
        /// copied back again, because the user may have edited them after creating the order.
        /// PageNo numbers only the printable records, 1 to n in grid order.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            var rows = GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            var orderNos = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Cells["colOrderId"].Value != null)
                {
                    orderNos.Add(rows[i].Cells["colOrderId"].Value.ToString());
                }
            }
            if (orderNos.Count > 0)
            {
                var list = new List<ExpressMessage>();
                int pageNo = 1;
                foreach (string orderNo in orderNos)
                {
                    if (orderResponses.ContainsKey(orderNo))
                    {
                        var response = orderResponses[orderNo];
                        var row = FindRow(orderNo);
                        if (row != null)
                        {
                            var form = row.Tag as ExpressMessage;
                            form.OrderId = GetCellValue(row.Cells["colOrderId"]);
                            form.ExpressCode = GetCellValue(row.Cells["colMainNo"]);
                            form[wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);
                            form.OrderNum = GetCellValue(row.Cells["colNum"]);
                            // A positive weight such as "1.2" is printed as "1.2KG". A result of
                            // zero or less clears the weight.
                            double weight = Utility.ParseDouble(GetCellValue(row.Cells["colWeight"]));
                            if (weight > 0)
                            {
                                form.Weight = GetCellValue(row.Cells["colWeight"]) + "KG";
                            }
                            else
                            {
                                form.Weight = string.Empty;
                            }
                            form.ReceiverName = GetCellValue(row.Cells["colName"]);
                            form.ReceiverTel = GetCellValue(row.Cells["colPhone"]);
                            form.ReceiverMobile = GetCellValue(row.Cells["colMobile"]);
                            if (string.IsNullOrEmpty(form.ReceiverMobile))
                            {
                                form.ReceiverMobile = form.ReceiverTel;
                            }
                            form.ReceiverProvince = GetCellValue(row.Cells["colState"]);
                            form.ReceiverCity = GetCellValue(row.Cells["colCity"]);
                            form.ReceiverTown = GetCellValue(row.Cells["colDistrict"]);
                            form.ReceiverAddress = GetCellValue(row.Cells["colAddress"]);
                            form.ReceiverZipcode = GetCellValue(row.Cells["colZipcode"]);
                            // The parts are joined with single spaces, for example province, city
                            // and district give "A B C". The full address adds the street address
                            // as a fourth part.
                            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
                            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
                            form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
                            form.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
                            form.OrderNote = GetCellValue(row.Cells["colMemo"]);
                            // The site name from GetSiteName is replaced by the courier's returned
                            // bigchar value whenever that value is not empty.
                            if (!string.IsNullOrEmpty(response.bigchar))
                            {
                                form.ReceiverSite = response.bigchar;
                            }
                            var shopMail = AppCache.GetShopMail(form.SellerNick);
                            if (shopMail != null && !string.IsNullOrEmpty(shopMail.Website.Trim()))
                            {
                                if (shopMailQRCodeList.ContainsKey(form.SellerNick))
                                {
                                    form.ShopQRCode = shopMailQRCodeList[form.SellerNick];
                                }
                                else
                                {
                                    shopMailQRCodeList[form.SellerNick] = Utility.GetQrCodeBytes(shopMail.Website.Trim());
                                    form.ShopQRCode = shopMailQRCodeList[form.SellerNick];
                                }
                            }
                            form.PageNo = pageNo.ToString(); pageNo++;
                            list.Add(form);
                        }
                    }
                    else
                    {
                        var row = FindRow(orderNo);
                        if (row != null)
                        {
                            row.Cells["colResult"].Value = "请生成面单后再打印";
                            row.Cells["colResult"].Style.ForeColor = Color.Red;
                        }
                    }
                }
                if (list.Count <= 0)
                {
                    MessageBox.Show("打印失败，无有效订单");
                    return;
                }
                Print(list, sender.Equals(btnPreview));
            }
            else
            {
                MessageBox.Show("没有可打印的订单");
            }
        }

        /// <summary>
        /// MinValue means nothing has been printed yet, so the span is far over 5 hours and no
        /// prompt appears. It is updated only after a real print succeeds, not after a preview.
        /// </summary>
        private DateTime lastPrintAllTime = DateTime.MinValue;

        /// <summary>
        /// A printer must be selected. The repeat warning applies only to a real print of more than
        /// one record when AlertRepeatPrint is on and the last such print was under 5 hours ago.
        /// For example, 12.3 minutes ago is shown as 13 minutes. The template is looked up the same
        /// way as in Load, and the data is registered as "ExpressForm", the name the template must
        /// reference.
        /// </summary>
        private void Print(List<ExpressMessage> ds, bool preview)
        {
            if (lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }

            TimeSpan span;
            if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                span = DateTime.Now - lastPrintAllTime;
                if (span.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(span.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
                {
                    return;
                }
            }

            string stoOffFile = "rptExpressStoOfficial_" + Utility.Ticket.OrganId + ".frx";
            string reportFile = Application.StartupPath + "/Reports/" + stoOffFile;
            if (!File.Exists(reportFile))
            {
                reportFile = Application.StartupPath + "/Reports/rptExpressStoOfficial.frx";
            }
            var report = new FastReport.Report();
            if (!File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }
            report.Load(reportFile);
            report.RegisterData(ds, "ExpressForm");

            try
            {
                if (preview)
                {
                    report.Show();
                }
                else
                {
                    // Prepare must run before PrintPrepared. The timestamp and status are updated
                    // only after printing returns without an exception.
                    report.Prepare();

                    PrinterSettings ps = new PrinterSettings();
                    ps.PrinterName = lstPrinter.SelectedItem.ToString();
                    report.PrintPrepared(ps);

                    lastPrintAllTime = DateTime.Now;
                    UpdatePrintStatus(ds);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("显示报表时错误：" + err.Message);
            }
            finally
            {
                report.Dispose();
            }
        }

        /// <summary>
        /// Saves the chosen printer as the "E-STO" template printer, which bindPrinterList reads
        /// the next time the dialog opens. Every trade with a positive Tid is marked printed, along
        /// with each other id in its BuyerMemo. All express codes are then marked printed in one
        /// call.
        /// </summary>
        void UpdatePrintStatus(List<ExpressMessage> ds)
        {
            UserSetting.ExpressTemplatePrinter["E-STO"] = lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

            WSHelper.UserSetting.LastPrintEPlatform = "OTHER:STO";
            WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

            List<string> waybills = new List<string>();
            Trade trade;
            string[] bms;
            foreach (var msg in ds)
            {
                waybills.Add(msg.ExpressCode);
                trade = msg.Trade;
                if (trade != null && trade.Tid > 0)
                {
                    SetPrintedStatus(trade.Tid, msg);
                    if (trade.BuyerMemo != null && trade.BuyerMemo.Length > 0)
                    {
                        bms = trade.BuyerMemo.Split(',');
                        foreach (var bm in bms)
                        {
                            if (bm.Length > 0 && long.Parse(bm) != trade.Tid)
                            {
                                SetPrintedStatus(long.Parse(bm), msg);
                            }
                        }
                    }
                }
            }

            if (waybills.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdatePrinted("STO", waybills, 1);
            }

            {
                // Groups trade ids by seller, skipping nicks that contain ":" after the first
                // character, so "JD:x" is excluded and "shop" is included. A non-empty BuyerMemo
                // supplies the ids in place of Tid. For example, [1001, 1002] is pushed as
                // "1001;1002".
                Dictionary<string, List<long>> sctids = new Dictionary<string, List<long>>();
                foreach (var msg in ds)
                {
                    trade = msg.Trade;
                    if (trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":") <= 0)
                    {
                        if (!sctids.ContainsKey(trade.SellerNick)) sctids[trade.SellerNick] = new List<long>();
                        if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                        {
                            bms = msg.Trade.BuyerMemo.Split(',');
                            foreach (var bm in bms)
                            {
                                if (bm.Length > 0) sctids[trade.SellerNick].Add(long.Parse(bm));
                            }
                        }
                        else
                        {
                            sctids[trade.SellerNick].Add(trade.Tid);
                        }
                    }
                }
                foreach (var sellerNick in sctids.Keys)
                {
                    var sb = new StringBuilder();
                    foreach (long l in sctids[sellerNick])
                    {
                        if (sb.Length > 0) sb.Append(";");
                        sb.Append(l);
                    }
                    if (sb.Length > 0)
                    {
                        Main.PushTBTradeTraceToQueue(sb.ToString(), sellerNick, "QIMEN_CP_NOTIFY");
                    }
                }
            }
        }

        /// <summary>
        /// Creates the trade status record when FindTrade returns 0 or less, so that the printed
        /// flag has a record to update.
        /// </summary>
        static void SetPrintedStatus(long tradeId, ExpressMessage msg)
        {
            if (TradeStatusManager.FindTrade(tradeId) <= 0)
            {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
            }
            TradeStatusManager.SetPrintedExpress(tradeId, true);
        }

        /// <summary>
        /// Writes the strings "True" or "False" from bool.ToString into column 0, matching colId's
        /// TrueValue and FalseValue.
        /// </summary>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Column index 4 is colExplain1 in the designer's order. Index does not change when the
        /// user drags columns around. The dialog is needed because the column is read-only, and its
        /// result is what OrderCreate and btnPrint_Click read back.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                if (e.ColumnIndex == 4)
                {
                    DlgWareExplainText dlg = new DlgWareExplainText();
                    dlg.Title = "商品清单";
                    dlg.Content = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                    if (dlg.ShowDialog(this).Equals(System.Windows.Forms.DialogResult.OK))
                    {
                        grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.Content;
                    }
                }
            }
        }

        /// <summary>
        /// Only the check box column is committed at once, so text cells stay in normal edit mode
        /// until the user leaves them.
        /// </summary>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            var grd = sender as DataGridView;

            //If there are uncommitted changes made to the cell
            if (grd.IsCurrentCellDirty && grd.CurrentCell.ColumnIndex == 0)
            {
                //Commit the changes immediately.
                grd.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// On the first design the shared template is copied to the organization's own file, so
        /// edits never change the shared one. Load and Print prefer that own file.
        /// </summary>
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            string stoOffFile = "rptExpressStoOfficial_" + Utility.Ticket.OrganId + ".frx";
            string reportFile = Application.StartupPath + "/Reports/" + stoOffFile;
            if (!File.Exists(reportFile))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/rptExpressStoOfficial.frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(Application.StartupPath + "/Reports/rptExpressStoOfficial.frx", reportFile);
            }
            if (!File.Exists(reportFile))
            {
                MessageBox.Show("无法加载报表文件：" + reportFile);
                return;
            }
            var frm = new FrmCustomDesigner(reportFile);
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Deleting the organization's file makes later template lookups fall back to the shared
        /// template. wareExplainFormat is recomputed only the next time Load runs.
        /// </summary>
        private void btnRecover_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("恢复默认电子面单模板后，之前对该报表所做的修改将丢失.\n确定要恢复吗？"))
            {
                string stoOffFile = "rptExpressStoOfficial_" + Utility.Ticket.OrganId + ".frx";
                string reportFile = Application.StartupPath + "/Reports/" + stoOffFile;
                if (File.Exists(reportFile))
                {
                    File.Delete(reportFile);
                }
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// Draws a 1-based row number, so row index 0 shows "1". It is placed 12 pixels right and 5
        /// pixels down from the row's top-left corner. When the inherited style has no font, the
        /// grid's default cell font is used.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
            {
                string RowNumber = e.RowIndex.ToString();
                int i = 0;
                i = System.Convert.ToInt32(RowNumber) + 1;
                string RowNumber_end = i.ToString();
                e.Graphics.DrawString(RowNumber_end, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }

    }
}
