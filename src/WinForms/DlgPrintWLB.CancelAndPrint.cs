/*
 * Finishes waybill cancellation and runs the check-then-print flow for the grid's checked orders.
 * Each checked row is keyed by BuildWaybillKey(orderId, packageId), and that key is shared by
 * waybillResponses (print data per waybill) and wlbWaybillCodeV2Result (receiver and routing
 * details per order). btnPrint_Click validates the selections, maps each key to the row's waybill
 * number and seeds wlbWaybillCodeV2Result, then CheckPrint starts a BackgroundWorker. Its DoWork
 * checks each key against the cache, the local waybill store and a remote query by trade code,
 * filling waybillResponses from the worker thread. Progress reports update grid rows on the UI
 * thread, and the completion handler builds one ExpressMessage per passed key and passes the list
 * to Print. The cancel handlers update the same rows and drop cancelled waybills from both
 * dictionaries so that a later print must regenerate them.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.WinForms;
using Timer = System.Windows.Forms.Timer;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using System.Collections.Generic;
using System.Web;

#endregion

namespace Evmenia.DranoNo.Windows.WinForms {
    public partial class DlgPrintWLB : BasicForm {
        /// <summary>
        /// Runs on the UI thread for each cancel report. UserState is a three-item array holding
        /// the key, the cancelled waybill code and the cancel response. The progress value is a
        /// running count of finished requests, not a percentage.
        /// </summary>
        private void requestCancelWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            object[] objs = e.UserState as object[];
            string key = objs[0] as string;
            string mainCode = objs[1] as string;
            var response = objs[2] as CainiaoWaybillIiCancelResponse;
            // When no row matches the key and code, only the progress bar below is updated.
            DataGridViewRow row = FindRowByCode(key, mainCode);
            if (row != null) {
                // A null response means the service could not be reached, and the row shows that
                // in red.
                if (response == null) {
                    row.Cells["colResult"].Value = "无法访问淘宝服务";
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                } else if (response.IsError) {
                    // The sub-error message is preferred, and the sub-error code is shown when the
                    // message is empty.
                    row.Cells["colResult"].Value = string.IsNullOrEmpty(response.SubErrMsg)
                        ? response.SubErrCode
                        : response.SubErrMsg;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                } else if (!response.CancelResult) {
                    // The call succeeded but the service refused the cancel, so the row keeps its
                    // waybill number.
                    row.Cells["colResult"].Value = "取消失败";
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                } else {
                    row.Cells["colResult"].Value = "取消成功";
                    // Clearing the main number makes a later btnPrint_Click map this key to an
                    // empty waybill, which DoWork then reports as needing a new waybill.
                    row.Cells["colMainNo"].Value = string.Empty;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    
                    //根据运单号清除对应的查询结果
                    List<string> modifyKeys = new List<string>();
                    // Matching keys are collected first because removing entries from a Dictionary
                    // while enumerating its Keys throws. Every cached entry whose waybill code
                    // equals the cancelled one is then dropped from both dictionaries.
                    foreach (string wairKey in waybillResponses.Keys) {
                        if (waybillResponses[wairKey].WaybillCode.Equals(mainCode)) {
                            modifyKeys.Add(wairKey);
                        }
                    }

                    foreach (string mkey in modifyKeys) {
                        waybillResponses.Remove(mkey);
                        wlbWaybillCodeV2Result.Remove(mkey);
                    }

                    // "0" is written both to the form's ExpressCode and as the saved express info
                    // for each affected trade.
                    string txt1 = "0";
                    {
                        if (row.Tag != null) {
                            var frm1 = row.Tag as ExpressMessage;
                            frm1.ExpressCode = "0";
                            // Trade records are updated only when the trade has a positive Tid and
                            // a seller nick. Otherwise only the form's ExpressCode is reset.
                            if (frm1.Trade != null && frm1.Trade.Tid > 0 &&
                                !string.IsNullOrEmpty(frm1.Trade.SellerNick)) {
                                if (!string.IsNullOrEmpty(frm1.Trade.BuyerMemo)) {
                                    // BuyerMemo holds comma-separated trade ids for a merged
                                    // trade. Each non-empty entry must parse as a long, or long.Parse throws
                                    // here.
                                    string[] sss = frm1.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string s in sss) {
                                        long tid = long.Parse(s);
                                        // A FindTrade result of zero or less means there is no
                                        // local record, so one is created before the express info
                                        // is saved against it.
                                        if (TradeStatusManager.FindTrade(tid) <= 0) {
                                            TradeStatusManager.CreateTrade(frm1.Trade.SellerNick, tid,
                                                frm1.Trade.BuyerNick, frm1.Trade.Created, frm1.Trade.Modified);
                                        }

                                        TradeStatusManager.SaveExpressInfo(tid, WlbServer.CompanyCode, txt1);
                                        SuccessCount = 1;
                                    }
                                }
                                else {
                                    // This is the single-trade path, used when BuyerMemo is empty.
                                    // It follows the same create-then-save order for the trade's
                                    // own Tid.
                                    if (TradeStatusManager.FindTrade(frm1.Trade.Tid) <= 0) {
                                        TradeStatusManager.CreateTrade(frm1.Trade.SellerNick,
                                            frm1.Trade.Tid, frm1.Trade.BuyerNick,
                                            frm1.Trade.Created, frm1.Trade.Modified);
                                    }

                                    TradeStatusManager.SaveExpressInfo(frm1.Trade.Tid,
                                        WlbServer.CompanyCode, txt1);
                                    SuccessCount = 1;
                                }
                            }
                        }
                    }
                }
            }

            // The progress text reports the count carried in ProgressPercentage.
            Utility.SetProgressBar(this, e.ProgressPercentage,
                "取消运单中，已完成 " + e.ProgressPercentage + " 个...");
        }

        private void requestCancelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // The form may have been closed while the worker ran, so the handler returns without
            // touching disposed controls.
            if (IsDisposed) {
                return;
            }

            Utility.CancelProgressBar(this);
        }

        #region Events

        /// <summary> 打印或预览。请求服务端获取数据，关联订单Key和数据 </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, EventArgs e) {
            // Checks run in this order: checked rows, printer, template, logistics site. Each
            // failure shows a message and returns before any cached state is changed.
            List<DataGridViewRow> rows = GetCheckedRows(this.grdTrades);
            if (rows.Count <= 0) {
                MessageBox.Show("请先选择订单");
                return;
            }

            if (this.lstPrinter.SelectedIndex < 0) {
                MessageBox.Show("请选择打印机");
                return;
            }

            // Choosing the last entry in the template list counts as no template, the same as
            // having nothing selected.
            if ((this.cmbTemplate.SelectedIndex < 0 || this.cmbTemplate.SelectedIndex == this.cmbTemplate.Items.Count - 1)) {
                MessageBox.Show("请选择打印模板");
                return;
            }

            WaybillBranchAccount site = this.cmbSite.SelectedItem as WaybillBranchAccount;
            if (site == null) {
                MessageBox.Show("请先选择物流网点");
                return;
            }

            var addressCode = site.ShippAddressCols[0];

            Dictionary<string, string> orders = new Dictionary<string, string>();

            for (int i = 0; i < rows.Count; i++) {
                string orderId = GetCellValue(rows[i].Cells["colOrderId"]);
                string mainNo = GetCellValue(rows[i].Cells["colMainNo"]);
                // The package id is filtered before it goes into the key, so the key matches the
                // one ParseWaybillKey splits back into order id and package id later.
                string packageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));
                string key = BuildWaybillKey(orderId, packageId);

                // A waybill number of two characters or fewer counts as missing. For example, "0"
                // or "" both become an empty entry, which DoWork reports as needing a waybill
                // first.
                if (string.IsNullOrEmpty(mainNo) || mainNo.Length <= 2) {
                    orders[key] = string.Empty;
                }
                else {
                    orders[key] = mainNo;
                }

                // The request details are built only once per key, from the row's ExpressMessage
                // tag rather than the grid cells. An existing entry is kept as it is.
                if (!wlbWaybillCodeV2Result.ContainsKey(key)) {
                    var frm = rows[i].Tag as ExpressMessage;
                    WlbWaybillCodeV2 codeV2 = new WlbWaybillCodeV2();
                    codeV2.Branch = site.BranchCode;
                    codeV2.ProductType = this.GetProductTypeName();
                    codeV2.SellerNick = frm.SellerNick;
                    codeV2.OrderId = orderId;
                    codeV2.PackageId = packageId;
                    codeV2.CP = WlbServer.CpCode;
                    
                    codeV2.Province = frm.ReceiverProvince;
                    codeV2.City = frm.ReceiverCity;
                    codeV2.Town = frm.ReceiverTown;
                    codeV2.Address = frm.ReceiverAddress;

                    codeV2.Mobile = frm.ReceiverMobile;
                    if (string.IsNullOrEmpty(codeV2.Mobile)) {
                        // The mobile number falls back to the landline number when it is empty.
                        codeV2.Mobile = frm.ReceiverTel;
                    }

                    codeV2.Name = frm.ReceiverName;

                    if (!string.IsNullOrEmpty(frm.Weight)) {
                        // A weight such as "1.5KG" is stripped to "1.5" before it is parsed as a
                        // decimal.
                        codeV2.Weight = Utility.ParseDecimal(frm.Weight.Replace("KG", string.Empty).Trim());
                    }

                    // PrintConfig takes the form's value under the current ware-explain format
                    // key, the same key PushRowDataToForm writes to.
                    codeV2.PrintConfig = frm[this.wareExplainFormat].ToString();
                    codeV2.Memo = frm.OrderNote;

                    //设置供最后打印用。
                    wlbWaybillCodeV2Result[key] = codeV2;
                }
            }

            // Only previews ask for confirmation, and only when there are more than 100 waybills.
            // Printing a large batch goes ahead without asking.
            if (sender == this.btnPreviewCainiao && orders.Count > 100) {
                bool confirm = Utility.ShowConfirmDialog("预览过多面单可能导致电脑卡死，确定要预览吗" + orders.Count + "个面单吗？");
                if (!confirm) {
                    return;
                }
            }

            if (orders.Count > 0) {
                // The preview flag is taken from which button raised the click.
                this.CheckPrint(orders, sender == this.btnPreviewCainiao);
            }
            else {
                MessageBox.Show("打印失败，无有效订单");
            }
        }

        /// <summary>
        /// The progress bar is sized to the order count. The same orders dictionary is passed into
        /// DoWork and handed back through e.Result, so keys DoWork removes are also absent in the
        /// completion handler.
        /// </summary>
        private void CheckPrint(Dictionary<string, string> orders, bool preview) {
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            var requestWorker = new BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;
            requestWorker.DoWork += requestPrintWorker_DoWork;
            requestWorker.RunWorkerCompleted += requestPrintWorker_RunWorkerCompleted;
            requestWorker.WorkerReportsProgress = true;
            requestWorker.ProgressChanged += requestPrintWorker_ProgressChanged;
            requestWorker.RunWorkerAsync(new object[] {orders, preview});
        }

        
        /// <summary>
        /// Runs on a background thread. The first pass sorts keys into three groups: keys already
        /// in waybillResponses, keys with no waybill number, and keys that need checking. The
        /// second pass checks the last group locally and then remotely.
        /// </summary>
        private void requestPrintWorker_DoWork(object sender, DoWorkEventArgs e) {
            object[] objs = e.Argument as object[];
            Dictionary<string, string> orders = objs[0] as Dictionary<string, string>;
            bool preview = (bool)objs[1];

            var requestWorker = sender as BackgroundWorker;
            // The counter starts at 1 and advances on each finished check. Reports for keys
            // already cached pass 0 and leave it unchanged.
            int i = 1;

            CainiaoWaybillIiQueryByTradecodeResponse response;

            var checkedOrders = new List<string>();
            //检验加密分销的单子
            var errorOrders = new List<string>();

            foreach (var key in orders.Keys) {
                // A key that already has print data skips the remote query. Only its local record,
                // found by the current CP code and the grid's waybill number, is inspected.
                if (waybillResponses.ContainsKey(key)) {
                    var newMainCode = orders[key];
                    WlbWaybillCodeV2 logWayCode = WlbWaybillCodeV2Manager.FindCodeByCode(WlbServer.CpCode, newMainCode);
                    // A Printed time later than 1970-01-01 marks the waybill as printed before.
                    if (logWayCode != null && logWayCode.Printed > Utility.ParseDateTime("1970-01-01 00:00:00")) {
                        string[] sss = ParseWaybillKey(key);
                        string orderId = sss[0];
                        // When the printed record belongs to a different order id and its memo
                        // carries the distribution marker text, the key is reported in red and
                        // later removed from orders so it is not printed.
                        if (!logWayCode.OrderId.Equals(orderId) && logWayCode.Memo!=null && logWayCode.Memo.Contains("加密分销")) {
                            errorOrders.Add(key);
                            requestWorker.ReportProgress(0, new[] { key, waybillResponses[key].WaybillCode,"分销重复下单，请选择包裹号再生成" });
                        }
                        else if (logWayCode.Printed > Utility.ParseDateTime("1970-01-01 00:00:00")) {
                            // "PRINTED" is a status sentinel that the ProgressChanged handler
                            // turns into the orange repeat-print message.
                            requestWorker.ReportProgress(0, new[] { key, waybillResponses[key].WaybillCode, "PRINTED" });
                        }
                        else {
                            // A null status means the check passed.
                            requestWorker.ReportProgress(0, new[] { key, waybillResponses[key].WaybillCode, null });
                        }
                    }
                    else {
                        requestWorker.ReportProgress(0, new[] { key, waybillResponses[key].WaybillCode, null });
                    }
                }
                else if (string.IsNullOrEmpty(orders[key])) {
                    // A key with no waybill number stays in orders. It has no waybillResponses
                    // entry, so the completion handler skips it.
                    requestWorker.ReportProgress(i++, new string[] { key, null, "请生成面单后再打印" });
                    continue;
                }
                else {
                    checkedOrders.Add(key);
                }
            }

            // Removal happens after the loop because the Keys collection cannot be changed while
            // it is being enumerated.
            foreach (var key in errorOrders) {
                orders.Remove(key);
            }

            foreach (var key in checkedOrders) {
                string newMainCode = orders[key];
                string[] sss = ParseWaybillKey(key);
                string orderId = sss[0];
                string packageId = sss[1];

                //本地尝试缓存获取对面信息并直接打印
                WlbWaybillCodeV2 logWayCode = WlbWaybillCodeV2Manager.FindCode(orderId, packageId);
                // The local record must exist, carry the grid's waybill number and belong to the
                // current CP code. Otherwise the user is told to generate a waybill first.
                if (logWayCode == null || !newMainCode.Equals(logWayCode.WaybillCode) ||
                    !WlbServer.CpCode.Equals(logWayCode.CP)) {
                    requestWorker.ReportProgress(i++, new string[] { key, null, "请生成面单后再打印" });
                    continue;//缓存果然没用，检验不通过
                }

                //检验运单有效
                CainiaoWaybillIiQueryByTradecodeRequest req =
                    new CainiaoWaybillIiQueryByTradecodeRequest();
                List<CainiaoWaybillIiQueryByTradecodeRequest.WaybillDetailQueryByBizSubCodeRequestDomain> paramList_ =
                    new List<CainiaoWaybillIiQueryByTradecodeRequest.WaybillDetailQueryByBizSubCodeRequestDomain>();
                CainiaoWaybillIiQueryByTradecodeRequest.WaybillDetailQueryByBizSubCodeRequestDomain obj =
                    new CainiaoWaybillIiQueryByTradecodeRequest.WaybillDetailQueryByBizSubCodeRequestDomain();
                paramList_.Add(obj);
                // A merged order id such as "123,456" is queried by its first id "123". A comma at
                // position 0 does not count as merged.
                if (orderId.IndexOf(",") > 0) {
                    //聚合单号
                    string mm = orderId.Split(',')[0];
                    obj.BizSubCode = mm;
                    obj.ObjectId = mm;
                }
                else {
                    obj.BizSubCode = orderId;
                    obj.ObjectId = orderId;
                }

                req.ParamList_ = paramList_;

                // The request runs synchronously on the worker thread. A null response is reported
                // as the service being unreachable.
                response = client.Request(req);

                if (response != null) {
                    if (!response.IsError) {
                        if (response.Modules != null && response.Modules.Count > 0){
                            string errMsg = String.Empty;
                            bool findMain = false;
                            // The modules are scanned for the waybill equal to the grid's number.
                            // errMsg keeps the last non-matching code so the mismatch message can
                            // show it.
                            foreach (CainiaoWaybillIiQueryByTradecodeResponse.WaybillCloudPrintWithResultDescResponseDomain
                                waybills in response.Modules) {
                                if (orders[key].Equals(waybills.WaybillCloudPrintResponse.WaybillCode)) {
                                    if (!WlbServer.CpCode.Equals(logWayCode.CP)) {
                                        requestWorker.ReportProgress(i++, new string[] { key, null, "运单不属于" + WlbServer.Name + "，请生成新面单后再打印" });
                                        continue;//检验运单不是缓存物流公司的
                                    }

                                    //检验通过
                                    CainiaoWaybillIiGetResponse printInfo =
                                        new CainiaoWaybillIiGetResponse();

                                    //淘宝直接返回物流CP等信息，这里存入缓存，以后免去服务端查询
                                    if (wlbWaybillCodeV2Result.ContainsKey(key)) {
                                        // The returned print data is parsed into the seeded entry,
                                        // which only exists if btnPrint_Click created it for this
                                        // key.
                                        FillToWlbWaybillCodeV2(waybills.WaybillCloudPrintResponse.PrintData,
                                            wlbWaybillCodeV2Result[key]);
                                    }

                                    //为了通用性模拟成服务端发送回来的数据
                                    printInfo.Modules = new List<
                                        CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain>();
                                    // The returned waybill code and print data are stored in
                                    // waybillResponses[key]. The completion handler reads its
                                    // WaybillCode and PrintData.
                                    CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain
                                        info = new CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain();
                                    info.WaybillCode = waybills.WaybillCloudPrintResponse.WaybillCode;
                                    info.PrintData = waybills.WaybillCloudPrintResponse.PrintData;
                                    printInfo.Modules.Add(info);
                                    waybillResponses[key] = info;
                                    if (logWayCode != null && logWayCode.Printed > Utility.ParseDateTime("1970-01-01 00:00:00")) {
                                        requestWorker.ReportProgress(i++,
                                            new[] { key, waybills.WaybillCloudPrintResponse.WaybillCode, "PRINTED" });
                                    }
                                    else {
                                        requestWorker.ReportProgress(i++,
                                            new[] { key, waybills.WaybillCloudPrintResponse.WaybillCode, null });
                                    }

                                    // The scan stops at the first matching waybill, so later
                                    // modules are not looked at.
                                    findMain = true;
                                    break;
                                }
                                else {
                                    errMsg = waybills.WaybillCloudPrintResponse.WaybillCode;
                                }
                            }

                            if (!findMain) {
                                requestWorker.ReportProgress(i++, new[] { key, null,"运单(" + errMsg +")不匹配，请生成面单后再打印"});
                            }
                        }
                        else {
                            requestWorker.ReportProgress(i++, new[] { key, null, "请生成面单后再打印" });
                            continue;
                        }
                    }
                    else {
                        requestWorker.ReportProgress(i++,
                            new[] {
                                key,
                                null,
                                string.IsNullOrEmpty(response.SubErrMsg) ? response.SubErrCode : response.SubErrMsg
                            });
                        continue;
                    }
                }
                else {
                    requestWorker.ReportProgress(i++, new[] { key, null, "无法访问淘宝服务" });
                    continue;
                }
            }

            // The result carries the orders dictionary, minus keys flagged by the distribution
            // check, together with the preview flag.
            e.Result = new object[] { orders, preview };
        }

        /// <summary>
        /// Reads the print-data JSON as an object whose "data" member holds cpCode, recipient
        /// (mobile or phone, name, address), and routingInfo with optional sortation,
        /// consolidation, origin and routeCode. Any exception during the parse or the field reads
        /// is caught and logged, and fields assigned before that point stay set.
        /// </summary>
        private static void FillToWlbWaybillCodeV2(string printDataTxt, WlbWaybillCodeV2 code) {
            JsonObject json = new JsonObject();
            try {
                json.Import(new JsonTextReader(new StringReader(printDataTxt)));
                if (json.Contains("data")) {
                    JsonObject data = json["data"] as JsonObject;
                    code.CP = Utility.GetStringValue(data["cpCode"]);
                    
                    // Mobile falls back to phone, and the district value goes into Town, mirroring
                    // how btnPrint_Click filled these fields from the form.
                    JsonObject recipient = data["recipient"] as JsonObject;
                    code.Mobile = Utility.GetStringValue(recipient["mobile"]);
                    if (string.IsNullOrEmpty(code.Mobile)) {
                        code.Mobile = Utility.GetStringValue(recipient["phone"]);
                    }
                    code.Name = Utility.GetStringValue(recipient["name"]);

                    JsonObject address = recipient["address"] as JsonObject;
                    code.Province = Utility.GetStringValue(address["province"]);
                    code.City = Utility.GetStringValue(address["city"]);
                    code.Town = Utility.GetStringValue(address["district"]);
                    code.Address = Utility.GetStringValue(address["detail"]);

                    JsonObject routingInfo = data["routingInfo"] as JsonObject;
                    // Sortation's name becomes ShortAddress, which the completion handler uses as
                    // the receiver site when it is non-empty.
                    if (routingInfo.Contains("sortation")) {
                        JsonObject sortation = routingInfo["sortation"] as JsonObject;
                        code.ShortAddress = (string)sortation["name"];
                    }
                    
                    if (routingInfo.Contains("consolidation")) {
                        JsonObject consolidation = routingInfo["consolidation"] as JsonObject;
                        code.PackageCenterCode = Utility.GetStringValue(consolidation["code"]);
                        code.PackageCenterName = Utility.GetStringValue(consolidation["name"]);
                    }

                    // Only for this one CP code, when consolidation gave no package-center code,
                    // the center is looked up by province, city and district. It is applied only
                    // when the reply is non-null and not an error.
                    if (code.CP.Equals("YTO") && string.IsNullOrEmpty(code.PackageCenterCode)) {
                        YTOTransferCenterResponse transferCenter = YTOApi.RequestTransferCenter(code.Province, code.City, code.Town);
                        if (transferCenter != null && !transferCenter.IsError) {
                            code.PackageCenterCode = transferCenter.TransferCenterCode;
                            code.PackageCenterName = transferCenter.TransferCenterName;
                        }
                    }

                    // Origin supplies the shipping code and name, which become the sender site
                    // fields on the printed form.
                    if (routingInfo.Contains("origin")) {
                        JsonObject sortation = routingInfo["origin"] as JsonObject;
                        code.ShippingCode = Utility.GetStringValue(sortation["code"]);
                        code.ShippingName = Utility.GetStringValue(sortation["name"]);
                    }

                    if (routingInfo.Contains("routeCode")) {
                        // routeCode is stored as ConsigneeCode, which the completion handler
                        // copies to ReceiverSiteCode.
                        code.ConsigneeCode = Utility.GetStringValue(routingInfo["routeCode"]);
                    }
                    
                }
            }
            catch (Exception e) {
                Utility.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Unlike the cancel handler, this one finds the row by splitting the key back into order
        /// id and package id. A null status means success (blue), "PRINTED" means a repeat print
        /// (orange), and any other text is an error shown in red.
        /// </summary>
        private void requestPrintWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            object[] obj = e.UserState as object[];
            string[] key = ParseWaybillKey(obj[0] as string);
            string orderId = key[0];
            string packageId = key[1];
            string mainCode = obj[1] as string;
            string status = obj[2] as string;
            DataGridViewRow row = FindRow(orderId, packageId);
            if (row != null) {
                if (status != null) {
                   
                    if ("PRINTED".Equals(status)) {
                        // The waybill number is written back to the row only when one was
                        // reported, so error reports with a null code leave the cell unchanged.
                        if (!string.IsNullOrEmpty(mainCode)) {
                            row.Cells["colMainNo"].Value = mainCode;
                        }

                        row.Cells["colResult"].Value = "已校验，面单属重复打印";
                        row.Cells["colResult"].Style.ForeColor = Color.Orange;
                    }
                    else {
                        row.Cells["colResult"].Value = status;
                        row.Cells["colResult"].Style.ForeColor = Color.Red;
                    }
                }
                else {
                    row.Cells["colResult"].Value = "打印校验成功";
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    if (!string.IsNullOrEmpty(mainCode)) {
                        row.Cells["colMainNo"].Value = mainCode;
                    }
                }
            }

            Utility.SetProgressBar(this, e.ProgressPercentage,
                "打印校验，已完成 " + e.ProgressPercentage + " 个...");
        }

        private void requestPrintWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (IsDisposed) {
                return;
            }

            Utility.CancelProgressBar(this);
            // When DoWork threw, the error is logged and shown, and nothing is printed.
            if (e.Error != null) {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show("打印校验失败：" + e.Error.Message);
                return;
            }

            object[] objs = e.Result as object[];
            Dictionary<string, string> orders = objs[0] as Dictionary<string, string>;
            bool preview = (bool)objs[1];
            Dictionary<string, byte[]> waybillData = new Dictionary<string, byte[]>();
            var printForms = new List<ExpressMessage>();

            // Page numbers run 1, 2, 3 and so on, in the dictionary's key order, and count only
            // the forms actually built.
            int i = 1;
            foreach (var key in orders.Keys) {
                string[] sss = ParseWaybillKey(key);
                string orderId = sss[0];
                DataGridViewRow row = FindRow(orderId, sss[1]);
                // A key is printed only when its row exists and it has both print data and seeded
                // details. Keys that failed the check have no print data and are skipped here,
                // since their rows already show the reason.
                if (row != null && waybillResponses.ContainsKey(key)) {
                    WlbWaybillCodeV2 codeV2 = null;
                    if (wlbWaybillCodeV2Result.ContainsKey(key)) {
                        codeV2 = wlbWaybillCodeV2Result[key];
                    }

                    if (codeV2 != null) {
                        var frm = row.Tag as ExpressMessage;
                        // The displayed order id is shortened for merged orders, for example
                        // "111,222,333" becomes "111H3".
                        frm.OrderId = BuildSimpleOrderId(GetCellValue(row.Cells["colOrderId"]));
                        frm.ExpressCode = waybillResponses[key].WaybillCode;
                        // The form is refreshed from the current grid cells, so edits made in the
                        // grid reach the printout. The weight is then set again below.
                        PushRowDataToForm(row, frm);

                        // A positive weight gets the unit appended, so "2.5" becomes "2.5KG". Zero
                        // or negative values leave the weight blank.
                        double weight = Utility.ParseDouble(GetCellValue(row.Cells["colWeight"]));
                        if (weight > 0) {
                            frm.Weight = GetCellValue(row.Cells["colWeight"]) + "KG";
                        }
                        else {
                            frm.Weight = string.Empty;
                        }

                        if (codeV2 != null) {
                            // ShortAddress overrides the site name from PushRowDataToForm only
                            // when it is non-empty. The site code and package-center fields are
                            // copied unconditionally, even when empty.
                            if (!string.IsNullOrEmpty(codeV2.ShortAddress)) {
                                frm.ReceiverSite = codeV2.ShortAddress;
                            }

                            frm.ReceiverSiteCode = codeV2.ConsigneeCode;

                            if (!string.IsNullOrEmpty(codeV2.ShippingName)) {
                                frm.SenderSite = codeV2.ShippingName;
                            }

                            frm.SenderSiteCode = codeV2.ShippingCode;
                            frm.PackageCenterCode = codeV2.PackageCenterCode;
                            frm.PackageCenterName = codeV2.PackageCenterName;
                        }

                        // The service type is applied only while its combo box is visible and has
                        // a selection.
                        if (this.cmbServiceType.Visible && this.cmbServiceType.SelectedItem != null) {
                            frm.Extend1 = ((Option)this.cmbServiceType.SelectedItem).Text;
                        }

                        // The shop's cached website fills the form only when the form has none and
                        // the cached value is not blank.
                        var cacheSupplier = AppCache.GetShopMail(frm.SellerNick);
                        if (cacheSupplier != null && !string.IsNullOrEmpty(cacheSupplier.Website.Trim()) && string.IsNullOrEmpty(frm.Website))
                            frm.Website = cacheSupplier.Website;

                        // The rebuilt form replaces frm, and PageNo and Extend10 are set
                        // afterwards so the rebuild cannot overwrite them.
                        frm = WlbServer.ReBuildForm(frm);
                        frm.PageNo = i.ToString();
                        i++;

                        // Extend10 carries the raw print data returned for this waybill.
                        frm.Extend10 = waybillResponses[key].PrintData;
                        printForms.Add(frm);
                    }
                }
            }

            // Every key can be filtered out, for example when all of them failed the check, and
            // then nothing is printed.
            if (printForms.Count <= 0) {
                MessageBox.Show("打印失败，无有效订单");
                return;
            }

            this.Print(printForms, preview);
        }

        /// <summary>
        /// Copies the grid cells onto the form. Sender name and mobile are overwritten only when
        /// their cells are non-empty, so the form's existing sender details otherwise stay as they
        /// are.
        /// </summary>
        private void PushRowDataToForm(DataGridViewRow row, ExpressMessage form) {
            form[this.wareExplainFormat] = GetCellValue(row.Cells["colExplain1"]);//发往商品，两种方式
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
            // The address is joined with spaces, so province "A", city "B" and town "C" give "A B
            // C". The full address also appends the detail address.
            form.ReceiverForepartAdd = form.ReceiverProvince + " " + form.ReceiverCity + " " +
                                       form.ReceiverTown;
            form.ReceiverFullAddress = form.ReceiverProvince + " " + form.ReceiverCity +
                                       " " + form.ReceiverTown + " " + form.ReceiverAddress;
            // This site name is a default that the completion handler replaces with the waybill's
            // sortation name when one was returned.
            form.ReceiverSite = FrmImportTaobaoOrder.GetSiteName(form.ReceiverCity, form.ReceiverTown);//驿站地址
            form.BuyerMessage = GetCellValue(row.Cells["colBuyerMessage"]);
            form.OrderNote = GetCellValue(row.Cells["colMemo"]);//商家备注
            // ExtendData takes the service cell's Tag only while the service column is visible,
            // and is cleared otherwise.
            if (this.colService.Visible) {
                form.ExtendData = row.Cells["colService"].Tag;
            }
            else {
                form.ExtendData = null;
            }

            string senderName = GetCellValue(row.Cells["colSenderName"]);
            if (!string.IsNullOrEmpty(senderName)) {
                form.SenderName = senderName;
            }

            string senderMobile = GetCellValue(row.Cells["colSenderMobil"]);
            if (!string.IsNullOrEmpty(senderMobile)) {
                form.SenderMobile = senderMobile;
            }
        }

        /// <summary> 单号组合显示的简化ID </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        private string BuildSimpleOrderId(string orderIds) {
            // Null or empty input is returned unchanged. A trailing comma counts as an extra part,
            // so "111," becomes "111H2".
            if (string.IsNullOrEmpty(orderIds)) {
                return orderIds;
            }

            //订单分组单的组合单号
            string[] ss = orderIds.Split(',');
            if (ss.Length > 1) {
                return ss[0] + "H" + ss.Length;
            }

            return ss[0];
        }

        #endregion
        
        /// <summary> 打印或预览 </summary>
        /// <param name="ds"></param>
        /// <param name="preview"></param>
        private void Print(List<ExpressMessage> ds, bool preview) {
            // The printer is checked again here because Print runs after the asynchronous check,
            // not straight from the click.
            if (lstPrinter.SelectedIndex < 0) {
                Utility.ShowToolTip(lstPrinter, "请选择打印机", ToolTipIcon.Error);
                return;
            }

            //重复打印提示
            if (!preview && ds.Count > 1 && UserSetting.AlertRepeatPrint) {
                // The repeat warning applies only to real prints of more than one form with the
                // user setting on, within 5 hours of the last batch print. The minutes are rounded
                // up, so 12.3 shows as 13.
                var diff =  DateTime.Now - lastPrintAllTime;
                if (diff.TotalHours < 5 && !Utility.ShowConfirmDialog(Math.Ceiling(diff.TotalMinutes) + "分钟前已点过打印，是否再次打印？")) {
                    return;
                }
            }

            if (!preview) {
                // Only real prints reset the timer and record print status, so previews never
                // trigger the repeat warning.
                lastPrintAllTime = DateTime.Now;
                // Print status is recorded and the platform reports are sent before
                // PrintWithCainiao is called.
                UpdatePrintStatus(ds);
                if (Utility.IsJoinInKS()) {
                    //上传打印信息。下单++
                    KuaiShouUtil.LogOrder(ds, 8);
                }

                if (Utility.IsJoinInDY()) {
                    DouYinUtil.ReportOrderQuery(ds, "print_order_list", true);
                }
            }

            // The printer is passed by the selected item's display text.
            PrintWithCainiao(ds, lstPrinter.SelectedItem.ToString(), preview);
        }
    }
}
