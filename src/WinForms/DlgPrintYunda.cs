/*
 * Shows a grid of ExpressMessage items and lets the user edit the recipient data, then create
 * Yunda electronic waybills (optionally printing them at once), print them, or cancel them. Each
 * of the three actions runs on its own BackgroundWorker: DoWork calls YundaApi and the waybill
 * store off the UI thread, and RunWorkerCompleted writes each reply into the grid and into the
 * local trade status records. Replies are cached in the responses field under the order id, so a
 * later print or cancel can reuse or drop them. The Load handler must read the option JSON before
 * BindTrades fills the grid, because the two custom area columns are built from it. OrderAndPrint
 * fills waybillCodeMap before the create worker starts, and the worker then reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using Jayrock.Json;
using System.IO;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintYunda : BasicForm
    {
        /// <summary>
        /// The messages shown in the grid. Each row's Tag holds the same object, so OrderAndPrint's
        /// write-back of edited cells and the waybill numbers set by the completion handlers change
        /// the items in this list.
        /// </summary>
        private List<ExpressMessage> expressList = new List<ExpressMessage>();


        /// <summary>
        /// Backing field for SuccessCount. The completion handlers set it to 1 rather than adding
        /// to it, so it only shows whether any trade record was updated.
        /// </summary>
        private int sendSareSuccess = 0;

        /// <summary>
        /// Reply cache keyed by order id, meaning the colOrderId text, which is also
        /// order_serial_no. Every completion handler stores into it, requestPdfWorker_DoWork reuses
        /// entries that have PdfInfo, and requestCancelWorker_DoWork removes cancelled ones. The
        /// DoWork and completion methods declare a local of the same name, so the field is reached
        /// through this.responses.
        /// </summary>
        Dictionary<String, YundaOrderResponse> responses = new Dictionary<string, YundaOrderResponse>();

        /// <summary>
        /// Parsed option JSON. It stays null when the user setting is empty, and BuildListItem
        /// checks for null before reading Area1, Area2 or YDMergeArea1.
        /// </summary>
        JsonObject yundaOption;

        /// <summary>
        /// One local waybill record per order id, built in OrderAndPrint. requestWorker_DoWork adds
        /// the waybill number before saving. A repeat submit for the same id overwrites the entry;
        /// nothing here removes entries.
        /// </summary>
        Dictionary<String, WlbWaybillCodeV2> waybillCodeMap = new Dictionary<string, WlbWaybillCodeV2>();

        /// <summary>
        /// Credentials passed to every YundaApi call. Load replaces them when the option setting is
        /// present.
        /// </summary>
        private String partnerId = "YOUR_PARTNER_ID";
        private String pwd = "YOUR_PASSWORD";
        /// <summary>
        /// Port is passed only to YundaApi.Print. order_type is copied into every YundaOrder and
        /// changes only when the options contain OrderType.
        /// </summary>
        private int port = 9090;
        private String order_type = "common";

        /// <summary>
        /// Time of the last print job that succeeded in the print-only path. Starting at MinValue
        /// makes the first elapsed time far above the 5 hour limit in PrintOnly, so the
        /// repeat-print question is not asked the first time.
        /// </summary>
        DateTime lastPrintAllTime = DateTime.MinValue;

        /// <summary>
        /// One worker per action. Starting an action calls CancelAsync on the previous worker of
        /// that kind and replaces the field. The DoWork methods never read CancellationPending, so
        /// an earlier run still completes and its completion handler still fires.
        /// </summary>
        private BackgroundWorker requestWorker;
        private BackgroundWorker requestPdfWorker;
        private BackgroundWorker requestCancelWorker;

        /// <summary>
        /// Only stores the list. The grid is filled in the Load handler, after the options are
        /// read, because the custom area columns depend on them.
        /// </summary>
        public DlgPrintYunda(List<ExpressMessage> ds)
        {
            InitializeComponent();
            InitializeLastSize();
            this.ExpressList = ds;
        }
        /// <summary>
        /// Replacing the list after Load does not rebuild the grid. Only BindTrades reads it.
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

        /// <summary>
        /// Parses the options only when the setting is non-empty. PartnerId, Pwd and Port are
        /// required and OrderType is optional. A parse failure or a missing required key is caught
        /// and shown as the "not configured" message. Values assigned before the failure keep their
        /// new values, and yundaOption keeps whatever Import managed to load.
        /// </summary>
        private void DlgPrintYunda_Load(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(UserSetting.YundaELogisticsOption))
            {
                yundaOption = new JsonObject();
                try
                {
                    yundaOption.Import(new JsonTextReader(new StringReader(UserSetting.YundaELogisticsOption)));
                    partnerId = yundaOption["PartnerId"].ToString();
                    pwd = yundaOption["Pwd"].ToString();
                    if (yundaOption.Contains("OrderType"))
                    {
                        order_type = yundaOption["OrderType"].ToString();
                    }
                    // int.Parse throws on text that is not a number. The catch below handles it,
                    // but only after partnerId, pwd and order_type have already been set.
                    port = int.Parse(yundaOption["Port"].ToString());
                }
                catch (Exception)
                {
                    MessageBox.Show("电子面单尚未配置");
                }
            }

            // Runs whether or not parsing succeeded. With no options, both custom area columns are
            // empty.
            BindTrades();
        }


        /// <summary>
        /// Rebuilds every row from expressList. Each row's Tag links it back to its message for
        /// OrderAndPrint and the completion handlers. Setting the header box to checked raises
        /// CheckedChanged only when it was unchecked, and the handler then writes "True" into every
        /// row.
        /// </summary>
        private void BindTrades()
        {
            grdTrades.Rows.Clear();
            int rowIndex;
            foreach (ExpressMessage form in expressList)
            {
                rowIndex = grdTrades.Rows.Add(BuildListItem(form));
                grdTrades.Rows[rowIndex].Tag = form;
            }
            chkHeader1.Checked = true;
            grdTrades.CancelEdit(); // Mono edits the current check box cell and reads its "True" as unchecked
        }

        /// <summary>
        /// Returns 19 values whose order must match the designer column order, colId through
        /// colArea2. Adding or moving a grid column means changing these indexes. Index 0 is the
        /// text "True", which matches colId's TrueValue, so every row starts selected. Index 1 is
        /// the initial "waiting to process" result.
        /// </summary>
        private Object[] BuildListItem(ExpressMessage form)
        {
            Object[] item = new object[19];
            item[0] = "True";
            item[1] = "等待处理";
            item[2] = form.ExpressCode;
            item[3] = form.OrderId;
            item[4] = form.OrderWareExplain;
            item[5] = form.OrderNum;
            item[6] = form.Weight;
            item[7] = form.ReceiverName;
            item[8] = form.ReceiverTel;
            item[9] = form.ReceiverMobile;
            item[10] = form.ReceiverProvince;
            item[11] = form.ReceiverCity;
            item[12] = form.ReceiverTown;
            item[13] = form.ReceiverAddress;
            item[14] = form.ReceiverZipcode;
            item[15] = form.BuyerMessage;
            item[16] = form.OrderNote;
            // The Area1 option names a format for GetCustomArea. Without the key, the column is
            // empty.
            if (yundaOption != null && yundaOption.Contains("Area1"))
            {
                item[17] = GetCustomArea(form, yundaOption["Area1"].ToString());
            }
            else
            {
                item[17] = String.Empty;
            }
            // When YDMergeArea1 is true, the Area2 text is appended to Area1 and column 18 is left
            // empty. For example, Area1 "BuyerMessage" giving "fast please" and Area2
            // "Custom:Fragile" yield "fast please\nFragile" in Area1. bool.Parse accepts only
            // "true" or "false" in any case and throws on other text.
            if (yundaOption != null && yundaOption.Contains("YDMergeArea1") && bool.Parse(yundaOption["YDMergeArea1"].ToString()))
            {
                // The newline is added only after non-empty Area1 text, so a merged value never
                // starts with a blank line.
                if (item[17] != null && ((string)item[17]).Length > 0)
                {
                    item[17] = (string)item[17] + "\n";

                }
                item[17] = (string)item[17] + GetCustomArea(form, yundaOption["Area2"].ToString());
                item[18] = String.Empty;
            }
            else if (yundaOption != null && yundaOption.Contains("Area2"))
            {
                item[18] = GetCustomArea(form, yundaOption["Area2"].ToString());
            }
            else
            {
                item[18] = String.Empty;
            }
            return item;

        }

        /// <summary>
        /// Maps a format keyword to a message field. For example, "BuyerMessageOrderNote" joins
        /// both fields with a newline. The goods list variants drop one trailing newline and then
        /// join the lines with " / ", so "A x1\nB x2\n" becomes "A x1 / B x2". An unknown keyword
        /// returns empty text.
        /// </summary>
        private string GetCustomArea(ExpressMessage form, String format)
        {
            switch (format)
            {
                case "BuyerMessage":
                    return form.BuyerMessage;
                case "OrderNote":
                    return form.OrderNote;
                case "BuyerMessageOrderNote":
                    return form.BuyerMessage + "\n" + form.OrderNote;
                case "OrderNick":
                    return form.OrderNick;
                case "SellerNick":
                    return form.SellerNick;
                case "OrderWareExplain":
                    return ClearEndLine(form.OrderWareExplain).Replace("\n", " / ");
                case "OrderWareExplain1":
                    return ClearEndLine(form.OrderWareExplain1).Replace("\n", " / ");
                case "OrderWareExplain2":
                    return ClearEndLine(form.OrderWareExplain2).Replace("\n", " / ");
                case "OrderWareExplain3":
                    return ClearEndLine(form.OrderWareExplain3).Replace("\n", " / ");
                case "OrderWareExplain4":
                    return ClearEndLine(form.OrderWareExplain4).Replace("\n", " / ");
                case "OrderWareExplain5":
                    return ClearEndLine(form.OrderWareExplain5).Replace("\n", " / ");
                case "OrderWareExplain6":
                    return ClearEndLine(form.OrderWareExplain6).Replace("\n", " / ");
                case "OrderWareExplain7":
                    return ClearEndLine(form.OrderWareExplain7).Replace("\n", " / ");
                case "OrderWareExplain8":
                    return ClearEndLine(form.OrderWareExplain8).Replace("\n", " / ");
                case "OrderWareExplain9":
                    return ClearEndLine(form.OrderWareExplain9).Replace("\n", " / ");
                case "OrderWareExplain10":
                    return ClearEndLine(form.OrderWareExplain10).Replace("\n", " / ");
                default:
                    // Returns the literal text after the 7-character prefix, so "Custom:Fragile"
                    // gives "Fragile" and "Custom:" alone gives empty text.
                    if (format.StartsWith("Custom:"))
                    {
                        return format.Substring(7);
                    }
                    break;
            }
            return String.Empty;
        }

        /// <summary>
        /// Removes only one trailing "\n": "a\n\n" becomes "a\n", and "a\r\n" becomes "a\r". A null
        /// argument throws NullReferenceException on the EndsWith call.
        /// </summary>
        private string ClearEndLine(string explain)
        {
            if (explain.EndsWith("\n"))
            {
                return explain.Substring(0, explain.Length - 1);
            }
            return explain;
        }

        /// <summary>
        /// Reads EditedFormattedValue, so a checkbox the user has toggled but not yet committed is
        /// still counted. Boolean.Parse accepts the "True"/"False" text that colId stores. Rows are
        /// returned in grid row order.
        /// </summary>
        private List<DataGridViewRow> GetCheckedRows(DataGridView grd)
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                if (Boolean.Parse(grd.Rows[i].Cells[0].EditedFormattedValue.ToString()))
                {
                    rows.Add(grd.Rows[i]);
                }
            }
            return rows;
        }

        /// <summary>
        /// For each checked row, copies the edited recipient cells back into the row's
        /// ExpressMessage. It then builds two objects keyed by the same colOrderId text: a
        /// YundaOrder for the request and a WlbWaybillCodeV2 for the local record. The worker and
        /// completion handler later match replies to both through that key.
        /// </summary>
        private void OrderAndPrint(bool autoPrint)
        {
            List<YundaOrder> orders = new List<YundaOrder>();
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }

            for (int i = 0; i < rows.Count; i++)
            {
                ExpressMessage form = rows[i].Tag as ExpressMessage;
                // The order id comes from the editable grid cell, not form.OrderId. If the user
                // edits it, the new text becomes the key for replies, caching and FindRow.
                String orderId = GetCellValue(rows[i].Cells["colOrderId"]);
                form.ReceiverName = GetCellValue(rows[i].Cells["colName"]);
                form.ReceiverProvince = GetCellValue(rows[i].Cells["colState"]);
                form.ReceiverCity = GetCellValue(rows[i].Cells["colCity"]);
                form.ReceiverTown = GetCellValue(rows[i].Cells["colDistrict"]);
                form.ReceiverAddress = GetCellValue(rows[i].Cells["colAddress"]);
                form.ReceiverTel = GetCellValue(rows[i].Cells["colPhone"]);
                form.ReceiverMobile = GetCellValue(rows[i].Cells["colMobile"]);
                form.Weight = GetCellValue(rows[i].Cells["colWeight"]);
                YundaOrder order = new YundaOrder();
                order.order_serial_no = orderId;
                order.khddh = order.order_serial_no;
                // The weight comes from the raw cell text. The local record below parses the same
                // text differently, after removing "KG".
                order.weight = Utility.ParseDouble(GetCellValue(rows[i].Cells["colWeight"]));
                order.size = String.Empty;
                order.order_type = order_type;
                order.remark = GetCellValue(rows[i].Cells["colMemo"]);
                order.cus_area1 = GetCellValue(rows[i].Cells["colArea1"]);
                order.cus_area2 = GetCellValue(rows[i].Cells["colArea2"]);
                order.sender = new YundaOrderSender();
                order.sender.company = form.SenderOrgan;
                order.sender.name = form.SenderName;
                // The sender city is the province, city and town joined by commas, and the address
                // puts that string and a space before the street. For example "P,C,T" and "P,C,T
                // street".
                order.sender.city = String.Format("{0},{1},{2}", form.SenderProvince, form.SenderCity, form.SenderTown);
                order.sender.address = order.sender.city + " " + form.SenderAddress;
                order.sender.mobile = form.SenderMobile;
                order.sender.phone = form.SenderTel;
                order.sender.postcode = form.SenderZipcode;

                order.receiver = new YundaOrderReceiver();
                order.receiver.name = GetCellValue(rows[i].Cells["colName"]);
                // Uses the same format for the receiver, read from the grid cells. A null cell
                // prints as nothing, so a missing district gives "P,C,".
                order.receiver.city = String.Format("{0},{1},{2}", GetCellValue(rows[i].Cells["colState"]), GetCellValue(rows[i].Cells["colCity"]), GetCellValue(rows[i].Cells["colDistrict"]));
                order.receiver.address = order.receiver.city + " " + GetCellValue(rows[i].Cells["colAddress"]);
                order.receiver.mobile = GetCellValue(rows[i].Cells["colMobile"]);
                order.receiver.phone = GetCellValue(rows[i].Cells["colPhone"]);
                order.receiver.postcode = GetCellValue(rows[i].Cells["colZipcode"]);
                // Every order carries exactly one generic goods item with quantity 1, whatever the
                // quantity column holds.
                order.items = new List<YundaOrderItem>();
                YundaOrderItem item = new YundaOrderItem();
                item.name = "普通货物";
                item.number = 1;
                order.items.Add(item);

                orders.Add(order);

                // The local waybill record reads from form, which the lines above just refreshed
                // from the grid.
                WlbWaybillCodeV2 wlb = new WlbWaybillCodeV2();
                wlb.Branch = "韵达直联";
                wlb.ProductType = "STANDARD_EXPRESS";
                wlb.SellerNick = form.SellerNick;
                wlb.OrderId = orderId;
                wlb.CP = "YUNDA";
                wlb.Province = form.ReceiverProvince;
                wlb.City = form.ReceiverCity;
                wlb.Town = form.ReceiverTown;
                wlb.Address = form.ReceiverAddress;
                wlb.Mobile = form.ReceiverMobile;
                // When there is no mobile number, the landline is stored in the Mobile field.
                if (String.IsNullOrEmpty(wlb.Mobile))
                {
                    wlb.Mobile = form.ReceiverTel;
                }
                wlb.Name = form.ReceiverName;
                // Only uppercase "KG" is removed before parsing, so "1.5 KG" gives 1.5.
                if (!String.IsNullOrEmpty(form.Weight))
                {
                    wlb.Weight = Utility.ParseDecimal(form.Weight.Replace("KG", String.Empty).Trim());
                }
                // PrintConfig carries the goods list cell, including any text changed in the edit
                // dialog.
                wlb.PrintConfig = GetCellValue(rows[i].Cells["colExplain1"]);
                wlb.Memo = GetCellValue(rows[i].Cells["colMemo"]);
                // The indexer replaces an earlier record for the same id, so submitting again
                // overwrites it.
                waybillCodeMap[orderId] = wlb;
            }
            if (orders.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
                return;
            }
            Submit(orders, autoPrint);
        }

        /// <summary>
        /// Checks only the checked rows. Each failed rule overwrites ErrorText, so a row that fails
        /// several rules shows only the last message in this order, with the phone rules last.
        /// Returns true only when no checked row failed any rule.
        /// </summary>
        private bool checkData()
        {
            bool hasError = false;
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);

            for (int i = 0; i < rows.Count; i++)
            {
                if (IsEmptyCell(rows[i].Cells["colOrderId"]))
                {
                    rows[i].ErrorText = "订单编号为空";
                    hasError = true;
                }

                if (IsEmptyCell(rows[i].Cells["colName"]))
                {
                    rows[i].ErrorText = "收件人为空";
                    hasError = true;
                }
                if (IsEmptyCell(rows[i].Cells["colState"]))
                {
                    rows[i].ErrorText = "省份/直辖市为空";
                    hasError = true;
                }
                if (IsEmptyCell(rows[i].Cells["colCity"]))
                {
                    rows[i].ErrorText = "城市为空";
                    hasError = true;
                }

                if (IsEmptyCell(rows[i].Cells["colAddress"]))
                {
                    rows[i].ErrorText = "街道地址为空";
                    hasError = true;
                }
                // At least one of landline or mobile is required. A mobile value that contains
                // "**" is rejected as incomplete.
                if (IsEmptyCell(rows[i].Cells["colPhone"]) && IsEmptyCell(rows[i].Cells["colMobile"]))
                {
                    rows[i].ErrorText = "电话和手机号需提供一项";
                    hasError = true;
                }
                else if (!IsEmptyCell(rows[i].Cells["colMobile"]) && rows[i].Cells["colMobile"].Value.ToString().IndexOf("**") >= 0)
                {
                    rows[i].ErrorText = "手机号不完整";
                    hasError = true;
                }

            }
            return !hasError;
        }


        /// <summary>
        /// Whitespace-only text counts as non-empty.
        /// </summary>
        private bool IsEmptyCell(DataGridViewCell cell)
        {
            return cell.Value == null || String.IsNullOrEmpty(cell.Value.ToString());
        }

        /// <summary>
        /// Returns null rather than empty text for a null cell. String.Format and concatenation
        /// treat that null as empty, but the Utility parse helpers receive the null itself.
        /// </summary>
        private string GetCellValue(DataGridViewCell cell)
        {
            if (cell.Value == null)
            {
                return null;
            }
            return cell.Value.ToString();
        }

        /// <summary>
        /// Shows the wait indicator, which the completion handler closes. The argument array holds
        /// the orders at index 0 and the autoPrint flag at index 1, and requestWorker_DoWork
        /// unpacks them in that order.
        /// </summary>
        private void Submit(List<YundaOrder> orders, bool autoPrint)
        {
            if (requestWorker != null)
            {
                requestWorker.CancelAsync();
            }

            Utility.ShowWait(this, null);
            requestWorker = new BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(new Object[2] { orders, autoPrint });
        }

        /// <summary>
        /// Runs on a worker thread. It posts all orders in one call and saves local records for the
        /// successful replies. It then reports every replied id through YchSDK, and in auto mode
        /// prints the successful labels as one job. The reply dictionary it returns is what the
        /// completion handler shows.
        /// </summary>
        void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Object[] argument = e.Argument as Object[];
            List<YundaOrder> orders = argument[0] as List<YundaOrder>;
            bool autoPrint = (bool)argument[1];
            Dictionary<String, YundaOrderResponse> responses = YundaApi.PostOrders(orders, partnerId, pwd);
            List<WlbWaybillCodeV2> wlbs = new List<WlbWaybillCodeV2>();
            foreach (String key in responses.Keys)
            {
                YundaOrderResponse response = responses[key];
                // A record is saved only when the reply has Status 1, carries a mail number, and
                // has a matching map entry. The mail number becomes its WaybillCode.
                if (response.Status == 1 && !String.IsNullOrEmpty(response.MailNo) && waybillCodeMap.ContainsKey(key))
                {
                    WlbWaybillCodeV2 wlb = waybillCodeMap[key];
                    wlb.WaybillCode = response.MailNo;
                    wlbs.Add(wlb);
                }
            }
            if (wlbs.Count > 0)
            {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(wlbs);
                Utility.ReportUserLog("14", "非菜鸟面单", "1437", "韵达直联", "生成韵达电子面单(" + wlbs.Count + "单)");
            }

            //上传serverIP和sessionID
            if (!String.IsNullOrEmpty(AppCache.IpAddress))
            {
                // Reports every replied id, including failed ones, and does so only when
                // AppCache.IpAddress is set.
                List<String> yundaOrders = new List<string>();
                foreach (String key in responses.Keys)
                {
                    yundaOrders.Add(key);
                }
                YchSDK.SendOrder(Utility.FirstTaobaoNick, AppCache.IpAddress, HardwareInfo.GetSID(), "http://order.yundasys.com:10235/cus_order/", yundaOrders, "韵达");
            }

            if (autoPrint)
            {
                List<String> updateOrders = new List<string>();
                foreach (String key in responses.Keys)
                {
                    YundaOrderResponse response = responses[key];
                    // A Status 0 reply with exactly this message (use the update interface to
                    // update an order) means the order id already exists on the server. Those ids
                    // are fetched again with RequestOrders and the new replies replace the failed
                    // ones, so an order created earlier can still be printed.
                    if (response.Status == 0 &&
                        "更新订单请使用更新接口".Equals(response.Message))
                    {
                        updateOrders.Add(key);
                    }
                }
                if (updateOrders.Count > 0)
                {
                    Dictionary<String, YundaOrderResponse> requestOrders = YundaApi.RequestOrders(updateOrders, partnerId, pwd);
                    foreach (String key in requestOrders.Keys)
                    {
                        responses[key] = requestOrders[key];
                    }
                }


                // PdfInfo values are joined with "@" in the order of the orders list, so three
                // printable orders give "p1@p2@p3". printOrders records which ids went into that
                // string.
                StringBuilder sbPdf = new StringBuilder();
                List<String> printOrders = new List<string>();
                foreach (YundaOrder order in orders)
                {
                    if (responses.ContainsKey(order.order_serial_no))
                    {
                        YundaOrderResponse response = responses[order.order_serial_no];
                        if (response.Status == 1 && !String.IsNullOrEmpty(response.PdfInfo))
                        {
                            if (sbPdf.Length > 0)
                            {
                                sbPdf.Append("@");
                            }
                            sbPdf.Append(response.PdfInfo);
                            printOrders.Add(order.order_serial_no);
                        }
                    }
                    else
                    {
                        // An id with no reply at all gets a reply object with the "missing PDF
                        // print info" message, so its row still shows a result.
                        responses[order.order_serial_no] = new YundaOrderResponse(order.order_serial_no);
                        responses[order.order_serial_no].Message = "缺少PDF打印信息";
                    }
                }
                if (sbPdf.Length > 0)
                {
                    // Print returns null on success and error text otherwise. On error, the text
                    // is passed with the whole dictionary to SetErrorResponse, and no order is
                    // marked printed.
                    String err = YundaApi.Print(sbPdf.ToString(), port);
                    if (err != null)
                    {
                        YundaOrderResponse.SetErrorResponse(responses, err);
                    }
                    else
                    {
                        List<string> mailNoList = new List<string>();
                        foreach (String key in printOrders)
                        {
                            // PrintStatus 1 tells the completion handler to mark the trade as
                            // printed and queue the printed notice.
                            responses[key].PrintStatus = 1;
                            responses[key].Message = "打印成功";
                            mailNoList.Add(responses[key].MailNo);
                        }
                        // The printed flag is written only when this run saved at least one new
                        // record (wlbs). The mail number list still includes orders that were
                        // fetched again.
                        if (wlbs.Count > 0)
                        {
                            WlbWaybillCodeV2Manager.UpdatePrinted("YUNDA", mailNoList, 1);
                        }
                    }
                }
            }

            e.Result = responses;
        }

        /// <summary>
        /// Linear search by order_serial_no using exact, case-sensitive comparison. Returns null
        /// when no order matches.
        /// </summary>
        private YundaOrder FindOrder(List<YundaOrder> orders, String orderId)
        {
            foreach (YundaOrder order in orders)
            {
                if (order.order_serial_no.Equals(orderId))
                {
                    return order;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs on the UI thread. It returns at once if the form was closed while the request ran.
        /// If the worker threw, only the message is shown and no row changes. Otherwise each reply
        /// is cached in this.responses and shown in the row that FindRow returns for its key.
        /// </summary>
        void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) { return; }

            Utility.CancelWait(this);
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            Dictionary<String, YundaOrderResponse> responses = e.Result as Dictionary<String, YundaOrderResponse>;
            foreach (String key in responses.Keys)
            {
                YundaOrderResponse response = responses[key];
                this.responses[key] = response;
                DataGridViewRow row = FindRow(key);
                if (row != null)
                {
                    // A failure shows its message in red. Any other status shows the message in
                    // blue along with the mail number.
                    if (response.Status == 0)
                    {
                        row.Cells["colResult"].Value = response.Message;
                        row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        row.Cells["colResult"].Value = response.Message;
                        row.Cells["colMainNo"].Value = response.MailNo;
                        row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    }
                    // Any reply that carries a mail number, even a failed one, writes that number
                    // into the row's message and the trade status records.
                    if (!String.IsNullOrEmpty(response.MailNo))
                    {
                        row.Cells["colMainNo"].Value = response.MailNo;
                        if (row.Tag != null)
                        {
                            ExpressMessage form = row.Tag as ExpressMessage;
                            form.ExpressCode = response.MailNo;
                            if (form.Trade != null)
                            {
                                if (!String.IsNullOrEmpty(form.Trade.BuyerMemo))
                                {
                                    // BuyerMemo is read here as a comma-separated list of trade
                                    // ids, e.g. "1001,1002" gives both trades the same waybill.
                                    // Every non-empty piece must parse as a long, or long.Parse throws and
                                    // the rest of the loop is skipped.
                                    String[] tidString = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (String tid in tidString)
                                    {
                                        long tidLong = long.Parse(tid);
                                        // A FindTrade result of zero or less means no local trade
                                        // record exists, so one is created from form.Trade before
                                        // SaveExpressInfo.
                                        if (TradeStatusManager.FindTrade(tidLong) <= 0)
                                        {
                                            TradeStatusManager.CreateTrade(form.Trade.SellerNick, tidLong, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                        }
                                        TradeStatusManager.SaveExpressInfo(tidLong, "YUNDA", response.MailNo);
                                        // Printed trades get the printed flag and, when IsTBTrade
                                        // is true, the "QIMEN_CP_NOTIFY" entry. Unprinted ones get
                                        // "QIMEN_ERP_CHECK" instead.
                                        if (response.PrintStatus == 1)
                                        {
                                            TradeStatusManager.SetPrintedExpress(tidLong, true);
                                            if (Utility.IsTBTrade(form.Trade.SellerNick))
                                            {
                                                Main.PushTBTradeTraceToQueue(tidLong.ToString(), form.Trade.SellerNick, "QIMEN_CP_NOTIFY");
                                            }
                                        }
                                        else
                                        {
                                            if (Utility.IsTBTrade(form.Trade.SellerNick))
                                            {
                                                Main.PushTBTradeTraceToQueue(tidLong.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                            }
                                        }
                                        SuccessCount = 1;
                                    }
                                }
                                else
                                {
                                    // Without BuyerMemo, only the message's own trade, identified
                                    // by Tid, is updated.
                                    if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(form.Trade.Tid, "YUNDA", response.MailNo);
                                    if (response.PrintStatus == 1)
                                    {
                                        TradeStatusManager.SetPrintedExpress(form.Trade.Tid, true);
                                        if (Utility.IsTBTrade(form.Trade.SellerNick))
                                        {
                                            long tid = form.Trade.Tid;
                                            Main.PushTBTradeTraceToQueue(tid.ToString(), form.Trade.SellerNick, "QIMEN_CP_NOTIFY");
                                        }
                                    }
                                    else
                                    {
                                        if (Utility.IsTBTrade(form.Trade.SellerNick))
                                        {
                                            Main.PushTBTradeTraceToQueue(form.Trade.Tid.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                        }
                                    }
                                    SuccessCount = 1;
                                }

                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first row whose colOrderId text equals the key exactly. With duplicate ids,
        /// only the first row is updated. If the cell was edited after the request, nothing matches
        /// and the reply is cached but not shown.
        /// </summary>
        private DataGridViewRow FindRow(String orderNo)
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

        /// <summary>
        /// Setting DialogResult closes a modally shown form with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Validates first, then creates waybills without printing.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                OrderAndPrint(false);
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

        /// <summary>
        /// Collects the ids of checked rows without running checkData. Printing only needs an id,
        /// which is used to look up cached or fetched print data.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            List<String> orders = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Cells["colOrderId"].Value != null)
                {
                    orders.Add(rows[i].Cells["colOrderId"].Value.ToString());
                }
            }
            if (orders.Count > 0)
            {
                PrintOnly(orders);
            }
            else
            {
                MessageBox.Show("没有可打印的订单");
            }
        }

        /// <summary>
        /// The repeat warning applies only to multi-order prints when AlertRepeatPrint is on.
        /// Within 5 hours of the last successful print, the user must confirm. The minutes are
        /// rounded up, so 12.3 minutes shows as 13. Declining returns before any request is made.
        /// </summary>
        private void PrintOnly(List<String> orders)
        {
            if (orders.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                TimeSpan ts = DateTime.Now - lastPrintAllTime;
                if (ts.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(ts.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
                {
                    return;
                }
            }

            if (requestPdfWorker != null)
            {
                requestPdfWorker.CancelAsync();
            }

            Utility.ShowWait(this, null);
            requestPdfWorker = new BackgroundWorker();
            requestPdfWorker.WorkerSupportsCancellation = true;
            requestPdfWorker.DoWork += new DoWorkEventHandler(requestPdfWorker_DoWork);
            requestPdfWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPdfWorker_RunWorkerCompleted);
            requestPdfWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Uses cached replies that already have PdfInfo. The other ids are fetched together in one
        /// RequestOrders call. It then joins and prints with "@" the same way as
        /// requestWorker_DoWork and returns the replies for the completion handler.
        /// </summary>
        void requestPdfWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<String> orders = e.Argument as List<String>;
            Dictionary<String, YundaOrderResponse> responses = new Dictionary<string, YundaOrderResponse>();
            List<String> requestOrderIds = new List<string>();

            foreach (String orderId in orders)
            {
                // The field is read here, on the worker thread. The local dictionary only collects
                // the replies for this print.
                if (this.responses.ContainsKey(orderId) && !String.IsNullOrEmpty(this.responses[orderId].PdfInfo))
                {
                    responses[orderId] = this.responses[orderId];
                }
                else
                {
                    requestOrderIds.Add(orderId);
                }
            }

            if (requestOrderIds.Count > 0)
            {
                //需要补充请求生成pdfInfo字符
                Dictionary<String, YundaOrderResponse> requestResponses = YundaApi.RequestOrders(requestOrderIds, partnerId, pwd);
                foreach (String key in requestResponses.Keys)
                {
                    responses[key] = requestResponses[key];
                }
            }

            StringBuilder sbPdf = new StringBuilder();
            List<String> printOrders = new List<string>();
            foreach (String orderId in orders)
            {
                if (responses.ContainsKey(orderId))
                {
                    YundaOrderResponse response = responses[orderId];
                    if (response.Status == 1 && !String.IsNullOrEmpty(response.PdfInfo))
                    {
                        if (sbPdf.Length > 0)
                        {
                            sbPdf.Append("@");
                        }
                        sbPdf.Append(response.PdfInfo);
                        printOrders.Add(orderId);
                    }
                }
                else
                {
                    // An id the server did not return gets a reply object with the "missing PDF
                    // print info" message.
                    responses[orderId] = new YundaOrderResponse(orderId);
                    responses[orderId].Message = "缺少PDF打印信息";
                }
            }

            if (sbPdf.Length > 0)
            {

                String err = YundaApi.Print(sbPdf.ToString(), port);

                if (err != null)
                {
                    YundaOrderResponse.SetErrorResponse(responses, err);
                }
                else
                {
                    List<String> mailNoList = new List<String>();
                    // Only orders whose label went into the print job are marked as printed.
                    foreach (String orderId in printOrders)
                    {
                        responses[orderId].PrintStatus = 1;
                        responses[orderId].Message = "打印成功";
                        mailNoList.Add(responses[orderId].MailNo);
                    }
                    // Here the printed flag depends only on having mail numbers, not on records
                    // saved in this run.
                    if (mailNoList.Count > 0)
                    {
                        WlbWaybillCodeV2Manager.UpdatePrinted("YUNDA", mailNoList, 1);
                    }
                    // Updated only when the print job succeeds, so a failed print does not trigger
                    // the repeat warning next time.
                    lastPrintAllTime = DateTime.Now;
                }
            }

            e.Result = responses;

        }

        /// <summary>
        /// Same row display as the create handler. However, it does not write ExpressCode or call
        /// SaveExpressInfo. It updates trades only to mark them printed when PrintStatus is 1, and
        /// it never queues "QIMEN_ERP_CHECK".
        /// </summary>
        void requestPdfWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) { return; }

            Utility.CancelWait(this);
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            Dictionary<String, YundaOrderResponse> responses = e.Result as Dictionary<String, YundaOrderResponse>;
            foreach (String key in responses.Keys)
            {
                YundaOrderResponse response = responses[key];
                this.responses[key] = response;
                DataGridViewRow row = FindRow(key);
                if (row != null)
                {
                    if (response.Status == 0)
                    {
                        row.Cells["colResult"].Value = response.Message;
                        row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        row.Cells["colResult"].Value = response.Message;
                        row.Cells["colMainNo"].Value = response.MailNo;
                        row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    }
                    if (!String.IsNullOrEmpty(response.MailNo))
                    {
                        row.Cells["colMainNo"].Value = response.MailNo;
                        if (row.Tag != null)
                        {
                            ExpressMessage form = row.Tag as ExpressMessage;
                            if (form.Trade != null)
                            {
                                if (!String.IsNullOrEmpty(form.Trade.BuyerMemo))
                                {
                                    String[] tidString = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (String tid in tidString)
                                    {
                                        long tidLong = long.Parse(tid);
                                        if (TradeStatusManager.FindTrade(tidLong) <= 0)
                                        {
                                            TradeStatusManager.CreateTrade(form.Trade.SellerNick, tidLong, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                        }
                                        if (response.PrintStatus == 1)
                                        {
                                            TradeStatusManager.SetPrintedExpress(tidLong, true);
                                            if (Utility.IsTBTrade(form.Trade.SellerNick))
                                            {
                                                Main.PushTBTradeTraceToQueue(tidLong.ToString(), form.Trade.SellerNick, "QIMEN_CP_NOTIFY");
                                            }
                                        }
                                        SuccessCount = 1;
                                    }
                                }
                                else
                                {
                                    if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                    }
                                    if (response.PrintStatus == 1)
                                    {
                                        TradeStatusManager.SetPrintedExpress(form.Trade.Tid, true);
                                        if (Utility.IsTBTrade(form.Trade.SellerNick))
                                        {
                                            Main.PushTBTradeTraceToQueue(form.Trade.Tid.ToString(), form.Trade.SellerNick, "QIMEN_CP_NOTIFY");
                                        }
                                    }
                                    SuccessCount = 1;
                                }

                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the handler wired to the cancel-waybill button. It asks for confirmation,
        /// showing the number of ids, before cancelling.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            List<String> orders = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Cells["colOrderId"].Value != null)
                {
                    orders.Add(rows[i].Cells["colOrderId"].Value.ToString());
                }
            }
            if (orders.Count > 0)
            {
                if (Utility.ShowConfirmDialog("确定取消这" + orders.Count + "个电子面单吗？"))
                {
                    Cancel(orders);
                }
            }
            else
            {
                MessageBox.Show("没有可取消的订单");
            }
        }

        /// <summary>
        /// Same worker pattern as Submit and PrintOnly, with the list of order ids as the argument.
        /// </summary>
        private void Cancel(List<String> orders)
        {
            if (requestCancelWorker != null)
            {
                requestCancelWorker.CancelAsync();
            }

            Utility.ShowWait(this, null);
            requestCancelWorker = new BackgroundWorker();
            requestCancelWorker.WorkerSupportsCancellation = true;
            requestCancelWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
            requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
            requestCancelWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Cancels all ids in one call. For each requested id with a Status 1 reply that is also in
        /// the cache, it collects the cached mail number and removes the cache entry, so a later
        /// print fetches new data. Ids that were never cached in this dialog are not passed to
        /// UpdateCanceled.
        /// </summary>
        void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<String> orders = e.Argument as List<String>;
            Dictionary<String, YundaOrderResponse> responses = YundaApi.CancelOrders(orders, partnerId, pwd);
            List<String> cancelOrders = new List<string>();

            foreach (String key in orders)
            {
                if (responses.ContainsKey(key) && responses[key].Status == 1 && this.responses.ContainsKey(key))
                {
                    cancelOrders.Add(this.responses[key].MailNo);
                    this.responses.Remove(key);
                }
            }
            if (cancelOrders.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled("YUNDA", cancelOrders);
            }

            e.Result = responses;
        }

        /// <summary>
        /// Writes "0" as the cleared waybill number into the grid, the message's ExpressCode and
        /// the trade records. The cancel reply itself is then cached under the id. PrintOnly reuses
        /// an entry only when its PdfInfo is non-empty.
        /// </summary>
        void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) { return; }

            Utility.CancelWait(this);
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            Dictionary<String, YundaOrderResponse> responses = e.Result as Dictionary<String, YundaOrderResponse>;
            foreach (String key in responses.Keys)
            {
                YundaOrderResponse response = responses[key];
                this.responses[key] = response;
                DataGridViewRow row = FindRow(key);
                if (row != null)
                {
                    if (response.Status == 0)
                    {
                        row.Cells["colResult"].Value = response.Message;
                        row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        row.Cells["colResult"].Value = response.Message;
                        row.Cells["colMainNo"].Value = "0";
                        row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    }
                    // Trade records are cleared only for a successful cancel reply that also
                    // carries a mail number.
                    if (response.Status == 1 && !String.IsNullOrEmpty(response.MailNo))
                    {
                        row.Cells["colMainNo"].Value = "0";
                        if (row.Tag != null)
                        {
                            ExpressMessage form = row.Tag as ExpressMessage;
                            form.ExpressCode = "0";
                            if (form.Trade != null)
                            {
                                if (!String.IsNullOrEmpty(form.Trade.BuyerMemo))
                                {
                                    String[] tidString = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (String tid in tidString)
                                    {
                                        long tidLong = long.Parse(tid);
                                        if (TradeStatusManager.FindTrade(tidLong) <= 0)
                                        {
                                            TradeStatusManager.CreateTrade(form.Trade.SellerNick, tidLong, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                        }
                                        TradeStatusManager.SaveExpressInfo(tidLong, "YUNDA", "0");
                                        // As in the other handlers, this is set to 1 rather than
                                        // counted.
                                        SuccessCount = 1;
                                    }
                                }
                                else
                                {
                                    if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(form.Trade.Tid, "YUNDA", "0");
                                    SuccessCount = 1;
                                }

                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Validates first, then creates waybills and prints them in the same worker run.
        /// </summary>
        private void btnAuto_Click(object sender, EventArgs e)
        {
            if (checkData())
            {
                OrderAndPrint(true);
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

        /// <summary>
        /// Writes "True" or "False" text into every row's checkbox cell. This matches colId's
        /// TrueValue and FalseValue, and GetCheckedRows parses the text back.
        /// </summary>
        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkHeader = sender as CheckBox;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                grdTrades.Rows[i].Cells[0].Value = chkHeader.Checked.ToString();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Column index 4 is the goods list column. It is read-only in the grid, so this dialog is
        /// the only way to edit it, and setting Value from code works despite ReadOnly. ColumnIndex
        /// stays the same when the user drags columns into a new order.
        /// </summary>
        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                if (e.ColumnIndex == 4) //商品清单
                {
                    DlgWareExplainText dlgEdit = new DlgWareExplainText();
                    dlgEdit.Title = "商品清单";
                    dlgEdit.Content = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                    if (dlgEdit.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlgEdit.Content;
                    }
                }
            }
        }

        /// <summary>
        /// Commits a checkbox edit at once, so the cell value changes on the click instead of when
        /// focus leaves the cell. The parameter hides the grdTrades field but refers to the same
        /// grid.
        /// </summary>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView grdTrades = sender as DataGridView;
            if (grdTrades.IsCurrentCellDirty)
            {
                if (grdTrades.CurrentCell.ColumnIndex == 0)
                {
                    grdTrades.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Draws a row number starting at 1 into the row header, so RowIndex 0 shows "1". It is
        /// drawn 12 and 5 pixels in from the row's corner. When the row style has no font, the
        /// grid's default cell font is used.
        /// </summary>
        private void grdTrades_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
            {
                string sRowIdx = e.RowIndex.ToString();
                int j = 0;
                j = Convert.ToInt32(sRowIdx) + 1;//让rowindex+1再赋值给string类型的j再利用DrawString()方法在rowheader中画行号
                string jj = j.ToString();
                e.Graphics.DrawString((jj), e.InheritedRowStyle.Font ?? ((DataGridView)sender).DefaultCellStyle.Font, b, e.RowBounds.Location.X + 12, e.RowBounds.Location.Y + 5);
            }
        }


    }
}
