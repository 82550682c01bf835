// KuaiShouApi.aspx: the backend's relay of the Kuaishou calls Kuaishou takes only from the app's own servers (the
// compliance logs open.security.log.* of KuaiShouUtil's KSLogTask): the client's signed form goes on unchanged to
// Kuaishou (setting KuaiShouApiProxyUrl) at the method's path, and Kuaishou's answer is the reply.
using System.Net;
using System.Text;
using System.Web;

namespace Server
{
    public partial class Api
    {
        public static string KuaiShouApi(string form)
        {
            using (WebClient web = new WebClient { Encoding = Encoding.UTF8 })
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return web.UploadString(Setting("KuaiShouApiProxyUrl", null) + "/" + HttpUtility.ParseQueryString(form)["method"].Replace('.', '/'), form);
            }
        }
    }
}
