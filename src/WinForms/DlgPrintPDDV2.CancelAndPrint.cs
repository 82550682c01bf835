/*
 * Handles the cancel, print-check and print actions of a waybill dialog whose grid grdTrades holds
 * one row per order and package. Cancel collects checked rows that carry a waybill code and
 * cancels each one on a BackgroundWorker through PinDuoDuoUtil. On the UI thread it then clears
 * the row and drops the matching entries from the shared caches waybillResponses and
 * pddWaybillCodeV2Result. Print builds a key from order id and package id for each checked row and
 * seeds pddWaybillCodeV2Result; a worker then checks or fetches each waybill into waybillResponses
 * while progress events mark grid rows. When that worker completes, each key with both cache
 * entries becomes an ExpressMessage page that is handed to Print.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.DataProviders;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintPDDV2 : BasicForm
    {
        /// <summary>
        /// Scans the grid in row order and returns the first row whose trimmed colOrderId and
        /// filtered colPackageId match, or null. When the plain order id differs and orderNo is 32
        /// characters long, orderNo is compared with the MD5 of the row's trimmed order id instead,
        /// so a hashed order number still finds its row. Both comparisons are exact and
        /// case-sensitive.
        /// </summary>
        private DataGridViewRow FindRow(string orderNo, string packageId)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                // Rows with an empty order cell can't match, and calling ToString on their null
                // Value below would throw.
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null)
                {
                    // The cell's package id goes through PackageIdFilter, as it did when the key
                    // was built in btnPrint_Click, so ids parsed back from a key compare equal.
                    if (orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim())
                        && packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
                    {
                        return grdTrades.Rows[i];
                    }
                    else if (orderNo.Length == 32)
                    {
                        // The hash is recomputed for each remaining row, so a 32-character lookup
                        // costs one MD5 per row until a match is found.
                        String md5 = Utility.MD5Encode(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim(), System.Text.UTF8Encoding.UTF8);
                        if (md5.Equals(orderNo)
                        && packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
                        {
                            return grdTrades.Rows[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Works like FindRow but matches on the waybill code in colMainNo instead of the package
        /// id. The cancel progress handler calls it before it clears that cell.
        /// </summary>
        private DataGridViewRow FindRowByCode(string orderNo, string waybillCode)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null
                    && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim())
                    && waybillCode.Equals(GetCellValue(grdTrades.Rows[i].Cells["colMainNo"])))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Generates waybills for the checked rows using the selected branch account. When cpType
        /// is 1 or the branch address starts with the "[超享]" prefix, the account's remaining
        /// Quantity is first compared with the number of checked rows that still lack a waybill.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            PinDuoDuoUtil.PddBranchAccount account = cmbSite.SelectedItem as PinDuoDuoUtil.PddBranchAccount;
            if (account == null)
            {
                System.Windows.Forms.MessageBox.Show("请先选择物流网点");
                return;
            }
            if (cpType == 1 || account.BranchAddress.StartsWith("[超享]"))
            {
                // 超享，平台常规面单最好还是要弹计数器
                List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
                // Counts only rows with an order id whose colMainNo is null or at most one
                // character long. Example: three checked rows with main numbers null, "-" and
                // "YT123" give needPrintCount 2.
                int needPrintCount = 0;
                for (int i = 0; i < checkedRows.Count; i++)
                {
                    if (checkedRows[i].Cells["colOrderId"].Value != null)
                    {
                        if (checkedRows[i].Cells["colMainNo"].Value == null || checkedRows[i].Cells["colMainNo"].Value.ToString().Length <= 1)
                        {
                            needPrintCount++;
                        }
                    }
                }
                // With no balance and at least one waybill needed, generation stops. With some
                // balance that is smaller than the need, the user may choose to go on. Example:
                // Quantity 5 and needPrintCount 8 asks the user; Quantity 0 and needPrintCount 8
                // stops.
                if (account.Quantity <= 0 && needPrintCount > 0)
                {
                    System.Windows.Forms.MessageBox.Show("面单余额不足，请与该物流网点联系");
                    return;
                }
                else if (account.Quantity < needPrintCount)
                {
                    if (!Utility.ShowQuestionDialog("面单余额不足" + needPrintCount + "单，是否继续生成电子面单？"))
                    {
                        return;
                    }
                }
            }
            
            // checkData must pass before anything is generated; otherwise the user is pointed at
            // the flagged rows.
            if (checkData())
            {
                // The checked rows are read again here because the earlier list exists only inside
                // the quota block.
                List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
                if (checkedRows.Count <= 0)
                {
                    System.Windows.Forms.MessageBox.Show("请先选择订单");
                    return;
                }
                OrderCreate(checkedRows);
                // The selected service type is stored as the default only after OrderCreate has
                // returned, and only when the panel is shown, there is more than one choice and an
                // item is selected.
                if (pnlServiceType.Visible && cmbServiceType.Items.Count > 1 && cmbServiceType.SelectedItem != null)
                {
                    pddServer.SetDefaultServiceType(((Option)cmbServiceType.SelectedItem).Value);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("数据有误，请先排查红叹号标注的行");
            } 
        }

        /// <summary>
        /// Collects each checked row that has an order id and a trimmed waybill code longer than
        /// one character, confirms the count with the user and hands the batch to Cancel. Rows
        /// without a waybill are left out without notice, and if none remain the user is told and
        /// nothing is sent.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Dictionary<String, PinDuoDuoUtil.WaybillCancelRequest> orders = new Dictionary<string, PinDuoDuoUtil.WaybillCancelRequest>();
            List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
            if (checkedRows.Count <= 0)
            {
                System.Windows.Forms.MessageBox.Show("请先选择订单");
                return;
            }
            for (int i = 0; i < checkedRows.Count; i++)
            {
                if (checkedRows[i].Cells["colOrderId"].Value != null && checkedRows[i].Cells["colMainNo"].Value != null && checkedRows[i].Cells["colMainNo"].Value.ToString().Trim().Length > 1)
                {
                    string orderId = checkedRows[i].Cells["colOrderId"].Value.ToString().Trim();
                    PinDuoDuoUtil.WaybillCancelRequest req = new PinDuoDuoUtil.WaybillCancelRequest();
                    // Every request uses the dialog's current pddServer.WpCode, not a value taken
                    // from the row.
                    req.wp_code = pddServer.WpCode;
                    req.waybill_code = checkedRows[i].Cells["colMainNo"].Value.ToString().Trim();
                    // Keyed by order id and waybill code, so every checked waybill of an order is
                    // queued for cancel.
                    orders[orderId + "\t" + req.waybill_code] = req;
                }
            }
            if (orders.Count <= 0)
            {
                System.Windows.Forms.MessageBox.Show("没有可取消的订单");
                return;
            }

            // The count in the confirmation is the number of waybills, which can be larger than
            // the number of orders.
            if (Utility.ShowConfirmDialog("确定取消这" + orders.Count + "个电子面单吗？"))
            {
                Cancel(orders);
            }
        }

        /// <summary>
        /// Reports an order's logistics codes on a BackgroundWorker so the UI does not wait. The
        /// arguments travel as an object array that the DoWork handler unpacks in the same order.
        /// codes must not be null, because DoWork copies it into a List.
        /// </summary>
        public void ReportRelationLogistics(String orderSn, String company_code, String[] codes)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(requestReportRelationLogisticsWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestReportRelationLogisticsWorker_RunWorkerCompleted);
            worker.RunWorkerAsync(new object[] { orderSn, company_code, codes });
        }

        private void requestReportRelationLogisticsWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            string orderSn = args[0].ToString();
            string company_code = args[1].ToString();
            string[] codes = args[2] as string[];
            // This call uses sellerNickInit and accessTokenInit rather than the sellerNick and
            // accessToken that cancel and print use. A non-empty result is written out through
            // Utility.WriteLine and stored as the worker result.
            string result = PinDuoDuoUtil.UploadRelationLogistics(sellerNickInit, accessTokenInit, orderSn, company_code, new List<string>(codes));
            if (!String.IsNullOrEmpty(result))
            {
                e.Result = result;
                Utility.WriteLine(result);
            }
        }

        private void requestReportRelationLogisticsWorker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // Returns early when the dialog was closed before the worker finished.
            if (IsDisposed)
            {
                return;
            }
            object result = e.Result;
        }

        /// <summary>
        /// Shows a progress bar sized to the number of waybills, then cancels them on a worker.
        /// ProgressChanged updates one row per waybill, and RunWorkerCompleted closes the bar.
        /// </summary>
        private void Cancel(Dictionary<String, PinDuoDuoUtil.WaybillCancelRequest> orders)
        {
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);
            worker.WorkerReportsProgress = true;
            worker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);
            worker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Runs off the UI thread, so it touches no controls. Each key holds the order id, a tab
        /// and the waybill code, and the order id is recovered by cutting the waybill code and the
        /// tab from the end.
        /// </summary>
        private void requestCancelWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            Dictionary<String, PinDuoDuoUtil.WaybillCancelRequest> arg = e.Argument as Dictionary<String, PinDuoDuoUtil.WaybillCancelRequest>;
            BackgroundWorker worker = sender as BackgroundWorker;
            List<string> cancelCodes = new List<string>();
            int count = 0;
            foreach (String orderId in arg.Keys)
            {
                PinDuoDuoUtil.WaybillCancelRequest req = arg[orderId];
                // Example: key "1001\tYT88" has length 9 and waybill "YT88" has length 4, so
                // Substring(0, 4) gives "1001".
                string rowOrderId = orderId.Substring(0, orderId.Length - req.waybill_code.Length - 1);
                String result = PinDuoDuoUtil.RequestCancelWaybillV2(sellerNick, accessToken, req.wp_code, req.waybill_code, extend);
                // A null result means the cancel succeeded; any string is an error text that is
                // passed on to the row.
                if (result == null)
                {
                    cancelCodes.Add(req.waybill_code);
                }
                count++;
                // The progress value is the running count, not a percentage. The bar was sized to
                // orders.Count, so it fills as each request ends.
                worker.ReportProgress(count, new object[] { rowOrderId, req.waybill_code, result });
            }
            // Successful codes are marked canceled in the local store in one batch after all
            // requests have run.
            if (cancelCodes.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled(PddServer.CpCode, cancelCodes);
            }
            e.Result = true;
        }

        /// <summary>
        /// Runs on the UI thread for each cancel result. The row is found by order id and waybill
        /// code, so the lookup must happen before colMainNo is cleared below. A missing row still
        /// advances the progress bar.
        /// </summary>
        private void requestCancelWorker_ProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
            object[] args = e.UserState as object[];
            String orderId = args[0] as String;
            String mailNo = args[1] as String;
            string result = args[2] as String;

            DataGridViewRow row = FindRowByCode(orderId, mailNo);
            if (row != null)
            {

                if (result != null)
                {
                    row.Cells["colResult"].Value = result;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "取消成功";
                    row.Cells["colMainNo"].Value = string.Empty;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    // Keys are gathered first and removed afterwards because a Dictionary can't be
                    // changed while it is enumerated. Both caches share the same key, so each
                    // cached response holding this waybill code is dropped together with its
                    // WlbWaybillCodeV2 entry, and a later print no longer finds this waybill in
                    // the cache.
                    List<string> keys = new List<string>();
                    foreach (string key in waybillResponses.Keys)
                    {
                        if (PinDuoDuoUtil.GetStringValue(waybillResponses[key]["waybill_code"]).Equals(mailNo))
                        {
                            keys.Add(key);
                        }
                    }
                    foreach (string key in keys)
                    {
                        waybillResponses.Remove(key);
                        pddWaybillCodeV2Result.Remove(key);
                    }
                    if (row.Tag != null)
                    {
                        ExpressMessage msg = row.Tag as ExpressMessage;
                        // This "0" express code is what gets saved to the trade status store below
                        // for each affected trade.
                        msg.ExpressCode = "0";
                        // Only trades with a positive Tid and a seller nick are written to the
                        // trade status store.
                        if (msg.Trade != null && msg.Trade.Tid > 0 && !String.IsNullOrEmpty(msg.Trade.SellerNick))
                        {
                            if (!string.IsNullOrEmpty(msg.Trade.BuyerMemo))
                            {
                                // When BuyerMemo is set it is split on commas, and every non-empty part must
                                // parse as a long, or long.Parse throws here on the UI thread.
                                // Each such trade id gets a trade status row, created if missing,
                                // and the "0" express code.
                                string[] splitTids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string tind in splitTids)
                                {
                                    long tid = long.Parse(tind);
                                    if (TradeStatusManager.FindTrade(tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(tid, PddServer.Code, msg.ExpressCode);
                                    // SuccessCount is set to 1, not incremented, for each trade
                                    // that is saved.
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                // Without a BuyerMemo only the trade's own Tid is recorded, and
                                // its status row is created first when FindTrade returns zero or
                                // less.
                                if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, PddServer.Code, msg.ExpressCode);
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        private void requestCancelWorker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // Closes the progress bar unless the dialog is already disposed.
            if (IsDisposed)
            {
                return;
            }
            Utility.CancelProgressBar(this);
        }

        /// <summary>
        /// Preview reuses the print path. btnPrint_Click tells the two apart by comparing sender
        /// with btnPreview and passes a preview flag through the worker.
        /// </summary>
        private void btnPreview_Click(object sender, EventArgs e)
        {
            btnPrint_Click(sender, e);
        }

        /// <summary>
        /// Checks the selection, printer, template and branch, then maps each checked row's waybill
        /// key to its waybill code. For keys not cached yet it also fills pddWaybillCodeV2Result.
        /// CheckPrint then checks the map on a worker.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> checkedRows = GetCheckedRows(grdTrades);
            if (checkedRows.Count <= 0)
            {
                System.Windows.Forms.MessageBox.Show("请先选择订单");
                return;
            }
            if (lstPrinter.SelectedIndex < 0)
            {
                System.Windows.Forms.MessageBox.Show("请选择打印机");
                return;
            }
            // The last template entry counts as no selection, so it can't be used for printing.
            if (cmbTemplate.SelectedIndex < 0 || cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1)
            {
                System.Windows.Forms.MessageBox.Show("请选择打印模板");
                return;
            }
            PinDuoDuoUtil.PddBranchAccount account = cmbSite.SelectedItem as PinDuoDuoUtil.PddBranchAccount;
            if (account == null)
            {
                System.Windows.Forms.MessageBox.Show("请先选择物流网点");
                return;
            }
            Dictionary<string, string> request = new Dictionary<string, string>();
            for (int i = 0; i < checkedRows.Count; i++)
            {
                String orderIds = GetCellValue(checkedRows[i].Cells["colOrderId"]);
                String mailNo = GetCellValue(checkedRows[i].Cells["colMainNo"]);
                String packageId = PackageIdFilter(GetCellValue(checkedRows[i].Cells["colPackageId"]));
                // Two checked rows with the same order id and package id give the same key, and
                // the later row overwrites the earlier one.
                string key = BuildWaybillKey(orderIds, packageId);
                // Codes of two characters or fewer count as missing. The worker reports such keys
                // as needing a waybill first unless a response for the key is already cached.
                if (string.IsNullOrEmpty(mailNo) || mailNo.Length <= 2)
                {
                    request[key] = string.Empty;
                }
                else
                {
                    request[key] = mailNo;
                }
                // The record is built only once per key, from the row's ExpressMessage and the
                // selected account, and an existing entry is kept as it is.
                if (!pddWaybillCodeV2Result.ContainsKey(key))
                {
                    ExpressMessage msg = checkedRows[i].Tag as ExpressMessage;
                    WlbWaybillCodeV2 pddV2 = new WlbWaybillCodeV2();
                    pddV2.WaybillCode = mailNo;
                    pddV2.Branch = account.BranchCode;
                    pddV2.ProductType = GetProductTypeName();
                    pddV2.SellerNick = msg.SellerNick;
                    pddV2.OrderId = orderIds;
                    pddV2.PackageId = packageId;
                    pddV2.CP = PddServer.CpCode;
                    pddV2.Province = msg.ReceiverProvince;
                    pddV2.City = msg.ReceiverCity;
                    pddV2.Town = msg.ReceiverTown;
                    pddV2.Address = msg.ReceiverAddress;
                    pddV2.Mobile = msg.ReceiverMobile;
                    // Falls back to the landline number when no mobile is set.
                    if (string.IsNullOrEmpty(pddV2.Mobile))
                    {
                        pddV2.Mobile = msg.ReceiverTel;
                    }
                    pddV2.Name = msg.ReceiverName;
                    if (!string.IsNullOrEmpty(msg.Weight))
                    {
                        // The "KG" suffix is removed before parsing, so "1.5KG" becomes 1.5.
                        pddV2.Weight = Utility.ParseDecimal(msg.Weight.Replace("KG", string.Empty).Trim());
                    }
                    pddV2.PrintConfig = msg[wareExplainFormat].ToString();
                    pddV2.Memo = msg.OrderNote;
                    pddWaybillCodeV2Result[key] = pddV2;
                }
            }
            // Only previews of more than 100 waybills ask for confirmation; a real print does not
            // ask here.
            if (sender == btnPreview && request.Count > 100)
            {
                if (!Utility.ShowConfirmDialog("预览过多面单可能导致电脑卡死，确定要预览吗" + request.Count + "个面单吗？"))
                {
                    return;
                }
            }
            if (request.Count > 0)
            {
                // The same map instance goes to the worker, which may remove keys from it before
                // returning it as its result.
                CheckPrint(request, sender == btnPreview);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("打印失败，无有效订单");
            }
        }
        
        /// <summary>
        /// Sizes the bar to the number of keys and passes orders and preview as one object array.
        /// The DoWork handler unpacks the array in the same order and returns it through e.Result.
        /// </summary>
        private void CheckPrint(Dictionary<string, String> orders, bool preview)
        {
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(requestPrintWorker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintWorker_RunWorkerCompleted);
            worker.WorkerReportsProgress = true;
            worker.ProgressChanged += new ProgressChangedEventHandler(requestPrintWorker_ProgressChanged);
            worker.RunWorkerAsync(new object[] { orders, preview });
        }

        /// <summary>
        /// Runs off the UI thread and sends each key down one of three paths. A key with a cached
        /// response is checked against the local record found by its waybill code. A different
        /// order id together with a memo containing the marker text below removes the key, a
        /// Printed time after the epoch reports "PRINTED", and anything else reports the cached
        /// code as valid. A key with neither a response nor a code is reported as needing a
        /// waybill, and the rest are queried after the loop.
        /// </summary>
        private void requestPrintWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            object[] args = e.Argument as object[];
            Dictionary<string, String> orders = args[0] as Dictionary<string, String>;
            bool preview = (bool)args[1];
            BackgroundWorker worker = sender as BackgroundWorker;
            // i counts only keys without a cached response. Cached keys report progress 0, so the
            // bar shows how many uncached keys have been checked.
            int i = 1;
            List<string> waitRequestKeys = new List<string>();
            List<string> removeKeys = new List<string>();
            foreach (string key in orders.Keys)
            {
                if (waybillResponses.ContainsKey(key))
                {
                    string orderReceiveId = orders[key];
                    WlbWaybillCodeV2 pddV2 = WlbWaybillCodeV2Manager.FindCodeByCode(PddServer.CpCode, orderReceiveId);
                    if (pddV2 != null)
                    {
                        string[] orderIdPackageId = ParseWaybillKey( key);
                        string orderId = orderIdPackageId[0];
                        if (!pddV2.OrderId.Equals(orderId)
                        && pddV2.Memo != null && pddV2.Memo.Contains("加密分销"))
                        {
                            removeKeys.Add(key);
                            worker.ReportProgress(0, new object[] { key, orderReceiveId, "分销重复下单，请选择包裹号再生成" });
                            continue;
                        }
                        // Printed holds a DateTime, and any value after 1970-01-01 is taken as
                        // already printed.
                        if (pddV2.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                        {
                            worker.ReportProgress(0, new object[] { key, orderReceiveId, "PRINTED" });
                            continue;
                        }
                    }
                    {
                        // Reached both when no local record is found and when the record passes
                        // both checks. The row gets the waybill code from the cached response, not
                        // from the request map.
                        worker.ReportProgress(0, new object[] { key, PinDuoDuoUtil.GetStringValue(waybillResponses[key]["waybill_code"]), null });
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(orders[key]))
                    {
                        worker.ReportProgress(i++, new object[] { key, null, "请生成面单后再打印" });
                    }
                    else
                    {
                        waitRequestKeys.Add(key);
                    }
                }
            }
            // Removal waits until the enumeration over orders.Keys has finished, since changing
            // the dictionary inside it would throw.
            foreach (string key in removeKeys)
            {
                orders.Remove(key);
            }
            foreach (string key in waitRequestKeys)
            {
                String orderReceiveId = orders[key];
                string[] pair = ParseWaybillKey(key);
                string orderId = pair[0];
                WlbWaybillCodeV2 pddV2 = WlbWaybillCodeV2Manager.FindCode(orderId, pair[1]);
                // Before the remote query is made, the local record for this order and package
                // must exist, carry the same waybill code and belong to the current CpCode.
                if (pddV2 == null || !orderReceiveId.Equals(pddV2.WaybillCode) || !PddServer.CpCode.Equals(pddV2.CP))
                {
                    worker.ReportProgress(i++, new object[] { key, null, "请生成面单后再打印" });
                    continue;
                }
                string errmsg = null;
                // On success the response is cached under the key, and that cache entry is what
                // lets the completion handler print this row. A failed query leaves the key
                // uncached and reports an error.
                JsonObject biz_response = PinDuoDuoUtil.RequestQueryWaybill(sellerNick, accessToken, PddServer.WpCode, orderReceiveId, out errmsg);
                if (errmsg == null && biz_response != null)
                {
                    waybillResponses[key] = biz_response;
                    if (pddV2 != null && pddV2.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                    {
                        worker.ReportProgress(i++, new object[] { key, orderReceiveId, "PRINTED" });
                        continue;
                    }
                    worker.ReportProgress(i++, new object[] { key, orderReceiveId, null });
                }
                else
                {
                    worker.ReportProgress(i++, new object[] { key, null, "请生成面单后再打印" });
                }
            }
            // Returns the map, minus the removed keys, together with the preview flag for the
            // completion handler.
            e.Result = new object[] { orders, preview };
        }

        /// <summary>
        /// Runs on the UI thread for each key and splits the key back into order id and package id
        /// to find the row. A "PRINTED" result is shown in orange and still fills colMainNo. Other
        /// error texts are shown in red, and a null result is shown as success in blue.
        /// </summary>
        private void requestPrintWorker_ProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
            object[] args = e.UserState as object[];

            string[] orderIdPackageId = ParseWaybillKey(args[0] as string);
            String orderId = orderIdPackageId[0];
            String packageId = orderIdPackageId[1];

            string orderCode = args[1] as string;
            string result = args[2] as string;

            DataGridViewRow row = FindRow(orderId, packageId);
            if (row != null)
            {
                if (result != null)
                {
                    if ("PRINTED".Equals(result))
                    {
                        if (!string.IsNullOrEmpty(orderCode))
                        {
                            row.Cells["colMainNo"].Value = orderCode;
                        }
                        row.Cells["colResult"].Value = "已校验，面单属重复打印";
                        row.Cells["colResult"].Style.ForeColor = Color.Orange;
                    }
                    else
                    {
                        row.Cells["colResult"].Value = result;
                        row.Cells["colResult"].Style.ForeColor = Color.Red;
                    }
                }
                else
                {
                    row.Cells["colResult"].Value = "打印校验成功";
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    if (!string.IsNullOrEmpty(orderCode))
                    {
                        row.Cells["colMainNo"].Value = orderCode;
                    }
                }
            }
            // e.ProgressPercentage carries the worker's count, which is 0 for cached keys.
            Utility.SetProgressBar(this, e.ProgressPercentage, "打印校验，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// Skips everything if the dialog was closed, and stops with a message if the worker threw.
        /// Otherwise each remaining key with a grid row, a cached response and a cached
        /// WlbWaybillCodeV2 becomes one ExpressMessage page. Keys that reported errors have no
        /// cached response and drop out, while keys flagged as already printed are still included.
        /// </summary>
        private void requestPrintWorker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            Utility.CancelProgressBar(this);
            if (e.Error != null)
            {
                System.Windows.Forms.MessageBox.Show("打印失败，" + e.Error.Message);
                return;
            }
            object[] args = e.Result as object[];
            Dictionary<string, string> orders = args[0] as Dictionary<string, String>;
            bool preview = (bool)args[1];
            List<ExpressMessage> list = new List<ExpressMessage>();
            int i = 1;
            foreach (string key in orders.Keys)
            {
                String[] pair = ParseWaybillKey(key);
                String orderId = pair[0];
                DataGridViewRow row = FindRow(orderId, pair[1]);
                if (row != null && waybillResponses.ContainsKey(key))
                {
                    WlbWaybillCodeV2 pddV2 = null;
                    if (pddWaybillCodeV2Result.ContainsKey(key))
                    {
                        pddV2 = pddWaybillCodeV2Result[key];
                    }
                    if (pddV2 != null)
                    {
                        // The row's Tag ExpressMessage is changed in place and added to the print
                        // list.
                        ExpressMessage form = row.Tag as ExpressMessage;
                        form.OrderId = BuildSimpleOrderId(GetCellValue(row.Cells["colOrderId"]));
                        form.ExpressCode = PinDuoDuoUtil.GetStringValue(waybillResponses[key]["waybill_code"]);
                        // PushRowDataToForm overwrites fields from the grid, including Weight and
                        // ReceiverSite, so the weight and site values set below must come after it
                        // to take effect.
                        PushRowDataToForm(row, form);
                        // Example: a weight cell "2.5" gives "2.5KG", while "0" or any value that
                        // parses to 0 or less gives an empty weight.
                        double w = Utility.ParseDouble(GetCellValue(row.Cells["colWeight"]));
                        if (w > 0)
                        {
                            form.Weight = GetCellValue(row.Cells["colWeight"]) + "KG";
                        }
                        else
                        {
                            form.Weight = string.Empty;
                        }
                        if (pddV2 != null)
                        {
                            if (!String.IsNullOrEmpty(pddV2.ShortAddress))
                            {
                                form.ReceiverSite = pddV2.ShortAddress;
                            }
                            form.ReceiverSiteCode = pddV2.ConsigneeCode;
                            if (!string.IsNullOrEmpty(pddV2.ShippingName))
                            {
                                form.SenderSite = pddV2.ShippingName;
                            }
                            form.SenderSiteCode = pddV2.ShippingCode;
                            form.PackageCenterCode = pddV2.PackageCenterCode;
                            form.PackageCenterName = pddV2.PackageCenterName;  
                        }
                        if (cmbServiceType.Visible && cmbServiceType.SelectedItem != null)
                        {
                            form.Extend1 = ((Option)cmbServiceType.SelectedItem).Text;
                        }  
                        // The shop's website fills the form only when the form has none of its
                        // own.
                        ShopMail mail = AppCache.GetShopMail(form.SellerNick);
                        if (mail != null && !String.IsNullOrEmpty(mail.Website.Trim()) && String.IsNullOrEmpty(form.Website))
                        {
                            form.Website = mail.Website;
                        }
                        // PageNo and Extend10 are set on the object that ReBuildForm returns.
                        form = PddServer.ReBuildForm(form);
                        // Pages are numbered 1, 2, 3 in the order the keys are enumerated,
                        // counting only keys that reach the list.
                        form.PageNo = i + "";
                        i++;
                        // Extend10 carries the print_data field of the cached response to the
                        // printer.
                        form.Extend10 = PinDuoDuoUtil.GetStringValue(waybillResponses[key]["print_data"]);
                        list.Add(form);
                    }
                }
            }
            if (list.Count <= 0)
            {
                System.Windows.Forms.MessageBox.Show("打印失败，无有效订单");
                return;
            }
            Print(list, preview);
        }

        /// <summary>
        /// Copies the grid cells into the form so that edits made in the grid reach the printout.
        /// Receiver fields are always replaced, while sender name and mobile are replaced only when
        /// their cells are non-empty and otherwise keep the form's values.
        /// </summary>
        private void PushRowDataToForm(DataGridViewRow row, ExpressMessage form)
        {
            form[wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);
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
            // Example: province "A", city "B", town "C" and address "D" give "A B C" here and "A B
            // C D" for the full address.
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
            form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
            form.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
            form.OrderNote = GetCellValue(row.Cells["colMemo"]);

            if (colService.Visible)
            {
                // The service column's Tag, not its displayed value, is passed on, and only while
                // the column is visible.
                form.ExtendData = row.Cells["colService"].Tag;
            }
            else
            {
                form.ExtendData = null;
            }

            string SenderName = GetCellValue(row.Cells["colSenderName"]);
            if (!string.IsNullOrEmpty(SenderName))
            {
                form.SenderName = SenderName;
            }
            string SenderMobil = GetCellValue(row.Cells["colSenderMobil"]);
            if (!string.IsNullOrEmpty(SenderMobil))
            {
                form.SenderMobile = SenderMobil;
            }
        }

        /// <summary>
        /// Shortens a comma-separated list of merged order ids to the first id plus "H" and the
        /// count. Example: "101,102,103" becomes "101H3", and a single id or null/empty input is
        /// returned unchanged. Split keeps empty parts, so "101," becomes "101H2".
        /// </summary>
        private string BuildSimpleOrderId(string orderIds)
        {
            if (string.IsNullOrEmpty(orderIds))
            {
                return orderIds;
            }
            string[] ary = orderIds.Split(new char[] { ',' });
            if (ary.Length > 1)
            {
                return ary[0] + "H" + ary.Length;
            }
            else
            {
                return ary[0];
            }
        }

        /// <summary>
        /// Sends the pages to the selected printer through PrintWithPddPrinter, as a preview or a
        /// real print. When UserSetting.AlertRepeatPrint is on, a real print of more than one page
        /// within five hours of the last one asks the user first.
        /// </summary>
        private void Print(List<ExpressMessage> list, bool preview)
        {
            if (lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }
            if (!preview && list.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                TimeSpan ts = DateTime.Now - lastPrintAllTime;
                // Example: a print 12.3 minutes ago shows 13 minutes, because the value is rounded
                // up.
                if (ts.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(ts.TotalMinutes) + "分钟前已点过打印，是否再次打印？"))
                {
                    return;
                }
            }
            // A preview changes no state. Only a real print records the time and updates print
            // status, and it logs the orders through KuaiShouUtil or DouYinUtil when
            // Utility.IsJoinInKS or IsJoinInDY returns true.
            if (!preview)
            {
                // The time is recorded before printing starts, so the next multi-page print is
                // compared against this click.
                lastPrintAllTime = DateTime.Now;
                UpdatePrintStatus(list);
                if (Utility.IsJoinInKS())
                {
                    KuaiShouUtil.LogOrder(list, 8);
                }
                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.ReportOrderQuery(list, "print_order_list", true);
                }
            }
            // lstPrinter.SelectedItem.ToString() is used as the printer name.
            PrintWithPddPrinter(list, lstPrinter.SelectedItem.ToString(), preview);

        }

    }
}
