/*
 * Runs a wait dialog that passes encrypted orders, one at a time, to a browser page for decryption
 * and writes the decrypted receiver fields back onto the Trade objects. The constructor filters
 * the given trades into a static queue. The button starts a local WebSocket server at a path equal
 * to a new session id and opens the page with that id. The nested TopOrderDecrypt service answers
 * the page's messages, and the UI timer polls the same static state every 500 ms to draw progress
 * and close the dialog with OK once Finished is set. All shared state sits in static fields behind
 * one lock so the service's handlers and the UI thread can both reach it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Properties;
using Top.Api;
using Top.Api.Domain;
using Top.Api.Response;
using WebSocketSharp;
using WebSocketSharp.Server;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgTopOrderDecrypt : Form
    {
        /// <summary>
        /// One lock guards every static field below, because the WebSocket service handlers and the
        /// UI timer both read and write them.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Overwritten by the constructor and sent as "scene" in every decrypt request.
        /// </summary>
        private static string scene = "1005";
        /// <summary>
        /// Static because the nested service instances are created by the WebSocket server and hold
        /// no reference to the dialog.
        /// </summary>
        private static ThreadSafeQueue<Trade> tradeQueue = new ThreadSafeQueue<Trade>();
        /// <summary>
        /// Total queued when SetTrades ran; it is the fixed denominator of the "done/total" display
        /// and is not reduced as trades are dequeued.
        /// </summary>
        private static int tradeCount = 0;
        /// <summary>
        /// The trade most recently sent to the page. Response validation writes into it, and a
        /// repeated "ready" re-sends it.
        /// </summary>
        private static Trade lastTrade = null;
        /// <summary>
        /// Incremented once per validated response; it is the numerator of the progress display.
        /// </summary>
        private static int finishCount = 0;
        /// <summary>
        /// Set when the queue runs dry or the page sends "close"; the timer then ends the dialog.
        /// </summary>
        private static bool finished = false;
        /// <summary>
        /// Generated on each server start. It is the service path, the page's query string value
        /// and a field of every request.
        /// </summary>
        private static string sessionId = null;
        /// <summary>
        /// Last error from the service; the timer shows it in red whenever it is non-null.
        /// </summary>
        private static string errorMsg = null;
        /// <summary>
        /// Raised by OnClose and consumed by the next timer tick.
        /// </summary>
        private static bool isSwitchToThisWindow = false;
        /// <summary>
        /// Keyed by seller nick; holds the secToken the page last sent, so later trades of the same
        /// seller can get a one-time token before they are sent.
        /// </summary>
        private static ThreadSafeMap<string> secTokenMap = new ThreadSafeMap<string>();

        /// <summary>
        /// Created on the first button click only, and stopped when the form closes.
        /// </summary>
        private WebSocketServer webSocketServer;

        public static string Scene
        {
            get { lock (locker) { return DlgTopOrderDecrypt.scene; } }
            set { lock (locker) { DlgTopOrderDecrypt.scene = value; } }
        }

        /// <summary>
        /// Rebuilds the queue, keeping only trades whose seller nick has no colon, that have an
        /// Oaid, and whose mobile or phone contains "**". For example, an Oaid trade with mobile
        /// "138****0000" is queued, while one with a full number is skipped. It also resets the
        /// last trade and the finished count.
        /// </summary>
        private void SetTrades(List<Trade> trades)
        {
            lock (locker)
            {
                tradeQueue.Clear();
                foreach (Trade trade in trades)
                {
                    if (trade.SellerNick.Contains(":"))
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(trade.Oaid))
                    {
                        continue;
                    }
                    // Only masked numbers mark a trade as encrypted; a trade whose mobile and
                    // phone are both null or unmasked is left out.
                    if ((trade.ReceiverMobile != null && trade.ReceiverMobile.Contains("**")) ||
                        (trade.ReceiverPhone != null && trade.ReceiverPhone.Contains("**")))
                    {
                        tradeQueue.Enqueue(trade);
                    }
                }

                // Taken after filtering, so it equals the count shown in the title.
                DlgTopOrderDecrypt.tradeCount = tradeQueue.Count;
                LastTrade = null;
                finishCount = 0;
            }
        }

        public static int TradeQueueSize
        {
            get
            {
                lock (locker)
                {
                    return tradeQueue.Count;
                }
            }
        }

        /// <summary>
        /// Reading this property removes the head of the queue. It returns null instead of throwing
        /// when the queue is empty, and SendNextTrade treats that null as the end.
        /// </summary>
        public static Trade DequeueTrade
        {
            get
            {
                lock (locker)
                {
                    if (tradeQueue.Count > 0)
                    {
                        return tradeQueue.Dequeue();
                    }
                    return null;
                }
            }
        }

        public static Trade LastTrade
        {
            get { lock (locker) { return DlgTopOrderDecrypt.lastTrade; } }
            set { lock (locker) { DlgTopOrderDecrypt.lastTrade = value; } }
        }

        public static void AddFinishCount()
        {
            lock (locker)
            {
                finishCount++;
            }
        }

        public static bool Finished
        {
            get { lock (locker) { return DlgTopOrderDecrypt.finished; } }
            set { lock (locker) { DlgTopOrderDecrypt.finished = value; } }
        }


        public static string SessionId
        {
            get { lock (locker) { return DlgTopOrderDecrypt.sessionId; } }
            set { lock (locker) { DlgTopOrderDecrypt.sessionId = value; } }
        }

        public static string ErrorMsg
        {
            get { lock (locker) { return DlgTopOrderDecrypt.errorMsg; } }
            set { lock (locker) { DlgTopOrderDecrypt.errorMsg = value; } }
        }

        public static bool IsSwitchToThisWindow
        {
            get { lock (locker) { return DlgTopOrderDecrypt.isSwitchToThisWindow; } }
            set { lock (locker) { DlgTopOrderDecrypt.isSwitchToThisWindow = value; } }
        }

        /// <summary>
        /// SetTrades must run before the title is formatted, because the {0} placeholder gets the
        /// filtered queue size, not trades.Count. Finished is reset because static state outlives
        /// any earlier dialog. The alert panel shows first; the progress panel appears only after
        /// the button.
        /// </summary>
        public DlgTopOrderDecrypt(List<Trade> trades, string scene)
        {
            InitializeComponent();
            DlgTopOrderDecrypt.Scene = scene;
            SetTrades(trades);
            Finished = false;
            pnlAlert.Visible = true;
            labTitle.Text = String.Format(labTitle.Text, TradeQueueSize);
            pnlDecrypting.Visible = false;
        }

        private void btnDecrypt_Click(object sender, EventArgs e)
        {
            if (this.webSocketServer == null)
            {
                webSocketServer = new WebSocketServer("ws://127.0.0.1:8593");
                // Must be set before AddService and before the page address is built, since both
                // embed it; the "N" format gives 32 hex digits with no hyphens.
                SessionId = System.Guid.NewGuid().ToString("N");
                webSocketServer.AddService<TopOrderDecrypt>("/" + SessionId);

                // The page address is the configured server address with "do.aspx" replaced, plus
                // the session id, so it ends in TopOrderDecrypt.aspx?sessionId=<id>.
                String pageAddress = Utility.HttpServerAddress.Replace("do.aspx", "TopOrderDecrypt.aspx") + "?sessionId=" + SessionId;
                txtPage.Text = pageAddress;
                webSocketServer.OnError += webSocketServer_OnError;
                // The server is started before the browser opens, so the page finds a listener
                // when it connects.
                webSocketServer.Start();
                Utility.OpenWebUrl(pageAddress);
            }
            btnDecrypt.Enabled = false;
            pnlAlert.Visible = false;
            pnlDecrypting.Visible = true;
            // Enabling the timer starts progress polling, which is also the only path by which the
            // dialog closes itself.
            timer1.Enabled = true;
        }

        /// <summary>
        /// Server errors are only logged; they do not set ErrorMsg, so the dialog does not show
        /// them.
        /// </summary>
        private void webSocketServer_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            Utility.WriteLine("webSocketServer_OnError:" + e.Message);
        }

        /// <summary>
        /// Stopping the server releases the fixed local port for the next dialog. A failure is only
        /// written to the console, and the timer is turned off so no later tick acts on the closed
        /// form.
        /// </summary>
        private void DlgTopOrderDecrypt_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.webSocketServer != null)
            {
                try
                {
                    webSocketServer.Stop();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("关闭 webSocketServer 服务失败: " + ex.Message);
                }
            }

            timer1.Enabled = false;
        }

         /// <summary>
         /// Setting DialogResult ends the dialog when it is shown modally.
         /// </summary>
         private void timer1_Tick(object sender, EventArgs e)
        {
            if (Finished)
            {
                DialogResult = DialogResult.OK;
                return;
            }

            // Returns early, so progress is not redrawn on this tick; clearing the flag brings the
            // window forward only once per page close.
            if (IsSwitchToThisWindow)
            {
                Utility.SwitchToThisWindow(Process.GetCurrentProcess()); // 解决IE前台显示窗口后，本窗口无法显示到前台的问题
                IsSwitchToThisWindow = false;
                return;
            }

            // Maximum is reset on every tick, and the guard keeps Value within it, because
            // ProgressBar throws when Value exceeds Maximum. For example, 3 of 5 done shows "3/5"
            // with the bar at 3.
            labProgress.Text = String.Format("{0}/{1}", finishCount, tradeCount);
            progressBar1.Maximum = tradeCount;
            if (finishCount <= tradeCount)
            {
                progressBar1.Value = finishCount;
            }
            // Once an error is set, the hint text is replaced by it in red.
            if (ErrorMsg != null)
            {
                labProgressMsg.Text = ErrorMsg;
                labProgressMsg.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Clipboard.SetText throws ExternalException when the clipboard cannot be opened. The
        /// fallback reveals the read-only address box and selects its text for manual copying.
        /// </summary>
        private void btnCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Clipboard.SetText(txtPage.Text);
                MessageBox.Show("已复制，请粘贴到浏览器地址栏来打开");
            }
            catch (ExternalException)
            {
                MessageBox.Show("复制失败，粘贴板操作被拦截，请手动复制下面的网址");
                txtPage.Visible = true;
                txtPage.Focus();
                txtPage.SelectAll();
            }
        }

        /// <summary>
        /// WebSocket service created by the server for each connection. Per-connection state is
        /// only the message counter; trade progress lives in the outer class's static fields.
        /// </summary>
        public class TopOrderDecrypt : WebSocketService
        {
            /// <summary>
            /// Sent as "publicKey" in every request; the private key below is used to decrypt the
            /// name, mobile and address the page returns.
            /// </summary>
            public const string rsaPublicKey = "RSA_PUBLIC_KEY_PLACEHOLDER";

            public const string rsaPrivateKey = "RSA_PRIVATE_KEY_PLACEHOLDER";

            /// <summary>
            /// Records every one-time token handed out so a repeated token can be detected. It is
            /// static, so it is shared by all connections.
            /// </summary>
            private static ThreadSafeMap<string> topOnceTokenMap = new ThreadSafeMap<string>();

            /// <summary>
            /// Used only in the log line for each message.
            /// </summary>
            private int count = 0; // 第几次通信

            /// <summary>
            /// Dispatches on the message text: "close", "ready", an echoed request or a decrypt
            /// response. Any other message is ignored.
            /// </summary>
            protected override void OnMessage(object sender, MessageEventArgs e)
            {
                Utility.WriteLine((count++) + ":" + (e.Data == null ? 0 : e.Data.Length));
                if ("close".Equals(e.Data))
                {
                    //关闭
                    DlgTopOrderDecrypt.Finished = true;
                    return;
                }
                // A non-null LastTrade is re-sent rather than skipped. When the queue is already
                // empty, LastTrade is null and SendNextTrade sets Finished.
                if ("ready".Equals(e.Data))
                {
                    // 网页已经启动好了，发送第一条数据
                    if (LastTrade != null)
                    {
                        SendTrade(LastTrade);
                    }
                    else
                    {
                        SendNextTrade();
                    }
                    return;
                }
                // An echoed request carries secToken and taobaoUserId. ReSendTradeTask gets a
                // one-time token for them, caches the secToken and sends the same request back
                // with topToken added.
                if (e.Data.StartsWith("{\"top_oaid_client_decrypt_request\""))
                {
                    ReSendTradeTask(e.Data);
                    return;
                }
                // Only a validated response advances the count and the queue. On failure, ErrorMsg
                // is set and nothing more is sent until the page sends another message.
                if (e.Data.StartsWith("{\"top_oaid_client_decrypt_response\""))
                {
                    if (ValidateDecryptData(e.Data))
                    {
                        DlgTopOrderDecrypt.AddFinishCount();
                        SendNextTrade();
                    }
                    return;
                }
            }

            /// <summary>
            /// Returns true whenever success is true and a receiver is present, even if order_id
            /// does not match LastTrade; fields are applied only on a match. Returns false with the
            /// response's error text, or with the raw data when parsing, a cast or a missing key
            /// throws.
            /// </summary>
            private bool ValidateDecryptData(string data)
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // 返回对象：top_oaid_client_decrypt_response {success:true,receiver{},error}
                try
                {
                    var jsonObject = serializer.Deserialize<Dictionary<string, object>>(data);
                    var responseObj = jsonObject["top_oaid_client_decrypt_response"] as Dictionary<string, object>;
                    if ((bool)responseObj["success"] && responseObj.ContainsKey("receiver"))
                    {
                        var receiver = responseObj["receiver"] as Dictionary<string, object>;
                        String tid = (String)receiver["order_id"];
                        if (LastTrade != null)
                        {
                            // The tid comparison keeps a response from being written into a
                            // different trade than the one last sent.
                            if (LastTrade.Tid.ToString().Equals(tid)) //订单编号相同
                            {
                                RSACryptoServiceProvider rsaCryptoServiceProvider =
                                    Utility.CreateRsaProviderFromPrivateKey(rsaPrivateKey);

                                // 对数据进行解密处理，如果称合法地址则进行更新
                                string receiverName = (string)receiver["name"];
                                // Each encrypted field is decrypted when possible and kept raw
                                // when decryption returns null. A length cap (64 for name, 32 for
                                // mobile, 160 for address) then decides whether it is written; a
                                // value at or over the cap leaves the trade's old value.
                                if (!string.IsNullOrEmpty(receiverName))
                                {
                                    string receiverNameTemp = RsaDecrypt(rsaCryptoServiceProvider, receiverName);
                                    if (receiverNameTemp != null)
                                    {
                                        receiverName = receiverNameTemp;
                                    }
                                }

                                if (receiverName != null && receiverName.Length < 64) {
                                    LastTrade.ReceiverName = receiverName;
                                }

                                // The phone is taken as received, with no decryption and no length
                                // cap.
                                LastTrade.ReceiverPhone = (string)receiver["phone"];
                                string receiverMobile = (string)receiver["mobile"];
                                if (!string.IsNullOrEmpty(receiverMobile))
                                {
                                    string receiverMobileTemp = RsaDecrypt(rsaCryptoServiceProvider, receiverMobile);
                                    if (receiverMobileTemp != null)
                                    {
                                        receiverMobile = receiverMobileTemp;
                                    }
                                }
                                if (receiverMobile != null && receiverMobile.Length < 32) {
                                    LastTrade.ReceiverMobile = receiverMobile;
                                }

                                // Country is optional. State, city, district and town are read as
                                // required keys, so a missing one throws into the catch, which
                                // returns false after the earlier fields are already written.
                                if (receiver.ContainsKey("country")) {
                                    LastTrade.ReceiverCountry = (string)receiver["country"];
                                }
                                LastTrade.ReceiverState = (string)receiver["state"];
                                LastTrade.ReceiverCity = (string)receiver["city"];
                                LastTrade.ReceiverDistrict = (string)receiver["district"];
                                LastTrade.ReceiverTown = (string)receiver["town"];

                                string receiverAddress = (string)receiver["address_detail"];
                                // 优先使用明文
                                string receiverAddressPlaintext = null;
                                // Plaintext, when present and non-empty, wins; the encrypted
                                // detail is decrypted only when there is none.
                                if (receiver.ContainsKey("address_detail_plaintext"))
                                {
                                    receiverAddressPlaintext = (string)receiver["address_detail_plaintext"];
                                }

                                if (!string.IsNullOrEmpty(receiverAddressPlaintext))
                                {
                                    receiverAddress = receiverAddressPlaintext;
                                }
                                else if (!string.IsNullOrEmpty(receiverAddress))
                                {
                                    string receiverAddressTemp = RsaDecrypt(rsaCryptoServiceProvider, receiverAddress);
                                    if (receiverAddressTemp != null) {
                                        receiverAddress = receiverAddressTemp;
                                    }
                                }
                                if (receiverAddress != null && receiverAddress.Length < 160) {
                                    LastTrade.ReceiverAddress = receiverAddress;
                                }
                                rsaCryptoServiceProvider = null;
                            }
                        }
                        return true;
                    }
                    // Reached when success is false or the receiver is absent.
                    DlgTopOrderDecrypt.ErrorMsg = (String)responseObj["error"];
                    return false;
                }
                catch (Exception)
                {
                    DlgTopOrderDecrypt.ErrorMsg = "返回数据异常:" + data;
                }
                return false;
            }

            /// <summary>
            /// Converts from Base64, decrypts with RSA using PKCS#1 v1.5 padding (fOAEP false), and
            /// reads the result as UTF-8. Any failure is logged and gives null, so callers keep the
            /// original value.
            /// </summary>
            private static String RsaDecrypt(RSACryptoServiceProvider rsaCryptoServiceProvider, String val)
            {
                try
                {
                    byte[] data = System.Convert.FromBase64String(val);
                    //解密后的明文
                    byte[] temp = rsaCryptoServiceProvider.Decrypt(data, false);
                    String rs = System.Text.Encoding.UTF8.GetString(temp);
                    return rs;
                }
                catch (Exception e)
                {
                    Utility.WriteLine(e.ToString());
                    return null;
                }
            }

            /// <summary>
            /// Remembers the dequeued trade as the one in flight. An empty queue sets Finished,
            /// which the timer turns into closing the dialog.
            /// </summary>
            private void SendNextTrade()
            {
                DlgTopOrderDecrypt.lastTrade = DlgTopOrderDecrypt.DequeueTrade;
                if (DlgTopOrderDecrypt.lastTrade != null)
                {
                    SendTrade(DlgTopOrderDecrypt.lastTrade);
                }
                else
                {
                    DlgTopOrderDecrypt.Finished = true;
                }
            }

            /// <summary>
            /// With a cached secToken for the seller, a one-time token is requested first.
            /// "401RESULT_TOKEN_NULL" drops the cached entry and clears the error, so the trade is
            /// sent without tokens, as for an uncached seller. Any other error blocks the send and
            /// is shown.
            /// </summary>
            private bool SendTrade(Trade trade)
            {
                string topToken = null;
                string errorMsg = null;
                if (DlgTopOrderDecrypt.secTokenMap.ContainsKey(trade.SellerNick)) {
                    topToken = RequestTopOnceToken(trade.SellerNick, DlgTopOrderDecrypt.secTokenMap.Get(trade.SellerNick), out errorMsg);
                    if ("401RESULT_TOKEN_NULL".Equals(errorMsg))
                    {
                        DlgTopOrderDecrypt.secTokenMap.Remove(trade.SellerNick);
                        errorMsg = null;
                    }
                }
                if (errorMsg == null) {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    Dictionary<string, object> tradeTask = new Dictionary<string, object>
                    {
                        {"sessionId", DlgTopOrderDecrypt.SessionId},
                        {"tid", trade.Tid.ToString()},
                        {"oaid", trade.Oaid},
                        {"publicKey", rsaPublicKey},
                    };
                    if (topToken != null)
                    {
                        // secToken and topToken are added together, and only when a one-time token
                        // was obtained.
                        tradeTask.Add("secToken", DlgTopOrderDecrypt.secTokenMap.Get(trade.SellerNick));
                        tradeTask.Add("topToken", topToken);
                    }

                    tradeTask.Add("userIp", AppCache.IpAddress);
                    tradeTask.Add("ati", HardwareInfo.GetSID());
                    tradeTask.Add("userId", trade.SellerNick);
                    tradeTask.Add("taobaoUserId", trade.SellerNick);
                    tradeTask.Add("scene", DlgTopOrderDecrypt.Scene);
                    tradeTask.Add("finished", DlgTopOrderDecrypt.finishCount);
                    // Counts the trade being sent plus those still queued: with 5 queued, the
                    // first send leaves 4 in the queue and reports remain 5, finished 0.
                    tradeTask.Add("remain", DlgTopOrderDecrypt.TradeQueueSize+1);
                    Dictionary<string, object> topOaidRequest = new Dictionary<string, object>
                    {
                        {"top_oaid_client_decrypt_request", tradeTask},
                    };          
                    string sendData = serializer.Serialize(topOaidRequest);
                    Send(sendData);
                    return true;
                }
                DlgTopOrderDecrypt.ErrorMsg = errorMsg;
                return false;
            }

            /// <summary>
            /// The token is requested before the secToken is cached, so a secToken that fails is
            /// not stored. The whole parsed object is serialized again, so every other field the
            /// page sent is kept.
            /// </summary>
            private bool ReSendTradeTask(string data)
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                try
                {
                    Dictionary<string, object> jsonObject = serializer.Deserialize<Dictionary<string, object>>(data);
                    var request = jsonObject["top_oaid_client_decrypt_request"] as Dictionary<string, object>;
                    string secToken = (string)request["secToken"];
                    string taobaoUserId = (string)request["taobaoUserId"];
                    string errorMsg;
                    string topToken = RequestTopOnceToken(taobaoUserId, secToken, out errorMsg);
                    if (errorMsg != null)
                    {
                        DlgTopOrderDecrypt.ErrorMsg = errorMsg;
                        return false;
                    }
                    DlgTopOrderDecrypt.secTokenMap.Add(taobaoUserId, secToken); //刷新secText缓存
                    request["topToken"] = topToken;
                    string sendData = serializer.Serialize(jsonObject);
                    Send(sendData);
                    return true;
                }
                catch (Exception)
                {
                    DlgTopOrderDecrypt.ErrorMsg = "返回数据异常:" + data;
                }
                return false;
            }

            /// <summary>
            /// Loops until the platform gives a token not seen before, sleeping one second per
            /// repeat and blocking the calling thread meanwhile. A null token returns null, with
            /// errorMsg set by TopUtil.
            /// </summary>
            private static string RequestTopOnceToken(string sellerNick, string secToken, out string errorMsg)
            {
                while (true)
                {
                    string topToken = TopUtil.RequestTopOnceToken(sellerNick, secToken, out errorMsg);
                    if (topToken == null)
                    {
                        return null;
                    }
                    if (topOnceTokenMap.ContainsKey(topToken)) {
                        Utility.WriteLine("出现重复的topToken，表示调用太频繁了，过1s重试");
                        Thread.Sleep(1000);
                        continue;
                    }
                    topOnceTokenMap.Add(topToken, null);
                    return topToken;
                }
            }

            protected override void OnClose(object sender, CloseEventArgs e)
            {
                // IE 前台放打开了网页，会导致本程序显示窗口outBar被挡住，所以只能通过这里来弹出
                base.OnClose(sender, e);
                // Only a close before Finished raises the flag; after a normal finish, the timer
                // closes the dialog instead.
                if (!DlgTopOrderDecrypt.Finished)
                {
                    DlgTopOrderDecrypt.IsSwitchToThisWindow = true;
                }
            }
        }
    }
}
