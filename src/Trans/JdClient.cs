using System;
using Jd.Api;
using Jd.Api.Request;

namespace Evmenia.DranoNo.Windows.Trans
{
    /// <summary>
    /// 京东客户端：经服务器的京东代理（jdapi.aspx）调用京东开放平台。
    /// </summary>
    public class JdClient
    {
        private const string APPKEY = "YOUR_JD_APP_KEY";
        public static string APPSECRET = Properties.Resources.JD_APPSECRET;

        /// <summary>
        /// The JD proxy beside the backend's TOP proxy (apiproxy.aspx), so it follows the API host the keep-alive names.
        /// </summary>
        public static string PortalProxyUrl1
        {
            get { return Utility.ApiServerAddress.Replace("apiproxy.aspx", "jdapi.aspx"); }
        }

        private string appKey;
        private string appSecret;
        private string session;

        public JdClient() : this(APPKEY, APPSECRET, null)
        {
        }

        public JdClient(string session) : this(APPKEY, APPSECRET, session)
        {
        }

        public JdClient(string appKey, string appSecret, string session)
        {
            this.appKey = appKey.Trim();
            this.appSecret = appSecret.Trim();
            if (session != null)
            {
                this.session = session.Trim();
            }
        }

        /// <summary>
        /// An error answer is returned as it is; a network fault is tried up to 4 times, then null is returned.
        /// </summary>
        public T Request<T>(IJdRequest<T> req) where T : JdResponse
        {
            DefaultJdClient client = new DefaultJdClient(PortalProxyUrl1, appKey, appSecret, "json");
            for (int retryCount = 0; retryCount < 4; retryCount++)
            {
                try
                {
                    T response = client.Execute<T>(req, session);
                    if (response.IsError)
                    {
                        Utility.WriteLine("{0} error:{1},{2},{3},{4}", req.GetType().Name, response.ErrCode, response.ErrMsg, response.SubErrCode, response.SubErrMsg);
                    }
                    return response;
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(req.GetType().Name + " network abort:" + ex.Message);
                }
            }
            return null;
        }
    }
}
