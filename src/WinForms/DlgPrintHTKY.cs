/*
 * Builds waybills for a batch of shipping messages through the HTKY e-bill client, lets the user
 * cancel them and prints them through a FastReport template. The constructor takes the
 * ExpressMessage list, and each grid row keeps its message in Tag. Load reads the saved account
 * option, picks the report height and the goods-list field, and fills the grid. Create checks the
 * rows, copies cell edits back into the messages, and runs one request per order on a
 * BackgroundWorker; its progress handler writes waybill numbers and trade status on the UI thread.
 * Printing is allowed only for orders whose create response is held in orderResponses, and a
 * cancel removes the order from that map. After a real print, the code saves the chosen printer
 * and the printed flags, and queues trade notices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Printing;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using System.IO;

using EbillSdk.BizData.Request;
using Jayrock.Json;
using EbillSdk.Request;
using EbillSdk.Client;
using EbillSdk.Response;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintHTKY : BasicForm
    {
        /// <summary>
        /// Backing store for ExpressList; each row's Tag points to one of these same message
        /// objects.
        /// </summary>
        private List<ExpressMessage> expressList = new List<ExpressMessage>();
        /// <summary>
        /// Maps an order ID to the last successful create response for it. Print only takes orders
        /// found here, and a successful cancel removes the entry, so an order has to be created
        /// again before it can be printed.
        /// </summary>
        private Dictionary<String, HTKYApi.HTKYOrderResponse> orderResponses = new Dictionary<string, HTKYApi.HTKYOrderResponse>();
        /// <summary>
        /// Maps an order ID to the waybill record built in OrderCreate. The create worker fills in
        /// the returned fields and saves the record. If two checked rows share an order ID, the
        /// later row overwrites the earlier one.
        /// </summary>
        private Dictionary<String, WlbWaybillCodeV2> waybillCodeMap = new Dictionary<string, WlbWaybillCodeV2>();
        /// <summary>
        /// Key of the ExpressMessage field that holds the goods-list text. It starts as the
        /// automatic format, and ParseExplainFormat may switch it to whichever variant the report
        /// template uses.
        /// </summary>
        private String wareExplainFormat = "OrderWareExplain";
        /// <summary>
        /// InitializeComponent has to run first, because ExpressList and bindPrinterList work on
        /// controls it creates. The grid itself is filled later, in Load.
        /// </summary>
        public DlgPrintHTKY(List<ExpressMessage> ds)
        {
            InitializeComponent();
            InitializeLastSize();
            ExpressList = ds;
            bindPrinterList();
        }

        public List<ExpressMessage> ExpressList
        {
            get { return expressList; }
            set { expressList = value; }
        }

        /// <summary>
        /// Set to 1 by the progress handlers whenever a trade record gets a waybill number or has
        /// it cleared. It marks that something changed; it is not a running total.
        /// </summary>
        private int sendSareSuccess = 0;
        public int SuccessCount
        {
            get { return sendSareSuccess; }
            set { sendSareSuccess = value; }
        }

        /// <summary>
        /// Fills the printer combo box and selects a printer. The user's default printer comes
        /// first, then a printer saved for the "E-HTKY" key overrides it if that printer is still
        /// installed.
        /// </summary>
        private void bindPrinterList()
        {
            String defaultPrinter = UserSetting.DefaultPrinter;
            // An empty setting falls back to the system default printer, which a new PrintDocument
            // reports through its PrinterSettings.
            if (defaultPrinter.Length <= 0)
            {
                PrintDocument doc = new PrintDocument();
                defaultPrinter = doc.PrinterSettings.PrinterName;
            }

            lstPrinter.Items.Clear();
            try
            {
                // Items are added in installed order, so index i in the combo box matches index i
                // in InstalledPrinters.
                for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
                {
                    String printerName = PrinterSettings.InstalledPrinters[i];
                    lstPrinter.Items.Add(printerName);

                    if (printerName.Equals(defaultPrinter))
                    {
                        lstPrinter.SelectedIndex = i;
                    }
                }

                // UpdatePrintStatus writes this key after every real print, so the last printer
                // used for this dialog wins over the general default.
                if (UserSetting.ExpressTemplatePrinter.ContainsKey("E-HTKY"))
                {
                    SelectedPrinter(UserSetting.ExpressTemplatePrinter["E-HTKY"]);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Listing the printers can throw Win32Exception when none are available. The error
                // is logged and shown, and the combo box is left empty or partly filled.
                Utility.WriteLine(ex.ToString());
                MessageBox.Show("没有可用打印机：" + ex.Message);
            }
        }

        /// <summary>
        /// Selects the first combo box item whose text equals the name given. If no item matches,
        /// the current selection stays as it is.
        /// </summary>
        private void SelectedPrinter(String printer)
        {
            foreach (object obj in lstPrinter.Items)
            {
                if (obj.ToString().Equals(printer))
                {
                    lstPrinter.SelectedItem = obj;
                    return;
                }
            }
        }

        /// <summary>
        /// Parsed account option. Only ParternId, Password and the optional Height entry are read
        /// from it.
        /// </summary>
        private JsonObject htkyOption;
        private String parternId;
        private String password;
        /// <summary>
        /// One client shared by the create and cancel workers. Both call it from background
        /// threads.
        /// </summary>
        private IEbillClient htkyClient;

        /// <summary>
        /// The order matters here: reportHeight must be set from the option before
        /// GetDefaultReportName builds the template path, and the template must be parsed before
        /// BindTrades reads wareExplainFormat.
        /// </summary>
        private void DlgPrintHTKY_Load(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(UserSetting.HTKYELogisticsOption))
            {
                htkyOption = new JsonObject();
                try
                {
                    // Any parse error or missing key lands in the catch below. The credentials may
                    // then stay null, which the check after this block catches.
                    htkyOption.Import(new JsonTextReader(new StringReader(UserSetting.HTKYELogisticsOption)));
                    parternId = htkyOption["ParternId"].ToString();
                    password = htkyOption["Password"].ToString();
                    htkyClient = HTKYApi.GetClient(parternId, password);

                    // A Height of "170" gives 170 and any other value gives 180. If the entry is
                    // missing, the height is 170.
                    if (htkyOption.Contains("Height"))
                    {
                        if ("170".Equals(htkyOption["Height"].ToString()))
                        {
                            reportHeight = 170;
                        }
                        else
                        {
                            reportHeight = 180;
                        }
                    }
                    else
                    {
                        reportHeight = 170;
                    }
                }
                catch (Exception) { MessageBox.Show("电子面单尚未配置"); }
            }

            // Without credentials the dialog sets DialogResult to Cancel, which closes a form
            // shown modally, and the grid is never bound.
            if (string.IsNullOrEmpty(parternId) || string.IsNullOrEmpty(password))
            {
                MessageBox.Show("电子面单尚未配置");
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // The template for this organization is "<report name>_<OrganId>.frx" under Reports.
            // If it is missing, the shared "<report name>.frx" is used. If neither exists,
            // wareExplainFormat keeps its default.
            String templateFile = GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";
            String templatePath = Application.StartupPath + "/Reports/" + templateFile;
            if (File.Exists(templatePath))
            {
                ParseExplainFormat(templatePath);
            }
            else
            {
                templatePath = Application.StartupPath + "/Reports/" + GetDefaultReportName() + ".frx";
                if (File.Exists(templatePath))
                {
                    ParseExplainFormat(templatePath);
                }
            }
            BindTrades();
        }

        /// <summary>
        /// Finds which goods-list field the template prints. For example, a template that contains
        /// "[快递单.物件说明(编码+数量)]" sets wareExplainFormat to "OrderWareExplain3". The formats are
        /// checked one at a time, and the loop stops at the first caption found in the text.
        /// </summary>
        private void ParseExplainFormat(string reportFile)
        {
            Dictionary<String, String> formatMap = new Dictionary<string, string>();
            formatMap["OrderWareExplain"] = "物件说明(自动)";
            formatMap["OrderWareExplain1"] = "物件说明(编码+规格+数量)";
            formatMap["OrderWareExplain2"] = "物件说明(名称+规格+数量)";
            formatMap["OrderWareExplain3"] = "物件说明(编码+数量)";
            formatMap["OrderWareExplain4"] = "物件说明(规格+数量)";
            formatMap["OrderWareExplain5"] = "物件说明(名称+数量)";
            formatMap["OrderWareExplain6"] = "物件说明(编码+SKU本地名+数量)";
            formatMap["OrderWareExplain7"] = "物件说明(编码+规格+数量+货架)";
            formatMap["OrderWareExplain8"] = "物件说明(名称+SKU本地名+数量)";
            formatMap["OrderWareExplain9"] = "物件说明(编码+数量+货架)";
            // If the file text is empty, nothing is matched and the current format stays.
            String text = Utility.ReadTextFile(reportFile);
            if (!String.IsNullOrEmpty(text))
            {
                foreach (String key in formatMap.Keys)
                {
                    if (text.IndexOf("[快递单." + formatMap[key] + "]") > 0)
                    {
                        wareExplainFormat = key;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only 170 maps to the base name; any other height maps to the 180 variant. Load, Print,
        /// btnTemplate_Click and btnRecover_Click all build their paths from this name.
        /// </summary>
        private String GetDefaultReportName()
        {
            if (reportHeight == 170)
            {
                return "rptExpressHtkyOfficial";
            }
            else
            {
                return "rptExpressHtkyOfficial180";
            }
        }

        /// <summary>
        /// Rebuilds the grid with one row per message and stores the message in the row's Tag.
        /// Later steps read and write the message through that Tag.
        /// </summary>
        private void BindTrades()
        {
            grdTrades.Rows.Clear();

            foreach (ExpressMessage form in ExpressList)
            {
                Int32 index = grdTrades.Rows.Add(BuildListItem(form));
                grdTrades.Rows[index].Tag = form;
            }

            // Ticking the header box fires chkHeader1_CheckedChanged, which writes "True" into the
            // check box column of every row.
            chkHeader1.Checked = true;
            grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
        }

        /// <summary>
        /// Values must follow the designer's column order: check box, result, waybill number, order
        /// ID, goods list, quantity, weight, receiver, phone, mobile, province, city, district,
        /// address, zip code, buyer message, memo. Adding or moving a column means changing this
        /// array too. The check box column uses "True" and "False" strings as its true and false
        /// values.
        /// </summary>
        private object[] BuildListItem(ExpressMessage form)
        {
            return new object[] {
                "True", "等待处理", form.ExpressCode, form.OrderId, 
                form[wareExplainFormat], form.OrderNum, form.Weight, 
                form.ReceiverName, form.ReceiverTel, form.ReceiverMobile, 
                form.ReceiverProvince, form.ReceiverCity, form.ReceiverTown, 
                form.ReceiverAddress, form.ReceiverZipcode, form.BuyerMessage, form.OrderNote
            };
        }

        /// <summary>
        /// Reads EditedFormattedValue instead of Value, so a box the user has just clicked counts
        /// even before its edit is committed. bool.Parse accepts the "True" and "False" strings the
        /// column stores.
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                if (bool.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    rows.Add(grd.Rows[i]);
                }
            }
            return rows;
        }

        /// <summary>
        /// Turns the checked rows into create requests. For each row, the grid's edits are first
        /// copied back into the ExpressMessage, and then the API detail and the local waybill
        /// record are built from that message.
        /// </summary>
        private void OrderCreate()
        {
            List<EbillSdk.BizData.Request.PrintDetail> details = new List<EbillSdk.BizData.Request.PrintDetail>();

            List<DataGridViewRow> orders = GetCheckedRows(grdTrades);
            if (orders.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }

            // Receiver fields and weight come from the cells, because the user may have changed
            // them in the grid. Sender fields and OrderNum come unchanged from the message.
            for (int i = 0; i < orders.Count; i++)
            {
                ExpressMessage order = orders[i].Tag as ExpressMessage;
                String orderId = GetCellValue(orders[i].Cells["colOrderId"]);
                order.OrderId = orderId;
                order.ReceiverName = GetCellValue(orders[i].Cells["colName"]);
                order.ReceiverProvince = GetCellValue(orders[i].Cells["colState"]);
                order.ReceiverCity = GetCellValue(orders[i].Cells["colCity"]);
                order.ReceiverTown = GetCellValue(orders[i].Cells["colDistrict"]);
                order.ReceiverAddress = GetCellValue(orders[i].Cells["colAddress"]);
                order.ReceiverTel = GetCellValue(orders[i].Cells["colPhone"]);
                order.ReceiverMobile = GetCellValue(orders[i].Cells["colMobile"]);
                order.Weight = GetCellValue(orders[i].Cells["colWeight"]);

                PrintDetail detail = new PrintDetail();

                detail.txLogisticID = order.OrderId;//这个就是订单编号
                detail.sendMan = order.SenderName;//寄件人姓名
                detail.sendProvince = order.SenderProvince;
                detail.sendCity = order.SenderCity;
                detail.sendCounty = order.SenderTown;
                detail.sendManAddress = order.SenderAddress;//寄件人详细地址
                // For both sender and receiver, the mobile number is used when present; otherwise
                // the fixed-line number is used.
                detail.sendManPhone = String.IsNullOrEmpty(order.SenderMobile) ? order.SenderTel : order.SenderMobile;//寄件人电话
                detail.receiveMan = order.ReceiverName;//收件人姓名
                detail.receiveProvince = order.ReceiverProvince;
                detail.receiveCity = order.ReceiverCity;
                detail.receiveCounty = order.ReceiverTown;
                detail.receiveManAddress = order.ReceiverAddress;//收件人地址
                detail.receiveManPhone = String.IsNullOrEmpty(order.ReceiverMobile) ? order.ReceiverTel : order.ReceiverMobile;//收件人电话
                // If the seller nick starts with "JD:", a fixed eleven-zero string replaces the
                // receiver phone in the request. The waybill record below still keeps the real
                // number.
                if (order.SellerNick.StartsWith("JD:"))
                {
                    detail.receiveManPhone = "00000000000";
                }
                detail.itemName = "普通货物";
                // Strips the unit before parsing, so "1.5KG" becomes 1.5. A null weight is treated
                // as an empty string.
                detail.itemWeight = Utility.ParseDouble((order.Weight ?? String.Empty).Replace("KG", String.Empty));
                detail.itemCount = Utility.ParseLong(order.OrderNum);
                details.Add(detail);

                // Local record of the waybill. The create worker later fills in the number, the
                // short address, the package center and the issuing site, then saves it.
                WlbWaybillCodeV2 e = new WlbWaybillCodeV2();
                e.Branch = "百世直联";
                e.ProductType = "STANDARD_EXPRESS";
                e.SellerNick = order.SellerNick;
                e.OrderId = orderId;
                e.CP = "HTKY";
                e.Province = order.ReceiverProvince;
                e.City = order.ReceiverCity;
                e.Town = order.ReceiverTown;
                e.Address = order.ReceiverAddress;
                e.Mobile = order.ReceiverMobile;
                if (String.IsNullOrEmpty(e.Mobile)) { e.Mobile = order.ReceiverTel; }
                e.Name = order.ReceiverName;
                if (!String.IsNullOrEmpty(order.Weight))
                {
                    e.Weight = Utility.ParseDecimal(order.Weight.Replace("KG", String.Empty).Trim());
                }
                // The goods-list text and seller memo are taken from the grid cells, so edits made
                // in this dialog are stored.
                e.PrintConfig = GetCellValue(orders[i].Cells["colExplain1"]);
                e.Memo = GetCellValue(orders[i].Cells["colMemo"]);
                waybillCodeMap[orderId] = e;
            }

            if (details.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
                return;
            }

            Submit(details);
        }

        /// <summary>
        /// Checks the checked rows only and marks each failing row with ErrorText, which the grid
        /// shows as an error icon. The checks run in order, so when a row fails several of them, it
        /// shows only the last message.
        /// </summary>
        private Boolean checkData()
        {
            Boolean hasError = false;
            List<DataGridViewRow> orders = GetCheckedRows(grdTrades);
            for (int i = 0; i < orders.Count; i++)
            {
                if (IsEmptyCell(orders[i].Cells["colOrderId"]))
                {
                    orders[i].ErrorText = "订单编号为空";
                    hasError = true;
                }
                if (IsEmptyCell(orders[i].Cells["colName"]))
                {
                    orders[i].ErrorText = "收件人为空";
                    hasError = true;
                }
                if (IsEmptyCell(orders[i].Cells["colState"]))
                {
                    orders[i].ErrorText = "省份/直辖市为空";
                    hasError = true;
                }
                if (IsEmptyCell(orders[i].Cells["colCity"]))
                {
                    orders[i].ErrorText = "城市为空";
                    hasError = true;
                }
                if (IsEmptyCell(orders[i].Cells["colAddress"]))
                {
                    orders[i].ErrorText = "街道地址为空";
                    hasError = true;
                }
                // At least one of phone and mobile is required. A mobile number that contains "**"
                // is rejected as incomplete even when a phone is present.
                if (IsEmptyCell(orders[i].Cells["colPhone"]) && IsEmptyCell(orders[i].Cells["colMobile"]))
                {
                    orders[i].ErrorText = "电话和手机号需提供一项";
                    hasError = true;
                }
                else if (!IsEmptyCell(orders[i].Cells["colMobile"]))
                {
                    if (orders[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
                    {
                        orders[i].ErrorText = "手机号不完整";
                        hasError = true;
                    }
                }
            }
            // Returns true only when no checked row failed a check. An empty selection passes here
            // and is caught by OrderCreate.
            return !hasError;
        }

        /// <summary>
        /// A null value or an empty string counts as empty; whitespace does not.
        /// </summary>
        private Boolean IsEmptyCell(DataGridViewCell cell)
        {
            return (cell.Value == null || String.IsNullOrEmpty(cell.Value.ToString()));
        }

        /// <summary>
        /// Returns null, not an empty string, for an empty cell. Callers that strip "KG" use ??
        /// first for this reason.
        /// </summary>
        private String GetCellValue(DataGridViewCell cell)
        {
            if (cell.Value == null)
            {
                return null;
            }
            else
            {
                return cell.Value.ToString();
            }
        }

        #region 下单请求
        /// <summary>
        /// At most one create worker is tracked. A new Submit replaces the reference after asking
        /// the previous worker to stop.
        /// </summary>
        private BackgroundWorker requestWorker = null;

        /// <summary>
        /// The progress bar's maximum is the number of orders, because the worker reports a count
        /// of finished orders, not a percentage.
        /// </summary>
        private void Submit(List<PrintDetail> orders)
        {
            if (requestWorker != null)
            {
                requestWorker.CancelAsync();
            }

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
        /// Sends one request per order, so one failure does not block the rest. Each result goes
        /// back to the UI thread through ReportProgress.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<PrintDetail> orders = (e.Argument as List<PrintDetail>);
            BackgroundWorker worker = sender as BackgroundWorker;
            List<WlbWaybillCodeV2> waybillCodeList = new List<WlbWaybillCodeV2>();
            List<String> sendTrades = new List<String>();
            try
            {
            for (int k = 0; k < orders.Count; k++)
            {
                // Every request carries exactly one detail, and deliveryConfirm is sent as
                // "FALSE".
                PrintRequest addOrderRequest = new PrintRequest();
                addOrderRequest.deliveryConfirm = "FALSE";

                addOrderRequest.EDIPrintDetailList = new List<PrintDetail>();
                addOrderRequest.EDIPrintDetailList.Add(orders[k]);
                IEbillRequest request = new EbillPrintRequest();
                request.SetBizDataObject(addOrderRequest);
                String orderId = orders[k].txLogisticID;
                // The order ID is also sent as msgId, and the same ID is attached to the wrapped
                // response so the progress handler can find the row.
                request.Params["msgId"] = orderId;
                IEbillResponse response = this.htkyClient.DoExecute(request);
                HTKYApi.HTKYOrderResponse hret = new HTKYApi.HTKYOrderResponse(response, orderId);
                // Only successful responses that carry data update the waybill record. The
                // progress report below is sent for failures as well.
                if (!hret.IsError && hret.Data != null)
                {
                    if (waybillCodeMap.ContainsKey(orderId))
                    {
                        WlbWaybillCodeV2 waybillCode = waybillCodeMap[orderId];
                        waybillCode.WaybillCode = hret.Data.mailNo;
                        waybillCode.ShortAddress = hret.Data.markDestination;
                        waybillCode.PackageCenterCode = hret.Data.pkgCode;
                        waybillCode.ConsigneeCode = hret.Data.billProvideSiteCode;
                        waybillCode.ConsigneeName = hret.Data.billProvideSiteName;
                        waybillCodeList.Add(waybillCode);
                    }
                }
                // k + 1 is the number of orders finished so far. For example, after the third
                // order the handler receives 3.
                worker.ReportProgress((k + 1), hret);
                // When an IP address is cached, order IDs are collected and sent in batches once
                // 90 have built up. Any remainder is sent after the loop.
                if (!String.IsNullOrEmpty(AppCache.IpAddress))
                {
                    sendTrades.AddRange(orderId.Split(','));
                    if (sendTrades.Count >= 90)
                    {
                        YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress,
                            HardwareInfo.GetSID(), "http://ebill.ns.800best.com/ems/api/process", sendTrades, "百世快递");
                        sendTrades.Clear();
                    }
                }
            }
            YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress,
                HardwareInfo.GetSID(), "http://ebill.ns.800best.com/ems/api/process", sendTrades, "百世快递");
            }
            finally
            {
            // The finally block saves the records gathered so far and writes the user log, even if
            // an exception stops the loop partway. The exception then reaches RunWorkerCompleted
            // as e.Error.
            if (waybillCodeList.Count > 0)
            {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(waybillCodeList);
                Utility.ReportUserLog("14", "非菜鸟面单", "1432", "汇通直联", "生成汇通电子面单(" + waybillCodeList.Count + "单)");
            }
            }

            // e.Result is only set when the loop finishes without an exception.
            e.Result = true;
        }

        /// <summary>
        /// Runs on the UI thread. It updates the matching row and, for a success, records the
        /// response and the trade's waybill number.
        /// </summary>
        private void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            HTKYApi.HTKYOrderResponse response = (e.UserState as HTKYApi.HTKYOrderResponse);
            // FindRow returns the first row with this order ID. A row whose order ID was edited
            // away is not found, and only the progress bar moves.
            DataGridViewRow row = FindRow(response.OrderId);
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
                    row.Cells["colMainNo"].Value = response.MailNo;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    // Keeping the response here is what lets btnPrint_Click print this order
                    // later.
                    orderResponses[response.OrderId] = response;
                }

                //更新运单号
                if (!response.IsError && !String.IsNullOrEmpty(response.OrderId))
                {
                    // The new waybill number is written into the row's message as well, so Print
                    // and UpdatePrintStatus read the number actually issued.
                    row.Cells["colMainNo"].Value = response.MailNo;
                    if (row.Tag != null)
                    {
                        ExpressMessage msg = row.Tag as ExpressMessage;
                        msg.ExpressCode = response.MailNo;
                        if (msg.Trade != null)
                        {
                            if (!String.IsNullOrEmpty(msg.Trade.BuyerMemo))
                            {
                                // Here BuyerMemo holds a comma-separated list of trade IDs. Each
                                // one gets a trade record if it has none, then the waybill number.
                                // Int64.Parse throws on any entry that is not a number.
                                String[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (String tidValue in tids)
                                {
                                    Int64 tid = Int64.Parse(tidValue);
                                    if (TradeStatusManager.FindTrade(tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                    }

                                    TradeStatusManager.SaveExpressInfo(tid, "HTKY", response.MailNo);
                                    // Trades for which IsTBTrade is true are also queued with
                                    // "QIMEN_ERP_CHECK".
                                    if (Utility.IsTBTrade(msg.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(tid.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                // Without a memo list, only the message's own Tid is updated.
                                if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                }

                                TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, "HTKY", response.MailNo);
                                if (Utility.IsTBTrade(msg.Trade.SellerNick))
                                {
                                    Main.PushTBTradeTraceToQueue(msg.Trade.Tid.ToString(), msg.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                }
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            // The progress value is the count from the worker, used as the bar value and shown in
            // the text.
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// The IsDisposed check stops work on controls that no longer exist when the dialog was
        /// closed while the worker was still running.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelProgressBar(this);
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show("下单失败：" + e.Error.Message);
            }
        }

        /// <summary>
        /// Linear search by the order ID cell text. Rows with an empty order ID are skipped.
        /// </summary>
        private DataGridViewRow FindRow(String orderNo)
        {
            for (Int32 i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString()))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }
        #endregion

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Requests are sent only when every checked row passes checkData. Otherwise the user is
        /// pointed to the rows marked with the error icon.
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

        #region 退单请求
        private BackgroundWorker requestCancelWorker = null;
        /// <summary>
        /// Builds cancel requests for checked rows that have both an order ID and a waybill number.
        /// Other checked rows are skipped without a message.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            List<DataGridViewRow> orders = GetCheckedRows(grdTrades);
            if (orders.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            else
            {
                List<PrintDetail> printDetails = new List<PrintDetail>();
                for (int i = 0; i < orders.Count; i++)
                {
                    // Edits are copied back into the message the same way as in OrderCreate, so
                    // the cancel detail carries the current grid values.
                    if (orders[i].Cells["colOrderId"].Value != null &&
                        orders[i].Cells["colMainNo"].Value != null)
                    {
                        ExpressMessage order = orders[i].Tag as ExpressMessage;
                        String orderId = GetCellValue(orders[i].Cells["colOrderId"]);
                        order.OrderId = orderId;
                        order.ReceiverName = GetCellValue(orders[i].Cells["colName"]);
                        order.ReceiverProvince = GetCellValue(orders[i].Cells["colState"]);
                        order.ReceiverCity = GetCellValue(orders[i].Cells["colCity"]);
                        order.ReceiverTown = GetCellValue(orders[i].Cells["colDistrict"]);
                        order.ReceiverAddress = GetCellValue(orders[i].Cells["colAddress"]);
                        order.ReceiverTel = GetCellValue(orders[i].Cells["colPhone"]);
                        order.ReceiverMobile = GetCellValue(orders[i].Cells["colMobile"]);
                        order.Weight = GetCellValue(orders[i].Cells["colWeight"]);

                        PrintDetail printDetail = new PrintDetail();
                        // The waybill number to cancel comes from the grid cell, not from
                        // orderResponses, so numbers loaded with the messages can be cancelled
                        // too.
                        printDetail.mailNo = orders[i].Cells["colMainNo"].Value.ToString();
                        printDetail.txLogisticID = order.OrderId;//这个就是订单编号
                        printDetail.sendMan = order.SenderName;//寄件人姓名
                        printDetail.sendProvince = order.SenderProvince;
                        printDetail.sendCity = order.SenderCity;
                        printDetail.sendCounty = order.SenderTown;
                        printDetail.sendManAddress = order.SenderAddress;//寄件人详细地址
                        printDetail.sendManPhone = String.IsNullOrEmpty(order.SenderMobile) ? order.SenderTel : order.SenderMobile;//寄件人电话
                        printDetail.receiveMan = order.ReceiverName;//收件人姓名
                        printDetail.receiveProvince = order.ReceiverProvince;
                        printDetail.receiveCity = order.ReceiverCity;
                        printDetail.receiveCounty = order.ReceiverTown;
                        printDetail.receiveManAddress = order.ReceiverAddress;//收件人地址
                        printDetail.receiveManPhone = String.IsNullOrEmpty(order.ReceiverMobile) ? order.ReceiverTel : order.ReceiverMobile;//收件人电话
                        printDetail.itemName = "普通货物";
                        printDetail.itemWeight = Utility.ParseDouble((order.Weight ?? String.Empty).Replace("KG", String.Empty));
                        printDetail.itemCount = Utility.ParseLong(order.OrderNum);
                        printDetails.Add(printDetail);
                    }
                }

                if (printDetails.Count > 0)
                {

                    // The dialog names the number of waybills to cancel, and nothing is sent
                    // unless the user confirms.
                    if (Utility.ShowConfirmDialog("确定取消这" + printDetails.Count + "个电子面单吗？"))
                    {
                        Cancel(printDetails);
                    }
                }
                else
                {
                    MessageBox.Show("没有可取消的订单");
                }
            }
        }

        /// <summary>
        /// Same pattern as Submit: the previous cancel worker is asked to stop, and a new one
        /// reports the count of finished waybills.
        /// </summary>
        private void Cancel(List<PrintDetail> orders)
        {
            if (requestCancelWorker != null)
            {
                requestCancelWorker.CancelAsync();
            }

            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            requestCancelWorker = new BackgroundWorker();
            requestCancelWorker.WorkerSupportsCancellation = true;
            requestCancelWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
            requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
            requestCancelWorker.WorkerReportsProgress = true;
            requestCancelWorker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);
            requestCancelWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Sends one cancel request per waybill. Waybill numbers that were cancelled successfully
        /// are collected so they can be marked in one call.
        /// </summary>
        private void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<PrintDetail> orders = (e.Argument as List<PrintDetail>);
            BackgroundWorker worker = sender as BackgroundWorker;

            List<String> cancelMailNos = new List<string>();
            try
            {
            for (int k = 0; k < orders.Count; k++)
            {
                BillCodeFeedbackRequest addOrderRequest = new BillCodeFeedbackRequest();

                addOrderRequest.createPrintFeedbackList = new List<PrintDetail>();
                addOrderRequest.createPrintFeedbackList.Add(orders[k]);
                IEbillRequest request = new PrintDeliveryCancelRequest();
                request.SetBizDataObject(addOrderRequest);
                String orderId = orders[k].txLogisticID;
                IEbillResponse response = this.htkyClient.DoExecute(request);
                // Both the order ID and the waybill number are attached to the response. The
                // progress handler finds the row by the order ID and checks the waybill number.
                HTKYApi.HTKYFeedbackResponse hret = new HTKYApi.HTKYFeedbackResponse(response, orderId, orders[k].mailNo);

                if (!hret.IsError)
                {
                    cancelMailNos.Add(hret.MailNo);
                }
                worker.ReportProgress((k + 1), hret);
            }
            }
            finally
            {
            // Waybills cancelled before an exception are still marked as cancelled, because this
            // runs in finally.
            if (cancelMailNos.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled("HTKY", cancelMailNos);
            }
            }

            e.Result = true;
        }

        /// <summary>
        /// Runs on the UI thread. After a successful cancel it sets the row's waybill number to "0"
        /// and removes the order from orderResponses, so printing is refused until the order is
        /// created again.
        /// </summary>
        private void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            HTKYApi.HTKYFeedbackResponse response = (e.UserState as HTKYApi.HTKYFeedbackResponse);
            DataGridViewRow row = FindRow(response.OrderId);
            if (row != null)
            {
                if (response.IsError)
                {
                    row.Cells["colResult"].Value = response.ErrorMessage;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "取消成功";
                    row.Cells["colMainNo"].Value = "0";
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    orderResponses.Remove(response.OrderId);
                }

                if (!response.IsError && !String.IsNullOrEmpty(response.MailNo))
                {
                    row.Cells["colMainNo"].Value = "0";
                    if (row.Tag != null)
                    {
                        ExpressMessage msg = row.Tag as ExpressMessage;
                        // "0" takes the place of the cleared number in the message and in the
                        // trade records, matching what is written to the grid.
                        msg.ExpressCode = "0";
                        if (msg.Trade != null)
                        {
                            if (!String.IsNullOrEmpty(msg.Trade.BuyerMemo))
                            {
                                String[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (String tidValue in tids)
                                {
                                    Int64 tid = Int64.Parse(tidValue);
                                    if (TradeStatusManager.FindTrade(tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                    }

                                    // Same memo rule as in creation, but each listed trade gets
                                    // "0" as its waybill number. No trade notice is queued here.
                                    TradeStatusManager.SaveExpressInfo(tid, "HTKY", "0");
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                }

                                TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, "HTKY", "0");
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// Mirrors requestWorker_RunWorkerCompleted: it closes the progress bar and shows any
        /// exception thrown by the cancel worker.
        /// </summary>
        private void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;

            Utility.CancelProgressBar(this);
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show("取消运单失败：" + e.Error.Message);
            }
        }
        #endregion

        /// <summary>
        /// Shared by the print and preview buttons; the sender decides which one runs. Only checked
        /// rows with a successful create response are printed. The others are marked in red and
        /// skipped.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> orders = GetCheckedRows(grdTrades);
            if (orders.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            List<String> orderIdList = new List<string>();
            for (int i = 0; i < orders.Count; i++)
            {
                if (orders[i].Cells["colOrderId"].Value != null)
                {
                    orderIdList.Add(orders[i].Cells["colOrderId"].Value.ToString());
                }
            }

            if (orderIdList.Count > 0)
            {
                List<ExpressMessage> printList = new List<ExpressMessage>();
                Int32 pageNo = 1;
                foreach (String orderId in orderIdList)
                {
                    // The response must be in orderResponses from a create in this dialog and not
                    // cancelled since. Having a waybill number in the grid is not enough.
                    if (orderResponses.ContainsKey(orderId))
                    {
                        HTKYApi.HTKYOrderResponse response = orderResponses[orderId];

                        DataGridViewRow r = FindRow(orderId);
                        if (r != null)
                        {
                            ExpressMessage em = r.Tag as ExpressMessage;
                            // Every field the template may print is reloaded from the cells, so
                            // edits made after creation appear on the label.
                            em.OrderId = GetCellValue(r.Cells["colOrderId"]);
                            em.ExpressCode = GetCellValue(r.Cells["colMainNo"]);
                            // The goods-list text goes into the field picked by
                            // ParseExplainFormat, the same one the template reads.
                            em[wareExplainFormat] = GetCellValue(r.Cells["colExplain1"]);
                            em.OrderNum = GetCellValue(r.Cells["colNum"]);
                            // A positive weight gets "KG" appended, so a cell of "2" prints as
                            // "2KG". A weight of zero or one that cannot be parsed prints as
                            // empty.
                            Double weight = Utility.ParseDouble(GetCellValue(r.Cells["colWeight"]));
                            if (weight > 0)
                            {
                                em.Weight = GetCellValue(r.Cells["colWeight"]) + "KG";
                            }
                            else
                                em.Weight = String.Empty;

                            em.ReceiverName = GetCellValue(r.Cells["colName"]);
                            em.ReceiverTel = GetCellValue(r.Cells["colPhone"]);
                            em.ReceiverMobile = GetCellValue(r.Cells["colMobile"]);
                            // The mobile field falls back to the fixed-line number, so the label
                            // always has a contact number when one exists.
                            if (String.IsNullOrEmpty(em.ReceiverMobile))
                            {
                                em.ReceiverMobile = em.ReceiverTel;
                            }
                            em.ReceiverProvince = GetCellValue(r.Cells["colState"]);
                            em.ReceiverCity = GetCellValue(r.Cells["colCity"]);
                            em.ReceiverTown = GetCellValue(r.Cells["colDistrict"]);
                            em.ReceiverAddress = GetCellValue(r.Cells["colAddress"]);
                            em.ReceiverZipcode = GetCellValue(r.Cells["colZipcode"]);

                            // For example, province A, city B and district C give "A B C" as the
                            // front part and "A B C D" with street D.
                            em.ReceiverForepartAdd = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown;
                            em.ReceiverFullAddress = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown + " " + em.ReceiverAddress;
                            // The site name looked up locally is only a fallback. A non-empty
                            // markDestination from the response replaces it below.
                            em.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(em.ReceiverCity, em.ReceiverTown);
                            em.BuyerMessage = GetCellValue(r.Cells["colBuyerMessage"]);
                            em.OrderNote = GetCellValue(r.Cells["colMemo"]);

                            if (response.Data != null)
                            {
                                if (!String.IsNullOrEmpty(response.Data.markDestination))
                                {
                                    em.ReceiverSite = response.Data.markDestination;
                                }
                                if (!String.IsNullOrEmpty(response.Data.billProvideSiteCode))
                                {
                                    em.SenderSiteCode = response.Data.billProvideSiteCode;
                                }
                                if (!String.IsNullOrEmpty(response.Data.billProvideSiteName))
                                {
                                    em.SenderSite = response.Data.billProvideSiteName;
                                }
                                // The package center code and sorting code are copied even when
                                // they are empty. The site fields are only overwritten when the
                                // response has a value.
                                em.PackageCenterCode = response.Data.pkgCode;
                                em.Extend5 = response.Data.sortingCode;
                            }
                            try
                            {
                                // The shop QR code is built from the shop's website and cached per
                                // seller nick, so each seller's code is encoded once per dialog.
                                ShopMail shopMail = AppCache.GetShopMail(em.SellerNick);
                                if (shopMail != null && !string.IsNullOrEmpty(shopMail.Website.Trim()))
                                {
                                    if (shopMailQRCodeList.ContainsKey(em.SellerNick))
                                    {
                                        em.ShopQRCode = shopMailQRCodeList[em.SellerNick];
                                    }
                                    else
                                    {
                                        shopMailQRCodeList[em.SellerNick] = Utility.GetQrCodeBytes(shopMail.Website.Trim());
                                        em.ShopQRCode = shopMailQRCodeList[em.SellerNick];
                                    }
                                }

                                // The waybill QR code uses version 6, alphanumeric mode, error
                                // correction L and scale 1, and encodes the waybill number from
                                // the grid.
                                ThoughtWorks.QRCode.Codec.QRCodeEncoder qrcodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                                qrcodeEncoder.QRCodeVersion = 6;
                                qrcodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.ALPHA_NUMERIC;
                                qrcodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L;
                                qrcodeEncoder.QRCodeScale = 1;
                                using (System.Drawing.Bitmap bitmap = qrcodeEncoder.Encode(em.ExpressCode, Encoding.UTF8))
                                {
                                    em.QRCode = Utility.Bitmap2Byte(bitmap);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A QR code failure is only logged. The label is still printed,
                                // without the codes that failed.
                                Utility.WriteLine(ex.ToString());
                            }

                            em.Extend1 = "标准快递";
                            // Page numbers start at 1 and follow the order of the checked rows
                            // that actually get printed.
                            em.PageNo = pageNo.ToString();
                            pageNo++;
                            printList.Add(em);
                        }
                    }
                    else
                    {
                        DataGridViewRow r = FindRow(orderId);
                        if (r != null)
                        {
                            r.Cells["colResult"].Value = "请生成面单后再打印";
                            r.Cells["colResult"].Style.ForeColor = Color.Red;
                        }
                    }
                }
                if (printList.Count <= 0)
                {
                    MessageBox.Show("打印失败，无有效订单");
                    return;
                }

                // Comparing the sender with btnPreview picks preview mode, because both buttons
                // share this handler.
                Print(printList, sender.Equals(btnPreview));
            }
            else
            {
                MessageBox.Show("没有可打印的订单");
                return;
            }
        }

        /// <summary>
        /// Cache of shop QR code images keyed by seller nick, kept for as long as the dialog is
        /// open.
        /// </summary>
        private Dictionary<String, Byte[]> shopMailQRCodeList = new Dictionary<string, byte[]>();

        /// <summary>
        /// Set by Load from the account option; it picks which of the two templates is used.
        /// </summary>
        private Int32 reportHeight = 170;
        /// <summary>
        /// Time of the last real print. MinValue means the first print never triggers the repeat
        /// warning.
        /// </summary>
        DateTime lastPrintAllTime = DateTime.MinValue;
        /// <summary>
        /// Loads the template and shows or prints the messages in ds. Only a real print records the
        /// time and updates the printer, waybill and trade status.
        /// </summary>
        private void Print(List<ExpressMessage> ds, Boolean preview)
        {
            if (lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }

            // The repeat warning applies only to a real print of more than one label, and only
            // when the user setting is on. For example, a print 90 seconds after the last one asks
            // about "2" minutes, because the minutes are rounded up.
            if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                TimeSpan timeSpan = DateTime.Now - lastPrintAllTime;
                if (timeSpan.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(timeSpan.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
                {
                    return;
                }
            }

            // Uses the same organization-first, shared-second template lookup as Load.
            String templateFile = GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";
            String templatePath = Application.StartupPath + "/Reports/" + templateFile;
            if (!File.Exists(templatePath))
            {
                templatePath = Application.StartupPath + "/Reports/" + GetDefaultReportName() + ".frx";
            }

            FastReport.Report r = new FastReport.Report();
            if (!File.Exists(templatePath))
            {
                MessageBox.Show("无法加载报表文件");
                return;
            }

            r.Load(templatePath);
            r.RegisterData(ds, "ExpressForm");//注册一下数据源，这里是与在FastReport设计器里面的名字对应。

            try
            {
                if (preview)
                {
                    r.Show();
                }
                else
                {
                    // Prepare builds the pages first, and PrintPrepared sends them to the printer
                    // chosen in the combo box.
                    r.Prepare();//先预装载   
                    PrinterSettings ps = new PrinterSettings();
                    ps.PrinterName = lstPrinter.SelectedItem.ToString();
                    r.PrintPrepared(ps);//提交打印机
                    lastPrintAllTime = DateTime.Now;

                    // Status is updated only after PrintPrepared returns. Any exception from it or
                    // from UpdatePrintStatus is shown by the catch below.
                    UpdatePrintStatus(ds);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("显示报表时错误：" + ex.Message);
                return;
            }
            finally
            {
                // The report is disposed whether it was shown, printed or failed.
                r.Dispose();
            }
        }

        /// <summary>
        /// Saves the printer used for this dialog and the last print platform, marks the trades and
        /// waybills as printed, and queues one "QIMEN_CP_NOTIFY" message per seller.
        /// </summary>
        private void UpdatePrintStatus(List<ExpressMessage> ds)
        {
            // The "E-HTKY" entry saved here is what bindPrinterList selects the next time the
            // dialog opens.
            UserSetting.ExpressTemplatePrinter["E-HTKY"] = lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());

            WSHelper.UserSetting.LastPrintEPlatform = "OTHER:HTKY";
            WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

            List<String> ms = new List<string>();

            // Each message's waybill number is collected, and its trade plus any other trade IDs
            // listed in BuyerMemo are marked printed. The main Tid is skipped in the memo loop so
            // it is not marked twice.
            foreach (ExpressMessage e in ds)
            {
                ms.Add(e.ExpressCode);
                if (e.Trade != null && e.Trade.Tid > 0)
                {
                    SetPrintedStatus(e.Trade.Tid, e);
                    if (e.Trade.BuyerMemo != null && e.Trade.BuyerMemo.Length > 0)
                    {
                        String[] ss = e.Trade.BuyerMemo.Split(',');
                        foreach (String s in ss)
                        {
                            if (s.Length > 0 && long.Parse(s) != e.Trade.Tid)
                            {
                                SetPrintedStatus(long.Parse(s), e);
                            }
                        }
                    }
                }
            }

            if (ms.Count > 0)
            {
                // All collected waybill numbers are marked printed in a single call.
                WlbWaybillCodeV2Manager.UpdatePrinted("HTKY", ms, 1);
            }

            //发送交易更新消息
            Dictionary<String, List<Int64>> organTids = new Dictionary<string, List<Int64>>();
            foreach (ExpressMessage e in ds)
            {
                Top.Api.Domain.Trade t = e.Trade;
                // Sellers whose nick has a ":" after the first character are left out of the
                // notices. Each remaining seller gets its memo trade IDs, or its own Tid when
                // there is no memo.
                if (t != null && !String.IsNullOrEmpty(t.SellerNick) && t.SellerNick.IndexOf(":") <= 0)
                {
                    if (!organTids.ContainsKey(t.SellerNick))
                    {
                        organTids[t.SellerNick] = new List<Int64>();
                    }
                    if (e.Trade.BuyerMemo != null && e.Trade.BuyerMemo.Length > 0)
                    {
                        String[] ss = e.Trade.BuyerMemo.Split(',');
                        foreach (String s in ss)
                        {
                            if (s.Length > 0) organTids[t.SellerNick].Add(Int64.Parse(s));
                        }
                    }
                    else
                    {
                        organTids[t.SellerNick].Add(t.Tid);
                    }
                }
            }

            // IDs are joined with ";", so trades 101 and 102 become "101;102" in one queued
            // message per seller.
            foreach (string sellerNick in organTids.Keys)
            {
                StringBuilder tidBuilder = new StringBuilder();
                foreach (Int64 tid in organTids[sellerNick])
                {
                    if (tidBuilder.Length > 0)
                    {
                        tidBuilder.Append(";");
                    }
                    tidBuilder.Append(tid);
                }
                if (tidBuilder.Length > 0)
                {
                    Main.PushTBTradeTraceToQueue(tidBuilder.ToString(), sellerNick, "QIMEN_CP_NOTIFY");
                }
            }
        }

        /// <summary>
        /// Makes sure a local trade record exists, creating it from the message's trade data if
        /// needed, before setting its printed flag.
        /// </summary>
        private static void SetPrintedStatus(Int64 tradeId, ExpressMessage msg)
        {
            if (TradeStatusManager.FindTrade(tradeId) <= 0)
            {
                TradeStatusManager.CreateTrade(
                        msg.Trade.SellerNick
                        , tradeId
                        , msg.Trade.BuyerNick
                        , msg.Trade.Created
                        , msg.Trade.Modified);
            }
            TradeStatusManager.SetPrintedExpress(tradeId, true);
        }

        /// <summary>
        /// The header box sits over the first column. Its state is written to every row as "True"
        /// or "False", the strings that GetCheckedRows parses back.
        /// </summary>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkHeader = sender as CheckBox;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                grdTrades.Rows[i].Cells[0].Value = chkHeader.Checked.ToString();
            }
        }

        /// <summary>
        /// DialogResult Cancel closes the modal dialog without any further action.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Column 4 is the goods-list column. It is read-only in the grid, so a click opens a text
        /// editor instead, and the text is written back only on OK. ColumnIndex is the column's own
        /// index, so a user moving columns around does not change which one opens.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.ColumnIndex == 4)
            {
                DlgWareExplainText form = new DlgWareExplainText();
                form.Title = "商品清单";
                form.Content = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                if (form.ShowDialog(this).Equals(DialogResult.OK))
                {
                    grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = form.Content;
                }
            }
        }

        /// <summary>
        /// Commits a check box edit as soon as the box is clicked, so its Value changes right away
        /// instead of when the user leaves the cell.
        /// </summary>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            if (grid.IsCurrentCellDirty)
            {
                if (grid.CurrentCell.ColumnIndex == 0)
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// The designer always opens the organization's own copy of the template. If that copy does
        /// not exist yet, it is first copied from the shared default, so the shared file itself is
        /// never changed.
        /// </summary>
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            //检查是否已经有保存的模板，
            String templateFile = GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";
            String templatePath = Application.StartupPath + "/Reports/" + templateFile;
            if (!File.Exists(templatePath))
            {
                if (!File.Exists(Application.StartupPath + "/Reports/" + GetDefaultReportName() + ".frx"))
                {
                    MessageBox.Show("找不到报表模板文件");
                    return;
                }
                File.Copy(Application.StartupPath + "/Reports/" + GetDefaultReportName() + ".frx", templatePath);
            }

            if (!File.Exists(templatePath))
            {
                MessageBox.Show("无法加载报表文件：" + templatePath);
                return;
            }

            FrmCustomDesigner form = new FrmCustomDesigner(templatePath);
            form.ShowDialog(this);
        }

        /// <summary>
        /// Deleting the organization's copy makes Load, Print and the designer fall back to the
        /// shared template. The success message is shown even when no copy existed.
        /// </summary>
        private void btnRecover_Click(object sender, EventArgs e)
        {
            if (Utility.ShowConfirmDialog("恢复默认电子面单模板后，之前对该报表所做的修改将丢失.\n确定要恢复吗？"))
            {
                String templateFile = GetDefaultReportName() + "_" + Utility.Ticket.OrganId + ".frx";
                String templatePath = Application.StartupPath + "/Reports/" + templateFile;
                if (File.Exists(templatePath))
                {
                    File.Delete(templatePath);
                }
                MessageBox.Show("恢复成功！");         
            }
            
        }
       
        /// <summary>
        /// Draws a 1-based row number in the row header, 12 and 5 pixels in from the row's corner.
        /// For example, row index 0 shows "1". The font falls back to the grid's default when the
        /// row has none.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush br = new SolidBrush(Color.Black))
            {
                String strRowNumber = e.RowIndex.ToString();

                Int32 addressStart = 0;
                addressStart = Convert.ToInt32(strRowNumber) + 1;
                String address = addressStart.ToString();
                e.Graphics.DrawString(address, e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, br, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }
    }
}
