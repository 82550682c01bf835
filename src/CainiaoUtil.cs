/*
 * Helpers for moving print templates to the Cainiao cloud print format. One sends LODOP template
 * text to a public conversion endpoint and returns the raw reply. The other calls the
 * template-migrate API through a TOP client and only logs its response.
 */
using System;
using System.Text;
using System.Web;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Request;
using Top.Api.Response;
using System.Windows.Forms;
using Jayrock.Json;
using Top.Api;
using WebSocketSharp;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows
{
    class CainiaoUtil
    {
        /// <summary>
        /// Sends the LODOP text URL-encoded in the query string and returns the response bytes
        /// decoded as UTF-8 without parsing. Any failure, such as a network error, is logged and
        /// gives null.
        /// </summary>
        public static string Convert2Cainiao(string lodopData)
        {
            String url = String.Format("https://cloudprint.cainiao.com/cloudprint/lodop/convert2cainiao.json?lodopData={0}&charSet=GBK",
                HttpUtility.UrlEncode(lodopData));
            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                wc.Credentials = System.Net.CredentialCache.DefaultCredentials;

                byte[] data = wc.DownloadData(url); 
                
                string JSONP = Encoding.UTF8.GetString(data);

                Console.WriteLine(JSONP);
                return JSONP; 

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Always returns null; the API response body is only written to the console, and errors
        /// from the request are not caught here.
        /// </summary>
        public static string Migrate2Cainiao(TopClient client,long tempalteId,string custom_area_name,string custom_area_content)
        {
            CainiaoCloudprintTemplatesMigrateRequest req = new CainiaoCloudprintTemplatesMigrateRequest();
            req.TempalteId = tempalteId;
            req.CustomAreaName = custom_area_name;
            req.CustomAreaContent = custom_area_content;
            CainiaoCloudprintTemplatesMigrateResponse rsp = client.Request(req);
            Console.WriteLine(rsp.Body);
            return null;
        }
    }
}
