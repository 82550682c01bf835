// Stands in for SF Express's BSP interface (system setting SFApiUrl, <host>/bsp-oisp/sfexpressService): the form field
// xml is <Request service="..."><Head>customer code</Head><Body>...</Body></Request> and verifyCode is
// Base64(MD5(xml + check word)). OrderService (Body/Order) issues the waybill number (mailno) in sequence, kept with
// the order id; OrderConfirmService (Body/OrderConfirm, dealtype 2) cancels it. Answers <Response service="...">
// <Head>OK</Head><Body>...</Body></Response>, or <Head>ERR</Head><ERROR code="...">text</ERROR>. SF gives a customer
// its code and check word when its account is opened: here POST /admin/sf with the form field custcode issues them
// ({"custcode","checkword"}). Kept in <dataDir>/sf.json.
using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Couriers
{
    static class Sf
    {
        static Book book;

        static Book B
        {
            get { return book ?? (book = new Book("sf", "SF14", 8)); }
        }

        public static string Account(NameValueCollection f, string raw)
        {
            JObject accounts = B.Part("accounts");
            string code = f["custcode"];
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentException("custcode");
            }
            if (accounts[code] == null)
            {
                accounts[code] = Guid.NewGuid().ToString("N");
                B.Save();
            }
            return new JObject { ["custcode"] = code, ["checkword"] = accounts[code] }.ToString();
        }

        public static string Service(NameValueCollection f, string raw)
        {
            string xml = f["xml"];
            XElement request = XElement.Parse(xml);
            string service = (string)request.Attribute("service"), code = (string)request.Element("Head") ?? "";
            string word = (string)B.Part("accounts")[code];
            if (word == null || f["verifyCode"] != Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(xml + word))))
            {
                return Err(service, "4001", word == null ? "顾客编码不存在" : "校验码验证失败");
            }
            XElement x = request.Element("Body")?.Element(service == "OrderService" ? "Order" : "OrderConfirm");
            string id = (string)x?.Attribute("orderid");
            if (string.IsNullOrEmpty(id) || (service != "OrderService" && service != "OrderConfirmService"))
            {
                return Err(service, "8000", "报文参数不合法");
            }
            JObject o = B[id];
            if (service == "OrderService")
            {
                if (o != null)
                {
                    return Err(service, "8016", "重复下单");
                }
                o = B.Take(id, null, (string)x.Attribute("d_province"), (string)x.Attribute("d_city"), (string)x.Attribute("d_county"), x.ToString());
                o["custcode"] = code;
                B.Save();
                return Ok(service, new XElement("OrderResponse", new XAttribute("orderid", id), new XAttribute("mailno", (string)o["mailNo"]),
                    new XAttribute("origincode", B.Center((string)x.Attribute("j_province"))), new XAttribute("destcode", (string)o["center"]), new XAttribute("filter_result", "2")));
            }
            if (o == null || (string)o["custcode"] != code)
            {
                return Err(service, "8018", "未获取到订单信息");
            }
            if ((string)x.Attribute("dealtype") != "2")
            {
                return Err(service, "8000", "报文参数不合法");
            }
            // res_status 1: the waybill number is not the order's; 2: cancelled.
            bool match = (string)x.Attribute("mailno") == (string)o["mailNo"];
            if (match && !B.Cancel(o))
            {
                return Err(service, "8037", "已消单");
            }
            return Ok(service, new XElement("OrderConfirmResponse", new XAttribute("orderid", id), new XAttribute("mailno", (string)o["mailNo"]), new XAttribute("res_status", match ? "2" : "1")));
        }

        static string Ok(string service, XElement result)
        {
            return new XElement("Response", new XAttribute("service", service), new XElement("Head", "OK"), new XElement("Body", result)).ToString(SaveOptions.DisableFormatting);
        }

        static string Err(string service, string code, string text)
        {
            return new XElement("Response", new XAttribute("service", service ?? ""), new XElement("Head", "ERR"), new XElement("ERROR", new XAttribute("code", code), text)).ToString(SaveOptions.DisableFormatting);
        }
    }
}
