/*
 * Supplies the Zhe800 parts of DlgAuthorizeCS. The authorize URL uses Zhe800Util's client id and
 * redirect URI, and the token request form-posts an authorization_code grant to API_URL +
 * "/oauth/token". SaveToken checks the parsed token's user_nick against ShopName before storing
 * it.
 */
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 折800店铺重新授权。
    /// </summary>
    public class DlgZHAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "折800"; } }

        protected override string AuthorizeUrl
        {
            get { return string.Format("https://openapi.zhe800.com/oauth/code?client_id={0}&response_type=code&state=auth&redirect_uri={1}", Zhe800Util.CLIENT_ID, Zhe800Util.REDIRECT_URL); }
        }

        public static ResponseResult CheckAuthCode(string code)
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("grant_type", "authorization_code");
            values.Add("code", code);
            values.Add("client_id", Zhe800Util.CLIENT_ID);
            values.Add("client_secret", Zhe800Util.CLIENT_SECRET);
            values.Add("redirect_uri", Zhe800Util.REDIRECT_URL);
            return Post(Zhe800Util.API_URL + "/oauth/token", values);
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code);
        }

        protected override string SaveToken(string text)
        {
            string error;
            Zhe800Token token = Zhe800Token.Parse(text, out error);
            // A null token or a non-empty error both fail; when the parser gives no error text,
            // the raw reply is shown after the prefix.
            if (token == null || !string.IsNullOrEmpty(error))
            {
                return error ?? "授权失败：" + text;
            }
            // The shop is identified by user_nick taken from the token reply itself, with no
            // separate shop lookup.
            if (!ShopName.Equals(token.user_nick))
            {
                return "授权失败，你刚刚授权店铺是“" + token.user_nick + "”。\n请使用店铺“" + ShopName + "”的账号授权！";
            }
            // expires_in and re_expires_in count seconds from AppCache.SystemTime; for example,
            // 86400 gives an expiry one day after that time.
            SetToken(token.access_token, token.refresh_token, AppCache.SystemTime.AddSeconds(token.expires_in), AppCache.SystemTime.AddSeconds(token.re_expires_in));
            // user_id is turned into text with ToString for the update; the other values are read
            // from TbStatus after SetToken.
            return UpdateSession("UpdateZHSession", token.user_id.ToString(), TbStatus.Nick, TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires) ? null : "保存授权失败，请重试";
        }
    }
}
