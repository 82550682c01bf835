/*
 * Turns one Douyin shop order, given as a Jayrock JsonObject, into the program's Trade with one
 * Order per SKU line. It also posts shipping data back to the Douyin order API. ParseTbTradeV2
 * reads trade-level fields, collects tracking numbers per sub-order, then walks sku_order_list to
 * build each Order and adds up counts and amounts. ParseStatus, ParseRefundStatusV2 and GetFlag
 * turn the numeric codes into the status and flag values the Trade and Order models use. The four
 * Post methods each send one request through RequestApi. They return null on success or an error
 * text otherwise. When the error text says the access_token is missing or expired, they refresh
 * the token, save it with UpdateDYSessionKey, and call themselves again once with the new token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using Top.Api.Domain;
using System.IO;
using System.Net;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Evmenia.DranoNo.DataProviders.Entities;
namespace Evmenia.DranoNo.Windows
{
    partial class DouYinUtil
    {
        /// <summary>
        /// Builds the trade in a fixed order: trade fields first, then the logistics dictionary,
        /// then the sub-order loop that reads it, then the totals and tags. freeShippingText is
        /// gathered inside the loop and only written into SellerMemo after the loop. Any exception
        /// along the way, including a null nick or a non-numeric time, is logged at the bottom and
        /// the method returns null. Callers must therefore check for null.
        /// </summary>
        public static Trade ParseTbTradeV2(string nick, JsonObject json)
        {
            try
            {
                var dyTrade = new Trade();
                dyTrade.TradeFrom = "DY";
                // Adds the "DY:" prefix only once. "shop1" becomes "DY:shop1", and a nick already
                // passed as "DY:shop1" stays as it is, so repeated parses give the same
                // SellerNick.
                if (nick.StartsWith("DY:"))
                {
                    dyTrade.SellerNick = nick;
                }
                else
                {
                    dyTrade.SellerNick = "DY:" + nick;
                }
                int payType = DouYinUtil.GetIntValue(json["pay_type"]);
                // Only pay_type 0 becomes cash on delivery ("cod"). Every other value is stored as
                // the fixed-price type.
                if (payType == 0)
                {
                    dyTrade.Type = "cod";
                }
                else
                {
                    dyTrade.Type = "fixed";//一口价
                }
                dyTrade.AlipayNo = GetStringValue(json["channel_payment_no"]);
                dyTrade.Tid = DouYinUtil.GetLongValue(json["order_id"]);

                // The trade status comes from the numeric main_status through ParseStatus. The
                // sub-order loop below may still change it to SELLER_CONSIGNED_PART.
                string tradeStatus = DouYinUtil.GetStringValue(json["main_status"]);
                dyTrade.Status = DouYinUtil.ParseStatus(tradeStatus);

                //订单创建时间
                string createTime = DouYinUtil.GetStringValue(json["create_time"]);
                // The length test needs at least 10 characters. This skips empty values and short
                // ones such as "0" before long.Parse runs. A longer value that is not numeric
                // makes long.Parse throw, and the whole method then returns null.
                if (!string.IsNullOrEmpty(createTime) && createTime.Length > 9)
                {
                    dyTrade.Created = Utility.ParseDateTime(long.Parse(createTime)).ToString("yyyy-MM-dd HH:mm:ss");
                }

                //订单修改时间
                createTime = DouYinUtil.GetStringValue(json["update_time"]);
                if (!string.IsNullOrEmpty(createTime) && createTime.Length > 9)
                {
                    dyTrade.Modified = Utility.ParseDateTime(long.Parse(createTime)).ToString("yyyy-MM-dd HH:mm:ss");
                }

                //支付时间
                createTime = DouYinUtil.GetStringValue(json["pay_time"]);
                if (!string.IsNullOrEmpty(createTime) && createTime.Length > 9)
                {
                    // pay_time is read more loosely than the other times. If Utility.ParseLong
                    // gives a positive number, it is treated as a timestamp and formatted.
                    // Otherwise, text that already has a '-' and a ':' after its first character
                    // is kept as written. Anything else leaves PayTime unset.
                    if (Utility.ParseLong(createTime) > 0)
                    {
                        dyTrade.PayTime = Utility.ParseDateTime(long.Parse(createTime)).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    else if (createTime.IndexOf("-") > 0 && createTime.IndexOf(":") > 0)
                    {
                        dyTrade.PayTime = createTime;
                    }
                }

                //交易完成时间
                createTime = DouYinUtil.GetStringValue(json["finish_time"]);
                if (!string.IsNullOrEmpty(createTime) && createTime.Length > 9)
                {
                    dyTrade.EndTime = Utility.ParseDateTime(long.Parse(createTime)).ToString("yyyy-MM-dd HH:mm:ss");
                }

                // Each address part is an object whose "name" holds the text. Note the shifted
                // mapping: town goes to ReceiverDistrict and street goes to ReceiverTown.
                if (json.Contains("post_addr"))
                {
                    JsonObject postAddr = json["post_addr"] as JsonObject;
                    //省
                    if (postAddr.Contains("province"))
                    {
                        dyTrade.ReceiverState = DouYinUtil.GetStringValue(((JsonObject)postAddr["province"])["name"]);
                    }
                    //市
                    if (postAddr.Contains("city"))
                    {
                        dyTrade.ReceiverCity = DouYinUtil.GetStringValue(((JsonObject)postAddr["city"])["name"]);
                    }
                    //区
                    if (postAddr.Contains("town"))
                    {
                        dyTrade.ReceiverDistrict = DouYinUtil.GetStringValue(((JsonObject)postAddr["town"])["name"]);
                    }
                    //街道
                    if (postAddr.Contains("street"))
                    {
                        dyTrade.ReceiverTown = DouYinUtil.GetStringValue(((JsonObject)postAddr["street"])["name"]);
                    }

                    //详细地址
                    if (postAddr.Contains("detail"))
                    {
                        dyTrade.ReceiverAddress = DouYinUtil.GetStringValue(postAddr["detail"]);
                    }
                    // A non-empty encrypt_detail replaces the plain detail read just above. The
                    // phone number and receiver name below follow the same rule, so the encrypted
                    // value always wins when it is present.
                    if (postAddr.Contains("encrypt_detail"))
                    {
                        string encryptDetail = DouYinUtil.GetStringValue(postAddr["encrypt_detail"]);
                        if (!string.IsNullOrEmpty(encryptDetail))
                        {
                            dyTrade.ReceiverAddress = encryptDetail;
                        }
                    }

                    // ReceiverState is made non-null here so the EndsWith test below cannot fail
                    // and later readers get an empty string instead of null.
                    if (dyTrade.ReceiverState == null)
                    {
                        dyTrade.ReceiverState = string.Empty;
                    }
                    // A province name ending in 市 is treated as a city-level region. It overwrites
                    // whatever city was read, and the state loses its last character. For example,
                    // "北京市" gives ReceiverCity "北京市" and ReceiverState "北京".
                    if (dyTrade.ReceiverState != null && dyTrade.ReceiverState.EndsWith("市"))
                    {
                        dyTrade.ReceiverCity = dyTrade.ReceiverState;
                        dyTrade.ReceiverState = dyTrade.ReceiverState.Remove(dyTrade.ReceiverState.Length - 1);
                    }
                    if (dyTrade.ReceiverCity == null)
                    {
                        dyTrade.ReceiverCity = string.Empty;
                    }
                }


                dyTrade.ReceiverZip = GetStringValue(json["post_code"]);
                dyTrade.ReceiverMobile = GetStringValue(json["post_tel"]);

                if (json.Contains("encrypt_post_tel"))
                {
                    string encryptTel = DouYinUtil.GetStringValue(json["encrypt_post_tel"]);
                    if (!string.IsNullOrEmpty(encryptTel))
                    {
                        dyTrade.ReceiverMobile = encryptTel;
                    }
                }

                dyTrade.ReceiverName = GetStringValue(json["post_receiver"]);
                if (json.Contains("encrypt_post_receiver"))
                {
                    string encryptReceiver = DouYinUtil.GetStringValue(json["encrypt_post_receiver"]);
                    if (!string.IsNullOrEmpty(encryptReceiver))
                    {
                        dyTrade.ReceiverName = encryptReceiver;
                    }
                }

                dyTrade.BuyerOpenUid = DouYinUtil.GetStringValue(json["doudian_open_id"]);

                // With no receiver name, a placeholder is built. It uses the first six characters
                // of Utility.MD5Encode of the buyer's open id, so the same buyer always gets the
                // same placeholder. Without an open id it falls back to the order id, for example
                // "无名(123)".
                if (string.IsNullOrEmpty(dyTrade.ReceiverName))
                {
                    if(!string.IsNullOrEmpty(dyTrade.BuyerOpenUid)){
                        dyTrade.ReceiverName = "无名(" + Utility.MD5Encode(dyTrade.BuyerOpenUid, Encoding.UTF8).Substring(0,6) + ")";
                    }else{
                        dyTrade.ReceiverName = "无名(" + dyTrade.Tid + ")";
                    }
                }
                // BuyerNick is not assigned earlier in this method. Unless Trade fills it on
                // construction, it ends up a copy of ReceiverName.
                if (string.IsNullOrEmpty(dyTrade.BuyerNick))
                {
                    dyTrade.BuyerNick = dyTrade.ReceiverName;
                }
                dyTrade.Oaid = GetStringValue(json["open_address_id"]);

                // AreaId is filled only when the masked detail is non-empty. It holds three lines:
                // masked receiver, masked phone and masked detail. Newlines are stripped from the
                // detail first so the value always splits into exactly those three lines.
                if (json.Contains("mask_post_addr"))
                {
                    JsonObject postAddr = json["mask_post_addr"] as JsonObject;
                    //详细地址
                    string detail = DouYinUtil.GetStringValue(postAddr["detail"]);
                    if (!string.IsNullOrEmpty(detail))
                    {
                        detail = detail.Replace("\n", string.Empty);
                        dyTrade.AreaId = GetStringValue(json["mask_post_receiver"]) + "\n" + GetStringValue(json["mask_post_tel"]) + "\n" + detail;
                    }
                }




                dyTrade.ShippingType = "express";
                dyTrade.BuyerMessage = DouYinUtil.GetStringValue(json["buyer_words"]);
                dyTrade.SellerMemo = DouYinUtil.GetStringValue(json["seller_words"]);
                // seller_remark_stars is passed through GetFlag, which reverses the star scale.
                // For example, 2 stars gives SellerFlag 4.
                dyTrade.SellerFlag = GetFlag(GetLongValue(json["seller_remark_stars"]));
                // ConsignTime is set only when ship_time is positive. A zero or missing time
                // leaves it unset.
                long shipTime = DouYinUtil.GetLongValue(json["ship_time"]);
                if (shipTime > 0)
                {
                    dyTrade.ConsignTime = Utility.ParseDateTime(shipTime).ToString("yyyy-MM-dd HH:mm:ss");
                }

                //主订单信息
                Dictionary<string, string[]> dicLogistics = new Dictionary<string, string[]>();
                // Maps each sku_order_id to {company, company_name, tracking_no, consignTime}. The
                // sub-order loop reads index 0 and index 2. If the same sub-order id appears under
                // more than one parcel, the parcel read last wins.
                if (json.Contains("logistics_info"))
                {
                    JsonArray logistics = json["logistics_info"] as JsonArray;
                    for (var j = 0; j < logistics.Count; j++)
                    {
                        JsonObject parcel = logistics.GetObject(j);
                        string company = DouYinUtil.GetStringValue(parcel["company"]);
                        string companyName = DouYinUtil.GetStringValue(parcel["company_name"]);
                        string invoiceNo = DouYinUtil.GetStringValue(parcel["tracking_no"]);
                        //主订单发货时间
                        string consignTime = null;
                        // The send time comes from the trade's top-level ship_time, not from the
                        // parcel. Every entry therefore gets the same consignTime.
                        shipTime = DouYinUtil.GetLongValue(json["ship_time"]);
                        if (shipTime > 0)
                        {
                            consignTime = Utility.ParseDateTime(shipTime).ToString("yyyy-MM-dd HH:mm:ss");
                        }

                        if (parcel.Contains("product_info"))
                        {
                            JsonArray productInfo = parcel["product_info"] as JsonArray;
                            for (var k = 0; k < productInfo.Count; k++)
                            {
                                JsonObject info = productInfo.GetObject(k);
                                string itemOrderId = DouYinUtil.GetStringValue(info["sku_order_id"]);
                                dicLogistics[itemOrderId] = new String[4] { company, companyName, invoiceNo, consignTime };
                            }
                        }

                    }
                }

                //子订单信息
                long totalCount = 0L;
                double totalAmount = 0L;

                //订单应付款（子订单总价+运费）
                double payment = DouYinUtil.GetIntValue(json["pay_amount"]) / 100d;

                //抖音支付佣金
                double platform = DouYinUtil.GetIntValue(json["platform_cost_amount"]) / 100d;
                payment += platform;

                string freeShippingText = null;
                if (json.Contains("sku_order_list"))
                {
                    // Orders is created only when sku_order_list exists. Without it, the trade
                    // keeps whatever Orders value Trade starts with, and Num, TotalFee and the
                    // other totals stay at zero.
                    dyTrade.Orders = new List<Order>();
                    JsonArray skuOrderList = json["sku_order_list"] as JsonArray;
                    for (var i = 0; i < skuOrderList.Count; i++)
                    {
                        JsonObject order = skuOrderList.GetObject(i);
                        Order dyOrder = new Order();
                        dyOrder.Tid = dyTrade.Tid;
                        dyOrder.Oid = DouYinUtil.GetLongValue(order["order_id"]);
                        dyOrder.SellerNick = dyTrade.SellerNick;
                        dyOrder.OrderFrom = dyTrade.TradeFrom;
                        dyOrder.NumIid = DouYinUtil.GetLongValue(order["product_id"]);
                        dyOrder.SkuId = DouYinUtil.GetStringValue(order["sku_id"]);
                        // A SKU id of "0" is stored as null, so an item without a SKU looks the
                        // same as one where the id is missing. An empty outer code is treated the
                        // same way just below.
                        if ("0".Equals(dyOrder.SkuId))
                        {
                            dyOrder.SkuId = null;
                        }
                        dyOrder.Num = DouYinUtil.GetLongValue(order["item_num"]);
                        totalCount += dyOrder.Num;
                        dyOrder.OuterSkuId = DouYinUtil.GetStringValue(order["code"]);
                        if (string.IsNullOrEmpty(dyOrder.OuterSkuId))
                        {
                            dyOrder.OuterSkuId = null;
                        }

                        //解析sku信息
                        string sku = DouYinUtil.GetStringValue(order["spec"]);
                        // spec is JSON text holding an array of {name, value}. It is joined as
                        // "name:value;name:value". For example,
                        // [{"name":"颜色","value":"红"},{"name":"尺码","value":"L"}] gives "颜色:红;尺码:L".
                        // If parsing fails, the error is only logged and SkuPropertiesName stays
                        // unset; the rest of the trade is still built.
                        if (!string.IsNullOrEmpty(sku))
                        {
                            JsonArray skuArray = new JsonArray();
                            try
                            {
                                skuArray.Import(new JsonTextReader(new StringReader(sku)));
                                if (skuArray.Count > 0)
                                {
                                    StringBuilder sbSku = new StringBuilder();
                                    for (var j = 0; j < skuArray.Count; j++)
                                    {
                                        JsonObject skuObject = skuArray.GetObject(j);
                                        if (sbSku.Length > 0)
                                        {
                                            sbSku.Append(";");
                                        }
                                        sbSku.AppendFormat("{0}:{1}", skuObject["name"], skuObject["value"]);
                                    }
                                    dyOrder.SkuPropertiesName = sbSku.ToString();
                                }
                            }
                            catch (Exception ex)
                            {
                                Utility.WriteLine(ex.ToString());
                            }
                        }

                        // Price is origin_amount / 100 as a float, turned into text and parsed
                        // back for the line total. For example, origin_amount 1990 with item_num 2
                        // gives Price "19.9" and itemPrice 39.8.
                        dyOrder.Title = DouYinUtil.GetStringValue(order["product_name"]);
                        //单价
                        dyOrder.Price = (DouYinUtil.GetIntValue(order["origin_amount"]) / 100f).ToString();
                        //商品价格（子订单价格总和）
                        double itemPrice = double.Parse(dyOrder.Price) * dyOrder.Num;
                        // The line amount is the sub-order's pay_amount plus its
                        // platform_cost_amount. The trade's postage is subtracted only from the
                        // sub-order whose id equals the main order id. For example, pay 2500,
                        // platform 0, postage 500 and Oid equal to Tid gives amount 20, and
                        // DiscountFee is itemPrice minus 20.
                        double amount = DouYinUtil.GetIntValue(order["pay_amount"]) / 100d;

                        //平台价格（抖音结算价）
                        double platformAmount = DouYinUtil.GetIntValue(order["platform_cost_amount"]) / 100d;
                        amount += platformAmount;

                        //邮费
                        double postFee = DouYinUtil.GetIntValue(json["post_amount"]) / 100d;
                        if (postFee > 0 && dyOrder.Oid == dyTrade.Tid)
                        {
                            amount -= postFee;
                        }
                        dyOrder.Payment = amount.ToString(); //实付金额
                        dyOrder.TotalFee = dyOrder.Payment;
                        dyOrder.DiscountFee = (itemPrice - amount).ToString();
                        dyOrder.PicPath = DouYinUtil.GetStringValue(order["product_pic"]);
                        tradeStatus = DouYinUtil.GetStringValue(order["main_status"]);
                        dyOrder.Status = DouYinUtil.ParseStatus(tradeStatus);
                        // Any sub-order still waiting to ship, while the trade shows some other
                        // status, marks the trade as partly shipped. Once set, that status stays
                        // for the remaining lines because it no longer equals
                        // WAIT_SELLER_SEND_GOODS.
                        if ("WAIT_SELLER_SEND_GOODS".Equals(dyOrder.Status) && !"WAIT_SELLER_SEND_GOODS".Equals(dyTrade.Status))
                        {
                            //部分已发货
                            dyTrade.Status = "SELLER_CONSIGNED_PART";
                        }

                        // The after-sale status is read as text and mapped by ParseRefundStatusV2.
                        // "0" gives a null RefundStatus and unknown codes give "UNDEFINED".
                        if (order.Contains("after_sale_info"))
                        {
                            JsonObject after_sale_info = order["after_sale_info"] as JsonObject;
                            //有售后
                            if (after_sale_info.Contains("after_sale_status"))
                            {
                                string refundStatus = after_sale_info["after_sale_status"].ToString();
                                dyOrder.RefundStatus = DouYinUtil.ParseRefundStatusV2(refundStatus);
                            }
                        }

                        // Only lines that map to TRADE_CLOSED_BY_TAOBAO (main_status "4") are left
                        // out of the trade total. Lines mapped to TRADE_CLOSED are still counted.
                        if (!"TRADE_CLOSED_BY_TAOBAO".Equals(dyOrder.Status))
                        {
                            //积累交易金额
                            totalAmount += amount;
                        }


                        //是否已有发货时间
                        shipTime = DouYinUtil.GetLongValue(order["ship_time"]);
                        // Here the line's own ship_time is used. ConsignTime on the Order can
                        // therefore differ from the trade-level value.
                        if (shipTime > 0)
                        {
                            dyOrder.ConsignTime = Utility.ParseDateTime(shipTime).ToString("yyyy-MM-dd HH:mm:ss");
                        }



                        // The lookup key is the sub-order id as text, matching the sku_order_id
                        // keys stored above. The company code is turned into a name by
                        // GetLogisticsName.
                        if (dicLogistics.ContainsKey(dyOrder.Oid.ToString()))
                        {
                            dyOrder.LogisticsCompany = GetLogisticsName(dicLogistics[dyOrder.Oid.ToString()][0]);
                            dyOrder.InvoiceNo = dicLogistics[dyOrder.Oid.ToString()][2];
                        }

                        //拆单标签信息
                        if (order.Contains("sku_order_tag_ui"))
                        {
                            // Tags are checked on every line, and freeShippingText keeps the text
                            // of the last sf_free_shipping tag found across all lines.
                            JsonArray tags = order["sku_order_tag_ui"] as JsonArray;
                            for (var j = 0; j < tags.Count; j++)
                            {
                                JsonObject tag = tags.GetObject(j);
                                if ("sf_free_shipping".Equals((String)tag["key"]))
                                {
                                    //包邮
                                    freeShippingText = (String)tag["text"];
                                }
                            }
                        }

                        dyTrade.Orders.Add(dyOrder);
                        // The first sub-order also fills the trade's item id, price, title and
                        // picture. Later lines do not change them.
                        if (dyTrade.Orders.Count == 1)
                        {
                            dyTrade.NumIid = dyOrder.NumIid;
                            dyTrade.Price = dyOrder.Price;
                            dyTrade.Title = dyOrder.Title;
                            dyTrade.PicPath = dyOrder.PicPath;
                        }
                    }
                }

                // PostFee is post_amount / 100 as a float, and DiscountFee parses it back. Example
                // with one line: trade pay 2500, line pay 2500, postage 500, Oid equal to Tid.
                // This gives Payment 25, TotalFee 20, PostFee "5" and DiscountFee 20 - (25 - 5) =
                // 0.
                dyTrade.Num = totalCount;
                dyTrade.PostFee = (DouYinUtil.GetIntValue(json["post_amount"]) / 100f).ToString();
                dyTrade.Payment = payment.ToString();
                dyTrade.TotalFee = totalAmount.ToString();
                dyTrade.DiscountFee = (totalAmount - (payment - double.Parse(dyTrade.PostFee))).ToString();

                //订单标签信息
                if (json.Contains("shop_order_tag_ui"))
                {
                    // Only the first sug_home_deliver tag matters. It sets TradeAttr to a fresh
                    // JSON object, and any value set before is replaced.
                    JsonArray tags = json["shop_order_tag_ui"] as JsonArray;
                    for (var j = 0; j < tags.Count; j++)
                    {
                        JsonObject tag = tags.GetObject(j);
                        string tagKey = DouYinUtil.GetStringValue(tag["key"]);
                        if ("sug_home_deliver".Equals(tagKey))
                        {
                            dyTrade.TradeAttr = "{\"sug_home_deliver\":1}";
                            break;
                        }
                    }
                }
                // The free-shipping text goes in front of the seller memo, separated by ';'. If
                // the memo was null, the result is the text followed by ";".
                if (!string.IsNullOrEmpty(freeShippingText))
                {
                    //订单包邮，写备注
                    dyTrade.SellerMemo = freeShippingText + ";" + dyTrade.SellerMemo;
                }

                //订单发货时限
                if (json.Contains("exp_ship_time"))
                {
                    // The latest shipping time is parsed the same way as pay_time, as a numeric
                    // timestamp or as already formatted text. It is merged into TradeAttr under
                    // last_ship_time. If TradeAttr was not set by the tag loop above, a new
                    // one-key JSON object is written instead.
                    createTime = DouYinUtil.GetStringValue(json["exp_ship_time"]);
                    if (!string.IsNullOrEmpty(createTime) && createTime.Length > 9)
                    {
                        string lastShipTime = null;
                        if (Utility.ParseLong(createTime) > 0)
                        {
                            lastShipTime = Utility.ParseDateTime(long.Parse(createTime)).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else if (createTime.IndexOf("-") > 0 && createTime.IndexOf(":") > 0)
                        {
                            lastShipTime = createTime;
                        }

                        if (!string.IsNullOrEmpty(lastShipTime))
                        {
                            //最晚发货时间
                            if (dyTrade.TradeAttr != null)
                            {
                                dyTrade.TradeAttr = TopUtil.SetTradeAttrValue(dyTrade.TradeAttr, "last_ship_time", lastShipTime).ToString();
                            }
                            else
                            {
                                dyTrade.TradeAttr = "{\"last_ship_time\":\"" + lastShipTime + "\"}";
                            }
                        }

                    }
                }

                return dyTrade;
            }
            catch (Exception ex)
            {
                // Every failure ends here, so a single bad field makes the whole trade come back
                // as null rather than partly filled.
                Utility.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reverses the star scale: 1 becomes 5, 2 becomes 4, 3 stays 3, 4 becomes 2 and 5 becomes
        /// 1. Every other value, including 0 and 6, becomes 0.
        /// </summary>
        public static int GetFlag(long flag)
        {
            /*
             * 0：取消备注
             * 1：灰色
             * 2：红色
             * 3：黄色
             * 4：绿色
             * 5：蓝色
             * 6：紫色
             */
            switch (flag)
            {
                case 1:
                    //灰色
                    return 5;
                case 2:
                    //红色
                    return 4;
                case 3:
                    //黄色
                    return 3;
                case 4:
                    //绿色
                    return 2;
                case 5:
                    //蓝色
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps a numeric main_status text to a status string, and several codes share one result.
        /// "24" alone gives "SUCCESS". An unknown code is returned unchanged, for example "99"
        /// gives "99". A null input falls to default and returns null.
        /// </summary>
        static string ParseStatus(string status)
        {
            string tradeStatus = null;
            switch (status)
            {
                case "0":
                case "1":
                case "103":
                case "105":
                    tradeStatus = "WAIT_BUYER_PAY";
                    break;
                case "2":
                    tradeStatus = "WAIT_SELLER_SEND_GOODS";
                    break;
                case "3":
                    tradeStatus = "WAIT_BUYER_CONFIRM_GOODS";
                    break;
                case "4":
                    tradeStatus = "TRADE_CLOSED_BY_TAOBAO";
                    break;
                case "5":
                case "255":
                    tradeStatus = "TRADE_FINISHED";
                    break;
                case "6":
                case "7":
                case "8":
                case "9":
                case "10":
                case "11":
                case "12":
                case "13":
                case "14":
                case "15":
                case "23":
                case "27":
                case "28":
                case "29":
                    tradeStatus = "WAIT_BUYER_CONFIRM_GOODS";
                    break;
                case "24":
                    tradeStatus = "SUCCESS";
                    break;
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                    tradeStatus = "WAIT_SELLER_SEND_GOODS";
                    break;
                case "22":
                case "39":
                    tradeStatus = "TRADE_FINISHED";
                    break;
                case "21":
                case "32":
                    tradeStatus = "TRADE_CLOSED";
                    break;
                case "25":
                case "26":
                case "30":
                case "31":
                case "33":
                case "34":
                case "35":
                case "36":
                case "37":
                case "38":
                    tradeStatus = "WAIT_SELLER_SEND_GOODS";
                    break;
                case "101":
                    //部分已发货
                    tradeStatus = "SELLER_CONSIGNED_PART";
                    break;
                default:
                    tradeStatus = status;
                    break;
            }
            return tradeStatus;
        }

        /// <summary>
        /// Maps an older set of status codes to refund states. Most codes give WAIT_SELLER_AGREE.
        /// Codes not listed give null.
        /// </summary>
        [Obsolete]
        static string ParseRefundStatus(string status)
        {
            string tradeStatus = null;
            switch (status)
            {
                case "6":
                case "8":
                case "9":
                case "10":
                case "12":
                case "13":
                case "14":
                case "15":
                case "23":
                case "28":
                    tradeStatus = "WAIT_SELLER_AGREE";
                    break;
                case "24":
                    tradeStatus = "WAIT_SELLER_AGREE";
                    break;
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                    tradeStatus = "WAIT_SELLER_AGREE";
                    break;
                case "22":
                    tradeStatus = "SUCCESS";
                    break;
                case "21":
                case "32":
                case "39":
                    tradeStatus = "SUCCESS";
                    break;
                case "25":
                case "30":
                case "31":
                case "34":
                case "35":
                case "36":
                case "37":
                case "38":
                    tradeStatus = "WAIT_SELLER_AGREE";
                    break;
                case "7":
                    tradeStatus = "WAIT_SELLER_CONFIRM_GOODS";
                    break;
                case "11":
                    tradeStatus = "WAIT_BUYER_RETURN_GOODS";
                    break;
                case "26":
                case "27":
                case "29":
                case "33":
                    tradeStatus = "SELLER_REFUSE_BUYER";
                    break;
                default:
                    break;
            }
            return tradeStatus;
        }

        /// <summary>
        /// Maps after_sale_status codes to refund states. "0" explicitly gives null, meaning no
        /// after-sale, while any unlisted code gives "UNDEFINED". A caller can therefore tell "no
        /// refund" apart from "code not recognized". For example, "12" and "53" give SUCCESS, and
        /// "28" and "51" give CLOSED.
        /// </summary>
        static string ParseRefundStatusV2(string status)
        {
            string tradeStatus = null;
            switch (status)
            {
                case "6":
                case "8":
                case "27":
                    tradeStatus = "WAIT_SELLER_AGREE";
                    break;
                case "7":
                case "3":
                    tradeStatus = "WAIT_BUYER_RETURN_GOODS";
                    break;
                case "11":
                    tradeStatus = "WAIT_SELLER_CONFIRM_GOODS";
                    break;
                case "12":
                    tradeStatus = "SUCCESS";
                    break;
                case "13":
                    tradeStatus = "WAIT_SELLER_CONFIRM_GOODS";
                    break;
                case "14":
                    tradeStatus = "WAIT_SELLER_CONFIRM_GOODS";
                    break;
                case "28":
                case "51":
                    tradeStatus = "CLOSED";
                    break;
                case "29":
                    tradeStatus = "SELLER_REFUSE_BUYER";
                    break;
                case "53":
                    tradeStatus = "SUCCESS";
                    break;
                case "0":
                    tradeStatus = null;
                    break;
                default:
                    tradeStatus = "UNDEFINED";
                    break;
            }
            return tradeStatus;
        }


        /// <summary>
        /// Sends one tracking number for the whole order. Returns null on success, or else the API
        /// error message, the text of a caught exception, or an HTTP failure text. This is the only
        /// Post method that also saves the local order status after a successful call.
        /// </summary>
        public static string PostLogisticsAdd(string accessToken, long orderId, string company_code, string logistics_code)
        {
            JsonObject param = new JsonObject();
            param.Put("order_id", orderId.ToString());
            //抖音物流编码
            string dyCode = GetLogisticsDyCode(company_code);
            // The caller's company code is converted by GetLogisticsDyCode before it is sent, so
            // callers pass the program's own code, not the Douyin one.
            param.Put("company_code", dyCode);
            param.Put("logistics_code", logistics_code);

            Evmenia.DranoNo.Windows.Entities.ResponseResult r = DouYinUtil.RequestApi(param, "order.logisticsAdd", accessToken);
            if (r.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonObject = new JsonObject();
                try
                {
                    jsonObject.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError err = DouYinUtil.ParseError(jsonObject);
                    if (err == null)
                    {
                        //置成发货中
                        TBTradeManager.SaveStatus(orderId, "WAIT_BUYER_CONFIRM_GOODS");
                        return null;
                    }
                    else
                    {
                        // Token recovery only happens when the error text contains one of these
                        // two access_token messages. Any other error is returned as it stands.
                        if (err.Message.Contains("access_token不存在") || err.Message.Contains("access_token已过期"))
                        {
                            TaobaoStatus tStatus = AppCache.FindTaobaoStatus(11, accessToken);
                            if (tStatus != null)
                            {
                                if (!string.IsNullOrEmpty(tStatus.RefreshToken))
                                {
                                    // A refresh is tried only when a refresh token exists and the
                                    // current SystemTime is still before RefreshExpires. Otherwise
                                    // the original error message is returned.
                                    if (AppCache.SystemTime.CompareTo(tStatus.RefreshExpires) < 0)
                                    {
                                        //有刷新token，并且未过期
                                        string refreshMsg = null;
                                        DYToken t = DouYinUtil.RefreshToken(tStatus.Nick, tStatus.RefreshToken, out refreshMsg);
                                        if (t != null)
                                        {
                                            tStatus.SessionKey = t.access_token;
                                            // The new session expiry is now plus expires_in
                                            // seconds; for example, 86400 gives one day later.
                                            // RefreshExpires is passed on unchanged.
                                            tStatus.R2Expires = AppCache.SystemTime.AddSeconds(t.expires_in);
                                            tStatus.RefreshToken = t.refresh_token;

                                            //更新session
                                            UpdateDYSessionKey(tStatus.UserId, tStatus.SessionKey, tStatus.RefreshToken, tStatus.R2Expires, tStatus.RefreshExpires);
                                            //重新发货
                                            accessToken = t.access_token;
                                            // Sends the same shipment again with the new token.
                                            // Its result, whether success or error, becomes this
                                            // call's result.
                                            return DouYinUtil.PostLogisticsAdd(accessToken, orderId, company_code, logistics_code);
                                        }
                                    }
                                }
                            }
                        }
                        return err.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return ex.Message;
                }
            }
            else
            {
                // A non-OK HTTP status is reported as a text that starts with "无法访问抖音服务：" followed
                // by the error text for that status.
                return "无法访问抖音服务：" + Utility.ParseError(r.Status).Error;
            }

        }

        /// <summary>
        /// Changes the tracking data already sent for an order, using the same parameters, return
        /// values and token recovery as PostLogisticsAdd. Unlike PostLogisticsAdd, it does not save
        /// a local status on success.
        /// </summary>
        public static string PostLogisticsEdit(string accessToken, long orderId, string company_code, string logistics_code)
        {
            JsonObject param = new JsonObject();
            param.Put("order_id", orderId.ToString());
            //抖音物流编码
            string dyCode = GetLogisticsDyCode(company_code);
            param.Put("company_code", dyCode);
            param.Put("logistics_code", logistics_code);

            Evmenia.DranoNo.Windows.Entities.ResponseResult r = DouYinUtil.RequestApi(param, "order.logisticsEdit", accessToken);
            if (r.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonObject = new JsonObject();
                try
                {
                    jsonObject.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError err = DouYinUtil.ParseError(jsonObject);
                    if (err == null)
                    {
                        return null;
                    }
                    else
                    {
                        if (err.Message.Contains("access_token不存在") || err.Message.Contains("access_token已过期"))
                        {
                            TaobaoStatus tStatus = AppCache.FindTaobaoStatus(11, accessToken);
                            if (tStatus != null)
                            {
                                if (!string.IsNullOrEmpty(tStatus.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(tStatus.RefreshExpires) < 0)
                                    {
                                        //有刷新token，并且未过期
                                        string refreshMsg = null;
                                        DYToken t = DouYinUtil.RefreshToken(tStatus.Nick, tStatus.RefreshToken, out refreshMsg);
                                        if (t != null)
                                        {
                                            tStatus.SessionKey = t.access_token;
                                            tStatus.R2Expires = AppCache.SystemTime.AddSeconds(t.expires_in);
                                            tStatus.RefreshToken = t.refresh_token;

                                            //更新session
                                            UpdateDYSessionKey(tStatus.UserId, tStatus.SessionKey, tStatus.RefreshToken, tStatus.R2Expires, tStatus.RefreshExpires);
                                            //重新发货
                                            accessToken = t.access_token;
                                            return DouYinUtil.PostLogisticsEdit(accessToken, orderId, company_code, logistics_code);
                                        }
                                    }
                                }
                            }
                        }
                        return err.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return ex.Message;
                }
            }
            else
            {
                return "无法访问抖音服务：" + Utility.ParseError(r.Status).Error;
            }

        }

        /// <summary>
        /// Sends one package that covers selected sub-orders with given quantities. subOrderIds has
        /// the form "id:num,id:num". For example, "111:1,222:2" gives two entries: shipped_order_id
        /// "111" with shipped_num 1, and "222" with shipped_num 2.
        /// </summary>
        public static string PostlogisticsAddMultiPack(string accessToken, long orderId, string subOrderIds, string company_code,
        string logistics_code)
        {
            JsonObject param = new JsonObject();
            param.Put("order_id", orderId.ToString());
            // request_id is the MD5 of orderId, subOrderIds, company code and tracking number
            // joined together. The same shipment therefore always sends the same request_id,
            // including the retry after a token refresh.
            param.Put("request_id", Utility.MD5Encode(orderId + subOrderIds + company_code + logistics_code, Encoding.UTF8));

            JsonObject pack = new JsonObject();
            //抖音物流编码
            string dyCode = GetLogisticsDyCode(company_code);
            pack.Put("company_code", dyCode);
            pack.Put("logistics_code", logistics_code);

            //subOrderIds:数量,subOrderIds:数量
            string[] orders = subOrderIds.Split(',');
            JsonArray shipped_order_info = new JsonArray();
            foreach (string od in orders)
            {
                // A piece without ':' or with a non-numeric count throws here, before the request
                // is sent. This happens outside the try block, so the exception reaches the caller
                // instead of being returned as text.
                string[] info = od.Split(':');
                JsonObject shippedOrder = new JsonObject();
                shippedOrder.Put("shipped_num", int.Parse(info[1]));
                shippedOrder.Put("shipped_order_id", info[0]);
                shipped_order_info.Add(shippedOrder);
            }
            pack.Put("shipped_order_info", shipped_order_info);

            JsonArray pack_list = new JsonArray();
            // pack_list always holds exactly one pack, built from the single company code and
            // tracking number passed in.
            pack_list.Add(pack);
            param.Put("pack_list", pack_list);

            Evmenia.DranoNo.Windows.Entities.ResponseResult r = DouYinUtil.RequestApi(param, "order.logisticsAddMultiPack", accessToken);
            if (r.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonObject = new JsonObject();
                try
                {
                    jsonObject.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError err = DouYinUtil.ParseError(jsonObject);
                    if (err == null)
                    {
                        return null;
                    }
                    else
                    {
                        if (err.Message.Contains("access_token不存在") || err.Message.Contains("access_token已过期"))
                        {
                            TaobaoStatus tStatus = AppCache.FindTaobaoStatus(11, accessToken);
                            if (tStatus != null)
                            {
                                if (!string.IsNullOrEmpty(tStatus.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(tStatus.RefreshExpires) < 0)
                                    {
                                        //有刷新token，并且未过期
                                        string refreshMsg = null;
                                        DYToken t = DouYinUtil.RefreshToken(tStatus.Nick, tStatus.RefreshToken, out refreshMsg);
                                        if (t != null)
                                        {
                                            tStatus.SessionKey = t.access_token;
                                            tStatus.R2Expires = AppCache.SystemTime.AddSeconds(t.expires_in);
                                            tStatus.RefreshToken = t.refresh_token;

                                            //更新session
                                            UpdateDYSessionKey(tStatus.UserId, tStatus.SessionKey, tStatus.RefreshToken, tStatus.R2Expires, tStatus.RefreshExpires);
                                            //重新发货
                                            accessToken = t.access_token;
                                            return DouYinUtil.PostlogisticsAddMultiPack(accessToken, orderId, subOrderIds, company_code, logistics_code);
                                        }
                                    }
                                }
                            }
                        }
                        return err.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return ex.Message;
                }
            }
            else
            {
                return "无法访问抖音服务：" + Utility.ParseError(r.Status).Error;
            }
        }

        /// <summary>
        /// Sends the same sub-order quantities as the multi-pack call, but in a different shape.
        /// The order id goes into a one-element order_id_list, and shipped_order_info, company_code
        /// and logistics_code sit at the top level instead of inside a pack.
        /// </summary>
        public static string PostlogisticsAddSinglePack(string accessToken, long orderId, string subOrderIds, string company_code,
        string logistics_code)
        {
            JsonObject param = new JsonObject();
            JsonArray orderList = new JsonArray();
            orderList.Add(orderId.ToString());
            param.Put("order_id_list", orderList);
            // Built the same way as in PostlogisticsAddMultiPack. Identical inputs therefore
            // produce identical request_id values in both methods.
            param.Put("request_id", Utility.MD5Encode(orderId + subOrderIds + company_code + logistics_code, Encoding.UTF8));
            //抖音物流编码
            string dyCode = GetLogisticsDyCode(company_code);
            param.Put("company_code", dyCode);
            param.Put("logistics_code", logistics_code);

            //subOrderIds:数量,subOrderIds:数量
            JsonArray shipped_order_info = new JsonArray();
            string[] orders = subOrderIds.Split(',');
            foreach (string od in orders)
            {
                string[] info = od.Split(':');
                JsonObject shippedOrder = new JsonObject();
                shippedOrder.Put("shipped_num", int.Parse(info[1]));
                shippedOrder.Put("shipped_order_id", info[0]);
                shipped_order_info.Add(shippedOrder);
            }
            param.Put("shipped_order_info", shipped_order_info);

            Evmenia.DranoNo.Windows.Entities.ResponseResult r = DouYinUtil.RequestApi(param, "order.logisticsAddSinglePack", accessToken);
            if (r.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonObject = new JsonObject();
                try
                {
                    jsonObject.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError err = DouYinUtil.ParseError(jsonObject);
                    if (err == null)
                    {
                        return null;
                    }
                    else
                    {
                        if (err.Message.Contains("access_token不存在") || err.Message.Contains("access_token已过期"))
                        {
                            TaobaoStatus tStatus = AppCache.FindTaobaoStatus(11, accessToken);
                            if (tStatus != null)
                            {
                                if (!string.IsNullOrEmpty(tStatus.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(tStatus.RefreshExpires) < 0)
                                    {
                                        //有刷新token，并且未过期
                                        string refreshMsg = null;
                                        DYToken t = DouYinUtil.RefreshToken(tStatus.Nick, tStatus.RefreshToken, out refreshMsg);
                                        if (t != null)
                                        {
                                            tStatus.SessionKey = t.access_token;
                                            tStatus.R2Expires = AppCache.SystemTime.AddSeconds(t.expires_in);
                                            tStatus.RefreshToken = t.refresh_token;

                                            //更新session
                                            UpdateDYSessionKey(tStatus.UserId, tStatus.SessionKey, tStatus.RefreshToken, tStatus.R2Expires, tStatus.RefreshExpires);
                                            //重新发货
                                            accessToken = t.access_token;
                                            // Retries once with the refreshed token and the same
                                            // arguments, so the request_id is unchanged on the
                                            // second call.
                                            return DouYinUtil.PostlogisticsAddSinglePack(accessToken, orderId, subOrderIds, company_code, logistics_code);
                                        }
                                    }
                                }
                            }
                        }
                        return err.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return ex.Message;
                }
            }
            else
            {
                return "无法访问抖音服务：" + Utility.ParseError(r.Status).Error;
            }
        }
    }
}
