// Stands in for KY Express's (跨越速运) open API order call AppResourceService/WaybillInfoPrintNoYD_Multi, which
// KYSYUtil.PostOrders posts for DlgPrintKYSY: a JSON body {key, clientID, datas[]} with the headers kye and
// access-token (the MD5 KYSYUtil.SignRequest makes with the app's secret). It checks both against the app registered
// here, takes each order (kept in <dataDir>/kysy.json, numbers issued in sequence) and answers {errCode, errMsg,
// result[]} with each order's waybill number (ydcode) and sort code (msortcode); a bad request gets errCode and errMsg.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Couriers
{
    static class Kysy
    {
        // The app registered with this stand-in: the customer code, key and secret the program is built with (KYSYUtil).
        const string Kye = "YOUR_KYE_CODE", AppKey = "YOUR_APP_KEY", AppSecret = "YOUR_APP_SECRET";
        static Book book;

        public static string Orders(NameValueCollection f, string raw)
        {
            JObject req = JsonConvert.DeserializeObject<JObject>(raw, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            if (Program.Request.Headers["kye"] != Kye || (string)req["key"] != AppKey)
            {
                return Error("1001", "无效的kye或key");
            }
            if (Program.Request.Headers["access-token"] != Sign(req))
            {
                return Error("1002", "签名验证失败");
            }
            if (string.IsNullOrEmpty((string)req["clientID"]))
            {
                return Error("2001", "客户编码不能为空");
            }
            JArray datas = req["datas"] as JArray;
            if (datas == null || datas.Count == 0)
            {
                return Error("2002", "订单数据不能为空");
            }
            foreach (JObject d in datas)
            {
                if (string.IsNullOrEmpty((string)d["orderid"]) || string.IsNullOrEmpty((string)d["receiptname"]) || string.IsNullOrEmpty((string)d["receipadd"])
                    || string.IsNullOrEmpty((string)d["receiptphone"]) && string.IsNullOrEmpty((string)d["receiptel"]))
                {
                    return Error("2003", "收件人信息不完整:" + d["orderid"]);
                }
            }
            Book b = book ?? (book = new Book("kysy", "57", 9));
            JArray result = new JArray();
            foreach (JObject d in datas)
            {
                // The receiver's address is one text: its province, city and district lead it.
                Match a = Regex.Match((string)d["receipadd"], "^(.+?(?:省|自治区|特别行政区|市))(.+?(?:市|自治州|地区|盟))?(.+?(?:区|县|市|旗))?");
                JObject o = b.Take((string)d["orderid"], null, a.Groups[1].Value, a.Groups[2].Value, a.Groups[3].Value, d.ToString());
                result.Add(new JObject { ["orderId"] = d["orderid"], ["ydcode"] = o["mailNo"], ["msortcode"] = o["mark"] });
            }
            return new JObject { ["errCode"] = "0000", ["errMsg"] = "处理成功", ["status"] = "1", ["result"] = result }.ToString(Formatting.None);
        }

        // As KYSYUtil.SignRequest: the secret, then each non-empty parameter's name and value (a nested one as its compact
        // JSON) in name order; the MD5 of that in upper-case hex.
        static string Sign(JObject req)
        {
            SortedList<string, string> values = new SortedList<string, string>();
            foreach (JProperty p in req.Properties())
            {
                string value = p.Value.Type == JTokenType.String || p.Value.Type == JTokenType.Null ? (string)p.Value : p.Value.ToString(Formatting.None);
                if (!string.IsNullOrEmpty(value))
                {
                    values[p.Name] = value;
                }
            }
            StringBuilder text = new StringBuilder(AppSecret);
            foreach (KeyValuePair<string, string> v in values)
            {
                text.Append(v.Key).Append(v.Value);
            }
            StringBuilder hex = new StringBuilder();
            foreach (byte x in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text.ToString())))
            {
                hex.Append(x.ToString("X2"));
            }
            return hex.ToString();
        }

        static string Error(string code, string message)
        {
            return new JObject { ["errCode"] = code, ["errMsg"] = message }.ToString(Formatting.None);
        }
    }
}
