/*
 * Talks to the Weidian open API over HTTP: it exchanges and refreshes OAuth tokens, pages through
 * the ids of orders changed since a given time, fetches each order and converts it into the
 * Top.Api Trade and Order model, and posts shipping and note changes. Each call to ApiUrl sends a
 * JSON "param" object and a "public" header naming the method and the access token. Replies carry
 * data under "result", or a "status" object in which code "0" is treated as success. The usual
 * order is RequestTradeIds, then RequestTrades with the returned map of id to update time.
 * RequestTrades keeps a static cache of converted trades when it stops on an error, so a repeated
 * call can skip orders it already fetched. PostDeliver, ModifyNote and TestSessionKey refresh the
 * stored token themselves when the service answers with status 10016 or 10013.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Net;
using System.Collections.Specialized;

using Top.Api;
using Top.Api.Util;
using Top.Api.Response;
using Top.Api.Request;
using Top.Api.Domain;
using DataProviders=Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 微店接口工具类
    /// </summary>
    class WeiDianUtil
    {
        /// <summary>
        /// Progress callback taking a total and a position. RequestTradeIds passes the window count
        /// and the 1-based window number once per page read. RequestTrades passes the id count and
        /// a 0-based running index each time a trade is added or taken from the cache.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);

        public const string APPKEY = "YOUR_WEIDIAN_APPKEY";
        /// <summary>
        /// Sent with the authorization-code exchange in RequestToken.
        /// </summary>
        public static string SECRET = Properties.Resources.WEIDIAN_SECRET;
        /// <summary>
        /// Replaced in the static constructor when the WeiDianRedirectUrl setting is non-empty.
        /// </summary>
        public static string REDIRECT_URL = "http://www.shop-tools.example/weidian";
        /// <summary>
        /// Default base address for API calls. The static constructor replaces it when the
        /// WeiDianApiProxyUrl setting is non-empty, and ApiUrl falls back to it.
        /// </summary>
        public static string API_URL = "https://api.vdian.com/api";
        /// <summary>
        /// Resolves the API address on first use and keeps it. A non-empty WDApiProxyUrl setting
        /// wins; otherwise API_URL is used. By that point API_URL already carries any
        /// WeiDianApiProxyUrl override, because the static constructor runs before any static
        /// member is read. Later changes to either setting are not picked up while the process
        /// runs.
        /// </summary>
        public static string ApiUrl
        {
            get
            {
                if (apiProxyUrl == null)
                {
                    string proxyUrl = AppCache.GetSystemSettingValue("WDApiProxyUrl", null);
                    if (!string.IsNullOrEmpty(proxyUrl))
                    {
                        apiProxyUrl = proxyUrl;
                    }
                    else
                    {
                        apiProxyUrl = API_URL;
                    }
                }
                return apiProxyUrl;
            }
        }
        /// <summary>
        /// Null until ApiUrl first resolves it, then reused for every later call.
        /// </summary>
        private static string apiProxyUrl = null;

        /// <summary>
        /// Maps a Weidian express_type id to a logistics company code. The static constructor fills
        /// it once, and GetLogisticsCode, GetLogisticsId and ParseTbTrade read it.
        /// </summary>
        private static Dictionary<long, string> logisticsMap = new Dictionary<long, string>();
        /// <summary>
        /// Holds converted trades keyed as "order id:update time". RequestTrades fills it only when
        /// it stops on an error, and clears it when a run ends without one.
        /// </summary>
        private static Dictionary<string, Trade> TradeCache = new Dictionary<string, Trade>();

        /// <summary>
        /// Fills the id-to-code table by key assignment, so a repeated id would overwrite the
        /// earlier entry. The code HTKY is stored under two ids, 5 and 21.
        /// </summary>
        private static void InitLogisticsMap()
        {
            logisticsMap[1] = "SF";//顺丰速运
            logisticsMap[2] = "YTO";//圆通速递
            logisticsMap[3] = "ZTO";//中通速递
            logisticsMap[4] = "STO";//申通快递
            logisticsMap[5] = "HTKY";//汇通快运
            logisticsMap[6] = "YUNDA";//韵达快运
            logisticsMap[7] = "ZJS";//宅急送
            logisticsMap[8] = "FEDEX";//fedex
            logisticsMap[9] = "EMS";//EMS
            logisticsMap[20] = "QFKD";//全峰速递
            logisticsMap[21] = "HTKY";//汇通快递
            logisticsMap[22] = "UC";//优速快递
            logisticsMap[23] = "FAST";//快捷速递
            logisticsMap[24] = "DBKD";//D速快递
            logisticsMap[25] = "POST";//邮政(协办)
            logisticsMap[26] = "微特派";//微特派
            logisticsMap[27] = "LB";//龙邦物流
            logisticsMap[28] = "SURE";//速尔物流
            logisticsMap[29] = "DISTRIBUTOR_772164";//如风达
            logisticsMap[608] = "UPS";//ups
            logisticsMap[609] = "USPS";//USPS
            logisticsMap[610] = "Skynet";//Skynet
            logisticsMap[38248] = "GTO";//国通快递
            logisticsMap[42975] = "TTKDEX";//天天快递
            logisticsMap[260703] = "ZTKY";//中铁快运
            logisticsMap[260704] = "DISTRIBUTOR_11956038";//生活诚品
            logisticsMap[260705] = "NEDA";//城市100
            logisticsMap[260707] = "DISTRIBUTOR_1676073";//海航天天
            logisticsMap[260708] = "DISTRIBUTOR_525933";//亚风
            logisticsMap[301465] = "JIAJI";//佳吉物流
            logisticsMap[301469] = "蓝天快递";//蓝天快递
            logisticsMap[329724] = "DISTRIBUTOR_1710055";//卡行天下
            logisticsMap[341539] = "POSTB";//邮政
            logisticsMap[576454] = "DISTRIBUTOR_12017865";
            logisticsMap[616246] = "JDKD";//京东快递
            logisticsMap[651663] = "YCT";//一柒天运
            logisticsMap[676951] = "HOAU";//好奥快递
        }

        /// <summary>
        /// Runs before any member of the class is used. It loads the logistics table, then applies
        /// the optional setting overrides for the API and redirect addresses, which ApiUrl later
        /// builds on.
        /// </summary>
        static WeiDianUtil()
        {
            InitLogisticsMap();
            string proxyUrl = AppCache.GetSystemSettingValue("WeiDianApiProxyUrl", null);
            if (!string.IsNullOrEmpty(proxyUrl))
            {
                API_URL = proxyUrl;
            }
            string redirectUrl = AppCache.GetSystemSettingValue("WeiDianRedirectUrl", null);
            if (!string.IsNullOrEmpty(redirectUrl))
            {
                REDIRECT_URL = redirectUrl;
            }
        }

        /// <summary>
        /// Returns the mapped code, or "OTHER" for an id not in the table; for example, 10 gives
        /// "OTHER" because the table jumps from 9 to 20.
        /// </summary>
        public static string GetLogisticsCode(long id)
        {
            if (logisticsMap.ContainsKey(id))
            {
                return logisticsMap[id];
            }
            return "OTHER";
        }
        /// <summary>
        /// Reverse lookup by a linear scan of the table. "FWSY" is treated as "SF" and so gives 1,
        /// while an unknown or null code gives 0. HTKY sits under both 5 and 21, so the id returned
        /// for it depends on the dictionary's enumeration order.
        /// </summary>
        public static long GetLogisticsId(string code)
        {
            if ("FWSY".Equals(code))
            {
                code = "SF";
            }
            foreach (long id in logisticsMap.Keys)
            {
                if (logisticsMap[id].Equals(code))
                    return id;
            }
            return 0;
        }
        /// <summary>
        /// Exchanges an authorization code for a token at the oauth2 address beside ApiUrl. Returns
        /// null with errorMsg set when the service refuses or the body cannot be parsed. A non-OK HTTP status returns null with errorMsg left null.
        /// </summary>
        public static WeiDianToken RequestToken(string code, out string errorMsg)
        {
            // Stays null; a successful parse returns directly from inside the try.
            WeiDianToken result = null;
            errorMsg = null;
            NameValueCollection body = new NameValueCollection();
            body.Add("grant_type", "authorization_code");
            body.Add("appkey", APPKEY);
            body.Add("secret", SECRET);
            body.Add("code", code);
            MyWebClient myClient = new MyWebClient();
            // Builds the OAuth address by cutting ApiUrl at its last '/'. A base ending in "/api"
            // therefore becomes its parent followed by "/oauth2/access_token".
            string responseBody = myClient.Post(ApiUrl.Substring(0, ApiUrl.LastIndexOf('/')) + "/oauth2/access_token", body);
            // StatusCode is read after Post, and this value alone decides which branch runs below.
            HttpStatusCode responseCode = myClient.StatusCode;
            myClient = null;
            if (responseCode.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responseBody))
                {
                    JsonObject jObject = new JsonObject();
                    try
                    {
                        jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                        // A "result" object holds the token fields; a reply with only "status"
                        // carries the refusal reason.
                        if (jObject.Contains("result"))
                        {
                            JsonObject data = jObject["result"] as JsonObject;
                            return WeiDianToken.Parse(data);
                        }
                        else if (jObject.Contains("status"))
                        {
                            JsonObject status = jObject["status"] as JsonObject;
                            // A status without status_reason leaves errorMsg null, so the caller
                            // receives null with no message.
                            if (status.Contains("status_reason"))
                            {
                                errorMsg = "授权失败：" + status["status_reason"].ToString();
                            }
                        }
                        else
                        {
                            errorMsg = "授权失败，缺少返回结果：" + responseBody;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parse failures are logged and turned into the message, and the method
                        // then returns null.
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "授权失败：" + ex.Message;
                    }
                }
                else
                {
                    errorMsg = "授权失败：无法访问微店服务";
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same OAuth endpoint family as RequestToken, with grant_type refresh_token. A
        /// non-OK status, an empty body, a missing "result" or an exception all yield null without
        /// a message. TestSessionKey, PostDeliver and ModifyNote read null as a failed refresh.
        /// </summary>
        public static WeiDianToken RefreshToken(string nick, string refresh_token)
        {
            WeiDianToken result = null;
            NameValueCollection body = new NameValueCollection();
            body.Add("grant_type", "refresh_token");
            body.Add("appkey", APPKEY);
            body.Add("refresh_token", refresh_token);
            MyWebClient myClient = new MyWebClient();
            string responseBody = myClient.Post(ApiUrl.Substring(0, ApiUrl.LastIndexOf('/')) + "/oauth2/refresh_token", body);
            HttpStatusCode responseCode = myClient.StatusCode;
            myClient = null;
            if (responseCode.Equals(HttpStatusCode.OK) && !string.IsNullOrEmpty(responseBody))
            {
                JsonObject jObject = new JsonObject();
                try
                {
                    jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                    if (jObject.Contains("result"))
                    {
                        JsonObject data = jObject["result"] as JsonObject;
                        return WeiDianToken.Parse(data);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return result;
        }
        /// <summary>
        /// Collects the ids of orders updated from update_start up to AppCache.SystemTime, each
        /// mapped to that order's update_time. The span is split into windows queried page by page
        /// with vdian.order.list.get. The first error stops all querying and is returned in
        /// errorMsg, together with whatever ids were gathered so far.
        /// </summary>
        public static Dictionary<long, string> RequestTradeIds(string sessionKey, string update_start, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            Dictionary<long, string> result = new Dictionary<long, string>();
            MyWebClient myClient = new MyWebClient();
            // update_start must match "yyyy-MM-dd HH:mm:ss" exactly, or ParseExact throws before
            // any request is made.
            DateTime minTime = DateTime.ParseExact(update_start, "yyyy-MM-dd HH:mm:ss", null);
            DateTime now = AppCache.SystemTime;
            TimeSpan areaTimeSpan = now - minTime;

            // Window length in minutes, which equals three days.
            int areaTimeStep = 4320; //分钟
            // For example, an update_start seven days before now gives 10080 / 4320 = 2.33,
            // rounded up to 3 windows. A start at or after now gives zero or fewer, so no request
            // is made and the result is empty.
            int areaStepCount = (int)Math.Ceiling(areaTimeSpan.TotalMinutes / areaTimeStep);
             
            DateTime areaTime = minTime;
            for (int areaStep = 1; areaStep <= areaStepCount; areaStep++)
            {
                // Each window starts at a fixed offset from minTime. The last window may end after
                // now, and that end is still sent unchanged as update_end.
                areaTime = minTime.AddMinutes(areaTimeStep * (areaStep - 1));
                // Stops at the first window that starts at or after now, or once any page has set
                // errorMsg.
                if (areaTime.CompareTo(now) >= 0 || errorMsg != null) break;
                // Page size requested. A reply listing fewer orders than this ends the window.
                int pageLimit = 50;
                string thirdUpdateEnd = areaTime.AddMinutes(areaTimeStep).ToString("yyyy-MM-dd HH:mm:ss");
                // Retry counters keyed by the window bounds plus the page number. They are
                // recreated for each window.
                Dictionary<string, int> errorStatus = new Dictionary<string, int>();
                // Every path that does not reach a continue falls through to the break at the
                // bottom. Each page therefore moves on, retries, or ends the window.
                for (int pageIndex = 1; pageIndex < int.MaxValue; pageIndex++)
                {
                    JsonObject pr = new JsonObject();
                    pr.Put("page_num", pageIndex);
                    pr.Put("page_size", pageLimit);
                    pr.Put("update_start", areaTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    pr.Put("update_end", thirdUpdateEnd);
                    pr.Put("order_type", "all");
                    NameValueCollection requestBody = new NameValueCollection();
                    requestBody.Add("param", pr.ToString());
                    // The method name and version select the order-list call. The access token
                    // travels in this header, not in param.
                    requestBody.Add("public", "{\"method\":\"vdian.order.list.get\",\"access_token\":\"" + sessionKey + "\",\"version\":\"1.2\",\"format\":\"json\"}");
                    // One client instance is reused for all pages and windows, and its StatusCode
                    // reflects the latest Post.
                    string responseBody = myClient.Post(ApiUrl, requestBody);
                    HttpStatusCode responseCode = myClient.StatusCode;
                    if (responseCode.Equals(HttpStatusCode.OK))
                    {
                        if (!string.IsNullOrEmpty(responseBody))
                        {
                            JsonObject jObject = new JsonObject();
                            try
                            {
                                jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                                // Some replies put orders and total_num at the top level. Wrapping
                                // them under "result" lets both shapes share the branch below.
                                if (jObject.Contains("orders") && jObject.Contains("total_num"))
                                {
                                    JsonObject root = new JsonObject();
                                    root.Put("result", jObject);
                                    jObject = root;
                                }
                                if (jObject.Contains("result"))
                                {
                                    JsonObject data = jObject["result"] as JsonObject;
                                    int total = int.Parse(data["total_num"].ToString());
                                    // order_num is the number of orders on this page and drives
                                    // paging. A missing or non-numeric value throws, and the catch
                                    // below turns it into errorMsg.
                                    int pageSize = int.Parse(data["order_num"].ToString());
                                    if (data.Contains("orders"))
                                    {
                                        JsonArray orders = data["orders"] as JsonArray;
                                        for (int i = 0; i < orders.Count; i++)
                                        {
                                            JsonObject order = orders[i] as JsonObject;
                                            long id = long.Parse(order["order_id"].ToString());
                                            // An order returned more than once keeps the
                                            // update_time from its first appearance.
                                            if (!result.ContainsKey(id))
                                            {
                                                result[id] = order["update_time"].ToString();
                                            }
                                        }
                                    }
                                    if (reportProgress != null)
                                    {
                                        // Progress is reported per page, so the same window number
                                        // can be reported several times.
                                        reportProgress(areaStepCount, areaStep);
                                    }
                                    // A full page (order_num of 50 or more) may have more orders
                                    // behind it, so the next page is fetched. A short page falls
                                    // through to the break and the window ends.
                                    if (pageSize >= pageLimit)
                                    {
                                        continue;
                                    }
                                }
                                else if (jObject.Contains("status"))
                                {
                                    JsonObject status = jObject["status"] as JsonObject;
                                    // A status code of "0" without a result is not treated as an
                                    // error. errorMsg stays null and only this window ends.
                                    if (!"0".Equals(status["status_code"].ToString()))
                                    {
                                        if (status.Contains("status_reason"))
                                        {
                                            errorMsg = status["status_reason"].ToString();
                                            // Only this exact reason is retried. Any other reason
                                            // keeps errorMsg and stops every remaining window.
                                            if ("系统异常，请稍后重试".Equals(errorMsg))
                                            {
                                                // The counter for this window and page reaches 1, 2
                                                // and 3 on the first failures. Each time, pageIndex
                                                // is stepped back so the continue re-requests the
                                                // same page. On the fourth failure errorMsg is kept
                                                // and the loop breaks, so a page gets at most four
                                                // attempts.
                                                string pk = areaTime.ToString("yyyy-MM-dd HH:mm:ss") + thirdUpdateEnd + "p:" + pageIndex;
                                                if (!errorStatus.ContainsKey(pk))
                                                {
                                                    errorStatus[pk] = 0;
                                                }
                                                errorStatus[pk]++;
                                                if (errorStatus[pk] < 4)
                                                {
                                                    pageIndex--;
                                                    errorMsg = null;
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Utility.WriteLine(ex.ToString());
                                // The exception message becomes errorMsg. This ends the current
                                // window and, through the check at the top of the outer loop,
                                // every later one.
                                errorMsg = ex.Message;
                            }
                        }
                        else
                        {
                            // An empty body with HTTP 200 moves on to the next page number instead
                            // of ending the window.
                            continue;
                        }
                    }
                    else
                    {
                        // A non-OK HTTP status becomes errorMsg through Utility.ParseError and
                        // ends the whole run.
                        errorMsg = "无法访问微店服务：" + Utility.ParseError(responseCode);
                    }
                    break;
                } //page
            } //area
            // Ids gathered before an error are returned along with errorMsg.
            return result;            
        }
        /// <summary>
        /// Fetches each order in tradeIds with vdian.order.get, stamps it with the update time from
        /// the map, and converts it with ParseTbTrade. A cached trade whose id and update time both
        /// match is reused without a request. The loop stops at the first order that still has an
        /// error after its attempts, and the trades gathered so far are returned with errorMsg set.
        /// </summary>
        public static List<Trade> RequestTrades(string nick, string sessionKey, Dictionary<long, string> tradeIds, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            MyWebClient myClient = new MyWebClient();
            List<Trade> result = new List<Trade>();
            int cursor = 0;
            foreach (long key in tradeIds.Keys)
            {
                // Built the same way as the keys written when caching below, from Tid and
                // Modified, where Modified is set from this same update time. A changed update
                // time therefore misses the cache and refetches the order.
                string cacheKey = key + ":" + tradeIds[key];
                if (TradeCache != null && TradeCache.ContainsKey(cacheKey))
                {
                    result.Add(TradeCache[cacheKey]);
                    if (reportProgress != null)
                    {
                        reportProgress(tradeIds.Count, cursor++);
                    }
                }
                else
                {
                    JsonObject pr = new JsonObject();
                    pr.Put("order_id", key.ToString());
                    NameValueCollection body = new NameValueCollection();
                    body.Add("param", pr.ToString());
                    body.Add("public", "{\"method\":\"vdian.order.get\",\"access_token\":\"" + sessionKey + "\",\"version\":\"1.0\",\"format\":\"json\"}");
                    // Each order gets at most two attempts. A non-OK HTTP status, status code
                    // 10001 or -1, or the reason "参数错误" continue to the second attempt; every
                    // other outcome breaks after the first.
                    for (int fctIndex = 0; fctIndex < 2; fctIndex++)
                    {
                        string responseBody = myClient.Post(ApiUrl, body);
                        HttpStatusCode responseCode = myClient.StatusCode;
                        if (responseCode.Equals(HttpStatusCode.OK))
                        {
                            if (!string.IsNullOrEmpty(responseBody))
                            {
                                JsonObject jObject = new JsonObject();
                                try
                                {
                                    jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                                    // Like the list call, a bare order object is wrapped under
                                    // "result" so both reply shapes are handled alike.
                                    if (jObject.Contains("order_id") && jObject.Contains("buyer_info"))
                                    {
                                        JsonObject root = new JsonObject();
                                        root.Put("result", jObject);
                                        jObject = root;
                                    }
                                    if (jObject.Contains("result"))
                                    {
                                        JsonObject data = jObject["result"] as JsonObject;
                                        WeiDianTrade wdTrade = WeiDianTrade.Parse(data);
                                        // A parse that yields no trade, or an order_id that is not
                                        // positive, adds nothing and reports no progress. It still
                                        // clears errorMsg, so the loop moves on to the next id.
                                        if (wdTrade != null && wdTrade.order_id > 0)
                                        {
                                            wdTrade.update_time = tradeIds[key];
                                            result.Add(ParseTbTrade(nick, wdTrade));
                                            if (reportProgress != null)
                                            {
                                                reportProgress(tradeIds.Count, cursor++);
                                            }
                                        }
                                        // Clears any message left by a failed first attempt once a
                                        // result has arrived.
                                        errorMsg = null;
                                    }
                                    else if (jObject.Contains("status"))
                                    {
                                        JsonObject status = jObject["status"] as JsonObject;
                                        // A status of "0" without a result adds nothing and leaves
                                        // errorMsg as it was.
                                        if (!"0".Equals(status["status_code"].ToString()))
                                        {
                                            if (status.Contains("status_reason"))
                                            {
                                                errorMsg = status["status_reason"].ToString();
                                            }
                                            if ("10001".Equals(status["status_code"].ToString())
                                                || "-1".Equals(status["status_code"].ToString())
                                                || "参数错误".Equals(errorMsg))
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Utility.WriteLine(ex.ToString());
                                    errorMsg = ex.Message;
                                }
                            }
                        }
                        else
                        {
                            errorMsg = "无法访问微店服务：" + Utility.ParseError(responseCode);
                            // A non-OK HTTP status is retried once. If the second attempt also
                            // fails, the message stays and stops the whole list.
                            continue;
                        }
                        break;
                    } //fct
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        // Later ids are not requested once an order ends with a message.
                        break;
                    }
                }
            }
            // On error, the cache is replaced by exactly the trades gathered in this call, cache
            // hits included, so a retry with the same ids does not request them again. A run that
            // ends without error clears the cache.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                if (TradeCache == null)
                {
                    TradeCache = new Dictionary<string, Trade>();
                }
                else
                {
                    TradeCache.Clear();
                }
                foreach (Trade trade in result)
                {
                    string cacheKey = trade.Tid + ":" + trade.Modified;
                    TradeCache[cacheKey] = trade;
                }
            }
            else if (TradeCache != null)
            {
                TradeCache.Clear();
            }
            return result;
        }
        /// <summary>
        /// Checks a session key with a one-item vdian.item.list.get call. It returns null when the
        /// HTTP status is not OK. Any OK reply returns true, including an empty or unparseable one,
        /// except status 10016 or 10013. For those two codes it tries to refresh the stored token
        /// for nick and returns whether the refresh succeeded.
        /// </summary>
        public static bool? TestSessionKey(string nick, string sessionKey)
        {
            MyWebClient myClient = new MyWebClient();
            JsonObject pr = new JsonObject();
            pr.Put("page_num", 1);
            pr.Put("page_size", 1);
            NameValueCollection body = new NameValueCollection();
            body.Add("param", pr.ToString());
            body.Add("public", "{\"method\":\"vdian.item.list.get\",\"access_token\":\"" + sessionKey + "\",\"version\":\"1.0\",\"format\":\"json\"}");
            string responseBody = myClient.Post(ApiUrl, body);
            HttpStatusCode responseCode = myClient.StatusCode;
            myClient = null;
            if (responseCode.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responseBody))
                {
                    JsonObject jObject = new JsonObject();
                    try
                    {
                        jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                        if (jObject.Contains("status"))
                        {
                            JsonObject status = jObject["status"] as JsonObject;
                            if (status.Contains("status_code"))
                            {
                                string statusCode = status["status_code"].ToString();
                                if (statusCode.Equals("10016") || statusCode.Equals("10013"))
                                {
                                    bool isRefresh = false;
                                    // A refresh needs a stored record holding a refresh token
                                    // whose RefreshExpires is still ahead of the local clock.
                                    DataProviders.Entities.TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(nick);
                                    if (taobaoStatus != null && !string.IsNullOrEmpty(taobaoStatus.RefreshToken))
                                    {
                                        if (DateTime.Now.CompareTo(taobaoStatus.RefreshExpires) < 0)
                                        {
                                            WeiDianToken token = WeiDianUtil.RefreshToken(nick, taobaoStatus.RefreshToken);
                                            if (token != null)
                                            {
                                                // Updates the cached record in place and persists
                                                // three values: the new access token, its expiry and
                                                // the new refresh token. The expiry is the system
                                                // time plus expires_in seconds, so 86400 means one
                                                // day later. RefreshExpires keeps its old value, and
                                                // the sessionKey argument is not changed, so callers
                                                // must read the record to get the new key.
                                                taobaoStatus.SessionKey = token.access_token;
                                                taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                                taobaoStatus.RefreshToken = token.refresh_token;
                                                DlgWDAuthorizeCS.UpdateWDSessionKey(taobaoStatus.Nick, taobaoStatus.SessionKey, taobaoStatus.RefreshToken, taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
                                                isRefresh = true;
                                            }
                                        }
                                    }
                                    return isRefresh;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
                return true;
            }
            return null;
        }
        /// <summary>
        /// Marks an order as shipped with vdian.order.deliver. Returns null on success; otherwise
        /// it returns the service's reason, the exception message or an HTTP error text. An OK
        /// reply with an empty body, or with a non-"0" status that has no reason, also returns
        /// null.
        /// </summary>
        public static string PostDeliver(string sessionKey, string order_id, string express_type, string express_no, string express_custom)
        {
            string result = null;
            JsonObject pr = new JsonObject();
            pr.Put("order_id", order_id);
            pr.Put("express_type", express_type);
            pr.Put("express_no", express_no);
            // express_custom is sent only when non-empty, here and in the other shipping calls.
            if (!string.IsNullOrEmpty(express_custom))
            {
                pr.Put("express_custom", express_custom);
            }
            NameValueCollection body = new NameValueCollection();
            body.Add("param", pr.ToString());
            body.Add("public", "{\"method\":\"vdian.order.deliver\",\"access_token\":\"" + sessionKey + "\",\"version\":\"1.0\",\"format\":\"json\"}");
            MyWebClient myClient = new MyWebClient();
            string responseBody = myClient.Post(ApiUrl, body);
            HttpStatusCode responseCode = myClient.StatusCode;
            myClient = null;
            if (responseCode.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responseBody))
                {
                    JsonObject jObject = new JsonObject();
                    try
                    {
                        jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                        if (jObject.Contains("status"))
                        {
                            JsonObject status = jObject["status"] as JsonObject;
                            string status_code = status["status_code"].ToString();
                            if (!"0".Equals(status_code))
                            {
                                // On 10016 or 10013 the token is refreshed and the whole call is
                                // repeated with the new key, and that call's result is returned as
                                // is. If no refresh can be made, the reason from this reply is
                                // returned instead.
                                if (status_code.Equals("10016") || status_code.Equals("10013"))
                                {
                                    // The status record is found from the session key, because no
                                    // nick is passed to this method.
                                    DataProviders.Entities.TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(5, sessionKey);
                                    if (taobaoStatus != null && !string.IsNullOrEmpty(taobaoStatus.RefreshToken))
                                    {
                                        if (DateTime.Now.CompareTo(taobaoStatus.RefreshExpires) < 0)
                                        {
                                            WeiDianToken token = WeiDianUtil.RefreshToken(taobaoStatus.Nick, taobaoStatus.RefreshToken);
                                            if (token != null)
                                            {
                                                taobaoStatus.SessionKey = token.access_token;
                                                taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                                taobaoStatus.RefreshToken = token.refresh_token;
                                                DlgWDAuthorizeCS.UpdateWDSessionKey(taobaoStatus.Nick, taobaoStatus.SessionKey, taobaoStatus.RefreshToken, taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
                                                return PostDeliver(taobaoStatus.SessionKey, order_id, express_type, express_no, express_custom);
                                            }
                                        }
                                    }
                                }
                                if (status.Contains("status_reason"))
                                {
                                    result = status["status_reason"].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        result = ex.Message;
                    }
                }
            }
            else
            {
                result = "无法访问微店服务：" + Utility.ParseError(responseCode);
            }
            return result;
        }
        /// <summary>
        /// Changes the tracking details of an order through vdian.order.express.modify. It follows
        /// the same return rules as PostDeliver, but a rejected token is returned as the service's
        /// reason without any refresh.
        /// </summary>
        public static string ModifyDeliver(string sessionKey, string order_id, string express_type, string express_no, string express_custom)
        {
            string result = null;
            JsonObject pr = new JsonObject();
            pr.Put("order_id", order_id);
            pr.Put("express_type", express_type);
            pr.Put("express_no", express_no);
            if (!string.IsNullOrEmpty(express_custom))
            {
                pr.Put("express_custom", express_custom);
            }
            NameValueCollection body = new NameValueCollection();
            body.Add("param", pr.ToString());
            body.Add("public", "{\"method\":\"vdian.order.express.modify\",\"access_token\":\"" + sessionKey + "\",\"version\":\"1.0\",\"format\":\"json\"}");
            MyWebClient myClient = new MyWebClient();
            string responseBody = myClient.Post(ApiUrl, body);
            HttpStatusCode responseCode = myClient.StatusCode;
            myClient = null;
            if (responseCode.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responseBody))
                {
                    JsonObject jObject = new JsonObject();
                    try
                    {
                        jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                        if (jObject.Contains("status"))
                        {
                            JsonObject status = jObject["status"] as JsonObject;
                            if (!"0".Equals(status["status_code"].ToString()))
                            {
                                if (status.Contains("status_reason"))
                                {
                                    result = status["status_reason"].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        result = ex.Message;
                    }
                }
            }
            else
            {
                result = "无法访问微店服务：" + Utility.ParseError(responseCode);
            }
            return result;
        }
        /// <summary>
        /// One line of a partial shipment. item_sku_id is optional and is left out of the request
        /// when null.
        /// </summary>
        public class SplitdeliverItem
        {
            public string item_id;
            public string item_sku_id;
        }
        /// <summary>
        /// Ships part of an order with vdian.order.deliver.split. A null items list sends no items
        /// field at all. Returns null on success or an error text, as PostDeliver does, but never
        /// refreshes the token.
        /// </summary>
        public static string PostSplitDeliver(string sessionKey
            , string order_id
            , List<SplitdeliverItem> items
            , string express_type, string express_no, string express_custom)
        {
            string result = null;
            JsonObject pr = new JsonObject();
            pr.Put("order_id", order_id);
            pr.Put("express_type", express_type);
            pr.Put("express_no", express_no);
            if (!string.IsNullOrEmpty(express_custom))
            {
                pr.Put("express_custom", express_custom);
            }
            if (items != null)
            {
                JsonArray itemsArr = new JsonArray();
                foreach (SplitdeliverItem item in items)
                {
                    JsonObject itemObj = new JsonObject();
                    itemObj.Put("item_id", item.item_id);
                    if (item.item_sku_id != null) itemObj.Put("item_sku_id", item.item_sku_id);
                    itemsArr.Add(itemObj);
                }
                pr.Put("items", itemsArr);
            }
            NameValueCollection body = new NameValueCollection();
            body.Add("param", pr.ToString());
            body.Add("public", "{\"method\":\"vdian.order.deliver.split\",\"access_token\":\"" + sessionKey + "\",\"version\":\"1.0\",\"format\":\"json\"}");
            MyWebClient myClient = new MyWebClient();
            string responseBody = myClient.Post(ApiUrl, body);
            HttpStatusCode responseCode = myClient.StatusCode;
            myClient = null;
            if (responseCode.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responseBody))
                {
                    JsonObject jObject = new JsonObject();
                    try
                    {
                        jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                        if (jObject.Contains("status"))
                        {
                            JsonObject status = jObject["status"] as JsonObject;
                            if (!"0".Equals(status["status_code"].ToString()))
                            {
                                if (status.Contains("status_reason"))
                                {
                                    result = status["status_reason"].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        result = ex.Message;
                    }
                }
            }
            else
            {
                result = "无法访问微店服务：" + Utility.ParseError(responseCode);
            }
            return result;
        }
        /// <summary>
        /// Replaces the order's note through vdian.order.note.modify. Its return values, and its
        /// refresh-and-repeat on 10016 or 10013, follow PostDeliver.
        /// </summary>
        public static string ModifyNote(string sessionKey
            , string order_id
            , int flag
            , string note)
        {
            string result = null;
            JsonObject pr = new JsonObject();
            pr.Put("order_id", order_id);
            pr.Put("note", note);
            NameValueCollection body = new NameValueCollection();
            body.Add("param", pr.ToString());
            body.Add("public", "{\"method\":\"vdian.order.note.modify\",\"access_token\":\"" + sessionKey + "\",\"version\":\"1.0\",\"format\":\"json\"}");
            MyWebClient myClient = new MyWebClient();
            string responseBody = myClient.Post(ApiUrl, body);
            HttpStatusCode responseCode = myClient.StatusCode;
            myClient = null;
            if (responseCode.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responseBody))
                {
                    JsonObject jObject = new JsonObject();
                    try
                    {
                        jObject.Import(new JsonTextReader(new StringReader(responseBody)));
                        if (jObject.Contains("status"))
                        {
                            JsonObject status = jObject["status"] as JsonObject;
                            string status_code = status["status_code"].ToString();
                            if (!"0".Equals(status_code))
                            {
                                if (status_code.Equals("10016") || status_code.Equals("10013"))
                                {
                                    DataProviders.Entities.TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(5, sessionKey);
                                    if (taobaoStatus != null && !string.IsNullOrEmpty(taobaoStatus.RefreshToken))
                                    {
                                        if (DateTime.Now.CompareTo(taobaoStatus.RefreshExpires) < 0)
                                        {
                                            WeiDianToken token = WeiDianUtil.RefreshToken(taobaoStatus.Nick, taobaoStatus.RefreshToken);
                                            if (token != null)
                                            {
                                                taobaoStatus.SessionKey = token.access_token;
                                                taobaoStatus.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                                taobaoStatus.RefreshToken = token.refresh_token;
                                                DlgWDAuthorizeCS.UpdateWDSessionKey(taobaoStatus.Nick, taobaoStatus.SessionKey, taobaoStatus.RefreshToken, taobaoStatus.R2Expires, taobaoStatus.RefreshExpires);
                                                return ModifyNote(taobaoStatus.SessionKey, order_id, flag, note);
                                            }
                                        }
                                    }
                                }
                                if (status.Contains("status_reason"))
                                {
                                    result = status["status_reason"].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        result = ex.Message;
                    }
                }
            }
            else
            {
                result = "无法访问微店服务：" + Utility.ParseError(responseCode);
            }
            return result;
        }

        /// <summary>
        /// Maps a WeiDianTrade onto the Top.Api Trade model, building one Order per item with an
        /// Oid derived from the trade id. The trade status comes from status_ori, and each order's
        /// status is then adjusted for delivery and refunds. TotalFee is the sum of the item
        /// totals, while Payment carries the Weidian total. Parse failures throw out of this method
        /// and, when called from RequestTrades, become its errorMsg.
        /// </summary>
        private static Trade ParseTbTrade(string nick, WeiDianTrade wdTrade)
        {
            Trade tbTrade = new Trade();
            tbTrade.TradeFrom = "WD";
            // The seller nick always ends up with the "WD:" prefix exactly once; both "shop" and
            // "WD:shop" give "WD:shop".
            if (nick.StartsWith("WD:"))
            {
                tbTrade.SellerNick = nick;
            }
            else
            {
                tbTrade.SellerNick = "WD:" + nick;
            }
            tbTrade.Tid = wdTrade.order_id;
            tbTrade.Type = "sop";
            // order_type "1" maps to type "cod"; any other value stays "sop".
            if ("1".Equals(wdTrade.order_type)) tbTrade.Type = "cod";
            tbTrade.ShippingType = "express";
            tbTrade.DiscountFee = wdTrade.discount_amount;
            tbTrade.PostFee = wdTrade.express_fee;
            tbTrade.Payment = wdTrade.total;
            // quantity must be a whole-number string, or long.Parse throws and the conversion
            // aborts.
            tbTrade.Num = long.Parse(wdTrade.quantity);
            tbTrade.BuyerMessage = wdTrade.note;
            // Notes beginning with "[本订单来自" are left out of SellerMemo; any other non-null note is
            // copied.
            if (wdTrade.express_note != null && !wdTrade.express_note.StartsWith("[本订单来自"))
            {
                tbTrade.SellerMemo = wdTrade.express_note;
            }
            // "10" and "21" both mean awaiting payment, and "40" and "50" both mean finished.
            // Unlisted codes map to "UNKNOWN".
            switch (wdTrade.status_ori)
            {
                case "10":
                case "21":
                    tbTrade.Status = "WAIT_BUYER_PAY";
                    break;
                case "20":
                    tbTrade.Status = "WAIT_SELLER_SEND_GOODS";
                    break;
                case "30":
                    tbTrade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                    break;
                case "31":
                    tbTrade.Status = "SELLER_CONSIGNED_PART";
                    break;
                case "40":
                case "50":
                    tbTrade.Status = "TRADE_FINISHED";
                    break;
                case "60":
                    tbTrade.Status = "TRADE_CLOSED";
                    break;
                default:
                    tbTrade.Status = "UNKNOWN";
                    break;
            }
            tbTrade.ReceiverName = wdTrade.buyer_info.name;
            tbTrade.ReceiverZip = wdTrade.buyer_info.post;
            tbTrade.ReceiverMobile = wdTrade.buyer_info.phone;
            tbTrade.ReceiverState = wdTrade.buyer_info.province;
            // Strips one trailing 市, so "上海市" becomes "上海".
            if(tbTrade.ReceiverState != null && tbTrade.ReceiverState.EndsWith("市")) 
                tbTrade.ReceiverState = tbTrade.ReceiverState.Remove(tbTrade.ReceiverState.Length - 1);
            tbTrade.ReceiverCity = wdTrade.buyer_info.city;
            tbTrade.ReceiverDistrict = wdTrade.buyer_info.region;
            tbTrade.ReceiverAddress = wdTrade.buyer_info.self_address;
            tbTrade.Orders = new List<Order>();   
            // Running sum of the item total_price values, which becomes the trade's TotalFee.
            double total = 0;
            for (int i = 0; i < wdTrade.items.Count; i++)
            {
                Order tbOrder = new Order();
                tbOrder.Tid = tbTrade.Tid;
                // Oid is the trade id, then a literal 0, then the item index as digits. Tid 12345
                // gives 1234500, then 1234501, and index 10 gives 12345010. A result beyond the
                // range of long makes Parse throw.
                tbOrder.Oid = long.Parse(tbTrade.Tid + "0" + i);
                tbOrder.SellerNick = tbTrade.SellerNick;
                tbOrder.Status = tbTrade.Status;
                if (wdTrade.items[i].refund_info != null)
                {
                    // refund_no must parse as a long, or the conversion throws.
                    tbOrder.RefundId = long.Parse(wdTrade.items[i].refund_info.refund_no);
                    // refund_status takes precedence, and refund_status_ori is read only when
                    // refund_status is null. With both null, RefundStatus stays unset.
                    if(wdTrade.items[i].refund_info.refund_status!= null)
                    {
                        switch (wdTrade.items[i].refund_info.refund_status)
                        {
                            case "0": //正常
                                tbOrder.RefundStatus = "NO_REFUND";
                                break;
                            case "3": //卖家已拒绝退款
                                tbOrder.RefundStatus = "SELLER_REFUSE_BUYER";
                                break;
                            case "4": //卖家已退款，等待买家退货
                            case "5": //退款已提交
                                tbOrder.RefundStatus = "WAIT_BUYER_RETURN_GOODS"; 
                                break;
                            case "6": //买家已退货，等待卖家确认退款
                                tbOrder.RefundStatus = "WAIT_SELLER_CONFIRM_GOODS";
                                break;
                            case "9": //退款关闭
                                tbOrder.RefundStatus = "CLOSED";
                                break;
                            case "10": //退款成功
                                tbOrder.RefundStatus = "SUCCESS";
                                break;
                            default: //买家申请退款，等待卖家同意
                                tbOrder.RefundStatus = "WAIT_SELLER_AGREE";
                                break;
                        }
                    }
                    else if (wdTrade.items[i].refund_info.refund_status_ori != null)
                    {
                        switch (wdTrade.items[i].refund_info.refund_status_ori)
                        {
                            case "0": //正常
                                tbOrder.RefundStatus = "NO_REFUND";
                                break;
                            case "1": //申请退款
                                tbOrder.RefundStatus = "WAIT_SELLER_AGREE";
                                break;
                            case "2": //退款成功
                                tbOrder.RefundStatus = "SUCCESS";
                                break;
                            case "3": //关闭退款
                                tbOrder.RefundStatus = "CLOSED";
                                break;
                            default:
                                tbOrder.RefundStatus = "WAIT_SELLER_AGREE";
                                break;
                        }
                    }
                }
                // A delivered item awaits buyer confirmation whatever its refund state. Otherwise
                // a successful refund closes the item. In a partly shipped trade, an undelivered
                // item awaits shipping. Any other item keeps the trade status.
                if (wdTrade.items[i].is_delivered == 1)
                {
                    // express_type "0" uses the free-text express name, and "999" leaves the
                    // company null. Any other non-empty value is looked up in the table, falling
                    // back to the free text when the code is unknown. An empty type sets no
                    // company, and a non-numeric one makes long.Parse throw.
                    if ("0".Equals(wdTrade.express_type))
                    {
                        tbOrder.LogisticsCompany = wdTrade.express;
                    }
                    else if ("999".Equals(wdTrade.express_type))
                    {
                        tbOrder.LogisticsCompany = null;
                    }
                    else if(!string.IsNullOrEmpty(wdTrade.express_type))
                    {
                        string logisticsCode = WeiDianUtil.GetLogisticsCode(long.Parse(wdTrade.express_type));
                        if ("OTHER".Equals(logisticsCode) && !string.IsNullOrEmpty(wdTrade.express))
                        {
                            tbOrder.LogisticsCompany = wdTrade.express;
                        }
                        else
                        {
                            tbOrder.LogisticsCompany = logisticsCode;
                        }
                    }
                    tbOrder.InvoiceNo = wdTrade.express_no;
                    tbOrder.ConsignTime = wdTrade.send_time;
                    tbOrder.Status = "WAIT_BUYER_CONFIRM_GOODS";
                }
                else if ("SUCCESS".Equals(tbOrder.RefundStatus))
                {
                    tbOrder.Status = "TRADE_CLOSED";
                }
                else if ("SELLER_CONSIGNED_PART".Equals(tbTrade.Status))
                {
                    tbOrder.Status = "WAIT_SELLER_SEND_GOODS"; //未发货
                }
                tbOrder.NumIid = wdTrade.items[i].item_id;
                tbOrder.Price = wdTrade.items[i].price;
                tbOrder.Num = wdTrade.items[i].quantity;
                tbOrder.TotalFee = wdTrade.items[i].total_price;
                // The discount is the list price times the quantity minus the item total; for
                // example, price 10.00, quantity 3 and total 27.00 give "3".
                tbOrder.DiscountFee = (Utility.ParseDouble(tbOrder.Price) * tbOrder.Num - Utility.ParseDouble(tbOrder.TotalFee)).ToString();
                tbOrder.Payment = tbOrder.TotalFee;
                total += Utility.ParseDouble(tbOrder.TotalFee);
                tbOrder.SkuId = wdTrade.items[i].sku_id;
                tbOrder.Title = wdTrade.items[i].item_name;
                tbOrder.PicPath = wdTrade.items[i].img;
                // merchant_code is trimmed, while sku_merchant_code is copied as is.
                if (!string.IsNullOrEmpty(wdTrade.items[i].merchant_code))
                {
                    tbOrder.OuterIid = wdTrade.items[i].merchant_code.Trim();
                }
                if (!string.IsNullOrEmpty(wdTrade.items[i].sku_merchant_code))
                {
                    tbOrder.OuterSkuId = wdTrade.items[i].sku_merchant_code;
                }
                // Sku titles that are only whitespace are skipped; the others become "规格:"
                // followed by the title.
                if (!string.IsNullOrEmpty(wdTrade.items[i].sku_title)
                    && wdTrade.items[i].sku_title.Trim().Length > 0)
                {
                    tbOrder.SkuPropertiesName = string.Format("规格:{0}",wdTrade.items[i].sku_title);
                }
                tbTrade.Orders.Add(tbOrder);
                // The first item supplies the trade's summary fields: item id, price, title and
                // picture.
                if (tbTrade.Orders.Count == 1)
                {
                    tbTrade.NumIid = tbOrder.NumIid;
                    tbTrade.Price = tbOrder.Price;
                    tbTrade.Title = tbOrder.Title;
                    tbTrade.PicPath = tbOrder.PicPath;
                }
            }
            tbTrade.TotalFee = total.ToString();
            // BuyerNick is the buyer's phone, or the receiver name when no phone is given.
            tbTrade.BuyerNick = String.IsNullOrEmpty(wdTrade.user_phone)?tbTrade.ReceiverName: wdTrade.user_phone;
            tbTrade.Created = wdTrade.add_time;
            tbTrade.PayTime = wdTrade.pay_time;
            // update_time was set by RequestTrades from the id map, so Modified matches the cache
            // key that RequestTrades builds.
            tbTrade.Modified = wdTrade.update_time;
            tbTrade.ConsignTime = wdTrade.send_time;
            return tbTrade;
        }
    }
}
