/*
 * Wraps the courier's order interface. PostOrders, CancelOrders, RequestOrders and RequestReach
 * each build an XML request body and Base64-encode its UTF-8 bytes. Each signs the encoded body
 * with Sign and posts it as form fields to an endpoint on either the development server or the
 * configured server, chosen by whether the partner id equals DEV_USER. Each call creates a result
 * dictionary keyed by the caller's ids before sending, then fills it from the child nodes of the
 * reply's first node; a transport failure, an unparseable reply or a batch-level error writes one
 * error message into every entry. Print forwards label data to a local print service and returns
 * null on success or an error text, and the Test methods run these calls on fixed sample data and
 * discard their results.
 */
using HttpProc;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System;
using System.Net;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Every member is static and each call builds its own client, field collection and XML
    /// document, so calls share nothing beyond the constants below.
    /// </summary>
    class YundaApi
    {
        /// <summary>
        /// Read from application settings when the class is initialized; used for every partner id
        /// except DEV_USER.
        /// </summary>
        public static readonly string SERVER_URL = Properties.Settings.Default.YundaServerUrl;
        /// <summary>
        /// Chosen only when the partner id passed in equals DEV_USER exactly, using an ordinal,
        /// case-sensitive comparison.
        /// </summary>
        public const string DEV_SERVER_URL = "http://orderdev.yundasys.com:10209/cus_order/";

        // 测试环境
        public const string DEV_USER = "YOUR_DEV_PARTNER_ID";
        public const string DEV_PWD = "YOUR_DEV_PASSWORD";
        // 生产环境
        public const string GOOD_USER = "YOUR_PARTNER_ID";//客户在韵达的结算账号
        public const string GOOD_PWD = "YOUR_PARTNER_SECRET";//与韵达配对的密钥

        /// <summary>
        /// 提交或更新运单
        /// </summary>
        /// <param name="orders"></param>
        public static Dictionary<string, YundaOrderResponse> PostOrders(List<YundaOrder> orders,string partnerId,string pwd)
        {
            // The service receives Base64 of the UTF-8 XML, and Sign hashes this same Base64 text
            // rather than the raw XML, so both fields must come from this one string.
            string xml = Convert.ToBase64String(Encoding.UTF8.GetBytes(YundaOrder.ArrayToXml(orders))); ;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection fields = new NameValueCollection();
            fields.Add("partnerid", partnerId);
            // Protocol version for the order endpoints; RequestReach sends 1.0 instead.
            fields.Add("version", "1.2");
            fields.Add("request", "data");
            fields.Add("xmldata", xml);
            // The validation value depends on xmldata, partnerid and the password; changing any of
            // them after this line without signing again leaves a mismatched validation field.
            fields.Add("validation", Sign(xml, partnerId, pwd));

            // Object initializer assignments run in source order, so StatusCode is read only after
            // Post has returned. The URL is the development server when partnerId equals DEV_USER
            // and SERVER_URL otherwise.
            Entities.ResponseResult result = new Entities.ResponseResult
            {
                Text = client.Post((DEV_USER.Equals(partnerId) ? DEV_SERVER_URL : SERVER_URL) + "order_interface/interface_receive_order__mailno.php", fields),
                Status = client.StatusCode
            };
            client = null;

            // Every submitted order gets an entry before the reply is read, so the caller receives
            // a result even for orders the reply leaves out; a repeated serial number overwrites
            // its earlier entry, giving one entry per distinct number.
            Dictionary<string, YundaOrderResponse> responses = new Dictionary<string, YundaOrderResponse>();
            foreach (YundaOrder order in orders)
            {
                responses[order.order_serial_no] = new YundaOrderResponse(order.order_serial_no);
            }

            if (result.Status == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver set, loading the reply does not fetch external DTDs or
                    // entities it refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(result.Text);
                    // The document's first node is taken as the list root and each of its children
                    // as one order's result; a missing root or a root without children counts as
                    // malformed data for every order.
                    XmlNode root = xmlDoc.FirstChild;
                    if (root == null || root.ChildNodes.Count <= 0)
                    {
                        YundaOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                    }
                    else
                    {
                        foreach (XmlNode no in root.ChildNodes)
                        {
                            XmlNode order_serial_no = no.SelectSingleNode("order_serial_no");
                            if (order_serial_no != null)
                            {
                                string orderSerialNo = order_serial_no.InnerText;
                                // A serial number of "0" marks a batch-level failure: its msg is
                                // copied into every entry and the loop stops, so any later nodes
                                // are ignored.
                                if (orderSerialNo.Equals("0"))
                                {
                                    XmlNode msg = no.SelectSingleNode("msg");
                                    if (msg == null)
                                    {
                                        // Without a msg the loop still stops, leaving each entry
                                        // as created or as filled by earlier nodes.
                                        break;
                                    }
                                    YundaOrderResponse.SetErrorResponse(responses, msg.InnerText);
                                    break;
                                }

                                // Nodes whose serial number was not in the request are skipped, so
                                // the reply cannot add entries.
                                if (responses.ContainsKey(orderSerialNo))
                                {
                                    YundaOrderResponse response = responses[orderSerialNo];

                                    XmlNode mail_no = no.SelectSingleNode("mail_no");
                                    if (mail_no != null)
                                    {
                                        response.MailNo = mail_no.InnerText;
                                    }
                                    XmlNode status = no.SelectSingleNode("status");
                                    if (status != null)
                                    {
                                        // Int32.Parse throws on a non-numeric status. The catch
                                        // below then overwrites every entry's message, including
                                        // entries already filled from earlier nodes.
                                        response.Status = Int32.Parse(status.InnerText);
                                    }
                                    XmlNode msg = no.SelectSingleNode("msg");
                                    if (msg != null)
                                    {
                                        response.Message = msg.InnerText;
                                    }
                                    XmlNode pdf_info = no.SelectSingleNode("pdf_info");
                                    if (pdf_info != null)
                                    {
                                        // Surrounding whitespace is removed from the label data
                                        // before it is stored.
                                        response.PdfInfo = pdf_info.InnerText.Trim();
                                    }
                                }
                            }
                            else
                            {
                                // A node without order_serial_no but with a msg applies that msg
                                // to all entries. Unlike the "0" case the loop continues, so a
                                // later matching node can still replace its own entry's Message
                                // and Status.
                                XmlNode msg = no.SelectSingleNode("msg");
                                if (msg != null)
                                {
                                    YundaOrderResponse.SetErrorResponse(responses, msg.InnerText);
                                }
                            }
                        }
                    }
                    xmlDoc = null;
                }
                catch (Exception ex)
                {
                    // Covers malformed XML and number parse failures alike: the exception is
                    // logged and every entry gets the same malformed-data message, replacing
                    // whatever was parsed so far.
                    Utility.WriteLine(ex.ToString());
                    YundaOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                }
            }
            else
            {
                // Any status other than 200 gives every entry the cannot-connect message with
                // Status 0.
                YundaOrderResponse.SetErrorResponse(responses, "无法连接韵达");
            }
            // In every branch that returns, the dictionary holds exactly one entry per distinct
            // submitted serial number.
            return responses;
        }

        /// <summary>
        /// 撤销订单
        /// </summary>
        /// <param name="orderSerialNos"></param>
        public static Dictionary<string, YundaOrderResponse> CancelOrders(List<string> orders, string partnerId, string pwd)
        {
            // The cancel request carries only serial numbers, inserted without CDATA or escaping,
            // so they must not contain XML markup characters.
            StringBuilder orderBuilder = new StringBuilder("<orders>");
            foreach (string orderSerialNo in orders)
            {
                orderBuilder.AppendFormat("<order><order_serial_no>{0}</order_serial_no></order>", orderSerialNo);
            }
            orderBuilder.Append("</orders>");

            string xml = Convert.ToBase64String(Encoding.UTF8.GetBytes(orderBuilder.ToString()));
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection fields = new NameValueCollection();
            fields.Add("partnerid", partnerId);
            fields.Add("version", "1.2");
            // Encoding and signing follow PostOrders; only the request type and the endpoint path
            // differ.
            fields.Add("request", "cancel_order");
            fields.Add("xmldata", xml);
            fields.Add("validation", Sign(xml, partnerId, pwd));

            Entities.ResponseResult result = new Entities.ResponseResult
            {
                Text = client.Post((DEV_USER.Equals(partnerId) ? DEV_SERVER_URL : SERVER_URL) + "order_interface/interface_cancel_order.php", fields),
                Status = client.StatusCode
            };
            client = null;

            Dictionary<string, YundaOrderResponse> responses = new Dictionary<string, YundaOrderResponse>();
            foreach (string orderNo in orders)
            {
                responses[orderNo] = new YundaOrderResponse(orderNo);
            }

            // Non-200 replies and parse failures are handled exactly as in PostOrders.
            if (result.Status == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(result.Text);
                    XmlNode root = xmlDoc.FirstChild;
                    if (root == null || root.ChildNodes.Count <= 0)
                    {
                        YundaOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                    }
                    else
                    {
                        // Parsing follows PostOrders, except that nodes without order_serial_no
                        // are ignored even when they carry a msg, and pdf_info is not read.
                        foreach (XmlNode no in root.ChildNodes)
                        {
                            XmlNode order_serial_no = no.SelectSingleNode("order_serial_no");
                            if (order_serial_no != null)
                            {
                                string orderSerialNo = order_serial_no.InnerText;
                                if (orderSerialNo.Equals("0"))
                                {
                                    XmlNode msg = no.SelectSingleNode("msg");
                                    if (msg == null)
                                    {
                                        break;
                                    }
                                    YundaOrderResponse.SetErrorResponse(responses, msg.InnerText);
                                    break;
                                }

                                if (responses.ContainsKey(orderSerialNo))
                                {
                                    YundaOrderResponse response = responses[orderSerialNo];

                                    XmlNode mail_no = no.SelectSingleNode("mail_no");
                                    if (mail_no != null)
                                    {
                                        response.MailNo = mail_no.InnerText;
                                    }
                                    XmlNode status = no.SelectSingleNode("status");
                                    if (status != null)
                                    {
                                        // As in PostOrders, a non-numeric status sends control to
                                        // the catch, which overwrites every entry.
                                        response.Status = Int32.Parse(status.InnerText);
                                    }
                                    XmlNode msg = no.SelectSingleNode("msg");
                                    if (msg != null)
                                    {
                                        response.Message = msg.InnerText;
                                    }
                                }
                            }
                        }
                    }
                    xmlDoc = null;
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    YundaOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                }
            }
            else
            {
                YundaOrderResponse.SetErrorResponse(responses, "无法连接韵达");
            }
            return responses;
        }

        /// <summary>
        /// 请求订单
        /// </summary>
        /// <param name="orders"></param>
        public static Dictionary<string, YundaOrderResponse> RequestOrders(List<string> orders, string partnerId, string pwd)
        {
            // As in CancelOrders, the serial numbers are inserted unescaped.
            StringBuilder orderBuilder = new StringBuilder("<orders>");
            foreach (string orderSerialNo in orders)
            {
                // Each order element carries a json_data flag of 1 next to its serial number; the
                // reply's json_data text ends up in PdfInfo.
                orderBuilder.AppendFormat("<order><order_serial_no>{0}</order_serial_no><json_data>1</json_data></order>", orderSerialNo);
            }
            orderBuilder.Append("</orders>");
            
            string xml = Convert.ToBase64String(Encoding.UTF8.GetBytes(orderBuilder.ToString()));
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection fields = new NameValueCollection();
            fields.Add("partnerid", partnerId);
            fields.Add("version", "1.2");
            fields.Add("request", "data");
            fields.Add("xmldata", xml);
            fields.Add("validation", Sign(xml, partnerId, pwd));

            // Sent to the order-info endpoint with request type data and the same signing as the
            // other calls.
            Entities.ResponseResult result = new Entities.ResponseResult
            {
                Text = client.Post((DEV_USER.Equals(partnerId) ? DEV_SERVER_URL : SERVER_URL) + "order_interface/interface_order_info.php", fields),
                Status = client.StatusCode
            };
            client = null;

            Dictionary<string, YundaOrderResponse> responses = new Dictionary<string, YundaOrderResponse>();
            foreach (string orderNo in orders)
            {
                responses[orderNo] = new YundaOrderResponse(orderNo);
            }

            if (result.Status == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(result.Text);
                    XmlNode root = xmlDoc.FirstChild;
                    if (root == null || root.ChildNodes.Count <= 0)
                    {
                        YundaOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                    }
                    else
                    {
                        foreach (XmlNode no in root.ChildNodes)
                        {
                            XmlNode order_serial_no = no.SelectSingleNode("order_serial_no");
                            if (order_serial_no != null)
                            {
                                string orderSerialNo = order_serial_no.InnerText;
                                if (orderSerialNo.Equals("0"))
                                {
                                    XmlNode msg = no.SelectSingleNode("msg");
                                    if (msg == null)
                                    {
                                        break;
                                    }
                                    YundaOrderResponse.SetErrorResponse(responses, msg.InnerText);
                                    break;
                                }

                                // Only serial numbers from the request are filled; a "0" serial
                                // number or a failed parse affects every entry as in PostOrders.
                                if (responses.ContainsKey(orderSerialNo))
                                {
                                    YundaOrderResponse response = responses[orderSerialNo];

                                    XmlNode status = no.SelectSingleNode("status");
                                    if (status != null)
                                    {
                                        response.Status = Int32.Parse(status.InnerText);
                                    }
                                    // This reply is read under mailno, not the mail_no element
                                    // that PostOrders and CancelOrders read.
                                    XmlNode mailno = no.SelectSingleNode("mailno");
                                    if (mailno != null)
                                    {
                                        response.MailNo = mailno.InnerText;
                                    }
                                    XmlNode json_data = no.SelectSingleNode("json_data");
                                    if (json_data != null)
                                    {
                                        // Unlike pdf_info in PostOrders, the json_data text is
                                        // stored without trimming.
                                        response.PdfInfo = json_data.InnerText;
                                    }
                                    XmlNode msg = no.SelectSingleNode("msg");
                                    if (msg != null) {
                                        response.Message = msg.InnerText;
                                    }
                                }
                            }
                        }
                    }
                    xmlDoc = null;
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    YundaOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                }
            }
            else
            {
                YundaOrderResponse.SetErrorResponse(responses, "无法连接韵达");
            }
            return responses;
        }

        /// <summary>
        /// 请求订单信息
        /// </summary>
        /// <param name="orders"></param>
        public static Dictionary<string, ReachOrderResponse> RequestReach(List<ReachOrder> orders, string partnerId, string pwd)
        {
            // ReachOrder.ArrayToXml produces the orders XML, which is encoded and signed exactly
            // as in PostOrders.
            string xml = Convert.ToBase64String(Encoding.UTF8.GetBytes(ReachOrder.ArrayToXml(orders)));
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection fields = new NameValueCollection();
            fields.Add("partnerid", partnerId);
            // This endpoint is called with protocol version 1.0 and uses a different path from the
            // order endpoints.
            fields.Add("version", "1.0");
            fields.Add("request", "data");
            fields.Add("xmldata", xml);
            fields.Add("validation", Sign(xml, partnerId, pwd));

            Entities.ResponseResult result = new Entities.ResponseResult
            {
                Text = client.Post((DEV_USER.Equals(partnerId) ? DEV_SERVER_URL : SERVER_URL) + "pub_crontab/order_select_reach.php", fields),
                Status = client.StatusCode
            };
            client = null;

            Dictionary<string, ReachOrderResponse> responses = new Dictionary<string, ReachOrderResponse>();
            foreach (ReachOrder order in orders)
            {
                // Entries are keyed by ReachOrder.id, and reply nodes are matched on their id
                // element; a repeated id keeps one entry.
                responses[order.id] = new ReachOrderResponse(order.id);
            }

            if (result.Status == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(result.Text);
                    XmlNode root = xmlDoc.FirstChild;
                    if (root == null || root.ChildNodes.Count <= 0)
                    {
                        ReachOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                    }
                    else
                    {
                        // No batch-level "0" check is made here; a node is used only if it has an
                        // id that was submitted.
                        foreach (XmlNode no in root.ChildNodes)
                        {
                            XmlNode id = no.SelectSingleNode("id");
                            if (id != null)
                            {
                                string orderId = id.InnerText;
                                // Unknown ids are skipped. The reply's msg element is never read,
                                // so msg is set only by SetErrorResponse.
                                if (responses.ContainsKey(orderId))
                                {
                                    ReachOrderResponse response = responses[orderId];

                                    XmlNode reach = no.SelectSingleNode("reach");
                                    if (reach != null)
                                    {
                                        // reach and status are parsed as integers; a non-numeric
                                        // value sends control to the catch, which resets every
                                        // entry to status 0 with the malformed-data message.
                                        response.reach = Int32.Parse(reach.InnerText);
                                    }
                                    XmlNode status = no.SelectSingleNode("status");
                                    if (status != null)
                                    {
                                        response.status = Int32.Parse(status.InnerText);
                                    }
                                }
                            }
                        }
                    }
                    xmlDoc = null;
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    ReachOrderResponse.SetErrorResponse(responses, "Xml数据异常");
                }
            }
            else
            {
                // Every entry gets status 0 and the cannot-connect message in msg, while reach
                // keeps its default of 0.
                ReachOrderResponse.SetErrorResponse(responses, "无法连接韵达");
            }
            return responses;
        }

        public static Nullable<bool> CheckTBTradeReach(Top.Api.Domain.Trade trade)
        {
            return null;
        }

        /// <summary>
        /// 测试请求时效
        /// </summary>
        public static void TestRequestReach()
        {
            // Builds two sample addresses and calls RequestReach with GOOD_USER, so the request
            // goes to SERVER_URL; the result is discarded.
            List<ReachOrder> orders = new List<ReachOrder>();

            ReachOrder order = new ReachOrder();
            order.id = "1001";
            order.address = "山西省,多市,无城区 小约街64号无名小区";
            orders.Add(order);

            order = new ReachOrder();
            order.id = "1002";
            order.address = "安徽省,蚌埠市,淮上区 通城国贸淮上区吴小街电信营业厅";
            orders.Add(order);

            RequestReach(orders,YundaApi.GOOD_USER,YundaApi.GOOD_PWD);
        }

        /// <summary>
        /// 测试提交订单
        /// </summary>
        public static void TestPostOrders()
        {
            // Two orders that differ only in their serial numbers and their separate item
            // instances.
            YundaOrder order = new YundaOrder();
            order.order_serial_no = "TB10000000001";
            order.khddh = YundaApi.GOOD_USER;
            order.nbckh = "evmenia520";
            order.weight = 0.5;
            order.size = "20,20,20";
            order.value = 20d;
            order.remark = "这个是备注";
            order.cus_area1 = "自定义1";
            order.cus_area2 = "自定义2";
            order.cus_area2 = "自定义3";
            order.callback_id = "TB1000000000";
            order.wave_no = "1000";
            order.sender = new YundaOrderSender();
            order.sender.name = "测试员";
            order.sender.company = "示例公司";
            order.sender.city = "上海市,上海市,青浦区";
            order.sender.address = "上海市,上海市,青浦区示例路1号";
            order.sender.mobile = "13800000001";
            order.receiver = new YundaOrderReceiver();
            order.receiver.name = "测试员";
            order.receiver.company = "示例公司";
            order.receiver.city = "上海市,上海市,青浦区";
            order.receiver.address = "上海市,上海市,青浦区示例路1号";
            order.receiver.mobile = "13800000002";
            order.receiver.phone = "02000000000";
            order.items = new List<YundaOrderItem>();
            YundaOrderItem item = new YundaOrderItem();
            item.name = "拖鞋";
            item.number = 1;
            item.remark = "黑色";
            order.items.Add(item);

            List<YundaOrder> orders = new List<YundaOrder>();
            orders.Add(order);

            order = new YundaOrder();
            order.order_serial_no = "TB10000000002";
            order.khddh = YundaApi.GOOD_USER;
            order.nbckh = "evmenia520";
            order.weight = 0.5;
            order.size = "20,20,20";
            order.value = 20d;
            order.remark = "这个是备注";
            order.cus_area1 = "自定义1";
            order.cus_area2 = "自定义2";
            order.cus_area2 = "自定义3";
            order.callback_id = "TB1000000000";
            order.wave_no = "1000";
            order.sender = new YundaOrderSender();
            order.sender.name = "测试员";
            order.sender.company = "示例公司";
            order.sender.city = "上海市,上海市,青浦区";
            order.sender.address = "上海市,上海市,青浦区示例路1号";
            order.sender.mobile = "13800000001";
            order.receiver = new YundaOrderReceiver();
            order.receiver.name = "测试员";
            order.receiver.company = "示例公司";
            order.receiver.city = "上海市,上海市,青浦区";
            order.receiver.address = "上海市,上海市,青浦区示例路1号";
            order.receiver.mobile = "13800000002";
            order.receiver.phone = "02000000000";
            order.items = new List<YundaOrderItem>();
            YundaOrderItem secondItem = new YundaOrderItem();
            secondItem.name = "拖鞋";
            secondItem.number = 1;
            secondItem.remark = "黑色";
            order.items.Add(secondItem);
            orders.Add(order);

            // DEV_USER makes PostOrders send to the development server URL; the returned
            // dictionary is ignored.
            YundaApi.PostOrders(orders, DEV_USER,DEV_PWD);
        }

        /// <summary>
        /// Posts the label data to a print service on the local machine at the given port. It
        /// returns null when the reply counts as success and otherwise a text describing the
        /// failure.
        /// </summary>
        public static string Print(string pdfInfos, int port)
        {
            NameValueCollection fields = new NameValueCollection();
            fields.Add("value", pdfInfos);
            // Fixed document name sent with every print request, next to the label data in the
            // value field.
            fields.Add("docname", "mailpdfm1");

            HttpProc.WebClient client = new HttpProc.WebClient();
            try
            {
                client.Encoding = Encoding.UTF8;
                string response = client.DoPost("http://127.0.0.1:" + port + "/ydecx/service/mailpx/printDirect.pdf", fields);
                // An exact "success" reply yields null.
                if ("success".Equals(response))
                {
                    return null;
                }
                else
                {
                    // A null reply, or one longer than 20 characters, is returned unchanged as the
                    // error text; a 30-character reply is passed back whole even if it contains
                    // success.
                    if (response == null || response.Length > 20)
                    {
                        return response;
                    }
                    // Short replies that merely contain success also count as success:
                    // "success\r\n" has 9 characters and IndexOf 0, so it yields null, while
                    // "fail" is returned as "fail".
                    return response.IndexOf("success") >= 0 ? null : response;
                }
            }
            catch (Exception ex) {
                Utility.WriteLine(ex.ToString());
                // Request errors do not propagate: the exception is logged and its message is
                // returned with a fixed prefix, so callers only need to check for null.
                return "无法访问韵达打印服务:" + ex.Message;
            }
        }

        public static void TestPrint()
        {
            string pdfInfos = "tpr9Rwyil5fCGQdwFiVfrhhaV2R2w+LZMzdZnG7WTHAesbysAY6wgMaVuwaDQtCV2Le53z481oZWFN4Ihv9+WBtQ19K84wz+BfUE4Be4Pe9k94XN0lMqTH+zVwyv7PdXJyiJac3fxJyhntpDC1hmA8Nq2l11q9ycLWWW9q1NneAu3khYCVTZHCbgUY0xCg4DMddibKLbmczhGuB8XU+8SzWgC813M0yp4DHtBPue9TcwFwDstKT4ARKQNybGTVyzg26TOL3c1EM49V/aJJd32Ma/xOUCs+XhkCIkX79rWY5kS560f9ly3cAczOB2jtjFyERoXMmFv3welL7kPhOqpdYmf/YqnNFtvQ8DWUeV6X+HTDKpVmDq/rTn5p/ayI7tUMbtDQ/hfM9Z2/LWUuIay7+a1D9ViUWt/uYWVKC06XKBl1sURRod492Qx3bejWYte/oN+z9bepRwWrvX9n5CYUhwI93nDLCrlkXyWiL1gR3dto9DDOjcqlSH0p0X6XOlzp0qvAh5FdGFYcvzyNBjEZqpqZvEFrU+C56kB2IHrFVovUzkCV60fiLDe2kXmlcuCB7o/UUf5VB0TIveOKhQ581u0lrYmTetg0ct++SmNL24XkIQFGftpO5ic6ZPW/5QdgcvyjEqTJSPwb6tsK8yS8kFH2DAcMZT2xQZpc1Y78A7UA7qzMYVbobpaou92waBl7xSAw7TtBuMFRbQ00CUBRDShp6/3FxbntBYjjrEAihkDcEgE9KnIWQ4QrBdD4zAApsUvnqdeI19QSAJmsRu6maBK2DTewxVwlztLjPLML9yNIuL/uPvg86vMDOeIdsOcYHlJyp9+Prs2mMq/xSyUdFbn5t2U2xMBok2Md/K048iLDXefD+mNEAisxlL+lrCQ4mqdCks0ZwavtaBpRKUZ7Es7SpChXj+3qpe3ltOhqUBH/lDzRMBiS3h5x+0Jb+BFS4r8tqv2Gl8deHG9lmBGFpJitjvrFP4OtSLqG/VgCJUIDRw0cGv07TYkLMTqvdXpHUXNNSIhu0wSAXed1AUBoKfeqv7bnwYURGVNvXSpTgKnBUXMUQqNoMzDO/R8xeiIFX9sy7bcqqoNAAKFc49ycaW2wwwLoDjnhihagaSy4chDIwt7BhTfhcZYz+eS0UpudusGbftFNiXvxSEKnEBpjbr8RpeNoGyh8VMK/dIGG81tAXTIjTObg4iJyA1yOvlUv6+SwP0PtxPrK/aBKrssQ8ZQJcc6JxARMVRMdbD3svmDIZzegieoqJV1HC9MT6bbGwP238x2gSW2wwJ2SoBFt3YTpxFC2II0qN8yneVVd2HO5Ebw5/0S1sMMizuBzwZAHFtsDiFhLTBP4Q3dQbsQtHzb29ARdiEgtm2m+7W3IPi1Qqfv+17Ob+eEo1AhbGVzzVDgF2d6PXdAwUlyYpJqGpmsjbRphcrJ3St5RrOk/71N1f/5QN7vCxSkWUT/635ds4bQiuIXxH8qvTw9yYFlRdlu/5ph0SBa13jRccqRnAV/hWNrzg2c9R/LA36N1pFaw20KWi1yL2er3gTQCkzpmOOasne+JrnRpjC4FYezCitNGL1Ru/gsO1Ynp/6CYOCUFfmmG/kdjAEMaiSUzGXcLc1NF5NxdDHP1Sgxwa3VIIe/+kamrWM0JsLHmPpclwWJexV5sz2V3Rv9d0d8yruqR0bGi5D1ljIOPykKvW+KqjeQnKKgM70oC+7LZYnlw+9cwGzsOP5Qhe1icJ2rNquFW6hqAE8zk1n/BqvD1qsjCU06NnIx6xLCj6bmLShz/0rkzKrRKRFL3oDCS3Nsowxi1T5BxOaXUz7QP/SPQOmaEKCtxDweTw1dYtw1eckWQF9ol5jOPcBr8ggYlwQyKVZh0b9kimCEw0H3DYStABLvpXnL1mEapSI5mKfpHe0FronkdGe2WVPqGiKSJcxPaebAQREWhLIvhgF0rOd1Jft7yGbOgyc8TzKKF/9UD4rSnsDnjsX7cB1iG7S51OjP4ic64o4803nnzzilTtelwgxycBAUypkaRdReSIxfNmqi3F/8ap9pToEDgWgi/Wk8ma3dqiwBCgbpVx2+GxnlLmRjG4WQJ0fsOXnupXG8wmZli+Fv35qM1yYmX0y3KDNNPNn/jJ2S0riGntU0mDVc0mweD5UGHGzeQmVpAZZAO4dZR9rO2gESptckVbGnO0mjN0f651RLc12GAChxap/1PA315NQT2g1/V4inF3aUX7nMgwuVT0fmWUCnJYCELZrlhT1YmqibNraR6UJFkC/aYZ+yJ+5YO+DfjszP4NgQhmA+pyGpzEuc94yBgDR66UbS/Jt+FWdFjTjqUzxN2ZXV09tYajdJycPI21IlzCIseMSzdLh";

            NameValueCollection fields = new NameValueCollection();
            fields.Add("value", pdfInfos);
            fields.Add("docname", "mailpdfm1");

            // Repeats Print's request against port 9090 but only logs the raw reply instead of
            // interpreting it.
            HttpProc.WebClient client = new HttpProc.WebClient();
            try
            {
                client.Encoding = Encoding.UTF8;
                string response = client.DoPost("http://127.0.0.1:9090/" + "ydecx/service/mailpx/printDirect.pdf",fields);
                Utility.WriteLine(response);
            }
            catch (Exception ex) {
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Looks up one sample serial number on the development server; the result is ignored.
        /// </summary>
        public static void TestRequestOrder()
        {
            List<string> orders = new List<string>();
            orders.Add("603182980672932");
            YundaApi.RequestOrders(orders,DEV_USER,DEV_PWD);
            
        }

        /// <summary>
        /// 用密钥验证码，验证码为XML数据、合作商ID和密钥的联合加密
        /// </summary>
        /// <param name="xmldata"></param>
        /// <param name="partnerId"></param>
        /// <returns></returns>
        public static string Sign(string xmldata, string partnerId, string password)
        {
            // The input is the Base64 xmldata followed directly by partnerId and password, with no
            // separator, and the result is lowercased; for xmldata "PG9y", id "p1" and password
            // "k", the text passed to MD5Encode is "PG9yp1k".
            return Utility.MD5Encode(xmldata + partnerId + password, Encoding.UTF8).ToLower();
        }
    }
}
