/*
 * Walks the user through authorizing the application with an Alibaba account. The first button
 * opens the OAuth page in a browser, and the user then pastes or types the returned code.
 * Confirming sends the trimmed code to AlibabaUtil.RequestToken on a BackgroundWorker so the UI
 * stays responsive. The completion handler then either reports the error or, if the token belongs
 * to the expected nick, stores the tokens and expiry times on TbStatus, persists them and closes
 * the dialog with OK. TbStatus must be set before the code is confirmed, and UserName before the
 * form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Properties;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgALAuthorizeCS : Form
    {
        public DlgALAuthorizeCS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Account name, possibly prefixed "AL:"; the prefix is stripped wherever it is shown to
        /// the user.
        /// </summary>
        private string userName = string.Empty;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// Receives the new tokens on success. Its Nick, with "AL:" removed, is what the returned
        /// nick must equal.
        /// </summary>
        private TaobaoStatus tbStatus;
        public TaobaoStatus TbStatus
        {
            get { return tbStatus; }
            set { tbStatus = value; }
        }

        private void DlgALAuthorizeCS_Load(object sender, EventArgs e)
        {
            // labMessage's designer text holds a {0} placeholder, and formatting happens once
            // here. For example, "AL:shopA" is shown as shopA.
            this.labMessage.Text = string.Format(this.labMessage.Text, UserName.Replace("AL:", string.Empty));
            this.btnOK.Enabled = false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        private void btnBegin_Click(object sender, EventArgs e)
        {
            // Only opens the browser; the code itself comes back through the user pasting or
            // typing it.
            var url = AlibabaUtil.GetOAuthUrl("code");
            Utility.OpenWebUrl(url);
            this.txtAuthCode.Enabled = true;
            this.btnCopy.Enabled = true;
            this.ActiveControl = txtAuthCode;
        }

        void PostAuthCode(string authCode)
        {
            // The wait indicator shown here is closed in requestWorker_RunWorkerCompleted, on both
            // the error and the success path.
            Utility.ShowWait(this, null);
            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.RunWorkerAsync(authCode);
        }

        void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so it only calls the token request and touches no controls.
            e.Result = CheckAuthCode((string)e.Argument);
        }

        public static ResponseResult CheckAuthCode(string authCode)
        {
            return AlibabaUtil.RequestToken(authCode);
        }

        void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may be closed while the request is still running, and touching its
            // controls after disposal would fail.
            if (this.IsDisposed)
                return;
            Utility.CancelWait(this);
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error);
                MessageBox.Show("授权失败：" + e.Error.Message);
                this.txtAuthCode.Text = string.Empty;
                return;
            }
            // A request exception was already handled above, so here e.Result is read as a
            // ResponseResult. Empty text is treated as an invalid code.
            ResponseResult result = e.Result as ResponseResult;
            if (!string.IsNullOrEmpty(result.Text))
            {
                ParseResult(result);
            }
            else
            {
                MessageBox.Show("授权码无效，请重新获取授权码");
            }
            // The box is cleared on every outcome, so each attempt needs a fresh code, and btnOK
            // is disabled again by txtAuthCode_TextChanged.
            this.txtAuthCode.Text = string.Empty;
        }
        void ParseResult(ResponseResult result)
        {
            // Checks for an "error" key anywhere after the first character, which is where it sits
            // in a JSON object such as {"error":...}. If the JSON cannot be read, the raw text is
            // shown instead.
            if (result.Text.Trim().IndexOf("\"error\":") > 0)
            {
                 TBOauthError error = null;
                 try
                 {
                     error = JsonConvert.DeserializeObject(result.Text.Trim(), typeof(TBOauthError)) as TBOauthError;
                 }
                 catch (Exception ex)
                 {
                     Utility.WriteLine(ex);
                 }
                if (error != null)
                {
                    // Error "405" is read as the account not having subscribed, and the user is
                    // offered the ordering page.
                    if ("405".Equals(error.error))
                    {
                        txtAuthCode.Clear();
                        if (Utility.ShowQuestionDialog("会员“" + UserName.Replace("AL:", string.Empty) + "”尚未订购《银狐库存管家-阿里版》，是否前往订购？"))
                        {
                            Utility.OpenWebUrl("https://pc.1688.com/product/operate.htm?key=k_10249085");
                        }
                    }
                    else if ("invalid_request".Equals(error.error))
                    {
                        MessageBox.Show("授权码无效，请重新获取授权码");
                    }
                    else
                    {
                        MessageBox.Show("授权失败：" + error.error_description);
                    }
                }
                else
                {
                    MessageBox.Show("授权失败：" + result.Text.Trim());
                }
            }
            else
            {
                var auth = AlibabaUtil.ParseOAuthJson(result.Text.Trim());
                if (auth != null)
                {
                    // The nick comes back URL-encoded in UTF-8. If it contains '|' after the first
                    // character, only the part before it is compared: for example "shopA|clerk1"
                    // becomes "shopA".
                    string nick = UrlDecoder.UrlDecode(auth.taobao_user_nick.Trim(), Encoding.UTF8);
                    if (nick.IndexOf("|") > 0)
                    {
                        var temp = nick.Split('|');
                        nick = temp[0];
                    }
                    // The tokens are stored only when the browser session authorized the same
                    // account this dialog was opened for. Otherwise nothing is saved and the user
                    // is asked to close the browser and retry.
                    if (TbStatus.Nick.Replace("AL:", string.Empty).Equals(nick))
                    {
                        TbStatus.SessionKey = auth.access_token;
                        TbStatus.RefreshToken = auth.refresh_token;
                        // Expiry times are the system time plus the returned seconds: for example,
                        // an expires_in of 86400 puts R2Expires one day ahead.
                        TbStatus.R2Expires = AppCache.SystemTime.AddSeconds(auth.expires_in);
                        TbStatus.RefreshExpires = AppCache.SystemTime.AddSeconds(auth.re_expires_in);
                        AlibabaUtil.UpdateSessionKey(TbStatus.Nick, auth.access_token, auth.refresh_token,
                            TbStatus.R2Expires, TbStatus.RefreshExpires);
                        // Setting DialogResult closes a dialog opened with ShowDialog and reports
                        // success to the caller.
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        MessageBox.Show("授权失败，你刚刚授权账号是“" + nick + "”。\n" + "请先关闭浏览器后再重试！");
                    }
                }
                else
                {
                    MessageBox.Show("授权失败：" + result.Text.Trim());
                }
            }
        }

        /// <summary>
        /// Reads a response that carries a numeric "code". It returns null when there is no code,
        /// when the code is 0 or less, or when parsing fails; in that last case the exception is
        /// logged. A positive code becomes the error string, and error_description is copied when
        /// present.
        /// </summary>
        public static TBOauthError ParseErrorJson(string response)
        {
            TBOauthError error = null;
            Jayrock.Json.JsonObject jsonObject = new Jayrock.Json.JsonObject();
            try
            {
                jsonObject.Import(new Jayrock.Json.JsonTextReader(new StringReader(response)));
                if (jsonObject.Contains("code"))
                {
                    int code = int.Parse(jsonObject["code"].ToString());
                    if (code <= 0)
                        return null;
                    error = new TBOauthError();
                    error.error = code.ToString();
                    if (jsonObject.Contains("error_description"))
                    {
                        error.error_description = jsonObject["error_description"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            return error;
        }

        private static Dictionary<string, string> ParseParamsToMap(string paras)
        {
            Dictionary<string, string> oap = new Dictionary<string, string>();

            // Matches key=value pairs separated by '&'. Keys and values must be non-empty, so a
            // pair such as "c=" is skipped. For duplicate keys the first one wins: "a=1&b=2&a=3"
            // gives a=1 and b=2.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"([^&=]+)=([^&]+)");
            for (System.Text.RegularExpressions.Match match = regex.Match(paras); match.Success; match = match.NextMatch())
            {
                string key = match.Groups[1].Value;
                string value = match.Groups[2].Value;
                if (!oap.ContainsKey(key))
                {
                    oap.Add(key, value);
                    Utility.WriteLine(string.Format("key={0},value={1}", key, value));
                }
            }

            return oap;
        }

        private void txtAuthCode_TextChanged(object sender, EventArgs e)
        {
            // The length is measured before trimming, so five characters keep OK disabled and six
            // or more enable it, whitespace included.
            if ((this.txtAuthCode.Text.Length < 6))
            {
                this.btnOK.Enabled = false;
            }
            else
            {
                this.btnOK.Enabled = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Surrounding whitespace from pasting is removed before the code is sent.
            PostAuthCode(this.txtAuthCode.Text.Trim());
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Replaces the box's text with the clipboard text. The resulting TextChanged event
            // then decides whether OK becomes enabled.
            this.txtAuthCode.Text = Clipboard.GetText();
        }
    }
}
