/*
 * Client for a seller order API: it signs query parameters, calls endpoints over HTTP, and maps
 * the JSON replies onto the application's Trade and Order entities. Each call builds a
 * NameValueCollection with app_key and access_token, then adds a sign that SignRequest computes
 * over the parameters gathered so far. The request then goes either through RequestApi, which
 * wraps GetHtml and turns WebExceptions into a synthetic JSON error body, or directly through
 * MyWebClient. ParseTbTrade is shared by the list and single-order requests, and ParseError reads
 * the error bodies. The endpoint and redirect address can be replaced from system settings when
 * the class is first used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Cache;
using System.Net.Security;
using System.Web;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;
using Jayrock.Json;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Static-only helper; its state lives in static fields set by initializers and the static
    /// constructor.
    /// </summary>
    class Zhe800Util
    {
        public const string CLIENT_ID = "YWVhN2NjNWYtNmU2";
        public static string API_URL = "https://openapi.zhe800.com";
        public static string CLIENT_SECRET = Properties.Resources.ZHE800_CLIENT_SECRET;
        public static string REDIRECT_URL = "http://www.oauth-callback.example/zhe800/";

        /// <summary>
        /// Progress callback for trade downloads. total is the total_num from the first page that
        /// reported it, or -1 while unknown, and index is how many distinct trades have been
        /// collected so far.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);

        /// <summary>
        /// Maps a courier's display name to the code used with the API. Names without a known code
        /// map to themselves, so they pass through unchanged. The map is read forward by
        /// GetLogisticsCode and searched in reverse by GetLogisticsName.
        /// </summary>
        private static Dictionary<string, string> logisticsMap = new Dictionary<string, string>()
        {
            {"顺丰速运", "SF"}, {"圆通速递", "YTO"}, {"中通快递", "ZTO"}, {"申通快递", "STO"}, {"百世汇通", "HTKY"}, {"韵达快运", "YUNDA"}, {"宅急送", "ZJS"},
            {"联邦快递", "FEDEX"}, {"EMS", "EMS"}, {"邮政电商标快", "EYB"}, {"全峰快递", "QFKD"}, {"优速快递", "UC"}, {"快捷快递", "FAST"}, {"德邦快递", "DBKD"},
            {"德邦物流", "DBL"}, {"邮政平邮", "POST"}, {"国通快递", "GTO"}, {"天天快递", "TTKDEX"}, {"佳吉物流", "CNEX"}, {"中铁快运", "CRE"}, {"天地华宇", "HOAU"},
            {"邮政国内小包", "POSTB"}, {"安能物流", "2608021499_235"}, {"平安达腾飞", "平安达腾飞"}, {"远成物流", "远成物流"}, {"邮政EMS速递", "邮政EMS速递"}, {"中邮物流", "中邮物流"}, {"中铁物流", "中铁物流"}, {"路路通物流", "路路通物流"},
            {"联合德通", "联合德通"}, {"欧姆讯物流", "欧姆讯物流"}, {"航丰物流", "航丰物流"}, {"腾达物流", "腾达物流"}, {"宏驰物流", "宏驰物流"}, {"呈龙物流", "呈龙物流"}, {"龙佳物流", "龙佳物流"}, {"电商中转", "电商中转"},
            {"城市之星物流", "城市之星物流"}, {"龙之峰物流", "龙之峰物流"}, {"昌隆物流", "昌隆物流"}, {"路安达货运", "路安达货运"},{"广宁货运", "广宁货运"}
        };

        /// <summary>
        /// Runs once before the first use of the class and after the field initializers, so setting
        /// values replace the built-in endpoint and redirect address. A null or empty setting
        /// leaves the default in place.
        /// </summary>
        static Zhe800Util()
        {
            string apiProxyUrl = AppCache.GetSystemSettingValue("Zhe800ApiProxyUrl", null);
            if (!string.IsNullOrEmpty(apiProxyUrl))
            {
                API_URL = apiProxyUrl;
            }
            string redirectUrl = AppCache.GetSystemSettingValue("Zhe800RedirectUrl", null);
            if (!string.IsNullOrEmpty(redirectUrl))
            {
                REDIRECT_URL = redirectUrl;
            }
        }

        /// <summary>
        /// Unknown names come back unchanged, so a courier missing from the map is sent under its
        /// own name. A null name throws ArgumentNullException from the dictionary lookup.
        /// </summary>
        public static string GetLogisticsCode(string name)
        {
            if (logisticsMap.ContainsKey(name))
            {
                return logisticsMap[name];
            }
            return name;
        }

        /// <summary>
        /// The code FWSY is treated as SF before the search. The reverse lookup compares the code
        /// against every value in one pass. A code with no entry is resolved through the
        /// application's logistics company cache instead.
        /// </summary>
        public static string GetLogisticsName(string code)
        {
            if ("FWSY".Equals(code))
            {
                code = "SF";
            }
            foreach (var name in logisticsMap.Keys)
            {
                if (logisticsMap[name].Equals(code))
                {
                    return name;
                }
            }
            return AppCache.GetLogisticsCompanyName(code, false);
        }

        /// <summary>
        /// Probes the seller info endpoint with the token and gives a three-way answer. It returns
        /// true when the call succeeds and false only when the error body says 401, which
        /// RequestApi produces when the HTTP error message contains (401). It returns null for
        /// anything else, such as a timeout or another error code.
        /// </summary>
        public static bool? TestSessionKey(string nick, string sessionKey)
        {
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", CLIENT_ID);
            paras.Add("access_token", sessionKey);
            // Sign must be added last, because SignRequest hashes every parameter already present
            // and anything added afterwards would not be covered.
            paras.Add("sign", SignRequest(paras));

            ResponseResult result = RequestApi(API_URL + "/api/erp/v2/sellers/seller_info.json", paras);
            ResponseError err = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                return true;
            }
            else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    err = ParseError(result.Text);
                    if ("401".Equals(err.Error))
                    {
                        return false;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Downloads orders updated between startUpdate and endUpdate page by page, newest created
        /// first. It returns the trades collected so far even when a later page fails. errorMsg
        /// stays null only when the loop ends through a normal stop rather than an error.
        /// </summary>
        public static List<Trade> RequestTrades(string nick, string sessionKey, string startUpdate, string endUpdate, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            List<Trade> tradesResult = new List<Trade>();
            int total = -1;
            int pageSize = 50; //订单列表中每页下载50笔
            // The page counter has no practical bound; the loop ends through one of the break
            // statements below.
            for (int page = 1; page < int.MaxValue; page++)
            {
                NameValueCollection paras = new NameValueCollection();
                paras.Add("app_key", CLIENT_ID);
                paras.Add("access_token", sessionKey);
                paras.Add("page", page.ToString());
                paras.Add("per_page", pageSize.ToString());
                paras.Add("upstart_time", startUpdate);
                paras.Add("upend_time", endUpdate);
                paras.Add("order_state", "0"); //订单状态，0：全部，1：待付款，2：待发货，3：已发货，5：成功，7：取消
                paras.Add("sort_rule", "11"); //排序规则，1：创建时间升序，11：创建时间降序
                paras.Add("sign", SignRequest(paras));

                ResponseResult result = RequestApi(API_URL + "/api/erp/v2/orders.json", paras);
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        // total is taken from the first page that reports it and kept for later
                        // pages.
                        if (json.Contains("total_num") && total <= 0)
                        {
                            total = Utility.ParseInt(json["total_num"].ToString());
                        }
                        if (json.Contains("orders"))
                        {
                            JsonArray orders = json["orders"] as JsonArray;
                            for (int i = 0; i < orders.Count; i++)
                            {
                                // An order that ParseTbTrade cannot read comes back null and is
                                // skipped. Orders already collected under the same Tid are also
                                // skipped, so progress counts only distinct trades.
                                Trade t = ParseTbTrade(nick, orders.GetObject(i));
                                if (t != null && !ExistsTid(tradesResult, t.Tid))
                                {
                                    tradesResult.Add(t);
                                    if (reportProgress != null)
                                    {
                                        reportProgress(total, tradesResult.Count);
                                    }
                                }
                            }
                            // Stops on a short page or when one page alone holds at least total
                            // orders. With total 120 and 50 per page, pages return 50, 50 and 20,
                            // and the third stops the loop; with total 30 the first page returns
                            // 30 and stops. If total_num never arrived, total stays -1 and the
                            // first page ends the loop.
                            if (orders.Count < pageSize || orders.Count >= total)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Utility.WriteLine(exc.ToString());
                        errorMsg = "异常中断：" + exc.Message;
                        break;
                    }
                }
                else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted))
                {
                    if (!string.IsNullOrEmpty(result.Text))
                    {
                        ResponseError err = ParseError(result.Text);
                        // On any page, the server's description becomes errorMsg, returned
                        // with the trades gathered so far.
                        if (page > 1)
                        {
                            errorMsg = err.Message;
                            break;
                        }
                        errorMsg = err.Message;
                        break;
                    }
                    // An empty error body falls back to a message derived from the status code.
                    errorMsg = Utility.ParseError(result.Status).Message;
                    break;
                }
                else
                {
                    errorMsg = Utility.ParseError(result.Status).Message;
                    break;
                }
            }
            return tradesResult;
        }

        /// <summary>
        /// Linear scan, so deduplicating a download of n trades costs on the order of n squared
        /// comparisons.
        /// </summary>
        private static bool ExistsTid(List<Trade> tradesResult, long tid)
        {
            foreach (Trade trade in tradesResult)
            {
                if (trade.Tid.Equals(tid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fetches one order by id through MyWebClient rather than RequestApi, so the status comes
        /// from the client and a non-OK reply's body is passed back as errorMsg verbatim. The
        /// result is null with no errorMsg when the reply parses but has no id field. It is null
        /// with an errorMsg when the reply cannot be parsed.
        /// </summary>
        public static Trade RequestTrade(string nick, string sessionKey, long tid, out string errorMsg)
        {
            errorMsg = null;
            Trade tDetail = null;

            MyWebClient proxy = new MyWebClient();
            proxy.Encoding = Encoding.UTF8;

            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", CLIENT_ID);
            paras.Add("access_token", sessionKey);
            // The order id travels in the path, not as a parameter, so the signature covers only
            // app_key and access_token.
            paras.Add("sign", SignRequest(paras));

            ResponseResult result = new ResponseResult();
            result.Text = proxy.GetHtml(BuildUrl(API_URL + "/api/erp/v2/orders/" + tid + ".json", paras));
            result.Status = proxy.StatusCode;
            proxy = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    if (json.Contains("id"))
                    {
                        tDetail = ParseTbTrade(nick, json);
                    }
                }
                catch (Exception exc)
                {
                    Utility.WriteLine(exc.ToString());
                    errorMsg = "服务器响应异常：" + exc.Message;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(result.Text))
                {
                    errorMsg = "无法访问折800服务：" + Utility.ParseError(result.Status).Message;
                }
                else
                {
                    errorMsg = result.Text;
                }
            }
            return tDetail;
        }

        /// <summary>
        /// Maps one order JSON object onto a Trade with one Order per product. Any exception while
        /// reading it, such as a non-numeric id or count, is logged and turns the whole result into
        /// null, which callers treat as an unreadable order.
        /// </summary>
        public static Trade ParseTbTrade(string nick, JsonObject json)
        {
            try
            {
                Trade tDetail = new Trade();
                tDetail.TradeFrom = "ZH";
                // The seller nick gets a single ZH: prefix, so nick ab and nick ZH:ab both give
                // ZH:ab.
                if (nick.StartsWith("ZH:"))
                {
                    tDetail.SellerNick = nick;
                }
                else
                {
                    tDetail.SellerNick = "ZH:" + nick;
                }
                tDetail.Type = "fixed"; // fixed audit ,guarantee_trade,auto_delivery,independent_simple_trade,ec,cod
                tDetail.Tid = GetLongValue(json["id"]);
                tDetail.BuyerNick = GetStringValue(json["nickname"]);
                // An absent nickname becomes an empty string rather than null.
                if (tDetail.BuyerNick == null) tDetail.BuyerNick = string.Empty;
                tDetail.BuyerMessage = GetStringValue(json["buyer_comment"]);
                tDetail.SellerFlag = GetLongValue(json["seller_comment_type"]);
                tDetail.SellerMemo = GetStringValue(json["seller_comment"]);
                tDetail.PostFee = GetStringValue(json["postage"]);
                tDetail.TotalFee = GetStringValue(json["goods_price"]);
                tDetail.DiscountFee = GetStringValue(json["discount_price"]);
                tDetail.Payment = GetStringValue(json["order_price"]);

                if (json.Contains("address"))
                {
                    JsonObject address = json["address"] as JsonObject;
                    tDetail.ReceiverName = GetStringValue(address["name"]);
                    tDetail.ReceiverState = GetStringValue(address["province"]);
                    // A province ending in 市 loses that last character, so 上海市 becomes 上海.
                    if (tDetail.ReceiverState != null && tDetail.ReceiverState.EndsWith("市"))
                    {
                        tDetail.ReceiverState = tDetail.ReceiverState.Remove(tDetail.ReceiverState.Length - 1);
                    }
                    tDetail.ReceiverCity = GetStringValue(address["city"]);
                    tDetail.ReceiverDistrict = GetStringValue(address["county"]);
                    tDetail.ReceiverAddress = GetStringValue(address["address"]);
                    tDetail.ReceiverZip = GetStringValue(address["postcode"]);
                    tDetail.ReceiverMobile = GetStringValue(address["phone"]);
                    tDetail.ReceiverPhone = GetStringValue(address["tel"]);
                    tDetail.ShippingType = "express";
                }

                if (json.Contains("invoice"))
                {
                    JsonObject invoice = json["invoice"] as JsonObject;
                    tDetail.InvoiceName = GetStringValue(invoice["receiver"]);
                    // Invoice content is appended only when there is a receiver name: receiver A
                    // with content B gives A(B).
                    if (tDetail.InvoiceName != null && invoice.Contains("content"))
                    {
                        string invoiceContent = GetStringValue(invoice["content"]);
                        if (!string.IsNullOrEmpty(invoiceContent))
                        {
                            tDetail.InvoiceName += "(" + invoiceContent + ")";
                        }
                    }
                }

                tDetail.Created = GetStringValue(json["created_at"]);
                tDetail.EndTime = GetStringValue(json["close_time"]);
                tDetail.Modified = GetStringValue(json["updated_at"]);
                tDetail.PayTime = GetStringValue(json["pay_time"]);
                tDetail.ConsignTime = GetStringValue(json["express_time"]);
                string invoiceNo = GetStringValue(json["express_no"]);
                string logisticsCompany = GetStringValue(json["express_company"]);
                // The courier name is turned into a code through the local map and then into the
                // application's own company name. A name missing from the map is looked up as
                // itself.
                if (!string.IsNullOrEmpty(logisticsCompany))
                {
                    logisticsCompany = AppCache.GetLogisticsCompanyName(Zhe800Util.GetLogisticsCode(logisticsCompany), false);
                }

                string status = GetStringValue(json["status"]);
                // Numeric states 1, 2, 3, 5 and 7 map onto the application's trade states. Any
                // other value, including null, is kept visibly as Undefined: followed by the raw
                // value.
                switch (status)
                {
                    case "1":
                        tDetail.Status = "WAIT_BUYER_PAY";
                        break;               
                    case "2":
                        tDetail.Status = "WAIT_SELLER_SEND_GOODS";
                        break;
                    case "3":
                        tDetail.Status = "WAIT_BUYER_CONFIRM_GOODS";
                        break;               
                    case "5":
                        tDetail.Status = "TRADE_FINISHED";
                        break;
                    case "7":
                        // A cancelled order with no pay time is recorded as closed before payment;
                        // one that was paid becomes an ordinary closed trade.
                        if (string.IsNullOrEmpty(tDetail.PayTime))
                        {
                            tDetail.Status = "TRADE_CLOSED_BY_TAOBAO";
                        }
                        else
                        {
                            tDetail.Status = "TRADE_CLOSED";
                        }
                        break;
                    default:
                        tDetail.Status = "Undefined:" + status;
                        break;
                }
                long totalNum = 0; //商品总数量
                if (json.Contains("products"))
                {
                    tDetail.Orders = new List<Order>();
                    JsonArray products = json["products"] as JsonArray;
                    bool allRefund = true;
                    for (int i = 0; i < products.Count; i++)
                    {
                        JsonObject product = products.GetObject(i);
                        Order order = new Order();
                        order.Tid = tDetail.Tid;
                        // Concatenation, not arithmetic: tid 123 with index 2 gives 12302.
                        order.Oid = long.Parse(tDetail.Tid + "0" + i); //折800订单没有商品ID，内部计算一个，目前没有ID作用不大
                        order.SellerNick = tDetail.SellerNick;
                        order.Status = tDetail.Status;
                        order.OrderFrom = tDetail.TradeFrom;
                        string productId = GetStringValue(product["id"]);
                        if (productId != null)
                        {
                            // Product ids may carry a ze prefix, which is stripped before parsing,
                            // so ze123 gives 123.
                            order.NumIid = GetLongValue(productId.Replace("ze", string.Empty));
                        }
                        order.SkuId = GetStringValue(product["sku_id"]);
                        order.OuterIid = GetStringValue(product["num"]);
                        order.OuterSkuId = GetStringValue(product["seller_no"]);
                        // Sku attributes are joined as name:value pairs separated by semicolons,
                        // for example color:red;size:L.
                        if (product.Contains("sku"))
                        {
                            JsonArray sku = product["sku"] as JsonArray;
                            if (sku.Count > 0)
                            {
                                StringBuilder sb = new StringBuilder();
                                for (int j = 0; j < sku.Count; j++)
                                {
                                    JsonObject p = sku.GetObject(j);
                                    if (sb.Length > 0)
                                    {
                                        sb.Append(";");
                                    }
                                    sb.AppendFormat("{0}:{1}", p["name"], p["value"]);
                                }
                                order.SkuPropertiesName = sb.ToString();
                            }
                        }
                        order.Title = GetStringValue(product["name"]);
                        order.Num = GetLongValue(product["count"]);
                        totalNum += order.Num;
                        order.Price = GetStringValue(product["price"]);
                        // The line total is count times unit price, so 3 at 10.5 gives 31.5 as
                        // text. The payment is set to the same figure, with no per-line discount.
                        order.TotalFee = (order.Num * Utility.ParseDouble(order.Price)).ToString();
                        order.Payment = order.TotalFee;

                        string num_refund_status = GetStringValue(product["refund_status"]);
                        // Refund codes 1 and 10, 2 and 11, and 3 and 12 map pairwise to the same
                        // three states. Any other value leaves RefundStatus unset, which counts as
                        // not refunded below.
                        switch (num_refund_status)
                        {
                            case "1":
                            case "10":
                                order.RefundStatus = "WAIT_SELLER_AGREE";
                                break;
                            case "2":
                            case "11":
                                order.RefundStatus = "SUCCESS";
                                break;
                            case "3":
                            case "12":
                                order.RefundStatus = "CLOSED";
                                break;
                        }

                        if (!"SUCCESS".Equals(order.RefundStatus))
                        {
                            allRefund = false; //有未退货订单
                        }

                        order.PicPath = GetStringValue(product["image"]);

                        order.ConsignTime = tDetail.ConsignTime;
                        order.LogisticsCompany = logisticsCompany;
                        order.InvoiceNo = invoiceNo;

                        tDetail.Orders.Add(order);
                        // The first product also supplies the trade-level item id, price, title
                        // and picture.
                        if (tDetail.Orders.Count == 1)
                        {
                            tDetail.NumIid = order.NumIid;
                            tDetail.Price = order.Price;
                            tDetail.Title = order.Title;
                            tDetail.PicPath = order.PicPath;
                        }
                    }
                    // When every product is refunded and the trade is still waiting for shipment,
                    // the trade and all its orders become closed before completion. An empty
                    // products array also leaves allRefund true and takes this path.
                    if (allRefund && "WAIT_SELLER_SEND_GOODS".Equals(tDetail.Status))
                    {
                        tDetail.Status = "TRADE_CLOSED_BY_TAOBAO";
                        foreach (Order order in tDetail.Orders)
                        {
                            order.Status = tDetail.Status;
                        }
                    }
                }
                tDetail.Num = totalNum;
                return tDetail;
            }
            catch (Exception exc)
            {
                Utility.WriteLine(exc.ToString());
                return null;
            }
        }

        //deliver
        public static string PostDeliver(string sessionKey, string tid, string express_company, string express_no)
        {
            string errorMsg = null;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", CLIENT_ID);
            paras.Add("access_token", sessionKey);
            paras.Add("express_company", express_company);
            paras.Add("express_no", express_no);
            // The courier fields are added before sign, so they are covered by the signature.
            paras.Add("sign", SignRequest(paras));

            MyWebClient proxy = new MyWebClient();
            proxy.Encoding = Encoding.UTF8;

            ResponseResult result = new ResponseResult();
            result.Text = proxy.Post(API_URL + "/api/erp/v2/orders/" + tid + "/deliver.json", paras);
            result.Status = proxy.StatusCode;
            proxy = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    bool isSuccess = json["is_success"].ToString().Equals("1");
                    if (!isSuccess)
                    {
                        errorMsg = json["error_description"].ToString();
                    }
                }
                catch (Exception exc)
                {
                    Utility.WriteLine(exc.ToString());
                    errorMsg = "服务器响应异常：" + exc.Message;
                }
            }
            else
            {
                if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted))
                {
                    if (!string.IsNullOrEmpty(result.Text))
                    {
                        errorMsg = result.Text;
                    }
                    else
                    {
                        errorMsg = Utility.ParseError(result.Status).Message;
                    }
                }
                else
                {
                    errorMsg = Utility.ParseError(result.Status).Message;
                }
            }
            return errorMsg;
        }

        /// <summary>
        /// Builds the request signature. Parameters are sorted by key with the default string
        /// comparer, and each pair with a non-empty key and value is appended as key then value.
        /// The string is wrapped in the access token at both ends, and its UTF-8 MD5 digest is
        /// returned as 32 upper-case hex characters. For app_key A and access_token T the hashed
        /// string is Taccess_tokenTapp_keyAT.
        /// </summary>
        public static string SignRequest(NameValueCollection strParams)
        {
            SortedList<string, string> sParaTemp = new SortedList<string, string>();
            foreach (var sortKey in strParams.Keys)
            {
                // A key added twice to a NameValueCollection reads back as its values joined by
                // commas, and that joined string is what gets signed.
                sParaTemp[(string)sortKey] = strParams[(string)sortKey];
            }

            StringBuilder query = new StringBuilder(strParams["access_token"]);
            foreach (KeyValuePair<string, string> kv in sParaTemp)
            {
                string k = kv.Key;
                string v = kv.Value;
                if (!string.IsNullOrEmpty(k) && !string.IsNullOrEmpty(v))
                {
                    query.Append(k).Append(v);
                }
            }
            query.Append(strParams["access_token"]);

            MD5 md5 = MD5.Create();
            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));
            StringBuilder sign = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                sign.Append(bytes[i].ToString("X2"));
            }
            return sign.ToString();
        }

        /// <summary>
        /// Appends the parameters as a query string in insertion order, with each key and value
        /// URL-encoded, ? before the first and &amp; between the rest. An empty collection leaves
        /// the address unchanged.
        /// </summary>
        public static string BuildUrl(string original, NameValueCollection paras)
        {
            StringBuilder url = new StringBuilder();
            foreach (var sortKey in paras.Keys)
            {
                if (url.Length > 0)
                {
                    url.Append("&");
                }
                else
                {
                    url.Append("?");
                }
                url.AppendFormat("{0}={1}", HttpUtility.UrlEncode((string)sortKey), HttpUtility.UrlEncode(paras[(string)sortKey]));
            }
            return original + url.ToString();
        }

        /// <summary>
        /// Does not throw for request failures. Success gives status OK and the body. A
        /// WebException gives BadRequest with a JSON body in the shape ParseError reads, coded 400,
        /// 401, 404 or 500 when the exception message contains that code in parentheses, otherwise
        /// 450 with the message. Any other exception gives InternalServerError with code 451.
        /// </summary>
        public static ResponseResult RequestApi(string apiUrl, NameValueCollection paras)
        {
            ResponseResult result = new ResponseResult();
            try
            {
                result.Text = GetHtml(BuildUrl(apiUrl, paras));
                result.Status = HttpStatusCode.OK;
            }
            catch (WebException ex)
            {
                result.Status = HttpStatusCode.BadRequest;
                if (ex.Message.IndexOf("(400)") > 0)
                {
                    result.Text = "{\"error\":\"400\",\"error_description\":\"参数错误\"}";
                }
                else if (ex.Message.IndexOf("(401)") > 0)
                {
                    result.Text = "{\"error\":\"401\",\"error_description\":\"授权已过期\"}";
                }
                else if (ex.Message.IndexOf("(404)") > 0)
                {
                    result.Text = "{\"error\":\"404\",\"error_description\":\"接口地址错误\"}";
                }
                else if (ex.Message.IndexOf("(500)") > 0)
                {
                    result.Text = "{\"error\":\"500\",\"error_description\":\"服务内部错误\"}";
                }
                else
                {
                    Utility.WriteLine(ex.ToString());
                    // Quotes are removed from the message so the hand-built JSON stays parseable.
                    result.Text = "{\"error\":\"450\",\"error_description\":\"" + ex.Message.Replace("\"", string.Empty) + "\"}";
                }
            }
            catch (Exception exc)
            {
                result.Status = HttpStatusCode.InternalServerError;
                Utility.WriteLine(exc.ToString());
                result.Text = "{\"error\":\"451\",\"error_description\":\"" + exc.Message.Replace("\"", string.Empty) + "\"}";
            }
            return result;
        }

        /// <summary>
        /// Performs a blocking GET with a 5-second timeout and no redirects, and returns the body
        /// as text. Error statuses surface as WebException from GetResponse, which RequestApi
        /// catches. A non-OK status that does not throw yields null.
        /// </summary>
        public static string GetHtml(string url)
        {
            Uri uri = new Uri(url);
            if (uri.Scheme == "https")
            {
                // This sets a process-wide callback on ServicePointManager, so it applies to every
                // HTTPS request in the application, not just this one.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            }
            HttpRequestCachePolicy noCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Revalidate);
            // Also process-wide: the default cache policy for all HttpWebRequest instances is
            // changed to revalidate with the server.
            HttpWebRequest.DefaultCachePolicy = noCachePolicy;

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
            req.AllowAutoRedirect = false;
            req.AllowWriteStreamBuffering = false;
            req.Method = "GET";
            req.Timeout = 5000;
            if (Utility.DEBUG)
            {
                // Only scheme, host and path are logged, so the query carrying the token and sign
                // stays out of the log. The full response body is logged further down.
                Utility.WriteLine(String.Format("Request({0}):{1}", Thread.CurrentThread.ManagedThreadId, uri.GetLeftPart(UriPartial.Path)));
            }
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
            if (resp.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }
            Stream respStream = resp.GetResponseStream();
            string html = string.Empty;
            // gzip and deflate bodies are decompressed and read with StreamReader's default
            // encoding detection; plain bodies are read explicitly as UTF-8.
            if (resp.ContentEncoding.ToLower().Contains("gzip"))
            {
                using (GZipStream stream = new GZipStream(respStream, CompressionMode.Decompress))
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        html = sr.ReadToEnd();
                    }
                }
            }
            else if (resp.ContentEncoding.ToLower().Contains("deflate"))
            {
                using (DeflateStream stream = new DeflateStream(respStream, CompressionMode.Decompress))
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        html = sr.ReadToEnd();
                    }
                }
            }
            else
            {
                using (StreamReader sr = new StreamReader(respStream, Encoding.UTF8))
                {
                    html = sr.ReadToEnd();
                }
            }
            respStream.Close();
            if (Utility.DEBUG)
            {
                Utility.WriteLine(String.Format("Response({0}):{1}", Thread.CurrentThread.ManagedThreadId, html));
            }
            return html;
        }

        /// <summary>
        /// Accepts a server certificate only when no SSL policy errors were reported for it.
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Returns null unless the text looks like a JSON object holding both an error and an
        /// error_description key. A body that passes that check but fails to parse gives code 00
        /// with a generic message.
        /// </summary>
        public static ResponseError ParseError(string text)
        {
            if (text.Trim().StartsWith("{") && text.Trim().IndexOf("\"error\":") > 0 && text.Trim().IndexOf("\"error_description\":") > 0)
            {
                ResponseError err = new ResponseError();
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(text)));
                    err.Error = json["error"].ToString();
                    err.Message = json["error_description"].ToString();
                }
                catch (Exception exc)
                {
                    Utility.WriteLine(exc.ToString());
                    err.Error = "00";
                    err.Message = "未知错误";
                }
                return err;
            }
            return null;
        }

        /// <summary>
        /// Null or blank gives 0; any other text goes to long.Parse, so non-numeric text throws to
        /// the caller.
        /// </summary>
        private static long GetLongValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return long.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Null or blank gives false; otherwise bool.Parse accepts only true or false in any letter
        /// case and throws for anything else.
        /// </summary>
        private static bool GetBooleanValue(object val)
        {
            return (val != null && val.ToString().Trim().Length > 0) && bool.Parse(val.ToString());
        }

        /// <summary>
        /// Null and empty both come back as null, so callers test a single case; whitespace-only
        /// text is kept as is.
        /// </summary>
        private static string GetStringValue(object val)
        {
            if (val != null)
            {
                string text = val.ToString();
                if (text.Length <= 0) return null;
                return text;
            }
            return null;
        }
    }
}
