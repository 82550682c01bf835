/*
 * Reads a token response from JSON into an object of public fields. The string overload parses the
 * text with Jayrock and accepts it only when both access_token and user_id are present. It then
 * hands the parsed object to the JsonObject overload, which copies whichever known keys exist.
 * Parsing failures come back as a null token plus an error message rather than as an exception.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Web;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;
using Jayrock.Json;
using Top.Api.Util;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// {
    ///  "access_token": "ACCESS_TOKEN",
    ///  "expires_in": 3600,
    ///  "token_type": "Bearer",
    ///  "scope": "read",
    ///  "refresh_token": "REFRESH_TOKEN",
    /// }
    /// </summary>
    public class Zhe800Token
    {
        public string access_token; //用于接口访问的access_token
        public int expires_in; //access_token并过期时间，单位为秒
        public string token_type; //bearer
        public string refresh_token; //用于更新access_token的refresh_token
        /// <summary>
        /// Default used when the response carries no re_expires_in; 2419140 seconds is 60 seconds
        /// short of 28 days.
        /// </summary>
        public int re_expires_in = 2419140; //refresh_token的过期时间，单位为秒
        public long user_id; //授权操作用户id
        public string user_nick; //授权操作用户昵称

        /// <summary>
        /// Copies each recognised key on its own, so absent keys keep their defaults: null strings,
        /// zero numbers and the re_expires_in default. Numeric fields go through int.Parse or
        /// long.Parse on the value's string form, so a non-numeric value throws FormatException out
        /// of this overload.
        /// </summary>
        public static Zhe800Token Parse(JsonObject json)
        {
            Zhe800Token token = new Zhe800Token();
            if (json.Contains("access_token"))
            {
                token.access_token = json["access_token"].ToString();
            }
            if (json.Contains("expires_in"))
            {
                token.expires_in = int.Parse(json["expires_in"].ToString());
            }
            if (json.Contains("token_type"))
            {
                token.token_type = json["token_type"].ToString();
            }
            if (json.Contains("refresh_token"))
            {
                token.refresh_token = json["refresh_token"].ToString();
            }
            if (json.Contains("re_expires_in"))
            {
                token.re_expires_in = int.Parse(json["re_expires_in"].ToString());
            }
            if (json.Contains("user_id"))
            {
                token.user_id = long.Parse(json["user_id"].ToString());
            }
            if (json.Contains("user_nick"))
            {
                token.user_nick = json["user_nick"].ToString();
            }
            return token;
        }

        /// <summary>
        /// Returns the token only when the text is a JSON object holding both access_token and
        /// user_id. Otherwise the result is null and errorMsg gets the raw text (missing keys) or
        /// the exception message (malformed JSON or a bad number).
        /// </summary>
        public static Zhe800Token Parse(string text, out string errorMsg)
        {
            errorMsg = null;
            Zhe800Token token = null;
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(text)));
                if (json.Contains("access_token") && json.Contains("user_id"))
                {
                    token = Zhe800Token.Parse(json);
                }
                else
                {
                    errorMsg = "授权失败，缺少返回结果：" + text;  
                }
            }
            catch (Exception exc)
            {
                Utility.WriteLine(exc.ToString());
                errorMsg = "授权失败：" + exc.Message;
            }
            return token;
        }
    }
}
