/*
 * Wraps the shop platform's open API for this order-management client. It covers OAuth tokens,
 * order and refund download, shipping, seller notes, receiver-data decryption, audit logging and
 * electronic waybills. Most calls build a NameValueCollection with appkey, method, timestamp,
 * version, access_token and a JSON param, optionally sign it with BuildSign, and send it through
 * RequestApi to API_URL or a configured proxy. Responses are parsed with Jayrock JSON and checked
 * by ParseError(JsonObject); token error codes 22, 24, 25 and 28 trigger RefreshToken, whose new
 * tokens are written into the cached TaobaoStatus and pushed to the server by UpdateKSSessionKey
 * before the call is repeated. Orders become Trade/Order objects through ParseTbTrade or
 * ParseTbTradeV2, and their encrypted receiver fields must pass DecryptMaskTrades before
 * DecryptTrades.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using Jayrock.Json;
using System.IO;
using System.Net;

using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Almost every member is static; only the nested KSLogTask, KsBranchAccount and KsTemplate
    /// types hold instance data. All callers therefore share one logisticsMap, one API_URL and the
    /// secrets set in the static constructor. Most methods report failure through an out errorMsg
    /// or a returned message string, where null means success, and catch parse exceptions
    /// themselves instead of letting them reach the caller.
    /// </summary>
    internal class KuaiShouUtil
    {
        /// <summary>
        /// 调用者ID
        /// </summary>
        public const string CLIENT_ID = "YOUR_CLIENT_ID";
        /// <summary>
        /// 回调地址,回调Code,需调用此地址
        /// </summary>
        public const string REDIRECT_URI = "https://www.erp-service.example/weidian/default.aspx";

        /// <summary>
        /// 密钥, 开发者专属
        /// </summary>
        public static string CLIENT_SECRET;
        /// <summary>
        /// Signing key that BuildSign appends as signSecret at the end of the string it hashes. It
        /// is never added to the request parameters themselves, so it only ever reaches the
        /// platform inside the MD5 digest.
        /// </summary>
        public static string SIGN_SECRET;

        /// <summary>
        /// Base address for every RequestApi call. The static constructor may replace it with the
        /// KuaiShouApiProxyUrl setting. RequestApi compares it with the default host to decide
        /// whether to add the ksapi-method header, and checks for a trailing .aspx to decide where
        /// POST requests go.
        /// </summary>
        public static string API_URL = "https://openapi.kwaixiaodian.com";

        /// <summary>
        /// Runs once, before the class is first used. Static field initialisers, including the
        /// logisticsMap dictionary declared further down, execute before this body, so the map
        /// already exists when it is filled here. The proxy lookup comes last, so a configured
        /// proxy overrides the default API_URL assigned above it.
        /// </summary>
        static KuaiShouUtil()
        {
            // The client secret comes from the project resources rather than a literal;
            // RequestToken and RefreshToken send it as app_secret in their unsigned POSTs.
            CLIENT_SECRET = Properties.Resources.KUAISHOU_CLIENT_SECRET;
            SIGN_SECRET = "YOUR_SIGN_SECRET";

            API_URL = "https://openapi.kwaixiaodian.com";

            // Keys are the platform's numeric expressCode values and values are this program's
            // courier codes. Several codes appear under more than one id (XB,
            // DISTRIBUTOR_12017865, DISTRIBUTOR_12018382). GetLogisticsCode is therefore exact for
            // each id, while GetLogisticsId can return only one of the ids that share a code.
            logisticsMap[1] = "HTKY";  // 汇通快运
            logisticsMap[2] = "EMS";  // 中国 EMS
            logisticsMap[3] = "STO";  // 申通
            logisticsMap[4] = "SF";  // 顺丰
            logisticsMap[5] = "TTKDEX";  // 天天
            logisticsMap[6] = "YTO";  // 圆通
            logisticsMap[7] = "DISTRIBUTOR_13421750";  // 中彩快递
            logisticsMap[8] = "POSTB";  // 邮政小包
            logisticsMap[9] = "ZTO";  // 中通
            logisticsMap[10] = "ZJS";  // 宅急送
            logisticsMap[11] = "YUNDA";  // 韵达
            logisticsMap[12] = "DISTRIBUTOR_13422944";  // 京华速递
            logisticsMap[14] = "JDKD";  // 京东快递
            logisticsMap[15] = "UC";  // 优速
            logisticsMap[16] = "QFKD";  // 全峰
            logisticsMap[19] = "FAST";  // 快捷
            logisticsMap[20] = "DHL";  // DHL
            logisticsMap[23] = "GTO";  // 国通
            logisticsMap[24] = "JIAJI";  // 佳吉
            logisticsMap[25] = "DISTRIBUTOR_13211725";  // 快达物流
            logisticsMap[28] = "UAPEX";  // 全一
            logisticsMap[29] = "BJRFD-001";  // 如风达
            logisticsMap[31] = "SURE";  // 速尔
            logisticsMap[32] = "SHENGHUI";  // 盛辉
            logisticsMap[33] = "DISTRIBUTOR_11915512";  // 森鸿物流
            logisticsMap[34] = "XB";  // 新邦物流
            logisticsMap[35] = "CRE";  // 中铁物流
            logisticsMap[36] = "XFWL";  // 信丰物流
            logisticsMap[37] = "DISTRIBUTOR_12018382";  // 奇马特物流
            logisticsMap[39] = "QRT";  // 启润物流
            logisticsMap[40] = "DISTRIBUTOR_12017865";  // 宝捷物流
            logisticsMap[41] = "MYAAE";  // 跨越
            logisticsMap[43] = "DISTRIBUTOR_12017865";  // 安能快递
            logisticsMap[44] = "DISTRIBUTOR_13211787";  // 恒路物流
            logisticsMap[45] = "DISTRIBUTOR_13365751";  // 联合运通
            logisticsMap[47] = "XLOBO";  // 先锋物流
            logisticsMap[48] = "BESTQJT";  // 百世汇通
            logisticsMap[49] = "BANMAWLW";  // 邦马物流
            logisticsMap[51] = "DISTRIBUTOR_13469985";  // 赛澳递
            logisticsMap[53] = "DBKD";  // 德邦物流
            logisticsMap[54] = "DISTRIBUTOR_13425432";  // 众通物流
            logisticsMap[57] = "DISTRIBUTOR_13460212";  // 一统飞鸿
            logisticsMap[62] = "FYKD";  // 飞豹快递
            logisticsMap[66] = "YCT";  // 一邮通
            logisticsMap[71] = "DISTRIBUTOR_13323734";  // 丰程物流
            logisticsMap[72] = "DISTRIBUTOR_13468074";  // 亚风
            logisticsMap[73] = "JIAYI";  // 佳怡
            logisticsMap[74] = "DISTRIBUTOR_13462882";  // 极地物流
            logisticsMap[77] = "FEDEX";  // 联邦
            logisticsMap[78] = "LTS";  // 联昊通
            logisticsMap[79] = "DISTRIBUTOR_13204867";  // 快捷达物流
            logisticsMap[80] = "DISTRIBUTOR_1344734";  // 三态物流
            logisticsMap[81] = "SNWL";  // 苏宁物流
            logisticsMap[86] = "XB";  // 新邦
            logisticsMap[88] = "HOAU";  // 豪安物流
            logisticsMap[90] = "UPS";  // UPS
            logisticsMap[94] = "DISTRIBUTOR_12018382";  // 中通快运
            logisticsMap[95] = "DISTRIBUTOR_1683401";  // 通和万家美程
            logisticsMap[97] = "DISTRIBUTOR_1710055";  // 德邦大件物流
            logisticsMap[100] = "2744832184_543";  // 中天万运
            logisticsMap[102] = "DISTRIBUTOR_1324798";  // 通和天下
            logisticsMap[109] = "JTSD";  // 极兔速递
            logisticsMap[112] = "ZYKD";  // 众邑快递
            logisticsMap[113] = "DISTRIBUTOR_13503931";  // 知为物流
            logisticsMap[127] = "FWSY";  // 丰网速运
            logisticsMap[129] = "DISTRIBUTOR_30752655";  // 闪运物流
            logisticsMap[139] = "EYB";  // 壹米滴答
            logisticsMap[162] = "DISTRIBUTOR_31595153";  // 闪电快递

            // 9999 is the catch-all entry. GetLogisticsId returns it whenever no code matches, and
            // GetLogisticsCode yields the same OTHER code for unknown ids without needing this
            // row.
            logisticsMap[9999] = "OTHER";  // 其他

            // A non-empty KuaiShouApiProxyUrl setting reroutes all traffic built by RequestApi.
            // With a proxy in place, RequestApi also sends the dotted method name in a
            // ksapi-method header, because an .aspx proxy receives every POST at its own single
            // address.
            string proxyUrl = AppCache.GetSystemSettingValue("KuaiShouApiProxyUrl", null);
            if (!string.IsNullOrEmpty(proxyUrl))
            {
                API_URL = proxyUrl;
            }
        }

        /// <summary>
        /// OAuth authorisation link for the seller to open. The platform then returns a code to
        /// REDIRECT_URI, which RequestToken exchanges for tokens. The scope list fixes what the
        /// resulting token may access: logistics, orders, refunds and user data. The app id and
        /// redirect address are inserted by string.Format without URL encoding.
        /// </summary>
        public static string AuthorizationUrl
        {
            get
            {
                //授权地址
                return string.Format("https://open.kwaixiaodian.com/oauth/authorize?appId={0}&redirect_uri={1}&scope=merchant_logistics,merchant_order,merchant_refund,merchant_user,user_info&response_type=code&state=auth", CLIENT_ID, REDIRECT_URI);
            }
        }

        /// <summary>
        /// Filled only by the static constructor and only read afterwards. Lookup from id to code
        /// is a hash lookup; lookup from code to id is a linear scan over the keys.
        /// </summary>
        static Dictionary<long, string> logisticsMap = new Dictionary<long, string>();

        /// <summary>
        /// Returns the mapped courier code, or OTHER for ids with no entry. For example, id 4 gives
        /// SF, while id 13, which has no row, gives OTHER.
        /// </summary>
        public static string GetLogisticsCode(long id)
        {
            if (logisticsMap.ContainsKey(id))
                return logisticsMap[id];
            return "OTHER";
        }

        /// <summary>
        /// Resolves a display name by passing the mapped code to AppCache.GetLogisticsCompanyName.
        /// Unmapped ids skip that lookup and return the fixed fallback name directly.
        /// </summary>
        public static string GetLogisticsName(long id)
        {
            if (logisticsMap.ContainsKey(id))
                return AppCache.GetLogisticsCompanyName(logisticsMap[id], false);
            return "其他";
        }

        /// <summary>
        /// Reverse lookup used by the deliver and logistics calls to turn a local courier code into
        /// the platform expressCode. LB and HTKY are first rewritten to JTSD, so HTKY yields 109
        /// even though id 1 maps to HTKY. The scan returns the first id the dictionary enumerates
        /// with an equal code. It returns 9999 when nothing matches, which includes null input
        /// because Equals(null) is false.
        /// </summary>
        public static long GetLogisticsId(string code)
        {
            if ("LB".Equals(code) || "HTKY".Equals(code))
            {
                code = "JTSD";
            }
            foreach (long id in logisticsMap.Keys)
            {
                if (logisticsMap[id].Equals(code))
                    return id;
            }
            return 9999;
        }

        /// <summary>
        /// Decides from the KSDecryptForCp setting whether receiver data may be decrypted for a
        /// courier code. An empty setting means yes and NO means never. A value of exclude:LIST
        /// allows every code except those found in LIST, and any other value is itself the list of
        /// allowed codes. Whether a code is in a list is decided by Utility.ExistsString.
        /// </summary>
        internal static bool AllowDecryptForCp(string code)
        {
            string decrypCps = AppCache.GetSystemSettingValue("KSDecryptForCp", string.Empty);
            if (string.IsNullOrEmpty(decrypCps))
            {
                //没有设置,默认解密
                return true;
            }
            else if ("NO".Equals(decrypCps))
            {
                //己屏蔽解密
                return false;
            }
            else if (decrypCps.StartsWith("exclude:"))
            {
                //指定快递公司不解密
                decrypCps = decrypCps.Substring(8);
                // Substring(8) removed exactly the eight characters of the exclude: prefix. For
                // exclude:SF,YTO the search therefore runs on SF,YTO, and the result is inverted
                // so that listed codes are refused.
                return !Utility.ExistsString(decrypCps, code);
            }
            else
            {
                //指定快递公司解密
                return Utility.ExistsString(decrypCps, code);
            }
        }

        /// <summary>
        /// Produces the full GET URL. It signs paras in place when no sign entry exists yet, then
        /// URL-encodes every key with a non-null value into a query string. Because the collection
        /// itself is changed, a caller that reuses it finds signMethod and sign already present,
        /// and they are not added a second time.
        /// </summary>
        private static string BuildApiUrl(string url, NameValueCollection paras)
        {
            StringBuilder sb = new StringBuilder();
            // Methods that sign before calling RequestApi already hold a sign entry, so this block
            // runs only for GET requests that arrive unsigned.
            if (paras["sign"] == null)
            {
                // signMethod is added before BuildSign runs, so it becomes part of the signed
                // string. The sign entry itself does not exist yet at that moment and is therefore
                // never covered by its own hash.
                paras.Add("signMethod", "MD5");
                paras.Add("sign",BuildSign(paras));
            }
            foreach (string key in paras.Keys)
            {
                if (paras[key] != null)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("&");
                    }
                    // Each key and value is encoded separately with HttpUtility.UrlEncode, so the
                    // JSON inside param survives the query string. A NameValueCollection key that
                    // was added twice would come back here as one comma-joined value.
                    sb.Append(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(paras[key].ToString()));
                }
            }

            // The query string is appended after a single question mark; the base URL passed in is
            // expected to carry no query of its own.
            return url + "?" + sb.ToString();
        }

        /// <summary>
        /// 签名生成规则可参考 https://open.kwaixiaodian.com/zone/suppliers/developDoc?docKey=678&docVersion=207
        /// </summary>
        /// <param name="strParams"></param>
        /// <returns></returns>
        private static string BuildSign(NameValueCollection strParams)
        {
            // 第一步：对参数按照key=value的格式，并按照参数名ASCII字典序排序如下
            SortedList<string, string> sortParams = new SortedList<string, string>();
            // Copies every entry into a SortedList ordered by the default string comparer, which
            // fixes the order of the signed pairs. Later assignments overwrite earlier ones, so
            // each key appears once.
            foreach (string key in strParams.Keys)
            {
                sortParams[key] = strParams[key];
            }

            StringBuilder sb =new StringBuilder();
            foreach (KeyValuePair<string, string> item in sortParams)
            {
                string sortKey = item.Key;
                string sortVal = item.Value;

                // Pairs whose key or value is null or empty are left out completely, both name and
                // equals sign. For example, appkey=a, method=m and an empty param give
                // appkey=a&method=m before the secret is appended.
                if (!string.IsNullOrEmpty(sortKey) && !string.IsNullOrEmpty(sortVal))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("&");
                    }
                    sb.Append(sortKey).Append("=").Append(sortVal);
                }
            }

            //  第二步：把SIGN_SECRET拼接到签名字符串后
            sb.Append("&signSecret=").Append(SIGN_SECRET);

            // 第三步：将签名字符串进行MD5运算得到，再转换为16进制字符串，均为字母小写
            var md5 = System.Security.Cryptography.MD5.Create();
            // The whole string, secret included, is hashed as UTF-8, so any non-ASCII text inside
            // param changes the digest byte for byte.
            var data = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
            var sBuilder = new StringBuilder();
            for (var i = 0; i < data.Length; i++)
            {
                // The x2 format writes each of the 16 hash bytes as two lowercase hex digits,
                // giving a 32-character signature; a byte 0x0A becomes 0a, not a.
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        /// <summary>
        /// Convenience overload that adds no extra headers.
        /// </summary>
        private static ResponseResult RequestApi(bool useGET, NameValueCollection paras, string method)
        {
            return RequestApi(useGET, paras, method,null);
        }

        /// <summary>
        /// Central transport for most API calls. A GET signs and encodes paras into the URL through
        /// BuildApiUrl. A POST sends paras exactly as given, so POST callers must add signMethod
        /// and sign themselves; the OAuth calls post unsigned with app_secret instead. The returned
        /// ResponseResult carries the raw text and the HTTP status, and nothing is parsed here.
        /// </summary>
        private static ResponseResult RequestApi(bool useGET, NameValueCollection paras, string method, Dictionary<string,string> extendHeads)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            // Caller headers are applied before the proxy header, so a caller-supplied
            // ksapi-method value would be overwritten below.
            if (extendHeads != null)
            {
                foreach (string key in extendHeads.Keys)
                {
                    client.RequestHeaders[key] = extendHeads[key];
                }
            }
            // Only requests sent to a base address other than the default host carry the API
            // method name as a header.
            if (!API_URL.Equals("https://openapi.kwaixiaodian.com"))
            {
                client.RequestHeaders["ksapi-method"] = method;
            }
            ResponseResult result = new ResponseResult();
            if (useGET)
            {
                // The dotted method name becomes the URL path: open.user.seller.get is requested
                // as API_URL/open/user/seller/get, followed by the signed query string.
                result.Text = client.GetHtml(BuildApiUrl(API_URL + "/" + method.Replace(".", "/"), paras));
                result.Status = client.StatusCode;
            }
            else
            {
                // A base address ending in .aspx takes every POST at that same URL and identifies
                // the call by the ksapi-method header. Any other base address gets the dotted
                // method name turned into a path, as for GET.
                if (API_URL.EndsWith(".aspx"))
                {
                    result.Text = client.Post(API_URL, paras);
                }
                else
                {
                    result.Text = client.Post(API_URL + "/" + method.Replace(".", "/"), paras);
                }
                result.Status = client.StatusCode;
            }            
            client = null;
            return result;
        }

        /// <summary>
        /// Three-state token check that lists orders with type 1. It returns false when the
        /// platform reports an error and null when the HTTP status is not 200. Any other 200
        /// response returns true, including an empty body or JSON that fails to parse. It builds
        /// its own MyWebClient instead of calling RequestApi, so it sends no ksapi-method header.
        /// </summary>
        public static bool? TestRequest(string accessToken)
        {
            //先设置一个通用请求参数
            JsonObject param_json = new JsonObject();
            // type 1 is the same filter RequestTrades uses. No time range or page is given, so the
            // call only shows whether the token is accepted.
            param_json.Put("type", 1);
            //api方法接口
            string method = "open.seller.order.pcursor.list";
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            // The same five common parameters, plus param, recur in every API call of this class;
            // only their values differ.
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            //获取店铺信息
            ResponseResult result = new ResponseResult();
            // BuildApiUrl signs paras here, because this method added no sign entry of its own.
            string url = BuildApiUrl(API_URL + "/" + method.Replace(".", "/"), paras);
            result.Text = client.GetHtml(url);
            result.Status = client.StatusCode;
            client = null;
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError re = ParseError(json);
                        if (re != null)
                        {
                            //验证失败
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parse failures are logged and then fall through to the true result
                        // below.
                        Utility.WriteLine(ex.ToString());                        
                    }
                }

                //验证成功
                return true;
            }
            return null;
        }

        /// <summary>
        /// Fetches seller information for a token and maps it to a Shop with the caller's nick,
        /// name as Title and sellerId as Sid. A token already cached as expired returns null
        /// without any request. Every failure path (HTTP error, platform error or parse exception)
        /// also returns null.
        /// </summary>
        public static Shop RequestShopInfo(string nick, string accessToken)
        {
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                return null;
            }
            //api方法接口
            string method = "open.user.seller.get";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            // Unsigned GET; RequestApi signs it through BuildApiUrl.
            ResponseResult result = RequestApi(true, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError err = ParseError(json);
                        // A response without a data object is handled like an error and falls
                        // through to null.
                        if (err == null && json.Contains("data"))
                        {
                            // name and sellerId are optional. A data object lacking them still
                            // produces a Shop, with Title null or Sid 0.
                            JsonObject data = json["data"] as JsonObject;
                            Shop shop = new Shop();
                            shop.Nick = nick;
                            if(data.Contains("name"))
                                shop.Title = GetStringValue(data["name"]);
                            if (data.Contains("sellerId"))
                                shop.Sid = GetLongValue(data["sellerId"]);
                            return shop;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Validates a stored token with a seller-info call. When the platform answers with a token
        /// error code, it tries once to refresh the token from the cached TaobaoStatus for nick.
        /// Returns true when the token works or was refreshed, false on any other platform error or
        /// a failed refresh, and null when the HTTP status is not 200.
        /// </summary>
        public static bool? TestSessionKey(string nick, string accessToken)
        {
            //api方法接口
            string method = "open.user.seller.get";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            ResponseResult result = RequestApi(true, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError re = ParseError(json);
                        if (re != null)
                        {
                            // 22, 24, 25 and 28 are the result codes this class treats as token
                            // problems everywhere; any other platform error goes straight to
                            // false.
                            if ("28".Equals(re.Error)
                                || "22".Equals(re.Error)
                                || "24".Equals(re.Error)
                                || "25".Equals(re.Error))
                            {
                                //尝试刷新access_token
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    // The refresh is tried only while the refresh token is still
                                    // valid. This comparison uses DateTime.Now, whereas the other
                                    // refresh paths in this class compare against
                                    // AppCache.SystemTime.
                                    if (DateTime.Now.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        // The refresh error message is discarded; only whether a
                                        // token came back matters here.
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            // The cached status is updated first and then
                                            // persisted remotely. Expiry times are
                                            // AppCache.SystemTime plus the returned seconds; for
                                            // example, expires_in 86400 puts R2Expires one day
                                            // ahead.
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            // The UpdateKSSessionKey result is not checked, so
                                            // true is returned even if the server-side copy could
                                            // not be saved.
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            return true;
                                        }
                                    }
                                }
                            }
                            return false;
                        }

                        //根据nick 通过API查询获得登录目标
                        DataProviders.Entities.TaobaoStatus target = AppCache.FindTaobaoStatus(nick);
                        if (target != null)
                        {
                            LogLogin(target.UserId, target.SessionKey);
                        }

                        //验证成功
                        return true;
                    }
                    catch (Exception ex)
                    {               
                        Utility.WriteLine(ex.ToString());
                    }
                }
                // An exception while parsing lands here after being logged, and still counts as
                // success.
                return true;
            }
            return null;
        }

        /// <summary>
        /// Converts a DateTime to whole seconds since 1970-01-01 on the local-time base. The tick
        /// difference is turned into text and its last seven digits are cut off, which divides by
        /// 10,000,000 ticks per second and truncates; 1.9 s, which is 19,000,000 ticks, becomes 1.
        /// Callers multiply by 1000 where the API expects milliseconds.
        /// </summary>
        public static long ParseTimeStamp(DateTime dtNow)
        {
            // The epoch is converted to local time so that local values such as
            // AppCache.SystemTime subtract correctly; ParseDateTime uses the same base for the
            // reverse conversion.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = dtNow.Subtract(dtStart);
            var time = toNow.Ticks.ToString();
            if (time.Length >= 7)
            {
                time = time.Substring(0, time.Length - 7);
            }

            return long.Parse(time);
        }

        /// <summary>
        /// Classifies a raw response string. Text not starting with { becomes error 4444, and JSON
        /// that mentions neither error_msg nor result counts as success (null). Otherwise the
        /// result code and error_msg are read, and result 1 means success. A parse failure is
        /// reported as error 9999 with a generic message.
        /// </summary>
        public static ResponseError ParseError(string text)
        {
            // Trim tolerates whitespace or line breaks before the opening brace.
            if (text.Trim().StartsWith("{"))
            {
                //验证是否有错误
                if (text.Contains("\"error_msg\":") || text.Contains("\"result\":"))
                {
                    ResponseError re = new ResponseError();
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(text)));
                        if (json.Contains("result"))
                        {
                            // ToString turns a numeric result such as 1 into the text compared on
                            // the next line.
                            re.Error = json["result"].ToString();
                            if ("1".Equals(re.Error))
                            {
                                return null;
                            }
                        }
                        if (json.Contains("error_msg"))
                        {
                            re.Message = json["error_msg"].ToString();
                            if ("SUCCESS".Equals(re.Error))
                            {
                                return null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Malformed JSON is turned into code 9999 and returned as an error rather
                        // than treated as success.
                        Utility.WriteLine(ex.ToString());
                        re.Error = "9999";
                        re.Message = "未知错误";
                    }
                    if (re.Error.Equals("1"))
                    {
                        return null;
                    }
                    return re;
                }
                return null;
            }
            // Any body that is not a JSON object, for example an HTML error page, becomes code
            // 4444.
            return new ResponseError() { Error = "4444", Message = "返回的数据异常" };            
        }

        /// <summary>
        /// Error check for responses that are already parsed. Only an object carrying error_msg can
        /// be an error. Result 1 and result 0 both count as success, and so does an object without
        /// error_msg, even if it has a result field. A null object also counts as success.
        /// </summary>
        public static ResponseError ParseError(JsonObject json)
        {
            //验证是否有错误
            if (json!=null && json.Contains("error_msg"))
            {
                ResponseError re = new ResponseError();
                if (json.Contains("result"))
                {
                    re.Error = json["result"].ToString();
                    if ("1".Equals(re.Error))
                    {
                        return null;
                    }
                }
                if (json.Contains("error_msg"))
                {
                    re.Message = json["error_msg"].ToString();
                    if ("SUCCESS".Equals(re.Error))
                    {
                        return null;
                    }
                }
                if (re.Error.Equals("0"))
                {
                    return null;
                }
                return re;
            }
            return null;
        }

        /// <summary>
        /// Exchanges an authorisation code for tokens with a POST to oauth2.access_token. The body
        /// carries app_id, app_secret, grant_type and code and is not MD5-signed. Two known English
        /// error messages are replaced inside the raw JSON text, so later ParseError calls surface
        /// the replacement wording; all other text is returned unchanged.
        /// </summary>
        public static ResponseResult RequestToken(string code)
        {
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_id", CLIENT_ID);
            paras.Add("app_secret", CLIENT_SECRET);
            paras.Add("grant_type", "authorization_code");
            paras.Add("code", code);
            // Because this is a POST, RequestApi sends these four fields as form values without
            // signMethod or sign.
            ResponseResult result = RequestApi(false, paras, "oauth2.access_token");
            // Text can be null when the HTTP call produced no body, so the replacements are
            // guarded.
            if (result.Text != null)
            {
                result.Text = result.Text.Replace("\"error_msg\":\"Invalid code\"", "\"error_msg\":\"授权码无效或已失效\"");
                result.Text = result.Text.Replace("\"error_msg\":\"Code expired\"", "\"error_msg\":\"授权码已过时失效\"");
            }
            return result;
        }

        /// <summary>
        /// Turns the RequestToken(code) response into a KSToken. On HTTP 200 the body is parsed: a
        /// platform error sets errorMsg from error_msg, a present access_token is parsed by
        /// KSToken.Parse, and anything else sets errorMsg with the raw body. HTTP 400 gets a fixed
        /// message. Any other status returns null with errorMsg still null, so callers must test
        /// the token rather than only the message.
        /// </summary>
        public static KSToken RequestToken(string code, out string errorMsg)
        {
            KSToken token = null;
            errorMsg = null;
            ResponseResult result = RequestToken(code);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError re = ParseError(json);
                        if (re != null)
                        {
                            errorMsg = re.Message;                            
                        }
                        else if (json.Contains("access_token"))
                        {
                            token = KSToken.Parse(json);
                        }
                        else
                        {
                            errorMsg = "授权失败，缺少access_token：" + result.Text;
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
            else if ((result.Status).Equals(HttpStatusCode.BadRequest))
            {
                errorMsg = "授权失败：无法访问快手服务";
            }
            return token;
        }

        /// <summary>
        /// Gets a new token pair from a refresh token through an unsigned POST to
        /// oauth2.refresh_token. Result handling mirrors RequestToken, except that platform error
        /// 100200102 gets a fixed expiry message instead of error_msg, and HTTP 400 has its own
        /// text. Every token-error branch elsewhere in this class goes through this method.
        /// </summary>
        public static KSToken RefreshToken(string refresh_token, out string errorMsg)
        {
            KSToken token = null;
            errorMsg = null;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_id", CLIENT_ID);
            paras.Add("app_secret", CLIENT_SECRET);
            paras.Add("grant_type", "refresh_token");
            paras.Add("refresh_token", refresh_token);
            // Like the code exchange, this is unsigned; the app secret and refresh token in the
            // form body authenticate it.
            ResponseResult result = RequestApi(false, paras, "oauth2.refresh_token");
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError re = ParseError(json);
                        if (re != null)
                        {
                            if ("100200102".Equals(re.Error))
                            {
                                errorMsg = "授权过期";
                            }
                            else
                            {
                                errorMsg = re.Message;
                            }
                        }
                        else if (json.Contains("access_token"))
                        {
                            token = KSToken.Parse(json);
                        }
                        else
                        {
                            errorMsg = "授权失败，缺少access_token：" + result.Text;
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
            else if ((result.Status).Equals(HttpStatusCode.BadRequest))
            {
                // Other non-200 statuses fall through with both token and errorMsg null.
                errorMsg = "授权失败：授权码无效";
            }
            return token;
        }

        /// <summary>
        /// Refreshes the stored token pair for nick and hands the new access token back through
        /// accessToken. Returns true on success and null in every other case: unknown shop, no
        /// refresh token, refresh token past RefreshExpires, or a failed refresh. It never returns
        /// false. The paging loops call it only while their stored result still has no value.
        /// </summary>
        public static bool? RefreshTokenOk(string nick, ref string accessToken)
        {
            bool? revalue = null;
            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
            {
                DateTime now = AppCache.SystemTime;
                // Compared with AppCache.SystemTime, so the refresh is skipped once RefreshExpires
                // has passed by the program's own clock.
                if (now.CompareTo(ts.RefreshExpires) < 0)
                {
                    string msg = null;
                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                    if (ksToken != null)
                    {
                        ts.SessionKey = ksToken.access_token;
                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                        ts.RefreshToken = ksToken.refresh_token;
                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                        // Persisting to the server happens after the cached status is updated, and
                        // its bool result is not checked.
                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                        accessToken = ksToken.access_token;
                        revalue = true;
                    }
                }
            }
            return revalue;
        }

        /// <summary>
        /// Saves a refreshed token pair on the program's own HTTP server
        /// (Utility.GetHttpServerAddress) through the SecurityService UpdateKSSession action.
        /// param2 is the user id, param3 the access token and param4 the refresh token. param5
        /// carries refreshExpires and param6 carries r2Expires, the reverse of their order in the
        /// argument list. Dates are sent as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public static bool UpdateKSSessionKey(long userId, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            MyWebClient client = new MyWebClient(); 
            client.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            // service and action select the server-side handler; param1 is always sent empty.
            paras.Add("service", "SecurityService");
            paras.Add("action", "UpdateKSSession");
            paras.Add("param1", string.Empty);
            paras.Add("param2", userId.ToString());
            paras.Add("param3", session);
            paras.Add("param4", refreshToken);
            paras.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));
            ResponseResult result = new ResponseResult();
            int i = 0;
            // Up to three attempts, but only non-200 responses are retried. A 200 response with an
            // error body returns false at once, and a clean 200 returns true.
            do
            {
                result.Text = client.Post(Utility.GetHttpServerAddress(), paras);
                result.Status = client.StatusCode;
                // The raw server reply is traced on every attempt, including failed ones.
                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);
                if ((result.Status).Equals(HttpStatusCode.OK))
                {
                    //错误信息
                    ResponseError re = Utility.ParseError(result.Text);
                    if (re != null)
                    {
                        return false;
                    }
                    return true;
                }
                i++;
            }
            while (i < 3);
            client = null;
            return false;
        }

        /// <summary>
        /// 根据时间
        /// </summary>
        /// <param name="nick"></param>
        /// <param name="accessToken"></param>
        /// <param name="beginTime"></param>
        /// <param name="reportProgress"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [Obsolete]
        public static List<Trade> RequestTrades(string nick, string accessToken, DateTime beginTime, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            // Downloads orders changed since beginTime with the older pcursor list API: one time
            // window per outer loop, one page per inner loop. An error ends the current window and
            // discards its orders; the method then returns what earlier windows gathered, with
            // errorMsg set. A specific rate-limit message instead sleeps 30 s and repeats the
            // window, at most ten times per call.
            errorMsg = null;
            // Three-state guard: null until a token refresh has been tried, then holds the
            // RefreshTokenOk result. Each call to this method therefore refreshes at most once,
            // across all windows and pages.
            bool? isOkRefreshToken = null;
            // Counts rate-limit retries for the whole call; it is not reset between windows.
            int callBurstForLoop = 0;
            List<Trade> tradesResult = new List<Trade>();

            DateTime now = AppCache.SystemTime;
            TimeSpan timeSpan = now - beginTime;

            //以1天为步进单位，然后汇总
            int stepTimes = 60 * 24;//1天=1440分钟
            // KuaiShouStepTimes overrides the window length in minutes. This line is outside any
            // try, so int.Parse throwing on a non-numeric setting leaves the method with a
            // FormatException.
            string sst = AppCache.GetSystemSettingValue("KuaiShouStepTimes", null);
            if (!string.IsNullOrEmpty(sst))
            {
                stepTimes = int.Parse(sst);
            }
            //按步进时间计算调用次数
            int callMax = (int)Math.Ceiling(timeSpan.TotalMinutes / stepTimes);

            // 40 orders per page, sent as a string inside param.
            int pageSize = 40;

            DateTime timeNext = beginTime;
            // Window count example: beginTime 2.5 days before now with the default 1440-minute
            // step gives 3600 / 1440 = 2.5, rounded up to 3 windows. They start at +0, +1 and +2
            // days; the last window's endTime lies half a day in the future.
            for (int loop = 1; loop <= callMax; loop++)
            {
                //计算下一天开始时间
                timeNext = beginTime.AddMinutes(stepTimes * (loop - 1));
                // Stops before any window that would begin at or after the now captured at the
                // start of the call.
                if (timeNext.CompareTo(now) >= 0)
                {
                    break;
                }
                List<Trade> records = new List<Trade>();
                // The cursor starts empty for each window. The pcursor returned by the platform is
                // sent back on the next page until it reads nomore.
                string pcursor = string.Empty;
                //分页
                for (int page = 1; page < int.MaxValue; page++)
                {
                    JsonObject param_json = new JsonObject();
                    param_json.Put("type", 1);
                    // Both window bounds are sent as milliseconds: ParseTimeStamp gives seconds,
                    // multiplied by 1000.
                    param_json.Put("beginTime", ParseTimeStamp(timeNext) * 1000);
                    // endTime is not clipped to now, so the last window can reach into the future.
                    DateTime nexGet = timeNext.AddMinutes(stepTimes);
                    param_json.Put("endTime", ParseTimeStamp(nexGet) * 1000);
                    param_json.Put("currentPage", page.ToString());
                    param_json.Put("pageSize", pageSize.ToString());
                    // queryType 2 selects orders by update time and sort 2 orders them ascending,
                    // according to the inline notes.
                    param_json.Put("queryType", 2);//按照最近更新时间查询
                    param_json.Put("sort", 2); //按照订单更新时间正序
                    // The previous response's cursor is sent back here; an empty string asks for
                    // the first page.
                    param_json.Put("pcursor", pcursor);
                    param_json.Put("cpsType", "0");

                    string method = "open.seller.order.pcursor.list";
                    NameValueCollection paras = new NameValueCollection();
                    paras.Add("appkey", CLIENT_ID);
                    paras.Add("method", method);
                    paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
                    paras.Add("version", "1");
                    paras.Add("access_token", accessToken);
                    paras.Add("param", param_json.ToString());                   
                    // Each page is a fresh unsigned GET. paras is rebuilt every time, so the
                    // timestamp and signature are current for each request.
                    ResponseResult result = RequestApi(true, paras, method);
                    if ((result.Status).Equals(HttpStatusCode.OK))
                    {
                        JsonObject json = new JsonObject();
                        try
                        {
                            // Parse errors here are caught below and end the window with an
                            // exception message.
                            json.Import(new JsonTextReader(new StringReader(result.Text)));
                            ResponseError re = ParseError(json);
                            if (re == null)
                            {
                                // A missing data object or order list ends paging for this window
                                // without setting errorMsg, so the records already collected are
                                // kept.
                                if (!json.Contains("data"))
                                {
                                    break;
                                }
                                JsonObject data = json["data"] as JsonObject;
                                if (!data.Contains("orderInfoList"))
                                {
                                    break;
                                }
                                JsonArray orderList = data["orderInfoList"] as JsonArray;

                                //检查订单是否返回
                                for (int i = 0; i < orderList.Count; i++)
                                {
                                    //转换格式
                                    Trade trade = ParseTbTrade(nick, orderList.GetObject(i));
                                    // Orders still without a buyer nick after ParseTbTrade's
                                    // fallback to the receiver name are dropped.
                                    if (trade != null && !string.IsNullOrEmpty(trade.BuyerNick))
                                    {
                                        //判断是否有重复的
                                        if (!ExistsTid(tradesResult, trade.Tid))
                                        {
                                            records.Add(trade);
                                        }
                                    }
                                }
                                // pcursor is read with as string, so a missing or non-string value
                                // becomes null and is sent that way on the next page.
                                pcursor = data["pcursor"] as string;
                                if ("nomore".Equals(pcursor))
                                {
                                    break;
                                }
                            }
                            else if ("28".Equals(re.Error)
                                || "22".Equals(re.Error)
                                || "24".Equals(re.Error)
                                || "25".Equals(re.Error))
                            {
                                // On the first token error of the call, one refresh is tried. If
                                // it works, page is stepped back so the same page is requested
                                // again with the new accessToken.
                                if (!isOkRefreshToken.HasValue)
                                {
                                    isOkRefreshToken = RefreshTokenOk(nick, ref accessToken);
                                    if(isOkRefreshToken.HasValue && isOkRefreshToken.Value)
                                    {
                                        --page;
                                        // Decrementing page cancels the loop increment, so the
                                        // same page number and cursor are requested again.
                                        continue;
                                    }
                                    errorMsg = re.Message;
                                    break;
                                }
                                // A token error after a refresh has already been tried ends the
                                // window with the platform message.
                                errorMsg = re.Message;
                                break;
                            }
                            else
                            {
                                // Any other platform error stops the window with its message,
                                // which the rate-limit check below then inspects.
                                errorMsg = re.Message;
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
                        // HTTP failures are described by Utility.ParseError on the status code,
                        // using its Message.
                        errorMsg = "无法访问快手服务：" + Utility.ParseError(result.Status).Message;
                        break;
                    }
                }

                //成功返回
                if (records.Count > 0 && errorMsg == null)
                {
                    //添加到返回结果
                    tradesResult.AddRange(records);
                }

                // Progress is reported as (total windows, current window) before errors are
                // handled, so a rate-limited window that is retried reports the same index again.
                if (reportProgress != null)
                {
                    reportProgress(callMax, loop);   
                }
                    
                if (errorMsg != null)
                {
                    // Only this exact rate-limit text triggers a retry; the refund loop matches
                    // the text by substring instead.
                    if ("调用过于频繁，请调整调用频率".Equals(errorMsg)
                        && callBurstForLoop < 10)
                    {
                        // Blocks the calling thread for 30 seconds. Clearing errorMsg and
                        // decrementing loop makes the for-increment land on the same window again.
                        System.Threading.Thread.Sleep(30 * 1000);
                        errorMsg = null;
                        --loop;
                        ++callBurstForLoop;
                    }
                    else
                    {
                        // Errors other than the rate limit, or rate limits beyond ten retries,
                        // stop the whole download; trades from earlier windows are still returned.
                        break;
                    }
                }
            }
            return tradesResult;
        }

        /// <summary>
        /// 使用cursor以及第二版API获取快手平台订单列表
        /// </summary>
        /// <param name="nick"></param>
        /// <param name="accessToken"></param>
        /// <param name="beginTime"></param>
        /// <param name="reportProgress"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static List<Trade> RequestTradesV2(string nick, string accessToken, DateTime beginTime, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            // Version 2 of the order download, using open.order.cursor.list, the cursor field and
            // ParseTbTradeV2. Window size, paging, the single token refresh and duplicate checks
            // follow RequestTrades. Differences: orders are selected with orderViewStatus 1
            // instead of type 1, the list arrives as orderList, and a rate-limit pause lasts 3
            // seconds. At most ten pauses are allowed per call.
            errorMsg = null;
            bool? isOkRefreshToken = null;
            int callBurstForLoop = 0;
            List<Trade> tradesResult = new List<Trade>();

            DateTime now = AppCache.SystemTime;
            TimeSpan timeSpan = now - beginTime;

            //以1天为步进单位，然后汇总
            int stepTimes = 60 * 24;//1天=1440分钟
            // Shares the KuaiShouStepTimes setting with RequestTrades and RequestRefundList, so
            // one value changes the window size of all three downloads.
            string sst = AppCache.GetSystemSettingValue("KuaiShouStepTimes", null);
            if (!string.IsNullOrEmpty(sst))
            {
                stepTimes = int.Parse(sst);
            }
            //按步进时间计算调用次数
            int callMax = (int)Math.Ceiling(timeSpan.TotalMinutes / stepTimes);

            int pageSize = 40;

            DateTime timeNext = beginTime;
            // With a 60-minute step and beginTime 150 minutes ago, callMax is ceil(2.5) = 3,
            // giving windows that start at +0, +60 and +120 minutes.
            for (int loop = 1; loop <= callMax; loop++)
            {
                //计算下一天开始时间
                timeNext = beginTime.AddMinutes(stepTimes * (loop - 1));
                if (timeNext.CompareTo(now) >= 0)
                {
                    break;
                }
                List<Trade> records = new List<Trade>();
                // Same convention as pcursor: empty on the first page, then the value the platform
                // returned, until it reads nomore.
                string cursor = string.Empty;

                //游标方式分页
                for (int page = 1; page < int.MaxValue; page++)
                {
                    JsonObject param_json = new JsonObject();
                    // orderViewStatus takes the place of the older type parameter. No currentPage
                    // is sent; paging relies on cursor alone.
                    param_json.Put("orderViewStatus", 1);
                    param_json.Put("beginTime", ParseTimeStamp(timeNext) * 1000);
                    DateTime nexGet = timeNext.AddMinutes(stepTimes);
                    param_json.Put("endTime", ParseTimeStamp(nexGet) * 1000);
                    param_json.Put("pageSize", pageSize.ToString());
                    param_json.Put("queryType", 2);//按照最近更新时间查询
                    param_json.Put("sort", 2); //按照订单更新时间正序
                    // The V2 request carries cursor where V1 carried pcursor.
                    param_json.Put("cursor", cursor);
                    param_json.Put("cpsType", "0");

                    string method = "open.order.cursor.list";
                    NameValueCollection paras = new NameValueCollection();
                    paras.Add("appkey", CLIENT_ID);
                    paras.Add("method", method);
                    paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
                    paras.Add("version", "1");
                    paras.Add("access_token", accessToken);
                    paras.Add("param", param_json.ToString());
                    ResponseResult result = RequestApi(true, paras, method);
                    if ((result.Status).Equals(HttpStatusCode.OK))
                    {
                        JsonObject json = new JsonObject();
                        try
                        {
                            json.Import(new JsonTextReader(new StringReader(result.Text)));
                            ResponseError re = ParseError(json);
                            if (re == null)
                            {
                                if (!json.Contains("data"))
                                {
                                    break;
                                }
                                JsonObject data = json["data"] as JsonObject;
                                if (!data.Contains("orderList"))
                                {
                                    break;
                                }
                                JsonArray orderList = data["orderList"] as JsonArray;

                                //检查订单是否返回
                                for (int i = 0; i < orderList.Count; i++)
                                {
                                    //转换格式
                                    Trade trade = ParseTbTradeV2(nick, orderList.GetObject(i));
                                    // ParseTbTradeV2 returns null for entries without
                                    // orderBaseInfo, and this null check skips them.
                                    if (trade != null && !string.IsNullOrEmpty(trade.BuyerNick))
                                    {
                                        //判断是否有重复的
                                        if (!ExistsTid(tradesResult, trade.Tid))
                                        {
                                            records.Add(trade);
                                        }
                                    }
                                }
                                // As in V1, a missing or non-string cursor becomes null.
                                cursor = data["cursor"] as string;
                                if ("nomore".Equals(cursor))
                                {
                                    break;
                                }
                            }
                            else if ("28".Equals(re.Error)
                                || "22".Equals(re.Error)
                                || "24".Equals(re.Error)
                                || "25".Equals(re.Error))
                            {
                                // Same single-refresh rule: the first token error retries the page
                                // after a successful refresh, and anything after that ends the
                                // window.
                                if (!isOkRefreshToken.HasValue)
                                {
                                    isOkRefreshToken = RefreshTokenOk(nick, ref accessToken);
                                    if (isOkRefreshToken.HasValue && isOkRefreshToken.Value)
                                    {
                                        --page;
                                        continue;
                                    }
                                    errorMsg = re.Message;
                                    break;
                                }
                                errorMsg = re.Message;
                                break;
                            }
                            else
                            {
                                errorMsg = re.Message;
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
                        // HTTP failures end the window with the status description from
                        // Utility.ParseError.
                        errorMsg = "无法访问快手服务：" + Utility.ParseError(result.Status).Message;
                        break;
                    }
                }

                //成功返回
                if (records.Count > 0 && errorMsg == null)
                {
                    //添加到返回结果
                    tradesResult.AddRange(records);
                }

                if (reportProgress != null)
                {
                    reportProgress(callMax, loop);
                }

                if (errorMsg != null)
                {
                    if ("调用过于频繁，请调整调用频率".Equals(errorMsg)
                        && callBurstForLoop < 10)
                    {
                        // Logged before sleeping so the pause shows in the trace; the wait is 3
                        // seconds here against 30 in RequestTrades.
                        Utility.WriteLine("调整调用频率 Sleep 3s");
                        System.Threading.Thread.Sleep(3 * 1000);
                        errorMsg = null;
                        // The window is repeated by decrementing loop, and the shared burst
                        // counter limits this to ten times per call.
                        --loop;
                        ++callBurstForLoop;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return tradesResult;
        }

        /// <summary>
        /// Linear scan by Tid. Each parsed trade scans the whole result list, so total work grows
        /// with the square of the number of trades collected.
        /// </summary>
        private static bool ExistsTid(List<Trade> tradesResult, long tid)
        {
            foreach (Trade trade in tradesResult)
            {
                if (trade.Tid.Equals(tid))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Fetches one order with the older open.seller.order.detail method and parses it with
        /// ParseTbTrade. On a token error with a known nick, it refreshes and calls itself again
        /// with the new token. Because nick is passed along, a new token that also fails can lead
        /// to another refresh. Returns null with errorMsg set on failure.
        /// </summary>
        [Obsolete]
        public static Trade RequestTrade(string nick, string accessToken, long orderId, out string errorMsg)
        {
            errorMsg = null;
            //api方法接口
            string method = "open.seller.order.detail";
            JsonObject param_json = new JsonObject();
            param_json.Put("orderId", orderId);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            // Unsigned GET, signed by BuildApiUrl.
            ResponseResult result = RequestApi(true, paras, method);
            Trade found = null;
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        if (json.Contains("data")
                            && json.Contains("data"))
                        {
                            JsonObject orders = json["data"] as JsonObject;
                            found = ParseTbTrade(nick, orders);
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            if (!string.IsNullOrEmpty(nick))
                            {
                                // The cached status is looked up by nick only when one is given.
                                // The write methods pass null on their retry so that this branch
                                // is skipped.
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            return RequestTrade(nick, accessToken, orderId, out errorMsg);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            // When the refresh fails and the platform message is
                                            // the plain token-expired text, it is replaced by one
                                            // that names the shop and asks for re-authorisation.
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        // Reached for every platform error that a successful refresh did not
                        // resolve.
                        errorMsg = re.Message;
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
                // Non-200 statuses report the Error code from Utility.ParseError, while the paging
                // loops use its Message.
                errorMsg = "无法访问快手服务：" + Utility.ParseError(result.Status).Error;                
            }
            return found;
        }

        /// <summary>
        /// Single-order fetch with open.order.detail, whose parameter is named oid rather than
        /// orderId; the result is parsed by ParseTbTradeV2. RequestRefund uses it to load the order
        /// behind each refund. Token handling matches RequestTrade: nick is passed along, so the
        /// retry may refresh again.
        /// </summary>
        public static Trade RequestTradeV2(string nick, string accessToken, long orderId, out string errorMsg)
        {
            errorMsg = null;
            //api方法接口
            string method = "open.order.detail";
            JsonObject param_json = new JsonObject();
            param_json.Put("oid", orderId);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            ResponseResult result = RequestApi(true, paras, method);
            Trade found = null;
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        if (json.Contains("data")
                            && json.Contains("data"))
                        {
                            JsonObject orders = json["data"] as JsonObject;
                            // ParseTbTradeV2 can return null when data lacks orderBaseInfo; that
                            // leaves both errorMsg and the result null.
                            found = ParseTbTradeV2(nick, orders);
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            return RequestTradeV2(nick, accessToken, orderId, out errorMsg);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return found;
        }

        /// <summary>
        /// Converts one order from the older list and detail APIs into a Trade, with one Order per
        /// entry of orderProductInfoList. Timestamps are milliseconds turned into local yyyy-MM-dd
        /// HH:mm:ss text, money values are cents divided by 100, and the seller nick carries a
        /// single KS: prefix. oid, createTime and updateTime are read without presence checks, so
        /// missing values give 0 and dates at the epoch.
        /// </summary>
        public static Trade ParseTbTrade(string nick, JsonObject json)
        {
            Trade trade = new Trade();
            trade.TradeFrom = "KS";
            // Accepts bare and prefixed nicks alike: shop becomes KS:shop, and KS:shop stays
            // unchanged.
            if (nick.StartsWith("KS:"))
            {
                trade.SellerNick = nick;
            }
            else
            {
                trade.SellerNick = "KS:" + nick;    
            }            
            trade.Type = "fixed";
            // A missing oid gives Tid 0, which also makes every derived line id start from 0.
            long tid = GetLongValue(json["oid"]);
            trade.Tid = tid;
            if(json.Contains("buyerNick"))
                trade.BuyerNick = GetStringValue(json["buyerNick"]);
            //下单时间
            var createTime = GetLongValue(json["createTime"]);
            // ParseDateTime counts from the UTC epoch shown in local time, so createTime 1000
            // prints as 1970-01-01 08:00:01 on a UTC+8 machine.
            trade.Created = ParseDateTime(createTime).ToString("yyyy-MM-dd HH:mm:ss");
            //修改时间
            var updateTime = GetLongValue(json["updateTime"]);
            trade.Modified = ParseDateTime(updateTime).ToString("yyyy-MM-dd HH:mm:ss");
            //支付时间
            if (json.Contains("payTime"))
            {
                var payTime = GetLongValue(json["payTime"]);
                // Zero or missing times leave PayTime and ConsignTime null; the status-80 mapping
                // below depends on those nulls.
                if (payTime > 0)
                {
                    trade.PayTime = ParseDateTime(payTime).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            //发货时间
            if (json.Contains("sendTime"))
            {
                var consignTime = GetLongValue(json["sendTime"]);
                if (consignTime > 0)
                {
                    trade.ConsignTime = ParseDateTime(consignTime).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            //退款时间
            if (json.Contains("refundTime"))
            {
                var refundTime = GetLongValue(json["refundTime"]);
                if (refundTime > 0)
                {
                    ParseDateTime(refundTime).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            //留言
            if (json.Contains("remark"))
            {
                // remark, the buyer's message, is copied unchanged.
                trade.BuyerMessage = GetStringValue(json["remark"]);
            }
            //商家备注
            if (json.Contains("sellerNoteList"))
            {
                // Only the first seller note is kept. The flag colour is read from flagTagCode
                // even when the note list is empty.
                JsonArray noteInfos = json["sellerNoteList"] as JsonArray;
                if (noteInfos.Count > 0)
                {
                    trade.SellerMemo = noteInfos.GetString(0);
                }
                string flagTagCode = GetStringValue(json["flagTagCode"]);
                // Flag codes map to 1–5, red to purple; empty or unknown codes give 0.
                trade.SellerFlag = GetFlagValue(flagTagCode);
            }

            // Maps the numeric platform status to the status strings used elsewhere for trades.
            // Codes not listed, such as 20 or 60, become Unknown.
            int st = GetIntValue(json["status"]);
            switch (st)
            {
                case 10:
                    trade.Status = "WAIT_BUYER_PAY";//等待买家付款
                    break;
                case 30:
                    trade.Status = "WAIT_SELLER_SEND_GOODS";//买家已付款，等待卖家发货
                    break;
                case 40:
                    trade.Status = "WAIT_BUYER_CONFIRM_GOODS";//卖家已发货，等待买家签收
                    break;
                case 50:
                    trade.Status = "TRADE_BUYER_SIGNED";// 买家已签收，等待打款给商家
                    break;
                case 70:
                    trade.Status = "TRADE_FINISHED";//交易完成，已打款给商家
                    break;
                // Closed orders are split by what had already happened: never paid gives
                // TRADE_CLOSED_BY_TAOBAO, paid but not shipped gives TRADE_CLOSED, and shipped
                // gives TRADE_FINISHED.
                case 80:
                    if (trade.PayTime == null)
                    {
                        trade.Status = "TRADE_CLOSED_BY_TAOBAO";//交易关闭
                    }
                    else if (trade.ConsignTime == null)
                    {
                        trade.Status = "TRADE_CLOSED";
                    }
                    else
                    {
                        trade.Status = "TRADE_FINISHED";
                    }
                    break;
                default:
                    trade.Status = "Unknown";
                    break;
            }
            //买家手机
            if (json.Contains("mobile"))
            {
                // A top-level mobile is set first and may be overwritten by the mobile inside the
                // address JSON below.
                trade.ReceiverMobile = GetStringValue(json["mobile"]);
            }            
            //收货地址，格式：江苏+省+无锡+市+新吴区+区+无锡+市+新吴区+区+春风路+街道
            if (json.Contains("address"))
            {
                //获得收货地址
                string address = GetStringValue(json["address"]);
                //转换格式: {"province":"...","city":"...","district":"...","consignee":"...","mobile":"...","address":"..."}
                JsonObject addr = new JsonObject();
                // address holds a JSON document encoded as a string, so it is parsed a second
                // time. Malformed text throws out of this method into the caller's try block.
                addr.Import(new JsonTextReader(new StringReader(address)));
                if (addr.Contains("consignee"))
                {
                    trade.ReceiverName = GetStringValue(addr["consignee"]);
                }
                if (addr.Contains("province"))
                {
                    trade.ReceiverState = GetStringValue(addr["province"]);
                }
                if (addr.Contains("city"))
                {
                    trade.ReceiverCity = GetStringValue(addr["city"]);
                }
                if (addr.Contains("district"))
                {
                    trade.ReceiverDistrict = GetStringValue(addr["district"]);
                }
                if (addr.Contains("address"))
                {
                    trade.ReceiverAddress = GetStringValue(addr["address"]);
                }
                if (addr.Contains("mobile"))
                {
                    trade.ReceiverMobile = GetStringValue(addr["mobile"]);
                }
            }

            // Falls back to the consignee, so the paging loops, which drop trades without
            // BuyerNick, keep orders whose buyerNick is missing.
            if (string.IsNullOrEmpty(trade.BuyerNick))
            {
                trade.BuyerNick = trade.ReceiverName; //买家昵称
            }

            //总件数 总数量 等款项改为采用订单明细内容累加
            long total_orders = 0;
            double total_fee = 0;
            double total_discountfee = 0;
            // Trade totals are summed from the line items. Only the order discount and postage are
            // taken from order-level fields.
            if (json.Contains("orderProductInfoList"))
            {
                // Orders is created only when the item list is present; otherwise it keeps the
                // Trade default.
                trade.Orders = new List<Order>();
                JsonArray goods = json["orderProductInfoList"] as JsonArray;
                for (int i = 0; i < goods.Count; i++)
                {
                    JsonObject good = goods.GetObject(i);

                    Order order = new Order();
                    order.Tid = trade.Tid;
                    // Line ids are derived from the trade id: Tid 123 gives Oid 12300 for the
                    // first item and 12301 for the second. They stay unique as long as an order
                    // has fewer than 100 items.
                    order.Oid = trade.Tid * 100L + i;
                    order.SellerNick = trade.SellerNick;
                    order.OrderFrom = trade.TradeFrom;

                    //外部商品ID
                    order.NumIid = GetLongValue(good["itemId"]);

                    //规格ID(映射SKUId)
                    if (good.Contains("skuId"))
                    {
                        var skuId = GetLongValue(good["skuId"]);
                        // A zero or missing skuId leaves SkuId null, which matters later because
                        // ParseTbRefund matches refunds to lines by SkuId text.
                        if (skuId > 0)
                        {
                            order.SkuId = skuId.ToString();
                        }
                    }

                    //标题
                    order.Title = GetStringValue(good["itemTitle"]);

                    //商品图（待找回给出订单结构体）
                    if (good.Contains("itemPicUrl"))
                    {
                        order.PicPath = GetStringValue(good["itemPicUrl"]);
                    }

                    //SKU卖家编码
                    if (good.Contains("skuNick"))
                    {
                        order.OuterSkuId = GetStringValue(good["skuNick"]);
                    }

                    //规格信息
                    if (good.Contains("skuDesc"))
                    {
                        // skuDesc is stored behind a fixed label and a colon, the label:value
                        // shape that GetSkuName later splits.
                        string skuDesc = GetStringValue(good["skuDesc"]);
                        //加入规格
                        order.SkuPropertiesName = string.Format("{0}:{1}", "SKU规格", skuDesc);
                    }

                    //商品销售数量
                    order.Num = GetLongValue(good["num"]);
                    // Item quantities add up into the trade-level Num set after the loop.
                    total_orders += order.Num;

                    //原价
                    double price = GetLongValue(good["price"]) / 100d;
                    // Stored as text produced by double.ToString, which follows the current
                    // culture.
                    order.Price = price.ToString();

                    //折扣金额
                    double discountFee = GetLongValue(good["discountFee"]) / 100d;
                    order.DiscountFee = discountFee.ToString();
                    total_discountfee += discountFee;

                    //总价 原价*数量
                    double totalFee = (price * order.Num) - discountFee;
                    // Worked line: price 1990 and num 2 with discountFee 500 give Price 19.9,
                    // DiscountFee 5 and TotalFee 19.9 × 2 − 5 = 34.8. Payment repeats that same
                    // figure.
                    order.TotalFee = totalFee.ToString();
                    total_fee += totalFee;

                    //最终商品支付金额
                    order.Payment = ((price * order.Num) - discountFee).ToString();

                    //发货时间
                    order.ConsignTime = trade.ConsignTime;

                    //退款ID
                    if (good.Contains("refundId"))
                    {
                        // refundId stays at its default when the item carries none.
                        order.RefundId = GetLongValue(good["refundId"]);
                    }

                    //订单状态
                    order.Status = trade.Status;
                    //售后状态
                    int rs = GetIntValue(good["refundStatus"]);
                    // Item refund codes are grouped: 10, 11 and 50 are pending; 20–22 refused; 30
                    // waiting for the return; 40 the seller to confirm; 60 success; 70 closed. Any
                    // other code, including 0 for no refund, leaves RefundStatus unset.
                    switch (rs)
                    {
                        case 10:
                        case 11:
                        case 50:
                            //待处理
                            order.RefundStatus = "WAIT_SELLER_AGREE";
                            break;
                        case 20:
                        case 21:
                        case 22:
                            //已拒绝
                            order.RefundStatus = "SELLER_REFUSE_BUYER";
                            break;
                        case 30:
                            //待买家回寄
                            order.RefundStatus = "WAIT_BUYER_RETURN_GOODS";
                            break;
                        case 40:
                            //待发货
                            order.RefundStatus = "WAIT_SELLER_CONFIRM_GOODS";
                            break;
                        case 60:
                            //退款成功
                            order.RefundStatus = "SUCCESS";
                            break;
                        case 70:
                            //已关闭
                            order.RefundStatus = "CLOSED";
                            break;
                    }
                    trade.Orders.Add(order);

                    // Only the first item's id, price, title and picture are copied to the trade
                    // header.
                    if (trade.Orders.Count == 1)
                    {
                        trade.NumIid = order.NumIid;//商品数字ID
                        trade.Price = order.Price;//商品价格
                        trade.Title = order.Title;//交易标题, 以店铺名作为此标题的值(created 是必填字段)
                        trade.PicPath = order.PicPath;//商品图片绝对路径
                    }
                }
                // Num is set only when the item list exists.
                trade.Num = total_orders;//购买数量。取值范围:大于零的整数
            }

            trade.TotalFee = total_fee.ToString();

            // Order discount minus the sum of item discounts leaves the discount that applies to
            // the whole order. Example: discountFee 800 and item discounts of 5 give 8 − 5 = 3.
            double discountFee2 = GetLongValue(json["discountFee"]) / 100d;
            //算上运费后,在buyer的购物车需要支付的金额从商品金额(totalfee)中去掉
            //优惠金额(DiscountFee), 即:payment=total_fees-discount_fee+post_fee,注意:changed_fee 是在订单交易过程中修改差价时才会有的参数
            double dif = discountFee2 - total_discountfee;
            trade.DiscountFee = (dif).ToString();//卖家给与买家的减价优惠，仅仅是自己店铺内的促销活动，前端不可见。
            double post_fee = GetLongValue(json["expressFee"]) / 100d;
            trade.PostFee = post_fee.ToString();
            // Continuing the example: TotalFee 34.8, postage 10 and an order discount of 3 give
            // Payment 34.8 + 10 − 3 = 41.8.
            trade.Payment = (total_fee + post_fee - dif).ToString();

            return trade;
        }

        /// <summary>
        /// Maps platform flag colour codes to the numeric seller flag 1–5; GetFlagCode performs the
        /// reverse mapping.
        /// </summary>
        private static long GetFlagValue(string flagTagCode)
        {
            if (string.IsNullOrEmpty(flagTagCode))
            {
                return 0;
            }
            switch (flagTagCode)
            {
                case "red_flag_tag_order":
                    return 1;
                case "yellow_flag_tag_order":
                    return 2;
                case "green_flag_tag_order":
                    return 3;
                case "blue_flag_tag_order":
                    return 4;
                case "purple_flag_tag_order":
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reverse of GetFlagValue; any number outside 1–5, including 0, becomes the grey tag code.
        /// </summary>
        private static string GetFlagCode(int flagTag)
        {
            switch (flagTag)
            {
                case 1:
                    return "red_flag_tag_order";
                case 2:
                    return "yellow_flag_tag_order";
                case 3:
                    return "green_flag_tag_order";
                case 4:
                    return "blue_flag_tag_order";
                case 5:
                    return "purple_flag_tag_order";
                default:
                    return "grey_flag_tag_order";
            }
        }

        /// <summary>
        /// Converts one order from the V2 list and detail APIs into a Trade with a single Order
        /// line. Fields come from nested objects: orderBaseInfo, orderNote, orderAddress,
        /// orderLogisticsInfo, orderItemInfo, orderRefundList and subOrderInfo. Returns null when
        /// orderBaseInfo is missing. Masked receiver fields are stored as masked text, a newline
        /// and encrypted text, which DecryptMaskTrades later splits.
        /// </summary>
        public static Trade ParseTbTradeV2(string nick, JsonObject json)
        {
            Trade trade = new Trade();
            trade.TradeFrom = "KS";
            if (nick.StartsWith("KS:"))
            {
                trade.SellerNick = nick;
            }
            else
            {
                trade.SellerNick = "KS:" + nick;
            }
            trade.Type = "fixed";
            // SellerNick and Type are already set here, but the partly filled trade is discarded
            // when this check fails.
            if (!json.Contains("orderBaseInfo"))
            {
                return null;
            }
            JsonObject orderBaseInfo = json["orderBaseInfo"] as JsonObject;
            long tid = GetLongValue(orderBaseInfo["oid"]);
            trade.Tid = tid;
            if (orderBaseInfo.Contains("buyerNick"))
                trade.BuyerNick = GetStringValue(orderBaseInfo["buyerNick"]);
            // buyerOpenId stands in for the nick when buyerNick is empty; the consignee name is
            // the next fallback, further down.
            if (string.IsNullOrEmpty(trade.BuyerNick) && orderBaseInfo.Contains("buyerOpenId"))
                trade.BuyerNick = GetStringValue(orderBaseInfo["buyerOpenId"]);
            //下单时间
            var createTime = GetLongValue(orderBaseInfo["createTime"]);
            trade.Created = ParseDateTime(createTime).ToString("yyyy-MM-dd HH:mm:ss");
            //修改时间
            var updateTime = GetLongValue(orderBaseInfo["updateTime"]);
            trade.Modified = ParseDateTime(updateTime).ToString("yyyy-MM-dd HH:mm:ss");
            //支付时间
            if (orderBaseInfo.Contains("payTime"))
            {
                var payTime = GetLongValue(orderBaseInfo["payTime"]);
                if (payTime > 0)
                {
                    trade.PayTime = ParseDateTime(payTime).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            //发货时间
            if (orderBaseInfo.Contains("sendTime"))
            {
                var consignTime = GetLongValue(orderBaseInfo["sendTime"]);
                if (consignTime > 0)
                {
                    trade.ConsignTime = ParseDateTime(consignTime).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            //退款时间
            if (orderBaseInfo.Contains("refundTime"))
            {
                var refundTime = GetLongValue(orderBaseInfo["refundTime"]);
                if (refundTime > 0)
                {
                    ParseDateTime(refundTime).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            //指定发货时间
            //preSale 是否为预售订单  0预售单，1非预售单.
            int preSale = 0;
            if (orderBaseInfo.Contains("preSale"))
            {
                preSale = GetIntValue(orderBaseInfo["preSale"]);
            }
            // 0 means no promised time, which leaves TradeAttr unset below.
            long promiseTimeStampOfDelivery = 0;
            if (preSale <= 0)
            {
                if (orderBaseInfo.Contains("promiseTimeStampOfDelivery"))
                {
                    promiseTimeStampOfDelivery = GetLongValue(orderBaseInfo["promiseTimeStampOfDelivery"]);
                }
            }
            else
            {
                if (orderBaseInfo.Contains("validPromiseShipmentTimeStamp"))
                {
                    promiseTimeStampOfDelivery = GetLongValue(orderBaseInfo["promiseTimeStampOfDelivery"]);
                }
            }
            // A ship-by deadline is recorded only for paid orders, as a small JSON string with one
            // last_ship_time field in local time.
            if (promiseTimeStampOfDelivery > 0 && trade.PayTime != null)
            {
                DateTime tsp = ParseDateTime(promiseTimeStampOfDelivery);
                // Built by string concatenation, so TradeAttr holds exactly this one key.
                trade.TradeAttr = "{\"last_ship_time\":\"" + tsp.ToString("yyyy-MM-dd HH:mm:ss") + "\"}";
            }
            //留言
            if (orderBaseInfo.Contains("remark"))
            {
                trade.BuyerMessage = GetStringValue(orderBaseInfo["remark"]);
            }

            int st = GetIntValue(orderBaseInfo["status"]);
            switch (st)
            {
                case 10:
                    trade.Status = "WAIT_BUYER_PAY";//等待买家付款
                    break;
                case 30:
                    trade.Status = "WAIT_SELLER_SEND_GOODS";//买家已付款，等待卖家发货
                    break;
                case 40:
                    trade.Status = "WAIT_BUYER_CONFIRM_GOODS";//卖家已发货，等待买家签收
                    break;
                case 50:
                    trade.Status = "TRADE_BUYER_SIGNED";// 买家已签收，等待打款给商家
                    break;
                case 70:
                    trade.Status = "TRADE_FINISHED";//交易完成，已打款给商家
                    break;
                case 80:
                    if (trade.PayTime == null)
                    {
                        trade.Status = "TRADE_CLOSED_BY_TAOBAO";//交易关闭
                    }
                    else if (trade.ConsignTime == null)
                    {
                        trade.Status = "TRADE_CLOSED";
                    }
                    else
                    {
                        trade.Status = "TRADE_FINISHED";
                    }
                    break;
                default:
                    trade.Status = "Unknown";
                    break;
            }
            //商家备注

            if (json.Contains("orderNote"))
            {
                // Only the first note entry is used, for both the memo text and the flag colour.
                // The direct casts require note and flagTagCode to be strings.
                JsonObject orderNote = json["orderNote"] as JsonObject;
                if (orderNote.Contains("orderNoteInfo"))
                {
                    JsonArray noteInfos = orderNote["orderNoteInfo"] as JsonArray;
                    if (noteInfos.Count > 0)
                    {
                        JsonObject noteInfo = noteInfos.GetObject(0);
                        trade.SellerMemo = (string)noteInfo["note"];
                        string flagTagCode = (string)noteInfo["flagTagCode"];
                        trade.SellerFlag = GetFlagValue(flagTagCode);
                    }
                }
            }

            //加密地址获取
            if (json.Contains("orderAddress"))
            {
                // Plain values take priority. When a plain field is empty and an encrypted form
                // exists, the field becomes the desensitised text, a newline and the encrypted
                // text.
                JsonObject address = json["orderAddress"] as JsonObject;
                string name = null;
                if (address.Contains("consignee"))
                {
                    //收件人姓名，可能为空，此时需要去掉\n和后面的字符
                    trade.ReceiverName = GetStringValue(address["consignee"]);
                    // name keeps only the part before any newline; it feeds the BuyerNick fallback
                    // at the end of this block.
                    name = trade.ReceiverName;
                }
                if (string.IsNullOrEmpty(trade.ReceiverName) && address.Contains("encryptedConsignee"))
                {
                    //收件人姓名，可能为空，此时需要去掉\n和后面的字符
                    trade.ReceiverName = GetStringValue(address["desensitiseConsignee"]);
                    name = trade.ReceiverName;
                    trade.ReceiverName += "\n";
                    trade.ReceiverName += GetStringValue(address["encryptedConsignee"]);
                }
                if (address.Contains("mobile"))
                {
                    trade.ReceiverMobile = GetStringValue(address["mobile"]);
                }
                //可能为空，此时需要去掉\n和后面的字符
                if (string.IsNullOrEmpty(trade.ReceiverMobile) && address.Contains("encryptedMobile"))
                {
                    // Same masked-newline-encrypted layout as the name; DecryptMaskTrades moves
                    // the encrypted part into Sid.
                    trade.ReceiverMobile = GetStringValue(address["desensitiseMobile"]);
                    trade.ReceiverMobile += "\n";
                    trade.ReceiverMobile += GetStringValue(address["encryptedMobile"]);
                }
                if (address.Contains("address"))
                {
                    trade.ReceiverAddress = GetStringValue(address["address"]);
                }
                if (string.IsNullOrEmpty(trade.ReceiverAddress) && address.Contains("encryptedAddress"))
                {
                    // The address follows the same layout; its encrypted part is later parked in
                    // Snapshot.
                    trade.ReceiverAddress = GetStringValue(address["desensitiseAddress"]);
                    trade.ReceiverAddress += "\n";
                    trade.ReceiverAddress += GetStringValue(address["encryptedAddress"]);
                }
                if (address.Contains("province"))
                {
                    trade.ReceiverState = GetStringValue(address["province"]);
                }
                if (address.Contains("city"))
                {
                    trade.ReceiverCity = GetStringValue(address["city"]);
                }
                if (address.Contains("district"))
                {
                    trade.ReceiverDistrict = GetStringValue(address["district"]);
                }
                if (address.Contains("town"))
                {
                    // ReceiverTown is filled only here; ParseTbTrade never sets it.
                    trade.ReceiverTown = GetStringValue(address["town"]);
                }

                // A province that ends with the city suffix character is copied into City, and
                // State keeps it without that last character. A value X市 gives City X市 and State
                // X.
                if (trade.ReceiverState != null && trade.ReceiverState.EndsWith("市"))
                {
                    trade.ReceiverCity = trade.ReceiverState;
                    trade.ReceiverState = trade.ReceiverState.Remove(trade.ReceiverState.Length - 1);
                }

                if (string.IsNullOrEmpty(trade.BuyerNick))
                {
                    trade.BuyerNick = name; //买家昵称
                }
            }

            string expressNo = null;
            long expressCode = 0;
            //物流信息
            if (json.Contains("orderLogisticsInfo"))
            {
                // Only the first logistics entry is used; its numeric code is resolved to a
                // company name for the order line further down.
                JsonArray arrayOrderLogisticsInfo = json["orderLogisticsInfo"] as JsonArray;
                if (arrayOrderLogisticsInfo.Count > 0)
                { 
                    JsonObject orderLogisticsInfo = arrayOrderLogisticsInfo.GetObject(0);
                    expressNo = GetStringValue(orderLogisticsInfo["expressNo"]);
                    expressCode = GetLongValue(orderLogisticsInfo["expressCode"]);
                }
            }

            //总件数 总数量 等款项改为采用订单明细内容累加
            long total_orders = 0;
            double total_fee = 0;
            double total_discountfee = 0;
            if (json.Contains("orderItemInfo"))
            {
                // V2 details carry a single item object, so exactly one Order is built.
                JsonObject good = json["orderItemInfo"] as JsonObject;

                trade.Orders = new List<Order>();
                Order order = new Order();
                order.Tid = trade.Tid;
                order.Oid = trade.Tid * 100L + 1;//分配一个子单ID
                order.SellerNick = trade.SellerNick;
                order.OrderFrom = trade.TradeFrom;

                //外部商品ID
                order.NumIid = GetLongValue(good["itemId"]);

                //规格ID(映射SKUId)
                if (good.Contains("skuId"))
                {
                    long skuId = GetLongValue(good["skuId"]);
                    if (skuId > 0)
                    {
                        order.SkuId = skuId.ToString();
                    }
                }

                //标题
                order.Title = GetStringValue(good["itemTitle"]);

                //商品图（待找回给出订单结构体）
                if (good.Contains("itemPicUrl"))
                {
                    order.PicPath = GetStringValue(good["itemPicUrl"]);
                }

                //SKU卖家编码
                if (good.Contains("skuNick"))
                {
                    order.OuterSkuId = GetStringValue(good["skuNick"]);
                }

                //规格信息
                if (good.Contains("skuDesc"))
                {
                    string skuDesc = GetStringValue(good["skuDesc"]);
                    //加入规格
                    order.SkuPropertiesName = string.Format("{0}:{1}", "SKU规格", skuDesc);
                }

                //商品销售数量
                order.Num = GetLongValue(good["num"]);
                total_orders += order.Num;

                //原价
                double price = GetLongValue(good["price"]) / 100d;
                order.Price = price.ToString();

                //折扣金额
                double discountFee = GetLongValue(good["discountFee"]) / 100d;
                order.DiscountFee = discountFee.ToString();
                total_discountfee += discountFee;

                //总价 原价*数量
                double totalFee = (price * order.Num) - discountFee;
                order.TotalFee = totalFee.ToString();
                total_fee += totalFee;

                //最终商品支付金额
                order.Payment = ((price * order.Num) - discountFee).ToString();

                //发货时间
                order.ConsignTime = trade.ConsignTime;

                trade.Orders.Add(order);

                // Always true here, because the list was just created with this one order.
                if (trade.Orders.Count == 1)
                {
                    trade.NumIid = order.NumIid;//商品数字ID
                    trade.Price = order.Price;//商品价格
                    trade.Title = order.Title;//交易标题, 以店铺名作为此标题的值(created 是必填字段)
                    trade.PicPath = order.PicPath;//商品图片绝对路径
                }


                //表示售后活动中订单的维度，有值表示一个售后活动，无售后活动则为空(通过判断是否存在售后活动确认退款状态)
                if (json.Contains("orderRefundList"))
                {
                    JsonArray arrayOrderRefundInfo = json["orderRefundList"] as JsonArray;
                    if (arrayOrderRefundInfo.Count > 0)
                    {
                        // Only the first refund entry is considered.
                        JsonObject orderRefundInfo = arrayOrderRefundInfo.GetObject(0);
                        //退款ID
                        order.RefundId = GetLongValue(orderRefundInfo["refundId"]);
                        //订单状态
                        order.Status = trade.Status;
                        //售后状态
                        int rs = GetIntValue(orderRefundInfo["refundStatus"]);
                        // Item-level mapping of the refund code. The block after the gift loop
                        // maps the same first refund again with ParseRefundStatus and overwrites
                        // RefundStatus, so that second mapping is the one that remains.
                        switch (rs)
                        {
                            case 10:
                            case 11:
                            case 50:
                                //待处理
                                order.RefundStatus = "WAIT_SELLER_AGREE";
                                break;
                            case 20:
                            case 21:
                            case 22:
                            case 23:
                                //已拒绝
                                order.RefundStatus = "SELLER_REFUSE_BUYER";
                                break;
                            case 30:
                            // 45 is grouped with waiting-for-return here, while ParseRefundStatus,
                            // which runs later, maps it to WAIT_BUYER_PROCESS.
                            case 45:
                                //待买家回寄
                                order.RefundStatus = "WAIT_BUYER_RETURN_GOODS";
                                break;
                            case 40:
                                //待发货
                                order.RefundStatus = "WAIT_SELLER_CONFIRM_GOODS";
                                break;
                            case 60:
                                //退款成功
                                order.RefundStatus = "SUCCESS";
                                break;
                            case 70:
                                //已关闭
                                order.RefundStatus = "CLOSED";
                                break;
                        }
                    }
                }

                //物流信息数据兼容
                if (expressCode > 0)
                {
                    // Only non-zero express codes are resolved. Ids missing from the map still
                    // produce the generic fallback name through GetLogisticsName.
                    order.LogisticsCompany = GetLogisticsName(expressCode);
                    order.InvoiceNo = expressNo;
                }
            }
            
            //子单的附属信息，例如赠品等
            if (json.Contains("subOrderInfo"))
            {
                // Each sub-order becomes a PromotionDetail describing a gift. It holds the
                // sub-order oid as Id, the item id, the title with sku text appended, the
                // quantity, goodsCode as PromotionId and skuNick as PromotionName.
                JsonArray arraySubOrderInfo = json["subOrderInfo"] as JsonArray;
                if (arraySubOrderInfo.Count > 0)
                {
                    trade.PromotionDetails = new List<PromotionDetail>();
                    for (int i = 0; i < arraySubOrderInfo.Count; i++)
                    {
                        JsonObject subOrderInfo = arraySubOrderInfo.GetObject(i);

                        PromotionDetail subOrder = new PromotionDetail();
                        subOrder.Tid = trade.Tid;
                        if (subOrderInfo.Contains("subOrderBaseInfo"))
                        {
                            JsonObject subOrderBaseInfo = subOrderInfo["subOrderBaseInfo"] as JsonObject;

                            //子单号
                            subOrder.Id = GetLongValue(subOrderBaseInfo["oid"]);
                        }
                        if (subOrderInfo.Contains("subOrderItemInfo"))
                        {
                            JsonObject subOrderItemInfo = subOrderInfo["subOrderItemInfo"] as JsonObject;
                            subOrder.GiftItemId = GetStringValue(subOrderItemInfo["itemId"]);
                            subOrder.GiftItemName = GetStringValue(subOrderItemInfo["itemTitle"]);
                            string skuDesc2 = GetStringValue(subOrderItemInfo["skuDesc"]);
                            if (!string.IsNullOrEmpty(skuDesc2))
                            {
                                subOrder.GiftItemName = subOrder.GiftItemName + " " + skuDesc2;
                            }
                            subOrder.GiftItemNum = GetStringValue(subOrderItemInfo["num"]);
                            subOrder.PromotionId = GetStringValue(subOrderItemInfo["goodsCode"]);
                            subOrder.PromotionName = GetStringValue(subOrderItemInfo["skuNick"]);
                        }
                        // An entry without subOrderBaseInfo or subOrderItemInfo still adds a
                        // PromotionDetail that has only Tid set.
                        trade.PromotionDetails.Add(subOrder);
                    }
                }
            }

            //表示售后活动中订单的维度，有值表示一个售后活动，无售后活动则为空
            if (json.Contains("orderRefundList"))
            {
                JsonArray arrayOrderRefundInfo = json["orderRefundList"] as JsonArray;
                if (arrayOrderRefundInfo.Count > 0)
                {
                    JsonObject orderRefundInfo = arrayOrderRefundInfo.GetObject(0);
                    //退款ID
                    long refundId = GetLongValue(orderRefundInfo["refundId"]);

                    //售后状态
                    int rs = GetIntValue(orderRefundInfo["refundStatus"]);
                    // Overwrites what the switch above assigned, using ParseRefundStatus. It needs
                    // trade.Orders, which exists only when orderItemInfo was present.
                    if (trade.Orders.Count > 0)
                    {
                        trade.Orders[0].RefundId = refundId;
                        trade.Orders[0].RefundStatus = ParseRefundStatus(rs);
                    }
                }
            }

            //快递费
            double post_fee = GetLongValue(orderBaseInfo["expressFee"]) / 100d;
            trade.PostFee = post_fee.ToString();

            // Num is the single line's quantity.
            trade.Num = total_orders;
            trade.TotalFee = total_fee.ToString();//商品金额（折扣前总金额）
            // Money from orderBaseInfo: payment is totalFee (the amount paid), discountfee is the
            // item total minus payment, and dif is the order discountFee minus the item discounts.
            // Example: item total 34.8, item discounts 5, totalFee 3000 and discountFee 800 give
            // payment 30, discountfee 4.8 and dif 3. DiscountFee is then 7.8, and with no postage
            // Payment is 30 + 0 − 3 = 27.
            double payment = GetLongValue(orderBaseInfo["totalFee"]) / 100d;//订单实付金额

            //订单层的折扣金额
            double discountfee = total_fee - payment;

            //子订单的折扣金额+赠品金额
            double dif2 = GetLongValue(orderBaseInfo["discountFee"]) / 100d;
            double dif = dif2 - total_discountfee;
            trade.DiscountFee = (dif + discountfee).ToString();//卖家给与买家的减价优惠，仅仅是自己店铺内的促销活动，前端不可见。
            trade.Payment = (payment + post_fee - dif).ToString();

            return trade;
        }

        //添加备注
        public static string AddNote(string nick, string accessToken, long orderId, int flag, string note)
        {
            // Adds or replaces the seller note on an order with a signed POST and returns null on
            // success or an error message. A flag of 0 or below is sent as 6, and an empty note is
            // sent as a one-character NUL string rather than left out. On a token error it
            // refreshes once and calls itself with nick null, so a second token error ends there.
            string errorMsg = null;
            //api方法接口
            string method = "open.seller.order.note.add";
            JsonObject param_json = new JsonObject();
            param_json.Put("orderId", orderId);
            param_json.Put("flag", (flag <= 0 ? 6 : flag));
            if (!string.IsNullOrEmpty(note))
            {
                param_json.Put("note", note);
            }
            else
            {
                param_json.Put("note", "\0"); 
            }
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            // Signed before RequestApi, because POST requests never pass through BuildApiUrl.
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));

            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            // nick is dropped on the retry, which turns off the
                                            // refresh branch for the repeated call.
                                            return AddNote(null, accessToken, orderId, flag, note);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return errorMsg;
        }

        //发货(全部订单只使用单个物流，使用该接口)
        public static string GoodsDeliver(string nick, string accessToken, long orderId, string logisticsCode, string expressNo)
        {
            // Marks an order as shipped under one tracking number. The local courier code is
            // converted by GetLogisticsId, so unknown codes go out as 9999, and LB or HTKY as the
            // JTSD id. Signed POST, one refresh-and-retry with nick null, null on success.
            string errorMsg = null;
            //api方法接口
            string method = "open.seller.order.goods.deliver";
            JsonObject param_json = new JsonObject();
            param_json.Put("orderId", orderId);
            param_json.Put("expressCode", GetLogisticsId(logisticsCode));
            param_json.Put("expressNo", expressNo);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            // Retry without nick, as in AddNote.
                                            return GoodsDeliver(null, accessToken, orderId, logisticsCode, expressNo);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return errorMsg;
        }

        //发货(批量赠品发货)
        public static string CheckAndDeliverGift(string nick, string accessToken, long orderId, string logisticsCode, string expressNo)
        {
            // Ships the gift sub-orders of an order. It fetches the V2 detail, builds one {oid,
            // deliveryNum} entry per subOrderInfo element, and passes them to GoodsSplitDeliver
            // with the given tracking number. If the detail has no subOrderInfo field at all,
            // nothing is shipped and null is returned; an empty array gives the no-gifts message
            // instead.
            string errorMsg = null;
            //api方法接口
            string method = "open.order.detail";
            JsonObject param_json = new JsonObject();
            param_json.Put("oid", orderId);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            ResponseResult result = RequestApi(true, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        if (json.Contains("data")
                            && json.Contains("data"))
                        {
                            JsonObject orders = json["data"] as JsonObject;
                            if (orders.Contains("subOrderInfo"))
                            {
                                JsonArray deliverGoodsInfoList = new JsonArray();
                                JsonArray subOrderInfo = orders["subOrderInfo"] as JsonArray;
                                if (subOrderInfo.Count > 0)
                                {
                                    //循环记录到list
                                    for (int i = 0; i < subOrderInfo.Count; i++)
                                    {
                                        //转换格式
                                        JsonObject subOrderBaseDeliver = subOrderInfo.GetObject(i);
                                        JsonObject subOrder = new JsonObject();
                                        if (subOrderBaseDeliver.Contains("subOrderBaseInfo"))
                                        {
                                            JsonObject subOrderBaseInfo = subOrderBaseDeliver["subOrderBaseInfo"] as JsonObject;
                                            // oid and num are copied as returned, without
                                            // conversion. A sub-order that lacks either part
                                            // yields an entry without that field.
                                            subOrder.Put("oid", subOrderBaseInfo["oid"]);
                                        }
                                        if (subOrderBaseDeliver.Contains("subOrderItemInfo"))
                                        {
                                            JsonObject subOrderItemInfo = subOrderBaseDeliver["subOrderItemInfo"] as JsonObject;
                                            subOrder.Put("deliveryNum", subOrderItemInfo["num"]);
                                        }
                                        deliverGoodsInfoList.Add(subOrder);
                                    }

                                }
                                if (deliverGoodsInfoList.Count > 0)
                                {
                                    // GoodsSplitDeliver does its own token handling, and its
                                    // message, or null, becomes this method's result.
                                    errorMsg = GoodsSplitDeliver(nick, accessToken, orderId, deliverGoodsInfoList, logisticsCode, expressNo);
                                }
                                else
                                {
                                    errorMsg = "没有可发货的赠品";
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            // Retry without nick, so a second token error is
                                            // reported rather than refreshed again.
                                            return CheckAndDeliverGift(null, accessToken, orderId, logisticsCode, expressNo);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return errorMsg;
        }

        //发货(批量赠品发货)
        public static string GoodsSplitDeliver(string nick, string accessToken, long orderId, JsonArray deliveryGoodsInfoList, string logisticsCode, string expressNo)
        {
            // Ships selected items of an order in one package through
            // open.order.goods.split.deliver. The goods list, express code and tracking number
            // form a single deliveryItemInfoList entry, keyed by mainOrderId. The caller's
            // JsonArray is embedded as it is, and the same array object is reused on the token
            // retry.
            string errorMsg = null;
            //api方法接口
            string method = "open.order.goods.split.deliver";
            JsonObject param_deliveryItemInfoList = new JsonObject();
            param_deliveryItemInfoList.Put("expressCode", GetLogisticsId(logisticsCode));
            param_deliveryItemInfoList.Put("expressNo", expressNo);
            param_deliveryItemInfoList.Put("deliveryGoodsInfoList", deliveryGoodsInfoList);
            JsonArray deliveryItemInfoList = new JsonArray();
            deliveryItemInfoList.Add(param_deliveryItemInfoList);
            JsonObject param_json = new JsonObject();
            param_json.Put("deliveryItemInfoList", deliveryItemInfoList);
            param_json.Put("mainOrderId", orderId);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            return GoodsSplitDeliver(null, accessToken, orderId, deliveryGoodsInfoList, logisticsCode, expressNo);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return errorMsg;
        }

        /// <summary>
        /// Changes the tracking data of an order that has already shipped. It has the same
        /// parameter shape as GoodsDeliver (orderId, expressCode from GetLogisticsId, expressNo)
        /// and the same single refresh-and-retry rule.
        /// </summary>
        public static string LogisticsUpdate(string nick, string accessToken, long orderId, string logisticsCode, string expressNo)
        {
            string errorMsg = null;
            //api方法接口
            string method = "open.seller.order.logistics.update";
            JsonObject param_json = new JsonObject();
            param_json.Put("orderId", orderId);
            param_json.Put("expressCode", GetLogisticsId(logisticsCode));
            param_json.Put("expressNo", expressNo);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            return LogisticsUpdate(null, accessToken, orderId, logisticsCode, expressNo);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return errorMsg;
        }

        /// <summary>
        /// Adds an extra tracking number to an order. This API names the order id oid rather than
        /// orderId; signing, error handling and the retry match LogisticsUpdate.
        /// </summary>
        public static string LogisticsAppend(string nick, string accessToken, long orderId, string logisticsCode, string expressNo)
        {
            string errorMsg = null;
            //api方法接口
            string method = "open.seller.order.goods.logistics.append";
            JsonObject param_json = new JsonObject();
            param_json.Put("oid", orderId);
            param_json.Put("expressCode", GetLogisticsId(logisticsCode));
            param_json.Put("expressNo", expressNo);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            return LogisticsAppend(null, accessToken, orderId, logisticsCode, expressNo);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return errorMsg;
        }

        /// <summary>
        /// Downloads refunds updated since beginTime, window by window like RequestTrades, using
        /// open.seller.order.refund.pcursor.list with type 9 and three refunds per page. The list
        /// supplies only refund ids. Each refund is then fetched with RequestRefund, which also
        /// loads its order, so one page costs several API calls. Any per-refund error aborts the
        /// current window.
        /// </summary>
        public static List<Refund> RequestRefundList(string nick, string accessToken, DateTime beginTime, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            bool? isOkRefreshToken = null;
            int callBurstForLoop = 0;
            List<Refund> refundsResult = new List<Refund>();

            DateTime now = AppCache.SystemTime;
            TimeSpan timeSpan = now - beginTime;

            //以1天为步进单位，然后汇总
            int stepTimes = 60 * 24;//1天=1440分钟
            string sst = AppCache.GetSystemSettingValue("KuaiShouStepTimes", null);
            if (!string.IsNullOrEmpty(sst))
            {
                stepTimes = int.Parse(sst);
            }
            //按步进时间计算调用次数
            int callMax = (int)Math.Ceiling(timeSpan.TotalMinutes / stepTimes);

            // Sent as a number rather than a string. Three per page limits each page to three
            // detail fetches plus their order fetches.
            int pageSize = 3;

            DateTime timeNext = beginTime;
            for (int loop = 1; loop <= callMax; loop++)
            {
                //计算下一天开始时间
                timeNext = beginTime.AddMinutes(stepTimes * (loop - 1));
                if (timeNext.CompareTo(now) >= 0)
                {
                    break;
                }
                List<Refund> records = new List<Refund>();
                int totalTimes = 0;
                string pcursor = string.Empty;
                //分页
                for (int page = 1; page < int.MaxValue; page++)
                {
                    JsonObject param_json = new JsonObject();
                    param_json.Put("type", 9);
                    param_json.Put("beginTime", ParseTimeStamp(timeNext) * 1000);
                    DateTime nexGet = timeNext.AddMinutes(stepTimes);
                    param_json.Put("endTime", ParseTimeStamp(nexGet) * 1000);
                    // Traces the window range every time a page is requested.
                    Utility.WriteLine(timeNext.ToString() + "至" + nexGet.ToString());
                    param_json.Put("pageSize", pageSize);
                    param_json.Put("queryType", 2);//按照最近更新时间查询
                    param_json.Put("sort", 2); //按照订单更新时间正序
                    param_json.Put("pcursor", pcursor);
                    
                    string method = "open.seller.order.refund.pcursor.list";
                    NameValueCollection paras = new NameValueCollection();
                    paras.Add("appkey", CLIENT_ID);
                    paras.Add("method", method);
                    paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
                    paras.Add("version", "1");
                    paras.Add("access_token", accessToken);
                    paras.Add("param", param_json.ToString());                   

                    ResponseResult result = RequestApi(true, paras, method);
                    if ((result.Status).Equals(HttpStatusCode.OK))
                    {
                        JsonObject json = new JsonObject();
                        try
                        {
                            json.Import(new JsonTextReader(new StringReader(result.Text)));
                            //错误返回转换
                            ResponseError re = ParseError(json);
                            if (re == null)
                            {
                                if (!json.Contains("data"))
                                {
                                    break;
                                }
                                JsonObject data = json["data"] as JsonObject;
                                if (!data.Contains("refundOrderInfoList"))
                                {
                                    break;
                                }
                                JsonArray refunds = data["refundOrderInfoList"] as JsonArray;

                                //检查订单是否返回
                                for (int i = 0; i < refunds.Count; i++)
                                {
                                    // accessToken is passed by ref, so a token refreshed inside
                                    // RequestRefund is used for the rest of this loop.
                                    long refundId = GetLongValue(refunds.GetObject(i)["refundId"]);

                                    //转换格式
                                    Refund refund = RequestRefund(nick, ref accessToken, refundId, null, out errorMsg);
                                    // Up to two extra attempts, three seconds apart, for a refund
                                    // that hit the rate limit. The substring test also matches the
                                    // full message checked by the trade loops.
                                    for (int bax=0; errorMsg != null && errorMsg.Contains("请调整调用频率") && bax < 2; bax++)
                                    {
                                        Utility.WriteLine("RequestRefund(" + refundId + ") 调整调用频率 Sleep 3s");
                                        System.Threading.Thread.Sleep(3 * 1000);
                                        refund = RequestRefund(nick, ref accessToken, refundId, null, out errorMsg);
                                    }

                                    if (errorMsg != null)
                                    {
                                        break;
                                    }
                                    
                                    //判断退单退款，有重复信息的退款
                                    if (refund != null && !ExistsRefundId(refundsResult, refund.RefundId))
                                    {
                                        // Duplicates are checked against refundsResult, which
                                        // holds only earlier windows.
                                        records.Add(refund);
                                    }
                                }
                                if (errorMsg != null)
                                {
                                    break;
                                }
                                // totalSize from the first page is used only in the progress trace
                                // line below.
                                if (page == 1)
                                {
                                    totalTimes = GetIntValue(data["totalSize"]);
                                }
                                Utility.WriteLine(string.Format("page={0} count={1}, finish={2}/{3}", page, refunds.Count, records.Count, totalTimes));

                                //检查是否已经最后
                                pcursor = data["pcursor"] as string;
                                if ("nomore".Equals(pcursor))
                                {
                                    break;
                                }
                            }
                            else if ("28".Equals(re.Error)
                                || "22".Equals(re.Error)
                                || "24".Equals(re.Error)
                                || "25".Equals(re.Error))
                            {
                                if (!isOkRefreshToken.HasValue)
                                {
                                    isOkRefreshToken = RefreshTokenOk(nick, ref accessToken);
                                    if (isOkRefreshToken.HasValue && isOkRefreshToken.Value)
                                    {
                                        --page;
                                        continue;
                                    }
                                    errorMsg = re.Message;
                                    break;
                                }
                                errorMsg = re.Message;
                                break;
                            }
                            else
                            {
                                errorMsg = re.Message;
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
                        errorMsg = "无法访问快手服务：" + Utility.ParseError(result.Status).Message;
                        break;
                    }
                }

                //成功返回
                if (records.Count > 0 && errorMsg == null)
                {
                    //添加到返回结果
                    refundsResult.AddRange(records);
                }

                if (reportProgress != null)
                {
                    reportProgress(callMax, loop);
                }

                if (errorMsg != null)
                {
                    // Window-level retry after a rate limit: substring match, a three-second pause
                    // and the same limit of ten retries per call.
                    if (errorMsg.Contains("请调整调用频率") && callBurstForLoop < 10)
                    {
                        Utility.WriteLine("调整调用频率 Sleep 3s");
                        System.Threading.Thread.Sleep(3 * 1000);
                        errorMsg = null;
                        --loop;
                        ++callBurstForLoop;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return refundsResult;
        }

        /// <summary>
        /// Linear scan by RefundId, like ExistsTid.
        /// </summary>
        private static bool ExistsRefundId(List<Refund> refundsResult, long refundId)
        {
            foreach (Refund refund in refundsResult)
            {
                if (refund.RefundId.Equals(refundId))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Fetches one refund by id and converts it with ParseTbRefund. When no trade is given, the
        /// related order is loaded with RequestTradeV2 using the refund's oid; if that fails, its
        /// errorMsg is kept and no refund is returned. A token error refreshes and retries, and the
        /// caller's accessToken is updated through ref.
        /// </summary>
        public static Refund RequestRefund(string nick, ref string accessToken, long refundId, Trade trade, out string errorMsg)
        {
            errorMsg = null;
            //api方法接口
            string method = "open.seller.order.refund.detail";
            JsonObject param_json = new JsonObject();
            param_json.Put("refundId", refundId);
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            ResponseResult result = RequestApi(true, paras, method);
            Refund found = null;
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        if (json.Contains("data")
                            && json.Contains("data"))
                        {
                            JsonObject orders = json["data"] as JsonObject;
                            long oid = GetLongValue(orders["oid"]);
                            if (trade == null)
                            {
                                // The order fetch writes to the same errorMsg, so its failure
                                // skips parsing below and becomes this method's error.
                                trade = RequestTradeV2(nick, accessToken, oid, out errorMsg);
                            }
                            if (string.IsNullOrEmpty(errorMsg))
                            {
                                found = ParseTbRefund(nick, orders, trade);
                            }
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            // trade is passed along, so an order already fetched
                                            // is not requested again on the retry.
                                            return RequestRefund(nick, ref accessToken, refundId, trade, out errorMsg);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return found;
        }

        /// <summary>
        /// Maps a refund detail to the program's Refund. Money is in cents, and the related order
        /// line is found by skuId. AlipayNo carries the raw updateTime milliseconds, the value
        /// AgreeRefund expects as refundVersion. Without a matching line the title keeps its
        /// placeholder, and TotalFee and Price equal the refund amount.
        /// </summary>
        private static Refund ParseTbRefund(string nick, JsonObject json, Trade trade)
        {
            Refund refund = new Refund();
            if (nick.StartsWith("KS:"))
            {
                refund.SellerNick = nick;
            }
            else
            {
                refund.SellerNick = "KS:" + nick;
            }
            refund.RefundId = GetLongValue(json["refundId"]);
            refund.Tid = GetLongValue(json["oid"]);
            refund.BuyerNick = GetStringValue(json["buyerOpenId"]);
            int statusRef = GetIntValue(json["status"]);
            //退款状态
            refund.Status = ParseRefundStatus(statusRef);
            //是否货到退款 (快手没有这项,使用换货类型替代)
            int handlingWay = GetIntValue(json["handlingWay"]);
            // handlingWay 1 or 3 counts as returning goods; 3 is also treated as an exchange,
            // which prefixes the reason further down.
            refund.HasGoodReturn = (handlingWay == 1 || handlingWay == 3);
            //退款申请时间
            long gmt_create = GetLongValue(json["createTime"]);
            refund.Created = ParseDateTime(gmt_create).ToString("yyyy-MM-dd HH:mm:ss");
            //退款修改时间
            long gmt_modified = GetLongValue(json["updateTime"]);
            refund.AlipayNo = gmt_modified.ToString();
            refund.Modified = ParseDateTime(gmt_modified).ToString("yyyy-MM-dd HH:mm:ss");
            //举报期限
            if ((!"SUCCESS".Equals(refund.Status))
                && (!"CLOSED".Equals(refund.Status))
                && json.Contains("expireTime"))
            {
                // A reminder deadline is attached only to refunds that are neither SUCCESS nor
                // CLOSED and that carry expireTime.
                refund.RefundRemindTimeout = new RefundRemindTimeout();
                refund.RefundRemindTimeout.ExistTimeout = true;
                long expireTime = GetLongValue(json["expireTime"]);
                refund.RefundRemindTimeout.Timeout = ParseDateTime(expireTime).ToString("yyyy-MM-dd HH:mm:ss");
            }

            //物流单号
            if (json.Contains("logisticsInfo"))
            {
                JsonObject logisticsInfo = json["logisticsInfo"] as JsonObject;
                refund.Sid = GetStringValue(logisticsInfo["expressNo"]);
                // The express code is resolved through GetLogisticsName; unknown ids produce the
                // generic fallback name.
                int expressCode = GetIntValue(logisticsInfo["expressCode"]);
                refund.CompanyName = GetLogisticsName(expressCode);
            }
            refund.ShippingType = "express";

            // Refunds waiting for the seller to confirm returned goods, but without a tracking
            // number, get a placeholder company name.
            if (refund.Status.Equals("WAIT_SELLER_CONFIRM_GOODS"))
            {
                if (string.IsNullOrEmpty(refund.Sid))
                {
                    //发货单不存在时,
                    refund.CompanyName = "[待查]";
                }
            }

            //busyview 1 未收到货 2 已收到货
            int busyview = GetIntValue(json["receiptStatus"]);
            // receiptStatus 1 and 2 map to not received and received; other values leave
            // GoodStatus unset.
            switch (busyview)
            {
                case 1:
                    refund.GoodStatus = "BUYER_NOT_RECEIVED";
                    break;
                case 2:
                    refund.GoodStatus = "BUYER_RECEIVED";
                    break;
            }

            //退款原因
            refund.Reason = GetStringValue(json["refundReasonDesc"]);
            if (handlingWay == 3)
            {
                refund.Reason = "[换货]" + refund.Reason;
            }
            //退款描述
            refund.Desc = GetStringValue(json["refundDesc"]);
            // The seller's refusal text and any exchange sku are appended to Desc, each behind its
            // fixed label and separated by commas. Desc A, refusal B and exchange sku C become A,
            // then B, then C, with the labels in front of B and C.
            string disDesc = GetStringValue(json["sellerDisagreeDesc"]);
            if (!string.IsNullOrEmpty(disDesc))
            {
                if (!string.IsNullOrEmpty(refund.Desc))
                {
                    refund.Desc += ",";
                }
                refund.Desc = refund.Desc + "卖家已拒绝:" + GetStringValue(json["sellerDisagreeDesc"]);
            }

            if (json.Contains("exchangeInfo"))
            {
                JsonObject exchangInfo = json["exchangeInfo"] as JsonObject;
                if (!string.IsNullOrEmpty(refund.Desc))
                {
                    refund.Desc += ",";
                }
                refund.Desc = refund.Desc + "换货:" + GetStringValue(exchangInfo["skuDesc"]);
            }

            // refundFee is read as an int of cents and divided as a float: 1990 becomes 19.9.
            refund.RefundFee = (GetIntValue(json["refundFee"]) / 100f).ToString();

            refund.Title = "未知(查询订单失败)";
            refund.TotalFee = refund.RefundFee;
            refund.Price = refund.RefundFee;
            // A productNum of 0 or a missing value is replaced below by the matched order line's
            // quantity.
            refund.Num = GetIntValue(json["productNum"]);
            long productInfo = GetLongValue(json["itemId"]);
            long skuId = GetLongValue(json["skuId"]);
            //获得一个订单的维度，一个售后单只能发起一个商品，退款时的售后数量
            if (trade != null && trade.Orders != null)
            {
                // Compares the skuId text with Order.SkuId, which is null when the line had no
                // positive skuId; refunds for such lines keep the placeholder values. Every
                // matching line is applied, so the last match wins.
                foreach (Order order in trade.Orders)
                {
                    //匹配SkuId 相同
                    if (skuId.ToString().Equals(order.SkuId))
                    {
                        refund.Oid = order.Oid;
                        refund.NumIid = order.NumIid;
                        refund.Title = order.Title;
                        refund.TotalFee = order.Payment;
                        refund.Price = order.Price;
                        if (refund.Num <= 0)
                        {
                            refund.Num = order.Num;
                        }
                        // The outer id prefers the sku-level seller code over the item-level one.
                        refund.OuterId = order.OuterIid;
                        if (!string.IsNullOrEmpty(order.OuterSkuId))
                        {
                            refund.OuterId = order.OuterSkuId;
                        }
                        if (!string.IsNullOrEmpty(order.SkuPropertiesName))
                        {
                            // GetSkuName turns the stored label:value spec into its value text, so
                            // the title gains the sku description.
                            refund.Title = refund.Title + " " + GetSkuName(order.SkuPropertiesName);
                        }
                        refund.OrderStatus = order.Status;
                    }
                }
            }
            return refund;
        }

        /// <summary>
        /// Maps refund-level status codes. Unlike the item-level switches in the trade parsers, 20
        /// and 50 mean waiting for the platform, 12 means refused and 45 means waiting for the
        /// buyer. Any unknown code also falls back to waiting for the platform.
        /// </summary>
        private static string ParseRefundStatus(int status)
        {
            switch (status)
            {
                case 10:
                    //已经发起主动退款
                    return "WAIT_SELLER_AGREE";
                case 12:
                    //拒绝退货
                    return "SELLER_REFUSE_BUYER";
                case 20:
                case 50:
                    return "WAIT_PLATFORM_PROCESS";
                case 30:
                    //待买家回寄
                    return "WAIT_BUYER_RETURN_GOODS";
                case 40:
                    //待发货
                    return "WAIT_SELLER_CONFIRM_GOODS";
                case 45:
                    return "WAIT_BUYER_PROCESS";
                case 60:
                    //退款成功
                    return "SUCCESS";
                case 70:
                    //已关闭
                    return "CLOSED";
            }
            return "WAIT_PLATFORM_PROCESS";
        }

        /// <summary>
        /// Reduces a spec string such as color:red;size:38 to its values, giving red 38 with a
        /// trailing space. The text is split on ; only when one appears after the first character,
        /// and each part on an ASCII or full-width colon. A part with neither colon makes the
        /// method return the input unchanged. Only the piece after the first colon is kept and
        /// decoded by escapeProps, so a:b:c yields b.
        /// </summary>
        public static string GetSkuName(string skus)
        {
            if (string.IsNullOrEmpty(skus))
            {
                return string.Empty;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                string[] rows = new string[] { skus };
                if (skus.IndexOf(";") > 0)
                {
                    rows = skus.Split(';');
                }
                foreach (string row in rows)
                {
                    string[] kv = row.Split(':');
                    if (kv.Length <= 1)
                    {
                        kv = row.Split('：');
                    }
                    if (kv.Length <= 1)
                    {
                        return skus;
                    }
                    sb.AppendFormat("{0} ", escapeProps(kv[1]));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Reverses a fixed set of percent escapes and removes line breaks: 10%3A30 becomes 10:30.
        /// Escapes outside that set, such as %25, stay as they are, and null or empty input comes
        /// back unchanged.
        /// </summary>
        public static string escapeProps(string input)
        {
            return string.IsNullOrEmpty(input) ? input : input.Replace("%3A", ":")
                .Replace("%3B", ";")
                .Replace("%3D", "=")
                .Replace("%3C", "<")
                .Replace("%3E", ">")
                .Replace("%7E", "~")
                .Replace("%60", "`")
                .Replace("%5E", "^")
                .Replace("\n", string.Empty)
                .Replace("%24", "$");
        }

        //同意退款
        public static string AgreeRefund(string nick, string accessToken, long refundId, long updateTime)
        {
            // Agrees to a refund through open.refund.direct.refund. refundVersion must be the
            // refund's updateTime in milliseconds, the value ParseTbRefund stores in AlipayNo.
            // Signed POST, null on success, and one refresh-and-retry with nick null on token
            // errors.
            string errorMsg = null;
            //api方法接口
            string method = "open.refund.direct.refund";
            JsonObject param_json = new JsonObject();
            param_json.Put("refundId", refundId);
            param_json.Put("refundVersion", updateTime);//refund.updateTime的值
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            return AgreeRefund(null, accessToken, refundId, updateTime);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = re.Message;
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
            return errorMsg;
        }

        /// <summary>
        /// Tests only the shape of a value, not its content. It needs at least 44 characters, the
        /// same character at both ends as delimiter, and a numeric last segment. With # or $ as
        /// delimiter there must be exactly three non-empty segments. With ~ there must be three
        /// when the second-last character is also ~, and two otherwise. Any other delimiter, and
        /// null, give false.
        /// </summary>
        public static bool IsEncryptData(string data)
        {
            //快手使用 #数字#加密数据#加密表示#一个随机数#加密表示# 的格式
            char enh1 = '#';
            char enh2 = '$';
            char enh3 = '~';
            if (data == null
                || data.Length < 44)
            {
                return false;
            }
            if (data[0] != data[data.Length - 1])
            {
                return false;
            }
            char delimiter = data[0];
            // RemoveEmptyEntries drops the empty pieces produced by the leading and trailing
            // delimiter, so #a#b#1# splits into a, b and 1.
            string[] infos = data.Split(new char[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
            long idx;
            if (infos == null
                || infos.Length < 2
                || !long.TryParse(infos[infos.Length - 1], out idx))
            {
                return false;
            }
            //检查格式
            if (delimiter == enh1
                || delimiter == enh2)
            {
                if (infos.Length != 3)
                {
                    return false;
                }
                return true;
            }
            else if (delimiter == enh3)
            {
                if (data[0] == data[data.Length - 2])
                {
                    if (infos.Length != 3)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    if (infos.Length != 2)
                    {
                        return false;
                    }
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first segment of an encrypted value and any other value unchanged; for
        /// #a#b#1#, padded to the required length, the result is a.
        /// </summary>
        public static string GetReceiverIndex(string data)
        {
            if (IsEncryptData(data))
            {
                char delimiter = data[0];
                string[] infos = data.Split(new char[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
                return infos[0];
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// First decryption step for V2 trades. Fields that ParseTbTradeV2 stored as masked text, a
        /// newline and encrypted text are split: the masked part stays visible and the encrypted
        /// part moves to a spare field. The name goes to ShopPick, the mobile to Sid and the
        /// address to Snapshot. DecryptTrades and DecryptTradeDo read those spare fields, so this
        /// step must run first.
        /// </summary>
        internal static void DecryptMaskTrades(ref List<Trade> trades)
        {
            //检测订单处理解密机制
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("KS:"))
                {
                    if (trade.ReceiverName != null && trade.ReceiverName.Contains("\n"))
                    {
                        //下一步解密机制
                        string[] replaces = trade.ReceiverName.Split(new char[] { '\n' });
                        // Only the first two lines are used; any further lines in the value are
                        // dropped.
                        trade.ReceiverName = replaces[0];
                        trade.ShopPick = replaces[1];
                    }
                    if (trade.ReceiverMobile != null && trade.ReceiverMobile.Contains("\n"))
                    {
                        //下一步解密机制
                        string[] replaces = trade.ReceiverMobile.Split(new char[] { '\n' });
                        trade.ReceiverMobile = replaces[0];
                        trade.Sid = replaces[1];
                    }
                    if (trade.ReceiverAddress != null && trade.ReceiverAddress.Contains("\n"))
                    {
                        //下一步解密机制
                        string[] replaces = trade.ReceiverAddress.Split(new char[] { '\n' });
                        trade.ReceiverAddress = replaces[0];
                        trade.Snapshot = replaces[1];
                    }
                }
            }
        }

        /// <summary>
        /// Second decryption step. It collects KS trades whose ShopPick holds encrypted data and
        /// whose visible mobile still contains *, then groups them by seller nick. Each seller's
        /// trades are decrypted in batches of 30 with that shop's stored token. Shops missing from
        /// the cache are skipped without any message.
        /// </summary>
        internal static void DecryptTrades(ref List<Trade> trades)
        {
            //检测订单处理解密机制
            Dictionary<string, List<Trade>> sellerTrades = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("KS:")) 
                {
                    // A trade whose mobile has already been decrypted into text without * is not
                    // selected again.
                    if (IsEncryptData(trade.ShopPick) && trade.ReceiverMobile != null && trade.ReceiverMobile.Contains("*"))
                    {
                        if (!sellerTrades.ContainsKey(trade.SellerNick))
                        {
                            sellerTrades[trade.SellerNick] = new List<Trade>();
                        }
                        sellerTrades[trade.SellerNick].Add(trade);
                    }
                }
            }
            foreach (string nick in sellerTrades.Keys)
            {
                // The nick here is the trade's SellerNick, KS: prefix included.
                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                if (ts == null)
                {
                    //找不到指定信息
                    continue;
                }
                List<Trade> decrypList = new List<Trade>();
                foreach (Trade order in sellerTrades[nick])
                {
                    decrypList.Add(order);
                    // Batches are capped at 30 trades; 70 trades are sent as 30, 30 and then 10 by
                    // the remainder call below.
                    if (decrypList.Count >= 30)
                    {
                        DecryptTradeDo(ts.Nick, ts.SessionKey, ref decrypList);
                        decrypList.Clear();
                    }
                }
                if (decrypList.Count > 0)
                {
                    DecryptTradeDo(ts.Nick, ts.SessionKey, ref decrypList);
                }
            }
        }

        /// <summary>
        /// Sends every encrypted name, mobile and address of the given trades to
        /// open.order.decrypt.batch, each tagged with its trade id as bizId. Returned plaintext is
        /// written back through ReplaceDataWithEncryptedKey, and the decrypted trade ids are
        /// reported with LogOrder using operation 2. Returns null on success or an error message. A
        /// token error refreshes and repeats the whole batch, keeping nick.
        /// </summary>
        internal static string DecryptTradeDo(string nick, string accessToken, ref List<Trade> trades)
        {
            string errorMsg = null;           
            JsonArray decryptedInfo = new JsonArray();
            foreach (Trade trade in trades)
            {
                if (IsEncryptData(trade.ShopPick))
                {
                    JsonObject address = new JsonObject();
                    address.Put("bizId", trade.Tid.ToString());
                    address.Put("encryptedData", trade.ShopPick);
                    decryptedInfo.Add(address);
                }
                if (IsEncryptData(trade.Sid))
                {
                    JsonObject mobile = new JsonObject();
                    mobile.Put("bizId", trade.Tid.ToString());
                    mobile.Put("encryptedData", trade.Sid);
                    decryptedInfo.Add(mobile);
                }
                if (IsEncryptData(trade.Snapshot))
                {
                    JsonObject name = new JsonObject();
                    name.Put("bizId", trade.Tid.ToString());
                    name.Put("encryptedData", trade.Snapshot);
                    decryptedInfo.Add(name);
                }
            }
            JsonObject json = new JsonObject();
            json.Put("batchDecryptList", decryptedInfo);
            //api方法接口
            string method = "open.order.decrypt.batch";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", json.ToString());
            // Sent as a GET, so the whole batch list travels in the query string built by
            // BuildApiUrl.
            ResponseResult result = RequestApi(true, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json2 = new JsonObject();
                try
                {
                    json2.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json2);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            if (!string.IsNullOrEmpty(nick))
                            {
                                DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                                if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                                {
                                    if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                    {
                                        string msg = null;
                                        KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                        if (ksToken != null)
                                        {
                                            ts.SessionKey = ksToken.access_token;
                                            ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                            ts.RefreshToken = ksToken.refresh_token;
                                            ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                            UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                            accessToken = ksToken.access_token;
                                            return DecryptTradeDo(nick, accessToken, ref trades);
                                        }
                                        else if ("TOKEN过期".Equals(re.Message))
                                        {
                                            re.Message = ts.Nick + " 授权已过期，请重新授权";
                                        }
                                    }
                                }
                            }
                        }
                        // The raw error body is traced before the message is returned.
                        Utility.WriteLine(result.Text);
                        errorMsg = re.Message;
                    }
                    else
                    {
                        if (json2.Contains("batchDecryptResultList"))
                        {
                            JsonArray results = json2["batchDecryptResultList"] as JsonArray;
                            List<long> decryptedOrders = new List<long>();
                            for (int i = 0; i < results.Count; i++)
                            {
                                JsonObject decrypted = results.GetObject(i);
                                if (decrypted.Contains("decryptedData"))
                                {
                                    //解密数据返回成功
                                    string decryptedValue = (string)decrypted["decryptedData"];
                                    // bizId comes back as the trade id in text form. Entries
                                    // without decryptedData are ignored, and their masked values
                                    // stay in place.
                                    long tid = long.Parse((string)decrypted["bizId"]);
                                    //替换单个数据
                                    ReplaceDataWithEncryptedKey(trades, tid, (string)decrypted["encryptedData"], decryptedValue);
                                    // Each trade id is logged once, even when its name, mobile and
                                    // address all decrypt.
                                    if (!decryptedOrders.Contains(tid))
                                    {
                                        decryptedOrders.Add(tid);
                                    }
                                }
                            }
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                            if (ts != null)
                            {
                                // Operation code 2 is what this class passes for decryption
                                // audits.
                                KuaiShouUtil.LogOrder(ts.UserId, ts.SessionKey, decryptedOrders, 2);
                            }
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
                errorMsg = "无法访问快手服务：" + Utility.ParseError(result.Status).Error;
            }
            //成功
            return errorMsg;
        }

        /// <summary>
        /// Single-trade wrapper. The list holds the caller's own Trade object, so values written by
        /// the batch call appear on that trade.
        /// </summary>
        internal static string DecryptTradeDo(string nick, string accessToken, ref Trade trade)
        {
            List<Trade> decrypTrades = new List<Trade>();
            decrypTrades.Add(trade);
            return DecryptTradeDo(nick, accessToken, ref decrypTrades);
        }

        /// <summary>
        /// Writes one decrypted value into the first trade with the given id. The target field
        /// depends on which spare field holds the matching encrypted text: ShopPick gives
        /// ReceiverName, Sid gives ReceiverMobile and Snapshot gives ReceiverAddress.
        /// </summary>
        private static void ReplaceDataWithEncryptedKey(List<Trade> trades, long tid, string encrypted_data, string decrypted_data)
        {
            foreach (Trade trade in trades)
            {
                if (trade.Tid.Equals(tid))
                {
                    if (encrypted_data.Equals(trade.ShopPick))
                    {
                        trade.ReceiverName = decrypted_data;
                        // A masked BuyerNick as long as the decrypted name is replaced by that
                        // name, because no separate nick decryption is done.
                        if (trade.BuyerNick != null && trade.BuyerNick.Contains("*") && trade.BuyerNick.Length == trade.ReceiverName.Length)
                        {
                            //快手没有买家昵称解密功能,所以默认一样.
                            trade.BuyerNick = trade.ReceiverName;
                        }
                    }
                    else if (encrypted_data.Equals(trade.Sid))
                    {
                        string mobile = decrypted_data;
                        trade.ReceiverMobile = mobile;
                    }
                    else if (encrypted_data.Equals(trade.Snapshot))
                    {
                        trade.ReceiverAddress = decrypted_data;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Tries every cached shop with Platform 12, a session key longer than 10 characters and an
        /// unexpired refresh token. It stops at the first one that returns an index, or that fails
        /// with a message not mentioning access_token. Returns a two-element array, name index then
        /// mobile index, with null for anything not found.
        /// </summary>
        internal static string[] RequestSearchIndex(string name, string mobile, out string errMsg)
        {
            string[] indexs = new string[] { null, null };
            errMsg = null;
            foreach (DataProviders.Entities.TaobaoStatus ts in AppCache.TaobaoStatusList)
            {
                if (ts.Platform == 12
                    && ts.SessionKey.Length > 10)
                {
                    if (ts.RefreshExpires.CompareTo(AppCache.SystemTime) > 0)
                    {
                        indexs = RequestSearchIndex(ts.SessionKey, name, mobile, out errMsg);
                        if (indexs[0] != null || indexs[1] != null || (errMsg != null && !errMsg.Contains("access_token")))
                            break;
                    }
                }
            }
            return indexs;
        }

        /// <summary>
        /// Asks open.order.search.index.batch for search indexes of a plain name (type 2) and a
        /// mobile (type 3); empty inputs are left out. Results are matched back by plainText, so
        /// slot 0 holds the name index and slot 1 the mobile index.
        /// </summary>
        internal static string[] RequestSearchIndex(string accessToken, string name, string mobile, out string errMsg)
        {
            errMsg = null;
            //查询加密地址,在pick_info中
            string[] indexs = new string[2];//FIXED 姓名\手机
            JsonArray indexParamList = new JsonArray();
            if (!string.IsNullOrEmpty(name))
            {
                JsonObject json = new JsonObject();
                json.Put("plainText", name);
                json.Put("type", 2);
                indexParamList.Add(json);
            }
            if (!string.IsNullOrEmpty(mobile))
            {
                JsonObject json = new JsonObject();
                json.Put("plainText", mobile);
                json.Put("type", 3);
                indexParamList.Add(json);
            }
            JsonObject param_json = new JsonObject();
            param_json.Put("indexParamList", indexParamList);
            //api方法接口
            string method = "open.order.search.index.batch";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            ResponseResult result = RequestApi(true, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        if (json.Contains("indexResultList"))
                        {
                            JsonArray indics = json["indexResultList"] as JsonArray;
                            for (int i = 0; i < indics.Count; i++)
                            {
                                JsonObject entrySet = indics.GetObject(i);
                                if (entrySet.Contains("searchIndex"))
                                {
                                    string plainText = GetStringValue(entrySet["plainText"]);
                                    string searchIndex = GetStringValue(entrySet["searchIndex"]);
                                    // The name is compared first, so when name and mobile are the
                                    // same text the index lands only in slot 0.
                                    if (plainText.Equals(name))
                                    {
                                        indexs[0] = searchIndex;
                                    }
                                    else if (plainText.Equals(mobile))
                                    {
                                        indexs[1] = searchIndex;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, accessToken);
                            // With no nick available, the shop is looked up by platform 12 and the
                            // failing token itself.
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = ksToken.access_token;
                                        return RequestSearchIndex(accessToken, name, mobile, out errMsg);
                                    }
                                    else if ("TOKEN过期".Equals(re.Message))
                                    {
                                        re.Message = ts.Nick + " 授权已过期，请重新授权";
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                        errMsg = re.Message;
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
                errMsg = "无法访问快手服务：" + Utility.ParseError(result.Status).Error;
            }
            return indexs;
        }

        /// <summary>
        /// Work item for the asynchronous security-log calls: the API method, the token to use and
        /// the JSON param. param_json starts as an empty object unless replaced.
        /// </summary>
        public class KSLogTask
        {
            public string method;
            public string access_token;
            public Jayrock.Json.JsonObject param_json = new Jayrock.Json.JsonObject();

            public KSLogTask()
            { }

            public KSLogTask(string method, string access_token)
            {
                this.method = method;
                this.access_token = access_token;
            }

            public KSLogTask(string method, string access_token, JsonObject param_json)
            {
                this.method = method;
                this.access_token = access_token;
                this.param_json = param_json;
            }
        }

        /// <summary>
        /// Sends order-access audit entries with open.security.log.order when Utility.KuaiShouLog
        /// is on and a client IP is known. Order ids go in batches of at most 100, each batch as
        /// its own queued task. A task carries the seller id, operation code, IP, a page URL with
        /// the hardware SID and, when known, the ticket's user id.
        /// </summary>
        public static void LogOrder(long sellerId, string accessToken, List<long> orderIds, int operation)
        {
            if (!Utility.KuaiShouLog)
            {
                return;
            }
            string ipAddress = AppCache.IpAddress;
            string sid = HardwareInfo.GetSID();
            if (string.IsNullOrEmpty(ipAddress) || orderIds.Count <= 0)
            {
                //没有配置,不需调用
                return;
            }
            int maxCount = 100;
            //分批次
            List<List<long>> batchJobs = new List<List<long>>();
            // Example: 250 ids become batches of 100, 100 and 50, while 100 or fewer are sent as
            // the caller's own list.
            if (orderIds.Count <= maxCount)
            {
                batchJobs.Add(orderIds);
            }
            else
            {
                for (int i = 0; i < orderIds.Count; i += maxCount)
                {
                    int getCount = maxCount;
                    if (orderIds.Count - i < maxCount)
                    {
                        getCount = orderIds.Count - i;
                    }
                    List<long> bj = new List<long>();
                    // GetRange copies the slice, so later changes to orderIds do not affect
                    // batches already built.
                    bj.AddRange(orderIds.GetRange(i, getCount));
                    batchJobs.Add(bj);
                }
            }

            foreach (List<long> batchJob in batchJobs)
            {
                JsonObject json = new JsonObject();
                json.Put("sellerId", sellerId);
                JsonArray orderIdArray = new JsonArray();
                foreach (long oid in batchJob)
                {
                    orderIdArray.Add(oid);
                }
                json.Put("orderIds", orderIdArray);
                json.Put("operation", operation);

                json.Put("userIp", ipAddress);
                json.Put("url", "https://www.erp-service.example/orderlist?sid=" + sid);                
                if (!string.IsNullOrEmpty(Utility.Ticket.UserId))
                {
                    json.Put("userId", Utility.Ticket.UserId);
                }
                json.Put("time", Utility.ParseTimeStamp(AppCache.SystemTime));
                // Each batch is queued as a separate thread-pool task, so batches may finish in
                // any order.
                AsyncExcute(new KSLogTask() { method = "open.security.log.order", access_token = accessToken, param_json = json });
            }
        }

        /// <summary>
        /// Wraps a single id in a list; all gating and batching happen in the list overload.
        /// </summary>
        public static void LogOrder(long sellerId, string accessToken, long orderId, int operation)
        {
            List<long> tids = new List<long>();
            tids.Add(orderId);
            LogOrder(sellerId, accessToken, tids, operation);
        }

        /// <summary>
        /// Logs the KS trades among express messages under one seller. The token comes from the
        /// first KS trade whose shop has a session key longer than 10 and an unexpired refresh
        /// token. All collected trade ids are then logged with that token, whichever shop they
        /// belong to.
        /// </summary>
        public static void LogOrder(List<ExpressMessage> ds, int operation)
        {
            if (!Utility.KuaiShouLog)
            {
                return;
            }
            long sellerId = 0;
            string sessionKey = null;
            List<long> tids = new List<long>();
            foreach (ExpressMessage msg in ds)
            {
                if (msg.Trade != null && "KS".Equals(msg.Trade.TradeFrom))
                {
                    tids.Add(msg.Trade.Tid);

                    if (sessionKey == null)
                    {
                        DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(msg.Trade.SellerNick);
                        if (ts != null && ts.SessionKey.Length > 10)
                        {
                            if (ts.RefreshExpires.CompareTo(AppCache.SystemTime) > 0)
                            {
                                //有授权
                                sellerId = ts.UserId;
                                sessionKey = ts.SessionKey;
                            }
                        }
                    }
                }
            }
            if (sessionKey != null)
            {
                LogOrder(sellerId, sessionKey, tids, operation);
            }
        }

        /// <summary>
        /// Audit entry for an SQL statement through open.security.log.sql. Unlike LogOrder, no IP
        /// check gates this call.
        /// </summary>
        public static void LogDBSql(string accessToken, string sql)
        {
            if (!Utility.KuaiShouLog)
            {
                return;
            }
            string ipAddress = AppCache.IpAddress;
            string sid = HardwareInfo.GetSID();
            JsonObject json = new JsonObject();
            json.Put("type", "mysql");
            json.Put("sql", sql);
            if (!string.IsNullOrEmpty(Utility.Ticket.UserId))
            {
                json.Put("userId", Utility.Ticket.UserId);
            }
            json.Put("time", Utility.ParseTimeStamp(AppCache.SystemTime));
            AsyncExcute(new KSLogTask() { method = "open.security.log.sql", access_token = accessToken, param_json = json });
        }

        /// <summary>
        /// Audit entry recording that orders were handed to another address (sendToUrl), through
        /// open.security.log.open. Gating and batches of 100 follow LogOrder; the IP is sent as
        /// clientIp.
        /// </summary>
        public static void LogSendOrder(long sellerId, string accessToken, List<long> orderIds, string sendToUrl)
        {
            if (!Utility.KuaiShouLog)
            {
                return;
            }
            string ipAddress = AppCache.IpAddress;
            string sid = HardwareInfo.GetSID();
            if (string.IsNullOrEmpty(ipAddress) || orderIds.Count <= 0)
            {
                //没有配置,不需调用
                return;
            }
            int maxCount = 100;
            
            //分批次
            List<List<long>> batchJobs = new List<List<long>>();
            if (orderIds.Count <= maxCount)
            {
                batchJobs.Add(orderIds);
            }
            else
            {
                for (int i = 0; i < orderIds.Count; i += maxCount)
                {
                    int getCount = maxCount;
                    if (orderIds.Count - i < maxCount)
                    {
                        getCount = orderIds.Count - i;
                    }
                    List<long> bj = new List<long>();
                    bj.AddRange(orderIds.GetRange(i, getCount));
                    batchJobs.Add(bj);
                }
            }

            foreach (List<long> batchJob in batchJobs)
            {
                JsonObject json = new JsonObject();
                json.Put("sellerId", sellerId);
                if (!string.IsNullOrEmpty(Utility.Ticket.UserId))
                {
                    json.Put("userId", Utility.Ticket.UserId);
                }
                JsonArray orderIdArray = new JsonArray();
                foreach (long oid in batchJob)
                {
                    orderIdArray.Add(oid);
                }
                json.Put("orderIds", orderIdArray);
                json.Put("clientIp", ipAddress);
                json.Put("url", "https://www.erp-service.example/orderprint?sid=" + sid);
                json.Put("sendToUrl", sendToUrl);
                json.Put("time", Utility.ParseTimeStamp(AppCache.SystemTime));
                AsyncExcute(new KSLogTask() { method = "open.security.log.open", access_token = accessToken, param_json = json });
            }
        }

        /// <summary>
        /// Collects order ids from KS waybill codes, where OrderId may hold several comma-separated
        /// ids; ids that fail to parse or are not positive are skipped. The token comes from the
        /// first usable KS shop, as in LogOrder(List&lt;ExpressMessage&gt;).
        /// </summary>
        public static void LogSendOrder(List<WlbWaybillCodeV2> codes, string sendToUrl)
        {
            if (!Utility.KuaiShouLog)
            {
                return;
            }
            long sellerId = 0;
            string sessionKey = null;
            List<long> orderIds = new List<long>();
            foreach (WlbWaybillCodeV2 code in codes)
            {
                if (code.SellerNick.StartsWith("KS:"))
                {
                    if (sessionKey == null)
                    {
                        DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(code.SellerNick);
                        if (ts != null && ts.SessionKey.Length > 10)
                        {
                            if (ts.RefreshExpires.CompareTo(AppCache.SystemTime) > 0)
                            {
                                sellerId = ts.UserId;
                                sessionKey = ts.SessionKey;
                            }
                        }
                    }
                    //记录订单ID
                    string oids = code.OrderId;
                    // Single and comma-separated forms are handled alike: 11,22 adds 11 and 22,
                    // and a lone 33 adds 33.
                    if (oids.Contains(","))
                    {
                        string[] ois = oids.Split(new char[] { ',' });
                        foreach (string oi in ois)
                        {
                            long oiLong = Utility.ParseLong(oi);
                            if (oiLong > 0)
                            {
                                orderIds.Add(oiLong);
                            }
                        }
                    }
                    else
                    {
                        long oid = Utility.ParseLong(oids);
                        if (oid > 0)
                        {
                            orderIds.Add(oid);
                        }
                    }
                }
            }
            if (sessionKey != null)
            {                
                LogSendOrder(sellerId, sessionKey, orderIds, sendToUrl);
            }
        }

        /// <summary>
        /// 千牛可以不需要，因为登录过程已经实现了session的自动保存。
        /// </summary>
        public static void LogLogin(long sellerId, string accessToken)
        {
            // Login audit for one shop. Only the client IP is checked here; LogLogin() checks
            // Utility.KuaiShouLog before calling this overload, but TestSessionKey calls it
            // without that check.
            string ipAddress = AppCache.IpAddress;
            string sid = HardwareInfo.GetSID();
            if (string.IsNullOrEmpty(ipAddress))
            {
                //没有配置,不需调用
                return;
            }
            JsonObject json = new JsonObject();
            json.Put("sellerId", sellerId);
            json.Put("loginResult", "成功");
            json.Put("userIp", ipAddress);            
            if (!string.IsNullOrEmpty(Utility.Ticket.UserId))
            {
                json.Put("userId", Utility.Ticket.UserId);
            }
            json.Put("time", Utility.ParseTimeStamp(AppCache.SystemTime));           
            AsyncExcute(new KSLogTask() { method = "open.security.log.login", access_token = accessToken, param_json = json });
        }

        /// <summary>
        /// Writes a login audit entry for every cached shop with Platform 12, a session key longer
        /// than 10 characters and an unexpired refresh token.
        /// </summary>
        public static void LogLogin()
        {
            if (AppCache.TaobaoStatusList == null)
            {
                return;
            }
            if (!Utility.KuaiShouLog)
            {
                return;
            }
            //检查订单信息是否存在
            foreach (DataProviders.Entities.TaobaoStatus taobaoStatus in AppCache.TaobaoStatusList)
            {
                if (taobaoStatus.Platform == 12
                    && taobaoStatus.SessionKey.Length > 10)
                {
                    if (taobaoStatus.RefreshExpires.CompareTo(AppCache.SystemTime) > 0)
                    {
                        //有授权
                        LogLogin(taobaoStatus.UserId, taobaoStatus.SessionKey);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the task on the thread pool and returns at once. Failures while queuing are
        /// logged; the outcome of the call itself is handled inside ThreadAsyncExcute.
        /// </summary>
        public static void AsyncExcute(KSLogTask task)
        {
            try
            {
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ThreadAsyncExcute), task);
            }
            catch (Exception err)
            {
                Utility.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// Thread-pool body. It signs the task and posts it to the program's own server,
        /// HttpServerAddress with do.aspx replaced by KuaiShouApi.aspx, not to API_URL. A token
        /// error refreshes the shop's tokens and runs the same task object again. Other errors and
        /// parse exceptions are only logged.
        /// </summary>
        protected static void ThreadAsyncExcute(object data)
        {
            KSLogTask task = data as KSLogTask;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", KuaiShouUtil.CLIENT_ID);
            paras.Add("method", task.method);
            paras.Add("timestamp", KuaiShouUtil.ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", task.access_token);
            paras.Add("param", task.param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(Utility.HttpServerAddress.Replace("do.aspx", "KuaiShouApi.aspx"), paras);
            result.Status = client.StatusCode;
            //调用不返回结果
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re != null)
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, task.access_token);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        // The same data object, still holding its original
                                        // access_token, is executed again after the refresh.
                                        ThreadAsyncExcute(data);
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        //授权访问网点相关API https://open.kwaixiaodian.com/zone/doc/api?docKey=167&docVersion=208&qz_share=0
        //签署网点获取签署网点账号
        public static List<KsBranchAccount> RequestWaybillSubscribe(string accessToken, string wpCode, out string errorMsg)
        {
            // Lists the subscribed courier branch accounts for one courier code. A branch with
            // several sender addresses yields one KsBranchAccount per address, all sharing the
            // branch code, name, available quantity, courier type and settlement account. A token
            // cached as expired returns at once. On a token error the token is marked expired,
            // then refreshed, and the call is retried with the new token.
            errorMsg = null;
            List<KsBranchAccount> results = new List<KsBranchAccount>();
            //验证是否有缓存
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return results;
            }
            JsonObject param_json = new JsonObject();
            param_json.Put("expressCompanyCode", wpCode);
            //api方法接口
            string method = "open.express.subscribe.query";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        //成功
                        if (json.Contains("data"))
                        {
                            JsonArray datas = json["data"] as JsonArray;
                            for (int i = 0; i < datas.Count; i++)
                            {
                                JsonObject entry = datas.GetObject(i);
                                string netSiteCode = (string)entry["netSiteCode"];
                                string netSiteName = (string)entry["netSiteName"];
                                long availableQuantity = GetLongValue(entry["availableQuantity"]);
                                int expressCompanyType = GetIntValue(entry["expressCompanyType"]);
                                string settleAccountValue = GetStringValue(entry["settleAccount"]);
                                JsonArray senderAddressArray = entry["senderAddress"] as JsonArray;
                                for (int j = 0; j < senderAddressArray.Count; j++)
                                {
                                    JsonObject senderAddress = senderAddressArray.GetObject(j);
                                    KsBranchAccount branchAccount = new KsBranchAccount();
                                    branchAccount.CpType = expressCompanyType;
                                    // BranchCode gets a ks: prefix in front of the platform
                                    // netSiteCode.
                                    branchAccount.BranchCode = "ks:" + netSiteCode;
                                    branchAccount.BranchName = netSiteName;
                                    branchAccount.Quantity = availableQuantity;
                                    branchAccount.SettleAccount = settleAccountValue;
                                    branchAccount.Province = (string)senderAddress["provinceName"];
                                    branchAccount.City = (string)senderAddress["cityName"];
                                    branchAccount.District = (string)senderAddress["districtName"];
                                    branchAccount.Town = (string)senderAddress["streetName"];
                                    branchAccount.Detail = (string)senderAddress["detailAddress"];
                                    results.Add(branchAccount);
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //记录错误禁止请求
                            AppCache.AddExpiredSessionKey(accessToken);
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, accessToken);
                            // The failing token has just been recorded as expired, so later calls
                            // with it stop before any request. The retry below goes ahead only
                            // because it uses the refreshed token.
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = ksToken.access_token;
                                        return RequestWaybillSubscribe(accessToken, wpCode, out errorMsg);
                                    }
                                    else if ("TOKEN过期".Equals(re.Message))
                                    {
                                        re.Message = ts.Nick + " 授权已过期，请重新授权";
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                        errorMsg = re.Message;
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errorMsg = "无法访问快手服务";
            }
            return results;
        }

        //获得标准模板列表 https://open.kwaixiaodian.com/zone/doc/api?docKey=167&docVersion=208&qz_share=0
        public static List<KsTemplate> RequestStandardTemplateList(string accessToken, string wpCode, out string errorMsg)
        {
            // Lists standard print templates for a courier, keeping only entries whose
            // expressCompanyCode equals wpCode. Template types are renumbered: waybillType 1
            // becomes 11, and any other value n becomes 10 + n, so 2 becomes 12. Expired-cache and
            // token handling follow RequestWaybillSubscribe.
            errorMsg = null;
            List<KsTemplate> results = new List<KsTemplate>();
            //验证是否有缓存
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return results;
            }
            JsonObject param_json = new JsonObject();
            param_json.Put("expressCompanyCode", wpCode);
            //api方法接口
            string method = "open.express.standard.template.list.get";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        //成功
                        if (json.Contains("data"))
                        {
                            JsonArray datas = json["data"] as JsonArray;
                            for (int i = 0; i < datas.Count; i++)
                            {
                                JsonObject entry = datas.GetObject(i);
                                string eccode = entry["expressCompanyCode"].ToString();
                                // entry["expressCompanyCode"].ToString() assumes the field is
                                // present in every entry.
                                if (wpCode.Equals(eccode))
                                {
                                    //快手平台返回的模板类型
                                    //waybillType Int 运单模板类型。1:电子面单、2:面单文件 老的电子面单模板1
                                    //1:商家订货模板 2：发货人补寄模板 3：退货人补寄模板 5：回访单模板 9：补充打印模板 10：标准模板
                                    KsTemplate template = new KsTemplate();
                                    template.TemplateName = GetStringValue(entry["templateName"]);
                                    template.TemplateId = GetStringValue(entry["templateCode"]);
                                    template.TemplateUrl = GetStringValue(entry["templateUrl"]);
                                    int ksTempType = GetIntValue(entry["waybillType"]);
                                    if (ksTempType == 1)
                                    {
                                        //转换为电子面单
                                        template.Type = 11;
                                    }
                                    else
                                    {
                                        //更换为10以及大于格式避免和千牛设置冲突
                                        template.Type = 10 + ksTempType;
                                    }
                                    results.Add(template);
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //记录错误禁止请求
                            AppCache.AddExpiredSessionKey(accessToken);
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = ksToken.access_token;
                                        return RequestStandardTemplateList(accessToken, wpCode, out errorMsg);
                                    }
                                    else if ("TOKEN过期".Equals(re.Message))
                                    {
                                        re.Message = ts.Nick + " 授权已过期，请重新授权";
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                        errorMsg = re.Message;
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errorMsg = "无法访问快手服务";
            }
            return results;
        }

        //获得自定义模板
        public static List<KsTemplate> RequestCustomTemplateList(string accessToken, string wpCode, out string errorMsg)
        {
            // Lists the seller's custom templates (request type 3) for one courier. Types become
            // 30 + type. WareExplain starts as OrderWareExplain and is replaced by the first
            // placeholder key that Utility.ExistsString finds in the list OrderWareExplain1 to
            // OrderWareExplain11.
            errorMsg = null;
            List<KsTemplate> results = new List<KsTemplate>();
            //验证是否有缓存
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return results;
            }
            JsonObject param_json = new JsonObject();
            param_json.Put("type", 3);
            //api方法接口
            string method = "open.express.custom.tempate.list.query";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            // Unlike the other template call, this one is a GET that is already signed, so
            // BuildApiUrl leaves the signature as it is.
            ResponseResult result = RequestApi(true, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        //成功
                        if (json.Contains("data"))
                        {
                            JsonArray datas = json["data"] as JsonArray;
                            for (int i = 0; i < datas.Count; i++)
                            {
                                JsonObject entry = datas.GetObject(i);
                                string eccode = entry["expressCompanyCode"].ToString();
                                if (wpCode.Equals(eccode))
                                {
                                    KsTemplate template = new KsTemplate();
                                    template.TemplateName = GetStringValue(entry["customTemplateName"]);
                                    template.TemplateId = GetStringValue(entry["customTemplateCode"]);
                                    template.ParentId = GetStringValue(entry["standardTemplateCode"]);
                                    template.TemplateUrl = GetStringValue(entry["customTemplateUrl"]);                                    
                                    int ksTempType = GetIntValue(entry["type"]);
                                    //更换为30以及大于格式避免和千牛设置冲突
                                    template.Type = 30 + ksTempType;
                                    template.WareExplain = "OrderWareExplain";
                                    if (entry.Contains("placeholderKeys"))
                                    {
                                        JsonArray pks = entry["placeholderKeys"] as JsonArray;
                                        for (int j = 0; j < pks.Count; j++)
                                        {
                                            //必须以关键字段开头的搜索
                                            string wareExp = (string)pks.GetString(j);
                                            // The prefix test means ExistsString only checks
                                            // placeholder keys that start with OrderWareExplain.
                                            if (wareExp.StartsWith("OrderWareExplain"))
                                            {
                                                string wareExp2 = wareExp;
                                                if (Utility.ExistsString("OrderWareExplain1,OrderWareExplain2,OrderWareExplain3,OrderWareExplain4,OrderWareExplain5,OrderWareExplain6,OrderWareExplain7,OrderWareExplain8,OrderWareExplain9,OrderWareExplain10,OrderWareExplain11", wareExp2))
                                                {
                                                    //只找出可用的OrderWareExplain部分数值
                                                    template.WareExplain = wareExp2;
                                                    break;
                                                }
                                            }
                                        }
                                    }                                    
                                    results.Add(template);
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //记录错误禁止请求
                            AppCache.AddExpiredSessionKey(accessToken);
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = ksToken.access_token;
                                        return RequestCustomTemplateList(accessToken, wpCode, out errorMsg);
                                    }
                                    else if ("TOKEN过期".Equals(re.Message))
                                    {
                                        re.Message = ts.Nick + " 授权已过期，请重新授权";
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                        errorMsg = re.Message;
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errorMsg = "无法访问快手服务";
            }
            return results;
        }

        //打印下单（塞入数据） https://open.kwaixiaodian.com/zone/doc/api?docKey=167&docVersion=208&qz_share=0
        public static JsonArray WaybillCreate(string accessToken, JsonArray datas, JsonObject extend, out string errorMsg)
        {
            // Requests electronic waybills from open.express.ebill.get for the given request
            // objects. On success it returns the data array, one entry per waybill with its number
            // and print data; an empty or missing array sets an error message. A token cached as
            // expired returns an empty array with a message. Token errors mark the token expired,
            // refresh it and retry.
            JsonArray results = new JsonArray();
            errorMsg = null;
            //验证是否有缓存
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return results;
            }
            JsonObject param_json = new JsonObject();
            param_json.Put("getEbillOrderRequest", datas);
            //api方法接口
            string method = "open.express.ebill.get";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        //成功
                        if (json.Contains("data"))
                        {
                            //{
                            //    "data": [{
                            //        "waybillCode": 75272753955584,  获取的运单号
                            //        "expressCompanyCode": "SF",  快递公司编码
                            //        "requestId": null,   请求ID
                            //        "modulePrintData": {模板打印数据},上游范式包装的模板数据,可直接用打印控件打印。
                            //        "rawModulePrintData": "{\"docList\":[...]]}" 回传的原始字符串
                            //    }],
                            //    "result": 1,
                            //    "error_msg": "SUCCESS"
                            //}
                            results = json["data"] as JsonArray;
                        }
                        // If data is not an array, results becomes null here, and null is returned
                        // together with the error message.
                        if ((results == null) || (results.Count <= 0))
                        {
                            //返回处理异常
                            errorMsg = "下单异常，返回结果为空";
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //记录错误禁止请求
                            AppCache.AddExpiredSessionKey(accessToken);
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = ksToken.access_token;
                                        return WaybillCreate(accessToken, datas, extend, out errorMsg);
                                    }
                                    else if ("TOKEN过期".Equals(re.Message))
                                    {
                                        re.Message = ts.Nick + " 授权已过期，请重新授权";
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                        errorMsg = re.Message;
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errorMsg = "无法访问快手服务";
            }
            return results;
        }

        //修改快递单，可以填补大仓和发货人区域内容

        public static JsonArray WaybillUpdate(string accessToken, JsonObject data, JsonObject extend, out string errorMsg)
        {
            // Updates an existing waybill through open.express.ebill.update. Only these fields are
            // copied from data: package count, goods description, item list, extData, receiver
            // contact, sender contact, receiver address, courier code and waybill number. Result
            // and error handling follow WaybillCreate.
            JsonArray results = new JsonArray();
            errorMsg = null;
            //验证是否有缓存
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return results;
            }
            JsonObject param_json = new JsonObject();
            param_json.Put("totalPackageQuantity", data["totalPackageQuantity"]);
            param_json.Put("goodsDescription", data["goodsDescription"]);
            param_json.Put("itemList", data["itemList"]);
            param_json.Put("extData", data["extData"]);
            param_json.Put("receiverContract", data["receiverContract"]);
            param_json.Put("senderContract", data["senderContract"]);
            param_json.Put("receiverAddress", data["receiverAddress"]);
            param_json.Put("expressCompanyCode", data["expressCompanyCode"]);
            param_json.Put("waybillCode", data["waybillCode"]);
            //api方法接口
            string method = "open.express.ebill.update";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(false, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        //成功
                        if (json.Contains("data"))
                        {
                            //{
                            //    "data": [{
                            //        "waybillCode": 75272753955584,  获取的运单号
                            //        "expressCompanyCode": "SF",  快递公司编码
                            //        "requestId": null,   请求ID
                            //        "modulePrintData": {模板打印数据},上游范式包装的模板数据,可直接用打印控件打印。
                            //        "rawModulePrintData": "{\"docList\":[...]]}" 回传的原始字符串
                            //    }],
                            //    "result": 1,
                            //    "error_msg": "SUCCESS"
                            //}
                            results = json["data"] as JsonArray;
                        }
                        if ((results == null) || (results.Count <= 0))
                        {
                            //返回处理异常
                            errorMsg = "改单异常，返回结果为空";
                        }
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //记录错误禁止请求
                            AppCache.AddExpiredSessionKey(accessToken);
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = ksToken.access_token;
                                        return WaybillUpdate(accessToken, data, extend, out errorMsg);
                                    }
                                    else if ("TOKEN过期".Equals(re.Message))
                                    {
                                        re.Message = ts.Nick + " 授权已过期，请重新授权";
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                        errorMsg = re.Message;
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errorMsg = "无法访问快手服务";
            }
            return results;
        }

        /// <summary>
        /// Builds one sample waybill request and passes it to WaybillCreate without inspecting the
        /// result. The request holds merchant, branch, template URL, sender, receiver, one item and
        /// an insurance service.
        /// </summary>
        internal static void TestWaybillCreate()
        {
            JsonArray datas = new JsonArray();
            JsonObject data = new JsonObject();
            // A fresh GUID without dashes serves as requestId.
            data.Put("requestId", Guid.NewGuid().ToString("N"));
            data.Put("merchantCode", "0000000000");// 卖家编码 
            data.Put("merchantName", "测试小店");//快手商家名称
            //发件人网点code
            data.Put("netSiteCode", "771887");
            //发件人网点名称
            data.Put("netSiteName", "广西南宁市西乡塘区金陵镇");
            //快递公司编码
            data.Put("expressCompanyCode", "YTO");
            //设计器的模板地址
            //快递公司编码 汉字 网点code 运单url
            //YTO 圆通 771887 https://s1-11586.kwimgs.com/kos/nlav11586/EBST-EBSTO12.xml
            data.Put("templateUrl", "https://s1-11586.kwimgs.com/kos/nlav11586/EBST-EBSTO12.xml");
            //仅支持支付方式1:寄付月结（现结）
            data.Put("payMethod", 1);
            //extData：快递公司扩展字段,使用JSON序列化字符串格式
            //汇通,中宏,顺心捷达,飞豹,中通    增值服务oneBillFeeType=102008 一单到底,102010等额贴费,102006 包装费指定,102007 自行包装,QRINS 保费增值
            //韵达,邮政小包,极兔,圆通     增值服务oneBillFeeType
            //德邦快递		增值服务feeType
            //中铁快运		增值服务serialType
            data.Put("extData", "{\"oneBillFeeType\":1}");
            //扩展字段
            //包裹货号，若指定此参数，单号前缀不相同的快递公司间货号不能相同；若不处理以拍单时生成的物流订单号为准
            //德邦快递，包裹货号supplyPackageSx，百世快递、汇通快递、圆通、韵达、中通、京东快递、邮政小包、极兔，转单码
            //广通快递（两联单号码）
            //JDKD、JTSD 快递单号,极兔特殊单号必传
            //ZTO 至少传一个
            //BESTQJT QRT DBKD ZTO ZTOBSKD
            data.Put("packageCode", "BG1");
            Jayrock.Json.JsonObject senderContract = new JsonObject();
            senderContract.Put("name", "银狐测试");
            senderContract.Put("mobile", "13800000000");
            data.Put("senderContract", senderContract);
            JsonObject senderAddress = new JsonObject();
            senderAddress.Put("provinceName", "广西壮族自治区");
            senderAddress.Put("cityName", "南宁市");
            senderAddress.Put("districtName", "西乡塘区");
            senderAddress.Put("streetName", "");
            senderAddress.Put("detailAddress", "测试路1号--测试小店");
            data.Put("senderAddress", senderAddress);
            JsonObject receiverContract = new JsonObject();
            receiverContract.Put("name", "测试收件人");
            receiverContract.Put("mobile", "13900000000");
            data.Put("receiverContract", receiverContract);
            JsonObject receiverAddress = new JsonObject();
            receiverAddress.Put("provinceName", "广西壮族自治区");
            receiverAddress.Put("cityName", "南宁市");
            receiverAddress.Put("districtName", "青秀区");
            receiverAddress.Put("streetName", "");
            receiverAddress.Put("detailAddress", "测试路2号");
            data.Put("receiverAddress", receiverAddress);
            data.Put("totalPackageQuantity", 1);
            //总重量+保价费+保险费
            // 德邦DBK，备注：保价费 = 声明价值 * 0.004，金额为整数，不足1元保价，按照1元计算；保险费=声明价值*0.008，金额为整数，不足4元按照4元计算。
            // 中铁物流ZTKY：物件总重量(总重量不超过1000公斤 )，可使用该字段拼接保价费，数字格式为：“总重量 + "+"+保价费”，如：230+10。

            data.Put("totalPackageWeight", "600");
            JsonArray itemList = new JsonArray();
            JsonObject itemData = new JsonObject();
            itemData.Put("itemTitle", "女鞋 红色38码(1件)");
            itemData.Put("itemQuantity", 1);
            itemList.Add(itemData);
            data.Put("itemList", itemList);
            // Order identifiers are derived from the current Unix seconds through
            // Utility.ParseTimeStamp; orderKey is that value, a tab and the package code.
            string timeStamp = Utility.ParseTimeStamp(DateTime.Now).ToString();

            //单订单打印方式(单订单号)
            data.Put("allOrderIds", timeStamp);
            //多子单打印方式(主订单号+分割符)
            data.Put("orderKey", timeStamp + "\tBG1");

            //数据长度必须小于等于32个字符
            if (timeStamp.Length > 32)
            {
                // Values longer than 32 characters are replaced by their Utility.MD5Encode hash,
                // to keep within the length limit noted above.
                timeStamp = Utility.MD5Encode(timeStamp, Encoding.UTF32);
            }
            data.Put("tradeOrderCode", timeStamp);
            data.Put("tradeOrderRemark", "银狐库存管家");
            data.Put("orderChannel", "OTHERS");//渠道，TB、JD、KS、JHS、TM、OTHERS(其它)
            JsonArray expressServiceArray = new JsonArray();
            JsonObject insure = new JsonObject();
            insure.Put("code", "SVC-INSURE"); //物流增值服务编码
            insure.Put("value", "{\"value\":\"10\"}");//value 实际传参内容(json格式，根据每个物流公司不同会有差异)
            expressServiceArray.Add(insure);
            data.Put("expressServices", expressServiceArray);
            datas.Add(data);
            JsonObject extend = null;
            string errorMsg = null;
            string access_token = "YOUR_ACCESS_TOKEN";
            WaybillCreate(access_token, datas, extend, out errorMsg);
        }

        /// <summary>
        /// Cancels a waybill with a signed GET to open.express.ebill.cancel and returns null on
        /// success or a message. The expired-cache check and token handling match WaybillCreate.
        /// </summary>
        public static string WaybillCancel(string accessToken, string wpCode, string waybillCode, JsonObject extend)
        {
            string errorMsg = null;
            //验证是否有缓存
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return errorMsg;
            }
            JsonObject param_json = new JsonObject();
            param_json.Put("expressCompanyCode", wpCode);
            param_json.Put("waybillCode", waybillCode);
            //api方法接口
            string method = "open.express.ebill.cancel";
            NameValueCollection paras = new NameValueCollection();
            paras.Add("appkey", CLIENT_ID);
            paras.Add("method", method);
            paras.Add("timestamp", ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("version", "1");
            paras.Add("access_token", accessToken);
            paras.Add("param", param_json.ToString());
            paras.Add("signMethod", "MD5");
            paras.Add("sign", BuildSign(paras));
            ResponseResult result = RequestApi(true, paras, method);
            if ((result.Status).Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError re = ParseError(json);
                    if (re == null)
                    {
                        errorMsg = null;
                        //成功
                    }
                    else
                    {
                        if ("28".Equals(re.Error)
                            || "22".Equals(re.Error)
                            || "24".Equals(re.Error)
                            || "25".Equals(re.Error))
                        {
                            //记录错误禁止请求
                            AppCache.AddExpiredSessionKey(accessToken);
                            //尝试刷新access_token
                            DataProviders.Entities.TaobaoStatus ts = AppCache.FindTaobaoStatus(12, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string msg = null;
                                    KSToken ksToken = RefreshToken(ts.RefreshToken, out msg);
                                    if (ksToken != null)
                                    {
                                        ts.SessionKey = ksToken.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(ksToken.expires_in);
                                        ts.RefreshToken = ksToken.refresh_token;
                                        ts.RefreshExpires = AppCache.SystemTime.AddSeconds(ksToken.refresh_expires_in);
                                        UpdateKSSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = ksToken.access_token;
                                        return WaybillCancel(accessToken, wpCode,waybillCode, extend);
                                    }
                                    else if ("TOKEN过期".Equals(re.Message))
                                    {
                                        re.Message = ts.Nick + " 授权已过期，请重新授权";
                                    }
                                }
                            }
                        }
                        Utility.WriteLine(result.Text);
                        errorMsg = re.Message;
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errorMsg = "无法访问快手服务";
            }
            return errorMsg;
        }

        /// <summary>
        /// Branch account as filled by RequestWaybillSubscribe. SessionKey, ApplyId, ShareId,
        /// ParentId and ShopName are not set anywhere in this class.
        /// </summary>
        public class KsBranchAccount
        {
            /// <summary>
            /// Defaults to 1; RequestWaybillSubscribe overwrites it with expressCompanyType.
            /// </summary>
            public int CpType = 1;
            public string BranchCode;
            public string BranchName;
            public long Quantity;
            public string Province;
            public string City;
            public string District;
            public string Town;
            public string Detail;
            public string SettleAccount;//工号/客户号/操作人编码，各快递公司参数定义不同
            private string branchAddress;
            public string SessionKey;
            public long ApplyId = 0;
            public long ShareId = 0;
            public string ParentId;
            public string ShopName;
            /// <summary>
            /// Computed lazily as City + District + Detail, without the province, and cached on
            /// first read. Later changes to those fields do not update it unless BranchAddress is
            /// set back to null.
            /// </summary>
            public string BranchAddress
            {
                get
                {
                    if (branchAddress == null)
                    {
                        branchAddress = this.City + this.District + this.Detail;
                    }
                    return branchAddress;
                }
                set
                {
                    branchAddress = value;
                }
            }
            /// <summary>
            /// Returns BranchAddress, so the account shows as its address wherever it is rendered
            /// as text.
            /// </summary>
            public override string ToString()
            {
                return BranchAddress;
            }
        }

        /// <summary>
        /// Print template shared by the standard and custom template lists. Type records its
        /// source: 11 for standard waybills, 10 + n for other standard types, and 30 + n for custom
        /// templates.
        /// </summary>
        public class KsTemplate
        {
            private string templateId;
            /// <summary>
            /// API用模板ID
            /// </summary>
            public string TemplateId
            {
                get { return templateId; }
                set { templateId = value; }
            }

            private string parentId;
            /// <summary>
            /// API用模板父ID
            /// </summary>
            public string ParentId
            {
                get { return parentId; }
                set { parentId = value; }
            }

            private string templateName;
            /// <summary>
            /// 模板名称
            /// </summary>
            public string TemplateName
            {
                get { return templateName; }
                set { templateName = value; }
            }
            private string templateUrl;
            /// <summary>
            /// 模板URL
            /// </summary>
            public string TemplateUrl
            {
                get { return templateUrl; }
                set { templateUrl = value; }
            }
            /// <summary>
            /// Default placeholder key; RequestCustomTemplateList may replace it with a numbered
            /// variant.
            /// </summary>
            private string wareExplain = "OrderWareExplain";

            /// <summary>
            /// For a Type 2 template whose URL starts with file:, the value is worked out from the
            /// file content on each read instead of from the stored field.
            /// </summary>
            public string WareExplain
            {
                get
                {
                    if (Type == 2 && TemplateUrl.StartsWith("file:"))
                    {
                        return GetExplainFormat();
                    }
                    return wareExplain;
                }
                set { wareExplain = value; }
            }

            /// <summary>
            /// Defaults to 11, the number the standard-template list assigns to electronic waybill
            /// templates.
            /// </summary>
            private int type = 11;
            public int Type
            {
                get { return type; }
                set { type = value; }
            }

            private string GetExplainFormat()
            {
                string explain = null;
                //读取文件检索
                string msFieldXml = TemplateUrl.Remove(0, 8);
                try
                {
                    if (File.Exists(msFieldXml))
                    {
                        Dictionary<string, string> explainFields = new Dictionary<string, string>();
                        explainFields["CP_OrderWareExplain"] = "物件说明(自动)";
                        explainFields["CP_OrderWareExplain1"] = "物件说明(编码+规格+数量)";
                        explainFields["CP_OrderWareExplain2"] = "物件说明(名称+规格+数量)";
                        explainFields["CP_OrderWareExplain3"] = "物件说明(编码+数量)";
                        explainFields["CP_OrderWareExplain4"] = "物件说明(规格+数量)";
                        explainFields["CP_OrderWareExplain5"] = "物件说明(名称+数量)";
                        explainFields["CP_OrderWareExplain6"] = "物件说明(编码+SKU本地名+数量)";
                        explainFields["CP_OrderWareExplain7"] = "物件说明(编码+规格+数量+货架)";
                        explainFields["CP_OrderWareExplain8"] = "物件说明(名称+SKU本地名+数量)";
                        explainFields["CP_OrderWareExplain9"] = "物件说明(编码+数量+货架)";
                        explainFields["CP_OrderWareExplain10"] = "物件说明(编码+名称+数量+货架)";

                        string msFieldXmlValue = Utility.ReadTextFile(msFieldXml);
                        if (!string.IsNullOrEmpty(msFieldXmlValue))
                        {
                            foreach (string key in explainFields.Keys)
                            {
                                // Matching the key together with its quotes stops
                                // CP_OrderWareExplain1 from matching inside CP_OrderWareExplain10.
                                // A match at position 0 is not counted, because the test is > 0.
                                if (msFieldXmlValue.IndexOf("\"" + key + "\"") > 0)
                                {
                                    // Remove(0, 3) strips the three-character CP_ prefix.
                                    explain = key.Remove(0, 3);
                                    break;
                                }
                            }
                        }
                        msFieldXmlValue = null;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
                return explain;
            }

            /// <summary>
            /// Shallow copy; all fields are strings or ints, so the copy shares nothing mutable
            /// with the original.
            /// </summary>
            public KuaiShouUtil.KsTemplate Clone()
            {
                return (this.MemberwiseClone() as KuaiShouUtil.KsTemplate);
            }

            public override string ToString()
            {
                return this.TemplateName;
            }
        }

        /// <summary>
        /// Converts platform millisecond timestamps to local DateTime values. Appending four zeros
        /// multiplies by 10,000 to get ticks, so 1500 ms becomes 15,000,000 ticks, 1.5 seconds
        /// after the local-time epoch used by ParseTimeStamp.
        /// </summary>
        public static DateTime ParseDateTime(long timeStamp)
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            //补4个0 由毫秒转换为Ticks
            long lTime = long.Parse(timeStamp + "0000");

            // A TimeSpan built from ticks; negative timestamps also work, because the minus sign
            // stays in front of the appended zeros.
            TimeSpan toNow = new TimeSpan(lTime);
            return startTime.Add(toNow);
        }

        /// <summary>
        /// null or blank gives 0. Any other text must be a valid int, or int.Parse throws;
        /// int.Parse accepts surrounding whitespace.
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
        /// Same rules as GetIntValue for long: the value's ToString text is parsed, so a JSON
        /// number 1990 gives 1990.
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
        /// null or blank gives false; otherwise bool.Parse accepts only true or false text, in any
        /// letter case.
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
        /// Empty strings become null, so IsNullOrEmpty checks on the results treat missing and
        /// empty values alike.
        /// </summary>
        public static string GetStringValue(object val)
        {
            if (val != null)
            {
                string sValue = val.ToString();
                if (sValue.Length <= 0)
                {
                    return null;
                }
                return sValue;
            }
            return null;
        }


        /// <summary>
        /// Progress callback used by the window loops: total is the number of time windows, and
        /// index is the current window.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);
    }
}
