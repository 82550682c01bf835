/*
 * Adapts the base reauthorization dialog to one store platform by supplying its name,
 * authorization URL and token exchange. SaveToken parses the returned text, confirms the seller
 * matches the shop being reauthorized, and then stores and persists the tokens. It returns null on
 * success or a message to show on failure.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 小红书店铺重新授权。
    /// </summary>
    public class DlgHSAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "小红书"; } }

        protected override string AuthorizeUrl
        {
            get { return XiaoHongShuUtil.AuthorizationUrl; }
        }

        public static ResponseResult CheckAuthCode(string code)
        {
            return XiaoHongShuUtil.RequestToken(code);
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code);
        }

        protected override string SaveToken(string text)
        {
            string error;
            XiaoHongShuUtil.XhsToken token = XiaoHongShuUtil.XhsToken.Parse(text, out error);
            // A missing token, an empty sellerId or any parse error is rejected. The parse error
            // is returned, or a fallback message that includes the raw text.
            if (token == null || string.IsNullOrEmpty(token.sellerId) || !string.IsNullOrEmpty(error))
            {
                return error ?? "授权失败：" + text;
            }
            // This stops a login with a different store's account from binding that store's tokens
            // to this shop.
            if (!ShopName.Equals(token.sellerName))
            {
                return "授权失败，你刚刚授权店铺是“" + token.sellerName + "”。\n请使用店铺“" + ShopName + "”的账号授权！";
            }
            SetToken(token.accessToken, token.refreshToken, token.accessTokenExpiresAt, token.refreshTokenExpiresAt);
            // TbStatus is read after SetToken. A false result becomes a retry message and true
            // gives null.
            return XiaoHongShuUtil.UpdateHSSessionKey(token.sellerIdInt, TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires) ? null : "保存授权失败，请重试";
        }
    }
}
