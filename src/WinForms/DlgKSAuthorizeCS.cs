/*
 * Re-authorizes an existing shop on the short-video shop platform. The base dialog runs the flow,
 * and this class supplies the platform name, the authorization page and the token exchange.
 * SaveToken returns null on success and a message for the user on any failure.
 */
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 快手小店重新授权。
    /// </summary>
    public class DlgKSAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "快手小店"; } }

        protected override string AuthorizeUrl
        {
            get { return KuaiShouUtil.AuthorizationUrl; }
        }

        /// <summary>
        /// Public and static so a code can be exchanged without opening the dialog; RequestToken
        /// only forwards here.
        /// </summary>
        public static ResponseResult CheckAuthCode(string code)
        {
            return KuaiShouUtil.RequestToken(code);
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code);
        }

        protected override string SaveToken(string text)
        {
            string error;
            KSToken token = KSToken.Parse(text, out error);
            if (token == null || !string.IsNullOrEmpty(error))
            {
                return error ?? "授权失败：" + text;
            }
            // The new token is used to look up which shop actually granted access, so a login with
            // another shop's account is refused before anything is stored.
            Shop shop = KuaiShouUtil.RequestShopInfo(null, token.access_token);
            if (shop == null)
            {
                return "授权失败，暂时无法获取店铺信息，请晚点再重试！";
            }
            if (!ShopName.Equals(shop.Title))
            {
                return "授权失败，你刚刚授权店铺是“" + shop.Title + "”。\n请使用店铺“" + ShopName + "”的账号授权！";
            }
            // Expiries are absolute: an expires_in of 86400 gives AppCache.SystemTime plus one
            // day. The save below reads TbStatus after this call and keys the record by shop.Sid.
            SetToken(token.access_token, token.refresh_token, AppCache.SystemTime.AddSeconds(token.expires_in), AppCache.SystemTime.AddSeconds(token.refresh_expires_in));
            return KuaiShouUtil.UpdateKSSessionKey(shop.Sid, TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires) ? null : "保存授权失败，请重试";
        }
    }
}
