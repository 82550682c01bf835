/*
 * Obtains, updates and cancels electronic waybill numbers for the checked rows of the grdTrades
 * grid, doing the service calls on BackgroundWorker threads. For each batch entry,
 * requestWorker_DoWork takes one of two paths. If the first order already carries a mail number
 * that matches a saved record for the current CP, it updates that existing waybill. Otherwise, or
 * when the update reports the code unusable, it applies for new waybills, retrying order by order
 * on certain batch errors. Each outcome reaches requestWorker_ProgressChanged on the UI thread as
 * an object[] of tab-joined order/package key, error and mail number, which marks the grid row and
 * records trade express info. Successful records are saved once after the loop. btnCreate_Click
 * checks balance and data before OrderCreate, while btnCancel_Click builds cancel requests keyed
 * the same way and runs them through a second worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json.Conversion;

using Top.Api.Response;
using Top.Api.Request;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintWLB : BasicForm
    {
        /// <summary>
        /// Runs on the worker thread, and e.Argument must be a List&lt;ApplyNewRequestData&gt;.
        /// Each entry holds one or more orders that share a sender, CP, brand and product code. The
        /// worker shares the fields client, extend, waybillResponses and wlbWaybillCodeV2Result
        /// with the rest of the form. Every progress report passes object[] { key, error-or-null,
        /// mailNo-or-null }, and the handler treats a null error as success.
        /// </summary>
        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<ApplyNewRequestData> applyNewRequestDataList = e.Argument as List<ApplyNewRequestData>;
            BackgroundWorker worker = sender as BackgroundWorker;

            // Collects the records to persist after the loop. IsExists checks keep one entry per
            // waybill code, so a code that is reported twice is saved once.
            List<WlbWaybillCodeV2> codeV2List = new List<WlbWaybillCodeV2>();

            // The index is 1-based and counts entries, not orders, so the last entry reports 100.
            // With 4 entries, the second reports (int)(2*100/4) = 50, and every order of one entry
            // shares that percentage.
            int index = 1;
            foreach (var applyNewRequestData in applyNewRequestDataList)
            {
                string mailNo = null;
                // True sends the entry into the apply-new branch further down. False means the
                // entry was already handled by the update path and reported.
                bool hasWaybillCode = true;
                // Only the first order's MailNo decides the path. When it is empty, the entry goes
                // straight to applying for new waybills.
                if (!string.IsNullOrEmpty(applyNewRequestData.TradeOrderInfoDtos[0].MailNo))
                {
                    mailNo = applyNewRequestData.TradeOrderInfoDtos[0].MailNo;
                    string orderNumber = applyNewRequestData.TradeOrderInfoDtos[0].OrderId;
                    string packageId = applyNewRequestData.TradeOrderInfoDtos[0].PackageId;
                    WlbWaybillCodeV2 waybillCodeV2 = WlbWaybillCodeV2Manager.FindCode(orderNumber, packageId);
                    // The existing number is not reused when there is no saved record, when the
                    // saved code differs from the mail number, or when the saved CP differs from
                    // the current server's CpCode. In each of these cases the entry keeps true and
                    // goes to applying.
                    if (waybillCodeV2 == null || !mailNo.Equals(waybillCodeV2.WaybillCode) ||
                        !WlbServer.CpCode.Equals(waybillCodeV2.CP))
                    {
                        hasWaybillCode = true;
                    }
                    else if ("SF".Equals(applyNewRequestData.BrandCode) || "FW".Equals(applyNewRequestData.BrandCode))
                    {
                        hasWaybillCode = true; //丰网绿区，丰网补打有疑问，先不用cp 来补打，保险起见视为未下单
                    }
                    else
                    {
                        #region 更新电子面单 cp

                        //已经创建过电子面单，也许是 CP 不对，需要修改下
                        CainiaoWaybillIiUpdateRequest updateReq = new CainiaoWaybillIiUpdateRequest();
                        // The update request rebuilds the waybill from the first order only: CP
                        // code, package items and weight, recipient, sender, waybill code and
                        // object id.
                        CainiaoWaybillIiUpdateRequest.WaybillCloudPrintUpdateRequestDomain ppiur =
                            new CainiaoWaybillIiUpdateRequest.WaybillCloudPrintUpdateRequestDomain();
                        ppiur.CpCode = applyNewRequestData.CpCode;
                        // Logistics services are copied only when ProductCode starts with "COD:".
                        // ProductCode is dereferenced here, so it is expected to be non-null on
                        // this path.
                        if (applyNewRequestData.ProductCode.StartsWith("COD:"))
                        {
                            ppiur.LogisticsServices = applyNewRequestData.TradeOrderInfoDtos[0].LogisticsServices;
                        }

                        // Only each item's count and name are carried into the update's item list,
                        // together with the package weight.
                        CainiaoWaybillIiUpdateRequest.PackageInfoDtoDomain package = new CainiaoWaybillIiUpdateRequest.PackageInfoDtoDomain();
                        package.Items = new List<CainiaoWaybillIiUpdateRequest.ItemDomain>();
                        foreach (var item in applyNewRequestData.TradeOrderInfoDtos[0].PackageInfo.Items)
                        {
                            CainiaoWaybillIiUpdateRequest.ItemDomain i = new CainiaoWaybillIiUpdateRequest.ItemDomain();
                            i.Count = item.Count;
                            i.Name = item.Name;
                            package.Items.Add(i);
                        }
                        package.Weight = applyNewRequestData.TradeOrderInfoDtos[0].PackageInfo.Weight;
                        ppiur.PackageInfo = package;

                        CainiaoWaybillIiUpdateRequest.UserInfoDtoDomain recipient = new CainiaoWaybillIiUpdateRequest.UserInfoDtoDomain();
                        CainiaoWaybillIiUpdateRequest.AddressDtoDomain address = new CainiaoWaybillIiUpdateRequest.AddressDtoDomain();
                        address.City = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Address.City;
                        address.Detail = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Address.Detail;
                        address.District = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Address.District;
                        address.Province = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Address.Province;
                        address.Town = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Address.Town;
                        recipient.Address = address;
                        recipient.Mobile = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Mobile;
                        recipient.Name = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Name;
                        recipient.Phone = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Phone;
                        recipient.Caid = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Caid;
                        recipient.Oaid = applyNewRequestData.TradeOrderInfoDtos[0].Recipient.Oaid;
                        ppiur.Recipient = recipient;
                        // The sender gets mobile, name and phone only. No sender address is set on
                        // the update request.
                        CainiaoWaybillIiUpdateRequest.UserInfoDtoDomain senderInfo = new CainiaoWaybillIiUpdateRequest.UserInfoDtoDomain();
                        senderInfo.Mobile = applyNewRequestData.Sender.Mobile;
                        senderInfo.Name = applyNewRequestData.Sender.Name;
                        senderInfo.Phone = applyNewRequestData.Sender.Phone;
                        ppiur.Sender = senderInfo;
                        ppiur.WaybillCode = mailNo;
                        ppiur.ObjectId = applyNewRequestData.TradeOrderInfoDtos[0].ObjectId;
                        updateReq.ParamWaybillCloudPrintUpdateRequest_ = ppiur;

                        // When extend is set, it is serialized with ToString and passed as the
                        // second argument of every service request in this file. Otherwise null is
                        // passed.
                        CainiaoWaybillIiUpdateResponse updateRsp = client.Request<CainiaoWaybillIiUpdateResponse>(
                            updateReq, extend == null ? null : extend.ToString());

                        // The key is "orderId\tpackageId" with both parts trimmed, and
                        // requestWorker_ProgressChanged splits it back with ParseWaybillKey.
                        string waybillKey = BuildWaybillKey(orderNumber, packageId);
                        if (updateRsp != null && updateRsp.IsError == false)
                        {
                            CainiaoWaybillIiGetResponse response = new CainiaoWaybillIiGetResponse();
                            CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain rd =
                                new CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain();
                            // The updated code and print data are stored in waybillResponses under
                            // the key, in the same module shape as the modules returned by the
                            // apply path.
                            rd.WaybillCode = updateRsp.WaybillCode;
                            rd.PrintData = updateRsp.PrintData;
                            response.Modules = new List<CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain>();
                            response.Modules.Add(rd);
                            waybillResponses[waybillKey] = rd;

                            // wlbWaybillCodeV2Result must already hold a record for this key. The
                            // record receives the trimmed code, the ApplyId from extend's
                            // "ApplyId" entry (parsed with long.Parse), and the fields filled from
                            // the print data.
                            WlbWaybillCodeV2 ccv2 = wlbWaybillCodeV2Result[waybillKey];
                            ccv2.WaybillCode = updateRsp.WaybillCode.Trim();
                            if (extend != null)
                            {
                                ccv2.ApplyId = long.Parse(extend["ApplyId"].ToString());
                            }
                            FillToWlbWaybillCodeV2(updateRsp.PrintData, ccv2);
                            if (!WlbWaybillCodeV2Manager.IsExists(codeV2List, ccv2.WaybillCode))
                            {
                                codeV2List.Add(ccv2);
                            }
                            // False keeps the apply branch from running. The report carries a null
                            // error and the existing mail number, so the row shows success with
                            // that number.
                            hasWaybillCode = false;
                            worker.ReportProgress(
                                (int)((float)index * 100F / (float)applyNewRequestDataList.Count), new object[]
                                {
                                    waybillKey,
                                    null,
                                    mailNo
                                });
                        }
                        else
                        {
                            // Because && binds tighter than ||, two outcomes send the entry on to
                            // apply-new. One is an error whose SubErrCode is the
                            // invalid-or-missing waybill text. The other is a "CP UPDATE NOT
                            // ALLOW" sub-code, but only while WlbServer.CpCode equals the literal
                            // shown.
                            if (updateRsp != null && updateRsp.IsError &&
                                 "waybillcode is invalid or not exist".Equals(updateRsp.SubErrCode)
                                || updateRsp != null && "LE10576340".Equals(WlbServer.CpCode) &&
                                "CP UPDATE NOT ALLOW".Equals(updateRsp.SubErrCode))
                            {
                                hasWaybillCode = true;
                            }
                            else
                            {
                                // Every other update outcome, including a null response, is
                                // reported with a null error and the old mail number. The row is
                                // therefore marked as succeeded with its existing number, and no
                                // new application is made.
                                worker.ReportProgress(
                                    (int)((float)index * 100F / (float)applyNewRequestDataList.Count), new object[]
                                    {
                                        waybillKey,
                                        null,
                                        mailNo
                                    });
                                hasWaybillCode = false;
                            }
                        }

                        #endregion
                    }
                }

                if (hasWaybillCode)
                {
                    #region 申请新电子面单

                    // One apply request carries all orders of the entry. The service may answer
                    // with one module per order, and these are matched back by ObjectId further
                    // down.
                    CainiaoWaybillIiGetResponse cainiaoWaybillIiGetResponse = null;
                    CainiaoWaybillIiGetRequest req = new CainiaoWaybillIiGetRequest();
                    CainiaoWaybillIiGetRequest.WaybillCloudPrintApplyNewRequestDomain ppir =
                        new CainiaoWaybillIiGetRequest.WaybillCloudPrintApplyNewRequestDomain();

                    ppir.CpCode = applyNewRequestData.CpCode;
                    // ProductCode is left unset for brand code FW. Every other brand sends the
                    // entry's ProductCode.
                    if (!"FW".Equals(applyNewRequestData.BrandCode))
                    {
                        ppir.ProductCode = applyNewRequestData.ProductCode;
                    }

                    ppir.BrandCode = applyNewRequestData.BrandCode;
                    ppir.CustomerCode = applyNewRequestData.CustomerCode;
                    ppir.Sender = applyNewRequestData.Sender;
                    // ParseTradeOrderInfoDtos puts the same order objects into a new list, which
                    // the per-order retry below iterates.
                    ppir.TradeOrderInfoDtos = ParseTradeOrderInfoDtos(applyNewRequestData.TradeOrderInfoDtos);
                    ppir.NeedEncrypt = applyNewRequestData.NeedEncrypt;
                    ppir.ExtraInfo = applyNewRequestData.ExtraInfo;
                    req.ParamWaybillCloudPrintApplyNewRequest_ = ppir;

                    cainiaoWaybillIiGetResponse = client.Request<CainiaoWaybillIiGetResponse>(req,
                        extend == null ? null : extend.ToString());

                    if (cainiaoWaybillIiGetResponse != null)
                    {
                        // Any of these sub-codes or sub-messages, or any SubErrCode ending in
                        // "-NTP", marks a batch failure that is retried order by order. With a
                        // single order there is nothing to split, so the response goes unchanged
                        // to the error reporting below.
                        if ("PACKAGE_NOT_REACHABLE".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "service doesnt allow batch request".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "phone or mobile illegal".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "phone of consignee too long".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "mobile of consignee too long".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "request bizOrderCode has cross for exist!".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "isv.oaid-invalid".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "MSC_CONTROL_RULE_FORBID_APPLY_NEW".Equals(cainiaoWaybillIiGetResponse.SubErrCode)
                            || "多通道并发解密收件人执行异常".Equals(cainiaoWaybillIiGetResponse.SubErrMsg)
                            || "商家请求参数非法,收货人详细地址包含非法字符".Equals(cainiaoWaybillIiGetResponse.SubErrMsg)
                            || (cainiaoWaybillIiGetResponse.SubErrCode != null && cainiaoWaybillIiGetResponse.SubErrCode.EndsWith("-NTP")))
                        {
                            if (req.ParamWaybillCloudPrintApplyNewRequest_.TradeOrderInfoDtos.Count > 1)
                            {
                                //异常
                                cainiaoWaybillIiGetResponse.Modules = new List<CainiaoWaybillIiGetResponse.WaybillCloudPrintResponseDomain>();
                                //现在异常的必须都一个一个发
                                foreach (TradeOrderInfoDtoDomain tradeOrder in
                                    req.ParamWaybillCloudPrintApplyNewRequest_.TradeOrderInfoDtos)
                                {
                                    // Each individual request copies the CP, product code, sender
                                    // and encryption flag from the batch request, takes the brand
                                    // and customer codes from the entry, and carries just this one
                                    // order.
                                    CainiaoWaybillIiGetRequest reqIndividual = new
                                        CainiaoWaybillIiGetRequest();
                                    CainiaoWaybillIiGetRequest.WaybillCloudPrintApplyNewRequestDomain
                                        ppirIndividual =
                                            new CainiaoWaybillIiGetRequest.WaybillCloudPrintApplyNewRequestDomain
                                            ();
                                    ppirIndividual.CpCode = req.ParamWaybillCloudPrintApplyNewRequest_.CpCode;
                                    ppirIndividual.BrandCode = applyNewRequestData.BrandCode;
                                    ppirIndividual.CustomerCode = applyNewRequestData.CustomerCode;
                                    ppirIndividual.ProductCode = req.ParamWaybillCloudPrintApplyNewRequest_.ProductCode;
                                    ppirIndividual.Sender = req.ParamWaybillCloudPrintApplyNewRequest_.Sender;
                                    ppirIndividual.NeedEncrypt = req.ParamWaybillCloudPrintApplyNewRequest_.NeedEncrypt;
                                    ppirIndividual.TradeOrderInfoDtos =
                                        new List
                                        <
                                            CainiaoWaybillIiGetRequest.TradeOrderInfoDtoDomain
                                        >();
                                    ppirIndividual.TradeOrderInfoDtos.Add(tradeOrder);
                                    reqIndividual.ParamWaybillCloudPrintApplyNewRequest_ = ppirIndividual;
                                    CainiaoWaybillIiGetResponse cwiigr =
                                        client.Request<CainiaoWaybillIiGetResponse>(reqIndividual,
                                            extend == null ? null : extend.ToString());
                                    // An individual call counts as a success only when the
                                    // response is non-null, not an error, and has at least one
                                    // module.
                                    if (cwiigr != null && cwiigr.IsError == false && cwiigr.Modules.Count > 0)
                                    {
                                        // The first success replaces the whole error response, and
                                        // later successes append their first module to it. For
                                        // example, with orders A, B and C where A fails: B's
                                        // response becomes the result and C's module is added to
                                        // it. If every order fails, the batch response stays an
                                        // error, and the block below reports its error for every
                                        // order again.
                                        if (cainiaoWaybillIiGetResponse.IsError)
                                        {
                                            cainiaoWaybillIiGetResponse = cwiigr;
                                        }
                                        else
                                        {
                                            cainiaoWaybillIiGetResponse.Modules.Add(cwiigr.Modules[0]);
                                        }
                                    }
                                    else
                                    {
                                        string errMsg = null;
                                        if (cainiaoWaybillIiGetResponse == null)
                                        {
                                            errMsg = "无法访问淘宝服务";
                                        }
                                        else
                                        {
                                            // The error text depends on the sub-code. For an
                                            // invalid-oaid sub-code on the current batch-level
                                            // response, the message asks the user to refresh.
                                            // Otherwise the text is the individual response's
                                            // SubErrMsg, then its SubErrCode, then the batch
                                            // response's ErrMsg.
                                            if ("isv.oaid-invalid".Equals(cainiaoWaybillIiGetResponse.SubErrCode))
                                            {
                                                errMsg = "订单地址已变更，请先返回刷新";
                                            }
                                            else
                                            {
                                                errMsg = cwiigr == null ? "无法访问淘宝服务" : (!string.IsNullOrEmpty(cwiigr.SubErrMsg) ? cwiigr.SubErrMsg : cwiigr.SubErrCode);
                                                if (string.IsNullOrEmpty(errMsg)) errMsg = cainiaoWaybillIiGetResponse.ErrMsg;
                                            }
                                            // A failed order is reported under its own key with a
                                            // null mail number, so only its row turns red.
                                            string waybillKey = BuildWaybillKey(tradeOrder.OrderId, tradeOrder.PackageId);
                                            worker.ReportProgress(
                                                (int)((float)index * 100F / (float)applyNewRequestDataList.Count), new object[]
                                                {
                                                    waybillKey,
                                                    errMsg,
                                                    null
                                                });
                                        }
                                    }
                                }
                            }
                        }

                        // The error stays null on the success path, so every matched order is
                        // reported as succeeded.
                        string error = null;
                        if (cainiaoWaybillIiGetResponse != null && cainiaoWaybillIiGetResponse.IsError == false &&
                            cainiaoWaybillIiGetResponse.Modules.Count > 0)
                        {
                            foreach (var responseDomain in cainiaoWaybillIiGetResponse.Modules)
                            {
                                // Each returned module is matched to its order by ObjectId. A
                                // module with no matching order is skipped without any report.
                                TradeOrderInfoDtoDomain tradeOrderInfoDtoDomain =
                                    FindTradeOrderInfoDtoDomain(applyNewRequestData.TradeOrderInfoDtos,
                                        responseDomain.ObjectId);
                                if (tradeOrderInfoDtoDomain != null)
                                {
                                    string waybillKey = BuildWaybillKey(tradeOrderInfoDtoDomain.OrderId,
                                        tradeOrderInfoDtoDomain.PackageId);
                                    waybillResponses[waybillKey] = responseDomain;

                                    // mailNo is overwritten with each module's trimmed code, so
                                    // each report carries the number of its own order.
                                    mailNo = responseDomain.WaybillCode.Trim();
                                    WlbWaybillCodeV2 ccv2 = wlbWaybillCodeV2Result[waybillKey];
                                    ccv2.WaybillCode = mailNo;
                                    if (extend != null)
                                    {
                                        ccv2.ApplyId = long.Parse(extend["ApplyId"].ToString());
                                    }
                                    FillToWlbWaybillCodeV2(responseDomain.PrintData, ccv2);
                                    if (!WlbWaybillCodeV2Manager.IsExists(codeV2List, ccv2.WaybillCode))
                                    {
                                        codeV2List.Add(ccv2);
                                    }

                                    // Reports the key, a null error and the new code, which the UI
                                    // writes into the row.
                                    worker.ReportProgress(
                                        (int) ((float) index*100F/(float) applyNewRequestDataList.Count), new object[]
                                        {
                                            waybillKey,
                                            error,
                                            mailNo
                                        });
                                }
                            }
                        }
                        else
                        {
                            if (cainiaoWaybillIiGetResponse == null)
                            {
                                error = "无法访问淘宝服务";
                            }
                            else
                            {
                                // The error text falls back in order: SubErrMsg, then SubErrCode,
                                // then ErrMsg. It is then reported against every order in the
                                // entry.
                                error = !string.IsNullOrEmpty(cainiaoWaybillIiGetResponse.SubErrMsg) ? cainiaoWaybillIiGetResponse.SubErrMsg : cainiaoWaybillIiGetResponse.SubErrCode;
                                if (string.IsNullOrEmpty(error)) error = cainiaoWaybillIiGetResponse.ErrMsg;
                                foreach (TradeOrderInfoDtoDomain tradeOrderInfoDtoDomain in applyNewRequestData.TradeOrderInfoDtos)
                                {
                                    string waybillKey = BuildWaybillKey(tradeOrderInfoDtoDomain.OrderId, tradeOrderInfoDtoDomain.PackageId);
                                    worker.ReportProgress(
                                        (int)((float)index * 100F / (float)applyNewRequestDataList.Count), new object[]
                                        {
                                            waybillKey,
                                            error,
                                            null
                                        });
                                }
                            }
                        }
                    }

                    #endregion
                }

              index++;
            }

            // Everything collected is persisted in one call after all entries. The same list is
            // then passed to DouYinUtil when Utility.IsJoinInDY returns true, and to KuaiShouUtil
            // when Utility.IsJoinInKS returns true.
            if (codeV2List.Count > 0)
            {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(codeV2List);
                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.TraceBatchRecord(codeV2List, "PRINT");
                }

                if (Utility.IsJoinInKS())
                {
                    KuaiShouUtil.LogSendOrder(codeV2List, "https://www.cainiao.com/");
                }
            }

            // The result is set to true whenever the loop completes. Failures of single orders
            // reach the UI only through progress reports.
            e.Result = true;
        }

        /// <summary>
        /// Builds a new list holding the same order objects as the input. The entry's own list is
        /// left as it was, but the order objects are shared.
        /// </summary>
        private List<CainiaoWaybillIiGetRequest.TradeOrderInfoDtoDomain> ParseTradeOrderInfoDtos(List<TradeOrderInfoDtoDomain> list)
        {
            List<CainiaoWaybillIiGetRequest.TradeOrderInfoDtoDomain> tradeOrderInfoDtos =
                new List<CainiaoWaybillIiGetRequest.TradeOrderInfoDtoDomain>();

            foreach (
                TradeOrderInfoDtoDomain item in list)
            {
                tradeOrderInfoDtos.Add(item);
            }
            return tradeOrderInfoDtos;
        }

        /// <summary>
        /// A linear search that returns the first order whose ObjectId equals the given id, or
        /// null. Every order's ObjectId must be non-null, because Equals is called on it.
        /// </summary>
        private TradeOrderInfoDtoDomain FindTradeOrderInfoDtoDomain(List<TradeOrderInfoDtoDomain> list, String objectId)
        {
            foreach (TradeOrderInfoDtoDomain d in list)
            {
                if (d.ObjectId.Equals(objectId))
                {
                    return d;
                }
            }
            return null;
        }

        /// <summary>
        /// The inverse of BuildWaybillKey: "123\tA1" splits into ["123", "A1"]. An id that contains
        /// a tab would give more than two parts.
        /// </summary>
        private static string[] ParseWaybillKey(string key)
        {
            return key.Split('\t');
        }

        /// <summary>
        /// Both ids are trimmed before joining, so both must be non-null. Rows are later matched
        /// against the trimmed grid values.
        /// </summary>
        private static string BuildWaybillKey(string orderId, string packageId)
        {
            return orderId.Trim() + "\t" + packageId.Trim();
        }

        /// <summary>
        /// Runs on the UI thread for reports from requestWorker_DoWork. Index 0 of the array is the
        /// key, index 1 is the error (null means success), and index 2 is the mail number, which
        /// may be null.
        /// </summary>
        private void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            object[] pars = e.UserState as object[];
            string[] waybillKeyArr = ParseWaybillKey(pars[0] as string);
            string orderId = waybillKeyArr[0];
            string packageId = waybillKeyArr[1];
            string error = pars[1] as string;
            string mailNo = (string)pars[2];

            // When no grid row matches, only the progress bar is updated and the event is not
            // raised.
            DataGridViewRow row = FindRow(orderId, packageId);
            if (row != null)
            {
                if (error == null)
                {
                    // Success paints the result cell blue and writes the mail number, even when
                    // that number is null.
                    row.Cells["colResult"].Value = "下单成功";
                    row.Cells["colMainNo"].Value = mailNo;
                    row.Cells["colResult"].Style.ForeColor = Color.Blue;
                    // The trade bookkeeping below runs only with a non-empty mail number and an
                    // ExpressMessage in row.Tag. It also requires a trade with a positive Tid and
                    // a seller nick.
                    if (!string.IsNullOrEmpty(mailNo))
                    {
                        row.Cells["colMainNo"].Value = mailNo;
                        if (row.Tag != null)
                        {
                            ExpressMessage em = row.Tag as ExpressMessage;
                            em.ExpressCode = mailNo;
                            if (em.Trade != null && em.Trade.Tid > 0L && !string.IsNullOrEmpty(em.Trade.SellerNick))
                            {
                                // BuyerMemo is split on commas, and each non-empty part is parsed with
                                // long.Parse. A part that is not a number throws here on the UI
                                // thread.
                                if (!String.IsNullOrEmpty(em.Trade.BuyerMemo))
                                {
                                    //表示这是蛇形件
                                    string[] arr = em.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (var tid in arr)
                                    {
                                        // Each id from the memo gets its own trade record and
                                        // express info, instead of em.Trade.Tid.
                                        long itid = long.Parse(tid);
                                        // A FindTrade result of zero or below means there is no
                                        // record yet. A trade is then created before the express
                                        // info is saved with the current company code.
                                        if (TradeStatusManager.FindTrade(itid) <= 0)
                                        {
                                            TradeStatusManager.CreateTrade(em.Trade.SellerNick, itid, em.Trade.BuyerNick,
                                                em.Trade.Created, em.Trade.Modified);
                                        }
                                        TradeStatusManager.SaveExpressInfo(itid, WlbServer.CompanyCode,
                                            mailNo);//转机打压机会导致快递公司没跟着变化
                                        // The trace is queued only when Utility.IsTBTrade returns
                                        // true for the seller nick.
                                        if (Utility.IsTBTrade(em.Trade.SellerNick))
                                        {
                                            Main.PushTBTradeTraceToQueue(itid.ToString(), em.Trade.SellerNick,
                                                "QIMEN_ERP_CHECK");
                                        }
                                        // SuccessCount is set to 1, not incremented, for each
                                        // successful id.
                                        SuccessCount = 1;
                                    }
                                }
                                else
                                {
                                    // Without a memo, the trade's own Tid receives the same
                                    // create-if-missing, save and queue steps.
                                    if (TradeStatusManager.FindTrade(em.Trade.Tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(em.Trade.SellerNick, em.Trade.Tid,
                                            em.Trade.BuyerNick,
                                            em.Trade.Created, em.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(em.Trade.Tid, WlbServer.CompanyCode,
                                        mailNo);//转机打压机会导致快递公司没跟着变化
                                    if (Utility.IsTBTrade(em.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(em.Trade.Tid.ToString(), em.Trade.SellerNick,
                                            "QIMEN_ERP_CHECK");
                                    }
                                    SuccessCount = 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An error containing the invalid-oaid phrase is replaced with a message
                    // asking the user to refresh the order in order management first.
                    if (error.Contains("参数oaid无效"))
                    {
                        error = "收件信息已变更，请先回订单管理里刷新";
                    }

                    row.Cells["colResult"].Value = error;
                    row.Cells["colResult"].Style.ForeColor = Color.Red;
                }

                // The event fires for every matched row, on success and on failure, with the row's
                // tag, the mail number and the final error text.
                if (onWaybillCreatedEvent != null)
                {
                    onWaybillCreatedEvent(row.Tag as ExpressMessage, mailNo, error);
                }
            }

            // ProgressPercentage is the 1-based entry percentage computed in requestWorker_DoWork.
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " %...");
        }

        /// <summary>
        /// Returns early when the form is already disposed. Otherwise it stores the selected
        /// branch's CpCode as the default under "E-" plus wlbServer.CpCode, and saves that setting.
        /// </summary>
        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            WaybillBranchAccount wba = cmbSite.SelectedItem as WaybillBranchAccount;
            if (wba != null)
            {
                UserSetting.DefaultELogisticsBranch["E-" + wlbServer.CpCode] = wba.CpCode;
                UserSetting.SaveSettingValue("DefaultELogisticsBranch",
                    UserSetting.DefaultELogisticsBranchToString());
            }

            // Re-enables btnQuickPrint and closes the progress bar after the create worker ends.
            btnQuickPrint.Enabled = true;//打印完成后使快速下单按钮可用...
            Utility.CancelProgressBar(this);
        }

        /// <summary>
        /// A row matches when its trimmed order id equals orderNo and its filtered package id
        /// equals packageId. For a 32-character orderNo, the UTF-8 MD5 of each row's order id is
        /// also compared, so keys built from hashed order ids still find their row.
        /// </summary>
        private DataGridViewRow FindRow(String orderNo, String packageId)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null)
                {
                    if (orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()) &&
                        packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
                    {
                        return grdTrades.Rows[i];
                    }
                    if (orderNo.Length == 32) //MD5加密后的单号
                    {
                        String orderId1 = Utility.MD5Encode(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim(),
                            Encoding.UTF8);
                        if (orderId1.Equals(orderNo) &&
                            packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
                        {
                            return grdTrades.Rows[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches a row by its trimmed order id and the value in colMainNo, returning the first
        /// hit or null.
        /// </summary>
        private DataGridViewRow FindRowByCode(String orderNo, String waybillCode)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null &&
                    orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()) &&
                    waybillCode.Equals(GetCellValue(grdTrades.Rows[i].Cells["colMainNo"])))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // With no branch accounts loaded, the seller is told the service is not enabled and
            // nothing is created.
            if (cmbSite.Items.Count <= 0)
            {
                MessageBox.Show(sellerNick + " 尚未开通" + WlbServer.Name + "电子面单服务。\n\n开通方法：卖家中心-->物流管理-->电子面单平台");
                return;
            }
            WaybillBranchAccount wba = cmbSite.SelectedItem as WaybillBranchAccount;
            if (wba == null || string.IsNullOrEmpty(wba.BranchCode))
            {
                MessageBox.Show("请先选择物流网点");
                return;
            }

            // The balance check applies only when cpType is 2 or the branch CpCode starts with
            // "[超享]". It counts checked rows that have an order id but a mail number that is
            // missing or at most one character long.
            if (cpType == 2 || wba.CpCode.StartsWith("[超享]"))
            {
                List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
                int check_no_count = 0;
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].Cells["colOrderId"].Value != null)
                    {
                        if (rows[i].Cells["colMainNo"].Value == null ||
                            rows[i].Cells["colMainNo"].Value.ToString().Length <= 1)
                        {
                            check_no_count++;
                        }
                    }
                }

                // For example, with Quantity 0 and any rows needing numbers, creation stops. With
                // Quantity 3 and 5 such rows, the user is asked whether to continue.
                if (wba.Quantity <= 0 && check_no_count > 0)
                {
                    MessageBox.Show("面单余额不足，请与该物流网点联系");
                    return;
                }
                if (wba.Quantity < check_no_count &&
                    !Utility.ShowQuestionDialog("面单余额不足" + check_no_count + "单，是否继续生成电子面单？"))
                {
                    return;
                }
            }
            
            // checkData must pass before any checked rows are sent to OrderCreate. A failure
            // points the user to the rows marked with red exclamation marks.
            if (checkData())
            {
                List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
                if (rows.Count <= 0)
                {
                    MessageBox.Show("请先选择订单");
                    return;
                }
                OrderCreate(rows);
                if (cmbServiceType.Visible && cmbServiceType.Items.Count > 1 && cmbServiceType.SelectedItem != null)
                {
                    return;//无需统一校验...
                }
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

        /// <summary>
        /// Builds one cancel request per checked row that has an order id and a mail number longer
        /// than one character. Requests are keyed like the create path, so two rows with the same
        /// order and package keep only the later request.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Dictionary<string, CainiaoWaybillIiCancelRequest> orders =
                new Dictionary<string, CainiaoWaybillIiCancelRequest>();
            List<DataGridViewRow> rows = GetCheckedRows(grdTrades);
            if (rows.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Cells["colOrderId"].Value != null && rows[i].Cells["colMainNo"].Value != null &&
                    rows[i].Cells["colMainNo"].Value.ToString().Trim().Length > 1)
                {
                    string orderId = rows[i].Cells["colOrderId"].Value.ToString().Trim();
                    string packageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));
                    string waybillKey = BuildWaybillKey(orderId, packageId);
                    CainiaoWaybillIiCancelRequest c = new CainiaoWaybillIiCancelRequest();
                    // The cancel request uses wlbServer.ParentCpCode, except in the override case
                    // handled just below.
                    c.CpCode = wlbServer.ParentCpCode;
                    c.WaybillCode = rows[i].Cells["colMainNo"].Value.ToString().Trim();
                    // When the server CpCode is "FWSY" and the waybill code does not start with
                    // "18", the fixed CP code shown replaces ParentCpCode.
                    if ("FWSY".Equals(wlbServer.CpCode) && !c.WaybillCode.StartsWith("18"))
                    {
                        c.CpCode = "LE09252050"; //丰网的电子面单，无du标记使用这个id 取消
                    }
                    
                    orders[waybillKey] = c;
                }
            }
            if (orders.Count <= 0)
            {
                MessageBox.Show("没有可取消的订单");
                return;
            }
            // Nothing is cancelled unless the user confirms the count shown in the dialog.
            if (Utility.ShowConfirmDialog("确定取消这" + orders.Count + "个电子面单吗？"))
            {
                Cancel(orders);
            }
        }

        private void Cancel(Dictionary<String, CainiaoWaybillIiCancelRequest> orders)
        {
            // The progress bar is given orders.Count, because the cancel worker reports a running
            // count from 1 to n as its progress value rather than a percentage.
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += requestCancelWorker_DoWork;
            worker.RunWorkerCompleted += requestCancelWorker_RunWorkerCompleted;
            worker.WorkerReportsProgress = true;
            worker.ProgressChanged += requestCancelWorker_ProgressChanged;
            worker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Sends one cancel request per key, in dictionary order. A code is collected only when the
        /// response is non-null, not an error, and CancelResult is true. The collected codes are
        /// then marked canceled under WlbServer.CpCode in one call.
        /// </summary>
        private void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dictionary<string, CainiaoWaybillIiCancelRequest> dict =
                e.Argument as Dictionary<string, CainiaoWaybillIiCancelRequest>;
            BackgroundWorker worker = sender as BackgroundWorker;
            List<string> waybillCodes = new List<string>();
            int index = 0;
            foreach (string key in dict.Keys)
            {
                CainiaoWaybillIiCancelRequest d = dict[key];
                CainiaoWaybillIiCancelResponse rsp = client.Request<CainiaoWaybillIiCancelResponse>(d,
                    extend == null ? null : extend.ToString());
                if (rsp != null && rsp.IsError == false && rsp.CancelResult)
                {
                    waybillCodes.Add(d.WaybillCode);
                }
                index++;
                // Only the order-id part of the key is reported. The package id is dropped, and
                // the waybill code and the raw response are passed alongside, which
                // requestCancelWorker_ProgressChanged receives.
                string[] waybillKey = ParseWaybillKey(key);
                worker.ReportProgress(index, new object[] {waybillKey[0], d.WaybillCode, rsp});
            }
            if (waybillCodes.Count > 0)
            {
                WlbWaybillCodeV2Manager.UpdateCanceled(WlbServer.CpCode, waybillCodes);
            }
            e.Result = true;
        }
    }
}
