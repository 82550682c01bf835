/*
 * Parses the XML body of an order or cancel reply into either waybill and routing data or an error
 * code and message. Empty input, a missing success element and parse failures become error
 * responses with local codes 15 or 16 instead of exceptions. On failure the server's reason code
 * is preferred, with known S0 codes translated by ParseErrorMessage, and noticeMessage is used
 * when the reason is empty or the literal text null.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace Evmenia.DranoNo.Windows
{
    public class YTOOrderResponse : YtoBaseResponse
    {
        /// <summary>
        /// 订单编码
        /// </summary>
        public string OrderId;

        /// <summary>
        /// 运单编码
        /// </summary>
        public string Mailno;

        /// <summary>
        /// 目的站编码
        /// </summary>
        public string DestSite;

        /// <summary>
        /// 中转中心编码
        /// </summary>
        public string TransferCenterCode;

        /// <summary>
        /// 中转中心名称
        /// </summary>
        public string TransferCenterName;

        public static YTOOrderResponse ParseResponse(string result)
        {
            YTOOrderResponse response = new YTOOrderResponse();
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    XmlDocument xml = new XmlDocument();
                    // A null resolver keeps LoadXml from fetching external DTDs or entities named
                    // in the reply.
                    xml.XmlResolver = null;
                    xml.LoadXml(result);

                    XmlNode successNode = xml.SelectSingleNode("/Response/success");
                    if (successNode != null)
                    {
                        // bool.Parse accepts only true or false, in any case; any other text
                        // throws and ends in the catch as code 16.
                        response.IsError = !bool.Parse(successNode.InnerText);
                        if (response.IsError) //失败
                        {
                            //失败原因编码
                            XmlNode reasonNode = xml.SelectSingleNode("/Response/reason");
                            if (reasonNode != null)
                            {
                                response.ErrorCode = reasonNode.InnerText;
                                // ErrorCode keeps the empty or "null" text, and only the message
                                // comes from noticeMessage.
                                if (string.IsNullOrEmpty(response.ErrorCode) || "null".Equals(response.ErrorCode))
                                {
                                    //提示消息
                                    XmlNode noticeMessageNode = xml.SelectSingleNode("/Response/noticeMessage");
                                    if (noticeMessageNode != null)
                                    {
                                        response.ErrorMessage = noticeMessageNode.InnerText;
                                    }
                                }
                                else
                                {
                                    // For example, reason S02 yields the wrong-signature message,
                                    // while an unlisted code such as S06 yields the unknown-error
                                    // text.
                                    response.ErrorMessage = ParseErrorMessage(response.ErrorCode);
                                }
                            }
                        }
                        else
                        {
                            XmlNode txLogisticIDNode = xml.SelectSingleNode("/Response/txLogisticID");
                            if (txLogisticIDNode != null)
                            {
                                //销售渠道订单唯一编码
                                response.OrderId = txLogisticIDNode.InnerText.Substring(2);
                            }

                            XmlNode mailNoNode = xml.SelectSingleNode("/Response/mailNo");
                            if (mailNoNode != null)
                            {
                                // 运单编码
                                response.Mailno = mailNoNode.InnerText;
                            }

                            // Missing routing nodes leave their fields null without marking the
                            // response as an error.
                            XmlNode shortAddressNode = xml.SelectSingleNode("/Response/distributeInfo/shortAddress");
                            if (shortAddressNode != null)
                            {
                                //目的站编码
                                response.DestSite = shortAddressNode.InnerText;
                            }

                            XmlNode packageCenterCodeNode = xml.SelectSingleNode("/Response/distributeInfo/packageCenterCode");
                            if (packageCenterCodeNode != null)
                            {
                                //包中心编码
                                response.TransferCenterCode = packageCenterCodeNode.InnerText;
                            }
                        }
                    }
                    else
                    {
                        response.IsError = true;
                        // 15 and 16 are local codes: 15 for an empty body, 16 for XML that lacks
                        // success or cannot be parsed.
                        response.ErrorCode = "16";
                        response.ErrorMessage = "Xml数据异常，缺少success";
                    }

                    xml = null;
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    response.IsError = true;
                    response.ErrorCode = "16";
                    response.ErrorMessage = "Xml数据异常:" + ex.Message;
                }
            }
            else
            {
                response.IsError = true;
                response.ErrorCode = "15";
                response.ErrorMessage = "缺少响应数据";
            }

            return response;
        }

        /// <summary>
        /// Three-character S0 codes go through the table, longer S0 codes such as S012 come back
        /// unchanged, the exact text system error gets its own message, and every other code is
        /// returned as is.
        /// </summary>
        private static string ParseErrorMessage(string code)
        {
            if (code.StartsWith("S0"))
            {
                if (code.Length > 3)
                {
                    return code;
                }
                else
                {
                    switch (code)
                    {
                        case "S01":
                            return "错误的XML格式";
                        case "S02":
                            return "错误的数字签名";
                        case "S03":
                            return "错误的物流公司";
                        case "S04":
                            return "错误的通知类型";
                        case "S05":
                            return "错误的通知内容";
                        case "S07":
                            return "系统异常，请重试";
                        case "S08":
                            return "错误的电商平台";
                        default:
                            return "未知错误";
                    }
                }
            }
            else if ("system error".Equals(code))
            {
                return "圆通系统错误";
            }
            else
            {
                return code;
            }
        }
    }
}
