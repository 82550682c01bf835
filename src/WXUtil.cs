/*
 * Connects the WeChat channels shop API with the app's Trade, Order, Refund and Item entities.
 * Every call is a JSON POST made by RequestApi, which adds the bound shop's session key as
 * access_token when only a shopid is given. Request wraps it and turns a bad status, an unreadable
 * body or a nonzero errcode into an error string. Order and after-sale pulls first collect ids
 * through RequestIdList, which walks one-day windows and next_key pages, then fetch each id and
 * map it with ParseTrade or ParseRefund. Write calls return null on success or the error text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json;
using Top.Api.Domain;
using Top.Api.Request;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 微信小店（视频号小店）订单、售后、商品接口的交互
    /// </summary>
    class WXUtil
    {
        /// <summary>
        /// The platform host, or the WXApiProxyUrl setting, which then receives the same paths.
        /// </summary>
        public static string API_URL = AppCache.GetSystemSettingValue("WXApiProxyUrl", "https://api.weixin.qq.com");

        /// <summary>
        /// The backend's WeChat authorization page: it starts the third-party platform authorization and shows the code
        /// the user pastes back.
        /// </summary>
        public static string AuthorizationUrl
        {
            // The page is found by swapping do.aspx in the server address for wx/authorize.aspx;
            // an address without do.aspx comes back unchanged.
            get { return Utility.HttpServerAddress.Replace("do.aspx", "wx/authorize.aspx"); }
        }

        /// <summary>
        /// Read by Deliver; a company code with no entry is sent to the platform unchanged as
        /// delivery_id.
        /// </summary>
        private static Dictionary<string, string> logisticsMap = new Dictionary<string, string>();

        static WXUtil()
        {
            // Local company code to the platform's delivery_id where the two differ.
            logisticsMap["JDKD"] = "JD";
            logisticsMap["DBKD"] = "DBL";
            logisticsMap["POSTB"] = "YZPY";
            logisticsMap["LB"] = "JTSD";
        }

        /// <summary>
        /// total is the number of day windows and index the count finished so far: a since 2.5 days
        /// back gives total 3, with calls for 1, 2 and 3.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);

        /// <summary>
        /// Newtonsoft fills these fields from the JSON keys of the same names, so they keep the
        /// platform's snake_case spelling; even the expiry values are held as text.
        /// </summary>
        public class WXToken
        {
            public string shop_id;
            public string shop_name;
            public string authorizer_appid;
            public string access_token;
            public string refresh_token;
            public string expires_in;
            public string refresh_expires_in;

            public static WXToken Parse(string text)
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<WXToken>(text);
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    // Malformed text is logged and gives null instead of an exception.
                    return null;
                }
            }
        }

        /// <summary>
        /// null for a success (errcode absent or 0); a body that is not a JSON object is error "4444".
        /// </summary>
        public static ResponseError ParseError(string text)
        {
            // Checked before parsing, so an empty answer or a body that isn't a JSON object
            // becomes 4444 without reaching the JSON reader.
            if (text == null || !text.Trim().StartsWith("{"))
            {
                return new ResponseError() { Error = "4444", Message = "返回的数据异常" };
            }
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(text)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                // Text that starts like an object but fails to import is reported as 9999.
                return new ResponseError() { Error = "9999", Message = "未知错误" };
            }
            return ParseError(json);
        }

        public static ResponseError ParseError(JsonObject json)
        {
            // errcode is compared as text, so a numeric 0 read as "0" is success; a null json or a
            // missing errcode is success too.
            string code = json == null ? null : GetString(json["errcode"]);
            if (code == null || "0".Equals(code))
            {
                return null;
            }
            // When errmsg is absent, the message falls back to the code itself.
            return new ResponseError() { Error = code, Message = GetString(json["errmsg"]) ?? ("错误代码" + code) };
        }

        /// <summary>
        /// Posts json to API_URL + path with the query parameters. A "shopid" without "access_token" gets the bound
        /// shop's session key as access_token. A body holding a JSON object counts as OK whatever the HTTP status.
        /// </summary>
        public static ResponseResult RequestApi(string path, NameValueCollection query, JsonObject json)
        {
            // An explicit access_token is left as it is, and only a shopid triggers the lookup. A
            // shopid with no bound WX shop sends the request without a token. The caller's
            // collection is changed in place and gains the access_token entry.
            if (query["access_token"] == null && query["shopid"] != null)
            {
                TaobaoStatus shop = FindShop(query["shopid"]);
                if (shop != null)
                {
                    query["access_token"] = shop.SessionKey;
                }
            }
            StringBuilder url = new StringBuilder(API_URL + path);
            // Every entry, shopid included, goes into the query string; values are URL-encoded and
            // keys are used as given.
            for (int i = 0; i < query.Count; i++)
            {
                url.Append(i == 0 ? "?" : "&").Append(query.GetKey(i)).Append("=").Append(HttpUtility.UrlEncode(query[i]));
            }
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            // The body is the JSON text of json, so json must not be null.
            result.Text = wc.Post(url.ToString(), Encoding.UTF8.GetBytes(json.ToString()), "application/json");
            result.Status = wc.StatusCode;
            // A body that is a JSON object counts as OK even with an error HTTP status, so
            // platform errors reported that way still reach ParseError. Any other body keeps the
            // real status.
            if (!string.IsNullOrEmpty(result.Text) && result.Text.Trim().StartsWith("{"))
            {
                result.Status = HttpStatusCode.OK;
            }
            return result;
        }

        /// <summary>
        /// Calls the API for the shop with this UserId; the answer's JSON, or null with error set.
        /// </summary>
        private static JsonObject Request(string userId, string path, JsonObject json, out string error)
        {
            NameValueCollection query = new NameValueCollection();
            query.Add("shopid", userId);
            ResponseResult result = RequestApi(path, query, json);
            // A non-OK status becomes the message Utility.ParseError gives for it.
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(result.Status).Message;
                return null;
            }
            JsonObject answer = new JsonObject();
            try
            {
                answer.Import(new JsonTextReader(new StringReader(result.Text)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                error = "返回的数据异常";
                return null;
            }
            // Callers only get the answer when errcode is absent or 0; any other code is logged
            // with the path, and its message is returned.
            ResponseError er = ParseError(answer);
            if (er != null)
            {
                Utility.WriteLine("WX {0} error:{1},{2}", path, er.Error, er.Message);
                error = er.Message;
                return null;
            }
            error = null;
            return answer;
        }

        /// <summary>
        /// Only shops whose nick starts with "WX:" are searched, UserId is compared as text, and
        /// the first match wins; no match gives null.
        /// </summary>
        private static TaobaoStatus FindShop(string userId)
        {
            foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
            {
                if (ts.Nick.StartsWith("WX:") && ts.UserId.ToString().Equals(userId))
                {
                    return ts;
                }
            }
            return null;
        }

        /// <summary>
        /// true when the key is accepted, false when the platform rejects it as invalid or expired, null when unknown.
        /// </summary>
        public static bool? TestSessionKey(string nick, string session)
        {
            TaobaoStatus shop = AppCache.FindTaobaoStatus(nick);
            NameValueCollection query = new NameValueCollection();
            // An unknown nick sends an empty shopid. Since access_token is set explicitly,
            // RequestApi does no shop lookup either way.
            query.Add("shopid", shop == null ? string.Empty : shop.UserId.ToString());
            query.Add("access_token", session);
            long now = Utility.ParseTimeStamp(AppCache.SystemTime) / 1000;
            JsonObject json = new JsonObject();
            // Asks for at most one order changed in the last 60 seconds; only the errcode of the
            // answer matters, not the list.
            json.Put("update_time_range", TimeRange(now - 60, now));
            json.Put("page_size", 1);
            ResponseResult result = RequestApi("/channels/ec/order/list/get", query, json);
            // A failed call without a JSON body can't tell a bad key from a network fault.
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                return null;
            }
            ResponseError error = ParseError(result.Text);
            if (error == null)
            {
                return true;
            }
            // Only these three codes count as a rejected key; any other error leaves the answer
            // unknown.
            if ("40001".Equals(error.Error) || "40014".Equals(error.Error) || "42001".Equals(error.Error))
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Trades changed since the given time, one day per request window; the list holds what was read before an error.
        /// </summary>
        public static List<Trade> RequestTrades(string nick, string userId, DateTime since, ReportRequestTradeProgress reportProgress, out string error)
        {
            List<Trade> trades = new List<Trade>();
            List<string> ids = RequestIdList(userId, "/channels/ec/order/list/get", "update_time_range", "order_id_list", since, reportProgress, out error);
            // Saved because each RequestTrade call below overwrites error. The list error is what
            // is returned when every detail fetch succeeds, even if paging stopped early.
            string listError = error;
            foreach (string orderId in ids)
            {
                Trade trade = RequestTrade(nick, userId, orderId, true, out error);
                if (trade == null)
                {
                    // A failed detail fetch stops at once: the trades read so far come back with
                    // that fetch's error, and the remaining ids are skipped.
                    return trades;
                }
                trades.Add(trade);
            }
            error = listError;
            return trades;
        }

        public static List<Refund> RequestRefundList(string nick, string userId, DateTime since, ReportRequestTradeProgress reportProgress, out string error)
        {
            List<Refund> refunds = new List<Refund>();
            // A null timeRange makes RequestIdList send begin_update_time and end_update_time
            // instead of a range object, and no page_size.
            List<string> ids = RequestIdList(userId, "/channels/ec/aftersale/getaftersalelist", null, "after_sale_order_id_list", since, reportProgress, out error);
            string listError = error;
            foreach (string id in ids)
            {
                JsonObject json = new JsonObject();
                json.Put("after_sale_order_id", id);
                JsonObject answer = Request(userId, "/channels/ec/aftersale/getaftersaleorder", json, out error);
                if (answer == null)
                {
                    return refunds;
                }
                refunds.Add(ParseRefund(nick, answer["after_sale_order"] as JsonObject));
            }
            error = listError;
            return refunds;
        }

        /// <summary>
        /// Pages the ids of one list API through day windows from since to now; timeRange names the range object, or
        /// null for the after-sale list's begin_update_time/end_update_time.
        /// </summary>
        private static List<string> RequestIdList(string userId, string path, string timeRange, string listName, DateTime since, ReportRequestTradeProgress reportProgress, out string error)
        {
            error = null;
            List<string> ids = new List<string>();
            // The stamps are divided by 1000 to get the second values that the time fields carry.
            long start = Utility.ParseTimeStamp(since) / 1000;
            long now = Utility.ParseTimeStamp(AppCache.SystemTime) / 1000;
            // One window per started day. Since 3 days and 2 hours back gives 266400 seconds, and
            // 266400 / 86400 = 3, so there are 4 windows, the last covering the final 2 hours. An
            // exact multiple of a day adds a final window from now to now.
            int total = (int)((now - start) / 86400) + 1;
            // An error ends the current window's paging and then the whole walk. Progress is still
            // reported for that window, and the ids collected so far are returned.
            for (int index = 0; index < total && error == null; index++)
            {
                long from = start + index * 86400L;
                // Adjacent windows share their boundary second, so an item updated at that moment
                // can be listed twice; the Contains check below keeps each id once.
                long to = Math.Min(from + 86400, now);
                string nextKey = null;
                do
                {
                    JsonObject json = new JsonObject();
                    if (timeRange != null)
                    {
                        json.Put(timeRange, TimeRange(from, to));
                        // page_size is sent only to the APIs that take a range object.
                        json.Put("page_size", 100);
                    }
                    else
                    {
                        json.Put("begin_update_time", from);
                        json.Put("end_update_time", to);
                    }
                    if (nextKey != null)
                    {
                        // The next_key from the previous page continues within the same window.
                        json.Put("next_key", nextKey);
                    }
                    JsonObject answer = Request(userId, path, json, out error);
                    if (answer == null)
                    {
                        break;
                    }
                    // A missing list counts as an empty page.
                    JsonArray list = answer[listName] as JsonArray;
                    for (int i = 0; list != null && i < list.Count; i++)
                    {
                        if (!ids.Contains(list.GetString(i)))
                        {
                            ids.Add(list.GetString(i));
                        }
                    }
                    // Another page is requested only when has_more is "true" in any letter case
                    // and next_key is not empty; otherwise the window is done.
                    nextKey = "true".Equals(GetString(answer["has_more"]), StringComparison.OrdinalIgnoreCase) ? GetString(answer["next_key"]) : null;
                } while (nextKey != null);
                if (reportProgress != null)
                {
                    reportProgress(total, index + 1);
                }
            }
            return ids;
        }

        private static JsonObject TimeRange(long from, long to)
        {
            JsonObject range = new JsonObject();
            // Both bounds are seconds since 1970.
            range.Put("start_time", from);
            range.Put("end_time", to);
            return range;
        }

        /// <summary>
        /// encodeSensitiveInfo asks the platform for the masked receiver (decoded later by DecryptTrades).
        /// </summary>
        public static Trade RequestTrade(string nick, string userId, string tid, bool encodeSensitiveInfo, out string error)
        {
            JsonObject json = new JsonObject();
            json.Put("order_id", tid);
            json.Put("encode_sensitive_info", encodeSensitiveInfo);
            JsonObject answer = Request(userId, "/channels/ec/order/get", json, out error);
            if (answer == null)
            {
                return null;
            }
            // Parsing problems, such as a missing order_detail or a non-numeric order_id, become
            // an error text instead of an exception for the caller.
            try
            {
                return ParseTrade(nick, answer["order"] as JsonObject);
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                error = "订单解析失败：" + ex.Message;
                return null;
            }
        }

        private static Trade ParseTrade(string nick, JsonObject json)
        {
            // order_detail is required: without it the lookups below throw, which RequestTrade
            // catches. The other sections may be missing.
            JsonObject detail = json["order_detail"] as JsonObject;
            // A missing section is replaced by an empty object, so its lookups give null instead
            // of throwing.
            JsonObject price = detail["price_info"] as JsonObject ?? new JsonObject();
            JsonObject pay = detail["pay_info"] as JsonObject ?? new JsonObject();
            JsonObject ext = detail["ext_info"] as JsonObject ?? new JsonObject();
            JsonObject delivery = detail["delivery_info"] as JsonObject ?? new JsonObject();
            Trade trade = new Trade();
            trade.TradeFrom = "WX";
            trade.SellerNick = nick;
            trade.Type = "fixed";
            trade.ShippingType = "express";
            // long.Parse throws when order_id is missing or not a number.
            trade.Tid = long.Parse(GetString(json["order_id"]));
            trade.BuyerNick = GetString(json["openid"]);
            trade.Created = FormatTime(json["create_time"]);
            trade.Modified = FormatTime(json["update_time"]);
            trade.PayTime = FormatTime(pay["pay_time"]);
            trade.ConsignTime = FormatTime(delivery["ship_done_time"]);
            trade.BuyerMessage = GetString(ext["customer_notes"]);
            trade.SellerMemo = GetString(ext["merchant_notes"]);
            trade.Status = ParseOrderStatus(GetLong(json["status"]));
            trade.Oaid = GetString(delivery["ewaybill_order_code"]);
            JsonObject address = delivery["address_info"] as JsonObject;
            if (address != null)
            {
                SetReceiver(trade, address);
            }
            trade.PostFee = Yuan(price["freight"]);
            // TotalFee is goods plus freight: product_price 9900 and freight 1000 give 10900 fen,
            // shown as "109".
            trade.TotalFee = Yuan(GetLong(price["product_price"]) + GetLong(price["freight"]));
            trade.Payment = Yuan(price["order_price"]);
            trade.DiscountFee = Yuan(price["discounted_price"]);

            // Products already in a package are waiting for the buyer; the rest of a partly shipped trade waits for sending.
            Dictionary<string, JsonObject> packages = new Dictionary<string, JsonObject>();
            JsonArray packageList = delivery["delivery_product_info"] as JsonArray;
            for (int i = 0; packageList != null && i < packageList.Count; i++)
            {
                JsonArray products = packageList.GetObject(i)["product_infos"] as JsonArray;
                for (int j = 0; products != null && j < products.Count; j++)
                {
                    // Keyed by sku_id; a sku listed in two packages keeps the later package.
                    packages[GetString(products.GetObject(j)["sku_id"])] = packageList.GetObject(i);
                }
            }
            trade.Orders = new List<Order>();
            JsonArray items = detail["product_infos"] as JsonArray;
            for (int i = 0; items != null && i < items.Count; i++)
            {
                JsonObject one = items.GetObject(i);
                Order order = new Order();
                order.Tid = trade.Tid;
                order.SellerNick = trade.SellerNick;
                order.OrderFrom = trade.TradeFrom;
                order.NumIid = GetLong(one["product_id"]);
                order.SkuId = GetString(one["sku_id"]);
                // The same hash that ParseRefund uses, so a refund of this sku finds this order
                // line.
                order.Oid = OrderOid(trade.Tid, order.SkuId);
                order.Title = GetString(one["title"]);
                order.PicPath = GetString(one["thumb_img"]);
                order.OuterSkuId = GetString(one["sku_code"]);
                order.OuterIid = GetString(one["out_product_id"]);
                order.Num = GetLong(one["sku_cnt"]);
                order.Price = Yuan(one["sale_price"]);
                // The line total is unit price times count: sale_price 1990 and sku_cnt 3 give
                // 5970 fen, shown as "59.7".
                order.TotalFee = Yuan(GetLong(one["sale_price"]) * order.Num);
                order.Payment = Yuan(one["real_price"]);
                order.SkuPropertiesName = ParseSkuAttrs(one["sku_attrs"] as JsonArray, ";");
                JsonObject package;
                order.Status = trade.Status;
                // A null sku id is looked up as the empty string, because a dictionary key can't
                // be null.
                if (packages.TryGetValue(order.SkuId ?? string.Empty, out package))
                {
                    order.LogisticsCompany = GetString(package["delivery_name"]);
                    order.InvoiceNo = GetString(package["waybill_id"]);
                    order.ConsignTime = FormatTime(package["delivery_time"]);
                    if ("SELLER_CONSIGNED_PART".Equals(trade.Status))
                    {
                        order.Status = "WAIT_BUYER_CONFIRM_GOODS";
                    }
                }
                else if ("SELLER_CONSIGNED_PART".Equals(trade.Status))
                {
                    order.Status = "WAIT_SELLER_SEND_GOODS";
                }
                // If all units have finished after-sale, the status is SUCCESS; if any unit is
                // still in after-sale, it is WAIT_SELLER_AGREE. For example, Num 2 with 2 finished
                // gives SUCCESS, and 1 finished plus 1 ongoing gives WAIT_SELLER_AGREE. A line
                // with Num 0 never counts as SUCCESS.
                if (GetLong(one["finish_aftersale_sku_cnt"]) >= order.Num && order.Num > 0)
                {
                    order.RefundStatus = "SUCCESS";
                }
                else if (GetLong(one["on_aftersale_sku_cnt"]) > 0)
                {
                    order.RefundStatus = "WAIT_SELLER_AGREE";
                }
                trade.Num += order.Num;
                trade.Orders.Add(order);
                // The first line supplies the trade's headline product, title, price and picture.
                if (trade.Orders.Count == 1)
                {
                    trade.NumIid = order.NumIid;
                    trade.Title = order.Title;
                    trade.Price = order.Price;
                    trade.PicPath = order.PicPath;
                }
            }
            return trade;
        }

        private static void SetReceiver(Trade trade, JsonObject address)
        {
            trade.ReceiverName = GetString(address["user_name"]);
            trade.ReceiverMobile = GetString(address["tel_number"]);
            trade.ReceiverZip = GetString(address["postal_code"]);
            trade.ReceiverState = GetString(address["province_name"]);
            trade.ReceiverCity = GetString(address["city_name"]);
            trade.ReceiverDistrict = GetString(address["county_name"]);
            // detail_info and house_number are joined with no separator; a missing part adds
            // nothing, so the address is never null.
            trade.ReceiverAddress = GetString(address["detail_info"]) + GetString(address["house_number"]);
        }

        /// <summary>
        /// 10 待付款, 20 待发货, 21 部分发货, 30 待收货, 100 完成, 200 售后后取消, 250 未付款取消.
        /// </summary>
        private static string ParseOrderStatus(long status)
        {
            // An unknown code stays visible as "Undefined:" followed by the number.
            switch (status)
            {
                case 10:
                    return "WAIT_BUYER_PAY";
                case 20:
                    return "WAIT_SELLER_SEND_GOODS";
                case 21:
                    return "SELLER_CONSIGNED_PART";
                case 30:
                    return "WAIT_BUYER_CONFIRM_GOODS";
                case 100:
                    return "TRADE_FINISHED";
                case 200:
                    return "TRADE_CLOSED";
                case 250:
                    return "TRADE_CLOSED_BY_TAOBAO";
                default:
                    return "Undefined:" + status;
            }
        }

        /// <summary>
        /// The platform has no id per order line: one is made from the order id and sku id, so a refund of that sku
        /// finds the same Oid.
        /// </summary>
        private static long OrderOid(long tid, string skuId)
        {
            using (MD5 md5 = MD5.Create())
            {
                // The key text is "tid:sku", e.g. "123:456", or "123:" with no sku. The first 8
                // hash bytes become a long in machine byte order, and the mask clears the sign
                // bit, so the Oid is never negative.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(tid + ":" + skuId));
                return BitConverter.ToInt64(hash, 0) & long.MaxValue;
            }
        }

        private static Refund ParseRefund(string nick, JsonObject json)
        {
            Refund refund = new Refund();
            refund.SellerNick = nick;
            refund.RefundId = GetLong(json["after_sale_order_id"]);
            refund.Tid = GetLong(json["order_id"]);
            refund.BuyerNick = GetString(json["openid"]);
            refund.Status = ParseRefundStatus(GetString(json["status"]));
            // Only after-sales of type RETURN involve returned goods.
            refund.HasGoodReturn = "RETURN".Equals(GetString(json["type"]));
            refund.Created = FormatTime(json["create_time"]);
            refund.Modified = FormatTime(json["update_time"]);
            // The readable reason text is preferred, with the reason field as the fallback.
            refund.Reason = GetString(json["reason_text"]) ?? GetString(json["reason"]);
            refund.ShippingType = "express";
            JsonObject details = json["details"] as JsonObject;
            if (details != null)
            {
                refund.Desc = GetString(details["desc"]);
            }
            JsonObject refundInfo = json["refund_info"] as JsonObject;
            if (refundInfo != null)
            {
                refund.RefundFee = Yuan(refundInfo["amount"]);
            }
            JsonObject product = json["product_info"] as JsonObject;
            if (product != null)
            {
                refund.NumIid = GetLong(product["product_id"]);
                refund.Sku = GetString(product["sku_id"]);
                refund.Num = GetLong(product["count"]);
                // Computed as in ParseTrade, so the refund points at the same order line; without
                // product_info the Oid stays unset.
                refund.Oid = OrderOid(refund.Tid, refund.Sku);
            }
            JsonObject returnInfo = json["return_info"] as JsonObject;
            if (returnInfo != null)
            {
                refund.Sid = GetString(returnInfo["waybill_id"]);
                refund.CompanyName = GetString(returnInfo["delivery_name"]);
            }
            return refund;
        }

        private static string ParseRefundStatus(string status)
        {
            switch (status)
            {
                case "MERCHANT_PROCESSING":
                    return "WAIT_SELLER_AGREE";
                case "MERCHANT_REJECT_REFUND":
                case "MERCHANT_REJECT_RETURN":
                    return "SELLER_REFUSE_BUYER";
                case "USER_WAIT_RETURN":
                    return "WAIT_BUYER_RETURN_GOODS";
                case "MERCHANT_WAIT_RECEIPT":
                    return "WAIT_SELLER_CONFIRM_GOODS";
                case "USER_WAIT_CONFIRM":
                case "USER_WAIT_CONFIRM_UPDATE":
                case "USER_WAIT_HANDLE_MERCHANT_AFTER_SALE":
                    return "WAIT_BUYER_PROCESS";
                case "MERCHANT_REFUND_SUCCESS":
                case "MERCHANT_RETURN_SUCCESS":
                    return "SUCCESS";
                case "USER_CANCELD":
                case "RETURN_CLOSED":
                    return "CLOSED";
                default:
                    // Any unlisted or missing status falls back to WAIT_PLATFORM_PROCESS.
                    return "WAIT_PLATFORM_PROCESS";
            }
        }

        /// <summary>
        /// Fills in the clear receiver of WX trades whose mobile is still masked.
        /// </summary>
        internal static void DecryptTrades(ref List<Trade> trades)
        {
            foreach (Trade trade in trades)
            {
                // Only WX trades whose mobile still contains '*' are decoded. The trades are
                // changed in place; the list itself is not replaced.
                if (!trade.SellerNick.StartsWith("WX:") || trade.ReceiverMobile == null || !trade.ReceiverMobile.Contains("*"))
                {
                    continue;
                }
                TaobaoStatus shop = AppCache.FindTaobaoStatus(trade.SellerNick);
                if (shop == null)
                {
                    continue;
                }
                string error;
                JsonObject json = new JsonObject();
                json.Put("order_id", trade.Tid.ToString());
                // A failed decode, or an answer without address_info, leaves the trade masked, and
                // the error is not reported.
                JsonObject answer = Request(shop.UserId.ToString(), "/channels/ec/order/sensitiveinfo/decode", json, out error);
                if (answer != null && answer["address_info"] is JsonObject)
                {
                    SetReceiver(trade, answer["address_info"] as JsonObject);
                }
            }
        }

        /// <summary>
        /// subTids holds "product id\tsku id\tcount" entries joined by commas. null on success, otherwise the error.
        /// </summary>
        public static string PostDeliver(string nick, string tid, string subTids, string company, string outSid)
        {
            return Deliver(nick, "/channels/ec/order/delivery/send", tid, subTids, company, outSid);
        }

        /// <summary>
        /// Same body as PostDeliver, sent to the delivery info update path instead.
        /// </summary>
        public static string ModifyDeliverInfo(string nick, string tid, string items, string company, string waybill)
        {
            return Deliver(nick, "/channels/ec/order/deliveryinfo/update", tid, items, company, waybill);
        }

        private static string Deliver(string nick, string path, string tid, string subTids, string company, string outSid)
        {
            TaobaoStatus shop = AppCache.FindTaobaoStatus(nick);
            if (shop == null)
            {
                return "店铺未绑定，请重新绑定";
            }
            JsonObject package = new JsonObject();
            // The company code is mapped through logisticsMap, so "JDKD" goes out as "JD" and an
            // unmapped code as itself; deliver_type is always 1.
            string deliveryId;
            package.Put("delivery_id", logisticsMap.TryGetValue(company, out deliveryId) ? deliveryId : company);
            package.Put("waybill_id", outSid);
            package.Put("deliver_type", 1);
            JsonArray products = new JsonArray();
            // An entry "1001\t2002\t3" gives product 1001, sku 2002 and count 3. An entry without
            // exactly three tab-separated parts is skipped, and a null subTids gives no entries.
            foreach (string entry in (subTids ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split('\t');
                if (parts.Length == 3)
                {
                    JsonObject product = new JsonObject();
                    product.Put("product_id", parts[0]);
                    product.Put("sku_id", parts[1]);
                    product.Put("product_cnt", Utility.ParseLong(parts[2]));
                    products.Add(product);
                }
            }
            // With no usable entries, the package carries no product_infos at all.
            if (products.Count > 0)
            {
                package.Put("product_infos", products);
            }
            // The delivery list always holds just this one package.
            JsonArray deliveryList = new JsonArray();
            deliveryList.Add(package);
            JsonObject json = new JsonObject();
            json.Put("order_id", tid);
            json.Put("delivery_list", deliveryList);
            string error;
            // The answer is discarded; only error matters, with null meaning success.
            Request(shop.UserId.ToString(), path, json, out error);
            return error;
        }

        /// <summary>
        /// Takes the shop's UserId directly, so there is no bound-shop check as in Deliver.
        /// </summary>
        public static string UpdateMerchantNote(string userId, string tid, string memo)
        {
            JsonObject json = new JsonObject();
            json.Put("order_id", tid);
            json.Put("merchant_notes", memo);
            string error;
            Request(userId, "/channels/ec/order/merchantnotes/update", json, out error);
            return error;
        }

        public static string UpdateAddress(string nick, TradeShippingaddressUpdateRequest req)
        {
            TaobaoStatus shop = AppCache.FindTaobaoStatus(nick);
            if (shop == null)
            {
                return "店铺未绑定，请重新绑定";
            }
            JsonObject address = new JsonObject();
            address.Put("user_name", req.ReceiverName);
            address.Put("postal_code", req.ReceiverZip);
            address.Put("province_name", req.ReceiverState);
            address.Put("city_name", req.ReceiverCity);
            address.Put("county_name", req.ReceiverDistrict);
            address.Put("detail_info", req.ReceiverAddress);
            // The mobile is sent when set, otherwise the phone.
            address.Put("tel_number", string.IsNullOrEmpty(req.ReceiverMobile) ? req.ReceiverPhone : req.ReceiverMobile);
            JsonObject json = new JsonObject();
            // req.Tid must hold a value, or .Value throws.
            json.Put("order_id", req.Tid.Value.ToString());
            json.Put("user_address", address);
            string error;
            Request(shop.UserId.ToString(), "/channels/ec/order/address/update", json, out error);
            return error;
        }

        /// <summary>
        /// The product as it is online, with one Sku per platform sku (PropertiesName is a JSON object of its attributes).
        /// </summary>
        public static Item RequestProduct(string shopId, string productId, out string error)
        {
            JsonObject json = new JsonObject();
            json.Put("product_id", productId);
            json.Put("data_type", 1);
            JsonObject answer = Request(shopId, "/channels/ec/product/get", json, out error);
            // An OK answer without a product field also gives null, with error left null; a failed
            // call gives null with the error set.
            JsonObject product = answer == null ? null : answer["product"] as JsonObject;
            if (product == null)
            {
                return null;
            }
            Item item = new Item();
            item.NumIid = GetLong(product["product_id"]);
            item.Title = GetString(product["title"]);
            item.OuterId = GetString(product["spu_code"]);
            JsonArray images = product["head_imgs"] as JsonArray;
            if (images != null && images.Count > 0)
            {
                // The first head image becomes the picture.
                item.PicUrl = images.GetString(0);
            }
            item.Price = Yuan(product["min_price"]);
            item.Skus = new List<Sku>();
            JsonArray skus = product["skus"] as JsonArray;
            for (int i = 0; skus != null && i < skus.Count; i++)
            {
                JsonObject one = skus.GetObject(i);
                Sku sku = new Sku();
                sku.NumIid = item.NumIid;
                sku.SkuId = GetLong(one["sku_id"]);
                sku.OuterId = GetString(one["sku_code"]);
                sku.Price = Yuan(one["sale_price"]);
                sku.Quantity = GetLong(one["stock_num"]);
                sku.PropertiesName = ParseSkuAttrs(one["sku_attrs"] as JsonArray, null);
                // The item count is the sum of all sku stock.
                item.Num += sku.Quantity;
                item.Skus.Add(sku);
            }
            return item;
        }

        /// <summary>
        /// The service the shop subscribed to, read from the platform's service orders for this app id: the latest
        /// expire_time, or null with desc set when there is none or the call fails.
        /// </summary>
        public static DateTime? RequestExpiryDate(string appId, out string desc)
        {
            NameValueCollection query = new NameValueCollection();
            // The query has an appid but no shopid, so RequestApi adds no access_token. Only the
            // first page of up to 100 orders is read.
            query.Add("appid", appId);
            JsonObject json = new JsonObject();
            json.Put("page", 1);
            json.Put("page_size", 100);
            ResponseResult result = RequestApi("/product/service/get_order_list", query, json);
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                desc = Utility.ParseError(result.Status).Message;
                return null;
            }
            ResponseError error = ParseError(result.Text);
            if (error != null)
            {
                desc = error.Message;
                return null;
            }
            JsonObject answer = new JsonObject();
            // Not guarded by try: ParseError above already imported the same text, and a failed
            // import there returns 9999 before this line.
            answer.Import(new JsonTextReader(new StringReader(result.Text)));
            long expireTime = 0;
            JsonArray orders = answer["service_order_list"] as JsonArray;
            for (int i = 0; orders != null && i < orders.Count; i++)
            {
                // The latest expire_time over all orders wins: orders expiring at 100 and 200 give
                // 200.
                expireTime = Math.Max(expireTime, GetLong(orders.GetObject(i)["expire_time"]));
            }
            // No orders, or none with a positive expire_time, is reported as 未订购.
            if (expireTime <= 0)
            {
                desc = "未订购";
                return null;
            }
            desc = null;
            return Utility.ParseDateTime(expireTime);
        }

        /// <summary>
        /// [{attr_key, attr_value}] as "key:value" joined by separator, or as a JSON object when separator is null.
        /// </summary>
        private static string ParseSkuAttrs(JsonArray attrs, string separator)
        {
            // A null or empty list gives null.
            if (attrs == null || attrs.Count == 0)
            {
                return null;
            }
            JsonObject json = new JsonObject();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < attrs.Count; i++)
            {
                JsonObject attr = attrs.GetObject(i);
                json.Put(GetString(attr["attr_key"]), GetString(attr["attr_value"]));
                // Both forms are built every time. [{颜色,红},{尺码,L}] with ";" gives "颜色:红;尺码:L", and
                // with a null separator it gives the JSON object of those pairs.
                sb.Append(i > 0 ? separator : string.Empty).Append(GetString(attr["attr_key"])).Append(":").Append(GetString(attr["attr_value"]));
            }
            return separator == null ? json.ToString() : sb.ToString();
        }

        private static string GetString(object val)
        {
            string text = val == null ? null : val.ToString();
            // Empty text counts as null, so an empty field reads like a missing one.
            return string.IsNullOrEmpty(text) ? null : text;
        }

        private static long GetLong(object val)
        {
            return Utility.ParseLong(GetString(val));
        }

        /// <summary>
        /// Amounts come in fen: 1990 gives "19.9".
        /// </summary>
        private static string Yuan(object fen)
        {
            // The format drops trailing zeros: 1990 gives "19.9", 2000 gives "20" and 5 gives
            // "0.05".
            return (GetLong(fen) / 100m).ToString("0.##");
        }

        private static string Yuan(long fen)
        {
            // Used where fen are summed or multiplied before converting.
            return (fen / 100m).ToString("0.##");
        }

        /// <summary>
        /// Seconds since 1970 as "yyyy-MM-dd HH:mm:ss"; null for none.
        /// </summary>
        private static string FormatTime(object seconds)
        {
            long value = GetLong(seconds);
            // Zero or a negative value gives null instead of a time.
            return value > 0 ? Utility.ParseDateTime(value).ToString("yyyy-MM-dd HH:mm:ss") : null;
        }
    }
}
