/*
 * Wraps the DeWu open-platform order API. RequestApi adds app_key, access_token, a timestamp and
 * an MD5 or HMAC-SHA256 sign to a JSON parameter object and sends it, and callers read the
 * code/msg envelope through ParseError. RequestToken and RefreshToken exchange codes for DWToken
 * values, and RefreshTokenOk writes renewed tokens into the cached shop record and passes them to
 * UpdateDWSessionKey. Order download walks fixed time windows page by page and turns each order
 * into a one-line Trade with ParseTbTrade. Most other calls share one recovery: on an
 * invalid-token message or code 5044 they refresh and call themselves once more with a null nick.
 */
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Threading;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 及得物订单数据接口的交互
    /// </summary>
    class DeWuUtil
    {
        /// <summary>
        /// Sent as app_key in every RequestApi call and as client_id in the token and refresh
        /// calls.
        /// </summary>
        public const string APPKEY = "YOUR_APP_KEY";
        /// <summary>
        /// Appended to the end of the sign text and used as the HMAC key in SignRequest; also sent
        /// as client_secret in the token and refresh calls, which are not signed.
        /// </summary>
        private const string APPSECRET = "YOUR_APP_SECRET";

        /// <summary>
        /// Base for every API address. The static constructor may replace it with the
        /// DeWuApiProxyUrl setting; GetApiPortalUrl then decides whether a path is appended or
        /// passed as an api query parameter, while the token endpoints are always appended as
        /// paths.
        /// </summary>
        public static string API_URL = "https://openapi.dewu.com";
        public static string REDIRECT_URL = "https://www.inventory-vendor.example/weidian/";
        /// <summary>
        /// Keyed by the application's logistics company code; element 0 is the carrier code the
        /// platform uses, element 1 a display name. GetLogisticsDwCode looks up by key and
        /// GetLogisticsCode scans element 0 in reverse.
        /// </summary>
        private static Dictionary<string, string[]> logisticsMap = new Dictionary<string, string[]>();

        /// <summary>
        /// Runs once, before the first use of the class, so the proxy setting read here is fixed
        /// for the life of the process; later changes to DeWuApiProxyUrl are not seen.
        /// </summary>
        static DeWuUtil()
        {
            API_URL = "https://openapi.dewu.com";
            REDIRECT_URL = "https://www.inventory-vendor.example/weidian/";
            // Dictionary.Add throws on a repeated key, so each company code may appear only once;
            // the element-0 codes are also all distinct, which keeps the reverse scan in
            // GetLogisticsCode unambiguous.
            logisticsMap.Add("SF", new string[] { "SF", "顺丰速运" });
            logisticsMap.Add("JDKD", new string[] { "JD", "京东配送" });
            logisticsMap.Add("DBKD", new string[] { "DB", "德邦" });
            logisticsMap.Add("EMS", new string[] { "EMS", "中国邮政" });
            logisticsMap.Add("UPS", new string[] { "UPS", "UPS" });
            logisticsMap.Add("FEDEX", new string[] { "FedEx", "联邦快递" });
            logisticsMap.Add("DISTRIBUTOR_13204867", new string[] { "RRS", "日日顺" });
            logisticsMap.Add("DISTRIBUTOR_13452378", new string[] { "SN", "苏宁物流" });
            logisticsMap.Add("DW", new string[] { "DW", "得物配送" });
            logisticsMap.Add("ZTO", new string[] { "ZT", "中通快递" });
            logisticsMap.Add("ZJS", new string[] { "ZJS", "宅急送" });
            logisticsMap.Add("DISTRIBUTOR_12017865", new string[] { "ANWL", "安能物流" });
            logisticsMap.Add("2744832184_543", new string[] { "YMDD", "壹米滴答" });
            logisticsMap.Add("XB", new string[] { "SXJD", "顺心捷达" });
            logisticsMap.Add("DISTRIBUTOR_13462882", new string[] { "JGSY", "京广速运" });
            logisticsMap.Add("DISTRIBUTOR_13222803", new string[] { "ZTKY", "中通快运" });
            logisticsMap.Add("YTO", new string[] { "YT", "圆通" });
            logisticsMap.Add("STO", new string[] { "ST", "申通快递" });
            logisticsMap.Add("YUNDA", new string[] { "YD", "韵达快递" });
            logisticsMap.Add("LB", new string[] { "JT", "极兔速递" });
            logisticsMap.Add("YCT", new string[] { "TCAT", "黑猫宅急便" });
            logisticsMap.Add("DISTRIBUTOR_13503931", new string[] { "CAINIAO", "菜鸟速递" });
            logisticsMap.Add("DISTRIBUTOR_13211725", new string[] { "KYE", "跨越速运" });
            logisticsMap.Add("BESTQJT", new string[] { "BSKY", "百世快运" });
            logisticsMap.Add("DISTRIBUTOR_30505049", new string[] { "CNGG", "菜鸟裹裹" });

            // A missing or empty setting keeps the default base.
            var svrUrl = AppCache.GetSystemSettingValue("DeWuApiProxyUrl", null);
            if (!String.IsNullOrEmpty(svrUrl))
            {
                API_URL = svrUrl;
            }
        }

        /// <summary>
        /// Reverse lookup: walks the map and returns the first key whose element 0 equals dwCode,
        /// case-sensitively, so "JT" gives "LB" and "FedEx" gives "FEDEX", but "FEDEX" gives
        /// "OTHER". A null or unknown code also gives "OTHER".
        /// </summary>
        public static string GetLogisticsCode(string dwCode)
        {
            foreach (var k in logisticsMap.Keys)
            {
                if (logisticsMap[k][0].Equals(dwCode))
                {
                    return k;
                }
            }
            return "OTHER";
        }

        /// <summary>
        /// An unmatched carrier gets the fixed 'other' name without consulting AppCache;
        /// ParseTbTrade reaches this for orders with no express data, where the carrier is null.
        /// </summary>
        public static string GetLogisticsName(string dwCode)
        {
            var companyCode = GetLogisticsCode(dwCode);
            if (companyCode.Equals("OTHER"))
            {
                return "其他";
            }
            return AppCache.GetLogisticsCompanyName(companyCode, false);
        }

        /// <summary>
        /// Forward lookup used when shipping. JTSD and HTKY are both folded into LB first, so
        /// either sends "JT". A code not in the map sends "OTHER" as the express type, and a null
        /// code makes Dictionary.ContainsKey throw ArgumentNullException.
        /// </summary>
        public static string GetLogisticsDwCode(string companyCode)
        {
            if ("JTSD".Equals(companyCode) || "HTKY".Equals(companyCode))
            {
                companyCode = "LB";
            }
            if (logisticsMap.ContainsKey(companyCode))
            {
                return logisticsMap[companyCode][0];
            }
            return "OTHER";
        }

        /// <summary>
        /// Signs with MD5, the method every RequestApi call uses.
        /// </summary>
        private static string SignRequest(JsonObject jsonParams)
        {
            return SignRequest(jsonParams, "md5");
        }

        private static string SignRequest(JsonObject jsonParams, string sign_method)
        {
            // Parameters are ordered by key with SortedDictionary's default comparer; any existing
            // sign entry is left out, so an object that was already signed can be signed again
            // without the old sign affecting the new one.
            SortedDictionary<string, string> sortMap = new SortedDictionary<string, string>();
            foreach (string key in jsonParams.Names)
            {
                if ("sign".Equals(key))
                {
                    continue;
                }
                // Values are flattened to text first, so null becomes empty and is dropped by the
                // loop below.
                sortMap[key] = ConvertValueToString(jsonParams[key]);
            }

            // Pairs with an empty value are left out of the sign text, so an empty access_token is
            // not signed. Example: app_key=k, an empty access_token and timestamp=123 give the
            // pairs app_key=k&timestamp=123.
            StringBuilder query = new StringBuilder();
            foreach (KeyValuePair<string, string> entry in sortMap)
            {
                if (!String.IsNullOrEmpty(entry.Value))
                {
                    if (query.Length > 0)
                    {
                        query.Append("&");
                    }
                    query.AppendFormat("{0}={1}", entry.Key, ToUrlEncode(entry.Value.ToString(), Encoding.UTF8));
                }
            }
            // The secret follows the last pair, so the hashed text ends as
            // "...&timestamp=<value><secret>".
            query.Append(APPSECRET);

            // Both branches return uppercase hex: 64 characters for HMAC-SHA256, 32 for MD5. In
            // the HMAC case the text still carries the appended secret, which is also the key.
            if ("hmac-sha256".Equals(sign_method))
            {
                return Hmac(query.ToString(), APPSECRET);
            }
            else
            {
                MD5 md5 = MD5.Create();
                byte[] md5Bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));

                StringBuilder result = new StringBuilder();
                for (int i = 0; i < md5Bytes.Length; i++)
                {
                    result.Append(md5Bytes[i].ToString("X2"));
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// Flattens a parameter value for the sign text: null becomes empty, booleans become
        /// lowercase true or false, int, long, float, double and decimal use ToString, and
        /// sequences are joined with commas, string items raw and others as JSON. Example: the
        /// order_no_list array of 1001 and 1002 becomes "1001,1002". Anything else is serialized to
        /// compact JSON with Newtonsoft.Json.
        /// </summary>
        private static String ConvertValueToString(object value)
        {
            if (value == null)
            {
                return String.Empty;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is bool)
            {
                if (!((bool)value))
                {
                    return "false";
                }
                else
                {
                    return "true";
                }
            }
            if (value is int || value is long || value is float || value is double || value is decimal)
            {
                return value.ToString();
            }
            if (value is System.Collections.IEnumerable && !(value is string))
            {
                List<String> stringList = new List<string>();
                foreach (object sub in (System.Collections.IEnumerable)value)
                {
                    if (sub is String)
                    {
                        stringList.Add((String)sub);
                    }
                    else
                    {
                        stringList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(sub, Newtonsoft.Json.Formatting.None));
                    }
                }
                return String.Join(",", stringList.ToArray());
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.None);
        }


        /// <summary>
        /// HMAC-SHA256 of the UTF-8 text keyed with the UTF-8 secret, written as uppercase hex, two
        /// characters per byte.
        /// </summary>
        public static String Hmac(String plainText, String appSecret)
        {
            var encoding = new System.Text.UTF8Encoding();
            HMACSHA256 hmacSha256 = new HMACSHA256(encoding.GetBytes(appSecret));
            byte[] signBytes = hmacSha256.ComputeHash(encoding.GetBytes(plainText));
            StringBuilder sign = new StringBuilder();
            foreach (byte b in signBytes)
            {
                sign.Append(b.ToString("X2"));
            }

            return sign.ToString();
        }


        /// <summary>
        /// Form-style percent encoding of the encoded bytes: letters, digits and ( ) * - . ! _
        /// stay, a space becomes '+', and every other byte becomes %XX in uppercase hex. Example:
        /// "a b/c" gives "a+b%2Fc". A null encoding falls back to UTF-8.
        /// </summary>
        public static string ToUrlEncode(string str, Encoding encoding)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }

            byte[] bytes = encoding.GetBytes(str);
            int spaceCount = 0;
            int unsafeCount = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Each byte is cast to char, so the bytes of a multi-byte character (0x80 and
                // above) never count as kept, and one three-byte UTF-8 character becomes three %XX
                // groups.
                char ch = (char)bytes[i];
                if (ch == ' ')
                {
                    spaceCount++;
                }
                else if (!IsUrlSafeChar(ch))
                {
                    unsafeCount++;
                }
            }
            // Nothing to change, so the original string is returned as is.
            if ((spaceCount == 0) && (unsafeCount == 0))
            {
                return str;
            }
            // A space stays one byte and every other changed byte grows to three, so the size is
            // exact: "a b/c" has 5 bytes and one '/', giving 5 + 2 = 7.
            byte[] buffer = new byte[bytes.Length + (unsafeCount * 2)];
            int pos = 0;
            for (int j = 0; j < bytes.Length; j++)
            {
                byte b = bytes[j];
                char ch = (char)b;
                if (IsUrlSafeChar(ch))
                {
                    buffer[pos++] = b;
                }
                else if (ch == ' ')
                {
                    buffer[pos++] = 0x2b;
                }
                else
                {
                    buffer[pos++] = 0x25;
                    buffer[pos++] = (byte)IntToHex((b >> 4) & 15);
                    buffer[pos++] = (byte)IntToHex(b & 15);
                }
            }
            // The buffer holds only ASCII, so decoding it with the same encoding yields exactly
            // those characters.
            return encoding.GetString(buffer);
        }

        /// <summary>
        /// The set of characters ToUrlEncode leaves untouched; a space is not in it and is turned
        /// into '+' separately.
        /// </summary>
        private static bool IsUrlSafeChar(char ch)
        {
            if ((((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z'))) || ((ch >= '0') && (ch <= '9')))
            {
                return true;
            }
            switch (ch)
            {
                case '(':
                case ')':
                case '*':
                case '-':
                case '.':
                case '!':
                case '_':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a nibble to '0'–'9' or 'A'–'F', e.g. 10 gives 'A' and 15 gives 'F'; both callers
        /// mask with 15, so nothing above 15 arrives.
        /// </summary>
        private static char IntToHex(int n)
        {
            if (n <= 9)
            {
                return (char)(n + 0x30);
            }
            return (char)((n - 10) + 0x41);
        }

        /// <summary>
        /// Default entry used by every API call here: POST with a JSON body.
        /// </summary>
        private static ResponseResult RequestApi(String api, JsonObject param_json, String accessToken)
        {
            return RequestApi(api, param_json, accessToken, "POST");
        }

        private static ResponseResult RequestApi(String api, JsonObject param_json, String accessToken, String method)
        {
            // These Put calls change the caller's object. A retry that passes the same object back
            // in, as WaybillCreate does, signs it again, and SignRequest skips the old sign.
            param_json.Put("app_key", APPKEY);
            param_json.Put("access_token", accessToken == null ? string.Empty : accessToken);
            param_json.Put("timestamp", Utility.ParseTimeStamp(AppCache.SystemTime));
            // The sign is computed last, after app_key, access_token and timestamp are in place,
            // because it covers them; a null token is sent as an empty string and so is left out
            // of the signed text.
            param_json.Put("sign", SignRequest(param_json));
            var webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            // A null method is treated as POST; any other value sends all parameters, sign
            // included, as a GET query string.
            if (method == null || "POST".Equals(method))
            { 
                byte[] requestBytes = Encoding.UTF8.GetBytes(param_json.ToString());
                result.Text = webClient.Post(GetApiPortalUrl(api), requestBytes, "application/json");
                result.Status = webClient.StatusCode;
            }
            else
            {
                var reqUrl = GetApiPortalUrl(api);
                // With a proxy base the portal address already carries ?api=…, so further
                // parameters are joined with & instead of ?.
                if (reqUrl.Contains("?"))
                {
                    reqUrl += "&" + BuildGetRequestParams(param_json);
                }
                else
                {
                    reqUrl += "?" + BuildGetRequestParams(param_json);
                }
               
                result.Text = webClient.GetHtml(reqUrl);
                result.Status = webClient.StatusCode;
            }
            // Any body that looks like a JSON object is treated as HTTP 200 whatever the real
            // status, so callers decide success from the envelope code through ParseError; a 400
            // reply carrying {"code":...} reaches them as OK.
            if (!string.IsNullOrEmpty(result.Text) && result.Text.StartsWith("{") && result.Text.TrimEnd().EndsWith("}"))
            {
                result.Status = HttpStatusCode.OK;
            }
            webClient = null;
            return result;
        }

        /// <summary>
        /// When the base contains ".dewu." the API path is appended to it; any other base is
        /// treated as a proxy and gets the path as its api query parameter, e.g. base B and
        /// /dop/api/v1/order/add_remark give B?api=/dop/api/v1/order/add_remark.
        /// </summary>
        private static String GetApiPortalUrl(String api)
        {
            if (API_URL.Contains(".dewu."))
            {
                return API_URL + api;
            }
            else
            {
                return API_URL + "?api=" + api;
            }
        }

        /// <summary>
        /// Builds key=value pairs joined by &amp;, skipping null values and keeping the order in
        /// which paras.Names yields the keys; keys and values go through HttpUtility.UrlEncode, so
        /// spaces become '+', and values are written with their ToString text.
        /// </summary>
        internal static string BuildGetRequestParams(JsonObject paras)
        {
            var postDatas = new StringBuilder();
            foreach (var key in paras.Names)
            {
                if (paras[key] != null)
                {
                    if (postDatas.Length > 0)
                    {
                        postDatas.Append("&");
                    }
                    postDatas.Append(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(paras[key].ToString()));
                }
            }
            return postDatas.ToString();
        }

        /// <summary>
        /// Checks the raw text first: after trimming it must start with { and contain "code": and
        /// "msg": with no space before the colon, otherwise error 4444 is returned; a null text
        /// throws on Trim. Code 200 or 0 gives null, and text that fails to parse gives error 9999.
        /// </summary>
        public static ResponseError ParseError(String text)
        {
            if (text.Trim().StartsWith("{") && text.Contains("\"code\":")
                && text.Contains("\"msg\":"))
            {
                var error = new ResponseError();
                var errObj = new JsonObject();

                try
                {
                    errObj.Import(new JsonTextReader(new StringReader(text)));
                    if (errObj.Contains("code"))
                    {
                        string code = errObj["code"].ToString();
                        if ("200".Equals(code))
                        {
                            return null;
                        }
                        else
                        {
                            error.Error = code;
                            if (errObj.Contains("msg"))
                            {
                                error.Message = errObj["msg"].ToString();
                            }
                        }
                    }
                    else
                    {
                        error.Error = "401";
                        error.Message = "返回结果缺少code";
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    error.Error = "9999";
                    error.Message = "未知错误";
                }
                if (error.Error.Equals("0"))
                {
                    return null;
                }
                return error;
            }
            else
            {
                return new ResponseError() { Error = "4444", Message = "返回的数据异常" };
            }
        }

        /// <summary>
        /// Object form used by the API calls here. A null object, or one with neither err_no nor
        /// both code and msg, counts as success and gives null; so do codes 200 and 0. Examples:
        /// {"code":500} gives null because msg is missing, {"code":5044,"msg":"x"} gives error
        /// 5044, and {"err_no":1} gives 401 with the missing-code message.
        /// </summary>
        public static ResponseError ParseError(JsonObject json)
        {
            if (json != null)
            {
                if (json.Contains("err_no") || (json.Contains("code") && json.Contains("msg")))
                {
                    var error = new ResponseError();

                    if (json.Contains("code"))
                    {
                        string code = json["code"].ToString();
                        if ("200".Equals(code))
                        {
                            return null;
                        }
                        else
                        {
                            error.Error = code;
                            if (json.Contains("msg"))
                            {
                                error.Message = json["msg"].ToString();
                            }
                        }
                    }
                    else
                    {
                        error.Error = "401";
                        error.Message = "返回结果缺少code";
                    }
                    if (error.Error.Equals("0"))
                    {
                        return null;
                    }
                    return error;
                }
            }
            return null;
        }




        /// <summary>
        /// Makes one merchant-info call with a fixed token and logs the body when the reply counts
        /// as OK.
        /// </summary>
        public static void TestRequest()
        {
            var accessToken = "YOUR_ACCESS_TOKEN";

            var paraRecords = new JsonObject();
            var result = RequestApi("/dop/api/v1/common/merchant/base/info", paraRecords, accessToken);
            if (result.Status == HttpStatusCode.OK)
            {
                Utility.WriteLine(result.Text);
            }
        }

        /// <summary>
        /// 获取access_token和refresh_token
        /// </summary>
        public static ResponseResult RequestToken(String code)
        {
            // Unlike RequestApi, this posts the credentials and authorization code as plain JSON
            // with no signature and always appends the token path to API_URL, so a proxy base must
            // also serve that path.
            JsonObject paraRecords = new JsonObject();
            paraRecords.Put("client_id", APPKEY);
            paraRecords.Put("client_secret", APPSECRET);
            paraRecords.Put("authorization_code", code);

            var result = new ResponseResult();
            byte[] requestBytes = Encoding.UTF8.GetBytes(paraRecords.ToString());
            var webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            result.Text = webClient.Post(API_URL + "/api/v1/h5/passport/v1/oauth2/token",
                    requestBytes, "application/json");
            // The status is taken as reported; unlike RequestApi, a JSON body is not promoted to
            // OK here.
            result.Status = webClient.StatusCode;
            
            // Every occurrence of the field name in the reply, error messages included, is
            // replaced with its Chinese label before the text is returned.
            if (result.Text != null)
            {
                result.Text = result.Text.Replace("authorization_code", "授权码");
            }
            return result;
        }

        /// <summary>
        /// 获取access_token和refresh_token
        /// </summary>
        public static DWToken RequestToken(String code, out string errorMsg)
        {
            // Only an HTTP 200 reply is parsed. An envelope error yields its msg, and a data
            // member is handed to DWToken.Parse, which parses the text again and may call
            // RequestShopInfo; 400 maps to the unreachable-service text and any other status to
            // its enum name, e.g. "Unauthorized".
            DWToken token = null;
            errorMsg = null;
            var result = RequestToken(code);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {

                    var json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        
                        var error = ParseError(json);
                        if (error != null)
                        {
                            errorMsg = error.Message;
                        }
                        else if (json.Contains("data"))
                        {
                            // DWToken.Parse can return a token whose access_token is empty while
                            // also setting errorMsg, so a non-null token alone does not mean
                            // success.
                            token = DWToken.Parse(result.Text, out errorMsg);
                        }
                        else
                        {
                            errorMsg = "授权失败，缺少授权信息：" + result.Text;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "授权失败：" + ex.Message;
                    }
                }
                else
                {
                    errorMsg = "授权失败：无响应";
                }
            }
            else if (result.Status.Equals(HttpStatusCode.BadRequest))
            {
                errorMsg = "授权失败：无法访问得物接口服务";
            }
            else
            {
                errorMsg = "" + result.Status;
            }
            return token;
        }

        /// <summary>
        /// 续期token
        /// </summary>
        public static DWToken RefreshToken(String refresh_token, out string errorMsg)
        {
            // Same exchange as RequestToken, with the refresh token and the refresh path. A status
            // other than 200 or 400 returns null and leaves errorMsg null.
            DWToken token = null;
            errorMsg = null;
            var paraRecords = new JsonObject();
            paraRecords.Put("client_id", APPKEY);
            paraRecords.Put("client_secret", APPSECRET);
            paraRecords.Put("refresh_token", refresh_token);

            var result = new ResponseResult();
            byte[] requestBytes = Encoding.UTF8.GetBytes(paraRecords.ToString());
            var webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            result.Text = webClient.Post(API_URL + "/api/v1/h5/passport/v1/oauth2/refresh_token",
                    requestBytes, "application/json");
            result.Status = webClient.StatusCode;
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    var json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        
                        var error = ParseError(json);
                        if (error != null)
                        {
                            // Code 10000001 becomes the fixed expiry text, which RefreshTokenOk
                            // compares against to decide that re-authorization is needed, so the
                            // two strings must stay identical.
                            if ("10000001".Equals(error.Error))
                            {
                                errorMsg = "授权过期";
                            }
                            else
                            {
                                errorMsg = error.Message;
                            }
                        }
                        else if (json.Contains("data"))
                        {
                            token = DWToken.Parse(result.Text, out errorMsg);
                        }
                        else
                        {
                            errorMsg = "授权失败，授权信息：" + result.Text;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "授权失败：" + ex.Message;
                    }
                }
                else
                {
                    errorMsg = "授权失败：无响应";
                }
            }
            else if (result.Status.Equals(HttpStatusCode.BadRequest))
            {
                errorMsg = "授权失败：无法访问得物接口服务";
            }
            return token;
        }


        /// <summary>
        /// 刷新得物临时授权码Session，如果刷新成功返回true，刷新失败返回null,提示重新授权返回false
        /// </summary>
        public static bool? RefreshTokenOk(string nick, ref string accessToken)
        {
            // Tri-state result: null when nick is null or empty or no cached record is found for
            // it, false when the record has no refresh token or its refresh expiry has passed,
            // true after a successful refresh. Callers retry with a null nick, so a second refresh
            // attempt within the same call returns null at once.
            bool? rval = null;
            if (string.IsNullOrEmpty(nick))
            {
                return null;
            }
            var rec = AppCache.FindTaobaoStatus(nick);
            if (rec == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(rec.RefreshToken))
            {
                var rt = AppCache.SystemTime;
                // A refresh is attempted only while the system time is strictly before
                // RefreshExpires.
                if (rt.CompareTo(rec.RefreshExpires) < 0)
                {
                    string errMsg = null;
                    var token = DeWuUtil.RefreshToken(rec.RefreshToken, out errMsg);
                    if (token != null)
                    {
                        // The cached record is updated in place, with both expiry times counted
                        // from the system time now; an expires_in of 86400 puts R2Expires one day
                        // ahead. UpdateDWSessionKey's result is ignored, and the new access token
                        // goes back through the ref parameter.
                        rec.SessionKey = token.access_token;
                        rec.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                        rec.RefreshToken = token.refresh_token;
                        rec.RefreshExpires = AppCache.SystemTime.AddSeconds(token.refresh_expires_in);
                        UpdateDWSessionKey(rec.UserId, rec.SessionKey, rec.RefreshToken, rec.R2Expires, rec.RefreshExpires);
                        accessToken = token.access_token;
                        return true;
                    }
                    // A failed refresh gives false only for the expiry text set by RefreshToken;
                    // any other failure, an unreachable service included, gives null.
                    if ("授权过期".Equals(errMsg))
                    {
                        return false;
                    }
                    return rval;
                }
            }
            return false;
        }

        public static string RequestShopInfo(String sessionKey, ref DWToken token)
        {
            // Called from DWToken.Parse right after a token is issued, to fill shop_id from
            // merchant_id. Returns the envelope message on an API error, the unreachable-service
            // text when the status is not OK, and null otherwise, also when parsing fails, in
            // which case shop_id is left as it was.
            JsonObject paraRecords = new JsonObject();
            var result = RequestApi("/dop/api/v1/common/merchant/base/info", paraRecords, sessionKey);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    var json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        var error = ParseError(json);
                        if (error != null)
                        {
                            return error.Message;
                        }
                        if (json.Contains("data"))
                        {
                            var data = json["data"] as JsonObject;
                            token.shop_id = GetLongValue(data["merchant_id"]);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
                return null;
            }
            return "无法访问得物接口服务";
        }


        /// <summary>
        /// 测试SessionKey的有效性,无法判断则返回null，有效为true,无效为false
        /// </summary>
        public static bool? TestSessionKey(string nick, String sessionKey)
        {
            // Tri-state: null when the reply is not OK or reports an error other than an invalid
            // token, false when the token is invalid and cannot be refreshed, true otherwise,
            // including an OK reply with an empty body.
            var rec = AppCache.FindTaobaoStatus(nick);
            JsonObject paraRecords = new JsonObject();
            var result = RequestApi("/dop/api/v1/common/merchant/base/info", paraRecords, sessionKey);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    var json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        var error = ParseError(json);
                        if (error != null)
                        {
                            if (error.Message.Contains("token信息无效"))
                            {
                                // Repeats RefreshTokenOk's refresh inline. The new key is stored
                                // only in the cached record and passed to UpdateDWSessionKey; the
                                // caller's sessionKey is not changed. This path matches the
                                // message text only, not code 5044.
                                if (rec != null && !string.IsNullOrEmpty(rec.RefreshToken))
                                {
                                    var rt = AppCache.SystemTime;
                                    if (rt.CompareTo(rec.RefreshExpires) < 0)
                                    {
                                        string errMsg = null;
                                        var token = DeWuUtil.RefreshToken(rec.RefreshToken, out errMsg);
                                        if (token != null)
                                        {
                                            rec.SessionKey = token.access_token;
                                            rec.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                            rec.RefreshToken = token.refresh_token;
                                            rec.RefreshExpires = AppCache.SystemTime.AddSeconds(token.refresh_expires_in);
                                            UpdateDWSessionKey(rec.UserId, rec.SessionKey, rec.RefreshToken, rec.R2Expires, rec.RefreshExpires);
                                            return true;
                                        }
                                    }
                                }
                                return false;
                            }
                            return null;
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
                return true;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 更新得物AccessToken
        /// </summary>
        public static bool UpdateDWSessionKey(long userId, String session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            // Sends renewed tokens as form fields to the address from
            // Utility.GetHttpServerAddress; param5 carries the refresh expiry and param6 the
            // access-token expiry, both formatted as yyyy-MM-dd HH:mm:ss.
            var webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            var postValues = new NameValueCollection();
            postValues.Add("service", "SecurityService");
            postValues.Add("action", "UpdateDWSession");
            postValues.Add("param1", string.Empty);
            postValues.Add("param2", userId.ToString());
            postValues.Add("param3", session);
            postValues.Add("param4", refreshToken);
            postValues.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            postValues.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));

            var result = new ResponseResult();
            // Up to three attempts with no delay, repeated only when the HTTP status is not OK. An
            // OK reply that Utility.ParseError reports as an error stops at once and returns
            // false; an OK reply without error returns true.
            int triesMore = 0;
            do
            {
                result.Text = webClient.Post(Utility.GetHttpServerAddress(), postValues);
                result.Status = webClient.StatusCode;
                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    var error = Utility.ParseError(result.Text);
                    if (error != null)
                    {
                        break;
                    }
                    return true;
                }
                triesMore++;
            }
            while (triesMore < 3);
            webClient = null;
            return false;
        }


        internal static AddressResult RequestDefaultDeliverAddress(string nick, string accessToken, out string errorMsg)
        {
            // Asks for the first page of 30 addresses with status 1; only those rows are examined.
            errorMsg = null;
            AddressResult addrResult = null;
            JsonObject paraRecords = new JsonObject();
            paraRecords.Put("page_no", 1);
            paraRecords.Put("page_size", 30);
            paraRecords.Put("status", 1);

            var result = RequestApi("/dop/api/v1/order/brand_deliver/query_seller_address", paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    // There is no empty-body check: a null body makes StringReader throw, and the
                    // catch reports it as a server response error.
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            var data = json["data"] as JsonObject;
                            if (data.Contains("list"))
                            {
                                var records = data["list"] as JsonArray;
                                // Starts from the first row and switches to the first row whose
                                // is_default text is "1", so with no default row the first address
                                // is used.
                                if (records.Count > 0)
                                {
                                    var record = records.GetObject(0);
                                    for (int i = 0; i < records.Count; i++)
                                    {
                                        var row = records.GetObject(i);
                                        if ("1".Equals(DeWuUtil.GetStringValue(row["is_default"])))
                                        {
                                            record = row;
                                            break;
                                        }
                                    }

                                    addrResult = new AddressResult();
                                    // A null nick, as on the retry below, leaves SellerCompany
                                    // null; otherwise the DW: prefix becomes MID:, e.g. "DW:shop"
                                    // gives "MID:shop".
                                    addrResult.SellerCompany = nick == null ? null : nick.Replace("DW:", "MID:"); 
                                    addrResult.ContactName = DeWuUtil.GetStringValue(record["contact_name"]);
                                    addrResult.MobilePhone = DeWuUtil.GetStringValue(record["mobile"]);
                                    addrResult.Province = DeWuUtil.GetStringValue(record["province"]);
                                    addrResult.City = DeWuUtil.GetStringValue(record["city"]);
                                    // Street is stored in Memo and district in Country.
                                    addrResult.Memo = DeWuUtil.GetStringValue(record["street"]);
                                    addrResult.Country = DeWuUtil.GetStringValue(record["district"]);
                                    addrResult.Addr = DeWuUtil.GetStringValue(record["detail_address"]);
                                    addrResult.ContactId = DeWuUtil.GetLongValue(record["address_id"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The recovery used by each call below: an invalid-token message or code
                        // 5044 triggers RefreshTokenOk, null and false turn into fixed messages,
                        // and true retries once with the renewed token and a null nick, so a
                        // second token error cannot refresh again.
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                var retried = RequestDefaultDeliverAddress(null, accessToken, out errorMsg);
                                if (retried != null)
                                {
                                    // The retry ran with a null nick, so SellerCompany is set
                                    // again here from the original nick.
                                    retried.SellerCompany = nick.Replace("DW:", "MID:");
                                }
                                return retried;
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
                // The HTTP status passes through Utility.ParseError and its Error text ends the
                // message.
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return addrResult;
        }


        /// <summary>
        /// 请求下载得物订单，相关升序排列
        /// </summary>
        public static List<Top.Api.Domain.Trade> RequestTrades(string nick, string accessToken, DateTime beginTime, bool increment, ReportRequestTradeProgress reportProgress,out string errorMsg)
        {
            // Collects orders from beginTime up to now, one time window after another. It returns
            // every window that finished without error; errorMsg is set when the walk stops early.
            errorMsg = null;
            bool? refreshOk = null;
            var tradesResult = new List<Top.Api.Domain.Trade>();
            int totalResult = -1;
            var nowTime = AppCache.SystemTime;
            var timeSpan = nowTime - beginTime;
            int timeSpanStep = 60 * 24;  //按天查
            // The window length is in minutes, one day unless DeWuStepTimes is set; int.Parse
            // throws on a non-numeric setting.
            var step = AppCache.GetSystemSettingValue("DeWuStepTimes", null);
            if (!string.IsNullOrEmpty(step))
            {
                timeSpanStep = int.Parse(step);
            }
            // Rounds up: 36 hours with one-day windows gives 2160 / 1440 = 1.5, so 2 windows, the
            // last ending after now. A beginTime at or after now gives 0 or fewer windows and an
            // empty list.
            int timeCount = (int)Math.Ceiling(timeSpan.TotalMinutes / timeSpanStep);

            int pageSize = 20;  //只有20件取得上限
            DateTime time1 = beginTime;
            for (int timeIndex = 1; timeIndex <= timeCount; timeIndex++)
            {
                // Each window start is computed from beginTime, not chained from the previous
                // window; a start at or after now ends the walk.
                time1 = beginTime.AddMinutes((timeIndex - 1) * timeSpanStep);
                if (time1.CompareTo(nowTime) >= 0)
                {
                    break;
                }
                DateTime time2 = time1.AddMinutes(timeSpanStep);
                var timeResult = new List<Top.Api.Domain.Trade>();
                // Empty-body retries are counted per window and start again at 0 for each new
                // window.
                int tried = 0;

                for (int pageNo = 1; pageNo < int.MaxValue; pageNo++)
                {

                    var paraRecords = new JsonObject();
                    paraRecords.Put("page_no", pageNo);
                    paraRecords.Put("page_size", pageSize);
                    string api = null;
                    // Increment mode selects by modification time on the increment endpoint;
                    // otherwise orders are selected by creation time on the list endpoint.
                    if (increment)
                    {
                        api = "/dop/api/v1/order/brand_deliver/increment";
                        paraRecords.Put("start_modified", time1.ToString("yyyy-MM-dd HH:mm:ss"));
                        paraRecords.Put("end_modified", time2.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    else
                    {
                        api = "/dop/api/v1/order/brand_deliver/list";
                        paraRecords.Put("start_created", time1.ToString("yyyy-MM-dd HH:mm:ss"));
                        paraRecords.Put("end_created", time2.ToString("yyyy-MM-dd HH:mm:ss"));
                    }

                    var result = RequestApi(api,
                        paraRecords, accessToken);
                    if (result.Status.Equals(HttpStatusCode.OK))
                    {
                        if (string.IsNullOrEmpty(result.Text))
                        {
                            // An OK status with an empty body is retried on the same page up to 10
                            // times, 3 seconds apart, because pageNo is decremented before the
                            // loop increments it; a window can thus wait about 30 seconds before
                            // ending with the busy message.
                            if (tried < 10)
                            {
                                Utility.WriteLine("RequestTrades 服务端错误，将重试(p=" + pageNo + ")");
                                Thread.Sleep(3000);
                                errorMsg = null;
                                pageNo--;
                                tried++;
                                continue;
                            }
                            errorMsg = "得物服务繁忙，请稍候再重试";
                            break;
                        }

                        var json = new JsonObject();
                        try
                        {
                            json.Import(new JsonTextReader(new StringReader(result.Text)));
                            //解码列表
                            var error = ParseError(json);
                            if (error == null)
                            {
                                if (json.Contains("data"))
                                {
                                    var data = json["data"] as JsonObject;
                                    if (data.Contains("total_results"))
                                    {
                                        totalResult = GetIntValue(data["total_results"]);
                                    }
                                    // A total of zero or less ends this window's paging without
                                    // reading orders.
                                    if (totalResult <= 0)
                                    {
                                        break;
                                    }
                                    if (data.Contains("orders"))
                                    {
                                        var records = data["orders"] as JsonArray;
                                        for (int i = 0; i < records.Count; i++)
                                        {
                                            var record = ParseTbTrade(nick, records.GetObject(i));
                                            // ParseTbTrade always builds a non-empty BuyerNick, so
                                            // in effect only orders it failed to parse, which come
                                            // back null, are dropped here.
                                            if (record != null && !string.IsNullOrEmpty(record.BuyerNick)) //退款也要下载
                                            {
                                                // Duplicates are checked only against orders from
                                                // earlier windows, not against those already
                                                // gathered in this window.
                                                if (!ExistsTid(tradesResult, record.Tid))
                                                {
                                                    timeResult.Add(record);
                                                }
                                            }
                                        }
                                        Utility.WriteLine(String.Format("p={0} startTime={1} endTime={2} count={3} finish={4} total={5}",
                                            pageNo, time1, time2, records.Count, (tradesResult.Count + timeResult.Count), totalResult));
                                        // Another page is fetched only when this one was full and
                                        // fewer orders than total_results have been kept. Example:
                                        // a total of 45 gives pages of 20, 20 and 5, and the short
                                        // third page ends the window.
                                        if (records.Count >= pageSize && timeResult.Count < totalResult)
                                        {
                                            continue;
                                        }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                                {
                                    // refreshOk lives for the whole call, so a refresh is tried at
                                    // most once; on success the same page is requested again with
                                    // the renewed token, and any later token error ends the
                                    // download with its message.
                                    if (refreshOk == null)
                                    {
                                        refreshOk = DeWuUtil.RefreshTokenOk(nick, ref accessToken);
                                        if (refreshOk.HasValue && refreshOk.Value)
                                        {
                                            pageNo--;
                                            continue;
                                        }
                                        errorMsg = error.Message;
                                        break;
                                    }
                                }
                                errorMsg = error.Message;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                            errorMsg = "异常中断：" + ex.Message;
                            break;
                        }
                    }
                    else
                    {
                        errorMsg = "无法访问得物服务：" + Utility.ParseError(result.Status).Message;
                        break;
                    }
                }
                // A window is added only when it finished without error, so orders gathered in a
                // failing window are discarded. Each window is sorted on its own, by modify time
                // in increment mode and by create time otherwise.
                if (timeResult.Count > 0 && errorMsg == null)
                {
                    if (increment)
                    {
                        timeResult.Sort(modifiedCompare);
                    }
                    else
                    {
                        timeResult.Sort(createdCompare);
                    }
                    tradesResult.AddRange(timeResult);
                }
                // Progress is reported after every window, a failing one included, as the window
                // count and the 1-based window index.
                if (reportProgress != null)
                {
                    reportProgress(timeCount, timeIndex);
                }
                if (errorMsg != null)
                {
                    break;
                }
            }
            return tradesResult;
        }

        /// <summary>
        /// Linear scan, run once per parsed order, so its cost grows with the square of the order
        /// count.
        /// </summary>
        private static bool ExistsTid(List<Top.Api.Domain.Trade> tradesResult, long tid)
        {
            foreach (var t in tradesResult)
            {
                if (t.Tid.Equals(tid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the yyyy-MM-dd HH:mm:ss strings, which sort the same way as the times they
        /// hold; a missing value is replaced by the time ten years before now, so orders without a
        /// create time sort first.
        /// </summary>
        private static int createdCompare(Top.Api.Domain.Trade a, Top.Api.Domain.Trade b)
        {
            return (a.Created ?? DateTime.Now.AddYears(-10).ToString("yyyy-MM-dd HH:mm:ss"))
                .CompareTo(b.Created ?? DateTime.Now.AddYears(-10).ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Same ordering on the modify time, used in increment mode.
        /// </summary>
        private static int modifiedCompare(Top.Api.Domain.Trade a, Top.Api.Domain.Trade b)
        {
            return (a.Modified ?? DateTime.Now.AddYears(-10).ToString("yyyy-MM-dd HH:mm:ss"))
                .CompareTo(b.Modified ?? DateTime.Now.AddYears(-10).ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// 请求下载单笔得物订单
        /// 如果下载成功返回 true， 获取 Trade 值
        /// 失败则服务器没返回数据
        /// </summary>
        public static Trade RequestTrade(string nick, string accessToken, long orderId, out string errorMsg)
        {
            // Looks up one order by number through the increment endpoint with no time range and
            // parses only the first order returned; a reply without data or orders leaves the
            // result null with no message.
            errorMsg = null;
            Trade tradeResult = null;
            var paraRecords = new JsonObject();
            paraRecords.Put("order_no", orderId.ToString());
            var result = RequestApi("/dop/api/v1/order/brand_deliver/increment",
                paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data") && json.Contains("data"))
                        {
                            var data = json["data"] as JsonObject;
                            if (data.Contains("orders"))
                            {
                                var records = data["orders"] as JsonArray;
                                if (records.Count > 0)
                                {
                                    tradeResult = ParseTbTrade(nick, records.GetObject(0));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var refreshOk = DeWuUtil.RefreshTokenOk(nick, ref accessToken);
                            if (refreshOk == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!refreshOk.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                var retried = RequestTrade(null, accessToken, orderId, out errorMsg);
                                if (retried != null)
                                {
                                    // The retry ran with a null nick, which leaves SellerNick
                                    // null, so the trade and each of its orders get the
                                    // DW:-prefixed nick back here.
                                    retried.SellerNick = nick.StartsWith("DW:") ? nick : "DW:" + nick;
                                    foreach (var o in retried.Orders)
                                    {
                                        o.SellerNick = retried.SellerNick;
                                    }
                                }
                                return retried;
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
                errorMsg = "无法访问快手服务：" + Utility.ParseError(result.Status).Error;
            }
            return tradeResult;
        }

        /// <summary>
        /// Turns one order object into a Trade with exactly one Order whose Oid equals the Tid;
        /// amounts arrive in hundredths and are divided by 100. Any exception, such as int.Parse on
        /// a decimal amount or bool.Parse on an unexpected can_merge_delivery_flag, is logged and
        /// gives null, which drops the whole order.
        /// </summary>
        public static Top.Api.Domain.Trade ParseTbTrade(string nick, JsonObject json)
        {
            var rval = new Top.Api.Domain.Trade();
            rval.TradeFrom = "DW";
            //加入DW前缀用于区别淘宝平台店铺
            if (nick == null || nick.StartsWith("DW:"))
            {
                // A null nick stays null and a nick that already starts with DW: is kept; anything
                // else gets the prefix, so "shop" becomes "DW:shop".
                rval.SellerNick = nick;
            }
            else
            {
                rval.SellerNick = "DW:" + nick;
            }

            try
            {
                rval.Type = "fixed";
                rval.ShippingType = "express";
                rval.AlipayNo = GetStringValue(json["seller_bidding_no"]);
                rval.Tid = GetLongValue(json["order_no"]);
                var st = GetStringValue(json["order_status"]);
                rval.Status = ParseStatus(st);
                rval.Created = GetStringValue(json["create_time"]);
                rval.Modified = GetStringValue(json["modify_time"]);
                rval.PayTime = GetStringValue(json["pay_time"]);
                rval.EndTime = GetStringValue(json["close_time"]);
                if (json.Contains("buyer_address") && json["buyer_address"] != null)
                {
                    var addr = json["buyer_address"] as JsonObject;
                    rval.ReceiverState = GetStringValue(addr["province"]);
                    rval.ReceiverCity = GetStringValue(addr["city"]);
                    rval.ReceiverDistrict = GetStringValue(addr["district"]);
                    rval.ReceiverTown = GetStringValue(addr["street"]);
                    rval.ReceiverAddress = GetStringValue(addr["detail_address"]);
                    rval.ReceiverName = GetStringValue(addr["name"]);

                }

                // The mobile is always set to a fixed mask. Oaid keeps the delivery_address value,
                // which DecryptTradeDo later sends as cipher_text.
                rval.ReceiverMobile = "***********";
                rval.Oaid = GetStringValue(json["delivery_address"]);
                var mergeFlag = GetBooleanValue(json["can_merge_delivery_flag"]);
                // The merge identifier is stored in AreaId only when the order says it can be
                // merged.
                if (mergeFlag)
                {
                    rval.AreaId = GetStringValue(json["merge_delivery_identify"]);
                }
                rval.BuyerOpenUid = GetStringValue(json["buyer_only_address_id"]);
                if (string.IsNullOrEmpty(rval.BuyerNick))
                {
                    // BuyerNick is never set before this point, so it is always built from the
                    // receiver name and the first six characters of buyer_only_address_id, or the
                    // whole id when it is shorter.
                    rval.BuyerNick = rval.ReceiverName + "(" + (rval.BuyerOpenUid != null && rval.BuyerOpenUid.Length > 6 ? rval.BuyerOpenUid.Substring(0, 6) : rval.BuyerOpenUid) + ")";
                }
                // This fallback runs after BuyerNick was built, so BuyerNick uses the original,
                // possibly empty, name: with no name and buyer_only_address_id "abcdefgh",
                // BuyerNick is "(abcdef)", while ReceiverName becomes the placeholder holding the
                // first six characters of the id's MD5.
                if (string.IsNullOrEmpty(rval.ReceiverName))
                {
                    if (!string.IsNullOrEmpty(rval.BuyerOpenUid))
                    {
                        rval.ReceiverName = "无名(" + Utility.MD5Encode(rval.BuyerOpenUid, Encoding.UTF8).Substring(0, 6) + ")";
                    }
                    else
                    {
                        rval.ReceiverName = "无名(" + rval.Tid + ")";
                    }
                }
                rval.BuyerMessage = GetStringValue(json["lettering_content"]);
                rval.SellerMemo = GetStringValue(json["remark_content"]);
                // The platform tag is turned into the local flag by GetFlag.
                rval.SellerFlag = GetFlag(GetLongValue(json["tag"]));
                string expressType = null;
                string expressNo = null;
                string deliverTime = null;
                // Carrier, tracking number and delivery time come from express_to_platform;
                // without it they stay null, and the null carrier later maps to the 'other' name.
                if (json.Contains("express_to_platform") && json["express_to_platform"] != null)
                {
                    var express = json["express_to_platform"] as JsonObject;
                    expressType = GetStringValue(express["carrier"]);
                    expressNo = GetStringValue(express["express_no"]);
                    deliverTime = null;
                    if (express.Contains("delivery_time"))
                    {
                        deliverTime = GetStringValue(express["delivery_time"]);
                    }
                }
                rval.ConsignTime = deliverTime;

                rval.Orders = new List<Order>();
                var sub = new Order();
                sub.Tid = rval.Tid;
                sub.Oid = rval.Tid;
                sub.SellerNick = rval.SellerNick;
                sub.OrderFrom = rval.TradeFrom;
                JsonObject subJson = json;
                sub.NumIid = GetLongValue(subJson["spu_id"]);
                sub.SkuId = GetStringValue(subJson["sku_id"]);
                // A SKU id of "0" is treated as no SKU.
                if ("0".Equals(sub.SkuId))
                {
                    sub.SkuId = null;
                }
                sub.Title = GetStringValue(subJson["title"]);
                sub.Num = GetLongValue(subJson["qty"]);
                // The price goes through float and the subtotal through double: sku_price 12990
                // with qty 2 gives Price "129.9" and a subtotal of 259.8.
                sub.Price = ((float)(GetIntValue(subJson["sku_price"])) / 100).ToString();
                double subTotal = double.Parse(sub.Price) * sub.Num;
                sub.TotalFee = subTotal.ToString();
                sub.PicPath = GetStringValue(subJson["logo_url"]);
                sub.OuterIid = GetStringValue(subJson["article_number"]);
                if (string.IsNullOrEmpty(sub.OuterIid))
                {
                    sub.OuterIid = null;
                }
                sub.OuterSkuId = GetStringValue(subJson["merchant_sku_code"]);
                if (string.IsNullOrEmpty(sub.OuterSkuId))
                {
                    sub.OuterSkuId = null;
                }
                // OuterSkuId falls back to the article number when merchant_sku_code is empty.
                if (sub.OuterSkuId == null)
                {
                    sub.OuterSkuId = sub.OuterIid;
                }
                var props = GetStringValue(subJson["properties"]);
                if (!string.IsNullOrEmpty(props))
                {
                    sub.SkuPropertiesName = string.Format("规格:{0}", props);
                }

                sub.Status = rval.Status;
                sub.LogisticsCompany = GetLogisticsName(expressType);
                sub.InvoiceNo = expressNo;
                rval.Orders.Add(sub);

                //主单号标注子单一样的信息
                rval.NumIid = sub.NumIid;
                rval.Price = sub.Price;
                rval.Title = sub.Title;
                rval.PicPath = sub.PicPath;
                rval.Num = sub.Num;
              

                double postFee = 0;
                if (json.Contains("trade_freight_info") && json["trade_freight_info"] != null)
                {
                    var promInfo = json["trade_freight_info"] as JsonObject;
                    postFee = (GetIntValue(promInfo["freight"]) / 100d);
                }
                rval.PostFee = postFee.ToString();
                double payment = (GetIntValue(json["pay_amount"]) / 100d);
                rval.Payment = payment.ToString();
                // DiscountFee adds up the seller and platform subsidies of every discount row.
                double discountFee = 0;
                if (json.Contains("order_discount_details") && json["order_discount_details"] != null)
                {
                    var details = json["order_discount_details"] as JsonArray;
                    for (int i = 0; i < details.Count; i++)
                    {
                        var row = details.GetObject(i);
                        double fee1 = (GetIntValue(row["subsidy_amount_seller"]) / 100d);
                        discountFee += fee1;
                        double fee2 = (GetIntValue(row["subsidy_amount_platform"]) / 100d);
                        discountFee += fee2;
                    }
                }
                rval.DiscountFee = discountFee.ToString();

                // TotalFee comes from amount; the line's Payment is amount minus discounts, and
                // its DiscountFee is the subtotal minus that payment. Example: amount 25980 with
                // subsidies 1000 and 500 gives TotalFee 259.8, DiscountFee 15 and line Payment
                // 244.8; with the 259.8 subtotal above, the line DiscountFee is 15 up to double
                // rounding.
                double payPost = (GetIntValue(json["amount"]) / 100d);
                rval.TotalFee = payPost.ToString();

                var itemPrice2 = (payPost - discountFee);
                sub.Payment = itemPrice2.ToString();
                sub.DiscountFee = (subTotal - itemPrice2).ToString();

                string riskControl = GetStringValue(json["risk_status"]);
                // TradeAttr is a small JSON text: risk status 1 adds risk_control_status, and a
                // non-empty delivery_limit_time adds last_ship_time, merged through
                // TopUtil.SetTradeAttrValue when the attribute already exists.
                if ("1".Equals(riskControl))
                {
                    rval.TradeAttr = "{\"risk_control_status\":\"1\"}";
                }

                if (json.Contains("delivery_limit_time"))
                {
                    string limitTime = GetStringValue(json["delivery_limit_time"]);
                    if (!string.IsNullOrEmpty(limitTime))
                    {
                        if (rval.TradeAttr != null)
                        {
                            rval.TradeAttr = TopUtil.SetTradeAttrValue(rval.TradeAttr, "last_ship_time", limitTime).ToString();
                        }
                        else
                        {
                            rval.TradeAttr = "{\"last_ship_time\":\"" + limitTime + "\"}";
                        }
                    }
                }

                return rval;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 转换订单状态
        /// </summary>
        private static string ParseStatus(string status)
        {
            // Maps platform order status codes to the status names of the Top.Api.Domain trade
            // model; an unlisted code is returned unchanged, and null gives null.
            string state = null;
            switch (status)
            {
                case "1000":
                case "1100":
                    state = "WAIT_BUYER_PAY";
                    break;
                case "2000": //待发货订单
                case "2007":
                case "2010":
                case "2015":
                    state = "WAIT_SELLER_SEND_GOODS";
                    break;
                case "3000": //已发货
                case "3035":
                case "3040":
                    state = "WAIT_BUYER_CONFIRM_GOODS";
                    break;
                case "7000": //取消订单
                    state = "TRADE_CLOSED_BY_TAOBAO";
                    break;
                case "8010":  //删除成功
                    state = "TRADE_CLOSED";
                    break;
                case "4000":
                    state = "TRADE_FINISHED";
                    break;
                default:
                    state = status;
                    break;
            }
            return state;
        }


        /// <summary>
        /// Platform tag to local flag: 1, 3, 4, 5 and 6 become 1 to 5; any other value, 2 included,
        /// becomes 0. ParseFlag is the reverse mapping.
        /// </summary>
        public static int GetFlag(long flag)
        {
            switch (flag)
            {
                case 1:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 3;
                case 5:
                    return 4;
                case 6:
                    return 5;
            }
            return 0;
        }


        /// <summary>
        /// 发送订单备注
        /// </summary>
        internal static string PostOrderRemark(string nick, string accessToken, string orderId, string remark)
        {
            // Returns null on success and the error text otherwise; the other write calls below
            // keep the same contract.
            string errorMsg = null;
            var paraRecords = new JsonObject();
            paraRecords.Put("order_no", orderId);
            paraRecords.Put("remark", remark);
            var result = RequestApi("/dop/api/v1/order/add_remark",
                paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        return null;
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return PostOrderRemark(null, accessToken, orderId, remark);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return errorMsg;
        }

        /// <summary>
        /// 发送订单标签
        /// </summary>
        internal static string PostOrderTag(string nick, string accessToken, string orderId, int flag)
        {
            string errorMsg = null;
            var paraRecords = new JsonObject();
            paraRecords.Put("order_no", orderId);
            // The local flag is converted with ParseFlag before it is sent.
            int tag = ParseFlag(flag);
            paraRecords.Put("tag", tag);
            var result = RequestApi("/dop/api/v1/order/operate_tag",
                paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        return null;
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return PostOrderTag(null, accessToken, orderId, flag);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return errorMsg;
        }

        /// <summary>
        /// Local flag to platform tag: 1 to 5 become 1, 3, 4, 5 and 6; anything else, 0 included,
        /// becomes 2. Round trip: flag 0 sends tag 2, which GetFlag reads back as 0, and flag 3
        /// sends 4, which reads back as 3.
        /// </summary>
        public static int ParseFlag(long flag)
        {
            switch (flag)
            {
                case 1:
                    return 1;
                case 2:
                    return 3;
                case 3: 
                    return 4;
                case 4:
                    return 5;
                case 5:
                    return 6;
            }
            return 2;
        }



        /// <summary>
        /// 请求得物订单发货
        /// </summary>
        internal static string PostOrderDeliver(string nick, string accessToken, string orderId, string companyCode, string expressNo)
        {
            string errorMsg = null;
            var paraRecords = new JsonObject();
            paraRecords.Put("order_no", orderId);
            // An unmapped company code is sent as "OTHER".
            string expressType = DeWuUtil.GetLogisticsDwCode(companyCode);
            paraRecords.Put("express_type", expressType);
            paraRecords.Put("express_no", expressNo);
            var result = RequestApi("/dop/api/v1/order/brand_deliver/delivery",
                paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        // Only after the platform accepts the shipment is
                        // TBTradeManager.SaveStatus given WAIT_BUYER_CONFIRM_GOODS for the order;
                        // orderId must be numeric for long.Parse, and a parse failure lands in the
                        // catch as a server response error.
                        TBTradeManager.SaveStatus(long.Parse(orderId), "WAIT_BUYER_CONFIRM_GOODS");
                        return null;
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return PostOrderDeliver(null, accessToken, orderId, companyCode, expressNo);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return errorMsg;
        }

        /// <summary>
        /// 得物多单发货
        /// </summary>
        internal static string PostOrderMergeDeliver(string nick, string accessToken, string orderIds, string companyCode, string expressNo)
        {
            string errorMsg = null;
            var paraRecords = new JsonObject();
            var ids = new JsonArray();
            // orderIds is comma-separated and empty pieces are skipped, e.g. "1001,,1002," sends
            // 1001 and 1002. This parsing sits outside the try, so a non-numeric id throws
            // FormatException to the caller and a null orderIds throws on Split.
            var orders = orderIds.Split(new char[] { ',' });
            foreach (var o in orders)
            {
                if (o.Length > 0)
                {
                    ids.Add(long.Parse(o));
                }
            }
            paraRecords.Put("order_no_list", ids);
            string expressType = DeWuUtil.GetLogisticsDwCode(companyCode);
            paraRecords.Put("express_type", expressType);
            paraRecords.Put("express_no", expressNo);
            var result = RequestApi("/dop/api/v1/order/brand_deliver/merge_delivery",
                paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        // Every listed order is marked as shipped only after the merged request
                        // succeeds.
                        foreach (var o in orders)
                        {
                            if (o.Length > 0)
                            {
                                TBTradeManager.SaveStatus(long.Parse(o), "WAIT_BUYER_CONFIRM_GOODS");
                            }
                        }
                        return null;
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return PostOrderMergeDeliver(null, accessToken, orderIds, companyCode, expressNo);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return errorMsg;
        }


        /// <summary>
        /// 解密Trade收货地址
        /// </summary>
        internal static string DecryptTradeDo(string nick, string accessToken, ref Trade trade)
        {
            // Decrypts the delivery_address ciphertext kept in Oaid and, on success, overwrites
            // ReceiverAddress with the plain text, changing the trade in place. Returns null on
            // success and also when the reply has no data member.
            string errMsg = null;

            JsonObject paraRecords = new JsonObject();
            paraRecords.Put("biz_no", trade.Tid.ToString());
            paraRecords.Put("biz_type", 4);
            paraRecords.Put("cipher_text", trade.Oaid);

            var result = RequestApi("/dop/api/v1/common/decrypt", paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            string val = (string)json["data"];
                            // A missing or empty decrypted value is reported as not decryptable;
                            // otherwise it becomes the receiver address. A data value that is not
                            // a string throws and is reported as a server response error.
                            if (string.IsNullOrEmpty(val))
                            {
                                errMsg = "该订单无法解密";
                            }
                            else
                            {
                                trade.ReceiverAddress = val;
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return DecryptTradeDo(null, accessToken, ref trade);
                            }
                        }
                        errMsg = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errMsg = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return errMsg;
        }


        /// <summary>
        /// 创建得物物流单
        /// </summary>
        public static JsonObject WaybillCreate(string nick, string accessToken,
            JsonObject requestData, JsonObject extend, out string errorMsg)
        {
            // requestData is sent as built by the caller and gains the signing fields; the retry
            // passes the same object back. Returns the data object, or null with errorMsg set,
            // including the carrier-not-usable message when data is not an object.
            errorMsg = null;
            var result = RequestApi("/dop/api/v1/order/brand_deliver/logistic_no",
                requestData, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            var data = json["data"] as JsonObject;
                            if (data != null)
                            {
                                return data;
                            }
                            errorMsg = "指定物流不能使用得物单号";
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return WaybillCreate(null, accessToken, requestData, extend, out errorMsg);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return null;
        }

        /// <summary>
        /// 获取得物物流单打印数据
        /// </summary>
        public static JsonObject WaybillQueryPrintInfo(string nick, string accessToken, string order_no, string after_sale_no, out string errorMsg)
        {
            errorMsg = null;
            var requestData = new JsonObject();
            // order_no takes precedence; after_sale_no is sent only when order_no is null, and
            // with neither the call ends before any request.
            if (order_no != null)
            {
                requestData.Put("order_no", order_no);
            }
            else if (after_sale_no != null)
            {
                requestData.Put("after_sale_no", after_sale_no);
            }
            else
            {
                errorMsg = "订单号和售后单号必填一个";
                return null;
            }
            var result = RequestApi("/dop/api/v2/order/brand_deliver/express_sheet", requestData, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            // data must be a non-empty array, and only its first element is
                            // returned.
                            var data = json["data"] as JsonArray;
                            if (data != null && data.Count > 0)
                            {
                                return data.GetObject(0);
                            }
                            errorMsg = "获取面单打印数据失败";
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return WaybillQueryPrintInfo(null, accessToken, order_no, after_sale_no, out errorMsg);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return null;
        }


        /// <summary>
        /// 取消得物物流单
        /// </summary>
        internal static string WaybillCancel(string nick, string accessToken, string order_no, string logistic_no)
        {
            string errorMsg = null;
            var paraRecords = new JsonObject();
            // order_no is sent only when it holds a single number; a comma-separated list from a
            // merged shipment is left out, and logistic_no is sent alone.
            if (order_no != null && !order_no.Contains(","))
            {
                paraRecords.Put("order_no", order_no);
            }
            paraRecords.Put("logistic_no", logistic_no);
            var result = RequestApi("/dop/api/v1/order/brand_deliver/cancel_logistic_no",
                paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error != null)
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return WaybillCancel(null, accessToken, order_no, logistic_no);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return errorMsg;
        }

        /// <summary>
        /// 获取得物物流电子面单是否开通
        /// return true表示已开通
        /// </summary>
        internal static bool? RequestWaybillSubscribe(string nick, string accessToken, string wpCode, out string errorMsg)
        {
            // Tri-state: true when the carrier list in the reply is non-empty, false when there is
            // no error but the list is missing or empty, and null when the call fails, with
            // errorMsg set.
            bool? rval = null;
            errorMsg = null;
            var paraRecords = new JsonObject();
            var list = new JsonArray();
            list.Add(wpCode);
            paraRecords.Put("carrier_list", list);
            var result = RequestApi("/dop/api/v1/order/brand_deliver/query_electronic_sheet_carriers",
                paraRecords, accessToken);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    //解码列表
                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            var data = json["data"] as JsonObject;
                            if (data.Contains("carrier_info_list"))
                            {
                                var info = data["carrier_info_list"] as JsonArray;
                                return info.Count > 0;
                            }

                        }
                        return false;
                    }
                    else
                    {
                        if (error.Message.Contains("token信息无效") || error.Error.Equals("5044"))
                        {
                            var ok = RefreshTokenOk(nick, ref accessToken);
                            if (ok == null)
                            {
                                error.Message = "授权已过期，续期失败";
                            }
                            else if (!ok.Value)
                            {
                                error.Message = nick + " 授权已过期，请重新授权";
                            }
                            else
                            {
                                return RequestWaybillSubscribe(null, accessToken, wpCode, out errorMsg);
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
                errorMsg = "无法访问得物接口服务：" + Utility.ParseError(result.Status).Error;
            }
            return rval;
        }


        #region Tools

        /// <summary>
        /// Null or blank gives 0; otherwise int.Parse of the ToString text, which throws on
        /// decimals or non-numbers such as "12.5".
        /// </summary>
        public static int GetIntValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return int.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Same as GetIntValue for long; a value beyond the long range throws OverflowException.
        /// </summary>
        public static long GetLongValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return long.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Null or blank gives false; bool.Parse accepts only true or false in any letter case, so
        /// 1 or "yes" throws.
        /// </summary>
        public static bool GetBooleanValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return bool.Parse(val.ToString());
            }
            return false;
        }

        /// <summary>
        /// Null and the empty string give null; whitespace-only text is kept as is.
        /// </summary>
        public static string GetStringValue(object val)
        {
            if (val != null)
            {
                var rval = val.ToString();
                if (rval.Length > 0)
                {
                    return rval;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a millisecond timestamp: appending "0000" multiplies it by 10,000 to get
        /// 100-nanosecond ticks, so 1500 becomes 15000000 ticks, 1.5 seconds, added to the 1970
        /// epoch converted to local time.
        /// </summary>
        public static DateTime ParseDateTime(long timeStamp)
        {
            //js new Date().getTime() 计算1970直到今天的累计时间，都是按东几区时间算，然后用此时间减去当前时区时间得出相差时间，
            //，如果计算机是东二时区，怎会得和东八的时间相同，我们知道，八减二等于六，差六个小时，用这个时间戳再加上相差的时间就得出了正确的毫秒数
            var startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
            long timeStamp2 = long.Parse(timeStamp + "0000");
            TimeSpan toNow = new TimeSpan(timeStamp2);
            return startTime.Add(toNow);
        }
        #endregion


        /// <summary>
        /// 应用授权凭证
        /// </summary>
        public class DWToken
        {
            /// <summary>
            /// Sent as access_token by RequestApi and stored as the record's SessionKey after a
            /// refresh.
            /// </summary>
            public string access_token;
            /// <summary>
            /// Lifetime in seconds, one day unless the reply carries access_token_expires_in;
            /// RefreshTokenOk adds it to the system time.
            /// </summary>
            public int expires_in = (int)60 * 60 * 24;
            public string refresh_token;
            /// <summary>
            /// Used when the reply has no refresh_token_expires_in.
            /// </summary>
            public int refresh_expires_in = (int)60 * 60 * 24 * 180; // 15552000;
            /// <summary>
            /// Filled from merchant_id by RequestShopInfo; stays 0 when that call fails.
            /// </summary>
            public long shop_id;
            /// <summary>
            /// Holds the open_id from the reply.
            /// </summary>
            public string shop_name;


            /// <summary>
            /// Reads each field only when present, so missing expiry fields keep their defaults.
            /// When open_id is present it also makes a network call through RequestShopInfo to set
            /// shop_id, ignoring that call's result. A null json throws.
            /// </summary>
            public static DWToken Parse(JsonObject json)
            {
                DWToken tokent = new DWToken();
                if (json.Contains("access_token"))
                {
                    tokent.access_token = json["access_token"].ToString();
                }
                if (json.Contains("access_token_expires_in"))
                {
                    tokent.expires_in = int.Parse(json["access_token_expires_in"].ToString());
                }
                if (json.Contains("refresh_token"))
                {
                    tokent.refresh_token = json["refresh_token"].ToString();
                }
                if (json.Contains("refresh_token_expires_in"))
                {
                    tokent.refresh_expires_in = int.Parse(json["refresh_token_expires_in"].ToString());
                }
                if (json.Contains("open_id"))
                {
                    tokent.shop_name = json["open_id"].ToString();
                }
                if (!string.IsNullOrEmpty(tokent.shop_name))
                {
                    DeWuUtil.RequestShopInfo(tokent.access_token, ref tokent);
                }
                return tokent;
            }

            /// <summary>
            /// Parses the full reply and reads the token from data. With no token or an empty
            /// access_token, errorMsg is set from the envelope or to the missing-result text with
            /// the raw body, and the token object can still be returned. A data member that is not
            /// an object makes Parse throw, which is caught and reported.
            /// </summary>
            public static DWToken Parse(String text, out string errorMsg)
            {
                errorMsg = null;
                DWToken token = null;
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(text)));
                    if (json.Contains("data"))
                    {
                        token = DWToken.Parse(json["data"] as JsonObject);
                    }
                    if (token == null || string.IsNullOrEmpty(token.access_token))
                    {
                        var error = DeWuUtil.ParseError(json);
                        if (error != null)
                        {
                            errorMsg = "授权失败：" + error.Message;
                        }
                        else
                        {
                            errorMsg = "授权失败，缺少返回结果：" + text;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "授权失败：" + ex.Message;
                }
                return token;
            }
        }

        /// <summary>
        /// Called by RequestTrades once per time window with the window count and the 1-based
        /// window index.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);
    }
}
