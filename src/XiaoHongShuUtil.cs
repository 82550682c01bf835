/*
 * Wraps the shop platform's open API for an order-management client. Every call goes through
 * RequestApi, which adds the signed common parameters, posts JSON to ApiUrl and forces platform
 * errors to an OK status so callers read them with ParseError. The token methods get and refresh
 * access tokens, copy them onto the cached TaobaoStatus entry and send them to the address from
 * Utility.GetHttpServerAddress through UpdateHSSessionKey. Many request methods repeat that
 * refresh when a reply says "accessToken expired" and then call themselves with the new token.
 * Orders and after-sales are fetched in time segments and pages, expanded by detail calls and
 * converted by ParseTrade and ParseTbRefund into the shared Trade and Refund entities, whose
 * encrypted receiver fields the batch decrypt methods replace.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Threading;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.Windows.Properties;
using Jayrock.Json;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Web.Security;
using System.Net;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 小红书店铺API相关代码
    /// </summary>
    class XiaoHongShuUtil
    {
        /// <summary>
        /// API 权限: 
        /// 订单接口-订单详情/订单列表/订单送货上门预约
        /// 订单接口-面单/下发/下单/面单/取消
        /// 商品接口-商品全量同步/商品单品同步
        /// 安全加密接口 - 指定场景数据解密
        /// 退款接口-售后单详情/售后单列表
        /// 物流查询-物流查询
        /// </summary>
        public const string APPKEY = "YOUR_XHS_APP_ID";
        /// <summary>
        /// Read from the resources; SignRequest appends it to the signed text, so a different value
        /// changes the sign of every request.
        /// </summary>
        public static string APPSECRET = Resources.XHS_CLIENT_SECRET;
        /// <summary>
        /// Sent by AuthorizationUrl as redirectUri; the code delivered there is what RequestToken
        /// exchanges for a token.
        /// </summary>
        public static string REDIRECT_URL = "https://www.inventory-app.example/xhs";
        /// <summary>
        /// Default endpoint. Every API method is posted to this one URL and chosen by the method
        /// field in the body, unless ApiUrl resolves to a proxy setting instead.
        /// </summary>
        public static string API_URL = "https://ark.xiaohongshu.com/ark/open_api/v3/common_controller";
        /// <summary>
        /// Cache behind ApiUrl; null means the system setting has not been read yet.
        /// </summary>
        private static string apiProxyUrl = null;

        /// <summary>
        /// API 代理地址，未设置时使用默认地址
        /// </summary>
        public static string ApiUrl
        {
            get
            {
                // The setting is read only on the first access, because this field is assigned
                // nowhere else in the class; a changed XHSApiProxyUrl is not seen by a running
                // process.
                if (apiProxyUrl == null)
                {
                    string xhsApiProxyUrl = AppCache.GetSystemSettingValue("XHSApiProxyUrl", null);
                    // A missing or empty setting falls back to API_URL, so the cache is non-null
                    // after the first read and this branch does not run again.
                    if (!string.IsNullOrEmpty(xhsApiProxyUrl))
                    {
                        apiProxyUrl = xhsApiProxyUrl;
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
        /// Progress callback of RequestTrades and RequestRefundList: total is the number of time
        /// segments and index the 1-based segment just processed.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);
        
        /// <summary>
        /// Token bundle returned by the authorization and refresh calls. The refresh paths copy its
        /// four token fields onto a TaobaoStatus entry and persist them with UpdateHSSessionKey.
        /// </summary>
        public class XhsToken
        {
            public string accessToken;//调用其他API的token
            /// <summary>
            /// Seven days from now is kept when the response carries no accessTokenExpiresAt.
            /// </summary>
            public DateTime accessTokenExpiresAt = AppCache.SystemTime.AddDays(7);//调用其他API的token的过期时间
            public string refreshToken;//更新accessToken的token
            /// <summary>
            /// Fourteen days from now is kept when the response carries no refreshTokenExpiresAt.
            /// </summary>
            public DateTime refreshTokenExpiresAt = AppCache.SystemTime.AddDays(14);//更新accessToken的token过期时间
            public string sellerId;//ISV的传参APP_USER_ID参数，值即为该字段
            /// <summary>
            /// Filled from sellerId by ParseLongId, which reads the id as hexadecimal.
            /// </summary>
            public long sellerIdInt;//sellerId解析的整型
            public string sellerName;//店铺名称
            /// <summary>
            /// Copies only the keys present in json; absent keys keep the field defaults, so a
            /// reply without expiries still yields usable dates. json must not be null.
            /// </summary>
            public static XhsToken Parse(JsonObject json)
            {
                XhsToken token = new XhsToken();
                if (json.Contains("accessToken"))
                {
                    token.accessToken = json["accessToken"].ToString();
                }
                if (json.Contains("accessTokenExpiresAt"))
                {
                    // Expiries arrive as millisecond counts; non-numeric text makes long.Parse
                    // throw, which the string overload and the callers of this method catch.
                    token.accessTokenExpiresAt = Utility.ParseDateTimeMs(long.Parse(json["accessTokenExpiresAt"].ToString()));
                }
                if (json.Contains("refreshToken"))
                {
                    token.refreshToken = json["refreshToken"].ToString();
                }
                if (json.Contains("refreshTokenExpiresAt"))
                {
                    token.refreshTokenExpiresAt = Utility.ParseDateTimeMs(long.Parse(json["refreshTokenExpiresAt"].ToString()));
                }
                if (json.Contains("sellerId"))
                {
                    token.sellerId = json["sellerId"].ToString();
                    token.sellerIdInt = ParseLongId(token.sellerId);
                }
                if (json.Contains("sellerName"))
                {
                    token.sellerName = json["sellerName"].ToString();
                }
                return token;
            }
            /// <summary>
            /// 解析接口返回
            /// </summary>
            public static XhsToken Parse(string text, out string errorMsg)
            {
                // Parses a raw reply and returns the token built from its data object. errorMsg is
                // set instead, and the token stays null, when data is missing or parsing throws.
                errorMsg = null;
                XhsToken token = null;
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(text)));
                    // data is tested first, so a body holding both data and error_msg counts as
                    // success.
                    if (json.Contains("data"))
                    {
                        token = Parse(json["data"] as JsonObject);
                    }
                    else if (json.Contains("error_msg"))
                    {
                        errorMsg = "授权失败：" + json["error_msg"];
                    }
                    else
                    {
                        // Neither key present: the whole body goes into the message so the
                        // unexpected reply can be read.
                        errorMsg = "授权失败，缺少返回结果：" + text;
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
        /// One sender address of a waybill subscription. RequestWaybillSubscribe creates one per
        /// address and copies the subscription's branch code, name, cpType, quota and customer code
        /// into each.
        /// </summary>
        public class XhsBranchAccount
        {
            public string BranchCode;
            public string BranchName;
            /// <summary>
            /// Remaining usage count taken from the subscription's usage object; 0 when the reply
            /// has no usage.
            /// </summary>
            public long Quantity;
            public string Province;
            public string City;
            public string District;
            public string Town;
            public string Detail;
            private string branchAddress;
            public string CustomerCode;
            public string SessionKey;
            public long ApplyId;
            public long ShareId;
            public string ParentId;
            public string ShopName;
            /// <summary>
            /// 发件网点业务类型
            /// </summary>
            public int CpType = 1;
            public string BranchAddress
            {
                get
                {
                    // Built from City, District and Detail on the first read and then kept, so
                    // later edits to those fields do not change it. Province and Town are not part
                    // of it, and null parts join as empty text.
                    if (branchAddress == null)
                    {
                        branchAddress = City + District + Detail;
                    }
                    return branchAddress;
                }
                // A set value overrides the built address; setting null makes the next read build
                // it again.
                set { branchAddress = value; }
            }
            /// <summary>
            /// ToString yields BranchAddress, so code that shows the object as text shows the
            /// address.
            /// </summary>
            public override string ToString()
            {
                return BranchAddress;
            }
        }
        /// <summary>
        /// 获取小红书发货物流公司
        /// </summary>
        /// <param name="hsCode"></param>
        /// <returns></returns>
        public static string GetLogisticsCode(string hsCode)
        {
            // Reverse lookup by linear scan: returns the first local code whose element 0 equals
            // hsCode, e.g. "jtexpress" gives "LB". No match, including a null hsCode, gives
            // "OTHER".
            foreach (string key in logisticsMap.Keys)
            {
                string[] items = logisticsMap[key];
                if (items[0].Equals(hsCode))
                {
                    return key;
                }
            }
            return "OTHER";
        }

        public static string GetLogisticsName(string hsCode)
        {
            // "OTHER" gets a fixed label; every other code is named by
            // AppCache.GetLogisticsCompanyName.
            string code = GetLogisticsCode(hsCode);
            if (code.Equals("OTHER"))
            {
                return "其他";
            }
            else
            {
                return AppCache.GetLogisticsCompanyName(code, false);
            }
        }

        /// <summary>
        /// Maps a local company code to the platform's code for the delivery calls.
        /// </summary>
        public static string GetLogisticsXhsCode(string companyCode)
        {
            // Example: "HTKY" becomes "LB" and returns "jtexpress"; a code missing from
            // logisticsMap, including null, returns "OTHER".
            if ("JTSD".Equals(companyCode) || "HTKY".Equals(companyCode))
            {
                companyCode = "LB";//转极兔
            }
            if (logisticsMap.ContainsKey(companyCode))
            {
                return logisticsMap[companyCode][0];
            }
            return "OTHER";
        }

	    /// <summary>
	    /// 物流公司列表
	    /// </summary>
	    public static JsonObject RequestCompanyList(string accessToken)
	    {
		    // Returns data.expressCompanyInfos of the company-list call. Transport failure, a
		    // platform error, missing data or a parse exception all give null.
		    JsonObject data = new JsonObject();
		    data.Put("accessToken", accessToken);
		    ResponseResult result = RequestApi("common.getExpressCompanyList", data);
		    if (result.Status.Equals(HttpStatusCode.OK))
		    {
			    JsonObject json = new JsonObject();
			    try
			    {
				    json.Import(new JsonTextReader(new StringReader(result.Text)));
				    ResponseError error = ParseError(json);
				    if (error == null)
				    {
					    if (json.Contains("data"))
					    {
						    JsonObject map = json["data"] as JsonObject;
						    // Cast with as, so an expressCompanyInfos that is not a JSON object
						    // also gives null; a data value that is not an object makes the
						    // indexer throw into the catch below.
						    return map["expressCompanyInfos"] as JsonObject;
					    }
				    }
				    else
				    {
					    Utility.WriteLine(error.Message);
				    }
			    }
			    catch (Exception ex)
			    {
    			    Utility.WriteLine(ex.ToString());
    		    }
		    }
		    return null;
	    }

        /// <summary>
        /// Keyed by the local logistics company code; element 0 is the platform's company code and
        /// element 1 a display name. It is filled by the static constructor and only read
        /// afterwards.
        /// </summary>
        public static readonly Dictionary<string, string[]> logisticsMap = new Dictionary<string, string[]>();
        /// <summary>
        /// The static constructor runs before any static member is used, so the map is complete
        /// before the lookup methods scan it.
        /// </summary>
        static XiaoHongShuUtil()
        {
            logisticsMap["DISTRIBUTOR_13211725"] = new string[] { "kuayue", "跨越速运" };
            logisticsMap["DBKD"] = new string[] { "debangwuliu", "德邦物流" };
            logisticsMap["DISTRIBUTOR_13323734"] = new string[] { "jiuyescm", "九曳供应链" };
            logisticsMap["UPS"] = new string[] { "upsen", "UPS-en" };
            logisticsMap["SF"] = new string[] { "shunfeng", "顺丰速运" };
            logisticsMap["TTKDEX"] = new string[] { "tiantian", "天天快递" };
            logisticsMap["ZJS"] = new string[] { "zhaijisong", "宅急送" };
            logisticsMap["FEDEX"] = new string[] { "lianbangkuaidi", "联邦快递" };
            logisticsMap["DHL"] = new string[] { "dhlen", "DHL-en" };
            logisticsMap["JDKD"] = new string[] { "jd", "京东快递" };
            logisticsMap["YUNDA"] = new string[] { "yunda", "韵达速递" };
            logisticsMap["YTO"] = new string[] { "yuantong", "圆通速递" };
            logisticsMap["POSTB"] = new string[] { "youzhengguonei", "邮政小包" };
            logisticsMap["DISTRIBUTOR_1373697"] = new string[] { "wanxiangwuliu", "万象物流" };
            logisticsMap["HTKY"] = new string[] { "baishikuaidi", "百世快递" };
            logisticsMap["STO"] = new string[] { "shentong", "申通快递" };
            logisticsMap["EMS"] = new string[] { "ems", "EMS" };
            logisticsMap["DISTRIBUTOR_13204867"] = new string[] { "rrs", "日日顺" };
            logisticsMap["UC"] = new string[] { "youshuwuliu", "优速物流" };
            logisticsMap["DISTRIBUTOR_11956038"] = new string[] { "zhongtiewuliu", "中铁快运" };
            logisticsMap["BANMAWLW"] = new string[] { "banma", "斑马物流" };
            logisticsMap["DISTRIBUTOR_13196453"] = new string[] { "zhongtongguoji", "中通国际" };
            logisticsMap["ZTO"] = new string[] { "zto", "中通速递" };
            logisticsMap["DISTRIBUTOR_13503931"] = new string[] { "danniao", "丹鸟" };
            logisticsMap["DISTRIBUTOR_13180341"] = new string[] { "stointernational", "申通国际" };
            logisticsMap["LB"] = new string[] { "jtexpress", "极兔速递" };
            logisticsMap["DISTRIBUTOR_13452378"] = new string[] { "suning", "苏宁物流" };
            logisticsMap["DISTRIBUTOR_13222803"] = new string[] { "zhongtongkuaiyun", "中通快运" };
            logisticsMap["FWSY"] = new string[] { "fengwang", "丰网速运" };
            logisticsMap["BESTQJT"] = new string[] { "baishikuaiyun", "百世快运" };
            logisticsMap["DISTRIBUTOR_13424112"] = new string[] { "baishiguoji", "百世国际" };
            logisticsMap["DISTRIBUTOR_13421750"] = new string[] { "yundakuaiyun", "韵达快运" };
            logisticsMap["DISTRIBUTOR_13180342"] = new string[] { "yundaguoji", "韵达国际" };
            logisticsMap["DISTRIBUTOR_13462882"] = new string[] { "jinguangsudi", "京广速递" };
            logisticsMap["XB"] = new string[] { "shunxinjieda", "顺心捷达" };
        }

        /// <summary>
        /// api接口请求
        /// </summary>
        public static ResponseResult RequestApi(string method, JsonObject dataParas)
        {
            // Common parameters sit at the top level of the JSON body, beside the call's own
            // fields.
            JsonObject paras = new JsonObject();//公共请求参数
            paras.Put("appId", APPKEY);
            paras.Put("method", method);
            // The timestamp must be in paras before SignRequest runs, because the sign reads it
            // from there.
            paras.Put("timestamp", Utility.ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Put("version", "2.0");
            // The sign is taken before the business fields are merged, so it covers only method,
            // appId, timestamp and version.
            paras.Put("sign", SignRequest(paras));
            // Business fields are copied in after signing and have no effect on the sign.
            foreach (string key in dataParas.Names)
            {
                paras.Put(key, dataParas[key]);
            }
            ResponseResult result = new ResponseResult();
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            // The whole object is posted as a UTF-8 JSON body to ApiUrl, whichever endpoint that
            // property resolved to.
            result.Text = wc.Post(ApiUrl, wc.Encoding.GetBytes(paras.ToString()), "application/json");
            result.Status = wc.StatusCode;
            if (!string.IsNullOrEmpty(result.Text))
            {
                // Any body that ParseError turns into an error forces the status to OK, so callers
                // go on to parse the body and report the platform's message instead of a transport
                // failure. This includes non-JSON bodies, which ParseError reports as 4444; their
                // json.Import then throws inside the caller's try.
                ResponseError error = ParseError(result.Text);
                if (error != null)
                {
                    result.Status = HttpStatusCode.OK;
                }
            }
            wc = null;
            return result;
        }

	    /// <summary>
	    /// MD5哈希
	    /// </summary>
    	public static string SignRequest(JsonObject paras)
    	{
    		// The signed text is method + "?appId=" + appId + "&timestamp=" + timestamp +
    		// "&version=" + version, followed directly by APPSECRET with no separator. Its UTF-8
    		// MD5 is returned as 32 lowercase hex digits. The field order comes from the format
    		// string, not from paras, and all four fields must already be in paras.
    		StringBuilder sb = new StringBuilder();
    		sb.AppendFormat("{0}?appId={1}&timestamp={2}&version={3}", paras["method"], paras["appId"], paras["timestamp"], paras["version"]);
    		sb.Append(APPSECRET);
    		MD5 md5 = MD5.Create();
    		byte[] result = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));
    		StringBuilder sb1 = new StringBuilder();
    		for (int i = 0; i < result.Length; i++)
    		{
    			sb1.Append(result[i].ToString("x2"));
    		}
    		return sb1.ToString();
    	}

        /// <summary>
        /// Classifies a raw body. Text that does not start with { or lacks an "error_code": key
        /// returns code 4444, so a JSON body without error_code also counts as an error here. With
        /// both error_code and error_msg, the codes empty, 0 and 200 mean success; with error_code
        /// alone the success flag decides, and a body with neither flag returns null.
        /// </summary>
        public static ResponseError ParseError(string text)
        {
            if (text.Trim().StartsWith("{") && text.Contains("\"error_code\":"))
            {
                if (text.Contains("\"error_msg\":"))
                {
                    ResponseError er = new ResponseError();
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(text)));
                        if (json.Contains("error_code"))
                        {
                            er.Error = GetStringValue(json["error_code"]);
                        }
                        if (json.Contains("error_msg"))
                        {
                            er.Message = GetStringValue(json["error_msg"]);
                            // A JSON null or empty error_msg makes GetStringValue return null, and
                            // the reply is then treated as success whatever the code.
                            if (er.Message == null)
                            {
                                return null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        // A parse failure yields code 9999, which passes the success check below
                        // and is returned as an error.
                        er.Error = "9999";
                        er.Message = "未知错误";
                    }
                    // Example: {"error_code":0,"error_msg":"ok"} gives Error "0" and returns null,
                    // while {"error_code":1001,"error_msg":"x"} returns an error carrying 1001 and
                    // x.
                    if (string.IsNullOrEmpty(er.Error) || "0".Equals(er.Error) || "200".Equals(er.Error))
                    {
                        return null;
                    }
                    return er;
                }
                else if (text.Contains("\"success\":true"))
                {
                    return null;
                }
                else if (text.Contains("\"success\":false"))
                {
                    return new ResponseError { Error = "4445", Message = "未知错误：" + text };
                }
            }
            else
            {
                return new ResponseError { Error = "4444", Message = "返回的数据异常" };
            }
            return null;
        }

        /// <summary>
        /// Object form used after a reply has been imported. Both error_code and error_msg must be
        /// present for an error; otherwise, and for the codes empty, 0 and 200 or a null message,
        /// the reply counts as success.
        /// </summary>
        public static ResponseError ParseError(JsonObject json)
        {
            if ((json != null) && json.Contains("error_code") && json.Contains("error_msg"))
            {
                ResponseError er = new ResponseError();
                if (json.Contains("error_code"))
                {
                    er.Error = GetStringValue(json["error_code"]);
                }
                if (json.Contains("error_msg"))
                {
                    er.Message = GetStringValue(json["error_msg"]);
                    if (er.Message == null)
                    {
                        return null;
                    }
                }
                if (string.IsNullOrEmpty(er.Error) || "0".Equals(er.Error) || "200".Equals(er.Error))
                {
                    return null;
                }
                return er;
            }
            return null;
        }
        /// <summary>
        /// Page on which the shop owner grants access; state is fixed to auth, and the redirect
        /// target receives the code that RequestToken exchanges.
        /// </summary>
        public static string AuthorizationUrl
        {
            get
            {
                return string.Format("https://ark.xiaohongshu.com/ark/authorization?appId={0}&redirectUri={1}&state=auth", APPKEY, REDIRECT_URL);
            }
        }

        /// <summary>
        /// Exchanges an authorization code and returns the raw reply, leaving parsing to the
        /// caller.
        /// </summary>
        public static ResponseResult RequestToken(string code)
        {
            JsonObject data = new JsonObject();
            data.Put("code", code);
            ResponseResult result = RequestApi("oauth.getAccessToken", data);
            if (result.Text != null)
            {
                // The platform's expiry wording is replaced inside the raw body, so any message
                // later read from this body shows the replacement text.
                result.Text = result.Text.Replace("\"code expired\"", "\"授权码无效或已失效\"");
            }
            return result;
        }

        /// <summary>
        /// Returns the token, or null with errorMsg set. A status other than OK or BadRequest
        /// returns null with errorMsg still null, so callers have to test the token rather than the
        /// message.
        /// </summary>
        public static XhsToken RequestToken(string code, out string errorMsg)
        {
            XhsToken token = null;
	        errorMsg = null;
	        ResponseResult result = RequestToken(code);
	        if (result.Status.Equals(HttpStatusCode.OK))
	        {
	            if (!string.IsNullOrEmpty(result.Text))
	            {
		            JsonObject json = new JsonObject();
		            try
		            {
			            json.Import(new JsonTextReader(new StringReader(result.Text)));
			            ResponseError error = ParseError(json);
			            if (error != null)
			            {
				            // Error code 999 gets a fixed invalid-code message instead of the
				            // platform text.
				            if ("999".Equals(error.Error))
				            {
					            errorMsg = "授权码无效或已失效";
				            }
				            else
				            {
				                errorMsg = error.Message;
				            }
			            }
			            else if (json.Contains("data"))
			            {
				            token = XhsToken.Parse(json["data"] as JsonObject);
			            }
			            else
			            {
				            errorMsg = "授权失败，缺少data：" + result.Text;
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
	                errorMsg = "授权失败：无法访问小红书服务";
	            }
	        }
	        else if (result.Status.Equals(HttpStatusCode.BadRequest))
	        {
		        errorMsg = "授权失败：无法访问小红书服务";
	        }
	        return token;
        }

        /// <summary>
        /// Exchanges a refresh token for a new token pair, with the same result rules as
        /// RequestToken(code, out) and code 999 mapped to a re-authorize message. It only returns
        /// the token; callers copy it onto TaobaoStatus and persist it.
        /// </summary>
        public static XhsToken RefreshToken(string refreshToken, out string errorMsg)
        {
            XhsToken token = null;
	        errorMsg = null;
	        JsonObject data = new JsonObject();
	        data.Put("refreshToken", refreshToken);
	        ResponseResult result = RequestApi("oauth.refreshToken", data);
	        if (result.Status.Equals(HttpStatusCode.OK))
	        {
	            if (!string.IsNullOrEmpty(result.Text))
	            {
		            JsonObject json = new JsonObject();
		            try
		            {
			            json.Import(new JsonTextReader(new StringReader(result.Text)));
			            ResponseError error = ParseError(json);
			            if (error != null)
			            {
				            // Here 999 means the refresh token is no longer accepted, so the user
				            // is told to authorize again.
				            if ("999".Equals(error.Error))
				            {
					            errorMsg = "授权已过期，请重新授权";
				            }
				            else
				            {
				                errorMsg = error.Message;
				            }
			            }
			            else if (json.Contains("data"))
			            {
				            token = XhsToken.Parse(json["data"] as JsonObject);
			            }
			            else
			            {
				            errorMsg = "授权失败，缺少data：" + result.Text;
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
	                errorMsg = "授权失败：无法访问小红书服务";
	            }
	        }
	        else if (result.Status.Equals(HttpStatusCode.BadRequest))
	        {
		        errorMsg = "授权失败：无法访问小红书服务";
	        }
	        return token;
        }

        /// <summary>
        /// Probes a token with a one-row product query. Returns true when the call succeeds, the
        /// body is empty or parsing throws; false when the token is expired and no refresh
        /// succeeds; null for any other platform error or a non-OK status. A successful refresh
        /// updates the cached TaobaoStatus and the server copy and also returns true.
        /// </summary>
        public static bool? TestSessionKey(string nick, string sessionKey)
        {
            // Looked up first so its refresh token is at hand if the probe reports expiry; a nick
            // missing from the cache leaves ts0 null, and an expiry then returns false.
            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(nick);
            //测试sessionKey
            JsonObject data = new JsonObject();
            data.Put("accessToken", sessionKey);
            // Start and end are the same second and pageSize is 1, so the probe asks for at most
            // one row; only whether the call is accepted matters.
            long ts = Utility.ParseTimeStamp(AppCache.SystemTime) / 1000;
            data.Put("createTimeFrom", ts);
            data.Put("createTimeTo", ts);
            data.Put("buyable", true);
            data.Put("pageNo", 1);
            data.Put("pageSize", 1);
            ResponseResult result = RequestApi("product.getDetailSkuList", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError error = ParseError(json);
                        if (error != null)
                        {
                            // Expiry is recognised by the message text, not by the error code.
                            if (error.Message.Contains("accessToken expired"))
                            {
                                if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                                {
                                    // A refresh is attempted only while the refresh token itself
                                    // is still valid.
                                    if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                    {
                                        string errorMsg = null;
                                        XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
                                        if (token != null)
                                        {
                                            ts0.SessionKey = token.accessToken;
                                            ts0.R2Expires = token.accessTokenExpiresAt;
                                            ts0.RefreshToken = token.refreshToken;
                                            ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                            // The new pair is sent to the server; the result of
                                            // that post is not checked and true is returned either
                                            // way.
                                            UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                            return true;
                                        }
                                    }
                                }
                                return false;
                            }
                            // Any platform error other than expiry gives null, meaning undecided.
                            return null;
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }
                // Reached when the body is empty or parsing threw; both are taken as a working
                // token.
                return true;
            }
            return null;
        }

        /// <summary>
        /// Refreshes the token of the shop named by nick and, on success, writes the new access
        /// token into the ref argument and returns true. It never returns false: a missing cache
        /// entry, no refresh token, an expired refresh token or a failed refresh all give null,
        /// with accessToken unchanged.
        /// </summary>
        public static bool? RefreshTokenOk(string nick, ref string accessToken)
        {
            bool? rlt = null;
            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(nick);
            // Same preconditions as the refresh inside TestSessionKey: a cached entry, a refresh
            // token, and a refresh expiry still in the future.
            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
            {
                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                {
                    string errorMsg = null;
                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
                    if (token != null)
                    {
                        ts0.SessionKey = token.accessToken;
                        ts0.R2Expires = token.accessTokenExpiresAt;
                        ts0.RefreshToken = token.refreshToken;
                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                        accessToken = token.accessToken;
                        rlt = true;
                    }
                }
            }
            return rlt;
        }

        /// <summary>
        /// Stores a refreshed token pair on the server at Utility.GetHttpServerAddress, addressed
        /// by the TaobaoStatus user id. Up to three posts are made while the HTTP status is not OK;
        /// once an OK reply arrives, a body error ends the loop at once and returns false.
        /// </summary>
        public static bool UpdateHSSessionKey(long userId, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("service", "SecurityService");
            paras.Add("action", "UpdateHSSession");
            paras.Add("param1", string.Empty);//OAuthUserID
            paras.Add("param2", userId.ToString());
            paras.Add("param3", session);//AccessToken
            paras.Add("param4", refreshToken);//RefreshToken
            // param5 carries the refresh-token expiry and param6 the access-token expiry, the
            // reverse of the argument order; both use the yyyy-MM-dd HH:mm:ss format.
            paras.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));
            ResponseResult result = new ResponseResult();
            int index = 0;
            do
            {
                // Each attempt posts the same form fields; the reply is logged before it is
                // checked.
                result.Text = wc.Post(Utility.GetHttpServerAddress(), paras);
                result.Status = wc.StatusCode;
                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(result.Text);
                    if (error == null)
                    {
                        return true;
                    }
                    else
                    {
                        break;//内部错误不重试
                    }
                }
                // Only non-OK statuses reach the counter; three in a row end the loop and return
                // false.
                index++;
            } while (index < 3);
            wc = null;
            return false;
        }

        /// <summary>
        /// Recognises the platform's encrypted-text format by shape only: at least 100 characters,
        /// the same delimiter at both ends, a numeric last segment and a segment count fixed by the
        /// delimiter. With # or $ there must be three segments; with ~ there must be three when the
        /// second-last character is also ~, otherwise two. Null, short or plain text returns false.
        /// </summary>
        public static bool IsEncryptData(string data)
        {
            char fuhao = '#';
            char fuhao2 = '$';
            char fuhao3 = '~';
            if (data == null || data.Length < 100)
            {
                return false;
            }
            // The first character is taken as the delimiter; differing ends mean plain text.
            if (data[0] != data[data.Length - 1])
            {
                return false;
            }
            char c = data[0];
            // RemoveEmptyEntries drops the empty pieces before the first and after the last
            // delimiter, so a value shaped like #A#B#12# gives exactly A, B and 12.
            string[] ss = data.Split(new char[] { c }, StringSplitOptions.RemoveEmptyEntries);
            long lastNumber;
            if (ss == null || ss.Length < 2 || !long.TryParse(ss[ss.Length - 1], out lastNumber))
            {
                return false;
            }
            if (c == fuhao || c == fuhao2)
            {
                if (ss.Length != 3)
                {
                    return false;
                }
                return true;
            }
            else if (c == fuhao3)
            {
                // A doubled closing ~ marks the three-segment form; a single one, the two-segment
                // form.
                if (data[0] == data[data.Length - 2])
                {
                    if (ss.Length != 3)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    if (ss.Length != 2)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the segment used as the search key of an encrypted value: the second segment for
        /// ~ values and the first for # and $ values. Plain or null input comes back unchanged.
        /// </summary>
        public static string GetReceiverIndex(string data)
        {
            if (IsEncryptData(data))
            {
                char c = data[0];
                string[] ss = data.Split(new char[] { c }, StringSplitOptions.RemoveEmptyEntries);
                // For ~ values the key is segment 1 because segment 0 holds something else; with #
                // or $ the key leads.
                if (c.Equals('~'))
                {
                    return ss[1];
                }
                return ss[0];
            }
            return data;
        }

        /// <summary>
        /// Groups trades of shops whose SellerNick starts with HS: and whose ReceiverName is
        /// encrypted, then passes them per shop in batches of 30 to DecryptMaskTradeDo with the
        /// shop's cached nick and token. Trades of shops missing from AppCache are left untouched.
        /// </summary>
        internal static void DecryptMaskTrades(ref List<Trade> trades)
        {
            Dictionary<string, List<Trade>> index = new Dictionary<string, List<Trade>>();
            foreach (Trade td in trades)
            {
                // Only ReceiverName decides the selection; the mobile and address of a selected
                // trade are tested field by field in DecryptMaskTradeDo.
                if (td.SellerNick.StartsWith("HS:") && IsEncryptData(td.ReceiverName))
                {
                    if (!index.ContainsKey(td.SellerNick))
                    {
                        index[td.SellerNick] = new List<Trade>();
                    }
                    index[td.SellerNick].Add(td);
                }
            }
            foreach (string nick in index.Keys)
            {
                TaobaoStatus ts0 = AppCache.FindTaobaoStatus(nick);
                if (ts0 == null)
                {
                    continue;
                }
                List<Trade> subList = new List<Trade>();
                foreach (Trade td in index[nick])
                {
                    subList.Add(td);
                    // Example: 70 selected trades of one shop go out as 30, 30 and then the
                    // remaining 10 after the loop.
                    if (subList.Count >= 30)
                    {
                        DecryptMaskTradeDo(ts0.Nick, ts0.SessionKey, ref subList);
                        subList.Clear();
                    }
                }
                if (subList.Count > 0)
                {
                    DecryptMaskTradeDo(ts0.Nick, ts0.SessionKey, ref subList);
                }
            }
        }

        /// <summary>
        /// Sends every encrypted receiver name, mobile and address of the batch to
        /// data.batchDesensitise, each tagged with its trade's TradeMemo, and writes each returned
        /// desensitisedData back through ReplaceDataWithEncryptedKey. On an expired token it marks
        /// the token expired, refreshes it through the TaobaoStatus that holds it, persists the
        /// pair and sends the same batch again; other errors and exceptions are only logged.
        /// </summary>
        internal static void DecryptMaskTradeDo(string nick, string accessToken, ref List<Trade> trades)
        {
            JsonArray list = new JsonArray();
            foreach (Trade td in trades)
            {
                if (IsEncryptData(td.ReceiverName))
                {
                    // One entry per encrypted field, so one trade can contribute up to three
                    // entries; the tag links each result back to its trade.
                    JsonObject one = new JsonObject();
                    one.Put("dataTag", td.TradeMemo);
                    one.Put("encryptedData", td.ReceiverName);
                    list.Add(one);
                }
                if (IsEncryptData(td.ReceiverMobile))
                {
                    JsonObject one = new JsonObject();
                    one.Put("dataTag", td.TradeMemo);
                    one.Put("encryptedData", td.ReceiverMobile);
                    list.Add(one);
                }
                if (IsEncryptData(td.ReceiverAddress))
                {
                    JsonObject one = new JsonObject();
                    one.Put("dataTag", td.TradeMemo);
                    one.Put("encryptedData", td.ReceiverAddress);
                    list.Add(one);
                }
            }
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("baseInfos", list);
            // Example: one trade with all three fields encrypted gives three entries and
            // actionType 1; two such trades give six and actionType 2.
            if (list.Count <= 3)
            {
                data.Put("actionType", "1");//1:快速解密(item不多) 2:异步解密(推荐，item可以超多)
            }
            else
            {
                data.Put("actionType", "2");//1:快速解密(item不多) 2:异步解密(推荐，item可以超多)
            }
            // appUserId is the logged-in user from the ticket, not the shop.
            data.Put("appUserId", Utility.Ticket.UserId);
            ResponseResult result = RequestApi("data.batchDesensitise", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        JsonObject map = null;
                        if (json.Contains("data"))
                        {
                            map = json["data"] as JsonObject;
                        }
                        if (map != null && map.Contains("desensitiseInfoList"))
                        {
                            JsonArray jItems = map["desensitiseInfoList"] as JsonArray;
                            for (int i = 0; i < jItems.Count; i++)
                            {
                                JsonObject item = jItems.GetObject(i);
                                // Only items carrying encryptedData can be matched back, because
                                // the match compares it with the values stored on the trade.
                                if (item.Contains("encryptedData"))
                                {
                                    string tag = (string)item["dataTag"];
                                    ReplaceDataWithEncryptedKey(trades, tag, (string)item["encryptedData"], (string)item["desensitisedData"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            // Marked before the refresh so that calls still holding the old token
                            // stop early through IsExpiredSessionKey.
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        // The batch is sent again with the refreshed token;
                                        // results land on the same trade objects.
                                        DecryptMaskTradeDo(nick, ts0.SessionKey, ref trades);//循环调用
                                    }
                                }
                            }
                        }
                        // The error is logged whether or not the refresh and retry happened.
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
        /// Full-decryption counterpart of DecryptMaskTrades. It selects HS: trades whose ShopPick
        /// holds ciphertext and whose ReceiverMobile contains an asterisk, then decrypts them per
        /// shop in batches of 30; actionType is passed to the API unchanged.
        /// </summary>
        internal static void DecryptTrades(ref List<Trade> trades, string actionType)
        {
            Dictionary<string, List<Trade>> index = new Dictionary<string, List<Trade>>();
            foreach (Trade td in trades)
            {
                // ShopPick only holds ciphertext after ReplaceDataWithEncryptedKey parked it
                // there, so trades never masked are not selected here.
                if (td.SellerNick.StartsWith("HS:") && IsEncryptData(td.ShopPick) && td.ReceiverMobile != null && td.ReceiverMobile.Contains("*"))
                {
                    if (!index.ContainsKey(td.SellerNick))
                    {
                        index[td.SellerNick] = new List<Trade>();
                    }
                    index[td.SellerNick].Add(td);
                }
            }
            foreach (string nick in index.Keys)
            {
                TaobaoStatus ts0 = AppCache.FindTaobaoStatus(nick);
                if (ts0 == null)
                {
                    continue;
                }
                List<Trade> subList = new List<Trade>();
                foreach (Trade td in index[nick])
                {
                    subList.Add(td);
                    if (subList.Count >= 30)
                    {
                        DecryptTradeDo(ts0.Nick, ts0.SessionKey, ref subList, actionType);
                        subList.Clear();
                    }
                }
                if (subList.Count > 0)
                {
                    DecryptTradeDo(ts0.Nick, ts0.SessionKey, ref subList, actionType);
                }
            }
        }

        /// <summary>
        /// Sends the parked ciphertexts in ShopPick, Sid and Snapshot to data.batchDecrypt and
        /// writes each decryptedData back into ReceiverName, ReceiverMobile or ReceiverAddress
        /// through ReplaceDataWithEncryptedKey. Token expiry is handled as in DecryptMaskTradeDo;
        /// other errors are only logged.
        /// </summary>
        internal static void DecryptTradeDo(string nick, string accessToken, ref List<Trade> trades, string actionType)
        {
            JsonArray list = new JsonArray();
            foreach (Trade td in trades)
            {
                string tag = td.TradeMemo;
                // Only the part before the first comma is sent as the tag, e.g. a TradeMemo of
                // P1,P2 is tagged P1; the write-back then tests the whole TradeMemo through
                // Utility.ExistsString.
                if (tag != null && tag.Contains(","))
                {
                    tag = tag.Split(',')[0];
                }
                if (IsEncryptData(td.ShopPick))
                {
                    JsonObject one = new JsonObject();
                    one.Put("dataTag", tag);
                    one.Put("encryptedData", td.ShopPick);
                    list.Add(one);
                }
                if (IsEncryptData(td.Sid))
                {
                    JsonObject one = new JsonObject();
                    one.Put("dataTag", tag);
                    one.Put("encryptedData", td.Sid);
                    list.Add(one);
                }
                if (IsEncryptData(td.Snapshot))
                {
                    JsonObject one = new JsonObject();
                    one.Put("dataTag", tag);
                    one.Put("encryptedData", td.Snapshot);
                    list.Add(one);
                }
            }
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("baseInfos", list);
            data.Put("actionType", actionType);
            data.Put("appUserId", Utility.Ticket.UserId);
            ResponseResult result = RequestApi("data.batchDecrypt", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        JsonObject map = null;
                        if (json.Contains("data"))
                        {
                            map = json["data"] as JsonObject;
                        }
                        if (map != null && map.Contains("dataInfoList"))
                        {
                            JsonArray jItems = map["dataInfoList"] as JsonArray;
                            for (int i = 0; i < jItems.Count; i++)
                            {
                                JsonObject item = jItems.GetObject(i);
                                // An item with a non-empty errorMsg is skipped and its field stays
                                // as it was; the other items of the reply are still applied.
                                if (item.Contains("errorMsg"))
                                {
                                    string error2 = (string)item["errorMsg"];
                                    if (!string.IsNullOrEmpty(error2))
                                    {
                                        continue;
                                    }
                                }
                                if (item.Contains("encryptedData"))
                                {
                                    string tag = (string)item["dataTag"];
                                    ReplaceDataWithEncryptedKey(trades, tag, (string)item["encryptedData"], (string)item["decryptedData"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        DecryptTradeDo(nick, ts0.SessionKey, ref trades, actionType);//循环调用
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
        /// Single-trade form that reports the outcome: null on success, otherwise the first item
        /// errorMsg, the platform message or an exception message. Unlike the batch form it tags
        /// with the whole TradeMemo, and it stops at the first item that carries an error, so items
        /// after it stay encrypted.
        /// </summary>
        internal static string DecryptTradeDo(string nick, string accessToken, ref Trade trade, string actionType)
        {
            string error = null;
            JsonArray list = new JsonArray();
            if (IsEncryptData(trade.ShopPick))
            {
                JsonObject one = new JsonObject();
                // Each of the three parked fields is sent only when it still has the encrypted
                // shape.
                one.Put("dataTag", trade.TradeMemo);
                one.Put("encryptedData", trade.ShopPick);
                list.Add(one);
            }
            if (IsEncryptData(trade.Sid))
            {
                JsonObject one = new JsonObject();
                one.Put("dataTag", trade.TradeMemo);
                one.Put("encryptedData", trade.Sid);
                list.Add(one);
            }
            if (IsEncryptData(trade.Snapshot))
            {
                JsonObject one = new JsonObject();
                one.Put("dataTag", trade.TradeMemo);
                one.Put("encryptedData", trade.Snapshot);
                list.Add(one);
            }
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("baseInfos", list);
            data.Put("actionType", actionType);
            data.Put("appUserId", Utility.Ticket.UserId);
            ResponseResult result = RequestApi("data.batchDecrypt", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error2 = ParseError(json);
                    if (error2 == null)
                    {
                        JsonObject map = null;
                        if (json.Contains("data"))
                        {
                            map = json["data"] as JsonObject;
                        }
                        if (map != null && map.Contains("dataInfoList"))
                        {
                            JsonArray jItems = map["dataInfoList"] as JsonArray;
                            for (int i = 0; i < jItems.Count; i++)
                            {
                                JsonObject item = jItems.GetObject(i);
                                if (item.Contains("errorMsg"))
                                {
                                    string msg = (string)item["errorMsg"];
                                    if (!string.IsNullOrEmpty(msg))
                                    {
                                        // The break leaves the item loop, so later items of this
                                        // reply are not written back.
                                        error = msg;
                                        break;
                                    }
                                }
                                if (item.Contains("encryptedData"))
                                {
                                    string tag = (string)item["dataTag"];
                                    // The trade is wrapped in a one-element list only to reuse
                                    // ReplaceDataWithEncryptedKey; the trade object itself is
                                    // changed.
                                    ReplaceDataWithEncryptedKey(new List<Trade> { trade }, tag, (string)item["encryptedData"], (string)item["decryptedData"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error2.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        // The retry's result becomes this call's result, so the
                                        // caller sees the outcome with the refreshed token.
                                        return DecryptTradeDo(nick, ts0.SessionKey, ref trade, actionType);//循环调用
                                    }
                                }
                            }
                        }
                        error = error2.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    error = ex.Message;
                }
            }
            return error;
        }

        /// <summary>
        /// Finds the first trade for which Utility.ExistsString(TradeMemo, packageId) holds and
        /// stops there, whether or not a field matched. If the value equals ReceiverName,
        /// ReceiverMobile or ReceiverAddress, the returned text replaces it and the ciphertext
        /// moves into ShopPick, Sid or Snapshot; if it equals one of those parked copies, only the
        /// receiver field is rewritten. Addresses also lose their region prefix.
        /// </summary>
        private static void ReplaceDataWithEncryptedKey(List<Trade> trades, string packageId, string encrypted_data, string decrypted_data)
        {
            foreach (var trade in trades)
            {
                // The tag test is delegated to Utility.ExistsString, which is how a
                // comma-separated TradeMemo can still match the tag cut in DecryptTradeDo.
                if (Utility.ExistsString(trade.TradeMemo, packageId))
                {
                    if (encrypted_data.Equals(trade.ReceiverName))
                    {
                        trade.ReceiverName = decrypted_data;
                        // Keeping the ciphertext in ShopPick is what lets DecryptTrades find it
                        // later, since ReceiverName now holds the returned text.
                        trade.ShopPick = encrypted_data;
                        break;
                    }
                    else if (encrypted_data.Equals(trade.ReceiverMobile))
                    {
                        var mobile = decrypted_data;
                        trade.ReceiverMobile = mobile;
                        // Sid is the parking place for the encrypted mobile, read again by both
                        // DecryptTradeDo forms.
                        trade.Sid = encrypted_data;
                        break;
                    }
                    else if (encrypted_data.Equals(trade.ReceiverAddress))
                    {
                        trade.ReceiverAddress = decrypted_data;
                        trade.Snapshot = encrypted_data;
                        // The address is stored first, so the prefix is cut from the returned
                        // text.
                        CutAddressPrefix(trade);
                        break;
                    }
                    else if (encrypted_data.Equals(trade.ShopPick))
                    {
                        trade.ReceiverName = decrypted_data;
                        break;
                    }
                    else if (encrypted_data.Equals(trade.Sid))
                    {
                        var mobile = decrypted_data;
                        trade.ReceiverMobile = mobile;
                        break;
                    }
                    else if (encrypted_data.Equals(trade.Snapshot))
                    {
                        trade.ReceiverAddress = decrypted_data;
                        CutAddressPrefix(trade);
                        break;
                    }
                    else
                    {
                        // A tag match without a field match still ends the search, so a second
                        // trade with the same tag is not tried.
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Removes a leading province, city and district from ReceiverAddress so the detail line
        /// does not repeat the region. Three forms are tried in order: the full prefix, the prefix
        /// with its first two characters replaced by **, and ** before the full prefix. Example:
        /// state AB, city C and district D give ABCD, **CD and **ABCD. The second form needs a
        /// prefix of at least two characters, and ReceiverAddress must not be null.
        /// </summary>
        private static void CutAddressPrefix(Trade trade)
        {
            //广东省深圳市宝安区XXX
            string prefix = trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict;
            //剪裁前缀避免重复
            if (trade.ReceiverAddress.StartsWith(prefix))
            {
                // Trim removes any spaces left between the prefix and the rest of the address.
                trade.ReceiverAddress = trade.ReceiverAddress.Substring(prefix.Length).Trim();
            }
            else
            {
                //****西市**东城区**
                string prefix2 = "**" + prefix.Substring(2);
                if (trade.ReceiverAddress.StartsWith(prefix2))
                {
                    trade.ReceiverAddress = trade.ReceiverAddress.Substring(prefix2.Length).Trim();
                }
                else
                {
                    string prefix3 = "**" + prefix;
                    if (trade.ReceiverAddress.StartsWith(prefix3))
                    {
                        trade.ReceiverAddress = trade.ReceiverAddress.Substring(prefix3.Length).Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Tries the cached shops whose Platform is 13, whose SessionKey is longer than 10
        /// characters and whose refresh token has not expired, in cache order. It stops at the
        /// first shop that returns either index or an error unrelated to accessToken; token errors
        /// move on to the next shop. With no qualifying shop both values stay null.
        /// </summary>
        internal static string[] RequestSearchIndex(string name, string mobile, out string errMsg)
        {
            string[] values = new string[2];
            errMsg = null;
            foreach (TaobaoStatus ts0 in AppCache.TaobaoStatusList)
            {
                if (ts0.Platform == 13 && ts0.SessionKey.Length > 10)
                {
                    // A shop whose refresh token has expired could not recover from an expiry
                    // reply, so it is not tried.
                    if (ts0.RefreshExpires.CompareTo(AppCache.SystemTime) > 0)
                    {
                        values = RequestSearchIndex(ts0.SessionKey, name, mobile, out errMsg);
                        // Only an error mentioning accessToken lets the loop go on to the next
                        // shop; the last shop tried decides the values and errMsg returned.
                        if (values[0] != null || values[1] != null ||
                            (errMsg != null && !errMsg.Contains("accessToken")))
                        {
                            break;
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Requests search indexes for a plain name, sent as type 2, and a mobile, sent as type 3;
        /// empty inputs are left out. values[0] receives the name's index and values[1] the
        /// mobile's. On an expiry reply the token is refreshed and the call repeated.
        /// </summary>
        internal static string[] RequestSearchIndex(string accessToken, string name, string mobile, out string errMsg)
        {
            errMsg = null;
            string[] values = new string[2];
            JsonArray list = new JsonArray();
            if (!string.IsNullOrEmpty(name))
            {
                JsonObject one = new JsonObject();
                one.Put("plainText", name);
                one.Put("type", 2);
                list.Add(one);
            }
            if (!string.IsNullOrEmpty(mobile))
            {
                JsonObject one = new JsonObject();
                one.Put("plainText", mobile);
                one.Put("type", 3);
                list.Add(one);
            }
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("indexBaseInfoList", list);
            ResponseResult result = RequestApi("data.batchIndex", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        JsonObject map = null;
                        if (json.Contains("data"))
                        {
                            map = json["data"] as JsonObject;
                        }
                        if (map != null && map.Contains("indexInfoList"))
                        {
                            JsonArray jItems = map["indexInfoList"] as JsonArray;
                            for (int i = 0; i < jItems.Count; i++)
                            {
                                JsonObject item = jItems.GetObject(i);
                                if (item.Contains("searchIndex"))
                                {
                                    string plainText = GetStringValue(item["plainText"]);
                                    string index = GetStringValue(item["searchIndex"]);
                                    // The slot is chosen by the returned plainText, not by
                                    // position in the reply; a name equal to the mobile only fills
                                    // values[0].
                                    if (plainText.Equals(name))
                                    {
                                        values[0] = index;
                                    }
                                    else if (plainText.Equals(mobile))
                                    {
                                        values[1] = index;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        // Retry with the refreshed token; its values and errMsg
                                        // replace this call's.
                                        return RequestSearchIndex(ts0.SessionKey, name, mobile, out errMsg);//递归
                                    }
                                }
                            }
                        }
                        errMsg = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errMsg = ex.Message;
                }
            }
            return values;
        }

        /// <summary>
        /// Downloads orders changed since start_updated_at. The span up to now is cut into segments
        /// of 1440 minutes on the first load and 30 otherwise; each segment is paged 100 at a time,
        /// every listed id is expanded by RequestTrade, and waiting orders get receiver details
        /// from RequestReceiverInfos. A segment is added only if it finished without error, and the
        /// first error ends the run with the trades gathered so far. A token already marked expired
        /// at a segment start returns null.
        /// </summary>
        public static List<Trade> RequestTrades(string nick, string accessToken, DateTime start_updated_at, bool firstLoad, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            // Latch: a refresh is tried at most once per call; after that an expiry reply is
            // final.
            bool? hasRefreshToken = null;
            List<Trade> tradesResult = new List<Trade>();
            DateTime now = AppCache.SystemTime;
            TimeSpan ts = now - start_updated_at;
            int segmentUnit = firstLoad ? 1440 : 30;
            // Example: a start 150 minutes ago without firstLoad gives ceil(150 / 30) = 5
            // segments; 4608 minutes with firstLoad gives ceil(3.2) = 4.
            int count = (int)Math.Ceiling(ts.TotalMinutes / segmentUnit);
            int pageSize = 100;
            DateTime from_updated = start_updated_at;
            // Segments that have already waited once after a rate-limit reply; each segment gets
            // only one such retry.
            List<int> segnoNums = new List<int>();
            for (int index = 1; index <= count; index++)
            {
                if (AppCache.IsExpiredSessionKey(accessToken))
                {
                    errorMsg = "授权已过期，请重新授权";
                    return null;
                }
                from_updated = start_updated_at.AddMinutes(segmentUnit * (index - 1));
                // A segment starting at or after now is not requested and the run ends there.
                if (from_updated.CompareTo(now) >= 0)
                {
                    //跨天的时候，计算的hour比较容易越界
                    break;
                }
                List<Trade> dayResult = new List<Trade>();
                for (int pageNo = 1; pageNo < int.MaxValue; pageNo++)
                {
                    JsonObject data = new JsonObject();
                    data.Put("accessToken", accessToken);
                    // Times go out as the Utility.ParseTimeStamp value divided by 1000;
                    // RequestRefundList sends the value without the division.
                    data.Put("startTime", Utility.ParseTimeStamp(from_updated) / 1000);
                    // Each window is one segment long, so the last window can end after now.
                    DateTime dt2 = from_updated.AddMinutes(segmentUnit);
                    data.Put("endTime", Utility.ParseTimeStamp(dt2) / 1000);
                    Utility.WriteLine(from_updated.ToString() + "至" + dt2.ToString());
                    data.Put("timeType", firstLoad ? 1 : 2);//订单筛选时间类型: 1订单下单时间 2订单更新时间
                    data.Put("orderType", 0);//订单类型: 0普通订单 1全球购自营订单 2全球购一盘货业务 3指定商家发货订单 4小时达订单 5换补订单 6预售订单 7已选上订单
                    data.Put("orderStatus", 0);//订单状态: 0所有订单 1待支付 2待下单 3待发货 4待签收 5已签收 6已取消 7售后中
                    data.Put("pageNo", pageNo);
                    data.Put("pageSize", pageSize);
                    ResponseResult result = RequestApi("order.getOrderList", data);
                    if (result.Status.Equals(HttpStatusCode.OK))
                    {
                        JsonObject json = new JsonObject();
                        try
                        {
                            json.Import(new JsonTextReader(new StringReader(result.Text)));
                            ResponseError error = ParseError(json);
                            if (error == null)
                            {
                                if (!json.Contains("data"))
                                {
                                    break;
                                }
                                JsonObject map = json["data"] as JsonObject;
                                int total = GetIntValue(map["total"]);
                                if (!map.Contains("orderList"))
                                {
                                    break;
                                }
                                JsonArray jorderList = map["orderList"] as JsonArray;
                                for (int i = 0; i < jorderList.Count; i++)
                                {
                                    string orderId = jorderList.GetObject(i)["orderId"].ToString();
                                    Trade td = RequestTrade(nick, accessToken, orderId, out errorMsg);
                                    // A single-node rate-limit message is retried up to two more
                                    // times, three attempts in all, with no pause between them.
                                    for (int j = 0; errorMsg != null && errorMsg.Contains("触发单机限流") && j < 2; j++)
                                    {
                                        td = RequestTrade(nick, accessToken, orderId, out errorMsg);
                                    }
                                    if (errorMsg != null)
                                    {
                                        // Leaves the order loop with errorMsg set; the checks
                                        // after it end paging, and the segment is then dropped
                                        // whole.
                                        break;
                                    }
                                    // Duplicates within a segment are skipped by Tid; duplicates
                                    // across segments are not checked here.
                                    if (td != null && !ExistsTid(dayResult, td.Tid))
                                    {
                                        dayResult.Add(td);
                                    }
                                }
                                Utility.WriteLine(string.Format("page={0} count={1}, finish={2}/{3}", pageNo, jorderList.Count, dayResult.Count, total));
                                // A page shorter than pageSize is the last; a full page always
                                // asks for the next one, which may come back empty.
                                if (jorderList.Count < pageSize)
                                {
                                    break;
                                }
                                else if (errorMsg != null)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // Only the first expiry of the call triggers a refresh; a repeat
                                // after a successful refresh falls to the else branch and ends the
                                // segment with the message.
                                if (error.Message.Contains("accessToken expired") && hasRefreshToken == null)
                                {
                                    hasRefreshToken = RefreshTokenOk(nick, ref accessToken);
                                    if (hasRefreshToken != null && hasRefreshToken == true)
                                    {
                                        // pageNo-- cancels the loop increment, so the same page is
                                        // requested again with the refreshed token held in
                                        // accessToken.
                                        pageNo--;
                                        continue;
                                    }
                                    else
                                    {
                                        errorMsg = error.Message;
                                        // The old token is marked expired for later calls; this
                                        // run still ends after the segment and returns what it
                                        // already has.
                                        AppCache.AddExpiredSessionKey(accessToken);
                                        break;
                                    }
                                }
                                else
                                {
                                    errorMsg = error.Message;
                                    break;
                                }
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
                        // A non-OK transport status ends the segment; Utility.ParseError turns the
                        // status into the message.
                        errorMsg = "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
                        break;
                    }
                }
                if (dayResult.Count > 0 && errorMsg == null)
                {
                    // Receiver details are requested only for a complete segment, and an error
                    // there also drops the segment.
                    RequestReceiverInfos(accessToken, ref dayResult, out errorMsg);
                }
                if (dayResult.Count > 0 && errorMsg == null)
                {
                    tradesResult.AddRange(dayResult);
                }
                if (reportProgress != null)
                {
                    // Called for each requested segment, including one that ends in error or is
                    // about to be retried.
                    reportProgress(count, index);
                }
                if (errorMsg != null)
                {
                    // Rate-limit handling: on the first load the segment is retried once after a
                    // 300000 ms pause, five minutes, and a second rate-limit on the same segment
                    // ends the run with a message naming its day; on later loads the message asks
                    // the user to retry in five minutes.
                    if ("请求频率过高".Equals(errorMsg))
                    {
                        if (firstLoad)
                        {
                            if (segnoNums.Contains(index))
                            {
                                errorMsg = from_updated.ToString("yyyy-MM-dd") + "订单量过大，超出银狐处理能力";
                                break;
                            }
                            else
                            {
                                Thread.Sleep(300000);
                                errorMsg = null;
                                segnoNums.Add(index);
                                // index-- cancels the for-loop increment so the same segment runs
                                // again after the pause.
                                index--;
                                continue;
                            }
                        }
                        else
                        {
                            errorMsg = "刷新频率过快，请5分钟后重试";
                        }
                    }
                    break;
                }
            }
            if (tradesResult.Count > 0)
            {
                // Sorted ascending by Modified text, which in yyyy-MM-dd HH:mm:ss form orders by
                // time; trades without Modified go last.
                tradesResult.Sort(ModifiedCompare);
            }
            return tradesResult;
        }

        /// <summary>
        /// Fills receiver province, city, district, name, phone and address for trades still
        /// waiting to ship, 20 per order.getOrderReceiverInfo call, keyed by the order id in
        /// TradeMemo and the openAddressId in BuyerNick. Matched entries are written onto the trade
        /// found in the chunk; unmatched ones are fetched afresh with RequestTrade and written onto
        /// that returned object. Plain addresses lose their region prefix; encrypted ones are left
        /// for the decrypt methods.
        /// </summary>
        private static void RequestReceiverInfos(string accessToken, ref List<Trade> trades, out string errorMsg)
        {
            errorMsg = null;
            bool? hasRefreshToken = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return;
            }
            List<Trade> waits = new List<Trade>();
            foreach (Trade trade in trades)
            {
                // Trades in any other status keep the receiver data from the order detail.
                if ("WAIT_SELLER_SEND_GOODS".Equals(trade.Status) || "SELLER_CONSIGNED_PART".Equals(trade.Status))
                {
                    waits.Add(trade);//目前只更新待发货状态的
                }
            }
            if (waits.Count <= 0)
            {
                return;
            }
            List<List<Trade>> segs = new List<List<Trade>>();
            //每次最多查20条
            if (waits.Count < 20)
            {
                segs.Add(waits);
            }
            //拆分成20条一组
            else
            {
                List<Trade> list = new List<Trade>();
                foreach (Trade trade in waits)
                {
                    list.Add(trade);
                    if (list.Count >= 20)
                    {
                        segs.Add(list);
                        list = new List<Trade>();
                    }
                }
                if (list.Count > 0) segs.Add(list);
            }
            // All trades are taken to belong to the shop of the first one, which holds for the
            // per-shop lists of RequestTrades; trades is non-empty here because waits is.
            string nick = trades[0].SellerNick;
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            for (int i = 0; i < segs.Count; i++)
            {
                List<Trade> sub = segs[i];
                JsonArray list = new JsonArray();
                foreach (Trade trade in sub)
                {
                    JsonObject one = new JsonObject();
                    // The platform expects the full order id, kept in TradeMemo, and the
                    // openAddressId that ParseTrade stored in BuyerNick.
                    one.Put("orderId", trade.TradeMemo);
                    one.Put("openAddressId", trade.BuyerNick);
                    list.Add(one);
                }
                JsonObject data = new JsonObject();
                data.Put("accessToken", accessToken);
                data.Put("receiverQueries", list);
                ResponseResult result = RequestApi("order.getOrderReceiverInfo", data);
                // A non-OK status leaves errorMsg untouched and moves on to the next chunk.
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(result.Text)));
                        ResponseError error = ParseError(json);
                        if (error == null)
                        {
                            if (json.Contains("data"))
                            {
                                JsonObject map = json["data"] as JsonObject;
                                if (map.Contains("receiverInfos"))
                                {
                                    JsonArray jorderList = map["receiverInfos"] as JsonArray;
                                    for (int j = 0; j < jorderList.Count; j++)
                                    {
                                        JsonObject one = jorderList.GetObject(j);
                                        string packageId = GetStringValue(one["orderId"]);
                                        bool matched = GetBooleanValue(one["matched"]);
                                        Trade trade = null;
                                        // The errorMsg of this fetch is not tested here; it stays
                                        // in the out value unless a later step overwrites it.
                                        if (!matched)
                                        {
                                            trade = RequestTrade(nick, accessToken, packageId, out errorMsg);
                                        }
                                        else
                                        {
                                            trade = FindTradeByPackageId(sub, packageId);
                                        }
                                        if (trade != null)
                                        {
                                            trade.ReceiverState = GetStringValue(one["receiverProvinceName"]);
                                            trade.ReceiverCity = GetStringValue(one["receiverCityName"]);
                                            trade.ReceiverDistrict = GetStringValue(one["receiverDistrictName"]);
                                            trade.ReceiverName = GetStringValue(one["receiverName"]);
                                            trade.ReceiverMobile = GetStringValue(one["receiverPhone"]);
                                            trade.ReceiverAddress = GetStringValue(one["receiverAddress"]);
                                            // Only plain addresses are trimmed; an encrypted
                                            // address keeps its exact text so the decrypt reply
                                            // can still match it.
                                            if (trade.ReceiverAddress != null && !IsEncryptData(trade.ReceiverAddress))
                                            {
                                                CutAddressPrefix(trade);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (error.Message.Contains("accessToken expired") && hasRefreshToken == null)
                            {
                                hasRefreshToken = RefreshTokenOk(nick, ref accessToken);
                                if (hasRefreshToken != null && hasRefreshToken == true)
                                {
                                    // i-- repeats the same chunk with the refreshed token held in
                                    // accessToken.
                                    i--;
                                    continue;
                                }
                                else
                                {
                                    errorMsg = error.Message;
                                    AppCache.AddExpiredSessionKey(accessToken);
                                    break;
                                }
                            }
                            else
                            {
                                errorMsg = error.Message;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "异常中断：" + ex.Message;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of the chunk by full order id; null when absent.
        /// </summary>
        private static Trade FindTradeByPackageId(List<Trade> list, string packageId)
        {
            foreach (Trade trade in list)
            {
                if (packageId.Equals(trade.TradeMemo))
                {
                    return trade;
                }
            }
            return null;
        }

        /// <summary>
        /// Comparison for Trade.Sort: compares the Modified strings, putting a time ten years ahead
        /// in place of null so undated trades sort last.
        /// </summary>
        private static int ModifiedCompare(Trade a, Trade b)
        {
            string a_Modified = a.Modified;
            if (a_Modified == null) a_Modified = DateTime.Now.AddYears(10).ToString("yyyy-MM-dd HH:mm:ss");
            string b_Modified = b.Modified;
            if (b_Modified == null) b_Modified = DateTime.Now.AddYears(10).ToString("yyyy-MM-dd HH:mm:ss");
            return a_Modified.CompareTo(b_Modified);
        }

        /// <summary>
        /// Linear duplicate check by Tid, one pass over the list per call.
        /// </summary>
        private static bool ExistsTid(List<Trade> tradesResult, long tid)
        {
            foreach (Trade trade in tradesResult)
            {
                if (trade.Tid.Equals(tid))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Fetches one order by its full id through order.getOrderDetail and converts it with
        /// ParseTrade. Returns null with errorMsg set on an already expired token, transport
        /// failure, platform error or parse exception; a reply without data returns null with no
        /// message. An expiry reply is followed by a refresh and a repeat of the call.
        /// </summary>
        public static Trade RequestTrade(string nick, string accessToken, string orderId, out string errorMsg)
        {
            errorMsg = null;
            // A token already marked expired is refused before any request, which is how the list
            // loops stop early.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            Trade result = null;
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("orderId", orderId);
            ResponseResult result2 = RequestApi("order.getOrderDetail", data);
            if (result2.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result2.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject map = json["data"] as JsonObject;
                            result = ParseTrade(nick, map);
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        // The retry's trade and errorMsg replace this call's.
                                        return RequestTrade(nick, ts0.SessionKey, orderId, out errorMsg);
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
                errorMsg = "无法访问小红书服务：" + Utility.ParseError(result2.Status).Message;
            }
            return result;
        }

        /// <summary>
        /// Sets the seller note and flag of an order; returns null on success or a message. Expiry
        /// is handled by refreshing and calling again with the new token.
        /// </summary>
        public static string ModifySellerMarkInfo(string accessToken, string tid, int flag, string note)
        {
	        string errMsg = null;
	        if (AppCache.IsExpiredSessionKey(accessToken))
	        {
		        return "授权已过期，请重新授权";
	        }
	        JsonObject data = new JsonObject();
	        data.Put("accessToken", accessToken);
	        data.Put("orderId", tid);
	        // flag is the local SellerFlag, which ParseTrade stores as the platform value minus
	        // one; adding one converts back, so local 0 goes out as 1.
	        data.Put("sellerMarkPriority", flag + 1);
	        // An empty or null note is sent as a single space.
	        data.Put("sellerMarkNote", string.IsNullOrEmpty(note) ? " " : note);
	        data.Put("operator", Utility.Ticket.UserName);
	        ResponseResult result = RequestApi("order.modifySellerMarkInfo", data);
	        if (result.Status.Equals(HttpStatusCode.OK))
	        {
		        JsonObject json = new JsonObject();
		        try
		        {
			        json.Import(new JsonTextReader(new StringReader(result.Text)));
			        ResponseError error = ParseError(json);
			        if (error == null)
			        {
			            return null;
			        }
			        else
			        {
				        if (error.Message.Contains("accessToken expired"))
				        {
					        AppCache.AddExpiredSessionKey(accessToken);
					        TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
					        if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
					        {
						        if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
						        {
							        string errorMsg = null;
							        XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
							        if (token != null)
							        {
								        ts0.SessionKey = token.accessToken;
								        ts0.R2Expires = token.accessTokenExpiresAt;
								        ts0.RefreshToken = token.refreshToken;
								        ts0.RefreshExpires = token.refreshTokenExpiresAt;
								        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
								        // The retry's message, or null on success, becomes this
								        // call's result.
								        return ModifySellerMarkInfo(ts0.SessionKey, tid, flag, note);
							        }
						        }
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
		        errMsg = "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
	        }
	        return errMsg;
        }

        /// <summary>
        /// Marks an order shipped with a tracking number. It first reloads the order and refuses if
        /// the order is no longer waiting to ship; if the reload fails, delivery is attempted
        /// anyway. itemIds, when given, is a comma list of sku ids sent with unpack true to ship
        /// part of the order.
        /// </summary>
        public static string PostDeliver(string accessToken, string tid, string itemIds, string expressCompanyCode, string expressNo)
        {
	        string errMsg = null;
	        if (AppCache.IsExpiredSessionKey(accessToken))
	        {
		        return "授权已过期，请重新授权";
	        }
	        //判断订单状态
	        TaobaoStatus status = AppCache.FindTaobaoStatus(13, accessToken);
	        // An empty nick is enough because ParseTrade only uses it to form SellerNick, which
	        // this method does not read.
	        Trade trade = RequestTrade(string.Empty, accessToken, tid, out errMsg);
	        if (status != null)
	        {
		        accessToken = status.SessionKey;
	        }
	        if (trade != null)
	        {
		        // Either waiting status lets delivery go ahead; a null trade skips this check.
		        if (!("WAIT_SELLER_SEND_GOODS".Equals(trade.Status) || "SELLER_CONSIGNED_PART".Equals(trade.Status)))
		        {
			        return "订单已发货或关闭";
		        }
	        }
	        JsonObject data = new JsonObject();
	        data.Put("accessToken", accessToken);
	        data.Put("orderId", tid);
	        data.Put("expressNo", expressNo);
	        data.Put("expressCompanyCode", GetLogisticsXhsCode(expressCompanyCode));
	        // Each comma-separated piece is sent as one entry of skuIdList.
	        if (!string.IsNullOrEmpty(itemIds))
	        {
		        string[] arr = itemIds.Split(',');
		        data.Put("unpack", true);
		        JsonArray items = new JsonArray();
		        foreach (string skuId in arr)
		        {
			        items.Add(skuId);
		        }
		        data.Put("skuIdList", items);
	        }
	        ResponseResult result = RequestApi("order.orderDeliver", data);
	        if (result.Status.Equals(HttpStatusCode.OK))
	        {
		        JsonObject json = new JsonObject();
		        try
		        {
			        json.Import(new JsonTextReader(new StringReader(result.Text)));
			        ResponseError error = ParseError(json);
			        if (error == null)
			        {
				        return null;
			        }
			        else
			        {
				        if (error.Message.Contains("accessToken expired"))
				        {
					        AppCache.AddExpiredSessionKey(accessToken);
					        TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
					        if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
					        {
						        if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
						        {
							        string errorMsg = null;
							        XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
							        if (token != null)
							        {
								        ts0.SessionKey = token.accessToken;
								        ts0.R2Expires = token.accessTokenExpiresAt;
								        ts0.RefreshToken = token.refreshToken;
								        ts0.RefreshExpires = token.refreshTokenExpiresAt;
								        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
								        return PostDeliver(ts0.SessionKey, tid, itemIds, expressCompanyCode, expressNo);
							        }
						        }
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
		        errMsg = "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
	        }
	        return errMsg;
        }

        /// <summary>
        /// Changes the tracking number and company of an order, with the same result and refresh
        /// rules as PostDeliver but without the status check.
        /// </summary>
        public static string ModifyExpressInfo(string accessToken, string tid, string expressCompanyCode, string expressNo)
        {
	        string errMsg = null;
	        if (AppCache.IsExpiredSessionKey(accessToken))
	        {
		        return "授权已过期，请重新授权";
	        }
	        JsonObject data = new JsonObject();
	        data.Put("accessToken", accessToken);
	        data.Put("orderId", tid);
	        data.Put("expressNo", expressNo);
	        data.Put("expressCompanyCode", GetLogisticsXhsCode(expressCompanyCode));
	        ResponseResult result = RequestApi("order.modifyOrderExpressInfo", data);
	        if (result.Status.Equals(HttpStatusCode.OK))
	        {
		        JsonObject json = new JsonObject();
		        try
		        {
			        json.Import(new JsonTextReader(new StringReader(result.Text)));
			        ResponseError error = ParseError(json);
			        if (error == null)
			        {
				        return null;
			        }
			        else
			        {
				        if (error.Message.Contains("accessToken expired"))
				        {
					        AppCache.AddExpiredSessionKey(accessToken);
					        TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
					        if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
					        {
						        if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
						        {
							        string errorMsg = null;
							        XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
							        if (token != null)
							        {
								        ts0.SessionKey = token.accessToken;
								        ts0.R2Expires = token.accessTokenExpiresAt;
								        ts0.RefreshToken = token.refreshToken;
								        ts0.RefreshExpires = token.refreshTokenExpiresAt;
								        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
								        return ModifyExpressInfo(ts0.SessionKey, tid, expressCompanyCode, expressNo);
							        }
						        }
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
		        errMsg = "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
	        }
    	    return errMsg;
        }

        /// <summary>
        /// Returns tracking text for an order, or an error message in the same string. Each package
        /// is headed with company and number only when there are several; only records with nodeId
        /// 35 are listed, as time and description, and a package whose records hold none gets a
        /// placeholder line. A package without records adds nothing beyond its header.
        /// </summary>
        public static string RequestLogisticsTracking(string accessToken, string tid)
        {
    	    if (AppCache.IsExpiredSessionKey(accessToken))
    	    {
                return "授权已过期，请重新授权";
    	    }
            StringBuilder sb = new StringBuilder();
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("orderId", tid);
            ResponseResult result = RequestApi("order.getOrderTracking", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject map = json["data"] as JsonObject;
                            if (map.Contains("orderTrackInfos"))
                            {
                                JsonArray jItems = map["orderTrackInfos"] as JsonArray;
                                for (int i = 0; i < jItems.Count; i++)
                                {
                                    JsonObject one = jItems.GetObject(i);
                                    string no = GetStringValue(one["expressNo"]);
                                    string company = GetStringValue(one["expressCompanyName"]);
                                    // With a single package the header is left out and only its
                                    // records are listed.
                                    if (jItems.Count > 1)
                                    {
                                        sb.AppendFormat("{0} {1}", company, no);
                                        sb.AppendLine();
                                    }
                                    if (one.Contains("records"))
                                    {
                                        JsonArray jItems2 = one["records"] as JsonArray;
                                        bool exists = false;
                                        for (int k = 0; k < jItems2.Count; k++)
                                        {
                                            JsonObject logistics = jItems2.GetObject(k);
                                            int nodeId = GetIntValue(logistics["nodeId"]);
                                            // Records with any other nodeId are not shown.
                                            if (nodeId == 35)
                                            {
                                                string at = GetStringValue(logistics["eventAt"]);
                                                string desc = GetStringValue(logistics["eventDesc"]);
                                                sb.AppendFormat("{0} {1}", at, desc);
                                                sb.AppendLine();
                                                exists = true;
                                            }
                                        }
                                        // The placeholder is written per package, after scanning
                                        // all of its records.
                                        if (!exists)
                                        {
                                            sb.AppendFormat("暂无物流流转信息");
                                            sb.AppendLine();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return RequestLogisticsTracking(ts0.SessionKey, tid);
                                    }
                                }
                            }
                        }
                        // Platform errors come back as the string itself, like the tracking text.
                        return error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                return "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts an order detail into a Trade with its Orders. The full platform id is kept in
        /// TradeMemo and a numeric Tid is derived from it by ParseShortTid; money arrives in cents
        /// and is divided by 100, times arrive in milliseconds. Each sku becomes an Order whose Oid
        /// is derived from Tid and position, so re-fetching an order yields the same ids.
        /// </summary>
        private static Trade ParseTrade(string nick, JsonObject json)
        {
            Trade trade = new Trade();
            trade.TradeFrom = "HS";
            // The HS: prefix is what DecryptMaskTrades and DecryptTrades select trades by.
            if (nick.StartsWith("HS:"))
            {
                trade.SellerNick = nick;
            }
            else
            {
                trade.SellerNick = "HS:" + nick;
            }
            trade.Type = "fixed";
            string realTid = GetStringValue(json["orderId"]);
            trade.Tid = ParseShortTid(realTid);
            // TradeMemo carries the real id used by later calls such as receiver lookups, decrypt
            // tags and FindTradeByPackageId.
            trade.TradeMemo = realTid;
            trade.SellerMemo = GetStringValue(json["sellerRemark"]);
            if (json.Contains("sellerRemarkFlag"))
            {
                int remarkFlag = GetIntValue(json["sellerRemarkFlag"]);//小红书专属标记颜色为0; 普通标记灰红橙黄绿蓝紫为1 2 3 4 5 6 7
                // Platform flag 0 leaves SellerFlag unset; 1 to 7 become 0 to 6, which
                // ModifySellerMarkInfo converts back.
                if (remarkFlag > 0)
                {
                    trade.SellerFlag = remarkFlag - 1;
                }
            }
            trade.BuyerMessage = GetStringValue(json["customerRemark"]);
            // BuyerNick holds openAddressId, which RequestReceiverInfos sends back when asking for
            // the receiver.
            trade.BuyerNick = GetStringValue(json["openAddressId"]);
            trade.ReceiverCountry = GetStringValue(json["receiverCountryName"]);
            trade.ReceiverState = GetStringValue(json["receiverProvinceName"]);
            trade.ReceiverCity = GetStringValue(json["receiverCityName"]);
            trade.ReceiverDistrict = GetStringValue(json["receiverDistrictName"]);
            // A missing createdTime or updateTime is read as 0 by GetLongValue and still
            // formatted.
            trade.Created = ParseDateTimeStr(GetLongValue(json["createdTime"]));
            trade.Modified = ParseDateTimeStr(GetLongValue(json["updateTime"]));
            if (json.Contains("paidTime"))
            {
                long paidTime = GetLongValue(json["paidTime"]);
                if (paidTime > 0)
                {
                    trade.PayTime = ParseDateTimeStr(paidTime);
                }
            }
            if (json.Contains("deliveryTime"))
            {
                long deliveryTime = GetLongValue(json["deliveryTime"]);
                if (deliveryTime > 0)
                {
                    trade.ConsignTime = ParseDateTimeStr(deliveryTime);
                }
            }
            if (json.Contains("finishTime"))
            {
                long finishTime = GetLongValue(json["finishTime"]);
                if (finishTime > 0)
                {
                    trade.EndTime = ParseDateTimeStr(finishTime);
                }
            }
            // A cancel time fills EndTime only when no positive finish time did.
            if (trade.EndTime == null)
            {
                long cancelTime = GetLongValue(json["cancelTime"]);
                if (cancelTime > 0)
                {
                    trade.EndTime = ParseDateTimeStr(cancelTime);
                }
            }
            string promiseLastDeliveryTime;
            // The promised latest ship time is stored under last_ship_time in the TradeAttr JSON,
            // merged through TopUtil.SetTradeAttrValue when TradeAttr already has content.
            if (json.Contains("promiseLastDeliveryTime"))
            {
                promiseLastDeliveryTime = ParseDateTimeStr(GetLongValue(json["promiseLastDeliveryTime"]));
                if (trade.TradeAttr != null)
                {
                    trade.TradeAttr = TopUtil.SetTradeAttrValue(trade.TradeAttr, "last_ship_time", promiseLastDeliveryTime).ToString();
                }
                else
                {
                    trade.TradeAttr = "{\"last_ship_time\":\"" + promiseLastDeliveryTime + "\"}";
                }
            }
            int orderStatus = GetIntValue(json["orderStatus"]);
            // The status needs PayTime, so it is computed after the paid time was read.
            trade.Status = ParseOrderStatus(orderStatus, trade.PayTime);
            int cancelStatus = GetIntValue(json["cancelStatus"]);
            string logisticsCode = GetStringValue(json["expressCompanyCode"]);
            string expressTrackingNo  = GetStringValue(json["expressTrackingNo"]);
            string expressSceneCode  = GetStringValue(json["logistics"]);
            GetBooleanValue(json["unpack"]);
            JsonArray simpleDeliveryPackageList = null;
            if (json.Contains("simpleDeliveryOrderList"))
            {
                simpleDeliveryPackageList = json["simpleDeliveryOrderList"] as JsonArray;
            }
            // The logistics scene code selects a display label; unknown codes leave LgAgingType
            // unset.
            switch (expressSceneCode)
            {
                case "red_express":
                    trade.LgAgingType = "备货海外仓";
                    break;
                case "red_domestic_trade":
                    trade.LgAgingType = "三方备货内贸";
                    break;
                case "red_standard":
                    trade.LgAgingType = "三方备货保税仓";
                    break;
                case "red_auto":
                    trade.LgAgingType = "三方自主发货";
                    break;
                case "red_box":
                    trade.LgAgingType = "三方小包";
                    break;
                case "red_bonded":
                    trade.LgAgingType = "三方保税";
                    break;
            }
            // Net weight divided by 1000 is stored as text in AvailableConfirmFee, e.g. 1500
            // becomes 1.5; zero or missing leaves it unset.
            int wgt = GetIntValue(json["totalNetWeightAmount"]);
            if (wgt > 0)
            {
                trade.AvailableConfirmFee = (wgt / 1000f).ToString();
            }

            if (json.Contains("boundExtendInfo"))
            {
                var boundExtendInfo = json["boundExtendInfo"] as JsonObject;
                // Taken from boundExtendInfo, which has to be a JSON object when present.
                trade.AlipayNo = GetStringValue(boundExtendInfo["payNo"]);//小红书交易单号
            }

            int orderType = GetIntValue(json["orderType"]);
            double allItemFee = 0;
            if (json.Contains("skuList"))
            {
                trade.Orders = new List<Order>();
                JsonArray jItems = json["skuList"] as JsonArray;
                for (int i = 0; i < jItems.Count; i++)
                {
                    JsonObject one = (JsonObject)jItems.GetObject(i);
                    Order order = new Order();
                    order.Tid = trade.Tid;
                    // Example: Tid 123 and position 0 give 123000; that text becomes a 32-digit
                    // uppercase MD5 hex string, which is hashed again with MD5, and the first 8
                    // bytes are read as a long with the sign dropped by Math.Abs.
                    string oidStr = trade.Tid + i.ToString("000");
                    oidStr = FormsAuthentication.HashPasswordForStoringInConfigFile(oidStr, "MD5");
                    MD5 md5 = new MD5CryptoServiceProvider();
                    // The hex text is ASCII, so its character count equals its UTF-8 byte count
                    // and the whole string is hashed.
                    byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(oidStr), 0, oidStr.Length);
                    order.Oid = Math.Abs(BitConverter.ToInt64(data, 0));
                    order.SellerNick = trade.SellerNick;
                    // In a partly shipped trade each line starts as waiting to ship;
                    // PushDeliveryToOrder can then set a package's own status on the lines it
                    // covers.
                    if ("SELLER_CONSIGNED_PART".Equals(trade.Status))
                    {
                        order.Status = "WAIT_SELLER_SEND_GOODS";
                    }
                    else
                    {
                        order.Status = trade.Status;
                    }
                    order.OrderFrom = trade.TradeFrom;
                    // ItemMealName holds the raw sku id, which PushDeliveryToOrder compares with
                    // package item ids; NumIid is that id read as hexadecimal.
                    order.ItemMealName = GetStringValue(one["skuId"]);
                    order.NumIid = ParseLongId(order.ItemMealName);
                    order.SkuId = order.NumIid.ToString();
                    order.OuterSkuId = GetStringValue(one["erpcode"]);
                    if (string.IsNullOrEmpty(order.OuterSkuId)) order.OuterSkuId = null;
                    string skuSpec = GetStringValue(one["skuSpec"]);
                    // Spec words are numbered by their position in the space-split list, so empty
                    // pieces still take a number: 红色, two spaces, L gives 规格1:红色;规格3:L.
                    if (!string.IsNullOrEmpty(skuSpec))
                    {
                        StringBuilder ss = new StringBuilder();
                        string[] vals = skuSpec.Split(' ');
                        for (int j = 0; j < vals.Length; j++)
                        {
                            string val = vals[j].Trim();
                            if (!string.IsNullOrEmpty(val))
                            {
                                if (ss.Length > 0) ss.Append(";");
                                ss.AppendFormat("规格{0}:{1}", j + 1, val);
                            }
                        }
                        order.SkuPropertiesName = ss.ToString();
                    }
                    order.Title = GetStringValue(one["skuName"]);
                    int skuTag = GetIntValue(one["skuTag"]);
                    // skuTag 1 prefixes the title as a gift, and order type 5 adds its own prefix,
                    // so a line can carry both.
                    if (skuTag == 1)
                    {
                        order.Title = "[赠品]" + order.Title;
                    }
                    if (orderType == 5)
                    {
                        order.Title = "【换补】" + order.Title;
                    }
                    order.Num = GetLongValue(one["skuQuantity"]);
                    int totalPaidAmount = GetIntValue(one["totalPaidAmount"]);
                    int totalRedDiscount = GetIntValue(one["totalRedDiscount"]);
                    // Paid amount plus platform discount, in cents: 1990 and 500 give 24.9.
                    // TotalFee takes the same value, and the line totals add up into allItemFee.
                    order.Payment = ((totalPaidAmount + totalRedDiscount) / 100f).ToString();
                    order.TotalFee = order.Payment;//无折扣，所以付款金额就是这个了
                    allItemFee += double.Parse(order.TotalFee);
                    // Unit price is the line total over the quantity, rounded to three decimals.
                    order.Price = Math.Round(double.Parse(order.TotalFee) / order.Num, 3).ToString();
                    order.PicPath = GetStringValue(one["skuImage"]);
                    var afterSaleStatus = GetStringValue(one["skuAfterSaleStatus"]);
                    // Platform after-sale codes mapped to refund statuses; codes not listed keep
                    // the raw text.
                    switch (afterSaleStatus)
                    {
                        case "0"://用户未发起
                        case "1"://用户不再执行售后
                            afterSaleStatus = null;
                            break;
                        case "2"://待商家回复
                        case "6"://买家修改申请
                            afterSaleStatus = "WAIT_SELLER_AGREE";
                            break;
                        case "3"://售后成功
                            afterSaleStatus = "SUCCESS";
                            break;
                        case "4"://商家拒绝
                            afterSaleStatus = "SELLER_REFUSE_BUYER";
                            break;
                        case "5"://退款关闭
                            afterSaleStatus = "CLOSED";
                            break;
                    }
                    // A cancelled order without an after-sale record still gets a refund status:
                    // SUCCESS when orderStatus is 9, otherwise WAIT_SELLER_AGREE.
                    if (cancelStatus == 1 && afterSaleStatus == null)
                    {
                        //用户取消
                        if (orderStatus == 9)
                        {
                            afterSaleStatus = "SUCCESS";
                        }
                        else
                        {
                            afterSaleStatus = "WAIT_SELLER_AGREE";
                        }
                    }
                    order.RefundStatus = afterSaleStatus;
                    if (!string.IsNullOrEmpty(afterSaleStatus))
                    {
                        // RefundId 1 only marks that a refund status exists on the line.
                        order.RefundId = 1;
                    }
                    order.ConsignTime = trade.ConsignTime;
                    // Per-package delivery data takes precedence over the order-level express
                    // fields when the package list is non-empty.
                    if (simpleDeliveryPackageList != null && simpleDeliveryPackageList.Count > 0)
                    {
                        PushDeliveryToOrder(order, trade.PayTime, simpleDeliveryPackageList);
                    }else if (!string.IsNullOrEmpty(logisticsCode))
                    {
                        order.LogisticsCompany = GetLogisticsName(logisticsCode);//快递公司编码
                        order.InvoiceNo = expressTrackingNo;//快递物流单号
                    }
                    trade.Orders.Add(order);
                    trade.Num += order.Num;
                    // The first line also supplies the trade's item id, price, title and picture.
                    if (trade.Orders.Count == 1)
                    {
                        trade.NumIid = order.NumIid;
                        trade.Price = order.Price;
                        trade.Title = order.Title;
                        trade.PicPath = order.PicPath;
                    }
                }
            }
            // totalShippingFree in cents becomes PostFee; a positive fee marks the trade as
            // express, zero as free.
            trade.PostFee = (GetIntValue(json["totalShippingFree"])/100f).ToString();
            if (Utility.ParseDouble(trade.PostFee) > 0)
	        {
		        trade.ShippingType = "express";
	        }
            else
    	    {
        		trade.ShippingType = "free";
        	}
            // TotalFee is the sum of the line totals plus PostFee.
            trade.TotalFee = (allItemFee + Utility.ParseDouble(trade.PostFee)).ToString();
            int totalPayAmount = GetIntValue(json["totalPayAmount"]);
            int totalRedDiscount2 = GetIntValue(json["totalRedDiscount"]);
            trade.Payment = ((totalPayAmount + totalRedDiscount2) / 100f).ToString();
            // DiscountFee is the line total minus Payment, e.g. lines of 30 with Payment 25 give
            // 5.
            trade.DiscountFee = (allItemFee - Utility.ParseDouble(trade.Payment)).ToString();
            return trade;
        }

        /// <summary>
        /// Maps the platform order status to local status names: 1 to 3 give WAIT_BUYER_PAY, 4
        /// WAIT_SELLER_SEND_GOODS, 5 SELLER_CONSIGNED_PART, 6 and 10 WAIT_BUYER_CONFIRM_GOODS, 7
        /// and 8 TRADE_FINISHED, and any other value Undefined: followed by the number.
        /// </summary>
        private static string ParseOrderStatus(int status, string payTime)
        {
            string rlt = null;
            switch (status)
            {
                case 1:
                case 2:
                case 3:
                    rlt = "WAIT_BUYER_PAY";
                    break;
                case 4:
                    rlt = "WAIT_SELLER_SEND_GOODS";
                    break;
                case 5:
                    rlt = "SELLER_CONSIGNED_PART";
                    break;
                case 6:
                case 10:
                    rlt = "WAIT_BUYER_CONFIRM_GOODS";
                    break;
                case 7:
                case 8:
                    rlt = "TRADE_FINISHED";
                    break;
                case 9:
                    // Status 9 is split by payment: without a pay time TRADE_CLOSED_BY_TAOBAO,
                    // with one TRADE_CLOSED.
                    if (payTime == null)
                    {
                        rlt = "TRADE_CLOSED_BY_TAOBAO";
                    }
                    else
                    {
                        rlt = "TRADE_CLOSED";
                    }
                    break;
                default:
                    rlt = "Undefined:" + status;
                    break;
            }
            return rlt;
        }

        /// <summary>
        /// Copies package delivery data onto the order line whose sku id appears in a package's
        /// itemIdList. Every package is checked, so when a sku appears in several packages the last
        /// one wins. The line status is taken from the package status through ParseOrderStatus.
        /// </summary>
        private static void PushDeliveryToOrder(Order order, string payTime, JsonArray simpleDeliveryPackageList)
        {
            for (int i = 0; i < simpleDeliveryPackageList.Count; i++)
            {
                JsonObject one = simpleDeliveryPackageList.GetObject(i);
                JsonArray skuList = one["itemIdList"] as JsonArray;
                for (int j = 0; j < skuList.Count; j++)
                {
                    if (order.ItemMealName.Equals(skuList.GetString(j)))
                    {
                        int status = GetIntValue(one["status"]);
                        string logisticsCode = GetStringValue(one["expressCompanyCode"]);
                        if (!string.IsNullOrEmpty(logisticsCode))
                        {
                            order.LogisticsCompany = GetLogisticsName(logisticsCode);//快递公司编码
                        }
                        order.InvoiceNo = GetStringValue(one["expressTrackingNo"]);//快递物流单号
                        order.StoreCode = GetStringValue(one["deliveryPackageIndex"]);//小红书发货包裹唯一序列号
                        // A line still without a company after this package gets its ConsignTime
                        // cleared, so it does not show a ship time.
                        if (order.LogisticsCompany == null)
                        {
                            order.ConsignTime = null;
                        }
                        order.Status = ParseOrderStatus(status, payTime);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns an id of optional capital letters followed by digits into a long. Up to 18 digits
        /// are parsed directly, so P123 gives 123. Longer ones keep the last 19 digits, or the last
        /// 18 when those 19 start above 921, which keeps the value within long's 19-digit range.
        /// Text of any other shape gives an empty group, which long.Parse rejects.
        /// </summary>
        internal static long ParseShortTid(string packageId)
        {
            Regex regex = new Regex("^[A-Z]*([0-9]+)$");
            Match m = regex.Match(packageId);
            string tid = m.Groups[1].Value;
            if (tid.Length <= 18)
            {
                return long.Parse(tid);
            }
            else
            {
                // Example: 20 digits 12345678901234567890 keep 2345678901234567890; its first
                // three digits 234 are not above 921, so all 19 are parsed.
                tid = tid.Substring(tid.Length - 19, 19);
                if (tid.Substring(0, 3).CompareTo("921") > 0)
                {
                    tid = tid.Substring(tid.Length - 18, 18);
                }
                return long.Parse(tid);
            }
        }

        /// <summary>
        /// After-sale counterpart of RequestTrades with the same segmenting, token latch,
        /// rate-limit retry and sorting, but 50 per page, timestamps without the division by 1000,
        /// de-duplication by RefundId and no receiver lookup.
        /// </summary>
        public static List<Refund> RequestRefundList(string nick, string accessToken, DateTime start_updated_at, bool firstLoad, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            errorMsg = null;
            bool? hasRefreshToken = null;
            List<Refund> refundsResult = new List<Refund>();
            DateTime now = AppCache.SystemTime;
            TimeSpan ts = now - start_updated_at;
            int segmentUnit = firstLoad ? 1440 : 30;
            int count = (int)Math.Ceiling(ts.TotalMinutes / segmentUnit);
            int pageSize = 50;
            DateTime from_updated = start_updated_at;
            List<int> segnoNums = new List<int>();
            Utility.WriteLine("XiaoHongShuUtil.RequestRefundList(" + nick + ","
                + start_updated_at.ToString() + ")");
            for (int index = 1; index <= count; index++)
            {
                if (AppCache.IsExpiredSessionKey(accessToken))
                {
                    errorMsg = "授权已过期，请重新授权";
                    return null;
                }
                from_updated = start_updated_at.AddMinutes(segmentUnit * (index - 1));
                if (from_updated.CompareTo(now) >= 0)
                {
                    //跨天的时候，计算的hour比较容易越界
                    break;
                }
                List<Refund> dayResult = new List<Refund>();
                for (int pageNo = 1; pageNo < int.MaxValue; pageNo++)
                {
                    JsonObject data = new JsonObject();
                    data.Put("accessToken", accessToken);
                    // ParseTimeStamp is sent undivided here, unlike the order list.
                    data.Put("startTime", Utility.ParseTimeStamp(from_updated));
                    DateTime dt2 = from_updated.AddMinutes(segmentUnit);
                    data.Put("endTime", Utility.ParseTimeStamp(dt2));
                    Utility.WriteLine(from_updated.ToString() + "至" + dt2.ToString());
                    data.Put("timeType", firstLoad ? 1 : 2);
                    data.Put("pageNo", pageNo);
                    data.Put("pageSize", pageSize);
                    ResponseResult result = RequestApi("afterSale.listAfterSaleInfos", data);
                    if (result.Status.Equals(HttpStatusCode.OK))
                    {
                        JsonObject json = new JsonObject();
                        try
                        {
                            json.Import(new JsonTextReader(new StringReader(result.Text)));
                            ResponseError error = ParseError(json);
                            if (error == null)
                            {
                                if (!json.Contains("data"))
                                {
                                    break;
                                }
                                JsonObject map = json["data"] as JsonObject;
                                int total = GetIntValue(map["totalCount"]);
                                if (!map.Contains("afterSaleBasicInfos"))
                                {
                                    break;
                                }
                                JsonArray jItems = map["afterSaleBasicInfos"] as JsonArray;
                                for (int i = 0; i < jItems.Count; i++)
                                {
                                    // Each listed after-sale id is expanded by RequestRefund, with
                                    // the same three-attempt retry on a single-node rate-limit
                                    // message.
                                    string refundId = jItems.GetObject(i)["returnsId"].ToString();
                                    Refund refund = RequestRefund(nick, accessToken, refundId, out errorMsg);
                                    for (int j = 0; errorMsg != null && errorMsg.Contains("触发单机限流") && j < 2; j++)
                                    {
                                        refund = RequestRefund(nick, accessToken, refundId, out errorMsg);
                                    }
                                    if (errorMsg != null)
                                    {
                                        break;
                                    }
                                    if (refund != null && !ExistsRefundId(dayResult, refund.RefundId))
                                    {
                                        dayResult.Add(refund);
                                    }
                                }
                                Utility.WriteLine(string.Format("page={0} count={1}, finish={2}/{3}", pageNo, jItems.Count, dayResult.Count, total));
                                if (jItems.Count < pageSize)
                                {
                                    break;
                                }
                                else if (errorMsg != null)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (error.Message.Contains("accessToken expired") && hasRefreshToken == null)
                                {
                                    hasRefreshToken = RefreshTokenOk(nick, ref accessToken);
                                    if (hasRefreshToken != null && hasRefreshToken == true)
                                    {
                                        pageNo--;
                                        continue;
                                    }
                                    else
                                    {
                                        errorMsg = error.Message;
                                        AppCache.AddExpiredSessionKey(accessToken);
                                        break;
                                    }
                                }
                                else
                                {
                                    errorMsg = error.Message;
                                    break;
                                }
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
                        errorMsg = "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
                        break;
                    }
                }
                // As with orders, a segment is kept only when it finished without error.
                if (dayResult.Count > 0 && errorMsg == null)
                {
                    refundsResult.AddRange(dayResult);
                }
                if (reportProgress != null)
                {
                    reportProgress(count, index);
                }
                if (errorMsg != null)
                {
                    if ("请求频率过高".Equals(errorMsg))
                    {
                        if (firstLoad)
                        {
                            if (segnoNums.Contains(index))
                            {
                                errorMsg = from_updated.ToString("yyyy-MM-dd") + "订单量过大，超出银狐处理能力";
                                break;
                            }
                            else
                            {
                                Thread.Sleep(300000);
                                errorMsg = null;
                                segnoNums.Add(index);
                                index--;
                                continue;
                            }
                        }
                        else
                        {
                            errorMsg = "刷新频率过快，请5分钟后重试";
                        }
                    }
                    break;
                }
            }
            if (refundsResult.Count > 0)
            {
                refundsResult.Sort(ModifiedCompare);
            }
            return refundsResult;
        }

        /// <summary>
        /// Loads the after-sales of one order from a single page of up to 50. On an expired token
        /// it refreshes once and calls itself with the new token; refunds gathered before an error
        /// are still returned alongside errorMsg.
        /// </summary>
        public static List<Refund> RequestRefundListByOrderId(string nick, string accessToken, string orderId, out string errorMsg)
        {
            errorMsg = null;
            List<Refund> refundsResult = new List<Refund>();
            bool? hasRefreshToken = null;
            Utility.WriteLine("XiaoHongShuUtil.RequestRefundListByOrderId(" + nick + ","
                + orderId + ")");
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("orderId", orderId);
            data.Put("pageNo", 1);
            data.Put("pageSize", 50);
            ResponseResult result = RequestApi("afterSale.listAfterSaleInfos", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject map = json["data"] as JsonObject;
                            if (map.Contains("afterSaleBasicInfos"))
                            {
                                JsonArray jItems = map["afterSaleBasicInfos"] as JsonArray;
                                for (int i = 0; i < jItems.Count; i++)
                                {
                                    string refundId = jItems.GetObject(i)["returnsId"].ToString();
                                    Refund refund = RequestRefund(nick, accessToken, refundId, out errorMsg);
                                    for (int j = 0; errorMsg != null && errorMsg.Contains("触发单机限流") && j < 2; j++)
                                    {
                                        refund = RequestRefund(nick, accessToken, refundId, out errorMsg);
                                    }
                                    if (errorMsg != null)
                                    {
                                        break;
                                    }
                                    if (refund != null && !ExistsRefundId(refundsResult, refund.RefundId))
                                    {
                                        refundsResult.Add(refund);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired") && hasRefreshToken == null)
                        {
                            hasRefreshToken = RefreshTokenOk(nick, ref accessToken);
                            if (hasRefreshToken != null && hasRefreshToken == true)
                            {
                                // The recursion runs only after a successful refresh and starts
                                // with its own latch.
                                return RequestRefundListByOrderId(nick, accessToken, orderId, out errorMsg);
                            }
                            else
                            {
                                errorMsg = error.Message;
                                AppCache.AddExpiredSessionKey(accessToken);
                            }
                        }
                        else
                        {
                            errorMsg = error.Message;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "异常中断：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
            }
            return refundsResult;
        }

        /// <summary>
        /// Linear duplicate check by RefundId.
        /// </summary>
        private static bool ExistsRefundId(List<Refund> refundsResult, long refundId)
        {
            foreach (Refund refund in refundsResult)
            {
                if (refund.RefundId.Equals(refundId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same ordering rule as the Trade version: Modified text ascending, undated refunds last.
        /// </summary>
        private static int ModifiedCompare(Refund a, Refund b)
        {
            string a_Modified = a.Modified;
            if (a_Modified == null) a_Modified = DateTime.Now.AddYears(10).ToString("yyyy-MM-dd HH:mm:ss");
            string b_Modified = b.Modified;
            if (b_Modified == null) b_Modified = DateTime.Now.AddYears(10).ToString("yyyy-MM-dd HH:mm:ss");
            return a_Modified.CompareTo(b_Modified);
        }

        /// <summary>
        /// Fetches one after-sale by id and converts it with ParseTbRefund; result and refresh
        /// rules match RequestTrade.
        /// </summary>
        public static Refund RequestRefund(string nick, string accessToken, string refundId, out string errorMsg)
        {
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            Refund result = null;
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("returnsId", refundId);
            ResponseResult result2 = RequestApi("afterSale.getAfterSaleInfo", data);
            if (result2.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result2.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject map = json["data"] as JsonObject;
                            result = ParseTbRefund(nick, map);
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return RequestRefund(nick, ts0.SessionKey, refundId, out errorMsg);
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
                errorMsg = "无法访问小红书服务：" + Utility.ParseError(result2.Status).Message;
            }
            return result;
        }

        /// <summary>
        /// Converts an after-sale detail into a Refund, or null when afterSaleInfo is missing. Ids
        /// go through ParseShortTid, and the full after-sale and order ids are kept together in
        /// AlipayNo as returnsId,orderId. Only the last entry of skus remains, since each entry
        /// overwrites the same fields.
        /// </summary>
        private static Refund ParseTbRefund(string nick, JsonObject json)
        {
            Refund refund = new Refund();
            if (nick.StartsWith("HS:"))
            {
                refund.SellerNick = nick;
            }
            else
            {
                refund.SellerNick = "HS:" + nick;
            }
            if (!json.Contains("afterSaleInfo"))
            {
                return null;
            }
            JsonObject one = json["afterSaleInfo"] as JsonObject;
            string refundId = GetStringValue(one["returnsId"]);
            refund.RefundId = ParseShortTid(refundId);
            string orderId = GetStringValue(one["orderId"]);
            refund.Tid = ParseShortTid(orderId);
            // Example: returnsId R9 and orderId P7 give AlipayNo R9,P7.
            refund.AlipayNo = refundId + "," + orderId;
            refund.BuyerNick = GetStringValue(one["openAddressId"]);
            int status = GetIntValue(one["status"]);
            refund.Status = ParseRefundStatus(status);
            int returnType = GetIntValue(one["returnType"]);//退货类型 0、仅退款  1、退货退款 2、换货
            // HasGoodReturn also decides the goods status for cargoStatus 0 and 1 below.
            refund.HasGoodReturn = (returnType == 1 || returnType == 2);
            long applyTime = GetLongValue(one["applyTime"]);
            refund.Created = ParseDateTime(applyTime).ToString("yyyy-MM-dd HH:mm:ss");
            long updatedAt = GetLongValue(one["updatedAt"]);
            refund.Modified = ParseDateTime(updatedAt).ToString("yyyy-MM-dd HH:mm:ss");
            long expireTime = GetLongValue(one["expireTime"]);
            // A reply deadline is set only for after-sales that are neither SUCCESS nor CLOSED and
            // carry a positive expireTime.
            if (!"SUCCESS".Equals(refund.Status) && !"CLOSED".Equals(refund.Status) && expireTime > 0)
            {
                refund.RefundRemindTimeout = new RefundRemindTimeout();
                refund.RefundRemindTimeout.ExistTimeout = true;
                refund.RefundRemindTimeout.Timeout = ParseDateTime(expireTime).ToString("yyyy-MM-dd HH:mm:ss");//买卖家在此时间之前选择后一动作
            }
            if (json.Contains("logisticsInfo"))
            {
                JsonObject one2 = json["logisticsInfo"] as JsonObject;
                if (one2.Contains("afterSale"))
                {
                    JsonObject one3 = one2["afterSale"] as JsonObject;
                    refund.Sid = GetStringValue(one3["expressNo"]);
                    string logisticsCode = GetStringValue(one3["expressCompanyCode"]);
                    refund.CompanyName = GetLogisticsName(logisticsCode);
                    long time2 = GetLongValue(one3["fillExpressNoTime"]);
                    refund.GoodReturnTime = ParseDateTime(time2).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            refund.ShippingType = "express";
            // Waiting for the seller to receive goods without a tracking number gets a placeholder
            // company name.
            if ("WAIT_SELLER_CONFIRM_GOODS".Equals(refund.Status) && string.IsNullOrEmpty(refund.Sid))
            {
                refund.CompanyName = "[待查]";
            }
            int cargoStatus = GetIntValue(one["cargoStatus"]);//商品状态 0、仅退款未发货  1、仅退款可能已发货 2、退货退款
            // cargoStatus 0 and 1 take their answer from HasGoodReturn, 2 is always
            // BUYER_RECEIVED, and any other value leaves GoodStatus unset.
            switch (cargoStatus)
            {
                case 0:
                case 1:
                    if (refund.HasGoodReturn)
                    {
                        refund.GoodStatus = "BUYER_RECEIVED";//已收到货
                    }
                    else
                    {
                        refund.GoodStatus = "BUYER_NOT_RECEIVED";//未收到货
                    }
                    break;
                case 2:
                    refund.GoodStatus = "BUYER_RECEIVED";//已收到货
                    break;
            }
            refund.Reason = GetStringValue(one["reasonNameZh"]);
            if (returnType == 2)
            {
                refund.Reason = "[换货]" + refund.Reason;
            }
            refund.Desc = GetStringValue(one["desc"]);
            string closeReason = GetStringValue(one["closeReasonZh"]);
            // A close reason is appended after a comma when a description is already present.
            if (!string.IsNullOrEmpty(closeReason))
            {
                if (!string.IsNullOrEmpty(refund.Desc))
                {
                    refund.Desc += ",";
                }
                refund.Desc = refund.Desc + "卖家已拒绝:" + closeReason;
            }
            // Only the presence of exchangeSKUs is noted in the description; its entries are not
            // read.
            if (json.Contains("exchangeSKUs"))
            {
                refund.Desc = refund.Desc + "换货:(详细商品要在店铺后台查询)";
            }
            refund.RefundFee = GetStringValue(one["expectedRefundAmountYuan"]);
            // Each sku overwrites Sku, NumIid, Title, Price, Num, TotalFee and OuterId.
            if (one.Contains("skus"))
            {
                JsonArray jItems = one["skus"] as JsonArray;
                for (int i = 0; i < jItems.Count; i++)
                {
                    JsonObject one3 = jItems.GetObject(i);
                    string id = GetStringValue(one3["skuId"]);
                    refund.Sku = id;
                    refund.NumIid = ParseLongId(id);
                    refund.Title = GetStringValue(one3["skuName"]);
                    refund.Price = GetStringValue(one3["price"]);
                    refund.Num = GetLongValue(one3["appliedCount"]);
                    refund.TotalFee = GetStringValue(one3["appliedTotalAmountYuan"]);
                    refund.OuterId = GetStringValue(one3["skuERPCode"]);
                    if (string.IsNullOrEmpty(refund.OuterId)) refund.OuterId = null;
                }
            }
            return refund;
        }

        /// <summary>
        /// Maps platform after-sale codes to local refund statuses; 14 and any code not listed give
        /// WAIT_PLATFORM_PROCESS.
        /// </summary>
        private static string ParseRefundStatus(int status)
        {
            switch (status)
            {
                case 14:
                    return "WAIT_PLATFORM_PROCESS";
                case 1:
                case 12:
                    return "WAIT_SELLER_AGREE";
                case 9:
                case 9001:
                    return "SELLER_REFUSE_BUYER";
                case 2:
                    return "WAIT_BUYER_RETURN_GOODS";
                case 3:
                    return "WAIT_SELLER_CONFIRM_GOODS";
                case 13:
                    return "WAIT_BUYER_PROCESS";
                case 5:
                case 6:
                    return "CLOSED";
                case 4:
                    return "SUCCESS";
                default:
                    return "WAIT_PLATFORM_PROCESS";
            }
        }

        /// <summary>
        /// Approves an after-sale and returns null on success or a message. Both commands send
        /// action 1 and a description that starts with operatorName; expiry is handled by
        /// refreshing and calling again.
        /// </summary>
        public static string AgreeRefund(string accessToken, string refundId, bool refundOnly, string operatorName)
        {
    	    string errMsg = null;
	        if (AppCache.IsExpiredSessionKey(accessToken))
	        {
		        return "授权已过期，请重新授权";
	        }
	        JsonObject data = new JsonObject();
    	    data.Put("accessToken", accessToken);
    	    data.Put("returnsId", refundId);
    	    data.Put("action", 1);
    	    data.Put("description", operatorName + " 同意退款");
    		// confirmReceive is used unless refundOnly selects auditReturns.
    		string cmd = "afterSale.confirmReceive";
    		if (refundOnly)
    		{
    		    cmd = "afterSale.auditReturns";
    		}
    	    ResponseResult result = RequestApi(cmd, data);
    	    if (result.Status.Equals(HttpStatusCode.OK))
    	    {
    		    JsonObject json = new JsonObject();
    		    try
    		    {
    			    json.Import(new JsonTextReader(new StringReader(result.Text)));
    			    ResponseError error = ParseError(json);
    			    if (error == null)
    			    {
                        return null;
    			    }
    			    else
    			    {
    				    if (error.Message.Contains("accessToken expired"))
    				    {
    					    AppCache.AddExpiredSessionKey(accessToken);
    					    TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
    					    if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
    					    {
    						    if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
    						    {
    							    string errorMsg = null;
    							    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg);
    							    if (token != null)
    							    {
    								    ts0.SessionKey = token.accessToken;
    								    ts0.R2Expires = token.accessTokenExpiresAt;
    								    ts0.RefreshToken = token.refreshToken;
    								    ts0.RefreshExpires = token.refreshTokenExpiresAt;
    								    UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
    								    return AgreeRefund(ts0.SessionKey, refundId, refundOnly, operatorName);
    							    }
    						    }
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
    		    errMsg = "无法访问小红书服务：" + Utility.ParseError(result.Status).Message;
    	    }
    	    return errMsg;
        }

        /// <summary>
        /// Searches buyable products on page 1 with the given page size, optionally by outerId as
        /// keyword, and loads each hit's detail with one RequestItem call. An expiry reply only
        /// marks the token expired, with no refresh. Failures return an empty list, not null, with
        /// errMsg set.
        /// </summary>
        public static List<Item> RequestItemList(string accessToken, string outerId, int pageSize, out string errMsg)
        {
            errMsg = null;
            List<Item> items = new List<Item>();
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = "授权已过期，请重新授权";
                return items;
            }
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            JsonObject data2 = new JsonObject();
            data2.Put("buyable", true);
            JsonArray ids = new JsonArray();
            // The keywords array is attached before outerId is added, so it is sent either way and
            // is empty without an outerId.
            data2.Put("keywords", ids);
            if (!string.IsNullOrEmpty(outerId))
            {
                ids.Add(outerId);
            }
            data.Put("searchParam", data2);
            data.Put("pageNo", 1);
            data.Put("pageSize", pageSize);
            ResponseResult result = RequestApi("product.searchItemList", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject map = json["data"] as JsonObject;
                            if (map.Contains("itemDetailV3s"))
                            {
                                JsonArray jItems = map["itemDetailV3s"] as JsonArray;
                                if (jItems.Count > 0)
                                {
                                    for (int i = 0; i < jItems.Count; i++)
                                    {
                                        JsonObject one = jItems.GetObject(i);
                                        string id = GetStringValue(one["id"]);
                                        Item item = RequestItem(accessToken, id);
                                        if (item != null)
                                        {
                                            items.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No refresh here: the token is only marked expired, so later calls with
                        // it stop at once.
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = error.Message;
                        Utility.WriteLine(error.Message);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errMsg = "无法访问小红书服务";
            }
            return items;
        }

        /// <summary>
        /// Loads one product with up to 100 skus and converts it with ParseItemV3; failures are
        /// only logged and give null.
        /// </summary>
        public static Item RequestItem(string accessToken, string itemId)
        {
            Item item = null;
            JsonObject data = new JsonObject();
            data.Put("accessToken", accessToken);
            data.Put("itemId", itemId);
            data.Put("pageNo", 1);
            data.Put("pageSize", 100);
            ResponseResult result = RequestApi("product.getItemInfo", data);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject map = json["data"] as JsonObject;
                            item = ParseItemV3(map);
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        Utility.WriteLine(error.Message);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return item;
        }
        
        /// <summary>
        /// Builds an Item from itemInfo and skuInfos; ids are read as hexadecimal by ParseLongId.
        /// Num is the stock summed over the skus read, Price the first sku's raw price text, and
        /// ApproveStatus starts as onsale and turns instock once any sku is not buyable.
        /// </summary>
        private static Item ParseItemV3(JsonObject data)
        {
            Item item = new Item();
            if (data.Contains("itemInfo"))
            {
                JsonObject itemInfo = data["itemInfo"] as JsonObject;
                item.Iid = itemInfo["id"].ToString();
                item.NumIid = ParseLongId(item.Iid);
                item.Title = GetStringValue(itemInfo["name"]);
                item.OuterId = GetStringValue(itemInfo["articleNo"]);
                if (itemInfo.Contains("images"))
                {
                    JsonArray images = itemInfo["images"] as JsonArray;
                    // The first image gets a resize query appended.
                    item.PicUrl = images[0].ToString() + "?imageView2/2/w/80";
                }
                item.ApproveStatus = "onsale";
            }
            if (data.Contains("skuInfos"))
            {
                JsonArray skus = data["skuInfos"] as JsonArray;
                long totalNum = 0;
                string firstPrice = null;
                item.Skus = new List<Sku>();
                for (int i = 0; i < skus.Count; i++)
                {
                    Sku sku = new Sku();
                    sku.NumIid = item.NumIid;
                    JsonObject skuM = skus.GetObject(i);
                    sku.Iid = skuM["id"].ToString();
                    sku.SkuId = ParseLongId(sku.Iid);
                    // The sku price is reformatted through double, while the item price keeps the
                    // first raw text.
                    sku.Price = GetDoubleValue(skuM["price"]).ToString();
                    sku.Quantity = GetLongValue(skuM["stock"]);
                    totalNum += sku.Quantity;
                    sku.OuterId = GetStringValue(skuM["erpCode"]);
                    string barcode = GetStringValue(skuM["barcode"]);
                    // Barcodes starting with XHSBM or XHS- are not stored on the sku.
                    if (barcode != null && !barcode.StartsWith("XHSBM") && !barcode.StartsWith("XHS-"))
                    {
                        sku.Barcode = barcode;
                    }
                    // One sku that is not buyable is enough to mark the whole item instock.
                    bool buyable = GetBooleanValue(skuM["buyable"]);
                    if (!buyable)
                    {
                        item.ApproveStatus = "instock";
                    }
                    if (firstPrice == null)
                    {
                        firstPrice = GetStringValue(skuM["price"]);
                    }
                    JsonObject prop = new JsonObject();
                    if (skuM.Contains("variants"))
                    {
                        JsonArray propM = skuM["variants"] as JsonArray;
                        for (int j = 0; j < propM.Count; j++)
                        {
                            JsonObject propNV = propM.GetObject(j);
                            prop.Put(propNV["name"].ToString(), propNV["value"].ToString());
                        }
                    }
                    // A sku with variants keeps them as a name-to-value JSON object in
                    // PropertiesName. The first sku without variants ends the loop and clears
                    // Skus, making the item single-spec with that sku's outer id; skus read before
                    // it are dropped.
                    if (prop.Count > 0)
                    {
                        sku.PropertiesName = prop.ToString();
                    }
                    else
                    {
                        item.Skus = null;
                        if (!string.IsNullOrEmpty(sku.OuterId))
                        {
                            item.OuterId = sku.OuterId;
                        }
                        break;
                    }
                    item.Skus.Add(sku);
                }
                item.Num = totalNum;
                item.Price = firstPrice;
            }
            return item;
        }

        /// <summary>
        /// Lists a carrier's waybill templates and keeps only those with templateCustomerType 0 as
        /// standard templates. Returns the list, possibly empty, on success and null otherwise;
        /// when an expiry cannot be refreshed, null comes back with errorMsg still null.
        /// </summary>
        public static List<DlgPrintWLB.CainiaoTemplate> RequestStandardTemplates(string accessToken, string cpCode, string brandCode, int billVersion, out string errorMsg)
        {
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("cpCode", cpCode);
            if (brandCode != null)
            {
                paras.Put("brandCode", brandCode);
            }
            paras.Put("billVersion", billVersion);
            ResponseResult result = RequestApi("express.queryEbillTemplates", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        List<DlgPrintWLB.CainiaoTemplate> list = new List<DlgPrintWLB.CainiaoTemplate>();
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("templateList"))
                            {
                                JsonArray jItems = data["templateList"] as JsonArray;
                                for (int i = 0; i < jItems.Count; i++)
                                {
                                    JsonObject one = jItems.GetObject(i);
                                    // Only type 0 passes; RequestCustomTemplates handles the
                                    // others.
                                    int customerType = GetIntValue(one["templateCustomerType"]);
                                    if (customerType == 0)//0-标准
                                    {
                                        DlgPrintWLB.CainiaoTemplate template = new DlgPrintWLB.CainiaoTemplate();
                                        template.TemplateId = GetIntValue(one["id"]);
                                        template.TemplateName = GetStringValue(one["templateName"]);
                                        template.TemplateUrl = GetStringValue(one["standardTemplateUrl"]);
                                        template.CustomAreaUrl = GetStringValue(one["customerTemplateUrl"]);
                                        template.Type = 0;//0标准1自定义
                                        template.WareExplain = "OrderWareExplain";
                                        list.Add(template);
                                    }
                                }
                            }
                        }
                        return list;
                    }
                    else
                    {
                        // On expiry the call is repeated with the refreshed token; a failed
                        // refresh sets no message.
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return RequestStandardTemplates(ts0.SessionKey, cpCode, brandCode, billVersion, out errorMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            errorMsg = error.Message;
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return null;
        }

        /// <summary>
        /// The two wrappers pick billVersion 1 or 2 for the same listing.
        /// </summary>
        public static List<DlgPrintWLB.CainiaoTemplate> RequestStandardTemplates(string accessToken, string cpCode, string brandCode, out string errorMsg)
        {
    		return RequestStandardTemplates(accessToken, cpCode, brandCode, 1, out errorMsg);
    	}

    	public static List<DlgPrintWLB.CainiaoTemplate> RequestStandardTemplatesV2(string accessToken, string cpCode, string brandCode, out string errorMsg)
        {
    		return RequestStandardTemplates(accessToken, cpCode, brandCode, 2, out errorMsg);
    	}

        /// <summary>
        /// Lists templates with platform type ark, drops those IsInternalCustomerTemplate flags and
        /// marks the rest Type 1; failure rules as in RequestStandardTemplates.
        /// </summary>
        public static List<DlgPrintWLB.CainiaoTemplate> RequestCustomTemplates(string accessToken, string cpCode, string brandCode, out string errorMsg)
        {
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("cpCode", cpCode);
            if (brandCode != null)
            {
                paras.Put("brandCode", brandCode);
            }
            //面单平台类型： 电子面单必填({"type":"ark"})
            paras.Put("type", "ark");
            ResponseResult result = RequestApi("express.queryEbillTemplates", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        List<DlgPrintWLB.CainiaoTemplate> list = new List<DlgPrintWLB.CainiaoTemplate>();
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("templateList"))
                            {
                                JsonArray jItems = data["templateList"] as JsonArray;
                                for (int i = 0; i < jItems.Count; i++)
                                {
                                    JsonObject one = jItems.GetObject(i);
                                    int customerType = GetIntValue(one["templateCustomerType"]);
                                    string templateDesc = GetStringValue(one["templateDesc"]);
                                    // Standard templates pass the filter too and are then marked
                                    // Type 1 like the rest.
                                    if (IsInternalCustomerTemplate(customerType, templateDesc))
                                    {
                                        continue;
                                    }
                                    DlgPrintWLB.CainiaoTemplate template = new DlgPrintWLB.CainiaoTemplate();
                                    template.TemplateId = GetIntValue(one["id"]);
                                    template.TemplateName = GetStringValue(one["templateName"]);
                                    template.TemplateUrl = GetStringValue(one["standardTemplateUrl"]);
                                    template.CustomAreaUrl = GetStringValue(one["customerTemplateUrl"]);
                                    template.Type = 1;//0标准1自定义
                                    template.WareExplain = "OrderWareExplain";
                                    list.Add(template);
                                }
                            }
                        }
                        return list;
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return RequestCustomTemplates(ts0.SessionKey, cpCode, brandCode, out errorMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            errorMsg = error.Message;
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return null;
        }

        /// <summary>
        /// Flags a non-standard template whose description is exactly 订单号 or contains + or /;
        /// standard templates and those without a description are kept.
        /// </summary>
        private static bool IsInternalCustomerTemplate(int templateCustomerType, string templateDesc)
        {
            if (templateCustomerType == 0)
            {
                return false;//规范区
            }
            if (string.IsNullOrEmpty(templateDesc))
            {
                return false;//空
            }
            if ("订单号".Equals(templateDesc))
            {
                return true;
            }
            if (templateDesc.Contains("+") || templateDesc.Contains("/"))
            {
                return true;//汉字+编号、编号1/编号2
            }
            return false;
        }

        /// <summary>
        /// Version 2 listing: asks for templateCustomerType 10 with billVersion 2 and keeps every
        /// returned template, with no local filter.
        /// </summary>
        public static List<DlgPrintWLB.CainiaoTemplate> RequestCustomTemplatesV2(string accessToken, string cpCode, string brandCode, out string errorMsg)
        {
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("cpCode", cpCode);
            if (brandCode != null)
            {
                paras.Put("brandCode", brandCode);
            }
            //面单平台类型： 电子面单必填({"type":"ark"})
            paras.Put("type", "ark");
            // The filter is sent to the platform; the reply is not checked against it.
            paras.Put("templateCustomerType", 10);
            paras.Put("billVersion", 2);
            ResponseResult result = RequestApi("express.queryEbillTemplates", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        List<DlgPrintWLB.CainiaoTemplate> list = new List<DlgPrintWLB.CainiaoTemplate>();
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("templateList"))
                            {
                                JsonArray jItems = data["templateList"] as JsonArray;
                                for (int i = 0; i < jItems.Count; i++)
                                {
                                    JsonObject one = jItems.GetObject(i);
                                    int customerType = GetIntValue(one["templateCustomerType"]);
                                    string templateDesc = GetStringValue(one["templateDesc"]);
                                    DlgPrintWLB.CainiaoTemplate template = new DlgPrintWLB.CainiaoTemplate();
                                    template.TemplateId = GetIntValue(one["id"]);
                                    template.TemplateName = GetStringValue(one["templateName"]);
                                    template.TemplateUrl = GetStringValue(one["standardTemplateUrl"]);
                                    template.CustomAreaUrl = GetStringValue(one["customerTemplateUrl"]);
                                    template.Type = 1;//0标准1自定义
                                    template.WareExplain = "OrderWareExplain";
                                    list.Add(template);
                                }
                            }
                        }
                        return list;
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return RequestCustomTemplatesV2(ts0.SessionKey, cpCode, brandCode, out errorMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            errorMsg = error.Message;
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return null;
        }

        /// <summary>
        /// Loads a carrier's waybill subscriptions with usage counts and expands each into one
        /// XhsBranchAccount per sender address, so a branch with three addresses gives three
        /// entries sharing code and quota. Branch codes get the prefix hs:. Failure rules match
        /// RequestStandardTemplates.
        /// </summary>
        public static List<XhsBranchAccount> RequestWaybillSubscribe(string accessToken, string cpCode, string brandCode, int billVersion, out string errorMsg)
        {
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("cpCode", cpCode);
            if (brandCode != null)
            {
                paras.Put("brandCode", brandCode);
            }
            // needUsage asks for the usage object from which Quantity is read.
            paras.Put("needUsage", true);
            paras.Put("billVersion", billVersion);
            ResponseResult result = RequestApi("express.queryEbillSubscribes", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        List<XhsBranchAccount> ss = new List<XhsBranchAccount>();
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("subscribeList"))
                            {
                                JsonArray jItems = data["subscribeList"] as JsonArray;
                                for (int i = 0; i < jItems.Count; i++)
                                {
                                    JsonObject one = jItems.GetObject(i);
                                    string branchCode = (string)one["branchCode"];
                                    string branchName = (string)one["branchName"];
                                    int cpType = GetIntValue(one["cpType"]);
                                    string customerCode = GetStringValue(one["customerCode"]);
                                    long quantity = 0L;
                                    if (one.Contains("usage"))
                                    {
                                        JsonObject one2 = one["usage"] as JsonObject;
                                        quantity = GetLongValue(one2["quantity"]);
                                    }
                                    // A subscription without senderAddressList makes the loop
                                    // throw, which the catch turns into a generic message.
                                    JsonArray jItems2 = one["senderAddressList"] as JsonArray;
                                    for (int k = 0; k < jItems2.Count; k++)
                                    {
                                        XhsBranchAccount help = new XhsBranchAccount();
                                        help.CpType = cpType;
                                        help.BranchCode = "hs:" + branchCode;
                                        help.BranchName = branchName;
                                        help.Quantity = quantity;
                                        help.CustomerCode = customerCode;
                                        JsonObject one2 = jItems2.GetObject(k)["address"] as JsonObject;
                                        help.Province = (string)one2["province"];
                                        help.City = (string)one2["city"];
                                        help.District = (string)one2["district"];
                                        help.Town = (string)one2["town"];
                                        help.Detail = (string)one2["detail"];
                                        ss.Add(help);
                                    }
                                }
                            }
                        }
                        return ss;
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return RequestWaybillSubscribe(ts0.SessionKey, cpCode, brandCode, billVersion, out errorMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            errorMsg = error.Message;
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return null;
        }
        
        public static List<XhsBranchAccount> RequestWaybillSubscribe(string accessToken, string cpCode, string brandCode, out string errorMsg)
        {
    		return RequestWaybillSubscribe(accessToken, cpCode, brandCode, 1, out errorMsg);
    	}

    	public static List<XhsBranchAccount> RequestWaybillSubscribeV2(string accessToken, string cpCode, string brandCode, out string errorMsg)
        {
    		return RequestWaybillSubscribe(accessToken, cpCode, brandCode, 2, out errorMsg);
    	}

        /// <summary>
        /// Creates waybills from requestData, copying only the listed fields. Returns
        /// data.wayBillList; a platform error or parse failure gives an empty array with errorMsg
        /// set, a reply without data an empty array with no message, and null only for a token
        /// already marked expired. extend is only passed on to the retry.
        /// </summary>
        public static JsonArray WaybillCreate(string accessToken, JsonObject requestData, JsonObject extend, out string errorMsg)
        {
            errorMsg = null;
            JsonArray orders = new JsonArray();
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("cpCode", requestData["cpCode"]);
            paras.Put("brandCode", requestData["brandCode"]);
            paras.Put("customerCode", requestData["customerCode"]);
            paras.Put("sender", requestData["sender"]);
            paras.Put("tradeOrderInfoList", requestData["tradeOrderInfoList"]);
            paras.Put("productCode", requestData["productCode"]);
            paras.Put("sellerName", requestData["sellerName"]);
            paras.Put("branchCode", requestData["branchCode"]);
            ResponseResult result = RequestApi("express.createEbillOrders", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("wayBillList"))
                            {
                                orders = data["wayBillList"] as JsonArray;
                            }
                            // A data object without waybills is reported as an error, and the
                            // empty array is still returned.
                            if (orders == null || orders.Count <= 0)
                            {
                                errorMsg = "下单异常，返回结果为空";
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return WaybillCreate(ts0.SessionKey, requestData, extend, out errorMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Two platform messages are replaced by clearer local ones; any other
                            // passes through unchanged.
                            if ("Internal Server Error".Equals(error.Message))
                            {
                                errorMsg = "入参数据有误";
                            }
                            else if ("重复下单".Equals(error.Message))
                            {
                                errorMsg = "重复下单,请选择另一包裹号";
                            }
                            else
                            {
                                errorMsg = error.Message;
                            }
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return orders;
        }

    	/// <summary>
    	/// Same as WaybillCreate plus an optional payMethod and billVersion 2.
    	/// </summary>
    	public static JsonArray WaybillCreateV2(string accessToken, JsonObject requestData, JsonObject extend, out string errorMsg)
        {
            errorMsg = null;
            JsonArray orders = new JsonArray();
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("cpCode", requestData["cpCode"]);
            paras.Put("brandCode", requestData["brandCode"]);
            paras.Put("customerCode", requestData["customerCode"]);
            paras.Put("sender", requestData["sender"]);
            paras.Put("tradeOrderInfoList", requestData["tradeOrderInfoList"]);
            paras.Put("productCode", requestData["productCode"]);
            paras.Put("sellerName", requestData["sellerName"]);
            paras.Put("branchCode", requestData["branchCode"]);
            // payMethod is copied only when requestData has the key.
            if (requestData.Contains("payMethod"))
            {
                paras.Put("payMethod", requestData["payMethod"]);
            }
            paras.Put("billVersion", 2);
            ResponseResult result = RequestApi("express.createEbillOrders", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("wayBillList"))
                            {
                                orders = data["wayBillList"] as JsonArray;
                            }
                            if (orders == null || orders.Count <= 0)
                            {
                                errorMsg = "下单异常，返回结果为空";
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return WaybillCreateV2(ts0.SessionKey, requestData, extend, out errorMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if ("Internal Server Error".Equals(error.Message))
                            {
                                errorMsg = "入参数据有误";
                            }
                            else if ("重复下单".Equals(error.Message))
                            {
                                errorMsg = "重复下单,请选择另一包裹号";
                            }
                            else
                            {
                                errorMsg = error.Message;
                            }
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return orders;
        }

        /// <summary>
        /// Updates a waybill and returns data.waybill, or null with errorMsg set; expiry is handled
        /// by refreshing and calling again with the same billVersion.
        /// </summary>
        public static JsonObject WaybillUpdate(string accessToken, JsonObject requestData, int billVersion, JsonObject extend, out string errorMsg)
        {
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("objectId", requestData["objectId"]);
            paras.Put("cpCode", requestData["cpCode"]);
            paras.Put("waybillCode", requestData["waybillCode"]);
            paras.Put("sender", requestData["sender"]);
            paras.Put("recipient", requestData["recipient"]);
            paras.Put("packageInfo", requestData["packageInfo"]);
            // logisticsServices is sent only when requestData holds a non-null value for it.
            if (requestData["logisticsServices"] != null)
            {
                paras.Put("logisticsServices", requestData["logisticsServices"]);
            }
            paras.Put("templateId", requestData["templateId"]);
            paras.Put("billVersion", billVersion);
            ResponseResult result = RequestApi("express.updateEbillOrder", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("waybill"))
                            {
                                JsonObject order = data["waybill"] as JsonObject;
                                return order;
                            }
                            errorMsg = "下单异常，返回结果为空";
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return WaybillUpdate(ts0.SessionKey, requestData, billVersion, extend, out errorMsg);
                                    }

                                }
                            }
                        }
                        else
                        {
                            if ("Internal Server Error".Equals(error.Message))
                            {
                                errorMsg = "入参数据有误";
                            }
                            else
                            {
                                errorMsg = error.Message;
                            }
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return null;
        }

        public static JsonObject WaybillUpdate(string accessToken, JsonObject requestData, JsonObject extend, out string errorMsg)
        {
    	    return WaybillUpdate(accessToken, requestData, 1, extend, out errorMsg);
        }

    	public static JsonObject WaybillUpdateV2(string accessToken, JsonObject requestData, JsonObject extend, out string errorMsg)
        {
    	    return WaybillUpdate(accessToken, requestData, 2, extend, out errorMsg);
        }

        /// <summary>
        /// Returns the data object of a waybill query; a null data value is reported as a missing
        /// waybill, and a reply without data returns null with no message.
        /// </summary>
        public static JsonObject WaybillQuery(string accessToken, string cpCode, string waybillCode, int billVersion, out string errorMsg)
        {
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            JsonObject paras = new JsonObject();
            paras.Put("accessToken", accessToken);
            paras.Put("cpCode", cpCode);
            paras.Put("waybillCode", waybillCode);
            paras.Put("billVersion", billVersion);
            ResponseResult result = RequestApi("express.queryEbillOrder", paras);
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Text)));
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            // A data value that is not a JSON object also becomes null through the
                            // as cast and is reported the same way.
                            if (data == null)
                            {
                                errorMsg = "面单不存在";
                            }
                            else
                            {
                                return data;
                            }
                        }
                    }
                    else
                    {
                        if (error.Message.Contains("accessToken expired"))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
                            if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
                                {
                                    string errorMsg2 = null;
                                    XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
                                    if (token != null)
                                    {
                                        ts0.SessionKey = token.accessToken;
                                        ts0.R2Expires = token.accessTokenExpiresAt;
                                        ts0.RefreshToken = token.refreshToken;
                                        ts0.RefreshExpires = token.refreshTokenExpiresAt;
                                        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
                                        return WaybillQuery(ts0.SessionKey, cpCode, waybillCode, billVersion, out errorMsg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if ("Internal Server Error".Equals(error.Message))
                            {
                                errorMsg = "入参数据有误";
                            }
                            else
                            {
                                errorMsg = error.Message;
                            }
                            Utility.WriteLine(error.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
                }
            }
            return null;
        }

        public static JsonObject WaybillQuery(string accessToken, string cpCode, string waybillCode, out string errorMsg)
        {
    		return WaybillQuery(accessToken, cpCode, waybillCode, 1, out errorMsg);
    	}

    	public static JsonObject WaybillQueryV2(string accessToken, string cpCode, string waybillCode, out string errorMsg)
        {
    		return WaybillQuery(accessToken, cpCode, waybillCode, 2, out errorMsg);
    	}

        /// <summary>
        /// Cancels a waybill and returns null on success, otherwise a message. When an expiry reply
        /// cannot be refreshed, errorMsg stays null and the method returns null just as on success.
        /// </summary>
        public static string WaybillCancel(string accessToken, string cpCode, string waybillCode, int billVersion, JsonObject extend)
        {
    	    string errorMsg = null;
	        if (AppCache.IsExpiredSessionKey(accessToken))
	        {
		        errorMsg = "授权已过期，请重新授权";
		        return errorMsg;
	        }
	        JsonObject paras = new JsonObject();
	        paras.Put("accessToken", accessToken);
	        paras.Put("cpCode", cpCode);
	        paras.Put("waybillCode", waybillCode);
	        paras.Put("billVersion", billVersion);
	        ResponseResult result = RequestApi("express.cancelEbillOrder", paras);
	        if (result.Status.Equals(HttpStatusCode.OK))
	        {
		        JsonObject json = new JsonObject();
		        try
		        {
			        json.Import(new JsonTextReader(new StringReader(result.Text)));
			        ResponseError error = ParseError(json);
			        if (error == null)
			        {
			            return null;
			        }
			        else
			        {
				        // Expiry is handled by refreshing and calling again with the same
				        // billVersion and extend.
				        if (error.Message.Contains("accessToken expired"))
				        {
					        AppCache.AddExpiredSessionKey(accessToken);
					        TaobaoStatus ts0 = AppCache.FindTaobaoStatus(13, accessToken);
					        if (ts0 != null && !string.IsNullOrEmpty(ts0.RefreshToken))
					        {
						        if (AppCache.SystemTime.CompareTo(ts0.RefreshExpires) < 0)
						        {
							        string errorMsg2 = null;
							        XhsToken token = RefreshToken(ts0.RefreshToken, out errorMsg2);
							        if (token != null)
							        {
								        ts0.SessionKey = token.accessToken;
								        ts0.R2Expires = token.accessTokenExpiresAt;
								        ts0.RefreshToken = token.refreshToken;
								        ts0.RefreshExpires = token.refreshTokenExpiresAt;
								        UpdateHSSessionKey(ts0.UserId, ts0.SessionKey, ts0.RefreshToken, ts0.R2Expires, ts0.RefreshExpires);
								        return WaybillCancel(ts0.SessionKey, cpCode, waybillCode, billVersion, extend);
							        }
						        }
					        }
				        }
				        else
				        {
				            if ("Internal Server Error".Equals(error.Message))
				            {
				                errorMsg = "入参数据有误";
				            }
				            else if ("取消面单时，没有对应的订单明细".Equals(error.Message))
				            {
                                errorMsg = "面单不存在，无法取消";
				            }
				            else
				            {
				                errorMsg = error.Message;
				            }
				            Utility.WriteLine(error.Message);
				        }
			        }
		        }
		        catch (Exception ex)
		        {
			        Utility.WriteLine(ex.ToString());
                    errorMsg = "无法访问小红书服务";
		        }
	        }
	        return errorMsg;
        }

        public static string WaybillCancel(string accessToken, string cpCode, string waybillCode, JsonObject extend)
        {
    	    return WaybillCancel(accessToken, cpCode, waybillCode, 1, extend);
        }

    	public static string WaybillCancelV2(string accessToken, string cpCode, string waybillCode, JsonObject extend)
        {
    	    return WaybillCancel(accessToken, cpCode, waybillCode, 2, extend);
        }

        internal static void TestWaybillCreate()
        {
            JsonObject requestData = new JsonObject();
            requestData.Put("cpCode", "yuantong");
            requestData.Put("sellerName", "订单所属店铺");
            requestData.Put("branchCode", "771887");
            JsonObject sender = new JsonObject();
            sender.Put("name", "银狐测试");
            sender.Put("mobile", "13800000001");
            JsonObject senderAddr = new JsonObject();
            senderAddr.Put("province", "广西壮族自治区");
            senderAddr.Put("city", "南宁市");
            senderAddr.Put("district", "西乡塘区");
            senderAddr.Put("town", "示例镇");
            senderAddr.Put("detail", "示例小区");
            sender.Put("address", senderAddr);
            requestData.Put("sender", sender);
            JsonArray tradeOrderInfoList = new JsonArray();
            JsonObject one = new JsonObject();
            one.Put("objectId", Guid.NewGuid().ToString("N"));
            one.Put("templateId", 2162);
            JsonObject recipient = new JsonObject();
            recipient.Put("name", "张三");
            recipient.Put("mobile", "13800000002");
            JsonObject recipientAddr = new JsonObject();
            recipientAddr.Put("province", "广西壮族自治区");
            recipientAddr.Put("city", "南宁市");
            recipientAddr.Put("district", "西乡塘区");
            recipientAddr.Put("detail", "示例镇示例路1号--示例小区");
            recipient.Put("address", recipientAddr);
            one.Put("recipient", recipient);
            JsonObject orderInfo = new JsonObject();
            orderInfo.Put("orderChannelsType", "OTHERS");
            JsonArray tradeOrderList = new JsonArray();
            tradeOrderList.Add("231228120918234001");
            orderInfo.Put("tradeOrderList", tradeOrderList);
            JsonArray buyerMemo = new JsonArray();
            buyerMemo.Add("买家留言111");
            orderInfo.Put("buyerMemo", buyerMemo);
            JsonArray sellerMemos = new JsonArray();
            sellerMemos.Add("商家备注222");
            orderInfo.Put("sellerMemo", sellerMemos);
            one.Put("orderInfo", orderInfo);
            JsonObject pkgInfo = new JsonObject();
            pkgInfo.Put("id", "BG0");
            pkgInfo.Put("weight", 600);
            pkgInfo.Put("totalPackagesCount", 1);
            pkgInfo.Put("goodsDescription", "普通货品");
            JsonArray items = new JsonArray();
            JsonObject item = new JsonObject();
            item.Put("name", "iphone15");
            item.Put("specification", "黑色 256G");
            item.Put("count", 1);
            items.Add(item);
            pkgInfo.Put("items", items);
            one.Put("packageInfo", pkgInfo);
            tradeOrderInfoList.Add(one);
            requestData.Put("tradeOrderInfoList", tradeOrderInfoList);
            //另一个请求
            JsonObject one2 = new JsonObject();
            one2.Put("objectId", Guid.NewGuid().ToString("N"));
            one2.Put("cpCode", "yuantong");
            one2.Put("waybillCode", "YT7437351458976");
            one2.Put("sender", sender);
            recipient.Put("mobile", "13800000003");//防止重复下单
            one2.Put("recipient", recipient);
            one2.Put("packageInfo", pkgInfo);
            one2.Put("templateId", 2162);
        }

        #region 解析

        /// <summary>
        /// Reads an id as hexadecimal, keeping only its last 15 characters when longer, so the
        /// value fits in a positive long of 60 bits. Example: abc gives 2748. Non-hex characters
        /// make Convert.ToInt64 throw, and null throws on Length.
        /// </summary>
        public static long ParseLongId(string id)
        {
            long longId = 0;
            if (id.Length > 15)
            {
                string lid = id.Substring(id.Length - 15, 15);
                longId = Convert.ToInt64(lid, 16);
            }
            else
            {
                longId = Convert.ToInt64(id, 16);
            }
            return longId;
        }

        /// <summary>
        /// Null or blank gives 0; any other text must parse as an int, or the exception reaches the
        /// caller's try.
        /// </summary>
        public static int GetIntValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return int.Parse(val.ToString());
            }
            return 0;
        }

        public static long GetLongValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return long.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Null or blank gives false; other text must be true or false in any letter case for
        /// bool.Parse.
        /// </summary>
        public static bool GetBooleanValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return bool.Parse(val.ToString());
            }
            return false;
        }

        public static double GetDoubleValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return double.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Empty text becomes null, so callers only test for null; whitespace-only text is returned
        /// as it is.
        /// </summary>
        public static string GetStringValue(object val)
        {
            if (val != null)
            {
                string text = val.ToString();
                if (text.Length <= 0)
                {
                    return null;
                }
                return text;
            }
            return null;
        }

        /// <summary>
        /// Millisecond timestamps are converted by Utility.ParseDateTimeMs.
        /// </summary>
        public static DateTime ParseDateTime(long tms)
        {
            return Utility.ParseDateTimeMs(tms);
        }

        /// <summary>
        /// The yyyy-MM-dd HH:mm:ss form sorts as text in time order, which ModifiedCompare relies
        /// on.
        /// </summary>
        public static string ParseDateTimeStr(long tms)
        {
            return Utility.ParseDateTimeMs(tms).ToString("yyyy-MM-dd HH:mm:ss");
        }

        #endregion
    }
}
