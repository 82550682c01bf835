/*
 * Supplies the Youzan parts of DlgAuthorizeCS. The authorize URL is built from YouZanUtil's client
 * id and redirect URL, and the token request posts JSON directly to Youzan. SaveToken parses the
 * token, fetches the shop and compares its title with ShopName, then stores the token locally and
 * through YouZanUtil.
 */
using Jayrock.Json;
using Top.Api.Domain;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 有赞店铺重新授权。
    /// </summary>
    public class DlgYZAuthorizeCS : DlgAuthorizeCS
    {
        protected override string PlatformName { get { return "有赞"; } }

        protected override string AuthorizeUrl
        {
            get { return string.Format("https://diy.youzanyun.com/oauth/authorize?client_id={0}&response_type=code&state=auth&redirect_uri={1}", YouZanUtil.CLIENT_ID, YouZanUtil.REDIRECT_URL); }
        }

        public static ResponseResult CheckAuthCode(string code)
        {
            JsonObject request = new JsonObject();
            request.Put("client_id", YouZanUtil.CLIENT_ID);
            request.Put("client_secret", YouZanUtil.CLIENT_SECRET);
            request.Put("authorize_type", "authorization_code");
            request.Put("code", code);
            request.Put("redirect_uri", YouZanUtil.REDIRECT_URL);
            MyWebClient client = new MyWebClient();
            client.Encoding = System.Text.Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            // The token URL is API_URL_PREFIX cut before its last '/' with /auth/token appended,
            // so ".../api" becomes ".../auth/token"; the prefix needs a '/', because LastIndexOf
            // returns -1 otherwise and Substring(0, -1) throws.
            result.Text = client.Post(YouZanUtil.API_URL_PREFIX.Substring(0, YouZanUtil.API_URL_PREFIX.LastIndexOf('/')) + "/auth/token", client.Encoding.GetBytes(request.ToString()), "application/json");
            // The body goes back unparsed, along with the client's status code, and SaveToken
            // parses it later.
            result.Status = client.StatusCode;
            return result;
        }

        protected override ResponseResult RequestToken(string code)
        {
            return CheckAuthCode(code);
        }

        protected override string SaveToken(string text)
        {
            string error;
            YouZanToken token = YouZanToken.Parse(text, out error);
            if (token == null || !string.IsNullOrEmpty(error))
            {
                // The + binds tighter than ??, so this returns the parser's error when there is
                // one and otherwise the prefix followed by the raw reply text.
                return error ?? "授权失败：" + text;
            }
            // The token is matched to a shop through the shop info fetched with the new access
            // token; a null result fails before any token is stored.
            Shop shop = YouZanUtil.RequestShopInfo(null, token.access_token);
            if (shop == null)
            {
                return "授权失败，暂时无法获取店铺信息，请晚点再重试！";
            }
            if (!ShopName.Equals(shop.Title))
            {
                return "授权失败，你刚刚授权店铺是“" + shop.Title + "”。\n请使用店铺“" + ShopName + "”的账号授权！";
            }
            // Expiry values are passed on as the token holds them, with no conversion here.
            SetToken(token.access_token, token.refresh_token, token.expires, token.refresh_expires);
            return YouZanUtil.UpdateYZSessionKey(TbStatus.Nick, token.access_token, token.refresh_token, token.expires, token.refresh_expires) ? null : "保存授权失败，请重试";
        }
    }
}
