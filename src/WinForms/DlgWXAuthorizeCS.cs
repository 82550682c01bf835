/*
 * Supplies the WeChat-shop parts of DlgAuthorizeCS. The authorize URL comes from WXUtil, and the
 * token request posts the code to the program's own HTTP server as a SecurityService/QueryWXAuth
 * call. SaveToken checks the reply and stores the token both locally and through a server session
 * update.
 */
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 微信小店重新授权：授权码由服务端（第三方平台）换取店铺令牌。
    /// </summary>
    public class DlgWXAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "微信小店"; } }

        protected override string AuthorizeUrl
        {
            get { return WXUtil.AuthorizationUrl; }
        }

        /// <summary>
        /// This method is static, so it can be called without a dialog; the code is sent as param1,
        /// and the reply text and status come back unparsed in the ResponseResult.
        /// </summary>
        public static ResponseResult CheckAuthCode(string code)
        {
            NameValueCollection values = new NameValueCollection();
            values.Add("service", "SecurityService");
            values.Add("action", "QueryWXAuth");
            values.Add("param1", code);
            return Post(Utility.GetHttpServerAddress(), values);
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code);
        }

        /// <summary>
        /// Returns null on success and otherwise the message to show; the checks run in order: an
        /// error in the reply, then a missing shop_id, then a shop name different from ShopName.
        /// </summary>
        protected override string SaveToken(string text)
        {
            ResponseError error = WXUtil.ParseError(text);
            if (error != null)
            {
                return error.Message;
            }
            WXUtil.WXToken token = WXUtil.WXToken.Parse(text);
            if (token == null || string.IsNullOrEmpty(token.shop_id))
            {
                return "获取授权信息失败，请重试";
            }
            if (!ShopName.Equals(token.shop_name))
            {
                return "授权失败，你刚刚授权店铺是“" + token.shop_name + "”。\n请使用店铺“" + ShopName + "”的账号授权！";
            }
            // The reply's two expiry fields are turned into DateTime values by
            // Utility.ParseDateTime before they are stored.
            SetToken(token.access_token, token.refresh_token, Utility.ParseDateTime(token.expires_in), Utility.ParseDateTime(token.refresh_expires_in));
            // The update sends the shop_id together with the values now held in TbStatus; a false
            // result becomes the save-failed message.
            return UpdateSession("UpdateWXSession", token.shop_id, TbStatus.Nick, TbStatus.SessionKey, TbStatus.RefreshToken, TbStatus.R2Expires, TbStatus.RefreshExpires) ? null : "保存授权失败，请重试";
        }
    }
}
