/*
 * Turns the XML reply to a courier order request into an SfOrderCancelResponse. On an OK Head it
 * reads orderid, and when res_status is 2 also mailno, from Response/Body/OrderConfirmResponse;
 * every other outcome sets IsError with a code and message.
 */
using System;
using System.Xml;
using Evmenia.DranoNo.Windows;

namespace Evmenia.DranoNo.Windows
{
    public class SfOrderCancelResponse : SfBaseResponse
    {
        public string OrderId;
        public string Mailno;
        /// <summary>
        /// Failures are reported in the response rather than thrown: an empty reply gives code 15,
        /// a missing Head or any parse or lookup exception gives 16, a res_status other than 2
        /// gives 21, and a non-OK Head copies code and text from Response/ERROR.
        /// </summary>
        public static SfOrderCancelResponse ParseResponse(string result)
        {
            SfOrderCancelResponse response = new SfOrderCancelResponse();
            if (!String.IsNullOrEmpty(result))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(result);
                    XmlNode headNode = document.SelectSingleNode("Response/Head");
                    if (headNode != null)
                    {
                        // The Head text must equal OK exactly, case included; anything else takes
                        // the error branch.
                        if ("OK".Equals(headNode.InnerText))
                        {
                            XmlNode bodyNode = document.SelectSingleNode("Response/Body/OrderConfirmResponse");
                            if (bodyNode.Attributes["orderid"] != null)
                            {
                                response.OrderId = bodyNode.Attributes["orderid"].Value;
                            }
                            //返回来的结果确认成功状态
                            string confirmStatus = bodyNode.Attributes["res_status"].Value;
                            // A missing res_status attribute throws inside the try and ends as
                            // code 16, not 21.
                            if ("2".Equals(confirmStatus))
                            {
                                //确认成功
                                if (bodyNode.Attributes["mailno"] != null)
                                {
                                    response.Mailno = bodyNode.Attributes["mailno"].Value;
                                }
                            }
                            else
                            {
                                response.IsError = true;
                                response.ErrorCode = "21";
                                //订单号与运单不匹配
                                response.ErrorMessage = "订单号与运单不匹配";
                            }
                        }
                        else
                        {
                            response.IsError = true;
                            // A missing ERROR node or code attribute likewise ends in the catch
                            // block as code 16.
                            XmlNode errorNode = document.SelectSingleNode("Response/ERROR");
                            response.ErrorCode = errorNode.Attributes["code"].Value;
                            response.ErrorMessage = errorNode.InnerText;
                        }
                    }
                    else
                    {
                        response.IsError = true;
                        response.ErrorCode = "16";
                        response.ErrorMessage = "响应数据异常:缺少Head";
                    }
                    document = null;
                }
                catch (Exception exp)
                {
                    Utility.WriteLine(exp.ToString());
                    response.IsError = true;
                    response.ErrorCode = "16";
                    response.ErrorMessage = "Xml数据异常";
                }
            }
            else
            {
                response.IsError = true;
                response.ErrorCode = "15";
                //响应数据异常
                response.ErrorMessage = "响应数据异常";
            }
            return response;
        }
       
    }
}
