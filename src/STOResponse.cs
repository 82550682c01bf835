/*
 * Turns the JSON text returned by the remote interface into a typed result with an error flag, a
 * code and a message. The base constructor parses the text and sets IsError from the success
 * field. It then either fills ErrorCode and ErrorMessage or hands the data field to the abstract
 * ParseData, which each subclass overrides to read its own values. Any exception during parsing,
 * whether in the base or in ParseData, is caught and turned into error code T14. The parameterless
 * constructors leave everything unset so callers can build local errors such as T15.
 */
using Jayrock.Json;
using System;
using System.IO;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 响应数据抽象
    /// </summary>
    public abstract class StoResponse
    {

        #region "变量"
       
        /// <summary>
        /// 是否有错误
        /// </summary>
        public bool IsError;
        /// <summary>
        /// 错误码
        /// </summary>
        public string ErrorCode;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage;



        #endregion

        #region "方法"

        /// <summary>
        /// Leaves IsError false and the strings null; it is used when a response is built by hand
        /// instead of parsed.
        /// </summary>
        public StoResponse() { }

        public StoResponse(string response)
        {
            

            JsonObject json = new JsonObject();
            try
            {
                // Import reads the whole text as one JSON object. Malformed text throws, and a
                // null response makes StringReader throw; both end in the T14 branch.
                json.Import(new JsonTextReader(new StringReader(response)));
                // If the success field is missing, IsError stays false and the body is treated as
                // a success.
                if (json.Contains("success"))
                {
                    // The value is turned into text and then parsed, so either a JSON boolean or
                    // the string true or false in any case works. Any other value makes
                    // Boolean.Parse throw and leads to T14.
                    IsError = !Boolean.Parse(json["success"].ToString());
                }

                if (IsError)
                {
                    //message：错误码，data:详细的错误信息
                    if (json.Contains("message"))
                    {
                        ErrorCode = json["message"].ToString();
                    }

                    if (json.Contains("data"))
                    {
                        ErrorMessage = json["data"].ToString();
                    }

                    // The table is used only when the server sent no detail text, which includes
                    // an empty data value. For example, message 104 with no data gives the table
                    // entry for 104, and an unlisted code such as 999 gives the unknown-error
                    // prefix followed by 999. A missing message leaves ErrorCode null, and the
                    // switch falls to default with the bare prefix.
                    if (string.IsNullOrEmpty(ErrorMessage))
                    {
                        switch (ErrorCode)
                        {
                            case "100":
                                ErrorMessage = "转换请求参数对象失败";
                                break;
                            case "101":
                                ErrorMessage = "签名不正确";
                                break;
                            case "102":
                                ErrorMessage = "请求参数异常";
                                break;
                            case "104":
                                ErrorMessage = "没有足够的单号";
                                break;
                            case "105":
                                ErrorMessage = "推送记录不能大于1000";
                                break;
                            case "106":
                                ErrorMessage = "运单编号未发放,不允许录单";
                                break;
                            case "107":
                                ErrorMessage = "运单编号已录单,不允许重复录入";
                                break;
                            case "108":
                                ErrorMessage = "发放客户或者发放网点必须要填写";
                                break;
                            case "109":
                                ErrorMessage = "请填写需要推送过来的数据";
                                break;
                            case "110":
                                ErrorMessage = "撤销运单数量大于100";
                                break;
                            case "111":
                                ErrorMessage = "参数有误";
                                break;
                            case "112":
                                ErrorMessage = "运单撤销失败";
                                break;
                            case "113":
                                ErrorMessage = "含有无法解析字符";
                                break;
                            case "114":
                                ErrorMessage = "推送数据中必须要有运单号";
                                break;
                            case "115":
                                ErrorMessage = "寄件日期必须要填写";
                                break;
                            case "116":
                                ErrorMessage = "网点名称必须要填写";
                                break;
                            case "117":
                                ErrorMessage = "客户名称必须要填写";
                                break;
                            case "118":
                                ErrorMessage = "寄件人必须要填写";
                                break;
                            case "119":
                                ErrorMessage = "寄件人电话必须要填写";
                                break;
                            case "120":
                                ErrorMessage = "收件人必须要填写";
                                break;
                            case "121":
                                ErrorMessage = "收件人电话必须要填写";
                                break;
                            case "122":
                                ErrorMessage = "录入时间必须要填写";
                                break;
                            case "123":
                                ErrorMessage = "录入人必须要填写";
                                break;
                            case "124":
                                ErrorMessage = "录入网点必须要填写";
                                break;
                            case "125":
                                ErrorMessage = "收件省份必须要填写";
                                break;
                            case "126":
                                ErrorMessage = "收件城市必须要填写";
                                break;
                            case "127":
                                ErrorMessage = "收件地区必须要填写";
                                break;
                            case "128":
                                ErrorMessage = "收件地址必须要填写";
                                break;
                            case "129":
                                ErrorMessage = "寄件省份必须要填写";
                                break;
                            case "130":
                                ErrorMessage = "寄件城市必须要填写";
                                break;
                            case "131":
                                ErrorMessage = "寄件地区必须要填写";
                                break;
                            case "132":
                                ErrorMessage = "寄件地址必须要填写";
                                break;
                            case "133":
                                ErrorMessage = "客户密码不正确";
                                break;
                            default:
                                ErrorMessage = "未知错误:" + ErrorCode;
                                break;
                        }
                    }
                }
                else if (json.Contains("data"))
                {
                    // This virtual call runs inside the base constructor, before any subclass
                    // constructor body, so overrides must not rely on state that such a body sets.
                    ParseData(json["data"]);
                }
                    
            }
            catch (Exception)
            {
                // This overwrites anything set before the failure, including an ErrorCode already
                // read. The raw response is appended to the message, so the message holds whatever
                // the server returned.
                IsError = true;
                ErrorCode = "T14";
                ErrorMessage = "返回数据异常:" + response;
                
            }

        }

        #endregion
        /// <summary>
        /// Called only for successful bodies that carry a data field, with the value passed as
        /// imported and not converted.
        /// </summary>
        public abstract void ParseData(object data);
    }

    public class StoExpnosResponse : StoResponse
    {
        public string[] Expnos;
        public StoExpnosResponse() : base()
        { }
        public StoExpnosResponse(string response):base(response)
        { }

        public override void ParseData(object data)
        {
            // Splits the text on commas with no trimming, so three comma-separated numbers give
            // three elements. An empty string gives one empty element, and a space after a comma
            // stays at the start of the next element.
            Expnos = data.ToString().Split(',');
        }

    }

    /// <summary>
    /// Holds the values returned for one uploaded order, which fits PostOrders sending a single
    /// record.
    /// </summary>
    public class StoPostOrderResponse : StoResponse
    {
        /// <summary>
        /// 客户订单号
        /// </summary>
        public string orderno;

        /// <summary>
        /// 省市加第二位体积加分拣码:宝山区，1.5立方公斤
        /// </summary>
        public string bigchar;

        /// <summary>
        /// 快递单号
        /// </summary>
        public string expno;

        public StoPostOrderResponse() : base()
        { }
        public StoPostOrderResponse(string response) : base(response)
        { }

        public override void ParseData(object data)
        {
            // Anything other than an array, such as a single object or a string, leaves orderno,
            // bigchar and expno null and sets no error.
            if (data is JsonArray)
            {
                JsonArray ary = data as JsonArray;

                for (int i = 0; i < ary.Count; i++)
                {
                    JsonObject info = ary.GetObject(i);
                    if (info.Contains("orderno"))
                    {
                        orderno = info["orderno"].ToString();
                    }

                    if (info.Contains("bigchar"))
                    {
                        bigchar = info["bigchar"].ToString();
                    }

                    if (info.Contains("expno"))
                    {
                        expno = info["expno"].ToString();
                    }
                    // The break ends the loop after the first element, so with several records
                    // only the first one's values are kept. Each field is set only when its key is
                    // present, and a missing key leaves that field null.
                    break;

                }
            }
        }
    }


   
}
