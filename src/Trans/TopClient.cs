/*
 * Wraps the Top.Api DefaultTopClient to send requests with a fixed app key and secret and an
 * optional session. Request first rejects sessions shorter than 10 characters or already recorded
 * as expired, returning a locally parsed invalid-session error with no network call. Otherwise it
 * builds the endpoint URL and executes the request in a loop of up to four attempts. When the
 * portal is apiproxy.aspx, device, user, version and optional extend query parameters are added to
 * the URL. An error code 27 records the session in a static map shared by all instances, so later
 * requests with that session fail fast.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using System.Windows.Forms;
using Top.Api;
using Top.Api.Parser;

namespace Evmenia.DranoNo.Windows.Trans
{
    /// <summary>
    /// 淘宝客户端。
    /// </summary>
    public class TopClient
    {
        private string appkey;
        private string appsecret;
        private string session;
        private string portalUrl;

        /// <value>
        /// Property appkey.
        /// </value>
        public string Appkey
        {
            get { return appkey; }
        }

        /// <value>
        /// Property session.
        /// </value>
        public string Session
        {
            get { return session; }
        }

        public string PortalUrl
        {
            get { return portalUrl; }
            set { portalUrl = value; }
        }

        public TopClient(string appkey, string appsecret)
        {
            this.appkey = appkey.Trim();
            this.appsecret = appsecret.Trim();
            this.PortalUrl = Utility.ApiServerAddress;
        }

        public TopClient(string appkey, string appsecret, string session)
        {
            this.appkey = appkey.Trim();
            this.appsecret = appsecret.Trim();
            // A null session stays null, so Request skips the session filter.
            if (session != null)
            {
                this.session = session.Trim();
            }
            this.PortalUrl = Utility.ApiServerAddress;
        }

        /// <summary>
        /// Maps a session key to the tick count at which it was seen expired; it is static, so it
        /// persists across clients for the life of the process.
        /// </summary>
        private static ThreadSafeMap<long> expiredSessions = new ThreadSafeMap<long>();

        public T Request<T>(BaseTopRequest<T> req, string extend) where T : TopResponse
        {
            //过滤无效的session
            if (!string.IsNullOrEmpty(session) )
            {
                if (session.Length < 10 || expiredSessions.ContainsKey(session))
                {
                    TopJsonParser<T> parse = new TopJsonParser<T>();
                    return parse.Parse("{\"error_response\":{\"code\":27,\"msg\":\"Invalid session\",\"sub_code\":\"invalid-sessionkey\",\"sub_msg\":\"SessionKey非法\"}}");
                }
            }
            string url = PortalUrl;
            if (url.EndsWith("apiproxy.aspx"))
            {
                // Example: a portal ending in apiproxy.aspx becomes
                // ...apiproxy.aspx?DeviceID=...&UserID=...&Version=..., with UserID left empty
                // when no ticket is set.
                url = PortalUrl + "?DeviceID=" + HardwareInfo.GetSID() + "&UserID=" + (Utility.Ticket == null ? string.Empty : Utility.Ticket.UserId) + "&Version=" + Application.ProductVersion;
                if (extend != null)
                {
                    url += "&Extend=" + HttpUtility.UrlEncode(extend);
                }
            }

            DefaultTopClient client = new DefaultTopClient(url, appkey, appsecret, "json");
            client.SetTimeout(10000);
            T response = null;
            int retryCount = 0;
            // Only the first four delays can be reached, since retryCount stays below 4.
            int[] intervals = new int[] {500, 1000, 3000, 5000, 10000 };

            do
            {
                try
                {
                    response = client.Execute<T>(req, session);

                    if (response.IsError)
                    {
                        if (int.Parse(response.ErrCode) == 27)
                        {
                            //session expired
                            expiredSessions.Add(session, System.DateTime.Now.Ticks);
                        }

                        // IsRetryable returns false, so an error response ends the loop at once;
                        // only an exception leads to another attempt, and with no pause.
                        if (IsRetryable(response))
                        {
                            System.Threading.Thread.Sleep(intervals[retryCount]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(req.GetType().Name + " network abort:" + ex);
                }
                retryCount++;
            } while (retryCount < 4);

            // Null if every attempt threw.
            return response;
        }

        public T Request<T>(BaseTopRequest<T> req) where T : TopResponse
        {
            return Request(req, null);
        }

        /// <summary>
        /// 判断response是否可重试
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool IsRetryable(TopResponse response)
        {

            return false;
        }
    }
}
