/*
 * Walks the user through authorizing a WeiDian shop for this app. Clicking begin opens the vdian
 * OAuth authorize page in a browser, and the user types or pastes the returned code. OK then posts
 * the code on a background worker to the access_token endpoint. From an OK response the token JSON
 * is parsed. Only when its shop_name matches TbStatus.Nick without the "WD:" prefix are the tokens
 * and expiry times written into TbStatus, sent to the application's server, and the dialog closed
 * with OK. Callers set UserName and TbStatus before showing it.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgWDAuthorizeCS : Form
    {
        private string userName = string.Empty;
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// ParseResult reads Nick from this object and writes the new tokens into the same object,
        /// so it must be set before OK is pressed, and the caller sees the tokens after the dialog
        /// closes.
        /// </summary>
        private TaobaoStatus tbStatus;
        public TaobaoStatus TbStatus
        {
            get
            {
                return tbStatus;
            }
            set
            {
                tbStatus = value;
            }
        }

        public DlgWDAuthorizeCS()
        {
            InitializeComponent();
        }

        private void DlgWDAuthorizeCS_Load(object sender, EventArgs e)
        {
            // Fills the "{0}" placeholder from the designer text with the shop name, for example
            // UserName "WD:abc" shows abc; UserName must not be null here.
            labMessage.Text = string.Format(labMessage.Text, UserName.Replace("WD:", string.Empty));
            // OK stays disabled until txtAuthCode_TextChanged sees at least six characters.
            btnOK.Enabled = false;
        }

        private void btnBegin_Click(object sender, EventArgs e)
        {
            string url = string.Format("https://api.vdian.com/oauth2/authorize?appkey={0}&redirect_uri={1}&response_type=code&state=yh", "YOUR_WEIDIAN_APP_KEY", WeiDianUtil.REDIRECT_URL);
            Utility.OpenWebUrl(url);
            txtAuthCode.Enabled = true;
            btnCopy.Enabled = true;
            // Moving focus to the code box lets the user paste the code as soon as they return
            // from the browser.
            this.ActiveControl = txtAuthCode;
        }

        private void PostAuthCode(string authCode)
        {
            // The wait indicator shown here is cleared in requestWorker_RunWorkerCompleted; the
            // HTTP exchange runs on the worker thread so the form keeps responding.
            Utility.ShowWait(this, null);
            System.ComponentModel.BackgroundWorker requestWorker = new System.ComponentModel.BackgroundWorker();
            requestWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(authCode);
        }

        void requestWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string authCode = (string)e.Argument;
            e.Result = CheckAuthCode(authCode);
        }

        public static ResponseResult CheckAuthCode(string authCode)
        {
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("grant_type", "authorization_code");
            postValues.Add("appkey", "YOUR_WEIDIAN_APP_KEY");
            postValues.Add("secret", WeiDianUtil.SECRET);
            postValues.Add("code", authCode);
            MyWebClient myClient = new MyWebClient();
            ResponseResult result = new ResponseResult();
            result.Text = myClient.Post(WeiDianUtil.ApiUrl.Substring(0, WeiDianUtil.ApiUrl.LastIndexOf('/')) + "/oauth2/access_token", postValues);
            result.Status = myClient.StatusCode;
        	myClient = null;
            Utility.WriteLine(result.Status);
            return result;
        }

        void requestWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the request was in flight, and its controls must
            // not be used then.
            if (this.IsDisposed) return;

            Utility.CancelWait(this);
            
            ResponseResult result = e.Result as ResponseResult;
            // A non-OK status shows the invalid-code message, while an OK response with an empty
            // body shows nothing.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (result.Text.Length > 0)
                {
                    ParseResult(result);
                }
            }
            else
            {
                MessageBox.Show("授权码无效，请重新获取授权码");
            }
            // Clearing the box runs TextChanged, which disables OK until a new code is entered.
            txtAuthCode.Text = string.Empty;
        }

        void ParseResult(ResponseResult result)
        {
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (result.Text.Length > 0)
                {
                    string errorMessage = null;
                    WeiDianToken token = WeiDianToken.Parse(result.Text.Trim(), out errorMessage);
                    if (token != null && string.IsNullOrEmpty(errorMessage))
                    {
                        // Compares the bound nick, stripped of "WD:", with the shop the user
                        // actually logged into, so tokens for a different shop are never stored.
                        if(TbStatus.Nick.Replace("WD:", string.Empty).Equals(token.shop_name))
                        {
                            TbStatus.SessionKey = token.access_token;
                            TbStatus.RefreshToken = token.refresh_token;
                            // Expiry times are AppCache.SystemTime plus the lifetimes in seconds,
                            // for example expires_in 86400 gives one day later.
                            TbStatus.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                            TbStatus.RefreshExpires = AppCache.SystemTime.AddSeconds(token.refresh_expires_in);

                            UpdateWDSessionKey(TbStatus.Nick, TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires);

                            // Setting DialogResult closes the modal dialog with OK.
                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                        else
                        {
                            MessageBox.Show("授权失败，你刚刚授权店铺是“" + token.shop_name + "”。\n请使用店铺“" + TbStatus.Nick.Replace("WD:", string.Empty) + "”对应的账号登录微店！");
                        }
                    }
                    else
                    {
                        MessageBox.Show(errorMessage);
                    }
                }
                
            }
            else
            {
                MessageBox.Show("授权码无效，请重新获取授权码");
            }
        }

        /// <summary>
        /// Sends the tokens to the SecurityService UpdateWDSession action, with param1 empty and
        /// the expiry times formatted as "yyyy-MM-dd HH:mm:ss". It makes at most three attempts. A
        /// non-OK status retries. An OK reply that parses as an error stops at once and returns
        /// false. An OK reply without an error returns true.
        /// </summary>
        public static bool UpdateWDSessionKey(string userNick, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            MyWebClient myClient = new MyWebClient();
            myClient.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("service", "SecurityService");
            postValues.Add("action", "UpdateWDSession");
            postValues.Add("param1", string.Empty);
            postValues.Add("param2", userNick);
            postValues.Add("param3", session);
            postValues.Add("param4", refreshToken);
            postValues.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            postValues.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));
            ResponseResult result = new ResponseResult();
            int count = 0;
            do
            {
                result.Text = myClient.Post(Utility.GetHttpServerAddress(), postValues);
                result.Status = myClient.StatusCode;
                Utility.WriteLine("UpdateTopAppSessionKey:" + result.Text);
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    ResponseError error = Utility.ParseError(result.Text);
                    if (error != null)
                    {
                        break;
                    }
                    return true;
                }
                count++;
            }
            while (count < 3);
            return false;
        }

        private void txtAuthCode_TextChanged(object sender, EventArgs e)
        {
            if (txtAuthCode.Text.Length < 6)
            {
                btnOK.Enabled = false;
            }
            else
            {
                btnOK.Enabled = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            PostAuthCode(txtAuthCode.Text.Trim());
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Replaces anything typed with the clipboard text, which also runs TextChanged.
            txtAuthCode.Text = Clipboard.GetText();
        }
    }
}
