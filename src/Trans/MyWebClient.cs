/*
 * Wraps HttpWebRequest to send GET and POST requests and return response bodies as strings or
 * bytes, reporting the outcome through StatusCode instead of throwing. The public GetHtml, GetData
 * and Post methods build their requests through CreateRequest, which copies in the static cookie
 * collection, the proxy, the timeout and any queued request headers. The private GetHtml and
 * GetData then read the response, merge returned cookies back into the shared collection and raise
 * download progress events. The Post overloads encode the body, set content type, length and user
 * agent, then stream the body through PostData with upload progress events before reading the
 * reply.
 */
using System;
using System.Web;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using System.Net.Cache;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace Evmenia.DranoNo.Windows.Trans
{
    /// <summary>
    /// Headers, status and settings belong to each instance, but cc and cookieDir are static and
    /// shared by all instances. Concurrent calls on one instance overwrite each other's StatusCode
    /// and responseHeaders.
    /// </summary>
    public class MyWebClient
    {
        private WebProxy proxy;
        /// <summary>
        /// CreateRequest copies this into each new request, and GetHtml and GetData add every
        /// cookie a server returns. It stays null until a response carries cookies or a caller
        /// assigns it.
        /// </summary>
        public static CookieCollection cc;
        /// <summary>
        /// Headers queued for the next request only; CreateRequest copies them in and then clears
        /// the collection.
        /// </summary>
        private WebHeaderCollection requestHeaders;
        /// <summary>
        /// Replaced by the headers of the latest response read by GetHtml or GetData; before any
        /// request it is an empty collection.
        /// </summary>
        private WebHeaderCollection responseHeaders;
        private static string cookieDir;
        /// <summary>
        /// Encodes string POST bodies, reads uncompressed text responses and decodes the multipart
        /// reply.
        /// </summary>
        private Encoding encoding = Encoding.GetEncoding("utf-8");
        private String respHtml = "";
        /// <summary>
        /// Size in bytes of both the upload chunk in PostData and the read buffer in GetData.
        /// </summary>
        private int bufferSize = 15240;
        /// <summary>
        /// Only the byte[] Post path adds the Accept-Encoding: gzip header when this is true.
        /// </summary>
        private bool gzip = true;
        private HttpStatusCode statusCode = System.Net.HttpStatusCode.OK;
        public event EventHandler<UploadEventArgs> UploadProgressChanged;
        public event EventHandler<DownloadEventArgs> DownloadProgressChanged;

        /// <summary>
        /// Milliseconds; zero or less leaves HttpWebRequest's own default timeout in place.
        /// </summary>
        int timeout = 0;

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public bool Gzip
        {
            get { return gzip; }
            set { gzip = value; }
        }

        /// <summary>
        /// Runs once per process before first use, so cookieDir points at the application base
        /// directory and LoadCookiesFromDisk runs before any instance exists.
        /// </summary>
        static MyWebClient()
        {
            cookieDir = AppDomain.CurrentDomain.BaseDirectory + "/";
            LoadCookiesFromDisk();
        }

        public MyWebClient()
        {
            requestHeaders = new WebHeaderCollection();
            responseHeaders = new WebHeaderCollection();
        }

        public int BufferSize
        {
            get { return bufferSize; }
            set { bufferSize = value; }
        }

        public WebHeaderCollection ResponseHeaders
        {
            get
            {
                return responseHeaders;
            }
        }

        public WebHeaderCollection RequestHeaders
        {
            get
            {
                return requestHeaders;
            }
        }

        public WebProxy Proxy
        {
            get
            {
                return proxy;
            }

            set
            {
                proxy = value;
            }
        }

        public System.Text.Encoding Encoding
        {
            get
            {
                return encoding;
            }

            set
            {
                encoding = value;
            }
        }

        public String RespHtml
        {
            get
            {
                return respHtml;
            }

            set
            {
                respHtml = value;
            }
        }

        public static String CookieDir
        {
            get
            {
                return cookieDir;
            }
            set
            {
                cookieDir = value;
            }
        }

        /// <summary>
        /// Instance-style access to the static cc, so setting it on one instance changes the
        /// cookies used by all.
        /// </summary>
        public CookieCollection CookieContainer
        {
            get
            {
                return cc;
            }
            set
            {
                cc = value;
            }
        }

        /// <summary>
        /// Only this overload stores its result in RespHtml; the Post methods return their text
        /// without updating it.
        /// </summary>
        public string GetHtml(string url)
        {
            HttpWebRequest request = CreateRequest(url, "GET");
            if (Utility.DEBUG)
            {
                // The URL is decoded before logging so query parameters appear readable.
                Utility.WriteLine(string.Format("Request({0}):{1}", System.Threading.Thread.CurrentThread.ManagedThreadId, HttpUtility.UrlDecode(url)));
            }
            // This GET path adds neither a user agent nor an Accept-Encoding header before reading
            // the response.
            respHtml = GetHtml(request);
            return respHtml;
        }

        public byte[] GetData(string url)
        {
            HttpWebRequest request = CreateRequest(url, "GET");
            // Returns the raw body bytes, or null when the status is not OK or the request fails.
            return GetData(request);
        }

        public string Post(string url, string postData)
        {
            // Encoded with the current Encoding setting, UTF-8 by default.
            byte[] data = encoding.GetBytes(postData);
            return Post(url, data);
        }

        public string Post(string url, NameValueCollection paras)
        {
            return Post(url, paras, null);
        }

        /// <summary>
        /// Builds a form body: entries with null values are skipped, keys and values are
        /// URL-encoded and pairs are joined by "&amp;". For example a="1 2", b=null, c="x" gives
        /// "a=1+2&amp;c=x".
        /// </summary>
        public string Post(string url, NameValueCollection paras, string contentType)
        {
            StringBuilder po = new StringBuilder();
            foreach (string key in paras.Keys)
            {
                if (paras[key] != null)
                {
                    // Adding "&" only after something is written avoids a leading separator, even
                    // when the first keys were skipped as null.
                    if (po.Length > 0)
                    {
                        po.Append("&");
                    }
                    po.Append(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(paras[key].ToString()));
                }
            }
            if (Utility.DEBUG)
            {
                Utility.WriteLine(string.Format("Request({0}):{1}", System.Threading.Thread.CurrentThread.ManagedThreadId, HttpUtility.UrlDecode(po.ToString())));
            }
            byte[] data = encoding.GetBytes(po.ToString());
            // A null contentType lets the byte[] overload fall back to
            // application/x-www-form-urlencoded.
            return Post(url, data, contentType);
        }

        public string Post(string url, byte[] postData)
        {
            return Post(url, postData,null);
        }

        /// <summary>
        /// Returns the response text or a message string on failure; only StatusCode tells the two
        /// apart.
        /// </summary>
        public string Post(string url, byte[] postData, string contentType)
        {
            string html = null;
            HttpWebRequest request = CreateRequest(url, "POST");
            try
            {
                if (string.IsNullOrEmpty(contentType))
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                }
                else
                {
                    request.ContentType = contentType;
                }

                // Format is DranoNo/<version>/<SID>, with /<UserId> added once a ticket
                // exists.
                request.UserAgent = @"DranoNo/" + Application.ProductVersion + "/" + HardwareInfo.GetSID();
                if (Utility.Ticket != null)
                {
                    request.UserAgent += "/" + Utility.Ticket.UserId;
                }
                // CreateRequest turns off write stream buffering, so the length must be set before
                // PostData opens the request stream.
                request.ContentLength = postData.Length;
                request.KeepAlive = true;
                if (Gzip)
                {
                    request.Headers.Add("Accept-Encoding", "gzip");
                }
                // The body must be fully written and its stream closed before GetHtml asks for the
                // response.
                PostData(request, postData);
                html = GetHtml(request);
            }
            catch (System.Net.WebException e)
            {
                // GetHtml handles its own WebExceptions, so errors from opening or writing the
                // request stream land here. The status becomes BadRequest whatever the cause, and
                // the exception message becomes the return value.
                StatusCode = System.Net.HttpStatusCode.BadRequest;
                html = e.Message;
            }
            catch(SocketException)
            {
                // A dropped connection yields a JSON-shaped reply with Error "01" and status OK,
                // so callers that parse replies as JSON receive the error through their normal
                // path.
                StatusCode = System.Net.HttpStatusCode.OK;
                html = "{\"Error\":\"01\", \"Message\":\"网络中断，请重试\"}";
            }
            finally
            {
                request = null;
            }
            return html;
        }

        /// <summary>
        /// Sends a prebuilt multipart body with the form's own content type and decodes the reply
        /// with Encoding. Unlike the byte[] overload it requests no gzip, and it catches only
        /// WebException.
        /// </summary>
        public string Post(string url, MultipartForm mulitpartForm)
        {
            string html = null;
            HttpWebRequest request = CreateRequest(url, "POST");
            try
            {
                request.ContentType = mulitpartForm.ContentType;
                request.UserAgent = @"DranoNo/" + Application.ProductVersion + "/" + HardwareInfo.GetSID();
                if (Utility.Ticket != null)
                {
                    request.UserAgent += "/" + Utility.Ticket.UserId;
                }
                request.ContentLength = mulitpartForm.FormData.Length;
                request.KeepAlive = true;
                PostData(request, mulitpartForm.FormData);
                byte[] data = GetData(request);
                // GetData returns null for a non-OK status or any failure, and that null is passed
                // straight through.
                html = data == null ? null : encoding.GetString(data);
            }
            catch (System.Net.WebException e)
            {
                StatusCode = System.Net.HttpStatusCode.BadRequest;
                html = e.Message;
            }
            finally
            {
                request = null;
            }
            return html;
        }

        /// <summary>
        /// Reads the whole body into memory and returns it without decompressing. A non-OK status
        /// returns null. Any WebException records RequestTimeout and any other exception records
        /// InternalServerError, both returning null.
        /// </summary>
        private byte[] GetData(HttpWebRequest request)
        {
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
                StatusCode = response.StatusCode;
                // With redirects off, a 3xx reply arrives without an exception and is returned as
                // null; its cookies and headers are not taken.
                if (StatusCode != System.Net.HttpStatusCode.OK)
                {
                    return null;
                }

                Stream stream = response.GetResponseStream();
                responseHeaders = response.Headers;

                // Each returned cookie is added to the static collection and SaveCookiesToDisk is
                // called, so later requests from any instance send them.
                if (response.Cookies.Count > 0)
                {
                    if (cc == null)
                    {
                        cc = new CookieCollection();
                    }
                    foreach (Cookie c in response.Cookies)
                    {
                        cc.Add(c);
                    }
                    SaveCookiesToDisk();
                }

                DownloadEventArgs e = new DownloadEventArgs();
                // TotalBytes is set only when a Content-Length header is present; otherwise it
                // keeps its default.
                if (responseHeaders[HttpResponseHeader.ContentLength] != null)
                {
                    e.TotalBytes = Convert.ToInt32(responseHeaders[HttpResponseHeader.ContentLength]);
                }
                
                MemoryStream ms = new MemoryStream();
                int bytesRead = 0;
                byte[] buffer = new byte[bufferSize];
                // One event args object serves every chunk. BytesReceived grows cumulatively,
                // while ReceivedData gets a fresh copy of just this chunk, so a handler keeping it
                // is not affected by later reads.
                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, bytesRead);
                    if (DownloadProgressChanged != null)
                    {
                        e.BytesReceived += bytesRead;
                        e.ReceivedData = new byte[bytesRead];
                        Array.Copy(buffer, e.ReceivedData, bytesRead);
                        DownloadProgressChanged(this, e);
                    }
                }

                stream.Close();
                return ms.ToArray();
            }
            catch (System.Net.WebException)
            {
                StatusCode = System.Net.HttpStatusCode.RequestTimeout;
                return null;
            }
            catch (Exception e)
            {
                StatusCode = System.Net.HttpStatusCode.InternalServerError;
                Utility.WriteLine(e.ToString());
                return null;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Returns the response as text, including the body of error responses, because a
        /// WebException's attached response is read like a successful one. Returns null when no
        /// response exists, or the exception message when reading fails.
        /// </summary>
        private string GetHtml(HttpWebRequest request)
        {
            HttpWebResponse response = null;
            string html = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();
                StatusCode = response.StatusCode;
                // When response is set it is still read in the block below, which assigns html
                // again.
                if (StatusCode != System.Net.HttpStatusCode.OK)
                {
                    html = null;
                }
            }
            catch (System.Net.WebException e)
            {
                // GetResponse throws on HTTP error statuses. Keeping e.Response lets the error
                // body be read, while StatusCode is reported as BadRequest regardless of the real
                // code. With no response, such as a name lookup failure, html stays null.
                response = e.Response as HttpWebResponse;
                StatusCode = System.Net.HttpStatusCode.BadRequest;
            }
            catch (Exception e)
            {
                StatusCode = System.Net.HttpStatusCode.InternalServerError;
                Utility.WriteLine(e.ToString());
                html = e.Message;
            }

            if (response != null)
            {
                try
                {
                    Stream stream = response.GetResponseStream();
                    responseHeaders = response.Headers;

                    if (response.Cookies.Count > 0)
                    {
                        if (cc == null)
                        {
                            cc = new CookieCollection();
                        }
                        foreach (Cookie c in response.Cookies)
                        {
                            cc.Add(c);
                        }
                        SaveCookiesToDisk();
                    }

                    DownloadEventArgs e = new DownloadEventArgs();
                    if (responseHeaders[HttpResponseHeader.ContentLength] != null)
                    {
                        e.TotalBytes = Convert.ToInt32(responseHeaders[HttpResponseHeader.ContentLength]);
                    }

                    // The Content-Encoding header picks the decoder. Gzip and deflate bodies are
                    // decompressed and read with StreamReader's default encoding detection. Plain
                    // bodies use the Encoding property.
                    if (response.ContentEncoding.ToLower().Contains("gzip"))
                    {
                        using (System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress))
                        {
                            using (StreamReader reader = new StreamReader(gZipStream))
                            {
                                html = reader.ReadToEnd();
                            }
                        }
                    }
                    else if (response.ContentEncoding.ToLower().Contains("deflate"))
                    {
                        using (System.IO.Compression.DeflateStream gZipStream = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress))
                        {
                            using (StreamReader reader = new StreamReader(gZipStream))
                            {
                                html = reader.ReadToEnd();
                            }
                        }
                    }
                    else
                    {
                        using (StreamReader reader = new StreamReader(stream, encoding))
                        {
                            html = reader.ReadToEnd();
                        }
                    }

                    stream.Close();
                    response.Close();

                    if (Utility.DEBUG)
                    {
                        Utility.WriteLine(string.Format("Response({0}):{1}", System.Threading.Thread.CurrentThread.ManagedThreadId, html));
                    }
                }
                catch (Exception e)
                {
                    StatusCode = System.Net.HttpStatusCode.InternalServerError;
                    Utility.WriteLine(e.ToString());
                    html = e.Message;
                }
            }

            return html;
        }

        /// Write POST data
        private void PostData(System.Net.HttpWebRequest request, byte[] postData)
        {
            // Writes the body in chunks of at most bufferSize bytes, raising UploadProgressChanged
            // after each with the cumulative count. With the default 15240 and a 40000-byte body,
            // the writes are 15240, 15240 and 9520 bytes, reporting 15240, 30480 and 40000. An
            // empty body opens and closes the stream without an event.
            int bytesSent = 0;
            int bytesToBeSent;
            int bytesLeftToBeSent = postData.Length;
            Stream requestStream = request.GetRequestStream();

            UploadEventArgs e = new UploadEventArgs();
            e.TotalBytes = postData.Length;

            while (bytesLeftToBeSent > 0)
            {
                bytesToBeSent = bufferSize;
                if (bytesToBeSent > bytesLeftToBeSent)
                {
                    bytesToBeSent = bytesLeftToBeSent;
                }

                requestStream.Write(postData, bytesSent, bytesToBeSent);
                bytesSent += bytesToBeSent;
                bytesLeftToBeSent = postData.Length - bytesSent;

                if (UploadProgressChanged != null)
                {
                    e.BytesSent = bytesSent;
                    UploadProgressChanged(this, e);
                }
            }

            requestStream.Close();
        }

        /// <summary>
        /// Sends a separate GET that skips CreateRequest, so no cookies, proxy, timeout or queued
        /// headers apply. Returns the response headers, or null after logging any exception.
        /// </summary>
        public WebHeaderCollection RequestHttpHeaders(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(new Uri(url));
                request.Method = "GET";
                using (WebResponse response = request.GetResponse())
                {
                    return response.Headers;
                }
            }
            catch(System.Exception e)
            {
                Utility.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// Gets the size from a HEAD request that follows redirects and times out after 3000 ms.
        /// Returns the reported ContentLength, which is -1 when the server sends none, or -1 after
        /// logging an exception, so the two cases look alike.
        /// </summary>
        public long RequestContentLength(string url)
        {
            try
            {
                HttpRequestCachePolicy noCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Revalidate);
                // DefaultCachePolicy is process-wide, so this affects every later HttpWebRequest,
                // not only this one.
                HttpWebRequest.DefaultCachePolicy = noCachePolicy;
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(new Uri(url));
                request.AllowAutoRedirect = true;
                request.AllowWriteStreamBuffering = true;
                request.Method = "HEAD";
                request.Timeout = 3000;

                using (WebResponse wr = request.GetResponse())
                {
                    return wr.ContentLength;
                }
            }
            catch (System.Exception e)
            {
                Utility.WriteLine(e);
                return -1;
            }
        }

        /// <summary>
        /// Builds the requests for GetHtml, GetData and the Post overloads from shared state. It
        /// consumes requestHeaders, so headers set before a call apply only to the next request
        /// created.
        /// </summary>
        private HttpWebRequest CreateRequest(string url, string method)
        {
            HttpWebRequest request;
            Uri uri = new Uri(url);

            if (uri.Scheme == "https")
            {
                // ServicePointManager's callback is process-wide and stays assigned after this
                // request, applying to later HTTPS connections in the process.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            }

            HttpRequestCachePolicy noCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Revalidate);
            HttpWebRequest.DefaultCachePolicy = noCachePolicy;

            request = (HttpWebRequest)HttpWebRequest.Create(uri);
            // Redirects are not followed, so 3xx replies reach GetHtml and GetData directly.
            request.AllowAutoRedirect = false;
            request.AllowWriteStreamBuffering = false;
            request.Method = method;
            if (Timeout > 0)
            {
                request.Timeout = Timeout;
            }
            
            if (this.proxy != null)
            {
                request.Proxy = this.proxy;
            }
            // A fresh container per request is filled from the static collection. Cookies from
            // this request's response reach cc only through the reading methods.
            request.CookieContainer = new CookieContainer();
            if (cc != null)
            {
                foreach (Cookie c in cc)
                {
                    request.CookieContainer.Add(c);
                }
            }

            foreach (var key in requestHeaders.Keys)
            {
                request.Headers.Add((string)key, requestHeaders[(string)key]);
            }
            requestHeaders.Clear();

            return request;
        }

        /// <summary>
        /// Accepts the server certificate only when SslPolicyErrors reports no problems.
        /// </summary>
        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        private static void SaveCookiesToDisk()
        {
        }

        private static void LoadCookiesFromDisk()
        {
        }

        /// <summary>
        /// Set by every request path. After a failure it holds a substituted code instead of the
        /// server's: BadRequest, RequestTimeout, InternalServerError, or OK for the
        /// dropped-connection reply in Post.
        /// </summary>
        public HttpStatusCode StatusCode
        {
            get
            {
                return statusCode;
            }

            set
            {
                statusCode = value;
            }
        }

        /// <summary>
        /// Downloads to filename with a 10-second timeout, ignoring instance settings and cookies.
        /// Returns true after copying the body. Returns false when Content-Length is zero or
        /// unknown, or after logging an exception. The file is created only when the length is
        /// positive.
        /// </summary>
        public static bool DownloadFile(string url, string filename)
        {
            Utility.WriteLine("DownloadFile:" + url);
            FileStream fs = null;
            try
            {
                WebRequest req = WebRequest.Create(url);
                req.Timeout = 10000;
                WebResponse response = req.GetResponse();
                if (response.ContentLength > 0)
                {
                    Stream stream = req.GetResponse().GetResponseStream();
                    fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                    byte[] buffer = new byte[10 * 1024];
                    int read;
                    while ((read = stream.Read(buffer, 0, 10 * 1024)) > 0)
                    {
                        fs.Write(buffer, 0, read);
                    }
                    stream.Close();
                    return true;
                }
                return false;
            }
            catch (System.Exception err)
            {
                Utility.WriteLine(err.ToString());
                return false;
            }
            finally
            {
                // Closing in finally releases the file even when copying fails, leaving whatever
                // was already written.
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    }
}
