/*
 * Parses a JSON reply from the Alibaba platform API and decides in the constructor whether it is
 * an error or a success. The constructor checks four error shapes in a fixed order, then fills a
 * fallback message. Only on success does it hand the parsed object to the abstract ParseData,
 * which subclasses such as AlibabaBaseResponse implement to keep the payload. Any exception during
 * parsing or inside ParseData turns the instance into an error that carries the raw response text.
 */
using Jayrock.Json;
using System;
using System.IO;

namespace Evmenia.DranoNo.Windows {
    /// <summary>
    /// 阿里巴巴平台API响应对象基类
    /// </summary>
    public abstract class AlibabaResponse {
        /// <summary>
        /// 是否异常
        /// </summary>
        public bool IsError;
        /// <summary>
        /// 错误代码
        /// </summary>
        public string ErrorCode;
        /// <summary>
        /// 错误提示
        /// </summary>
        public string ErrorMessage;

        /// <summary>
        /// 解析响应数据
        /// </summary>
        /// <param name="data">API响应数据</param>
        public abstract void ParseData(JsonObject data);

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AlibabaResponse() { }

        /// <summary>
        /// 使用响应数据来初始化实例
        /// </summary>
        /// <param name="response"></param>
        public AlibabaResponse(string response) {
            // ParseData runs inside this base constructor, before a subclass's own constructor
            // body, so a subclass's ParseData cannot rely on state that its constructor body sets.
            JsonObject json = new JsonObject();
            try {
                json.Import(new JsonTextReader(new StringReader(response)));

                //判断是否系统错误或服务器相应异常
                if (json.Contains("error_code")) {
                    IsError = true;
                    ErrorCode = json["error_code"].ToString();
                } else if (json.Contains("errorMessage")) {
                    IsError = true;
                    if (json.Contains("errorCode"))
                        ErrorCode = json["errorCode"].ToString();
                    else
                        ErrorCode = "0001";
                    ErrorMessage = json["errorMessage"].ToString();
                } else if (json.Contains("code") && json.Contains("message") && json.Contains("success")) {
                    // This branch is reached only when code, message and success are all present.
                    // A true success sets nothing, so IsError stays false and ParseData runs
                    // below.
                    bool success = bool.Parse(json["success"].ToString());
                    if (!success) {
                        IsError = true;
                        ErrorCode = json["code"].ToString();
                        ErrorMessage = json["message"].ToString();
                    }
                } else if (json.Contains("code")) {
                    IsError = true;
                    // When code is not a JSON array, ja is null and indexing it throws, which the
                    // catch turns into the T14 error.
                    JsonArray ja = json["code"] as JsonArray;
                    ErrorCode = ja[0].ToString();
                }

                //解析错误提示信息
                if (IsError && ErrorMessage == null) {
                    // The branches that set no message (error_code and bare code) take it from
                    // error_message, else from the first element of a message array, else from a
                    // generic text.
                    if (json.Contains("error_message"))
                        ErrorMessage = json["error_message"].ToString();
                    else if (json.Contains("message")) {
                        JsonArray jsonArray = json["message"] as JsonArray;
                        ErrorMessage = jsonArray[0].ToString();
                    } else
                        ErrorMessage = "未知错误";
                } else if (!IsError) {
                    ParseData(json);
                }
            } catch (Exception) {
                IsError = true;
                ErrorCode = "T14";
                ErrorMessage = "返回数据异常:" + response;
            }
        }
    }

    public class AlibabaBaseResponse : AlibabaResponse {
        public JsonObject Result;

        public AlibabaBaseResponse() : base() { }
        public AlibabaBaseResponse(string response)
            : base(response) { }

        public override void ParseData(JsonObject json) {
            Result = json;
        }
    }
}
