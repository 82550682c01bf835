/*
 * Builds an access-token object from an authorization JSON reply, or returns null with a readable
 * error message. The string overload parses the text, unwraps the response object when present and
 * hands it to the JsonObject overload. Otherwise it turns the error body into a message.
 */
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using System;
using System.Linq;

namespace Evmenia.DranoNo.Windows
{
    public  class PddToken
    {
        public string access_token = null;
        /// <summary>
        /// Defaults used when the reply omits the matching expiry key.
        /// </summary>
        public int expires_in = 86400;
        public string refresh_token = null;
        public int refresh_expires_in = 60 * 60 * 24 * 30;//30天
        public string owner_id = null;
        public string owner_name = null;

        public static PddToken Parse(JsonObject json)
        {
            PddToken token = new PddToken();
            if (json.Contains("access_token"))
            {
                token.access_token = json["access_token"].ToString();
            }

            if (json.Contains("expires_in"))
            {
                // int.Parse throws on a non-numeric value. Through the string overload that
                // becomes an error message and a null token.
                token.expires_in = int.Parse(json["expires_in"].ToString());
            }
            if (json.Contains("refresh_token"))
            {
                token.refresh_token = json["refresh_token"].ToString();
            }
            if (json.Contains("refresh_token_expires_in"))
            {
                token.refresh_expires_in = int.Parse(json["refresh_token_expires_in"].ToString());
            }
            if (json.Contains("owner_id"))
            {
                token.owner_id = json["owner_id"].ToString();
            }
            if (json.Contains("owner_name"))
            {
                token.owner_name = json["owner_name"].ToString();
            }
            return token;
        }

        public static PddToken Parse(string text, out string errorMsg)
        {
            errorMsg = null;
            PddToken token = null;
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new System.IO.StringReader(text)));

                if (json.Contains("pop_auth_token_create_response"))
                {
                    // The token fields sit inside this wrapper object, not at the top level.
                    json = json["pop_auth_token_create_response"] as JsonObject;
                    token=Parse(json);
                }
                else
                {
                    ResponseError re = PinDuoDuoUtil.ParseError(json);
                    if(re!=null)
                    {
                        // An expired-code error is reworded to ask for a new authorization code.
                        // All other error texts pass through unchanged.
                        if (re.Message.Contains("code已过期"))
                        {
                            re.Message = "授权码无效，请重新获取授权码";
                        }
                        errorMsg = re.Message;
                    }
                    else
                    {
                        errorMsg = "授权失败，缺少返回结果：" + text;
                    }
                }
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                errorMsg = "授权失败：" + e.Message;
            }
            // Null whenever errorMsg was set. A non-null token means the wrapper was found and
            // parsed.
            return token;
        }
    }

    
}
