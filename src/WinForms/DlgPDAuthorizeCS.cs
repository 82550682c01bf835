/*
 * Re-authorizes an existing Pinduoduo shop. The base dialog runs the flow, and this class supplies
 * the name, the authorization page and the token exchange. SaveToken turns the returned text into
 * stored credentials, returning null on success or a message for the user.
 */
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 拼多多店铺重新授权。
    /// </summary>
    public class DlgPDAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "拼多多"; } }

        protected override string AuthorizeUrl
        {
            // The client id and redirect address are filled into the authorization page's query
            // string.
            get { return string.Format("http://mms.pinduoduo.com/open.html?response_type=code&client_id={0}&redirect_uri={1}&state=auth", PinDuoDuoUtil.CLIENT_ID, PinDuoDuoUtil.REDIRECT_URL); }
        }

        /// <summary>
        /// Public and static so a code can be exchanged without opening the dialog; RequestToken
        /// only forwards here.
        /// </summary>
        public static ResponseResult CheckAuthCode(string code)
        {
            return PinDuoDuoUtil.RequestTokenCS(code);
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code);
        }

        protected override string SaveToken(string text)
        {
            string error;
            PddToken token = PddToken.Parse(text, out error);
            // Unlike the other platforms, an empty owner_id also fails, since it later becomes the
            // key of the saved record.
            if (token == null || string.IsNullOrEmpty(token.owner_id) || !string.IsNullOrEmpty(error))
            {
                return error ?? "授权失败：" + text;
            }
            // The new token is used to look up which shop granted access, so a login with another
            // shop's account is refused before anything is stored.
            Shop shop = PinDuoDuoUtil.RequestShopInfo(null, token.access_token);
            if (shop == null)
            {
                return "授权失败，暂时无法获取店铺信息，请晚点再重试！";
            }
            if (!ShopName.Equals(shop.Title))
            {
                return "授权失败，你刚刚授权店铺是“" + shop.Title + "”。\n请使用店铺“" + ShopName + "”的账号授权！";
            }
            SetToken(token.access_token, token.refresh_token, AppCache.SystemTime.AddSeconds(token.expires_in), AppCache.SystemTime.AddSeconds(token.refresh_expires_in));
            // The shop record is keyed by owner_id parsed as a long, so a non-numeric value throws
            // a FormatException. The values saved are read from TbStatus after SetToken, not from
            // the parsed token.
            return PinDuoDuoUtil.UpdatePDSessionKey(long.Parse(token.owner_id), TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires) ? null : "保存授权失败，请重试";
        }
    }
}
