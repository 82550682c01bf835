// Stands in for JDCloudSDK.Evmenia, the JD "HuFu" (虎符) gateway client: PostHufuApi posts the method and its
// JSON parameters as form fields to the gateway named by the appSetting "HuFuServerUrl" and hands back the
// answer text; a failed call comes back as Error.
using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Web;

namespace JDCloudSDK.Evmenia
{
    public class HuFuResult
    {
        public Exception Error { get; set; }

        public string Result { get; set; }
    }

    public static class HuFuTools
    {
        public static HuFuResult PostHufuApi(string method, string paramJson)
        {
            HuFuResult result = new HuFuResult();
            try
            {
                string url = ConfigurationManager.AppSettings["HuFuServerUrl"];
                if (string.IsNullOrEmpty(url))
                {
                    throw new ConfigurationErrorsException("未设置虎符网关地址(HuFuServerUrl)");
                }
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded; charset=UTF-8";
                    result.Result = client.UploadString(url, "method=" + HttpUtility.UrlEncode(method) + "&param_json=" + HttpUtility.UrlEncode(paramJson));
                }
            }
            catch (Exception ex)
            {
                result.Error = ex;
            }
            return result;
        }
    }
}
