/*
 * Wraps a remote trade platform's open API. It exchanges and refreshes OAuth tokens, downloads
 * trades modified in a time range, fetches and decrypts single trades, reports offline shipments,
 * asks which trades may be merged, and turns trade and product JSON into Top.Api.Domain objects.
 * Each request fills a NameValueCollection and passes it to BuildApiUrlAndSign, which writes
 * timestamp and signature fields into that same collection and returns the URL. The request then
 * posts that collection with MyWebClient and branches on StatusCode. RequestTradesV2 covers a
 * range with windows that RequestTradesBySlice pages through, halving a window on overflow. The
 * static constructor sets the secret and URLs before any of this runs.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Web;
using System.Net;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Top.Api.Domain;

using Jayrock.Json;
using Jayrock.Json.Conversion;

using System.Collections.Specialized;
using System.Security.Cryptography;

using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// All members are static. The only shared state is the secret and URL fields set in the static
    /// constructor, so every method can be called on its own once that has run.
    /// </summary>
    class AlibabaASCPUtil
    {
        /// <summary>
        /// Progress callback whose arguments depend on the caller. RequestTrades passes the
        /// expected record count and the trades collected so far. RequestTradesTemp passes the
        /// number of 30-minute pieces and the current piece. RequestTradesV2 passes the total
        /// minutes of the range and the minutes covered so far.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);

        public const string AppKey = "YOUR_APP_KEY";
        /// <summary>
        /// Gateway path filled as version, namespaced API name and app key. For example, version
        /// "1" and "com.alibaba.trade/alibaba.ascp.trade.sellerView.get" give
        /// "param2/1/com.alibaba.trade/alibaba.ascp.trade.sellerView.get/" followed by the key. The
        /// result is both appended to API_URL_PORTAL and used as the prefix of the HMAC input.
        /// </summary>
        public const string API_URL_PATH = "param2/{0}/{1}/{2}";

        /// <summary>
        /// Key for the two HMAC-SHA1 SignRequest overloads, and also sent as client_secret by
        /// RequestToken and RefreshToken. It is private and set only in the static constructor.
        /// </summary>
        private static string AppSecret;
        /// <summary>
        /// Both URL fields are public and writable. They keep the built-in defaults unless the
        /// system settings read below override them.
        /// </summary>
        public static string REDIRECT_URL;
        public static string API_URL_PORTAL;

        /// <summary>
        /// Runs once before the first use of the class. The secret and effective URLs therefore
        /// stay fixed for the process unless code later assigns the public fields directly.
        /// </summary>
        static AlibabaASCPUtil()
        {
            AppSecret = global::Evmenia.DranoNo.Windows.Properties.Resources.ALASCP_APPSECRET;
            REDIRECT_URL = "https://www.oauth-redirect.example/al/alc2m.aspx";
            API_URL_PORTAL = "https://gw.open.1688.com/openapi/";

            // A non-empty AsApiProxyUrl setting replaces the gateway. If it ends in ".aspx",
            // BuildApiUrlAndSign switches to proxy mode, and every request goes to that one
            // address with the API name carried as a form field.
            String tmp = AppCache.GetSystemSettingValue("AsApiProxyUrl", null);
            if (!string.IsNullOrEmpty(tmp))
            {
                API_URL_PORTAL = tmp;
            }

            // A non-empty AsRedirectUrl replaces the redirect address. RequestToken sends it as
            // redirect_uri, so it has to match the one used when the authorization code was
            // issued.
            String tmp2 = AppCache.GetSystemSettingValue("AsRedirectUrl", null);
            if (!string.IsNullOrEmpty(tmp2))
            {
                REDIRECT_URL = tmp2;
            }
        }

        /// <summary>
        /// HMAC-SHA1 signature over every dictionary entry, with no URL path. Each key is glued to
        /// its value, and the glued strings are sorted with the default string comparison and
        /// concatenated. The digest comes back as 40 uppercase hex characters. Because the sort
        /// runs over key+value strings, {b:"1", a:"2"} is signed as "a2b1".
        /// </summary>
        public static string SignRequest(Dictionary<string, string> paramDic)
        {
            byte[] secret = Encoding.UTF8.GetBytes(AppSecret);

            List<string> paramList = new List<string>();
            foreach (var para in paramDic)
            {
                paramList.Add(para.Key + para.Value);
            }
            // Sorting the joined strings, not the keys, fixes the order of the signed text. Any
            // change to how entries are ordered or joined changes the signature the server
            // compares against.
            paramList.Sort();

            StringBuilder builder = new StringBuilder();
            foreach (string one in paramList)
            {
                builder.Append(one);
            }

            string wait2DealText = builder.ToString();

            HMACSHA1 kALUSignature = new HMACSHA1(secret);
            // ComputeHash also stores the digest in the Hash property, which is read next.
            // BitConverter yields pairs such as "0A-1B", so removing the dashes leaves plain hex.
            kALUSignature.ComputeHash(Encoding.UTF8.GetBytes(wait2DealText));
            byte[] hash = kALUSignature.Hash;
            string sig = BitConverter.ToString(hash).Replace("-", string.Empty).ToUpper();
            return sig;
        }

        /// <summary>
        /// HMAC-SHA1 signature for direct gateway calls. The API path comes first, followed by each
        /// non-null name+value pair in sorted order. With path P, access_token=abc and page=1, the
        /// signed text is P + "access_tokenabc" + "page1". Empty string values are kept and only
        /// nulls are dropped. A name added twice is signed with its values joined by commas, as
        /// NameValueCollection returns them.
        /// </summary>
        public static string SignRequest(string urlPath, NameValueCollection paramDic)  // urlPath e.g. "param2/1/com.alibaba.trade/alibaba.ascp.trade.sellerView.getList/{AppKey}"
        {
            byte[] secret = Encoding.UTF8.GetBytes(AppSecret);

            List<string> paramList = new List<string>();
            foreach (string para in paramDic.Keys)
            {
                // An _aop_signature already in the collection would be signed too.
                // BuildApiUrlAndSign calls this before writing the signature, which keeps it out
                // of its own input for a fresh collection.
                if (null != paramDic[para])
                {
                    paramList.Add(para + paramDic[para]);
                }
            }
            paramList.Sort();

            string dealText = urlPath;
            foreach (string one in paramList)
            {
                dealText += one;
            }

            HMACSHA1 kALUSignature = new HMACSHA1(secret);
            kALUSignature.ComputeHash(Encoding.UTF8.GetBytes(dealText));
            byte[] hash = kALUSignature.Hash;
            string sig = BitConverter.ToString(hash).Replace("-", string.Empty).ToUpper();

            return sig;
        }

        /// <summary>
        /// MD5 signature used in proxy mode and for getToken. Parameters are ordered by name
        /// through a SortedList, and pairs with an empty name or value are skipped. The name+value
        /// text is wrapped on both sides by the proxy secret before hashing. For a=1, b="", c=3 the
        /// hashed text is secret+"a1c3"+secret. The X2 format turns the 16-byte digest into 32
        /// uppercase hex characters.
        /// </summary>
        public static string SignRequest(NameValueCollection strParams)
        {
            SortedList<string, string> sortedParams = new SortedList<string, string>();
            foreach (string k in strParams.Keys)
            {
                // Assigning through the indexer means a repeated key overwrites the earlier entry
                // instead of throwing.
                sortedParams[k] = strParams[k];
            }

            String appSecret = "YOUR_PROXY_APP_SECRET";
            StringBuilder query = new StringBuilder(appSecret);
            foreach (KeyValuePair<string, string> param in sortedParams)
            {
                string key = param.Key;
                string value = param.Value;
                if (!string.IsNullOrEmpty(key)
                        && !string.IsNullOrEmpty(value))
                {
                    query.Append(key).Append(value);
                }
            }
            query.Append(appSecret);

            MD5 md5 = MD5.Create();
            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));

            StringBuilder result = new StringBuilder();
            int i;
            for (i = 0; i < bytes.Length; i++)
            {
                result.Append(bytes[i].ToString("X2"));
            }

            return result.ToString();
        }

        /// <summary>
        /// Exchanges an OAuth authorization code for tokens at the getToken endpoint. The raw body
        /// and HTTP status come back unparsed, and callers hand the text to ParseOAuthJson.
        /// need_refresh_token asks for a refresh token, which RefreshToken and TestSessionKey later
        /// rely on.
        /// </summary>
        public static ResponseResult RequestToken(string code)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();
            values.Add("grant_type", "authorization_code");
            values.Add("need_refresh_token", "true");
            values.Add("client_id", AppKey);
            values.Add("client_secret", AppSecret);
            values.Add("redirect_uri", REDIRECT_URL);
            values.Add("code", code);


            ResponseResult result = new ResponseResult();
            // BuildApiUrlAndSign adds the signature, and in proxy mode the proxy fields, to
            // values. It must therefore run before the Post that sends this same collection.
            string apiUrl = BuildApiUrlAndSign("getToken", "1", values);
            result.Text = webClient.Post(apiUrl, values);
            result.Status = webClient.StatusCode;
            webClient = null;
            return result;
        }

        /// <summary>
        /// Trades a refresh token for a new access token with the refresh_token grant. Like
        /// RequestToken it returns the raw body and status. TestSessionKey parses the reply and
        /// persists the new tokens.
        /// </summary>
        public static ResponseResult RefreshToken(string refreshToken)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();
            values.Add("grant_type", "refresh_token");
            values.Add("client_id", AppKey);
            values.Add("client_secret", AppSecret);
            values.Add("refresh_token", refreshToken);

            ResponseResult result = new ResponseResult();
            string apiUrl = BuildApiUrlAndSign("getToken", "1", values);
            result.Text = webClient.Post(apiUrl, values);
            result.Status = webClient.StatusCode;
            webClient = null;
            return result;
        }

        /// <summary>
        /// Chooses the endpoint and signs the request, mutating paras in place, so a field added
        /// afterwards would not be covered by the signature. Proxy mode applies when API_URL_PORTAL
        /// ends in ".aspx". Otherwise getToken gets a fixed path and every other API gets a param2
        /// path with an HMAC signature. The returned string is the full URL to post paras to.
        /// </summary>
        public static string BuildApiUrlAndSign(string api, string ver, NameValueCollection paras)
        {
            if (API_URL_PORTAL.EndsWith(".aspx"))
            {
                // In proxy mode the URL is always the proxy page itself, so the API name, version
                // and app key travel as form fields. The MD5 signature is computed only after all
                // of them, timestamp included, are in place.
                paras["_proxy_ver"] = ver;
                paras["_proxy_api"] = api;
                paras["_proxy_appkey"] = AppKey;
                paras["_aop_timestamp"] = AlibabaUtil.ParseTimeStamp(AppCache.SystemTime).ToString();
                paras["_aop_signature"] = AlibabaASCPUtil.SignRequest(paras);
                return API_URL_PORTAL;
            }

            // if api is the format of gettoken just return
            if (api.Equals("getToken"))
            {
                // The token endpoint is signed with the MD5 overload and gets no _aop_timestamp.
                // Its path uses the "http/1/system.oauth2" form rather than API_URL_PATH.
                paras["_aop_signature"] = AlibabaASCPUtil.SignRequest(paras);
                return API_URL_PORTAL + "http/1/system.oauth2/getToken/" + AppKey;
            }

            string result;
            // IndexOf returns -1 when there is no slash and 0 when the name starts with one, so
            // both cases get the default namespace. "getList" becomes "cn.alibaba.open/getList",
            // while "com.alibaba.trade/x" is left as is.
            if (api.IndexOf("/") <= 0)
            {
                api = "cn.alibaba.open/" + api;
            }
            result = string.Format(API_URL_PATH, ver, api, AppKey);
            // The timestamp is written before signing because the HMAC input covers every
            // parameter. It is derived from AppCache.SystemTime through
            // AlibabaUtil.ParseTimeStamp.
            paras["_aop_timestamp"] = AlibabaUtil.ParseTimeStamp(AppCache.SystemTime).ToString();
            paras["_aop_signature"] = AlibabaASCPUtil.SignRequest(result, paras);

            return API_URL_PORTAL + result;
        }



        /// <summary>
        /// Checks whether an access token still works by requesting one row of the product list.
        /// HTTP 200 returns true whatever the body says. A 400 or 202 JSON error with code "401"
        /// triggers a refresh attempt and returns whether that produced a new token. A 400 or 202
        /// body that is not JSON throws. Every other case, including an empty body or a non-401
        /// error, returns null.
        /// </summary>
        public static bool? TestSessionKey(string nick, string sessionKey)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();

            values.Add("itemIdList", "[0]");
            values.Add("pageIndex", "1");
            values.Add("pageSize", "1");
            values.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            string apiUrl = BuildApiUrlAndSign("com.alibaba.product/alibaba.ascp.product.getList", "1", values);
            result.Text = webClient.Post(apiUrl, values);
            result.Status = webClient.StatusCode;
            webClient = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                return true;
            }
            else if (result.Status.Equals(HttpStatusCode.BadRequest)
                || result.Status.Equals(HttpStatusCode.Accepted))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    if (result.Text.Trim().StartsWith("{"))
                    {
                        ResponseError error = AlibabaUtil.ParseError(result.Text);
                        if ("401".Equals(error.Error))
                        {
                            bool success = false;

                            // A refresh is attempted only when the cached status for this nick
                            // holds a refresh token longer than ten characters. Otherwise success
                            // stays false and the key is reported invalid.
                            TaobaoStatus status = AppCache.FindTaobaoStatus(nick);
                            if (status != null
                                && status.RefreshToken != null && status.RefreshToken.Length > 10)
                            {
                                // try refresh
                                result = RefreshToken(status.RefreshToken);
                                if (result != null && result.Status.Equals(HttpStatusCode.OK))
                                {
                                    // On a parsed refresh, the cached TaobaoStatus is updated in
                                    // place, so other readers of AppCache see the new key at once.
                                    // The values are also pushed to the server through
                                    // UpdateSessionKey. success is set whether or not that push
                                    // succeeds.
                                    TBOauthResult oauthResult = AlibabaASCPUtil.ParseOAuthJson(result.Text.Trim());
                                    if (oauthResult != null)
                                    {
                                        status.SessionKey = oauthResult.access_token;
                                        // Expiry times are stored as absolute times by adding the
                                        // second counts to AppCache.SystemTime. For example, an
                                        // expires_in of 36000 gives a time ten hours after the
                                        // current system time.
                                        status.R2Expires = AppCache.SystemTime.AddSeconds(oauthResult.expires_in);
                                        status.RefreshExpires = AppCache.SystemTime.AddSeconds(oauthResult.re_expires_in);
                                        status.RefreshToken = status.RefreshToken;

                                        UpdateSessionKey(status.Nick, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                        success = true;
                                    }
                                }
                            }

                            return success; //success刷新成功，返回true
                        }
                    }
                    else
                    {
                        throw new Exception("无法访问阿里服务：" + apiUrl + "\n" + result.Text);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads an OAuth token response into TBOauthResult, copying only the fields present.
        /// Exceptions are logged, not thrown. If the JSON cannot be imported, the result is null.
        /// If a later field fails, such as a non-numeric expires_in, the partly filled object is
        /// returned.
        /// </summary>
        public static TBOauthResult ParseOAuthJson(String response)
        {
            TBOauthResult tbOauth = null;

            JsonObject obj = new JsonObject();
            try
            {
                obj.Import(new JsonTextReader(new StringReader(response)));

                tbOauth = new TBOauthResult();
                if (obj.Contains("access_token"))
                {
                    tbOauth.access_token = obj["access_token"].ToString();
                }
                if (obj.Contains("expires_in"))
                {
                    tbOauth.expires_in = Int32.Parse(obj["expires_in"].ToString());
                }
                if (obj.Contains("refresh_token"))
                {
                    tbOauth.refresh_token = obj["refresh_token"].ToString();
                }
                if (obj.Contains("refresh_token_timeout"))
                {
                    // The server sends an absolute refresh timeout, which is turned into seconds
                    // remaining relative to AppCache.SystemTime. A timeout ten days ahead yields
                    // 864000, and one already past yields a negative number.
                    TimeSpan ts = AlibabaUtil.ParseDateTime(obj["refresh_token_timeout"].ToString()) - AppCache.SystemTime;
                    tbOauth.re_expires_in = (int)ts.TotalSeconds;
                }
                if (obj.Contains("aliId"))
                {
                    tbOauth.taobao_user_id = obj["aliId"].ToString();
                }
                if (obj.Contains("resource_owner"))
                {
                    tbOauth.taobao_user_nick = obj["resource_owner"].ToString();
                }
                if (obj.Contains("memberId"))
                {
                    // memberId is appended to the nick after a "|", so "shop" and "m1" give
                    // "shop|m1". Without resource_owner the null nick concatenates as empty,
                    // giving "|m1".
                    tbOauth.taobao_user_nick = tbOauth.taobao_user_nick + "|" + obj["memberId"].ToString();
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            return tbOauth;
        }

        /// <summary>
        /// Stores the token set on the application's own server through the SecurityService
        /// UpdateALASCPSession action, with dates as "yyyy-MM-dd HH:mm:ss". param5 carries the
        /// refresh expiry and param6 the access expiry, the reverse of this method's parameter
        /// order. Returns true only when a 200 reply parses without an error.
        /// </summary>
        public static bool UpdateSessionKey(string userNick, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();
            values.Add("service", "SecurityService");
            values.Add("action", "UpdateALASCPSession");

            values.Add("param1", string.Empty); // relationId
            values.Add("param2", userNick);
            values.Add("param3", session); // session
            values.Add("param4", refreshToken);
            values.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss")); // refresh
            values.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss")); // r2Expires



            ResponseResult result = new ResponseResult();
            int tryCount = 0;
            // Up to three posts are made, but only non-200 replies are retried. A 200 reply
            // carrying an error ends the loop at once, and the method returns false.
            do
            {
                result.Text = webClient.Post(Utility.GetHttpServerAddress(), values);
                result.Status = webClient.StatusCode;

                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);

                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    // check result success 阿里凭据
                    ResponseError error = Utility.ParseError(result.Text);
                    if (error != null)
                    {
                        break;
                    }
                    else
                    {
                        return true;
                    }
                }

                tryCount++;
            } while (tryCount < 3);
            return false;

        }

        /// <summary>
        /// Downloads every trade modified in the range with one paged query of 20 per page,
        /// skipping trade ids already collected. Errors are retried per page and reported through
        /// errorMsg. The trades gathered before a failure are still returned.
        /// </summary>
        public static List<Trade> RequestTrades(string nick, string sessionKey, string modifyStartTime, string modifyEndTime,
            ReportRequestTradeProgress reportProgress,
            out string errorMsg)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            errorMsg = null;

            List<Top.Api.Domain.Trade> tradeArray = new List<Trade>();

            // recordCount is taken from the first page that reports a positive totalRecord and
            // then kept. It is also the total passed to reportProgress.
            int recordCount = -1;
            int pageSize = 20;

            // Counts failed attempts per page number. The first failure stores 1 and later ones
            // increment it; a failure that finds a count above 2 breaks. Each page is therefore
            // tried at most four times in a row. Retries resend the same page immediately and
            // clear errorMsg, so only the final failure's message survives.
            Dictionary<int, int> errorPageMap = new Dictionary<int, int>();

            int p = 1;
            while (p < Int32.MaxValue)
            {
                NameValueCollection values = new NameValueCollection();

                values.Add("access_token", sessionKey);
                // Inputs must be "yyyy-MM-dd HH:mm:ss" or ParseExact throws. They are resent as
                // digits with milliseconds and a fixed +0800 offset, so a time of 08:30:15 is sent
                // as the date digits followed by "083015000+0800".
                values.Add("modifyStartTime", DateTime.ParseExact(modifyStartTime, "yyyy-MM-dd HH:mm:ss", null).ToString("yyyyMMddHHmmssfff") + "+0800");
                values.Add("modifyEndTime", DateTime.ParseExact(modifyEndTime, "yyyy-MM-dd HH:mm:ss", null).ToString("yyyyMMddHHmmssfff") + "+0800");
                values.Add("page", p.ToString());
                values.Add("pageSize", pageSize.ToString());

                ResponseResult result = new ResponseResult();
                string apiUrl = BuildApiUrlAndSign("com.alibaba.trade/alibaba.ascp.trade.sellerView.getList", "1", values);
                result.Text = webClient.Post(apiUrl, values);
                result.Status = webClient.StatusCode;

                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    AlibabaBaseResponse response = new AlibabaBaseResponse(result.Text);
                    if (!response.IsError)
                    {
                        if (response.Result != null
                            && response.Result.Contains("result"))
                        {
                            if (response.Result.Contains("totalRecord") && recordCount <= 0)
                            {
                                recordCount = Utility.ParseInt(response.Result["totalRecord"].ToString());
                            }

                            string wl_lastModified = null;
                            JsonArray tradeList = response.Result["result"] as JsonArray;
                            for (int x = 0; x < tradeList.Count; x++)
                            {
                                // ParseTbTrade returns null when conversion throws. Such entries
                                // and duplicate ids are only logged, and progress is reported only
                                // for trades actually added.
                                Top.Api.Domain.Trade trade = ParseTbTrade(nick, tradeList.GetObject(x));
                                if (trade != null)
                                {
                                    if (!AlibabaUtil.ExistsTid(tradeArray, trade.Tid))
                                    {
                                        tradeArray.Add(trade);
                                        wl_lastModified = trade.Modified;

                                        if (null != reportProgress)
                                        {
                                            reportProgress.Invoke(recordCount, tradeArray.Count);
                                        }
                                    }
                                    else
                                    {
                                        Utility.WriteLine(string.Format("t={0} tradeid={1} json={2}", x, trade.Tid, tradeList.GetObject(x)));
                                    }
                                }
                                else
                                {
                                    Utility.WriteLine(string.Format("t={0} trade null json={1}", x, tradeList.GetObject(x)));
                                }
                            }

                            Utility.WriteLine(string.Format("p={0} modified={1} count={2} finish={3}", p, wl_lastModified, tradeList.Count, tradeArray.Count));

                            // This test uses the current page's size, not the running total. With
                            // totalRecord 45 and pages of 20, 20 and 5, each page is above 1 and
                            // below 45, so paging continues until an empty page arrives. A page
                            // holding a single trade ends the loop.
                            if (tradeList.Count > 1 && tradeList.Count < recordCount)
                            {
                                p++;
                                continue;
                            }
                            else
                            {
                                Utility.WriteLine(string.Format("count={0} break", tradeList.Count));
                                break;
                            }
                        }
                        else
                        {
                            ResponseError error = AlibabaUtil.ParseError(result.Text);
                            if (null != error)
                            {
                                // Only this retry-later message from the service counts as
                                // transient and uses the per-page retry counter. Any other error
                                // message, or a body that does not parse as an error, stops paging
                                // with errorMsg set.
                                if ("获取订单列表数据失败，稍候再试。".Equals(error.Message))
                                {
                                    errorMsg = "错误：" + error.Message;
                                    if (errorPageMap.ContainsKey(p))
                                    {
                                        if (errorPageMap[p] > 2)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            errorPageMap[p]++;
                                            errorMsg = null;
                                        }
                                    }
                                    else
                                    {
                                        errorPageMap[p] = 1;
                                        errorMsg = null;
                                    }
                                }
                                else
                                {
                                    errorMsg = "错误：" + error.Message;
                                    break;
                                }
                            }
                            else
                            {
                                errorMsg = "错误：数据格式异常";
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A 200 reply that AlibabaBaseResponse flags as an error is treated as
                        // transient and retried under the same per-page limit.
                        errorMsg = "错误：" + response.ErrorMessage;
                        if (errorPageMap.ContainsKey(p))
                        {
                            if (errorPageMap[p] > 2)
                            {
                                break;
                            }
                            else
                            {
                                errorPageMap[p]++;
                                errorMsg = null;
                            }
                        }
                        else
                        {
                            errorPageMap[p] = 1;
                            errorMsg = null;
                        }
                    }
                }
                else
                {
                    // For 400 and 202 replies the body is parsed. Error code "401" means the token
                    // is no longer valid, so paging stops at once with a reauthorize message
                    // instead of retrying. Other statuses take their message from
                    // Utility.ParseError and fall into the retry counter.
                    if (result.Status.Equals(HttpStatusCode.BadRequest)
                        || result.Status.Equals(HttpStatusCode.Accepted))
                    {
                        if (!string.IsNullOrEmpty(result.Text))
                        {
                            ResponseError responseError = AlibabaUtil.ParseError(result.Text);
                            if (responseError != null)
                            {
                                if ("401".Equals(responseError.Error))
                                {
                                    errorMsg = "授权已失效，请重新授权";
                                    break;
                                }
                                errorMsg = responseError.Message;
                            }
                            else
                            {
                                errorMsg = "未知400错误";
                            }
                        }
                        else
                        {
                            errorMsg = "未知400错误";
                        }
                    }
                    else
                    {
                        errorMsg = Utility.ParseError(result.Status).Message;

                    }

                    if (errorPageMap.ContainsKey(p))
                    {
                        if (errorPageMap[p] > 2)
                        {
                            break;
                        }
                        else
                        {
                            errorPageMap[p]++;
                            errorMsg = null;
                        }
                    }
                    else
                    {
                        errorPageMap[p] = 1;
                        errorMsg = null;
                    }
                }
            }
            return tradeArray;
        }

        /// <summary>
        /// Variant that walks the range in fixed 30-minute windows, paging each window separately
        /// and skipping trade ids already collected from earlier windows. Progress is reported once
        /// per window as (pieces, piece). The outer loop stops after any window that leaves
        /// errorMsg set.
        /// </summary>
        public static List<Trade> RequestTradesTemp(string nick, string sessionKey, string modifyStartTime, string modifyEndTime,
            ReportRequestTradeProgress reportProgress,
            out string errorMsg)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            errorMsg = null;

            List<Trade> tradeArray = new List<Trade>();

            int pageSize = 20;

            Dictionary<int, int> errorPageMap = new Dictionary<int, int>();

            DateTime modifyStartDate = DateTime.ParseExact(modifyStartTime, "yyyy-MM-dd HH:mm:ss", null);
            DateTime modifyEndDate = DateTime.ParseExact(modifyEndTime, "yyyy-MM-dd HH:mm:ss", null);

            TimeSpan ts = modifyEndDate - modifyStartDate;
            // One piece is added beyond the rounded-up count. A 60-minute range gives Ceiling(2 +
            // 1) = 3 pieces starting at +0, +30 and +60 minutes. The third is dropped by the
            // start-reaches-end check below. A 45-minute range gives Ceiling(2.5) = 3, with the
            // same effect.
            int pieces = (int)Math.Ceiling(ts.TotalMinutes / 30 + 1); // piece per 30 minute
            DateTime sliceStart = modifyStartDate;

            for (int piece = 1; piece <= pieces && errorMsg == null; piece++)
            {
                sliceStart = modifyStartDate.AddMinutes(30 * (piece - 1));
                if (sliceStart.CompareTo(modifyEndDate) >= 0)
                {
                    break;
                }

                int finishedCount = 0;
                // Both counters are reset per window because totalRecord refers only to the window
                // being paged.
                int recordCount = -1;

                int p = 1;
                while (p < Int32.MaxValue)
                {
                    NameValueCollection values = new NameValueCollection();

                    values.Add("access_token", sessionKey);
                    values.Add("modifyStartTime", sliceStart.ToString("yyyyMMddHHmmssfff") + "+0800");
                    // Each window ends one second after start plus 30 minutes. Neighbouring
                    // windows therefore overlap by a second, and the last one can reach past
                    // modifyEndDate. The ExistsTid check keeps a trade returned twice from being
                    // added twice.
                    DateTime sliceEnd = sliceStart.AddMinutes(30).AddSeconds(1);
                    values.Add("modifyEndTime", sliceEnd.ToString("yyyyMMddHHmmssfff") + "+0800");
                    values.Add("page", p.ToString());
                    values.Add("pageSize", pageSize.ToString());

                    ResponseResult result = new ResponseResult();
                    string apiUrl = BuildApiUrlAndSign("com.alibaba.trade/alibaba.ascp.trade.sellerView.getList", "1", values);
                    result.Text = webClient.Post(apiUrl, values);
                    result.Status = webClient.StatusCode;

                    Utility.WriteLine("from " + sliceStart + " to " + sliceEnd);

                    if (result.Status.Equals(HttpStatusCode.OK))
                    {
                        AlibabaBaseResponse response = new AlibabaBaseResponse(result.Text);
                        if (!response.IsError)
                        {
                            if (response.Result != null
                                && response.Result.Contains("result"))
                            {
                                if (response.Result.Contains("totalRecord"))
                                {
                                    int totalRecord = Utility.ParseInt(response.Result["totalRecord"].ToString());
                                    if (recordCount < 0)
                                    {
                                        recordCount = totalRecord;
                                    }

                                    // If the service reports zero records after paging has passed
                                    // page 250, the window is treated as holding too many orders.
                                    // The whole download then stops with that message.
                                    if (totalRecord == 0 && p > 250)
                                    {
                                        errorMsg = "错误：订单过多";
                                        break;
                                    }
                                }

                                string wl_lastModified = null;
                                JsonArray tradeList = response.Result["result"] as JsonArray;
                                StringBuilder ss = new StringBuilder();
                                for (int y = 0; y < tradeList.Count; y++)
                                {
                                    Trade trade = ParseTbTrade(nick, tradeList.GetObject(y));
                                    if (trade != null)
                                    {
                                        ss.Append(trade.Tid + ",");
                                        if (!AlibabaUtil.ExistsTid(tradeArray, trade.Tid))
                                        {
                                            tradeArray.Add(trade);
                                            wl_lastModified = trade.Modified;
                                        }
                                        else
                                        {
                                            Utility.WriteLine(string.Format("t={0} tradeid:{1} is exist", y, trade.Tid));
                                        }
                                    }
                                    else
                                    {
                                        Utility.WriteLine(string.Format("t={0} trade null json={1}", y, tradeList.GetObject(y)));
                                    }
                                }

                                finishedCount += tradeList.Count;

                                Utility.WriteLine(string.Format("p={0} modified={1} count={2} finish={3}", p, wl_lastModified, tradeList.Count, tradeArray.Count));

                                if (ss.Length > 0)
                                {
                                    Utility.WriteLine(ss.ToString());
                                }

                                // Paging compares the running count of returned entries with
                                // totalRecord. With totalRecord 45, pages of 20, 20 and 5 bring
                                // finishedCount to 20, 40 and 45, and the loop ends after the
                                // third. An unknown or zero total keeps paging until an empty page
                                // arrives.
                                if (tradeList.Count > 0 && (finishedCount < recordCount || recordCount <= 0))
                                {
                                    p++;
                                    continue;
                                }
                                else
                                {
                                    Utility.WriteLine(string.Format("count={0} or records:{1}>={2} break", tradeList.Count, finishedCount, recordCount));
                                    break;
                                }
                            }
                            else
                            {
                                ResponseError error = AlibabaUtil.ParseError(result.Text);
                                if (null != error)
                                {
                                    if ("获取订单列表数据失败，稍候再试。".Equals(error.Message))
                                    {
                                        errorMsg = "错误：" + error.Message;
                                        if (errorPageMap.ContainsKey(p))
                                        {
                                            if (errorPageMap[p] > 2)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                errorPageMap[p]++;
                                                errorMsg = null;
                                            }
                                        }
                                        else
                                        {
                                            errorPageMap[p] = 1;
                                            errorMsg = null;
                                        }
                                    }
                                    else
                                    {
                                        errorMsg = "错误：" + error.Message;
                                        break;
                                    }
                                }
                                else
                                {
                                    errorMsg = "错误：数据格式异常";
                                    break;
                                }
                            }
                        }
                        else
                        {
                            errorMsg = "错误：" + response.ErrorMessage;
                            if (errorPageMap.ContainsKey(p))
                            {
                                if (errorPageMap[p] > 2)
                                {
                                    break;
                                }
                                else
                                {
                                    errorPageMap[p]++;
                                    errorMsg = null;
                                }
                            }
                            else
                            {
                                errorPageMap[p] = 1;
                                errorMsg = null;
                            }
                        }
                    }
                    else
                    {
                        if (result.Status.Equals(HttpStatusCode.BadRequest)
                            || result.Status.Equals(HttpStatusCode.Accepted))
                        {
                            if (!string.IsNullOrEmpty(result.Text))
                            {
                                ResponseError responseError = AlibabaUtil.ParseError(result.Text);
                                if (responseError != null)
                                {
                                    if ("401".Equals(responseError.Error))
                                    {
                                        errorMsg = "授权已失效，请重新授权";
                                        break;
                                    }
                                    errorMsg = responseError.Message;
                                }
                                else
                                {
                                    errorMsg = "未知400错误";
                                }
                            }
                            else
                            {
                                errorMsg = "未知400错误";
                            }
                        }
                        else
                        {
                            errorMsg = Utility.ParseError(result.Status).Message;
                        }

                        if (errorPageMap.ContainsKey(p))
                        {
                            if (errorPageMap[p] > 2)
                            {
                                break;
                            }
                            else
                            {
                                errorPageMap[p]++;
                                errorMsg = null;
                            }
                        }
                        else
                        {
                            errorPageMap[p] = 1;
                            errorMsg = null;
                        }
                    }
                }

                // Progress is reported after each window even when it ended with an error. The for
                // condition then sees errorMsg and stops.
                if (null != reportProgress)
                {
                    reportProgress.Invoke(pieces, piece);
                }
            }

            return tradeArray;
        }

        /// <summary>
        /// Adaptive download over consecutive windows that start at 30 minutes long, each fetched
        /// by RequestTradesBySlice. A window that reports "overflow" is halved and retried from the
        /// same start. After a successful window, the next one is again 30 minutes long. Trades are
        /// deduplicated by id across windows, and any other error ends the loop with errorMsg set.
        /// </summary>
        public static List<Top.Api.Domain.Trade> RequestTradesV2(string nick, string sessionKey, string modifyStartTime, string modifyEndTime,
                ReportRequestTradeProgress reportProgress,
                out string errorMsg)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            errorMsg = null;

            List<Top.Api.Domain.Trade> tradeArray = new List<Trade>();

            DateTime modifyStartDate = DateTime.ParseExact(modifyStartTime, "yyyy-MM-dd HH:mm:ss", null);
            DateTime modifyEndDate = DateTime.ParseExact(modifyEndTime, "yyyy-MM-dd HH:mm:ss", null);

            TimeSpan ts = modifyEndDate - modifyStartDate;
            // Range length in whole minutes, rounded up. It is the total handed to reportProgress.
            int timeLength = (int)Math.Ceiling(ts.TotalMinutes);

            DateTime compareStartDate = modifyStartDate;
            DateTime compareEndDate = modifyStartDate.AddMinutes(30);

            while (compareStartDate.CompareTo(modifyEndDate) < 0 && (errorMsg == null))
            {
                // The last window is clipped to modifyEndDate so no request reaches past the
                // requested range.
                if (compareEndDate.CompareTo(modifyEndDate) > 0)
                {
                    compareEndDate = modifyEndDate;
                }

                List<Trade> srcTrades = RequestTradesBySlice(nick, sessionKey, compareStartDate, compareEndDate, out errorMsg);
                // A slice that ends with an error contributes none of its trades, even those
                // collected before the failure. Trades are merged here only when errorMsg is
                // empty.
                if (string.IsNullOrEmpty(errorMsg))
                {
                    if (srcTrades != null && srcTrades.Count > 0)
                    {
                        foreach (var trade in srcTrades)
                        {
                            if (!AlibabaUtil.ExistsTid(tradeArray, trade.Tid))
                            {
                                tradeArray.Add(trade);
                            }
                            else
                            {
                                Utility.WriteLine(string.Format("tradeid:{0} is exist", trade.Tid));
                            }
                        }
                    }

                    // The next window starts exactly where this one ended and is 1800 seconds
                    // long, however small the previous window had become.
                    compareStartDate = compareEndDate;
                    compareEndDate = compareEndDate.AddSeconds(30 * 60);
                }
                else
                {
                    // A 10:00–10:30 window that overflows becomes 10:00–10:15, then
                    // 10:00–10:07:30, and so on. Once half the window would be one second or less,
                    // the download stops with a too-many-orders message. The continue skips the
                    // progress report. Errors other than overflow leave errorMsg set, so the while
                    // condition ends the loop after reporting progress.
                    if ("overflow".Equals(errorMsg))
                    {
                        ts = compareEndDate - compareStartDate;
                        int dynamicTime = (int)(ts.TotalSeconds / 2);
                        if (dynamicTime <= 1)
                        {
                            errorMsg = "订单过多(单位秒内超过5000单)，超出银狐处理范围";
                            break;
                        }

                        compareEndDate = compareStartDate.AddSeconds(dynamicTime);
                        errorMsg = null;
                        continue;
                    }
                }
                if (null != reportProgress)
                {
                    // Progress is the minutes from the range start to the current window end. It
                    // is capped at timeLength because after a successful window compareEndDate has
                    // already moved 30 minutes ahead and may lie past the range end.
                    ts = compareEndDate - modifyStartDate;
                    int compareLength = (int)Math.Ceiling(ts.TotalMinutes);
                    if (compareLength >= timeLength)
                    {
                        compareLength = timeLength;
                    }
                    reportProgress.Invoke(timeLength, compareLength);
                }
            }

            return tradeArray;
        }

        /// <summary>
        /// Pages through one time window, 20 trades per page, without deduplication, which
        /// RequestTradesV2 performs. If any page reports totalRecord of 5000 or more, it returns
        /// null with errorMsg "overflow" so the caller can shrink the window. A not-found reply
        /// ends paging without an error. Other failures use the same per-page retry counter as
        /// RequestTrades.
        /// </summary>
        public static List<Top.Api.Domain.Trade> RequestTradesBySlice(string nick, string sessionKey, DateTime startTime, DateTime endTime, out string errorMsg)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            errorMsg = null;

            int pageSize = 20;

            Dictionary<int, int> errorPageMap = new Dictionary<int, int>();

            int finishedCount = 0;
            int recordCount = -1;

            List<Top.Api.Domain.Trade> tradeArray = new List<Trade>();

            int p = 1;
            while (p < Int32.MaxValue)
            {
                NameValueCollection values = new NameValueCollection();

                values.Add("access_token", sessionKey);

                // The start time has a literal "000" in place of milliseconds, which drops any
                // fractional second. The end time keeps its milliseconds through fff.
                values.Add("modifyStartTime", startTime.ToString("yyyyMMddHHmmss000") + "+0800");
                values.Add("modifyEndTime", endTime.ToString("yyyyMMddHHmmssfff") + "+0800");

                values.Add("page", p.ToString());
                values.Add("pageSize", pageSize.ToString());

                ResponseResult result = new ResponseResult();
                string apiUrl = BuildApiUrlAndSign("com.alibaba.trade/alibaba.ascp.trade.sellerView.getList", "1", values);
                result.Text = webClient.Post(apiUrl, values);
                result.Status = webClient.StatusCode;

                Utility.WriteLine("from " + startTime.ToString("yyyy-MM-dd HH:mm:ss") + " to " + endTime.ToString("yyyy-MM-dd HH:mm:ss"));

                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    AlibabaBaseResponse response = new AlibabaBaseResponse(result.Text);
                    if (!response.IsError)
                    {
                        if (response.Result != null
                            && response.Result.Contains("result"))
                        {
                            if (response.Result.Contains("totalRecord"))
                            {
                                int xrecordCount = Utility.ParseInt(response.Result["totalRecord"].ToString());
                                // The overflow test runs on every page, not only the first, and it
                                // discards whatever this slice had already collected.
                                if (xrecordCount >= 5000)
                                {
                                    errorMsg = "overflow";
                                    Utility.WriteLine("found " + xrecordCount + " records, overflow 5000");
                                    return null;
                                }

                                if (recordCount < 0)
                                {
                                    recordCount = xrecordCount;
                                }
                            }

                            string wl_lastModified = null;
                            JsonArray tradeList = response.Result["result"] as JsonArray;
                            StringBuilder ss = new StringBuilder();
                            for (int y = 0; y < tradeList.Count; y++)
                            {
                                Trade trade = ParseTbTrade(nick, tradeList.GetObject(y));
                                if (trade != null)
                                {
                                    ss.Append(trade.Tid + ",");
                                    tradeArray.Add(trade);

                                    wl_lastModified = trade.Modified;

                                }
                                else
                                {
                                    Utility.WriteLine(string.Format("t={0} trade null json={1}", y, tradeList.GetObject(y)));
                                }
                            }

                            finishedCount += tradeList.Count;

                            Utility.WriteLine(string.Format("p={0} modified={1} count={2} finish={3}", p, wl_lastModified, tradeList.Count, tradeArray.Count));

                            if (ss.Length > 0)
                            {
                                Utility.WriteLine(ss.ToString());
                            }

                            // Same stopping rule as RequestTradesTemp: continue while pages are
                            // non-empty and the running count is below the reported total.
                            if (tradeList.Count > 0 && (finishedCount < recordCount || recordCount <= 0))
                            {
                                p++;
                                continue;
                            }
                            else
                            {
                                Utility.WriteLine(string.Format("count={0} or records:{1}>={2} break", tradeList.Count, finishedCount, recordCount));
                                break;
                            }
                        }
                        else
                        {
                            ResponseError error = AlibabaUtil.ParseError(result.Text);
                            if (null != error)
                            {
                                if ("获取订单列表数据失败，稍候再试。".Equals(error.Message))
                                {
                                    errorMsg = "错误：" + error.Message;
                                    if (errorPageMap.ContainsKey(p))
                                    {
                                        if (errorPageMap[p] > 2)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            errorPageMap[p]++;
                                            errorMsg = null;
                                        }
                                    }
                                    else
                                    {
                                        errorPageMap[p] = 1;
                                        errorMsg = null;
                                    }
                                }
                                else
                                {
                                    errorMsg = "错误：" + error.Message;
                                    break;
                                }
                            }
                            else
                            {
                                errorMsg = "错误：数据格式异常";
                                break;
                            }
                        }
                    }
                    else
                    {

                        // A not-found error code or message means the window has no trades. Paging
                        // ends with errorMsg still null, and whatever was collected is returned.
                        if ("OPEN_LINK_QUERY_NOT_FOUND_TRADE_INFO".Equals(response.ErrorCode)
                            || "TP#未查询到订单信息".Equals(response.ErrorMessage))
                        {
                            break;
                        }

                        errorMsg = "错误：" + response.ErrorMessage;
                        if (errorPageMap.ContainsKey(p))
                        {
                            if (errorPageMap[p] > 2)
                            {
                                break;
                            }
                            else
                            {
                                errorPageMap[p]++;
                                errorMsg = null;
                            }
                        }
                        else
                        {
                            errorPageMap[p] = 1;
                            errorMsg = null;
                        }
                    }
                }
                else
                {
                    if (result.Status.Equals(HttpStatusCode.BadRequest)
                        || result.Status.Equals(HttpStatusCode.Accepted))
                    {
                        if (!string.IsNullOrEmpty(result.Text))
                        {
                            ResponseError responseError = AlibabaUtil.ParseError(result.Text);
                            if (responseError != null)
                            {
                                if ("401".Equals(responseError.Error))
                                {
                                    errorMsg = "授权已失效，请重新授权";
                                    break;
                                }
                                errorMsg = responseError.Message;
                            }
                            else
                            {
                                errorMsg = "未知400错误";
                            }
                        }
                        else
                        {
                            errorMsg = "未知400错误";
                        }
                    }
                    else
                    {
                        errorMsg = Utility.ParseError(result.Status).Message;

                    }

                    if (errorPageMap.ContainsKey(p))
                    {
                        if (errorPageMap[p] > 2)
                        {
                            break;
                        }
                        else
                        {
                            errorPageMap[p]++;
                            errorMsg = null;
                        }
                    }
                    else
                    {
                        errorPageMap[p] = 1;
                        errorMsg = null;
                    }
                }
            }
            return tradeArray;
        }

        /// <summary>
        /// Fetches one trade by order id and converts it with ParseTbTrade. Returns null on a
        /// non-200 status, an error response, a missing result or a conversion failure. The cause
        /// goes to the log when the status or response reports an error.
        /// </summary>
        public static Trade GetTradeDetail(string sellerNick, string sessionKey, long orderId)
        {
            Trade trade = null;

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();

            values.Add("orderId", orderId.ToString());
            values.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            string apiUrl = BuildApiUrlAndSign("com.alibaba.trade/alibaba.ascp.trade.sellerView.get", "1", values);
            result.Text = webClient.Post(apiUrl, values);

            result.Status = webClient.StatusCode;
            webClient = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                AlibabaBaseResponse response = new AlibabaBaseResponse(result.Text);
                if (!response.IsError)
                {
                    if (response.Result != null
                        && response.Result.Contains("result"))
                    {
                        JsonObject tradeObj = response.Result["result"] as JsonObject;
                        trade = ParseTbTrade(sellerNick, tradeObj);
                    }
                }
                else
                {
                    Utility.WriteLine("alibaba.ascp.trade.sellerView.get(" + orderId + ")" + response.ErrorMessage);
                }
            }
            else
            {
                Utility.WriteLine("alibaba.ascp.trade.sellerView.get(" + orderId + ")" + Utility.ParseError(result.Status));
            }

            return trade;
        }

        /// <summary>
        /// Converts one trade JSON object into a Trade with its Orders, tagged with TradeFrom "AS"
        /// and a seller nick carrying a single "AS:" prefix. Any exception while reading the JSON
        /// is logged and gives null, which the download loops log and skip. Money fields are
        /// divided by 100 before use.
        /// </summary>
        public static Top.Api.Domain.Trade ParseTbTrade(string nick, JsonObject json)
        {
            try
            {
                Top.Api.Domain.Trade trade = new Top.Api.Domain.Trade();
                trade.TradeFrom = "AS";
                if (nick.StartsWith("AS:"))
                {
                    trade.SellerNick = nick;
                }
                else
                {
                    trade.SellerNick = "AS:" + nick;
                }

                if (json.Contains("baseInfo"))
                {
                    JsonObject baseInfo = json["baseInfo"] as JsonObject;
                    trade.Type = "fixed";
                    trade.Tid = AlibabaUtil.GetLongValue(baseInfo["id"]);
                    trade.Created = AlibabaUtil.ParseDateTimeStr(AlibabaUtil.GetStringValue(baseInfo["createTime"]));
                    trade.Modified = AlibabaUtil.ParseDateTimeStr(AlibabaUtil.GetStringValue(baseInfo["modifyTime"]));
                    // A modification time later than AppCache.SystemTime is replaced by that time,
                    // so later comparisons never see a trade modified in the future.
                    if (trade.Modified != null && Utility.ParseDateTime(trade.Modified).CompareTo(AppCache.SystemTime) > 0)
                    {
                        trade.Modified = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    trade.PayTime = AlibabaUtil.ParseDateTimeStr(AlibabaUtil.GetStringValue(baseInfo["payTime"]));
                    trade.EndTime = AlibabaUtil.ParseDateTimeStr(AlibabaUtil.GetStringValue(baseInfo["completeTime"]));
                    trade.ConsignTime = AlibabaUtil.ParseDateTimeStr(AlibabaUtil.GetStringValue(baseInfo["allDeliveredTime"]));

                    trade.BuyerMessage = AlibabaUtil.GetStringValue(baseInfo["remark"]);

                    string oriStatus = AlibabaUtil.GetStringValue(baseInfo["status"]);
                    trade.Status = ParseStatus(oriStatus, trade.PayTime, 0);

                    // Payment is totalAmount plus shippingFee, both divided by 100. totalAmount
                    // 10000 and shippingFee 800 give PostFee "8" and Payment "108". TotalFee, set
                    // at the end, is instead the sum of the item amounts.
                    trade.PostFee = (AlibabaUtil.GetDoubleValue(baseInfo["shippingFee"]) / 100).ToString();
                    double totalFee = AlibabaUtil.GetDoubleValue(baseInfo["totalAmount"]) / 100;
                    trade.Payment = (totalFee + Utility.ParseDouble(trade.PostFee)).ToString();

                    if (baseInfo.Contains("buyerContact"))
                    {
                        JsonObject shippingInfo = baseInfo["buyerContact"] as JsonObject;
                        trade.ReceiverState = AlibabaUtil.GetStringValue(shippingInfo["province"]);
                        // A province name ending in the city suffix loses it, so "上海市" is stored
                        // as "上海".
                        if (trade.ReceiverState != null && trade.ReceiverState.EndsWith("市"))
                        {
                            trade.ReceiverState = trade.ReceiverState.Remove(trade.ReceiverState.Length - 1);
                        }
                        trade.ReceiverCity = AlibabaUtil.GetStringValue(shippingInfo["city"]);
                        trade.ReceiverDistrict = AlibabaUtil.GetStringValue(shippingInfo["area"]);

                        trade.ReceiverAddress = AlibabaUtil.GetStringValue(shippingInfo["address"]);

                        // A town or township name ending in 镇 or 乡 is put in front of the address
                        // unless the address already starts with it. An empty address becomes the
                        // trimmed town alone. DecyrptRecevier applies the same rule to decrypted
                        // addresses.
                        string town = AlibabaUtil.GetStringValue(shippingInfo["town"]);
                        if (!string.IsNullOrEmpty(town))
                        {
                            town = town.Trim();
                            if (town.EndsWith("镇") || town.EndsWith("乡"))
                            {
                                if (string.IsNullOrEmpty(trade.ReceiverAddress))
                                {
                                    trade.ReceiverAddress = town.Trim();
                                }
                                else if (!trade.ReceiverAddress.StartsWith(town))
                                {
                                    trade.ReceiverAddress = town + trade.ReceiverAddress;
                                }
                            }
                        }

                        trade.ReceiverZip = AlibabaUtil.GetStringValue(shippingInfo["zip"]);
                        trade.ReceiverName = AlibabaUtil.GetStringValue(shippingInfo["name"]);

                        trade.ReceiverMobile = AlibabaUtil.GetStringValue(shippingInfo["mobile"]);
                        // Mobile is never left null here, while the phone field can be.
                        if (trade.ReceiverMobile == null) trade.ReceiverMobile = string.Empty;

                        trade.ReceiverPhone = AlibabaUtil.GetStringValue(shippingInfo["phone"]);
                        // oaid is preferred and caid is used as fallback. CheckTradeMerge and
                        // DecyrptRecevier later tell the two apart with AlibabaUtil.IsCaid.
                        if (shippingInfo.Contains("oaid"))
                        {
                            trade.Oaid = AlibabaUtil.GetStringValue(shippingInfo["oaid"]);
                        }
                        else if (shippingInfo.Contains("caid"))
                        {
                            trade.Oaid = AlibabaUtil.GetStringValue(shippingInfo["caid"]);
                        }
                        trade.ShippingType = "express";
                    }

                    // When no buyer nick is set, the receiver name stands in for it.
                    // DecyrptRecevier relies on this equality to decide whether to replace the
                    // nick with the decrypted name.
                    if (string.IsNullOrEmpty(trade.BuyerNick))
                    {
                        trade.BuyerNick = trade.ReceiverName;
                    }
                }

                long count = 0;
                double payment = 0;
                if (json.Contains("productItems"))
                {
                    trade.Orders = new List<Order>();

                    JsonArray productItems = json["productItems"] as JsonArray;
                    for (int y = 0; y < productItems.Count; y++)
                    {
                        JsonObject po = productItems.GetObject(y);

                        Top.Api.Domain.Order order = new Top.Api.Domain.Order();
                        order.Tid = trade.Tid;
                        order.Oid = AlibabaUtil.GetLongValue(po["subItemID"]);
                        order.SellerNick = trade.SellerNick;
                        double orderRefundFee = 0;
                        // Items are mapped with no pay time and a refund of 0, so an item status
                        // of "cancel" always becomes TRADE_CLOSED_BY_TAOBAO.
                        order.Status = ParseStatus(AlibabaUtil.GetStringValue(po["status"]), null, orderRefundFee);
                        order.RefundStatus = ParseRefundStatus(AlibabaUtil.GetStringValue(po["refundStatus"]));
                        // A bare "Undefined:" arises only when the item status is null or empty.
                        // Such an item with a completed refund is marked closed.
                        if ("SUCCESS".Equals(order.RefundStatus)
                            && "Undefined:".Equals(order.Status))
                        {
                            order.Status = "TRADE_CLOSED";
                        }
                        order.OrderFrom = trade.TradeFrom;
                        order.NumIid = AlibabaUtil.GetLongValue(po["productID"]);
                        order.SkuId = AlibabaUtil.GetStringValue(po["skuID"]);
                        order.OuterIid = AlibabaUtil.GetStringValue(po["productCargoNumber"]);
                        order.OuterSkuId = AlibabaUtil.GetStringValue(po["cargoNumber"]);
                        if (po.Contains("skuInfos"))
                        {
                            JsonArray skuInfos = po["skuInfos"] as JsonArray;
                            if (skuInfos.Count > 0)
                            {
                                StringBuilder skuNameBuilder = new StringBuilder();
                                for (int z = 0; z < skuInfos.Count; z++)
                                {
                                    JsonObject obj = skuInfos.GetObject(z);
                                    if (skuNameBuilder.Length > 0)
                                    {
                                        skuNameBuilder.Append(";"); // with semicolon split
                                    }
                                    // SKU properties become "name:value" pairs joined by
                                    // semicolons, for example "color:red;size:M".
                                    skuNameBuilder.AppendFormat("{0}:{1}", obj["name"], obj["value"]);
                                }

                                order.SkuPropertiesName = skuNameBuilder.ToString();
                            }
                        }
                        order.Title = AlibabaUtil.GetStringValue(po["name"]);
                        // quantity is read as a double and truncated to long. The unit price is
                        // the item amount divided by that quantity and rounded to two places, so 3
                        // units for 100.00 give 33.33.
                        order.Num = (long)AlibabaUtil.GetDoubleValue(po["quantity"]);
                        count += order.Num;
                        order.Payment = (AlibabaUtil.GetDoubleValue(po["itemAmount"]) / 100).ToString();
                        order.TotalFee = order.Payment;
                        order.Price = Math.Round(Utility.ParseDouble(order.Payment) / order.Num, 2).ToString();

                        payment += Utility.ParseDouble(order.TotalFee);

                        if (po.Contains("productImgUrl"))
                        {
                            JsonArray productImgUrl = po["productImgUrl"] as JsonArray;
                            if (productImgUrl.Count > 0)
                            {
                                order.PicPath = productImgUrl.GetString(0);
                            }
                        }
                        order.ConsignTime = trade.ConsignTime;

                        trade.Orders.Add(order);

                        // The first item's product id, price, title and picture are copied onto
                        // the trade. trade.Num becomes the summed quantity and TotalFee the summed
                        // item payments.
                        if (trade.Orders.Count == 1)
                        {
                            trade.NumIid = order.NumIid;
                            trade.Price = order.Price;
                            trade.Title = order.Title;
                            trade.PicPath = order.PicPath;
                        }
                    }
                }

                trade.Num = count;
                trade.TotalFee = payment.ToString();

                return trade;
            }
            catch (Exception exp)
            {
                Utility.WriteLine(exp.ToString());
                return null;
            }
        }

        /// <summary>
        /// Maps source status codes to the status names used on Trade and Order. "cancel" becomes
        /// TRADE_CLOSED_BY_TAOBAO when there is no pay time and no refund, and TRADE_CLOSED
        /// otherwise. Unknown codes come back as "Undefined:" plus the code, so they stay visible
        /// without matching any known status.
        /// </summary>
        static string ParseStatus(string status, string payTime, double refundFee)
        {
            switch (status)
            {
                case "waitbuyerpay":
                    return "WAIT_BUYER_PAY";
                case "waitsellersend":
                    return "WAIT_SELLER_SEND_GOODS";
                case "waitbuyerreceive":
                case "waitbuyersign":
                case "send_goods_but_not_fund":
                    return "WAIT_BUYER_CONFIRM_GOODS";
                case "signinsuccess":
                case "confirm_goods_but_not_fund":
                    return "TRADE_BUYER_SIGNED";
                case "success":
                    return "TRADE_FINISHED";
                case "cancel":
                    // 1.有物流 提前关闭
                    // 2.交易取消
                    if (string.IsNullOrEmpty(payTime) && refundFee <= 0)
                    {
                        return "TRADE_CLOSED_BY_TAOBAO";
                    }
                    return "TRADE_CLOSED";
                default:
                    return "Undefined:" + status;
            }
        }

        /// <summary>
        /// Maps refund states to local refund status names. Null or empty gives null, and both
        /// buyer-side waiting states map to WAIT_BUYER_RETURN_GOODS. Unrecognised values pass
        /// through unchanged.
        /// </summary>
        static string ParseRefundStatus(string status)
        {
            if (string.IsNullOrEmpty(status))
            {
                return null;
            }

            if (status.Equals("WAIT_SELLER_AGREE"))
            {
                return "WAIT_SELLER_AGREE";
            }
            else if (status.Equals("REFUND_SUCCESS"))
            {
                return "SUCCESS";
            }
            else if (status.Equals("REFUND_CLOSE"))
            {
                return "CLOSED";
            }
            else if (status.Equals("WAIT_BUYER_MODIFY"))
            {
                return "WAIT_BUYER_RETURN_GOODS";
            }
            else if (status.Equals("WAIT_BUYER_SEND"))
            {
                return "WAIT_BUYER_RETURN_GOODS"; // 退货中
            }
            else if (status.Equals("WAIT_SELLER_RECEIVE"))
            {
                return "WAIT_SELLER_CONFIRM_GOODS";
            }
            else
            {
                return status;
            }
        }

        /// <summary>
        /// Reports an offline shipment for an order and returns null on success or an error
        /// message. orderEntryIds is a comma-separated list of entry ids; when it is null, the
        /// order id itself is sent as the only entry. The local trade status becomes
        /// WAIT_BUYER_CONFIRM_GOODS only when the whole order ships, meaning entry ids are null or
        /// equal to the order id.
        /// </summary>
        public static string LogisticsOfflineSend(string sessionKey, long orderId, string orderEntryIds, string cpCode, string mailNo)
        {
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();

            values.Add("access_token", sessionKey);
            values.Add("sourceId", orderId.ToString());

            JsonArray jarry = new JsonArray();
            if (orderEntryIds == null)
            {
                JsonObject jobj = new JsonObject();
                jobj.Put("sourceEntryId", orderId.ToString());
                jarry.Add(jobj);
            }
            else
            {
                // Empty pieces are dropped, so "11,,12," sends two entries, 11 and 12.
                string[] entryArray = orderEntryIds.Split(',');
                foreach (string entry in entryArray)
                {
                    if (!string.IsNullOrEmpty(entry))
                    {
                        JsonObject jobj = new JsonObject();
                        jobj.Put("sourceEntryId", entry);
                        jarry.Add(jobj);
                    }
                }
            }
            values.Add("sendGoodEntries", jarry.ToString());
            //快递公司编码【cpCode】请参考《编码表文档》
            if ("FWSY".Equals(cpCode))
            {
                cpCode = "SF";
            }

            // 京东快递
            if ("JDKD".Equals(cpCode))
            {
                cpCode = "DISTRIBUTOR_31481193";
            }

            values.Add("cpCode", cpCode);
            // 快递单号
            values.Add("mailNo", mailNo);

            ResponseResult result = new ResponseResult();
            string apiUrl = BuildApiUrlAndSign("com.alibaba.trade/alibaba.ascp.delivery.offline", "1", values);
            result.Text = webClient.Post(apiUrl, values);
            result.Status = webClient.StatusCode;
            webClient = null;

            string errorMsg = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                AlibabaBaseResponse response = new AlibabaBaseResponse(result.Text);
                if (!response.IsError)
                {
                    // A successful reply must carry success "true"; any other value yields the
                    // service's errorMessage. When Result itself is null, nothing is recorded and
                    // the method returns null.
                    if (response.Result != null)
                    {
                        string successResult = AlibabaUtil.GetStringValue(response.Result["success"]);
                        if (!"true".Equals(successResult))
                        {
                            errorMsg = AlibabaUtil.GetStringValue(response.Result["errorMessage"]);
                        }
                        else
                        {
                            if (orderEntryIds == null || orderEntryIds.Equals(orderId.ToString()))
                            {
                                TBTradeManager.SaveStatus(orderId, "WAIT_BUYER_CONFIRM_GOODS");
                            }
                        }
                    }
                }
                else
                {
                    errorMsg = response.ErrorMessage;
                }
            }
            else
            {
                if (result.Status.Equals(HttpStatusCode.BadRequest)
                    || result.Status.Equals(HttpStatusCode.Accepted))
                {
                    if (!string.IsNullOrEmpty(result.Text))
                    {
                        ResponseError responseError = AlibabaUtil.ParseError(result.Text);
                        if (responseError != null)
                        {
                            if ("401".Equals(responseError.Error))
                            {
                                errorMsg = "授权已失效，请重新授权";
                            }
                            else
                            {
                                errorMsg = responseError.Message;
                            }
                        }
                        else
                        {
                            errorMsg = "未知400错误";
                        }
                    }
                    else
                    {
                        errorMsg = "未知400错误";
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
        /// Asks the service to decrypt a trade's receiver details and writes them back into the
        /// trade, returning null on success or an error message. The id is sent under caid or oaid
        /// as AlibabaUtil.IsCaid decides. Address, zip, name, mobile and phone are replaced, while
        /// state, city and district keep the values from ParseTbTrade.
        /// </summary>
        public static string DecyrptRecevier(string sessionKey, ref Top.Api.Domain.Trade trade)
        {
            string ret = null;
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();

            values.Add("orderId", trade.Tid.ToString());
            if (AlibabaUtil.IsCaid(trade.Oaid))
            {
                values.Add("caid", trade.Oaid);
            }
            else
            {
                values.Add("oaid", trade.Oaid);
            }

            values.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            string apiUrl = BuildApiUrlAndSign("com.alibaba.trade/alibaba.ascp.trade.sellerView.decyrptRecevier", "1", values);
            result.Text = webClient.Post(apiUrl, values);

            result.Status = webClient.StatusCode;
            webClient = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                AlibabaBaseResponse response = new AlibabaBaseResponse(result.Text);
                if (!response.IsError)
                {
                    if (response.Result != null
                        && response.Result.Contains("result"))
                    {
                        JsonObject decyrptObj = response.Result["result"] as JsonObject;
                        JsonObject ascpTradeContact = decyrptObj["ascpTradeContact"] as JsonObject;
                        trade.ReceiverAddress = AlibabaUtil.GetStringValue(ascpTradeContact["address"]);
                        string town = AlibabaUtil.GetStringValue(ascpTradeContact["town"]);
                        if (!string.IsNullOrEmpty(town))
                        {
                            if (town.Trim().EndsWith("镇") || town.Trim().EndsWith("乡"))
                            {
                                if (string.IsNullOrEmpty(trade.ReceiverAddress))
                                {
                                    trade.ReceiverAddress = town.Trim();
                                }
                                else if (!trade.ReceiverAddress.StartsWith(town.Trim()))
                                {
                                    trade.ReceiverAddress = town.Trim() + trade.ReceiverAddress;
                                }
                            }
                        }
                        trade.ReceiverZip = AlibabaUtil.GetStringValue(ascpTradeContact["zip"]);

                        string shortName = AlibabaUtil.GetStringValue(ascpTradeContact["name"]);
                        // The comparison must happen before ReceiverName is overwritten. Only a
                        // nick that ParseTbTrade filled from the receiver name is replaced, and a
                        // distinct buyer nick is kept.
                        if (trade.BuyerNick.Equals(trade.ReceiverName))
                        {
                            trade.BuyerNick = shortName;
                        }
                        trade.ReceiverName = shortName;

                        trade.ReceiverMobile = AlibabaUtil.GetStringValue(ascpTradeContact["mobile"]);
                        trade.ReceiverPhone = AlibabaUtil.GetStringValue(ascpTradeContact["phone"]);
                    }
                }
                else
                {
                    ret = response.ErrorMessage;
                }
            }
            else
            {
                // A generic message is the default for non-200 replies. A 400 or 202 with a JSON
                // body replaces it with the parsed error message.
                ret = "无法访问淘工厂服务";
                if (result.Status.Equals(HttpStatusCode.BadRequest)
                    || result.Status.Equals(HttpStatusCode.Accepted))
                {
                    if (result.Text != null && result.Text.Trim().Length > 0
                        && result.Text.Trim().StartsWith("{"))
                    {
                        ret = AlibabaUtil.ParseError(result.Text).Message;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds groups of unshipped trades that might ship together and asks the service which of
        /// them can be merged. Only trades with an "AS:" seller nick, a non-empty oaid that is not
        /// a caid, and status WAIT_SELLER_SEND_GOODS or SELLER_CONSIGNED_PART take part. Each
        /// returned string lists merged trade ids separated by commas.
        /// </summary>
        public static List<string> CheckTradeMerge(List<Trade> trades)
        {
            List<string> mergedTradeIdMap = new List<string>();

            Dictionary<string, List<Trade>> sellerGroupTrade = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                string sellerKey = trade.SellerNick;
                if (sellerKey.StartsWith("AS:")
                    && !string.IsNullOrEmpty(trade.Oaid)
                    && !AlibabaUtil.IsCaid(trade.Oaid))
                {
                    if (trade.Status.Equals("WAIT_SELLER_SEND_GOODS")
                        || trade.Status.Equals("SELLER_CONSIGNED_PART"))
                    {
                        if (!sellerGroupTrade.ContainsKey(sellerKey))
                        {
                            sellerGroupTrade[sellerKey] = new List<Trade>();
                        }
                        sellerGroupTrade[sellerKey].Add(trade);
                    }
                }
            }

            foreach (string sellerKey in sellerGroupTrade.Keys)
            {
                List<Trade> canMergeTradeArr = new List<Trade>();
                List<Trade> sellerTrade = sellerGroupTrade[sellerKey];

                Dictionary<string, List<Trade>> groupTradesMap =
                    new Dictionary<string, List<Trade>>();
                foreach (Trade trade in sellerTrade)
                {
                    // Within one seller, trades are grouped by buyer identity plus mobile and the
                    // full address, with the open uid preferred over the nick. Two trades with the
                    // same buyer and address but different mobiles land in different groups.
                    string key = string.IsNullOrEmpty(trade.BuyerOpenUid) ? trade.BuyerNick : trade.BuyerOpenUid;
                    key = key + trade.ReceiverMobile
                        + trade.ReceiverState
                        + trade.ReceiverCity
                        + trade.ReceiverDistrict
                        + trade.ReceiverAddress;

                    // Buyer field check
                    if (!groupTradesMap.ContainsKey(key))
                    {
                        groupTradesMap[key] = new List<Trade>();
                    }
                    groupTradesMap[key].Add(trade);
                }

                foreach (string key in groupTradesMap.Keys)
                {
                    List<Trade> groupTradesArr = groupTradesMap[key];
                    if (groupTradesArr.Count > 1)
                    {
                        // A group goes to the service only if its trades carry at least two
                        // different oaids, compared as strings against the first trade's. Oaids A,
                        // A, B send all three trades, while A, A sends none.
                        bool singleOaid = true;
                        for (int i = 1; i < groupTradesArr.Count; i++)
                        {
                            if (singleOaid)
                            {
                                string strId_a = groupTradesArr[i].Oaid + string.Empty;
                                string strId_b = groupTradesArr[0].Oaid + string.Empty;

                                if (!strId_a.Equals(strId_b))
                                {
                                    singleOaid = false;
                                    break;
                                }
                            }
                        }

                        if (!singleOaid)
                        {
                            canMergeTradeArr.AddRange(groupTradesArr);
                        }
                    }
                }

                // All candidates of one seller are checked together, so a single session key
                // covers them in CheckTradeMergeDo.
                if (canMergeTradeArr.Count > 0)
                {
                    mergedTradeIdMap.AddRange(CheckTradeMergeDo(canMergeTradeArr));
                }
            }

            return mergedTradeIdMap;
        }

        /// <summary>
        /// Sends candidates to RequestOaidMerge in batches of at most 100, so 250 trades become
        /// 100, 100 and 50, and fewer than 100 go as one batch. Only results naming two or more
        /// ids, which contain a comma, are kept. An error stops the remaining batches, but ids
        /// found by earlier batches are returned.
        /// </summary>
        static List<string> CheckTradeMergeDo(List<Trade> canMergeTradeIdMap)
        {
            List<string> mergedTradeIdMap = new List<string>();

            List<List<Trade>> groupTradesSplit = new List<List<Trade>>();
            if (canMergeTradeIdMap.Count < 100)
            {
                groupTradesSplit.Add(canMergeTradeIdMap);
            }
            else
            {
                List<Trade> canMergeTradeSplit = new List<Trade>();
                foreach (Trade trade in canMergeTradeIdMap)
                {
                    canMergeTradeSplit.Add(trade);
                    if (canMergeTradeSplit.Count >= 100)
                    {
                        groupTradesSplit.Add(canMergeTradeSplit);
                        canMergeTradeSplit = new List<Trade>();
                    }
                }

                if (canMergeTradeSplit.Count > 0)
                {
                    groupTradesSplit.Add(canMergeTradeSplit);
                }
            }

            foreach (List<Trade> canMergeTradeArr in groupTradesSplit)
            {
                Dictionary<long, string> orderIdAndOaidSet =
                    new Dictionary<long, string>();

                foreach (Trade trade in canMergeTradeArr)
                {
                    // The map is keyed by trade id, so a trade listed twice is sent once with the
                    // last oaid seen.
                    orderIdAndOaidSet[trade.Tid] = trade.Oaid;
                }

                string errorMsg = null;
                // The session key comes from the first trade's seller. That holds for the whole
                // batch because CheckTradeMerge passes one seller's trades at a time.
                List<string> respMergeItems =
                    RequestOaidMerge(Utility.GetSessionKey(canMergeTradeArr[0].SellerNick), orderIdAndOaidSet, out errorMsg);

                if (errorMsg == null && respMergeItems.Count > 0)
                {
                    foreach (string item in respMergeItems)
                    {
                        if (item.Contains(","))
                        {
                            mergedTradeIdMap.Add(item);
                        }
                    }
                }
                else if (errorMsg != null)
                {
                    Utility.WriteLine(errorMsg);
                    break;
                }
            }

            return mergedTradeIdMap;
        }

        /// <summary>
        /// Posts the order id and oaid pairs as a JSON array in the items field. Each merge group
        /// of two or more ids comes back as a comma-joined string. The list may be empty, and
        /// errorMsg is set on an error reply or a non-200 status.
        /// </summary>
        public static List<string> RequestOaidMerge(string sessionKey, Dictionary<long, string> orderIdAndOaidSet, out string errorMsg)
        {
            List<string> mergedTradeIdMap = new List<string>();
            errorMsg = null;

            JsonArray requstJa = new JsonArray();

            foreach (long orderId in orderIdAndOaidSet.Keys)
            {
                JsonObject jo = new JsonObject();
                jo.Put("orderId", orderId);
                jo.Put("oaid", orderIdAndOaidSet[orderId]);

                requstJa.Add(jo);
            }

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection values = new NameValueCollection();
            values.Add("items", requstJa.ToString());
            values.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            string apiUrl = BuildApiUrlAndSign("com.alibaba.logistics/alibaba.trade.soldOrderId.merge", "1", values);
            result.Text = webClient.Post(apiUrl, values);

            result.Status = webClient.StatusCode;
            webClient = null;

            if (result.Status.Equals(HttpStatusCode.OK))
            {
                AlibabaBaseResponse response = new AlibabaBaseResponse(result.Text);
                if (!response.IsError)
                {
                    if (response.Result != null
                        && response.Result.Contains("result"))
                    {
                        // [{"ids":[...]}]
                        JsonArray ja = response.Result["result"] as JsonArray;

                        if (ja != null)
                        {
                            for (int i = 0; i < ja.Count; i++)
                            {
                                JsonObject jo = ja.GetObject(i) as JsonObject;

                                if (jo != null)
                                {
                                    JsonArray arr = jo["ids"] as JsonArray;
                                    // Groups with a single id are skipped, so
                                    // [{"ids":[1,2]},{"ids":[3]}] yields just "1,2".
                                    if (arr != null && arr.Count > 1)
                                    {
                                        StringBuilder orderIds = new StringBuilder();
                                        for (int j = 0; j < arr.Count; j++)
                                        {
                                            if (orderIds.Length > 0) orderIds.Append(",");
                                            orderIds.Append(arr[j].ToString());
                                        }
                                        mergedTradeIdMap.Add(orderIds.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    errorMsg = response.ErrorMessage;
                }
            }
            else
            {
                errorMsg = "无法访问淘工厂服务";
                if (result.Status.Equals(HttpStatusCode.BadRequest)
                    || result.Status.Equals(HttpStatusCode.Accepted))
                {
                    if (result.Text != null && result.Text.Trim().Length > 0
                        && result.Text.Trim().StartsWith("{"))
                    {
                        errorMsg = AlibabaUtil.ParseError(result.Text).Message;
                    }
                }
            }
            return mergedTradeIdMap;
        }

        /// <summary>
        /// Converts a product JSON object into an Item with its SKUs. Status "1" means on sale, and
        /// any other value, including a missing one, means in stock. Relative image paths are
        /// prefixed with the image host, so PicUrl becomes an absolute or protocol-relative
        /// address.
        /// </summary>
        public static Item ParseProduct(JsonObject productInfo)
        {
            Item item = new Item();
            item.NumIid = AlibabaUtil.GetLongValue(productInfo["itemId"]);
            item.Title = AlibabaUtil.GetStringValue(productInfo["title"]);
            item.OuterId = AlibabaUtil.GetStringValue(productInfo["productCargoNumber"]);

            if (productInfo.Contains("categoryName"))
            {
                item.SellerCids = AlibabaUtil.GetStringValue(productInfo["categoryName"]);
            }

            if (productInfo.Contains("imageUrl"))
            {
                JsonArray imageUrl = productInfo["imageUrl"] as JsonArray;
                if (imageUrl.Length > 0)
                {
                    item.PicUrl = imageUrl.GetString(0);
                    if (!item.PicUrl.StartsWith("http") && !item.PicUrl.StartsWith("//"))
                    {
                        item.PicUrl = "https://img.alicdn.com/imgextra/" + item.PicUrl;
                    }
                }
            }

            string status = AlibabaUtil.GetStringValue(productInfo["status"]);
            switch (status)
            {
                case "1":
                    item.ApproveStatus = "onsale";
                    break;
                default:
                    item.ApproveStatus = "instock";
                    break;
            }

            if (productInfo.Contains("skuInfos"))
            {
                JsonArray skuInfos = productInfo["skuInfos"] as JsonArray;
                if (skuInfos.Length > 0)
                {
                    item.Skus = new List<Sku>();

                    for (int i = 0; i < skuInfos.Length; i++)
                    {
                        JsonObject skuInfo = skuInfos.GetObject(i);
                        Sku sku = new Sku();
                        sku.SkuId = AlibabaUtil.GetLongValue(skuInfo["skuId"]);
                        sku.OuterId = AlibabaUtil.GetStringValue(skuInfo["cargoNumber"]);

                        if (skuInfo.Contains("specificationDesc"))
                        {
                            // The specification text is split on ';' into "name:value" parts and
                            // rebuilt as JSON object text. "color:red;size:M" becomes
                            // {"color":"red","size":"M"}, and a part without exactly one colon is
                            // dropped.
                            string[] specificationDescArray = AlibabaUtil.GetStringValue(skuInfo["specificationDesc"]).Split(';');
                            JsonObject specificationDesc = new JsonObject();
                            foreach (string part in specificationDescArray)
                            {
                                string[] kv = part.Split(':');
                                if (kv.Length == 2)
                                {
                                    specificationDesc.Put(kv[0], kv[1]);
                                }
                            }
                            sku.PropertiesName = specificationDesc.ToString();
                        }



                        item.Skus.Add(sku);
                    }
                }
            }

            return item;
        }
    }
}
