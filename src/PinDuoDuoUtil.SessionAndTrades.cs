/*
 * Talks to the Pinduoduo open API and the application's own server to keep store access tokens
 * usable and to download orders. Each API call builds a NameValueCollection of parameters, signs
 * it with SignRequest, sends it through RequestApi or a direct Post, and parses the JSON reply.
 * Error code 10019 is treated as an invalid token. On that code the token is marked expired in
 * AppCache, a refresh token is exchanged for a new access token, the TaobaoStatus entry is updated
 * in place, and UpdatePDSessionKey pushes the new keys to the server. Orders are fetched either
 * page by page from a sync service by modified time, or one at a time by rebuilding their
 * order_sn.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using Jayrock.Json;
using System.IO;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;
using Top.Api.Domain;
using System.Net;
using System.Threading;
using Evmenia.DranoNo.DataProviders.Entities;
using System.Runtime.InteropServices;

namespace Evmenia.DranoNo.Windows
{
    partial class PinDuoDuoUtil
    {
        /// <summary>
        /// Returns a page code cached in the shared pageCode and pageCodeExpiry fields, and
        /// requests a new one only once the local clock reaches the expiry. The request covers the
        /// user IDs of every cached store whose platform is PDD. With no such store it returns null
        /// and leaves the cache unchanged.
        /// </summary>
        internal static string PageCode
        {
            get
            {
                DateTime now = DateTime.Now;
                if (now.CompareTo(pageCodeExpiry) >= 0)
                {
                    JsonArray mallIdList = new JsonArray();
                    if (AppCache.TaobaoStatusList != null)
                    {
                        foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
                        {
                            if (item.Platform == (int)Platform.PDD)
                            {
                                mallIdList.Add(item.UserId);
                            }
                        }
                    }
                    if (mallIdList.Count <= 0)
                    {
                        return null;
                    }
                    // A failed request yields an empty string. The expiry is then not moved, so
                    // the next read asks again, while the empty string is still returned this
                    // time.
                    pageCode = RequestPageCode(mallIdList, Utility.Ticket.UserId);
                    if (!string.IsNullOrEmpty(pageCode))
                    {
                        // The expiry is counted from DateTime.Now rather than AppCache.SystemTime,
                        // so after a success no new request is made for 715 minutes of local time.
                        pageCodeExpiry = DateTime.Now.AddMinutes(715);
                    }
                    return pageCode;
                }
                return pageCode;
            }
        }

        /**
         * @Name  requestPDPUserStatus
         * @Description  查询RDS授权托管状态
         * @param owner_id 卖家ID
         * @return { int} 
         * @DateOfEdit     2022-08-04
         */
        public static int RequestPDPUserStatus(long owner_id)
        {
            // Returns the status field of the first user in the reply, or -1 when any of these
            // happen: the HTTP status is not OK, the text is null, the reply carries an error, the
            // users array is missing or empty, or parsing throws. Only the first user is read, so
            // a single row per page is requested.
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection paramValues = new NameValueCollection();
            paramValues.Add("type", "pdd.ddy.pdp.users.get");
            paramValues.Add("data_type", "JSON");
            paramValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paramValues.Add("client_id", CLIENT_ID);
            paramValues.Add("owner_id", owner_id.ToString());
            paramValues.Add("page_no", "1");
            paramValues.Add("page_size", "1");
            // The sign is added after all other parameters because it is derived from the
            // collection as passed in at that point.
            paramValues.Add("sign", SignRequest(paramValues));

            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(webClient, paramValues);
            response.Status = webClient.StatusCode;
            webClient = null;
            if (response.Status.Equals(HttpStatusCode.OK) && response.Text != null)
            {
                JsonObject jo = new JsonObject();
                try
                {
                    jo.Import(new JsonTextReader(new StringReader(response.Text)));
                    ResponseError responseError = ParseError(jo);
                    if (responseError == null && jo.Contains("ddy_pdp_users_get_response"))
                    {
                        JsonObject ddy_pdp_users_get_response = (JsonObject)jo["ddy_pdp_users_get_response"];
                        if (ddy_pdp_users_get_response.Contains("users"))
                        {
                            JsonArray users = (JsonArray)ddy_pdp_users_get_response["users"];
                            if (users != null && users.Count > 0)
                            {
                                JsonObject userInfo = users.GetObject(0);
                                // The status is parsed from its string form. A non-numeric value
                                // throws, and the catch then logs it and lets the method return
                                // -1.
                                int status = int.Parse(userInfo["status"].ToString());
                                return status;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Utility.WriteLine(exc.ToString());
                }
            }
            return -1;
        }

        /// <summary>
        /// Registers a store for RDS data push using its access token, unless RequestPDPUserStatus
        /// already reports a status of 0 or more. A result of -1 also covers lookup failures, so
        /// those lead to a registration attempt as well.
        /// </summary>
        public static void AddToRDSDataPush(long owner_id, string accessToken)
        {
            int status = RequestPDPUserStatus(owner_id);
            if (status >= 0)
            {
                // 已是RDS数据推送授权用户，无需添加授权
                return;
            }
            Thread.Sleep(2000);
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection paramValues = new NameValueCollection();
            paramValues.Add("type", "pdd.ddy.pdp.user.add");
            paramValues.Add("data_type", "JSON");
            paramValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paramValues.Add("access_token", accessToken);
            paramValues.Add("client_id", CLIENT_ID);
            paramValues.Add("rds_id", "YOUR_RDS_ID");
            paramValues.Add("sign", SignRequest(paramValues));

            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(webClient, paramValues);
            response.Status = webClient.StatusCode;
            webClient = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                string r = response.Text;
            }
        }

        /**
         * @Name           removeRDSDataPush
         * @Description    移除RDS数据推送
         * @param {Number} owner_id-卖家ID
         * @return         {Boolean} 
         * @DateOfEdit     2022-08-04
         */
        private static bool RemoveRDSDataPush(long owner_id)
        {
            // Starts false, so it stays false on any HTTP, error or parse failure. Only an
            // is_success value that bool.Parse reads as true makes the method return true.
            bool isSuccess = false;
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection paramValues = new NameValueCollection();
            paramValues.Add("type", "pdd.ddy.pdp.user.delete");
            paramValues.Add("data_type", "JSON");
            paramValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paramValues.Add("client_id", CLIENT_ID);
            paramValues.Add("owner_id", owner_id.ToString());
            paramValues.Add("sign", SignRequest(paramValues));

            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(webClient, paramValues);
            response.Status = webClient.StatusCode;
            webClient = null;
            if (response.Status.Equals(HttpStatusCode.OK) && response.Text != null)
            {
                JsonObject jo = new JsonObject();
                try
                {
                    jo.Import(new JsonTextReader(new StringReader(response.Text)));
                    ResponseError responseError = ParseError(jo);
                    if (responseError == null && jo.Contains("ddy_pdp_users_delete_response"))
                    {
                        JsonObject ddy_pdp_users_delete_response = (JsonObject)jo["ddy_pdp_users_delete_response"];
                        isSuccess = bool.Parse(ddy_pdp_users_delete_response["is_success"].ToString());
                    }
                }
                catch (Exception exc)
                {
                    Utility.WriteLine(exc.ToString());
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Checks whether a store's access token still works and tries to refresh it if not.
        /// Returns true when the token is usable or was replaced. Returns false when it is expired
        /// and could not be refreshed, or when the API reported any other error. Returns null only
        /// when the HTTP status is not OK.
        /// </summary>
        public static bool? TestSessionKey(string nick, string accessToken)
        {
            TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
            bool expired = false;
            // The token counts as expired without a network call in two cases: AppCache already
            // marks it, or it equals the store's current SessionKey and the system time has
            // reached R2Expires. A token that differs from the stored one skips the date check.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                expired = true;
            }
            else if (ts != null && accessToken.Equals(ts.SessionKey))
            {
                if (AppCache.SystemTime.CompareTo(ts.R2Expires) >= 0)
                {
                    expired = true;
                }
            }
            if (expired)
            {
                // A refresh is tried only with a non-empty refresh token whose RefreshExpires is
                // still in the future. RefreshExpires itself is passed on unchanged; only
                // SessionKey, R2Expires and RefreshToken are overwritten.
                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken) && AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                {
                    // Refresh Access Token;
                    string errorMsg = null;
                    PddToken pddToken = RefreshToken(nick, ts.RefreshToken, out errorMsg);
                    if (pddToken != null)
                    {
                        ts.SessionKey = pddToken.access_token;
                        // R2Expires is the system time plus expires_in seconds; for example, 86400
                        // puts it exactly one day ahead.
                        ts.R2Expires = AppCache.SystemTime.AddSeconds(pddToken.expires_in);
                        ts.RefreshToken = pddToken.refresh_token;
                        // 更新拼多多SessionKey
                        UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                        return true;
                    }
                    return false;
                }
                return false;
            }

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection paramValues = new NameValueCollection();
            // A template lookup with the fixed template_id 1 serves only as a probe. Its content
            // is never read; the code only checks whether an error comes back.
            paramValues.Add("type", "pdd.cloudprint.customares.get");
            paramValues.Add("data_type", "JSON");
            paramValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paramValues.Add("template_id", "1");
            paramValues.Add("access_token", accessToken);
            // Unlike the other calls here, which use CLIENT_ID, the client id and signing secret
            // are looked up per store by nick.
            paramValues.Add("client_id", GetClientId(nick));
            paramValues.Add("sign", SignRequest(paramValues, GetClientSecret(nick)));

            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(webClient, paramValues);
            response.Status = webClient.StatusCode;
            webClient = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(response.Text))
                {
                    JsonObject jo = new JsonObject();
                    try
                    {
                        jo.Import(new JsonTextReader(new StringReader(response.Text)));
                        ResponseError responseError = ParseError(jo);
                        if (responseError != null)
                        {
                            // Only code 10019 marks the key expired and tries a refresh; any other
                            // error returns false straight away. Marking the key first means
                            // IsExpiredSessionKey rejects it later even if the refresh below
                            // fails.
                            if ("10019".Equals(responseError.Error))
                            {
                                // sessionKey is invalid
                                AppCache.AddExpiredSessionKey(accessToken);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    // Refresh Access Token;
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string errorMsg2 = null;
                                        PddToken pddToken2 = RefreshToken(nick, ts.RefreshToken, out errorMsg2);
                                        if (pddToken2 != null)
                                        {
                                            ts.SessionKey = pddToken2.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(pddToken2.expires_in);
                                            ts.RefreshToken = pddToken2.refresh_token;
                                            // 更新拼多多SessionKey
                                            UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            return true;
                                        }
                                    }
                                }
                            }
                            return false;
                        }
                        return true;
                    }
                    catch (Exception exc)
                    {
                        Utility.WriteLine(exc.ToString());
                    }
                }
            }
            else
            {
                return null;
            }
            // Reached when the reply body is empty or parsing threw; both cases are reported as a
            // usable token.
            return true;
        }

        /// <summary>
        /// Tries one refresh for the store and, on success, writes the new token into accessToken
        /// for the caller. Returns true on success and null, never false, otherwise.
        /// RequestTradesV2 keeps this result so that a successful refresh blocks a second one,
        /// while null ends its loop.
        /// </summary>
        public static bool? RefreshTokenOk(string nick, ref string accessToken)
        {
            bool? ok = null;
            TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken) && AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
            {
                // Refresh Access Token;
                string errorMsg = null;
                PddToken pddToken = RefreshToken(nick, ts.RefreshToken, out errorMsg);
                if (pddToken != null)
                {
                    ts.SessionKey = pddToken.access_token;
                    ts.R2Expires = AppCache.SystemTime.AddSeconds(pddToken.expires_in);
                    ts.RefreshToken = pddToken.refresh_token;
                    // 更新拼多多SessionKey
                    UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                    accessToken = pddToken.access_token;
                    ok = true;
                }
            }
            return ok;
        }

        /// <summary>
        /// Sends the store's new token data to the application's own HTTP server as
        /// SecurityService/UpdatePDSession, with both expiry times formatted as yyyy-MM-dd
        /// HH:mm:ss.
        /// </summary>
        public static bool UpdatePDSessionKey(long userId, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection paramValues = new NameValueCollection();
            paramValues.Add("service", "SecurityService");
            paramValues.Add("action", "UpdatePDSession");
            paramValues.Add("param1", string.Empty);
            paramValues.Add("param2", userId.ToString());
            paramValues.Add("param3", session);
            paramValues.Add("param4", refreshToken);
            paramValues.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            paramValues.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));

            ResponseResult response = new ResponseResult();
            int i = 0;
            // Up to three attempts are made, but only a non-OK HTTP status leads to another try.
            // An OK reply returns true unless Utility.ParseError finds an error in its text, in
            // which case the loop stops at once and false is returned.
            do
            {
                response.Text = webClient.Post(Utility.GetHttpServerAddress(), paramValues);
                response.Status = webClient.StatusCode;
                Utility.WriteLine("UpdateTopAppSessionKey:" + response.Text);
                if (response.Status.Equals(HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(response.Text);
                    if (error != null)
                    {
                        break;
                    }
                    return true;
                }
                i++;
            } while (i < 3);
            return false;
        }

        /// <summary>
        /// mallIdList is sent as the JSON text of the array; userId is the ticket user that
        /// PageCode passes in.
        /// </summary>
        internal static string RequestPageCode(JsonArray mallIdList, string userId)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection paramValues = new NameValueCollection();
            paramValues.Add("type", "pdd.cloud.isv.page.code");
            paramValues.Add("data_type", "JSON");
            paramValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paramValues.Add("client_id", CLIENT_ID);
            paramValues.Add("mallIdList", mallIdList.ToString());
            paramValues.Add("userId", userId);
            paramValues.Add("httpReferer", "client");
            paramValues.Add("sign", SignRequest(paramValues));

            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(webClient, paramValues);
            response.Status = webClient.StatusCode;
            webClient = null;
            // Stays empty on any failure, so callers get an empty string rather than null. An
            // error reply is logged in full before returning.
            string pageCode = string.Empty;
            if (response.Status.Equals(HttpStatusCode.OK) && response.Text != null)
            {
                JsonObject jo = new JsonObject();
                try
                {
                    jo.Import(new JsonTextReader(new StringReader(response.Text)));
                    ResponseError responseError = ParseError(jo);
                    if (responseError == null)
                    {
                        if (jo.Contains("response"))
                        {
                            JsonObject jsonObj = jo["response"] as JsonObject;
                            if (jsonObj.Contains("pageCode"))
                            {
                                pageCode = jsonObj["pageCode"].ToString();
                                Utility.WriteLine("RequestPageCode:" + pageCode);
                            }
                        }
                    }
                    else
                    {
                        Utility.WriteLine(jo.ToString());
                    }
                }
                catch (Exception exc)
                {
                    Utility.WriteLine(exc.ToString());
                }
            }
            return pageCode;
        }

        /// <summary>
        /// Initialises the native security SDK and waits 30 seconds. It then reads the string that
        /// get_pati returns from unmanaged memory as ANSI text and writes it to the console.
        /// </summary>
        internal static void SecuritySDKInitTest()
        {
            string clientId = "";
            WinSecuritySDK.init(clientId);
            Thread.Sleep(30000);
            IntPtr tstrPtr = WinSecuritySDK.get_pati();
            // PtrToStringAnsi copies the characters up to the first null byte into a managed
            // string; the native pointer is not released here.
            string pddPati = Marshal.PtrToStringAnsi(tstrPtr);
            Console.Write("pddPati=" + pddPati);
        }

        /// <summary>
        /// Linear scan by Tid, used so that an order appearing on more than one page is added only
        /// once.
        /// </summary>
        private static bool ExistsTid(List<Trade> tradesResult, long tid)
        {
            foreach (Trade item in tradesResult)
            {
                if (item.Tid.Equals(tid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Downloads orders modified between start_updated_at and the current system time from the
        /// sync service, 100 per page. When it stops with an error it still returns whatever it
        /// collected, so a caller must check errorMsg as well as the list.
        /// </summary>
        public static List<Trade> RequestTradesV2(string sellerId, string nick, string accessToken, DateTime start_updated_at, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            bool? refreshed = null;
            List<Trade> PDTrades = new List<Trade>();
            // A token already marked expired fails at once, returning an empty list and a message
            // asking for reauthorisation.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return PDTrades;
            }
            int page_size = 100;
            int total_count = 0;
            // The end of the time window is fixed once, so every page queries the same window even
            // as time passes.
            DateTime end_updated_at = AppCache.SystemTime;
            // The service address comes from the PddRdsTradeUrl system setting, with a built-in
            // default when that setting is unset or empty.
            string rdsTradeUrl = AppCache.GetSystemSettingValue("PddRdsTradeUrl", null);
            if (string.IsNullOrEmpty(rdsTradeUrl))
            {
                rdsTradeUrl = "https://pdd.trade-sync.example/RdsTrade.aspx";
            }
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            // The loop condition is always true, so the loop ends only through a break: after the
            // last page, on an error, or on an exception.
            for (int page_no = 1; page_no <= int.MaxValue; page_no++)
            {
                // Parameters are rebuilt for each page, so a refreshed accessToken, a fresh
                // timestamp and a new sign go into the next request. The seller ID and token are
                // sent encrypted by Utility.DESEncrypt.
                NameValueCollection paramValues = new NameValueCollection();
                paramValues.Add("SellerId", Utility.DESEncrypt(sellerId));
                paramValues.Add("SessionKey", Utility.DESEncrypt(accessToken));
                paramValues.Add("TradeModifiedStart", start_updated_at.ToString("yyyy-MM-dd HH:mm:ss"));
                paramValues.Add("TradeModifiedEnd", end_updated_at.ToString("yyyy-MM-dd HH:mm:ss"));
                paramValues.Add("Page", page_no.ToString());
                paramValues.Add("PageSize", page_size.ToString());
                paramValues.Add("UserID", Utility.Ticket.UserId);
                paramValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
                paramValues.Add("sign", SignRequest(paramValues));

                ResponseResult response = new ResponseResult();
                // Fingerprint is called only while the client lacks an X-PDD-PageCode header. The
                // same client is reused for every page, so once that header exists the later pages
                // skip the call.
                if (string.IsNullOrEmpty(webClient.RequestHeaders["X-PDD-PageCode"]))
                {
                    Fingerprint(webClient, null);
                }
                response.Text = webClient.Post(rdsTradeUrl, paramValues);
                response.Status = webClient.StatusCode;

                if (response.Status.Equals(HttpStatusCode.OK))
                {
                    if (!string.IsNullOrEmpty(response.Text))
                    {
                        // The reply may be Base64. If decoding fails, the exception is swallowed
                        // and the raw text is parsed as JSON directly.
                        try
                        {
                            byte[] bytes = Convert.FromBase64String(response.Text);
                            response.Text = Encoding.UTF8.GetString(bytes);
                        }
                        catch (Exception) { }
                    }
                    JsonObject jo = new JsonObject();
                    try
                    {
                        jo.Import(new JsonTextReader(new StringReader(response.Text)));
                        ResponseError responseError = ParseError(jo);
                        if (responseError == null)
                        {
                            // A reply without errors but also without order_sn_list moves on to
                            // the next page number.
                            if (!jo.Contains("order_sn_list"))
                            {
                                continue;
                            }
                            // total_count is read only from the first page. It is then used both
                            // as the stopping target and for progress reports.
                            if (page_no == 1)
                            {
                                total_count = int.Parse(jo["total_count"].ToString());
                            }
                            JsonArray orders = jo["order_sn_list"] as JsonArray;
                            for (int i = 0; i < orders.Count; i++)
                            {
                                Trade PDTrade = ParseTbTrade(nick, orders.GetObject(i));
                                if (PDTrade != null && !ExistsTid(PDTrades, PDTrade.Tid))
                                {
                                    PDTrades.Add(PDTrade);
                                }
                            }
                            if (reportProgress != null && total_count > 0)
                            {
                                reportProgress(total_count, PDTrades.Count);
                            }
                            // Another page is fetched only if this one was full and fewer unique
                            // trades than total_count have been collected. For example,
                            // total_count 250 gives pages of 100, 100 and 50, and the short third
                            // page ends the loop.
                            if (orders.Count >= page_size && PDTrades.Count < total_count)
                                continue;
                            break;
                        }
                        else if ("10019".Equals(responseError.Error) && !refreshed.HasValue)
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            if ((refreshed = RefreshTokenOk(nick, ref accessToken)) == true)
                            {
                                page_no--;
                                continue;
                            }
                            errorMsg = responseError.Message;
                            break;
                        }
                        else
                        {
                            errorMsg = responseError.Message;
                            break;
                        }
                    }
                    catch (Exception exc)
                    {
                        Utility.WriteLine(exc.ToString());
                        errorMsg = "异常中断：" + exc.Message;
                        break;
                    }
                }
                else
                {
                    // Any non-OK HTTP status stops the download, with a message built by
                    // Utility.ParseError from that status.
                    errorMsg = "无法访问拼多多服务：" + Utility.ParseError(response.Status).Message;
                    break;
                }
            }
            webClient = null;
            return PDTrades;
        }

        /// <summary>
        /// Fetches one order by its order_sn string and parses it with ParseTbTrade. Returns null
        /// with errorMsg set on failure. Returns null with no message when the reply has no error
        /// but lacks order_info_get_response or order_info.
        /// </summary>
        public static Trade RequestTrade(string nick, ref string accessToken, string tid, out string errorMsg)
        {
            errorMsg = null;
            Trade PDTrade = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            NameValueCollection paramValues = new NameValueCollection();
            paramValues.Add("type", "pdd.order.information.get");
            paramValues.Add("data_type", "JSON");
            paramValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paramValues.Add("order_sn", tid);
            paramValues.Add("access_token", accessToken);
            paramValues.Add("client_id", CLIENT_ID);
            paramValues.Add("sign", SignRequest(paramValues));

            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(webClient, paramValues);
            response.Status = webClient.StatusCode;
            webClient = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jo = new JsonObject();
                try
                {
                    jo.Import(new JsonTextReader(new StringReader(response.Text)));
                    ResponseError responseError = ParseError(jo);
                    if (responseError == null)
                    {
                        if (jo.Contains("order_info_get_response"))
                        {
                            JsonObject ddy_order_info_get_response = (JsonObject)jo["order_info_get_response"];
                            if (ddy_order_info_get_response.Contains("order_info"))
                            {
                                JsonObject jObj = ddy_order_info_get_response["order_info"] as JsonObject;
                                PDTrade = ParseTbTrade(nick, jObj);
                            }
                        }
                    }
                    else
                    {
                        if ("10019".Equals(responseError.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                            // Besides needing an unexpired refresh token, ValidRefreshToken must
                            // also allow the refresh. Its per-store counter limits how often this
                            // path refreshes, and therefore how often the recursive retry below
                            // can happen.
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken) && AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0 && ValidRefreshToken(nick))
                            {
                                // Refresh Access Token;
                                string refreshErrorMsg = null;
                                PddToken pddToken = RefreshToken(nick, ts.RefreshToken, out refreshErrorMsg);
                                if (pddToken != null)
                                {
                                    ts.SessionKey = pddToken.access_token;
                                    ts.R2Expires = AppCache.SystemTime.AddSeconds(pddToken.expires_in);
                                    ts.RefreshToken = pddToken.refresh_token;
                                    // 更新拼多多SessionKey
                                    UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                    accessToken = pddToken.access_token;
                                    // Repeats the whole lookup with the new token. Because
                                    // accessToken is passed by ref, the caller also ends up
                                    // holding the new token.
                                    return RequestTrade(nick, ref accessToken, tid, out errorMsg);
                                }
                            }
                        }
                        // Reached for every error that did not lead to a successful refresh,
                        // including a 10019 whose refresh was refused or failed.
                        errorMsg = responseError.Message;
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
                errorMsg = "无法访问拼多多服务：" + Utility.ParseError(response.Status).Message;
            }
            return PDTrade;
        }

        /// <summary>
        /// Turns a numeric order id into order_sn strings by guessing the date prefix. Ids longer
        /// than 15 digits go to RequestTradeV2. Shorter ids are zero-padded to 15 digits and tried
        /// with each of the last 30 days in yyMMdd form, starting with today.
        /// </summary>
        public static Trade RequestTrade(string nick, string accessToken, long tid, out string errorMsg)
        {
            if (tid.ToString().Length > 15)
            {
                return RequestTradeV2(nick, accessToken, tid, out errorMsg);
            }
            DateTime now = AppCache.SystemTime;
            errorMsg = null;
            for (int i = 0; i < 30; i++)
            {
                string s = tid.ToString();
                if (s.Length < 15)
                {
                    s = tid.ToString("000000000000000");
                }
                // For example, tid 12345 becomes 000000000012345. The first request uses today's
                // yyMMdd followed by -000000000012345, the next uses yesterday's date, and so on.
                // The token is passed by ref, so a refresh during one attempt carries over to the
                // following days.
                Trade PDTrade = RequestTrade(nick, ref accessToken, now.AddDays(-i).ToString("yyMMdd-" + s), out errorMsg);
                if (PDTrade != null)
                {
                    errorMsg = null;
                    return PDTrade;
                }
                else if (errorMsg != null && !errorMsg.Contains("订单不存在"))
                {
                    break;
                }
            }
            return null;
        }

        /// <summary>
        /// Handles ids longer than 15 digits. Ids shorter than 19 digits are zero-padded to 19. The
        /// first four digits follow the two-digit year in the order_sn and the remaining digits
        /// come after the hyphen. The current year is tried first, then the previous one.
        /// </summary>
        public static Trade RequestTradeV2(string nick, string accessToken, long tid, out string errorMsg)
        {
            DateTime now = AppCache.SystemTime;
            errorMsg = null;
            int year = now.Year;
            for (int i = year; i >= year - 1; i--)
            {
                string s = tid.ToString();
                if (s.Length < 19)
                {
                    s = tid.ToString("0000000000000000000");
                }
                string ym = s.Substring(0, 4);
                // year % 100 gives the last two digits of the year, followed by the id's first
                // four digits. A candidate that compares as a string after today's yyMMdd would be
                // a future date, so it is skipped without a request.
                string ordersn = (i % 100) + ym;
                string ymd = now.ToString("yyMMdd");
                if (ordersn.CompareTo(ymd) <= 0)
                {
                    string bizNo = s.Substring(4);
                    string sn = ordersn + "-" + bizNo;
                    // Example: for a 19-digit id, the candidate is the two-digit year, then the
                    // id's first four digits, a hyphen, and the id's last 15 digits. The previous
                    // year is tried only if this attempt found no order and ended with no error
                    // other than order-not-found.
                    Trade PDTrade = RequestTrade(nick, ref accessToken, sn, out errorMsg);
                    if (PDTrade != null)
                    {
                        errorMsg = null;
                        return PDTrade;
                    }
                    else if (errorMsg != null && !errorMsg.Contains("订单不存在"))
                    {
                        break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts refresh attempts per store nick in the shared refreshTokenMap, which is created
        /// on first use. The count is checked before it is incremented: the first call stores 1,
        /// the second sees 1 &lt; 3, the third sees 2 &lt; 3, and from the fourth call on 3 or more
        /// fails. So three refreshes are allowed, then false.
        /// </summary>
        private static bool ValidRefreshToken(string nick)
        {
            bool valid = false;
            if (refreshTokenMap == null)
            {
                refreshTokenMap = new Dictionary<string, int>();
            }
            if (refreshTokenMap.ContainsKey(nick))
            {
                if (refreshTokenMap[nick] < 3)
                {
                    valid = true;
                }
                else
                {
                    valid = false;
                }
                refreshTokenMap[nick]++;
            }
            else
            {
                refreshTokenMap[nick] = 1;
                valid = true;
            }
            return valid;
        }
    }
}
