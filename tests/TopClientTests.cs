using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Request;
using Top.Api.Response;
using Xunit;

namespace Tests
{
    // The program's TOP client against a local listener standing where the backend's apiproxy.aspx is.
    public class TopClientTests
    {
        [Fact]
        public void TradeComesBackParsedAndAnExpiredSessionStopsBeforeTheNetwork()
        {
            // Port 0 lets the system choose a free port; the TcpListener is stopped right away so
            // the HttpListener can bind that port number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            int calls = 0;
            string method = null;
            Thread serve = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // The finally block's listener.Stop makes GetContext throw, and returning here
                    // ends the serving thread.
                    try { ctx = listener.GetContext(); } catch { return; }
                    // Counts every request that reaches the listener; the assertions below compare
                    // it with 2.
                    calls++;
                    string form = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    // Falls back to the whole form body, so the later Contains check passes
                    // whether the method name travels in the query string or in the posted form.
                    method = ctx.Request.QueryString["method"] ?? form;
                    // The reply depends only on the posted session, so both clients can share one
                    // endpoint.
                    string body = form.Contains("session=expired-session")
                        ? "{\"error_response\":{\"code\":27,\"msg\":\"Invalid session\",\"sub_code\":\"invalid-sessionkey\"}}"
                        : "{\"trade_fullinfo_get_response\":{\"trade\":{\"tid\":1001,\"status\":\"WAIT_SELLER_SEND_GOODS\",\"receiver_name\":\"张三\"}}}";
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.ContentType = "application/json;charset=utf-8";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true };
            serve.Start();
            try
            {
                // The constructors read Utility.ApiServerAddress, which follows the backend address once.
                Utility.HttpServerAddress = "http://127.0.0.1:" + port + "/do.aspx";
                string url = "http://127.0.0.1:" + port + "/apiproxy.aspx";
                TopClient client = new TopClient("key", "secret", "valid-session") { PortalUrl = url };
                TradeFullinfoGetResponse ok = client.Request(new TradeFullinfoGetRequest { Tid = 1001, Fields = "tid,status" });
                Assert.False(ok.IsError);
                Assert.Contains("taobao.trade.fullinfo.get", method);
                Assert.Equal("张三", ok.Trade.ReceiverName);

                TopClient expired = new TopClient("key", "secret", "expired-session") { PortalUrl = url };
                Assert.Equal("27", expired.Request(new TradeFullinfoGetRequest { Tid = 1001 }).ErrCode);
                // Two requests so far: one from the valid client and one from the expired client.
                Assert.Equal(2, calls);
                // The session is now known expired: the next call answers 27 without posting.
                Assert.Equal("27", expired.Request(new TradeFullinfoGetRequest { Tid = 1001 }).ErrCode);
                // Still 2, so the repeated expired request got its 27 without reaching the
                // listener.
                Assert.Equal(2, calls);
            }
            finally
            {
                listener.Stop();
                // Cleared so the address does not carry over into other tests.
                Utility.HttpServerAddress = null;
            }
        }
    }
}

namespace Tests
{
    // TqlClient, as 扫描发货 (DlgScanSendGoods) makes it for a Taobao trade not in the local database, against the
    // Taobao stand-in: a TOP error reply is read through the program's own JsonObject.
    [Collection("Platforms")]
    public class TqlClientTests
    {
        readonly TestPlatforms platforms;

        public TqlClientTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        [Fact]
        public void ALapsedSessionsErrorGivesCodeMessageAndSubCode()
        {
            string nick = platforms.Shop("TB", "tqlshop", 0).Nick;
            // The shop's cached status gets the session key "lapsed" before the client is built
            // from the Utility lookups for that nick.
            AppCache.FindTaobaoStatus(nick).SessionKey = "lapsed";
            TqlClient client = new TqlClient(Utility.GetTaobaoAppKey(nick), Utility.GetTaoBaoAppSecret(nick), Utility.GetSessionKey(nick));
            TqlResponse response = client.Request("{select tid,status from trade.fullinfo where tid=1}");
            Assert.True(response.IsError);
            Assert.Equal(27, response.ErrCode);
            Assert.Equal("Invalid session", response.ErrMsg);
            Assert.Equal("invalid-sessionkey", response.SubErrCode);
            Assert.Equal("SessionKey非法", response.SubErrMsg);
        }
    }
}
