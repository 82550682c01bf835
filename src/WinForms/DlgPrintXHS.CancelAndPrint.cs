/*
 * Drives the print and cancel flow of a dialog that prints Xiaohongshu electronic waybills for
 * grid rows, and keeps the grid's result column in step with each outcome. A print click copies
 * each checked row into its ExpressMessage, keys it with BuildWaybillKey and caches a
 * WlbWaybillCodeV2 entry. A BackgroundWorker then checks each order against the local waybill
 * records and the remote WaybillQuery, reporting each outcome to the grid. Its completion handler
 * prints the orders that have both a cached response and a cached record. The two dictionaries
 * waybillResponses and wlbWaybillCodeV2Result share one key, and cancelling removes entries from
 * both.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Top.Api.Domain;
using Top.Api.Response;
using Top.Api.Util;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Linq;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;

using XPTable.Models;
using ZedGraph;
using Newtonsoft.Json.Linq;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 打印小红书电子面单
    /// </summary>
    public partial class DlgPrintXHS : BasicForm
    {
        /// <summary>
        /// Applies one cancel result to its grid row; UserState is ordered orderId, tid, message,
        /// and a null message means success. On success the row's waybill number is cleared, its
        /// cached responses are dropped, and express status "0" is saved for the trade, or for each
        /// merged trade.
        /// </summary>
        private void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] values = e.UserState as object[];
            string orderId = values[0] as string;
            string tid = values[1] as string;
            string message = values[2] as string;

            // The row is looked up by order id plus the tid value; if no row matches, only the
            // progress bar is updated.
            DataGridViewRow row = FindRowByCode(orderId, tid);
            if (row != null)
            {
                if (message != null)
                {
                    row.Cells["colResult"].Value = message;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "取消成功";
                    row.Cells["colMainNo"].Value = string.Empty;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;

                    // Keys are collected first and removed afterwards, because removing from a
                    // Dictionary while enumerating its Keys throws InvalidOperationException. A
                    // response matches when its "waybillCode" equals tid.
                    List<string> removeKey = new List<string>();
                    foreach (string key in waybillResponses.Keys)
                    {
                        if (tid.Equals(Utility.GetStringValue(waybillResponses[key]["waybillCode"])))
                        {
                            removeKey.Add(key);
                        }
                    }
                    foreach (string key in removeKey)
                    {
                        waybillResponses.Remove(key);
                        // The cached WlbWaybillCodeV2 entry shares the same key, so both caches
                        // drop the cancelled waybill together.
                        wlbWaybillCodeV2Result.Remove(key);
                    }
                    string expressStatus = "0";
                    if (row.Tag != null)
                    {
                        ExpressMessage msg = row.Tag as ExpressMessage;
                        // Setting ExpressCode to "0" makes a later print click treat this row as
                        // having no waybill, since codes of length 2 or less are marked null
                        // there.
                        msg.ExpressCode = "0";
                        if (msg.Trade != null && msg.Trade.Tid > 0 && !string.IsNullOrEmpty(msg.Trade.SellerNick))
                        {
                            // A non-empty BuyerMemo holds the comma-separated trade ids of a
                            // merged order. Each non-empty part must parse as a long.
                            if (!string.IsNullOrEmpty(msg.Trade.BuyerMemo))//合并单
                            {
                                string[] tids = msg.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string t in tids)
                                {
                                    // long.Parse throws on a non-numeric part, such as "123a", and
                                    // that ends this handler.
                                    long _tid = long.Parse(t);
                                    // A trade record is created only when FindTrade returns zero
                                    // or less, so the express info always has a record to attach
                                    // to.
                                    if (TradeStatusManager.FindTrade(_tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(msg.Trade.SellerNick, _tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(_tid, XhsServer.Code, expressStatus);
                                    // SuccessCount is assigned 1, not incremented, once any
                                    // trade's status has been saved.
                                    SuccessCount = 1;
                                }
                            }
                            else
                            {
                                if (TradeStatusManager.FindTrade(msg.Trade.Tid) <= 0)
                                {
                                    TradeStatusManager.CreateTrade(msg.Trade.SellerNick, msg.Trade.Tid, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
                                }
                                TradeStatusManager.SaveExpressInfo(msg.Trade.Tid, XhsServer.Code, expressStatus);
                                SuccessCount = 1;
                            }
                        }
                    }
                }
            }
            // ProgressPercentage is used here as the count of finished items, not as a percentage.
            Utility.SetProgressBar(this, e.ProgressPercentage, "取消运单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// The IsDisposed check stops the handler from touching the progress bar after the form has
        /// closed while the worker was still running.
        /// </summary>
        private void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            Utility.CancelProgressBar(this);
        }

        /// <summary>
        /// 预览按钮事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnPreview_Click(object sender, EventArgs e)
        {
            // The original sender is passed on, so btnPrint_Click can tell a preview from a print
            // by comparing sender with btnPreview.
            btnPrint_Click(sender, e);
        }
        
        /// <summary>
        /// 打印按钮事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Only checked rows are processed, and each is expected to carry an ExpressMessage in
            // its Tag.
            List<DataGridViewRow> selectedRows = GetCheckedRows(grdTrades);
            if (selectedRows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }

            if (lstPrinter.SelectedIndex < 0)
            {
                MessageBox.Show("请选择打印机");
                return;
            }

            // The last template entry is rejected as well as no selection, so it never counts as a
            // usable template.
            if (cmbTemplate.SelectedIndex < 0 || cmbTemplate.SelectedIndex == cmbTemplate.Items.Count - 1)
            {
                MessageBox.Show("请选择打印模板");
                return;
            }

            XiaoHongShuUtil.XhsBranchAccount account = cmbSite.SelectedItem as XiaoHongShuUtil.XhsBranchAccount;
            if (account == null)
            {
                MessageBox.Show("请先选择物流网点");
                return;
            }

            Dictionary<string, ExpressMessage> orders = new Dictionary<string, ExpressMessage>();

            for (int i = 0; i < selectedRows.Count; i++)
            {
                ExpressMessage msg = selectedRows[i].Tag as ExpressMessage;
                // Grid cells are read again here so that edits made in the grid reach the message
                // before it is validated or printed.
                string orderId = GetCellValue(selectedRows[i].Cells["colOrderId"]);
                string code = GetCellValue(selectedRows[i].Cells["colMainNo"]);
                msg.OrderId = orderId;
                msg.ExpressCode = code;
                msg.PackageId = PackageIdFilter(GetCellValue(selectedRows[i].Cells["colPackageId"]));
                PushRowDataToForm(selectedRows[i], msg);

                // The key combines order id and package id, so two packages of one order get
                // separate cache entries and results.
                string waybillKey = BuildWaybillKey(orderId, msg.PackageId);
                // A missing code, or one of two characters or fewer such as the "0" set after a
                // cancel, stores null to mean no waybill yet. The worker reports these as needing
                // a waybill first.
                if (string.IsNullOrEmpty(code) || code.Length <= 2)
                {
                    orders[waybillKey] = null;
                }
                else
                {
                    orders[waybillKey] = msg;
                }
                // A cached record is built only when the key is absent, so a record already
                // fetched or refreshed by an earlier check is not overwritten.
                if (!wlbWaybillCodeV2Result.ContainsKey(waybillKey))
                {
                    WlbWaybillCodeV2 print2 = new WlbWaybillCodeV2();
                    print2.WaybillCode = code;
                    print2.Branch = account.BranchCode;
                    print2.ProductType = GetProductTypeName();
                    print2.SellerNick = msg.SellerNick;
                    print2.OrderId = orderId;
                    print2.PackageId = msg.PackageId;
                    print2.CP = XhsServer.CpCode;
                    print2.Province = msg.ReceiverProvince;
                    print2.City = msg.ReceiverCity;
                    print2.Town = msg.ReceiverTown;
                    print2.Address = msg.ReceiverAddress;
                    print2.Mobile = msg.ReceiverMobile;
                    // When the mobile number is empty, the landline is used as the contact number.
                    if (string.IsNullOrEmpty(print2.Mobile))
                    {
                        print2.Mobile = msg.ReceiverTel;
                    }
                    print2.Name = msg.ReceiverName;
                    if (!string.IsNullOrEmpty(msg.Weight))
                    {
                        // Only the uppercase "KG" suffix is removed before parsing; for example
                        // "1.5KG" becomes "1.5" and then 1.5.
                        print2.Weight = Utility.ParseDecimal(msg.Weight.Replace("KG", string.Empty).Trim());
                    }
                    print2.PrintConfig = msg[wareExplainFormat].ToString();
                    print2.Memo = msg.OrderNote;
                    wlbWaybillCodeV2Result[waybillKey] = print2;
                }
            }

            // Preview asks for confirmation above 100 orders; null-marked orders count toward this
            // total too.
            if (sender == btnPreview && orders.Count > 100)
            {
                if (!Utility.ShowConfirmDialog("预览过多面单可能导致电脑卡死，确定要预览吗" + orders.Count + "个面单吗？")) return;
            }

            if (orders.Count > 0)
            {
                CheckPrint(orders, account, sender == btnPreview);
            }
            else
            {
                MessageBox.Show("打印失败，无有效订单");
                return;
            }
        }

        /// <summary>
        /// 打印前校验
        /// </summary>
        /// <param name="orders">订单数据</param>
        /// <param name="account">物流网点</param>
        /// <param name="preview">是否预览</param>
        private void CheckPrint(Dictionary<string, ExpressMessage> orders, XiaoHongShuUtil.XhsBranchAccount account, bool preview)
        {
            // The progress bar maximum is the number of orders, including those already marked
            // null.
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            // Create a background worker thread that ReportsProgress &
            // SupportsCancellation  
            BackgroundWorker requestPrintCheckWorker = new BackgroundWorker();
            requestPrintCheckWorker.WorkerSupportsCancellation = true;
            requestPrintCheckWorker.DoWork += new DoWorkEventHandler(requestPrintWorker_DoWork);
            requestPrintCheckWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestPrintWorker_RunWorkerCompleted);
            requestPrintCheckWorker.WorkerReportsProgress = true;
            requestPrintCheckWorker.ProgressChanged += new ProgressChangedEventHandler(requestPrintWorker_ProgressChanged);
            // The argument array's order, orders then account then preview, must match the indexes
            // that requestPrintWorker_DoWork unpacks.
            requestPrintCheckWorker.RunWorkerAsync(new object[] { orders, account, preview });
        }

        /// <summary>
        /// Runs off the UI thread and sorts the orders into three groups: those with a cached
        /// response are reported at once, null ones are rejected, and the rest are checked locally
        /// and then queried remotely. Grid updates go only through ReportProgress, and e.Result
        /// hands the possibly reduced orders dictionary and the preview flag to the completion
        /// handler.
        /// </summary>
        private void requestPrintWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] values = e.Argument as object[];
            Dictionary<string, ExpressMessage> orders = values[0] as Dictionary<string, ExpressMessage>;
            XiaoHongShuUtil.XhsBranchAccount account = values[1] as XiaoHongShuUtil.XhsBranchAccount;
            bool preview = (bool)values[2];
            BackgroundWorker worker = sender as BackgroundWorker;

            // pt counts reported orders starting at 1; cached-response reports use progress 0, so
            // they do not advance the counter.
            int pt = 1;
            List<string> keys = new List<string>();
            List<string> removeKeys = new List<string>(); 
            foreach (string key in orders.Keys)
            {
                if (waybillResponses.ContainsKey(key))
                {
                    string code = orders[key].ExpressCode;

                    WlbWaybillCodeV2 c = WlbWaybillCodeV2Manager.FindCodeByCode(XhsServer.CpCode, code);
                    // A Printed time later than 1970-01-01 means the waybill has already been
                    // printed once.
                    if (c != null && c.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                    {
                        string[] items = ParseWaybillKey(key);
                        string _orderId = items[0];
                        // A printed waybill that belongs to a different order id and whose memo
                        // contains "加密分销" is removed from orders, so it is neither checked further
                        // nor printed.
                        if (!c.OrderId.Equals(_orderId) && c.Memo != null && c.Memo.Contains("加密分销"))
                        {
                            removeKeys.Add(key);
                            worker.ReportProgress(0, new object[] { key, code, "分销重复下单，请选择包裹号再生成" });
                            // continue skips the PRINTED or success report below, so only the
                            // duplicate-order error reaches the row.
                            continue;
                        }
                    }
                    if (c != null && c.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                    {
                        worker.ReportProgress(0, new object[] { key, code, "PRINTED" });
                    }
                    else
                    {
                        worker.ReportProgress(0, new object[] { key, code, null });
                    }
                }
                else if (orders[key] == null)
                {
                    // A null value means the row had no usable waybill code when the print button
                    // was clicked.
                    worker.ReportProgress(pt++, new object[] { key, null, "请生成面单后再打印" });
                }
                else
                {
                    keys.Add(key);
                }
            }

            // Removal is deferred until after the enumeration above, because changing orders
            // during its foreach would throw.
            foreach (string key in removeKeys)
            {
                orders.Remove(key);
            }

            System.Collections.Generic.List<ExpressMessage> l1 = new System.Collections.Generic.List<ExpressMessage>();

            foreach (string key in keys)
            {
                string code = orders[key].ExpressCode;
                string[] items = ParseWaybillKey(key);
                WlbWaybillCodeV2 result = null;
                // Only a key that parses into exactly two parts, order id and package id, is
                // looked up; otherwise result stays null and the order is rejected.
                if (items.Length == 2)
                {
                    string orderId = items[0];
                    result = WlbWaybillCodeV2Manager.FindCode(orderId, items[1]);                  
                }

                // The stored record must carry the same waybill code and the current CP code, or
                // the row is told to generate a waybill first.
                if (result == null || !code.Equals(result.WaybillCode) || !XhsServer.CpCode.Equals(result.CP))
                {
                    worker.ReportProgress(pt++, new object[] { key, null, "请生成面单后再打印" });
                }
                else if (!result.Name.Equals(orders[key].ReceiverName) || !result.Mobile.Equals(orders[key].ReceiverMobile))
                {
                    worker.ReportProgress(pt++, new object[] { key, null, "收件信息已变，请重生成面单" });
                }
                else
                {
                    l1.Add(orders[key]);
                    // The verified database record replaces the cached one that the print click
                    // built for this key.
                    wlbWaybillCodeV2Result[key] = result;
                }
            }
            if (l1.Count > 0)
            {
                foreach (ExpressMessage msg in l1)
                {
                    string packageId = string.IsNullOrEmpty(msg.PackageId) ? string.Empty : msg.PackageId;
                    string key = BuildWaybillKey(msg.OrderId, packageId);

                    string code = msg.ExpressCode;
                    string error;
                    // The query uses the access token chosen by cmbSite_SelectedIndexChanged, so
                    // the selected site decides which credentials are used.
                    JsonObject result = XiaoHongShuUtil.WaybillQuery(accessToken, XhsServer.WpCode, code, BillVersion, out error);
                    if (error == null)
                    {
                        // Only a response that contains "waybillCode" is cached; when there is no
                        // error but the result is null or lacks that field, nothing is reported
                        // for the order.
                        if (result != null && result.Contains("waybillCode"))
                        {
                            waybillResponses[key] = result;

                            WlbWaybillCodeV2 c = WlbWaybillCodeV2Manager.FindCodeByCode(XhsServer.CpCode, code);
                            if (c != null && c.Printed > Utility.ParseDateTime("1970-01-01 00:00:00"))
                            {
                                worker.ReportProgress(pt++, new object[] { key, code, "PRINTED" });
                            }
                            else
                            {
                                worker.ReportProgress(pt++, new object[] { key, code, null });
                            }
                        }
                    }
                    else
                    {
                        // The remote "面单不存在" error is replaced with the same prompt used for
                        // orders that have no waybill.
                        if ("面单不存在".Equals(error)) error = "请生成面单后再打印";

                        worker.ReportProgress(pt++, new object[] { key, code, error });
                        continue;
                    }
                }
            }
            e.Result = new object[] {orders, preview};
        }

        /// <summary>
        /// Turns one worker report into grid text and colour: "PRINTED" means a reprint and is
        /// shown in orange, any other message is an error in red, and null means success in blue.
        /// </summary>
        private void requestPrintWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The progress percentage is a property of e
            object[] values = e.UserState as object[];
            string key = values[0] as string;
            string code = values[1] as string;
            string message = values[2] as string;

            DataGridViewRow row = FindRowByKey(key);
            if (row != null)
            {
                if (message != null)
                {
                    // "PRINTED" is a marker sent by requestPrintWorker_DoWork, not text for the
                    // user.
                    if ("PRINTED".Equals(message))
                    {
                        if (!string.IsNullOrEmpty(code)) row.Cells["colMainNo"].Value = code;
                        row.Cells["colResult"].Value = "已校验，面单属重复打印";
                        row.Cells["colResult"].Style.ForeColor = Color.Orange;
                    }
                    else
                    {
                        row.Cells["colResult"].Value = message;
                        row.Cells["colResult"].Style.ForeColor = Color.Red;
                    }
                }
                else
                {
                    row.Cells["colResult"].Value = "打印校验成功";
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;

                    if (!string.IsNullOrEmpty(code)) row.Cells["colMainNo"].Value = code;
                }
            }

            Utility.SetProgressBar(this, e.ProgressPercentage, "打印校验，已完成 " + e.ProgressPercentage + " 个...");
        }

        /// <summary>
        /// Builds the print list only from keys that have both a cached query response and a cached
        /// WlbWaybillCodeV2 record. Rows that failed any check are therefore left out, while rows
        /// reported as already printed are still printed again.
        /// </summary>
        private void requestPrintWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed) return;
            Utility.CancelProgressBar(this);

            // This unpacking order must match the e.Result array set at the end of
            // requestPrintWorker_DoWork.
            object[] values = e.Result as object[];
            Dictionary<string, ExpressMessage> orders = values[0] as Dictionary<string, ExpressMessage>;
            bool preview = (bool)values[1];

            List<ExpressMessage> ds = new List<ExpressMessage>();
            int pt = 1;
            foreach (string key in orders.Keys)
            {
                if (waybillResponses.ContainsKey(key))
                {
                    WlbWaybillCodeV2 c = null;
                    if (wlbWaybillCodeV2Result.ContainsKey(key))
                    {
                        c = wlbWaybillCodeV2Result[key];
                    }
                    if (c != null)
                    {
                        // The print fields below are set on the result of Clone(), so the message
                        // stored in the row's Tag is not the object that gets the "KG" suffix or
                        // the page number.
                        ExpressMessage msg = orders[key].Clone();
                        if (!msg.Weight.ToUpper().Contains("KG"))
                        {
                            // "2" becomes "2KG"; the check is case-insensitive, so "2kg" is left
                            // as it is.
                            msg.Weight += "KG";
                        }
                        ShopMail shopMail = AppCache.GetShopMail(msg.SellerNick);
                        if (shopMail != null && !string.IsNullOrEmpty(shopMail.Website.Trim()))
                        {
                            // The shop's website from the cache fills in only when the message has
                            // none of its own.
                            if (string.IsNullOrEmpty(msg.Website)) msg.Website = shopMail.Website;
                        }

                        msg = XhsServer.ReBuildForm(msg);
                        // Extend9 and Extend10 carry the platform's customerPrintData and
                        // printData strings from the query response into the print job.
                        msg.Extend9 = XiaoHongShuUtil.GetStringValue(waybillResponses[key]["customerPrintData"]); ;
                        msg.Extend10 = XiaoHongShuUtil.GetStringValue(waybillResponses[key]["printData"]); ;

                        // Page numbers run from 1 in the order the keys are enumerated, counting
                        // only the orders that are printed.
                        msg.PageNo = pt.ToString();
                        pt++;
                        ds.Add(msg);
                    }
                }
            }

            if (ds.Count >0)
            {
                Print(ds, preview);
            }
            else
            {
                MessageBox.Show("打印失败，无有效订单");
            }
        }

        /// <summary>
        /// Copies the grid's editable cells into the message, so values the user typed override the
        /// imported data. The combined address fields are joined with spaces; for example "广东",
        /// "深圳", "南山" and "科技路1号" give the forepart "广东 深圳 南山" and the full address with the street
        /// added.
        /// </summary>
        private void PushRowDataToForm(DataGridViewRow row, ExpressMessage form)
        {
            form[wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);
            form.OrderNum = GetCellValue(row.Cells["colNum"]);
            form.Weight = GetCellValue(row.Cells["colWeight"]);

            form.ReceiverName = GetCellValue(row.Cells["colName"]);
            form.ReceiverMobile = GetCellValue(row.Cells["colMobile"]);
            form.ReceiverTel = GetCellValue(row.Cells["colPhone"]);
            form.ReceiverProvince = GetCellValue(row.Cells["colState"]);
            form.ReceiverCity = GetCellValue(row.Cells["colCity"]);
            form.ReceiverTown = GetCellValue(row.Cells["colDistrict"]);
            form.ReceiverAddress = GetCellValue(row.Cells["colAddress"]);
            form.ReceiverZipcode = GetCellValue(row.Cells["colZipcode"]);
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity + " " + form.ReceiverTown + " " + form.ReceiverAddress;
            form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);
            form.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
            form.OrderNote = GetCellValue(row.Cells["colMemo"]);

            // Value-added service data is attached only while the service column is shown, and is
            // cleared otherwise so an old selection is not sent.
            if (colService.Visible)
            {
                form.ExtendData = row.Cells["colService"].Tag;
            }
            else
            {
                form.ExtendData = null;
            }

            string name = GetCellValue(row.Cells["colSenderName"]);
            // Sender name and mobile override the message only when the cell is non-empty, so
            // blank cells keep the existing sender.
            if (!string.IsNullOrEmpty(name)) form.SenderName = name;
            string mobile = GetCellValue(row.Cells["colSenderMobil"]);
            if (!string.IsNullOrEmpty(mobile)) form.SenderMobile = mobile;
        }

        /// <summary>
        /// Shortens a comma-separated id list to its first id plus "H" and the count; for example
        /// "111,222,333" gives "111H3". A single id is returned as is, and null or empty input is
        /// returned unchanged.
        /// </summary>
        private string BuildSimpleOrderId(string orderIds)
        {
            if (string.IsNullOrEmpty(orderIds)) return orderIds;
            string[] ids = orderIds.Split(',');
            if (ids.Length > 1)
            {
                return ids[0] + "H" + ids.Length;
            }
            return ids[0];
        }

        /// <summary>
        /// 打印面单
        /// </summary>
        /// <param name="ds">订单数据</param>
        /// <param name="preview">是否预览</param>
        private void Print(List<ExpressMessage> ds, bool preview)
        {
            if (lstPrinter.SelectedIndex < 0)
            {
                Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }

            // The repeat-print warning applies only to real prints of more than one order with
            // AlertRepeatPrint on, and only within 5 hours of the last print. For example, 12.3
            // minutes ago is shown as 13 minutes because of Math.Ceiling.
            if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint)
            {
                TimeSpan ts3 = DateTime.Now - lastPrintAllTime;
                if (ts3.TotalHours < 5)
                {
                    bool result = Utility.ShowConfirmDialog(Math.Ceiling(ts3.TotalMinutes) + "分钟前已点过打印，是否再次打印？");
                    if (!result)
                    {
                        return;
                    }
                }
            }

            // Preview skips the timestamp, the status updates and the order report, so only a real
            // print is recorded.
            if (!preview)
            {
                lastPrintAllTime = DateTime.Now;
                UpdatePrintStatus(ds);
                DouYinUtil.ReportOrderQuery(ds, "print_order_list", false);
            }

            PrintWithXhsPrinter(ds, lstPrinter.SelectedItem.ToString(), preview);
        }

        /// <summary>
        /// Saves the printer, template, service type and pay method choices under keys prefixed
        /// with "H-", and records "HS:" plus the CP code as the last platform. It then makes sure a
        /// trade record exists for every printed trade and queues one trace notice per seller nick.
        /// </summary>
        private void UpdatePrintStatus(List<ExpressMessage> ds)
        {
            UserSetting.ExpressTemplatePrinter["H-" + xhsServer.Code] = lstPrinter.SelectedItem.ToString();
            UserSetting.SaveSettingValue("ExpressTemplatePrinter", UserSetting.ExpressTemplatePrinterToString());
            // The template selection is cast and its TemplateId read, so a template must be
            // selected before this runs.
            DlgPrintWLB.CainiaoTemplate t = cmbTemplate.SelectedItem as DlgPrintWLB.CainiaoTemplate;
            UserSetting.ExpressTemplate["H-" + xhsServer.Code] = t.TemplateId.ToString();
            UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            if (pnlServiceType.Visible && cmbServiceType.SelectedValue != null)
            {
                UserSetting.ExpressTemplate["H-PT"] = cmbServiceType.SelectedValue.ToString();
                UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            }
            if (pnlPayMethod.Visible && cmbPayMethod.SelectedValue != null)
            {
                UserSetting.ExpressTemplate["H-PM-" + XhsServer.Code] = cmbPayMethod.SelectedValue.ToString();
                UserSetting.SaveSettingValue("ExpressTemplate", UserSetting.ExpressTemplateToString());
            }
            WSHelper.UserSetting.LastPrintEPlatform = "HS:" + XhsServer.CpCode;
            WSHelper.UserSetting.SaveSettingValue("LastPrintEPlatform", WSHelper.UserSetting.LastPrintEPlatform);

            // A bill version setting of 1 is reset to "0" after a real print.
            if (Utility.XiaoHongShuBillVer == 1)
            {
                SetSetting("XiaoHongShuBillVer", "0");
            }

            foreach (ExpressMessage msg in ds)
            {
                if (msg.Trade != null && msg.Trade.Tid > 0)
                {
                    SetPrintedStatus(msg.Trade.Tid, msg);
                    if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                    {
                        string[] tids = msg.Trade.BuyerMemo.Split(',');
                        foreach (string tid in tids)
                        {
                            // For merged orders, every id in BuyerMemo other than the main Tid
                            // also gets a record; empty parts are skipped, and a non-numeric part
                            // throws.
                            if (tid.Length > 0 && long.Parse(tid) != msg.Trade.Tid)
                            {
                                SetPrintedStatus(long.Parse(tid), msg);
                            }
                        }
                    }
                }
            }

            Dictionary<string, List<long>> sellerNickTidTraceNotify = new Dictionary<string, List<long>>();
            foreach (ExpressMessage msg in ds)
            {
                Trade df = msg.Trade;
                // Only nicks with no ":" or with ":" as the first character pass, because
                // IndexOf(":") <= 0 accepts -1 and 0.
                if (df != null && !string.IsNullOrEmpty(df.SellerNick) && df.SellerNick.IndexOf(":") <= 0)
                {
                    if (!sellerNickTidTraceNotify.ContainsKey(df.SellerNick)) sellerNickTidTraceNotify[df.SellerNick] = new List<long>();
                    // A merged order reports every id in BuyerMemo in place of its main Tid.
                    if (msg.Trade.BuyerMemo != null && msg.Trade.BuyerMemo.Length > 0)
                    {
                        string[] tids = msg.Trade.BuyerMemo.Split(',');
                        foreach (string tid in tids)
                        {
                            if (tid.Length > 0) sellerNickTidTraceNotify[df.SellerNick].Add(long.Parse(tid));
                        }
                    }
                    else
                    {
                        sellerNickTidTraceNotify[df.SellerNick].Add(df.Tid);
                    }
                }
            }

            foreach (string key in sellerNickTidTraceNotify.Keys)
            {
                StringBuilder sb = new StringBuilder();
                foreach (long tid in sellerNickTidTraceNotify[key])
                {
                    // Ids are joined with ";", so for example 101 and 102 give "101;102", and one
                    // notice is queued per seller nick.
                    if (sb.Length > 0) sb.Append(";");
                    sb.Append(tid);
                }
                if (sb.Length > 0)
                {
                    Main.PushTBTradeTraceToQueue(sb.ToString(), key, "QIMEN_CP_NOTIFY");//运单已打印
                }
            }
        }

        /// <summary>
        /// Only creates the trade record when FindTrade returns zero or less; it writes no status
        /// field itself.
        /// </summary>
        private static void SetPrintedStatus(long tradeId, ExpressMessage msg)
        {
            int count = TradeStatusManager.FindTrade(tradeId);
            if (count <= 0)
            {
                TradeStatusManager.CreateTrade(msg.Trade.SellerNick, tradeId, msg.Trade.BuyerNick, msg.Trade.Created, msg.Trade.Modified);
            }
        }

        private void chkHeader1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                // The header checkbox writes "True" or "False" as a string into column 0 of every
                // row, including rows that are not visible.
                grdTrades.Rows[i].Cells[0].Value = chk.Checked.ToString();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a dialog shown modally closes it and returns Cancel to the
            // caller.
            this.DialogResult = DialogResult.Cancel;
        }

        private void grdTrades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                // Column 5 opens the goods-list editor; column 18 opens value-added services.
                // These indexes must follow any change in column order.
                if (e.ColumnIndex == 5)
                {
                    DlgWareExplainText dlg = new DlgWareExplainText();
                    dlg.Title = "商品清单";
                    string content = GetCellValue(grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                    dlg.Content = content;
                    if (dlg.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dlg.Content;
                        if (!dlg.Content.Equals(content))
                        {
                            ExpressMessage msg = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
                            if (msg != null)
                            {
                                // The edited text is written to "OrderWareExplain" and to
                                // "OrderWareExplain1" through "OrderWareExplain10", eleven keys in
                                // all, so every template field for the goods list shows the new
                                // text.
                                for (int i = 0; i <= 10; i++)
                                {
                                    if (i == 0)
                                        msg["OrderWareExplain"] = dlg.Content;
                                    else
                                        msg["OrderWareExplain" + i] = dlg.Content;
                                }
                            }
                        }
                    }
                }
                else if (e.ColumnIndex == 18)//增值服务
                {
                    if (cmbSite.SelectedItem == null)
                    {
                        MessageBox.Show("请先选择物流网点");
                        return;
                    }
                    // The dialog starts from the service config already stored in this cell's Tag.
                    DlgWLBLogisticsService frm = new DlgWLBLogisticsService(XhsServer.ServiceInfos, grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as JsonObject);
                    frm.CpName = XhsServer.Name;
                    ExpressMessage msg = grdTrades.Rows[e.RowIndex].Tag as ExpressMessage;
                    // The order payment is multiplied by 100; for example "12.5" becomes 1250.
                    frm.Money = Utility.ParseDouble(msg.OrderPayment) * 100;
                    frm.IsLogisticsService = false;
                    if (frm.ShowDialog(this).Equals(DialogResult.OK))
                    {
                        JsonObject pair = new JsonObject();
                        pair.Put("data", frm.ServiceConfig);
                        pair.Put("text", frm.ServiceText);

                        // An empty service text shows "(点击添加)" so the cell stays clickable and
                        // visible.
                        string showText = string.IsNullOrEmpty(frm.ServiceText) ? "(点击添加)" : frm.ServiceText;

                        // Applying to all rows also saves the {data, text} pair under "HS:" plus
                        // the CP code, so the choice persists as a setting.
                        if (frm.ApplyToAllLine)//all
                        {
                            UserSetting.WLBLogisticsService["HS:" + XhsServer.Code] = pair.ToString();
                            UserSetting.SaveSettingValue("WLBLogisticsService", UserSetting.WLBLogisticsServiceToString());

                            for (int i = 0; i < grdTrades.Rows.Count; i++)
                            {
                                grdTrades.Rows[i].Cells["colService"].Tag = frm.ServiceConfig;
                                grdTrades.Rows[i].Cells["colService"].Value = showText;
                            }
                        }
                        else//one
                        {
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = showText;
                            grdTrades.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag = frm.ServiceConfig;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Committing at once makes a checkbox click in column 0 or 4 update the cell value
        /// immediately, not only after the cell loses focus.
        /// </summary>
        private void grdTrades_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView dataGrid = sender as DataGridView;
            if (dataGrid.IsCurrentCellDirty == true)
            {
                if (dataGrid.CurrentCell.ColumnIndex == 0 || dataGrid.CurrentCell.ColumnIndex == 4)//checkbox
                {
                    dataGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Switches the account used for waybill queries. A site with no branch code opens the
        /// apply dialog instead, and a "[超享]" site uses its own session key and shop name. Any
        /// other site restores the initial token and nick and shows the service column only when
        /// services exist.
        /// </summary>
        private void cmbSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            XiaoHongShuUtil.XhsBranchAccount account = cmbSite.SelectedItem as XiaoHongShuUtil.XhsBranchAccount;
            if (account != null)
            {
                if (string.IsNullOrEmpty(account.BranchCode))
                {
                    DlgPublishBranchApplyAdd dlg = new DlgPublishBranchApplyAdd();
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.Platform = 12;
                    dlg.CpCode = XhsServer.Code;
                    dlg.ShowDialog(this);
                    // Clearing the selection raises this handler again with a null item, which the
                    // null check above ignores.
                    cmbSite.SelectedItem = null;
                    return;
                }

                if (cpType > 1)
                {
                    labRemain.Text = "电子面单余额：" + account.Quantity + "单";
                }
                else
                {
                    labRemain.Text = "电子面单余额：不限";
                }

                colService.Visible = false;
                // The "[超享]" check runs after the balance text is set, so these sites always show
                // their quantity whatever cpType is.
                if (account.BranchAddress.StartsWith("[超享]"))
                {
                    labRemain.Text = "电子面单余额：" + account.Quantity + "单";
                    // accessToken is what requestPrintWorker_DoWork passes to WaybillQuery, so
                    // this choice decides whose credentials query the waybills.
                    accessToken = account.SessionKey;
                    sellerNick = account.ShopName;
                    extend = new JsonObject();
                    extend.Put("ApplyId", account.ApplyId);
                    extend.Put("OrganId", Utility.Ticket.OrganId);
                    extend.Put("ParentId", account.ParentId);
                    extend.Put("ShareId", account.ShareId);
                    extend.Put("ApplyId", account.ApplyId);
                    extend.Put("CpCode", XhsServer.Code);
                    extend.Put("BranchCode", account.BranchCode);
                    extend.Put("UserName", Utility.Ticket.UserName);
                }
                else
                {
                    // Non-shared sites restore the initial token and nick and clear extend,
                    // undoing any earlier shared-site selection.
                    accessToken = accessTokenInit;
                    sellerNick = sellerNickInit;
                    extend = null;

                    if (XhsServer.ServiceInfos.Count > 0)
                    {
                        colService.Visible = true;
                    }
                    else
                    {
                        colService.Visible = false;
                    }
                }
            }
        }
    }
}
