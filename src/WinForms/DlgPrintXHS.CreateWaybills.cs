/*
 * Builds carrier waybill requests from the rows of a print dialog, sends them on a background
 * worker, and writes the returned tracking numbers back into the grid and the local stores.
 * BuildOrderData and BuildSender turn one ExpressMessage into request JSON. Submit starts
 * requestWorker_DoWork, which updates or creates each waybill and reports each row's outcome as an
 * object[] of key, error and waybill. requestWorker_ProgressChanged finds the matching row with
 * the key from BuildWaybillKey and records the trade's express info. The cancel path follows the
 * same worker pattern, keyed by order id and waybill code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Evmenia.DranoNo.Windows.Dbase;

using Top.Api;
using Top.Api.Domain;

using System.Collections.Generic;

using Jayrock.Json;
using Jayrock.Json.Conversion;
using SplitButtonDemo;
using ThoughtWorks.QRCode.Codec;

using Evmenia.DranoNo.Windows.Reports.XHS;


namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintXHS : BasicForm
    {
        /// <summary>
        /// Returns the per-order part of a create request: objectId, templateId, recipient,
        /// orderInfo, packageInfo and optional logisticsServices. The recipient and address objects
        /// are attached to the request early and changed afterwards, so later Put calls, including
        /// the TradeAttr override at the end, still reach the returned object.
        /// </summary>
        Jayrock.Json.JsonObject BuildOrderData(XiaoHongShuUtil.XhsBranchAccount account, ExpressMessage form)
        {
            // A null PackageId becomes an empty string so the key and the package id below never
            // see null.
            string pid = string.IsNullOrEmpty(form.PackageId) ? string.Empty : form.PackageId;

            Jayrock.Json.JsonObject jsonObj = new Jayrock.Json.JsonObject();
            jsonObj.Put("order_id_list", form.AllOrderIds);
            jsonObj.Put("order_id", form.OrderId);
            // The objectId is what the carrier echoes back, and the grid row is found later by
            // rebuilding this same key in FindRowByKey.
            jsonObj.Put("objectId", BuildWaybillKey(form.OrderId, pid));
            jsonObj.Put("templateId", stdtemplateId);

            Jayrock.Json.JsonObject recipientElement = new Jayrock.Json.JsonObject();
            recipientElement.Put("name", form.ReceiverName);
            recipientElement.Put("mobile", form.ReceiverMobile);
            // A landline is sent only when there is no mobile number; the TradeAttr branch below
            // removes it again when it supplies an encrypted mobile.
            if (String.IsNullOrEmpty(form.ReceiverMobile))
            {
                recipientElement.Put("phone", form.ReceiverTel);
            }
            Jayrock.Json.JsonObject addressElement = new Jayrock.Json.JsonObject();
            addressElement.Put("province", form.ReceiverProvince);
            addressElement.Put("city", form.ReceiverCity);
            addressElement.Put("district", form.ReceiverTown);
            addressElement.Put("detail", form.ReceiverAddress);
            recipientElement.Put("address", addressElement);
            // Trade-level data can refine the address and, for HS trades, swap masked fields for
            // their unmasked counterparts.
            if (form.Trade != null)
            {
                string tmp = form.Trade.ReceiverTown;
                if (!String.IsNullOrEmpty(tmp))
                {
                    addressElement.Put("town", tmp);
                }

                // For HS trades, each field containing '*' is replaced by a value stored on the
                // trade. The masked original is kept alongside only when extend is set.
                if ("HS".Equals(form.Trade.TradeFrom))
                {
                    // Example: ReceiverName "张*" with ShopPick set sends ShopPick as name. This
                    // line assumes ReceiverName is not null.
                    if (form.ReceiverName.Contains("*") && !string.IsNullOrEmpty(form.Trade.ShopPick))
                    {
                        if (extend != null)
                        {
                            recipientElement.Put("mask_name", form.ReceiverName);
                        }
                        recipientElement.Put("name", form.Trade.ShopPick);
                    }
                    // Unlike the name check, a missing mobile is tested first here, so an empty
                    // mobile skips the swap.
                    if (!string.IsNullOrEmpty(form.ReceiverMobile) && form.ReceiverMobile.Contains("*") && !string.IsNullOrEmpty(form.Trade.Sid))
                    {
                        if (extend != null)
                        {
                            recipientElement.Put("mask_mobile", form.ReceiverMobile);
                        }
                        recipientElement.Put("mobile", form.Trade.Sid);
                    }
                    // ReceiverAddress must not be null here, because Contains is called on it
                    // directly.
                    if (form.ReceiverAddress.Contains("*") && !string.IsNullOrEmpty(form.Trade.Snapshot))
                    {
                        if (extend != null)
                        {
                            addressElement.Put("mask_address", form.ReceiverAddress);
                        }
                        addressElement.Put("detail", form.Trade.Snapshot);
                    }

                    // BuyerNick is sent as the open address id for every HS trade, whether or not
                    // any field was masked.
                    recipientElement.Put("openAddressId", form.Trade.BuyerNick);
                }
            }
            jsonObj.Put("recipient", recipientElement);

            Jayrock.Json.JsonObject orderInfoElement = new Jayrock.Json.JsonObject();
            // The channel stays OTHERS unless the row is a single, not merged, order with a
            // positive trade id.
            string orderChannelsType = "OTHERS";
            // AllOrderIds equal to OrderId means the row holds one order only; for example "A1"
            // and "A1" match, while "A1,A2" against "A1" does not.
            if (form.OrderId.Equals(form.AllOrderIds) && form.Trade != null && form.Trade.Tid > 0)
            {
                if (!String.IsNullOrEmpty(form.SellerNick))
                {
                    if (form.SellerNick.StartsWith("PD:"))
                    {
                        orderChannelsType = "PIN_DUO_DUO";
                    }
                    else if (form.SellerNick.StartsWith("JD:"))
                    {
                        orderChannelsType = "JD";
                    }
                    else if (form.SellerNick.StartsWith("DY:"))
                    {
                        orderChannelsType = "DOU_YIN";
                    }
                    else if (form.SellerNick.StartsWith("AL:"))
                    {
                        orderChannelsType = "1688";
                    }
                    else if (form.SellerNick.StartsWith("YZ:"))
                    {
                        orderChannelsType = "YOU_ZAN";
                    }
                    else if (form.SellerNick.StartsWith("ZH:"))
                    {
                        orderChannelsType = "ZHE_800";
                    }
                    else if (form.SellerNick.StartsWith("KS:"))
                    {
                        orderChannelsType = "KUAI_SHOU";
                    }
                    else if (form.Trade != null && "HS".Equals(form.Trade.TradeFrom))
                    {
                        // Reached only when SellerNick has none of the listed prefixes, so an HS
                        // trade with an "AL:" nick still gets 1688 here.
                        orderChannelsType = "XIAO_HONG_SHU";
                    }
                    else if (form.SellerNick.IndexOf(":") < 0)
                    {
                        // A nick with no colon at all, for example "shop", is taken as TB; an
                        // unknown prefix such as "XX:shop" falls through to OTHERS.
                        orderChannelsType = "TB";
                    }
                    else
                    {
                        orderChannelsType = "OTHERS";
                    }
                }
            }
            else
            {
                orderChannelsType = "OTHERS";
            }

            orderInfoElement.Put("orderChannelsType", orderChannelsType);
            // BuildFullOrderIdList always returns at least one entry, "0" for empty input, so the
            // index [0] below cannot fail.
            List<string> tradeOrderList = BuildFullOrderIdList(form.AllOrderIds);
            // For this channel the order list comes from the trade memo, and its first entry
            // becomes xhsOrderId.
            if ("XIAO_HONG_SHU".Equals(orderChannelsType))
            {
                tradeOrderList = BuildFullOrderIdList(form.Trade.TradeMemo);
                orderInfoElement.Put("xhsOrderId", tradeOrderList[0]);
            }
            Jayrock.Json.JsonArray list = new Jayrock.Json.JsonArray();
            foreach (string ostr in tradeOrderList)
            {
                // For SF and JDKD the package id is appended to each order id, e.g. "123" and
                // "BG1" give "123BG1", so that several packages of one order get distinct order
                // numbers.
                if ("SF".Equals(XhsServer.Code) || "JDKD".Equals(XhsServer.Code))
                {
                    if (!string.IsNullOrEmpty(pid))
                    {
                        list.Add(ostr + pid);
                        continue;
                    }
                }

                list.Add(ostr);
            }
            orderInfoElement.Put("tradeOrderList", list);

            Jayrock.Json.JsonArray buyerMemoAry = new Jayrock.Json.JsonArray();
            buyerMemoAry.Add(form.BuyerMessage);
            orderInfoElement.Put("buyerMemo", buyerMemoAry);
            Jayrock.Json.JsonArray sellerMemoAry = new Jayrock.Json.JsonArray();
            sellerMemoAry.Add(form.OrderNote);
            orderInfoElement.Put("sellerMemo", sellerMemoAry);
            jsonObj.Put("orderInfo", orderInfoElement);

            Jayrock.Json.JsonObject pkgInfoElement = new Jayrock.Json.JsonObject();
            // "bg0" stands for no package id; requestWorker_DoWork turns it back into an empty
            // string before the local lookup.
            pkgInfoElement.Put("id", string.IsNullOrEmpty(pid) ? "bg0" : pid);

            if (!string.IsNullOrEmpty(form.Weight))
            {
                // Strips a "KG" suffix and scales by 1000 with truncation, e.g. "1.5KG" gives 1500
                // and "0.0004" gives 0, which is then left out.
                long weight = (long)(Utility.ParseDecimal(form.Weight.Replace("KG", string.Empty).Trim()) * 1000);
                if (weight > 0)
                {
                    pkgInfoElement.Put("weight", weight);
                }
            }

            // SF requires a goods description, so it gets a fixed default that the user setting
            // overrides when that setting is non-empty.
            if ("SF".Equals(XhsServer.Code))
            {
                pkgInfoElement.Put("goodsDescription", "普通货品");
                if (!string.IsNullOrEmpty(UserSetting.GoodsDescription))
                {
                    pkgInfoElement.Put("goodsDescription", UserSetting.GoodsDescription);
                }
            }

            // Each non-blank line of the ware text becomes one item with count 1.
            Jayrock.Json.JsonArray wareAry = new Jayrock.Json.JsonArray();
            string[] tmpwares = form[wareExplainFormat].ToString().Split('\n');
            foreach (string itemStr in tmpwares)
            {
                if (itemStr.Trim().Length > 0)
                {
                    Jayrock.Json.JsonObject wareItem = new Jayrock.Json.JsonObject();
                    string name = itemStr.Trim();
                    // Names are cut to their first 64 characters.
                    if (name.Length > 64)
                    {
                        name = name.Substring(0, 64);
                    }
                    wareItem.Put("name", name);
                    wareItem.Put("count", 1);
                    wareAry.Add(wareItem);
                    // The item list is capped at 100 entries; later lines are dropped.
                    if (wareAry.Count >= 100) break;
                }
            }
            // If the text had no usable lines, a single placeholder item is sent so the items
            // array is never empty.
            if (wareAry.Count <= 0)
            {
                Jayrock.Json.JsonObject wareItem = new Jayrock.Json.JsonObject();
                wareItem.Put("name", "货品名");
                wareItem.Put("count", 1);
                wareAry.Add(wareItem);
            }
            pkgInfoElement.Put("items", wareAry);
            jsonObj.Put("packageInfo", pkgInfoElement);

            // Each member of ExtendData is read as an object of service options, and its
            // boolean-valued entries are dropped before sending.
            if (form.ExtendData != null && form.ExtendData is Jayrock.Json.JsonObject)
            {
                Jayrock.Json.JsonObject allData = form.ExtendData as Jayrock.Json.JsonObject;
                Jayrock.Json.JsonObject services = new Jayrock.Json.JsonObject();
                foreach (string itemName in allData.Names)
                {
                    Jayrock.Json.JsonObject item = allData[itemName] as Jayrock.Json.JsonObject;
                    Jayrock.Json.JsonObject filteredService = new Jayrock.Json.JsonObject();
                    foreach (string iName in item.Names)
                    {
                        // A boolean entry is skipped entirely, whatever its value.
                        if (item[iName] is bool)
                        {
                            continue;
                        }
                        filteredService.Put(iName, item[iName]);
                    }

                    services.Put(itemName, filteredService);
                }

                // logisticsServices is sent as a JSON string, not as a nested object.
                jsonObj.Put("logisticsServices", services.ToString());
            }

            // This override applies only to trades whose seller nick starts with "AL:", whose
            // buyer nick starts with "hs:", and which have TradeAttr data.
            if (form.Trade != null && form.Trade.SellerNick != null && form.Trade.BuyerNick != null
                && form.Trade.SellerNick.StartsWith("AL:") && form.Trade.BuyerNick.StartsWith("hs:")
                && !String.IsNullOrEmpty(form.Trade.TradeAttr))
            {
                Jayrock.Json.JsonObject attrObj = new Jayrock.Json.JsonObject();
                try
                {
                    // TradeAttr is parsed as JSON; when it lacks encryptOutOrderInfo, nothing
                    // changes.
                    attrObj.Import(new Jayrock.Json.JsonTextReader(new StringReader(form.Trade.TradeAttr)));
                    if (attrObj.Contains("encryptOutOrderInfo"))
                    {
                        Jayrock.Json.JsonObject encryptOutOrderInfo = attrObj["encryptOutOrderInfo"] as Jayrock.Json.JsonObject;
                        // These values replace whatever the earlier steps set, including an HS
                        // masking swap, and the channel is forced to XIAO_HONG_SHU.
                        recipientElement.Put("name", encryptOutOrderInfo["encryptReceiverName"]);
                        recipientElement.Put("mobile", encryptOutOrderInfo["encryptReceiverMobile"]);
                        recipientElement.Remove("phone");
                        recipientElement.Put("openAddressId", encryptOutOrderInfo["oaid"]);
                        addressElement.Put("detail", encryptOutOrderInfo["encryptReceiverAddress"]);

                        orderInfoElement.Put("xhsOrderId", (string)encryptOutOrderInfo["outPlatformOrderNo"]);
                        orderInfoElement.Put("orderChannelsType", "XIAO_HONG_SHU");
                    }
                }
                catch (Exception ex)
                {
                    // A parse failure is only logged, and the request keeps the values built
                    // above.
                    Utility.WriteLine(ex.ToString());
                }
            }
            return jsonObj;
        }

        /// <summary>
        /// Name and mobile come from the form, while the whole address comes from the selected
        /// branch account.
        /// </summary>
        static Jayrock.Json.JsonObject BuildSender(XiaoHongShuUtil.XhsBranchAccount account, ExpressMessage form)
        {
            Jayrock.Json.JsonObject sender = new Jayrock.Json.JsonObject();
            sender.Put("name", form.SenderName);
            sender.Put("mobile", form.SenderMobile);

            Jayrock.Json.JsonObject addressElement = new Jayrock.Json.JsonObject();
            addressElement.Put("province", account.Province);
            addressElement.Put("city", account.City);
            addressElement.Put("district", account.District);
            addressElement.Put("town", account.Town);
            addressElement.Put("detail", account.Detail);

            sender.Put("address", addressElement);

            return sender;
        }

        /// <summary>
        /// Maps Chinese package labels to two-letter codes, e.g. "包裹1" becomes "BG1"; null or empty
        /// input gives an empty string.
        /// </summary>
        string PackageIdFilter(string pid)
        {
            if (string.IsNullOrEmpty(pid))
            {
                return string.Empty;
            }

            // The replacements run in sequence, so one id holding several labels has each of them
            // replaced.
            return pid.Replace("包裹", "BG").Replace("换货", "HH").Replace("补发", "BF").Replace("其他", "QT");
        }

        /// <summary>
        /// Uses the selected service option's text only while the service panel is visible;
        /// otherwise it returns a fixed default label.
        /// </summary>
        string GetProductTypeName()
        {
            if (pnlServiceType.Visible  && cmbServiceType.SelectedItem != null)
            {
                return ((Option)cmbServiceType.SelectedItem).Text;
            }
            return "标准快递";
        }

        /// <summary>
        /// Returns null when no service type applies, the same visibility rule as the name above.
        /// </summary>
        string GetProductTypeCode()
        {
            if (pnlServiceType.Visible && cmbServiceType.SelectedItem != null)
            {
                return ((Option)cmbServiceType.SelectedItem).Value;
            }
            return null;
        }

        /// <summary>
        /// Quotes each id of a comma list, e.g. "1,2," gives "\"1\",\"2\"", and an empty input
        /// gives "\"0\"".
        /// </summary>
        public static string BuildFullOrderIds(string orderIds)
        {
            if (string.IsNullOrEmpty(orderIds))
                return "\"0\"";

            string[] tlist = orderIds.Split(',');
            // Blank entries are skipped only in the multi-id branch; entries are kept untrimmed.
            if (tlist.Length > 1)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string orderId in tlist)
                {
                    if (orderId.Trim().Length > 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append("\"" + orderId + "\"");
                    }
                }

                return sb.ToString();
            }

            // A single id is quoted as it stands, e.g. "7" gives "\"7\"".
            return "\"" + tlist[0] + "\"";
        }

        /// <summary>
        /// List form of BuildFullOrderIds with the same rules, e.g. "1,,2" gives ["1","2"] and null
        /// gives ["0"].
        /// </summary>
        public static List<string> BuildFullOrderIdList(string orderIds)
        {
            List<string> ret = new List<string>();
            if (string.IsNullOrEmpty(orderIds))
            {
                ret.Add("0");
                return ret;
            }

            string[] tlist = orderIds.Split(',');
            if (tlist.Length > 1)
            {
                foreach (string orderId in tlist)
                {
                    if (orderId.Trim().Length > 0)
                    {
                        ret.Add(orderId);
                    }
                }

                return ret;
            }

            ret.Add(tlist[0]);
            return ret;
        }

        /// <summary>
        /// Starts one background run over the prepared order objects. Each entry holds either an
        /// updateRequest or a newRequest.
        /// </summary>
        void Submit(List<Jayrock.Json.JsonObject> orders)
        {
            // CancelAsync only requests cancellation of the previous worker; the new worker is
            // created either way.
            if (null != requestWorker)
            {
                requestWorker.CancelAsync();
            }

            // The bar's maximum is 100 because the worker reports percentages.
            Utility.ShowProgressBar(this, 100, "正在准备...");
            requestWorker = new BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;

            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);

            requestWorker.WorkerReportsProgress = true;
            requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);

            // The list is handed to DoWork as e.Argument and is read there on the worker thread.
            requestWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// For each order, either updates the existing waybill or creates a new one, and reports
        /// one progress item per order or per returned object. The payload is always object[] {
        /// key, error, waybill }.
        /// </summary>
        void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<Jayrock.Json.JsonObject> orders = e.Argument as List<Jayrock.Json.JsonObject>;
            BackgroundWorker worker = sender as BackgroundWorker;
            List<Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2> newResult = new List<Entities.WlbWaybillCodeV2>();

            // count starts at 1, so the first report already shows progress; for 3 orders the
            // reports are 33, 66 and 100.
            int count = 1;
            string waybill;
            bool newWaybill;
            try
            {
            foreach (Jayrock.Json.JsonObject item in orders)
            {
                // newWaybill starts true so that an entry without updateRequest goes straight to
                // creation.
                waybill = null;
                newWaybill = true;

                // An update is attempted only when the locally stored code still matches and the
                // carrier does not always need re-creation.
                if (item.Contains("updateRequest"))
                {
                    Jayrock.Json.JsonObject up = item["updateRequest"] as Jayrock.Json.JsonObject;
                    
                    waybill = up["waybillCode"].ToString();
                    string orderId = up["order_id"].ToString();

                    Jayrock.Json.JsonObject pkgInfoElement = up["packageInfo"] as Jayrock.Json.JsonObject;
                    string pid = (string)pkgInfoElement["id"];
                    // "bg0" from BuildOrderData means no package id, and the local store uses an
                    // empty string for that.
                    if ("bg0".Equals(pid))
                    {
                        pid = string.Empty;
                    }
                    
                    // If no stored code exists, or it or its carrier differs,
                    // ParseToCreateReqDomain rewrites the item into a newRequest and it is created
                    // anew.
                    Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2 old = Dbase.WlbWaybillCodeV2Manager.FindCode(orderId, pid);
                    if (old == null 
                        || !waybill.Equals(old.WaybillCode) || !XhsServer.CpCode.Equals(old.CP))
                    {
                        //change now
                        ParseToCreateReqDomain(item);
                        newWaybill = true;
                    }
                    else if (Utility.ExistsString("SF,JDKD", XhsServer.Code))
                    {
                        // SF and JDKD are always re-created instead of updated, even when the
                        // stored code matches.
                        newWaybill = true;
                        ParseToCreateReqDomain(item);
                    }
                    else
                    {
                        // The update response and the result entity are stored under objectId, the
                        // same key the create path uses.
                        string key = up["objectId"].ToString();
                        string error = null;
                        // On success the previously issued waybill number is kept and written to
                        // the result, and the item is not created again.
                        Jayrock.Json.JsonObject retObj = XiaoHongShuUtil.WaybillUpdate(accessToken, up, BillVersion, extend, out error);
                        if (error == null && retObj != null)
                        { 
                            waybillResponses[key] = retObj;

                            Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2 iresult = wlbWaybillCodeV2Result[key];
                            iresult.WaybillCode = waybill;
                            if (extend != null)
                            {
                                iresult.ApplyId = long.Parse(extend["ApplyId"].ToString());
                            }
                            newResult.Add(iresult);
                            newWaybill = false;
                            // Progress is count * 100 / total, truncated, e.g. the 2nd of 3 orders
                            // gives 66.
                            worker.ReportProgress((int)((count * 100.0f) / orders.Count), new object[] { key, null, waybill });
                        }
                        else
                        {
                            // Two specific carrier errors, meaning the waybill is missing or its
                            // state forbids updates, fall back to creating a new waybill; any
                            // other error is shown on the row.
                            if ("更新失败，面单不存在".Equals(error) || "当前状态的电子面单不允许更新".Equals(error))
                            {
                                ParseToCreateReqDomain(item);
                                newWaybill = true;
                            }
                            else
                            {
                                worker.ReportProgress((int)((count * 100.0f) / orders.Count), new object[] { key, error, waybill });
                                newWaybill = false;
                            }
                        }
                     }
                }
                
                // The create call expects item to contain newRequest, built by the caller or by
                // ParseToCreateReqDomain.
                if (newWaybill)
                {
                    string error = null;

                    Jayrock.Json.JsonObject newReq = item["newRequest"] as Jayrock.Json.JsonObject;

                    // BillVersion 2 selects the V2 create call; any other value uses the first
                    // version.
                    Jayrock.Json.JsonArray retAry = (BillVersion == 2 ? XiaoHongShuUtil.WaybillCreateV2(accessToken, newReq, extend, out error) : XiaoHongShuUtil.WaybillCreate(accessToken, newReq, extend, out error));

                    if (error == null && retAry != null && retAry.Count > 0)
                    {
                        for (int i = 0; i < retAry.Count; i++)
                        {
                            Jayrock.Json.JsonObject retObj = retAry.GetObject(i);
                            // One create call can return several objects, each reported under its
                            // own objectId; wlbWaybillCodeV2Result must already hold an entry for
                            // that key.
                            string orderId = retObj["objectId"].ToString();

                            if (retObj.Contains("waybillCode")
                                && !string.IsNullOrEmpty((string)retObj["waybillCode"]))
                            {
                                waybillResponses[orderId] = retObj;

                                waybill = Utility.GetStringValue(retObj["waybillCode"]);

                                Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2 iresult = wlbWaybillCodeV2Result[orderId];
                                iresult.WaybillCode = waybill;
                                if (extend != null)
                                {
                                    iresult.ApplyId = long.Parse(extend["ApplyId"].ToString());
                                }
                                newResult.Add(iresult);
                                worker.ReportProgress((int)((count * 100.0f) / orders.Count), new object[] { orderId, null, waybill });
                            }
                            else
                            {
                                // A returned object without a waybill code is reported as a
                                // failure for that key only.
                                worker.ReportProgress((int)((count * 100.0f) / orders.Count), new object[] { orderId, "失败，返回运单号为空", null });
                            }
                        }
                    }
                    else if(error != null)
                    {
                        // On a request error, every order in the request gets the same error
                        // message, reported from last to first. An empty response without an error
                        // reports nothing.
                        Jayrock.Json.JsonArray oneorders = newReq["tradeOrderInfoList"] as Jayrock.Json.JsonArray;
                        for (int i = oneorders.Count - 1; i >= 0; i--)
                        {
                            Jayrock.Json.JsonObject iobj = oneorders.GetObject(i);
                            string orderId = iobj["objectId"].ToString();
                            worker.ReportProgress((int)((count * 100.0f) / orders.Count), new object[] { orderId, error, null });
                        }
                    }
                }

                count++;
            }
            }
            finally
            {
            // Labels are saved together only after the loop ends or stops, so nothing from this
            // run is stored locally before then.
            if (newResult.Count > 0)
            {
                Evmenia.DranoNo.Windows.Dbase.WlbWaybillCodeV2Manager.SaveWlbWaybillCode(newResult);
                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.TraceBatchRecord(newResult, "PRINT");
                }
            }
            }

            // Result is set only after the loop and save finish; an exception instead reaches
            // RunWorkerCompleted as e.Error.
            e.Result = true;
        }

        /// <summary>
        /// Turns an update item into a create item in place: it keeps the updateRequest, clears the
        /// item, and puts a newRequest with one tradeOrderInfoList entry.
        /// </summary>
        static void ParseToCreateReqDomain(Jayrock.Json.JsonObject reqDomain)
        {
            Jayrock.Json.JsonObject up = reqDomain["updateRequest"] as Jayrock.Json.JsonObject;
            // up was read before Clear, so its values stay available while the item is emptied.
            reqDomain.Clear();
            Jayrock.Json.JsonObject newRequest = new Jayrock.Json.JsonObject();
            // cpCode, sellerName, branchCode, sender, objectId, recipient, orderInfo, packageInfo
            // and templateId are copied unconditionally; the other fields only when present.
            newRequest.Put("cpCode", up["cpCode"]);
            if (up.Contains("brandCode"))
            {
                newRequest.Put("brandCode", up["brandCode"]);
            }
            if (up.Contains("productCode"))
            {
                newRequest.Put("productCode", up["productCode"]);
            }
            if (up.Contains("customerCode"))
            {
                newRequest.Put("customerCode", up["customerCode"]);
            }
            newRequest.Put("sellerName", up["sellerName"]);
            newRequest.Put("branchCode", up["branchCode"]);
            newRequest.Put("sender", up["sender"]);

            Jayrock.Json.JsonArray tradeOrderInfoList = new Jayrock.Json.JsonArray();
            Jayrock.Json.JsonObject item = new Jayrock.Json.JsonObject();
            item.Put("objectId", up["objectId"]);
            item.Put("recipient", up["recipient"]);
            item.Put("orderInfo", up["orderInfo"]);
            item.Put("packageInfo", up["packageInfo"]);
            // logisticsServices is copied only when the update had it.
            if (up.Contains("logisticsServices"))
            {
                item.Put("logisticsServices", up["logisticsServices"]);
            }
            item.Put("templateId", up["templateId"]);

            tradeOrderInfoList.Add(item);

            newRequest.Put("tradeOrderInfoList", tradeOrderInfoList);

            reqDomain.Put("newRequest", newRequest);
        }

        /// <summary>
        /// Inverse of the unhashed BuildWaybillKey form, e.g. "123_BG1" gives ["123","BG1"].
        /// </summary>
        static string[] ParseWaybillKey(string key)
        {
            return key.Split(new char[] { '_' });
        }

        /// <summary>
        /// The key is the trimmed order id, "_" and the package id, e.g. "123_BG1", or "123_" when
        /// there is no package.
        /// </summary>
        static string BuildWaybillKey(string orderId, string packageId)
        {
            string Mystr =  orderId.Trim() + "_" + packageId;
            // Keys longer than 40 characters are replaced by an MD5 digest of their UTF-32 bytes,
            // so the same input always maps to the same key.
            if (Mystr.Length > 40)
            {
                Mystr = Utility.MD5Encode(Mystr, Encoding.UTF32);
            }
            return Mystr;
        }

        /// <summary>
        /// Runs on the UI thread for each report from requestWorker_DoWork and applies it to the
        /// matching grid row, then advances the progress bar.
        /// </summary>
        void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The payload order is key, error, waybill, as packed by requestWorker_DoWork.
            object[] vals = e.UserState as object[];
            string key = vals[0] as string;
            string error = (string)vals[1];
            string waybill = (string)vals[2];

            // A key with no matching row still moves the progress bar.
            DataGridViewRow row = FindRowByKey(key);
            if (row != null)
            {
                // A non-null error marks the row red and leaves its waybill cell unchanged.
                if (null != error)
                {
                    row.Cells["colResult"].Value = error;
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    row.Cells["colResult"].Value = "下单成功";
                    row.Cells["colMainNo"].Value = waybill;
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    if (!string.IsNullOrEmpty(waybill))
                    {
                        row.Cells["colMainNo"].Value = waybill;
                        if (row.Tag != null)
                        {
                            // The row's Tag holds the row's ExpressMessage, which receives the new
                            // waybill.
                            ExpressMessage form = row.Tag as ExpressMessage;
                            form.ExpressCode = waybill;
                            // Local trade records are written only for trades with a positive id
                            // and a seller nick.
                            if (null != form.Trade && form.Trade.Tid > 0 && !string.IsNullOrEmpty(form.Trade.SellerNick))
                            {
                                if (!string.IsNullOrEmpty(form.Trade.BuyerMemo))
                                {
                                    // BuyerMemo holds a comma-separated list of trade ids, and
                                    // every non-empty entry must parse as a long. Each trade is created
                                    // locally if missing and then gets the carrier code and
                                    // tracking number.
                                    string[] tids = form.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string item in tids)
                                    {
                                        long tradeId = long.Parse(item);
                                        //ADD TO MYDB-JXC START
                                        if (TradeStatusManager.FindTrade(tradeId) <= 0)
                                        {
                                            TradeStatusManager.CreateTrade(form.Trade.SellerNick, tradeId, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                        }

                                        TradeStatusManager.SaveExpressInfo(tradeId, XhsServer.Code, waybill);

                                        if (Utility.IsTBTrade(form.Trade.SellerNick))
                                        {
                                            Main.PushTBTradeTraceToQueue(tradeId.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                        }
                                        //ADD TO MYDB-JXC END

                                        SuccessCount = 1;
                                    }
                                }
                                else
                                {
                                    //ADD TO MYDB-JXC START
                                    if (TradeStatusManager.FindTrade(form.Trade.Tid) <= 0)
                                    {
                                        // A trade missing locally is created first, so
                                        // SaveExpressInfo always has a record to update.
                                        TradeStatusManager.CreateTrade(form.Trade.SellerNick, form.Trade.Tid, form.Trade.BuyerNick, form.Trade.Created, form.Trade.Modified);
                                    }

                                    TradeStatusManager.SaveExpressInfo(form.Trade.Tid, XhsServer.Code, waybill);

                                    if (Utility.IsTBTrade(form.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(form.Trade.Tid.ToString(), form.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }
                                    //ADD TO MYDB-JXC END

                                    SuccessCount = 1;
                                }
                            }
                        }
                    }
                }
            }

            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " %...");
        }

        /// <summary>
        /// Runs on the UI thread after the worker ends, whether it succeeded or threw.
        /// </summary>
        void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been closed during the run; then nothing further is touched.
            if (this.IsDisposed)
            {
                return;
            }

            XiaoHongShuUtil.XhsBranchAccount acc = cmbSite.SelectedItem as XiaoHongShuUtil.XhsBranchAccount;
            if (acc != null)
            {
                // The chosen branch is remembered per carrier under "H-" plus the carrier code,
                // then saved.
                UserSetting.DefaultELogisticsBranch["H-" + xhsServer.Code] = acc.BranchAddress;
                UserSetting.SaveSettingValue("DefaultELogisticsBranch", UserSetting.DefaultELogisticsBranchToString());
            }

            Utility.CancelProgressBar(this);
            // Only the message of a worker exception is shown; rows already reported keep their
            // results.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
        }

        /// <summary>
        /// Returns the first row whose order id and filtered package id both match, or null.
        /// </summary>
        DataGridViewRow FindRow(string orderNo, string packageId)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if ((grdTrades.Rows[i].Cells["colOrderId"].Value != null
                    && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()))
                    && packageId.Equals(PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"]))))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds each row's key with the same filtering and hashing as the request objectId and
        /// returns the first match.
        /// </summary>
        DataGridViewRow FindRowByKey(string key)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if (grdTrades.Rows[i].Cells["colOrderId"].Value != null)
                {
                    // Rows without an order id are skipped.
                    string rowKey = BuildWaybillKey(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim(), PackageIdFilter(GetCellValue(grdTrades.Rows[i].Cells["colPackageId"])));
                    if (rowKey.Equals(key))
                    {
                        return grdTrades.Rows[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first row with the given order id and waybill number, or null.
        /// </summary>
        DataGridViewRow FindRowByCode(string orderNo, string waybillCode)
        {
            for (int i = 0; i < grdTrades.Rows.Count; i++)
            {
                if ((grdTrades.Rows[i].Cells["colOrderId"].Value != null
                    && orderNo.Equals(grdTrades.Rows[i].Cells["colOrderId"].Value.ToString().Trim()))
                    && waybillCode.Equals(GetCellValue(grdTrades.Rows[i].Cells["colMainNo"])))
                {
                    return grdTrades.Rows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Checks branch selection, waybill balance and SF settings, then validates the grid and
        /// places the orders.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (cmbSite.SelectedItem == null)
            {
                MessageBox.Show("请先选择物流网点");
                return;
            }

            // For cpType above 1, checked rows with an order id and no waybill are counted against
            // the branch's remaining quantity.
            if (cpType > 1)
            {
                List<DataGridViewRow> lstRows = GetCheckedRows(grdTrades);
                int needs = 0;
                for (int i = 0; i < lstRows.Count; i++)
                {
                    if (lstRows[i].Cells["colOrderId"].Value != null)
                    {
                        // A waybill value of one character or less counts as missing.
                        if (lstRows[i].Cells["colMainNo"].Value == null || lstRows[i].Cells["colMainNo"].Value.ToString().Length <= 1)
                        {
                            needs++;
                        }
                    }
                }

                XiaoHongShuUtil.XhsBranchAccount acc = cmbSite.SelectedItem as XiaoHongShuUtil.XhsBranchAccount;
                // A zero balance blocks the run. A partial balance asks first, e.g. 3 left for 5
                // needed prompts with 5.
                if (acc.Quantity <= 0 && needs > 0)
                {
                    MessageBox.Show("面单余额不足，请与该物流网点联系");
                    return;
                }
                else if (acc.Quantity < needs)
                {
                    if (!Utility.ShowQuestionDialog("面单余额不足" + needs + "单，是否继续生成电子面单？"))
                    {
                        return;
                    }
                }
            }
            else if(cpType == 1 && "SF".Equals(XhsServer.CpCode) && string.IsNullOrEmpty(UserSetting.GoodsDescription))
            {
                // For cpType 1 with SF, a goods description must be set before ordering, so the
                // settings dialog is opened instead.
                MessageBox.Show(XhsServer.Name + "需要先设置好托寄物说明");
                btnSetting_Click(btnCreate, e);
                return;
            }
            if (checkData())
            {
                OrderCreate();
                // The chosen service type is saved as default only when there was a real choice
                // between options.
                if (pnlServiceType.Visible && cmbServiceType.Items.Count > 1 && cmbServiceType.SelectedItem != null)
                {
                    xhsServer.SetDefaultServiceType(((Option)cmbServiceType.SelectedItem).Value);
                }
            }
            else
            {
                MessageBox.Show("数据有误，请先排查红叹号标注的行");
            }
        }

        /// <summary>
        /// Collects checked rows with a waybill, keyed by order id, and asks before cancelling
        /// them.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> lstRows = new Dictionary<string, string>();
            List<DataGridViewRow> lstRow = GetCheckedRows(grdTrades);
            if (lstRow.Count <= 0)
            {
                MessageBox.Show("请先选择订单");
                return;
            }
            for (int i = 0; i < lstRow.Count; i++)
            {
                // A row counts only with an order id and a waybill longer than one character.
                if (lstRow[i].Cells["colOrderId"].Value != null
                    && lstRow[i].Cells["colMainNo"].Value != null
                    && lstRow[i].Cells["colMainNo"].Value.ToString().Trim().Length > 1)
                {
                    string key = lstRow[i].Cells["colOrderId"].Value.ToString().Trim();
                    // Keyed by order id, so when two rows share an order id, only the last row's
                    // waybill is cancelled.
                    lstRows[key] = lstRow[i].Cells["colMainNo"].Value.ToString().Trim();
                }
            }

            if (lstRows.Count <= 0)
            {
                MessageBox.Show("没有可取消的订单");
                return;
            }

            // The dialog shows the number of distinct order ids to be cancelled.
            if (Utility.ShowConfirmDialog("确定取消这" + lstRows.Count + "个电子面单吗？"))
            {
                Cancel(lstRows);
            }
        }

        /// <summary>
        /// Starts a worker over the order-id to waybill map; its results come back through
        /// requestCancelWorker_ProgressChanged and requestCancelWorker_RunWorkerCompleted.
        /// </summary>
        void Cancel(Dictionary<string, string> orders)
        {
            // Here the bar's maximum is the order count, because the cancel worker reports a
            // running count instead of a percentage.
            Utility.ShowProgressBar(this, orders.Count, "正在准备...");
            BackgroundWorker requestCancelWorker = new BackgroundWorker();
            requestCancelWorker.WorkerSupportsCancellation = true;

            requestCancelWorker.DoWork += new DoWorkEventHandler(requestCancelWorker_DoWork);
            requestCancelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCancelWorker_RunWorkerCompleted);

            requestCancelWorker.WorkerReportsProgress = true;
            requestCancelWorker.ProgressChanged += new ProgressChangedEventHandler(requestCancelWorker_ProgressChanged);

            requestCancelWorker.RunWorkerAsync(orders);
        }

        /// <summary>
        /// Cancels each waybill in turn and reports object[] { key, waybill, error }, a different
        /// order from the create worker's payload.
        /// </summary>
        void requestCancelWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dictionary<string, string> orders = e.Argument as Dictionary<string, string>;
            BackgroundWorker worker = sender as BackgroundWorker;
            List<string> newResult = new List<string>();

            int count = 0;
            string waybill, error;
            foreach (string key in orders.Keys)
            {
                waybill = orders[key];
                // A null return means the carrier accepted the cancel.
                error = XiaoHongShuUtil.WaybillCancel(accessToken, XhsServer.WpCode, waybill, BillVersion, extend);
                if (null == error)
                {
                    newResult.Add(waybill);
                }
                count++;
                // count is the number processed so far, matching the bar maximum set in Cancel.
                worker.ReportProgress(count, new object[] { key, waybill, error });
            }

            if (newResult.Count > 0)
            {
                // Successful cancels are marked together after the loop. If a call throws, this is
                // not reached, and no waybill from the run is marked cancelled.
                Evmenia.DranoNo.Windows.Dbase.WlbWaybillCodeV2Manager.UpdateCanceled(XhsServer.CpCode, newResult);
            }

            // Result is set only after the batch update, so an exception leaves it unset and
            // reaches RunWorkerCompleted as e.Error.
            e.Result = true;
        }
    }
}
