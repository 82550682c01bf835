/*
 * Supplies the platform-specific steps to the DlgAuthorizeCS base: an authorize URL using the
 * store's AppKey with the out-of-band redirect, and a request that swaps the authorization code
 * for tokens through a form POST. SaveToken then checks the response and returns null on success
 * or a message to show. It refuses error replies, replies without an access token, and tokens
 * issued to an account whose nick differs from the store's. Only after those checks does it call
 * SetToken and UpdateSession.
 */
using System;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 淘宝/天猫店铺重新授权（OAuth2 授权码，店铺自己的 AppKey 或软件的 AppKey）。
    /// </summary>
    public class DlgTaobaoAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "淘宝"; } }

        protected override string AuthorizeUrl
        {
            // The redirect_uri here must equal the one sent with the code exchange in
            // CheckAuthCode.
            get { return "https://oauth.taobao.com/authorize?response_type=code&redirect_uri=urn:ietf:wg:oauth:2.0:oob&scope=item&client_id=" + TbStatus.AppKey; }
        }

        /// <summary>
        /// This method is public and static, so callers can exchange a code with any key pair, not
        /// only the store's.
        /// </summary>
        public static ResponseResult CheckAuthCode(string code, string appKey, string appSecret)
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("grant_type", "authorization_code");
            values.Add("code", code);
            values.Add("client_id", appKey);
            values.Add("client_secret", appSecret);
            values.Add("redirect_uri", "urn:ietf:wg:oauth:2.0:oob");
            // The token endpoint comes from the system setting TopOAuthUrl, or the default when
            // that setting is absent.
            return Post(AppCache.GetSystemSettingValue("TopOAuthUrl", "https://oauth.taobao.com/token"), values);
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code, TbStatus.AppKey, TbStatus.AppSecret);
        }

        protected override string SaveToken(string text)
        {
            // Testing > 0 is enough because a JSON object starts with "{", so the key can never
            // sit at index 0.
            if (text.IndexOf("\"error\":") > 0)
            {
                TBOauthError error = JsonConvert.DeserializeObject<TBOauthError>(text);
                return "授权失败：" + error.error_description;
            }
            TBOauthResult result = TBOauthResult.ParseJson(text);
            if (result == null || string.IsNullOrEmpty(result.access_token))
            {
                return "授权失败：" + text;
            }
            // The nick is URL-decoded as UTF-8, then compared with the store's nick ignoring case.
            string nick = Trans.UrlDecoder.UrlDecode(result.taobao_user_nick, System.Text.Encoding.UTF8);
            if (!TbStatus.Nick.Equals(nick, StringComparison.OrdinalIgnoreCase))
            {
                return "授权失败，你授权的账号是“" + nick + "”。\n请使用店铺“" + TbStatus.Nick + "”的主账号登录淘宝！";
            }
            // Both expiry times are the current system time plus the second counts returned in the
            // response.
            SetToken(result.access_token, result.refresh_token, AppCache.SystemTime.AddSeconds(result.r2_expires_in), AppCache.SystemTime.AddSeconds(result.re_expires_in));
            // UpdateSession receives the user id from the response, while the session key, refresh
            // token and expiries are taken from TbStatus.
            return UpdateSession("UpdateTBSession", result.taobao_user_id, TbStatus.Nick, TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires) ? null : "保存授权失败，请重试";
        }
    }
}
