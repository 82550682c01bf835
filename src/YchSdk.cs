/*
 * Reports order, shipping and API-call events to a remote HTTP endpoint with signed form posts.
 * The public Order, SendOrder and TopApi overloads fill a SortedDictionary of fields, wrap it in a
 * CTask and pass it to AsyncExcute. AsyncExcute adds the app key, a timestamp and an MD5
 * signature, then queues SynchPost on the thread pool so the caller never waits on the network.
 * SynchPost form-encodes the non-empty fields, posts them, and returns the response body or null.
 * A system setting can replace the base address once, when the type is first used.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Threading;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows
{
    class YchSDK
    {
        /// <summary>
        /// Sent as the appKey field of every report.
        /// </summary>
        static string AppKey = "YOUR_APP_KEY";
        /// <summary>
        /// Never sent itself; it only wraps both ends of the string that SignRequest hashes.
        /// </summary>
        static string AppSecret = "YOUR_APP_SECRET";
        static string TopAppKey = Properties.Settings.Default.TopAppkey;
        static string AppName = "银狐库存管家";
        /// <summary>
        /// Base address; each report adds its own endpoint name such as "order" or "sendOrder".
        /// </summary>
        public static string API_URL = "https://gw.ose.aliyun.com/event/";


        static YchSDK()
        {
            // Read once by the static constructor, so later changes to the setting are not seen. A
            // null or empty value keeps the built-in address.
            string apiProxyUrl = AppCache.GetSystemSettingValue("YchApiProxyUrl", null);
            if(!string.IsNullOrEmpty(apiProxyUrl))
            {
                API_URL = apiProxyUrl;
            }
        }


        /// <summary>
        /// 签名后异步上报
        /// </summary>
        /// <param name="task">上报任务</param>
        public static void AsyncExcute(CTask task)
        {
            try
            {
                // The dictionary indexer throws KeyNotFoundException when there is no userId key,
                // and the catch below logs it; every builder shown adds that key.
                if (string.IsNullOrEmpty(task.Parameters["userId"]))
                {
                    //没有user，无法关联
                    return;
                }
                task.Parameters["appKey"] = YchSDK.AppKey;

                long timeSpan = YchSDK.GetTimeSpan();

                // The cutoff applies only when the built-in base address is used. A replacement
                // address from the setting skips it. A timestamp below the fixed value drops the
                // report without a word.
                if (task.ApiUrl.StartsWith("https://gw.ose.aliyun.com/event/"))
                {
                    if (timeSpan < 1619923510231)
                    {
                        //正式版，时间小于2021年5月2日
                        return;
                    }
                }

                // The time must be stored before signing so the signature covers it. The sign
                // field is added only after hashing, so it does not sign itself.
                task.Parameters["time"] = timeSpan.ToString();
                task.Parameters["sign"] = YchSDK.SignRequest(task.Parameters);
                // The worker thread reads the same dictionary, so callers must not change the task
                // after this point.
                ThreadPool.QueueUserWorkItem(ThreadAsyncExcute, task);
            }
            catch(Exception ex)
            {
                Utility.WriteLine(ex.Message);
            }
        }

        protected static void ThreadAsyncExcute(object data)
        {
            CTask task = data as CTask;
            // The returned body is thrown away; a failure shows only as a logged exception inside
            // SynchPost.
            YchSDK.SynchPost(task.ApiUrl,task.Parameters);
        }

        public static void Order(string userId, string userIp, string ati, string tradeIds, string operation)
        {
            // This Order overload needs both the user id and the IP address, while the SendOrder
            // overloads check only the user id.
            if (!String.IsNullOrEmpty(userId) && !String.IsNullOrEmpty(userIp))
            {
                Order(userId, userIp, ati, YchSDK.TopAppKey, YchSDK.AppName, "https://www.shop-vendor.example/do.aspx?action=orderdetail", tradeIds,operation);
            }
        }

        public static void Order(string userId, string userIp, string ati, string topAppKey, string appName, string url, string tradeIds, string operation)
        {
            string apiUrl = YchSDK.API_URL + "order";
            // Add throws on a duplicate key, so each name may appear only once here.
            SortedDictionary<string,string> pars = new SortedDictionary<string,string>();
            pars.Add("userId", userId);
            pars.Add("userIp", userIp);
            pars.Add("ati", ati);
            pars.Add("topAppKey", topAppKey);
            pars.Add("appName",appName);
            pars.Add("url",url);
            pars.Add("tradeIds", tradeIds);
            pars.Add("operation", operation);
            CTask task = new CTask(apiUrl,pars);
            YchSDK.AsyncExcute(task);
        }

        /// <summary>
        /// 发货动作
        /// </summary>
        public static void SendOrder(string userId, string userIp, string ati, string url, string tradeIds, string sendTo)
        {
            if (!String.IsNullOrEmpty(userId))
            {
                SendOrder(userId, userIp, ati, YchSDK.TopAppKey, YchSDK.AppName, url, tradeIds,sendTo);
            }
        }

        /// <summary>
        /// 发货动作
        /// </summary>
        public static void SendOrder(string userId, string userIp, string ati, string url, List<string> tradeIds, string sendTo)
        {
            // Joins the non-blank ids with commas and leaves each one untrimmed; ["a", " ", "b "]
            // gives "a,b ". If every id is blank, the empty string is passed on, and both signing
            // and the form body then leave tradeIds out.
            if (!String.IsNullOrEmpty(userId) && tradeIds.Count>0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var tradeId in tradeIds)
                {
                    if (tradeId.Trim().Length > 0)
                    {
                        if (sb.Length > 0) { sb.Append(","); }
                        sb.Append(tradeId);
                    }
                }

                SendOrder(userId, userIp, ati, url, sb.ToString(), sendTo);
            }
        }

        /// <summary>
        /// 发货动作，上传发货订单号
        /// </summary>
        public static void SendOrder(string userId, string userIp, string ati, string topAppKey, string appName,string url, string tradeIds, string sendTo)
        {
            string apiUrl = YchSDK.API_URL + "sendOrder";
            SortedDictionary<string, string> pars = new SortedDictionary<string, string>();
            pars.Add("userId", userId);
            pars.Add("userIp", userIp);
            pars.Add("ati", ati);
            pars.Add("topAppKey", topAppKey);
            pars.Add("appName", appName);
            pars.Add("url", url);
            pars.Add("tradeIds", tradeIds);
            pars.Add("sendTo", sendTo);
            CTask task = new CTask(apiUrl, pars);
            YchSDK.AsyncExcute(task);
        }

        public static void TopApi(string userId, string userIp, string ati, string url)
        {
            // Makes no check of its own; AsyncExcute still drops reports whose userId is empty.
            TopApi(userId, userIp, ati, YchSDK.TopAppKey, YchSDK.AppName, url);
        }

        public static void TopApi(string userId, string userIp, string ati, string topAppKey, string appName, string url)
        {
            string apiUrl = YchSDK.API_URL + "top";
            SortedDictionary<string, string> pars = new SortedDictionary<string, string>();
            pars.Add("userId", userId);
            pars.Add("userIp", userIp);
            pars.Add("ati", ati);
            pars.Add("topAppKey", topAppKey);
            pars.Add("appName", appName);
            pars.Add("url", url);

            CTask task = new CTask(apiUrl, pars);
            YchSDK.AsyncExcute(task);
        }


        /// <summary>
        /// Builds secret + name1value1 + name2value2 + … + secret in the dictionary's key order.
        /// For example, {appKey:"k", time:"5", userId:"u"} gives
        /// secret+"appKeyk"+"time5"+"userIdu"+secret, and that string's MD5 is returned.
        /// </summary>
        private static string SignRequest(SortedDictionary<string, string> pars)
        {

            // 第一步：把字典按Key的字母顺序排序   
            // 第二步：把所有参数名和参数值串在一起

            StringBuilder query = new StringBuilder(YchSDK.AppSecret);
            string name;
            string value;
            foreach (KeyValuePair<string, string> item in pars)
            {
                name = item.Key;
                value = item.Value;
                // Empty names and values are skipped here just as BuildQuery skips them, so the
                // signed fields and the posted fields stay the same.
                if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(value))
                {
                    query.Append(name).Append(value);
                }
            }

            query.Append(YchSDK.AppSecret); 


            // 第三步：使用MD5加密   
            MD5 md5 = MD5.Create();
            // MD5 gives 16 bytes, which the loop below turns into 32 upper-case hex characters.
            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));


            // 第四步：把二进制转化为大写的十六进制   
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                result.Append(bytes[i].ToString("X2"));
            }   
            return result.ToString();
        }

        /// <summary> 
        /// 组装普通文本请求参数。 
        /// </summary> 
        /// <param name="parameters">Key-Value形式请求参数字典</param> 
        /// <returns>URL编码后的请求数据</returns> 
        private static string BuildQuery(IDictionary<string, string> parameters)
        {
            // Joins the non-empty pairs with "&" and URL-encodes only the values; {a:"1", b:"",
            // c:"x y"} gives "a=1&c=x+y".
            StringBuilder postData = new StringBuilder();
            bool hasParam = false;

            IEnumerator<KeyValuePair<string, string>> dem = parameters.GetEnumerator();
            while (dem.MoveNext())
            {
                string name = dem.Current.Key;
                string value = dem.Current.Value;
                // 忽略参数名或参数值为空的参数   
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                {
                    if (hasParam)
                    {
                        postData.Append("&");
                    }
                    postData.Append(name);
                    postData.Append("=");
                    postData.Append(HttpUtility.UrlEncode(value, Encoding.UTF8));
                    hasParam = true;
                }
            }
            return postData.ToString();
        }

        //时间戳
        private static long GetTimeSpan()
        {
            return Utility.ParseTimeStamp(AppCache.SystemTime);
        }

        /// <summary> 
        /// 创建GET/POST方式请求对象 
        /// </summary> 
        /// <param name="url">HTTP请求URL</param> 
        /// <param name="method">HTTP请求方法</param> 
        /// <returns></returns> 
        private static HttpWebRequest GetWebRequest(string url, string method)
        {
            HttpWebRequest req = null;

            // The test matches "https" anywhere in the URL. The callback it sets is process-wide,
            // so it governs every later HTTPS request in the program.
            if (url.Contains("https"))
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                req = (HttpWebRequest)HttpWebRequest.CreateDefault(new Uri(url));

            }
            else
            {
                req = (HttpWebRequest)HttpWebRequest.Create(url);
            }
            req.ServicePoint.Expect100Continue = false;
            req.ServicePoint.ConnectionLimit = 128;      
            // HTTP 1.0 without keep-alive or Expect: 100-continue means each report opens a fresh
            // connection with no extra round trip. The 3-second timeout limits how long a pool
            // thread can be held.
            req.ProtocolVersion = HttpVersion.Version10;
            req.Method = method;
            req.KeepAlive = false;
            req.UserAgent = "YhckSDK";
            req.Timeout = 3 * 1000;

            return req;
        }

        //在发起http请求时.验证证书是否有效
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a certificate only when the SSL policy reports no errors.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 同步POST请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="pars"></param>
        /// <returns></returns>
        public static string SynchPost(string url, SortedDictionary<string, string> pars)
        {
            HttpWebRequest req = GetWebRequest(url, "POST");
            req.ContentType = "application/x-www-form-urlencoded;charset=utf-8";

            try
            {
                // The body includes the sign field that AsyncExcute added last.
                byte[] postData = Encoding.UTF8.GetBytes(YchSDK.BuildQuery(pars));
                Stream reqStream = req.GetRequestStream();
                reqStream.Write(postData, 0, postData.Length);
                reqStream.Close();

                HttpWebResponse rsp = (HttpWebResponse)req.GetResponse();
                // The reply is decoded with the charset the server declares.
                Encoding encoding = Encoding.GetEncoding(rsp.CharacterSet);
                string text = SynchResponseAsString(rsp, encoding);
                return text;
            }
            catch (Exception exp)
            {
                Utility.WriteLine(exp.ToString());
                // Any failure while sending, receiving or decoding ends up here as null, after the
                // exception text is logged.
                return null;
            }
            finally
            {
                if (req != null)
                {
                    // Runs after the body has been read or after a failure, and releases the
                    // request either way.
                    req.Abort();
                    req = null;
                }
            }
        }

        /// <summary>
        /// Takes ownership of the response and closes the reader, the stream and the response in
        /// the finally block, even when the read throws.
        /// </summary>
        public static string SynchResponseAsString(HttpWebResponse rsp, Encoding encoding)
        {
            Stream stream = null;
            StreamReader reader = null;

            try
            {
                // 以字符流的方式读取HTTP响应
                stream = rsp.GetResponseStream();
                reader = new StreamReader(stream, encoding);

                string text = reader.ReadToEnd();
                return text;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
                if (rsp != null)
                {
                    rsp.Close();
                }
            }
        }

        private static void AsyncPost(string url, SortedDictionary<string, string> pars)
        {
            HttpWebRequest req = GetWebRequest(url, "POST");
            req.ContentType = "application/x-www-form-urlencoded;charset=utf-8";

            try
            {
                byte[] postData = Encoding.UTF8.GetBytes(YchSDK.BuildQuery(pars));
                Stream reqStream = req.GetRequestStream();
                reqStream.Write(postData, 0, postData.Length);
                reqStream.Close();

                req.BeginGetResponse(AsyncPostReady, req);
            }
            catch (Exception exp)
            {
                Utility.WriteLine(exp.ToString());
            }
            finally
            {
                if (req != null)
                {
                    req.Abort();
                    req = null;
                }
            }
        }

        private static void AsyncPostReady(IAsyncResult asyncResult)
        {
            WebRequest req = asyncResult.AsyncState as WebRequest;
            WebResponse rsp = req.EndGetResponse(asyncResult);
            using (Stream stream = rsp.GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string data = reader.ReadToEnd();
                Console.WriteLine("请求:" + req.RequestUri.ToString() + " 返回:" + data);
            }
        }
    }

    public class ComputeRiskResponse
    {
        public string Result;
        public string ErrMsg;
        public double Risk;
        public string RiskDescrption;
        public string Json;
    }

   

    /// <summary>
    /// Holds the URL and a reference to the field dictionary; AsyncExcute writes appKey, time and
    /// sign into that same dictionary.
    /// </summary>
    public class CTask
    {
        public string ApiUrl;
        public SortedDictionary<string,string> Parameters;

        /// <summary>
        /// Starts with an empty dictionary, which needs at least userId before it is passed to
        /// AsyncExcute.
        /// </summary>
        public CTask(string apiUrl)
        {
            this.ApiUrl = apiUrl;
            this.Parameters = new SortedDictionary<string, string>();
        }

        public CTask(SortedDictionary<string, string> parameters)
        {
            // ApiUrl stays null, so AsyncExcute throws at StartsWith and logs it, unless userId is
            // empty and it returned earlier.
            this.Parameters = parameters;
        }

        public CTask(string apiUrl, SortedDictionary<string, string> parameters)
        {
            this.ApiUrl = apiUrl;
            this.Parameters = parameters;
        }
    }
}
