// Stands in for HttpProc.WebClient, a small HTTP helper library: DoPost sends the fields as a url-encoded
// form in the client's Encoding to the URL it is given and returns the answer as text.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;

namespace HttpProc
{
    public class WebClient
    {
        public Encoding Encoding { get; set; } = Encoding.Default;

        public string DoPost(string url, NameValueCollection fields)
        {
            StringBuilder body = new StringBuilder();
            foreach (string key in fields)
            {
                body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(key, Encoding)).Append('=').Append(HttpUtility.UrlEncode(fields[key], Encoding));
            }
            using (System.Net.WebClient client = new System.Net.WebClient())
            {
                client.Encoding = Encoding;
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadString(url, body.ToString());
            }
        }
    }
}
