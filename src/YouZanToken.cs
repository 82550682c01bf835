/*
 * Holds a token set read from a JSON reply. The string overload parses the text with Jayrock and
 * passes a non-null data object to the JsonObject overload; any other reply becomes an error
 * message. The JsonObject overload copies whichever fields are present and derives refresh_expires
 * from expires.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    ///  YouZanToken类
    /// </summary>
    public class YouZanToken
    {

        /// <summary>
        /// A missing key leaves its field at the default: null for strings and DateTime.MinValue
        /// for dates.
        /// </summary>
        public string access_token;
        public DateTime expires;
        public string token_type;

	public string refresh_token;
	public DateTime refresh_expires;

        /// <summary>
        /// 解析JSON文本
        /// {"access_token":"<access_token>","token_type":"bearer","expires":1409108090103,"scope":"..."}
        /// {"refresh_token":"<refresh_token>","expires":1409108090860,"access_token":"<access_token>","token_type":"bearer"}
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static YouZanToken Parse(JsonObject json) {
            YouZanToken token = new YouZanToken();
            if (json.Contains("access_token")) {
                token.access_token = json["access_token"].ToString();
            }
            if (json.Contains("expires")) {
                // The expires value must be integer text; otherwise long.Parse throws, and the
                // string overload catches it.
                token.expires = YouZanUtil.ParseDateTime(long.Parse(json["expires"].ToString()));
                //refresh_token有效期为28天,根据有赞文档：如果超出了refresh_token有效期，授权关系将无法继续
                token.refresh_expires = token.expires.AddDays(28);
            }
            if (json.Contains("token_type")) {
                token.token_type = json["token_type"].ToString();
            }
	    if (json.Contains("refresh_token")) {
		token.refresh_token = json["refresh_token"].ToString();
	    }
            return token;
        }

        /// <summary>
        /// Returns null whenever there is no data object. errorMsg is set in those cases, except
        /// when success is present and true, where both come back null.
        /// </summary>
        public static YouZanToken Parse(string text, out string errorMsg) {
            errorMsg = null;
            YouZanToken token = null;
            JsonObject reply = new JsonObject();
            try {
                reply.Import(new JsonTextReader(new StringReader(text)));
                if (reply.Contains("data") && reply["data"]!=null) {
                    JsonObject data = reply["data"] as JsonObject;
                    token = Parse(data);
                } else if (reply.Contains("success")) {
                    bool success = bool.Parse(reply["success"].ToString());
                    if (!success) {
                        // Code 1005 gets its own expired-code message; other failures use the
                        // reply's message field.
                        if (reply.Contains("code") && "1005".Equals(reply["code"].ToString())) {
                            errorMsg = "授权失败：授权码无效或已过期(超过2分钟)";
                        } else {
                            errorMsg = "授权失败：" + reply["message"].ToString();
                        }
                    }
                } else {
                    errorMsg = "授权失败，缺少返回结果：" + text;
                }
            } catch (Exception e) {
                Utility.WriteLine(e.ToString());
                errorMsg = "授权失败：" + e.Message;
            }
            return token;
        }

    }
}
