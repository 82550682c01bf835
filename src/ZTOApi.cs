/*
 * Client for two carrier web interfaces. PostOrder and CancelOrder submit and cancel pickup
 * orders: each signs the request with the credentials held in a ZTOToken from CreateToken and
 * posts form fields. Each then wraps the reply in a ZTOResponse subclass, whose base constructor
 * parses the JSON and hands successful bodies to the subclass's ParseData. RequestMark asks a
 * separate address from settings for a print mark, based on sender and receiver areas. It returns
 * the mark as a string, or null on any failure. The Test methods run sample calls through these
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;

using System.Collections.Specialized;
using System.Net;
using System.IO;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json.Conversion;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows
{
    class ZTOApi
    {
        #region "中通上门取件API接口"
        /// <summary>
        /// 中通上门取件API-OrderInterface测试服务器地址
        /// </summary>
        public const string DEV_SERVER_URL = "http://testpartner.zto.cn/client/interface.php";
        /// <summary>
        /// 中通上门取件API-OrderInterface服务器地址
        /// </summary>
        public static readonly string SERVER_URL = Properties.Settings.Default.ZTOServerUrl;

        /// <summary>
        /// Carries the endpoint and credentials for one partner, so PostOrder and CancelOrder need
        /// no other state; CreateToken fills all three fields.
        /// </summary>
        public class ZTOToken
        {
            public string ServerUrl;
            public string PartnerId;
            public string Password;
        }

        /// <summary>
        /// 中通上门取件API-OrderInterface.Order类
        /// </summary>
        public class ZTOOrder
        {
            /// <summary>
            /// Serializes through Jayrock's exporter, so the public lowercase field names become
            /// the JSON keys; renaming a field changes what the service receives.
            /// </summary>
            public string ToJson()
            {
                JsonTextWriter writer = new JsonTextWriter();
                JsonConvert.Export(this, writer);
                return writer.ToString();
            }

            public override string ToString()
            {
                return ToJson();
            }

            public string type;
            public string id;
            public string tradeid;
            public string mailno;
            public string weight;
            public string quantity;
            public string price;
            public string order_sum;
            public string collect_sum;
            /// <summary>
            /// These defaults are sent unless overwritten: the money type is CNY, and the isremark
            /// flag is the text "true", since every value here is sent as a string.
            /// </summary>
            public string collect_moneytype = "CNY";
            /// <summary>
            /// Sender, receiver and the item list start non-null, so callers can fill nested fields
            /// directly, as TestPostOrder does.
            /// </summary>
            public ZTOMember sender = new ZTOMember();
            public ZTOMember receiver = new ZTOMember();
            public List<ZTOItem> items = new List<ZTOItem>();
            public string remark;
            public string isremark = "true";  
        }

        /// <summary>
        /// 中通上门取件API-OrderInterface.Member类
        /// </summary>
        public class ZTOMember
        {
            public string name;
            public string company;
            public string mobile;
            public string phone;
            public string area;
            /// <summary>
            /// Holds province, city and district in one comma-separated string, as in the sample
            /// orders; the methods below split it again on each call.
            /// </summary>
            public string city;
            public string address;
            public string zipcode;
            public string email;
            public string im;

            /// <summary>
            /// Returns null for a null or empty city; otherwise it returns every comma-separated
            /// part, with no trimming and no count check.
            /// </summary>
            public string[] SplitCity()
            {
                if (!String.IsNullOrEmpty(city))
                {
                    string[] c = city.Split(',');
                    return c;
                }
                return null;
            }

            public string GetProvince()
            {
                if (!String.IsNullOrEmpty(city))
                {
                    string[] c = city.Split(',');
                    return c[0];
                }
                return null;
            }

            /// <summary>
            /// Needs at least two parts: "A,B,C" gives "B", while a city with no comma makes c[1]
            /// throw IndexOutOfRangeException. GetDistrict likewise needs three parts.
            /// </summary>
            public string GetCity()
            {
                if (!String.IsNullOrEmpty(city))
                {
                    string[] c = city.Split(',');
                    return c[1];
                }
                return null;
            }

            public string GetDistrict()
            {
                if (!String.IsNullOrEmpty(city))
                {
                    string[] c = city.Split(',');
                    return c[2];
                }
                return null;
            }
        }

        /// <summary>
        /// 中通上门取件API-OrderInterface.Item类
        /// </summary>
        public class ZTOItem
        {
            public string name;
            public string quantity;
        }

        /// <summary>
        /// 中通上门取件API-OrderInterface下单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public static ZTOOrderResponse PostOrder(ZTOOrder order, ZTOToken token)
        {
            // The order JSON is passed through Strtobase, and that result, not the raw JSON, is
            // both posted and signed.
            String data_Content = PostDateFunc.Strtobase(order.ToJson());
            // The time comes from AppCache.SystemTime, formatted with a 24-hour clock to the
            // second.
            String data_time = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            // The verify field is GetMd5 over the partner ID, time stamp, content and password,
            // concatenated in exactly that order. The same datetime string is also posted, so both
            // must come from this one formatting call.
            String data_md5 = PostDateFunc.GetMd5(token.PartnerId + data_time + data_Content + token.Password, "utf-8");

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection myNameValueCollection = new NameValueCollection();
            myNameValueCollection.Add("style", "json");
            // func selects the operation; CancelOrder sends the same set of fields with
            // order.cancel.
            myNameValueCollection.Add("func", "order.submit");
            myNameValueCollection.Add("partner", token.PartnerId);
            myNameValueCollection.Add("datetime", data_time);
            myNameValueCollection.Add("content", data_Content);
            myNameValueCollection.Add("verify", data_md5);

            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = webClient.Post(token.ServerUrl, myNameValueCollection);
            responseResult.Status = webClient.StatusCode;    
            webClient = null;

            ZTOOrderResponse response = null;
            // Any status other than 200 yields a built error response with code T15 and a
            // can't-reach-service message, and the body is not read. A 200 body is parsed by
            // ZTOOrderResponse, which may still report an error from the reply.
            if (responseResult.Status == System.Net.HttpStatusCode.OK)
            {
                response = new ZTOOrderResponse(responseResult.Text);
            }
            else
            {
                response = new ZTOOrderResponse();
                response.IsError = true;
                response.ErrorCode = "T15";
                response.ErrorMessage = "无法访问中通服务";
            }
            return response;
        }

        /// <summary>
        /// Builds a sample order with a sender, a receiver and one item, then submits it; the
        /// response is discarded.
        /// </summary>
        public static void TestPostOrder()
        {
            ZTOToken token = CreateToken("YOUR_PARTNER_ID", "YOUR_PARTNER_PASSWORD");

            ZTOOrder order = new ZTOOrder();
            order.id = "2701843000085";
            order.tradeid = "2701843000085";
            order.weight = "0.753";
            order.quantity = "1";
            order.price = "126.50";
            order.order_sum = "0.00";
            order.collect_sum = "12.00";
            order.sender.name = "王小明";
            order.sender.company = "示例电子商务有限公司";
            order.sender.mobile = "13800000001";
            order.sender.phone = "021-00000000";
            order.sender.city = "上海市,上海市,青浦区";            
            order.sender.address = "示例路1号";
            order.sender.zipcode = "610012";
            order.receiver.name = "赵小红";
            order.receiver.company = "示例实业有限公司";            
            order.receiver.mobile = "13800000002";
            order.receiver.phone = "010-00000000";
            order.receiver.city = "四川省,成都市,武侯区";
            order.receiver.address = "示例路2号";
            order.receiver.zipcode = "610012";
            
            ZTOItem item = new ZTOItem();
            item.name = "迷你风扇";
            item.quantity = "1";
            order.items.Add(item);
            
            PostOrder(order,token);
        }

        /// <summary>
        /// 中通上门取件API-OrderInterface取消订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static ZTOCancelResponse CancelOrder(string orderId, ZTOToken token)
        {                        
            // The content is a one-field JSON object built by concatenation, with orderId placed
            // between quotes as given. It is then passed through Strtobase and signed the same way
            // as in PostOrder.
            String data_Content = PostDateFunc.Strtobase("{\"id\": \"" + orderId + "\"}");
            String data_time = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            String data_md5 = PostDateFunc.GetMd5(token.PartnerId + data_time + data_Content + token.Password, "utf-8");

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection myNameValueCollection = new NameValueCollection();
            myNameValueCollection.Add("style", "json");
            myNameValueCollection.Add("func", "order.cancel");
            myNameValueCollection.Add("partner", token.PartnerId);
            myNameValueCollection.Add("datetime", data_time);
            myNameValueCollection.Add("content", data_Content);
            myNameValueCollection.Add("verify", data_md5);

            ResponseResult responseResult = new ResponseResult();
            responseResult.Text = webClient.Post(token.ServerUrl, myNameValueCollection);
            responseResult.Status = webClient.StatusCode;
            webClient = null;

            ZTOCancelResponse response = null;
            // Status handling matches PostOrder: non-200 gives the T15 error, otherwise
            // ZTOCancelResponse parses the body.
            if (responseResult.Status == System.Net.HttpStatusCode.OK)
            {
                response = new ZTOCancelResponse(responseResult.Text);
            }
            else
            {
                response = new ZTOCancelResponse();
                response.IsError = true;
                response.ErrorCode = "T15";
                response.ErrorMessage = "无法访问中通服务";
            }
            return response;
        }

        public static void TestCancelOrder()
        {
            ZTOToken token = CreateToken("test", "YOUR_TEST_PASSWORD");
            CancelOrder("2701843000082",token);
        }
        #endregion
        /// <summary>
        /// 创建ZTOToken
        /// </summary>
        /// <param name="partnerId"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static ZTOToken CreateToken(string partnerId, string password)
        {
            ZTOToken token = new ZTOToken();
            // Only the exact partner ID "test" routes to DEV_SERVER_URL; any other ID, including
            // null, uses the configured SERVER_URL. Credentials are copied unchanged either way.
            if ("test".Equals(partnerId))
            {
                token.ServerUrl = DEV_SERVER_URL;
                token.PartnerId = partnerId;
                token.Password = password;
            }
            else
            {
                token.ServerUrl = SERVER_URL;
                token.PartnerId = partnerId;
                token.Password = password;
            }
            return token;
        }

        /// <summary>
        /// 获取电子面单接口
        /// http://partner.zto.cn/zto/doc?doc=get_mark
        /// </summary>
        /// <param name="send_province"></param>
        /// <param name="send_city"></param>
        /// <param name="send_district"></param>
        /// <param name="send_address"></param>
        /// <param name="receive_province"></param>
        /// <param name="receive_city"></param>
        /// <param name="receive_district"></param>
        /// <param name="receive_address"></param>
        /// <returns></returns>
        public static string RequestMark(
             string send_province,
             string send_city,
             string send_district,
             string send_address,
             string receive_province,
             string receive_city,
             string receive_district,
             string receive_address
            )
        {
            // Packs the eight address parts into a ZTOMarkeRequest and delegates to the other
            // overload; order_id stays null.
            ZTOMarkeRequest request = new ZTOMarkeRequest
            {
                send_province = send_province,
                send_city = send_city,
                send_district = send_district,
                send_address = send_address,
                receive_province = receive_province,
                receive_city = receive_city,
                receive_district = receive_district,
                receive_address = receive_address
            };
            return RequestMark(request);
        }

        /// <summary>
        /// Address parts for a print-mark request; RequestMark never writes order_id into the
        /// posted data.
        /// </summary>
        public class ZTOMarkeRequest {
            public String send_province;
            public String send_city;
            public String send_district;
            public String send_address;
            public String receive_province;
            public String receive_city;
            public String receive_district;
            public String receive_address;
            public String order_id;
        }

        /// <summary>
        /// 获取电子面单接口
        /// http://partner.zto.cn/zto/doc?doc=get_mark
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string RequestMark(ZTOMarkeRequest request)
        {
            // Builds the JSON from an explicit key list rather than the exporter, so only these
            // eight fields are sent.
            JsonObject data = new JsonObject();            
            data.Put("send_province", request.send_province);
            data.Put("send_city", request.send_city);
            data.Put("send_district", request.send_district);
            data.Put("send_address", request.send_address);
            data.Put("receive_province", request.receive_province);
            data.Put("receive_city", request.receive_city);
            data.Put("receive_district", request.receive_district);
            data.Put("receive_address", request.receive_address);
            String data_Content = data.ToString();

            String msg_type = "GETMARK";
            // This digest differs from PostOrder's. It is the MD5 of the UTF-8 bytes of the JSON
            // text followed by the appended key string, encoded as Base64 rather than passed
            // through GetMd5.
            string data_md5 = data_Content + "YOUR_APP_SECRET";
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            string md5Str = System.Convert.ToBase64String(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data_md5)));

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection myNameValueCollection = new NameValueCollection();
            myNameValueCollection.Add("data", data_Content);
            myNameValueCollection.Add("data_digest", md5Str);
            myNameValueCollection.Add("msg_type", msg_type);
            myNameValueCollection.Add("company_id", "YOUR_COMPANY_ID");
            ResponseResult responseResult = new ResponseResult();
            // Posts to the mark address from settings rather than to a token's ServerUrl, so
            // CreateToken has no effect on this call.
            responseResult.Text = webClient.Post(Properties.Settings.Default.ZTOMarkUrl, myNameValueCollection);
            responseResult.Status = webClient.StatusCode;
            webClient = null;

            string mark = null;
            // Null is returned for a non-200 status, a reply without "result", or any parsing
            // failure. A non-object result or a non-string print_mark throws inside the try, and
            // the empty catch leaves mark null.
            if (responseResult.Status == System.Net.HttpStatusCode.OK)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(responseResult.Text.Trim())));
                    if (json.Contains("result"))
                    {
                        JsonObject result = json["result"] as JsonObject;
                        mark = (string)result["print_mark"];
                    }
                }
                catch (System.Exception)
                {
                }
            }

            return mark;
        }

        public static void TestRequestMarke()
        {
            // The loop runs once, and the returned mark is shown in a message box.
            for (int i = 0; i < 1; i++)
            {
                System.Windows.Forms.MessageBox.Show(ZTOApi.RequestMark(new ZTOMarkeRequest { send_province = "辽宁省", send_city = "沈阳市", send_district = "沈北新区", send_address = "示例二街1号", receive_province = "辽宁省", receive_city = "丹东市", receive_district = "元宝区", receive_address = "示例街道示例小区1号楼101室" }));
            }            
        }

        /// <summary>
        /// Parsed reply shared by order and cancel calls. The parameterless constructor leaves
        /// every field at its default, so PostOrder and CancelOrder can fill in a transport error
        /// themselves.
        /// </summary>
        public abstract class ZTOResponse
        {
            public bool IsError;
            public string ErrorCode;
            public string ErrorMessage;

            public abstract void ParseData(JsonObject data);

            public ZTOResponse()
            {
            }

            /// <summary>
            /// A missing "result" key leaves IsError false, and the body goes to ParseData.
            /// Otherwise result must parse as a boolean; "false" sets IsError and copies code and
            /// remark, where present, into ErrorCode and ErrorMessage. Any exception, whether from
            /// bad JSON, a non-boolean result or ParseData itself, becomes error T14 with the raw
            /// text appended to the message.
            /// </summary>
            public ZTOResponse(string response)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(response)));
                    if (json.Contains("result"))
                    {
                        IsError = !bool.Parse(json["result"].ToString());
                    }

                    if (IsError)
                    {
                        if (json.Contains("code"))
                        {
                            ErrorCode = json["code"].ToString();
                        }
                        if (json.Contains("remark"))
                        {
                            ErrorMessage = json["remark"].ToString();
                        }
                    }
                    else
                    {
                        // ParseData is virtual and runs inside this base constructor, before the
                        // subclass constructor body; fields that ParseData sets must not be reset
                        // in that body.
                        ParseData(json);
                    }
                }
                catch (System.Exception)
                {
                    IsError = true;
                    ErrorCode = "T14";
                    ErrorMessage = "返回数据异常:" + response;
                }
            }
        }
        
        public class ZTOOrderResponse : ZTOResponse
        {
            public string orderid;
            public string mailno;
            public string mark;
            public string sitecode;
            public string sitename;

            public ZTOOrderResponse()
            {
            }

            public ZTOOrderResponse(string response)
                : base(response)
            {
                //如果已经取消则规定输出提示信息
                if (IsError)
                    if ("s60".Equals(ErrorCode))
                    {
                        // Runs after the base constructor. Only the exact lowercase code "s60"
                        // gets this already-cancelled text, which replaces the remark from the
                        // reply.
                        ErrorMessage = "订单已取消，不能再下单";
                    }                
            }

            public override void ParseData(JsonObject json)
            {
                // Fields are filled only from the "keys" object, and each one only when present.
                // If "keys" is not an object, keys is null and the Contains call throws, so the
                // base constructor records T14.
                if (json.Contains("keys"))
                {
                    JsonObject keys = json["keys"] as JsonObject;
                    if (keys.Contains("orderid")) {
                        orderid = keys["orderid"].ToString();
                    }
                    if (keys.Contains("mailno")) {
                        mailno = keys["mailno"].ToString();
                    }
                    if (keys.Contains("mark")) {
                        mark = keys["mark"].ToString();
                    }
                    if (keys.Contains("sitecode")) {
                        sitecode = keys["sitecode"].ToString();
                    }
                    if (keys.Contains("sitename")) {
                        sitename = keys["sitename"].ToString();
                    }
                }
            }
        }
        
        public class ZTOCancelResponse : ZTOResponse
        {
            public string orderid;
            public ZTOCancelResponse()
            {
            }

            public ZTOCancelResponse(string response)
                : base(response)
            {
                if (IsError)
                    if ("s05".Equals(ErrorCode))
                    {
                        // The lowercase code "s05" replaces the remark with an already-cancelled
                        // message; other codes keep the reply's remark.
                        ErrorMessage = "面单已取消，请勿重复操作";
                    }                   
            }

            public override void ParseData(JsonObject json)
            {
                // Reads id from the top level of the reply, unlike the order response, which reads
                // its fields from keys.
                if (json.Contains("id"))
                {
                    orderid = json["id"].ToString();
                }
            }
        }
    }
}
