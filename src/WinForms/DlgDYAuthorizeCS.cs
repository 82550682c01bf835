/*
 * Fills in the shop-specific parts of the DlgAuthorizeCS reauthorization flow: display name,
 * authorize address, token exchange through DouYinUtil, and SaveToken, which checks and persists
 * the result.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 抖店重新授权。
    /// </summary>
    public class DlgDYAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "抖店"; } }

        protected override string AuthorizeUrl
        {
            get { return "https://fuwu.jinritemai.com/authorize?service_id=40&state=dyauth"; }
        }

        /// <summary>
        /// Static, so the code exchange can run without a dialog; RequestToken just forwards here.
        /// </summary>
        public static ResponseResult CheckAuthCode(string code)
        {
            return DouYinUtil.RequestToken(code);
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code);
        }

        /// <summary>
        /// Returns null on success, otherwise the message to show.
        /// </summary>
        protected override string SaveToken(string text)
        {
            string error;
            DouYinUtil.DYToken token = DouYinUtil.DYToken.Parse(text, out error);
            if (token == null || string.IsNullOrEmpty(token.shop_id) || !string.IsNullOrEmpty(error))
            {
                // With no parse error but no shop id, the raw response text is shown.
                return error ?? "授权失败：" + text;
            }
            // Rejects tokens for any shop other than ShopName.
            if (!ShopName.Equals(token.shop_name))
            {
                return "授权失败，你刚刚授权店铺是“" + token.shop_name + "”。\n请使用店铺“" + ShopName + "”的账号授权！";
            }
            // Expiry values are seconds from AppCache.SystemTime, e.g. 3600 gives one hour later;
            // this runs before the save, which reads TbStatus.
            SetToken(token.access_token, token.refresh_token, AppCache.SystemTime.AddSeconds(token.expires_in), AppCache.SystemTime.AddSeconds(token.refresh_expires_in));
            return DouYinUtil.UpdateDYSessionKey(long.Parse(token.shop_id), TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires) ? null : "保存授权失败，请重试";
        }
    }
}
