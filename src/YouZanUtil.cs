/*
 * Static helpers that call the Youzan open API over HTTP POST and turn its JSON replies into the
 * program's Trade, Order, Item, Sku and Shop entities. Most request methods share one path: build
 * a URL with BuildApiUrl, post a JSON or form body through MyWebClient, require HTTP 200, parse
 * the body with Jayrock, check it with ParseError, then map the data node. Failures come back as
 * null results, error strings or out errorMsg values, not as thrown exceptions. The static
 * constructor runs before any of this: it fills the logistics table and may point API_URL_PREFIX
 * at a configured proxy, which changes the URL shape of every later call. TestSessionKey,
 * RefreshToken and UpdateYZSessionKey handle token renewal, and DecryptTrade sends encrypted
 * receiver fields through DecryptBatch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Top.Api.Domain;
using Top.Api.Util;
using System.Net;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json;
using System.IO;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows
{
    class YouZanUtil
    {
        /// <summary>
        /// Sent together with CLIENT_SECRET in the body of the token refresh request built by
        /// RefreshToken.
        /// </summary>
        public const string CLIENT_ID = "YOUR_YOUZAN_CLIENT_ID";
        /// <summary>
        /// Base address for API calls. The static constructor can replace it with the
        /// YouZanApiProxyUrl setting. BuildApiUrl and RefreshToken both build their URLs from
        /// whatever value it holds at call time, so changing it changes every later request.
        /// </summary>
        public static string API_URL_PREFIX = "https://open.youzanyun.com/api";
        public static string CLIENT_SECRET = Evmenia.DranoNo.Windows.Properties.Resources.YOUZAN_CLIENT_SECRET;
        public static string REDIRECT_URL = "http://www.shop-redirect.example/youzan.aspx";

        /// <summary>
        /// Maps numeric express company ids to code strings. GetLogisticsCode reads it by id and
        /// GetLogisticsId scans it by value. The ids are not contiguous, and each code appears
        /// once, so the reverse scan finds at most one match.
        /// </summary>
        private static Dictionary<long, string> logisticsMap = new Dictionary<long, string>();

        //程序启动时配置最新的API地址和授权转发地址
        static YouZanUtil()
        {
            logisticsMap[1] = "STO";
            logisticsMap[2] = "YTO";
            logisticsMap[3] = "ZTO";
            logisticsMap[4] = "YUNDA";
            logisticsMap[5] = "TTKDEX";
            logisticsMap[6] = "HTKY";
            logisticsMap[7] = "SF";
            logisticsMap[8] = "POSTB";  //中国邮政
            logisticsMap[10] = "EYB";//中国邮政/EMS
            logisticsMap[11] = "EMS";
            logisticsMap[12] = "POST";
            logisticsMap[13] = "DBKD";
            logisticsMap[17] = "QFKD";
            logisticsMap[18] = "UAPEX";
            logisticsMap[21] = "GDEMS";
            logisticsMap[22] = "SURE";
            logisticsMap[25] = "ZJS";
            logisticsMap[27] = "FEDEX";
            logisticsMap[34] = "FAST";
            logisticsMap[40] = "GTO";
            logisticsMap[225] = "DISTRIBUTOR_12017865";
            logisticsMap[291] = "LB";
            logisticsMap[296] = "ZYKD";
            logisticsMap[302] = "FWSY";

            // The settings are read only after the map is filled. A missing or empty setting keeps
            // the default, so API_URL_PREFIX and REDIRECT_URL change only when a non-empty value
            // is configured. AppCache must already be readable when the class is first touched,
            // because this constructor runs at that point.
            string api_url = AppCache.GetSystemSettingValue("YouZanApiProxyUrl", null);
            if (!string.IsNullOrEmpty(api_url))
            {
                API_URL_PREFIX = api_url;
            }
            string redirect_url = AppCache.GetSystemSettingValue("YouZanRedirectUrl", null);
            if (!string.IsNullOrEmpty(redirect_url))
            {
                REDIRECT_URL = redirect_url;
            }
        }

        /// <summary>
        /// Unknown ids fall back to "OTHER". For example, id 7 gives "SF" and id 9 gives "OTHER".
        /// </summary>
        public static string GetLogisticsCode(long id)
        {
            if (logisticsMap.ContainsKey(id))
            {
                return logisticsMap[id];
            }
            return "OTHER";
        }
        public static long GetLogisticsId(string code)
        {
            // "JTSD" and "HTKY" are both rewritten to "LB" before the lookup, so "HTKY" resolves
            // to 291 rather than the 6 stored for it in the map.
            if ("JTSD".Equals(code) || "HTKY".Equals(code))
            {
                code = "LB";
            }
            // Linear scan over the map values. A code that is not in the table, including null,
            // falls through to 41.
            foreach (long key in logisticsMap.Keys)
            {
                if (logisticsMap[key].Equals(code))
                {
                    return key;
                }
            }
            return 41L; //OTHER
        }
        /// <summary>
        /// Returns the allExpress array from the data node. It returns null when the status is not
        /// 200, the body is null, ParseError finds an error, data or allExpress is absent, or
        /// parsing throws; a thrown exception is only logged. The token is sent both in the URL and
        /// as a form field.
        /// </summary>
        public static JsonArray RequestLogisticsCompanies(string session)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection bodyParams = new System.Collections.Specialized.NameValueCollection();
            bodyParams.Add("access_token", session);
            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.logistics.express.get", "3.0.0", session);
            result.Text = client.Post(uri, bodyParams, "application/json");
            result.Status = client.StatusCode;
            client = null;
            if (result.Status.Equals(HttpStatusCode.OK) && result.Text != null)
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null && response.Contains("data"))
                    {
                        JsonObject data = response["data"] as JsonObject;
                        if (data.Contains("allExpress"))
                        {
                            return data["allExpress"] as JsonArray;
                        }
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                }
            }
            return null;
        }

        /// <summary>
        /// Exchanges a refresh token for a new token by passing the data node to YouZanToken.Parse.
        /// The result is null on a non-200 status, an empty body, a missing data node or a parse
        /// exception. An HTTP 400 is logged as an invalid authorization code.
        /// </summary>
        public static YouZanToken RefreshToken(string nick, string refresh_token)
        {
            YouZanToken token = null;
            JsonObject requestObj = new JsonObject();
            requestObj.Put("client_id", CLIENT_ID);
            requestObj.Put("client_secret", CLIENT_SECRET);
            requestObj.Put("authorize_type", "refresh_token");
            requestObj.Put("refresh_token", refresh_token);

            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(API_URL_PREFIX.Substring(0, API_URL_PREFIX.LastIndexOf('/')) + "/auth/token", client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject rspObj = new JsonObject();
                    try
                    {
                        rspObj.Import(new JsonTextReader(new StringReader(result.Text)));
                        // A reply without a non-null data node is logged as is, and the returned
                        // token stays null.
                        if (rspObj.Contains("data") && rspObj["data"] != null)
                        {
                            JsonObject data = rspObj["data"] as JsonObject;
                            token = YouZanToken.Parse(data);
                        }
                        else
                        {
                            Utility.WriteLine(result.Text);
                        }
                    }
                    catch (Exception exp)
                    {
                        Utility.WriteLine(exp.ToString());
                    }
                }
            }
            else if (result.Status.Equals(HttpStatusCode.BadRequest))
            {
                Utility.WriteLine("授权失败：授权码无效");
            }
            return token;
        }

        /// <summary>
        /// Requests basic shop data with an empty form body. The returned Shop carries only Title,
        /// taken from name, and Sid, taken from sid; each stays unset when its field is absent.
        /// Every failure path returns null.
        /// </summary>
        public static Shop RequestShopInfo(string nick, string session)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection bodyParams = new System.Collections.Specialized.NameValueCollection();
            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.shop.basic.get", "3.0.0", session);
            result.Text = client.Post(uri, bodyParams, "application/json");
            result.Status = client.StatusCode;
            client = null;
            if (result.Status.Equals(HttpStatusCode.OK) && result.Text != null)
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null && response.Contains("data"))
                    {
                        Shop shop = new Shop();
                        JsonObject data = response["data"] as JsonObject;
                        if (data.Contains("name"))
                        {
                            shop.Title = data["name"].ToString();
                        }
                        if (data.Contains("sid"))
                        {
                            shop.Sid = Utility.ParseLong(data["sid"].ToString());
                        }
                        return shop;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the request URL in one of two shapes. For the gateway prefix, api
        /// "youzan.trade.get", version "4.0.0" and token "t" give prefix +
        /// "/youzan.trade.get/4.0.0?access_token=t". For any other prefix the same call gives
        /// prefix + "?api=youzan.trade.get&amp;v=4.0.0&amp;access_token=t". An empty or null
        /// session adds no token parameter.
        /// </summary>
        private static string BuildApiUrl(string api, string version, string session)
        {
            string uri;
            // IndexOf > 0 holds when the gateway host name appears after position zero, as it does
            // in the default prefix. Any other prefix is treated as a proxy that takes the API
            // name and version as query parameters.
            if (API_URL_PREFIX.IndexOf("open.youzanyun.com") > 0)
            {
                uri = API_URL_PREFIX + "/" + api + "/" + version;
                if (!string.IsNullOrEmpty(session))
                {
                    uri += "?access_token=" + session;
                }
                return uri;
            }
            else
            {
                uri = API_URL_PREFIX + "?api=" + api + "&v=" + version;
                if (!string.IsNullOrEmpty(session))
                {
                    uri += "&access_token=" + session;
                }
                return uri;
            }
        }

        /// <summary>
        /// Three-valued check. It returns null when the HTTP status is not 200. It returns false
        /// when the key is rejected with one of the listed codes and no refresh succeeds. In every
        /// other case it returns true, including after a successful refresh and when the reply
        /// cannot be parsed.
        /// </summary>
        public static bool? TestSessionKey(string nick, string sessionKey)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            System.Collections.Specialized.NameValueCollection bodyParams = new System.Collections.Specialized.NameValueCollection();
            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.shop.basic.get", "3.0.0", sessionKey);
            result.Text = client.Post(uri, bodyParams, "application/json");
            result.Status = client.StatusCode;
            client = null;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject response = new JsonObject();
                    try
                    {
                        response.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError error = ParseError(response);
                        if (error != null) //access_token invalid
                        {
                            // Only these five codes lead to a refresh attempt. Any other error
                            // code is treated as a working key further down.
                            if ("40010".Equals(error.Error) || "40011".Equals(error.Error)
                                || "4201".Equals(error.Error) || "4202".Equals(error.Error) || "4203".Equals(error.Error))
                            {
                                bool refreshed = false;
                                TaobaoStatus status = AppCache.FindTaobaoStatus(nick);
                                if (status != null && !string.IsNullOrEmpty(status.RefreshToken))
                                {
                                    // CompareTo < 0 means the current system time is still before
                                    // RefreshExpires. An expired refresh token skips the refresh,
                                    // and the method returns false.
                                    if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
                                    {
                                        YouZanToken token = RefreshToken(nick, status.RefreshToken);
                                        if (token != null)
                                        {
                                            // The cached status object is updated in place first,
                                            // so later readers of AppCache see the new key. The
                                            // new values are then pushed to the program's server.
                                            // refreshed becomes true whatever UpdateYZSessionKey
                                            // returns.
                                            status.SessionKey = token.access_token;
                                            status.R2Expires = token.expires;
                                            status.RefreshToken = token.refresh_token;
                                            UpdateYZSessionKey(status.Nick, status.SessionKey, status.RefreshToken, status.R2Expires,status.RefreshExpires);
                                            refreshed = true;
                                        }
                                    }
                                }
                                return refreshed;
                            }
                        }
                        // Reached when there is no error, or an error with a code outside the
                        // refresh list.
                        return true;
                    }
                    catch (Exception exp)
                    {
                        Utility.WriteLine(exp.ToString());
                    }
                }
                // Also reached when parsing throws, or when the body is empty, so those cases
                // report the key as working.
                return true;
            }
            return null;
        }

        /// <summary>
        /// Sends the renewed token pair to the program's own HTTP server, at the address from
        /// Utility.GetHttpServerAddress, as the SecurityService UpdateYZSession action. param5
        /// carries refreshExpires and param6 carries r2Expires, the reverse of the argument order.
        /// Both are formatted as "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static bool UpdateYZSessionKey(string userNick, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection bodyParams = new NameValueCollection();
            bodyParams.Add("service", "SecurityService");
            bodyParams.Add("action", "UpdateYZSession");
            bodyParams.Add("param1", string.Empty);
            bodyParams.Add("param2", userNick);
            bodyParams.Add("param3", session);
            bodyParams.Add("param4", refreshToken);
            bodyParams.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            bodyParams.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));
            ResponseResult result = new ResponseResult();
            int j = 0;
            // Makes up to three attempts, retrying only while the HTTP status is not 200. A 200
            // reply returns true when Utility.ParseError finds no error in the body. A 200 reply
            // that does carry an error stops at once and returns false, with no retry.
            do
            {
                result.Text = client.Post(Utility.GetHttpServerAddress(), bodyParams);
                result.Status = client.StatusCode;
                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(result.Text);
                    if (error != null)
                    {
                        break;
                    }
                    return true;
                }
                j++;
            }
            while (j < 3);
            client = null;
            return false;
        }

        /// <summary>
        /// Progress callback used by RequestTradesV4. total is the server's total_results, or -1
        /// before it is known. index is the number of distinct trades collected so far.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);

        /// <summary>
        /// Recognises three error shapes, checked in order: error_response with code and msg,
        /// gw_err_resp with err_code and err_msg, and a top-level success flag with code and
        /// message. Only the first matching shape is used, and success=true yields null. A missing
        /// inner field, or a success value that bool.Parse rejects, throws; the calling methods
        /// catch that as a parse failure.
        /// </summary>
        public static ResponseError ParseError(JsonObject json)
        {
            ResponseError error = null;
            if (json != null)
            {
                if (json.Contains("error_response"))
                {
                    error = new ResponseError();
                    JsonObject err = (JsonObject)json["error_response"];
                    error.Error = err["code"].ToString();
                    error.Message = err["msg"].ToString();
                }
                else if (json.Contains("gw_err_resp"))
                {
                    error = new ResponseError();
                    JsonObject err = (JsonObject)json["gw_err_resp"];
                    error.Error = err["err_code"].ToString();
                    error.Message = err["err_msg"].ToString();
                }
                else if (json.Contains("success") && json.Contains("code"))
                {
                    bool success = bool.Parse(json["success"].ToString());
                    if (!success)
                    {
                        error = new ResponseError();
                        error.Error = json["code"].ToString();
                        error.Message = json["message"].ToString();
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Pages through trades updated between startUpdate and endUpdate, 50 per page, reusing one
        /// client for all pages. It returns whatever was collected even when errorMsg is set.
        /// Trades are deduplicated by Tid through ExistsTid. ParseTbTradeV4 receives the session
        /// key here, so a trade tagged for refund or feedback can cost one extra single-trade
        /// request.
        /// </summary>
        public static List<Trade> RequestTradesV4(string nick, string sessionKey, string startUpdate, string endUpdate, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            List<Trade> tradesResult = new List<Trade>();
            int total = -1;
            int pageSize = 50;
            for (int pageIndex = 1; pageIndex < int.MaxValue; pageIndex++)
            {
                JsonObject requestObj = new JsonObject();
                requestObj.Put("start_update", startUpdate);
                requestObj.Put("end_update", endUpdate);
                requestObj.Put("page_no", pageIndex.ToString());
                requestObj.Put("page_size", pageSize.ToString());
                
                ResponseResult result = new ResponseResult();
                string uri = BuildApiUrl("youzan.trades.sold.get", "4.0.0", sessionKey);
                result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
                result.Status = client.StatusCode;
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    JsonObject response = new JsonObject();
                    try
                    {
                        response.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError error = ParseError(response);
                        if (error == null)
                        {
                            if (!response.Contains("data"))
                            {
                                // A reply without data moves on to the next page number rather
                                // than ending the loop.
                                continue;
                            }
                            JsonObject data = response["data"] as JsonObject;

                            // total is taken once, from the first reply that reports it. Later
                            // pages never change it, and the progress callback receives this
                            // value.
                            if (data.Contains("total_results") && total <= 0)
                            {
                                total = Utility.ParseInt(data["total_results"].ToString());
                            }

                            if (!data.Contains("full_order_info_list"))
                            {
                                // A page without an order list also just advances to the next
                                // page.
                                continue;
                            }
                            JsonArray tradeList = data["full_order_info_list"] as JsonArray;
                            for (int k = 0; k < tradeList.Count; k++)
                            {
                                Trade tbTrade = ParseTbTradeV4(nick, tradeList.GetObject(k), sessionKey);
                                if (tbTrade != null)
                                {
                                    if (!ExistsTid(tradesResult, tbTrade.Tid))
                                    {
                                        tradesResult.Add(tbTrade);
                                        if (reportProgress != null)
                                        {
                                            reportProgress.Invoke(total, tradesResult.Count);
                                        }
                                    }
                                }
                            }

                            // Stops on a short page or once enough trades are collected. With
                            // total 120 and 50 per page, pages 1 and 2 are full and hold 100
                            // trades, so page 3 is fetched; it holds 20 and ends the loop. If
                            // total_results never arrived, total stays -1, and the second test
                            // already holds after the first parsed page.
                            if (tradeList.Count < pageSize || tradesResult.Count >= total) //最后一页
                            {
                                break;
                            }
                        }
                        else
                        {
                            // On these two codes the time window is shrunk: end_update becomes the
                            // Modified time of the last collected trade, and paging restarts.
                            // pageIndex is set to 0 and the loop increment makes it 1. ExistsTid
                            // drops the trades that the restart fetches again. With nothing
                            // collected yet, or when end_update would not change, the error is
                            // returned instead.
                            if ("50000".Equals(error.Error) || "5000".Equals(error.Error))
                            {
                                if (tradesResult.Count > 0 && !string.Equals(endUpdate, tradesResult[tradesResult.Count - 1].Modified))
                                {
                                    endUpdate = tradesResult[tradesResult.Count - 1].Modified;
                                    pageIndex = 0;
                                    continue;
                                }
                            }
                            errorMsg = error.Message;
                            break;
                        }
                    }
                    catch (Exception exp)
                    {
                        Utility.WriteLine(exp.ToString());
                        errorMsg = "异常中断：" + exp.Message;
                        break;
                    }
                }
                else
                {
                    // A non-200 status ends paging. The message is built from Utility.ParseError
                    // applied to the status code.
                    errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
                    break;
                }
            }
            client = null;
            return tradesResult;
        }

        /// <summary>
        /// Linear search by Tid, so deduplicating n trades costs on the order of n squared
        /// comparisons.
        /// </summary>
        private static bool ExistsTid(List<Trade> tradesResult, long tid)
        {
            foreach (Trade tf in tradesResult)
            {
                if (tf.Tid.Equals(tid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fetches one trade by its full tid string and parses the data node with a null session
        /// key, so ParseTbTradeV4 cannot start a further request from here. The data node itself
        /// must hold full_order_info. HTTP, API and parse failures return null with errorMsg set. A
        /// missing data node, or a null from ParseTbTradeV4, returns null with no message.
        /// </summary>
        public static Trade RequestTradeV4(string nick, string sessionKey, string tid, out string errorMsg)
        {
            errorMsg = null;
            Trade tbTrade = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            requestObj.Put("tid", tid);

            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.trade.get", "4.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            tbTrade = ParseTbTradeV4(nick, data, null);
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return tbTrade;
        }

        /// <summary>
        /// Returns one page of on-sale items and passes the server's count out through totalCount.
        /// The result is null on any failure and an empty list when data has no items. Each parsed
        /// item is stamped "onsale", which overrides the status ParseTbItem derived from
        /// is_listing. Entries that ParseTbItem rejects are skipped, so the list can be shorter
        /// than the page.
        /// </summary>
        public static List<Item> RequestOnsaleItems(string sessionKey, string keyword, int pageIndex, int pageSize, out int totalCount, out string errorMsg)
        {
            errorMsg = null;
            totalCount = 0;
            List<Item> onsaleItems = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            if (!string.IsNullOrEmpty(keyword))
            {
                requestObj.Put("q", keyword);
            }
            // Paging values are sent as JSON numbers, unlike the string values RequestTradesV4
            // uses. The order_by value asks for the most recently updated items first.
            requestObj.Put("page_no", pageIndex);
            requestObj.Put("page_size", pageSize);
            requestObj.Put("order_by", "update_time/desc");

            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.items.onsale.get", "3.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            if (data.Contains("count"))
                            {
                                totalCount = Utility.ParseInt(data["count"].ToString());
                            }
                            onsaleItems = new List<Item>();
                            if (data.Contains("items"))
                            {
                                JsonArray itemList = (JsonArray)data["items"];
                                for (int k = 0; k < itemList.Count; k++)
                                {
                                    Item tbItem = ParseTbItem(itemList.GetObject(k));
                                    if (tbItem != null)
                                    {
                                        tbItem.ApproveStatus = "onsale";
                                        onsaleItems.Add(tbItem);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return onsaleItems;
        }

        /// <summary>
        /// Same flow as RequestOnsaleItems against the inventory API, except that each item is
        /// stamped "instock". totalCount stays 0 when the reply has no count field.
        /// </summary>
        public static List<Item> RequestInventoryItems(string sessionKey, string keyword, int pageIndex, int pageSize, out int totalCount, out string errorMsg)
        {
            errorMsg = null;
            totalCount = 0;
            List<Item> inventoryItems = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            if (!string.IsNullOrEmpty(keyword))
            {
                requestObj.Put("q", keyword);
            }
            requestObj.Put("page_no", pageIndex);
            requestObj.Put("page_size", pageSize);
            requestObj.Put("order_by", "update_time/desc");

            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.items.inventory.get", "3.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            if (data.Contains("count"))
                            {
                                totalCount = Utility.ParseInt(data["count"].ToString());
                            }
                            inventoryItems = new List<Item>();
                            if (data.Contains("items"))
                            {
                                JsonArray itemList = (JsonArray)data["items"];
                                for (int k = 0; k < itemList.Count; k++)
                                {
                                    Item tbItem = ParseTbItem(itemList.GetObject(k));
                                    if (tbItem != null)
                                    {
                                        tbItem.ApproveStatus = "instock";
                                        inventoryItems.Add(tbItem);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return inventoryItems;
        }

        /// <summary>
        /// Looks up items by item_no and keeps at most 24 parsed items; later entries are ignored.
        /// Each kept item is stamped "onsale" regardless of the listing state in its JSON. The
        /// result is null on failure and an empty list when data has no items.
        /// </summary>
        public static List<Item> RequestItemsByCode(string sessionKey, string code, out string errorMsg)
        {
            errorMsg = null;
            List<Item> onsaleItems = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            requestObj.Put("item_no", code);

            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.items.custom.get", "3.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            onsaleItems = new List<Item>();
                            if (data.Contains("items"))
                            {
                                JsonArray itemList = (JsonArray)data["items"];
                                for (int k = 0; k < itemList.Count; k++)
                                {
                                    Item tbItem = ParseTbItem(itemList.GetObject(k));
                                    if (tbItem != null)
                                    {
                                        tbItem.ApproveStatus = "onsale";
                                        onsaleItems.Add(tbItem);
                                        // The count is checked only after an item is added, so
                                        // entries that ParseTbItem rejects do not count toward the
                                        // 24.
                                        if (onsaleItems.Count >= 24)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return onsaleItems;
        }

        /// <summary>
        /// Returns null when data or its item node is absent, when ParseTbItem rejects the item, or
        /// on any HTTP, API or parse failure. Only the last three set errorMsg.
        /// </summary>
        public static Item RequestItem(string sessionKey, long itemId, out string errorMsg)
        {
            errorMsg = null;
            Item tbItem = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            requestObj.Put("item_id", itemId);

            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.item.get", "3.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            if (data.Contains("item"))
                            {
                                JsonObject itemJson = data["item"] as JsonObject;
                                tbItem = ParseTbItem(itemJson);
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return tbItem;
        }

        /// <summary>
        /// Returns the skus parsed by ParseTbItemSkus, an empty list when data has no skus node, or
        /// null on failure with errorMsg set.
        /// </summary>
        public static List<Sku> RequestSkusByCode(string sessionKey, string code, out string errorMsg)
        {
            errorMsg = null;
            List<Sku> tbSkusResult = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            requestObj.Put("item_no", code);

            ResponseResult result = new ResponseResult();
            string uri =  BuildApiUrl("youzan.skus.custom.get", "3.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            tbSkusResult = new List<Sku>();
                            if (data.Contains("skus"))
                            {
                                JsonArray tbSkusArray = (JsonArray)data["skus"];
                                tbSkusResult = ParseTbItemSkus(tbSkusArray);
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return tbSkusResult;
        }

        /// <summary>
        /// Maps one item object onto Item. Fields fall back from image to pic_thumb_url, from
        /// created_time to created and from update_time to update. Prices arrive as integer cents
        /// and are scaled by 0.01, so 1999 gives about 19.99. Returns null when item_id is missing,
        /// empty or zero. A non-integer numeric field throws from GetLongValue, and the calling
        /// methods catch that.
        /// </summary>
        private static Item ParseTbItem(JsonObject json)
        {
            Item item = new Item();
            item.NumIid = GetLongValue(json["item_id"]);
            item.Title = GetStringValue(json["title"]);
            item.OuterId = GetStringValue(json["item_no"]);
            item.DetailUrl = GetStringValue(json["detail_url"]);
            item.PicUrl = GetStringValue(json["image"]);
            if (string.IsNullOrEmpty(item.PicUrl))
            {
                item.PicUrl = GetStringValue(json["pic_thumb_url"]);
            }
            item.Num = GetLongValue(json["quantity"]);
            item.Price = (GetLongValue(json["price"]) * 0.01).ToString();
            item.PostFee = (GetLongValue(json["post_fee"]) * 0.01).ToString();
            item.Created = GetStringValue(json["created_time"]);
            if (string.IsNullOrEmpty(item.Created))
            {
                item.Created = GetStringValue(json["created"]);
            }
            item.Modified = GetStringValue(json["update_time"]);
            if (string.IsNullOrEmpty(item.Modified))
            {
                item.Modified = GetStringValue(json["update"]);
            }

            // ApproveStatus is set here only when is_listing is present. The list methods
            // overwrite it afterwards.
            if (json.Contains("is_listing"))
            {
                bool listing = GetBooleanValue(json["is_listing"]);
                item.ApproveStatus = listing ? "onsale" : "instock";
            }

            // Skus is assigned only for a non-empty array; otherwise the Item keeps its default
            // value for that property.
            if (json.Contains("skus"))
            {
                JsonArray tbSkusArray = (JsonArray)json["skus"];
                if (tbSkusArray.Count > 0)
                {
                    item.Skus = ParseTbItemSkus(tbSkusArray);
                }
            }

            if (item.NumIid > 0)
            {
                return item;
            }
            return null;
        }

        private static List<Sku> ParseTbItemSkus(JsonArray skuArray)
        {
            List<Sku> skusResult = new List<Sku>();
            for (int k = 0; k < skuArray.Count; k++)
            {
                JsonObject skuJson = skuArray.GetObject(k);
                Sku sku = new Sku();
                sku.NumIid = GetLongValue(skuJson["item_id"]);
                sku.SkuId = GetLongValue(skuJson["sku_id"]);
                sku.OuterId = GetStringValue(skuJson["item_no"]);
                sku.Quantity = GetLongValue(skuJson["quantity"]);
                // A string price is kept exactly as given. A numeric price is read as cents, so
                // 2500 becomes 25.
                if (skuJson["price"] is string)
                {
                    sku.Price = GetStringValue(skuJson["price"]);
                }
                else
                {
                    sku.Price = (GetLongValue(skuJson["price"]) * 0.01).ToString();
                }

                // properties_name_json is itself JSON text holding an array of k/v pairs. It is
                // rebuilt as one JSON object keyed by k, so [{"k":"Color","v":"Red"}] becomes
                // {"Color":"Red"}. A malformed string throws here and aborts the whole sku list.
                string ps = GetStringValue(skuJson["properties_name_json"]);
                if (!string.IsNullOrEmpty(ps))
                {
                    JsonObject props = new JsonObject();
                    JsonArray propArray = new JsonArray();
                    propArray.Import(new JsonTextReader(new StringReader(ps)));
                    for (int j = 0; j < propArray.Count; j++)
                    {
                        JsonObject prop = propArray.GetObject(j);
                        props.Put(GetStringValue(prop["k"]), GetStringValue(prop["v"]));
                    }
                    sku.PropertiesName = props.ToString();
                }

                skusResult.Add(sku);
            }
            return skusResult;
        }

        /// <summary>
        /// Changes the stock of an item, or of a single sku when skuId is positive. Returns null on
        /// success, the API's error message, the exception text when the reply cannot be parsed, or
        /// an access failure text when the status is not 200.
        /// </summary>
        public static string UpdateQuantity(string session, long itemId, long skuId, long quantity) 
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            JsonObject requestObj = new JsonObject();
            requestObj.Put("item_id", itemId);//【必须】商品 ID
            if (skuId > 0)
            {
                requestObj.Put("sku_id", skuId);//【非必须（如果无sku，则不需要传）】商品规格的 ID
            }
            requestObj.Put("type", (int)0); //【必须】操作类型
            requestObj.Put("quantity", quantity);//【必须】修改商品的库存
            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.item.quantity.update", "3.0.0", session);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        return null;
                    }
                    else
                    {
                        return error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    return exp.Message;
                }
            }
            else
            {
                return "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
        }

        public static void TestApi()
        {
          
        }

        /// <summary>
        /// Converts one record holding full_order_info into a Trade with its Orders and maps the
        /// platform statuses onto the program's status strings. Any exception during the parse is
        /// logged and yields null, so one malformed field drops the whole trade.
        /// </summary>
        public static Trade ParseTbTradeV4(string nick, JsonObject json, string sessionKey)
        {
            try
            {
                Trade tbTrade = new Trade();
                tbTrade.TradeFrom = "YZ";
                // The "YZ:" prefix is added at most once, so "shop" and "YZ:shop" both give
                // "YZ:shop". DecryptTrade selects trades by this prefix.
                if (nick.StartsWith("YZ:"))
                {
                    tbTrade.SellerNick = nick;
                }
                else
                {
                    tbTrade.SellerNick = "YZ:" + nick;
                }
                
                JsonObject fullOrderInfo = json["full_order_info"] as JsonObject;
                bool istk = false, isfb = false;
                if (fullOrderInfo.Contains("order_info"))
                {
                    JsonObject order_info = fullOrderInfo["order_info"] as JsonObject;
                    tbTrade.Type = "fixed";
                    tbTrade.AlipayNo = GetStringValue(order_info["tid"]);
                    // Tid is the tid string with its first five characters dropped, then parsed as
                    // a number, so "ABCDE12345" gives 12345. AlipayNo keeps the full string, which
                    // the refund refetch below passes to RequestTradeV4.
                    tbTrade.Tid = Utility.ParseLong(tbTrade.AlipayNo.Substring(5));
                    string ystatus = GetStringValue(order_info["status"]);
                    // Three waiting states collapse into WAIT_BUYER_PAY. Statuses not listed are
                    // copied through unchanged and then also become each order's status.
                    switch (ystatus)
                    {
                        case "WAIT_PAY_RETURN":
                        case "WAIT_BUYER_PAY":
                        case "WAIT_CONFIRM":
                            tbTrade.Status = "WAIT_BUYER_PAY";
                            break;
                        case "TRADE_PAID":
                            tbTrade.Status = "WAIT_SELLER_SEND_GOODS";
                            break;
                        case "TRADE_SUCCESS":
                            tbTrade.Status = "TRADE_FINISHED";
                            break;
                        case "TRADE_CLOSED_BY_USER":
                            tbTrade.Status = "TRADE_CLOSED_BY_TAOBAO";
                            break;
                        default:
                            tbTrade.Status = ystatus;
                            break;
                    }
                    // istk and isfb are used only by the refund step near the end.
                    if (order_info.Contains("order_tags"))
                    {
                        JsonObject order_tags = order_info["order_tags"] as JsonObject;
                        if (order_tags.Contains("is_refund") && order_tags["is_refund"] != null)
                        {
                            istk = GetBooleanValue(order_tags["is_refund"]);
                        }
                        if (order_tags.Contains("is_feedback") && order_tags["is_feedback"] != null)
                        {
                            isfb = GetBooleanValue(order_tags["is_feedback"]);
                        }
                    }
                   
                    tbTrade.Created = GetStringValue(order_info["created"]);
                    tbTrade.Modified = GetStringValue(order_info["update_time"]);
                    tbTrade.PayTime = GetStringValue(order_info["pay_time"]);
                    tbTrade.ConsignTime = GetStringValue(order_info["consign_time"]);
                    if (order_info.Contains("order_extra"))
                    {
                        JsonObject orderExtra = order_info["order_extra"] as JsonObject;
                        if (orderExtra.Contains("invoice_title"))
                        {
                            tbTrade.InvoiceName = GetStringValue(orderExtra["invoice_title"]);
                        }
                    }
                }
                if (fullOrderInfo.Contains("buyer_info"))
                {
                    JsonObject buyer_info = fullOrderInfo["buyer_info"] as JsonObject;
                    tbTrade.BuyerNick = GetStringValue(buyer_info["fans_nickname"]);
                }

                if (fullOrderInfo.Contains("address_info"))
                {
                    JsonObject address_info = fullOrderInfo["address_info"] as JsonObject;
                    tbTrade.ReceiverState = GetStringValue(address_info["delivery_province"]);
                    // A null province becomes an empty string so the suffix check can run. A
                    // trailing '市' is then removed.
                    if (tbTrade.ReceiverState == null)
                    {
                        tbTrade.ReceiverState = string.Empty;
                    }
                    if (tbTrade.ReceiverState != null && tbTrade.ReceiverState.EndsWith("市"))
                    {
                        tbTrade.ReceiverState = tbTrade.ReceiverState.Remove(tbTrade.ReceiverState.Length-1);
                    }
                    tbTrade.ReceiverCity = GetStringValue(address_info["delivery_city"]);
                    if (tbTrade.ReceiverCity == null)
                    {
                        tbTrade.ReceiverCity = string.Empty;
                    }
                    tbTrade.ReceiverDistrict = GetStringValue(address_info["delivery_district"]);
                    tbTrade.ReceiverAddress = GetStringValue(address_info["delivery_address"]);
                    tbTrade.ReceiverZip = GetStringValue(address_info["delivery_postal_code"]);
                    tbTrade.ReceiverName = GetStringValue(address_info["receiver_name"]);
                    // A missing receiver name is replaced by a placeholder. The next step also
                    // uses that value as BuyerNick when fans_nickname was empty.
                    if (tbTrade.ReceiverName == null)
                    {
                        tbTrade.ReceiverName = "(无名)";
                    }
                    if (string.IsNullOrEmpty(tbTrade.BuyerNick))
                    {
                        tbTrade.BuyerNick = tbTrade.ReceiverName;
                    }
                    tbTrade.ReceiverMobile = GetStringValue(address_info["receiver_tel"]);
                }
                tbTrade.ShippingType = "express";

                if (fullOrderInfo.Contains("remark_info"))
                {
                    if (tbTrade.AlipayNo.Equals("E20230104192453080200017"))
                    {
                        Utility.WriteLine(json.ToString());
                    }
                    JsonObject remark_info = fullOrderInfo["remark_info"] as JsonObject;
                    tbTrade.BuyerMessage = GetStringValue(remark_info["buyer_message"]);
                    tbTrade.SellerMemo = GetStringValue(remark_info["trade_memo"]);
                    tbTrade.SellerFlag = GetLongValue(remark_info["star"]);
                }

                long totalNum = 0;
                double partMjzDiscountSum = 0;
                if (fullOrderInfo.Contains("orders"))
                {
                    tbTrade.Orders = new List<Order>();
                    JsonArray orders = (JsonArray)fullOrderInfo["orders"];
                    for (int i = 0; i < orders.Count; i++)
                    {
                        JsonObject order = orders.GetObject(i);
                        Order tbOrder = new Order();
                        tbOrder.Tid = tbTrade.Tid;
                        tbOrder.Oid = GetLongValue(order["oid"]);
                        tbOrder.SellerNick = tbTrade.SellerNick;
                        tbOrder.OrderFrom = tbTrade.TradeFrom;
                        tbOrder.NumIid = GetLongValue(order["item_id"]);
                        tbOrder.SkuId = GetStringValue(order["sku_id"]);
                        // A sku_id of "0" marks an order line without a sku and is stored as null.
                        if ("0".Equals(tbOrder.SkuId))
                        {
                            tbOrder.SkuId = null;
                        }
                        tbOrder.Num = GetLongValue(order["num"]);
                        totalNum += tbOrder.Num;

                        tbOrder.OuterIid = GetStringValue(order["outer_item_id"]);
                        tbOrder.OuterSkuId = GetStringValue(order["outer_sku_id"]);
                        // sku_properties_name is JSON text of k/v pairs, flattened into "k:v"
                        // entries joined by ';'. For example,
                        // [{"k":"Color","v":"Red"},{"k":"Size","v":"L"}] gives "Color:Red;Size:L".
                        // A parse failure is logged and leaves SkuPropertiesName unset without
                        // dropping the trade.
                        string spns = GetStringValue(order["sku_properties_name"]);
                        if (!string.IsNullOrEmpty(spns))
                        {
                            JsonArray spnArray = new JsonArray();
                            try
                            {
                                spnArray.Import(new JsonTextReader(new StringReader(spns)));
                                if (spnArray.Count > 0)
                                {
                                    StringBuilder spnBuilder = new StringBuilder();
                                    for (int j = 0; j < spnArray.Count; j++)
                                    {
                                        JsonObject spn = spnArray.GetObject(j);
                                        if (spnBuilder.Length > 0)
                                        {
                                            spnBuilder.Append(";");
                                        }
                                        spnBuilder.AppendFormat("{0}:{1}", spn["k"], spn["v"]);
                                    }
                                    tbOrder.SkuPropertiesName = spnBuilder.ToString();
                                }
                            }
                            catch (Exception exp)
                            {
                                Utility.WriteLine(exp.ToString());
                            }
                        }

                        tbOrder.Title = GetStringValue(order["title"]);
                        tbOrder.Price = GetStringValue(order["price"]);
                        tbOrder.TotalFee = GetStringValue(order["total_fee"]);

                        //有赞的优惠为每个订单单独计算，不需要分摊
                        double dd = tbOrder.Num * Utility.ParseDouble(tbOrder.Price) - Utility.ParseDouble(tbOrder.TotalFee);
                        // DiscountFee is the list value minus total_fee. For example, num 2 at
                        // price 10.00 with total_fee 18.00 gives 2.
                        tbOrder.DiscountFee = dd.ToString();
                        tbOrder.Payment = tbOrder.TotalFee;

                        // PartMjzDiscount is total_fee minus the line's payment. For example,
                        // total_fee 18 and payment 15 give 3. These differences are summed for the
                        // trade's DiscountFee.
                        double orderPayment = Utility.ParseDouble(GetStringValue(order["payment"]));
                        double partMjzDiscount = Utility.ParseDouble(tbOrder.Payment) - orderPayment;
                        tbOrder.PartMjzDiscount = partMjzDiscount.ToString();
                        partMjzDiscountSum += partMjzDiscount;
                        tbOrder.PicPath = GetStringValue(order["pic_path"]);
                        tbOrder.Status = tbTrade.Status;
                        tbOrder.ConsignTime = tbTrade.ConsignTime;
                        tbTrade.Orders.Add(tbOrder);
                        // Only the first order line supplies the trade-level item id, price, title
                        // and picture.
                        if (tbTrade.Orders.Count == 1)
                        {
                            tbTrade.NumIid = tbOrder.NumIid;
                            tbTrade.Price = tbOrder.Price;
                            tbTrade.Title = tbOrder.Title;
                            tbTrade.PicPath = tbOrder.PicPath;
                        }
                    }
                }
                // The trade quantity is the sum of num over all order lines, and stays 0 when
                // there are no orders.
                tbTrade.Num = totalNum;
                if (fullOrderInfo.Contains("pay_info"))
                {
                    JsonObject pay_info = fullOrderInfo["pay_info"] as JsonObject;
                    tbTrade.TotalFee = GetStringValue(pay_info["total_fee"]);
                    tbTrade.PostFee = GetStringValue(pay_info["post_fee"]);
                    // The trade DiscountFee is the sum of the lines' PartMjzDiscount values, not
                    // of their DiscountFee. It, TotalFee, PostFee and Payment are set only when
                    // pay_info exists.
                    tbTrade.DiscountFee = partMjzDiscountSum.ToString();
                    tbTrade.Payment = GetStringValue(pay_info["payment"]);
                }
               
                // Shipment progress is read only for trades still mapped to
                // WAIT_SELLER_SEND_GOODS. Each delivery entry with express_state "1" marks its
                // matching orders WAIT_BUYER_CONFIRM_GOODS. If that one entry covers some but not
                // all order lines, the trade becomes SELLER_CONSIGNED_PART. For example, three
                // lines and an entry shipping one of them give ql 1, so the trade is partial.
                if ("WAIT_SELLER_SEND_GOODS".Equals(tbTrade.Status) && json.Contains("delivery_order"))
                {
                    //"delivery_order":[{"oids":[{"oid":"..."}],"express_state":"1"}]}
                    JsonArray delivery_order = (JsonArray)json["delivery_order"];
                    for (int k = 0; k < delivery_order.Count; k++)
                    {
                        JsonObject delivery = (JsonObject)delivery_order.GetObject(k);
                        String express_state = GetStringValue(delivery["express_state"]);
                        JsonArray oids = delivery["oids"] as JsonArray;
                        if (oids != null && oids.Count>0)
                        {
                            int ql = 0;
                            for (int j = 0; j < oids.Count; j++)
                            {
                                Order tbOrder = FindOrder(tbTrade.Orders, GetLongValue(oids.GetObject(j)["oid"]));
                                if (tbOrder != null && "1".Equals(express_state))
                                {
                                    tbOrder.Status = "WAIT_BUYER_CONFIRM_GOODS";
                                    ql++;
                                }
                            }
                            if (ql > 0 && ql < tbTrade.Orders.Count)//部分发货
                            {
                                tbTrade.Status = "SELLER_CONSIGNED_PART";
                            }
                        }
                    }
                }

                // Refund details are read only when the refund or feedback tag is set. With
                // refund_order present, each listed oid gets a RefundId and a RefundStatus.
                // Otherwise, if a session key was given, the whole trade is fetched again through
                // RequestTradeV4.
                if (istk || isfb)
                {
                    if (json.Contains("refund_order"))
                    {
                        JsonArray refunds = (JsonArray)json["refund_order"];
                        for (int j = 0; j < refunds.Count; j++)
                        {
                            JsonObject refund = (JsonObject)refunds.GetObject(j);
                            long refund_state = GetLongValue(refund["refund_state"]);
                            string refund_id = GetStringValue(refund["refund_id"]);
                            JsonArray oids = refund["oids"] as JsonArray;
                            if (oids != null && oids.Count > 0)
                            {
                                for (int y = 0; y < oids.Count; y++)
                                {
                                    Order tbOrder = FindOrder(tbTrade.Orders, GetLongValue(oids.GetObject(y)["oid"]));
                                    if (tbOrder != null)
                                    {
                                        // Refund ids longer than six characters are cut before
                                        // parsing. Up to 25 characters, the first six are dropped.
                                        // Longer ids keep their last 19 characters, so a
                                        // 30-character id keeps characters 12 to 30. long.Parse
                                        // throws on non-digits, and the outer catch then drops the
                                        // whole trade.
                                        if (refund_id != null && refund_id.Length>6)
                                        {
                                            if (refund_id.Length <= 25)
                                            {
                                                tbOrder.RefundId = long.Parse(refund_id.Substring(6));
                                            }
                                            else
                                            {
                                                tbOrder.RefundId = long.Parse(refund_id.Substring(refund_id.Length - 19));
                                            }
                                        }
                                        // refund_state values not listed here leave RefundStatus
                                        // unchanged.
                                        switch (refund_state)
                                        {
                                            case 1: //REFUND_STATUS_CREATED 未申请
                                                tbOrder.RefundStatus = "WAIT_SELLER_AGREE";
                                                break;
                                            case 10: //REFUND_STATUS_DENY 拒绝
                                                tbOrder.RefundStatus = "SELLER_REFUSE_BUYER";
                                                break;
                                            case 20: //REFUND_STATUS_ONLY_REFUND_AVAILABLE 可退
                                                tbOrder.RefundStatus = "WAIT_BUYER_RETURN_GOODS";
                                                break;
                                            case 30: //REFUND_STATUS_GOODS_RETURN_AVAILABLE 待买家发货(表示卖家已经同意了退款, 等待买家发货)
                                                tbOrder.RefundStatus = "WAIT_SELLER_CONFIRM_GOODS";
                                                break;
                                            case 40: //REFUND_STATUS_GOODS_RETURN_DECLINED 卖家拒绝收货
                                                tbOrder.RefundStatus = "SELLER_REFUSE_BUYER";
                                                break;
                                            case 50: //REFUND_STATUS_CLOSED 退款关闭
                                                tbOrder.RefundStatus = "CLOSED";
                                                break;
                                            case 60: //REFUND_STATUS_SUCCESS 退款成功
                                                tbOrder.RefundStatus = "SUCCESS";
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(sessionKey))
                    {
                        //如果买家申请退款，这个订单列表看不到它的退款信息，还是要单独查询。或者订阅消息推送
                        string errorMsg = null;
                        Trade tbTrade4 = RequestTradeV4(nick, sessionKey, tbTrade.AlipayNo, out errorMsg);
                        if (tbTrade4 != null && errorMsg == null)
                        {
                            // The refetched trade replaces this one entirely. Because it was
                            // parsed with a null session key, this replacement happens at most
                            // once per trade.
                            tbTrade = tbTrade4;
                        }
                    }
                }
                return tbTrade;
            }
            catch (Exception exp)
            {
                Utility.WriteLine(exp.ToString());
            }
            return null;
        }

        /// <summary>
        /// Linear search by Oid. Returns null when nothing matches, and callers skip such oids.
        /// </summary>
        private static Order FindOrder(List<Order> orders, long oid)
        {
            foreach (Order tbOrder in orders)
            {
                if (tbOrder.Oid.Equals(oid))
                {
                    return tbOrder;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes a seller flag and memo for the trade; a null memo leaves the memo field out of
        /// the body. The token goes both in the URL and in the body. Returns null on success,
        /// otherwise an error or exception text.
        /// </summary>
        public static string UpdateMemo(string tid, string session, int flag, string memo)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            JsonObject requestObj = new JsonObject();
            requestObj.Put("access_token", session);
            requestObj.Put("tid", tid);
            requestObj.Put("flag", flag.ToString());
            if (memo != null)
            {
                requestObj.Put("memo", memo);
            }
            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.trade.memo.update", "3.0.0", session);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        return null;
                    }
                    else
                    {
                        return error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    return exp.Message;
                }
            }
            else
            {
                return "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
        }

        /// <summary>
        /// Confirms shipment with a tracking number. company_code is turned into a numeric company
        /// id through GetLogisticsId, so an unknown code is sent as 41 and "JTSD" or "HTKY" as 291.
        /// oids is sent only when non-empty. Returns null on success, otherwise an error text.
        /// </summary>
        public static string PostDeliver(string sessionKey, string tid, string oids, string company_code, string out_sid)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            JsonObject requestObj = new JsonObject();
            requestObj.Put("tid", tid);
            requestObj.Put("is_no_express", "0"); //是否无需物流 1:订单无需物流,0:订单需要物流
            if (!string.IsNullOrEmpty(oids))
            {
                requestObj.Put("oids", oids);
            }
            requestObj.Put("out_stype", GetLogisticsId(company_code).ToString());//物流公司id 转跳到物流公司指派，发货运单号对应出参中的叫 available_express_companies
            requestObj.Put("out_sid", out_sid);//物流单号
           
            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.logistics.online.confirm", "3.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        return null;
                    }
                    else
                    {
                        return error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    return exp.Message;
                }
            }
            else
            {
                return "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
        }

        /// <summary>
        /// Sends all source strings in one call and returns a map from each name in the data node
        /// to its value. The map is empty, not null, when the call fails, and errorMsg is set. A
        /// non-string value makes the cast throw; that is caught and reported, and any entries
        /// added before it remain in the map.
        /// </summary>
        public static Dictionary<string, string> EncryptBatch(string sessionKey, List<string> sources, out string errorMsg)
        {
            errorMsg = null;
            Dictionary<string, string> resultMap = new Dictionary<string, string>();
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            JsonArray jsonArray = new JsonArray();
            foreach (string data in sources)
            {
                jsonArray.Add(data);
            }
            requestObj.Put("sources", jsonArray);

            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.cloud.secret.encrypt.batch", "1.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            foreach (string name in data.Names)
                            {
                                resultMap[name] = (string)data[name];
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return resultMap;
        }

        /// <summary>
        /// Same flow as EncryptBatch against the decrypt API. DecryptTrade looks up trade fields in
        /// the returned map by their encrypted text, so it only replaces values whose encrypted
        /// text appears as a name in the data node.
        /// </summary>
        public static Dictionary<string, string> DecryptBatch(string sessionKey, List<string> sources, out string errorMsg)
        {
            errorMsg = null;
            Dictionary<string, string> resultMap = new Dictionary<string, string>();
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;

            JsonObject requestObj = new JsonObject();
            JsonArray jsonArray = new JsonArray();
            foreach (string data in sources)
            {
                jsonArray.Add(data);
            }
            requestObj.Put("sources", jsonArray);

            ResponseResult result = new ResponseResult();
            string uri = BuildApiUrl("youzan.cloud.secret.decrypt.batch", "1.0.0", sessionKey);
            result.Text = client.Post(uri, client.Encoding.GetBytes(requestObj.ToString()), "application/json");
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject response = new JsonObject();
                try
                {
                    response.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(response);
                    if (error == null)
                    {
                        if (response.Contains("data"))
                        {
                            JsonObject data = response["data"] as JsonObject;
                            foreach (string name in data.Names)
                            {
                                resultMap[name] = (string)data[name];
                            }
                        }
                    }
                    else
                    {
                        errorMsg = error.Message;
                    }
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    errorMsg = "服务器响应异常：" + exp.Message;
                }
            }
            else
            {
                errorMsg = "无法访问有赞服务：" + Utility.ParseError(result.Status).Error;
            }
            return resultMap;
        }

        /// <summary>
        /// A value counts as encrypted when it is longer than 20 characters and both starts and
        /// ends with '$'. "$abc$" is too short and gives false, and null or empty gives false.
        /// </summary>
        public static bool IsEncryptData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }
            if (data.Length > 20 && data.StartsWith("$") && data.EndsWith("$")) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decrypts the receiver mobile, receiver name, buyer nick and address of one seller's
        /// trades in place, with one DecryptBatch call per group. Returns null when every group
        /// succeeds. Otherwise it returns the error of the failing group, and later groups are not
        /// sent. A missing or too short session returns an authorization message before any call.
        /// </summary>
        internal static string DecryptTrade(string sellerNick, ref List<Trade> trades)
        {
            string errorMsg = null;
            //按20个为一组进行调用
            List<List<Trade>> tradeGroups = new List<List<Trade>>();
            // For example, 45 trades form groups of 20, 20 and 5. Fewer than 20 trades form a
            // single group, which is the caller's list itself.
            if (trades.Count < 20)
            {
                tradeGroups.Add(trades);
            }
            else
            {
                List<Trade> tradeGroup = new List<Trade>();
                foreach (Trade tbTrade in trades)
                {
                    tradeGroup.Add(tbTrade);
                    if (tradeGroup.Count >= 20)
                    {
                        tradeGroups.Add(tradeGroup);
                        tradeGroup = new List<Trade>();
                    }
                }
                if (tradeGroup.Count > 0)
                {
                    tradeGroups.Add(tradeGroup);
                }
            }
            TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
            // A session key shorter than ten characters is treated as an expired authorization,
            // and nothing is decrypted.
            if (status == null || status.SessionKey.Length < 10)
            {
                return "店铺 "+sellerNick+" 授权已失效";
            }
            foreach (List<Trade> tbTrades in tradeGroups)
            {
                List<string> sources = new List<string>();
                foreach (Trade tbTrade in tbTrades)
                {
                    if(IsEncryptData(tbTrade.ReceiverMobile))
                    {
                        sources.Add(tbTrade.ReceiverMobile);
                    }
                    if (IsEncryptData(tbTrade.ReceiverName))
                    {
                        sources.Add(tbTrade.ReceiverName);
                    }
                    // BuyerNick is not sent when it equals ReceiverName, so the same text is not
                    // decrypted twice. The replacement loop below still swaps it, because the map
                    // has that key.
                    if (IsEncryptData(tbTrade.BuyerNick) && !tbTrade.BuyerNick.Equals(tbTrade.ReceiverName))
                    {
                        sources.Add(tbTrade.BuyerNick);
                    }
                    if (IsEncryptData(tbTrade.ReceiverAddress))
                    {
                        sources.Add(tbTrade.ReceiverAddress);
                    }
                }
                Dictionary<string, string> map = DecryptBatch(status.SessionKey, sources, out errorMsg);
                // A group whose reply has no entries is left unchanged, and processing moves on to
                // the next group.
                if(errorMsg == null && map.Count>0)
                {
                    foreach (Trade tbTrade in tbTrades)
                    {
                        if (!string.IsNullOrEmpty(tbTrade.ReceiverMobile) && map.ContainsKey(tbTrade.ReceiverMobile))
                        {
                            tbTrade.ReceiverMobile = map[tbTrade.ReceiverMobile];
                        }
                        if (!string.IsNullOrEmpty(tbTrade.ReceiverName) && map.ContainsKey(tbTrade.ReceiverName))
                        {
                            tbTrade.ReceiverName = map[tbTrade.ReceiverName];
                        }
                        if (!string.IsNullOrEmpty(tbTrade.BuyerNick) && map.ContainsKey(tbTrade.BuyerNick))
                        {
                            tbTrade.BuyerNick = map[tbTrade.BuyerNick];
                        }
                        if (!string.IsNullOrEmpty(tbTrade.ReceiverAddress) && map.ContainsKey(tbTrade.ReceiverAddress))
                        {
                            tbTrade.ReceiverAddress = map[tbTrade.ReceiverAddress];
                        }
                    }
                }
                else if(errorMsg != null)
                {
                    Utility.WriteLine(errorMsg);
                    break;
                }
            }
            return errorMsg;
        }

        /// <summary>
        /// Picks trades whose seller nick starts with "YZ:" and whose ReceiverName looks encrypted,
        /// groups them by seller nick, and decrypts each group with that seller's cached session.
        /// Each seller's error text is discarded, so trades of a failing seller stay encrypted.
        /// Trades with a plain ReceiverName are skipped even if other fields are encrypted.
        /// </summary>
        internal static void DecryptTrade(ref List<Trade> trades)
        {
            Dictionary<string, List<Trade>> nickMap = new Dictionary<string, List<Trade>>();
            foreach (Trade tbTrade in trades)
            {
                if (tbTrade.SellerNick.StartsWith("YZ:") && tbTrade.ReceiverName != null && IsEncryptData(tbTrade.ReceiverName))
                {
                    if (!nickMap.ContainsKey(tbTrade.SellerNick))
                    {
                        nickMap[tbTrade.SellerNick] = new List<Trade>();
                    }
                    nickMap[tbTrade.SellerNick].Add(tbTrade);
                }
            }
            if (nickMap.Count>0)
            {
                foreach (string nick in nickMap.Keys)
                {
                    List<Trade> tbTrades = nickMap[nick];
                    DecryptTrade(nick, ref tbTrades);
                }
            }
        }

        /// <summary>
        /// Null or blank input gives 0. Any other value goes to long.Parse, so "12.5" or "abc"
        /// throw, and the caller's catch decides the outcome.
        /// </summary>
        private static long GetLongValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return long.Parse(val.ToString());
            }
            return 0L;
        }

        /// <summary>
        /// Null or blank input gives false. Otherwise bool.Parse accepts "true" or "false" in any
        /// letter case and throws on other text such as "1".
        /// </summary>
        private static bool GetBooleanValue(object val)
        {
            return val != null && val.ToString().Trim().Length > 0 && bool.Parse(val.ToString());
        }

        /// <summary>
        /// Null and empty text both give null, so callers only need a null test. Whitespace-only
        /// text is returned unchanged.
        /// </summary>
        private static string GetStringValue(object val)
        {
            if (val != null)
            {
                string text = val.ToString();
                if (text.Length > 0)
                {
                    return text;
                }
            }
            return null;
        }

        /// <summary>
        /// Treats timeStamp as milliseconds since the Unix epoch. Appending "0000" multiplies by
        /// 10,000, turning milliseconds into 100-nanosecond ticks, so 1000 becomes 10,000,000
        /// ticks, one second. The epoch is converted to local time before the span is added.
        /// </summary>
        public static DateTime ParseDateTime(long timeStamp)
        {
            DateTime LocalDateTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long LongResult = long.Parse(timeStamp + "0000");
            TimeSpan TimeSpanResult = new TimeSpan(LongResult);
            return LocalDateTime.Add(TimeSpanResult); ;
        }
    }
}
