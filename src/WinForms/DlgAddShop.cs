/*
 * Adds a shop for one of several selling platforms by exchanging an authorization code for tokens
 * and registering the result with the application's HTTP server. The request button checks the
 * entered name in CheckNick and opens the chosen platform's authorization page; the user pastes
 * back the code, and OK exchanges it on a BackgroundWorker. The completion handler parses that
 * platform's token reply, confirms it belongs to the entered name, and calls CreateShop, which
 * posts the shop on a second worker. Success appends the shop to AppCache.TaobaoStatusList, which
 * CheckNick also reads for duplicates, and closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Text;

using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgAddShop : Form
    {
        string sessionKey;

        public string SessionKey
        {
            get { return sessionKey; }
            set { sessionKey = value; }
        }

        /// <summary>
        /// Authorization URLs are built once, when the form is constructed, one per platform code.
        /// The TB URL appends the app key from Properties.Settings and uses the OAuth out-of-band
        /// redirect URI. Under that redirect the authorization server shows the code to the user
        /// for copying instead of sending it on to a site, which is why the dialog has a paste box
        /// and a Paste button.
        /// </summary>
        string authUrl = "https://oauth.taobao.com/authorize?response_type=code&redirect_uri=urn:ietf:wg:oauth:2.0:oob&scope=item&client_id=" + Properties.Settings.Default.TopAppkey;
        /// <summary>
        /// The remaining URLs are either composed with string.Format from a client identifier and a
        /// redirect URI, or taken whole from the platform utility classes. Both
        /// btnRequestAuthCode_Click and btnCopyUrl_LinkClicked read these fields, so a change here
        /// affects opening the page and copying the link alike.
        /// </summary>
        string alAuthUrl = AlibabaUtil.GetOAuthUrl("code");
        string jdAuthUrl = string.Format("https://oauth.jd.com/oauth/authorize?response_type=code&client_id={0}&state=auth&redirect_uri={1}", "YOUR_JD_APP_KEY", "http://www.shop-auth.example/jd/");
        string wdAuthUrl = string.Format("https://api.vdian.com/oauth2/authorize?appkey={0}&redirect_uri={1}&response_type=code&state=yh", "YOUR_WEIDIAN_APP_KEY", WeiDianUtil.REDIRECT_URL);
        string yzAuthUrl = string.Format("https://diy.youzanyun.com/oauth/authorize?client_id={0}&response_type=code&state=auth&redirect_uri={1}", "YOUR_YOUZAN_CLIENT_ID", YouZanUtil.REDIRECT_URL);
        string zhAuthUrl = string.Format("https://openapi.zhe800.com/oauth/code?client_id={0}&response_type=code&state=auth&redirect_uri={1}", "YOUR_ZHE800_CLIENT_ID", Zhe800Util.REDIRECT_URL);
        string pdAuthUrl = string.Format("http://mms.pinduoduo.com/open.html?response_type=code&client_id={0}&redirect_uri={1}&state=auth", "YOUR_PDD_CLIENT_ID", PinDuoDuoUtil.REDIRECT_URL);
        string alascpAuthUrl = string.Format("https://auth.1688.com/oauth/authorize?client_id={0}&site=c2m&redirect_uri={1}&state=auth", "YOUR_1688_ASCP_APP_KEY", AlibabaASCPUtil.REDIRECT_URL);
        string dyAuthUrl = string.Format("https://fuwu.jinritemai.com/authorize?service_id=40&state=dyauth");
        string hsAuthUrl = XiaoHongShuUtil.AuthorizationUrl;
        string wxAuthUrl = WXUtil.AuthorizationUrl;

        public DlgAddShop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills cmbPlatform with eleven code/text pairs. The code (the Option's Value) is what the
        /// platform switches throughout the form test through SelectedValue, so each code must
        /// equal the matching SocketType constant. Selecting index 0 makes TB the default platform.
        /// </summary>
        private void DlgAddShop_Load(object sender, EventArgs e)
        {
            List<Option> plateformList = new List<Option>();
            plateformList.Add(new Option("TB", "淘宝/天猫/天猫分销/淘特"));
            plateformList.Add(new Option("AL", "阿里巴巴(1688)"));
            plateformList.Add(new Option("PD", "拼多多"));
            plateformList.Add(new Option("AS", "阿里淘工厂"));
            plateformList.Add(new Option("YZ", "有赞(微商城)"));
            plateformList.Add(new Option("DY", "抖音小店"));
            plateformList.Add(new Option("KS", "快手小店"));
            plateformList.Add(new Option("HS", "小红书"));
            plateformList.Add(new Option("WX", "微信小店"));
            plateformList.Add(new Option("WD", "微店(口袋购)"));
            plateformList.Add(new Option("ZH", "折800商城"));

            // DisplayMember and ValueMember are set before DataSource, so when binding raises
            // SelectedIndexChanged, cmbPlatform_SelectedIndexChanged already receives the code
            // string from SelectedValue rather than the Option object.
            cmbPlatform.DisplayMember = "Text";
            cmbPlatform.ValueMember = "Value";
            cmbPlatform.DataSource = plateformList;
            cmbPlatform.SelectedIndex = 0;
        }

        /// <summary>
        /// Validates the name and the credential fields on the UI thread, then hands the code
        /// exchange to a worker. Each failed check shows a message, moves focus to the offending
        /// box and returns without starting any background work.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The name needs at least 2 characters after trimming. The message text is label1's
            // current caption with the full-width colon removed, so it follows whatever caption
            // cmbPlatform_SelectedIndexChanged last set.
            if (txtNick.Text.Trim().Length < 2)
            {
                MessageBox.Show("无效的" + label1.Text.Replace("：", string.Empty));
                txtNick.Focus();
                return;
            }

            // A colon after the first character marks a sub-account name; for example "shop:alice"
            // has its colon at index 4 and is refused. This test runs on the raw text, so a name
            // still carrying a platform prefix such as "PD:" is refused here too, because
            // CheckNick strips such prefixes only when the request button is used.
            if (txtNick.Text.Trim().IndexOf(":") > 0)
            {
                MessageBox.Show(label1.Text.Replace("：", string.Empty) + "不能填子账号");
                txtNick.Focus();
                return;
            }
            // pnlCommon and pnlNoAuthO sit at the same position, and whichever is visible decides
            // which inputs get checked: an authorization code, or an app key and app secret.
            if (pnlCommon.Visible)
            {
                // The placeholder text restored by txtAuthCode_Leave counts as no code. A code
                // shorter than 6 characters after trimming is refused, so "abc12" fails while
                // "abc123" passes.
                if (txtAuthCode.Text.Trim().Equals("请将得到的授权码粘贴进来") || txtAuthCode.Text.Trim().Length < 6)
                {
                    MessageBox.Show("无效的授权码");
                    txtAuthCode.Focus();
                    return;
                }
            }
            else
            {
                // Key and secret each need at least 6 trimmed characters, and the key is checked
                // first.
                if (txtAppKey.Text.Trim().Length < 6)
                {
                    MessageBox.Show("无效的Appkey");
                    txtAppKey.Focus();
                    return;
                }

                if (txtAppSecret.Text.Trim().Length < 6)
                {
                    MessageBox.Show("无效的AppSecret");
                    txtAppSecret.Focus();
                    return;
                }

            }
            // ShowWait here is paired with CancelWait in checkAuthCodeWorker_RunWorkerCompleted.
            Utility.ShowWait(this);
            BackgroundWorker checkAuthCodeWorker = new BackgroundWorker();
            checkAuthCodeWorker.DoWork += new DoWorkEventHandler(checkAuthCodeWorker_DoWork);
            checkAuthCodeWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(checkAuthCodeWorker_RunWorkerCompleted);
            // The argument always carries four strings in a fixed order: code, app key, app
            // secret, platform code. All four are sent whichever panel is visible, and
            // checkAuthCodeWorker_DoWork reads them by position.
            checkAuthCodeWorker.RunWorkerAsync(new string[] { txtAuthCode.Text.Trim(), txtAppKey.Text.Trim(), txtAppSecret.Text.Trim(), cmbPlatform.SelectedValue.ToString() });
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it touches no controls and works only from the argument
        /// array. It dispatches the code to the selected platform's exchange helper and returns
        /// that helper's ResponseResult as e.Result; the TB branch also supplies the app key from
        /// settings and the secret from Utility.
        /// </summary>
        void checkAuthCodeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] values = e.Argument as string[];
            string code = values[0];
            string appkey = values[1];
            string appsecret = values[2];
            // The platform is taken from the last element rather than a fixed index, so it still
            // resolves if more values are inserted ahead of it.
            string socketType = values[values.Length - 1];
            
            ResponseResult rr = null;

            switch (socketType)
            {
                case SocketType.TB:
                    rr = DlgTaobaoAuthorizeCS.CheckAuthCode(code, Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET);
                    break;
                case SocketType.AL:
                    rr = AlibabaUtil.RequestToken(code);
                    break;
                case SocketType.AS:
                    rr = AlibabaASCPUtil.RequestToken(code);
                    break;
                case SocketType.JD:
                    rr = DlgJDAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.WD:
                    rr = DlgWDAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.YZ:
                    rr = DlgYZAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.ZH:
                    rr = DlgZHAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.PD:
                    rr = DlgPDAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.DY:
                    rr = DlgDYAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.KS:
                    rr = DlgKSAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.HS:
                    rr = DlgHSAuthorizeCS.CheckAuthCode(code);
                    break;
                case SocketType.WX:
                    rr = DlgWXAuthorizeCS.CheckAuthCode(code);
                    break;
            }
            // Bundle carries the platform code over to the completion handler, which runs on the
            // UI thread and switches on it again to pick the matching token parser.
            rr.Bundle = socketType;

            e.Result = rr;
        }

        /// <summary>
        /// Interprets the exchange reply in three tiers: a non-OK HTTP status, an error body
        /// recognised by substring markers for TB, AL, AS and JD, and otherwise a platform-specific
        /// token parse followed by a check that the authorized account matches txtNick. Only the
        /// last tier can reach CreateShop, and every path past the disposal check ends by clearing
        /// the code box.
        /// </summary>
        void checkAuthCodeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker can finish after the user has closed the dialog; returning here keeps the
            // handler from touching disposed controls.
            if (this.IsDisposed)
            {
                return;
            }

            Utility.CancelWait(this);
            ResponseResult rr = e.Result as ResponseResult;
            string socketType = (string)rr.Bundle;
            // Any status other than HttpStatusCode.OK goes to the else branch at the end, which
            // reports the code as invalid.
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                if (rr.Text.Length > 0)
                {
                    // The error test is textual, not a parse: the body must contain both "error":
                    // and "error_description": past position 0. For example
                    // {"error":"invalid_grant","error_description":"code expired"} matches, is
                    // deserialized into TBOauthError with Newtonsoft.Json, and its description is
                    // shown; if deserializing throws, the exception goes to Utility.WriteLine and
                    // the raw body is shown instead.
                    if (Utility.ExistsString("TB,AL,AS,JD", socketType) && rr.Text.Trim().IndexOf("\"error\":") > 0 && rr.Text.Trim().IndexOf("\"error_description\":") > 0)
                    {
                        TBOauthError oauthError = null;
                        try
                        {
                            oauthError = JsonConvert.DeserializeObject(rr.Text.Trim(), typeof(TBOauthError)) as TBOauthError;
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex);
                        }
                        if (oauthError != null)
                        {
                            MessageBox.Show("授权失败：" + oauthError.error_description);
                        }
                        else
                        {
                            MessageBox.Show("授权失败：" + rr.Text.Trim());
                        }
                    }
                    else if (Utility.ExistsString("TB,AL,AS,JD", socketType) && rr.Text.Trim().IndexOf("\"code\":") > 0 && (rr.Text.Trim().IndexOf("\"error_description\":") > 0 || rr.Text.Trim().IndexOf("\"msg\":") > 0))
                    {
                        // This second error shape carries "code": together with either
                        // "error_description": or "msg":, and DlgJDAuthorizeCS.ParseErrorJson
                        // parses it for all four codes. An error value of "405" clears the code
                        // box and offers to open a subscription page; any other value shows its
                        // description.
                        TBOauthError oauthError = null;
                        try
                        {
                            oauthError = DlgJDAuthorizeCS.ParseErrorJson(rr.Text.Trim());
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex);
                        }
                        if (oauthError != null)
                        {
                            if (oauthError.error.Equals("405"))
                            {
                                txtAuthCode.Clear();
                                if (Utility.ShowQuestionDialog("会员“" + txtNick.Text + "”尚未订购《银狐库存管家-京东分店版》，是否前往订购？"))
                                {
                                    Utility.OpenWebUrl("https://fw.jd.com/16207.html");
                                }
                            }
                            else
                            {
                                MessageBox.Show("授权失败：" + oauthError.error_description);
                            }
                        }
                        else
                        {
                            MessageBox.Show("授权失败：" + rr.Text.Trim());
                        }
                    }
                    else
                    {
                        // Successful replies differ by platform in parser, identity field and
                        // expiry units. Each case compares the authorized identity with txtNick
                        // and calls CreateShop only on a match. The last argument is a platform
                        // number sent to the server as param7: 0 for TB, 3 for AL, 10 for AS, 2
                        // for JD, 5 for WD, 6 for YZ, 7 for ZH, 8 for PD, 11 for DY, 12 for KS, 13
                        // for HS, 14 for WX.
                        TBOauthResult result = null;
                        string errMsg = null;
                        switch (socketType)
                        {
                            case SocketType.TB:
                                result = TBOauthResult.ParseJson(rr.Text.Trim());
                                if (result != null)
                                {
                                    // The returned nick is trimmed and URL-decoded as UTF-8, then
                                    // compared ignoring case with the trimmed entry. TB stores
                                    // this bare nick with no platform prefix, which is the form
                                    // CheckNick's TB duplicate test compares against.
                                    string taobao_user_nick = Trans.UrlDecoder.UrlDecode(result.taobao_user_nick.Trim(), System.Text.Encoding.UTF8);
                                    if (txtNick.Text.Trim().ToLower().Equals(taobao_user_nick.ToLower()))
                                    {
                                        // Expiry moments are AppCache.SystemTime plus the reply's
                                        // second counts; with re_expires_in of 3600 the refresh
                                        // expiry lands one hour after that time. TB passes
                                        // re_expires_in and r2_expires_in, while the AL and AS
                                        // cases pass re_expires_in and expires_in.
                                        CreateShop(long.Parse(result.taobao_user_id), taobao_user_nick, result.access_token, result.refresh_token, AppCache.SystemTime.AddSeconds(result.re_expires_in), AppCache.SystemTime.AddSeconds(result.r2_expires_in), 0);
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，你授权的账号不是当前会员“" + txtNick.Text + "”.\n请关闭浏览器后再重试！");
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("授权失败，请使用分店主账号进行授权");
                                }
                                break;
                            case SocketType.AL:
                                result = AlibabaUtil.ParseOAuthJson(rr.Text.Trim());
                                if (result != null)
                                {
                                    string taobaoNick = Trans.UrlDecoder.UrlDecode(result.taobao_user_nick.Trim(), System.Text.Encoding.UTF8);
                                    string memberId = string.Empty;
                                    // The decoded AL nick may hold a member id after a vertical
                                    // bar: "shop|888" splits into nick "shop" and member id "888",
                                    // and the stored name becomes "AL:shop|888". Without a bar the
                                    // member id stays empty and the stored name ends in a bare
                                    // "|". Only the part before the bar is compared with txtNick.
                                    if (taobaoNick.IndexOf("|") > 0)
                                    {
                                        var tokens = taobaoNick.Split(new char[] { '|' });
                                        taobaoNick = tokens[0];
                                        memberId = tokens[1];
                                    }
                                    if (txtNick.Text.Trim().ToLower().Equals(taobaoNick.ToLower()))
                                    {
                                        CreateShop(long.Parse(result.taobao_user_id), SocketType.AL + ":" + taobaoNick + "|" + memberId, result.access_token, result.refresh_token, AppCache.SystemTime.AddSeconds(result.re_expires_in), AppCache.SystemTime.AddSeconds(result.expires_in), 3);
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，你授权的账号不是当前会员“" + txtNick.Text + "”.\n请关闭浏览器后再重试！");
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("授权失败，请使用分店主账号进行授权");
                                }
                                break;
                            case SocketType.AS:
                                // AS repeats the AL handling with its own parser, the AS prefix
                                // and platform number 10.
                                result = AlibabaASCPUtil.ParseOAuthJson(rr.Text.Trim());
                                if (result != null)
                                {
                                    string taobaoNick = Trans.UrlDecoder.UrlDecode(result.taobao_user_nick.Trim(), System.Text.Encoding.UTF8);
                                    string memberId = string.Empty;
                                    if (taobaoNick.IndexOf("|") > 0)
                                    {
                                        var tokens = taobaoNick.Split(new char[] { '|' });
                                        taobaoNick = tokens[0];
                                        memberId = tokens[1];
                                    }
                                    if (txtNick.Text.Trim().ToLower().Equals(taobaoNick.ToLower()))
                                    {
                                        CreateShop(long.Parse(result.taobao_user_id), SocketType.AS + ":" + taobaoNick + "|" + memberId, result.access_token, result.refresh_token, AppCache.SystemTime.AddSeconds(result.re_expires_in), AppCache.SystemTime.AddSeconds(result.expires_in), 10);
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，你授权的账号不是当前会员“" + txtNick.Text + "”.\n请关闭浏览器后再重试！");
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("授权失败，请使用分店主账号进行授权");
                                }
                                break;
                            case SocketType.JD:
                                result = DlgJDAuthorizeCS.ParseJson(rr.Text.Trim());
                                if (result != null)
                                {
                                    // The JD token reply holds no shop name to compare, so the
                                    // access token is used to fetch shop details, and the shop's
                                    // Title must equal the entered text exactly, case and spaces
                                    // included. The stored name is "JD:" plus the entered text.
                                    Top.Api.Domain.Shop shop = JdUtil.RequestJdShopInfo(string.Empty, result.access_token, true);
                                    if (shop != null)
                                    {
                                        if (txtNick.Text.Equals(shop.Title))
                                        {
                                            CreateShop(long.Parse(result.taobao_user_id), SocketType.JD + ":" + txtNick.Text, result.access_token, result.refresh_token, AppCache.SystemTime.AddSeconds(result.re_expires_in), AppCache.SystemTime.AddSeconds(result.r2_expires_in), 2);
                                        }
                                        else
                                        {
                                            MessageBox.Show("授权失败，你刚刚授权店铺名是“" + shop.Title + "”。\n请检查填写店铺名是否正确！");
                                            txtNick.Focus();
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，无法验证店铺：" + txtNick.Text);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("授权失败，未知错误");
                                }
                                break;
                            case SocketType.WD:
                                // WeiDianToken.Parse reports failure through errMsg; a non-empty
                                // errMsg counts as failure even when an object came back, and that
                                // message is what the user sees. The openid becomes the user id
                                // and shop_name is the identity compared with the entry.
                                WeiDianToken weiDianResult = WeiDianToken.Parse(rr.Text.Trim(), out errMsg);
                                if (weiDianResult != null && string.IsNullOrEmpty(errMsg))
                                {
                                    if (txtNick.Text.Equals(weiDianResult.shop_name))
                                    {
                                        CreateShop(weiDianResult.openid, SocketType.WD + ":" + weiDianResult.shop_name, weiDianResult.access_token, weiDianResult.refresh_token, AppCache.SystemTime.AddSeconds(weiDianResult.refresh_expires_in), AppCache.SystemTime.AddSeconds(weiDianResult.expires_in), 5);
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，你刚刚授权店铺是“" + weiDianResult.shop_name + "”。\n请检查填写店铺名是否正确！");
                                        txtNick.Focus();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errMsg);
                                }
                                break;
                            case SocketType.YZ:
                                YouZanToken yzResult = YouZanToken.Parse(rr.Text.Trim(), out errMsg);
                                if (yzResult != null && string.IsNullOrEmpty(errMsg))
                                {
                                    // The YZ token does not name the shop, so
                                    // YouZanUtil.RequestShopInfo fetches it. The shop's Sid
                                    // becomes the user id, and the token's refresh_expires and
                                    // expires are passed through unchanged as DateTime values.
                                    Top.Api.Domain.Shop shop = YouZanUtil.RequestShopInfo(null, yzResult.access_token);
                                    if (shop != null)
                                    {
                                        if (txtNick.Text.Equals(shop.Title))
                                        {
                                            CreateShop(shop.Sid, SocketType.YZ + ":" + shop.Title, yzResult.access_token, yzResult.refresh_token, yzResult.refresh_expires, yzResult.expires, 6);
                                        }
                                        else
                                        {
                                            MessageBox.Show("授权失败，你刚刚授权店铺是“" + shop.Title + "”。\n请检查填写店铺名是否正确！");
                                            txtNick.Focus();
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，暂时无法获取店铺信息，请晚点再重试！");
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errMsg);
                                }
                                break;
                            case SocketType.ZH:
                                // ZH compares user_nick with the untrimmed entry and, like TB,
                                // adds second counts to AppCache.SystemTime for both expiries.
                                Zhe800Token zhResult = Zhe800Token.Parse(rr.Text.Trim(), out errMsg);
                                if (zhResult != null && string.IsNullOrEmpty(errMsg))
                                {
                                    if (txtNick.Text.Equals(zhResult.user_nick))
                                    {
                                        CreateShop(zhResult.user_id, SocketType.ZH + ":" + zhResult.user_nick, zhResult.access_token, zhResult.refresh_token, AppCache.SystemTime.AddSeconds(zhResult.re_expires_in), AppCache.SystemTime.AddSeconds(zhResult.expires_in), 7);
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，你刚刚授权店铺是“" + zhResult.user_nick + "”。\n请检查填写店铺名是否正确！");
                                        txtNick.Focus();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errMsg);
                                }
                                break;
                            case SocketType.PD:
                                // PD also requires a non-empty owner_id, because that id is parsed
                                // as the user id both for CreateShop and for the data-push
                                // registration that follows it.
                                PddToken pddResult = PddToken.Parse(rr.Text.Trim(), out errMsg);
                                if (pddResult != null && !string.IsNullOrEmpty(pddResult.owner_id) && string.IsNullOrEmpty(errMsg))
                                {
                                    Top.Api.Domain.Shop shop = PinDuoDuoUtil.RequestShopInfo(null, pddResult.access_token);
                                    if (shop != null)
                                    {
                                        if (txtNick.Text.Trim().Equals(shop.Title))
                                        {
                                            CreateShop(long.Parse(pddResult.owner_id), SocketType.PD + ":" + txtNick.Text.Trim(), pddResult.access_token, pddResult.refresh_token, AppCache.SystemTime.AddSeconds(pddResult.refresh_expires_in), AppCache.SystemTime.AddSeconds(pddResult.expires_in), 8);
                                            // This call runs as soon as CreateShop has started its
                                            // worker, not after the server's reply has been
                                            // handled.
                                            PinDuoDuoUtil.AddToRDSDataPush(long.Parse(pddResult.owner_id), pddResult.access_token);
                                        }
                                        else
                                        {
                                            MessageBox.Show("授权失败，你刚刚授权店铺是“" + shop.Title + "”。\n请检查填写店铺名是否正确！");
                                            txtNick.Focus();
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，暂时无法获取店铺信息，请晚点再重试！");
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errMsg);
                                }
                                break;
                            case SocketType.DY:
                                // DY requires a non-empty shop_id, matches shop_name against the
                                // trimmed entry and stores "DY:" plus the trimmed entry; no extra
                                // shop lookup is made.
                                DouYinUtil.DYToken dyResult = DouYinUtil.DYToken.Parse(rr.Text.Trim(), out errMsg);
                                if (dyResult != null && !string.IsNullOrEmpty(dyResult.shop_id) && string.IsNullOrEmpty(errMsg))
                                {
                                    if (txtNick.Text.Trim().Equals(dyResult.shop_name))
                                    {
                                        CreateShop(long.Parse(dyResult.shop_id), SocketType.DY + ":" + txtNick.Text.Trim(), dyResult.access_token, dyResult.refresh_token, AppCache.SystemTime.AddSeconds(dyResult.refresh_expires_in), AppCache.SystemTime.AddSeconds(dyResult.expires_in), 11);
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，你刚刚授权店铺是“" + dyResult.shop_name + "”。\n请检查填写店铺名是否正确！");
                                        txtNick.Focus();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errMsg);
                                }
                                break;
                            case SocketType.KS:
                                KSToken ksResult = KSToken.Parse(rr.Text.Trim(), out errMsg);
                                if (ksResult != null && string.IsNullOrEmpty(errMsg))
                                {
                                    // KS fetches shop details with the new access token, as YZ and
                                    // PD do, and uses the shop's Sid as the user id.
                                    Top.Api.Domain.Shop shop = KuaiShouUtil.RequestShopInfo(null, ksResult.access_token);
                                    if (shop != null)
                                    {
                                        if (txtNick.Text.Trim().Equals(shop.Title))
                                        {
                                            CreateShop(shop.Sid, SocketType.KS + ":" + txtNick.Text.Trim(), ksResult.access_token, ksResult.refresh_token, AppCache.SystemTime.AddSeconds(ksResult.refresh_expires_in), AppCache.SystemTime.AddSeconds(ksResult.expires_in), 12);
                                        }
                                        else
                                        {
                                            MessageBox.Show("授权失败，你刚刚授权店铺是“" + shop.Title + "”。\n请检查填写店铺名是否正确！");
                                            txtNick.Focus();
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，暂时无法获取店铺信息，请晚点再重试！");
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errMsg);
                                }
                                break;
                            case SocketType.HS:
                                // HS requires a non-empty sellerId, and the stored name appends it
                                // after a bar: entry "shop" with sellerId "abc" gives
                                // "HS:shop|abc", while the numeric sellerIdInt is the user id.
                                // Both expiry values are used as DateTime values without adding
                                // anything.
                                XiaoHongShuUtil.XhsToken xhsResult = XiaoHongShuUtil.XhsToken.Parse(rr.Text.Trim(), out errMsg);
                                if (xhsResult != null && !string.IsNullOrEmpty(xhsResult.sellerId) && string.IsNullOrEmpty(errMsg))
                                {
                                    if (txtNick.Text.Trim().Equals(xhsResult.sellerName))
                                    {
                                        CreateShop(xhsResult.sellerIdInt, SocketType.HS + ":" + txtNick.Text.Trim() + "|" + xhsResult.sellerId, xhsResult.accessToken, xhsResult.refreshToken, xhsResult.refreshTokenExpiresAt, xhsResult.accessTokenExpiresAt, 13);
                                    }
                                    else
                                    {
                                        MessageBox.Show("授权失败，你刚刚授权店铺是“" + xhsResult.sellerName + "”。\n请检查填写店铺名是否正确！");
                                        txtNick.Focus();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errMsg);
                                }
                                break;
                            case SocketType.WX:
                                // WX checks the reply for an error object first and shows its
                                // Message; only an error-free reply is parsed as a token. The
                                // stored name appends authorizer_appid after a bar, and both
                                // expiry fields go through Utility.ParseDateTime instead of being
                                // added as seconds.
                                ResponseError wxError = WXUtil.ParseError(rr.Text.Trim());
                                if (wxError == null)
                                {
                                    WXUtil.WXToken wxResult = WXUtil.WXToken.Parse(rr.Text.Trim());
                                    if (wxResult != null && !string.IsNullOrEmpty(wxResult.shop_id))
                                    {
                                        if (txtNick.Text.Trim().Equals(wxResult.shop_name))
                                        {
                                            CreateShop(long.Parse(wxResult.shop_id), SocketType.WX + ":" + txtNick.Text.Trim() + "|" + wxResult.authorizer_appid, wxResult.access_token, wxResult.refresh_token, Utility.ParseDateTime(wxResult.refresh_expires_in), Utility.ParseDateTime(wxResult.expires_in), 14);
                                        }
                                        else
                                        {
                                            MessageBox.Show("授权失败，你刚刚授权店铺是“" + wxResult.shop_name + "”。\n请检查填写店铺名是否正确！");
                                            txtNick.Focus();
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("获取授权信息失败，请重试");
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(wxError.Message);
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                // A non-OK status is reported as an invalid code for every platform. AL
                // additionally inspects the body for an "error": marker: "405" offers a
                // subscription page, "invalid_request" gets its own message, and anything else
                // shows the description or the raw body.
                if (socketType.Equals("AL"))
                {
                    if (!string.IsNullOrEmpty(rr.Text) && rr.Text.Trim().IndexOf("\"error\":") > 0)
                    {
                        TBOauthError oauthError = null;
                        try
                        {
                            oauthError = JsonConvert.DeserializeObject(rr.Text.Trim(), typeof(TBOauthError)) as TBOauthError;
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex);
                        }
                        if (oauthError != null)
                        {
                            // The literal sits on the left of Equals, so a TBOauthError whose
                            // error field is null does not throw here.
                            if ("405".Equals(oauthError.error))
                            {
                                txtAuthCode.Clear();
                                if (Utility.ShowQuestionDialog("会员“" + txtNick.Text + "”尚未订购《银狐库存管家-阿里版》，是否前往订购？"))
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
                                MessageBox.Show("授权失败：" + oauthError.error_description);
                            }
                        }
                        else
                        {
                            MessageBox.Show("授权失败：" + rr.Text.Trim());
                        }
                    }
                    MessageBox.Show("授权码无效，请重新获取授权码");
                }
                else
                {
                    MessageBox.Show("授权码无效，请重新获取授权码");
                }
            }
            // Clearing the box after every outcome means each exchange attempt needs a freshly
            // pasted code; the placeholder only comes back once txtAuthCode_Leave runs.
            txtAuthCode.Text = string.Empty;
        }

        /// <summary>
        /// Setting DialogResult closes a dialog shown with ShowDialog. The button is also the
        /// form's CancelButton, so pressing Esc takes the same path.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void txtNick_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts authorization for the selected platform once CheckNick passes. TB first checks
        /// the account's expiry on a worker and opens its URL only from that worker's completion
        /// handler; every other code opens its URL at once and moves focus to the code box, ready
        /// for pasting.
        /// </summary>
        private void btnRequestAuthCode_Click(object sender, EventArgs e)
        {
            if (!CheckNick())
            {
                return;
            }
            string socketType = cmbPlatform.SelectedValue.ToString();
            switch (socketType)
            {
                case SocketType.TB:
                    Utility.ShowWait(this);
                    BackgroundWorker requestCheckWorker = new BackgroundWorker();
                    requestCheckWorker.DoWork += new DoWorkEventHandler(requestCheckWorker_DoWork);
                    requestCheckWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCheckWorker_RunWorkerCompleted);
                    // The name is passed as the argument because the worker must not read
                    // controls; CheckNick has already stripped any platform prefix from it.
                    requestCheckWorker.RunWorkerAsync(txtNick.Text);
                    break;
                // The other codes open a URL held in a field, except KS and HS, which read the
                // utility class's AuthorizationUrl directly.
                case SocketType.AL:
                    Utility.OpenWebUrl(alAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.JD:
                    Utility.OpenWebUrl(jdAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.WD:
                    Utility.OpenWebUrl(wdAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.YZ:
                    Utility.OpenWebUrl(yzAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.ZH:
                    Utility.OpenWebUrl(zhAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.PD:
                    Utility.OpenWebUrl(pdAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.AS:
                    Utility.OpenWebUrl(alascpAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.DY:
                    Utility.OpenWebUrl(dyAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.KS:
                    Utility.OpenWebUrl(KuaiShouUtil.AuthorizationUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.HS:
                    Utility.OpenWebUrl(XiaoHongShuUtil.AuthorizationUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case SocketType.WX:
                    Utility.OpenWebUrl(wxAuthUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
            }
        }

        /// <summary>
        /// Validates and normalises the entered name before authorization starts, and rejects names
        /// already present in AppCache.TaobaoStatusList. It rewrites txtNick.Text to drop a leading
        /// platform prefix such as "PD:", so a name copied from a stored shop name can be entered
        /// as is.
        /// </summary>
        private bool CheckNick()
        {
            // The lower bound is measured in bytes by Utility.GetStringLenInByte on the trimmed
            // text, not in characters; fewer than 4 is refused.
            if (Utility.GetStringLenInByte(txtNick.Text.Trim()) < 4)
            {
                MessageBox.Show("请输入正确的" + label1.Text.Replace("：", string.Empty));
                return false;
            }
            // Each test looks only at the start, but Replace removes every occurrence of the
            // prefix, so "JD:abcJD:x" becomes "abcx". The tests run one after another, so
            // "JD:WD:abc" loses both prefixes and ends as "abc".
            if (txtNick.Text.StartsWith("JD:"))
            {
                txtNick.Text = txtNick.Text.Replace("JD:", string.Empty);
            }
            if (txtNick.Text.StartsWith("WD:"))
            {
                txtNick.Text = txtNick.Text.Replace("WD:", string.Empty);
            }
            if (txtNick.Text.StartsWith("YZ:"))
            {
                txtNick.Text = txtNick.Text.Replace("YZ:", string.Empty);
            }
            if (txtNick.Text.StartsWith("ZH:"))
            {
                txtNick.Text = txtNick.Text.Replace("ZH:", string.Empty);
            }
            if (txtNick.Text.StartsWith("AL:"))
            {
                txtNick.Text = txtNick.Text.Replace("AL:", string.Empty);
            }
            if (txtNick.Text.StartsWith("AS:"))
            {
                txtNick.Text = txtNick.Text.Replace("AS:", string.Empty);
            }
            if (txtNick.Text.StartsWith("PD:"))
            {
                txtNick.Text = txtNick.Text.Replace("PD:", string.Empty);
            }
            if (txtNick.Text.StartsWith("DY:"))
            {
                txtNick.Text = txtNick.Text.Replace("DY:", string.Empty);
            }
            if (txtNick.Text.StartsWith("KS:"))
            {
                txtNick.Text = txtNick.Text.Replace("KS:", string.Empty);
            }
            if (txtNick.Text.StartsWith("HS:"))
            {
                txtNick.Text = txtNick.Text.Replace("HS:", string.Empty);
            }
            if (txtNick.Text.StartsWith("WX:"))
            {
                txtNick.Text = txtNick.Text.Replace("WX:", string.Empty);
            }
            // After stripping, any remaining colon, even at index 0, marks a sub-account and is
            // refused; btnOK_Click only refuses a colon after the first character.
            if (txtNick.Text.IndexOf(":") >= 0)
            {
                MessageBox.Show("请输入店铺主账号，不能填子账号");
                return false;
            }
            string socketType = cmbPlatform.SelectedValue.ToString();
            // Duplicate detection compares names ignoring case against every cached shop. TB shops
            // are stored without a prefix, so the bare name is compared; every other code compares
            // code, colon and name, so entering "Shop" under PD matches a cached "PD:shop".
            foreach (TaobaoStatus item in AppCache.TaobaoStatusList)
            {
                switch (socketType)
                {
                    case SocketType.TB:
                        if (item.Nick.ToLower().Equals(txtNick.Text.Trim().ToLower()))
                        {
                            MessageBox.Show("店铺“" + txtNick.Text + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.JD:
                        if (item.Nick.ToLower().Equals((SocketType.JD + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.AL:
                        if (item.Nick.ToLower().Equals((SocketType.AL + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.AS:
                        if (item.Nick.ToLower().Equals((SocketType.AS + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.WD:
                        if (item.Nick.ToLower().Equals((SocketType.WD + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.YZ:
                        if (item.Nick.ToLower().Equals((SocketType.YZ + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.ZH:
                        if (item.Nick.ToLower().Equals((SocketType.ZH + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.PD:
                        if (item.Nick.ToLower().Equals((SocketType.PD + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.DY:
                        if (item.Nick.ToLower().Equals((SocketType.DY + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.KS:
                        if (item.Nick.ToLower().Equals((SocketType.KS + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.HS:
                        if (item.Nick.ToLower().Equals((SocketType.HS + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                    case SocketType.WX:
                        if (item.Nick.ToLower().Equals((SocketType.WX + ":" + txtNick.Text.Trim()).ToLower()))
                        {
                            MessageBox.Show("店铺“" + item.Nick + "”已存在，请不要重复添加");
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs off the UI thread with the name as argument. A missing expiry date, or one not
        /// later than AppCache.SystemTime, yields 2; a later date yields 0. That integer is all the
        /// completion handler receives.
        /// </summary>
        void requestCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string nick = e.Argument.ToString();
            DateTime? expiryDate = FrmMultiShop.RequestExpiryDate(nick);
            if (!expiryDate.HasValue || expiryDate.Value <= AppCache.SystemTime)
            {
                e.Result = 2;
                return;
            }
            e.Result = 0;
        }

        /// <summary>
        /// Acts on the integer from requestCheckWorker_DoWork: 0 opens the TB authorization URL and
        /// focuses the code box; 2 asks whether to open a subscription page and, if the user
        /// agrees, opens it and closes the dialog with Cancel, so no shop is added in that case.
        /// </summary>
        void requestCheckWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            Utility.CancelWait(this);
            int result = (int)e.Result;
            switch (result)
            {
                case 0:
                    Utility.OpenWebUrl(authUrl);
                    this.ActiveControl = txtAuthCode;
                    break;
                case 1:
                    MessageBox.Show("会员“" + txtNick.Text + "”不是淘宝卖家，请重新输入");
                    break;
                case 2:
                    if (Utility.ShowQuestionDialog("会员“" + txtNick.Text + "”尚未订购《银狐库存管家-分店版》，是否前往订购？"))
                    {
                        Utility.OpenWebUrl("http://fuwu.taobao.com/ser/detail.html?service_code=ts-13773");
                        this.DialogResult = DialogResult.Cancel;
                    }
                    break;
            }
        }

        private void txtAuthCode_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clipboard.GetText returns an empty string when the clipboard holds no text, which then
        /// fails the length check in btnOK_Click. Assigning Text here replaces the placeholder
        /// directly, without going through txtAuthCode_Enter.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            txtAuthCode.Text = Clipboard.GetText();
        }

        /// <summary>
        /// Packages the verified account into an object array and starts the registration worker.
        /// Both expiry values are formatted here on the UI thread as "yyyy-MM-dd HH:mm:ss" text, so
        /// the worker only forwards strings and numbers. The array order must match the param1 to
        /// param7 mapping in requestCreateShopWorker_DoWork.
        /// </summary>
        private void CreateShop(long userId, string nick, string sessionKey, string refreshToken, DateTime refreshExpires, DateTime r2Expires, int platform)
        {
            Utility.ShowWait(this);
            BackgroundWorker requestCreateShopWorker = new BackgroundWorker();
            requestCreateShopWorker.DoWork += new DoWorkEventHandler(requestCreateShopWorker_DoWork);
            requestCreateShopWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(requestCreateShopWorker_RunWorkerCompleted);
            requestCreateShopWorker.RunWorkerAsync(new object[] { userId, nick, sessionKey, refreshToken, refreshExpires.ToString("yyyy-MM-dd HH:mm:ss"), r2Expires.ToString("yyyy-MM-dd HH:mm:ss"), platform });
        }

        /// <summary>
        /// Posts to Utility.GetHttpServerAddress with service SecurityService and action
        /// CreateTaobaoStatus3, mapping the seven arguments in order to param1 through param7: user
        /// id, stored name, access token, refresh token, refresh expiry, second expiry and platform
        /// number. All values travel as strings through ToString.
        /// </summary>
        void requestCreateShopWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arguments = e.Argument as object[];
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("service", "SecurityService");
            parameters.Add("action", "CreateTaobaoStatus3");
            parameters.Add("param1", arguments[0].ToString());
            parameters.Add("param2", arguments[1].ToString());
            parameters.Add("param3", arguments[2].ToString());
            parameters.Add("param4", arguments[3].ToString());
            parameters.Add("param5", arguments[4].ToString());
            parameters.Add("param6", arguments[5].ToString());
            parameters.Add("param7", arguments[6].ToString());
            // Body text and status code are copied into a ResponseResult so the completion handler
            // can apply the same status test used on the exchange path.
            ResponseResult rr = new ResponseResult();
            rr.Text = client.Post(Utility.GetHttpServerAddress(), parameters);
            rr.Status = client.StatusCode;
            client = null;
            e.Result = rr;
        }

        /// <summary>
        /// On an OK status, Utility.ParseError decides whether the body is an error. With no error
        /// the body is parsed into a TaobaoStatus, appended to AppCache.TaobaoStatusList so later
        /// CheckNick calls treat it as a duplicate, reported through HckSafeUtils, and the dialog
        /// closes with OK.
        /// </summary>
        void requestCreateShopWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            ResponseResult rr = e.Result as ResponseResult;

            Utility.CancelWait(this);
            ResponseError error = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                error = Utility.ParseError(rr.Text);
                if (error == null)
                {
                    TaobaoStatus taobaoStatus = TaobaoStatus.ParseJSON(rr.Text);
                    AppCache.TaobaoStatusList.Add(taobaoStatus);
                    HckSafeUtils.ReportAsync("添加分店:" + taobaoStatus.Nick);
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    Utility.ShowError(error);
                    // After the error is shown, code "01" closes the dialog with Cancel; any other
                    // error code leaves the dialog open so the user can try again.
                    if (error.Error.Equals("01"))
                    {
                        DialogResult = DialogResult.Cancel;
                    }
                }
            }
            else
            {
                // For a non-OK status the error shown is built from the status code, not from the
                // body.
                Utility.ShowError(Utility.ParseError(rr.Status));
            }
        }

        /// <summary>
        /// Puts the selected platform's authorization URL on the clipboard and also shows it in
        /// DlgCopyOAuth2Url, for when no browser can be opened. The URL choices mirror
        /// btnRequestAuthCode_Click, but TB here goes straight to its URL without the expiry check
        /// done there.
        /// </summary>
        private void btnCopyUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string socketType = cmbPlatform.SelectedValue.ToString();
            DlgCopyOAuth2Url f;
            switch (socketType)
            {
                case SocketType.TB:
                    ClipboardSetText(authUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = authUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.AL:
                    ClipboardSetText(alAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = alAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.JD:
                    ClipboardSetText(jdAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = jdAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.WD:
                    ClipboardSetText(wdAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = wdAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.YZ:
                    ClipboardSetText(yzAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = yzAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.ZH:
                    ClipboardSetText(zhAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = zhAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.PD:
                    ClipboardSetText(pdAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = pdAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.AS:
                    ClipboardSetText(alascpAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = alascpAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.DY:
                    ClipboardSetText(dyAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = dyAuthUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.KS:
                    ClipboardSetText(KuaiShouUtil.AuthorizationUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = KuaiShouUtil.AuthorizationUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.HS:
                    ClipboardSetText(XiaoHongShuUtil.AuthorizationUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = XiaoHongShuUtil.AuthorizationUrl;
                    f.ShowDialog(this);
                    break;
                case SocketType.WX:
                    ClipboardSetText(wxAuthUrl);
                    f = new DlgCopyOAuth2Url();
                    f.OauthUrl = wxAuthUrl;
                    f.ShowDialog(this);
                    break;
            }
        }

        /// <summary>
        /// Clipboard.SetText throws ExternalException when the clipboard cannot be opened, for
        /// instance while another process holds it; catching it here lets the copy dialog that
        /// follows still open with the URL.
        /// </summary>
        void ClipboardSetText(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                MessageBox.Show("复制失败，粘贴板操作被拦截");
            }
        }

        /// <summary>
        /// The placeholder is kept as real text in the box. Entering clears it only when the
        /// trimmed text equals the placeholder exactly, so a typed or pasted code is left alone.
        /// </summary>
        private void txtAuthCode_Enter(object sender, EventArgs e)
        {
            if (txtAuthCode.Text.Trim().Equals("请将得到的授权码粘贴进来"))
            {
                txtAuthCode.Text = string.Empty;
            }
        }

        /// <summary>
        /// Leaving an empty or whitespace-only box puts the placeholder back, and btnOK_Click
        /// treats that text as no code.
        /// </summary>
        private void txtAuthCode_Leave(object sender, EventArgs e)
        {
            if (txtAuthCode.Text.Trim().Length <= 0)
            {
                txtAuthCode.Text = "请将得到的授权码粘贴进来";
            }
        }

        /// <summary>
        /// Runs on every platform change, including the one raised when Load binds the list. It
        /// shows pnlCommon and hides pnlNoAuthO before updating captions, so btnOK_Click validates
        /// the code-entry path. The label1 caption set here also feeds the messages in btnOK_Click
        /// and CheckNick.
        /// </summary>
        private void cmbPlatform_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlCommon.Visible = true;
            pnlNoAuthO.Visible = false;
            string socketType = cmbPlatform.SelectedValue.ToString();
            switch (socketType)
            {
                case SocketType.TB:
                    btnRequestAuthCode.Text = "登录淘宝，获取授权码(&G)";
                    label1.Text = "会员账号：";
                    break;
                case SocketType.AL:
                    btnRequestAuthCode.Text = "登录1688，获取授权码(&G)";
                    label1.Text = "会员账号：";
                    break;
                case SocketType.JD:
                    btnRequestAuthCode.Text = "登录京东，获取授权码(&G)";
                    label1.Text = "店铺名称：";
                    break;
                case SocketType.WD:
                    btnRequestAuthCode.Text = "登录微店，获取授权码(&G)";
                    label1.Text = "店铺名称：";
                    break;
                case SocketType.YZ:
                    btnRequestAuthCode.Text = "登录有赞，获取授权码(&G)";
                    label1.Text = "店铺名称：";
                    break;
                case SocketType.ZH:
                    btnRequestAuthCode.Text = "登录折800商城，获取授权码(&G)";
                    label1.Text = "店铺名称：";
                    break;
                case SocketType.PD:
                    btnRequestAuthCode.Text = "登录拼多多，获取授权码(&G)";
                    label1.Text = "店铺名称：";
                    break;
                case SocketType.AS:
                    btnRequestAuthCode.Text = "登录阿里ASCP平台，获取授权码(&G)";
                    label1.Text = "供应商名：";
                    break;
                case SocketType.DY:
                    label1.Text = "店铺名称：";
                    btnRequestAuthCode.Text = "登录商家后台，获取授权码(&G)";
                    break;
                case SocketType.KS:
                    label1.Text = "商家名称：";
                    btnRequestAuthCode.Text = "登录商家后台，获取授权码(&G)";
                    break;
                case SocketType.HS:
                    label1.Text = "店铺名称：";
                    btnRequestAuthCode.Text = "登录商家后台，获取授权码(&G)";
                    break;
                case SocketType.WX:
                    label1.Text = "店铺名称：";
                    btnRequestAuthCode.Text = "登录小店后台，获取授权码(&G)";
                    break;
            }
        }
    }
}
