/*
 * Calls the 1688 open-platform HTTP gateway for a desktop order-management client. It signs
 * requests, runs the OAuth token exchange and refresh, pulls orders, refunds, products, waybills
 * and logistics data, and turns the returned JSON into the program's Trade, Order, Refund, Item
 * and ProductReference objects. Most API methods follow one path: fill a NameValueCollection, pass
 * it to BuildApiUrlAndSign, which writes the timestamp and signature into that same collection and
 * chooses the URL, post it with MyWebClient, then branch on the HTTP status,
 * AlibabaBaseResponse.IsError and ParseError. The static constructor sets up state that all
 * methods share: the app secret, the gateway URLs, the carrier-id map and the set of registered
 * channels. The paging fetchers retry a failing page a bounded number of times and return whatever
 * they collected, together with an error message.
 */
using System;
using System.Web;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Jayrock.Json;
using System.IO;
using Top.Api.Domain;
using WSHelper.Parser;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows {
    /// <summary>
    /// Every member is static and depends on the static constructor having run. That constructor
    /// runs on first use of any member and reads AppCache settings.
    /// </summary>
    class AlibabaUtil {
        /// <summary>
        /// Progress callback for the paging fetchers. total receives the record count the gateway
        /// reported, or -1 while it is unknown, and index receives the number of items kept so far.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);

        /// <summary>
        /// Sent as client_id in the OAuth calls, as _proxy_appkey in proxy mode, and as the last
        /// segment of the path formatted from API_URL_PATH.
        /// </summary>
        public const string AppKey = "YOUR_APP_KEY";
        /// <summary>
        /// BuildApiUrlAndSign fills the slots with the version, the namespace-qualified API name
        /// and AppKey. The same formatted path is appended to the portal URL and is also the prefix
        /// of the signed text, so both uses must see the identical string.
        /// </summary>
        public const string API_URL_PATH = "param2/{0}/{1}/{2}";
        /// <summary>
        /// Sent as redirect_uri only in the authorization-code exchange (RequestToken). The
        /// AlRedirectUrl setting can override it.
        /// </summary>
        public static string REDIRECT_URL;
        /// <summary>
        /// Base URL for every call. If it ends in ".aspx", BuildApiUrlAndSign treats it as a proxy:
        /// each request is posted to this single URL with salted-MD5 signing instead of the gateway
        /// path with HMAC.
        /// </summary>
        public static string API_URL_PORTAL;
        /// <summary>
        /// Loaded from embedded resources. It is the HMAC-SHA1 key in the two HMAC SignRequest
        /// overloads and is also sent as client_secret in the token requests.
        /// </summary>
        static String AppSecret;
        /// <summary>
        /// Maps the gateway's numeric logistics company ids to the carrier codes the rest of the
        /// program uses. It is filled once in the static constructor and read only through
        /// GetLogisticsCode.
        /// </summary>
        private static Dictionary<long, string> logisticsMap;
        /// <summary>
        /// Channels that EncryptedFxChannel has already sent and got an HTTP 200 reply for during
        /// this process. The list keeps the open-status request to at most one successful send per
        /// channel.
        /// </summary>
        private static List<string> encryptedFxChannel;

        /// <summary>
        /// Runs once, before any member is first used. Defaults are assigned first and the two
        /// system settings are read last, so a non-empty setting always replaces the built-in URL.
        /// Because AppCache is called here, the cache must be usable the first time this class is
        /// touched. An exception thrown here leaves the type unusable for the rest of the process.
        /// </summary>
        static AlibabaUtil() {
            AppSecret = Evmenia.DranoNo.Windows.Properties.Resources.AL_APPSECRET;
            REDIRECT_URL = "https://www.redirect.example/al";
            API_URL_PORTAL = "https://gw.open.1688.com/openapi/";
            logisticsMap = new Dictionary<long, string>();
            encryptedFxChannel = new List<string>();

            // Ids that are not listed, including id 8, fall through to "OTHER" in
            // GetLogisticsCode. ParseTbTradeV2 handles id 8 itself by taking the company name sent
            // with the logistics item.
            logisticsMap[41] = "DBL";
            logisticsMap[42] = "XB";
            logisticsMap[45] = "DTW";
            logisticsMap[81] = "HOAU";
            logisticsMap[5] = "TTKDEX";
            logisticsMap[3] = "ZTO";
            logisticsMap[4] = "YUNDA";
            logisticsMap[1] = "STO";
            logisticsMap[2] = "YTO";
            logisticsMap[6] = "SF";
            logisticsMap[354] = "EYB";
            logisticsMap[7] = "EMS";
            logisticsMap[44] = "CRE";
            logisticsMap[43] = "JIAJI";
            logisticsMap[352] = "HTKY";
            logisticsMap[106] = "ZJS";
            logisticsMap[107] = "FEDEX";
            logisticsMap[108] = "CCES";
            logisticsMap[109] = "UPS";
            logisticsMap[110] = "DHL";
            logisticsMap[107726] = "GTO";
            logisticsMap[107725] = "POSTB";
            logisticsMap[107728] = "LB";
            logisticsMap[3441] = "FAST";
            logisticsMap[1663] = "QFKD";
            logisticsMap[107727] = "UC";
            logisticsMap[107805] = "SURE";
            logisticsMap[107778] = "DISTRIBUTOR_12017865";
            logisticsMap[107782] = "DBKD";
            logisticsMap[1202] = "BESTQJT";

            // These ids map to distributor codes. LogisticsOfflineSendV2 rewrites some of these
            // codes, as well as DBL and JDKD, before it ships.
            logisticsMap[108010] = "DISTRIBUTOR_13222803";
            logisticsMap[108012] = "DISTRIBUTOR_13211725";
            logisticsMap[108013] = "DISTRIBUTOR_13421750";
            logisticsMap[106541] = "DISTRIBUTOR_13327526";
            logisticsMap[108027] = "DISTRIBUTOR_13462882";
            logisticsMap[108044] = "DISTRIBUTOR_31481193";

            // These ids map to display-name strings rather than codes. GetLogisticsCode returns
            // the string unchanged, and ParseTbTradeV2 passes it on as the code to
            // AppCache.GetLogisticsCompanyName.
            logisticsMap[122] = "苏粤货运";
            logisticsMap[142] = "贵平物流";
            logisticsMap[163] = "佳怡物流";
            logisticsMap[164] = "中铁物流";
            logisticsMap[182] = "盛辉物流";
            logisticsMap[202] = "城市之星";
            logisticsMap[222] = "远成物流";
            logisticsMap[242] = "新时代通成";
            logisticsMap[1662] = "港中能达";
            logisticsMap[107863] = "全日通快递";
            logisticsMap[107860] = "联昊通物流";
            logisticsMap[107862] = "飞康达物流";
            logisticsMap[262] = "共速达物流";
            logisticsMap[107789] = "卡行天下";

            // A non-empty AlApiProxyUrl replaces the gateway URL. Ending it in ".aspx" also
            // switches BuildApiUrlAndSign into proxy mode.
            string apiUrlProxy = AppCache.GetSystemSettingValue("AlApiProxyUrl", null);
            if (!String.IsNullOrEmpty(apiUrlProxy))
                API_URL_PORTAL = apiUrlProxy;

            // Only REDIRECT_URL is affected here. GetOAuthUrl always sends the fixed out-of-band
            // redirect URI.
            string redirectUrl = AppCache.GetSystemSettingValue("AlRedirectUrl", null);
            if (!String.IsNullOrEmpty(redirectUrl))
                REDIRECT_URL = redirectUrl;
        }

        /// <summary>
        /// HMAC-SHA1 signature for the authorization URL. Each pair becomes the string key+value,
        /// the strings are sorted and concatenated, the result is hashed with AppSecret, and the
        /// hash is returned as 40 upper-case hex digits. For example {b:"2", a:"1"} signs "a1b2". A
        /// null value contributes only its key. Callers must sign before adding _aop_signature to
        /// the dictionary, or the signature would cover itself.
        /// </summary>
        public static String SignRequest(Dictionary<String, String> paramDic) {
            List<string> param = new List<string>();
            foreach (KeyValuePair<string, string> kv in paramDic) {
                param.Add(kv.Key + kv.Value);
            }
            // The sort is over the joined key+value strings with the default comparer, not over
            // keys alone. It makes the result independent of the dictionary's enumeration order.
            param.Sort();
            StringBuilder query = new StringBuilder();
            foreach (string p in param) {
                query.Append(p);
            }
            // The secret is taken as UTF-8 bytes, so any change to the AppSecret text changes
            // every signature.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(AppSecret);
            HMACSHA1 hmacsha1 = new HMACSHA1(bytes);
            hmacsha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(query.ToString()));
            byte[] hash = hmacsha1.Hash;
            // BitConverter yields dash-separated byte pairs such as "AB-CD"; removing the dashes
            // and upper-casing gives the compact 40-character form.
            string birthToken = BitConverter.ToString(hash).Replace("-", System.String.Empty).ToUpper();

            return birthToken;
        }

        /// <summary>
        /// Signature for direct gateway calls: the API path without the portal prefix, followed by
        /// the sorted key+value strings, HMAC-SHA1 with AppSecret, as upper-case hex. Null values
        /// are skipped entirely, unlike the dictionary overload. BuildApiUrlAndSign adds
        /// _aop_timestamp before calling this, so the timestamp is covered; anything already in the
        /// collection, including an earlier _aop_signature, is covered too.
        /// </summary>
        public static String SignRequest(string urlPath, System.Collections.Specialized.NameValueCollection paramDic) {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(AppSecret);

            List<string> param = new List<string>();
            // NameValueCollection returns all values of a repeated key joined by commas, so such a
            // key is signed as one comma-joined value.
            foreach (string key in paramDic.Keys) {
                if (paramDic[key] != null)
                    param.Add(key + paramDic[key]);
            }
            param.Sort();

            // Example: path "param2/1/ns/api/KEY" with a=1 and b=2 signs the text
            // "param2/1/ns/api/KEYa1b2".
            string query=urlPath;
            foreach (string p in param) {
                query += p;
            }
            HMACSHA1 hmacsha1 = new HMACSHA1(bytes);
            hmacsha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(query));
            byte[] hash = hmacsha1.Hash;
            string birthToken = BitConverter.ToString(hash).Replace("-", System.String.Empty).ToUpper();

            return birthToken;
        }

        /// <summary>
        /// Salted-MD5 signature used in proxy mode and for getToken. Entries are ordered by key,
        /// entries with an empty key or value are dropped, each kept pair is written as key then
        /// value between a fixed prefix and the same suffix, and the 16-byte MD5 is returned as 32
        /// upper-case hex digits.
        /// </summary>
        public static String SignRequest(System.Collections.Specialized.NameValueCollection strParams) {
            // SortedList orders by key alone with the default comparer. The HMAC overloads instead
            // sort the combined key+value strings.
            SortedList<string, string> sortedParams = new SortedList<string, string>();
            foreach (string key in strParams.Keys) {
                sortedParams[key] = strParams[key];
            }

            // The same constant is written both before and after the pairs, so it wraps the whole
            // signed text.
            string prestr = "YOUR_PROXY_SIGN_SALT";
            string key1, val;
            StringBuilder query = new StringBuilder(prestr);
            foreach (KeyValuePair<string, string> kvp in sortedParams) {
                key1 = kvp.Key;
                val = kvp.Value;
                // A parameter with an empty value is still posted but is left out of this
                // signature.
                if (!String.IsNullOrEmpty(key1) && !String.IsNullOrEmpty(val)) {
                    query.Append(key1).Append(val);
                }
            }
            query.Append(prestr);

            HashAlgorithm hashAlg = MD5.Create();
            byte[] dataHashed = hashAlg.ComputeHash(System.Text.Encoding.UTF8.GetBytes(query.ToString()));

            StringBuilder ret = new StringBuilder();
            for (int i = 0; i < dataHashed.Length; i++) {
                ret.Append(dataHashed[i].ToString("X2"));
            }
            return ret.ToString();
        }

        /// <summary>
        /// Builds the browser authorization URL. The signature covers client_id, site, redirect_uri
        /// and state and is computed before _aop_signature is added; BuildQuery then drops empty
        /// values and URL-encodes the rest. The redirect URI is the out-of-band URN from the OAuth
        /// installed-app convention, not REDIRECT_URL.
        /// </summary>
        public static String GetOAuthUrl(string state) {
            Dictionary<string, String> para = new Dictionary<string, string>();
            para["client_id"] = AppKey;
            para["site"] = "china";
            para["redirect_uri"] = "urn:ietf:wg:oauth:2.0:oob";
            para["state"] = state;

            String sign = SignRequest(para);
            para["_aop_signature"] = sign;

            return "http://gw.open.1688.com/auth/authorize.htm?" + BuildQuery(para);
        }

        //授权回调
        public static ResponseResult RequestToken(string code) {
            // Exchanges an authorization code for tokens; need_refresh_token asks for a refresh
            // token as well. Text and status are returned raw for the caller, who can read a 200
            // body with ParseOAuthJson and an error body with ParseError. The call goes through
            // the getToken branch of BuildApiUrlAndSign, so it is signed with the salted-MD5
            // overload and posted to the fixed token path.
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection para = new NameValueCollection();

            para.Add("grant_type", "authorization_code");
            para.Add("need_refresh_token", "true");
            para.Add("client_id", AppKey);
            para.Add("client_secret", AppSecret);
            para.Add("redirect_uri", REDIRECT_URL);
            para.Add("code", code);

            ResponseResult result = new ResponseResult();
            // BuildApiUrlAndSign writes the signature into para, and that same collection,
            // client_secret included, is then posted.
            string url = BuildApiUrlAndSign("getToken", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            return result;
        }

        //刷新授权
        public static ResponseResult RefreshToken(string refreshToken) {
            // Same request shape as RequestToken, but with grant_type refresh_token and without
            // redirect_uri. TestSessionKey calls it when a check fails with error 401 and a long
            // enough stored refresh token exists.
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection para = new NameValueCollection();
            para.Add("grant_type", "refresh_token");
            para.Add("client_id", AppKey);
            para.Add("client_secret", AppSecret);
            para.Add("refresh_token", refreshToken);

            ResponseResult result = new ResponseResult();
            string url = BuildApiUrlAndSign("getToken", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            return result;
        }

        /// <summary>
        /// Chooses the target URL and signs in place. It writes _aop_timestamp, _aop_signature and,
        /// in proxy mode, the _proxy_* fields into paras, so callers must add every parameter first
        /// and then post that same collection to the returned URL. Anything added after this call
        /// is unsigned. The three routes are: a proxy portal ending in ".aspx", the getToken
        /// exchange, and ordinary gateway paths.
        /// </summary>
        public static String BuildApiUrlAndSign(string api, string ver, NameValueCollection paras) {
            // In proxy mode the real API name and version travel as _proxy_api and _proxy_ver, and
            // the request always goes to API_URL_PORTAL itself.
            if (API_URL_PORTAL.EndsWith(".aspx")) {
                paras["_proxy_ver"] = ver;
                paras["_proxy_api"] = api;
                paras["_proxy_appkey"] = AppKey;

                // The timestamp is written before signing so that it is part of the signed
                // content.
                paras["_aop_timestamp"] = ParseTimeStamp(AppCache.SystemTime).ToString();
                paras["_aop_signature"] = SignRequest(paras);

                return API_URL_PORTAL;
            }
            // Token requests get no timestamp and go to a fixed OAuth path. SignRequest(paras)
            // binds to the single-argument NameValueCollection overload, which is the salted MD5.
            if (api.Equals("getToken")) {
                paras["_aop_signature"] = SignRequest(paras);
                return API_URL_PORTAL + "http/1/system.oauth2/getToken/YOUR_APP_KEY";
            }
            // IndexOf <= 0 covers both a bare name (-1) and a leading slash (0). For example
            // "member.get" becomes "cn.alibaba.open/member.get", while
            // "com.alibaba.trade/alibaba.trade.get.sellerView" is left as it is.
            if (api.IndexOf("/") <= 0)
                api = "cn.alibaba.open/" + api;
            // Example: ver "1" and api "com.alibaba.trade/alibaba.trade.get.sellerView" give
            // "param2/1/com.alibaba.trade/alibaba.trade.get.sellerView/" followed by AppKey.
            string urlPath = String.Format(API_URL_PATH, ver, api, AppKey);
            paras["_aop_timestamp"] = ParseTimeStamp(AppCache.SystemTime).ToString();
            // Only the path is signed, not the full URL, so changing API_URL_PORTAL does not
            // change signatures on this route.
            paras["_aop_signature"] = SignRequest(urlPath, paras);
            return API_URL_PORTAL + urlPath;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch for a local dtNow. TimeZone.ToLocalTime treats the
        /// unspecified-kind epoch value as UTC and moves it to local time, so the zone offset
        /// cancels out in the subtraction. For example, in UTC+8 dtStart is 08:00 on the epoch day,
        /// and a local time one second after it yields 1000.
        /// </summary>
        public static Int64 ParseTimeStamp(DateTime dtNow) {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (Int64)(dtNow.Subtract(dtStart).TotalMilliseconds);
        }

        /// <summary>
        /// Joins name=value pairs with '&amp;'. Only the values are URL-encoded, as UTF-8; names
        /// are appended raw. Pairs with an empty name or value are skipped, so no leading or
        /// doubled '&amp;' appears. For example {a:"x y", b:""} gives "a=x+y".
        /// </summary>
        public static String BuildQuery(IDictionary<String, String> parameters) {
            StringBuilder query = new StringBuilder();
            bool hasParam = false;

            foreach (KeyValuePair<string, string> kv in parameters) {
                String name = kv.Key;
                String value = parameters[kv.Key];
                // 忽略参数名或参数值为空的参数
                if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(value)) {
                    if (hasParam) {
                        query.Append("&");
                    }
                    query.Append(name);
                    query.Append("=");
                    query.Append(HttpUtility.UrlEncode(value, Encoding.UTF8));
                    hasParam = true;
                }
            }
            return query.ToString();
        }

        /// <summary>
        /// Recognises three JSON error shapes, checked in order by plain substring search on the
        /// trimmed text: error/error_description, error_code/error_message, and
        /// errorCode/errorMessage. IndexOf &gt; 0 is enough because the text must start with '{',
        /// so no key can sit at index 0. Returns null when the text is not an object or none of the
        /// pairs is present. A body that matches but fails to parse, or has a null field, yields
        /// Error "00" with a generic unknown-error message. text must not be null, since Trim is
        /// called on it.
        /// </summary>
        public static ResponseError ParseError(String text) {
            //{"error":"","error_description":"授权码不存在或已过期"}
            if (text.Trim().StartsWith("{")) {
                if (text.Trim().IndexOf("\"error\":") > 0 && text.Trim().IndexOf("\"error_description\":") > 0) {
                    ResponseError result = new ResponseError();
                    JsonObject jo = new JsonObject();
                    try {
                        jo.Import(new JsonTextReader(new StringReader(text)));
                        result.Error = jo["error"].ToString();
                        result.Message = jo["error_description"].ToString();
                    } catch (Exception e) {
                        Utility.WriteLine(e.ToString());
                        result.Error = "00";
                        result.Message = "未知错误";
                    }
                    return result;
                }
                // Same handling for the snake-case error_code/error_message pair.
                if (text.Trim().IndexOf("\"error_code\":") > 0 && text.Trim().IndexOf("\"error_message\":") > 0) {
                    ResponseError result = new ResponseError();
                    JsonObject jo = new JsonObject();
                    try {
                        jo.Import(new JsonTextReader(new StringReader(text)));
                        result.Error = jo["error_code"].ToString();
                        result.Message = jo["error_message"].ToString();
                    } catch (Exception e) {
                        Utility.WriteLine(e.ToString());
                        result.Error = "00";
                        result.Message = "未知错误";
                    }
                    return result;
                }
                // Same handling for the camel-case errorCode/errorMessage pair.
                if (text.Trim().IndexOf("\"errorCode\":") > 0 && text.Trim().IndexOf("\"errorMessage\":") > 0) {
                    ResponseError result = new ResponseError();
                    JsonObject jo = new JsonObject();
                    try {
                        jo.Import(new JsonTextReader(new StringReader(text)));
                        result.Error = jo["errorCode"].ToString();
                        result.Message = jo["errorMessage"].ToString();
                    } catch (Exception e) {
                        Utility.WriteLine(e.ToString());
                        result.Error = "00";
                        result.Message = "未知错误";
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Diagnostic call to the logistics company list. It returns the raw response text whatever
        /// the status.
        /// </summary>
        public static String Test() {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", "YOUR_ACCESS_TOKEN");

            String url = BuildApiUrlAndSign("com.alibaba.logistics/alibaba.logistics.OpQueryLogisticCompanyList", "1", para);
            ResponseResult json = new ResponseResult();
            json.Text = web.Post(url, para);
            json.Status = web.StatusCode;
            web = null;
            return json.Text;
        }

        //返回值为NULL,表示网络不通
        public static bool? TestSessionKey(string nick, string sessionKey) {
            // Checks a token with an address-code lookup. On HTTP 200 it returns true. On 400 or
            // 202 with a JSON error whose code is "401", it tries a refresh and returns true only
            // if a new access token was parsed and stored, otherwise false. A 400 or 202 body that
            // is not JSON throws. Every other outcome falls through to null: other statuses, an
            // empty body, or a JSON error other than 401.
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("areaCode", "330108");
            para.Add("webSite", "1688");

            ResponseResult json = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.addresscode.get", "1", para);
            json.Text = web.Post(url, para);
            json.Status = web.StatusCode;
            web = null;
            // Only 200 counts as valid; 400 and 202 are the statuses whose JSON error bodies this
            // class reads.
            if (json.Status.Equals(HttpStatusCode.OK)) {
                return true;
            } else if (json.Status.Equals(HttpStatusCode.BadRequest) || json.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(json.Text)) {
                    if (json.Text.Trim().StartsWith("{")) {
                        ResponseError error = ParseError(json.Text);
                        if (error != null && "401".Equals(error.Error)) {
                            bool toReturn = false;
                            // A refresh needs a cached status record for nick with a refresh token
                            // longer than 10 characters. A shorter or missing token goes straight
                            // to returning false.
                            TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                            if (ts != null && ts.RefreshToken != null && ts.RefreshToken.Length > 10) {
                                json = RefreshToken(ts.RefreshToken);
                                if (json != null && json.Status.Equals(HttpStatusCode.OK)) {
                                    // Expiry times are stored as absolute times: now plus
                                    // expires_in seconds, so 86400 gives one day after
                                    // AppCache.SystemTime. The new values are also sent to the
                                    // program's server through UpdateSessionKey. toReturn reflects
                                    // whether the refresh succeeded, not whether that server
                                    // update did.
                                    TBOauthResult r2 = ParseOAuthJson(json.Text.Trim());
                                    if (r2 != null) {
                                        ts.SessionKey = r2.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(r2.expires_in);
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(r2.re_expires_in);
                                        ts.RefreshToken = ts.RefreshToken;
                                        UpdateSessionKey(ts.Nick, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        toReturn = true;
                                    }
                                }
                            }
                            return toReturn;
                        }
                    } else {
                        // A non-JSON error body becomes an exception carrying the URL and the
                        // body, unlike the null returned for other statuses.
                        throw new Exception("无法访问阿里服务：" + url + "\n" + json.Text);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a token response into TBOauthResult. It returns null only when the text is not
        /// valid JSON. A later failure, such as a non-numeric expires_in, is logged and the partly
        /// filled object is returned. Missing fields keep their defaults.
        /// </summary>
        public static TBOauthResult ParseOAuthJson(string response) {
            TBOauthResult r = null;
            JsonObject jo = new JsonObject();
            try {
                jo.Import(new JsonTextReader(new StringReader(response)));
                r = new TBOauthResult();
                if (jo.Contains("access_token")) {
                    r.access_token = jo["access_token"].ToString();
                }
                if (jo.Contains("expires_in")) {
                    r.expires_in = int.Parse(jo["expires_in"].ToString());
                }
                if (jo.Contains("refresh_token")) {
                    r.refresh_token = jo["refresh_token"].ToString();
                }
                // refresh_token_timeout is an absolute time, so it is converted into seconds
                // remaining: its parsed value minus AppCache.SystemTime. ParseDateTime reads the
                // 22-character stamp form and ignores the offset; a time already past gives a
                // negative count.
                if (jo.Contains("refresh_token_timeout")) {
                    TimeSpan ts = ParseDateTime(jo["refresh_token_timeout"].ToString()) - AppCache.SystemTime;
                    r.re_expires_in = (int)ts.TotalSeconds;
                }
                if (jo.Contains("aliId")) {
                    r.taobao_user_id = jo["aliId"].ToString();
                }
                if (jo.Contains("resource_owner")) {
                    r.taobao_user_nick = jo["resource_owner"].ToString();
                }
                // memberId is appended after a '|' so the nick field carries both values, for
                // example "shop|m123". Without a resource_owner the result starts with "|",
                // because a null string concatenates as empty.
                if (jo.Contains("memberId")) {
                    r.taobao_user_nick = r.taobao_user_nick + "|" + jo["memberId"].ToString();
                }
            } catch (Exception e) {
                Utility.WriteLine(e.ToString());
            }
            return r;
        }

        /// <summary>
        /// Stores refreshed tokens on the program's own HTTP server (Utility.GetHttpServerAddress),
        /// using service/action routing and positional params. Up to 3 posts are made while the
        /// status is not 200. A 200 reply whose body Utility.ParseError reports as an error stops
        /// the retries and returns false; a clean 200 returns true.
        /// </summary>
        public static bool UpdateSessionKey(string userNick, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("service", "SecurityService");
            para.Add("action", "UpdateALSession");
            para.Add("param1", String.Empty);
            para.Add("param2", userNick);
            para.Add("param3", session); //sessionKey
            para.Add("param4", refreshToken); //session_refreh
            // param5 carries the refresh-token expiry and param6 the access-token expiry, the
            // reverse of the argument order. Both are sent as "yyyy-MM-dd HH:mm:ss".
            para.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            para.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));

            ResponseResult result = new ResponseResult();

            int tryTimes = 0;
            do {
                // The same client and parameter collection are reused for every attempt.
                result.Text = web.Post(Utility.GetHttpServerAddress(), para);
                result.Status = web.StatusCode;
                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);
                if (result.Status.Equals(System.Net.HttpStatusCode.OK)) {
                    ResponseError error = Utility.ParseError(result.Text);
                    if (error != null)
                        break;
                    return true;
                }
                tryTimes++;
            } while (tryTimes < 3);
            return false;
        }

        /// <summary>
        /// Fetches member data for memberId through the default cn.alibaba.open namespace. It
        /// returns the raw response text whatever the status.
        /// </summary>
        public static string RequestShop(string memberId, string sessionKey) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("memberId", memberId);

            ResponseResult json = new ResponseResult();
            String url = BuildApiUrlAndSign("member.get", "1", para);
            json.Text = web.Post(url, para);
            json.Status = web.StatusCode;
            web = null;
            return json.Text;
        }

        /// <summary>
        /// Queries the app's service orders for memberId with gmtCreate set to now and the status
        /// codes S and B, and returns text and status raw.
        /// </summary>
        public static ResponseResult RequestAppOrder(string memberId) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection para = new NameValueCollection();
            para.Add("memberId", memberId);
            // yyyyMMddHHmmssfff is 17 characters and "+0800" adds 5, giving 22: the exact shape
            // ParseDateTime and ParseDateTimeStr recognise in replies.
            para.Add("gmtCreate", DateTime.Now.ToString("yyyyMMddHHmmssfff") + "+0800");
            para.Add("bizStatusList", "[\"S\",\"B\"]");

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("app.order.get", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            return result;
        }

        /// <summary>
        /// Finds the latest service end time among the member's app orders. It probes up to 18
        /// windows, moving gmtCreate back 30 days each time (i = 2 means 60 days before now), and
        /// stops at the first window whose list is non-empty, returning the largest gmtServiceEnd
        /// in it. Any API or HTTP error returns null. If every probed window succeeds but is empty,
        /// the fixed floor date set on the first success is returned.
        /// </summary>
        public static DateTime? GetTotalDeadLine(string memberId) {
            DateTime? ret = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            for (int i = 0; i < 18; i++) {
                DateTime start = AppCache.SystemTime.AddDays(-30 * i);
                // Probing stops once a window start reaches a fixed cutoff. If that happens before
                // any request, ret is still null.
                if (start.CompareTo(Utility.ParseDateTime("2016-07-01")) <= 0) {
                    break;
                }
                NameValueCollection para = new NameValueCollection();
                para.Add("memberId", memberId);
                para.Add("gmtCreate", start.ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("bizStatusList", "[\"S\",\"B\",\"E\"]");

                ResponseResult result = new ResponseResult();
                String url = BuildApiUrlAndSign("app.order.get", "1", para);
                result.Text = web.Post(url, para);
                result.Status = web.StatusCode;
                if (result.Status.Equals(HttpStatusCode.OK)) {
                    Utility.WriteLine(result.Text);
                    AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                    if (!r.IsError) {
                        // The floor date is set on the first successful reply, so a found
                        // gmtServiceEnd only counts if it is later than that floor.
                        if (ret == null)
                            ret = Utility.ParseDateTime("2016-08-01");
                        // A reply with no result object, or no recognised list, moves on to the
                        // next, older window.
                        if (r.Result == null) {
                            continue;
                        }
                        JsonArray returnValue = null;
                        // The list may come under either key; returnValue is used when both are
                        // present.
                        if (r.Result.Contains("returnValue"))
                            returnValue = r.Result["returnValue"] as JsonArray;
                        else if (r.Result.Contains("isvOrderItemDto"))
                            returnValue = r.Result["isvOrderItemDto"] as JsonArray;

                        if (returnValue == null) {
                            continue;
                        }
                        for (int s = 0; s < returnValue.Count; s++) {
                            JsonObject order = returnValue.GetObject(s);
                            // A missing gmtServiceEnd parses to ParseDateTime's early sentinel, so
                            // it never raises ret.
                            DateTime dtDeadLine = ParseDateTime(GetStringValue(order["gmtServiceEnd"]));
                            if (dtDeadLine > ret.Value) {
                                ret = dtDeadLine;
                            }
                        }
                        if (returnValue.Count > 0) {
                            break;
                        }
                    } else {
                        Utility.WriteLine("app.order.get error:" + r.ErrorMessage);
                        ret = null;
                        break;
                    }
                } else {
                    Utility.WriteLine("app.order.get error:" + result.Text);
                    ret = null;
                    break;
                }
            }
            web = null;
            return ret;
        }

        /// <summary>
        /// Linear scan. The paging fetchers call it for every parsed order, so deduplication cost
        /// grows with the square of the result size.
        /// </summary>
        public static bool ExistsTid(List<Trade> tradesResult, long tid) {
            foreach (Trade t in tradesResult) {
                if (t.Tid.Equals(tid))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Incremental order fetch by modification time. When the ALApiV3 setting is "1", which is
        /// also the default if the setting is unset, the work is handed to RequestTradesV3.
        /// modifyStartTime must be "yyyy-MM-dd HH:mm:ss", or ParseExact throws. Pages are read
        /// forward from 1. The returned list holds everything collected so far even when errorMsg
        /// is set, so a non-null errorMsg means the list may be incomplete.
        /// </summary>
        public static List<Trade> RequestTradesV2(string nick, string sessionKey, string modifyStartTime, string modifyEndTime, ReportRequestTradeProgress reportProgress, out string errorMsg) {
            if (AppCache.GetSystemSettingValue("ALApiV3", "1").Equals("1")) {
                return RequestTradesV3(nick, sessionKey, modifyStartTime, modifyEndTime, reportProgress, out errorMsg);
            }
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;

            errorMsg = null;
            List<Trade> tradesResult = new List<Trade>();
            int totalPages = -1;
            int pageSize = 20;
            // Failure count per page. A failing page is re-requested without advancing: the first
            // failure records 1, each later one adds 1, and the loop gives up when the stored
            // count is already above 2, which happens on the fourth failure of the same page.
            // errorMsg is cleared on each retry, so it survives only when the loop gives up.
            Dictionary<int, int> errIdx = new Dictionary<int, int>();
            // page advances only inside the body; every retry path uses continue without
            // incrementing it.
            for (int page = 1; page < Int32.MaxValue; ) {
                NameValueCollection para = new NameValueCollection();
                para.Add("access_token", sessionKey);
                // The local time is sent as yyyyMMddHHmmssfff with a fixed "+0800" suffix; the
                // suffix does not come from the machine's time zone.
                para.Add("modifyStartTime", DateTime.ParseExact(modifyStartTime, "yyyy-MM-dd HH:mm:ss", null).ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("needBuyerAddressAndPhone", "true");
                para.Add("needMemoInfo", "true");
                para.Add("needCheckSend", "true");
                para.Add("page", page.ToString());
                para.Add("pageSize", pageSize.ToString());

                ResponseResult result = new ResponseResult();
                String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.getSellerOrderList", "1", para);
                result.Text = web.Post(url, para);
                result.Status = web.StatusCode;
                if (result.Status.Equals(HttpStatusCode.OK)) {
                    AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                    if (!r.IsError) {
                        if (r.Result != null && r.Result.Contains("result")) {
                            // totalPages is set once, from the first reply that carries
                            // totalRecord. It holds a record count, not a page count, and it is
                            // the total passed to reportProgress.
                            if (r.Result.Contains("totalRecord") && totalPages <= 0) {
                                totalPages = Utility.ParseInt(r.Result["totalRecord"].ToString());
                            }
                            JsonArray orders = r.Result["result"] as JsonArray;
                            for (int s = 0; s < orders.Count; s++) {
                                Trade trade = ParseTbTradeV2(nick, orders.GetObject(s), false);
                                if (trade != null && !ExistsTid(tradesResult, trade.Tid)) {
                                    // ParseTbTradeV2 sets BuyerFlag 99 for list items in logistics
                                    // status 4 that have no consign time. The order is then
                                    // re-read with GetTradeDetailV3, and the list version is kept
                                    // if that call returns null.
                                    if (trade.BuyerFlag == 99) {
                                        Trade newTrade = GetTradeDetailV3(nick, sessionKey, trade.Tid);
                                        if (newTrade != null)
                                            trade = newTrade;
                                    }
                                    // Each kept trade reports progress as (totalRecord value,
                                    // running count).
                                    tradesResult.Add(trade);
                                    if (reportProgress != null)
                                        reportProgress(totalPages, tradesResult.Count);
                                }
                            }
                            // A page shorter than pageSize is the last one. After a full page,
                            // paging continues only while that page's count is below the
                            // totalRecord value. With 45 records, pages 1 and 2 return 20 each and
                            // page 3 returns 5, ending the loop. With exactly 20 records the loop
                            // stops after page 1 without an extra request.
                            if (orders.Count < pageSize) {
                                //不存在倒序的问题
                                break;
                            }
                            if (orders.Count < totalPages) {
                                page++;
                                continue;
                            }
                            break;
                        } else {
                            // A 200 reply without a result list is checked for an error body. The
                            // "fetch failed, try again later" message counts as transient and is
                            // retried under the same per-page limit. Any other recognised error
                            // stops at once, and an unrecognised body stops with a data-format
                            // error.
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                if ("获取订单列表数据失败，稍候再试。".Equals(error.Message)) {
                                    errorMsg = "错误：" + error.Message;
                                    if (errIdx.ContainsKey(page)) {
                                        if (errIdx[page] > 2) {
                                            break;
                                        }
                                        errIdx[page]++;
                                        errorMsg = null;
                                        continue;
                                    }
                                    errIdx[page] = 1;
                                    errorMsg = null;
                                    continue;
                                }
                                errorMsg = "错误：" + error.Message;
                                break;
                            }
                            errorMsg = "错误：数据格式异常";
                            break;
                        }
                    } else {
                        // Replies flagged IsError are always treated as transient and retried
                        // under the per-page limit.
                        errorMsg = "错误：" + r.ErrorMessage;
                        if (errIdx.ContainsKey(page)) {
                            if (errIdx[page] > 2) {
                                break;
                            }
                            errIdx[page]++;
                            errorMsg = null;
                        } else {
                            errIdx[page] = 1;
                            errorMsg = null;
                        }
                        continue;
                    }
                } else {
                    // For 400 and 202 the JSON error body is read. Error "401" means the token is
                    // no longer valid, so the loop stops at once with a re-authorise message
                    // instead of retrying.
                    if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                        if (!String.IsNullOrEmpty(result.Text)) {
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                if ("401".Equals(error.Error)) {
                                    errorMsg = "授权已失效，请重新授权";
                                    break;
                                }
                                errorMsg = error.Message;
                            } else {
                                errorMsg = "未知400错误";
                            }
                        } else {
                            errorMsg = "未知400错误";
                        }
                    } else {
                        // Other statuses are turned into a message by
                        // Utility.ParseError(HttpStatusCode) and fall into the same retry
                        // counting.
                        errorMsg = Utility.ParseError(result.Status).Message;
                    }
                    if (errIdx.ContainsKey(page)) {
                        if (errIdx[page] > 2) {
                            break;
                        }
                        errIdx[page]++;
                        errorMsg = null;
                    } else {
                        errIdx[page] = 1;
                        errorMsg = null;
                    }
                }
            }
            return tradesResult;
        }

        //调用方法重使用
        public static Trade GetTradeDetailV2(string sellerNick, string sessionKey, long orderId) {
            // Single-order detail fetch. Under the same ALApiV3 switch as RequestTradesV2 it
            // delegates to GetTradeDetailV3. Returns null on any HTTP or API error, which is
            // logged, or when the reply has no result object. It parses with fromDetail true, so
            // the list-only logistics-status step in ParseTbTradeV2 is skipped.
            if (AppCache.GetSystemSettingValue("ALApiV3", "1").Equals("1")) {
                return GetTradeDetailV3(sellerNick, sessionKey, orderId);
            }
            Trade ret = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("webSite", "1688");
            para.Add("orderId", orderId.ToString());
            para.Add("includeFields", "NativeLogistics,OrderInvoice,CanSendCheck");
            para.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.get.sellerView", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject tradeJson = r.Result["result"] as JsonObject;
                        ret = ParseTbTradeV2(sellerNick, tradeJson, true);
                    }
                } else {
                    Utility.WriteLine("trade.order.detail.get(" + orderId + ")" + r.ErrorMessage);
                }
            } else {
                Utility.WriteLine("trade.order.detail.get(" + orderId + ")" + Utility.ParseError(result.Status));
            }
            return ret;
        }

        /// <summary>
        /// Fetches orders created within [modifyStartTime, modifyEndTime] from the EC order list,
        /// reading pages from last to first; both times must be "yyyy-MM-dd HH:mm:ss". The first
        /// reply only supplies totalRecord: its orders are not parsed, and the loop starts again at
        /// the computed last page. Each trade's Modified is capped at the window end, and a channel
        /// prefix on a buyer nick registers that channel through EncryptedFxChannel.
        /// </summary>
        public static List<Trade> RequestFullTrades(string nick, string sessionKey, string modifyStartTime, string modifyEndTime, ReportRequestTradeProgress reportProgress, out string errorMsg) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            errorMsg = null;
            List<Trade> resultList = new List<Trade>();
            int totalPages = -1;
            int pageSize = 20;
            Dictionary<int, int> errIdx = new Dictionary<int, int>();
            DateTime createStartTime = DateTime.ParseExact(modifyStartTime, "yyyy-MM-dd HH:mm:ss", null);
            DateTime createEndTime = DateTime.ParseExact(modifyEndTime, "yyyy-MM-dd HH:mm:ss", null);
            // 10000 is the starting value and also the upper bound on the page number; the real
            // starting page is computed from totalRecord on the first reply.
            int page = 10000;
            while (page > 0) {
                NameValueCollection para = new NameValueCollection();
                para.Add("access_token", sessionKey);
                para.Add("createStartTime", createStartTime.ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("createEndTime", createEndTime.ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("needBuyerAddressAndPhone", "true");
                para.Add("needMemoInfo", "true");
                para.Add("needCheckSend", "true");
                para.Add("needOutChannel", "true");
                para.Add("page", page.ToString());
                para.Add("pageSize", pageSize.ToString());

                ResponseResult result = new ResponseResult();
                String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.ec.getOrderList.sellerView", "1", para);
                result.Text = web.Post(url, para);
                result.Status = web.StatusCode;
                if (result.Status.Equals(HttpStatusCode.OK)) {
                    AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                    if (!r.IsError) {
                        if (r.Result != null && r.Result.Contains("result")) {
                            if (r.Result.Contains("totalRecord") && totalPages <= 0) {
                                totalPages = Utility.ParseInt(r.Result["totalRecord"].ToString());
                                // The page count is the ceiling of records over pageSize: 45
                                // records give 3, so pages 3, 2 and 1 are read. With 0 records
                                // page becomes 0 and the while condition ends the loop without
                                // reading any orders.
                                int ps = (int)Math.Ceiling((double)totalPages / pageSize);
                                page = ps;
                                if (page > 10000)
                                    page = 10000; //是为了防止修改时间导致循环
                                continue;
                            }
                            // Every page after the first reply is parsed here. Retries use the
                            // same page number, since page changes only after a page has been
                            // read.
                            JsonArray orders = r.Result["result"] as JsonArray;
                            for (int s = 0; s < orders.Count; s++) {
                                Trade trade = ParseTbTradeV2(nick, orders.GetObject(s), false);
                                if (trade != null && !ExistsTid(resultList, trade.Tid)) {
                                    if (trade.BuyerFlag == 99) {
                                        Trade newTrade = GetTradeDetailV3(nick, sessionKey, trade.Tid);
                                        if (newTrade != null)
                                            trade = newTrade;
                                    }
                                    // ParseTbTradeV2 already caps Modified at the current time;
                                    // here it is further capped at createEndTime. Modified must be
                                    // in "yyyy-MM-dd HH:mm:ss" form, which ParseDateTimeStr
                                    // produces from the gateway's 22-character stamps.
                                    if (!String.IsNullOrEmpty(trade.Modified)) {
                                        if (DateTime.ParseExact(trade.Modified, "yyyy-MM-dd HH:mm:ss", null).CompareTo(createEndTime) > 0) {
                                            trade.Modified = createEndTime.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                    }
                                    resultList.Add(trade);

                                    // ParseTbTradeV2 adds these prefixes only to masked or
                                    // anonymous buyer nicks on encrypted orders. Each prefix maps
                                    // back to a channel string; note that "tb:" maps to "thyny".
                                    // Registration is cached per process, so only the first trade
                                    // per channel sends a request.
                                    if (trade.BuyerNick.StartsWith("tb:")) {
                                        EncryptedFxChannel(sessionKey, "thyny", true);
                                    } else if (trade.BuyerNick.StartsWith("pd:")) {
                                        EncryptedFxChannel(sessionKey, "pinduoduo", true);
                                    } else if (trade.BuyerNick.StartsWith("ks:")) {
                                        EncryptedFxChannel(sessionKey, "kuaishou", true);
                                    } else if (trade.BuyerNick.StartsWith("dy:")) {
                                        EncryptedFxChannel(sessionKey, "douyin", true);
                                    } else if (trade.BuyerNick.StartsWith("hs:")) {
                                        EncryptedFxChannel(sessionKey, "xiaohongshu", true);
                                    }

                                    if (reportProgress != null)
                                        reportProgress(totalPages, resultList.Count);
                                }
                            }
                            // Pages count down; page 1 is the last one read.
                            if (page <= 1)
                                break;
                            page--;
                            continue;
                        } else {
                            // Same transient-message handling as RequestTradesV2. Here page is the
                            // descending page number, and retry counts are still kept per page.
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                if ("获取订单列表数据失败，稍候再试。".Equals(error.Message)) {
                                    errorMsg = "错误：" + error.Message;
                                    if (errIdx.ContainsKey(page)) {
                                        if (errIdx[page] > 2) {
                                            break;
                                        }
                                        errIdx[page]++;
                                        errorMsg = null;
                                        continue;
                                    }
                                    errIdx[page] = 1;
                                    errorMsg = null;
                                    continue;
                                }
                                errorMsg = "错误：" + error.Message;
                                break;
                            }
                            errorMsg = "错误：数据格式异常";
                            break;
                        }
                    } else {
                        // IsError replies are retried on the same page, up to four attempts in
                        // total.
                        errorMsg = "错误：" + r.ErrorMessage;
                        if (errIdx.ContainsKey(page)) {
                            if (errIdx[page] > 2) {
                                break;
                            }
                            errIdx[page]++;
                            errorMsg = null;
                        } else {
                            errIdx[page] = 1;
                            errorMsg = null;
                        }
                        continue;
                    }
                } else {
                    // Status handling matches RequestTradesV2: 401 stops at once, and everything
                    // else is counted against the page's retry limit.
                    if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                        if (!String.IsNullOrEmpty(result.Text)) {
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                if ("401".Equals(error.Error)) {
                                    errorMsg = "授权已失效，请重新授权";
                                    break;
                                }
                                errorMsg = error.Message;
                            } else {
                                errorMsg = "未知400错误";
                            }
                        } else {
                            errorMsg = "未知400错误";
                        }
                    } else {
                        errorMsg = Utility.ParseError(result.Status).Message;
                    }
                    if (errIdx.ContainsKey(page)) {
                        if (errIdx[page] > 2) {
                            break;
                        }
                        errIdx[page]++;
                        errorMsg = null;
                    } else {
                        errIdx[page] = 1;
                        errorMsg = null;
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Same paging, retry and error rules as RequestTradesV2, but against the EC order list
        /// with needOutChannel, so encrypted-channel fields come back. Channels are registered as
        /// in RequestFullTrades. Pages advance forward from 1 by modification time, and
        /// modifyEndTime is not sent.
        /// </summary>
        public static List<Trade> RequestTradesV3(string nick, string sessionKey, string modifyStartTime, string modifyEndTime, ReportRequestTradeProgress reportProgress, out string errorMsg) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;

            errorMsg = null;
            List<Trade> tradesResult = new List<Trade>();
            int totalPages = -1;
            int pageSize = 20;
            Dictionary<int, int> errIdx = new Dictionary<int, int>();
            for (int page = 1; page < Int32.MaxValue; ) {
                NameValueCollection para = new NameValueCollection();
                para.Add("access_token", sessionKey);
                para.Add("modifyStartTime", DateTime.ParseExact(modifyStartTime, "yyyy-MM-dd HH:mm:ss", null).ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("needBuyerAddressAndPhone", "true");
                para.Add("needMemoInfo", "true");
                para.Add("needCheckSend", "true");
                // needOutChannel is what makes fromEncryptOrder, outChannel and
                // encryptOutOrderInfo appear, and ParseTbTradeV2 needs them for channel prefixes
                // and TradeAttr.
                para.Add("needOutChannel", "true");
                para.Add("page", page.ToString());
                para.Add("pageSize", pageSize.ToString());

                ResponseResult result = new ResponseResult();
                String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.ec.getOrderList.sellerView", "1", para);
                result.Text = web.Post(url, para);
                result.Status = web.StatusCode;
                if (result.Status.Equals(HttpStatusCode.OK)) {
                    AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                    if (!r.IsError) {
                        // A missing result list is handled below through ParseError, as in the
                        // other fetchers.
                        if (r.Result != null && r.Result.Contains("result")) {
                            if (r.Result.Contains("totalRecord") && totalPages <= 0) {
                                totalPages = Utility.ParseInt(r.Result["totalRecord"].ToString());
                            }
                            JsonArray orders = r.Result["result"] as JsonArray;
                            for (int s = 0; s < orders.Count; s++) {
                                Trade trade = ParseTbTradeV2(nick, orders.GetObject(s), false);
                                if (trade != null && !ExistsTid(tradesResult, trade.Tid)) {
                                    if (trade.Tid == 5108160134094036305) {
                                        Utility.WriteLine(orders.GetObject(s));
                                    }
                                    if (trade.BuyerFlag == 99) {
                                        Trade newTrade = GetTradeDetailV3(nick, sessionKey, trade.Tid);
                                        if (newTrade != null)
                                            trade = newTrade;
                                    }
                                    tradesResult.Add(trade);

                                    if (trade.BuyerNick.StartsWith("tb:")) {
                                        EncryptedFxChannel(sessionKey, "thyny", true);
                                    } else if (trade.BuyerNick.StartsWith("pd:")) {
                                        EncryptedFxChannel(sessionKey, "pinduoduo", true);
                                    } else if (trade.BuyerNick.StartsWith("ks:")) {
                                        EncryptedFxChannel(sessionKey, "kuaishou", true);
                                    } else if (trade.BuyerNick.StartsWith("dy:")) {
                                        EncryptedFxChannel(sessionKey, "douyin", true);
                                    } else if (trade.BuyerNick.StartsWith("hs:")) {
                                        EncryptedFxChannel(sessionKey, "xiaohongshu", true);
                                    }

                                    if (reportProgress != null)
                                        reportProgress(totalPages, tradesResult.Count);
                                }
                            }
                            if (orders.Count < pageSize) {
                                //不存在倒序的问题
                                break;
                            }
                            if (orders.Count < totalPages) {
                                page++;
                                continue;
                            }
                            break;
                        } else {
                            // Only the exact transient message is retried; any other recognised
                            // error ends the fetch with its message.
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                if ("获取订单列表数据失败，稍候再试。".Equals(error.Message)) {
                                    errorMsg = "错误：" + error.Message;
                                    if (errIdx.ContainsKey(page)) {
                                        if (errIdx[page] > 2) {
                                            break;
                                        }
                                        errIdx[page]++;
                                        errorMsg = null;
                                        continue;
                                    }
                                    errIdx[page] = 1;
                                    errorMsg = null;
                                    continue;
                                }
                                errorMsg = "错误：" + error.Message;
                                break;
                            }
                            errorMsg = "错误：数据格式异常";
                            break;
                        }
                    } else {
                        // An IsError reply keeps its message only if this page has already failed
                        // more than three times.
                        errorMsg = "错误：" + r.ErrorMessage;
                        if (errIdx.ContainsKey(page)) {
                            if (errIdx[page] > 2) {
                                break;
                            }
                            errIdx[page]++;
                            errorMsg = null;
                        } else {
                            errIdx[page] = 1;
                            errorMsg = null;
                        }
                        continue;
                    }
                } else {
                    // A 401 on 400 or 202 ends the fetch immediately with the re-authorise
                    // message.
                    if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                        if (!String.IsNullOrEmpty(result.Text)) {
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                if ("401".Equals(error.Error)) {
                                    errorMsg = "授权已失效，请重新授权";
                                    break;
                                }
                                errorMsg = error.Message;
                            } else {
                                errorMsg = "未知400错误";
                            }
                        } else {
                            errorMsg = "未知400错误";
                        }
                    } else {
                        errorMsg = Utility.ParseError(result.Status).Message;
                    }
                    if (errIdx.ContainsKey(page)) {
                        if (errIdx[page] > 2) {
                            break;
                        }
                        errIdx[page]++;
                        errorMsg = null;
                    } else {
                        errIdx[page] = 1;
                        errorMsg = null;
                    }
                }
            }
            return tradesResult;
        }

        //调用方法重使用
        public static Trade GetTradeDetailV3(string sellerNick, string sessionKey, long orderId) {
            // Single-order detail through the EC seller view, with logistics, invoice, send-check
            // and outer-channel fields. Returns null on any failure and logs the order id. The
            // list fetchers use it for BuyerFlag 99 trades, and GetRefundDetail uses it to supply
            // item data for refunds.
            Trade ret = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("orderId", orderId.ToString());
            para.Add("includeFields", "NativeLogistics,OrderInvoice,CanSendCheck");
            para.Add("needOutChannel", "true");

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.ec.getOrder.sellerView", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject tradeJson = r.Result["result"] as JsonObject;
                        ret = ParseTbTradeV2(sellerNick, tradeJson, true);
                    }
                } else {
                    Utility.WriteLine("trade.order.detail.get(" + orderId + ")" + r.ErrorMessage);
                }
            } else {
                Utility.WriteLine("trade.order.detail.get(" + orderId + ")" + Utility.ParseError(result.Status));
            }
            return ret;
        }

        /// <summary>
        /// Maps one order JSON, either a list entry or a detail result, to a Trade with its Orders;
        /// fromDetail false turns on the list-only logistics-status check. Any exception, including
        /// a null nick or a malformed number, is logged and yields null, and the fetchers skip null
        /// trades. Data without a Trade field (tax id, encrypted receiver info, promised ship time)
        /// is packed into TradeAttr as one JSON object.
        /// </summary>
        public static Trade ParseTbTradeV2(string nick, JsonObject json, bool fromDetail) {
            try {
                Trade t = new Trade();
                t.TradeFrom = "AL";
                // The "AL:" prefix is added only when missing, so an already prefixed nick is kept
                // as it is.
                if (nick.StartsWith("AL:"))
                    t.SellerNick = nick;
                else
                    t.SellerNick = "AL:" + nick;

                if (json.Contains("baseInfo")) {
                    //基础信息
                    JsonObject baseInfo = json["baseInfo"] as JsonObject;
                    long tradeType = GetLongValue(baseInfo["tradeType"]);
                    // Only types 7 and 8 have their own mapping. Everything else is "fixed",
                    // including a missing tradeType, which reads as 0.
                    switch (tradeType) {
                        case 7:
                            t.Type = "step";
                            break;
                        case 8:
                            t.Type = "cod";
                            break;
                        default:
                            t.Type = "fixed";
                            break;
                    }
                    t.Tid = GetLongValue(baseInfo["id"]);
                    if (t.Tid == 3015034611895748387) {
                        Utility.WriteLine(json);
                    }
                    t.AlipayNo = GetStringValue(baseInfo["alipayTradeId"]);
                    t.Created = ParseDateTimeStr(GetStringValue(baseInfo["createTime"]));
                    t.Modified = ParseDateTimeStr(GetStringValue(baseInfo["modifyTime"]));
                    // A modify time later than the local clock is capped at AppCache.SystemTime.
                    if (t.Modified != null && Utility.ParseDateTime(t.Modified) > AppCache.SystemTime) {
                        t.Modified = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    t.PayTime = ParseDateTimeStr(GetStringValue(baseInfo["payTime"]));
                    t.EndTime = ParseDateTimeStr(GetStringValue(baseInfo["completeTime"]));
                    t.ConsignTime = ParseDateTimeStr(GetStringValue(baseInfo["allDeliveredTime"]));
                    // buyerLoginId may arrive masked or missing; it is normalised near the end of
                    // the method, once the channel prefix is known.
                    t.BuyerNick = GetStringValue(baseInfo["buyerLoginId"]);
                    t.BuyerOpenUid = GetStringValue(baseInfo["buyerOpenUid"]);
                    t.BuyerMessage = GetStringValue(baseInfo["buyerFeedback"]);
                    t.SellerMemo = GetStringValue(baseInfo["sellerMemo"]);
                    // Remark icons map to SellerFlag with 2 and 4 swapped and 1 and 3 unchanged;
                    // any other value leaves SellerFlag at its default.
                    if (baseInfo.Contains("sellerRemarkIcon")) {
                        long remarkIcon = GetLongValue(baseInfo["sellerRemarkIcon"]);
                        switch (remarkIcon) {
                            case 1: t.SellerFlag = 1; break;
                            case 2: t.SellerFlag = 4; break;
                            case 3: t.SellerFlag = 3; break;
                            case 4: t.SellerFlag = 2; break;
                        }
                    }
                    string status = GetStringValue(baseInfo["status"]);
                    // The pay time matters only for "cancel", where an unpaid cancellation gets a
                    // separate closed status.
                    t.Status = ParseStatus(status, t.PayTime, 0);
                    // Trade amounts are taken as strings unchanged here, while ParseTbTrade
                    // divides cent values by 100.
                    t.PostFee = GetStringValue(baseInfo["shippingFee"]);
                    t.Payment = GetStringValue(baseInfo["totalAmount"]);
                }
                // Across all items, totalNum adds up the quantities and lastTime keeps the earliest
                // promised-shipment deadline.
                long totalNum = 0;
                double totalFee = 0;
                DateTime? lastTime = null;
                //订单列表
                if (json.Contains("productItems")) {
                    t.Orders = new List<Order>();
                    JsonArray orderEntries = json["productItems"] as JsonArray;
                    for (int idx = 0; idx < orderEntries.Count; idx++) {
                        JsonObject entry = orderEntries.GetObject(idx);
                        Order o = new Order();
                        o.Tid = t.Tid;
                        o.Oid = GetLongValue(entry["subItemID"]);
                        o.SellerNick = t.SellerNick;
                        // A zero or negative refund falls back to refundForAs. The result feeds
                        // both the cancel rule in ParseStatus and the UNDEFINED refund status
                        // below.
                        double refundFee = GetDoubleValue(entry["refund"]);
                        if (refundFee <= 0)
                            refundFee = GetDoubleValue(entry["refundForAs"]);
                        // Items pass a null pay time, so a cancelled item's closed status depends
                        // only on refundFee.
                        o.Status = ParseStatus(GetStringValue(entry["status"]), null, refundFee);
                        string refundId = GetStringValue(entry["refundIdForAs"]);
                        o.RefundStatus = ParseRefundStatus(GetStringValue(entry["refundStatus"]));
                        // When no refund status is given but a refund amount or after-sale refund
                        // id exists, UNDEFINED marks the item as having some refund.
                        if (o.RefundStatus == null) {
                            if (refundFee > 0 || refundId != null)
                                o.RefundStatus = "UNDEFINED";
                        }
                        o.OrderFrom = t.TradeFrom;
                        o.NumIid = GetLongValue(entry["productID"]);
                        o.SkuId = GetStringValue(entry["specId"]);
                        o.OuterIid = GetStringValue(entry["productCargoNumber"]);
                        o.OuterSkuId = GetStringValue(entry["cargoNumber"]);
                        if (entry.Contains("skuInfos")) {
                            JsonArray cpv = entry["skuInfos"] as JsonArray;
                            if (cpv.Count > 0) {
                                // If the only attribute is named "规格型号" and its value already
                                // contains ':', that value is used as it is, with full-width
                                // semicolons replaced. Otherwise each attribute becomes
                                // "name:value", joined with ';'; color=red and size=L give
                                // "color:red;size:L".
                                if (cpv.Count == 1 && "规格型号".Equals(cpv.GetObject(0)["name"]) &&
                                    cpv.GetObject(0)["value"].ToString().Contains(":")) {
                                    o.SkuPropertiesName = cpv.GetObject(0)["value"].ToString().Replace("；", ";"); //全角转半角
                                } else {
                                    StringBuilder sb = new StringBuilder();
                                    for (int pv = 0; pv < cpv.Count; pv++) {
                                        JsonObject x = cpv.GetObject(pv);
                                        if (sb.Length > 0)
                                            sb.Append(";");
                                        sb.AppendFormat("{0}:{1}", x["name"], x["value"]);
                                    }
                                    o.SkuPropertiesName = sb.ToString();
                                }
                            }
                        }
                        o.Title = GetStringValue(entry["name"]);
                        // quantity is read as a double and truncated to a whole number.
                        o.Num = (long)GetDoubleValue(entry["quantity"]);
                        totalNum += o.Num;
                        o.Price = GetStringValue(entry["price"]);
                        // partFee is quantity times unit price, AdjustFee is entryDiscount divided
                        // by 100, and DiscountFee is partFee plus the adjustment minus the paid
                        // itemAmount. For example, 2 × "10" with entryDiscount -500 and itemAmount
                        // "14" gives AdjustFee "-5" and DiscountFee "1".
                        double partFee = o.Num * Utility.ParseDouble(o.Price);
                        o.AdjustFee = (GetDoubleValue(entry["entryDiscount"]) / 100).ToString();
                        o.Payment = GetStringValue(entry["itemAmount"]);
                        o.TotalFee = o.Payment;
                        o.DiscountFee = ((partFee + Utility.ParseDouble(o.AdjustFee)) - Utility.ParseDouble(o.Payment)).ToString();
                        totalFee += partFee; //不包括调价及运费
                        // Only the first image is used as the picture.
                        if (entry.Contains("productImgUrl")) {
                            JsonArray pic = entry["productImgUrl"] as JsonArray;
                            if (pic.Count > 0)
                                o.PicPath = pic.GetString(0);
                        }
                        // Only list entries (fromDetail false) read logisticsStatus. For statuses
                        // 2 to 4 with no trade-level consign time, the item gets the placeholder
                        // company. Status 4 also sets BuyerFlag 99, which makes the list fetchers
                        // reload the order through GetTradeDetailV3.
                        if (!fromDetail && entry.Contains("logisticsStatus")) {
                            long logisticsStatus = GetLongValue(entry["logisticsStatus"]);
                            if (logisticsStatus == 2 || logisticsStatus == 3 || logisticsStatus == 4) {
                                if (String.IsNullOrEmpty(t.ConsignTime)) {
                                    o.LogisticsCompany = "\u3000"; //一个看不见东西的空白字符U+3000
                                    if (logisticsStatus == 4) {
                                        t.BuyerFlag = 99; //确认联系人
                                    }
                                }
                            }
                        }
                        o.ConsignTime = t.ConsignTime;
                        // Send-readiness data is read only for items waiting to ship. A false
                        // canSendGoods stores cantSendReason in StoreCode. The guarantee terms are
                        // read only when canSendGoods is present and the trade has a PayTime.
                        // Items in any other status get StoreCode null.
                        if ("WAIT_SELLER_SEND_GOODS".Equals(o.Status)) {
                            if (entry.Contains("canSendGoods")) {
                                bool can = GetBooleanValue(entry["canSendGoods"]);
                                if (!can) {
                                    if (entry.Contains("cantSendReason")) {
                                        o.StoreCode = GetStringValue(entry["cantSendReason"]);
                                    }
                                }
                                if (entry.Contains("guaranteesTerms") && !String.IsNullOrEmpty(t.PayTime)) {
                                    //加入承诺待发货截至日
                                    JsonArray gt = entry["guaranteesTerms"] as JsonArray;
                                    for (int g = 0; g < gt.Count; g++) {
                                        JsonObject oo = gt.GetObject(g);
                                        string assuranceType = GetStringValue(oo["assuranceType"]);
                                        DateTime? ddl = null;
                                        // Each term gives a deadline counted from PayTime, which
                                        // must be "yyyy-MM-dd HH:mm:ss". "drfh" ends at the last
                                        // tick of the payment day, so a 15:30 payment gives
                                        // 23:59:59.9999999 that day. "jqbz" uses its value as a
                                        // day count when it is positive. Unknown types give no
                                        // deadline.
                                        DateTime dtPayTime = DateTime.ParseExact(t.PayTime, "yyyy-MM-dd HH:mm:ss", null);
                                        switch (assuranceType) {
                                            case "drfh": ddl = dtPayTime.Date.AddDays(1).AddTicks(-1); break; //当日发货
                                            case "essxsfh": ddl = dtPayTime.AddHours(24); break; //24小时发货
                                            case "ssbxsfh": ddl = dtPayTime.AddHours(48); break; //48小时发货
                                            case "qsexsfh": ddl = dtPayTime.AddHours(72); break; //72小时发货
                                            case "ftfh": ddl = dtPayTime.AddDays(4); break; //4天发货
                                            case "wtfh": ddl = dtPayTime.AddDays(5); break; //5天发货
                                            case "ltfh": ddl = dtPayTime.AddDays(6); break; //6天发货
                                            case "qtfh": ddl = dtPayTime.AddDays(7); break; //7天发货
                                            case "stfh": ddl = dtPayTime.AddDays(10); break; //10天发货
                                            case "swtfh": ddl = dtPayTime.AddDays(15); break; //15天发货
                                            case "jqbz":
                                                if (oo.Contains("value")) {
                                                    int cuttingDay = Utility.ParseInt(oo["value"].ToString());
                                                    if (cuttingDay > 0) {
                                                        ddl = dtPayTime.AddDays(cuttingDay);
                                                    }
                                                }
                                                break;
                                        }
                                        if (ddl != null) {
                                            if (lastTime == null || ddl.Value < lastTime.Value) {
                                                lastTime = ddl.Value;
                                            }
                                        }
                                    }
                                }
                            }
                        } else {
                            o.StoreCode = null;
                        }
                        t.Orders.Add(o);
                        if (t.Orders.Count == 1) {
                            //兼容
                            t.NumIid = o.NumIid;
                            t.Price = o.Price;
                            t.Title = o.Title;
                            t.PicPath = o.PicPath;
                        }
                    }
                }
                t.Num = totalNum;
                // TotalFee is the sum of quantity × price over all items, without adjustments or
                // shipping. It is "0" when there are no items.
                t.TotalFee = totalFee.ToString();
                // All receiver fields come from nativeLogistics; without that object the trade has
                // no address or logistics data.
                if (json.Contains("nativeLogistics")) {
                    JsonObject addr = json["nativeLogistics"] as JsonObject;
                    t.ReceiverState = GetStringValue(addr["province"]);
                    // A trailing "市" is dropped from the province name.
                    if (t.ReceiverState != null && t.ReceiverState.EndsWith("市")) {
                        t.ReceiverState = t.ReceiverState.Remove(t.ReceiverState.Length - 1);
                    }
                    t.ReceiverCity = GetStringValue(addr["city"]);
                    t.ReceiverDistrict = GetStringValue(addr["area"]);
                    t.ReceiverAddress = GetStringValue(addr["address"]);
                    string townStr = GetStringValue(addr["town"]);
                    t.ReceiverTown = townStr;
                    // A town ending in "镇" or "乡" is placed in front of the street address unless
                    // the address already starts with it, or becomes the whole address when none
                    // is given. DecyrptRecevier applies the same rule to decrypted addresses.
                    if (!String.IsNullOrEmpty(townStr)) {
                        if (townStr.Trim().EndsWith("镇") || townStr.Trim().EndsWith("乡")) {
                            if (String.IsNullOrEmpty(t.ReceiverAddress)) {
                                t.ReceiverAddress = townStr.Trim();
                            } else if (!t.ReceiverAddress.StartsWith(townStr.Trim())) {
                                t.ReceiverAddress = townStr.Trim() + t.ReceiverAddress;
                            }
                        }
                    }
                    t.AreaId = GetStringValue(addr["areaCode"]);
                    t.ReceiverZip = GetStringValue(addr["zip"]);
                    t.ReceiverName = GetStringValue(addr["contactPerson"]);
                    t.ReceiverMobile = GetStringValue(addr["mobile"]);
                    // The mobile number is never left null; an absent value becomes the empty
                    // string.
                    if (t.ReceiverMobile == null)
                        t.ReceiverMobile = String.Empty;
                    t.ReceiverPhone = GetStringValue(addr["telephone"]);
                    // The receiver's caid is kept in Oaid. DecyrptRecevier sends it for
                    // decryption, and CheckTradeMerge groups by its prefix.
                    t.Oaid = GetStringValue(addr["caid"]);
                    t.ShippingType = "express";
                    //物流信息
                    if (addr.Contains("logisticsItems")) {
                        JsonArray li = addr["logisticsItems"] as JsonArray;
                        // Logistics items are processed in order. A whole-trade package stops the
                        // scan, so later packages cannot overwrite it.
                        for (int j = 0; j < li.Count; j++) {
                            JsonObject oo = li.GetObject(j);
                            string invoiceIds = GetStringValue(oo["subItemIds"]);
                            string invoiceNo = GetStringValue(oo["logisticsBillNo"]);
                            string logisticsCompany = null;
                            long cid = GetLongValue(oo["logisticsCompanyId"]);
                            // Company id 8 carries its own name in logisticsCompanyName. Other ids
                            // go through GetLogisticsCode and then AppCache for a display name,
                            // and unmapped ids are looked up as "OTHER".
                            if (cid == 8) {
                                logisticsCompany = GetStringValue(oo["logisticsCompanyName"]);
                            } else {
                                string logisticCode = GetLogisticsCode(cid);
                                logisticsCompany = AppCache.GetLogisticsCompanyName(logisticCode, false);
                            }
                            // If subItemIds equals the trade id, the package covers the whole
                            // trade: every item gets it with the trade's consign time, and the
                            // scan stops. Otherwise the package goes to the items whose sub-item
                            // id Utility.ExistsString finds in subItemIds, with that package's
                            // deliveredTime.
                            if (t.Tid.ToString().Equals(invoiceIds)) {
                                //如果购买了多件，因为别拆单，所有订单物流信息一样
                                foreach (Order o in t.Orders) {
                                    o.InvoiceNo = invoiceNo;
                                    o.LogisticsCompany = logisticsCompany;
                                    o.ConsignTime = t.ConsignTime;
                                }
                                break;
                            } else {
                                foreach (Order o in t.Orders) {
                                    if (Utility.ExistsString(invoiceIds, o.Oid.ToString()))
                                    {
                                        o.InvoiceNo = invoiceNo;
                                        o.LogisticsCompany = logisticsCompany;
                                        o.ConsignTime = ParseDateTimeStr(GetStringValue(oo["deliveredTime"]));
                                    }
                                }
                            }
                        }
                    }
                }
                // remarkJson gathers fields that have no Trade column. It becomes TradeAttr only
                // if at least one field was added.
                JsonObject remarkJson=new JsonObject();
                if (json.Contains("orderInvoiceInfo")) {
                    //开票的发票抬头
                    JsonObject invoice = json["orderInvoiceInfo"] as JsonObject;
                    t.InvoiceName = GetStringValue(invoice["invoiceCompanyName"]);
                    string buyerTaxNO = GetStringValue(invoice["taxpayerIdentify"]);
                    if (!String.IsNullOrEmpty(buyerTaxNO)) {
                        remarkJson.Put("buyerTaxNO", buyerTaxNO);
                    }
                }

                string outChannelType = null;

                // For encrypted orders, the outChannel string picks a two-letter prefix with a
                // colon, which is used below on masked buyer nicks and by the fetchers to register
                // channels; unknown channels get "ot:". For orders that are not encrypted,
                // outChannelType stays null and adds nothing when concatenated.
                bool fromEncryptOrder = GetBooleanValue(json["fromEncryptOrder"]);
                if (fromEncryptOrder) {
                    switch (GetStringValue(json["outChannel"])) {
                        default: outChannelType = "ot:"; break;
                        case "tm": case "thyny": case "taote": outChannelType = "tb:"; break;
                        case "jingdong": outChannelType = "jd:"; break;
                        case "pinduoduo": outChannelType = "pd:"; break;
                        case "weixin": outChannelType = "wx:"; break;
                        case "kuaishou": outChannelType = "ks:"; break;
                        case "youzan": outChannelType = "yz:"; break;
                        case "douyin": outChannelType = "dy:"; break;
                        case "meituan": outChannelType = "mt:"; break; //美团
                        case "xiaohongshu": outChannelType = "hs:"; break; //小红书
                    }
                    // Encrypted receiver details are copied only for the prefixes listed in this
                    // string; other channels keep none.
                    if (json.Contains("encryptOutOrderInfo")
                        && Utility.ExistsString("dy:,ks:,pd:,tb:,hs:,wx:,", outChannelType)
                   ) {
                        JsonObject encryptInfo = new JsonObject();
                        JsonObject info = json["encryptOutOrderInfo"] as JsonObject;
                        encryptInfo.Put("outPlatformOrderNo", info["outPlatformOrderNo"]);
                        if (info.Contains("oaid"))
                            encryptInfo.Put("oaid", info["oaid"]);
                        encryptInfo.Put("encryptReceiverName", info["encryptReceiverName"]);
                        encryptInfo.Put("encryptReceiverMobile", info["encryptReceiverMobile"]);
                        encryptInfo.Put("encryptReceiverAddress", info["encryptReceiverAddress"]);
                        if (info.Contains("outShopId"))
                            encryptInfo.Put("outShopId", info["outShopId"]);
                        // tb: orders also keep the raw channel name, since three different channel
                        // strings share that prefix.
                        if (outChannelType.Equals("tb:"))
                            encryptInfo.Put("outChannel", GetStringValue(json["outChannel"]));
                        // For dy: orders, when both supplier fields exist, the supplier id and
                        // supply order number replace the shop id and order number copied above.
                        if (outChannelType.Equals("dy:") && info.Contains("outSupplierId") && info.Contains("outPlatformSupplyOrderNo")) {
                            encryptInfo.Put("outShopId", info["outSupplierId"]);
                            encryptInfo.Put("outPlatformOrderNo", info["outPlatformSupplyOrderNo"]);
                        }
                        remarkJson.Put("encryptOutOrderInfo", encryptInfo);
                    }
                }
                // The earliest promised deadline across all items is stored as last_ship_time in
                // "yyyy-MM-dd HH:mm:ss".
                if (lastTime != null) {
                    remarkJson.Put("last_ship_time", lastTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                if (remarkJson.Count > 0) {
                    t.TradeAttr = remarkJson.ToString();
                }
                // A masked nick (one containing '*') gets the channel prefix and the last 5
                // characters of the open uid. For example, "a**b" on a tb: order with a uid ending
                // "abcde" becomes "tb:a**b(abcde)". A masked nick whose open uid has 5 characters
                // or fewer is left without a prefix.
                if (t.BuyerNick != null && t.BuyerNick.Contains("*")) {
                    if (t.BuyerOpenUid != null && t.BuyerOpenUid.Length > 5) {
                        t.BuyerNick = outChannelType + t.BuyerNick + "(" + t.BuyerOpenUid.Substring(t.BuyerOpenUid.Length - 5, 5) + ")";
                    }
                }
                // A missing nick becomes the prefix plus "匿名" (anonymous), with the uid tail when
                // one is available, so BuyerNick is never null after parsing.
                if (t.BuyerNick == null) {
                    if (t.BuyerOpenUid != null && t.BuyerOpenUid.Length > 5) {
                        t.BuyerNick = outChannelType + "匿名(" + t.BuyerOpenUid.Substring(t.BuyerOpenUid.Length - 5, 5) + ")";
                    } else {
                        t.BuyerNick = outChannelType + "匿名";
                    }
                }
                return t;
            } catch (Exception ve) {
                Utility.WriteLine(ve.ToString());
                return null;
            }
        }

        /// <summary>
        /// True only for strings longer than 128 characters that contain a '-' after position 0 and
        /// split into exactly two parts. A second dash or a leading dash makes it false.
        /// </summary>
        public static bool IsCaid(string caid) {
            if (caid != null && caid.Length > 128 && caid.IndexOf("-") > 0) {
                return caid.Split(new char[] { '-' }).Length == 2;
            }
            return false;
        }

        /// <summary>
        /// Converts a login id into this app's open uid. Returns the uid on success; every failure
        /// returns null and only logs the reason, so callers cannot tell a bad token from a missing
        /// uid.
        /// </summary>
        public static string RequestOpenUid(string sessionKey, string loginId) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("loginId", loginId);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.account/loginid.openuid.encrypt", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            string errorMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("openUid")) {
                        return r.Result["openUid"].ToString();
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                            Utility.WriteLine(errorMsg);
                        } else {
                            errorMsg = error.Message;
                            Utility.WriteLine(errorMsg);
                        }
                    } else {
                        errorMsg = "未知400错误";
                        Utility.WriteLine(errorMsg);
                    }
                } else {
                    errorMsg = "未知400错误";
                    Utility.WriteLine(errorMsg);
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
                Utility.WriteLine(errorMsg);
            }
            return null;
        }

        /// <summary>
        /// The reverse of RequestOpenUid: looks up the nick behind an open uid with one token.
        /// Returns null on any failure and logs the reason.
        /// </summary>
        public static string RequestWangwangNick(string sessionKey, string openUid) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("openUid", openUid);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.account/wangwangnick.openuid.decrypt", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            string errorMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("wangwangNick")) {
                        return r.Result["wangwangNick"].ToString();
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                            Utility.WriteLine(errorMsg);
                        } else {
                            errorMsg = error.Message;
                            Utility.WriteLine(errorMsg);
                        }
                    } else {
                        errorMsg = "未知400错误";
                        Utility.WriteLine(errorMsg);
                    }
                } else {
                    errorMsg = "未知400错误";
                    Utility.WriteLine(errorMsg);
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
                Utility.WriteLine(errorMsg);
            }
            return null;
        }

        /// <summary>
        /// Tries every cached account with Platform 3 and a token longer than 10 characters,
        /// returning the first nick found. It falls back to the open uid itself when none succeeds
        /// or the list is null, so the result is null only for null or empty input.
        /// </summary>
        public static string RequestWangwangNick(string openUid) {
            if (String.IsNullOrEmpty(openUid)) {
                return null;
            }

            if (AppCache.TaobaoStatusList != null) {
                foreach (TaobaoStatus s in AppCache.TaobaoStatusList) {
                    if (s.Platform == 3 && !string.IsNullOrEmpty(s.SessionKey) && s.SessionKey.Length > 10) {
                        string name = RequestWangwangNick(s.SessionKey, openUid);
                        if (name != null) {
                            return name;
                        }
                    }
                }
            }
            return openUid;
        }

        /// <summary>
        /// Adds a seller memo with a remark icon; flag is sent unchanged as remarkIcon. Returns
        /// null on success and a message otherwise. A reply whose result object lacks success, or
        /// has it false, counts as a failure ("添加备注失败", memo not added).
        /// </summary>
        public static string UpdateMemo(string sessionKey, long orderId, int flag, string memo) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("orderId", orderId.ToString());
            para.Add("memo", memo);
            para.Add("remarkIcon", flag.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.order.memoAdd", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            string errorMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && !GetBooleanValue(r.Result["success"])) {
                        errorMsg = "添加备注失败";
                    }
                } else {
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                        } else {
                            errorMsg = error.Message;
                        }
                    } else {
                        errorMsg = "未知400错误";
                    }
                } else {
                    errorMsg = "未知400错误";
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
            }
            return errorMsg;
        }

        /// <summary>
        /// Decrypts the receiver of an encrypted order from its caid (trade.Oaid) and writes
        /// address, name, mobile and phone back into trade. Returns null on success or an error
        /// message. On failure trade is left unchanged.
        /// </summary>
        public static string DecyrptRecevier(string sessionKey, ref Trade trade) {
            string errorMsg = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("orderId", trade.Tid.ToString());
            para.Add("caid", trade.Oaid);
            para.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/alibaba.trade.logisticsRecevier.decrypt", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject orderJson = r.Result["result"] as JsonObject;
                        // The decrypted data sits one level deeper, under result.result.
                        JsonObject orderResult = orderJson["result"] as JsonObject;
                        trade.ReceiverAddress = GetStringValue(orderResult["address"]);
                        string town = GetStringValue(orderResult["town"]);
                        if (!String.IsNullOrEmpty(town)) {
                            if (town.Trim().EndsWith("镇") || town.Trim().EndsWith("乡")) {
                                if (String.IsNullOrEmpty(trade.ReceiverAddress)) {
                                    trade.ReceiverAddress = town.Trim();
                                } else if (!trade.ReceiverAddress.StartsWith(town.Trim())) {
                                    trade.ReceiverAddress = town.Trim() + trade.ReceiverAddress;
                                }
                            }
                        }
                        string name = GetStringValue(orderResult["contactPerson"]);
                        trade.ReceiverName = name;
                        trade.ReceiverMobile = GetStringValue(orderResult["mobile"]);
                        trade.ReceiverPhone = GetStringValue(orderResult["telephone"]);
                    }
                } else {
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                        } else {
                            errorMsg = error.Message;
                        }
                    } else {
                        errorMsg = "未知400错误";
                    }
                } else {
                    errorMsg = "未知400错误";
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
            }
            return errorMsg;
        }

        //失败时返回-1
        internal static List<long> RequestTradeIdWithReceiver(string name, string mobile) {
            // Searches every cached account with Platform 3, a token longer than 10 characters and
            // an access-token expiry still in the future, and concatenates the ids found.
            // Per-account error messages are dropped. Each account that answers without ids adds
            // its own -1, so the result can hold several -1 entries, and an empty list means no
            // account was queried.
            List<long> toRet = new List<long>();
            if (AppCache.TaobaoStatusList == null) {
                return toRet;
            }
            foreach (TaobaoStatus s in AppCache.TaobaoStatusList) {
                if (s.Platform == 3 && !string.IsNullOrEmpty(s.SessionKey) && s.SessionKey.Length > 10) {
                    if (s.R2Expires.CompareTo(AppCache.SystemTime) > 0) {
                        string errorMsg = null;
                        toRet.AddRange(RequestTradeIdWithReceiver(s.SessionKey, name, mobile, out errorMsg));
                    }
                }
            }
            return toRet;
        }

        /// <summary>
        /// Looks up sold order ids by receiver name and/or mobile; an empty filter is left out of
        /// the request. Only the first page is read.
        /// </summary>
        public static List<long> RequestTradeIdWithReceiver(string sessionKey, string name, string mobile, out string errorMsg) {
            List<long> toRet = new List<long>();
            errorMsg = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            if (!String.IsNullOrEmpty(name))
                para.Add("name", name);
            if (!String.IsNullOrEmpty(mobile))
                para.Add("mobilePhone", mobile);
            para.Add("pageIndex", "1");
            para.Add("pageSize", "30"); //最大30
            para.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.soldOrderId.getList", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject ret = r.Result["result"] as JsonObject;
                        JsonArray idList = ret["resultList"] as JsonArray;
                        if (idList != null) {
                            for (int j = 0; j < idList.Count; j++) {
                                toRet.Add(Int64.Parse(idList.GetValue(j).ToString()));
                            }
                        }
                    }
                } else {
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                        } else {
                            errorMsg = error.Message;
                        }
                    } else {
                        errorMsg = "未知400错误";
                    }
                } else {
                    errorMsg = "未知400错误";
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
            }
            // The -1 is added only when no error was reported, so an empty answer can be told
            // apart from a failure by checking errorMsg.
            if (errorMsg == null && toRet.Count <= 0) {
                toRet.Add(-1); //1688故障可能会返回空结果
            }
            return toRet;
        }

        /// <summary>
        /// Finds groups of pending trades that the merge API returns as belonging together.
        /// Candidates are "AL:" trades with an Oaid whose status is WAIT_SELLER_SEND_GOODS or
        /// SELLER_CONSIGNED_PART, grouped per seller and then per buyer (open uid, else nick).
        /// Buyer groups with a single trade, or whose caids all share the part before '-', are not
        /// sent; the rest go to CheckTradeMergeDo, one seller at a time. Returns comma-joined lists
        /// of trade ids.
        /// </summary>
        public static List<string> CheckTradeMerge(List<Trade> trades) {
            List<string> mergeTradeId = new List<string>();
            List<Trade> canMergeTrade = new List<Trade>();
            Dictionary<string, List<Trade>> shopTrades = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades) {
                string sn = trade.SellerNick;
                if (sn.StartsWith("AL:") && !String.IsNullOrEmpty(trade.Oaid)) {
                    if (trade.Status.Equals("WAIT_SELLER_SEND_GOODS") || trade.Status.Equals("SELLER_CONSIGNED_PART")) {
                        if (!shopTrades.ContainsKey(sn))
                            shopTrades[sn] = new List<Trade>();
                        shopTrades[sn].Add(trade);
                    }
                }
            }
            foreach (string shopId in shopTrades.Keys) {
                List<Trade> notProcessTrades = new List<Trade>();
                List<Trade> shopTradeList = shopTrades[shopId];
                Dictionary<string, List<Trade>> buyerTrades = new Dictionary<string, List<Trade>>();
                foreach (Trade trade in shopTradeList) {
                    // The buyer key is the open uid when present, otherwise the nick, so two
                    // trades with different masked nicks but the same uid fall into one group.
                    string md5Buyer = String.IsNullOrEmpty(trade.BuyerOpenUid) ? trade.BuyerNick : trade.BuyerOpenUid;
                    if (!buyerTrades.ContainsKey(md5Buyer))
                        buyerTrades[md5Buyer] = new List<Trade>();
                    buyerTrades[md5Buyer].Add(trade);
                }
                foreach (string md5Buyer in buyerTrades.Keys) {
                    List<Trade> buyerTradeList = buyerTrades[md5Buyer];
                    if (buyerTradeList.Count > 1) {
                        //所有CAID相同
                        bool isSame = true;
                        for (int i = 1; i < buyerTradeList.Count; i++) {
                            if (isSame) {
                                // Adding String.Empty turns a null into "" so Equals cannot throw.
                                // For example "x1-aa" and "x1-bb" compare equal on "x1".
                                string c1 = ParseCaidIndex(buyerTradeList[i].Oaid) + String.Empty;
                                string c0 = ParseCaidIndex(buyerTradeList[0].Oaid) + String.Empty;
                                if (!c1.Equals(c0)) {
                                    isSame = false;
                                    break;
                                }
                            }
                        }
                        if (!isSame) {
                            notProcessTrades.AddRange(buyerTradeList);
                        }
                    }
                }
                if (notProcessTrades.Count > 0) {
                    mergeTradeId.AddRange(CheckTradeMergeDo(notProcessTrades));
                }
            }
            return mergeTradeId;
        }

        /// <summary>
        /// Returns the part before the first '-' when the caid has at least one dash, otherwise the
        /// input unchanged; null stays null. For example "a-b-c" gives "a".
        /// </summary>
        private static string ParseCaidIndex(string caid) {
            string ret = caid;
            if (!String.IsNullOrEmpty(caid)) {
                string[] arry = caid.Split(new char[] { '-' });
                if (arry.Length >= 2) {
                    ret = arry[0];
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends candidates in batches of at most 100: 250 trades become batches of 100, 100 and
        /// 50, and exactly 100 stays one batch. Each batch is sent with the session key of its
        /// first trade's seller, which CheckTradeMerge makes the same for the whole list. An error
        /// stops the remaining batches, and the groups found so far are returned.
        /// </summary>
        private static List<string> CheckTradeMergeDo(List<Trade> canMergeTradeIdMap) {
            List<string> toReturn = new List<string>();
            List<List<Trade>> mergeList = new List<List<Trade>>();
            if (canMergeTradeIdMap.Count < 100) {
                mergeList.Add(canMergeTradeIdMap);
            } else {
                List<Trade> lt = new List<Trade>();
                foreach (Trade t in canMergeTradeIdMap) {
                    lt.Add(t);
                    if (lt.Count >= 100) {
                        mergeList.Add(lt);
                        lt = new List<Trade>();
                    }
                }
                if (lt.Count > 0) {
                    mergeList.Add(lt);
                }
            }

            foreach (List<Trade> ts in mergeList) {
                Dictionary<long, string> mapIdsCaid = new Dictionary<long, string>();
                foreach (Trade t in ts) {
                    // A repeated trade id keeps only its last caid.
                    mapIdsCaid[t.Tid] = t.Oaid;
                }
                string errorMsg = null;
                List<string> ret = RequestCaidMerge(Utility.GetSessionKey(ts[0].SellerNick), mapIdsCaid, out errorMsg);
                if (errorMsg == null && ret.Count > 0) {
                    foreach (string m in ret) {
                        // Only groups of two or more ids, such as "id1,id2", are kept.
                        if (m.Contains(",")) {
                            toReturn.Add(m);
                        }
                    }
                } else if (errorMsg != null) {
                    Utility.WriteLine(errorMsg);
                    break;
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Posts [{orderId, caidBase}, ...] and returns one comma-joined string per result group
        /// with more than one id; ids 11 and 12 give "11,12". errorMsg is null on success even when
        /// no group is returned.
        /// </summary>
        public static List<string> RequestCaidMerge(string sessionKey, Dictionary<long, string> orderIdAndCaidSet, out string errorMsg) {
            List<string> toReturn = new List<string>();
            errorMsg = null;
            JsonArray items = new JsonArray();
            foreach (long orderId in orderIdAndCaidSet.Keys) {
                JsonObject item = new JsonObject();
                item.Put("orderId", orderId);
                item.Put("caidBase", orderIdAndCaidSet[orderId]);
                items.Add(item);
            }
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("items", items.ToString());
            para.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/alibaba.trade.soldOrderId.merge", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonArray result1 = r.Result["result"] as JsonArray;
                        if (result1 != null) {
                            for (int i = 0; i < result1.Count; i++) {
                                JsonObject ret = result1.GetObject(i);
                                JsonArray ids = ret["ids"] as JsonArray;
                                if (ids != null && ids.Count > 1) {
                                    StringBuilder sb = new StringBuilder();
                                    for (int j = 0; j < ids.Count; j++) {
                                        if (sb.Length > 0)
                                            sb.Append(",");
                                        sb.Append(ids[j].ToString());
                                    }
                                    toReturn.Add(sb.ToString());
                                }
                            }
                        }
                    }
                } else {
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                        } else {
                            errorMsg = error.Message;
                        }
                    } else {
                        errorMsg = "未知400错误";
                    }
                } else {
                    errorMsg = "未知400错误";
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
            }
            return toReturn;
        }

        /// <summary>
        /// Sends ebillOpenStatus for a channel ("Y" when isOpen is true, "N" otherwise), at most
        /// once per channel per process after a 200. Returns null without a request if the channel
        /// was already handled. The cache key is the channel alone, so a later call with the other
        /// isOpen value is skipped as well.
        /// </summary>
        public static string EncryptedFxChannel(string sessionKey, string channel, bool isOpen) {
            if (encryptedFxChannel == null) {
                encryptedFxChannel = new List<string>();
            }
            // Any channel already cached returns null at once, before a web client is even
            // created.
            if (encryptedFxChannel.Contains(channel)) {
                return null;
            }
            string errorMsg = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("channel", channel);
            para.Add("ebillOpenStatus", isOpen ? "Y" : "N");
            para.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/ebill.openstatus.save", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (r.IsError) {
                    errorMsg = r.ErrorMessage;
                }
                // On HTTP 200 the channel is cached even if the API reported an error, so it is
                // not sent again. On other statuses it is not cached, and the next call tries
                // again.
                encryptedFxChannel.Add(channel);
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                        } else {
                            errorMsg = error.Message;
                        }
                    } else {
                        errorMsg = "未知400错误";
                    }
                } else {
                    errorMsg = "未知400错误";
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
            }
            return errorMsg;
        }

        /// <summary>
        /// Lists refunds modified between modifyStartTime and now, then fetches each refund's
        /// detail and, through GetRefundDetail, its order detail. One page of 20 therefore costs up
        /// to 41 requests. Retry and error rules match the trade fetchers, with the refund-list
        /// version of the transient message.
        /// </summary>
        public static List<Refund> RequestRefundList(string nick, string sessionKey, string modifyStartTime, ReportRequestTradeProgress reportProgress, out string errorMsg) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            errorMsg = null;
            List<Refund> tradesResult = new List<Refund>();
            int totalPages = -1;
            int pageSize = 20;
            Dictionary<int, int> errIdx = new Dictionary<int, int>();
            DateTime dtStart = DateTime.ParseExact(modifyStartTime, "yyyy-MM-dd HH:mm:ss", null);
            DateTime dtEnd = AppCache.SystemTime;

            // Pages are numbered from 0 here, sent as currentPageNum; the order fetchers start at
            // 1.
            for (int page = 0; page < Int32.MaxValue; ) {
                NameValueCollection para = new NameValueCollection();
                para.Add("access_token", sessionKey);
                para.Add("modifyStartTime", dtStart.ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("modifyEndTime", dtEnd.ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("dipsuteType", "0");
                para.Add("currentPageNum", page.ToString());
                para.Add("pageSize", pageSize.ToString());

                ResponseResult result = new ResponseResult();
                String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.refund.queryOrderRefundList", "1", para);
                result.Text = web.Post(url, para);
                result.Status = web.StatusCode;
                if (result.Status.Equals(HttpStatusCode.OK)) {
                    AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                    if (!r.IsError) {
                        if (r.Result != null && r.Result.Contains("result")) {
                            JsonObject result1 = r.Result["result"] as JsonObject;
                            // totalCount is read once, from the first reply that has it.
                            if (result1.Contains("totalCount") && totalPages <= 0) {
                                totalPages = Utility.ParseInt(result1["totalCount"].ToString());
                            }
                            // A reply without opOrderRefundModels is taken as the end of the list.
                            if (!result1.Contains("opOrderRefundModels")) {
                                break;
                            }
                            JsonArray returnValue = result1["opOrderRefundModels"] as JsonArray;
                            for (int s = 0; s < returnValue.Count; s++) {
                                JsonObject refund = returnValue.GetObject(s);
                                long refundId = GetLongValue(refund["id"]);
                                long tid = GetLongValue(refund["orderId"]);
                                // Each refund is fetched in full with trade null, so
                                // GetRefundDetail also loads the order. A refund is kept only if
                                // its detail parsed with a positive id that is not already in the
                                // list.
                                Refund r1 = GetRefundDetail(nick, sessionKey, refundId, null);
                                if (r1 != null && r1.RefundId > 0 && !ExistsRid(tradesResult, r1.RefundId)) {
                                    tradesResult.Add(r1);
                                    if (reportProgress != null)
                                        reportProgress(totalPages, tradesResult.Count);
                                }
                            }
                            Utility.WriteLine(String.Format("p={0} modified={1} count={2} finish={3} total={4}",
                                page, modifyStartTime, returnValue.Count, tradesResult.Count, totalPages));
                            // A short page ends the loop. After a full page, paging continues
                            // while fewer refunds have been collected than totalCount. With
                            // totalCount 25, page 0 returns 20 and page 1 returns 5, which ends
                            // it.
                            if (returnValue.Count < pageSize) {
                                //不存在倒序的问题
                                break;
                            }
                            if (tradesResult.Count < totalPages) {
                                page++;
                                continue;
                            }
                            break;
                        } else {
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                // Only this exact transient message is retried; other recognised
                                // errors stop at once.
                                if ("获取退款单列表数据失败，稍候再试。".Equals(error.Message)) {
                                    errorMsg = "错误：" + error.Message;
                                    if (errIdx.ContainsKey(page)) {
                                        if (errIdx[page] > 2) {
                                            break;
                                        }
                                        errIdx[page]++;
                                        errorMsg = null;
                                        continue;
                                    }
                                    errIdx[page] = 1;
                                    errorMsg = null;
                                    continue;
                                }
                                errorMsg = "错误：" + error.Message;
                                break;
                            }
                            errorMsg = "错误：数据格式异常";
                            break;
                        }
                    } else {
                        errorMsg = "错误：" + r.ErrorMessage;
                        if (errIdx.ContainsKey(page)) {
                            if (errIdx[page] > 2) {
                                break;
                            }
                            errIdx[page]++;
                            errorMsg = null;
                        } else {
                            errIdx[page] = 1;
                            errorMsg = null;
                        }
                        continue;
                    }
                } else {
                    if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                        if (!String.IsNullOrEmpty(result.Text)) {
                            ResponseError error = ParseError(result.Text);
                            if (error != null) {
                                if ("401".Equals(error.Error)) {
                                    errorMsg = "授权已失效，请重新授权";
                                    break;
                                }
                                errorMsg = error.Message;
                            } else {
                                errorMsg = "未知400错误";
                            }
                        } else {
                            errorMsg = "未知400错误";
                        }
                    } else {
                        errorMsg = Utility.ParseError(result.Status).Message;
                    }
                    if (errIdx.ContainsKey(page)) {
                        if (errIdx[page] > 2) {
                            break;
                        }
                        errIdx[page]++;
                        errorMsg = null;
                    } else {
                        errIdx[page] = 1;
                        errorMsg = null;
                    }
                }
            }
            return tradesResult;
        }

        /// <summary>
        /// Fetches one refund by id, including timeout information. When trade is null the order is
        /// loaded with GetTradeDetailV3 so item fields can be filled; passing a trade saves that
        /// request. Returns null on failure and logs the refund id.
        /// </summary>
        public static Refund GetRefundDetail(string sellerNick, string sessionKey, long refundId, Trade trade) {
            Refund ret = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            // The numeric id is sent with a "TQ" prefix in front of it.
            para.Add("refundId", "TQ" + refundId);
            para.Add("needTimeOutInfo", "true");
            para.Add("needOrderRefundOperation", "false");

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.refund.OpQueryOrderRefund.sellerView", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject json = r.Result["result"] as JsonObject;
                        JsonObject jsonEntry = json["opOrderRefundModelDetail"] as JsonObject;
                        long tid = GetLongValue(jsonEntry["orderId"]);
                        // The order id for the lookup comes from the refund itself; a null trade
                        // leads to an extra request here.
                        if (trade == null) {
                            trade = GetTradeDetailV3(sellerNick, sessionKey, tid);
                        }
                        ret = ParseTbRefund(sellerNick, jsonEntry, trade);
                    }
                } else {
                    Utility.WriteLine("alibaba.trade.refund.OpQueryOrderRefund.sellerView(" + refundId + ")" + r.ErrorMessage);
                }
            } else {
                Utility.WriteLine("alibaba.trade.refund.OpQueryOrderRefund.sellerView(" + refundId + ")" + Utility.ParseError(result.Status));
            }
            return ret;
        }

        /// <summary>
        /// Combines queryType 1 and queryType 3 for one order by concatenating the two lists; a
        /// refund returned by both appears twice. errorMsg ends up holding the outcome of the
        /// queryType 3 call, because the second call assigns it again.
        /// </summary>
        public static List<Refund> RequestRefundListByOrderId(string sellerNick, string sessionKey, string orderId, Trade trade, out string errorMsg) {
            errorMsg = null;
            List<Refund> toRet = new List<Refund>();
            toRet.AddRange(RequestRefundListByOrderId(sellerNick, sessionKey, orderId, trade, 1, out errorMsg));
            toRet.AddRange(RequestRefundListByOrderId(sellerNick, sessionKey, orderId, trade, 3, out errorMsg));
            return toRet;
        }

        /// <summary>
        /// Lists the refunds of one order for one query type and fetches each detail with the given
        /// trade.
        /// </summary>
        public static List<Refund> RequestRefundListByOrderId(string sellerNick, string sessionKey, string orderId, Trade trade, int queryType, out string errorMsg) {
            errorMsg = null;
            List<Refund> toRet = new List<Refund>();
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("orderId", orderId);
            para.Add("queryType", queryType.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.trade/alibaba.trade.refund.OpQueryBatchRefundByOrderIdAndStatus.sellerView", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject result1 = r.Result["result"] as JsonObject;
                        if (result1.Contains("opOrderRefundModels")) {
                            JsonArray returnValue = result1["opOrderRefundModels"] as JsonArray;
                            for (int s = 0; s < returnValue.Count; s++) {
                                JsonObject refund = returnValue.GetObject(s);
                                long refundId = GetLongValue(refund["id"]);
                                //到卖家端详情取不到子订单标题
                                Refund r1 = GetRefundDetail(sellerNick, sessionKey, refundId, trade);
                                if (r1 != null && r1.RefundId > 0 && !ExistsRid(toRet, r1.RefundId)) {
                                    toRet.Add(r1);
                                }
                            }
                        }
                    }
                } else {
                    // An ORDER_NOT_EXIST error is treated as "no refunds": errorMsg stays null and
                    // nothing is logged.
                    if (!r.ErrorMessage.Contains("errorCode:ORDER_NOT_EXIST")) {
                        errorMsg = r.ErrorMessage;
                        Utility.WriteLine("alibaba.trade.refund.OpQueryBatchRefundByOrderIdAndStatus.sellerView(" + orderId + ")" + r.ErrorMessage);
                    }
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                            Utility.WriteLine(errorMsg);
                        } else {
                            errorMsg = error.Message;
                            Utility.WriteLine(errorMsg);
                        }
                    } else {
                        errorMsg = "未知400错误";
                        Utility.WriteLine(errorMsg);
                    }
                } else {
                    errorMsg = "未知400错误";
                    Utility.WriteLine(errorMsg);
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
                Utility.WriteLine(errorMsg);
            }
            return toRet;
        }

        /// <summary>
        /// Maps a refund detail to Refund. By default the values come from the refund itself: title
        /// from productName, price and total equal to the refund amount, and quantity 1. When the
        /// first order entry id matches an item in trade, the item id, title with sku values, paid
        /// amount, price, outer code, quantity and order status come from that item instead.
        /// </summary>
        private static Refund ParseTbRefund(string nick, JsonObject json, Trade trade) {
            Refund t = new Refund();
            if (nick.StartsWith("AL:"))
                t.SellerNick = nick;
            else
                t.SellerNick = "AL:" + nick;
            t.RefundId = GetLongValue(json["id"]);
            t.Tid = GetLongValue(json["orderId"]);
            t.BuyerNick = GetStringValue(json["buyerLoginId"]);
            string buyerOpenId = GetStringValue(json["buyerOpenUid"]);
            // Buyer nick masking follows ParseTbTradeV2 but adds no channel prefix.
            if (t.BuyerNick != null && t.BuyerNick.Contains("*")) {
                if (buyerOpenId != null && buyerOpenId.Length > 5) {
                    t.BuyerNick = t.BuyerNick + "(" + buyerOpenId.Substring(buyerOpenId.Length - 5, 5) + ")";
                }
            }
            if (t.BuyerNick == null) {
                if (buyerOpenId != null && buyerOpenId.Length > 5) {
                    t.BuyerNick = "匿名(" + buyerOpenId.Substring(buyerOpenId.Length - 5, 5) + ")";
                } else {
                    t.BuyerNick = "匿名";
                }
            }
            string status = GetStringValue(json["status"]);
            // Refund detail statuses are lower-case, so ParseRefundStatus1 is used rather than
            // ParseRefundStatus.
            t.Status = ParseRefundStatus1(status);
            t.HasGoodReturn = GetBooleanValue(json["refundGoods"]);
            t.Created = ParseDateTimeStr((string)json["gmtApply"]);
            t.Modified = ParseDateTimeStr((string)json["gmtModified"]);
            // A timeout is recorded only for refunds still open, that is, neither SUCCESS nor
            // CLOSED, and only when gmtTimeOut is present.
            if (!"SUCCESS".Equals(t.Status) && !"CLOSED".Equals(t.Status)) {
                if (json.Contains("gmtTimeOut")) {
                    t.RefundRemindTimeout = new RefundRemindTimeout();
                    t.RefundRemindTimeout.ExistTimeout = true;
                    t.RefundRemindTimeout.Timeout = ParseDateTimeStr((string)json["gmtTimeOut"]);
                }
            }
            t.Sid = GetStringValue(json["freightBill"]);
            t.CompanyName = GetStringValue(json["buyerLogisticsName"]);
            t.ShippingType = "express";
            bool buyerSend = GetBooleanValue(json["buyerSendGoods"]);
            // A buyer who has shipped but left no bill number gets the placeholder company "[待查]"
            // (to be checked).
            if (buyerSend && String.IsNullOrEmpty(t.Sid)) {
                t.CompanyName = "[待查]";
            }
            // goodsStatus 1 to 3 map to the three buyer goods states; other values leave
            // GoodStatus unset.
            long goodsStatus = GetIntValue(json["goodsStatus"]);
            //接受状态
            switch (goodsStatus) {
                case 1: t.GoodStatus = "BUYER_NOT_RECEIVED"; break; //未收到货
                case 2: t.GoodStatus = "BUYER_RECEIVED"; break; //已收到货
                case 3: t.GoodStatus = "BUYER_RETURNED_GOODS"; break; //已退货
            }
            t.Reason = GetStringValue(json["applyReason"]);
            // The rejection reason is appended to Desc, after a comma when Desc already has text.
            if (json.Contains("rejectReason")) {
                if (!String.IsNullOrEmpty(t.Desc))
                    t.Desc += ",";
                t.Desc += "卖家已拒绝:" + GetStringValue(json["rejectReason"]);
            }
            // applyPayment is in the smallest currency unit and is divided by 100 as a float, so
            // 1250 gives "12.5".
            t.RefundFee = (GetIntValue(json["applyPayment"]) / 100f).ToString();
            t.Title = GetStringValue(json["productName"]);
            t.TotalFee = t.RefundFee;
            t.Price = t.RefundFee;
            t.Num = 1;
            long oid = 0;
            // Only the first entry id is used for matching.
            if (json.Contains("orderEntryIdList")) {
                JsonArray orderEntryIdList = json["orderEntryIdList"] as JsonArray;
                if (orderEntryIdList != null && orderEntryIdList.Count > 0) {
                    oid = Int64.Parse(orderEntryIdList.GetString(0));
                }
            }
            // Oid is set only when trade and its Orders are available; otherwise it stays 0 even
            // if the entry id was read.
            if (oid > 0 && trade != null && trade.Orders != null) {
                t.Oid = oid;
                foreach (Order o in trade.Orders) {
                    if (o.Oid == oid) {
                        t.NumIid = o.NumIid;
                        t.Title = o.Title;
                        t.TotalFee = o.Payment;
                        t.Num = 1;
                        // orderEntryCountMap is keyed by the entry id as a string; when it has
                        // this id, that value replaces the default Num of 1.
                        if (json.Contains("orderEntryCountMap")) {
                            JsonObject orderEntryCountMap = json["orderEntryCountMap"] as JsonObject;
                            if (orderEntryCountMap != null && orderEntryCountMap.Contains(oid.ToString())) {
                                t.Num = GetLongValue(orderEntryCountMap[oid.ToString()]);
                            }
                        }
                        t.Price = o.Price;
                        t.OuterId = o.OuterIid;
                        // The sku code replaces the item code when present.
                        if (!String.IsNullOrEmpty(o.OuterSkuId)) {
                            t.OuterId = o.OuterSkuId;
                        }
                        if (!String.IsNullOrEmpty(o.SkuPropertiesName)) {
                            t.Title = t.Title + " " + GetSkuName(o.SkuPropertiesName);
                        }
                        t.OrderStatus = o.Status;
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Turns "name:value;name:value" into the values, each followed by a space:
        /// "color:red;size:L" gives "red L ". A full-width '：' separator is also accepted. If any
        /// part has no separator, the original text is returned unchanged.
        /// </summary>
        public static string GetSkuName(string skus) {
            if (String.IsNullOrEmpty(skus)) {
                return String.Empty;
            }
            StringBuilder sb = new StringBuilder();
            string[] items = new string[] { skus };
            // The text is split on ';' only when the first ';' is after position 0; otherwise it
            // is treated as a single part.
            if (skus.IndexOf(";") > 0) {
                items = skus.Split(new char[] { ';' });
            }
            foreach (string item in items) {
                string[] its = item.Split(new char[] { ':' });
                if (its.Length <= 1)
                    its = item.Split(new char[] { '：' });
                if (its.Length <= 1) {
                    return skus;
                }
                sb.AppendFormat("{0} ", escapeProps(its[1]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Replaces a fixed set of upper-case percent-escapes with their characters and removes
        /// newlines, so "a%3Ab" gives "a:b". Lower-case forms such as "%3a" are left as they are.
        /// Null or empty input is returned unchanged.
        /// </summary>
        public static String escapeProps(String input) {
            if (String.IsNullOrEmpty(input)) {
                return input;
            }
            return input.Replace("%3A", ":").
                            Replace("%3B", ";").
                            Replace("%3D", "=").
                            Replace("%3C", "<").
                            Replace("%3E", ">").
                            Replace("%7E", "~").
                            Replace("%60", "`").
                            Replace("%5E", "^").
                            Replace("\n", "").
                            Replace("%24", "$");
        }

        /// <summary>
        /// Linear scan used to drop duplicate refund ids while collecting.
        /// </summary>
        private static bool ExistsRid(List<Refund> refundsResult, long rid) {
            foreach (Refund r in refundsResult) {
                if (r.RefundId.Equals(rid))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Syncs product references changed since modified, which is never earlier than one year
        /// before now. It reads 50 offers per page in ascending modify order, for at most 199
        /// pages. Deleted-type statuses delete the local reference. Published offers newer than
        /// modified give one ProductReference per sku, or one without sku data when the offer has
        /// none. totalPages holds totalRecords and cnt counts offers seen; paging stops when cnt
        /// reaches it, on an empty page, or on any error.
        /// </summary>
        public static List<ProductReference> RequestNewPublishOfferList(string sellerNick, string sessionKey, DateTime modified) {
            List<ProductReference> prs = new List<ProductReference>();
            int pageSize = 50;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            int totalPages = -1;
            int cnt = 0;
            for (int page = 1; page < 200; page++) {
                NameValueCollection para = new NameValueCollection();
                para.Add("access_token", sessionKey);
                para.Add("statusList", "['published','member deleted','deleted','to be delete']");
                para.Add("orderByCondition", "MODIFY_DATE");
                para.Add("orderByType", "ASC");
                // The clamp reassigns modified, so the newer-than check below also uses the
                // clamped value.
                if (modified < AppCache.SystemTime.AddYears(-1))
                    modified = AppCache.SystemTime.AddYears(-1);
                para.Add("startModifyTime", modified.ToString("yyyyMMddHHmmssfff") + "+0800");
                para.Add("needDetail", "false");
                para.Add("needFreight", "false");
                para.Add("needUserCategoryInfo", "false");
                para.Add("pageSize", pageSize.ToString());
                para.Add("pageNo", page.ToString());

                string url = BuildApiUrlAndSign("com.alibaba.product/alibaba.product.list.get", "1", para);
                result.Text = web.Post(url, para);
                result.Status = web.StatusCode;
                if (result.Status.Equals(HttpStatusCode.OK)) {
                    AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                    if (!r.IsError) {
                        // A 200 reply without result, pageResult or resultList skips to the next
                        // page instead of stopping.
                        if (r.Result == null || !r.Result.Contains("result")) {
                            continue;
                        }
                        JsonObject result1 = r.Result["result"] as JsonObject;
                        if (!result1.Contains("pageResult")) {
                            continue;
                        }
                        JsonObject pageResult = result1["pageResult"] as JsonObject;
                        if (totalPages < 0 && pageResult.Contains("totalRecords")) {
                            totalPages = Int32.Parse(pageResult["totalRecords"].ToString());
                        }
                        if (!pageResult.Contains("resultList")) {
                            continue;
                        }
                        JsonArray returnValue = pageResult["resultList"] as JsonArray;
                        cnt += returnValue.Count;
                        for (int s = 0; s < returnValue.Count; s++) {
                            JsonObject offer = returnValue.GetObject(s);
                            long offerId = GetLongValue(offer["productID"]);
                            if (offerId == 551721737359) {
                                Utility.WriteLine(offer.ToString());
                            }
                            string status = GetStringValue(offer["status"]);
                            if ("member deleted".Equals(status)
                                || "deleted".Equals(status)
                                || "to be delete".Equals(status)) {
                                ProductReferenceManager.Delete(sellerNick, offerId);
                            } else if ("published".Equals(status)) {
                                DateTime modified1 = ParseDateTime(offer["modifyTime"].ToString());
                                // Offers must be strictly newer than the cursor; an offer whose
                                // modify time equals it is not emitted again.
                                if (modified1 <= modified) {
                                    continue;
                                }
                                //修改编码
                                string code = GetStringValue(offer["productCargoNumber"]);
                                //构建映射
                                Dictionary<long, string> specIdMap = new Dictionary<long, string>();
                                // Offer-level attributes build an id → name map, used when a sku
                                // attribute has no name of its own.
                                if (offer.Contains("attributes")) {
                                    JsonArray pps = offer["attributes"] as JsonArray;
                                    for (int j = 0; j < pps.Length; j++) {
                                        JsonObject pp = pps.GetObject(j);
                                        string name = GetStringValue(pp["attributeName"]);
                                        string val = GetStringValue(pp["value"]);
                                        Int64 attNameId = GetLongValue(pp["attributeID"]);
                                        specIdMap[attNameId] = name;
                                    }
                                }
                                bool foundSku = false;
                                if (offer.Contains("skuInfos")) {
                                    JsonArray skus = offer["skuInfos"] as JsonArray;
                                    if (skus.Length > 0) {
                                        for (int j = 0; j < skus.Length; j++) {
                                            JsonObject sku = skus.GetObject(j);
                                            ProductReference pr = new ProductReference();
                                            pr.SellerNick = sellerNick;
                                            pr.ItemId = offerId;
                                            pr.Code = code;
                                            pr.SkuId = GetStringValue(sku["specId"]);
                                            pr.SkuCode = GetStringValue(sku["cargoNumber"]);
                                            // Sku attributes become a JSON object of name → value.
                                            // attributeDisplayName replaces attributeName, and
                                            // entries with an empty name or value are dropped.
                                            // SkuName stays null when the sku has no attributes.
                                            if (sku.Contains("attributes")) {
                                                JsonArray pps = sku["attributes"] as JsonArray;
                                                JsonObject jo = new JsonObject();
                                                for (int k = 0; k < pps.Length; k++) {
                                                    JsonObject pp = pps.GetObject(k);
                                                    string name = GetStringValue(pp["attributeName"]);
                                                    if (pp.Contains("attributeDisplayName")) {
                                                        name = GetStringValue(pp["attributeDisplayName"]);
                                                    }
                                                    Int64 attNameId = GetLongValue(pp["attributeID"]);
                                                    if (name == null && specIdMap.ContainsKey(attNameId)) {
                                                        name = specIdMap[attNameId];
                                                    }
                                                    string val = GetStringValue(pp["attributeValue"]);
                                                    if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(val)) {
                                                        jo.Put(name, val);
                                                    }
                                                }
                                                pr.SkuName = jo.ToString();
                                            }
                                            pr.Amount = GetLongValue(sku["amountOnSale"]);
                                            pr.Modified = modified1;
                                            prs.Add(pr);
                                            foundSku = true;
                                        }
                                    }
                                }
                                if (!foundSku) {
                                    ProductReference pr = new ProductReference();
                                    pr.SellerNick = sellerNick;
                                    pr.ItemId = offerId;
                                    pr.Code = code;
                                    pr.Modified = modified1;
                                    prs.Add(pr);
                                }
                            }
                        }
                        // If totalRecords was never read, totalPages is still -1 and the loop
                        // stops after the first page.
                        if (cnt >= totalPages)
                            break;
                        if (returnValue.Count > 0)
                            continue;
                        break;
                    } else {
                        Utility.WriteLine("offer.getPublishOfferList(" + page + ")" + r.ErrorMessage);
                        break;
                    }
                } else {
                    Utility.WriteLine("offer.getPublishOfferList(" + page + ")" + Utility.ParseError(result.Status));
                    break;
                }
            }
            web = null;
            return prs;
        }

        /// <summary>
        /// Builds references for one offer from a live product fetch: one row per sku with the spec
        /// id as SkuId, or a single row with the offer's stock when there are no skus. Returns an
        /// empty list when the product cannot be read.
        /// </summary>
        public static List<ProductReference> RequestOfferSkuList(string sellerNick, string sessionKey, long offerId) {
            List<ProductReference> listRet = new List<ProductReference>();
            Item item = RequestProduct(sessionKey, offerId);
            if (item != null) {
                if (item.Skus != null && item.Skus.Count > 0) {
                    foreach (Sku sku in item.Skus) {
                        ProductReference pr = new ProductReference();
                        pr.SellerNick = sellerNick;
                        pr.ItemId = offerId;
                        pr.Code = item.OuterId;
                        pr.SkuId = sku.SkuFeature;
                        pr.SkuCode = sku.OuterId;
                        pr.SkuName = sku.PropertiesName;
                        pr.Amount = sku.Quantity;
                        listRet.Add(pr);
                    }
                } else {
                    ProductReference pr = new ProductReference();
                    pr.SellerNick = sellerNick;
                    pr.ItemId = offerId;
                    pr.Code = item.OuterId;
                    pr.Amount = item.Num;
                    listRet.Add(pr);
                }
            }
            return listRet;
        }

        /// <summary>
        /// Fetches one product and parses productInfo with ParseProduct. Returns null on any
        /// failure and logs the offer id.
        /// </summary>
        public static Item RequestProduct(string sessionKey, long offerId) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("productID", offerId.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.product/alibaba.product.get", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("productInfo")) {
                        JsonObject productInfo = r.Result["productInfo"] as JsonObject;
                        Item product = ParseProduct(productInfo);
                        return product;
                    }
                } else {
                    Utility.WriteLine("alibaba.product.get(" + offerId + ")" + r.ErrorMessage);
                }
            } else {
                Utility.WriteLine("alibaba.product.get(" + offerId + ")" + Utility.ParseError(result.Status));
            }
            return null;
        }

        /// <summary>
        /// Maps productInfo to Item. Only "published" counts as on sale; every other status,
        /// including a missing one, becomes instock. A sku's price comes from price, then
        /// retailPrice, then consignPrice. The item price comes from saleInfo's retailPrice, then
        /// consignPrice, then the first sku's price.
        /// </summary>
        public static Item ParseProduct(JsonObject productInfo) {
            Item product = new Item();
            product.NumIid = GetLongValue(productInfo["productID"]);
            product.Title = GetStringValue(productInfo["subject"]);
            if (productInfo.Contains("image")) {
                JsonObject img = productInfo["image"] as JsonObject;
                if (img.Contains("images")) {
                    JsonArray jarry = img["images"] as JsonArray;
                    if (jarry.Length > 0) {
                        product.PicUrl = jarry.GetString(0);
                        // Relative image paths get a fixed image host in front; absolute and
                        // protocol-relative ("//") URLs are kept as they are.
                        if (!product.PicUrl.StartsWith("http") && !product.PicUrl.StartsWith("//")) {
                            product.PicUrl = "http://cbu01.alicdn.com/" + product.PicUrl;
                        }
                    }
                }
            }
            product.OuterId = GetStringValue(productInfo["productCargoNumber"]);
            if (productInfo.Contains("createTime")) {
                product.Created = ParseDateTimeStr(GetStringValue(productInfo["createTime"]));
            }
            if (productInfo.Contains("lastUpdateTime")) {
                product.Modified = ParseDateTimeStr(GetStringValue(productInfo["lastUpdateTime"]));
            }
            if (productInfo.Contains("categoryName")) {
                product.SellerCids = GetStringValue(productInfo["categoryName"]);
            }
            string status = GetStringValue(productInfo["status"]);
            if ("published".Equals(status)) {
                product.ApproveStatus = "onsale";
            } else {
                product.ApproveStatus = "instock";
            }
            Dictionary<long, string> specIdMap = new Dictionary<long, string>();
            if (productInfo.Contains("attributes")) {
                JsonArray pps = productInfo["attributes"] as JsonArray;
                for (int j = 0; j < pps.Length; j++) {
                    JsonObject pp = pps.GetObject(j);
                    string name = GetStringValue(pp["attributeName"]);
                    string val = GetStringValue(pp["value"]);
                    Int64 attNameId = GetLongValue(pp["attributeID"]);
                    // PropsName collects "name:value;" for every offer attribute. It starts as
                    // null, which string concatenation treats as empty.
                    product.PropsName += String.Format("{0}:{1};", name, val);
                    specIdMap[attNameId] = name;
                }
            }
            if (productInfo.Contains("skuInfos")) {
                JsonArray skus = productInfo["skuInfos"] as JsonArray;
                if (skus.Length > 0) {
                    product.Skus = new List<Sku>();
                    for (int j = 0; j < skus.Length; j++) {
                        JsonObject sku = skus.GetObject(j);
                        Sku s = new Sku();
                        s.SkuId = GetLongValue(sku["skuId"]);
                        s.SkuFeature = GetStringValue(sku["specId"]);
                        s.OuterId = GetStringValue(sku["cargoNumber"]);
                        if (sku.Contains("price")) {
                            s.Price = GetStringValue(sku["price"]);
                        } else if (sku.Contains("retailPrice")) {
                            s.Price = GetStringValue(sku["retailPrice"]);
                        } else if (sku.Contains("consignPrice")) {
                            s.Price = GetStringValue(sku["consignPrice"]);
                        }
                        s.Quantity = GetLongValue(sku["amountOnSale"]);
                        if (sku.Contains("attributes")) {
                            JsonArray pps = sku["attributes"] as JsonArray;
                            JsonObject jo = new JsonObject();
                            for (int k = 0; k < pps.Length; k++) {
                                JsonObject pp = pps.GetObject(k);
                                string name = GetStringValue(pp["attributeName"]);
                                if (pp.Contains("attributeDisplayName")) {
                                    name = GetStringValue(pp["attributeDisplayName"]);
                                }
                                Int64 attNameId = GetLongValue(pp["attributeID"]);
                                if (name == null && specIdMap.ContainsKey(attNameId)) {
                                    name = specIdMap[attNameId];
                                }
                                string val = GetStringValue(pp["attributeValue"]);
                                if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(val)) {
                                    jo.Put(name, val);
                                }
                            }
                            s.PropertiesName = jo.ToString();
                        }
                        product.Skus.Add(s);
                    }
                }
            }
            if (productInfo.Contains("saleInfo")) {
                JsonObject saleInfo = productInfo["saleInfo"] as JsonObject;
                product.Num = (long)GetDoubleValue(saleInfo["amountOnSale"]);
                if (saleInfo.Contains("retailPrice")) {
                    product.Price = GetStringValue(saleInfo["retailPrice"]);
                } else if (saleInfo.Contains("consignPrice")) {
                    product.Price = GetStringValue(saleInfo["consignPrice"]);
                }
                // The fallback to the first sku's price happens only when saleInfo exists.
                if (product.Price == null && product.Skus != null && product.Skus.Count > 0) {
                    product.Price = product.Skus[0].Price;
                }
            }
            product.DetailUrl = "https://detail.1688.com/offer/" + product.NumIid + ".html";
            return product;
        }

        /// <summary>
        /// Unknown ids, including the 0 read from a missing field, give "OTHER".
        /// </summary>
        public static string GetLogisticsCode(long id) {
            if (logisticsMap.ContainsKey(id)) {
                return logisticsMap[id];
            }
            return "OTHER";
        }

        /// <summary>
        /// Returns the raw carrier list text whatever the status; the client's Timeout is set to
        /// 3000.
        /// </summary>
        public static string RequestCompanyList(string sessionKey) {
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            web.Timeout = 3000;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/alibaba.logistics.OpQueryLogisticCompanyList", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            return result.Text;
        }

        /// <summary>
        /// Marks an order, or some of its items, as shipped offline with a carrier code and bill
        /// number. orderEntryIds is a comma list of item ids; null means the whole order and is
        /// sent as the order id itself. Returns null on success, otherwise a message. After a
        /// successful whole-order send, the local status becomes WAIT_BUYER_CONFIRM_GOODS; partial
        /// sends leave it unchanged.
        /// </summary>
        public static string LogisticsOfflineSendV2(string sessionKey, long orderId, string orderEntryIds, string cpCode, string selfCompanyName, string logisticsBillNo) {
            if (orderEntryIds == null)
                orderEntryIds = orderId.ToString();
            JsonArray entries = new JsonArray();
            JsonObject je = new JsonObject();
            je.Put("sourceId", orderId.ToString());
            JsonArray ges = new JsonArray();
            // Example: order 100 with "1,2" gives
            // [{"sourceId":"100","sendGoodEntries":[{"sourceEntryId":"1"},{"sourceEntryId":"2"}]}].
            string[] arry = orderEntryIds.Split(new char[] { ',' });
            foreach (string id in arry) {
                JsonObject ge = new JsonObject();
                ge.Put("sourceEntryId", id);
                ges.Add(ge);
            }
            je.Put("sendGoodEntries", ges);
            entries.Add(je);
            // Some carrier codes are rewritten before sending: "FWSY" becomes "SF", "DBL" and one
            // distributor code share one value, and "JDKD" becomes a distributor code.
            if ("FWSY".Equals(cpCode)) {
                cpCode = "SF";
            }else if ("DISTRIBUTOR_13222803".Equals(cpCode)) {
                cpCode = "3108002701_1011";
            } else if ("DISTRIBUTOR_13327526".Equals(cpCode)
                || "DBL".Equals(cpCode)) {
                cpCode = "B2B-1656760622";
            } else if ("DISTRIBUTOR_30505049".Equals(cpCode)) {
                cpCode = "GUOGUO";
            }else if("JDKD".Equals(cpCode)){
                cpCode = "DISTRIBUTOR_31481193";
            }
            JsonObject extBody = new JsonObject();
            extBody.Put("cpCode", cpCode);
            // selfCompanyName is sent as logisticsCpName only when it is not null.
            if (selfCompanyName != null) {
                extBody.Put("logisticsCpName", selfCompanyName);
            }
            extBody.Put("mailNo", logisticsBillNo);

            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("sendGoods", entries.ToString());
            para.Add("extBody", extBody.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/alibaba.logistics.OpDeliverySendOrder.offline", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            string errMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null) {
                        bool success = GetBooleanValue(r.Result["success"]);
                        if (!success) {
                            errMsg = GetStringValue(r.Result["errorMessage"]);
                        } else {
                            // orderEntryIds equal to the order id string is the whole-order case;
                            // only then is the status saved through TBTradeManager.
                            if (orderEntryIds == null || orderEntryIds.Equals(orderId.ToString())) {
                                TBTradeManager.SaveStatus(orderId, "WAIT_BUYER_CONFIRM_GOODS");
                            }
                        }
                    }
                } else {
                    errMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errMsg = "授权已失效，请重新授权";
                        } else {
                            errMsg = error.Message;
                        }
                    } else {
                        // The raw body is added to the unknown-400 message so the cause stays
                        // visible.
                        errMsg = "未知400错误:" + result.Text;
                    }
                } else {
                    errMsg = "未知400错误.";
                }
            } else {
                errMsg = Utility.ParseError(result.Status).Message;
            }
            return errMsg;
        }

        /// <summary>
        /// Returns the first trace's steps as "acceptTime remark" lines, in reverse of the array
        /// order. Returns "" when there is no trace, the API error message on an API error, and a
        /// fixed cannot-reach message on any non-200 status.
        /// </summary>
        public static string RequestLogisticsTrace(string sessionKey, long orderId) {
            StringBuilder sb = new StringBuilder();
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            web.Timeout = 3000;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("orderId", orderId.ToString());
            para.Add("webSite", "1688");

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/alibaba.trade.getLogisticsTraceInfo.sellerView", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("logisticsTrace")) {
                        JsonArray lt = r.Result["logisticsTrace"] as JsonArray;
                        if (lt.Count > 0) {
                            JsonArray steps = lt.GetObject(0)["logisticsSteps"] as JsonArray;
                            // Walking from the last index down puts the array's final step on the
                            // first line.
                            for (int j = steps.Count - 1; j >= 0; j--) {
                                JsonObject st = steps.GetObject(j);
                                sb.AppendFormat("{0} {1}\r\n", st["acceptTime"], st["remark"]);
                            }
                        }
                    }
                } else {
                    sb = new StringBuilder(r.ErrorMessage);
                }
            } else {
                sb = new StringBuilder("无法访问阿里服务");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Changes stock by delta (increaceModify "true") for the offer and/or its skus. Nothing is
        /// sent, and null is returned, when offerAmount is 0 and skuStocks is null or empty. A zero
        /// offerAmount is left out, so only the sku deltas apply. Returns null on success or a
        /// message.
        /// </summary>
        public static string IncrementModifyStockV2(string sessionKey, long offerId, long offerAmount, JsonArray skuStocks) {
            if (offerAmount == 0) {
                if (skuStocks == null || skuStocks.Length <= 0) {
                    return null;
                }
            }
            JsonObject pc = new JsonObject();
            pc.Put("productId", offerId);
            if (offerAmount != 0)
                pc.Put("productAmountChange", offerAmount);
            if (skuStocks != null) {
                pc.Put("skuStocks", skuStocks);
            }

            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            // The single change object is wrapped as a one-element JSON array string, for example
            // [{"productId":1,"productAmountChange":-3}].
            para.Add("productStockChange", "[" + pc.ToString() + "]");
            para.Add("increaceModify", "true");
            para.Add("webSite", "1688");

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.product/alibaba.product.modifyStock", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            string errMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null) {
                        bool success = GetBooleanValue(r.Result["success"]);
                        if (!success) {
                            errMsg = GetStringValue(r.Result["errorMessage"]);
                        }
                    }
                } else {
                    errMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errMsg = "授权已失效，请重新授权";
                        } else {
                            errMsg = error.Message;
                        }
                    } else {
                        errMsg = "未知400错误";
                    }
                } else {
                    errMsg = "未知400错误";
                }
            } else {
                errMsg = Utility.ParseError(result.Status).Message;
            }
            return errMsg;
        }

        /// <summary>
        /// Reads waybill subscriptions for cpCode and flattens them into one AlBranchAccount per
        /// shipping address of every branch account. Branch codes get an "al:" prefix. The first
        /// customer code and the branch's service list are copied to each address row, and all rows
        /// of one branch share the same ServiceInfo list instance. On failure errorMsg is set and
        /// the list is empty.
        /// </summary>
        public static List<AlBranchAccount> RequestBranchAccounts(string sessionKey, string cpCode, out string errorMsg) {
            List<AlBranchAccount> ret = new List<AlBranchAccount>();
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            JsonObject wq = new JsonObject();
            wq.Put("cpCode", cpCode);
            para.Add("waybillSubscriptionQueryDTO", wq.ToString());
            JsonObject cq = new JsonObject();
            // operatorId is the logged-in user's id from Utility.Ticket; the waybill calls below
            // send it the same way.
            cq.Put("operatorId", Utility.Ticket.UserId);
            para.Add("clientInfoFor1688DTO", cq.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/waybill.subscription.query", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            errorMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject result1 = r.Result["result"] as JsonObject;
                        if (result1.Contains("module")) {
                            JsonObject module = result1["module"] as JsonObject;
                            if (module.Contains("waybillApplySubscription")) {
                                JsonArray waList = module["waybillApplySubscription"] as JsonArray;
                                for (int i = 0; i < waList.Count; i++) {
                                    JsonObject wa = waList.GetObject(i);
                                    JsonArray branchAccountCols = wa["branchAccountCols"] as JsonArray;
                                    for (int j = 0; j < branchAccountCols.Count; j++) {
                                        JsonObject branchAccount = branchAccountCols.GetObject(j);
                                        string customerCode = null;
                                        // Only the first customer code of a branch is kept.
                                        if (branchAccount.Contains("customerCodeList")) {
                                            JsonArray customerCodeList = branchAccount["customerCodeList"] as JsonArray;
                                            if (customerCodeList.Length > 0) {
                                                customerCode = customerCodeList.GetString(0);
                                            }
                                        }
                                        List<ServiceInfo> serviceInfos = new List<ServiceInfo>();
                                        if (branchAccount.Contains("serviceInfoDTOList")) {
                                            JsonArray serviceInfoDTOList = branchAccount["serviceInfoDTOList"] as JsonArray;
                                            for (int k = 0; k < serviceInfoDTOList.Count; k++) {
                                                JsonObject serviceInfo = serviceInfoDTOList.GetObject(k);
                                                ServiceInfo si = new ServiceInfo();
                                                // Each service field is read only if present, so
                                                // absent ones keep their defaults (false or null).
                                                if (serviceInfo.Contains("required")) {
                                                    si.Required = GetBooleanValue(serviceInfo["required"]);
                                                }
                                                if (serviceInfo.Contains("serviceCode")) {
                                                    si.ServiceCode = GetStringValue(serviceInfo["serviceCode"]);
                                                }

                                                if (serviceInfo.Contains("serviceName")) {
                                                    si.ServiceName = GetStringValue(serviceInfo["serviceName"]);
                                                }
                                                if (serviceInfo.Contains("serviceAttributes")) {
                                                    JsonArray serviceAttributes = serviceInfo["serviceAttributes"] as JsonArray;
                                                    si.ServiceAttributes = new List<ServiceAttribute>();
                                                    for (int s = 0; s < serviceAttributes.Count; s++) {
                                                        JsonObject serviceAttribute = serviceAttributes.GetObject(s);
                                                        ServiceAttribute sa = new ServiceAttribute();
                                                        if (serviceAttribute.Contains("attributeCode")) {
                                                            sa.AttributeCode = GetStringValue(serviceAttribute["attributeCode"]);
                                                        }
                                                        if (serviceAttribute.Contains("attributeName")) {
                                                            sa.AttributeName = GetStringValue(serviceAttribute["attributeName"]);
                                                        }
                                                        if (serviceAttribute.Contains("attributeType")) {
                                                            sa.AttributeType = GetStringValue(serviceAttribute["attributeType"]);
                                                        }
                                                        if (serviceAttribute.Contains("typeDesc")) {
                                                            sa.TypeDesc = GetStringValue(serviceAttribute["typeDesc"]);
                                                        }
                                                        si.ServiceAttributes.Add(sa);
                                                    }
                                                }
                                                serviceInfos.Add(si);
                                            }
                                        }
                                        // Every address of a branch yields one account;
                                        // branch-level values are repeated on each.
                                        JsonArray shippAddressCols = branchAccount["shippAddressCols"] as JsonArray;
                                        for (int noUsed = 0; noUsed < shippAddressCols.Count; noUsed++) {
                                            JsonObject shippAddress = shippAddressCols.GetObject(noUsed);
                                            AlBranchAccount account = new AlBranchAccount();
                                            account.CpType = GetIntValue(wa["cpType"]);
                                            account.BrandCode = GetStringValue(branchAccount["brandCode"]);
                                            account.BranchCode = "al:" + GetStringValue(branchAccount["branchCode"]);
                                            account.BranchName = GetStringValue(branchAccount["branchName"]);
                                            account.Quantity = GetLongValue(branchAccount["quantity"]);
                                            account.Province = GetStringValue(shippAddress["provinceName"]);
                                            account.City = GetStringValue(shippAddress["cityName"]);
                                            account.District = GetStringValue(shippAddress["areaName"]);
                                            account.Detail = GetStringValue(shippAddress["addressDetail"]);
                                            account.CustomerCode = customerCode;
                                            account.ServiceInfoCols = serviceInfos;
                                            ret.Add(account);
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                            Utility.WriteLine(errorMsg);
                        } else {
                            errorMsg = error.Message;
                            Utility.WriteLine(errorMsg);
                        }
                    } else {
                        errorMsg = "未知400错误";
                        Utility.WriteLine(errorMsg);
                    }
                } else {
                    errorMsg = "未知400错误";
                    Utility.WriteLine(errorMsg);
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
                Utility.WriteLine(errorMsg);
            }
            return ret;
        }

        /// <summary>
        /// Lists standard print templates, either for all carriers (null or empty cpCode) or only
        /// for cpCode. Returns an empty list and sets errorMsg on failure.
        /// </summary>
        public static List<CainiaoTemplate> RequestStdtemplates(string sessionKey, string cpCode, out string errorMsg) {
            List<CainiaoTemplate> ret = new List<CainiaoTemplate>();
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/waybill.templates.getAll", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            errorMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("templateResult")) {
                        JsonArray templateList = r.Result["templateResult"] as JsonArray;
                        for (int i = 0; i < templateList.Count; i++) {
                            JsonObject template = templateList.GetObject(i);
                            if (String.IsNullOrEmpty(cpCode) || cpCode.Equals(GetStringValue(template["cpCode"]))) {
                                JsonArray standardTemplateDOs = template["standardTemplateDOs"] as JsonArray;
                                for (int noUsed = 0; noUsed < standardTemplateDOs.Count; noUsed++) {
                                    JsonObject tpl = standardTemplateDOs.GetObject(noUsed);
                                    string brandCode = GetStringValue(tpl["brandCode"]);
                                    // For carrier "SF", only templates whose brandCode is also
                                    // "SF" are kept.
                                    if ("SF".Equals(GetStringValue(template["cpCode"])) && !"SF".Equals(brandCode)) {
                                        continue;
                                    }
                                    CainiaoTemplate ct = new CainiaoTemplate();
                                    ct.CpCode = GetStringValue(template["cpCode"]);
                                    ct.BrandCode = brandCode;
                                    ct.TemplateId = GetLongValue(tpl["standardTemplateId"]);
                                    ct.TemplateName = GetStringValue(tpl["standardTemplateName"]);
                                    ct.TemplateUrl = GetStringValue(tpl["standardTemplateUrl"]);
                                    ct.Type = GetIntValue(tpl["standardWaybillType"]);
                                    ret.Add(ct);
                                }
                            }
                        }
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                            Utility.WriteLine(errorMsg);
                        } else {
                            errorMsg = error.Message;
                            Utility.WriteLine(errorMsg);
                        }
                    } else {
                        errorMsg = "未知400错误";
                        Utility.WriteLine(errorMsg);
                    }
                } else {
                    errorMsg = "未知400错误";
                    Utility.WriteLine(errorMsg);
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
                Utility.WriteLine(errorMsg);
            }
            return ret;
        }

        /// <summary>
        /// Requests new cloud-print waybills. error is always a new ResponseError, and on success
        /// its fields stay null and the result array is returned. When the reply has no result
        /// array, or an empty one, null is returned with the code and message from the reply.
        /// </summary>
        public static JsonArray RequestWaybillApplyNew(string sessionKey, JsonObject reqData, out ResponseError error) {
            JsonArray ret = null;
            error = new ResponseError();
            JsonObject para1 = new JsonObject();
            para1.Put("operatorId", Utility.Ticket.UserId);

            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("waybillCloudPrintApplyNewRequest", reqData.ToString());
            para.Add("clientInfoDTO", para1.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/waybill.cloudPrint.applyNew", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject module = r.Result["result"] as JsonObject;
                        // The inner object holds either a result array or code/message fields. One
                        // known SF failure code gets a hint instead: the waybill was already
                        // cancelled, so pick a package number and generate it again.
                        if (module.Contains("result")) {
                            ret = module["result"] as JsonArray;
                            if (ret == null || ret.Count <= 0) {
                                error.Error = (string)module["code"];
                                error.Message = (string)module["message"];
                            }
                        } else {
                            error.Error = (string)module["code"];
                            error.Message = (string)module["message"];
                            if ("sf_response_fail-8016".Equals(error.Error)) {
                                error.Message = "面单已取消过，请选择包裹号重新生成面单";
                            }
                        }
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                    error.Error = r.ErrorCode;
                    error.Message = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError ce = ParseError(result.Text);
                    if (ce != null) {
                        error.Error = ce.Error;
                        if ("401".Equals(ce.Error)) {
                            error.Message = "授权已失效，请重新授权";

                        } else {
                            error.Message = ce.Message;
                        }
                    } else {
                        error.Error = "400";
                        error.Message = "未知400错误";
                    }
                } else {
                    error.Error = "400";
                    error.Message = "未知400错误";
                }
            } else {
                // Other statuses store the enum name as Error, for example "InternalServerError".
                error.Error = result.Status.ToString();
                error.Message = Utility.ParseError(result.Status).Message;
            }
            return ret;
        }

        /// <summary>
        /// Updates an issued waybill. Returns the module object, or null with the first
        /// errorInfoList entry copied into error. error is never null.
        /// </summary>
        public static JsonObject RequestWaybillApplyUpdate(string sessionKey, JsonObject reqData, out ResponseError error) {
            JsonObject ret = null;
            error = new ResponseError();
            JsonObject para1 = new JsonObject();
            para1.Put("operatorId", Utility.Ticket.UserId);

            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("waybillCloudPrintUpdateRequest", reqData.ToString());
            para.Add("clientInfoDTO", para1.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/waybill.cloudPrint.applyUpdate", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject module = r.Result["result"] as JsonObject;
                        // Neither module nor errorInfoList being present leaves both ret and
                        // error's fields null.
                        if (module.Contains("module")) {
                            ret = module["module"] as JsonObject;
                        } else if(module.Contains("errorInfoList")) {
                            JsonArray errors=module["errorInfoList"] as JsonArray;
                            if (errors.Count>0) {
                                error.Error = (string)errors.GetObject(0)["errorCode"];
                                error.Message = (string)errors.GetObject(0)["errorMessage"];
                            }
                        }
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                    error.Error = r.ErrorCode;
                    error.Message = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError ce = ParseError(result.Text);
                    if (ce != null) {
                        error.Error = ce.Error;
                        if ("401".Equals(ce.Error)) {
                            error.Message = "授权已失效，请重新授权";

                        } else {
                            error.Message = ce.Message;
                        }
                    } else {
                        error.Error = "400";
                        error.Message = "未知400错误";
                    }
                } else {
                    error.Error = "400";
                    error.Message = "未知400错误";
                }
            } else {
                error.Error = result.Status.ToString();
                error.Message = Utility.ParseError(result.Status).Message;
            }
            return ret;
        }

        /// <summary>
        /// Queries one waybill. Returns the first module's waybillCloudPrintResponse or null;
        /// errorMsg comes from the first errorInfoList entry or from the usual HTTP handling.
        /// </summary>
        public static JsonObject RequestWaybillByCodes(string sessionKey, string cpCode, string waybillCode, out string errorMsg) {
            JsonObject waybill = null;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            JsonArray items = new JsonArray();
            JsonObject item = new JsonObject();
            item.Put("cpCode", cpCode);
            item.Put("waybillCode", waybillCode);
            // objectId is the carrier code and waybill code concatenated: "SF" and "123" give
            // "SF123".
            item.Put("objectId", cpCode + waybillCode);
            items.Add(item);
            para.Add("request", items.ToString());
            JsonObject ca = new JsonObject();
            ca.Put("operatorId", Utility.Ticket.UserId);
            para.Add("clientAppInfo", ca.ToString());

            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/waybill.query.queryByWaybillCodes", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            errorMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null && r.Result.Contains("result")) {
                        JsonObject module = r.Result["result"] as JsonObject;
                        if (module.Contains("module")) {
                            JsonArray modules = module["module"] as JsonArray;
                            if (modules.Count > 0) {
                                JsonObject mo = modules.GetObject(0);
                                if (mo.Contains("waybillCloudPrintResponse")) {
                                    waybill = mo["waybillCloudPrintResponse"] as JsonObject;
                                }
                            }
                        } else if (module.Contains("errorInfoList")) {
                            JsonArray error = module["errorInfoList"] as JsonArray;
                            if (error.Count > 0) {
                                errorMsg = (string)error.GetObject(0)["errorMessage"];
                            }
                        }
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                            Utility.WriteLine(errorMsg);
                        } else {
                            errorMsg = error.Message;
                            Utility.WriteLine(errorMsg);
                        }
                    } else {
                        errorMsg = "未知400错误";
                        Utility.WriteLine(errorMsg);
                    }
                } else {
                    errorMsg = "未知400错误";
                    Utility.WriteLine(errorMsg);
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
                Utility.WriteLine(errorMsg);
            }
            return waybill;
        }

        /// <summary>
        /// Cancels a waybill; the result is true only when the reply has success true.
        /// </summary>
        public static bool RequestWaybillCancel(string sessionKey, JsonObject reqData, out string errorMsg) {
            bool ret = false;
            MyWebClient web = new MyWebClient();
            web.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection para = new NameValueCollection();
            para.Add("access_token", sessionKey);
            para.Add("waybillApplyCancelRequest", reqData.ToString());
            JsonObject para1 = new JsonObject();
            para1.Put("operatorId", Utility.Ticket.UserId);
            para.Add("clientInfoDTO", para1.ToString());
            ResponseResult result = new ResponseResult();
            String url = BuildApiUrlAndSign("com.alibaba.logistics/waybill.cloudPrint.cancel", "1", para);
            result.Text = web.Post(url, para);
            result.Status = web.StatusCode;
            web = null;
            errorMsg = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                AlibabaBaseResponse r = new AlibabaBaseResponse(result.Text);
                if (!r.IsError) {
                    if (r.Result != null) {
                        if (r.Result.Contains("success")) {
                            ret = GetBooleanValue(r.Result["success"]);
                        }
                        if (r.Result.Contains("errorInfoList")) {
                            JsonArray errors = r.Result["errorInfoList"] as JsonArray;
                            if (errors.Count > 0) {
                                errorMsg = (string)errors.GetObject(0)["errorMessage"];
                            }
                        }
                        // When the reply has a result object, a false outcome always carries a
                        // message: the first errorInfoList entry, otherwise "取消失败" (cancel
                        // failed).
                        if (!ret && errorMsg == null) {
                            errorMsg = "取消失败";
                        }
                    }
                } else {
                    Utility.WriteLine(r.ErrorMessage);
                    errorMsg = r.ErrorMessage;
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest) || result.Status.Equals(HttpStatusCode.Accepted)) {
                if (!String.IsNullOrEmpty(result.Text)) {
                    ResponseError error = ParseError(result.Text);
                    if (error != null) {
                        if ("401".Equals(error.Error)) {
                            errorMsg = "授权已失效，请重新授权";
                            Utility.WriteLine(errorMsg);
                        } else {
                            errorMsg = error.Message;
                            Utility.WriteLine(errorMsg);
                        }
                    } else {
                        errorMsg = "未知400错误";
                        Utility.WriteLine(errorMsg);
                    }
                } else {
                    errorMsg = "未知400错误";
                    Utility.WriteLine(errorMsg);
                }
            } else {
                errorMsg = Utility.ParseError(result.Status).Message;
                Utility.WriteLine(errorMsg);
            }
            return ret;
        }

        /// <summary>
        /// Parses the two date shapes this API uses. A 22-character stamp with a '+'
        /// (yyyyMMddHHmmssfff plus a four-digit offset) is read from its first 17 characters,
        /// ignoring the offset. Otherwise the text must be "yyyy-MM-dd HH:mm:ss". Empty input gives
        /// a fixed early sentinel date instead of throwing; any other shape makes ParseExact throw
        /// FormatException.
        /// </summary>
        public static DateTime ParseDateTime(string dt) {
            if (String.IsNullOrEmpty(dt)) {
                return Utility.ParseDateTime("1971-01-01 00:00:00");
            }
            if (dt.IndexOf("+") > 0 && dt.Length == 22) {
                return DateTime.ParseExact(dt.Substring(0, 17), "yyyyMMddHHmmssfff", null);
            }
            return DateTime.ParseExact(dt, "yyyy-MM-dd HH:mm:ss", null);
        }

        //更新数据库时使用
        public static string ParseDateTimeStr(string dt) {
            // String version of ParseDateTime. A 22-character stamp is reformatted to "yyyy-MM-dd
            // HH:mm:ss", empty input gives null, and any other text is returned unchanged without
            // checking.
            if (String.IsNullOrEmpty(dt)) {
                return null;
            }
            if (dt.IndexOf("+") > 0 && dt.Length == 22) {
                return DateTime.ParseExact(dt.Substring(0, 17), "yyyyMMddHHmmssfff", null).ToString("yyyy-MM-dd HH:mm:ss");
            }
            return dt;
        }

        /// <summary>
        /// Null or blank gives 0. Anything else goes through Int64.Parse and throws if it is not an
        /// integer, for example "12.5".
        /// </summary>
        public static long GetLongValue(object val) {
            if (val != null && val.ToString().Trim().Length > 0) {
                return Int64.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Same rule as GetLongValue with Int32; a value beyond the int range throws
        /// OverflowException.
        /// </summary>
        public static int GetIntValue(object val) {
            if (val != null && val.ToString().Trim().Length > 0) {
                return Int32.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Null or blank gives 0.0; other text goes through Double.Parse with the current culture.
        /// </summary>
        public static double GetDoubleValue(object val) {
            if (val != null && val.ToString().Trim().Length > 0) {
                return Double.Parse(val.ToString());
            }
            return 0.0;
        }

        /// <summary>
        /// Boolean.Parse accepts "true" or "false" in any case, with surrounding whitespace; "1" or
        /// "yes" throw. Null or blank gives false, which callers read as not successful.
        /// </summary>
        public static bool GetBooleanValue(object val) {
            if (val != null && val.ToString().Trim().Length > 0) {
                return Boolean.Parse(val.ToString());
            }
            return false;
        }

        /// <summary>
        /// Empty strings come back as null, so callers handle absent and empty values the same way.
        /// </summary>
        public static string GetStringValue(object val) {
            if (val != null) {
                string o = val.ToString();
                if (o.Length <= 0)
                    return null;
                return o;
            }
            return null;
        }

        /// <summary>
        /// Deep copy through JSON text. A failed round trip is logged and an empty object is
        /// returned.
        /// </summary>
        public static JsonObject CloneJson(JsonObject json) {
            JsonObject ret = new JsonObject();
            try {
                ret.Import(new JsonTextReader(new StringReader(json.ToString())));
            } catch (Exception e) {
                Utility.WriteLine(e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Handles an older order shape. Amounts in cents are divided by 100, the receiver is split
        /// from one toArea string, and item codes are looked up locally through
        /// ProductReferenceManager.FindCodes instead of being read from the JSON. Any exception is
        /// logged and gives null.
        /// </summary>
        public static Trade ParseTbTrade(string nick, JsonObject json) {
            try {
                Trade t = new Trade();
                t.TradeFrom = "AL";
                if (nick.StartsWith("AL:"))
                    t.SellerNick = nick;
                else
                    t.SellerNick = "AL:" + nick;
                long tradeType = GetLongValue(json["tradeType"]);
                switch (tradeType) {
                    case 7:
                        t.Type = "step";
                        break;
                    case 8:
                        t.Type = "cod";
                        break;
                    default:
                        t.Type = "fixed";
                        break;
                }
                t.Tid = GetLongValue(json["id"]);
                t.AlipayNo = GetStringValue(json["alipayTradeId"]);
                t.Created = ParseDateTimeStr(GetStringValue(json["gmtCreate"]));
                t.Modified = ParseDateTimeStr(GetStringValue(json["gmtModified"]));
                if (t.Modified != null && Utility.ParseDateTime(t.Modified) > AppCache.SystemTime) {
                    t.Modified = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                t.PayTime = ParseDateTimeStr(GetStringValue(json["gmtPayment"]));
                t.BuyerNick = GetStringValue(json["buyerMemberId"]);
                t.BuyerMessage = GetStringValue(json["buyerFeedback"]);
                // Only the first memo is used; its icon follows the same 2 and 4 swap as
                // ParseTbTradeV2.
                if (json.Contains("memos")) {
                    JsonArray kr = json["memos"] as JsonArray;
                    if (kr.Count > 0) {
                        JsonObject sm = kr.GetObject(0);
                        t.SellerMemo = GetStringValue(sm["remark"]);
                        long remarkIcon = GetLongValue(sm["remarkIcon"]);
                        switch (remarkIcon) {
                            case 1: t.SellerFlag = 1; break;
                            case 2: t.SellerFlag = 4; break;
                            case 3: t.SellerFlag = 3; break;
                            case 4: t.SellerFlag = 2; break;
                        }
                    }
                }
                // Cent amounts are divided by 100, so carriage 1000 gives "10".
                t.PostFee = (GetDoubleValue(json["carriage"]) / 100).ToString();
                t.Payment = (GetDoubleValue(json["sumPayment"]) / 100).ToString();
                t.ReceiverName = GetStringValue(json["toFullName"]);
                //市 区 街道 详细地址
                string toArea = GetStringValue(json["toArea"]);
                if (!String.IsNullOrEmpty(toArea)) {
                    // Expects "province city district address" separated by single spaces, with
                    // the first three parts in CJK characters; any of those groups may be empty.
                    // Afterwards the region text is removed from the address if it appears there
                    // again, in both the spaced and the joined form.
                    Regex r = new Regex(@"^([\u4e00-\u9fa5]+)? ([\u4e00-\u9fa5]+)? ?([\u4e00-\u9fa5]+)? (.*)$");
                    Match m = r.Match(toArea);
                    if (m.Success) {
                        t.ReceiverState = m.Groups[1].Value;
                        t.ReceiverCity = m.Groups[2].Value;
                        t.ReceiverDistrict = m.Groups[3].Value;
                        t.ReceiverAddress = m.Groups[4].Value.Trim();
                        string left = t.ReceiverState + " " + t.ReceiverCity + " " + t.ReceiverDistrict;
                        if (t.ReceiverAddress.IndexOf(left) >= 0) {
                            t.ReceiverAddress = t.ReceiverAddress.Replace(left, String.Empty).Trim();
                        }
                        left = t.ReceiverState + t.ReceiverCity + t.ReceiverDistrict;
                        if (t.ReceiverAddress.IndexOf(left) >= 0) {
                            t.ReceiverAddress = t.ReceiverAddress.Replace(left, String.Empty).Trim();

                        }
                    } else {
                        // When the pattern does not match, AddressParser splits the text. If it
                        // finds no province, the whole string is kept as the address and the
                        // region fields stay unset.
                        ExpressMessage msg = new ExpressMessage();
                        AddressParser ap = new AddressParser(msg, toArea);
                        ap.OnlyAddress = true;
                        ap.Do();
                        if (String.IsNullOrEmpty(msg.ReceiverProvince)) {
                            //异常时只保留详细地址
                            t.ReceiverAddress = toArea;
                        } else {
                            t.ReceiverState = msg.ReceiverProvince;
                            t.ReceiverCity = msg.ReceiverCity;
                            t.ReceiverDistrict = msg.ReceiverTown;
                            t.ReceiverAddress = msg.ReceiverAddress;
                        }
                    }
                }
                if (t.ReceiverState != null && t.ReceiverState.EndsWith("市")) {
                    t.ReceiverState = t.ReceiverState.Remove(t.ReceiverState.Length - 1);
                }
                t.ReceiverZip = GetStringValue(json["toPost"]);
                t.ReceiverMobile = GetStringValue(json["toMobile"]);
                t.ReceiverPhone = GetStringValue(json["toPhone"]);
                // Falls back to buyerPhone when toPhone is empty.
                if (string.IsNullOrEmpty(t.ReceiverPhone)) {
                    t.ReceiverPhone = GetStringValue(json["buyerPhone"]);
                }
                t.ShippingType = "express";
                string status = GetStringValue(json["status"]);
                t.Status = ParseStatus(status, t.PayTime, 0);
                long totalNum = 0;
                double totalFee = 0;
                //订单列表
                if (json.Contains("orderEntries")) {
                    t.Orders = new List<Order>();
                    JsonArray orderEntries = json["orderEntries"] as JsonArray;
                    for (int idx = 0; idx < orderEntries.Count; idx++) {
                        JsonObject entry = orderEntries.GetObject(idx);
                        Order o = new Order();
                        o.Tid = t.Tid;
                        o.Oid = GetLongValue(entry["id"]);
                        o.SellerNick = t.SellerNick;
                        double refundFee = GetDoubleValue(entry["refund"]);
                        o.Status = ParseStatus(GetStringValue(entry["entryStatus"]), null, refundFee);
                        o.OrderFrom = t.TradeFrom;
                        o.NumIid = GetLongValue(entry["sourceId"]);
                        o.SkuId = GetStringValue(entry["specId"]);
                        // FindCodes returns the item code and the sku code as a two-element array.
                        string[] ss = ProductReferenceManager.FindCodes(t.SellerNick, o.NumIid, o.SkuId);
                        o.OuterIid = ss[0];
                        o.OuterSkuId = ss[1];
                        if (entry.Contains("specInfo")) {
                            JsonArray cpv = entry["specInfo"] as JsonArray;
                            if (cpv.Count > 0) {
                                StringBuilder sb = new StringBuilder();
                                for (int pv = 0; pv < cpv.Count; pv++) {
                                    JsonObject x = cpv.GetObject(pv);
                                    if (sb.Length > 0)
                                        sb.Append(";");
                                    sb.AppendFormat("{0}:{1}", x["specName"], x["specValue"]);
                                }
                                o.SkuPropertiesName = sb.ToString();
                            }
                        }
                        o.Title = GetStringValue(entry["productName"]);
                        o.Num = (long)GetDoubleValue(entry["quantity"]);
                        totalNum += o.Num;
                        // Example: price 1999 and quantity 2 give Price "19.99" and partFee 39.98.
                        // Payment here is partFee plus the entry adjustment, not a paid amount
                        // from the reply.
                        o.Price = (GetDoubleValue(entry["price"]) / 100).ToString();
                        double partFee = o.Num * Utility.ParseDouble(o.Price);
                        o.AdjustFee = (GetDoubleValue(entry["entryDiscount"]) / 100).ToString();
                        o.Payment = (partFee + Utility.ParseDouble(o.AdjustFee)).ToString();
                        o.TotalFee = o.Payment;
                        totalFee += partFee; //不包括调价及运费
                        if (entry.Contains("productPic")) {
                            JsonArray pic = entry["productPic"] as JsonArray;
                            if (pic.Count > 0)
                                o.PicPath = pic.GetString(0);
                        }
                        o.ConsignTime = t.ConsignTime;
                        t.Orders.Add(o);
                        if (t.Orders.Count == 1) {
                            //兼容
                            t.NumIid = o.NumIid;
                            t.Price = o.Price;
                            t.Title = o.Title;
                            t.PicPath = o.PicPath;
                        }
                    }
                }
                t.Num = totalNum;
                t.TotalFee = totalFee.ToString();
                return t;
            } catch (Exception e) {
                Utility.WriteLine(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Maps lower-case gateway statuses to the program's status names; several source values
        /// share one result. "cancel" becomes a separate closed status only when there is no pay
        /// time and no refund, otherwise TRADE_CLOSED. Unknown values stay visible as "Undefined:"
        /// followed by the status.
        /// </summary>
        private static string ParseStatus(string status, string payTime, double refundFee) {
            switch (status) {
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
                    if (String.IsNullOrEmpty(payTime) && refundFee <= 0) {
                        return "TRADE_CLOSED_BY_TAOBAO";
                    }
                    return "TRADE_CLOSED";
                default:
                    return "Undefined:" + status;
            }
        }

        //退款状态
        private static string ParseRefundStatus(string status) {
            // Maps the upper-case refund codes found on order items. Empty input gives null, which
            // ParseTbTradeV2 uses to decide on UNDEFINED. Unknown codes pass through unchanged.
            // Both buyer-side waiting states map to WAIT_BUYER_RETURN_GOODS.
            if (String.IsNullOrEmpty(status)) {
                return null;
            }
            switch (status) {
                case "WAIT_SELLER_AGREE": //"等待卖家确认"
                    return "WAIT_SELLER_AGREE";
                case "REFUND_SUCCESS": //"退款成功"
                    return "SUCCESS";
                case "REFUND_CLOSE": //"退款关闭"
                    return "CLOSED";
                case "WAIT_BUYER_MODIFY": //"等待买家修改"
                    return "WAIT_BUYER_RETURN_GOODS";
                case "WAIT_BUYER_SEND": //"等待买家退货"
                    return "WAIT_BUYER_RETURN_GOODS";
                case "WAIT_SELLER_RECEIVE": //"等待卖家确认收货"
                    return "WAIT_SELLER_CONFIRM_GOODS";
                default:
                    return status;
            }
        }

        /// <summary>
        /// Same mapping for the lower-case codes in refund details, used by ParseTbRefund.
        /// </summary>
        private static string ParseRefundStatus1(string status) {
            if (String.IsNullOrEmpty(status)) {
                return null;
            }
            switch (status) {
                case "waitselleragree": //"等待卖家确认"
                    return "WAIT_SELLER_AGREE";
                case "refundsuccess": //"退款成功"
                    return "SUCCESS";
                case "refundclose": //"退款关闭"
                    return "CLOSED";
                case "waitbuyermodify": //"等待买家修改"
                    return "WAIT_BUYER_RETURN_GOODS";
                case "waitbuyersend": //"等待买家退货"
                    return "WAIT_BUYER_RETURN_GOODS";
                case "waitsellerreceive": //"等待卖家确认收货"
                    return "WAIT_SELLER_CONFIRM_GOODS";
                default:
                    return status;
            }
        }

        /// <summary>
        /// One shipping origin of a waybill branch account, as built by RequestBranchAccounts.
        /// ToString shows the address.
        /// </summary>
        public class AlBranchAccount {
            public int CpType = 1; //菜鸟普通分销
            public string BrandCode;

            public string BranchCode;
            public string BranchName;

            private string branchAddress;

            public string BranchAddress {
                // Built from City, District and Detail on first read and then cached. Later
                // changes to those fields are not reflected unless BranchAddress is set, and
                // Province and Town are not part of it. If all three are null the cached value is
                // "", not null.
                get { if (branchAddress == null) { branchAddress = City + District + Detail; } return branchAddress; }
                set { branchAddress = value; }
            }

            public long Quantity;
            public string Province;
            public string City;
            public string District;
            public string Town;
            public string Detail;
            public string CustomerCode;

            public override string ToString() {
                return BranchAddress;
            }

            public string SessionKey;
            public long ApplyId;
            public long ShareId;
            public string ParentId;
            public string ShopName;
            public List<ServiceInfo> ServiceInfoCols;
        }

        /// <summary>
        /// A service on a branch account as read in RequestBranchAccounts. ServiceAttributes stays
        /// null when the reply lists none.
        /// </summary>
        public class ServiceInfo {
            public bool Required;
            public List<ServiceAttribute> ServiceAttributes;

            public string ServiceCode;
            public string ServiceDesc;
            public string ServiceName;
        }

        /// <summary>
        /// One attribute of a ServiceInfo; each field stays null when the reply omits it.
        /// </summary>
        public class ServiceAttribute {
            public string AttributeCode;
            public string AttributeName;
            public string AttributeType;
            public string TypeDesc;
        }

        /// <summary>
        /// Standard print template filled by RequestStdtemplates; ToString shows TemplateName.
        /// </summary>
        public class CainiaoTemplate {
            private string cpCode;
            private string brandCode;
            private long templateId;
            private string templateName;
            private string templateUrl;

            private string customAreaUrl;
            private string wareExplain;
            private int type;

            public string CpCode {
                get { return cpCode; }
                set { cpCode = value; }
            }

            public string BrandCode {
                get { return brandCode; }
                set { brandCode = value; }
            }

            public long TemplateId {
                get { return templateId; }
                set { templateId = value; }
            }

            public string TemplateName {
                get { return templateName; }
                set { templateName = value; }
            }

            public string TemplateUrl {
                get { return templateUrl; }
                set { templateUrl = value; }
            }

            public string CustomAreaUrl {
                get { return customAreaUrl; }
                set { customAreaUrl = value; }
            }

            public string WareExplain {
                get { return wareExplain; }
                set { wareExplain = value; }
            }

            public int Type {
                get { return type; }
                set { type = value; }
            }

            /// <summary>
            /// MemberwiseClone is a shallow copy. Every field is a string or a number, so the copy
            /// can be changed without affecting the original.
            /// </summary>
            public CainiaoTemplate Clone() {
                return MemberwiseClone() as CainiaoTemplate;
            }

            public override string ToString() {
                return TemplateName;
            }
        }
    }
}
