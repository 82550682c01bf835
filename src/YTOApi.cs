/*
 * Sends order, cancellation and transfer-centre lookup requests to the courier's HTTP service and
 * turns each reply into a response object. PostOrder and CancelOrder build XML, sign it with the
 * XML-plus-key Sign overload and post it as form fields; RequestTransferCenter signs its sorted
 * form fields with the other overload. Each call creates its own web client and reads the status
 * after posting. OK bodies go to the matching ParseResponse, and any other status becomes an error
 * response carrying the status name. A client id equal to the development id sends order and
 * cancel calls to the fixed development server.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Web;
using System.Xml.XPath;
using Evmenia.DranoNo.Windows.Entities;

using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    class YTOApi
    {
        /// <summary>
        /// 圆通服务地址
        /// </summary>
        public static readonly string SERVER_URL = Properties.Settings.Default.YTOServerUrl;

        /// <summary>
        /// 圆通测试客户标识
        /// </summary>
        public const string DEV_CLIENT_ID = "K10101010";
        public const string DEV_PARTERN_ID = "123456";
        public const string DEV_SERVER_URL = "http://112.64.239.247:7800/";


        /// <summary>
        /// 下单
        /// </summary>
        /// <param name="parternId">签名密钥</param>
        /// <param name="order">订单参数</param>
        /// <returns>圆通响应订单编码</returns>
        public static YTOOrderResponse PostOrder(YTOOrderRequest order, string clientId, string parternId)
        {
            // The digest is computed over exactly this string, so the text that is posted and the
            // text that is signed must be the same value; serialising the order a second time in
            // between could make them differ.
            string xml = order.ToXml();

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("clientId", clientId);
            parameters.Add("logistics_interface", xml);
            // The result is the Base64 form of a 16-byte MD5 hash, so the digest is always 24
            // characters long.
            parameters.Add("data_digest", YTOApi.Sign(xml, parternId));

            ResponseResult r = new ResponseResult();
            // Development client ids go to the fixed development server and others to SERVER_URL.
            // The action path is appended directly, so the configured URL has to end with a slash.
            r.Text = client.Post((DEV_CLIENT_ID.Equals(clientId) ? DEV_SERVER_URL : SERVER_URL) + "CommonOrderModeBPlusServlet.action", parameters);
            r.Status = client.StatusCode;
            client = null;

            YTOOrderResponse response = null;
            if (r.Status == HttpStatusCode.OK)
            {
                response = YTOOrderResponse.ParseResponse(r.Text);
            }
            else
            {
                // A non-OK status never reaches the parser; the error code is the enum name, so
                // HttpStatusCode.NotFound gives "NotFound".
                response = new YTOOrderResponse();
                response.IsError = true;
                response.ErrorCode = r.Status.ToString();
                response.ErrorMessage = "无法访问圆通服务";
            }

            // Overwrites any OrderId the parser took from txLogisticID, so the caller always gets
            // back the tradeNo it sent, on success and on failure alike.
            response.OrderId = order.tradeNo;
            return response;
        }

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="orderId">订单编码</param>
        /// <returns></returns>
        public static YTOOrderResponse CancelOrder(string orderId, string mailNo, string clientId, string parternId)
        {
            // The cancel document is built by hand: txLogisticID gets the same LP prefix that
            // orders carry, and the instruction content is fixed to WITHDRAW.
            string xml = string.Format("<UpdateInfo><logisticProviderID>YTO</logisticProviderID><clientID>{0}</clientID><txLogisticID>LP{1}</txLogisticID><mailNo>{2}</mailNo><infoType>INSTRUCTION</infoType><infoContent>WITHDRAW</infoContent></UpdateInfo>", clientId, orderId, mailNo);


            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("logistics_interface", xml);
            parameters.Add("clientId", clientId);
            parameters.Add("data_digest", YTOApi.Sign(xml, parternId));

            ResponseResult r = new ResponseResult();
            // Non-development cancels use their own setting, YTOCancelServerUrl, rather than
            // SERVER_URL.
            r.Text = client.Post((DEV_CLIENT_ID.Equals(clientId) ? DEV_SERVER_URL : Properties.Settings.Default.YTOCancelServerUrl) + "CommonOrderModeBPlusServlet.action", parameters);
            r.Status = client.StatusCode;
            client = null;

            YTOOrderResponse response = null;
            if (r.Status == HttpStatusCode.OK)
            {
                response = YTOOrderResponse.ParseResponse(r.Text);
            }
            else
            {
                response = new YTOOrderResponse();
                response.IsError = true;
                response.ErrorCode = r.Status.ToString();
                response.ErrorMessage = "无法访问圆通服务";
            }

            response.OrderId = orderId;
            return response;
        }

        /// <summary>
        /// Builds a one-item sample order and posts it; the returned response is not inspected.
        /// </summary>
        public static void TestPostOrder()
        {
            YTOOrderRequest order = new YTOOrderRequest();
            order.clientID = YTOApi.DEV_CLIENT_ID;
            order.tradeNo = "2007082300225715";
            // LP plus tradeNo is the form that YTOOrderResponse.ParseResponse later strips back to
            // the trade number.
            order.txLogisticID = "LP" + order.tradeNo;

            order.orderType = 1;
            order.serviceType = 1;

            order.sender = new YtoMember();
            order.sender.name = "张三";
            order.sender.postCode = "310013";
            order.sender.phone = "231234134";
            order.sender.mobile = "13800000000";
            order.sender.prov = "上海市";
            order.sender.city = "上海市";
            order.sender.district = "青浦区";
            order.sender.address = "示例路1号";

            order.receiver = new YtoMember();
            order.receiver.name = "李四";
            order.receiver.postCode = "100000";
            order.receiver.phone = "231234134";
            order.receiver.mobile = "13800000000";
            order.receiver.prov = "广西壮族自治区";
            order.receiver.city = "王林市";
            order.receiver.district = "王洲区";
            order.receiver.address = "示例大厦9层";

            order.items = new List<YtoItem>();
            YtoItem item = new YtoItem();
            item.itemName = "拖鞋";
            order.items.Add(item);

            // Replaces the development client id set above, and because the same id is passed to
            // PostOrder, the request goes to SERVER_URL rather than the development server.
            order.clientID = "YOUR_CLIENT_ID"; //商家测试账户一
            YTOApi.PostOrder(order, "YOUR_CLIENT_ID", "YOUR_PARTNER_ID");
        }

        public static void TestCancelOrder()
        {
            YTOApi.CancelOrder("2007082300225715", "YT2005226650689","YOUR_CLIENT_ID", "YOUR_PARTNER_ID");
        }


        /// <summary>
        /// 请求中转中心
        /// </summary>
        /// <param name="province"></param>
        /// <param name="city"></param>
        /// <param name="district"></param>
        public static YTOTransferCenterResponse RequestTransferCenter(string province, string city, string district)
        {
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("user_id", "YOUR_USER_ID");
            parameters.Add("app_key", "YOUR_APP_KEY");
            parameters.Add("method", "yto.BaseData.TransferInfo");
            parameters.Add("format", "Json");
            // The timestamp comes from AppCache.SystemTime in yyyy-MM-dd HH:mm:ss form and is one
            // of the signed fields.
            parameters.Add("timestamp", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            parameters.Add("v", "1.0");
            // Sign sees only the six fields added so far, ordered app_key, format, method,
            // timestamp, user_id, v; the param entry added next is outside the signature, so
            // moving it above this line would change the sign value.
            parameters.Add("sign", YTOApi.Sign(parameters, "YOUR_APP_SECRET"));
            parameters.Add("param", "[{\"Province\":\"" + province + "\",\"City\":\"" + city + "\",\"District\":\"" + district + "\"}]");

            ResponseResult r = new ResponseResult();
            r.Text = client.Post(Properties.Settings.Default.YTOTransferCenterUrl, parameters);
            r.Status = client.StatusCode;
            client = null;

            YTOTransferCenterResponse response = null;
            if (r.Status == HttpStatusCode.OK)
            {
                response = YTOTransferCenterResponse.ParseResponse(r.Text);
            }
            else
            {
                response = new YTOTransferCenterResponse();
                response.IsError = true;
                response.ErrorCode = r.Status.ToString();
                response.ErrorMessage = "无法访问圆通服务";
            }

            return response;
        }

        public static void TestRequestTransferCenter()
        {
            YTOApi.RequestTransferCenter("陕西省","西安市","碑林区");
        }

        /// <summary>
        /// 生成签名之后的数据
        /// </summary>
        /// <param name="xmldata">xml格式数据</param>
        /// <param name="partnerId">电商id</param>
        /// <returns></returns>
        public static string Sign(string xmldata, string partnerId)
        {
            // The key is appended after the XML, not before, and the pair is UTF-8 encoded as one
            // string before hashing.
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            //因为MD5是个使用很广泛的算法，.net中专门提供了MD5加密的方法，
            //可以通过这个方法实现明文转换。还是通过2步，先将字符串的明文转换为byte[],
            //再通过已经创建好的MD5对象的实例去把该明文转换为MD5密文
            byte[] result
            = md5.ComputeHash(Encoding.UTF8.GetBytes(xmldata + partnerId));
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// 生成签名之后的数据
        /// </summary>
        /// <param name="paras">参数</param>
        /// <param name="secret">秘钥</param>
        /// <returns></returns>
        public static string Sign(NameValueCollection paras,string secret)
        {
            // Lower-casing and sorting the keys makes the signature independent of the order in
            // which the fields were added to the collection.
            SortedDictionary<string, string> sortedParams = new SortedDictionary<string, string>();
            foreach (string key in paras.Keys)
            {
                // paras[key] joins repeated values of one key with commas, so such a key is signed
                // as one combined value.
                sortedParams.Add(key.ToLower(), paras[key]);
            }
            // The secret only starts the string and is not repeated at the end; for example,
            // fields format=Json and v=1.0 give secret + "formatJson" + "v1.0".
            StringBuilder query = new StringBuilder(secret);
            foreach (KeyValuePair<string, string> param in sortedParams)
            {
                string name = param.Key;
                string value = param.Value;
                // Entries with an empty name or a null value are left out of the signed string
                // entirely.
                if (!string.IsNullOrEmpty(name) && value != null)
                {
                    query.Append(name).Append(value);
                }
            }

            // The MD5 digest is produced as hex text and forced to upper case, and that text is
            // sent as the sign field.
            string result = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(query.ToString(), "MD5").ToUpper();

            return result;
        }
    }
}
