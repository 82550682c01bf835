/*
 * Modal dialog that obtains OAuth tokens for one shop account. The user opens the authorization
 * page in a browser and pastes or types the returned code, and OK posts it on a BackgroundWorker.
 * The completion handler on the UI thread parses the response and shows error prompts. If the
 * authorized nick matches TbStatus.Nick, it stores the tokens and expiry times in TbStatus,
 * persists them, and closes with DialogResult.OK. UserName and TbStatus must be set before the
 * dialog is shown, since Load and ParseResult read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Top.Api.Util;
using Evmenia.DranoNo;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 阿里淘工厂授权认证窗口类
    /// </summary>
    public partial class DlgALASCPAuthorizeCS : Form
    {
        /// <summary>
        /// Shop name shown in the prompt; an "AS:" prefix is removed before display or comparison.
        /// </summary>
        private string userName = string.Empty;
        /// <summary>
        /// Account record that receives the new tokens; its Nick is the expected authorized
        /// account.
        /// </summary>
        private TaobaoStatus tbStatus;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public TaobaoStatus TbStatus
        {
            get { return tbStatus; }
            set { tbStatus = value; }
        }

        public DlgALASCPAuthorizeCS()
        {
            InitializeComponent();
        }

        private void DlgALASCPAuthorizeCS_Load(object sender, EventArgs e)
        {
            // The label's design-time text holds a {0} placeholder, which is filled here with the
            // name minus "AS:".
            labMessage.Text = string.Format(labMessage.Text, UserName.Replace("AS:", string.Empty));
            btnOK.Enabled = false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        private void btnBegin_Click(object sender, EventArgs e)
        {
            // The authorization page sends the code to the redirect URI, and the user then brings
            // it back into txtAuthCode by hand or with the paste button.
            string url = string.Format("https://auth.1688.com/oauth/authorize?client_id={0}&site=c2m&redirect_uri={1}&state=auth", "YOUR_APP_KEY", AlibabaASCPUtil.REDIRECT_URL);
            Utility.OpenWebUrl(url);

            txtAuthCode.Enabled = true;
            btnCopy.Enabled = true;
            // Focus moves to the code box so the user can paste straight away.
            this.ActiveControl = txtAuthCode;
        }

        private void PostAuthCode(string authCode)
        {
            // The wait indicator shown here is cleared in requestWorker_RunWorkerCompleted.
            Utility.ShowWait(this, null);
            
            BackgroundWorker requestWorker = new BackgroundWorker();
            requestWorker.DoWork += new DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            // The token request runs off the UI thread; the code travels in e.Argument and the
            // response comes back as e.Result.
            requestWorker.RunWorkerAsync(authCode);
        }

        private void requestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = CheckAuthCode((string)e.Argument);
        }

        /// <summary>
        /// Static, so the exchange of a code for a token can be used without an open dialog.
        /// </summary>
        public static Entities.ResponseResult CheckAuthCode(string authCode)
        {
            return AlibabaASCPUtil.RequestToken(authCode);
        }

        private void requestWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the dialog was closed while the request ran, the handler returns before touching
            // any control, the wait indicator included.
            if (this.IsDisposed)
                return;

            Utility.CancelWait(this);

            Entities.ResponseResult result = e.Result as Entities.ResponseResult;
            // An empty response text is treated as an invalid code.
            if (!string.IsNullOrEmpty(result.Text))
            {
                ParseResult(result);
            }
            else
            {
                MessageBox.Show("授权码无效，请重新获取授权码");
            }
            // The box is cleared after every attempt, which through TextChanged disables OK until
            // a new code is entered.
            txtAuthCode.Text = string.Empty;
        }

        private void ParseResult(Entities.ResponseResult result)
        {
            // Errors are detected by substring: a response containing "error": after its first
            // character, such as {"error":"405",...}, takes this branch, while a match at index 0
            // would not.
            if (result.Text.Trim().IndexOf("\"error\":") > 0)
            {
                TBOauthError oauthError = null;
                try
                {
                    oauthError = JsonConvert.DeserializeObject(result.Text.Trim(), typeof(TBOauthError)) as TBOauthError;
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex);
                }

                if (oauthError != null)
                {
                    // "405" is reported to the user as the account not having ordered the service,
                    // with an offer to open the ordering page.
                    if ("405".Equals(oauthError.error))
                    {
                        txtAuthCode.Clear();
                        if (Utility.ShowQuestionDialog("会员“" + UserName.Replace("AS:", string.Empty)
                            + "”尚未订购《银狐库存管家-阿里版》，是否前往订购？"))
                        {
                            Utility.OpenWebUrl("https://pc.1688.com/product/operate.htm?key=k_10249085");
                        }
                    }
                    else if ("invalid_request".Equals(oauthError.error))
                    {
                        MessageBox.Show("授权码无效，请重新获取授权码");
                    }
                    else
                    {
                        // Any other error shows the server's description.
                        MessageBox.Show("授权失败：" + oauthError.error_description);
                    }
                }
                else
                {
                    // When the error JSON cannot be read, the raw response is shown.
                    MessageBox.Show("授权失败：" + result.Text.Trim());
                }
            }
            else
            {
                //解析授权获取的信息
                var oauthResult = AlibabaASCPUtil.ParseOAuthJson(result.Text.Trim());
                if (oauthResult != null)
                {
                    // The nick is URL-decoded as UTF-8, and the part before the first "|" is kept
                    // when "|" is not the first character, so "shop|sub" becomes "shop".
                    string aliNick = UrlDecoder.UrlDecode(oauthResult.taobao_user_nick.Trim(), Encoding.UTF8);
                    if (aliNick.IndexOf("|") > 0)
                    {
                        string[] tarr = aliNick.Split('|');
                        aliNick = tarr[0];
                    }

                    //使用本地输入的账户进行校验
                    if (TbStatus.Nick.Replace("AS:", string.Empty).Equals(aliNick))
                    {
                        //写入数据库并将授权码存储到appCache
                        TbStatus.SessionKey = oauthResult.access_token;
                        TbStatus.RefreshToken = oauthResult.refresh_token;
                        // Expiry is the current system time plus the given seconds; for example,
                        // expires_in 86400 gives one day later.
                        TbStatus.R2Expires = AppCache.SystemTime.AddSeconds(oauthResult.expires_in);
                        TbStatus.RefreshExpires = AppCache.SystemTime.AddSeconds(oauthResult.re_expires_in);
                        // Persists the tokens under TbStatus.Nick with any "AS:" prefix intact;
                        // setting DialogResult then closes the modal dialog.
                        AlibabaASCPUtil.UpdateSessionKey(TbStatus.Nick, oauthResult.access_token, oauthResult.refresh_token,
                            TbStatus.R2Expires, TbStatus.RefreshExpires);
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        // On a mismatch nothing is stored, and the user is told which account was
                        // actually authorized.
                        MessageBox.Show("授权失败，你刚刚授权账号是“" + aliNick + "”。\n请先关闭浏览器后再重试！");
                    }
                }
                else
                {
                    MessageBox.Show("授权失败：" + result.Text.Trim());
                }
            }
        }

        /// <summary>
        /// json字符串转对象
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static TBOauthError ParseErrorJson(string response)
        {
            // A positive "code" value becomes an error whose error field is that number as text;
            // for example, {"code":405,"error_description":"x"} gives "405" and "x". A code of 0
            // or less, a missing code, or a parse failure yields null.
            TBOauthError result = null;
            Jayrock.Json.JsonObject o = new Jayrock.Json.JsonObject();
            try
            {
                o.Import(new Jayrock.Json.JsonTextReader(new StringReader(response)));
                if (o.Contains("code"))
                {
                    int code = int.Parse(o["code"].ToString());
                    if (code <= 0) return null;
                    result = new TBOauthError();
                    result.error = code.ToString();
                    if (o.Contains("error_description"))
                    {
                        result.error_description = o["error_description"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }

            return result;
        }
                
        /// <summary>
        /// 解析参数到map
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        private static Dictionary<string, string> ParseParamsToMap(string paras)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Matches key=value pairs split by "&". A value needs at least one character, so
            // "a=&b=2" yields only b, and values are not URL-decoded.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"([^&=]+)=([^&]+)");
            for (System.Text.RegularExpressions.Match m = r.Match(paras); m.Success; m = m.NextMatch())
            {
                string key = m.Groups[1].Value;
                string value = m.Groups[2].Value;
                // The first occurrence of a key wins, so "a=1&a=3" keeps a=1; only the key is
                // logged.
                if (!dict.ContainsKey(key))
                {
                    dict.Add(key, value);
                    Utility.WriteLine(string.Format("key={0}", key));
                }
            }
            return dict;
        }

        private void txtAuthCode_TextChanged(object sender, EventArgs e)
        {
            // A code shorter than six characters keeps OK disabled.
            if (txtAuthCode.Text.Length < 6)
            {
                btnOK.Enabled = false;
                return;
            }

            btnOK.Enabled = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Surrounding whitespace from pasting is trimmed before the code is sent.
            PostAuthCode(txtAuthCode.Text.Trim());
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Replaces the box contents with the clipboard text, and the resulting TextChanged
            // enables OK once it has six or more characters.
            txtAuthCode.Text = Clipboard.GetText();
        }
    }
}
