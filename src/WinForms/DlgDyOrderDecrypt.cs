using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Top.Api.Domain;
using Top.Api;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using WebSocketSharp.Server;
using WebSocketSharp;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class DlgDyOrderDecrypt : Form
    {
        /// <summary>
        /// The one lock for every static field below; the state is static because the nested
        /// service instances hold no reference to the dialog.
        /// </summary>
        private static Object locker = new Object();
        /// <summary>
        /// The filtered trades, shared by the form and the service, which update these same objects
        /// in place; because it is static, constructing another dialog clears and refills it.
        /// </summary>
        private static List<Trade> tradeList = new List<Trade>();
        /// <summary>
        /// Snapshot of the list size taken in SetTrades; the timer uses it as the progress bar
        /// maximum and the denominator of the "n/m" text.
        /// </summary>
        private static int tradeCount = 0;
        /// <summary>
        /// Becomes true when the page sends "close"; the timer then sets DialogResult to OK, which
        /// closes the modal dialog.
        /// </summary>
        private static Boolean finished = false;
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no hyphens); it is used as the WebSocket service
        /// path, as the page's query parameter and in the request body sent to the page.
        /// </summary>
        private static String sessionId = null;
        /// <summary>
        /// Stays null until ValidateDecryptData fails; the timer then shows it in red in place of
        /// the instructions.
        /// </summary>
        private static string errorMsg = null;
        /// <summary>
        /// Raised by OnClose when the page disconnects before finishing; the timer brings the
        /// process window forward on its next tick and clears the flag.
        /// </summary>
        private static Boolean isSwitchToThisWindow = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnDecrypt;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox txtPage;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labProgressMsg;
        private System.Windows.Forms.Label labProgress;
        private System.Windows.Forms.GroupBox pnlDecrypting;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnlAlert;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel btnCopy;

        public static int TradeListSize
        {
            get
            {
                Int32 var;
                lock (locker)
                {
                    var = tradeList.Count;
                }
                return var;
            }
        }


        public static Boolean Finished
        {
            set
            {
                lock (locker)
                {
                    finished = value;
                }

            }

            get
            {
                Boolean var;
                lock (locker)
                {
                    var = finished;
                }
                return var;
            }
        }

        public static String SessionId
        {
            set
            {
                lock (locker)
                {
                    sessionId = value;
                }

            }

            get
            {
                String var;
                lock (locker)
                {
                    var = sessionId;
                }
                return var;
            }


        }

        public static String ErrorMsg
        {
            set
            {
                lock (locker)
                {
                    errorMsg = value;
                }

            }

            get
            {
                string var;
                lock (locker)
                {
                    var = errorMsg;
                }
                return var;
            }


        }
        public static Boolean IsSwitchToThisWindow
        {
            set
            {
                lock (locker)
                {
                    isSwitchToThisWindow = value;
                }
            }

            get
            {
                Boolean var;
                lock (locker)
                {
                    var = isSwitchToThisWindow;
                }
                return var;
            }
        }

        /// <summary>
        /// Finished is reset here because the static flag still holds the value left by a previous
        /// dialog. The "{0}" in the title is filled with the count, so 3 trades give "发现3个抖店加密订单".
        /// </summary>
        public DlgDyOrderDecrypt(List<Trade> trades)
        {
            InitializeComponent();
            this.SetTrades(trades);
            Finished = false;
            pnlAlert.Visible = true;
            labTitle.Text = string.Format(labTitle.Text, TradeListSize);
            pnlDecrypting.Visible = false;
        }
        /// <summary>
        /// A trade is kept only if its seller nick starts with "DY:", its Sid is non-empty and its
        /// mobile or phone contains "**". For example, "138****1234" qualifies, while a fully
        /// visible number is skipped.
        /// </summary>
        private void SetTrades(List<Trade> trades)
        {
            lock (locker)
            {
                tradeList.Clear();
                foreach (Trade trade in trades)
                {
                    if (trade.SellerNick.StartsWith("DY:") && !string.IsNullOrEmpty(trade.Sid))
                    {
                        if ((trade.ReceiverMobile != null && trade.ReceiverMobile.Contains("**")
                                || (trade.ReceiverPhone != null && trade.ReceiverPhone.Contains("**"))))
                        {
                            tradeList.Add(trade);
                        }
                    }
                }
                tradeCount = tradeList.Count;
            }
            
        }



        /// <summary>
        /// Created lazily on the first click and stopped in FormClosed, which frees port 8593 for
        /// the next dialog.
        /// </summary>
        private WebSocketServer webSocketServer;


        /// <summary>
        /// The server, session and browser page are set up only on the first click; every click
        /// switches to the progress panel and starts the polling timer.
        /// </summary>
        private void btnDecrypt_Click(object sender, EventArgs e)
        {
            if (this.webSocketServer == null)
            {
                this.webSocketServer = new WebSocketServer("ws://127.0.0.1:8593");
                SessionId = Guid.NewGuid().ToString("N");
                // Registering the service under "/"+SessionId means only a client that uses this
                // session's path reaches DyOrderDecrypt.
                webSocketServer.AddService<DyOrderDecrypt>("/" + SessionId);
                // The page URL comes from the configured server address with "do.aspx" replaced
                // and the session id appended; it is also put in the hidden txtPage so the copy
                // link has something to copy.
                string url = Utility.HttpServerAddress.Replace("do.aspx", "DYOrderDecrypt.aspx")
                    +"?sessionId="+SessionId;
                this.txtPage.Text = url;
                this.webSocketServer.OnError += webSocketServer_OnError;
                this.webSocketServer.Start();
                Utility.OpenWebUrl(url);
            }
            btnDecrypt.Enabled = false;
            this.pnlAlert.Visible = false;
            this.pnlDecrypting.Visible = true;
            this.timer1.Enabled = true;
        }

        /// <summary>
        /// Server errors are only logged; the dialog shows nothing for them.
        /// </summary>
        void webSocketServer_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            
            Utility.WriteLine("webSocketServer_OnError:" + e.Message);
        }

        private static ThreadSafeMap<string> mcTokenMap = new ThreadSafeMap<string>();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnDecrypt = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.txtPage = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labProgressMsg = new System.Windows.Forms.Label();
            this.labProgress = new System.Windows.Forms.Label();
            this.pnlDecrypting = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnCopy = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labTitle = new System.Windows.Forms.Label();
            this.pnlAlert = new System.Windows.Forms.Panel();
            this.pnlDecrypting.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlAlert.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDecrypt
            // 
            this.btnDecrypt.Location = new System.Drawing.Point(78, 144);
            this.btnDecrypt.Name = "btnDecrypt";
            this.btnDecrypt.Size = new System.Drawing.Size(372, 54);
            this.btnDecrypt.TabIndex = 0;
            this.btnDecrypt.Text = "已知晓，继续打开网页端解密";
            this.btnDecrypt.UseVisualStyleBackColor = true;
            this.btnDecrypt.Click += new System.EventHandler(this.btnDecrypt_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // txtPage
            // 
            this.txtPage.BackColor = System.Drawing.SystemColors.Window;
            this.txtPage.Location = new System.Drawing.Point(13, 194);
            this.txtPage.Name = "txtPage";
            this.txtPage.ReadOnly = true;
            this.txtPage.Size = new System.Drawing.Size(647, 35);
            this.txtPage.TabIndex = 1;
            this.txtPage.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 46);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(462, 26);
            this.progressBar1.TabIndex = 2;
            // 
            // labProgressMsg
            // 
            this.labProgressMsg.AutoSize = true;
            this.labProgressMsg.Location = new System.Drawing.Point(11, 83);
            this.labProgressMsg.Name = "labProgressMsg";
            this.labProgressMsg.Size = new System.Drawing.Size(418, 24);
            this.labProgressMsg.TabIndex = 3;
            this.labProgressMsg.Text = "请在弹出的网页中点复制按钮加传数据";
            // 
            // labProgress
            // 
            this.labProgress.AutoSize = true;
            this.labProgress.Location = new System.Drawing.Point(483, 46);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(46, 24);
            this.labProgress.TabIndex = 4;
            this.labProgress.Text = "0/0";
            // 
            // pnlDecrypting
            // 
            this.pnlDecrypting.Controls.Add(this.label4);
            this.pnlDecrypting.Controls.Add(this.btnCopy);
            this.pnlDecrypting.Controls.Add(this.progressBar1);
            this.pnlDecrypting.Controls.Add(this.txtPage);
            this.pnlDecrypting.Controls.Add(this.labProgress);
            this.pnlDecrypting.Controls.Add(this.labProgressMsg);
            this.pnlDecrypting.Location = new System.Drawing.Point(10, 20);
            this.pnlDecrypting.Name = "pnlDecrypting";
            this.pnlDecrypting.Size = new System.Drawing.Size(688, 240);
            this.pnlDecrypting.TabIndex = 5;
            this.pnlDecrypting.TabStop = false;
            this.pnlDecrypting.Text = "正在进行网页端解密";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 124);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(178, 24);
            this.label4.TabIndex = 6;
            this.label4.Text = "如没有弹出网页";
            // 
            // btnCopy
            // 
            this.btnCopy.AutoSize = true;
            this.btnCopy.Location = new System.Drawing.Point(12, 161);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(298, 24);
            this.btnCopy.TabIndex = 5;
            this.btnCopy.TabStop = true;
            this.btnCopy.Text = "点击复制网址手动打开网页";
            this.btnCopy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCopy_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(254, 248, 234);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.btnDecrypt);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.labTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(679, 240);
            this.panel1.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F);
            this.label3.Location = new System.Drawing.Point(76, 98);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(586, 24);
            this.label3.TabIndex = 2;
            this.label3.Text = "2.请遵守《数据安全法》和平台管控要求，禁止泄漏。";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F);
            this.label2.Location = new System.Drawing.Point(75, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(586, 24);
            this.label2.TabIndex = 2;
            this.label2.Text = "1.可通过网页端解密，在网页里点复制图标回传数据。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Evmenia.DranoNo.Windows.Properties.Resources.icon_eye24;
            this.pictureBox1.Location = new System.Drawing.Point(14, 13);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(54, 47);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.labTitle.Location = new System.Drawing.Point(74, 13);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(340, 30);
            this.labTitle.TabIndex = 0;
            this.labTitle.Text = "发现{0}个抖店加密订单";
            // 
            // pnlAlert
            // 
            this.pnlAlert.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
            this.pnlAlert.Controls.Add(this.panel1);
            this.pnlAlert.Location = new System.Drawing.Point(10, 10);
            this.pnlAlert.Name = "pnlAlert";
            this.pnlAlert.Padding = new System.Windows.Forms.Padding(2);
            this.pnlAlert.Size = new System.Drawing.Size(683, 244);
            this.pnlAlert.TabIndex = 7;
            // 
            // DlgDyOrderDecrypt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 284);
            this.Controls.Add(this.pnlDecrypting);
            this.Controls.Add(this.pnlAlert);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgDyOrderDecrypt";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "抖店订单解密等待";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgDyOrderDecrypt_FormClosed);
            this.pnlDecrypting.ResumeLayout(false);
            this.pnlDecrypting.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlAlert.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void DlgDyOrderDecrypt_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.webSocketServer != null)
            {
                this.webSocketServer.Stop();
            }
            this.timer1.Enabled = false;
        }

        /// <summary>
        /// Finished is checked first so the dialog closes without another UI update. A window
        /// switch returns early, which delays the progress refresh to the next tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (DlgDyOrderDecrypt.Finished)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }
            if (IsSwitchToThisWindow)
            {
                Utility.SwitchToThisWindow(Process.GetCurrentProcess());
                IsSwitchToThisWindow = false;
                return;
            }
            // With 2 of 5 trades unmasked, this shows "2/5".
            this.labProgress.Text = string.Format("{0}/{1}", GetFinishCount(), tradeCount);
            this.progressBar1.Maximum = tradeCount;
            int finishCount = GetFinishCount();
            // ProgressBar throws if Value exceeds Maximum, so Value is assigned only while the
            // count stays within tradeCount.
            if (finishCount <= tradeCount)
            {
                this.progressBar1.Value = finishCount;
            }
            if (ErrorMsg != null)
            {
                this.labProgressMsg.Text = ErrorMsg;
                this.labProgressMsg.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// WebSocketSharp creates one service instance per connection. It accepts three kinds of
        /// text message: "close", "ready", or JSON that starts with the dy_client_decrypt_response
        /// key.
        /// </summary>
        public class DyOrderDecrypt : WebSocketService
        {
            /// <summary>
            /// Per-connection counter, used only to number the log lines.
            /// </summary>
            private int count;

            /// <summary>
            /// Tokens cached by seller nick; the map is static, so it is shared by every connection
            /// and dialog in the process.
            /// </summary>
            private static ThreadSafeMap<string> mcTokenMap = new ThreadSafeMap<string>();

            protected override void OnMessage(object sender, WebSocketSharp.MessageEventArgs e)
            {
                
                Utility.WriteLine(count++ + ":" + e.Data);
                if ("close".Equals(e.Data))
                {
                    DlgDyOrderDecrypt.Finished = true;
                    return;
                }
                if ("ready".Equals(e.Data))
                {
                    SendTrades();
                    return;
                }
                // The check is an exact prefix match, so JSON with leading whitespace or another
                // key first is ignored, as is any other message.
                if (e.Data.StartsWith("{\"dy_client_decrypt_response\""))
                {
                    ValidateDecryptData(e.Data);
                }
            }

            /// <summary>
            /// The parsed response needs an orderId string and a receiver string of the form "phone
            /// name region address". Any exception, such as a missing response object, a
            /// non-numeric orderId or a non-string field, records ErrorMsg and returns false;
            /// OnMessage ignores the result.
            /// </summary>
            private bool ValidateDecryptData(string data)
            {
                Jayrock.Json.JsonObject obj = new Jayrock.Json.JsonObject();
                try
                {
                    obj.Import(new Jayrock.Json.JsonTextReader(new StringReader(data)));
                    Jayrock.Json.JsonObject resposne = obj["dy_client_decrypt_response"] as Jayrock.Json.JsonObject;
                    if (resposne.Contains("receiver"))
                    {
                        string orderId = (String)resposne["orderId"];
                        Trade trade = FindTrade(long.Parse(orderId));
                        if (trade != null)
                        {
                            String receiver = (String)resposne["receiver"];
                            // Matches two digits followed by 9 to 16 digits or '-', '#', '[' or
                            // ']' at the very start, so "13812345678" matches in full.
                            Regex regex = new Regex(@"(^\d{2}(\d|-|#|\[|\]){9,16})");
                            Match match = regex.Match(receiver);
                            if (match.Success)
                            {
                                string mobile = match.Groups[1].Value;
                                // Setting an unmasked mobile is what makes GetFinishCount count
                                // this trade, so progress advances only when the regex matches.
                                trade.ReceiverMobile = mobile;
                                // Skips the phone plus one separator. For example, "13812345678 张三
                                // 浙江省 杭州市 西湖区 文一路1号" becomes "张三 浙江省 杭州市 西湖区 文一路1号".
                                receiver = receiver.Substring(mobile.Length + 1).Trim();
                                // Builds the region from the trade's own non-empty fields joined
                                // by single spaces, for example "浙江省 杭州市 西湖区", so it can be
                                // located inside the receiver text.
                                String regionStr = string.Empty;
                                if (!string.IsNullOrEmpty(trade.ReceiverCountry))
                                {
                                    regionStr += trade.ReceiverCountry;
                                }
                                if (!string.IsNullOrEmpty(trade.ReceiverState))
                                {
                                    regionStr += " " + trade.ReceiverState;
                                }
                                if (!string.IsNullOrEmpty(trade.ReceiverCity))
                                {
                                    regionStr += " " + trade.ReceiverCity;
                                }
                                if (!string.IsNullOrEmpty(trade.ReceiverDistrict))
                                {
                                    regionStr += " " + trade.ReceiverDistrict;
                                }
                                if (!string.IsNullOrEmpty(trade.ReceiverTown))
                                {
                                    regionStr += " " + trade.ReceiverTown;
                                }
                                regionStr = regionStr.Trim();

                                // Runs of four, three and then two spaces are collapsed in that
                                // order, so the single-spaced region string can match text that
                                // had wider gaps.
                                receiver = receiver.Replace("    ", " ");
                                receiver = receiver.Replace("   ", " ");
                                receiver = receiver.Replace("  ", " ");
                                int findRegionIndex = receiver.IndexOf(regionStr);
                                // The region must be found after at least a two-character name.
                                // With the example above, the region is found at index 3, the name
                                // is "张三" and the address is the text after the region and one
                                // space, "文一路1号". If the region is not found, the name and address
                                // stay as they were.
                                if (findRegionIndex > 1)
                                {
                                    string receiverName = receiver.Substring(0, findRegionIndex - 1).Trim();

                                    trade.ReceiverName = receiverName;

                                    trade.BuyerNick = receiverName;

                                    string address = receiver.Substring(findRegionIndex + 1 + regionStr.Length);

                                    trade.ReceiverAddress = address;


                                }
                            }
                            // Feedback is sent for every known order, even when the regex failed,
                            // and reports the current finish count.
                            this.Feedback(orderId);

                        }

                    }
                    return true;
                }
                catch (Exception)
                {
                    DlgDyOrderDecrypt.ErrorMsg = "返回数据异常:" + data;
                    return false;
                }
            }


            /// <summary>
            /// Sends {"feedback":{"finishCount":n,"orderId":tid}} so the page can show progress.
            /// </summary>
            private void Feedback(string tid)
            {
                Jayrock.Json.JsonObject feedback = new Jayrock.Json.JsonObject();
                Jayrock.Json.JsonObject trade = new Jayrock.Json.JsonObject();
                trade.Put("finishCount", GetFinishCount());
                trade.Put("orderId", tid);
                feedback.Put("feedback", trade);
                this.Send(feedback.ToString());
            }

            /// <summary>
            /// A linear scan that returns the first trade with an equal Tid; it returns null for an
            /// unknown order, and in that case no feedback is sent.
            /// </summary>
            private Trade FindTrade(long tid)
            {
                foreach (Trade trade in DlgDyOrderDecrypt.tradeList)
                {
                    if (trade.Tid.Equals(tid))
                    {
                        return trade;
                    }
                }
                return null;
            }

            /// <summary>
            /// Sends {"dy_client_decrypt_request":{"sessionId":…,"trades":[…]}}. Each entry has
            /// orderId, text (the masked fields joined by spaces, with null fields left empty) and
            /// a token. On a token failure, the entry has "[none]" as its token plus the error.
            /// </summary>
            private bool SendTrades()
            {
                DlgDyOrderDecrypt.finished = false;
                Jayrock.Json.JsonObject body = new Jayrock.Json.JsonObject();
                body.Put("sessionId", SessionId);
                Jayrock.Json.JsonArray tradeJsons = new Jayrock.Json.JsonArray();
                foreach (Trade trade in DlgDyOrderDecrypt.tradeList)
                {

                    string errorMsg = null;

                    string mcToken = RequestMCToken(trade.SellerNick, out errorMsg);
                    Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
                    json.Put("orderId", trade.Tid.ToString());
                    string contactInfo = string.Format("{0} {1} {2} {3} {4} {5}", trade.ReceiverMobile, trade.ReceiverName, trade.ReceiverState, trade.ReceiverCity, trade.ReceiverDistrict, trade.ReceiverAddress);
                    json.Put("text", contactInfo);
                    if (errorMsg == null)
                    {
                        json.Put("token", mcToken);
                    }
                    else
                    {
                        json.Put("token", "[none]");
                        json.Put("error", errorMsg);
                    }
                    tradeJsons.Add(json);
                }

                body.Put("trades", tradeJsons);
                Jayrock.Json.JsonObject message = new Jayrock.Json.JsonObject();
                message.Put("dy_client_decrypt_request", body);
                Send(message.ToString());
                return true;

            }

            /// <summary>
            /// A cached token is returned without any request. On a miss, the token is requested
            /// with the seller's session key; because failures are not cached, a later "ready"
            /// tries again.
            /// </summary>
            private static string RequestMCToken(string sellerNick, out string errorMsg)
            {
                errorMsg = null;
                if (mcTokenMap.ContainsKey(sellerNick))
                {
                    return mcTokenMap.Get(sellerNick);
                }
                else // 尝试重新获取mcToken
                {
                    string sessionKey = Utility.GetSessionKey(sellerNick);
                    string mcToken = DouYinUtil.RequestMCToken(sessionKey, out errorMsg);
                    // Only a token returned without errorMsg set is cached.
                    if (errorMsg == null)
                    {
                        mcTokenMap.Add(sellerNick, mcToken);
                    }
                    return mcToken;
                }
            }

            /// <summary>
            /// If the page disconnects without sending "close", the app window is brought forward
            /// and the dialog stays open.
            /// </summary>
            protected override void OnClose(object sender, WebSocketSharp.CloseEventArgs e)
            {
                base.OnClose(sender, e);
                if (!DlgDyOrderDecrypt.Finished)
                {
                    DlgDyOrderDecrypt.IsSwitchToThisWindow = true;
                }
            }
        }

        /// <summary>
        /// Counts trades whose mobile is non-null and free of "**". A trade that qualified only by
        /// its phone, with a null mobile, is counted once ValidateDecryptData sets its mobile.
        /// </summary>
        public static int GetFinishCount()
        {
            int result = 0;
            foreach (Trade trade in DlgDyOrderDecrypt.tradeList)
            {

                if (trade.ReceiverMobile != null && !trade.ReceiverMobile.Contains("**"))
                {
                    result++;
                }
            }
            return result;


        }

        private void btnCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            // Clipboard access throws ExternalException when another process holds the clipboard.
            // In that case the read-only box is shown with the URL selected so it can be copied by
            // hand.
            try
            {
                Clipboard.SetText(this.txtPage.Text);
                MessageBox.Show("已复制，请粘贴到浏览器地址栏来打开");
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                MessageBox.Show("复制失败，粘贴板操作被拦截，请手动复制下面的网址");
                txtPage.Visible = true;
                txtPage.Focus();
                txtPage.SelectAll();
            }

        }
    }
}
