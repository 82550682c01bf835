/*
 * Cancels and prints electronic waybills for the checked rows of grdTrades, each row identified by
 * the key BuildWaybillKey makes from its order id and package id. Cancel and print both gather
 * their input on the UI thread and start a BackgroundWorker: DoWork makes one remote call per
 * waybill, and ProgressChanged, raised on the UI thread, writes each result into the grid. The
 * dictionaries waybillResponses (key to a response holding waybillCode and printData) and
 * wlbWaybillCodeV2Result (key to a routing record) are shared. btnPrint_Click adds missing
 * records, the print worker stores responses, and a successful cancel removes both, so a later
 * print fetches them again. The print completion handler builds a form only when both are present,
 * then Print asks about repeat printing and sends the forms to the printer selected in lstPrinter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 面单自动分配窗体
    /// </summary>
    public partial class DlgPrintAL : BasicForm
    {
        /// <summary>
        /// Completion handler for a worker started elsewhere. It saves the selected branch address
        /// as the default for this carrier, re-enables quick print and hides the progress bar.
        /// </summary>
        void requestWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The worker finishes asynchronously, so the form may already be closed; touching its
            // controls after that would fail.
            if (this.IsDisposed) { return; }
            AlibabaUtil.AlBranchAccount site = cmbSite.SelectedItem as AlibabaUtil.AlBranchAccount;
            if (site != null)
            {
                // The default is stored under "A-" plus the carrier code, so each carrier keeps
                // its own branch. The whole map is then written back as one serialized setting.
                UserSetting.DefaultELogisticsBranch["A-" + wlbServer.CpCode] = site.BranchAddress;
                UserSetting.SaveSettingValue("DefaultELogisticsBranch", UserSetting.DefaultELogisticsBranchToString());
            }
            btnQuickPrint.Enabled = true;
            Utility.CancelProgressBar(this);
        }

        /// <summary>
        /// Finds the grid row for a waybill key split back into order id and package id. A row
        /// matches when its trimmed order id and its filtered package id both equal the arguments.
        /// Returns null if no row matches or orderNo is empty in every row.
        /// </summary>
        private DataGridViewRow FindRow(string orderNo, string packageId)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null)
                {
                    if (orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()) && packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
                    {
                        return grdTrades.Rows[i];
                    }
                    // A 32-character orderNo is also compared with the UTF-8 MD5 of each row's
                    // order id. A key that carries the hashed form of an order id still finds its
                    // row this way, as long as the package id also matches.
                    if (orderNo.Length == 32)
                    {
                        string orderNoMd5 = Utility.MD5Encode(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim(), Encoding.UTF8);
                        if (orderNoMd5.Equals(orderNo) && packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
                        {
                            return grdTrades.Rows[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on order id plus the waybill number currently in colMainNo. The cancel progress
        /// handler uses this because a waybill number names one package. After a successful cancel
        /// clears colMainNo, the row no longer matches.
        /// </summary>
        private DataGridViewRow FindRowByCode(string orderNo, string waybillCode)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()) && waybillCode.Equals(GetCellValue(grdTrades.Rows[i].Cells["colMainNo"])))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the branch and its waybill balance, validates the grid, then creates waybills for
        /// all checked rows through OrderCreate.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            //判断是否网点余额是否足够
            if (cmbSite.Items.Count <= 0)
            {
                MessageBox.Show(sellerNick + " 尚未开通" + WlbServer.Name + "电子面单服务。\n\n请先前往阿里店铺后台申请");
                Utility.OpenWebUrl("https://waybill.wuliu.taobao.com/myServiceProviders.htm");
                return;
            }
            AlibabaUtil.AlBranchAccount gsite = cmbSite.SelectedItem as AlibabaUtil.AlBranchAccount;
            if (gsite == null || string.IsNullOrEmpty(gsite.BranchAddress))
            {
                MessageBox.Show("请先选择物流网点");
                return;
            }
            // The balance is checked only for cpType 2 or for branches whose address carries the
            // bracketed prefix tested here.
            if (cpType == 2 || gsite.BranchAddress.StartsWith("[超享]"))
            {
                List<DataGridViewRow> os = GetCheckedRows(grdTrades);
                int needCount = 0;
                for (int i = 0; i < os.Count; i++)
                {
                    // A row needs a new waybill when it has an order id and colMainNo is null or
                    // at most one character long. Rows that already have a number don't use up the
                    // balance.
                    if (os[i].Cells["colOrderId"].Value != null && (os[i].Cells["colMainNo"].Value == null || os[i].Cells["colMainNo"].Value.ToString().Length <= 1))
                    {
                        needCount += 1;
                    }
                }
                // A zero or negative balance blocks creation outright. A positive but short
                // balance only asks first. For example, a balance of 3 with 5 rows needed shows
                // the question, while a balance of 0 with 5 needed stops.
                if (gsite.Quantity <= 0 && needCount > 0)
                {
                    MessageBox.Show("面单余额不足，请与该物流网点联系");
                    return;
                }
                if (gsite.Quantity < needCount && !Utility.ShowQuestionDialog("面单余额不足" + needCount + "单，是否继续生成电子面单？"))
                {
                    return;
                }
            }
            // checkData marks bad rows with a red icon. Creation runs only when it passes, and the
            // checked rows are read again afterwards.
            if (checkData())
            {
                List<DataGridViewRow> os = GetCheckedRows(grdTrades);
                if (os.Count <= 0)
                {
                    MessageBox.Show("请先选择订单");
                    return;
                }
                OrderCreate(os);
                if (cmbServiceType.Visible && cmbServiceType.Items.Count > 1 && cmbServiceType.SelectedItem != null) { return; }
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

        /// <summary>
        /// Builds one cancel request per checked row that already has a waybill number longer than
        /// one character. Rows without a number are skipped silently. If none remain, nothing is
        /// sent.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Dictionary<string, JsonObject> orders = new Dictionary<string, JsonObject>();
            List<DataGridViewRow> os = GetCheckedRows(grdTrades);
            if (os.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            for (int i = 0; i < os.Count; i++)
            {
                if (os[i].Cells["colOrderId"].Value != null && os[i].Cells["colMainNo"].Value != null && os[i].Cells["colMainNo"].Value.ToString().Trim().Length > 1)
                {
                    string orderId = os[i].Cells["colOrderId"].Value.ToString().Trim();
                    string packageId = PackageIdFilter(GetCellValue(os[i].Cells["colPackageId"]));
                    // Keyed the same way as the print path, so two checked rows with the same
                    // order id and package id produce a single request.
                    string theOrderNo = BuildWaybillKey(orderId, packageId);

                    JsonObject order = new JsonObject();
                    order.Put("cpCode", WlbServer.CpCode);
                    order.Put("waybillCode", os[i].Cells["colMainNo"].Value.ToString().Trim());
                    // For carrier code FWSY the cpCode written just above is replaced by the fixed
                    // code the request uses for it. The print path makes the same substitution.
                    if ("FWSY".Equals(wlbServer.CpCode))
                    {
                        order.Put("cpCode", "LE09252050");
                    }
                    orders[theOrderNo] = order;
                }
            }
            if (orders.Count <= 0)
            {
                MessageBox.Show("没有可取消的订单");
                return;
            }
            // The confirmation shows the number of distinct waybills to cancel, which can be lower
            // than the number of checked rows.
            if (Utility.ShowConfirmDialog("确定取消这"+orders.Count+"个电子面单吗？"))
            {
                Cancel(orders);
            }
        }

        /// <summary>
        /// Starts the cancel worker. The progress bar's maximum is the number of waybills, and each
        /// finished cancel reports its running count as the progress value.
        /// </summary>
        private void Cancel(Dictionary<string, JsonObject> orders)
        {
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            System.ComponentModel.BackgroundWorker requestSendWorker = new System.ComponentModel.BackgroundWorker();
            requestSendWorker.WorkerSupportsCancellation = true;
            requestSendWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestCancelWorker_DoWork);
            requestSendWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
            requestSendWorker.WorkerReportsProgress = true;
            requestSendWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);
            requestSendWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs on a worker thread. Each waybill is cancelled in turn and reported through
        /// ReportProgress, so all grid updates happen in requestCancelWorker_ProgressChanged.
        /// </summary>
        void requestCancelWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Dictionary<string, JsonObject> orders = e.Argument as Dictionary<string, JsonObject>;
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            List<string> canceledCodes = new List<string>();
            int count = 0;

            foreach (string waybillKey in orders.Keys)
            {
                JsonObject o = orders[waybillKey];
                string waybillNo = (string)o["waybillCode"];

                string theCancelError = null;
                // A failed call is not retried. Its error text is passed on in the progress
                // report, and the waybill is left out of canceledCodes.
                bool cancelResponse = AlibabaUtil.RequestWaybillCancel(accessToken, o, out theCancelError);
                if (cancelResponse)
                {
                    canceledCodes.Add(waybillNo);
                }

                count = count + 1;
                // Only the order-id part of the key is sent back. The UI side finds the row by
                // order id plus waybill number, so the package id isn't needed.
                string[] keys = ParseWaybillKey(waybillKey);
                worker.ReportProgress(count, new object[] { keys[0], waybillNo, theCancelError });
            }

            // Successful cancels are marked in the local waybill table in one batch after the
            // loop, so a failure earlier in the loop never marks them.
            if (canceledCodes.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled(WlbServer.CpCode, canceledCodes);
            }

            e.Result = true;
        }

        /// <summary>
        /// Applies one cancel result to its row. A null error is shown as a success: the waybill
        /// cell is cleared and the cached print data for that waybill is dropped.
        /// </summary>
        void requestCancelWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            object[] arr = e.UserState as object[];
            string orderId = arr[0] as string;
            string waybillNo = arr[1] as string;
            string err = arr[2] as string;
            DataGridViewRow r = FindRowByCode(orderId, waybillNo);
            if (r != null)
            {
                if (err != null)
                {
                    r.Cells["colResult"].Value = err;
                    r.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    r.Cells["colResult"].Value = "取消成功";
                    r.Cells["colMainNo"].Value = string.Empty;
                    r.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;

                    //按写打结果找到相应的订单号
                    List<string> outId = new List<string>();
                    // Matching keys are collected first and removed afterwards, because removing
                    // entries while enumerating a Dictionary throws. Every key whose cached
                    // response has this waybill number is removed, not only this row's key.
                    foreach (var orderNoKey in waybillResponses.Keys)
                    {
                        if (waybillResponses[orderNoKey]["waybillCode"].Equals(waybillNo))
                        {
                            outId.Add(orderNoKey);
                        }
                    }
                    foreach (var orderNoKey in outId)
                    {
                        waybillResponses.Remove(orderNoKey);
                        // The routing record is removed as well, so the next print of this order
                        // builds a new one in btnPrint_Click.
                        wlbWaybillCodeV2Result.Remove(orderNoKey);
                    }

                    if (r.Tag != null)
                    {
                        ExpressMessage f = r.Tag as ExpressMessage;
                        // The express code "0" is what gets saved against the trade(s) below,
                        // which replaces the cancelled number in the trade status store.
                        f.ExpressCode = "0";
                        // The trade record is updated only when the trade has a positive tid and a
                        // seller nick. Otherwise only the grid and caches change.
                        if (f.Trade != null && f.Trade.Tid > 0 && !string.IsNullOrEmpty(f.Trade.SellerNick))
                        {
                            // A non-empty BuyerMemo is treated as a comma-separated list of merged
                            // trade ids. Each non-empty part is parsed as a long, and its trade record is
                            // created if missing before the express info is saved.
                            if (!string.IsNullOrEmpty(f.Trade.BuyerMemo))
                            {
                                string[] tids = f.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string tid in tids)
                                {
                                    long orderno = long.Parse(tid);
                                    if (TradeStatusManager.FindTrade(orderno) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(f.Trade.SellerNick, orderno, f.Trade.BuyerNick, f.Trade.Created, f.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(orderno, WlbServer.CompanyCode, f.ExpressCode);
                                    //保存检测到的成功项
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                if (TradeStatusManager.FindTrade(f.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(f.Trade.SellerNick, f.Trade.Tid, f.Trade.BuyerNick, f.Trade.Created, f.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(f.Trade.Tid, WlbServer.CompanyCode, f.ExpressCode);
                                //保存检测到的成功项
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            // The progress value is the count of finished cancels, so the bar and the text both
            // advance by one per waybill.
            Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        void requestCancelWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) { return; }
            Utility.CancelProgressBar(this);
        }

        /// <summary>
        /// Checks the selection, printer, template and branch, then builds a map from waybill key
        /// to waybill number for the checked rows and starts the print check.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> os = GetCheckedRows(grdTrades);
            if (os.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            if (lstPrinter.SelectedIndex < 0)
            {
                MessageBox.Show("请选择打印机");
                return;
            }

            // The last template entry is rejected in the same way as having no selection.
            if (cmbTemplate.SelectedIndex < 0 || cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1)
            {
                MessageBox.Show("请选择打印模板");
                return;
            }
            AlibabaUtil.AlBranchAccount site = cmbSite.SelectedItem as AlibabaUtil.AlBranchAccount;
            if (site == null)
            {
                MessageBox.Show("请先选择物流网点");
                return;
            }
            Dictionary<string, string> forms = new Dictionary<string, string>();
            for (int i = 0; i < os.Count; i++)
            {
                string orderId = GetCellValue(os[i].Cells["colOrderId"]);
                string waybillNo = GetCellValue(os[i].Cells["colMainNo"]);
                string packageId = PackageIdFilter(GetCellValue(os[i].Cells["colPackageId"]));
                string theOrderNo = BuildWaybillKey(orderId, packageId);
                // A number of two characters or fewer counts as missing. An empty string tells the
                // print worker to report "generate first" for that row.
                if (string.IsNullOrEmpty(waybillNo) || waybillNo.Length <= 2)
                {
                    forms[theOrderNo] = string.Empty;//单号为空时处理为空字符串
                }
                else
                {
                    forms[theOrderNo] = waybillNo;
                }

                // A routing record is made from the row's ExpressMessage only when the key has
                // none yet. A record cached from earlier, such as one made at creation, is kept.
                if (!wlbWaybillCodeV2Result.ContainsKey(theOrderNo))
                {
                    ExpressMessage printInfo = os[i].Tag as ExpressMessage;
                    WlbWaybillCodeV2 codeInfo = new WlbWaybillCodeV2();
                    codeInfo.Branch = site.BranchCode;
                    codeInfo.ProductType = GetProductTypeName();
                    codeInfo.SellerNick = printInfo.SellerNick;
                    codeInfo.OrderId = orderId;
                    codeInfo.PackageId = packageId;
                    codeInfo.CP = WlbServer.CpCode;
                    codeInfo.Province = printInfo.ReceiverProvince;
                    codeInfo.City = printInfo.ReceiverCity;
                    codeInfo.Town = printInfo.ReceiverTown;
                    codeInfo.Address = printInfo.ReceiverAddress;
                    codeInfo.Mobile = printInfo.ReceiverMobile;
                    // The landline number is used when the mobile is empty.
                    if (string.IsNullOrEmpty(codeInfo.Mobile)) { codeInfo.Mobile = printInfo.ReceiverTel; }
                    codeInfo.Name = printInfo.ReceiverName;
                    if (!string.IsNullOrEmpty(printInfo.Weight))
                    {
                        // Weight text like "1.5KG" has its unit removed and is parsed as 1.5.
                        codeInfo.Weight = Utility.ParseDecimal(printInfo.Weight.Replace("KG", string.Empty).Trim());
                    }
                    codeInfo.PrintConfig = printInfo[wareExplainFormat].ToString();
                    codeInfo.Memo = printInfo.OrderNote;
                    wlbWaybillCodeV2Result[theOrderNo] = codeInfo;
                }
            }

            // Only the preview button asks for confirmation above 100 waybills. For example,
            // previewing 150 asks first, while printing 150 does not.
            if (sender == btnPreviewCainiao && forms.Count > 100 && !Utility.ShowConfirmDialog("预览过多面单可能导致电脑卡死，确定要预览吗" + forms.Count + "个面单吗？"))
            {
                return;
            }

            if (forms.Count > 0)
            {
                CheckPrint(forms, sender == btnPreviewCainiao);
            }
            else
            {
                MessageBox.Show("打印失败，无有效订单");
            }
        }

        /// <summary>
        /// Starts the print-check worker. The orders map and the preview flag travel as one object
        /// array and come back unchanged in e.Result, so the completion handler knows what was
        /// asked for.
        /// </summary>
        void CheckPrint(Dictionary<string, string> orders, bool preview)
        {
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            System.ComponentModel.BackgroundWorker requestSendWorker = new System.ComponentModel.BackgroundWorker();
            requestSendWorker.WorkerSupportsCancellation = true;
            requestSendWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestPrintWorker_DoWork);
            requestSendWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestPrintWorker_RunWorkerCompleted);
            requestSendWorker.WorkerReportsProgress = true;
            requestSendWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(requestPrintWorker_ProgressChanged);
            requestSendWorker.RunWorkerAsync(new object[] { orders, preview });
        }

        /// <summary>
        /// Sorts the keys into three groups. Keys with a cached response are reported at once. Keys
        /// without a waybill number are reported as errors. The rest are fetched one by one in the
        /// second loop.
        /// </summary>
        void requestPrintWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            object[] arr = e.Argument as object[];
            //orders Key是订单号，Value是面单号
            Dictionary<string, string> orders = arr[0] as Dictionary<string, string>;
            bool preview = (bool)arr[1];
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            int count = 1;
            List<string> toBeRequest = new List<string>();
            foreach (string orderNo in orders.Keys)
            {
                // A cached response skips the remote call. Its reports use progress 0, so only
                // remote checks and errors advance the counter.
                if (waybillResponses.ContainsKey(orderNo))
                {
                    string waybillCode = orders[orderNo];
                    WlbWaybillCodeV2 code = WlbWaybillCodeV2Manager.FindCodeByCode(WlbServer.CpCode, waybillCode);
                    // A Printed time later than the 1970 epoch means the waybill was printed
                    // before. The "PRINTED" marker makes the UI label the row as a repeat print
                    // rather than an error.
                    if (code != null && code.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                    {
                        worker.ReportProgress(0, new object[] { orderNo, waybillResponses[orderNo]["waybillCode"], "PRINTED" });
                    }
                    else
                    {
                        worker.ReportProgress(0, new object[] { orderNo, waybillResponses[orderNo]["waybillCode"], null });
                    }
                }
                else if (string.IsNullOrEmpty(orders[orderNo]))
                {
                    worker.ReportProgress(count++, new object[] { orderNo, null, "请生成面单后再打印" });
                }
                else
                {
                    toBeRequest.Add(orderNo);
                }
            }

            foreach (string orderNo in toBeRequest)
            {
                string waybillCode = orders[orderNo];
                WlbWaybillCodeV2 code = WlbWaybillCodeV2Manager.FindCodeByCode(WlbServer.CpCode, waybillCode);
                // A number with no local waybill record can't be looked up remotely, so it gets
                // the same "generate first" message as an empty number.
                if (code == null)
                {
                    worker.ReportProgress(count++, new object[] { orderNo, null, "请生成面单后再打印" });
                    continue;
                }

                string cpCode = WlbServer.CpCode;
                if ("FWSY".Equals(cpCode))
                {
                    cpCode = "LE09252050";
                }
                string theCancelError = null;
                // On success the response is cached under the key. That cache is what makes the
                // completion handler include the row in the printout.
                JsonObject result = AlibabaUtil.RequestWaybillByCodes(accessToken, cpCode, waybillCode, out theCancelError);
                if (result != null && string.IsNullOrEmpty(theCancelError))
                {
                    waybillResponses[orderNo] = result;
                    if (code != null && code.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                    {
                        worker.ReportProgress(count++, new object[] { orderNo, waybillCode, "PRINTED" });
                    }
                    else
                    {
                        worker.ReportProgress(count++, new object[] { orderNo, waybillCode, null });
                    }
                }
                else if (theCancelError != null)
                {
                    worker.ReportProgress(count++, new object[] { orderNo, null, theCancelError });
                }
                else
                {
                    worker.ReportProgress(count++, new object[] { orderNo, null, "请生成面单后再打印" });
                }
            }

            e.Result = new object[] { orders, preview };
        }

        /// <summary>
        /// Copies recipient and routing fields from a JSON print-data text into the given record.
        /// When there is no "data" object, nothing is copied.
        /// </summary>
        private static void FillToWlbWaybillCodeV2(string printDataTxt, WlbWaybillCodeV2 code)
        {
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(printDataTxt)));
                if (json.Contains("data"))
                {
                    JsonObject awb = json["data"] as JsonObject;
                    code.CP = Utility.GetStringValue(awb["cpCode"]);
                    JsonObject recipient = awb["recipient"] as JsonObject;
                    // The phone number is used when the mobile is empty.
                    code.Mobile = Utility.GetStringValue(recipient["mobile"]);
                    if (string.IsNullOrEmpty(code.Mobile))
                    {
                        code.Mobile = Utility.GetStringValue(recipient["phone"]);
                    }
                    code.Name = Utility.GetStringValue(recipient["name"]);
                    JsonObject category = recipient["address"] as JsonObject;
                    code.Province = Utility.GetStringValue(category["province"]);
                    code.City = Utility.GetStringValue(category["city"]);
                    code.Town = Utility.GetStringValue(category["district"]);
                    code.Address = Utility.GetStringValue(category["detail"]);
                    JsonObject routing = awb["routingInfo"] as JsonObject;
                    // Each routing part is optional. A missing sortation, consolidation, origin or
                    // routeCode leaves the matching fields of the record as they were.
                    if (routing.Contains("sortation"))
                    {
                        JsonObject custom = routing["sortation"] as JsonObject;
                        code.ShortAddress = (string)custom["name"];
                    }
                    if (routing.Contains("consolidation"))
                    {
                        JsonObject custom = routing["consolidation"] as JsonObject;
                        code.PackageCenterCode = Utility.GetStringValue(custom["code"]);
                        code.PackageCenterName = Utility.GetStringValue(custom["name"]);
                    }
                    // For the carrier code tested here, a missing consolidation code is looked up
                    // from the province, city and district through the transfer-center API. An
                    // error response leaves it empty.
                    if (code.CP.Equals("YTO") && string.IsNullOrEmpty(code.PackageCenterCode))
                    {
                        YTOTransferCenterResponse response = YTOApi.RequestTransferCenter(code.Province, code.City, code.Town);
                        if (response != null && !response.IsError)
                        {
                            code.PackageCenterCode = response.TransferCenterCode;
                            code.PackageCenterName = response.TransferCenterName;
                        }
                    }
                    if (routing.Contains("origin"))
                    {
                        JsonObject origin = routing["origin"] as JsonObject;
                        code.ShippingCode = Utility.GetStringValue(origin["code"]);
                        code.ShippingName = Utility.GetStringValue(origin["name"]);
                    }
                    if (routing.Contains("routeCode"))
                    {
                        code.ConsigneeCode = Utility.GetStringValue(routing["routeCode"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Applies one print-check result to the row found by order id and package id. "PRINTED" is
        /// shown as a warning in orange, other error texts in red, and success in blue. A returned
        /// waybill number is written into colMainNo.
        /// </summary>
        void requestPrintWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            object[] arr = e.UserState as object[];
            string[] key = ParseWaybillKey(arr[0] as string);
            string orderId = key[0];
            string packageId = key[1];
            string waybillNo = arr[1] as string;
            string err = arr[2] as string;
            DataGridViewRow r = FindRow(orderId, packageId);
            if (r != null)
            {
                if (err != null)
                {
                    if ("PRINTED".Equals(err))
                    {
                        if (!string.IsNullOrEmpty(waybillNo))
                        {
                            r.Cells["colMainNo"].Value = waybillNo;
                        }
                        r.Cells["colResult"].Value = "已校验，面单属重复打印";
                        r.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Orange;
                    }
                    else
                    {
                        r.Cells["colResult"].Value = err;
                        r.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                    }
                }
                else
                {
                    r.Cells["colResult"].Value = "打印校验成功";
                    r.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    if (!string.IsNullOrEmpty(waybillNo))
                    {
                        r.Cells["colMainNo"].Value = waybillNo;
                    }
                }
            }
            // Cached responses report 0, so the bar can stay still while those rows already show
            // their result.
            Utility.SetProgressBar(this, e.ProgressPercentage, "打印校验，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// Once the check is done, builds one print form for each requested key that still has a
        /// grid row, a cached response and a routing record, then prints them all.
        /// </summary>
        void requestPrintWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) { return; }
            Utility.CancelProgressBar(this);

            // An exception thrown in DoWork shows up here. The whole print is dropped, even for
            // rows that were checked successfully.
            if (e.Error != null)
            {
                MessageBox.Show("打印校验失败：" + e.Error.Message);
                return;
            }
            object[] arr = e.Result as object[];
            //orders Key是订单号，Value是面单号
            Dictionary<string, string> orders = arr[0] as Dictionary<string, string>;
            bool preview = (bool)arr[1];
            List<ExpressMessage> ds = new List<ExpressMessage>();
            int no = 1;
            // Keys whose check failed have no cached response and are skipped here. Their rows
            // keep the error written by the progress handler.
            foreach (string k in orders.Keys)
            {
                string[] key = ParseWaybillKey(k);
                string orderId = key[0];
                string packageId = key[1];
                DataGridViewRow r = FindRow(orderId, packageId);
                if (r != null && waybillResponses.ContainsKey(k))
                {
                    WlbWaybillCodeV2 code = null;
                    if (wlbWaybillCodeV2Result.ContainsKey(k))
                    {
                        code = wlbWaybillCodeV2Result[k];
                    }
                    if (code != null)
                    {
                        ExpressMessage f = r.Tag as ExpressMessage;
                        // Several order ids in one cell are shortened by BuildSimpleOrderId, for
                        // example "A,B,C" becomes "AH3".
                        f.OrderId = BuildSimpleOrderId(GetCellValue(r.Cells["colOrderId"]));
                        f.ExpressCode = (string)waybillResponses[k]["waybillCode"];
                        // PushRowDataToForm copies the edited grid values over the stored form,
                        // including ReceiverSite. The routing record can then override that site
                        // just below.
                        PushRowDataToForm(r, f);
                        double weight = Utility.ParseDouble(GetCellValue(r.Cells["colWeight"]));
                        // The weight set by PushRowDataToForm is replaced here. "2" becomes "2KG",
                        // while "0" or text that isn't a number becomes empty.
                        if (weight > 0)
                        {
                            f.Weight = GetCellValue(r.Cells["colWeight"]) + "KG";
                        }
                        else
                        {
                            f.Weight = string.Empty;
                        }
                        if (code != null)
                        {
                            if (!string.IsNullOrEmpty(code.ShortAddress))
                            {
                                f.ReceiverSite = code.ShortAddress;
                            }
                            f.ReceiverSiteCode = code.ConsigneeCode;
                            if (!string.IsNullOrEmpty(code.ShippingName))
                            {
                                f.SenderSite = code.ShippingName;
                            }
                            f.SenderSiteCode = code.ShippingCode;
                            f.PackageCenterCode = code.PackageCenterCode;
                            f.PackageCenterName = code.PackageCenterName;
                        }
                        if (cmbServiceType.Visible && cmbServiceType.SelectedItem != null)
                        {
                            f.Extend1 = ((Option)cmbServiceType.SelectedItem).Text;
                        }

                        ShopMail defaultMail = AppCache.GetShopMail(f.SellerNick);
                        // The shop's default website is filled in only when the form has none and
                        // the shop's value isn't blank.
                        if (defaultMail != null && !string.IsNullOrEmpty(defaultMail.Website.Trim()) && string.IsNullOrEmpty(f.Website))
                        {
                            f.Website = defaultMail.Website;
                        }
                        // ReBuildForm returns the form that is used from here on, so the page
                        // number and print data are set on the returned object.
                        f = WlbServer.ReBuildForm(f);
                        // Page numbers count only the forms actually added, in key order, starting
                        // at 1.
                        f.PageNo = no.ToString();
                        no = no + 1;
                        f.Extend10 = (string)waybillResponses[k]["printData"];
                        ds.Add(f);
                    }
                }
            }
            if (ds.Count <= 0)
            {
                MessageBox.Show("打印失败，无有效订单");
                return;
            }
            Print(ds, preview);
        }

        /// <summary>
        /// Copies the row's current cell values into the form so edits made in the grid are
        /// printed. The sender name and mobile are overwritten only when their cells are not empty.
        /// </summary>
        private void PushRowDataToForm(DataGridViewRow row, ExpressMessage form)
        {
            form[this.wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);
            form.OrderNum = GetCellValue(row.Cells["colNum"]);
            form.Weight = GetCellValue(row.Cells["colWeight"]);
            form.ReceiverName = GetCellValue(row.Cells["colName"]);
            form.ReceiverTel = GetCellValue(row.Cells["colPhone"]);
            form.ReceiverMobile = GetCellValue(row.Cells["colMobile"]);
            form.ReceiverProvince = GetCellValue(row.Cells["colState"]);
            form.ReceiverCity = GetCellValue(row.Cells["colCity"]);
            form.ReceiverTown = GetCellValue(row.Cells["colDistrict"]);
            form.ReceiverAddress = GetCellValue(row.Cells["colAddress"]);
            form.ReceiverZipcode = GetCellValue(row.Cells["colZipcode"]);
            // Province, city and district are joined with single spaces. Empty parts still leave
            // their spaces, so "P", "", "T" gives "P  T".
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
            form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
            form.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
            form.OrderNote = GetCellValue(row.Cells["colMemo"]);
            if (colService.Visible)
            {
                form.ExtendData = row.Cells["colService"].Tag;//获得之前保存的物流服务信息
            }
            else
            {
                form.ExtendData = null;
            }
            string senderName = GetCellValue(row.Cells["colSenderName"]);
            if (!string.IsNullOrEmpty(senderName))
            {
                form.SenderName = senderName;
            }
            string senderMobile = GetCellValue(row.Cells["colSenderMobil"]);
            if (!string.IsNullOrEmpty(senderMobile))
            {
                form.SenderMobile = senderMobile;
            }
        }

        /// <summary>
        /// Returns the first id followed by "H" and the count when the text lists several
        /// comma-separated ids. For example, "11,22,33" gives "11H3". Null or empty input is
        /// returned unchanged.
        /// </summary>
        private string BuildSimpleOrderId(string orderIds)
        {
            if (string.IsNullOrEmpty(orderIds))
            {
                return orderIds;
            }
            string[] arr = orderIds.Split(',');
            if (arr.Length > 1)
            {
                return arr[0] + "H" + arr.Length;
            }
            else
            {
                return arr[0];
            }
        }

        /// <summary>
        /// Sends the forms to the selected printer. A real print, unlike a preview, first asks
        /// about repeat printing, records the time and updates the print status and platform
        /// reports.
        /// </summary>
        private void Print(List<ExpressMessage> forms, bool preview)
        {
            if (lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(this.lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }

            // The repeat warning applies only to real prints of more than one form when the user
            // setting is on. It asks if the last such print was under 5 hours ago. The minutes are
            // rounded up, so 12.3 minutes shows as 13.
            if (!preview && forms.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                TimeSpan s = DateTime.Now - lastPrintAllTime;
                if (s.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(s.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
                {
                    return;
                }
            }
            if (!preview)
            {
                // The time is recorded and the status updated before printing, so cancelling the
                // printer step does not undo them.
                lastPrintAllTime = DateTime.Now;
                UpdatePrintStatus(forms);
                if (Utility.IsJoinInKS())
                {
                    KuaiShouUtil.LogOrder(forms, 8);
                }
                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.ReportOrderQuery(forms, "print_order_list", true);
                }
            }
            PrintWithCainiao(forms, lstPrinter.SelectedItem.ToString(), preview);
        }
    }
}
