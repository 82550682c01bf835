// Stands in for the couriers' order and waybill services the courier dialogs call: YTO (orders, cancel,
// transfer centre), ZTO (order.submit, order.cancel, mark), STO (number pool vip0009, orders vip0007),
// Yunda (order, query, cancel), TTKD (Waybill_GetBigMark), UC (the OrderInfService web service) and
// BEST (the ebill process service); SF (SF.cs) and KY Express (Kysy.cs). Orders are kept per courier in <dataDir>/<courier>.json with
// waybill numbers issued in sequence. Run as "mono Couriers.exe <port> <dataDir>"; it listens on
// http://127.0.0.1:<port>/ and routes by the end of the path each courier's address has.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Couriers
{
    // One courier's kept state: the running waybill number, its orders and the transfer centres it
    // has named.
    class Book
    {
        readonly string file, prefix;
        readonly int digits;
        readonly JObject data;

        public Book(string name, string prefix, int digits)
        {
            file = Path.Combine(Program.DataDir, name + ".json");
            this.prefix = prefix;
            this.digits = digits;
            data = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject { ["seq"] = 0 };
        }

        public JObject Part(string name)
        {
            return (JObject)(data[name] ?? (data[name] = new JObject()));
        }

        public JObject this[string id]
        {
            get { return id == null ? null : Part("orders")[id] as JObject; }
        }

        public string Issue()
        {
            long n = (long)data["seq"] + 1;
            data["seq"] = n;
            return prefix + n.ToString().PadLeft(digits, '0');
        }

        public string Center(string province)
        {
            JObject centers = Part("centers");
            string p = Program.Short(province);
            if (centers[p] == null)
            {
                centers[p] = (100 + centers.Count).ToString();
            }
            return (string)centers[p];
        }

        // The order under id, taken now (its waybill number given or issued) if it is new.
        public JObject Take(string id, string mailNo, string prov, string city, string district, string request)
        {
            JObject o = this[id];
            if (o == null)
            {
                o = new JObject
                {
                    ["mailNo"] = string.IsNullOrEmpty(mailNo) ? Issue() : mailNo,
                    ["mark"] = Program.Mark(prov, city, district),
                    ["center"] = Center(prov),
                    ["centerName"] = Program.Short(prov) + "转运中心",
                    ["siteCode"] = Center(prov) + "01",
                    ["siteName"] = Program.Short(city) + "分部",
                    ["status"] = "created",
                    ["request"] = request
                };
                Part("orders")[id] = o;
                Save();
            }
            return o;
        }

        public bool Cancel(JObject o)
        {
            if (o == null || Cancelled(o))
            {
                return false;
            }
            o["status"] = "cancelled";
            Save();
            return true;
        }

        public static bool Cancelled(JObject o)
        {
            return o != null && (string)o["status"] == "cancelled";
        }

        public void Save()
        {
            File.WriteAllText(file, data.ToString());
        }
    }

    static class Program
    {
        public static string DataDir;
        public static HttpListenerRequest Request;
        static readonly Dictionary<string, Book> books = new Dictionary<string, Book>();

        static readonly Dictionary<string, Func<NameValueCollection, string, string>> routes = new Dictionary<string, Func<NameValueCollection, string, string>>
        {
            ["/CommonOrderModeBPlusServlet.action"] = Yto,
            ["/BaseDataManagent"] = YtoTransferCenter,
            ["/client/interface.php"] = Zto,
            ["/zto/api_utf8/mark"] = ZtoMark,
            ["/PreviewInterfaceAction.action"] = Sto,
            ["/interface_receive_order__mailno.php"] = YundaOrder,
            ["/interface_order_info.php"] = YundaQuery,
            ["/interface_cancel_order.php"] = YundaCancel,
            ["/InterfacePlatform/ApiService"] = Ttkd,
            ["/OrderInfService"] = Uc,
            ["/ems/api/process"] = Best,
            ["/AppResourceService/WaybillInfoPrintNoYD_Multi"] = Kysy.Orders,
            ["/sfexpressService"] = Sf.Service,
            ["/admin/sf"] = Sf.Account,
        };

        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Couriers.exe <port> <dataDir>");
                Environment.Exit(2);
            }
            DataDir = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(DataDir);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Couriers listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string path = ctx.Request.Url.AbsolutePath, body;
                Request = ctx.Request;
                var route = routes.FirstOrDefault(r => path.EndsWith(r.Key, StringComparison.OrdinalIgnoreCase));
                try
                {
                    string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    if (route.Value == null)
                    {
                        ctx.Response.StatusCode = 404;
                        body = "not found";
                    }
                    else
                    {
                        body = route.Value(HttpUtility.ParseQueryString(text, Encoding.UTF8), text);
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(path + ": " + e);
                    ctx.Response.StatusCode = 400;
                    body = e.Message;
                }
                byte[] data = Encoding.UTF8.GetBytes(body);
                ctx.Response.ContentType = (body.StartsWith("<") ? "text/xml" : "application/json") + "; charset=utf-8";
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.Close();
            }
        }

        static Book Of(string name, string prefix, int digits)
        {
            Book b;
            if (!books.TryGetValue(name, out b))
            {
                books[name] = b = new Book(name, prefix, digits);
            }
            return b;
        }

        public static string Short(string name)
        {
            return Regex.Replace((name ?? "").Trim(), "(壮族自治区|回族自治区|维吾尔自治区|自治区|特别行政区|省|市|区|县)$", "");
        }

        // The sorting mark (大头笔) printed on a label: the short names of the receiver's area.
        public static string Mark(string prov, string city, string district)
        {
            return string.Join("-", new[] { prov, city, district }.Select(Short).Where(s => s.Length > 0));
        }

        static string Xml(XElement x)
        {
            return x.ToString(SaveOptions.DisableFormatting);
        }

        static string Json(JToken j)
        {
            return j.ToString(Formatting.None);
        }

        static string FromBase64(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        // YTO: logistics_interface holds a RequestOrder, or an UpdateInfo that withdraws one.
        static string Yto(NameValueCollection f, string raw)
        {
            Book b = Of("yto", "YT", 13);
            // No signature in the form is checked here, so any request is accepted, whereas YTO's
            // order service verifies the request's data_digest against the partner key and refuses
            // a request whose digest does not match.
            XElement x = XElement.Parse(f["logistics_interface"]);
            string id = (string)x.Element("txLogisticID");
            JObject o = b[id];
            XElement fail = new XElement("Response", new XElement("txLogisticID", id), new XElement("success", "false"), new XElement("reason"));
            if (x.Name == "UpdateInfo")
            {
                if (!b.Cancel(o))
                {
                    fail.Add(new XElement("noticeMessage", o == null ? "订单不存在" : "订单已取消"));
                    return Xml(fail);
                }
                return Xml(new XElement("Response", new XElement("logisticProviderID", "YTO"), new XElement("txLogisticID", id), new XElement("success", "true")));
            }
            if (Book.Cancelled(o))
            {
                fail.Add(new XElement("noticeMessage", "订单已取消"));
                return Xml(fail);
            }
            XElement r = x.Element("receiver");
            string[] city = ((string)r?.Element("city") ?? "").Split(',');
            o = b.Take(id, null, (string)r?.Element("prov"), city[0], city.ElementAtOrDefault(1), x.ToString());
            return Xml(new XElement("Response",
                new XElement("logisticProviderID", "YTO"),
                new XElement("txLogisticID", id),
                new XElement("clientID", (string)x.Element("clientID")),
                new XElement("mailNo", (string)o["mailNo"]),
                new XElement("distributeInfo",
                    new XElement("shortAddress", (string)o["mark"]),
                    new XElement("packageCenterCode", (string)o["center"]),
                    new XElement("packageCenterName", (string)o["centerName"])),
                new XElement("success", "true")));
        }

        // YTO yto.BaseData.TransferInfo: param is [{"Province","City","District"}].
        static string YtoTransferCenter(NameValueCollection f, string raw)
        {
            JObject a = (JObject)JArray.Parse(f["param"])[0];
            string prov = (string)a["Province"];
            return Json(new JObject { ["TransferCenterCode"] = Of("yto", "YT", 13).Center(prov), ["TransferCenterName"] = Short(prov) + "转运中心" });
        }

        // ZTO interface.php: content is Base64 JSON; func order.submit or order.cancel.
        static string Zto(NameValueCollection f, string raw)
        {
            Book b = Of("zto", "7", 11);
            // The form's data_digest is not checked here, so any content is accepted, whereas
            // ZTO's interface verifies that digest with the company's key and refuses a request
            // whose digest does not match.
            JObject c = JObject.Parse(FromBase64(f["content"]));
            string id = (string)c["id"];
            JObject o = b[id];
            if (f["func"] == "order.cancel")
            {
                if (!b.Cancel(o))
                {
                    return Json(new JObject { ["result"] = "false", ["code"] = o == null ? "s04" : "s05", ["remark"] = o == null ? "订单不存在" : "面单已取消" });
                }
                return Json(new JObject { ["result"] = "true", ["id"] = id });
            }
            if (f["func"] != "order.submit")
            {
                return Json(new JObject { ["result"] = "false", ["code"] = "s02", ["remark"] = "无效的func:" + f["func"] });
            }
            if (Book.Cancelled(o))
            {
                return Json(new JObject { ["result"] = "false", ["code"] = "s60", ["remark"] = "订单已取消" });
            }
            string[] city = ((string)c["receiver"]?["city"] ?? "").Split(',');
            o = b.Take(id, (string)c["mailno"], city[0], city.ElementAtOrDefault(1), city.ElementAtOrDefault(2), c.ToString());
            return Json(new JObject
            {
                ["result"] = "true",
                ["keys"] = new JObject { ["orderid"] = id, ["mailno"] = o["mailNo"], ["mark"] = o["mark"], ["sitecode"] = o["siteCode"], ["sitename"] = o["siteName"] }
            });
        }

        // ZTO GETMARK: data is the plain JSON of both addresses.
        static string ZtoMark(NameValueCollection f, string raw)
        {
            JObject d = JObject.Parse(f["data"]);
            return Json(new JObject
            {
                ["status"] = true,
                ["result"] = new JObject
                {
                    ["print_mark"] = Mark((string)d["receive_province"], (string)d["receive_city"], (string)d["receive_district"]),
                    ["bag_addr"] = Short((string)d["receive_city"]) + "包"
                }
            });
        }

        // STO: vip0009 hands out "len" numbers from the pool; vip0007 records orders on numbers handed out.
        static string Sto(NameValueCollection f, string raw)
        {
            Book b = Of("sto", "77", 10);
            JObject issued = b.Part("issued");
            int len;
            if (f["code"] == "vip0009" && int.TryParse(f["len"], out len) && len > 0 && len <= 1000)
            {
                List<string> nos = Enumerable.Range(0, len).Select(i => b.Issue()).ToList();
                nos.ForEach(n => issued[n] = true);
                b.Save();
                return Json(new JObject { ["success"] = "true", ["data"] = string.Join(",", nos) });
            }
            if (f["code"] != "vip0007")
            {
                return Json(new JObject { ["success"] = "false", ["message"] = "111", ["data"] = "" });
            }
            JArray results = new JArray();
            foreach (JObject d in JArray.Parse(f["data"]))
            {
                string no = (string)d["billno"];
                if (no == null || issued[no] == null || b[no] != null)
                {
                    return Json(new JObject { ["success"] = "false", ["message"] = no == null ? "114" : issued[no] == null ? "106" : "107", ["data"] = "" });
                }
                JObject o = b.Take(no, no, (string)d["receiveprovince"], (string)d["receivecity"], (string)d["receivearea"], d.ToString());
                results.Add(new JObject { ["orderno"] = d["orderno"], ["bigchar"] = o["mark"], ["expno"] = no });
            }
            return Json(new JObject { ["success"] = "true", ["data"] = results });
        }

        // Yunda: xmldata is Base64 of <orders><order>...</order></orders>; the answer is
        // <responses><response>...</response></responses>, one per order.
        static string Yunda(NameValueCollection f, Func<Book, XElement, string, XElement> each)
        {
            Book b = Of("yunda", "31", 11);
            XElement orders = XElement.Parse(FromBase64(f["xmldata"]));
            return Xml(new XElement("responses", orders.Elements("order").Select(x => each(b, x, (string)x.Element("order_serial_no")))));
        }

        static XElement YundaAnswer(string id, int status, string msg, params XElement[] more)
        {
            return new XElement("response", new XElement("order_serial_no", id), new XElement("status", status), new XElement("msg", msg), more);
        }

        static string YundaOrder(NameValueCollection f, string raw)
        {
            return Yunda(f, (b, x, id) =>
            {
                if (b[id] != null)
                {
                    return YundaAnswer(id, 0, Book.Cancelled(b[id]) ? "订单已取消" : "更新订单请使用更新接口");
                }
                string[] city = ((string)x.Element("receiver")?.Element("city") ?? "").Split(',');
                JObject o = b.Take(id, null, city[0], city.ElementAtOrDefault(1), city.ElementAtOrDefault(2), x.ToString());
                // The label the Yunda print service prints: the order with its waybill number and mark.
                x.Add(new XElement("mail_no", (string)o["mailNo"]), new XElement("mark", (string)o["mark"]));
                o["label"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(x.ToString()));
                b.Save();
                return YundaAnswer(id, 1, "成功", new XElement("mail_no", (string)o["mailNo"]), new XElement("pdf_info", (string)o["label"]));
            });
        }

        static string YundaQuery(NameValueCollection f, string raw)
        {
            return Yunda(f, (b, x, id) => b[id] == null || Book.Cancelled(b[id])
                ? YundaAnswer(id, 0, b[id] == null ? "订单不存在" : "订单已取消")
                : YundaAnswer(id, 1, "成功", new XElement("mailno", (string)b[id]["mailNo"]), new XElement("json_data", (string)b[id]["label"])));
        }

        static string YundaCancel(NameValueCollection f, string raw)
        {
            return Yunda(f, (b, x, id) => b.Cancel(b[id])
                ? YundaAnswer(id, 1, "取消成功", new XElement("mail_no", (string)b[id]["mailNo"]))
                : YundaAnswer(id, 0, b[id] == null ? "订单不存在" : "订单已取消"));
        }

        // TTKD Waybill_GetBigMark: params is {"data":[{"key","prov","city","area"}]}.
        static string Ttkd(NameValueCollection f, string raw)
        {
            if (f["serviceCode"] != "InterfacePlatform.Waybill_GetBigMark")
            {
                return Json(new JObject { ["code"] = "2001", ["message"] = "无效的服务代码:" + f["serviceCode"] });
            }
            JArray data = new JArray(((JArray)JObject.Parse(f["params"])["data"]).Select(a => new JObject
            {
                ["key"] = a["key"],
                ["result"] = Mark((string)a["prov"], (string)a["city"], (string)a["area"]),
                ["packageArea"] = Short((string)a["prov"]) + "转运中心"
            }));
            return Json(new JObject { ["code"] = "1000", ["message"] = "成功", ["data"] = data });
        }

        // UC OrderInfService (SOAP): the operation's arguments are customerId, validateCode, the JSON
        // orders, dataType and charset; its result is the JSON answer, one entry per order.
        static string Uc(NameValueCollection f, string raw)
        {
            Book b = Of("uc", "56", 10);
            XElement envelope = XElement.Parse(raw);
            XElement op = envelope.Elements().First(e => e.Name.LocalName == "Body").Elements().First();
            List<string> args = op.Elements().Select(e => e.Value).ToList();
            string json = args.ElementAtOrDefault(2) ?? "";
            JArray answer = new JArray();
            foreach (JObject d in JArray.Parse(json.Trim().StartsWith("[") ? json : "[" + json + "]"))
            {
                string id = (string)d["orderCode"];
                JObject o = b[id];
                JObject a = new JObject { ["orderCode"] = id, ["isSuccess"] = "T" };
                if (op.Name.LocalName == "OrderInfoPush" && !Book.Cancelled(o))
                {
                    o = b.Take(id, (string)d["billCode"], (string)d["receiverProvince"], (string)d["receiverCity"], (string)d["receiverCounty"], d.ToString());
                    a["billCode"] = o["mailNo"];
                    a["destination"] = o["mark"];
                }
                else if (op.Name.LocalName == "OrderInfoCancel" && b.Cancel(o))
                {
                    a["billCode"] = o["mailNo"];
                }
                else
                {
                    a["isSuccess"] = "F";
                    a["errorCode"] = op.Name.LocalName == "OrderInfoPush" ? "S0008" : op.Name.LocalName == "OrderInfoCancel" ? "S0013" : "S0012";
                }
                answer.Add(a);
            }
            XNamespace soap = envelope.Name.Namespace, ns = op.Name.Namespace;
            return Xml(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
                new XElement(soap + "Body", new XElement(ns + (op.Name.LocalName + "Response"), new XElement(ns + (op.Name.LocalName + "Result"), Json(answer))))));
        }

        // BEST ebill process: bizData is the JSON of a print request (EDIPrintDetailList) or of a
        // cancel (createPrintFeedbackList).
        static string Best(NameValueCollection f, string raw)
        {
            Book b = Of("best", "70", 11);
            JObject biz = JObject.Parse(f["bizData"]);
            if (biz["EDIPrintDetailList"] is JArray list)
            {
                JArray details = new JArray();
                foreach (JObject d in list)
                {
                    string id = (string)d["txLogisticID"];
                    if (Book.Cancelled(b[id]))
                    {
                        return Json(new JObject { ["result"] = "FAILURE", ["errorCode"] = "B11", ["errorDescription"] = "订单已取消:" + id });
                    }
                    JObject o = b.Take(id, null, (string)d["receiveProvince"], (string)d["receiveCity"], (string)d["receiveCounty"], d.ToString());
                    details.Add(new JObject
                    {
                        ["txLogisticID"] = id,
                        ["mailNo"] = o["mailNo"],
                        ["markDestination"] = o["mark"],
                        ["pkgCode"] = o["center"],
                        ["sortingCode"] = o["center"],
                        ["billProvideSiteCode"] = o["siteCode"],
                        ["billProvideSiteName"] = o["siteName"]
                    });
                }
                return Json(new JObject { ["result"] = "SUCCESS", ["EDIPrintDetailList"] = details });
            }
            if (biz["createPrintFeedbackList"] is JArray back)
            {
                foreach (JObject d in back)
                {
                    JObject o = b[(string)d["txLogisticID"]];
                    if (o == null || (string)o["mailNo"] != (string)d["mailNo"] || !b.Cancel(o))
                    {
                        return Json(new JObject { ["result"] = "FAILURE", ["errorCode"] = "B11", ["errorDescription"] = "运单号不存在或已取消:" + d["mailNo"] });
                    }
                }
                return Json(new JObject { ["result"] = "SUCCESS" });
            }
            return Json(new JObject { ["result"] = "FAILURE", ["errorCode"] = "S03", ["errorDescription"] = "无法识别的ServiceType" });
        }
    }
}
