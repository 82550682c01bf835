/*
 * Shows the selected express messages in a grid, creates electronic waybills for the checked rows
 * through YTOApi, can cancel them, and prints labels through a CustomPrintYTO variant. Rows carry
 * their ExpressMessage in Tag, and edits in the grid are copied back into that message before each
 * request or print. Creation and cancellation run on BackgroundWorker threads; each finished order
 * is reported back to the UI thread, which finds the row by order id, shows the result and records
 * the mail number in TradeStatusManager. Printing is allowed only for order ids held in
 * orderResponses, which successful creation fills and successful cancellation empties, so Create
 * must come before Print.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows.WinForms {
    public partial class DlgPrintYTO : BasicForm {
        /// <summary>
        /// The messages shown by the dialog; BindTrades turns each one into a grid row, and the
        /// row's Tag keeps the same object, so later edits written back by OrderCreate and
        /// btnPrint_Click change these instances.
        /// </summary>
        public List<ExpressMessage> ExpressList {
            get {
                return this.expressList;
            }
            set {
                this.expressList = value;
            }
        }
        /// <summary>
        /// Set to 1 by the progress handlers once any trade has a mail number saved or reset
        /// through TradeStatusManager; it is never incremented, so it reads as a flag rather than a
        /// count.
        /// </summary>
        public int SuccessCount {
            get {
                return sendSareSuccess;
            }
            set {
                sendSareSuccess = value;
            }
        }
        private List<ExpressMessage> expressList = new List<ExpressMessage>();
        /// <summary>
        /// Successful creation responses keyed by order id. Filled in requestWorker_ProgressChanged
        /// and removed in requestCancelWorker_ProgressChanged; btnPrint_Click prints only rows
        /// whose order id is a key here.
        /// </summary>
        private Dictionary<string, YTOOrderResponse> orderResponses = new Dictionary<string, YTOOrderResponse>();
        /// <summary>
        /// Waybill records keyed by order id, built on the UI thread in OrderCreate and then
        /// completed and saved by requestWorker_DoWork on the worker thread; a repeated order id
        /// replaces the earlier record.
        /// </summary>
        private Dictionary<string, WlbWaybillCodeV2> waybillCodeMap = new Dictionary<string, WlbWaybillCodeV2>();
        /// <summary>
        /// Base name of the report template used by the template design and restore buttons;
        /// DlgPrintYTO_Load may switch it according to the configured options.
        /// </summary>
        private string ytoReportFile = "rptExpressYtoOfficial130";
        private string clientId = "K10101010";
        string partnerId = "123456";
        int sendSareSuccess = 0;
        /// <summary>
        /// Parsed option object from UserSetting.YTOELogisticsOption; stays null when that setting
        /// is empty, in which case the goods-list column is left empty and Print falls back to the
        /// plain CustomPrintYTO.
        /// </summary>
        JsonObject ytoOption;
        /// <summary>
        /// QR code images per seller nick, made once per dialog instance and reused for every later
        /// print of the same seller.
        /// </summary>
        private Dictionary<string, byte[]> shopMailQRCodeList = new Dictionary<string, byte[]>();

        /// <summary>
        /// Builds the controls and fills the printer list before Load runs; the grid itself is
        /// filled only in DlgPrintYTO_Load, after the options that BuildListItem needs have been
        /// read.
        /// </summary>
        public DlgPrintYTO(List<ExpressMessage> ds) {
            InitializeComponent();
            InitializeLastSize();
            this.ExpressList = ds;
            this.bindPrinterList();
        }
        /// <summary>
        /// Fills the printer drop-down and picks the selection in three steps: the user's default
        /// printer setting, otherwise the system default from a new PrintDocument, then overridden
        /// by the printer saved under the "E-YTO" key when one was stored by a successful Print.
        /// </summary>
        private void bindPrinterList() {
            string defaultPrinter = UserSetting.DefaultPrinter;
            if(defaultPrinter.Length <= 0) {
                PrintDocument printDoc = new PrintDocument();
                defaultPrinter = printDoc.PrinterSettings.PrinterName;
            }

            this.lstPrinter.Items.Clear();
            try {
                // The combo box index matches the InstalledPrinters index because the list was
                // just cleared and items are added in the same order.
                for(int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++) {
                    string item = PrinterSettings.InstalledPrinters[i];
                    this.lstPrinter.Items.Add(item);
                    if(item.Equals(defaultPrinter)) {
                        this.lstPrinter.SelectedIndex = i;
                    }
                }
                if(UserSetting.ExpressTemplatePrinter.ContainsKey("E-YTO")) {
                    this.SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-YTO"]);
                }
            } catch(Win32Exception ex) {
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }
        /// <summary>
        /// Selects the first entry whose text matches the given name exactly; if none matches, the
        /// current selection is kept.
        /// </summary>
        private void SelectedPrinter(string printer) {
            for(int i = 0; i < lstPrinter.Items.Count; i++) {
                if(lstPrinter.Items[i].ToString().Equals(printer)) {
                    lstPrinter.SelectedIndex = i;
                    break;
                }
            }
        }
        /// <summary>
        /// Hides the template buttons, then reads the stored options JSON to set client and partner
        /// ids, pick the report template and show those buttons again; only after that are rows
        /// built, since BuildListItem reads the options.
        /// </summary>
        private void DlgPrintYTO_Load(object sender, EventArgs e) {
            this.btnTemplate.Visible = false;
            this.btnRecover.Visible = false;
            this.btnPreview.Visible = false;
            if(!string.IsNullOrEmpty(UserSetting.YTOELogisticsOption)) {
                // The object is assigned before parsing, so ytoOption is non-null from here even
                // if a later step in the try block throws.
                ytoOption = new JsonObject();
                try {
                    ytoOption.Import(new JsonTextReader(new StringReader(UserSetting.YTOELogisticsOption)));
                    this.clientId = ytoOption["ClientId"].ToString();
                    this.partnerId = ytoOption["PartnerId"].ToString();
                    // Each flag must be the text "True" or "False" in any case, otherwise
                    // bool.Parse throws and the catch shows the not-configured message; a missing
                    // key fails the same way.
                    if(bool.Parse(ytoOption["Extend180"].ToString())) {
                        this.ytoReportFile = "rptExpressYtoOfficial180";
                        this.btnTemplate.Visible = true;
                        this.btnRecover.Visible = true;
                        this.btnPreview.Visible = true;
                    }
                    // This check runs after the Extend180 one, so when both flags are true the 130
                    // template name is the one kept.
                    if(bool.Parse(ytoOption["Extend130"].ToString())) {
                        this.ytoReportFile = "rptExpressYtoOfficial130";
                        this.btnTemplate.Visible = true;
                        this.btnRecover.Visible = true;
                        this.btnPreview.Visible = true;
                    }
                } catch(Exception) {
                    MessageBox.Show("电子面单尚未配置");
                }
            }
            this.BindTrades();
        }
        /// <summary>
        /// Rebuilds all rows from ExpressList, one per message, with the message stored in the
        /// row's Tag so later handlers can reach and update it.
        /// </summary>
        private void BindTrades() {
            this.grdTrades.Rows.Clear();
            int index = 0;
            foreach(ExpressMessage item in ExpressList) {
                index = grdTrades.Rows.Add(this.BuildListItem(item));
                grdTrades.Rows[index].Tag = item;
            }

            // Checking the header box raises chkHeader1_CheckedChanged, which writes "True" into
            // every row's check cell.
            this.chkHeader1.Checked = true;
            // Mono starts editing the current check box cell with a "True" string read as unchecked: drop that edit.
            this.grdTrades.CancelEdit();
        }
        /// <summary>
        /// Returns the cell values in the exact order of the grid's columns, from the check column
        /// to the seller memo, so the array length and order must follow any change to the column
        /// list. The check cell gets the string "True", which matches the column's TrueValue. The
        /// goods-list cell reads the message field named by the "WareExplain" option, so the option
        /// decides which message field feeds that column.
        /// </summary>
        private object[] BuildListItem(ExpressMessage form) {
            return new object[] {"True",
                                 "等待处理",
                                 form.ExpressCode,
                                 form.OrderId,
                                 this.ytoOption == null ? null : form[this.ytoOption["WareExplain"].ToString()],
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
                                 form.OrderNote
                                 };
        }
        /// <summary>
        /// Uses EditedFormattedValue rather than Value so a check box the user is still editing
        /// counts as it appears on screen. bool.Parse throws if the cell text is anything other
        /// than "True" or "False".
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd) {
            List<DataGridViewRow> rowSel = new List<DataGridViewRow>();
            for(int i = 0; i < grd.Rows.Count; i++) {
                if(bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString())) {
                    rowSel.Add(grd.Rows[i]);
                }
            }
            return rowSel;
        }
        /// <summary>
        /// Copies the editable receiver fields of each checked row back into its ExpressMessage,
        /// builds one YTOOrderRequest per row, stores a matching WlbWaybillCodeV2 record in
        /// waybillCodeMap, and hands the requests to Submit. checkData is expected to have run
        /// first, since empty cells here become null fields.
        /// </summary>
        private void OrderCreate() {
            List<YTOOrderRequest> orders = new List<YTOOrderRequest>();
            List<DataGridViewRow> rowSel = this.GetCheckedRows(this.grdTrades);

            if(rowSel.Count <= 0) {
                MessageBox.Show("请先选择订单");
                return;
            }
            for(int i = 0; i < rowSel.Count; i++) {
                ExpressMessage msg = rowSel[i].Tag as ExpressMessage;
                String orderId = this.GetCellValue(rowSel[i].Cells["colOrderId"]);


                // The edited grid values overwrite the message fields so the request, the waybill
                // record and a later print all use what the user typed.
                msg.ReceiverName = this.GetCellValue(rowSel[i].Cells["colName"]);
                msg.ReceiverProvince = this.GetCellValue(rowSel[i].Cells["colState"]);
                msg.ReceiverCity = this.GetCellValue(rowSel[i].Cells["colCity"]);
                msg.ReceiverTown = this.GetCellValue(rowSel[i].Cells["colDistrict"]);
                msg.ReceiverAddress = this.GetCellValue(rowSel[i].Cells["colAddress"]);
                msg.ReceiverTel = this.GetCellValue(rowSel[i].Cells["colPhone"]);
                msg.ReceiverMobile = this.GetCellValue(rowSel[i].Cells["colMobile"]);
                msg.Weight = this.GetCellValue(rowSel[i].Cells["colWeight"]);

                YTOOrderRequest order = new YTOOrderRequest();
                order.clientID = this.clientId;
                order.tradeNo = orderId;
                // The logistics id is the trade number with an "LP" prefix; for order id 12345 it
                // becomes "LP12345".
                order.txLogisticID = "LP" + order.tradeNo;
                order.orderType = 1;
                order.serviceType = 1;

                order.sender = new YtoMember();
                order.sender.name = msg.SenderName;
                order.sender.postCode = msg.SenderZipcode;
                order.sender.phone = msg.SenderTel;
                order.sender.mobile = msg.SenderMobile;
                order.sender.prov = msg.SenderProvince;
                order.sender.city = msg.SenderCity;
                order.sender.district = msg.SenderTown;
                order.sender.address = msg.SenderAddress;

                order.receiver = new YtoMember();
                order.receiver.name = msg.ReceiverName;
                order.receiver.postCode = msg.ReceiverZipcode;
                order.receiver.phone = msg.ReceiverTel;
                order.receiver.mobile = msg.ReceiverMobile;
                order.receiver.prov = msg.ReceiverProvince;
                order.receiver.city = msg.ReceiverCity;
                order.receiver.district = msg.ReceiverTown;
                order.receiver.address = msg.ReceiverAddress;
                // For seller nicks starting with "JD:" the receiver mobile is always replaced with
                // a fixed string of zeros, and the landline is replaced only when it had a value,
                // so an empty landline stays empty.
                if(msg.SellerNick.StartsWith("JD:")) {
                    if(!string.IsNullOrEmpty(order.receiver.phone)) {
                        order.receiver.phone = "00000000000";
                    }
                    order.receiver.mobile = "00000000000";
                }
                // Every request carries exactly one generic item line, whatever the order's real
                // contents are.
                order.items = new List<YtoItem>();
                YtoItem item = new YtoItem();
                item.itemName = "普通货品";
                order.items.Add(item);

                orders.Add(order);

                // The waybill record is filled now with receiver data and completed with the mail
                // number and transfer centre by the worker once the request succeeds.
                WlbWaybillCodeV2 info = new WlbWaybillCodeV2();
                info.Branch = "圆通直联";
                info.ProductType = "STANDARD_EXPRESS";
                info.SellerNick = msg.SellerNick;
                info.OrderId = orderId;
                info.CP = "YTO";
                info.Province = msg.ReceiverProvince;
                info.City = msg.ReceiverCity;
                info.Town = msg.ReceiverTown;
                info.Address = msg.ReceiverAddress;
                info.Mobile = msg.ReceiverMobile;
                // When no mobile is given, the landline goes into the record's Mobile field
                // instead.
                if(string.IsNullOrEmpty(info.Mobile)) {
                    info.Mobile = msg.ReceiverTel;
                }
                info.Name = msg.ReceiverName;
                // The weight text may carry a "KG" suffix from a previous print; "1.5 KG" becomes
                // "1.5 " after removing the suffix and "1.5" after trimming before it is parsed.
                if(!string.IsNullOrEmpty(msg.Weight)) {
                    info.Weight = Utility.ParseDecimal(msg.Weight.Replace("KG", string.Empty).Trim());
                }
                info.PrintConfig = this.GetCellValue(rowSel[i].Cells["colExplain1"]);
                info.Memo = this.GetCellValue(rowSel[i].Cells["colMemo"]);

                // Keyed by the grid's order id, which is also the request's tradeNo, so the worker
                // can find this record from the response's OrderId.
                this.waybillCodeMap[orderId] = info;
            }
            // Each checked row always adds one request, so with at least one checked row this
            // branch is not taken.
            if(orders.Count <= 0) {
                MessageBox.Show("没有可打印的订单数据");
                return;
            }

            this.Submit(orders);
        }
        /// <summary>
        /// Validates only the checked rows and marks each bad row with ErrorText, which the grid
        /// shows as a warning icon in the row header. Later failing checks overwrite the message of
        /// earlier ones, so a row with several problems shows only the last. Returns true when no
        /// checked row failed.
        /// </summary>
        private bool checkData() {
            bool hasError = false;
            List<DataGridViewRow> rowSel = this.GetCheckedRows(this.grdTrades);
            for(int i = 0; i < rowSel.Count; i++) {
                if(this.IsEmptyCell(rowSel[i].Cells["colOrderId"])) {
                    rowSel[i].ErrorText = "订单编号为空";
                    hasError = true;
                }
                if(this.IsEmptyCell(rowSel[i].Cells["colName"])) {
                    rowSel[i].ErrorText = "收件人为空";
                    hasError = true;
                }
                if(this.IsEmptyCell(rowSel[i].Cells["colState"])) {
                    rowSel[i].ErrorText = "省份/直辖市为空";
                    hasError = true;
                }
                if(this.IsEmptyCell(rowSel[i].Cells["colCity"])) {
                    rowSel[i].ErrorText = "城市为空";
                    hasError = true;
                }
                if(this.IsEmptyCell(rowSel[i].Cells["colAddress"])) {
                    rowSel[i].ErrorText = "街道地址为空";
                    hasError = true;
                }
                // One of landline or mobile is required; when a mobile is present but contains
                // "**" it is taken as a masked number and rejected.
                if(this.IsEmptyCell(rowSel[i].Cells["colPhone"]) && this.IsEmptyCell(rowSel[i].Cells["colMobile"])) {
                    rowSel[i].ErrorText = "电话和手机号需提供一项";
                    hasError = true;
                } else if(!this.IsEmptyCell(rowSel[i].Cells["colMobile"]) && rowSel[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0) {
                    rowSel[i].ErrorText = "手机号不完整";
                    hasError = true;
                }
            }

            return !hasError;
        }
        /// <summary>
        /// A cell counts as empty when its value is null or its text is empty; whitespace-only text
        /// is not empty.
        /// </summary>
        private bool IsEmptyCell(DataGridViewCell cell) {
            return cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString());
        }
        /// <summary>
        /// Returns the cell text, or null for a null value, so callers can tell an unset cell from
        /// an empty string.
        /// </summary>
        private string GetCellValue(DataGridViewCell cell) {
            if(cell.Value == null) {
                return null;
            }
            return cell.Value.ToString();
        }
        BackgroundWorker requestWorker;
        /// <summary>
        /// Starts a new worker for the given requests after asking any previous one to cancel; the
        /// progress bar maximum is the number of orders, because progress is reported as the count
        /// of finished orders.
        /// </summary>
        private void Submit(List<YTOOrderRequest> orders) {
            if(this.requestWorker != null) {
                this.requestWorker.CancelAsync();
            }
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            this.requestWorker = new BackgroundWorker();
            this.requestWorker.WorkerSupportsCancellation = true;
            this.requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            this.requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            this.requestWorker.WorkerReportsProgress = true;
            this.requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);

            this.requestWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs on the worker thread. For each request it posts the order, fills in the transfer
        /// centre when a mail number came back, completes the matching waybill record and reports
        /// the response to the UI thread. Order ids are also sent to YchSDK in batches. The finally
        /// block saves every completed waybill record even when a later request throws; that
        /// exception then reaches requestWorker_RunWorkerCompleted as e.Error.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<YTOOrderRequest> orders = e.Argument as List<YTOOrderRequest>;
            BackgroundWorker worker = sender as BackgroundWorker;
            List<WlbWaybillCodeV2> resultList = new List<WlbWaybillCodeV2>();
            List<string> tids = new List<string>();
            try {
            for(int i = 0; i < orders.Count; i++) {
                YTOOrderResponse response = YTOApi.PostOrder(orders[i], this.clientId, this.partnerId);
                // A response without an order id takes the request's trade number, so
                // requestWorker_ProgressChanged can still match it to a grid row.
                if(response.OrderId == null) {
                    response.OrderId = orders[i].tradeNo;
                }

                // The transfer centre lookup runs only for a successful response that has a mail
                // number; a failed lookup leaves the centre fields as they were.
                if(!response.IsError && !string.IsNullOrEmpty(response.Mailno)) {
                    YTOTransferCenterResponse centerRe = YTOApi.RequestTransferCenter(orders[i].receiver.prov, orders[i].receiver.city, orders[i].receiver.district);
                    if(centerRe != null && !centerRe.IsError) {
                        response.TransferCenterCode = centerRe.TransferCenterCode;
                        response.TransferCenterName = centerRe.TransferCenterName;
                    }

                    // Records are collected only for order ids that OrderCreate put in the map, so
                    // a response whose id does not match any request adds nothing to the saved
                    // list.
                    if(this.waybillCodeMap.ContainsKey(response.OrderId)) {
                        WlbWaybillCodeV2 info = this.waybillCodeMap[response.OrderId];
                        info.WaybillCode = response.Mailno;
                        info.ShortAddress = response.DestSite;
                        info.PackageCenterCode = response.TransferCenterCode;
                        info.PackageCenterName = response.TransferCenterName;

                        resultList.Add(info);
                    }
                }
                // The progress value is the number of orders done so far, i + 1, not a percentage;
                // the response object travels as UserState.
                worker.ReportProgress(i + 1, response);
                
                // Order ids are collected only when an IP address is cached; a response id holding
                // several ids separated by commas adds each one, and every 90 or more collected
                // ids are sent and the list is cleared.
                if(!string.IsNullOrEmpty(AppCache.IpAddress)) {
                    tids.AddRange(response.OrderId.Split(','));
                    if(tids.Count >= 90) {
                        YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "http://customerewms.yto.net.cn/", tids, "圆通");
                        tids.Clear();
                    }
                }
            }
            // Sends whatever ids remain after the last full batch.
            YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "http://customerewms.yto.net.cn/", tids, "圆通");
            } finally {
            // Saving and logging happen once for the whole run, and only when at least one waybill
            // was completed.
            if(resultList.Count > 0) {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(resultList);
                Utility.ReportUserLog("14", "非菜鸟面单", "1436", "圆通直联", "生成圆通电子面单(" + resultList.Count + "单)");
            }
            }
            e.Result = true;
        }
        /// <summary>
        /// Runs on the UI thread for each finished order: shows the result in the matching row,
        /// keeps successful responses for printing, and stores the mail number against the trade
        /// ids in TradeStatusManager. Rows are found by order id, so a response whose id matches no
        /// row changes nothing but the progress bar.
        /// </summary>
        private void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            YTOOrderResponse response = e.UserState as YTOOrderResponse;
            DataGridViewRow row = this.FindRow(response.OrderId);
            if(row != null) {
                if(response.IsError) {
                    row.Cells["colResult"].Value = response.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                } else {
                    row.Cells["colResult"].Value = "下单成功";
                    row.Cells["colMainNo"].Value = response.Mailno;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;

                    // This entry is what later allows btnPrint_Click to print this row.
                    orderResponses[response.OrderId] = response;
                }
                // The mail number is recorded even when the response is marked as an error, as
                // long as one came back.
                if(!string.IsNullOrEmpty(response.Mailno)) {
                    row.Cells["colMainNo"].Value = response.Mailno;
                    if(row.Tag != null) {
                        ExpressMessage msg = row.Tag as ExpressMessage;
                        msg.ExpressCode = response.Mailno;
                        if(msg.Trade != null) {
                            if(!string.IsNullOrEmpty(msg.Trade.BuyerMemo)) {
                                // BuyerMemo is read as comma-separated trade ids. When it is
                                // present, each id gets the mail number; otherwise only the
                                // trade's own Tid does. Empty parts are skipped; long.Parse
                                // throws on a non-numeric part.
                                string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach(string tidStr in tids) {
                                    long tid = long.Parse(tidStr);
                                    if(TradeStatusManager.FindTrade(tid) <= 0) {
                                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(tid, "YTO", response.Mailno);

                                    if(Utility.IsTBTrade(msg.Trade.SellerNick)) {
                                        Main.PushTBTradeTraceToQueue(tid.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }

                                    // Set inside the loop, so it becomes 1 only when BuyerMemo has
                                    // at least one non-empty id.
                                    SuccessCount = 1;
                                }
                            } else {
                                if(TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0) {
                                    TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, "YTO", response.Mailno);

                                if(Utility.IsTBTrade(msg.Trade.SellerNick)) {
                                    Main.PushTBTradeTraceToQueue(msg.Trade.Tid.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                }
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }

            // The text shows how many orders are finished, using the same count as the bar
            // position.
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " 个...");
        }
        private YundaOrder FindOrder(List<YundaOrder> orders, string orderId) {
            foreach(YundaOrder order in orders) {
                if(order.order_serial_no.Equals(orderId)) {
                    return order;
                }
            }
            return null;
        }
        /// <summary>
        /// Ignores completion after the dialog has been closed; otherwise it removes the progress
        /// bar and reports an exception thrown by the worker.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if(this.IsDisposed) {
                return;
            }
            Utility.CancelProgressBar(this);
            if(e.Error != null) {
                MessageBox.Show("下单出错：" + e.Error.Message);
            }
        }

        /// <summary>
        /// Linear search for the first row whose order id text equals the given value; returns null
        /// when none matches, and throws if orderNo itself is null.
        /// </summary>
        private DataGridViewRow FindRow(string orderNo) {
            for(int i = 0; i < grdTrades.Rows.Count; i++) {
                if(grdTrades.Rows[i].Cells["colOrderId"].Value != null && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString())) {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Runs validation first and only submits orders when every checked row passes.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e) {
            if(this.checkData()) {
                this.OrderCreate();
            } else {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }
        BackgroundWorker requestCancelWorker;
        /// <summary>
        /// Collects an order id and mail number pair for every checked row that has both values,
        /// asks the user to confirm the count, and hands the pairs to Cancel. A row shows mail
        /// number "0" after a cancel, which is a non-null value and so is included again.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e) {
            List<DataGridViewRow> rowSel = this.GetCheckedRows(this.grdTrades);

            if(rowSel.Count <= 0) {
                MessageBox.Show("请先选择订单");
                return;
            }

            List<string[]> orders = new List<string[]>();
            for(int i = 0; i < rowSel.Count; i++) {
                if(rowSel[i].Cells["colOrderId"].Value != null && rowSel[i].Cells["colMainNo"].Value != null) {
                    orders.Add(new string[] { rowSel[i].Cells["colOrderId"].Value.ToString(), rowSel[i].Cells["colMainNo"].Value.ToString() });
                }
            }

            if(orders.Count > 0) {
                if(Utility.ShowConfirmDialog("确定取消这" + orders.Count + "个电子面单吗？")) {
                    this.Cancel(orders);
                }
            } else {
                MessageBox.Show("没有可取消的订单");
            }
        }
        /// <summary>
        /// Starts a new cancel worker after asking any previous one to cancel, with a progress bar
        /// sized to the number of pairs.
        /// </summary>
        private void Cancel(List<string[]> orders) {
            if(this.requestCancelWorker != null) {
                this.requestCancelWorker.CancelAsync();
            }
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            this.requestCancelWorker = new BackgroundWorker();
            this.requestCancelWorker.WorkerSupportsCancellation = true;
            this.requestCancelWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
            this.requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
            this.requestCancelWorker.WorkerReportsProgress = true;
            this.requestCancelWorker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);

            this.requestCancelWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs on the worker thread: sends one cancel request per pair, keeps the mail numbers
        /// that were cancelled without error and reports each response. The collected mail numbers
        /// are marked as cancelled in one call at the end.
        /// </summary>
        private void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e) {
            List<string[]> orders = e.Argument as List<string[]>;
            BackgroundWorker worker = sender as BackgroundWorker;
            List<string> cancelMailNos = new List<string>();
            for(int i = 0; i < orders.Count; i++) {
                YTOOrderResponse response = YTOApi.CancelOrder(orders[i][0], orders[i][1], this.clientId, this.partnerId);
                if(response.OrderId == null) {
                    response.OrderId = orders[i][0];
                }
                // Only mail numbers whose cancel succeeded are marked as cancelled in the waybill
                // store.
                if(!response.IsError) {
                    cancelMailNos.Add(orders[i][1]);
                }
                worker.ReportProgress(i + 1, response);
            }

            if(cancelMailNos.Count > 0) {
                WlbWaybillCodeV2Manager.UpdateCanceled("YTO", cancelMailNos);
            }

            e.Result = true;
        }
        /// <summary>
        /// Runs on the UI thread for each cancel result; a success clears the row's mail number to
        /// "0" and removes the saved creation response, so the row cannot be printed until a new
        /// waybill is created.
        /// </summary>
        private void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            YTOOrderResponse response = e.UserState as YTOOrderResponse;
            DataGridViewRow row = this.FindRow(response.OrderId);
            if(row != null) {
                if(response.IsError) {
                    row.Cells["colResult"].Value = response.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                } else {
                    row.Cells["colResult"].Value = "取消成功";
                    row.Cells["colMainNo"].Value = "0";
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;

                    // Removing this entry is what blocks btnPrint_Click for this order.
                    orderResponses.Remove(response.OrderId);
                }
                if(!string.IsNullOrEmpty(response.Mailno)) {
                    row.Cells["colMainNo"].Value = "0";
                    if(row.Tag != null) {
                        ExpressMessage msg = row.Tag as ExpressMessage;
                        // When the response carries a mail number, the message and the trade
                        // records get "0" as their express code, the same value that is written
                        // into the grid.
                        msg.ExpressCode = "0";
                        if(msg.Trade != null) {
                            if(!string.IsNullOrEmpty(msg.Trade.BuyerMemo)) {
                                string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach(string tidStr in tids) {
                                    long tid = long.Parse(tidStr);
                                    if(TradeStatusManager.FindTrade(tid) <= 0) {
                                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(tid, "YTO", "0");
                                    SuccessCount = 1;
                                }
                            } else {
                                if(TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0) {
                                    TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, "YTO", "0");
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }

            // Updates the bar with the count of cancels finished so far.
            Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单，已完成 " + e.ProgressPercentage + " 个...");
        }
        /// <summary>
        /// Removes the progress bar unless the dialog is already disposed; exceptions from the
        /// cancel worker are not shown.
        /// </summary>
        private void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if(this.IsDisposed) {
                return;
            }
            Utility.CancelProgressBar(this);
        }

        /// <summary>
        /// Also serves the preview button: btnPreview_Click calls this with btnPreview as sender,
        /// which Print receives as the preview flag. For each checked row whose order id has a
        /// saved creation response, the grid values and response data are copied into the row's
        /// message, extra label data is attached, and the message is added to the print list; rows
        /// without a response are marked in red instead.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) {
            List<DataGridViewRow> rowSel = this.GetCheckedRows(this.grdTrades);

            if(rowSel.Count <= 0) {
                MessageBox.Show("请先选择订单");
                return;
            }
            List<string> orderNos = new List<string>();
            // Rows without an order id are skipped and get no result message.
            for(int i = 0; i < rowSel.Count; i++) {
                if(rowSel[i].Cells["colOrderId"].Value != null) {
                    orderNos.Add(rowSel[i].Cells["colOrderId"].Value.ToString());
                }
            }
            if(orderNos.Count > 0) {
                List<ExpressMessage> ds = new List<ExpressMessage>();
                int index = 1;
                foreach(string orderId in orderNos) {
                    // Only orders created successfully in this dialog, and not cancelled since,
                    // can be printed.
                    if(this.orderResponses.ContainsKey(orderId)) {
                        YTOOrderResponse response = this.orderResponses[orderId];
                        DataGridViewRow row = this.FindRow(orderId);
                        if(row != null) {
                            ExpressMessage msg = row.Tag as ExpressMessage;
                            msg.OrderId = this.GetCellValue(row.Cells["colOrderId"]);
                            msg.ExpressCode = this.GetCellValue(row.Cells["colMainNo"]);
                            msg[this.ytoOption["WareExplain"].ToString()] = this.GetCellValue(row.Cells["colExplain1"]);
                            msg.OrderNum = this.GetCellValue(row.Cells["colNum"]);
                            // A positive weight gets a "KG" suffix, for example "2" becomes "2KG";
                            // zero, blank or unparsable text leaves the weight empty. OrderCreate
                            // strips this suffix again before parsing.
                            double weight = Utility.ParseDouble(this.GetCellValue(row.Cells["colWeight"]));
                            if(weight > 0) {
                                msg.Weight = this.GetCellValue(row.Cells["colWeight"]) + "KG";
                            } else {
                                msg.Weight = string.Empty;
                            }
                            msg.ReceiverName = this.GetCellValue(row.Cells["colName"]);

                            msg.ReceiverTel = this.GetCellValue(row.Cells["colPhone"]);
                            msg.ReceiverMobile = this.GetCellValue(row.Cells["colMobile"]);
                            // When no mobile is given the landline is printed in the mobile field.
                            if(string.IsNullOrEmpty(msg.ReceiverMobile)) {
                                msg.ReceiverMobile = msg.ReceiverTel;
                            }
                            msg.ReceiverProvince = this.GetCellValue(row.Cells["colState"]);
                            msg.ReceiverCity = this.GetCellValue(row.Cells["colCity"]);
                            msg.ReceiverTown = this.GetCellValue(row.Cells["colDistrict"]);
                            msg.ReceiverAddress = this.GetCellValue(row.Cells["colAddress"]);
                            msg.ReceiverZipcode = this.GetCellValue(row.Cells["colZipcode"]);
                            // Both address strings join their parts with single spaces, so an
                            // empty district still leaves its spaces in place.
                            msg.ReceiverForepartAdd = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown;
                            msg.ReceiverFullAddress = msg.ReceiverProvince + " " + msg.ReceiverCity + " " + msg.ReceiverTown + " " + msg.ReceiverAddress;

                            // The site name from the city and district is a fallback; a
                            // destination site returned with the waybill replaces it.
                            msg.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(msg.ReceiverCity, msg.ReceiverTown);
                            msg.BuyerMessage = this.GetCellValue(row.Cells["colBuyerMessage"]);
                            msg.OrderNote = this.GetCellValue(row.Cells["colMemo"]);
                            if(!string.IsNullOrEmpty(response.DestSite)) {
                                msg.ReceiverSite = response.DestSite;
                            }
                            msg.PackageCenterCode = response.TransferCenterCode;
                            msg.PackageCenterName = response.TransferCenterName;

                            bool hotBehaviors = false;
                            bool shopSupporter = false;
                            bool shopSupporterCode = false;
                            if(this.ytoOption != null) {
                                if(this.ytoOption.Contains("Extend")) {
                                    hotBehaviors = bool.Parse(this.ytoOption["Extend"].ToString());
                                }
                                if(this.ytoOption.Contains("Extend180")) {
                                    shopSupporter = bool.Parse(this.ytoOption["Extend180"].ToString());
                                }
                                if(this.ytoOption.Contains("Extend130")) {
                                    shopSupporterCode = bool.Parse(this.ytoOption["Extend130"].ToString());
                                }
                            }
                            // A QR code for the seller's web site is added only when one of the
                            // two template options is on and the seller has a non-blank web site.
                            if(shopSupporter || shopSupporterCode) {
                                ShopMail shopMail = AppCache.GetShopMail(msg.SellerNick);
                                if(shopMail != null && !string.IsNullOrEmpty(shopMail.Website.Trim())) {
                                    if(this.shopMailQRCodeList.ContainsKey(msg.SellerNick)) {
                                        msg.ShopQRCode = this.shopMailQRCodeList[msg.SellerNick];
                                    } else {
                                        this.shopMailQRCodeList[msg.SellerNick] = Utility.GetQrCodeBytes(shopMail.Website.Trim());
                                        msg.ShopQRCode = this.shopMailQRCodeList[msg.SellerNick];
                                    }
                                }
                            }
                            // Builds the goods list from the trade's sub-orders, skipping those
                            // closed by the platform, closed without logistics, or with a
                            // successful refund.
                            if(msg.Trade != null && msg.Trade.Orders != null) {
                                List<TakelistItem> tis = new List<TakelistItem>();
                                foreach(Order order in msg.Trade.Orders) {
                                    if("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status)) continue;
                                    if("TRADE_CLOSED".Equals(order.Status) && !FrmImportTaobaoOrder.HasLogistics(order)) continue;
                                    if("SUCCESS".Equals(order.RefundStatus)) continue;
                                    TakelistItem ti = new TakelistItem();
                                    ti.Code = order.OuterIid;
                                    ti.SkuName = TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(msg.Trade.Type));
                                    ti.SkuCode = order.OuterSkuId;
                                    ti.Num = order.Num;
                                    // The goods name comes from the snapshot first, then a product
                                    // found by item id or outer id, then a product found by SKU
                                    // code, and finally the order title.
                                    string name = order.Snapshot;
                                    if(string.IsNullOrEmpty(name)) {
                                        Product product = FrmImportTaobaoOrder.GetProductByTaobaoIdOrOuterId(order.NumIid, order.OuterIid);
                                        if(product != null) {
                                            name = product.Name;
                                        } else {
                                            product = AppCache.GetProductBySkuCode(order.OuterSkuId);
                                            if(product != null) {
                                                name = product.Name;
                                            } else {
                                                name = order.Title;
                                            }
                                        }
                                    }
                                    ti.Name = name;
                                    tis.Add(ti);
                                }
                                msg.ExtendData = tis;
                            }

                            // Page numbers count only the messages actually added, starting at 1,
                            // so skipped rows leave no gaps.
                            msg.PageNo = index.ToString();
                            index++;
                            ds.Add(msg);
                        }
                    } else {
                        // A checked row whose order has no saved response is marked in red in the
                        // result column and left out of the print list.
                        DataGridViewRow row = this.FindRow(orderId);
                        if(row != null) {
                            row.Cells["colResult"].Value = "请生成面单后再打印";
                            row.Cells["colResult"].Style.ForeColor = Color.Red;
                        }
                    }
                }
                if(ds.Count <= 0) {
                    MessageBox.Show("打印失败，无有效订单");
                    return;
                }
                // Comparing sender with the preview button turns this into a preview when the call
                // came from btnPreview_Click.
                this.Print(ds, sender == this.btnPreview);
            } else {
                MessageBox.Show("没有可打印的订单");
            }
        }
        /// <summary>
        /// Starts at DateTime.MinValue, so the first multi-label print never asks for confirmation.
        /// </summary>
        private DateTime lastPrintAllTime = DateTime.MinValue;
        /// <summary>
        /// Requires a selected printer, optionally confirms a repeat print, picks the printing form
        /// from the options and prints. Only when printing reports success does it save the chosen
        /// printer, mark the waybills and trades as printed and queue notifications per seller.
        /// </summary>
        private void Print(List<ExpressMessage> ds, bool preview) {
            if(this.lstPrinter.SelectedIndex < 0) {
                Utility.ShowToolTip(this.lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }
            // The repeat check applies only to real prints of more than one label and only when
            // the user setting asks for it.
            if(!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint) {
                TimeSpan ts = DateTime.Now - this.lastPrintAllTime;
                // Asks when the last successful print was under 5 hours ago; 9.2 minutes shows as
                // 10 because the minutes are rounded up, and declining stops the print.
                if(ts.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(ts.TotalMinutes) + "分钟前已点过打印，是否再次打印？")) {
                    return;
                }
            }

            bool hotBehaviors = false;
            bool shopSupporter = false;
            bool shopSupporterCode = false;
            if(this.ytoOption != null) {
                if(this.ytoOption.Contains("Extend")) {
                    hotBehaviors = bool.Parse(this.ytoOption["Extend"].ToString());
                }
                if(this.ytoOption.Contains("Extend180")) {
                    shopSupporter = bool.Parse(this.ytoOption["Extend180"].ToString());
                }
                if(this.ytoOption.Contains("Extend130")) {
                    shopSupporterCode = bool.Parse(this.ytoOption["Extend130"].ToString());
                }
            }
            // The options are checked in the order Extend, Extend180, Extend130, so the first true
            // one picks the form; only the 180 and 130 forms receive the preview flag.
            CustomPrintYTO frm;
            if(hotBehaviors) {
                frm = new CustomPrintYTOExtend(ds);
            } else if(shopSupporter) {
                frm = new CustomPrintYTOExtend180(ds);
                frm.Preview = preview;
            } else if(shopSupporterCode) {
                frm = new CustomPrintYTOExtend130(ds);
                frm.Preview = preview;
            } else {
                frm = new CustomPrintYTO(ds);
            }
            // Everything after this runs only when the print form reports success.
            bool done = frm.Print(this.lstPrinter.SelectedItem.ToString());
            if(done) {
                this.lastPrintAllTime = DateTime.Now;

                // Saving the printer under "E-YTO" is what bindPrinterList reads back to preselect
                // it next time.
                UserSetting.ExpressTemplatePrinter["E-YTO"] = this.lstPrinter.SelectedItem.ToString();
                UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

                WSHelper.UserSetting.LastPrintEPlatform = "OTHER:YTO";
                WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

                // Collects the printed mail numbers and marks each trade, plus every other id
                // listed in BuyerMemo, as printed.
                List<string> ws = new List<string>();
                foreach(ExpressMessage ms in ds) {
                    ws.Add(ms.ExpressCode);
                    if(ms.Trade != null && ms.Trade.Tid > 0) {
                        SetPrintedStatus(ms.Trade.Tid, ms);
                        if(ms.Trade.BuyerMemo != null && ms.Trade.BuyerMemo.Length > 0) {
                            string[] buyerTids = ms.Trade.BuyerMemo.Split(',');
                            foreach(string buyerTid in buyerTids) {
                                // Empty parts from consecutive commas are skipped and the trade's
                                // own id is not marked twice; a non-numeric part makes long.Parse
                                // throw.
                                if(buyerTid.Length > 0 && long.Parse(buyerTid) != ms.Trade.Tid) {
                                    SetPrintedStatus(long.Parse(buyerTid), ms);
                                }
                            }
                        }
                    }
                }
                if(ws.Count > 0) {
                    WlbWaybillCodeV2Manager.UpdatePrinted("YTO", ws, 1);
                }

                // Groups trade ids by seller nick, using the BuyerMemo ids when present and
                // otherwise the trade id. Nicks containing a colon after the first character are
                // left out, while a nick starting with a colon is still included.
                Dictionary<string, List<long>> notifyTidList = new Dictionary<string, List<long>>();
                foreach(ExpressMessage ms in ds) {
                    Trade trade = ms.Trade;
                    if(trade != null && !string.IsNullOrEmpty(trade.SellerNick) && trade.SellerNick.IndexOf(":") <= 0) {
                        if(!notifyTidList.ContainsKey(trade.SellerNick)) {
                            notifyTidList[trade.SellerNick] = new List<long>();
                        }
                        if(ms.Trade.BuyerMemo != null && ms.Trade.BuyerMemo.Length > 0) {
                            string[] buyerTids = ms.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach(string buyerTid in buyerTids) {
                                notifyTidList[trade.SellerNick].Add(long.Parse(buyerTid));
                            }
                        } else {
                            notifyTidList[trade.SellerNick].Add(trade.Tid);
                        }
                    }
                }
                // Sends one notification per seller with its ids joined by semicolons; ids 11 and
                // 12 become "11;12".
                foreach(string nick in notifyTidList.Keys) {
                    StringBuilder sb = new StringBuilder();
                    foreach(long tid in notifyTidList[nick]) {
                        if(sb.Length > 0) {
                            sb.Append(";");
                        }
                        sb.Append(tid);
                    }
                    if(sb.Length > 0) {
                        Main.PushTBTradeTraceToQueue(sb.ToString(), nick, "QIMEN_CP_NOTIFY");
                    }
                }
            }
        }
        /// <summary>
        /// Creates the local trade record from the message's trade when the id is not yet known,
        /// then flags it as printed; msg.Trade must be non-null.
        /// </summary>
        private static void SetPrintedStatus(long tradeId, ExpressMessage msg) {
            if(TradeStatusManager.FindTrade(tradeId) <= 0) {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
            }
            TradeStatusManager.SetPrintedExpress(tradeId, true);
        }

        /// <summary>
        /// Writes "True" or "False" text into every row's check cell, matching the column's
        /// TrueValue and FalseValue, whether or not the row is visible.
        /// </summary>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e) {
            System.Windows.Forms.CheckBox chk = sender as System.Windows.Forms.CheckBox;
            for(int i = 0; i < grdTrades.Rows.Count; i++) {
                grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
            }
        }

        private void btnBack_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Column index 4 is the goods-list column, which is read-only in the grid, so it is edited
        /// through a dialog instead; the index is the column's position in the column collection,
        /// so reordering columns on screen does not change it. The new text is kept only when the
        /// dialog returns OK.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e) {
            if(e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.ColumnIndex == 4) {
                DlgWareExplainText frm = new DlgWareExplainText();
                frm.Title = "商品清单";
                frm.Content = this.GetCellValue(this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                if(frm.ShowDialog(this).Equals(DialogResult.OK)) {
                    this.grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = frm.Content;
                }
            }
        }
        /// <summary>
        /// Commits check box edits at once so Value, not only the edited value, changes as soon as
        /// a box is clicked; other columns keep normal editing.
        /// </summary>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
            DataGridView grd = sender as DataGridView;
            if(grd.IsCurrentCellDirty) {
                if(grd.CurrentCell.ColumnIndex == 0) {
                    grd.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Opens the designer on a copy of the template for the current organization, named after
        /// the report file plus the organization id, making that copy from the default template on
        /// first use.
        /// </summary>
        private void btnTemplate_Click(object sender, EventArgs e) {
            string expressTemplatePath = Application.StartupPath + "/Reports/" + this.ytoReportFile + "_" + Utility.Ticket.OrganId + ".frx";
            if(!File.Exists(expressTemplatePath)) {
                if(!File.Exists(Application.StartupPath + "/Reports/" + this.ytoReportFile + ".frx")) {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                // File.Copy throws if the target was created in the meantime; here it only runs
                // when the target did not exist a moment before.
                File.Copy(Application.StartupPath + "/Reports/" + this.ytoReportFile + ".frx", expressTemplatePath);
            }

            if(!File.Exists(expressTemplatePath)) {
                MessageBox.Show("无法加载报表文件：" + expressTemplatePath);
                return;
            }

            FrmCustomDesigner frm = new FrmCustomDesigner(expressTemplatePath);
            frm.ShowDialog(this);
        }

        /// <summary>
        /// After confirmation, deletes the organization's copy of the template, so the next
        /// template design starts again from a fresh copy of the default.
        /// </summary>
        private void btnRecover_Click(object sender, EventArgs e) {
            if(Utility.ShowConfirmDialog("恢复默认电子面单模板后，之前对该报表所做的修改将丢失.\n确定要恢复吗？")) {
                string expressTemplatePath = Application.StartupPath + "/Reports/" + this.ytoReportFile + "_" + Utility.Ticket.OrganId + ".frx";
                if(File.Exists(expressTemplatePath)) {
                    File.Delete(expressTemplatePath);
                }
                MessageBox.Show("恢复成功！");
            }
        }

        /// <summary>
        /// Preview shares the print path; passing btnPreview as sender is how btnPrint_Click knows
        /// to preview.
        /// </summary>
        private void btnPreview_Click(object sender, EventArgs e) {
            this.btnPrint_Click(this.btnPreview, e);
        }

        /// <summary>
        /// Draws a 1-based row number in the row header for each painted row; row index 0 shows
        /// "1".
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e) {
            using(SolidBrush v_SolidBrush = new SolidBrush(Color.Black)) {
                String rowIndexText = e.RowIndex.ToString();
                int rowNumber = 0;
                rowNumber = System.Convert.ToInt32(rowIndexText) + 1;
                string rowNumberText = rowNumber.ToString();
                // The text is offset 12 pixels right and 5 down from the row's top-left corner, in
                // the row's font or the grid default when the row has none.
                e.Graphics.DrawString(rowNumberText, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, v_SolidBrush, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }
    }
}
