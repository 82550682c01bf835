/*
 * Pulls one seller's orders from a remote order API and turns each JSON order into a
 * Top.Api.Domain.Trade with child Order lines. The list methods page through results sorted by
 * update time: each page goes through RequestApi, then ParseError, then a parser, and trades are
 * deduplicated by Tid before the progress callback fires. On a missing or expired access_token,
 * RefreshTokenOk is called in the list methods, while the single-order methods refresh through the
 * AppCache status record, save the new keys with UpdateDYSessionKey and retry once. Errors come
 * back through the errorMsg out parameter instead of exceptions, and "continue" is a sentinel for
 * reaching a page limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using Jayrock.Json;
using System.IO;
using Top.Api.Util;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Net.NetworkInformation;
using System.Web;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows
{
    partial class DouYinUtil
    {
        /// <summary>
        /// Older paged list query against "order.list", 50 per page. It returns every trade
        /// collected before a stop condition, even when errorMsg is set. The page index p runs from
        /// 0 and stops when a short page arrives or the collected count reaches total. For example,
        /// with total 120 the pages hold 50, 50 and 20 trades; after the third page count is 20,
        /// which is below 50, so the loop ends with 120 trades.
        /// </summary>
        [Obsolete]
        public static List<Top.Api.Domain.Trade> RequestTrades(string nick, string accessToken, string start_time, string end_time, ReportRequestTradeProgress reportProgress, out String errorMsg)
        {
            errorMsg = null;
            bool? refreshSessionKeyOk = null;
            var tradesResult = new List<Top.Api.Domain.Trade>();
            int total = -1;
            var request = new JsonObject();

            // The window start is moved 20 minutes earlier, so 10:30:00 is sent as 10:10:00.
            // Trades updated near the previous boundary are fetched again, and ExistsTid drops the
            // repeats within this call.
            DateTime startDT = Utility.ParseDateTime(start_time);
            start_time = startDT.AddMinutes(-20).ToString("yyyy-MM-dd HH:mm:ss");
            request.Put("start_time", start_time);
            request.Put("end_time", end_time);

            Utility.WriteLine(string.Format("RequestTrades nick:{0},start_time={1},end_time={2}", nick, start_time, end_time));
            request.Put("order_by", "update_time");
            // Ascending update_time order makes lastModified, logged per page, the newest
            // modification time seen so far.
            request.Put("is_desc", "0");
            request.Put("size", "" + 50);

            for (int p = 0; p < int.MaxValue; p++)
            {
                // The same request object is reused, so each Put replaces the previous page
                // number, and after a token refresh the request is resent with only accessToken
                // changed.
                request.Put("page", p.ToString());
                ResponseResult result = RequestApi(request, "order.list", accessToken);
                if (result.Status.Equals(System.Net.HttpStatusCode.OK))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new System.IO.StringReader(result.Text)));
                        ResponseError error = ParseError(json);
                        if (error == null)
                        {
                            // A response without data moves on to the next page instead of
                            // stopping.
                            if (!json.Contains("data"))
                                continue;
                            JsonObject data = json["data"] as JsonObject;
                            // total is read only until it is positive, so the first page's total
                            // is used for the rest of the loop and for progress reports.
                            if (data.Contains("total") && total <= 0)
                                total = Utility.ParseInt(data["total"].ToString());
                            int count = Utility.ParseInt(data["count"].ToString());
                            // Zero or unparsed totals end the loop with an empty result and no
                            // error message.
                            if (total <= 0) break;
                            if (!data.Contains("list"))
                                continue;
                            JsonArray trades = data["list"] as JsonArray;
                            // From page 100 on, an empty page stops the loop with the "continue"
                            // sentinel instead of a real error, so the caller can tell a limit
                            // from a failure. Earlier empty pages fall through to the count check.
                            if (p >= 100)
                            {
                                if (trades == null || trades.Count <= 0)
                                {
                                    errorMsg = "continue";
                                    break;
                                }
                            }
                            string lastModified = null;
                            for(int t=0;t<trades.Count;t++)
                            {
                                Top.Api.Domain.Trade trade = ParseTbTrade(nick, trades.GetObject(t));
                                // ParseTbTrade returns null when a record fails to parse, so bad
                                // records are skipped silently. Tids already collected are
                                // ignored, and the progress callback only counts new trades.
                                if (trade != null && !ExistsTid(tradesResult, trade.Tid))
                                {
                                    tradesResult.Add(trade);
                                    if (reportProgress != null) 
                                        reportProgress(total, tradesResult.Count);

                                    lastModified = trade.Modified;
                                }
                            }
                            Utility.WriteLine(string.Format("p={0} modified={1} count={2} finish={3} total={4}", p, lastModified, trades.Count, tradesResult.Count,total));
                            // Paging continues only while the server reports a full page (count,
                            // not the parsed list length) and fewer trades than total have been
                            // collected.
                            if (count >= 50 && tradesResult.Count < total)
                            {
                                continue;
                            }
                            break;
                        }
                        else
                        {
                            // A missing token always triggers a refresh, but an expired token
                            // triggers one only while refreshSessionKeyOk is still unset, so only
                            // the first expiry in this call refreshes.
                            if (error.Message.Contains("access_token不存在")
                            ||
                            (error.Message.Contains("access_token已过期") && !refreshSessionKeyOk.HasValue)) // every session execute 1 times
                            {
                                refreshSessionKeyOk = RefreshTokenOk(nick, ref accessToken);
                                if (refreshSessionKeyOk.HasValue && refreshSessionKeyOk.Value)
                                {
                                    // p is decremented before continue, so the loop's p++ brings
                                    // it back and the same page is requested again with the new
                                    // accessToken.
                                    p--;
                                    continue;
                                }
                                errorMsg = error.Message;
                                break;
                            }
                            else if (p > 1 && "page参数格式错误，或者超过限制".Equals(error.Message))
                            {
                                // 最多只允许查询4000或5万
                                errorMsg = "continue";
                            }
                            else
                            {
                                errorMsg = error.Message;
                            }
                            break;
                        }
                        
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while parsing the page, including a non-object data field or
                        // a missing count, stops paging. Trades collected so far are still
                        // returned.
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "异常中断：" + ex.Message;
                        break;
                    }
                }
                else
                {
                    // A non-200 HTTP status ends paging at once. The message comes from
                    // Utility.ParseError on the status code.
                    errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
                    break;
                }
            }
            return tradesResult;
        }

        /// <summary>
        /// Current paged list query against "order.searchList" with 40 per page. It pages the same
        /// way as RequestTrades but reads shop_order_list, parses with ParseTbTradeV2 and does not
        /// widen the start time. The stop rule uses the real length of the returned list, not a
        /// server-side count.
        /// </summary>
        public static List<Top.Api.Domain.Trade> RequestTradesV2(string nick, string accessToken, string start_time, string end_time, ReportRequestTradeProgress reportProgress, out String errorMsg)
        {
            errorMsg = null;
            bool? refreshSessionKeyOk = null;
            var tradesResult = new List<Top.Api.Domain.Trade>();
            int total = -1;
            var request = new JsonObject();

            // start_time is normalised through parse and format, so the logged value and the
            // timestamp both come from the same DateTime.
            start_time = Utility.ParseDateTime(start_time).ToString("yyyy-MM-dd HH:mm:ss");
            // The time window is sent as the Utility.ParseTimeStamp value divided by 1000, so a
            // value of 123456000 is sent as 123456.
            request.Put("update_time_start", Utility.ParseTimeStamp(Utility.ParseDateTime(start_time)) / 1000);
            request.Put("update_time_end", Utility.ParseTimeStamp(Utility.ParseDateTime(end_time)) / 1000);

            Utility.WriteLine(string.Format("RequestTradesV2 nick:{0},start_time={1},end_time={2}", nick, start_time, end_time));
            request.Put("order_by", "update_time");
            // The ascending order flag here is the string "true", where the older query uses
            // is_desc "0".
            request.Put("order_asc", "true");
            request.Put("size", "" + 40);

            for (int p = 0; p < int.MaxValue; p++)
            {
                request.Put("page", p.ToString());
                ResponseResult result = RequestApi(request, "order.searchList", accessToken);
                if (result.Status.Equals(System.Net.HttpStatusCode.OK))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new System.IO.StringReader(result.Text)));
                        ResponseError error = ParseError(json);
                        if (error == null)
                        {
                            if (!json.Contains("data"))
                                continue;
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("total") && total <= 0)
                                total = Utility.ParseInt(data["total"].ToString());
                            // A zero total ends the query with an empty list and errorMsg left
                            // null.
                            if (total <= 0) break;
                            if (!data.Contains("shop_order_list"))
                                continue;
                            JsonArray trades = data["shop_order_list"] as JsonArray;
                            // count is taken from the list itself. If shop_order_list is not an
                            // array, trades is null and the exception handler below ends the loop.
                            int count = trades.Count;
                            // Unlike the older method, reaching page 100 stops at once with the
                            // "continue" sentinel, before that page's orders are parsed.
                            if (p >= 100)
                            {
                                // 最多只允许查询4000或5万
                                errorMsg = "continue";
                                break;
                            }
                            string lastModified = null;
                            for (int t = 0; t < trades.Count; t++)
                            {
                                Top.Api.Domain.Trade trade = ParseTbTradeV2(nick, trades.GetObject(t));
                                if (trade != null && !ExistsTid(tradesResult, trade.Tid))
                                {
                                    tradesResult.Add(trade);
                                    if (reportProgress != null)
                                    {
                                        // The total shown to the progress callback is capped, so a
                                        // server total of 6000 is reported as 4000 while the loop
                                        // still compares against 6000.
                                        int t2 = total;
                                        if (t2 > 4000) t2 = 4000; // 最多只允许查询4000或5万
                                        reportProgress(t2, tradesResult.Count);

                                    }

                                    lastModified = trade.Modified;
                                }
                            }
                            Utility.WriteLine(string.Format("p={0} modified={1} count={2} finish={3} total={4}", p, lastModified, trades.Count, tradesResult.Count, total));
                            // With 40 per page and total 100, pages of 40, 40 and 20 are read; the
                            // third page has count 20, which is below 40, so the loop stops.
                            if (count >= 40 && tradesResult.Count < total)
                            {
                                continue;
                            }
                            break;
                        }
                        else
                        {
                            if (error.Message.Contains("access_token不存在")
                            ||
                            (error.Message.Contains("access_token已过期") && !refreshSessionKeyOk.HasValue)) // every session execute 1 times
                            {
                                refreshSessionKeyOk = RefreshTokenOk(nick, ref accessToken);
                                if (refreshSessionKeyOk.HasValue && refreshSessionKeyOk.Value)
                                {
                                    // Same retry trick as in RequestTrades: the decrement cancels
                                    // the loop increment, so the failed page is fetched again with
                                    // the refreshed token.
                                    p--;
                                    continue;
                                }

                                // A refresh that fails or is skipped still checks the page-limit
                                // messages, which are only treated as the "continue" sentinel
                                // after page 1.
                                if (p > 1)
                                {
                                    if ("订单查询最多支持查询5万".Equals(error.Message))
                                    {
                                        errorMsg = "continue";
                                        break;
                                    }
                                    else if ("page参数格式错误，或者超过限制".Equals(error.Message))
                                    {
                                        // 最多只允许查询4000或5万
                                        errorMsg = "continue";
                                        break;
                                    }
                                    else
                                    {
                                        errorMsg = error.Message;
                                        break;
                                    }
                                }
                                else
                                {
                                    errorMsg = error.Message;
                                    break;
                                }
                            }
                            else if (p > 1 && ("订单查询最多支持查询5万".Equals(error.Message) || "page参数格式错误，或者超过限制".Equals(error.Message)))
                            {
                                // 最多只允许查询4000或5万
                                errorMsg = "continue";
                                break;
                            }
                            else
                            {
                                errorMsg = error.Message;
                                break;
                            }
                        }

                    }
                    catch (System.Exception ex)
                    {
                        // A parse failure keeps the trades already gathered and marks errorMsg
                        // with an interrupted-by-exception prefix.
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "异常中断：" + ex.Message;
                        break;
                    }
                }
                else
                {
                    errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
                    break;
                }
            }
            return tradesResult;
        }

        /// <summary>
        /// Linear scan used to deduplicate a page against everything collected so far, so the cost
        /// grows with the number of trades collected. Each duplicate found is logged with its Tid.
        /// </summary>
        private static bool ExistsTid(List<Trade> tradesResult, long tid)
        {
            foreach (var trade in tradesResult)
            {
                if (trade.Tid.Equals(tid))
                {
                    Utility.WriteLine("ExistsTid " + tid);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fetches one order by shop_order_id through "order.orderDetail" and parses it with
        /// ParseTbTradeV2. It returns null when data or shop_order_detail is absent, when parsing
        /// fails, or on an error. On token errors it tries a single refresh and then calls itself
        /// with the new token.
        /// </summary>
        public static Top.Api.Domain.Trade RequestTradeV2(string nick, string accessToken, long orderId, out String errorMsg)
        {
            errorMsg = null;
            Top.Api.Domain.Trade trade = null;
            var request = new JsonObject();
            request.Put("shop_order_id", orderId.ToString());

            ResponseResult result = RequestApi(request, "order.orderDetail", accessToken);
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new System.IO.StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    // A successful response with no detail object returns null with errorMsg still
                    // null, so callers need to check the trade itself as well as the message.
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("shop_order_detail"))
                            {
                                JsonObject shopOrderDetail = data["shop_order_detail"] as JsonObject;

                                trade = ParseTbTradeV2(nick, shopOrderDetail);
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("access_token不存在")
                            || error.Message.Contains("access_token已过期"))
                        {
                            // v2
                            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(nick);
                            // A refresh is attempted only when a cached status record exists, has
                            // a refresh token, and its RefreshExpires is still later than
                            // AppCache.SystemTime. Otherwise the original error message is
                            // returned.
                            if (taobaoStatus != null && !String.IsNullOrEmpty(taobaoStatus.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(taobaoStatus.RefreshExpires) < 0) // 未过期
                                {
                                    string lastError;
                                    var dyToken = RefreshToken(nick, taobaoStatus.RefreshToken, out lastError);
                                    if (dyToken != null)
                                    {
                                        // The new keys are written into the shared cached record
                                        // first and then persisted with UpdateDYSessionKey.
                                        // R2Expires is set to the current time plus expires_in
                                        // seconds, while RefreshExpires keeps its old value.
                                        taobaoStatus.SessionKey = dyToken.access_token;
                                        taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        taobaoStatus.RefreshToken = dyToken.refresh_token;

                                        UpdateDYSessionKey(taobaoStatus.UserId, taobaoStatus.SessionKey, taobaoStatus.RefreshToken,
                                            taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
                                        // The retry passes its error text into lastError, so on
                                        // this path this call's errorMsg stays null whatever the
                                        // retry reports. Only the retry's returned trade is used.
                                        accessToken = dyToken.access_token;
                                        // 重试
                                        return RequestTradeV2(nick, accessToken, orderId, out lastError);
                                    }
                                }

                            }
                        }
                        // Reached for every error that did not lead to a successful refresh and
                        // retry, including a failed refresh.
                        errorMsg = error.Message;
                    }

                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    // Parse errors are reported with a server-response-exception prefix, and the
                    // method returns null.
                    errorMsg = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }
            return trade;
        }

        /// <summary>
        /// Older single-order lookup against "order.detail". It uses the same refresh-and-retry
        /// path as RequestTradeV2 but parses with ParseTbTrade.
        /// </summary>
        [Obsolete]
        public static Top.Api.Domain.Trade RequestTrade(string nick, string accessToken, long orderId, out String errorMsg)
        {
            errorMsg = null;
            Top.Api.Domain.Trade trade = null;
            var request = new JsonObject();
            // The id is sent with an "A" suffix. ParseTbTrade strips a trailing "A" again, so
            // 12345 is sent as "12345A" and comes back as Tid 12345.
            request.Put("order_id", orderId + "A");

            ResponseResult result = RequestApi(request, "order.detail", accessToken);
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new System.IO.StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data") && json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("list"))
                            {
                                JsonArray lists = data["list"] as JsonArray;
                                // A trade is parsed only when the list holds exactly one entry. An
                                // empty list or several matches return null with no error message.
                                if (lists != null && lists.Count == 1)
                                {
                                    trade = ParseTbTrade(nick, lists.GetObject(0));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("access_token不存在")
                            || error.Message.Contains("access_token已过期"))
                        {
                            // v2
                            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(nick);
                            if (taobaoStatus != null && !String.IsNullOrEmpty(taobaoStatus.RefreshToken))
                            {
                                // The expiry check compares AppCache.SystemTime with the cached
                                // RefreshExpires. An expired refresh token skips straight to
                                // returning the API error.
                                if (AppCache.SystemTime.CompareTo(taobaoStatus.RefreshExpires) < 0) // 未过期
                                {
                                    string lastError;
                                    var dyToken = RefreshToken(nick, taobaoStatus.RefreshToken, out lastError);
                                    if (dyToken != null)
                                    {
                                        taobaoStatus.SessionKey = dyToken.access_token;
                                        taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        taobaoStatus.RefreshToken = dyToken.refresh_token;

                                        UpdateDYSessionKey(taobaoStatus.UserId, taobaoStatus.SessionKey, taobaoStatus.RefreshToken,
                                            taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        // 重试
                                        return RequestTrade(nick, accessToken, orderId, out lastError);
                                    }
                                }

                            }
                        }
                        errorMsg = error.Message;
                    }

                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }
            return trade;
        }

            /// <summary>
            /// Maps one older-format order object and its child lines onto a Trade and its Orders.
            /// Any exception, such as a missing required key or a non-numeric timestamp, is logged
            /// and turns the result into null, which the list methods skip. Money fields arrive in
            /// hundredths and are stored as decimal strings.
            /// </summary>
            [Obsolete]
            public static Top.Api.Domain.Trade ParseTbTrade(string nick, JsonObject json)
        {
            try
            {
                Top.Api.Domain.Trade trade = new Top.Api.Domain.Trade();
                trade.TradeFrom = "DY";
                // SellerNick always carries the "DY:" prefix exactly once, whether or not the
                // caller's nick already has it.
                if (nick.StartsWith("DY:"))
                {
                    trade.SellerNick = nick;
                }
                else
                {
                    trade.SellerNick = "DY:" + nick;
                }
                trade.Type = "fixed";
                trade.AlipayNo = GetStringValue(json["order_id"]);
                // order_id is stored whole in AlipayNo. Tid is the same id without a trailing "A",
                // so "12345A" gives 12345 and "12345" is parsed unchanged.
                if (trade.AlipayNo.EndsWith("A"))
                {
                    trade.Tid = Utility.ParseLong(trade.AlipayNo.Substring(0, trade.AlipayNo.Length - 1));
                }
                else
                {
                    trade.Tid = Utility.ParseLong(trade.AlipayNo);
                }

                string orderStatus = GetStringValue(json["order_status"]);
                trade.Status = ParseStatus(orderStatus);

                string prop = GetStringValue(json["create_time"]);
                // A timestamp is converted only when it has more than 9 characters, so a 10-digit
                // value is parsed, while shorter or empty values leave Created unset.
                if (!String.IsNullOrEmpty(prop) && prop.Length > 9)
                    trade.Created = Utility.ParseDateTime(long.Parse(prop)).ToString("yyyy-MM-dd HH:mm:ss");

                prop = GetStringValue(json["update_time"]);
                if (!String.IsNullOrEmpty(prop) && prop.Length > 9)
                    trade.Modified = Utility.ParseDateTime(long.Parse(prop)).ToString("yyyy-MM-dd HH:mm:ss");

                prop = GetStringValue(json["pay_time"]);
                if (!String.IsNullOrEmpty(prop) && prop.Length > 9)
                {
                    // pay_time may come as a positive number, which gets formatted, or as text
                    // that already contains '-' and ':', which is copied as is. Anything else
                    // leaves PayTime unset.
                    if (Utility.ParseLong(prop) > 0)
                        trade.PayTime = Utility.ParseDateTime(long.Parse(prop)).ToString("yyyy-MM-dd HH:mm:ss");
                    else if (prop.IndexOf("-") > 0 && prop.IndexOf(":") > 0)
                        trade.PayTime = prop;
                }

                prop = GetStringValue(json["logistics_time"]);
                if (!String.IsNullOrEmpty(prop) && prop.Length > 9)
                    trade.ConsignTime = Utility.ParseDateTime(long.Parse(prop)).ToString("yyyy-MM-dd HH:mm:ss");

                trade.BuyerNick = GetStringValue(json["user_name"]);
                if (json.Contains("post_addr"))
                {
                    JsonObject post_addr = json["post_addr"] as JsonObject;
                    if (post_addr.Contains("province"))
                        trade.ReceiverState = GetStringValue((post_addr["province"] as JsonObject)["name"]);
                    if (post_addr.Contains("city"))
                        trade.ReceiverCity = GetStringValue((post_addr["city"] as JsonObject)["name"]);
                    if (post_addr.Contains("town"))
                        trade.ReceiverDistrict = GetStringValue((post_addr["town"] as JsonObject)["name"]);
                    if (post_addr.Contains("detail"))
                        trade.ReceiverAddress = GetStringValue(post_addr["detail"]);

                    if (trade.ReceiverState == null)
                        trade.ReceiverState = string.Empty;

                    // A province ending in 市 is copied into ReceiverCity and the suffix is dropped
                    // from ReceiverState, so "X市" gives state "X" and city "X市". This replaces any
                    // city already read from post_addr.
                    if (trade.ReceiverState != null && trade.ReceiverState.EndsWith("市"))
                    {
                        trade.ReceiverCity = trade.ReceiverState;
                        trade.ReceiverState = trade.ReceiverState.Remove(trade.ReceiverState.Length - 1);
                    }

                    // These empty-string defaults apply only when post_addr is present. Without it
                    // the receiver fields stay null.
                    if (trade.ReceiverCity == null)
                        trade.ReceiverCity = string.Empty;
                }
                trade.ReceiverZip = GetStringValue(json["post_code"]);
                trade.ReceiverName = GetStringValue(json["post_receiver"]);
                // A missing receiver name becomes a fixed placeholder, which also becomes
                // BuyerNick when user_name is empty.
                if (trade.ReceiverName == null)
                    trade.ReceiverName = ("(无名)");

                if (String.IsNullOrEmpty(trade.BuyerNick))
                    trade.BuyerNick = trade.ReceiverName;

                trade.ReceiverMobile = GetStringValue(json["post_tel"]);

                trade.ShippingType = ("express");

                trade.BuyerMessage = GetStringValue(json["buyer_words"]);
                trade.SellerMemo = GetStringValue(json["seller_words"]);

                trade.SellerFlag = (long)GetFlag(GetLongValue(json["seller_remark_stars"]));

                long totalNum = 0;

                double totalFee = 0;
                double discountFee = 0;

                if (json.Contains("child"))
                {
                    trade.Orders = new List<Top.Api.Domain.Order>();
                    JsonArray orders = json["child"] as JsonArray;

                    for (int i = 0; i < orders.Count; i++)
                    {
                        JsonObject order = orders.GetObject(i);
                        Top.Api.Domain.Order subOrder = new Top.Api.Domain.Order();

                        subOrder.Tid = trade.Tid;
                        subOrder.Oid = GetLongValue(order["order_id"]);

                        subOrder.SellerNick = trade.SellerNick;
                        subOrder.OrderFrom = trade.TradeFrom;
                        subOrder.NumIid = GetLongValue(order["product_id"]);
                        subOrder.SkuId = GetStringValue(order["combo_id"]);

                        // A combo_id of "0" is treated as no SKU.
                        if ("0".Equals(subOrder.SkuId))
                            subOrder.SkuId = null;
                        subOrder.Num = GetLongValue(order["combo_num"]);
                        totalNum += subOrder.Num;

                        subOrder.OuterSkuId = GetStringValue(order["code"]);

                        string skupe = GetStringValue(order["spec_desc"]);
                        if (!String.IsNullOrEmpty(skupe))
                        {
                            // spec_desc holds a JSON array of name/value objects, which is
                            // flattened to "name:value" pairs joined by ';', for example
                            // "color:red;size:L". Bad JSON is logged and leaves SkuPropertiesName
                            // unset without failing the trade.
                            JsonArray arr = new JsonArray();
                            try
                            {
                                arr.Import(new JsonTextReader(new StringReader(skupe)));
                                if (arr.Count > 0)
                                {
                                    StringBuilder sb = new StringBuilder();
                                    for (int j = 0; j < arr.Count; j++)
                                    {
                                        JsonObject spec = arr.GetObject(j);
                                        if (sb.Length > 0)
                                            sb.Append(";");
                                        sb.AppendFormat("{0}:{1}", spec["name"], spec["value"]);
                                    }
                                    subOrder.SkuPropertiesName = sb.ToString();
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Utility.WriteLine(ex.ToString());
                            }
                        }

                        subOrder.Title = GetStringValue(order["product_name"]);
                        // combo_amount is a unit price in hundredths. 1990 becomes "19.9", and
                        // subPrice multiplies it by quantity, so with 2 units it is 39.8.
                        subOrder.Price = (GetIntValue(order["combo_amount"]) / 100f).ToString();

                        double subPrice = double.Parse(subOrder.Price) * subOrder.Num;

                        // total_amount is the line total in hundredths. Continuing the example,
                        // 3500 gives 35, so the line DiscountFee is 39.8 - 35 = 4.8, subject to
                        // floating-point rounding in the string.
                        double subTotalFee = GetIntValue(order["total_amount"]) / 100d;

                        subOrder.Payment = subTotalFee.ToString();
                        subOrder.TotalFee = subOrder.Payment;

                        totalFee += subTotalFee;

                        subOrder.DiscountFee = (subPrice - subTotalFee).ToString();
                        discountFee += subTotalFee;

                        subOrder.PicPath = GetStringValue(order["product_pic"]);

                        orderStatus = GetStringValue(order["order_status"]);
                        subOrder.Status = ParseStatus(orderStatus);

                        // When a child still waits for shipping but the trade status differs, the
                        // trade becomes SELLER_CONSIGNED_PART. After that, further children cannot
                        // change it again.
                        if ("WAIT_SELLER_SEND_GOODS".Equals(subOrder.Status) && !"WAIT_SELLER_SEND_GOODS".Equals(trade.Status))
                        {
                            trade.Status = "SELLER_CONSIGNED_PART";
                        }

                        // The refund status of each line is derived from the same raw order_status
                        // string as its normal status.
                        subOrder.RefundStatus = ParseRefundStatus(orderStatus);

                        long logistics_id = GetLongValue(order["logistics_id"]);

                        subOrder.InvoiceNo = GetStringValue(order["logistics_code"]);

                        prop = GetStringValue(order["logistics_time"]);
                        // A child logistics_time is converted only when it has no space. Text that
                        // already looks like a formatted date-time is ignored rather than parsed
                        // as a number.
                        if (!String.IsNullOrEmpty(prop) && !prop.Contains(" "))
                            subOrder.ConsignTime = Utility.ParseDateTime(long.Parse(prop)).ToString("yyyy-MM-dd HH:mm:ss");

                        trade.Orders.Add(subOrder);

                        // The first child line supplies the trade-level item id, price, title and
                        // picture.
                        if (trade.Orders.Count == 1)
                        {
                            trade.NumIid = subOrder.NumIid;
                            trade.Price = subOrder.Price;
                            trade.Title = subOrder.Title;
                            trade.PicPath = subOrder.PicPath;
                        }
                    }
                }

                trade.Num = totalNum;
                // PostFee is post_amount in hundredths, and Payment is order_total_amount in
                // hundredths plus that fee, so 5000 and 1000 give "10" and "60".
                trade.PostFee = (GetIntValue(json["post_amount"]) / 100f).ToString();
                trade.Payment = (GetIntValue(json["order_total_amount"]) / 100d + double.Parse(trade.PostFee)).ToString();
                trade.TotalFee = totalFee.ToString();
                // discountFee holds the sum of the child line totals, so this works out to that
                // sum minus order_total_amount in currency units. For example, lines of 35 and 25
                // with an order total of 50 give 10.
                trade.DiscountFee = (discountFee - (double.Parse(trade.Payment) - double.Parse(trade.PostFee))).ToString();
                return trade;
            }
            catch (System.Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            return null;
        }
    }
}
