/*
 * Holds the carrier's product-type table and wraps its XML order and cancel services. Request
 * wraps a body element in a Request envelope, signs the exact string, and posts it with the
 * signature as two form fields. PostOrder and CancelOrder each call Request with their service
 * name. PostOrder turns the reply into an element or an error message; CancelOrder hands the reply
 * to SfOrderCancelResponse. The product table is shared by reference with XHSSF.ServiceTypes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 顺丰：产品类型（express_type）和 BSP 下单、取消接口（XML，verifyCode = Base64(MD5(xml + 校验码))）
    /// </summary>
    public static class SFApi
    {
        /// <summary>
        /// 产品类型编码 → 名称，按下拉框中的顺序
        /// </summary>
        public static readonly Dictionary<string, string> productMap = new Dictionary<string, string>
        {
            { "1", "标准快递" },
            { "2", "顺丰标快陆运" },
            { "3", "电商特惠" },
            { "7", "电商速配" },
            { "13", "物流普运" },
            { "28", "电商专配" },
        };

        /// <summary>
        /// 产品类型名称；未知编码原样返回
        /// </summary>
        public static string GetProductName(string expressType)
        {
            string name;
            // The null check comes first because Dictionary.TryGetValue throws on a null key. For
            // example, "3" returns its name, "99" returns "99", and null returns null.
            if (expressType != null && productMap.TryGetValue(expressType, out name))
            {
                return name;
            }
            return expressType;
        }

        /// <summary>
        /// 接口地址，系统设置 SFApiUrl
        /// </summary>
        private static string ApiUrl
        {
            // Read through AppCache on every access, with a built-in address passed as the second
            // argument.
            get { return AppCache.GetSystemSettingValue("SFApiUrl", "https://bsp-oisp.sf-express.com/bsp-oisp/sfexpressService"); }
        }

        /// <summary>
        /// 发送一个服务请求，返回应答 XML
        /// </summary>
        public static string Request(string service, string partnerId, string checkword, XElement body)
        {
            // The envelope carries the service and lang attributes, a Head element holding
            // partnerId, and a Body element wrapping the given element. The same xml string is
            // both signed and posted, so any change to it after this line would no longer match
            // verifyCode.
            string xml = new XElement("Request", new XAttribute("service", service), new XAttribute("lang", "zh-CN"),
                new XElement("Head", partnerId), new XElement("Body", body)).ToString(SaveOptions.DisableFormatting);
            string verifyCode;
            using (MD5 md5 = MD5.Create())
            {
                // The signature hashes the UTF-8 bytes of xml followed directly by checkword with
                // MD5 and Base64-encodes the 16-byte digest, giving a 24-character string.
                verifyCode = Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(xml + checkword)));
            }
            // The request is sent as two form fields, xml and verifyCode.
            NameValueCollection paras = new NameValueCollection();
            paras.Add("xml", xml);
            paras.Add("verifyCode", verifyCode);
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            return client.Post(ApiUrl, paras);
        }

        /// <summary>
        /// 下单（OrderService）：返回 OrderResponse 元素（mailno、origincode、destcode），失败时返回 null 并给出原因
        /// </summary>
        public static XElement PostOrder(string partnerId, string checkword, XElement order, out string error)
        {
            // error stays null only on the path that returns an OrderResponse.
            error = null;
            try
            {
                // Network failures and unparsable replies throw here and are handled by the catch
                // block.
                XElement response = XElement.Parse(Request("OrderService", partnerId, checkword, order));
                // Success requires the Head text to be exactly OK. A reply without a Head casts to
                // null, so "OK".Equals(null) is false and the error branch runs.
                if ("OK".Equals((string)response.Element("Head")))
                {
                    XElement result = response.Element("Body").Element("OrderResponse");
                    // Even with an OK head, a missing OrderResponse or an empty mailno is reported
                    // as no waybill number and yields null.
                    if (result != null && !string.IsNullOrEmpty((string)result.Attribute("mailno")))
                    {
                        return result;
                    }
                    error = "顺丰未返回运单号";
                }
                else
                {
                    XElement err = response.Element("ERROR");
                    // With an ERROR element, the message is its code attribute, a comma, and its
                    // text; for example, code E1 with text msg gives "E1,msg". A missing code
                    // attribute leaves just ",msg".
                    error = err == null ? "顺丰下单失败" : (string)err.Attribute("code") + "," + err.Value;
                }
            }
            catch (Exception ex)
            {
                // The full exception is written through Utility.WriteLine, while the caller
                // receives only its message inside error, along with a null result.
                Utility.WriteLine(ex.ToString());
                error = "顺丰下单失败：" + ex.Message;
            }
            return null;
        }

        /// <summary>
        /// 取消订单（OrderConfirmService，dealtype 2）
        /// </summary>
        public static SfOrderCancelResponse CancelOrder(string partnerId, string checkword, string orderId, string mailno)
        {
            // dealtype 2 selects cancellation in OrderConfirmService. XAttribute throws
            // ArgumentNullException if orderId or mailno is null. This method has no try/catch, so
            // exceptions from Request or parsing reach the caller.
            XElement confirm = new XElement("OrderConfirm", new XAttribute("orderid", orderId), new XAttribute("mailno", mailno), new XAttribute("dealtype", "2"));
            return SfOrderCancelResponse.ParseResponse(Request("OrderConfirmService", partnerId, checkword, confirm));
        }
    }
}
