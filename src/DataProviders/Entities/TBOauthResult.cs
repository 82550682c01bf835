/*
 * Reads the token reply of a platform OAuth exchange. ParseJson returns null for malformed JSON,
 * but a well-formed reply of another shape, such as an error object, still parses into an instance
 * whose token fields are empty.
 */
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 平台 OAuth 换取的令牌（字段名同平台回复）
    /// </summary>
    public class TBOauthResult
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string taobao_user_id { get; set; }
        /// <summary>
        /// URL 编码的昵称
        /// </summary>
        public string taobao_user_nick { get; set; }
        /// <summary>
        /// 有效秒数
        /// </summary>
        public int expires_in { get; set; }
        public int re_expires_in { get; set; }
        public int r2_expires_in { get; set; }

        /// <summary>
        /// 不是令牌 JSON 时返回 null
        /// </summary>
        public static TBOauthResult ParseJson(string json)
        {
            try
            {
                // Unknown members are ignored, and a null argument throws ArgumentNullException,
                // which is not caught here.
                return JsonConvert.DeserializeObject<TBOauthResult>(json);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
