/*
 * Parses the transfer-centre lookup reply with Jayrock's JsonObject into a centre code and name,
 * or into an error. A body that, once trimmed, does not start with an opening brace becomes error
 * Y01 with the raw text as its message. Malformed JSON becomes Y03, and an object with neither
 * error keys nor TransferCenterCode becomes Y02. Y01 to Y03 are local codes, while server errors
 * keep the server's own value.
 */
using System;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows
{
    public class YTOTransferCenterResponse : YtoBaseResponse
    {
        /// <summary>
        /// 中转中心代码，圆通返回的中转中心代码对应的中转中心地址，调用我司系统的“查询目的网点接口”验证后，才能保证准确
        /// </summary>
        public string TransferCenterCode;

        /// <summary>
        /// “中转中心名称”
        /// </summary>
        public string TransferCenterName;

        public static YTOTransferCenterResponse ParseResponse(string result)
        {
            YTOTransferCenterResponse response = new YTOTransferCenterResponse();

            // Trim runs before any try block, so result must not be null; whitespace before the
            // brace is accepted.
            if (result.Trim().StartsWith("{"))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new System.IO.StringReader(result.Trim())));

                    // Any of the three keys marks an error. error wins over warning for the code,
                    // and message is read on its own, so a reply holding only message has IsError
                    // true and a null ErrorCode.
                    if (json.Contains("error") || json.Contains("warning") || json.Contains("message"))
                    {
                        response.IsError = true;
                        if(json.Contains("error")) response.ErrorCode = json["error"].ToString();
                        else if (json.Contains("warning")) response.ErrorCode = json["warning"].ToString();

                        if(json.Contains("message")) response.ErrorMessage = json["message"].ToString();
                    }
                    else
                    {
                        if (json.Contains("TransferCenterCode"))
                        {
                            response.TransferCenterCode = json["TransferCenterCode"].ToString();
                            // The name is read only when a code is present; a reply with a name
                            // but no code still ends as Y02.
                            if (json.Contains("TransferCenterName"))
                            {
                                response.TransferCenterName = json["TransferCenterName"].ToString();
                            }
                        }
                        else
                        {
                            response.IsError = true;
                            response.ErrorCode = "Y02";
                            response.ErrorMessage = "返回结果为空：" + result;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception inside the try becomes Y03, and the raw body is kept in the
                    // message so it can be inspected.
                    response.IsError = true;
                    response.ErrorCode = "Y03";
                    response.ErrorMessage = "返回结果格式错误：" + result;
                }

            }
            else
            {
                response.IsError = true;
                response.ErrorCode = "Y01";
                response.ErrorMessage = result;
            }

            return response;
        }
    }
}
