/*
 * Builds a signed query request for a remote API, posts it over HTTP and turns the reply into a
 * TqlResponse that holds either the raw reply text or the parsed error fields. Request gathers the
 * query, app key, optional session and a timestamp into two parallel collections. The
 * NameValueCollection is what gets posted, while the SortedList supplies the key order that
 * CreateSign hashes. Replies containing error_response are parsed as XML or JSON depending on
 * their first characters, and IsRetryable decides whether the loop sleeps and tries again. A
 * client keeps its credentials and target URL for its lifetime and creates a new web client on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Trans;
using System.Net;
using System.Xml;
using System.Threading;
using System.Web;
using Evmenia.DranoNo.Windows.Trans.Json;

namespace Evmenia.DranoNo.Windows.Trans
{
    /// <summary>
    /// TOP API Client
    /// </summary>
    public class TqlClient
    {
        /// <summary>
        /// Credentials captured by the constructors. Request never posts appsecret; it only keys
        /// the signature. session stays null unless the three-argument constructor is used.
        /// </summary>
        private string appkey = null;
        private string appsecret = null;
        private string session = null;
        private string portalUrl = null;

        /// <summary>
        /// Endpoint that Request posts to. Both constructors default it to
        /// Utility.ApiServerAddress, and setting it afterwards redirects later calls.
        /// </summary>
        public string PortalUrl
        {
            get
            {
                return portalUrl;
            }
            set
            {
                portalUrl = value;
            }
        }

        public TqlClient(string appkey, string appsecret)
        {
            this.appkey = appkey;
            this.appsecret = appsecret;
            PortalUrl = Utility.ApiServerAddress;
        }

        /// <summary>
        /// Use this overload when calls need a session; Request then adds it to both the posted and
        /// the signed parameters.
        /// </summary>
        public TqlClient(string appkey, string appsecret, string session)
        {
            this.appkey = appkey;
            this.appsecret = appsecret;
            this.session = session;
            PortalUrl = Utility.ApiServerAddress;
        }

        ///<summary>生成API请求</summary>
        public TqlResponse Request(string tql)
        {
            // The same entries go into param and _topParams so that the signed set equals the
            // posted set. sign itself is added only to param, so it is not part of what it signs.
            NameValueCollection param = new NameValueCollection();
            System.Collections.Generic.SortedList<string, string> _topParams = new SortedList<string, string>();

            //给回调接口带上服务端必须的参数
            param.Add("ql", tql);
            _topParams.Add("ql", tql);
            param.Add("app_key", appkey);
            _topParams.Add("app_key", appkey);
            param.Add("sign_method", "md5");
            _topParams.Add("sign_method", "md5");
            // session is posted and signed only when present, so a client built without one sends
            // no session field.
            if (session != null)
            {
                param.Add("session", session);
                _topParams.Add("session", session);
            }
            // The timestamp comes from AppCache.SystemTime rather than the local clock and is
            // formatted to the second.
            string dt = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            param.Add("timestamp", dt);
            _topParams.Add("timestamp", dt);
            param.Add("sign", CreateSign(_topParams, appsecret));
            // Logs every posted parameter except session, including the sign value.
            foreach (string key in param.Keys)
            {
                if (key == "session")
                    continue;
                Utility.WriteLine(key + "=" + param[key]);
            }

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            int d = 0;
            // Wait in milliseconds after attempt d. The loop stops once d reaches 4, so at most
            // four posts are made, with waits of 500, 1000, 3000 and 5000 ms after failed ones,
            // including after the last.
            int[] sleepSpan = { 500, 1000, 3000, 5000, 10000 };
            TqlResponse response = new TqlResponse();
            string html = null;
            do
            {
                // A new response per attempt keeps error fields from an earlier attempt out of a
                // later result.
                response = new TqlResponse();
                // Identification goes in the query string, not the signed body: device ID, user ID
                // (empty when Utility.Ticket is null) and application version.
                html = wc.Post(PortalUrl + "?DeviceID=" + HardwareInfo.GetSID() + "&UserID=" + (Utility.Ticket == null ? string.Empty : Utility.Ticket.UserId) + "&Version="+Application.ProductVersion, param);
                if (wc.StatusCode.Equals(HttpStatusCode.OK))
                {
                    // Errors arrive with status 200. The marker counts only when found after the
                    // first character, which holds for an XML prolog or a JSON object. A reply
                    // starting with <?xml after trimming is parsed as XML, otherwise as JSON.
                    if (html.IndexOf("error_response") > 0)
                    {
                        response.IsError = true;
                        if (html.Trim().StartsWith("<?xml"))
                            ParseXmlError(ref response, html);
                        else
                            ParseJsonError(ref response, html);
                    }
                    if (response.IsError)
                    {
                        // A non-retryable error returns at once without waiting; a retryable one
                        // falls through to the sleep and the next attempt.
                        if (!IsRetryable(response))
                        {
                            break;
                        }
                    }
                    else
                    {
                        response.IsError = false;
                        response.Result = html;
                        break;
                    }
                }
                else
                {
                    // Any non-200 status is reported as code 404 with a fixed message. This branch
                    // does not consult IsRetryable, so each such attempt waits and repeats until
                    // the four attempts are used.
                    response.IsError = true;
                    response.ErrCode = 404;
                    response.ErrMsg = "无法访问淘宝网";
                }

                Thread.Sleep(sleepSpan[d]);
                d++;
            } while (d < 4);
            wc = null;
            return response;
        }

        /// <summary>
        /// Codes below 100 are final except 15; any other code is retried only when its sub code
        /// begins with "isp.". For example, ErrCode 15 with sub code "isp.timeout" gives true,
        /// ErrCode 7 gives false, and ErrCode 530 with a null sub code gives false.
        /// </summary>
        public static bool IsRetryable(TqlResponse response)
        {
            if (response.ErrCode < 100 && response.ErrCode != 15)
                return false;
            if (response.SubErrCode != null && response.SubErrCode.Trim().StartsWith("isp."))//应重试
                return true;

            return false;
        }

        /// <summary>
        /// Each of code, msg, sub_code and sub_msg is copied only if its node exists under the root
        /// error_response. A code that is not an integer makes int.Parse throw out of Request.
        /// </summary>
        private void ParseXmlError(ref TqlResponse response, string html)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // reply.
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(html);
            XmlNode node;
            node = xmldoc.SelectSingleNode("/error_response/code");
            if (node != null)
                response.ErrCode = int.Parse(node.InnerText);
            node = xmldoc.SelectSingleNode("/error_response/msg");
            if (node != null)
                response.ErrMsg = node.InnerText;
            node = xmldoc.SelectSingleNode("/error_response/sub_code");
            if (node != null)
                response.SubErrCode = node.InnerText;
            node = xmldoc.SelectSingleNode("/error_response/sub_msg");
            if (node != null)
                response.SubErrMsg = node.InnerText;
        }

        /// <summary>
        /// code and msg must both be present; sub_code and sub_msg are optional. A parse failure is
        /// logged and swallowed, leaving any fields set before it and IsError still true.
        /// </summary>
        private void ParseJsonError(ref TqlResponse response, string html)
        {
            try
            {
                JsonObject jsonObj = new JsonObject(html);
                response.ErrCode = int.Parse(jsonObj["error_response"]["code"].Value);
                response.ErrMsg = jsonObj["error_response"]["msg"].Value;
                if (jsonObj["error_response"]["sub_code"] != null)
                    response.SubErrCode = jsonObj["error_response"]["sub_code"].Value;
                if (jsonObj["error_response"]["sub_msg"] != null)
                    response.SubErrMsg = jsonObj["error_response"]["sub_msg"].Value;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex);
            }
        }

        /// <summary>
        /// API接口MD5数字签名生成算法
        /// </summary>
        /// <param name="topParams">请求参数集合（除去：class、method、sign）</param>
        /// <param name="secret">签名密钥</param>
        /// <returns></returns>
        public static string CreateSign(SortedList<string, string> topParams, string secret)
        {
            // The signature is the secret, then every key followed directly by its value in the
            // sorted list's key order, then the secret again, hashed as UTF-8 MD5. For app_key=k
            // and ql=q this hashes secret + "app_keykqlq" + secret.
            StringBuilder query = new StringBuilder();
            foreach (KeyValuePair<string, string> param in topParams)
            {
                query.Append(param.Key + param.Value);
            }
            return Utility.MD5Encode(secret + query +secret, Encoding.UTF8);

        }

        /// <summary>
        /// Manual check: enables debug output, queries one item by its numeric ID and logs either
        /// the error message or the item title read from the JSON result.
        /// </summary>
        public static void Test()
        {
            Utility.DEBUG = true;
            TqlClient client = new TqlClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET);
            string ql = "select num,price,type,stuff_status,title,location.state,location.city,cid,props from item where num_iid=13693075830";
            TqlResponse ret = client.Request(ql);
            if (ret.IsError)
            {
                Utility.WriteLine("Error:" + ret.ErrMsg);
            }
            else
            {
                JsonObject _json = new JsonObject(ret.Result);
                Utility.WriteLine("title:"+_json["item_get_response"]["item"]["title"].Value);
            }
            client = null;
        }
    }

    /// <summary>
    /// Result holds the raw reply only on success. On failure IsError is true and the error fields
    /// carry what was parsed, with ErrCode left at 0 when no code was found.
    /// </summary>
    public class TqlResponse
    {
        private string result = null;
        private bool isError = false;
        private int errorCode = 0;
        private string errorMsg = null;
        private string subErrorCode = null;
        private string subErrorMsg = null;

        public string Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        public bool IsError
        {
            get
            {
                return isError;
            }
            set
            {
                isError = value;
            }
        }

        public int ErrCode
        {
            get
            {
                return errorCode;
            }
            set
            {
                errorCode = value;
            }
        }

        public string ErrMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }

        public string SubErrCode
        {
            get
            {
                return subErrorCode;
            }
            set
            {
                subErrorCode = value;
            }
        }

        public string SubErrMsg
        {
            get
            {
                return subErrorMsg;
            }
            set
            {
                subErrorMsg = value;
            }
        }
    }
}
