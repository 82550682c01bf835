/*
 * Turns the selected grid rows into grouped waybill requests, sends them on a background worker,
 * and writes each result back into the grid and the local trade records. OrderCreate reads each
 * row's ExpressMessage and groups messages by sender contact. Rows with a package id or an
 * existing waybill code are split off, and a group holds at most ten orders. For each order it
 * builds the request JSON and a WlbWaybillCodeV2 record, stored in wlbWaybillCodeV2Result under a
 * tab-joined order/package key. Submit starts requestWorker_DoWork, which updates an existing
 * waybill or requests new ones, retrying order by order when a batch fails, then saves the created
 * records in one batch. Every outcome goes through ReportProgress as a key, an error message and a
 * waybill code, and requestWorker_ProgressChanged uses the key to find the row and mark it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Web.Services;
using System.Drawing;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Request;
using Top.Api.Response;
using Top.Api.Domain;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintAL : BasicForm
    {
        /// <summary>
        /// Builds the request groups from the given rows and hands them to Submit. Each row's Tag
        /// must hold an ExpressMessage. cmbSite must have an AlBranchAccount selected, because that
        /// account supplies the sender address, customer code and branch for every order.
        /// </summary>
        private void OrderCreate(List<DataGridViewRow> rows)
        {
            var address = cmbSite.SelectedItem as AlibabaUtil.AlBranchAccount;
            // Counts the rows that carry a package id and appends the count to their group key, so
            // each such row gets a key of its own. For example, two rows from the same sender with
            // package ids get keys ending in -1 and -2.
            int maxPackageIdCount = 0;

            // Maps each group key to its messages. Every key starts at least one request group
            // below, and keys are never mixed within a group.
            var orderDictionary = new Dictionary<string, List<ExpressMessage>>();

            for (var i = 0; i < rows.Count; i++)
            {
                var message = rows[i].Tag as ExpressMessage;

                string orderId = GetCellValue(rows[i].Cells["colOrderId"]);
                string expressCode = GetCellValue(rows[i].Cells["colMainNo"]);

                // Values from the grid cells overwrite the message, so edits to the order id, main
                // number and package id columns are what gets sent.
                message.OrderId = orderId;
                message.ExpressCode = expressCode;
                // The package id is normalized through PackageIdFilter so that the BF and HH
                // prefix checks further down can match it.
                message.PackageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));

                PushRowDataToForm(rows[i], message);


                // Rows with the same sender name, mobile and phone share a key, and so they are
                // sent under a single sender block.
                var ordersKey = message.SenderName + "-" + message.SenderMobile + "-" + message.SenderTel;
                if (message.PackageId.Length > 0)
                {
                    maxPackageIdCount++;
                    ordersKey += ("-" + maxPackageIdCount);
                }
                // A row gets a fresh GUID suffix, and so is sent alone, when it already has a
                // waybill code longer than two characters. Any row is also sent alone when
                // ParentCpCode is SF or CpCode is CP570969. The worker inspects only the first
                // order of a group to decide whether to update.
                if ((expressCode != null && expressCode.Length > 2) || "SF".Equals(WlbServer.ParentCpCode) || "CP570969".Equals(WlbServer.CpCode))
                {//已存在快递单号时，需要订单分组
                    ordersKey = ordersKey + "-" + Guid.NewGuid().ToString("N");
                }

                if (!orderDictionary.ContainsKey(ordersKey))
                {
                    orderDictionary[ordersKey] = new List<ExpressMessage>();
                }
                orderDictionary[ordersKey].Add(message);
            }

            // One JsonObject is added per group key. Orders are appended to the last group, and a
            // fresh one is added when that group reaches ten orders.
            var groupOrders = new List<JsonObject>();
            var keys = orderDictionary.Keys;
            foreach (var key in keys)
            {
                // Opening a group per key means orders from different keys never share a group,
                // even when the previous group still has room.
                groupOrders.Add(new JsonObject());
                foreach (var message in orderDictionary[key])
                {
                    string orderId = message.OrderId;
                    string waybillCode = message.ExpressCode;

                    JsonObject order = new JsonObject();
                    order.Put("objectId", orderId);
                    // If the order id is longer than 40 characters or has a comma after its first
                    // character, objectId becomes the UTF-8 MD5 of the id, while orderId keeps the
                    // full text. The worker later matches returned waybills to their orders by
                    // this objectId.
                    if (orderId.Length > 40 || orderId.IndexOf(",") > 0)
                    {
                        order.Put("objectId", Utility.MD5Encode(orderId, Encoding.UTF8));
                    }
                    order.Put("orderId", orderId);
                    order.Put("ShopName", message.SellerNick);
                    // Any nick starting with this prefix and an opening bracket is sent with the
                    // bracketed suffix cut off.
                    if (message.SellerNick.StartsWith("EX:微商打单助手("))
                    {
                        order.Put("ShopName", "EX:微商打单助手");
                    }

                    JsonObject orderInfo = new JsonObject();

                    // Defaults to 1688. It is changed below only for a main order, meaning one
                    // whose id equals AllOrderIds and whose Trade has a positive Tid; every other
                    // order is sent as OTHERS.
                    string channelType = "1688";

                    // Looked up once per order by seller nick. It decides TB versus TM and
                    // supplies applyUser below; when it is null, applyUser falls back to sellerId.
                    TaobaoStatus ts = AppCache.FindTaobaoStatus(message.SellerNick);
                    if (orderId.Equals(message.AllOrderIds) && message.Trade != null && message.Trade.Tid > 0)
                    {//只有主订单才需要区分订单类型
                        // An empty seller nick on a main order leaves the 1688 default in place.
                        if (!string.IsNullOrEmpty(message.SellerNick))
                        {
                            // The nick prefix picks the channel: AL: and AS: stay 1688, and any
                            // other colon after the first character gives OTHERS. A nick with no
                            // colon is TB, or TM when the TaobaoStatus Platform is 1.
                            if (message.SellerNick.StartsWith("JD:"))
                            {
                                channelType = "JD";
                            }
                            else if (message.SellerNick.StartsWith("AL:"))
                            {
                                channelType = "1688";
                            }
                            else if (message.SellerNick.StartsWith("AS:"))
                            {
                                channelType = "1688";
                            }
                            else if (message.SellerNick.StartsWith("PD:"))
                            {
                                channelType = "PIN_DUO_DUO";
                            }
                            else if (message.SellerNick.StartsWith("DY:"))
                            {
                                channelType = "DOU_YIN";
                            }
                            else if (message.SellerNick.StartsWith("KS:"))
                            {
                                channelType = "KUAI_SHOU";
                            }
                            else if (message.SellerNick.IndexOf(":") > 0)//其他授权流程订单
                            {
                                channelType = "OTHERS";
                            }
                            else
                            {//淘宝订单
                                channelType = "TB";
                                if (ts != null && ts.Platform == 1)
                                {
                                    channelType = "TM";
                                }
                            }
                        }
                    }
                    else
                    {
                        channelType = "OTHERS";
                    }
                    orderInfo.Put("orderChannelsType", channelType);
                    // tradeOrderList is a real JSON array built by BuildFullOrderIdList. A
                    // comma-separated id gives one entry per non-blank part.
                    orderInfo.Put("tradeOrderList", BuildFullOrderIdList(orderId, message.PackageId));
                    order.Put("orderInfo", orderInfo);

                    JsonObject packageInfo = new JsonObject();
                    string packageId = message.PackageId;

                    if (packageId != null)
                    {
                        // Package ids starting with BF or HH force OTHERS, overwriting the channel
                        // already put into orderInfo. For these ids BuildFullOrderIdList also
                        // appends the package id to the trade id.
                        if (packageId.StartsWith("BF") || packageId.StartsWith("HH"))
                        {
                            channelType = "OTHERS";
                            orderInfo.Put("orderChannelsType", channelType);
                        }
                    }

                    order.Put("packageId", packageId);
                    // A code of two characters or fewer counts as no code. The worker uses the
                    // presence of waybillCode to choose between updating and creating.
                    if (waybillCode != null && waybillCode.Length > 2)
                    {
                        order.Put("waybillCode", waybillCode);
                    }
                    // An empty package id is sent as package id -1, while the order's own
                    // packageId field keeps the raw empty value.
                    packageInfo.Put("id", string.IsNullOrEmpty(packageId) ? "-1" : packageId);

                    JsonArray wareList = new JsonArray();

                    // Items come from the message formatted with wareExplainFormat, one item per
                    // non-blank line. Each item has count 1 and a name cut to 128 characters, and
                    // the loop stops once 100 items are taken.
                    var wareExplains = message[this.wareExplainFormat].ToString().Split('\n');
                    foreach (var wareExplain in wareExplains)
                    {
                        if (wareExplain.Trim().Length > 0)
                        {
                            JsonObject product = new JsonObject();
                            product.Put("count", 1);
                            product.Put("name", wareExplain.Trim());
                            if (wareExplain.Trim().Length > 128)
                            {
                                product.Put("name", wareExplain.Trim().Substring(0, 128));
                            }
                            wareList.Add(product);

                            if (wareList.Count >= 100)
                            {
                                break;
                            }
                        }
                    }

                    // When no line has text, a single placeholder item is added, so items is never
                    // empty.
                    if (wareList.Count <= 0)
                    {
                        JsonObject product = new JsonObject();
                        product.Put("count", 1);
                        product.Put("name", "其他货品");
                        wareList.Add(product);
                    }

                    packageInfo.Put("items", wareList);

                    //重量
                    if (!string.IsNullOrEmpty(message.Weight))
                    {
                        // Weight text is converted to grams: 1.5KG becomes 1.5 * 1000 = 1500. A
                        // result that is zero or negative is not sent.
                        long weight = (long)(Utility.ParseDecimal(message.Weight.Replace("KG", string.Empty).Trim()) * 1000);
                        if (weight > 0)
                        {
                            packageInfo.Put("weight", weight);
                        }
                    }

                    //丰网速递产品商品类型ID
                    if ("SF".Equals(WlbServer.ParentCpCode))
                    {
                        // When ParentCpCode is SF, a goods description is always sent; the user
                        // setting wins over the default text.
                        packageInfo.Put("goodsDescription", "普通货品");
                        if (!string.IsNullOrEmpty(UserSetting.GoodsDescription))
                        {
                            packageInfo.Put("goodsDescription", UserSetting.GoodsDescription);
                        }
                    }

                    order.Put("packageInfo", packageInfo);

                    JsonObject recipient = new JsonObject();
                    JsonObject addressObj = new JsonObject();
                    addressObj.Put("province", message.ReceiverProvince);
                    addressObj.Put("city", message.ReceiverCity);
                    addressObj.Put("district", message.ReceiverTown);
                    addressObj.Put("detail", message.ReceiverAddress);
                    recipient.Put("address", addressObj);
                    recipient.Put("mobile", message.ReceiverMobile);
                    recipient.Put("name", message.ReceiverName);
                    recipient.Put("phone", message.ReceiverTel);
                    order.Put("recipient", recipient);

                    // Trade identifiers are added only when the trade exists and the receiver's
                    // mobile or phone is masked with '*'. Without an Oaid nothing extra is added.
                    if (message.Trade != null && (message.ReceiverMobile != null && message.ReceiverMobile.Contains("*") || message.ReceiverTel != null && message.ReceiverTel.Contains("*")))
                    {
                        if (!string.IsNullOrEmpty(message.Trade.Oaid))
                        {
                            // For AS: and AL: nicks, the Oaid goes under caid or oaid as
                            // AlibabaUtil.IsCaid decides. Nicks without a colon send oaid, nicks
                            // with any other prefix send only tid, and every case with an Oaid
                            // sends tid.
                            if(message.Trade.SellerNick.StartsWith("AS:") || message.Trade.SellerNick.StartsWith("AL:"))
                            {//星云物流
                                if (AlibabaUtil.IsCaid(message.Trade.Oaid))
                                {
                                    recipient.Put("caid", message.Trade.Oaid);
                                }
                                else
                                {
                                    recipient.Put("oaid", message.Trade.Oaid);
                                }
                            }
                            else if (!message.Trade.SellerNick.Contains(":"))
                            {
                                recipient.Put("oaid", message.Trade.Oaid);
                            }
                            recipient.Put("tid", message.Trade.Tid.ToString());

                            //当接口出现隐私的时候可以传这个字段
                            var lamp = message.Trade.ReceiverTown;
                            if (!string.IsNullOrEmpty(lamp))
                            {
                                // The trade's town goes into the address as town only when, after
                                // trimming, it ends with one of the two administrative-level
                                // characters.
                                if (lamp.Trim().EndsWith("镇") || lamp.Trim().EndsWith("乡"))
                                {
                                    addressObj.Put("town", lamp);
                                }
                            }
                        }
                    }

                    JsonObject logisticsServices = new JsonObject();
                    String packagingDescription = null;//包装
                    String goodsDescription = null;//物品描述
                    // Every entry of an ExtendData JsonObject is copied into logisticsServices.
                    // Two of those entries also supply the package and goods descriptions used in
                    // the IsLogistics branch.
                    if (message.ExtendData != null && message.ExtendData is JsonObject)
                    {
                        var data = message.ExtendData as JsonObject;
                        if (data.Contains("packaging_description"))
                        {
                            packagingDescription = data["packaging_description"].ToString();
                        }
                        if (data.Contains("goods_description"))
                        {
                            goodsDescription = data["goods_description"].ToString();
                        }

                        foreach (var key1 in data.Names)
                        {
                            logisticsServices.Put(key1, data[key1]);
                        }
                    }

                    var productType = BuildProductType();
                    // For a COD product, meaning exactly COD or a COD: prefix, a non-empty
                    // OrderPayment adds an SVC-COD service carrying that value. An empty payment
                    // adds nothing.
                    if ("COD".Equals(productType) || productType.StartsWith("COD:"))
                    {//到付
                        if (!string.IsNullOrEmpty(message.OrderPayment))
                        {
                            JsonObject cod = new JsonObject();
                            cod.Put("value", message.OrderPayment);
                            logisticsServices.Put("SVC-COD", cod);
                        }
                    }

                    if (logisticsServices.Count > 0)
                    {
                        // logisticsServices is sent as a JSON string rather than a nested object,
                        // and only when it has at least one entry.
                        order.Put("logisticsServices", logisticsServices.ToString());
                    }

                    //星云物流
                    if (WlbServer.IsLogistics)
                    {
                        // Uses the ExtendData descriptions when they are present, otherwise the
                        // default texts, and always a package count of 1.
                        packageInfo.Put("goodsDescription", goodsDescription == null ? "物流货品" : goodsDescription);
                        packageInfo.Put("packagingDescription", packagingDescription == null ? "1纸箱" : packagingDescription);
                        packageInfo.Put("totalPackagesCount", 1);
                    }


                    // A template URL set on the form takes priority. Otherwise a standard template
                    // is picked by CpCode, with separate ones for SF and FWSY.
                    if (this.cainiaoStdtemplateUrl != null)
                    {
                        order.Put("templateURL", this.cainiaoStdtemplateUrl);
                    }
                    else
                    {
                        order.Put("templateURL", "http://cloudprint.cainiao.com/template/standard/290659/52");
                        if (WlbServer.CpCode.Equals("SF"))
                        {
                            order.Put("templateURL", "http://cloudprint.cainiao.com/template/standard/474750/10");//丰网
                        }
                        else if (WlbServer.CpCode.Equals("FWSY"))
                        {//丰网非常通速运
                            order.Put("templateURL", "http://cloudprint.cainiao.com/template/standard/490207/7");//丰网非常通速运
                        }
                    }
                    // applyUser is the TaobaoStatus user id when one was found, otherwise sellerId
                    // parsed as a long.
                    if (ts != null)
                    {
                        order.Put("applyUser", ts.UserId);
                    }
                    else
                    {
                        order.Put("applyUser", Utility.ParseLong(this.sellerId));
                    }

                    //计数，如果大于9个，那么新增一组
                    var group = groupOrders[groupOrders.Count - 1];

                    if (!group.Contains("tradeOrderInfoDTOs"))
                    {
                        group["tradeOrderInfoDTOs"] = new JsonArray();
                    }
                    var _tradeOrderInfoDTOs = group["tradeOrderInfoDTOs"] as JsonArray;
                    // Caps a group at ten orders: the eleventh order for the same key opens a new
                    // group with an empty list. For example, 23 orders under one key give groups
                    // of 10, 10 and 3.
                    if (_tradeOrderInfoDTOs != null && _tradeOrderInfoDTOs.Count >= 10)
                    {
                        group = new JsonObject();
                        group["tradeOrderInfoDTOs"] = new JsonArray();
                        groupOrders.Add(group);
                        _tradeOrderInfoDTOs = group["tradeOrderInfoDTOs"] as JsonArray;
                    }

                    // Group-level fields are set once, when a group's first order arrives, from
                    // the branch account and that order's sender contact. Later orders in the
                    // group share them, which the grouping key makes consistent.
                    if (!group.Contains("sender"))
                    {
                        group["sender"] = BuildSenderInfo(address, message.SenderName, message.SenderMobile, message.SenderTel);

                        if (!string.IsNullOrEmpty(address.CustomerCode))
                        {
                            group["customerCode"] = address.CustomerCode;
                        }

                        group["cpCode"] = WlbServer.ParentCpCode;

                        // A brand code other than default is sent. For CpCode FWSY the code
                        // instead replaces cpCode with a fixed value and sets brandCode to null.
                        if (!"default".Equals(WlbServer.BrandCode))
                        {
                            group["brandCode"] = WlbServer.BrandCode;

                            //丰网速运非常通子公司不支持directSender
                            if ("FWSY".Equals(WlbServer.CpCode))
                            {
                                group["cpCode"] = "LE09252050";
                                group["brandCode"] = null;
                            }
                        }

                        //丰网菜鸟集成需要productCode和extraInfo
                        if ("SF".Equals(WlbServer.CpCode) || "LE04284890".Equals(WlbServer.CpCode))
                        {
                            // For these two CpCodes the group carries productCode. It also carries
                            // extraInfo, a JSON string with the numeric pay method, when the pay
                            // method panel is visible and a value is selected.
                            group["productCode"] = productType;

                            if (this.pnlPayMethod.Visible && !string.IsNullOrEmpty(this.cmbPayMethod.SelectedValue.ToString()))
                            {
                                JsonObject extraInfo = new JsonObject();
                                extraInfo.Put("payMethod", int.Parse(this.cmbPayMethod.SelectedValue.ToString()));
                                group["extraInfo"] = extraInfo.ToString();
                            }
                        }
                    }

                    _tradeOrderInfoDTOs.Add(order);

                    // Stores the local record under the order/package key. The worker looks up
                    // this same key to fill in WaybillCode and save the record, so every key it
                    // builds must come from an order added here.
                    string waybillKey = BuildWaybillKey(orderId, packageId);
                    Entities.WlbWaybillCodeV2 wlbWaybillCodeV2 = new Entities.WlbWaybillCodeV2();
                    wlbWaybillCodeV2.Branch = address.BranchCode;
                    wlbWaybillCodeV2.ProductType = this.GetProductTypeName();
                    wlbWaybillCodeV2.SellerNick = message.SellerNick;
                    wlbWaybillCodeV2.OrderId = orderId;
                    wlbWaybillCodeV2.PackageId = packageId;
                    wlbWaybillCodeV2.CP = WlbServer.CpCode;
                    wlbWaybillCodeV2.Province = message.ReceiverProvince;
                    wlbWaybillCodeV2.City = message.ReceiverCity;
                    wlbWaybillCodeV2.Town = message.ReceiverTown;
                    wlbWaybillCodeV2.Address = message.ReceiverAddress;
                    wlbWaybillCodeV2.Mobile = message.ReceiverMobile;
                    // An empty mobile falls back to the landline number, so the record keeps one
                    // contact number.
                    if (string.IsNullOrEmpty(wlbWaybillCodeV2.Mobile))
                    {
                        wlbWaybillCodeV2.Mobile = message.ReceiverTel;
                    }
                    wlbWaybillCodeV2.Name = message.ReceiverName;
                    if (!string.IsNullOrEmpty(message.Weight))
                    {
                        wlbWaybillCodeV2.Weight = Utility.ParseDecimal(message.Weight.Replace("KG", string.Empty).Trim());
                    }
                    // PrintConfig keeps the full item text, before the 100-item and 128-character
                    // limits applied above.
                    wlbWaybillCodeV2.PrintConfig = message[this.wareExplainFormat].ToString();
                    wlbWaybillCodeV2.Memo = message.OrderNote;
                    this.wlbWaybillCodeV2Result[waybillKey] = wlbWaybillCodeV2;
                }
            }

            // Keeps only the groups holding at least one order, logging each one's position and
            // size.
            var groupOrders1 = new List<JsonObject>();
            foreach (var order in groupOrders)
            {
                var _tradeOrderInfoDTOs = order["tradeOrderInfoDTOs"] as JsonArray;
                if (_tradeOrderInfoDTOs!= null && _tradeOrderInfoDTOs.Count > 0)
                {
                    groupOrders1.Add(order);
                    Utility.WriteLine("group " + groupOrders1.Count + ",count=" + _tradeOrderInfoDTOs.Count);
                }
            }
            groupOrders = groupOrders1;

            // With no groups there is nothing to submit, so a message is shown and no worker is
            // started.
            if (groupOrders.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
                return;
            }

            Submit(groupOrders);

            // This runs right after Submit starts the worker, so it does not wait for any waybill
            // result.
            if (Utility.IsJoinInDY())
            {
                DouYinUtil.ReportOrderSend(this.ExpressList, "菜鸟电子面单", "https://global.link.cainiao.com/");
            }
        }

        /// <summary>
        /// Replaces the Chinese package labels in an id with two-letter codes; for example, 补发1
        /// becomes BF1. Null or empty input gives an empty string, so callers can use Length and
        /// Trim on the result.
        /// </summary>
        private string PackageIdFilter(string pid)
        {
            if (string.IsNullOrEmpty(pid))
            {
                return string.Empty;
            }
            return pid.Replace("包裹", "BG").Replace("换货", "HH").Replace("补发", "BF").Replace("其他", "QT");
        }

        /// <summary>
        /// Returns the value of the selected service type, or STANDARD_EXPRESS when nothing is
        /// selected. The result is checked for COD and sent as productCode for some CpCodes.
        /// </summary>
        private string BuildProductType()
        {
            if (this.cmbServiceType.SelectedItem != null)
            {
                return this.cmbServiceType.SelectedValue.ToString();
            }
            return "STANDARD_EXPRESS";
        }

        /// <summary>
        /// Returns the display text of the selected Option, which is stored as the record's
        /// ProductType; empty when nothing is selected.
        /// </summary>
        private string GetProductTypeName()
        {
            if (this.cmbServiceType.SelectedItem != null)
            {
                var productType = this.cmbServiceType.SelectedItem as Option;
                return productType.Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// 构造多笔订单打印时的完整订单列表
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public static string BuildFullOrderIds(string orderIds)
        {
            // Returns quoted ids joined by commas, without brackets. For example, 1,,2 gives
            // "1","2", a single id 5 gives "5", and empty input gives "0". Blank parts are
            // skipped, but the kept ids are quoted untrimmed.
            if (string.IsNullOrEmpty(orderIds))
            {
                return "\"0\"";
            }
            string[] ids = orderIds.Split(',');
            if (ids.Length > 1)
            {
                // 1688仓配宝上 tradeOrderList 是String类型的JSON数据，不再需要真正的Array对象，需要JSON数组形式的String类型
                StringBuilder bld = new StringBuilder();
                foreach (string id in ids)
                {
                    if (id.Trim().Length > 0)
                    {
                        if (bld.Length > 0)
                        {
                            bld.Append(",");
                        }
                        bld.Append("\"" + id + "\"");
                    }
                }
                return bld.ToString();
            }
            else
            {
                return "\"" + ids[0] + "\"";
            }
        }

        /// <summary>
        /// 构造多笔订单打印时的完整订单列表
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public static JsonArray BuildFullOrderIdList(string orderIds, string packageId)
        {
            // Splits like BuildFullOrderIds but returns a JsonArray. Several ids give one entry
            // each, with blank parts skipped. A single id with a BF or HH package id becomes
            // id-package, so 123 with BF1 gives 123-BF1; otherwise the id alone is used, and empty
            // input gives 0.
            var jsonArray = new JsonArray();
            if (string.IsNullOrEmpty(orderIds))
            {
                jsonArray.Add("0");
                return jsonArray;
            }
            string[] ids = orderIds.Split(',');
            if (ids.Length > 1)
            {
                foreach (string id in ids)
                {
                    if (id.Trim().Length > 0)
                    {
                        jsonArray.Add(id);
                    }
                }
                return jsonArray;
            }
            if (!string.IsNullOrEmpty(packageId))
            {
                if (packageId.StartsWith("BF") || packageId.StartsWith("HH"))
                {
                    jsonArray.Add(ids[0] + "-" + packageId);
                    return jsonArray;
                }
            }
            jsonArray.Add(ids[0]);
            return jsonArray;
        }

        private string BuildServices(object services)
        {
            // Produces a fragment beginning with a comma, for appending a logistics_service_list
            // member to hand-written JSON. Anything that is not a JsonArray gives an empty string.
            if (services != null && services is JsonArray)
            {
                return ",\"logistics_service_list\":" + services.ToString();
            }
            return string.Empty;
        }

        public static bool IsThreePlTiming(Trade trade)
        {
            // Returns the 3plTiming attribute from TradeAttr as a bool, or false when the trade,
            // its attributes or the value are missing. bool.Parse throws on any text other than
            // true or false.
            if (trade != null && trade.TradeAttr != null)
            {
                var value = TopUtil.GetTradeAttrValue(trade.TradeAttr, "3plTiming");
                if (!string.IsNullOrEmpty(value))
                {
                    Utility.WriteLine(trade.Tid + ":" + trade.TradeAttr);
                    return bool.Parse(value);
                }
            }
            return false;
        }

        public static object[] GetThreePlTimingAttr(Trade trade)
        {
            // Returns null when 3plTiming is absent. Otherwise it returns an array of the parsed
            // flag, the deliveryCps value and the deliveryTime value, in that order.
            object[] value = null;
            if (trade != null && trade.TradeAttr != null)
            {
                var v = TopUtil.GetTradeAttrValue(trade.TradeAttr, "3plTiming");
                if (!string.IsNullOrEmpty(v))
                {
                    return new object[] { bool.Parse(v), TopUtil.GetTradeAttrValue(trade.TradeAttr, "deliveryCps"), TopUtil.GetTradeAttrValue(trade.TradeAttr, "deliveryTime") };
                }
            }
            return value;
        }

        private static JsonObject BuildSenderInfo(AlibabaUtil.AlBranchAccount address, string senderName, string senderMobile, string senderTel)
        {
            // The address always comes from the branch account, while name, mobile and phone come
            // from the caller, so each sender contact key maps to one sender block.
            JsonObject addressObj = new JsonObject();
            addressObj.Put("province", address.Province);
            addressObj.Put("city", address.City);
            addressObj.Put("district", address.District);
            addressObj.Put("town", address.Town);
            addressObj.Put("detail", address.Detail);

            JsonObject sender = new JsonObject();
            sender.Put("address", addressObj);
            sender.Put("mobile", senderMobile);
            sender.Put("name", senderName);
            sender.Put("phone", senderTel);

            return sender;
        }

        private void Submit(List<JsonObject> orders)
        {
            // Asks any worker from an earlier submit to cancel before this field is replaced by a
            // new worker.
            if (requestWorker != null)
            {
                requestWorker.CancelAsync();
            }
            Utility.ShowProgressBar(this, 100, "正在准备...");
            requestWorker = new BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.WorkerReportsProgress = true;
            requestWorker.ProgressChanged += new ProgressChangedEventHandler(requestWorker_ProgressChanged);
            // The group list becomes the worker argument. ProgressChanged is raised on the UI
            // thread that started the worker, which lets the handler touch the grid.
            requestWorker.RunWorkerAsync(orders);
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<JsonObject> orders = e.Argument as List<JsonObject>;
            BackgroundWorker worker = sender as BackgroundWorker;

            List<Entities.WlbWaybillCodeV2> createdExpress = new List<Entities.WlbWaybillCodeV2>();

            // A one-based group counter used for the percent. With 4 groups, reports from the
            // first group show 25 and those from the last show 100.
            int count = 1;
            foreach (JsonObject order in orders)
            {
                // Creating is the default. Only a successful update, or a failed update whose
                // error is not one of the two retryable texts, clears this flag.
                bool needCreateOrder = true;
                JsonArray _tradeOrderInfoDTOs = order["tradeOrderInfoDTOs"] as JsonArray;
                if (_tradeOrderInfoDTOs != null && _tradeOrderInfoDTOs.Count >= 0)
                {
                    // Only the first order decides. A group carrying a waybill code holds just
                    // that order, because the GUID suffix gave its key a single message.
                    JsonObject _tradeOrderInfo = _tradeOrderInfoDTOs.GetObject(0);
                    var waybillCode = (string)_tradeOrderInfo["waybillCode"];
                    if (!string.IsNullOrEmpty(waybillCode))
                    {//需要更新已存在的运单
                        var orderId = (string)_tradeOrderInfo["orderId"];
                        var packageId = (string)_tradeOrderInfo["packageId"];
                        Entities.WlbWaybillCodeV2 express = Dbase.WlbWaybillCodeV2Manager.FindCode(orderId, packageId);
                        // An update is tried only when the database holds this order/package with
                        // the same waybill code and CP. Otherwise, and always when the group
                        // cpCode is SF, a new waybill is requested.
                        if (express == null || !waybillCode.Equals(express.WaybillCode) || !this.WlbServer.CpCode.Equals(express.CP))
                        {//数据库不存在，改单号后菜鸟返回的单们
                            needCreateOrder = true;
                        }
                        else if ("SF".Equals(order["cpCode"]))
                        {//丰网速运（广东省丰网速运有限公司）
                            needCreateOrder = true;
                        }
                        else
                        {
                            // The update request combines the group's carrier, product, brand,
                            // customer and sender fields with this order's own fields.
                            JsonObject updateRequest = new JsonObject();
                            updateRequest.Put("cpCode", order["cpCode"]);
                            updateRequest.Put("productCode", order["productCode"]);
                            updateRequest.Put("brandCode", order["brandCode"]);
                            updateRequest.Put("customerCode", order["customerCode"]);

                            updateRequest.Put("objectId", _tradeOrderInfo["objectId"]);
                            updateRequest.Put("waybillCode", waybillCode);
                            updateRequest.Put("sender", order["sender"]);
                            updateRequest.Put("packageInfo", _tradeOrderInfo["packageInfo"]);
                            updateRequest.Put("recipient", _tradeOrderInfo["recipient"]);
                            updateRequest.Put("templateURL", _tradeOrderInfo["templateURL"]);
                            updateRequest.Put("logisticsServices", _tradeOrderInfo["logisticsServices"]);

                            ResponseError error1 = null;
                            JsonObject newWaybill = AlibabaUtil.RequestWaybillApplyUpdate(accessToken, updateRequest, out error1);

                            string waybillKey = BuildWaybillKey((string)orderId, packageId);
                            // On success, the response is cached in waybillResponses. The prebuilt
                            // record gets the new code and, when extend is set, its ApplyId, and
                            // it is collected once per waybill code for the batch save.
                            if (newWaybill != null && string.IsNullOrEmpty(error1.Error))
                            {
                                this.waybillResponses[waybillKey] = newWaybill;//缓存改单号后的运单

                                Entities.WlbWaybillCodeV2 wlbWaybillCodeV2 = this.wlbWaybillCodeV2Result[waybillKey];
                                wlbWaybillCodeV2.WaybillCode = (string)newWaybill["waybillCode"];
                                if (this.extend != null)
                                {
                                    wlbWaybillCodeV2.ApplyId = long.Parse(this.extend["ApplyId"].ToString());
                                }
                                if (!Dbase.WlbWaybillCodeV2Manager.IsExists(createdExpress, wlbWaybillCodeV2.WaybillCode))
                                {
                                    createdExpress.Add(wlbWaybillCodeV2);
                                }
                                needCreateOrder = false;
                                // The code reported to the row is the one sent in the request.
                                worker.ReportProgress((int)(count * 100.0f / orders.Count), new object[] { waybillKey, null, waybillCode });
                            }
                            else
                            {
                                // The two listed error texts fall through to creating a new
                                // waybill. Any other failure is reported against the row and
                                // nothing is created.
                                if (!string.IsNullOrEmpty(error1.Error)
                                    && ("waybillcode is invalid or not exist".Equals(error1.Error)
                                        || "CP UPDATE NOT ALLOW".Equals(error1.Error)))
                                {
                                    needCreateOrder = true;
                                }
                                else
                                {
                                    worker.ReportProgress((int)(count * 100.0f / orders.Count), new object[] { waybillKey, error1.Message, waybillCode });
                                    needCreateOrder = false;
                                }
                            }
                        }
                    }
                    if (needCreateOrder)
                    {//新建运单
                        ResponseError error = null;
                        bool retriedEach = false;
                        // The whole group is requested in one call first.
                        JsonArray waybills = AlibabaUtil.RequestWaybillApplyNew(accessToken, order, out error);
                        // When the batch returns nothing, the error is not 400 or 401, and the
                        // group has several orders, each order is resent as a single-order group
                        // with the group fields. Failures are reported at once, and successes are
                        // gathered into waybills.
                        if (waybills == null && !"400".Equals(error.Error) && !"401".Equals(error.Error) && _tradeOrderInfoDTOs.Count > 1)
                        {//子订单都不允许合并时，需要下两次
                            waybills = new JsonArray();
                            // error is reset so that the success check below depends only on the
                            // waybills gathered in the retry loop.
                            error = new ResponseError();
                            retriedEach = true;
                            for (int i = 0; i < _tradeOrderInfoDTOs.Count; i++)
                            {
                                JsonObject subOrder = _tradeOrderInfoDTOs.GetObject(i);
                                JsonObject newOrder = new JsonObject();
                                newOrder.Put("cpCode", order["cpCode"]);
                                newOrder.Put("brandCode", order["brandCode"]);
                                newOrder.Put("customerCode", order["customerCode"]);
                                newOrder.Put("productCode", order["productCode"]);
                                newOrder.Put("sender", order["sender"]);
                                JsonArray _tradeOrderInfoDTOs1 = new JsonArray();
                                _tradeOrderInfoDTOs1.Add(subOrder);
                                newOrder.Put("tradeOrderInfoDTOs", _tradeOrderInfoDTOs1);
                                ResponseError error1 = null;
                                JsonArray waybills1 = AlibabaUtil.RequestWaybillApplyNew(accessToken, newOrder, out error1);
                                if (waybills1 != null && waybills1.Count > 0 && string.IsNullOrEmpty(error1.Error))
                                {
                                    waybills.Add(waybills1[0]);
                                }
                                else
                                {
                                    string waybillKey = BuildWaybillKey((string)subOrder["orderId"], (string)subOrder["packageId"]);
                                    worker.ReportProgress((int)(count * 100.0f / orders.Count), new object[] { waybillKey, error1.Message, null });
                                }
                            }
                        }

                        // Each returned waybill is matched to its request by objectId, so its key
                        // comes from the order that produced it. Waybills whose objectId matches
                        // no order are skipped.
                        if (string.IsNullOrEmpty(error.Message) && waybills.Count > 0)
                        {
                            for (int i = 0; i < waybills.Count; i++)
                            {
                                JsonObject waybill = waybills.GetObject(i);
                                string objectId = PinDuoDuoUtil.GetStringValue(waybill["objectId"]);
                                JsonObject orderReq = FindTradeOrderInfoDtoDomain(_tradeOrderInfoDTOs, objectId);

                                if (orderReq != null)
                                {
                                    string waybillKey = BuildWaybillKey((string)orderReq["orderId"], (string)orderReq["packageId"]);
                                    this.waybillResponses[waybillKey] = waybill;
                                    waybillCode = (string)waybill["waybillCode"];

                                    Entities.WlbWaybillCodeV2 wlbWaybillCodeV2 = this.wlbWaybillCodeV2Result[waybillKey];
                                    wlbWaybillCodeV2.WaybillCode = waybillCode;
                                    if (this.extend != null)
                                    {
                                        wlbWaybillCodeV2.ApplyId = long.Parse(this.extend["ApplyId"].ToString());
                                    }
                                    if (!Dbase.WlbWaybillCodeV2Manager.IsExists(createdExpress, wlbWaybillCodeV2.WaybillCode))
                                    {
                                        createdExpress.Add(wlbWaybillCodeV2);
                                    }
                                    worker.ReportProgress((int)(count * 100.0f / orders.Count), new object[] { waybillKey, error.Message, waybillCode });
                                }
                            }

                        }
                        else if (!retriedEach)
                        {
                            // When the batch failed and no per-order retry ran, every order in the
                            // group gets the batch error. After a retry, failures were already
                            // reported inside the loop.
                            for (int i = 0; i < _tradeOrderInfoDTOs.Count; i++)
                            {
                                JsonObject orderReq = _tradeOrderInfoDTOs.GetObject(i);
                                string waybillKey = BuildWaybillKey((string)orderReq["orderId"], (string)orderReq["packageId"]);
                                worker.ReportProgress((int)(count * 100.0f / orders.Count), new object[] { waybillKey, error.Message, null });
                            }
                        }
                    }
                    //重置进度
                    count = count + 1;
                }
            }

            // All created or updated records are saved together once every group is processed,
            // then traced to the channels that are enabled.
            if (createdExpress.Count > 0)
            {//批量写入数据库
                Dbase.WlbWaybillCodeV2Manager.SaveWlbWaybillCode(createdExpress);

                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.TraceBatchRecord(createdExpress, "PRINT");
                }

                if (Utility.IsJoinInKS())
                {
                    KuaiShouUtil.LogSendOrder(createdExpress, "https://www.cainiao.com/");
                }
            }
            e.Result = true;
        }

        private JsonObject FindTradeOrderInfoDtoDomain(JsonArray list, string objectId)
        {
            // Linear search for the first order whose objectId equals the returned one; returns
            // null when none matches.
            for (int i = 0; i < list.Count; i++)
            {
                JsonObject waybill = list.GetObject(i);
                if (objectId.Equals(waybill["objectId"]))
                {
                    return waybill;
                }
            }
            return null;
        }

        private static string[] ParseWaybillKey(string key)
        {
            // Reverses BuildWaybillKey by splitting at the tab into order id and package id.
            return key.Split('\t');
        }

        private static string BuildWaybillKey(string orderId, string packageId)
        {
            // Joins the trimmed order id and package id with a tab, so 123 with BF1 gives 123, a
            // tab, then BF1. An empty package id still splits back into two parts, the second one
            // empty.
            return orderId.Trim() + "\t" + packageId.Trim();
        }

        private void requestWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Expects the array built in DoWork: the key, then an error message or null, then a
            // waybill code or null.
            object[] args = e.UserState as object[];
            string[] keys = ParseWaybillKey(args[0] as string);
            string orderId = keys[0];
            string packageId = keys[1];
            string errorMessage = args[1] as string;
            string waybillCode = (string)args[2];

            // When no row matches the key, the row update is skipped but the progress bar is still
            // set.
            DataGridViewRow row = this.FindRow(orderId, packageId);
            if (row != null)
            {
                // An empty error means success: the row shows success in blue and its main-number
                // cell gets the code.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    row.Cells["colResult"].Value = "下单成功";
                    row.Cells["colMainNo"].Value = waybillCode;
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;
                    if (!string.IsNullOrEmpty(waybillCode))
                    {
                        row.Cells["colMainNo"].Value = waybillCode;
                        if (row.Tag != null)
                        {
                            var message = row.Tag as ExpressMessage;
                            message.ExpressCode = waybillCode;

                            // Local trade status is updated only for messages whose trade has a
                            // positive Tid and a seller nick.
                            if (message.Trade != null && message.Trade.Tid > 0 && !string.IsNullOrEmpty(message.Trade.SellerNick))
                            {
                                //合并订单的发货单号等信息保存到待发货桌面服务
                                if (!string.IsNullOrEmpty(message.Trade.BuyerMemo))
                                {
                                    // For merged orders BuyerMemo is read as a comma-separated
                                    // list of trade ids. For each id, a missing trade is created,
                                    // the code is saved under the server's company code, and for
                                    // TB trades a trace is queued; long.Parse throws on a
                                    // non-numeric entry.
                                    var tids = message.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (var tid in tids)
                                    {
                                        long ltid = long.Parse(tid);
                                        if (TradeStatusManager.FindTrade(ltid) <= 0)
                                        {
                                            TradeStatusManager.CreateTrade(message.Trade.SellerNick, ltid, message.Trade.BuyerNick, message.Trade.Created, message.Trade.Modified);
                                        }
                                        TradeStatusManager.SaveExpressInfo(ltid, this.WlbServer.CompanyCode, waybillCode);

                                        if (Utility.IsTBTrade(message.Trade.SellerNick))
                                        {
                                            Main.PushTBTradeTraceToQueue(ltid.ToString(), message.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                        }
                                        // SuccessCount is set to 1 rather than incremented, so it
                                        // only marks that at least one trade was updated.
                                        this.SuccessCount = 1;
                                    }
                                }
                                else
                                {
                                    if (TradeStatusManager.FindTrade(message.Trade.Tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(message.Trade.SellerNick, message.Trade.Tid, message.Trade.BuyerNick, message.Trade.Created, message.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(message.Trade.Tid, this.WlbServer.CompanyCode, waybillCode);

                                    if (Utility.IsTBTrade(message.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(message.Trade.Tid.ToString(), message.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }
                                    this.SuccessCount = 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A failure shows the error text in red and leaves the main-number cell
                    // unchanged.
                    row.Cells["colResult"].Value = errorMessage;
                    row.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                }

                // Listeners are told about successes and failures alike, getting the row's
                // message, the code and the error.
                if (this.onWaybillCreatedEvent != null)
                {
                    this.onWaybillCreatedEvent(row.Tag as ExpressMessage, waybillCode, errorMessage);
                }
            }
            // The bar shows the percent of the group the report came from, so every report from
            // the same group shows the same value.
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " %...");
        }
    }
}
