// The page DlgDyOrderDecrypt opens in the browser to have masked Douyin receivers decrypted (DYOrderDecrypt.aspx):
// DYOrderDecrypt.html, given the Douyin address it decrypts at (setting DouYinApiProxyUrl).
using System.IO;
using Newtonsoft.Json;

namespace Server
{
    public partial class Api
    {
        public static string DecryptPage()
        {
            using (StreamReader page = new StreamReader(typeof(Api).Assembly.GetManifestResourceStream("DYOrderDecrypt.html")))
            {
                return page.ReadToEnd().Replace("__DOUYIN__", JsonConvert.ToString(Setting("DouYinApiProxyUrl", string.Empty)));
            }
        }
    }
}
