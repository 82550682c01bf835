/*
 * Walks a user through re-authorizing a shop. Load fills the platform and shop names into the
 * prompts, the first button opens the subclass's AuthorizeUrl and unlocks the code box, and OK
 * hands the trimmed code to RequestToken on a BackgroundWorker. On completion SaveToken receives
 * the response text, and a null return clears the cached clients and closes the dialog with OK.
 * SetToken, Post and UpdateSession are helpers for subclasses.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 店铺重新授权：打开平台授权页，粘贴授权码，换取令牌后核对店铺并保存到服务端。
    /// 各平台的子类给出授权地址、换取令牌和保存的方法。
    /// </summary>
    public abstract partial class DlgAuthorizeCS : Form
    {
        public string UserName { get; set; }

        public TaobaoStatus TbStatus { get; set; }

        protected DlgAuthorizeCS()
        {
            InitializeComponent();
        }

        /// <summary>平台名称，显示在提示里</summary>
        protected abstract string PlatformName { get; }

        protected abstract string AuthorizeUrl { get; }

        /// <summary>在后台线程里用授权码换取令牌</summary>
        protected abstract ResponseResult RequestToken(string code);

        /// <summary>解析令牌、核对店铺并保存；成功返回 null，否则返回错误信息</summary>
        protected abstract string SaveToken(string text);

        /// <summary>店铺名：去掉平台前缀和“|”后的编号</summary>
        protected string ShopName
        {
            // Keeps the text after the first colon, then cuts it at the first bar, so "p:Shop|3"
            // gives "Shop". Both checks use > 0, so a separator at index 0 is left in place; a
            // null UserName gives an empty string.
            get
            {
                string name = UserName ?? string.Empty;
                if (name.IndexOf(":") > 0) name = name.Substring(name.IndexOf(":") + 1);
                if (name.IndexOf("|") > 0) name = name.Substring(0, name.IndexOf("|"));
                return name;
            }
        }

        private void DlgAuthorizeCS_Load(object sender, EventArgs e)
        {
            // The designer texts hold {0}/{1} placeholders that are filled in here, so this must
            // run only once: a second pass would find no placeholders left.
            labMessage.Text = string.Format(labMessage.Text, PlatformName, ShopName);
            btnBegin.Text = string.Format(btnBegin.Text, PlatformName);
            // Stays off until txtAuthCode_TextChanged sees six or more characters.
            btnOK.Enabled = false;
        }

        private void btnBegin_Click(object sender, EventArgs e)
        {
            Utility.OpenWebUrl(AuthorizeUrl);
            // The code box and paste button start disabled, so a code can only be entered after
            // this button has opened the page.
            txtAuthCode.Enabled = true;
            btnCopy.Enabled = true;
            ActiveControl = txtAuthCode;
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            txtAuthCode.Text = Clipboard.GetText();
        }

        private void txtAuthCode_TextChanged(object sender, EventArgs e)
        {
            // Counts the untrimmed length, while btnOK_Click sends the trimmed text.
            btnOK.Enabled = txtAuthCode.Text.Length >= 6;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Utility.ShowWait(this, null);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate (object s, DoWorkEventArgs args) { args.Result = RequestToken((string)args.Argument); };
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            // The code is read here on the UI thread and passed as the argument, so DoWork reads
            // no control.
            worker.RunWorkerAsync(txtAuthCode.Text.Trim());
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may have been cancelled and disposed while the request ran; the result is
            // then dropped.
            if (IsDisposed) return;
            Utility.CancelWait(this);
            // An exception in RequestToken, a non-OK status or empty text all leave the default
            // invalid-code message.
            ResponseResult result = e.Error == null ? e.Result as ResponseResult : null;
            string error = "授权码无效，请重新获取授权码";
            if (result != null && result.Status.Equals(HttpStatusCode.OK) && !string.IsNullOrEmpty(result.Text))
            {
                error = SaveToken(result.Text.Trim());
            }
            if (error == null)
            {
                AppCache.ClearTopClients();
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(error);
            // Clearing the box also disables btnOK through TextChanged, so a fresh code must be
            // entered.
            txtAuthCode.Text = string.Empty;
        }

        /// <summary>
        /// 记下新令牌；到期时间用服务器时间起算的秒数。
        /// </summary>
        protected void SetToken(string sessionKey, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            // TbStatus must be assigned by the caller before a subclass calls this.
            TbStatus.SessionKey = sessionKey;
            TbStatus.RefreshToken = refreshToken;
            TbStatus.R2Expires = r2Expires;
            TbStatus.RefreshExpires = refreshExpires;
        }

        protected static ResponseResult Post(string url, NameValueCollection values)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            result.Text = client.Post(url, values);
            result.Status = client.StatusCode;
            return result;
        }

        /// <summary>
        /// 把新令牌存到服务端（SecurityService.Update&lt;平台&gt;Session，参数同其他平台），最多试3次。
        /// </summary>
        protected static bool UpdateSession(string action, string id, string nick, string session, string refreshToken, DateTime r2Expires, DateTime refreshExpires)
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("service", "SecurityService");
            values.Add("action", action);
            values.Add("param1", id);
            values.Add("param2", nick);
            values.Add("param3", session);
            values.Add("param4", refreshToken);
            // param5 carries refreshExpires and param6 r2Expires, the reverse of the argument
            // order.
            values.Add("param5", refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"));
            values.Add("param6", r2Expires.ToString("yyyy-MM-dd HH:mm:ss"));
            // Retries only while the HTTP status is not OK. The first OK response ends the loop,
            // and the method returns true only if that response's text parses to no error. Three
            // non-OK statuses return false.
            for (int i = 0; i < 3; i++)
            {
                ResponseResult result = Post(Utility.GetHttpServerAddress(), values);
                Utility.WriteLine(action + ":" + result.Text);
                if (result.Status.Equals(HttpStatusCode.OK))
                {
                    return Utility.ParseError(result.Text) == null;
                }
            }
            return false;
        }
    }
}
