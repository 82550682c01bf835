/*
 * Wraps several Douyin shop open-platform calls: logistics tracking, the shop address list, order
 * remarks, trace status records, address-change confirmation and its switch, refund checks, order
 * status, courier deliverability, and a paged download of remarked orders. Each call follows the
 * same path. It builds a JsonObject of parameters and sends it through RequestApi with a method
 * name and access token. It then checks for HTTP 200, parses the body and asks ParseError whether
 * the platform reported a failure. When the error text says the access token is missing or
 * expired, the method looks up the shop's cached status in AppCache and refreshes the token while
 * the refresh token is still valid. It writes the new values back to the cache object and through
 * UpdateDYSessionKey, then calls itself again with the new token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using Top.Api.Domain;
using Jayrock.Json;
using System.IO;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 抖音API帮助器
    /// </summary>
    partial class DouYinUtil
    {
        /// <summary>
        /// Returns one text block that holds either the route lines or error text, so callers
        /// cannot tell success from failure by type. Each route node becomes a line made of a
        /// yyyy-MM-dd HH:mm:ss time, a space and the node content, ending in CRLF. Error text goes
        /// into the same builder. An empty string means the call succeeded but no route list was
        /// found.
        /// </summary>
        public static string RequestLogisticsTrace(string nick, string accessToken, string logistics_code, string track_no)
        {
            // Despite its name, this builder collects the route lines as well as any error text.
            StringBuilder strError = new StringBuilder();

            JsonObject json = new JsonObject();
            // Only the converted code is sent. The retry below passes the raw logistics_code
            // again, so the conversion runs once per attempt rather than twice on the same value.
            json.Put("logistics_code", GetLogisticsDyCode(logistics_code));
            json.Put("track_no", track_no);

            // The nick is not sent to the API; it is used only to find the cached shop status if
            // the token must be refreshed.
            Entities.ResponseResult result = RequestApi(json, "logistics.trackNoRouteDetail", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    // Any parse or cast failure from here on, including a missing "data" object,
                    // lands in the catch below. The caught text is appended after whatever route
                    // lines were already written.
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null == error)
                    {
                        if (parser.Contains("data"))
                        {
                            JsonObject data = parser["data"] as JsonObject;
                            // The node list is read under the "route__node_list" key first and
                            // under "route_node_list" only if the first key yields no array, so
                            // either spelling in the response is accepted.
                            JsonArray route_node_list = data["route__node_list"] as JsonArray;
                            if (null == route_node_list)
                            {
                                route_node_list = data["route_node_list"] as JsonArray;
                            }
                            if (null != route_node_list)
                            {
                                for (int i = 0; i < route_node_list.Count; i++)
                                {
                                    JsonObject jsonTrace = route_node_list.GetObject(i);
                                    // The timestamp is read as a number through its string form
                                    // and converted by Utility.ParseDateTime. A non-numeric value
                                    // makes long.Parse throw, which ends the loop and appends the
                                    // exception message.
                                    DateTime d = Utility.ParseDateTime(long.Parse(jsonTrace["timestamp"].ToString()));
                                    strError.AppendFormat("{0} {1}\r\n", d.ToString("yyyy-MM-dd HH:mm:ss"), jsonTrace["content"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The access token is treated as stale only when the error message
                        // contains one of these two fixed phrases, meaning the token does not
                        // exist or has expired. Any other error is reported as is.
                        if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                        {
                            // Here the cached shop status is found by nick, unlike the remark and
                            // address-confirm methods, which find it by access token.
                            var StatusDY = AppCache.FindTaobaoStatus(nick);
                            if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                            {
                                // The refresh is tried only while the current system time is still
                                // before RefreshExpires; after that the original error is returned
                                // unchanged.
                                if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    // The err output of RefreshToken is not used; a null token
                                    // simply falls through to reporting the original error.
                                    var dyToken = RefreshToken(nick, StatusDY.RefreshToken, out err);
                                    if (null != dyToken)
                                    {
                                        StatusDY.SessionKey = dyToken.access_token;
                                        // The new session expiry is counted from
                                        // AppCache.SystemTime. For example, expires_in of 7200
                                        // gives an R2Expires two hours after the current system
                                        // time. RefreshExpires is left as it was but is still
                                        // passed on for saving.
                                        StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        StatusDY.RefreshToken = dyToken.refresh_token;
                                        // Saves the refreshed session key, refresh token and both
                                        // expiry times so later calls and other methods pick up
                                        // the new token.
                                        UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        // The retried call's result replaces this one entirely, so
                                        // nothing gathered in strError so far is kept.
                                        return RequestLogisticsTrace(nick, accessToken, logistics_code, track_no);
                                    }
                                }
                            }
                        }
                        // Reached for any non-token error, and also when no cached status, no
                        // refresh token, an expired refresh window or a failed refresh prevents
                        // the retry.
                        strError.AppendLine(error.Message);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    strError.AppendLine("服务器响应异常：" + ex.Message);
                }
            }
            else
            {
                // A non-200 HTTP status is turned into text by Utility.ParseError and added after
                // a fixed prefix meaning the Douyin service could not be reached.
                strError.AppendLine("无法访问抖音服务：" + Utility.ParseError(result.Status).Error);
            }

            return strError.ToString();
        }

        /// <summary>
        /// 拉取地址库列表
        /// </summary>
        /// <param name="shopId"></param>
        /// <param name="accessToken"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static JsonArray RequestAddressList(long shopId, string accessToken, out string errorMsg)
        {
            errorMsg = null;
            JsonArray addressList = null;

            JsonObject json = new JsonObject();
            json.Put("shop_id", shopId);
            json.Put("page_size", 20);
            json.Put("page_no", 1);
            json.Put("order_by", "desc");
            json.Put("order_field", "update_time");

            Entities.ResponseResult result = RequestApi(json, "address.list", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null == error)
                    {
                        // A response with no "data" or no "address_list" returns null with
                        // errorMsg still null, which looks the same as an empty result to the
                        // caller.
                        if (parser.Contains("data") && parser.Contains("data"))
                        {
                            JsonObject data = parser["data"] as JsonObject;
                            if (data.Contains("address_list"))
                            {
                                addressList = data["address_list"] as JsonArray;
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    // The prefix means the server's response could not be handled, and it is
                    // followed by the exception message.
                    errorMsg = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }

            return addressList;
        }

        /// <summary>
        /// 添加抖店订单备注
        /// </summary>
        public static string PostOrderRemarkAdd(string accessToken, long orderId, int star, string remark)
        {
            JsonObject json = new JsonObject();
            // The order id is sent as a string rather than a number.
            json.Put("order_id", orderId.ToString());
            // A null or empty remark is replaced by a single space, so the request always carries
            // a non-empty remark value.
            json.Put("remark", string.IsNullOrEmpty(remark) ? " " : remark);
            json.Put("is_add_star", "true");
            json.Put("star", GetFlag(star));

            Entities.ResponseResult result = RequestApi(json, "order.addOrderRemark", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null == error)
                    {
                        return null;
                    }
                    else
                    {
                        // Same stale-token test as the other methods; on a successful refresh the
                        // remark is posted again with the new token.
                        if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                        {
                            // The status is found by the access token that just failed, together
                            // with the fixed argument 11, rather than by nick. The shop's Nick is
                            // then read from the status for the refresh call.
                            var StatusDY = AppCache.FindTaobaoStatus(11, accessToken);
                            if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    var dyToken = RefreshToken(StatusDY.Nick, StatusDY.RefreshToken, out err);
                                    if (null != dyToken)
                                    {
                                        StatusDY.SessionKey = dyToken.access_token;
                                        StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        StatusDY.RefreshToken = dyToken.refresh_token;
                                        UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        // The retry posts the same order, star and remark, so its
                                        // result is the only one returned.
                                        return PostOrderRemarkAdd(accessToken, orderId, star, remark);
                                    }
                                }
                            }
                        }
                        return error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    // Unlike the list-style methods, the exception message is returned here
                    // without a prefix.
                    return ex.Message;
                }
            }
            else
            {
                return "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }
        }

        /// <summary>
        /// 批量添加"应用已接单"状态
        /// </summary>
        /// <param name="codes">物流单号</param>
        internal static void TraceBatchRecord(List<Entities.WlbWaybillCodeV2> codes, string status)
        {
            List<Trade> trades = new List<Trade>();
            foreach (Entities.WlbWaybillCodeV2 code in codes)
            {
                if (code.SellerNick.StartsWith("DY:"))
                {
                    // This Trade is only used when OrderId holds a single id; the comma branch
                    // builds its own Trade objects instead.
                    Trade trade = new Trade();
                    trade.SellerNick = code.SellerNick;

                    if (code.OrderId.Contains(","))
                    {
                        string[] ary = code.OrderId.Split(',');
                        foreach (string item in ary)
                        {
                            Trade itemTrade = new Trade();
                            itemTrade.SellerNick = code.SellerNick;
                            itemTrade.Tid = Utility.ParseLong(item);
                            if (itemTrade.Tid > 0)
                                trades.Add(itemTrade);
                        }
                    } else {
                        trade.Tid = Utility.ParseLong(code.OrderId);
                        if (trade.Tid > 0)
                            trades.Add(trade);
                    }
                }
            }

            // Nothing is sent when no usable Douyin order id was found.
            if (trades.Count > 0)
                TraceBatchRecord(trades, status);
        }

        /// <summary>
        /// 批量添加"应用已接单"状态
        /// </summary>
        /// <param name="trades">订单</param>
        /// <param name="status">添加应用已接单传WaitingList，添加预约配送状态传DeliveryBooked</param>
        internal static void TraceBatchRecord(List<Trade> trades, string status)
        {
            // Keys are the full seller nicks, prefix included; each list keeps the trades in their
            // input order.
            Dictionary<string, List<Trade>> l = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("DY:"))
                {
                    if (!l.ContainsKey(trade.SellerNick))
                        l[trade.SellerNick] = new List<Trade>();

                    l[trade.SellerNick].Add(trade);
                }
            }

            foreach (string nick in l.Keys)
            {
                // The cached status supplies the token. Without one the shop's trades cannot be
                // sent, so the group is dropped.
                var cacheDY = AppCache.FindTaobaoStatus(nick);

                if (null == cacheDY)
                    continue;

                var tradesBatch = new List<Trade>();
                foreach (var item in l[nick])
                {
                    tradesBatch.Add(item);

                    // When a batch reaches 20 it is sent at once and cleared. The same list object
                    // is reused, so TraceBatchRecordDo must finish with it before returning.
                    if (tradesBatch.Count >= 20)
                    {
                        TraceBatchRecordDo(cacheDY.Nick, cacheDY.SessionKey, tradesBatch, status);
                        tradesBatch.Clear();
                    }
                }

                // Sends whatever is left after the last full batch of 20.
                if (tradesBatch.Count > 0)
                    TraceBatchRecordDo(cacheDY.Nick, cacheDY.SessionKey, tradesBatch, status);
            }
        }

        /// <summary>
        /// Sends one trace.batchRecord request that gives every trade in the list the same status
        /// and the same record time, taken from AppCache.SystemTime when the request is built.
        /// Nothing is returned. A non-200 response is ignored, and platform errors and exceptions
        /// are only written to the log.
        /// </summary>
        internal static void TraceBatchRecordDo(string nick, string accessToken, List<Trade> trades, string status)
        {
            JsonArray jsonArray = new JsonArray();
            foreach (Trade trade in trades)
            {
                JsonObject json = new JsonObject();
                json.Put("order_id", trade.Tid.ToString());
                json.Put("status", status);
                // All entries share this time down to the second, and it is formatted rather than
                // sent as a number.
                json.Put("record_time", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
                jsonArray.Add(json);
            }

            JsonObject jsonKP = new JsonObject();
            jsonKP.Put("trace_list", jsonArray);

            Entities.ResponseResult result = RequestApi(jsonKP, "trace.batchRecord", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null != error)
                    {
                        // On a stale token the shop status is found by nick, refreshed and saved,
                        // and then the same batch is sent again with the new token.
                        if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                        {
                            var StatusDY = AppCache.FindTaobaoStatus(nick);
                            if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    var dyToken = RefreshToken(nick, StatusDY.RefreshToken, out err);
                                    if (null != dyToken)
                                    {
                                        StatusDY.SessionKey = dyToken.access_token;
                                        StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        StatusDY.RefreshToken = dyToken.refresh_token;
                                        UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        // This retry's result is not returned: execution carries
                                        // on after it, so the first call's error message is still
                                        // written to the log below.
                                        TraceBatchRecordDo(nick, accessToken, trades, status);
                                    }
                                }
                            }
                        }

                        Utility.WriteLine(error.Message);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// 地址变更确认
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="orderId"></param>
        /// <param name="isApproved">:true or false Apply为true时 Applying为false， 参数填反了会导致报错。</param>
        /// <returns></returns>
        public static string AddressChangeConfirm(string accessToken, long orderId, string isApproved)
        {
            JsonObject json = new JsonObject();
            json.Put("order_id", orderId.ToString());
            json.Put("is_approved", isApproved);

            Entities.ResponseResult result = RequestApi(json, "order.addressConfirm", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null == error)
                    {
                        return null;
                    }
                    else
                    {
                        if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                        {
                            // The cached status is found by the failing access token together with
                            // the fixed argument 11, the same as in PostOrderRemarkAdd.
                            var StatusDY = AppCache.FindTaobaoStatus(11, accessToken);
                            if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    var dyToken = RefreshToken(StatusDY.Nick, StatusDY.RefreshToken, out err);
                                    if (null != dyToken)
                                    {
                                        StatusDY.SessionKey = dyToken.access_token;
                                        StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        StatusDY.RefreshToken = dyToken.refresh_token;
                                        UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        // The retry sends the same order id and approval value
                                        // with the new token.
                                        return AddressChangeConfirm(accessToken, orderId, isApproved);
                                    }
                                }
                            }
                        }
                        return error.Message;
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
                return "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }
        }

        /// <summary>
        /// Sets the shop-wide address-change switch. The flag is sent as 1 or 0, not as a boolean.
        /// Returns null on success and error text on failure, with the same token refresh and retry
        /// as the other methods.
        /// </summary>
        public static string AddressAppliedSwitch(string accessToken, bool isAllowed)
        {
            JsonObject json = new JsonObject();
            json.Put("is_allowed", isAllowed ? 1 : 0);

            Entities.ResponseResult result = RequestApi(json, "order.AddressAppliedSwitch", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null == error)
                    {
                        return null;
                    }
                    else
                    {
                        if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                        {
                            // The status is again found by the failing access token together with
                            // the fixed argument 11, since this method has no nick parameter.
                            var StatusDY = AppCache.FindTaobaoStatus(11, accessToken);
                            if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    var dyToken = RefreshToken(StatusDY.Nick, StatusDY.RefreshToken, out err);
                                    if (null != dyToken)
                                    {
                                        StatusDY.SessionKey = dyToken.access_token;
                                        StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        StatusDY.RefreshToken = dyToken.refresh_token;
                                        UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        return AddressAppliedSwitch(accessToken, isAllowed);
                                    }
                                }
                            }
                        }
                        return error.Message;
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
                return "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }
        }

        /// <summary>
        /// 是否正在处理退款
        /// </summary>
        [Obsolete]
        public static bool? HasWaitProcessRefund(string nick, string accessToken, long orderId, out string errorMsg)
        {
            errorMsg = null;
            bool? hasWaitProcessRefund = null;

            JsonObject json = new JsonObject();
            json.Put("order_id", orderId.ToString());

            Entities.ResponseResult result = RequestApi(json, "afterSale.refundProcessDetail", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null == error)
                    {
                        if (parser.Contains("data"))
                        {
                            JsonObject data = parser["data"] as JsonObject;
                            // A "data" object without "process_info" makes the read below throw;
                            // the catch then sets errorMsg and the result stays null.
                            JsonObject process_info = data["process_info"] as JsonObject;

                            int reason_type = GetIntValue(process_info["aftersale_status"]);

                            // Only the single value 6 counts as true; every other status,
                            // including one that GetIntValue cannot read, gives false.
                            if (6 == reason_type)
                                hasWaitProcessRefund = true;
                            else
                                hasWaitProcessRefund = false;
                        }
                        else
                        {
                            hasWaitProcessRefund = false;
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                        {
                            var StatusDY = AppCache.FindTaobaoStatus(nick);
                            if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    var dyToken = RefreshToken(nick, StatusDY.RefreshToken, out err);
                                    if (null != dyToken)
                                    {
                                        StatusDY.SessionKey = dyToken.access_token;
                                        StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        StatusDY.RefreshToken = dyToken.refresh_token;
                                        UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        // The retry's out value and return value replace this
                                        // attempt's completely.
                                        return HasWaitProcessRefund(nick, accessToken, orderId, out errorMsg);
                                    }
                                }
                            }
                        }
                        // The platform message is kept as errorMsg unless the error code is
                        // exactly "7". In that case the error is cleared and the answer becomes
                        // false, so the caller sees it as a success.
                        errorMsg = error.Message;
                        if ("7".Equals(error.Error))
                        {
                            errorMsg = null;
                            hasWaitProcessRefund = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }

            return hasWaitProcessRefund;
        }

        /// <summary>
        /// Answers the same question from the full order fetched by RequestTradeV2 instead of the
        /// after-sale call. The result and tradeStatus are filled only when RequestTradeV2 returns
        /// a trade and leaves errorMsg null; otherwise both stay null and errorMsg carries any
        /// failure.
        /// </summary>
        public static bool? HasWaitProcessRefundV2(string nick, string accessToken, long orderId, out string tradeStatus, out string errorMsg)
        {
            tradeStatus = null;
            errorMsg = null;
            bool? hasWaitProcessRefund = null;

            // errorMsg is overwritten by RequestTradeV2, so the null set just above is only a
            // default. Any token refresh is left to RequestTradeV2.
            Trade trade = RequestTradeV2(nick, accessToken, orderId, out errorMsg);

            if (null == errorMsg && null != trade)
            {
                tradeStatus = trade.Status;
                hasWaitProcessRefund = HasWaitProcessRefundV2(trade);
            }

            return hasWaitProcessRefund;
        }

        /// <summary>
        /// Returns true when any order line in the trade has a non-empty RefundStatus, no matter
        /// what that status says. A trade with null Orders, or with no such line, gives false. The
        /// trade itself must not be null.
        /// </summary>
        public static bool HasWaitProcessRefundV2(Trade trade)
        {
            bool hasWaitProcessRefund = false;

            if (null != trade.Orders)
            {
                foreach (Order order in trade.Orders)
                {
                    if (!string.IsNullOrEmpty(order.RefundStatus))
                    {
                        hasWaitProcessRefund = true;
                        break;
                    }
                }
            }

            return hasWaitProcessRefund;
        }

        /// <summary>
        /// 请求订单状态
        /// </summary>
        public static int RequestOrderStatus(string nick, string accessToken, long orderId, out string errorMsg)
        {
            errorMsg = null;
            int order_status = 0;

            JsonObject json = new JsonObject();
            // This call sends the id under the key "shop_order_id", not "order_id".
            json.Put("shop_order_id", orderId.ToString());

            Entities.ResponseResult result = RequestApi(json, "order.orderDetail", accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject parser = new JsonObject();
                try
                {
                    parser.Import(new JsonTextReader(new StringReader(result.Text)));
                    Entities.ResponseError error = ParseError(parser);
                    if (null == error)
                    {
                        if (parser.Contains("data"))
                        {
                            JsonObject data = parser["data"] as JsonObject;
                            JsonObject shop_order_detail = data["shop_order_detail"] as JsonObject;

                            // A missing "shop_order_detail" makes this line throw; the catch then
                            // sets errorMsg and the result stays 0.
                            order_status = GetIntValue(shop_order_detail["order_status"]);
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                        {
                            var StatusDY = AppCache.FindTaobaoStatus(nick);
                            if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    var dyToken = RefreshToken(nick, StatusDY.RefreshToken, out err);
                                    if (null != dyToken)
                                    {
                                        StatusDY.SessionKey = dyToken.access_token;
                                        StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                        StatusDY.RefreshToken = dyToken.refresh_token;
                                        UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                        accessToken = dyToken.access_token;
                                        return RequestOrderStatus(nick, accessToken, orderId, out errorMsg);
                                    }
                                }
                            }
                        }
                        errorMsg = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
            }

            return order_status;
        }

        /// <summary>
        /// Asks whether one courier can deliver this order, using the shop's stored address as the
        /// sender. Returns is_deliverable from the first express entry of the first order in the
        /// response, or null when no address is found, the call fails, or the response has no such
        /// entry. When no address is found at all, no request is made and errorMsg stays null.
        /// </summary>
        public static bool? RequestDeliveryExpressByOrder(string nick, string accessToken, long orderId, string express_code, out string errorMsg)
        {
            bool? isDeliverable = null;
            errorMsg = null;
            // The shop's own address is tried first, then the address stored for the main account
            // nick from Utility.TaobaoMainNick.
            var addrMain = AppCache.GetShopMail(nick);
            if (null == addrMain)
            {
                addrMain = AppCache.GetShopMail(Utility.TaobaoMainNick);
            }

            if (null != addrMain)
            {
                JsonObject param = new JsonObject();
                JsonObject address = new JsonObject();
                // The stored address holds its parts separated by '|'. For example, "P|C|D|Street
                // 1" fills province, city, district and detail in that order. Only as many fields
                // are sent as there are parts, and any parts after the fourth are ignored.
                string[] ary = addrMain.Address.Split(new char[] { '|' });
                if (ary.Length >= 1)
                {
                    address.Put("province_name", ary[0]);
                }
                if (ary.Length >= 2)
                {
                    address.Put("city_name", ary[1]);
                }
                if (ary.Length >= 3)
                {
                    address.Put("district_name", ary[2]);
                }
                if (ary.Length >= 4)
                {
                    address.Put("detail_address", ary[3]);
                }
                param.Put("sender_address", address);

                JsonArray j_order_info_list = new JsonArray();
                JsonObject j_oinfo = new JsonObject();
                // Unlike the other calls here, the order id is sent as a number rather than a
                // string. Only the one courier code is listed for it.
                j_oinfo.Put("order_id", orderId);
                JsonArray j_express_list = new JsonArray();
                j_express_list.Add(express_code);
                j_oinfo.Put("express_list", j_express_list);
                j_order_info_list.Add(j_oinfo);
                param.Put("order_info_list", j_order_info_list);

                Entities.ResponseResult result = RequestApi(param, "logistics.getRecommendedAndDeliveryExpressByOrder", accessToken);
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    JsonObject parser = new JsonObject();
                    try
                    {
                        parser.Import(new JsonTextReader(new StringReader(result.Text)));
                        Entities.ResponseError error = ParseError(parser);
                        if (null == error)
                        {
                            if (parser.Contains("data"))
                            {
                                // Here "data" is read as an array with one entry per order, not as
                                // an object.
                                JsonArray data = parser["data"] as JsonArray;
                                if (data.Count > 0)
                                {
                                    // Only the first order and its first express entry are read,
                                    // which matches the single order and single courier sent in
                                    // the request.
                                    JsonArray express_info_list = data.GetObject(0)["express_info_list"] as JsonArray;
                                    if (null != express_info_list && express_info_list.Count > 0)
                                    {
                                        JsonObject info = express_info_list.GetObject(0);
                                        isDeliverable = GetBooleanValue(info["is_deliverable"]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期"))
                            {
                                var StatusDY = AppCache.FindTaobaoStatus(nick);
                                if (null != StatusDY && !string.IsNullOrEmpty(StatusDY.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(StatusDY.RefreshExpires) < 0)
                                    {
                                        string err = null;
                                        var dyToken = RefreshToken(nick, StatusDY.RefreshToken, out err);
                                        if (null != dyToken)
                                        {
                                            StatusDY.SessionKey = dyToken.access_token;
                                            StatusDY.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                            StatusDY.RefreshToken = dyToken.refresh_token;
                                            UpdateDYSessionKey(StatusDY.UserId, StatusDY.SessionKey, StatusDY.RefreshToken, StatusDY.R2Expires, StatusDY.RefreshExpires);
                                            accessToken = dyToken.access_token;
                                            // The retry rebuilds the sender address from the cache
                                            // and sends the request again with the new token.
                                            return RequestDeliveryExpressByOrder(nick, accessToken, orderId, express_code, out errorMsg);
                                        }
                                    }
                                }
                            }
                            errorMsg = error.Message;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "服务器响应异常：" + ex.Message;
                    }
                }
                else
                {
                    errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
                }
            }

            return isDeliverable;
        }

        #region 获取抖店订单备注

        /// <summary>
        /// 通过接口获取本地订单备注
        /// </summary>
        /// <param name="tbs"></param>
        /// <param name="dateBeing"></param>
        /// <param name="dateEnd"></param>
        internal static void RequestMemoList(DataProviders.Entities.TaobaoStatus tbs, string dateBeing, string dateEnd)
        {
            // dateBeingTmp moves forward page by page while dateEnd stays fixed. For example, a
            // full page of 50 whose last entry has PushTime T asks next for T to dateEnd.
            string dateBeingTmp = dateBeing;
            Trans.MyWebClient httpClient = new Trans.MyWebClient();
            httpClient.Encoding = Encoding.UTF8;

            // The int.MaxValue bound only caps the counter; the loop actually ends through the
            // break statements below.
            for (int i = 0; i < int.MaxValue; i++)
            {
                System.Collections.Specialized.NameValueCollection forms = new System.Collections.Specialized.NameValueCollection();
                forms.Add("service", "ExpressService");
                forms.Add("action", "GetDouDianTradeMemoList");
                forms.Add("param1", tbs.UserId.ToString());
                forms.Add("param2", dateBeingTmp);
                forms.Add("param3", dateEnd);

                Evmenia.DranoNo.Windows.Entities.ResponseResult result = new Entities.ResponseResult();
                result.Text = httpClient.Post(Utility.GetHttpServerAddress(), forms);
                result.Status = httpClient.StatusCode;

                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    // The server's error format is checked on the raw text before it is parsed as
                    // an array; a reported error stops the download.
                    Entities.ResponseError error = Utility.ParseError(result.Text);
                    if (null == error)
                    {
                        JsonArray jsonArray = new JsonArray();
                        try
                        {
                            jsonArray.Import(new JsonTextReader(new StringReader(result.Text)));

                            if (jsonArray.Count > 0)
                            {
                                List<Top.Api.Domain.Trade> trades = new List<Top.Api.Domain.Trade>();
                                for (int j = 0; j < jsonArray.Count; j++)
                                {
                                    JsonObject parser = jsonArray.GetObject(j);
                                    // Each entry must carry a numeric OrderId. A missing or
                                    // non-numeric value throws, which stops the whole download,
                                    // including any pages not yet fetched; trades gathered so far
                                    // on this page are not saved.
                                    long tid = long.Parse(parser["OrderId"].ToString());

                                    string errorMsg = null;
                                    // The shop's cached nick and session key are used for every
                                    // order. An order that cannot be fetched is skipped, and its
                                    // error message is dropped.
                                    Top.Api.Domain.Trade trade = RequestTradeV2(tbs.Nick, tbs.SessionKey, tid, out errorMsg);
                                    if (null != trade)
                                    {
                                        trades.Add(trade);
                                    }
                                }

                                if (trades.Count > 0)
                                {
                                    // Each page is saved as soon as its orders are fetched, so
                                    // pages finished before a later failure stay saved.
                                    Dbase.TBTradeManager.SaveTrades(trades);
                                }
                            }

                            // A page of fewer than 50 entries, including an empty one, is taken as
                            // the last; 50 or more means more may follow.
                            if (jsonArray.Count < 50)
                            {
                                break;
                            }
                            else
                            {
                                dateBeingTmp = jsonArray.GetObject(jsonArray.Count - 1)["PushTime"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                            break;
                        }
                    }
                    else
                    {
                        Utility.WriteLine("DownloadMemo Error:" + error.Message);
                        break;
                    }
                }
                else
                {
                    Utility.WriteLine("DownloadMemo Error:" + result.Status);
                    break;
                }
            }
            httpClient = null;
        }

        #endregion
    }
}
