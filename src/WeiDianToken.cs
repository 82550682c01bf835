/*
 * Turns an authorization response into a WeiDianToken. The text overload reads the JSON and passes
 * its result object to the JsonObject overload, which copies whichever token fields are present.
 * When there is no result, it builds an error message from status_reason or from the raw text
 * instead. On failure it returns null with errorMsg set, except when a status object lacks
 * status_reason, where both stay null.
 */
using System;
using System.IO;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows
{
    public class WeiDianToken
    {
        public string access_token;
        public Int32 expires_in;
        /// <summary>
        /// Neither Parse overload assigns this, so every parsed token keeps the default.
        /// </summary>
        public Int32 refresh_expires_in = 2591940;//30天

        public string refresh_token;
        public long openid;
        public string shop_name;
        public string scope;

        public static WeiDianToken Parse(JsonObject json)
        {
            WeiDianToken ret = new WeiDianToken();
            if (json.Contains("access_token"))
            {//服务商授权
                ret.access_token = json["access_token"].ToString();
            }
            // expire_in wins over expires_in; when neither key is present, expires_in stays 0.
            if (json.Contains("expire_in"))
            {
                // Int32.Parse throws on non-numeric text, and only the text overload catches that.
                ret.expires_in = Int32.Parse(json["expire_in"].ToString());
            }
            else if (json.Contains("expires_in"))
            {
                ret.expires_in = Int32.Parse(json["expires_in"].ToString());
            }
            if (json.Contains("refresh_token"))
            {
                ret.refresh_token = json["refresh_token"].ToString();
            }
            if (json.Contains("openid"))
            {
                ret.openid = long.Parse(json["openid"].ToString());
            }
            if (json.Contains("shop_name"))
            {
                ret.shop_name = json["shop_name"].ToString();
            }
            if (json.Contains("scope"))
            {
                ret.scope = json["scope"].ToString();
            }
            return ret;

        }

        public static WeiDianToken Parse(String text, out string errorMsg)
        {
            errorMsg = null;
            WeiDianToken ret = null;
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(text)));
                if (json.Contains("result"))
                {
                    JsonObject resultObj = json["result"] as JsonObject;
                    ret = WeiDianToken.Parse(resultObj);
                } 
                else if (json.Contains("status"))
                {
                    JsonObject statusObj = json["status"] as JsonObject;
                    if (statusObj.Contains("status_reason"))
                    {
                        errorMsg = "授权失败：" + statusObj["status_reason"].ToString();
                    }
                }
                else
                {
                    errorMsg = "授权失败，缺少返回结果：" + text;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                errorMsg = "授权失败：" + ex.Message;
            }
            return ret;

        }
    }
}
