/*
 * Turns an authorization reply into a token. The string overload parses the JSON and, when an
 * access_token is present, passes the object to the JsonObject overload; otherwise it builds an
 * error message and returns null. Fields missing from the reply keep their defaults.
 */
using System;
using System.Linq;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows
{
    public class KSToken
    {
        public string access_token;
        /// <summary>
        /// Defaults to 86400 × 2 = 172800 when the reply has no expires_in; refresh_expires_in
        /// likewise defaults to 86400 × 30 = 2592000.
        /// </summary>
        public int expires_in = 86400 * 2;
        public string refresh_token;
        public int refresh_expires_in = 86400 * 30;
        public string open_id;
        /// <summary>
        /// Neither Parse overload sets this field.
        /// </summary>
        public string name;

        public static KSToken Parse(JsonObject json)
        {
            KSToken token = new KSToken();
            if (json.Contains("access_token"))
            {
                token.access_token = json["access_token"].ToString();
            }
            if (json.Contains("expires_in"))
            {
                // int.Parse throws on text that is not an integer; through the string overload
                // that becomes an error message and a null token.
                token.expires_in = int.Parse(json["expires_in"].ToString());
            }
            if (json.Contains("refresh_token"))
            {
                token.refresh_token = json["refresh_token"].ToString();
            }
            // The reply key here is refresh_token_expires_in, which differs from the field's own
            // name.
            if (json.Contains("refresh_token_expires_in"))
            {
                token.refresh_expires_in = int.Parse(json["refresh_token_expires_in"].ToString());
            }
            if (json.Contains("open_id"))
            {
                token.open_id = json["open_id"].ToString();
            }
           
            return token;
        }

        public static KSToken Parse(string text, out string errorMsg)
        {
            errorMsg = null;
            KSToken token = null;
            JsonObject json = new JsonObject();
            try
            {
                System.IO.StringReader sr = new System.IO.StringReader(text);
                JsonTextReader reader = new JsonTextReader(sr);
                json.Import(reader);
                if (json.Contains("access_token"))
                {
                    token = Parse(json);
                }
                else
                {
                    // A reply without access_token counts as a failure: the parsed error's message
                    // is used when one is found, and otherwise the raw reply text is quoted.
                    ResponseError error = KuaiShouUtil.ParseError(json);
                    if (error != null)
                    {
                        errorMsg = "授权失败：" + error.Message;
                    }
                    else
                    {
                        errorMsg = "授权失败，缺少返回结果：" + text;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                // Parse and conversion failures also return null, with the exception's message.
                errorMsg = "授权失败：" + ex.Message;
            }
            return token;
        }
    }
}
