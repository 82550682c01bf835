/*
 * Wraps the shop platform's open API for the desktop client. It maps courier codes between the
 * platform and the application, builds and signs request parameters, posts them, and turns JSON
 * replies into ResponseError or token objects. Every signed call follows the same order: fill
 * app_key, method, sorted param_json, timestamp and v, sign those with SignRequest, then add sign,
 * sign_method and access_token. Endpoint addresses and the courier table are static state set once
 * in the static constructor, where system settings can replace the default API and proxy
 * addresses. Refreshed tokens are written both to the cached session object and, through
 * UpdateDYSessionKey, to the application's own server.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using Evmenia.DranoNo.Windows.Entities;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json.Conversion;
using System.Windows.Forms;
using System.Web;

namespace Evmenia.DranoNo.Windows {

    partial class DouYinUtil {
        /// <summary>
        /// Sent as app_key in every request. Being const, its value is copied into any assembly
        /// that references it at compile time.
        /// </summary>
        public const string APPKEY = "YOUR_APP_KEY";
        /// <summary>
        /// Base address that RequestApi and the hand-built calls append a path to. The static
        /// constructor replaces it when the DouYinApiProxyUrl setting is non-empty.
        /// </summary>
        public static string API_URL = "https://openapi-fxg.jinritemai.com";//正式环境
        /// <summary>
        /// Read from resources once, at type initialisation. SignRequest uses it to open and close
        /// the signing string and as the HMAC key.
        /// </summary>
        public static string APPSECRET = Properties.Resources.DOUYIN_APPSECRET;
        /// <summary>
        /// Receives the RequestApi calls that carry an extend object, instead of API_URL. It can be
        /// overridden by the DouYinPublishBranchApiProxy setting.
        /// </summary>
        public static string PublishBranchApiProxy = "https://www.vendor-proxy.example/DouDianApi.aspx";

        /// <summary>
        /// Key is the application's courier code. Element [0] is the platform's courier code and
        /// element [1] a display name. Only the static constructor writes to it.
        /// </summary>
        private static Dictionary<string, string[]> logisticsMap = new Dictionary<string, string[]>();

        /// <summary>
        /// Declared through DllImport, so ecs.dll is only looked up when one of these is first
        /// called, and a missing library then raises DllNotFoundException.
        /// </summary>
        [DllImport("ecs.dll", EntryPoint = "ecs_init")]
        public static extern void ecs_init(string appKey);

        [DllImport("ecs.dll", EntryPoint = "ecs_new_event_id")]
        public static extern IntPtr ecs_new_event_id(string method, string url, string accountId);

        [DllImport("ecs.dll", EntryPoint = "ecs_free_event_id")]
        public static extern void ecs_free_event_id(IntPtr eventId);
        
        /// <summary>
        /// Runs once, before the first use of any static member. The field initialisers above have
        /// already run, so the two settings read below only replace the defaults when they are
        /// non-empty.
        /// </summary>
        static DouYinUtil() {

            logisticsMap["YUNDA"] = new string[]{"yunda", "韵达快递(常用)"};
            logisticsMap["ZTO"] = new string[] { "zhongtong", "中通速递(常用)" };
            logisticsMap["QFKD"] = new string[] { "quanfengkuaidi", "全峰快递" };
            logisticsMap["POSTB"] = new string[] { "youzhengguonei", "邮政快递包裹" };
            logisticsMap["EYB"] = new string[] { "yzdsbk", "邮政电商标快" };
            logisticsMap["HTKY"] = new string[] { "huitongkuaidi", "百世快递(常用)" };
            logisticsMap["HOAU"] = new string[] { "tiandihuayu", "天地华宇" };
            logisticsMap["BESTQJT"] = new string[] { "baishiwuliu", "百世快运" };
            logisticsMap["DISTRIBUTOR_13503931"] = new string[] { "danniao", "丹鸟" };
            logisticsMap["SF"] = new string[] { "shunfeng", "顺丰速运(常用)" };
            logisticsMap["ZJS"] = new string[] { "zhaijisong", "宅急送" };
            logisticsMap["DISTRIBUTOR_12017865"] = new string[] { "annengwuliu", "安能物流" };
            logisticsMap["TTKDEX"] = new string[] { "tiantian", "天天快递" };
            logisticsMap["GTO"] = new string[] { "guotongkuaidi", "国通快递" };
            logisticsMap["SURE"] = new string[] { "suer", "速尔快递" };
            logisticsMap["STO"] = new string[] { "shentong", "申通快递(常用)" };
            logisticsMap["JDKD"] = new string[] { "jd", "京东物流(常用)" };
            logisticsMap["CRE"] = new string[] { "ztky", "中铁快运" };
            logisticsMap["UC"] = new string[] { "youshuwuliu", "优速物流" };
            logisticsMap["YTO"] = new string[] { "yuantong", "圆通快递(常用)" };
            logisticsMap["EMS"] = new string[] { "ems", "EMS(常用)" };
            logisticsMap["JIAYI"] = new string[] { "jiayiwuliu", "佳怡物流" };
            logisticsMap["FAST"] = new string[] { "kuaijiesudi", "快捷快递" };
            logisticsMap["DISTRIBUTOR_13421750"] = new string[] { "yundakuaiyun", "韵达快运" };
            logisticsMap["ZYKD"] = new string[] { "zhongyouex", "众邮快递" };
            logisticsMap["DBKD"] = new string[] { "debangwuliu", "德邦快递(常用)" };
            // GetLogisticsDyCode also folds JTSD and HTKY into this entry, so both of them resolve
            // to "jtexpress".
            logisticsMap["LB"] = new string[] { "jtexpress", "极兔速递" };
            logisticsMap["XB"] = new string[] { "sxjdfreight", "顺心捷达" };
            logisticsMap["DISTRIBUTOR_13211725"] = new string[] { "kuayue", "跨越速运" };
            logisticsMap["DISTRIBUTOR_13323734"] = new string[] { "jiuyescm", "九曳供应链" };
            logisticsMap["POST_5000000007756"] = new string[] { "yzguonei", "邮政国内" };
            logisticsMap["2744832184_543"] = new string[] { "yimidida", "壹米滴答" };
            logisticsMap["JIAJI"] = new string[] { "jiajiwuliu", "佳吉快运" };
            logisticsMap["FWSY"] = new string[] { "fengwang", "丰网速运" };
            logisticsMap["DISTRIBUTOR_11915512"] = new string[] { "wanxiangwuliu", "万象物流" };
            logisticsMap["DISTRIBUTOR_13452378"] = new string[] { "suning", "苏宁物流" };
            logisticsMap["DISTRIBUTOR_13222803"] = new string[] { "zhongtongkuaiyun", "中通快运" };
            logisticsMap["DISTRIBUTOR_1848248"] = new string[] { "rufengda", "如风达" };
            logisticsMap["QRT"] = new string[] { "zengyisudi", "增益速递" };
            logisticsMap["SHENGHUI"] = new string[] { "shenghuiwuliu", "盛辉物流" };
            logisticsMap["DISTRIBUTOR_1732123"] = new string[] { "huangmajia", "黄马甲" };
            logisticsMap["DISTRIBUTOR_1324798"] = new string[] { "zhimakaimen", "芝麻开门" };
            logisticsMap["DISTRIBUTOR_13204867"] = new string[] { "rrs", "日日顺物流" };
            logisticsMap["XFWL"] = new string[] { "xinfengwuliu", "信丰物流" };
            logisticsMap["DISTRIBUTOR_31595153"] = new string[] { "zhejiangbenniao01", "笨鸟速运" };

            // An empty or missing setting leaves the compiled-in address in place.
            string apiUrl = AppCache.GetSystemSettingValue("DouYinApiProxyUrl");
            if (!string.IsNullOrEmpty(apiUrl)) {
                API_URL = apiUrl;
            }

            string pb = AppCache.GetSystemSettingValue("DouYinPublishBranchApiProxy");
            if (!string.IsNullOrEmpty(pb)) {
                PublishBranchApiProxy = pb;
            }
        }

        /// <summary>
        /// 抖音物流编码----->接口物流编码
        /// </summary>
        /// <param name="dyCode"></param>
        /// <returns></returns>
        public static string GetLogisticsCode(string dyCode) {
            // Reverse lookup by a linear scan over every entry, comparing element [0] with
            // string.Equals, which is exact and case-sensitive. Example: "zhongtong" returns
            // "ZTO". An unknown value, or null, returns "OTHER", because Equals(null) is false.
            foreach (string code in logisticsMap.Keys) {
                if (logisticsMap[code][0].Equals(dyCode)) {
                    return code;
                }
            }
            return "OTHER";
        }

        /// <summary>
        /// 抖音物流编码----->接口物流名称
        /// </summary>
        /// <param name="dyCode"></param>
        /// <returns></returns>
        public static string GetLogisticsName(string dyCode) {
            // The name comes from AppCache by the application code, not from element [1] of the
            // map. Example: "shunfeng" resolves to "SF", then to
            // AppCache.GetLogisticsCompanyName("SF").
            string code = GetLogisticsCode(dyCode);
            if (code.Equals("OTHER")) {
                return "其他";
            }
            return AppCache.GetLogisticsCompanyName(code);
        }

        /// <summary>
        /// 接口物流编码----->抖音物流编码
        /// </summary>
        /// <param name="companyCode"></param>
        /// <returns></returns>
        public static string GetLogisticsDyCode(string companyCode) {
            // Example: "HTKY" becomes "LB" and returns "jtexpress". The HTKY entry's own
            // "huitongkuaidi" is therefore only reachable through GetLogisticsCode. A null
            // companyCode makes ContainsKey throw ArgumentNullException.
            if ("JTSD".Equals(companyCode)||"HTKY".Equals(companyCode)) {
                companyCode = "LB";
            }
            if (logisticsMap.ContainsKey(companyCode)) {
                return logisticsMap[companyCode][0];
            }
            return "OTHER";
        }

        /// <summary>
        /// Returns a copy whose keys are in ascending order at every object level. The same content
        /// therefore always serialises to the same param_json text, which is the text that gets
        /// signed. Null input is returned as null.
        /// </summary>
        private static JsonObject SortParamJson(JsonObject json) {
            if (json == null) {
                return json;
            }

            JsonObject nJson = new JsonObject();
            // Used only as a sorted set of key names; its values stay null.
            SortedList<string, string> paras = new SortedList<string, string>();

            foreach (string key in json.Names) {
                paras[key] = null;
            }

            foreach (string key in paras.Keys) {
                object val = json[key];
                if (val is JsonObject) {
                    // Nested objects are sorted by recursion, however deep they go.
                    val = SortParamJson(val as JsonObject);
                    nJson.Put(key, val);
                }else if (val is JsonArray) {
                    JsonArray array = val as JsonArray;
                    JsonArray narray = new JsonArray();
                    // Array order is kept. Objects inside the array are sorted, while every other
                    // element, including an inner array, is copied as it is.
                    for (int i = 0; i < array.Count; i++) {
                        object arrayVal = array[i];
                        if (arrayVal is JsonObject) {
                            JsonObject jsonVal = arrayVal as JsonObject;
                            narray.Add(SortParamJson(jsonVal));
                        } else {
                            narray.Add(arrayVal);
                        }
                    }
                    nJson.Put(key, narray);
                } else {
                    nJson.Put(key, json[key]);
                }
            }

            return nJson;
        }

        /// <summary>
        /// 集合签名
        /// </summary>
        /// <param name="strParams"></param>
        /// <returns></returns>
        private static string SignRequest(NameValueCollection strParams, string sign_method) {
            // access_token and sign_method are left out of the signature. sign is not present yet,
            // because callers add it after this returns. Keys are ordered by the SortedList before
            // concatenation.
            SortedList<string,string> paras = new SortedList<string,string>();
            foreach (string key in strParams.Keys) {
                if ("access_token".Equals(key) || "sign_method".Equals(key)) {
                    continue;
                }
                paras[key] = strParams[key];
            }

            //把所有参数名和参数值串在一起
            StringBuilder query = new StringBuilder(APPSECRET);
            foreach (KeyValuePair<string, string> paraKV in paras) {
                string pk = paraKV.Key;
                string pv = paraKV.Value;
                // A parameter with an empty name or an empty value contributes nothing, not even
                // its name.
                if (!string.IsNullOrEmpty(pk) && !string.IsNullOrEmpty(pv)) {
                    query.Append(pk).Append(pv);
                }
            }
            // Example: for app_key=A, method=m, param_json=P, timestamp=T and v=2, the text is
            // secret + "app_keyA" + "methodm" + "param_jsonP" + "timestampT" + "v2" + secret.
            query.Append(APPSECRET);
            
            // Any other sign_method, including the null passed by the obsolete overload, falls
            // through to MD5.
            if ("hmac-sha256".Equals(sign_method)) {
                return Hmac(query.ToString(), APPSECRET);
            } else {
		        // 使用MD5加密
		        MD5 md5 = MD5.Create();
		        // MD5 yields 16 bytes, which become 32 lowercase hex characters.
		        byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));

		        // 把二进制转化为小写的十六进制
		        StringBuilder result = new StringBuilder();
		        for (int i = 0; i < bytes.Length; i++){
			        result.Append(bytes[i].ToString("x2"));
		        }
		        return result.ToString();
	        }
        }

        /// <summary>
        /// Always signs with MD5, because it passes a null sign_method.
        /// </summary>
        [Obsolete]
        private static String SignRequest(NameValueCollection strParams) {
            return SignRequest(strParams,null);
        }

        /**
         * 使用 HMAC-SHA256 签名方法对对encryptText进行签名
         *
         * @param plainText 被签名的字符串
         * @return
         */
        public static String Hmac(string plainText, string appSecret) {
            // The key is the UTF-8 bytes of appSecret. The 32-byte digest becomes 64 lowercase hex
            // characters, the same shape SignRequest returns for hmac-sha256.
            HMACSHA256 sha256 = new HMACSHA256(Encoding.UTF8.GetBytes(appSecret));
            byte[] hmacBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(plainText));

            StringBuilder result = new StringBuilder();
            foreach (byte by in hmacBytes) {
                result.Append(by.ToString("x2"));
            }
            return result.ToString();
        }

        //返回true表示验证OK
        //返回false表示验证失败
        //返回null表示网络异常
        public static bool? TestRequest(string accessToken) {
            // Probes a token with an empty parameter object against the courier-list method. The
            // request is assembled by hand, in the same order BindRequestParams uses.
            JsonObject json = new JsonObject();

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", APPKEY);
            paras.Add("method", "order.logisticsCompanyList");
            paras.Add("param_json", SortParamJson(json).ToString());
            paras.Add("timestamp", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("v", "2");
            // Signed before sign, sign_method and access_token are added. access_token would be
            // skipped by SignRequest anyway.
            string sign = SignRequest(paras, "hmac-sha256"); //"hmac-sha256", "md5"
            paras.Add("sign", sign);
            paras.Add("sign_method", "hmac-sha256");
            paras.Add("access_token", accessToken);

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(API_URL + "/order/logisticsCompanyList", paras);
            result.Status = client.StatusCode;
            client = null;

            // A non-OK status gives null. An OK status with an empty body gives true, and so does
            // one whose JSON fails to parse: the exception is logged and control falls through to
            // the final return true.
            if (result.Status.Equals(HttpStatusCode.OK)) {
                if (!string.IsNullOrEmpty(result.Text)) {
                    JsonObject contactJson = new JsonObject();
                    try {
                        contactJson.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError errResp = ParseError(contactJson);
                        if (errResp != null) {
                            return false;
                        }
                        return true;
                    } catch (Exception ex) {
                        Utility.WriteLine(ex.ToString());
                    }
                }
                return true;
            }
            return null;
        }

        public static void TestRequest() {
            JsonObject json = new JsonObject();
            // This variant goes through RequestApi with a literal token and only logs the reply
            // text on HTTP 200.
            ResponseResult result = RequestApi(json, "order.logisticsCompanyList", "YOUR_ACCESS_TOKEN");
            if (result.Status == HttpStatusCode.OK) {
                Utility.WriteLine(result.Text);
            }
        }

        public static bool? TestSessionKey(string nick, string sessionKey) {
            // When no cached status exists for nick, shop_id is sent as 0 and the refresh branch
            // below is skipped.
            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus sess = AppCache.FindTaobaoStatus(nick);

            JsonObject json = new JsonObject();
            json.Put("shop_id", sess != null ? sess.UserId : 0);
            json.Put("page_size", 1);
            json.Put("page_no", 1);
            json.Put("order_by", "asc");
            json.Put("order_field", "create_time");

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", APPKEY);
            paras.Add("method", "address.list");
            paras.Add("param_json", SortParamJson(json).ToString());
            paras.Add("timestamp", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("v", "2");
            string sign = SignRequest(paras, "hmac-sha256"); //"hmac-sha256", "md5"
            paras.Add("sign", sign);
            paras.Add("sign_method", "hmac-sha256");
            paras.Add("access_token", sessionKey);

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(API_URL + "/address/list", paras);
            result.Status = client.StatusCode;
            client = null;

            if (result.Status.Equals(HttpStatusCode.OK)) {
                if (!string.IsNullOrEmpty(result.Text)) {
                    JsonObject contactJson = new JsonObject();
                    try {
                        contactJson.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError errResp = ParseError(contactJson);
                        if (errResp != null) {
                            // Only these three message texts trigger a refresh attempt. Any other
                            // API error returns null, the same value a network failure gives.
                            if (errResp.Message.Contains("access_token不存在")
                                || errResp.Message.Contains("access_token已过期")
                                || errResp.Message.Contains("授权已被关闭")) {

                                // A refresh is attempted only when a refresh token is stored and
                                // the current time is still before RefreshExpires. Otherwise the
                                // result is false.
                                if (sess != null && !string.IsNullOrEmpty(sess.RefreshToken) && AppCache.SystemTime.CompareTo(sess.RefreshExpires) < 0) {
                                    string errorMsg = null;
                                    DYToken token = RefreshToken(nick, sess.RefreshToken, out errorMsg);
                                    if (token != null) {
                                        sess.SessionKey = token.access_token;
                                        // Example: expires_in 604800 sets R2Expires seven days
                                        // after the current system time. RefreshExpires is kept
                                        // unchanged.
                                        sess.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                        sess.RefreshToken = token.refresh_token;
                                        // The result of the server update is not checked; true is
                                        // returned once a new token was obtained.
                                        UpdateDYSessionKey(sess.UserId, sess.SessionKey, sess.RefreshToken, sess.R2Expires, sess.RefreshExpires);
                                        return true;
                                    }
                                }
                                return false;
                            }
                            return null;
                        }
                        return true;
                    } catch (Exception ex) {
                        Utility.WriteLine(ex.ToString());
                    }
                }
                return true;
            }
            return null;
        }

        /// <summary>
        /// Returns true and replaces accessToken with the new token after a successful refresh. It
        /// returns null in every other case and never returns false. accessToken is left as it was
        /// whenever null is returned.
        /// </summary>
        public static bool? RefreshTokenOk(string nick, ref string accessToken) {
            bool? r = null;
            Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus sess = AppCache.FindTaobaoStatus(nick);
            if (sess != null && !string.IsNullOrEmpty(sess.RefreshToken)) {
                if (AppCache.SystemTime.CompareTo(sess.RefreshExpires) < 0) {
                    string errorMsg = null;
                    DYToken token = RefreshToken(nick, sess.RefreshToken, out errorMsg);
                    if (token != null) {
                        sess.SessionKey = token.access_token;
                        sess.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                        sess.RefreshToken = token.refresh_token;
                        UpdateDYSessionKey(sess.UserId, sess.SessionKey, sess.RefreshToken, sess.R2Expires, sess.RefreshExpires);
                        accessToken = token.access_token;
                        r = true;
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Stores the token pair on the application's own server, not on the platform. It returns
        /// true only when a reply comes back with HTTP 200 and Utility.ParseError finds no error in
        /// it.
        /// </summary>
        public static bool UpdateDYSessionKey(long userId, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires) {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;

            NameValueCollection paras = new NameValueCollection();
            paras.Add("service", "SecurityService");
            paras.Add("action", "UpdateDYSession");
            paras.Add("param1", string.Empty);
            paras.Add("param2", userId.ToString());
            paras.Add("param3", session);
            paras.Add("param4", refreshToken);
            // The positional slots carry the refresh expiry in param5 and the access expiry in
            // param6, the reverse of the argument order.
            paras.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));

            ResponseResult result = new ResponseResult();
            int counter = 0;
            // Up to three posts are made. Only a non-OK status is retried; an error body on HTTP
            // 200 breaks out at once and returns false.
            do {
                result.Text = client.Post(Utility.GetHttpServerAddress(), paras);
                result.Status = client.StatusCode;
                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);
                if (result.Status.Equals(HttpStatusCode.OK)) {
                    ResponseError errResp = Utility.ParseError(result.Text);
                    if (errResp != null) {
                        break;
                    }
                    return true;
                }
                counter++;
            } while (counter < 3);
            client = null;
            return false;
        }

        /// <summary>
        /// Plain call to API_URL with no extend object and no extra headers.
        /// </summary>
        private static ResponseResult RequestApi(JsonObject param_json, string method, string accessToken) {
            return RequestApi(param_json, method, accessToken, null, null);
        }

        /// <summary>
        /// Passing a non-null extend sends the call to PublishBranchApiProxy instead of API_URL.
        /// </summary>
        private static ResponseResult RequestApi(JsonObject param_json, string method, string accessToken, JsonObject extend) {
            return RequestApi(param_json, method, accessToken, extend, null);
        }

        /// <summary>
        /// Extra headers are copied onto this client only. The method name becomes the URL path by
        /// turning dots into slashes.
        /// </summary>
        private static ResponseResult RequestApi(JsonObject param_json, string method, string accessToken, JsonObject extend, Dictionary<string, string> extendHeads) {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            if (extendHeads != null) {
                foreach (string hkey in extendHeads.Keys) {
                    client.RequestHeaders[hkey] = extendHeads[hkey];
                }
            }

            // The signature is computed here, so the extend value added below is not part of it.
            NameValueCollection paras = BindRequestParams(param_json, method, accessToken);
            if (extend != null) {
                paras.Add("extend", extend.ToString());
            }
            ResponseResult result = new ResponseResult();
            // Example: "order.logisticsCompanyList" posts to API_URL +
            // "/order/logisticsCompanyList", or to the proxy address with the same path when
            // extend is present.
            if (extend != null) {
                result.Text = client.Post(PublishBranchApiProxy + "/" + method.Replace(".", "/"), paras);
            } else {
                result.Text = client.Post(API_URL + "/" + method.Replace(".", "/"), paras);
            }
            result.Status = client.StatusCode;
            client = null;
            return result;
        }

        /// <summary>
        /// 构建接口请求参数
        /// </summary>
        /// <param name="param_json"></param>
        /// <param name="method"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        internal static NameValueCollection BindRequestParams(JsonObject param_json, string method, string accessToken) {
            // access_token is added first but SignRequest skips it. The returned collection
            // already holds sign and sign_method, so nothing added afterwards is covered by the
            // signature.
            NameValueCollection paras = new NameValueCollection();
            if (!string.IsNullOrEmpty(accessToken)) {
                paras.Add("access_token", accessToken);
            }
            paras.Add("app_key", APPKEY);
            paras.Add("method", method);
            paras.Add("param_json", SortParamJson(param_json).ToString());
            paras.Add("timestamp", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("v", "2");
            string sign = SignRequest(paras, "hmac-sha256");
            paras.Add("sign", sign);
            paras.Add("sign_method", "hmac-sha256");
            return paras;
        }

        /// <summary>
        /// Same values as BindRequestParams, with access_token appended last, returned as a
        /// URL-encoded form body instead of a collection.
        /// </summary>
        internal static string BindRequestParamsAsString(JsonObject param_json, string method, string accessToken) {
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", APPKEY);
            paras.Add("method", method);
            paras.Add("param_json", SortParamJson(param_json).ToString());
            paras.Add("timestamp", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("v", "2");
            string sign = SignRequest(paras, "hmac-sha256");
            paras.Add("sign", sign);
            paras.Add("sign_method", "hmac-sha256");
            if (!string.IsNullOrEmpty(accessToken)) {
                paras.Add("access_token", accessToken);
            }

            // Pairs follow insertion order and null values are dropped. HttpUtility.UrlEncode
            // turns the space in the timestamp into "+" and the colons into "%3a".
            StringBuilder postBody = new StringBuilder();
            foreach (string key in paras.Keys) {
                if (paras[key] != null) {
                    if (postBody.Length > 0) {
                        postBody.Append("&");
                    }
                    postBody.Append(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(paras[key].ToString()));
                }
            }
            return postBody.ToString();
        }

        /// <summary>
        /// Serialises an already built collection the same way. A key holding several values is
        /// emitted once, with its values joined by commas.
        /// </summary>
        internal static string BindRequestParamsAsString(NameValueCollection paras) {
            StringBuilder postBody = new StringBuilder();
            foreach (string key in paras.Keys) {
                if (paras[key] != null) {
                    if (postBody.Length > 0) {
                        postBody.Append("&");
                    }
                    postBody.Append(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(paras[key].ToString()));
                }
            }
            return postBody.ToString();
        }

        /// <summary>
        /// Parses a raw reply into a ResponseError, or returns null for success. Unlike the
        /// JsonObject overload, text that does not look like an API reply counts as an error here.
        /// </summary>
        public static ResponseError ParseError(string text) {
            if (text.Trim().StartsWith("{")) {
                // This is a plain substring check on the raw text, made before any parsing, so a
                // key is matched wherever it appears.
                if (text.Contains("\"err_no\":") || (text.Contains("\"code\":") && text.Contains("\"msg\":"))) {
                    ResponseError error = new ResponseError();
                    JsonObject json = new JsonObject();
                    try {
                        json.Import(new JsonTextReader(new StringReader(text)));
                        if (json.Contains("err_no")) {
                            error.Error = json["err_no"].ToString();
                        } else if (json.Contains("code")) {
                            string code = json["code"].ToString();
                            // Code 10000 is treated as success, whatever the rest of the reply
                            // says.
                            if ("10000".Equals(code)) {
                                return null;
                            }
                            error.Error = code;
                        }
                        // Message priority is a non-empty sub_msg, then msg, then message.
                        if (json.Contains("sub_msg") && json["sub_msg"].ToString().Length>0) {
                            error.Message = json["sub_msg"].ToString();
                        } else if (json.Contains("msg")) {
                            error.Message = json["msg"].ToString();
                        }else if (json.Contains("message")) {
                            error.Message = json["message"].ToString();
                        }
                    } catch(Exception ex) {
                        // When the JSON cannot be parsed, the fixed code 9999 is reported.
                        Utility.WriteLine(ex.ToString());
                        error.Error = "9999";
                        error.Message = "未知错误";
                        
                    }
                    // err_no 0 also means success. Example: {"err_no":0,"message":"ok"} returns
                    // null.
                    if (error.Error.Equals("0")) {
                        return null;
                    }
                    return error;
                }
            }
            // Reached when the trimmed text does not start with "{" or has none of the markers
            // above, such as an HTML error page.
            return new ResponseError { Error = "4444", Message = "返回的数据异常" };
        }

        /// <summary>
        /// Same rules as the string overload, applied to an already parsed object. Here a null
        /// object, or one without err_no or both code and msg, returns null, which means success
        /// rather than an error.
        /// </summary>
        public static ResponseError ParseError(JsonObject json) {
            if (json != null) {
                if (json.Contains("err_no")||(json.Contains("code") && json.Contains("msg"))) {
                    ResponseError error = new ResponseError();
                    if (json.Contains("err_no")) {
                        error.Error = json["err_no"].ToString();
                    } else if (json.Contains("code")) {
                        string code = json["code"].ToString();
                        if ("10000".Equals(code)) {
                            return null;
                        }
                        error.Error = code;
                    }
                    if (json.Contains("sub_msg") && json["sub_msg"].ToString().Length>0) {
                        error.Message = json["sub_msg"].ToString();
                    } else if (json.Contains("msg")) {
                        error.Message = json["msg"].ToString();
                    } else if (json.Contains("message")) {
                        error.Message = json["message"].ToString();
                    }
                    if (error.Error.Equals("0")) {
                        return null;
                    }
                    return error;
                }
            }
            return null;
        }

        #region auth
        /// <summary>
        /// Exchanges an authorisation code for a token. No access_token is sent, and the reply is
        /// returned raw for the caller to interpret.
        /// </summary>
        public static ResponseResult RequestToken(string code) {
            JsonObject json = new JsonObject();
            json.Put("code", code);
            json.Put("grant_type", "authorization_code");

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", APPKEY);
            paras.Add("method", "token.create");
            paras.Add("param_json", SortParamJson(json).ToString());
            paras.Add("timestamp", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("v", "2");
            string sign = SignRequest(paras, "hmac-sha256"); //"hmac-sha256", "md5"
            paras.Add("sign", sign);
            paras.Add("sign_method", "hmac-sha256");

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(API_URL + "/token/create", paras);
            result.Status = client.StatusCode;
            client = null;
            // The generic parameter-error message is rewritten in the raw text before callers
            // parse it.
            if (result.Text!=null) {
                result.Text = result.Text.Replace("\"message\":\"参数错误\"", "\"message\":\"授权码无效或已失效\"");
            }
            return result;
        }

        /// <summary>
        /// Returns the parsed token, or null with errorMsg set.
        /// </summary>
        public static DYToken RequestToken(string code, out string errorMsg) {
            DYToken topSession = null;
            errorMsg = null;
            ResponseResult result = RequestToken(code);
            // Only HTTP 200 and 400 set errorMsg. Any other status returns null with errorMsg left
            // null.
            if (result.Status.Equals(HttpStatusCode.OK)) {
                if (!string.IsNullOrEmpty(result.Text)) {
                    JsonObject contactJson = new JsonObject();
                    try {
                        contactJson.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError errResp = ParseError(contactJson);
                        if (errResp != null) {
                            // Codes 31005 and 50001, or a message mentioning 31020, are all
                            // reported as an invalid or expired authorisation code.
                            if ("31005".Equals(errResp.Error)
                                || "50001".Equals(errResp.Error)
                                || errResp.Message.Contains("31020")) {
                                errorMsg = "授权码无效或已失效";
                            } else {
                                errorMsg = errResp.Message;
                            }
                        } else if (contactJson.Contains("data")) {
                            topSession = DYToken.Parse(contactJson["data"] as JsonObject);
                        } else {
                            errorMsg = "授权失败，缺少data：" + result.Text;
                        }
                    } catch (Exception ex) {
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "授权失败：" + ex.Message;
                    }
                } else {
                    errorMsg = "授权失败：无法访问抖音服务";
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest)) {
                errorMsg = "授权失败：无法访问抖音服务";
            }
            return topSession;
        }

        /// <summary>
        /// Trades a refresh token for a new token pair through token.refresh. The result and error
        /// handling follow the same shape as RequestToken.
        /// </summary>
        public static DYToken RefreshToken(string nick, string refresh_token, out string errorMsg) {
            DYToken topSession = null;
            errorMsg = null;
            JsonObject json = new JsonObject();
            json.Put("refresh_token", refresh_token);
            json.Put("grant_type", "refresh_token");

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("app_key", APPKEY);
            paras.Add("method", "token.refresh");
            paras.Add("param_json", SortParamJson(json).ToString());
            paras.Add("timestamp", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("v", "2");
            string sign = SignRequest(paras, "hmac-sha256"); //"hmac-sha256", "md5"
            paras.Add("sign", sign);
            paras.Add("sign_method", "hmac-sha256");

            ResponseResult result = new ResponseResult();
            result.Text = client.Post(API_URL + "/token/refresh", paras);
            result.Status = client.StatusCode;
            client = null;
            if (result.Status.Equals(HttpStatusCode.OK)) {
                if (!string.IsNullOrEmpty(result.Text)) {
                    JsonObject contactJson = new JsonObject();
                    try {
                        contactJson.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError errResp = ParseError(contactJson);
                        // Codes 31009, 31008 and 50001, or messages saying the token is missing or
                        // expired, ask the user to authorise again.
                        if (errResp != null) {
                            if ("31009".Equals(errResp.Error)
                                || "31008".Equals(errResp.Error)
                                || "50001".Equals(errResp.Error)
                                || errResp.Message.Contains("token不存在")
                                || errResp.Message.Contains("token已过期")) {
                                errorMsg = "授权已过期，请重新授权";
                            } else {
                                errorMsg = errResp.Message;
                            }
                        } else if (contactJson.Contains("data")) {
                            topSession = DYToken.Parse(contactJson["data"] as JsonObject);
                        } else {
                            errorMsg = "授权失败，缺少data：" + result.Text;
                        }
                    } catch (Exception ex) {
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "授权失败：" + ex.Message;
                    }
                } else {
                    errorMsg = "授权失败：无法访问抖音服务";
                }
            } else if (result.Status.Equals(HttpStatusCode.BadRequest)) {
                errorMsg = "授权失败：无法访问抖音服务";
            }
            return topSession;
        }
        #endregion auth
    }
}
