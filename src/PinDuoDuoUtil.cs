/*
 * Keeps a static table that maps numeric logistics ids to a pair of carrier codes, and translates
 * between ids and codes in both directions. It also builds signed calls to the Pinduoduo router
 * and turns the replies into tokens, shop info, contract end times or error objects. Each request
 * method fills a NameValueCollection, adds "sign" last through SignRequest and passes it to
 * RequestApi, then reads the client's status code. RequestApi stamps header values, posts the
 * parameters as Base64-encoded JSON and decodes replies that are not raw JSON. The static
 * constructor fills the table and lets system settings replace the endpoint URLs before any member
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using System.Collections.Specialized;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 拼多多调用工具
    /// </summary>
    partial class PinDuoDuoUtil
    {
        /// <summary>
        /// Client id sent with the token, refresh, shop-info and contract requests; it is paired
        /// with CLIENT_SECRET when SignRequest is called without an explicit secret.
        /// </summary>
        public const string CLIENT_ID = "YOUR_CLIENT_ID";
        /// <summary>
        /// Client id used only by RequestTokenCSNoShop, whose signature is computed with
        /// NOSHOP_CLIENT_SECRET instead of the default secret.
        /// </summary>
        public const string NOSHOP_CLIENT_ID = "YOUR_NOSHOP_CLIENT_ID";

        /// <summary>
        /// Default gateway address; the static constructor replaces it when the "PddApiProxyUrl"
        /// setting is non-empty, and ApiUrl returns whatever value is current.
        /// </summary>
        public static string API_URL = "https://gw-api.pinduoduo.com/api/router";
        public static string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        public static string REDIRECT_URL = "http://www.vendor.example/pdd";

        public static string NOSHOP_CLIENT_SECRET = "YOUR_NOSHOP_CLIENT_SECRET";
        public static string NOSHOP_REDIRECT_URL = "http://pdd.vendor.example/auth.aspx";

        public static string PublishBranchApiProxy = "http://203.0.113.10/pdd/ApiProxy.aspx";

        /// <summary>
        /// Key is a numeric logistics id, and each value holds two codes. Index 0 is returned by
        /// GetLogisticsPddCode. Index 1 is matched by GetLogisticsId, returned by GetLogisticsCode
        /// and passed to AppCache by GetLogisticsName.
        /// </summary>
        private static Dictionary<long, string[]> logisticsMap = new Dictionary<long, string[]>();
        private static string pageCode = string.Empty;
        private static DateTime pageCodeExpiry = DateTime.MinValue;

        public static Dictionary<string, string> tradeRecommendCompanyMap = null;
        private static object recommendCompanyLocker = new object();

        /// <summary>
        /// Runs once before the type is first used, so every lookup below sees the full table and
        /// any URL overrides.
        /// </summary>
        static PinDuoDuoUtil()
        {
            logisticsMap[1] = new string[] { "STO", "STO" };
            logisticsMap[3] = new string[] { "HT", "HTKY" };
            logisticsMap[44] = new string[] { "SF", "SF" };
            logisticsMap[85] = new string[] { "YTO", "YTO" };
            // Index 1 of this entry is shared with id 161, so a reverse lookup by that code can
            // return only one of the two ids.
            logisticsMap[89] = new string[] { "SAD", "DISTRIBUTOR_525933" };
            logisticsMap[90] = new string[] { "CHENGBANG", "DISTRIBUTOR_1863862" };
            logisticsMap[115] = new string[] { "ZTO", "ZTO" };
            logisticsMap[116] = new string[] { "QF", "QFKD" };
            logisticsMap[117] = new string[] { "YS", "UC" };
            // Index 1 "EMS" also appears under id 213, so GetLogisticsId("EMS") returns whichever
            // of the two ids it reaches first during enumeration.
            logisticsMap[118] = new string[] { "EMS", "EMS" };
            logisticsMap[119] = new string[] { "TT", "TTKDEX" };
            logisticsMap[120] = new string[] { "JD", "JDKD" };
            logisticsMap[121] = new string[] { "YUNDA", "YUNDA" };
            logisticsMap[122] = new string[] { "KJ", "FAST" };
            logisticsMap[124] = new string[] { "GTO", "GTO" };
            logisticsMap[129] = new string[] { "ZJS", "ZJS" };
            logisticsMap[130] = new string[] { "RFD", "DISTRIBUTOR_1676073" };
            logisticsMap[131] = new string[] { "DB", "DBKD" };
            logisticsMap[132] = new string[] { "YZXB", "POSTB" };
            logisticsMap[135] = new string[] { "FEDEX", "FEDEX" };
            logisticsMap[136] = new string[] { "JIUYE", "DISTRIBUTOR_13323734" };
            logisticsMap[140] = new string[] { "NJCHENGBANG", "南京晟邦" };
            logisticsMap[142] = new string[] { "WXWL", "DISTRIBUTOR_772164" };
            logisticsMap[143] = new string[] { "LIJISONG", "立即送" };
            logisticsMap[144] = new string[] { "MENDUIMEN", "DISTRIBUTOR_978414" };
            logisticsMap[148] = new string[] { "ADX", "安达信" };
            logisticsMap[149] = new string[] { "HWKD", "海外快递" };
            logisticsMap[150] = new string[] { "GZLT", "GZLT" };
            logisticsMap[152] = new string[] { "HUIWEN", "汇文快递" };
            logisticsMap[154] = new string[] { "HUANGMAJIA", "黄马甲" };
            logisticsMap[155] = new string[] { "SURE", "SURE" };
            logisticsMap[156] = new string[] { "YAMAXUNWULIU", "亚马逊物流" };
            logisticsMap[157] = new string[] { "YCT", "YCT" };
            logisticsMap[161] = new string[] { "SHSAD", "DISTRIBUTOR_525933" };
            logisticsMap[162] = new string[] { "BJCS", "城市100" };
            logisticsMap[163] = new string[] { "ZMKM", "DISTRIBUTOR_525912" };
            logisticsMap[164] = new string[] { "SHUNJIEFENGDA", "顺捷丰达" };
            logisticsMap[165] = new string[] { "HTXMJ", "汇通小红马" };
            logisticsMap[180] = new string[] { "SELF", "商家自建物流" };
            logisticsMap[183] = new string[] { "KYE", "DISTRIBUTOR_13211725" };
            logisticsMap[185] = new string[] { "CHENGJI", "城际速递" };
            logisticsMap[186] = new string[] { "USPS", "usps" };
            logisticsMap[187] = new string[] { "ANJELEX", "青岛安捷" };
            logisticsMap[191] = new string[] { "CNKD", "菜鸟快递" };
            logisticsMap[195] = new string[] { "XLOBO", "XLOBO" };
            logisticsMap[197] = new string[] { "HUANQIU", "环球速运" };
            logisticsMap[201] = new string[] { "UAPEX", "UAPEX" };
            logisticsMap[205] = new string[] { "YCGWL", "DISTRIBUTOR_12018382" };
            logisticsMap[210] = new string[] { "HOAU", "HOAU" };
            logisticsMap[211] = new string[] { "ZHONGYOUWULIU", "中邮速递" };
            logisticsMap[213] = new string[] { "INTEREMS", "EMS" };
            logisticsMap[214] = new string[] { "ZTKY", "ZTKY" };
            logisticsMap[216] = new string[] { "XBWL", "XB" };
            logisticsMap[217] = new string[] { "FLASH", "Flash Express" };
            logisticsMap[218] = new string[] { "NSF", "新顺丰NSF" };
            logisticsMap[221] = new string[] { "DCS", "DCS GLOBAL" };
            logisticsMap[227] = new string[] { "RRS", "DISTRIBUTOR_13204867" };
            logisticsMap[228] = new string[] { "SNWL", "DISTRIBUTOR_13452378" };
            logisticsMap[229] = new string[] { "BESTQJT", "BESTQJT" };
            logisticsMap[230] = new string[] { "DEBANGWULIU", "DISTRIBUTOR_13327526" };
            logisticsMap[315] = new string[] { "XFWL", "XFWL" };
            logisticsMap[317] = new string[] { "AIR", "DISTRIBUTOR_1683401" };
            logisticsMap[343] = new string[] { "ZTOKY", "DISTRIBUTOR_13222803" };
            logisticsMap[344] = new string[] { "YDKY", "DISTRIBUTOR_13421750" };
            logisticsMap[345] = new string[] { "ANKY", "DISTRIBUTOR_12017865" };
            logisticsMap[348] = new string[] { "YMDD", "2744832184_543" };
            logisticsMap[351] = new string[] { "OTP", "DISTRIBUTOR_13469985" };
            logisticsMap[354] = new string[] { "SDSD", "DISTRIBUTOR_13460212" };
            logisticsMap[358] = new string[] { "SXJD", "DISTRIBUTOR_13484485" };
            logisticsMap[384] = new string[] { "JTSD", "LB" };
            logisticsMap[403] = new string[] { "FENGWANG", "FWSY" };
            logisticsMap[281] = new string[] { "SZKKE", "DISTRIBUTOR_13462882" };
            logisticsMap[422] = new string[] { "SUTENG", "DISTRIBUTOR_13509344" };
            logisticsMap[458] = new string[] { "YZDSBK", "EYB" };
            logisticsMap[549] = new string[] { "BENNIAO", "DISTRIBUTOR_31595153" };

            // Each of the three overrides is applied only when its setting is non-empty, so a
            // missing or blank setting keeps the value assigned in the field initializer.
            string url = AppCache.GetSystemSettingValue("PddApiProxyUrl", null);
            if (!string.IsNullOrEmpty(url))
            {
                API_URL = url;
            }

            string redireiUrl = AppCache.GetSystemSettingValue("PddRedirectUrl", null);
            if (!string.IsNullOrEmpty(redireiUrl))
            {
                REDIRECT_URL = redireiUrl;
            }

            string publishBranchApiProxy = AppCache.GetSystemSettingValue("PddPublishBranchApiProxy", null);
            if (!string.IsNullOrEmpty(publishBranchApiProxy))
            {
                PublishBranchApiProxy = publishBranchApiProxy;
            }
        }

        public static string ApiUrl
        {
            get
            {
                return PinDuoDuoUtil.API_URL;
            }
        }

        /// <summary>
        /// Finds the id whose index-1 code equals the given code. If no entry matches, including
        /// when code is null, the result is 180. For example, "ZTO" gives 115 and an unknown "XYZ"
        /// gives 180.
        /// </summary>
        public static long GetLogisticsId(string code)
        {
            // This check runs before the table scan. "HTKY" is index 1 of id 3, yet it resolves to
            // 384, so id 3 is never returned by this method.
            if ("HTKY".Equals(code))
            {
                return 384;
            }

            // The first matching key in the dictionary's enumeration order wins, which only
            // matters for codes listed under more than one id.
            foreach (long i in logisticsMap.Keys)
            {
                if (logisticsMap[i][1].Equals(code))
                {
                    return i;
                }
            }

            return 180;
        }

        /// <summary>
        /// Returns the index-1 code for a known id, for example 44 gives "SF". Any id not in the
        /// table gives "OTHER".
        /// </summary>
        public static string GetLogisticsCode(long id)
        {
            if (logisticsMap.ContainsKey(id))
            {
                return logisticsMap[id][1];
            }

            return "OTHER";
        }

        /// <summary>
        /// Converts an index-1 code to an index-0 code by going through the id. For example, "HTKY"
        /// maps to 384, which gives "JTSD". An unmatched code maps to 180, which gives "SELF".
        /// </summary>
        public static string GetLogisticsPddCode(string tbCode)
        {
            long code = PinDuoDuoUtil.GetLogisticsId(tbCode);

            if (logisticsMap.ContainsKey(code))
            {
                return logisticsMap[code][0];
            }

            return "OTHER";
        }

        /// <summary>
        /// Looks up the display name from AppCache using the id's index-1 code. Any id not in the
        /// table gives the literal "其他".
        /// </summary>
        public static string GetLogisticsName(long id)
        {
            if (logisticsMap.ContainsKey(id))
            {
                return AppCache.GetLogisticsCompanyName(logisticsMap[id][1], false);
            }

            return "其他";
        }


        /// <summary>
        /// 计算拼多多签名
        /// </summary>
        public static string SignRequest(NameValueCollection strParams, string secret)
        {
            SortedList<string, string> sorted = new SortedList<string, string>();

            #region 排序
            // A NameValueCollection key that holds several values yields them joined with commas,
            // so they are signed as one value. The SortedList orders keys with the default string
            // comparer, which is culture-sensitive rather than ordinal.
            foreach (string key in strParams.Keys)
            {
                sorted[key] = strParams[key];
            }

            StringBuilder asignElement = new StringBuilder(secret);

            foreach (KeyValuePair<string, string> kv in sorted)
            {
                string key = kv.Key;
                string value = kv.Value;
                // Pairs with an empty or null key or value are left out of the signed text
                // entirely. Callers can therefore include optional parameters without changing the
                // signature.
                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    asignElement.Append(key).Append(value);
                }
            }

            asignElement.Append(secret);
            #endregion

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(asignElement.ToString()));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "X2" writes each byte as two uppercase hex digits, which keeps the digest at a
                // fixed width of 32 characters.
                sb.Append(data[i].ToString("X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// 计算拼多多签名
        /// </summary>
        public static string SignRequest(NameValueCollection strParams)
        {
            // Uses CLIENT_SECRET. Every caller in this class except RequestTokenCSNoShop signs
            // this way.
            return SignRequest(strParams, CLIENT_SECRET);
        }

        /// <summary>
        /// Applies the same sort, skip-empty and MD5 steps as the NameValueCollection overload,
        /// always with CLIENT_SECRET, for callers that hold their parameters in a dictionary.
        /// </summary>
        public static string SignRequest(Dictionary<string, string> strParams)
        {
            SortedList<string, string> sorted = new SortedList<string, string>();

            #region 排序
            foreach (string key in strParams.Keys)
            {
                sorted[key] = strParams[key];
            }

            StringBuilder asignElement = new StringBuilder(CLIENT_SECRET);

            foreach (KeyValuePair<string, string> kv in sorted)
            {
                string key = kv.Key;
                string value = kv.Value;
                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    asignElement.Append(key).Append(value);
                }
            }

            asignElement.Append(CLIENT_SECRET);
            #endregion

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(asignElement.ToString()));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("X2"));
            }

            return sb.ToString();
        }

        public static string RequestApi(MyWebClient client, NameValueCollection paras)
        {
            // Sets the X-PDD-Pati header, and usually X-PDD-PageCode, before anything is posted,
            // so those headers travel with this request.
            Fingerprint(client, paras); //客户端标识

            JsonObject json = new JsonObject();

            // Only non-null values are copied, and each is stored as a string. The JSON body
            // therefore carries exactly the parameters that were signed, with "sign" among them.
            foreach (string key in paras.Keys)
            {
                if (paras[key] != null)
                {
                    json.Put(key, paras[key].ToString());
                }
            }

            // The whole JSON text is UTF-8 encoded and then Base64 encoded, and that string is the
            // POST body.
            string postXml = Convert.ToBase64String(Encoding.UTF8.GetBytes(json.ToString()));

            // Only a URL containing "ApiProxy.aspx" is redirected to "quateria.aspx". Any other
            // URL, including the default gateway address, is posted to unchanged.
            string result = client.Post(ApiUrl.Replace("ApiProxy.aspx", "quateria.aspx"), postXml);

            // A reply that does not start with "{" is treated as Base64 and decoded as UTF-8. If
            // decoding fails, the raw reply is returned unchanged. Null or empty replies are
            // returned as they are.
            if (!string.IsNullOrEmpty(result) && !result.StartsWith("{"))
            {
                try
                {
                    byte[] bs = Convert.FromBase64String(result);
                    result = Encoding.UTF8.GetString(bs);
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// 客户端标识
        /// </summary>
        private static void Fingerprint(MyWebClient client, NameValueCollection paras)
        {
            // If the user setting is empty, the header value falls back to the lowercase MD5 of
            // the current ticket's user id. The same user therefore always sends the same value.
            string pati = UserSetting.PddPati;
            if (string.IsNullOrEmpty(pati))
            {
                pati = Utility.MD5Encode(Utility.Ticket.UserId, Encoding.UTF8).ToLower();
            }

            client.RequestHeaders["X-PDD-Pati"] = pati;

            string pageCode = null;
            // The page code is read for every request except one whose type is
            // "pdd.cloud.isv.page.code", so that request goes out without the X-PDD-PageCode
            // header. A null paras still reads the page code.
            if (paras == null || !"pdd.cloud.isv.page.code".Equals(paras["type"]))
            {
                pageCode = PinDuoDuoUtil.PageCode;
            }

            // The header is added only when a non-empty page code was obtained. Otherwise the
            // request carries just X-PDD-Pati.
            if (!string.IsNullOrEmpty(pageCode))
            {
                client.RequestHeaders["X-PDD-PageCode"] = pageCode;
            }
        }

        /// <summary>
        /// Returns null unless the trimmed text starts with exactly {"error_response": with no
        /// space before the colon. Null text throws from Trim.
        /// </summary>
        public static ResponseError ParseError(string text)
        {
            if (text.Trim().StartsWith("{\"error_response\":"))
            {
                ResponseError error = new ResponseError();

                JsonObject json = new JsonObject();

                try
                {
                    json.Import(new JsonTextReader(new StringReader(text)));

                    JsonObject errorResp = json["error_response"] as JsonObject;

                    // error_code is converted with ToString, so a numeric code such as 10019
                    // becomes the string "10019". The string matches what RequestShopInfo compares
                    // against.
                    error.Error = errorResp["error_code"].ToString();
                    error.Message = (string)errorResp["error_msg"];
                    if (errorResp.Contains("sub_msg"))
                    {
                        // This overload appends sub_msg after a comma, for example "msg,sub". The
                        // JsonObject overload instead replaces the message with sub_msg.
                        error.Message += "," + (string)errorResp["sub_msg"];
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());

                    // Any parse failure inside an error_response body still returns an error
                    // object, with code "00" and a generic message, rather than null.
                    error.Error = "00";
                    error.Message = "未知错误";
                }

                return error;
            }

            return null;
        }

        /// <summary>
        /// Returns null for a null object or one without "error_response". When sub_msg is
        /// non-empty, it replaces error_msg instead of being appended.
        /// </summary>
        public static ResponseError ParseError(JsonObject json)
        {
            if (json != null && json.Contains("error_response"))
            {
                JsonObject errorResp = json["error_response"] as JsonObject;

                ResponseError error = new ResponseError();
                error.Error = errorResp["error_code"].ToString();
                error.Message = (string)errorResp["error_msg"];
                if (errorResp.Contains("sub_msg") && !string.IsNullOrEmpty((string)errorResp["sub_msg"]))
                {
                    error.Message = (string)errorResp["sub_msg"];
                }

                return error;
            }

            return null; ;
        }

        /// <summary>
        /// Writes the signature computed over a fixed parameter set and two timestamps converted by
        /// SqliteHelper.ParseTimeStamp, so their values can be checked by hand.
        /// </summary>
        public static void TestSign()
        {
            string sign = SignRequest(new NameValueCollection()
            {
                { "mall_id","1" },
                { "data_type","XML" },
                { "type","pdd.order.number.list.get" },
                { "timestamp","1480411125" },
                { "order_status","1" },
                { "page","1" },
                { "page_size","10" },
            });

            long time = SqliteHelper.ParseTimeStamp(Utility.ParseDateTime("2017-10-23 08:00:00"));

            Utility.WriteLine(time.ToString());

            Utility.WriteLine(SqliteHelper.ParseTimeStamp(Utility.ParseDateTime("2017-10-23 10:30:00")).ToString());
        }

        /// <summary>
        /// Exchanges an authorization code for a token using CLIENT_ID and the default secret. It
        /// returns the raw reply text together with the HTTP status.
        /// </summary>
        public static ResponseResult RequestTokenCS(string code)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("type", "pdd.pop.auth.token.create");
            paras.Add("data_type", "JSON");
            paras.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("client_id", PinDuoDuoUtil.CLIENT_ID);
            paras.Add("code", code);
            // "sign" must be added after every other parameter, because SignRequest hashes
            // whatever is already in the collection.
            paras.Add("sign", SignRequest(paras));

            ResponseResult responsed = new ResponseResult();
            responsed.Text = RequestApi(client, paras);
            // StatusCode is read after RequestApi because the client sets it from the POST that
            // RequestApi performs.
            responsed.Status = client.StatusCode;

            client = null;

            return responsed;
        }

        public static ResponseResult RequestTokenCSNoShop(string code)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("type", "pdd.pop.auth.token.create");
            paras.Add("data_type", "JSON");
            paras.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("client_id", PinDuoDuoUtil.NOSHOP_CLIENT_ID);
            paras.Add("code", code);

            // Signed with NOSHOP_CLIENT_SECRET to match NOSHOP_CLIENT_ID. Using the default secret
            // here would give a signature that does not match this client id.
            paras.Add("sign", SignRequest(paras, NOSHOP_CLIENT_SECRET));

            ResponseResult responsed = new ResponseResult();
            responsed.Text = RequestApi(client, paras);
            responsed.Status = client.StatusCode;

            client = null;

            return responsed;
        }

        /// <summary>
        /// Returns a token only when the status is OK and the body holds
        /// "pop_auth_token_create_response". Every other outcome returns null. For statuses other
        /// than OK and BadRequest, errorMsg also stays null.
        /// </summary>
        public static PddToken RequestTokenCS(string code, out string errorMsg)
        {
            PddToken token = null;
            errorMsg = null;

            ResponseResult responsed = RequestTokenCS(code);
            if (responsed.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responsed.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(responsed.Text)));

                        if (json.Contains("error_response"))
                        {
                            ResponseError error = ParseError(json);
                            if (error != null)
                            {
                                // An error message containing "code已过期" is replaced with a fixed
                                // message; any other error message is passed through unchanged.
                                if (error.Message.Contains("code已过期"))
                                {
                                    errorMsg = "授权码无效或已失效";
                                }
                                else
                                {
                                    errorMsg = error.Message;
                                }
                            }
                        }
                        else if (json.Contains("pop_auth_token_create_response"))
                        {
                            json = json["pop_auth_token_create_response"] as JsonObject;
                            token = PddToken.Parse(json);
                        }
                        else
                        {
                            errorMsg = "授权失败，缺少access_token：" + responsed.Text;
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
                    errorMsg = "授权失败：无法访问拼多多服务";
                }
            }
            else if (responsed.Status.Equals(HttpStatusCode.BadRequest))
            {
                errorMsg = "授权失败：授权码无效";
            }

            return token;
        }

        /// <summary>
        /// Follows the same status and body routing as the code-based RequestTokenCS, but looks for
        /// "pop_auth_token_refresh_response" and passes error messages through unchanged.
        /// </summary>
        public static PddToken RefreshToken(string nick, string refresh_token, out string errorMsg)
        {
            PddToken token = null;
            errorMsg = null;

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("type", "pdd.pop.auth.token.refresh");
            paras.Add("data_type", "JSON");
            paras.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("client_id", PinDuoDuoUtil.CLIENT_ID);
            paras.Add("refresh_token", refresh_token);
            paras.Add("sign", SignRequest(paras));

            ResponseResult responsed = new ResponseResult();
            responsed.Text = RequestApi(client, paras);
            responsed.Status = client.StatusCode;

            client = null;

            if (responsed.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(responsed.Text))
                {
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(responsed.Text)));

                        if (json.Contains("error_response"))
                        {
                            ResponseError error = ParseError(json);
                            if (error != null)
                            {
                                errorMsg = error.Message;
                            }
                        }
                        else if (json.Contains("pop_auth_token_refresh_response"))
                        {
                            json = json["pop_auth_token_refresh_response"] as JsonObject;

                            token = PddToken.Parse(json);
                        }
                        else
                        {
                            errorMsg = "授权失败，缺少access_token：" + responsed.Text;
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
                    errorMsg = "授权失败：无法访问拼多多服务";
                }
            }
            else if (responsed.Status.Equals(HttpStatusCode.BadRequest))
            {
                errorMsg = "授权失败：授权码无效";
            }

            return token;
        }

        private static Dictionary<string, int> refreshTokenMap = new Dictionary<string, int>();

        public static Top.Api.Domain.Shop RequestShopInfo(string nick, string accessToken)
        {
            // Tokens already marked expired are rejected before any request is made. The mark is
            // added at the "10019" branch below.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                return null;
            }

            var client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("type", "pdd.mall.info.get");
            paras.Add("data_type", "JSON");
            paras.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("access_token", accessToken);
            paras.Add("client_id", PinDuoDuoUtil.CLIENT_ID);
            paras.Add("sign", SignRequest(paras));

            ResponseResult responsed = new ResponseResult();
            responsed.Text = RequestApi(client, paras);
            responsed.Status = client.StatusCode;
            client = null;

            // A null body skips parsing. An empty body reaches Import, throws, and is logged, so
            // the method still returns null.
            if (responsed.Status.Equals(HttpStatusCode.OK) && responsed.Text != null)
            {
                JsonObject json = new JsonObject();

                try
                {
                    json.Import(new JsonTextReader(new StringReader(responsed.Text)));

                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("mall_info_get_response"))
                        {
                            json = json["mall_info_get_response"] as JsonObject;

                            Top.Api.Domain.Shop shop = new Top.Api.Domain.Shop();

                            // Nick comes from the argument, not from the reply. Title and PicPath
                            // stay unset when mall_name or logo is absent.
                            shop.Nick = nick;

                            if (json.Contains("mall_name"))
                            {
                                shop.Title = PinDuoDuoUtil.GetStringValue(json["mall_name"]);
                            }
                            if (json.Contains("logo"))
                            {
                                shop.PicPath = PinDuoDuoUtil.GetStringValue(json["logo"]);
                            }

                            return shop;
                        }
                    }
                    else if ("10019".Equals(error.Error))
                    {
                        AppCache.AddExpiredSessionKey(accessToken);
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
        /// The result has three states. It is a date when endAt, read as milliseconds, is present.
        /// It is DateTime.MinValue when the reply is an API error or cannot be parsed. It is null
        /// when the status is not OK, the body is null, or the reply lacks the response object or
        /// endAt.
        /// </summary>
        public static DateTime? GetTotalDeadLine(long mallId)
        {
            DateTime? dl = null;

            var client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection paras = new NameValueCollection();
            paras.Add("type", "pdd.servicemarket.contract.search");
            paras.Add("data_type", "JSON");
            paras.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            paras.Add("client_id", PinDuoDuoUtil.CLIENT_ID);
            paras.Add("mallId", mallId.ToString());
            paras.Add("sign", SignRequest(paras));

            ResponseResult responsed = new ResponseResult();
            responsed.Text = RequestApi(client, paras);
            responsed.Status = client.StatusCode;
            client = null;

            if (responsed.Status.Equals(HttpStatusCode.OK) && responsed.Text != null)
            {
                JsonObject json = new JsonObject();

                try
                {
                    json.Import(new JsonTextReader(new StringReader(responsed.Text)));

                    var error = ParseError(json);
                    if (error == null)
                    {
                        if (json.Contains("servicemarket_contract_search_response"))
                        {
                            json = json["servicemarket_contract_search_response"] as JsonObject;
                            if (json.Contains("endAt"))
                            {
                                // endAt is read as a long and converted by
                                // Utility.ParseDateTimeMs, so the value is treated as
                                // milliseconds, not seconds.
                                dl = Utility.ParseDateTimeMs(PinDuoDuoUtil.GetLongValue(json["endAt"]));
                            }
                            else
                            {
                                dl = null;
                            }
                        }
                    }
                    else
                    {
                        // An API error returns DateTime.MinValue rather than null. This lets a
                        // caller tell a rejected request apart from a reply that simply has no end
                        // time.
                        dl = DateTime.MinValue;
                    }
                }
                catch (Exception ex)
                {
                    dl = DateTime.MinValue;
                    Utility.WriteLine(ex.ToString());
                }
            }

            return dl;
        }
    }
}
