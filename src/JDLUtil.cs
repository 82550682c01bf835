/*
 * Signs and sends requests to a logistics open API and reads its JSON error replies. RequestApi
 * puts the access token, app key, method path, timestamp, version and the request body (as
 * param_json) into one collection. SignRequest hashes that collection into a sign value.
 * BuildApiUrl then puts every entry except method and param_json into a query string after API_URL
 * plus the method path, and the same bracketed JSON that was signed is posted as the body.
 * ParseError turns the reply text into a ResponseError. API_URL is shared static state that the
 * static constructor may replace from a system setting.
 */
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// api: https://scp.jdl.com/
    /// </summary>
    class JDLUtil
    {
        /// <summary>
        /// The method path is joined to this by plain concatenation, as in the base plus
        /// "/PullDataService/pullData", so a trailing slash here would give a doubled slash.
        /// </summary>
        public static string API_URL = "https://api.jdl.cn";

        /// <summary>
        /// Runs once, before the first use of the class. A non-empty JdlApiProxyUrl setting
        /// redirects every later request; an empty or missing setting keeps the default.
        /// </summary>
        static JDLUtil()
        {
            string proxy = AppCache.GetSystemSettingValue("JdlApiProxyUrl", null);
            if (!string.IsNullOrEmpty(proxy))
            {
                API_URL = proxy;
            }
        }

        /// <summary>
        /// Builds the text secret + key1value1 + key2value2 + ... + secret, with keys sorted by the
        /// default string comparer and pairs skipped when the key or value is empty. It returns the
        /// MD5 of the UTF-8 bytes as 32 uppercase hex digits. With secret S and entries b=2, a=1,
        /// c="", the hashed text is Sa1b2S. Callers must compute this before adding the sign entry,
        /// or the sign would be hashed into itself.
        /// </summary>
        public static string SignRequest(NameValueCollection strParams)
        {
            string appSecret = JdClient.APPSECRET;
            SortedList<string, string> sParaTemp = new SortedList<string, string>();
            // A key added more than once to a NameValueCollection yields its values joined by
            // commas, and the sorted list keeps one entry per key.
            foreach (var key in strParams.Keys)
            {
                sParaTemp[key.ToString()] = strParams[key.ToString()];
            }

            StringBuilder param = new StringBuilder(appSecret);
            foreach (KeyValuePair<string, string> kv in sParaTemp)
            {
                string k = kv.Key, v = kv.Value;
                if (!string.IsNullOrEmpty(k) && !string.IsNullOrEmpty(v))
                {
                    param.Append(k).Append(v);
                }
            }
            param.Append(appSecret);
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] buffer = md5.ComputeHash(Encoding.UTF8.GetBytes(param.ToString()));

            StringBuilder hex = new StringBuilder();
            for (int i = 0; i < buffer.Length; i++)
                hex.Append(buffer[i].ToString("X2"));

            return hex.ToString();
        }

        private static string BuildApiUrl(NameValueCollection paras)
        {
            StringBuilder sb = new StringBuilder();
            string method = paras["method"];
            foreach (string k in paras.Keys)
            {
                if (!k.Equals("method") && !k.Equals("param_json"))
                {
                    if (sb.Length <= 0)
                    {
                        sb.Append(API_URL + method + "?");
                    }
                    else {
                        sb.Append("&");
                    }
                    sb.Append(HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(paras[k].ToString()));
                }
            }
            return sb.ToString();
        }

        public static ResponseResult RequestApi(string api, string access_token, Jayrock.Json.JsonObject reqData)
        {
            // The request object is wrapped in a JSON array. This exact string is both signed as
            // param_json and posted as the body, so the two must stay identical.
            string content = "[" + reqData.ToString() + "]";
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 3000;
            client.RequestHeaders["LOP-DN"] = "jdcloudprint";
            client.RequestHeaders["X-UseJosAuth"] = "true";

            NameValueCollection o2oParas = new NameValueCollection();
            o2oParas.Add("access_token", access_token);
            o2oParas.Add("app_key", "YOUR_APP_KEY");
            o2oParas.Add("method", api);
            // Local time to the second; it is both signed and sent in the query string.
            o2oParas.Add("timestamp", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            o2oParas.Add("v", "2.0");
            o2oParas.Add("param_json", content);
            // Sign is added last so that SignRequest sees every other entry, including param_json,
            // but not itself.
            o2oParas.Add("sign", SignRequest(o2oParas));

            // Query keys follow insertion order (access_token, app_key, timestamp, v, sign) and
            // values are URL-encoded, so the space in the timestamp becomes a plus.
            string url = BuildApiUrl(o2oParas);
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(url, content);
            result.Status = client.StatusCode;
            client = null;

            return result;
        }

        /// <summary>
        /// Returns a ResponseError for any input. When error_response is present, its code and
        /// zh_desc are used; otherwise a top-level code that is not "1" is used with message, and a
        /// code of "1" leaves the error's fields unset. Text that fails to parse gives code 00, and
        /// text not starting with a brace gives code 301 with the raw text appended. Text must not
        /// be null, since it is trimmed first.
        /// </summary>
        public static ResponseError ParseError(string text)
        {
            if (text.Trim().StartsWith("{"))
            {
                ResponseError error = new ResponseError();
                Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(text)));
                    if (json.Contains("error_response"))
                    {
                        Jayrock.Json.JsonObject response = json["error_response"] as Jayrock.Json.JsonObject;
                        error.Error = response["code"].ToString();
                        error.Message = (string)response["zh_desc"];
                    }
                    else if (json.Contains("code"))
                    {
                        string code = json["code"].ToString();
                        if (!"1".Equals(code))
                        {
                            error.Error = code;
                            error.Message = (string)json["message"];
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error_response that is not an object, or one that lacks code, also ends
                    // here through the resulting null reference.
                    Utility.WriteLine(ex.ToString());
                    error.Error = "00";
                    error.Message = "未知错误";
                }

                return error;
            }
            return new ResponseError() { Error = "301", Message = "响应异常:" + text };
        }

        /// <summary>
        /// Sends one sample pull request showing the expected shape: objectId, cpCode, a parameters
        /// object, and a wayBillInfos array of order and waybill pairs.
        /// </summary>
        public static void TestApi()
        {
            Jayrock.Json.JsonObject reqData = new Jayrock.Json.JsonObject();

            reqData.Put("objectId", "185324215600");
            reqData.Put("cpCode", "YTO");
            Jayrock.Json.JsonObject parameters = new Jayrock.Json.JsonObject();
            parameters.Put("eCustomerCode", "YOUR_CUSTOMER_CODE");
            reqData.Put("parameters", parameters);

            Jayrock.Json.JsonObject waybillInfo = new Jayrock.Json.JsonObject();
            waybillInfo.Put("orderNo", "185324215600");
            waybillInfo.Put("wayBillCode", "YT3157441994172");
            waybillInfo.Put("popFlag", 0);
            Jayrock.Json.JsonArray wayBillInfos = new Jayrock.Json.JsonArray();
            wayBillInfos.Add(waybillInfo);
            reqData.Put("wayBillInfos", wayBillInfos);

            // The reply is parsed only when the HTTP status is OK.
            ResponseResult result = JDLUtil.RequestApi("/PullDataService/pullData", "YOUR_ACCESS_TOKEN", reqData);
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                ResponseError err = JDLUtil.ParseError(result.Text);
            }
        }


    }
}
