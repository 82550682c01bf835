/*
 * Calls a remote express JSON API. Each call builds a Jayrock JsonObject of parameters, signs it
 * with SignRequest, and posts it with MyWebClient, sending the KYE code in the kye header and the
 * signature in the access-token header. ParseError turns a reply's errCode and errMsg into a
 * ResponseError, or into null for success. KYSYResponse builds on ParseError to hold either an
 * error or the parsed result object. PostOrders returns one KYSYOrderResponse per order id,
 * RequestSuperArea returns the raw reply for one address, and CheckTBTradeReach reduces that reply
 * to a true, false or null verdict for a Trade.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows
{
    public class KYSYUtil
    {
        public const string KYE = "YOUR_KYE_CODE";
        public const string APPKEY = "YOUR_APP_KEY";
        public const string APPSECRET = "YOUR_APP_SECRET";
        public const string SERVER_URL = "https://openapi.ky-express.com/kyeopenapi/";

        /// <summary>
        /// Builds the access-token. Non-empty parameter values are sorted by name with SortedList's
        /// default comparer, and each name and value are appended after APPSECRET. The UTF-8 bytes
        /// of that text are hashed with MD5 and written as 32 uppercase hex characters. For
        /// {"ydnumber":"57","key":"k"} the hashed text is APPSECRET + "keyk" + "ydnumber57". Nested
        /// values such as an array are included as their ToString text, so the body must be
        /// serialized from the same object after signing.
        /// </summary>
        public static string SignRequest(JsonObject jsonParams)
        {
            SortedList<string, string> nameValues = new SortedList<string, string>();
            //过滤空的项目
            foreach (string name in jsonParams.Names)
            {
                // Null values and values whose text is empty are left out of the signature, so
                // adding an empty field does not change the token.
                if (jsonParams[name] != null)
                {
                    string value = jsonParams[name].ToString();
                    if (!string.IsNullOrEmpty(value))
                    {
                        nameValues[name] = value;
                    }
                }
            }

            string appid = APPSECRET;
            {
                // 第一步：把字典按Key的字母顺序排序
                // 第二步：把所有参数名和参数值串在一起
                StringBuilder query = new StringBuilder(appid);
                foreach (KeyValuePair<string, string> kv in nameValues)
                {
                    string key = kv.Key;
                    string value = kv.Value;
                    query.Append(key).Append(value);
                }

                // 第三步：使用MD5加密,得到串的二进制流
                MD5 md5 = MD5.Create();
                byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));

                // 第四步：把二进制转化为大写的十六进制
                StringBuilder result = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    result.Append(bytes[i].ToString("X2"));
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// Returns a ResponseError with code -1 for a null reply. When the trimmed text starts with
        /// '{' and contains both "errCode": and "errMsg":, it returns null if errCode is 1 or 0000.
        /// Otherwise it returns the reply's code and message, or code 00 if the JSON cannot be
        /// read. Any other text, including JSON without those keys, returns null, which callers
        /// treat as success.
        /// </summary>
        public static ResponseError ParseError(string text) {
            if (text == null) {
                ResponseError error = new ResponseError();
                error.Error = "-1";
                error.Message = "无响应结果";
                return error;
            }
            
            // The key test is textual. A reply formatted with a space before the colon does not
            // match and is passed through as success.
            if (text.Trim().StartsWith("{") && text.Trim().IndexOf("\"errCode\":") > 0 && text.Trim().IndexOf("\"errMsg\":") > 0) {
                ResponseError result = new ResponseError();
                JsonObject ytoResult = new JsonObject();
                try
                {
                    ytoResult.Import(new JsonTextReader(new StringReader(text)));
                    string retCode = ytoResult["errCode"].ToString();
                    // errCode is compared by its ToString text against "1" and "0000" only.
                    if (retCode.Equals("1") || retCode.Equals("0000"))
                    {
                        return null;
                    }
                    else
                    {
                        result.Error = ytoResult["errCode"].ToString();
                        result.Message = ytoResult["errMsg"].ToString();
                    }
                }
                catch (System.Exception e)
                {
                    Utility.WriteLine(e.ToString());
                    result.Error = "00";
                    result.Message = "未知错误";
                }
                return result;
            }
            return null;
        }

        #region 测试业务,查询运单
        /// <summary>
        /// Sends one fixed waybill query, signed like the other calls, and passes the reply text to
        /// ParseError.
        /// </summary>
        public static void TestApi() {
            JsonObject jsonParams = new JsonObject();
            jsonParams.Put("key", APPKEY);
            jsonParams.Put("ydnumber", "57100549293");
            string token = SignRequest(jsonParams);

            MyWebClient client = new MyWebClient();
            client.RequestHeaders["kye"] = KYE;
            client.RequestHeaders["access-token"] = token;
            client.Encoding = Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            byte[] postData = Encoding.UTF8.GetBytes(jsonParams.ToString());
            result.Text = client.Post("https://openapi.ky-express.com/kyeopenapi/iappWebService/QueryLogisticsYD", postData, "application/json");
            result.Status = client.StatusCode;
            client = null;
            ParseError(result.Text);
        }
        #endregion

        #region 测试业务,生成订单
        /// <summary>
        /// Builds two sample orders, the second with a monthcardno and a cod value. It posts them
        /// through PostOrders and logs the ydcode from each returned entry's Result.
        /// </summary>
        public static void TestPostOrder()
        {
            JsonArray orders = new JsonArray();
            JsonObject order1 = new JsonObject();
            order1.Put("orderid", "20181124369581181");
            order1.Put("sendcompany", "示例科技");
            order1.Put("sendname", "张三");
            order1.Put("sendphone", "13800000000");
            order1.Put("sendtel", "12345678");
            order1.Put("sendadd", "示例省示例市示例区示例路1号");
            order1.Put("sendnumber", "1");
            order1.Put("weight", "0.56");
            order1.Put("sendthings", "衣服");
            order1.Put("servicemode", "次日达");
            order1.Put("paytype", "寄付");
            order1.Put("remark", "测试");
            order1.Put("receiptname", "王五");
            order1.Put("receiptphone", "13900000001");
            order1.Put("receipadd", "示例省示例市示例区示例路2号");
            order1.Put("receipcompany", "");
            order1.Put("receiptel", "87654321");
            order1.Put("orderChannel", "TB");
            orders.Add(order1);
            JsonObject order2 = new JsonObject();
            order2.Put("orderid", "20181124369581182");
            order2.Put("sendcompany", "示例科技");
            order2.Put("sendname", "张三");
            order2.Put("sendphone", "13800000000");
            order2.Put("sendtel", "12345678");
            order2.Put("sendadd", "示例省示例市示例区示例路1号");
            order2.Put("monthcardno", "YOUR_CLIENT_ID");
            order2.Put("sendnumber", "1");
            order2.Put("weight", "0.56");
            order2.Put("sendthings", "衣服");
            order2.Put("servicemode", "次日达");
            order2.Put("paytype", "寄付");
            order2.Put("remark", "测试");
            order2.Put("receiptname", "李四");
            order2.Put("receiptphone", "13900000002");
            order2.Put("receipadd", "示例省示例市示例区示例路2号");
            order2.Put("receipcompany", "");
            order2.Put("receiptel", "87654321");
            order2.Put("cod", "89");
            order2.Put("orderChannel", "TB");
            orders.Add(order2);
            Dictionary<string, KYSYOrderResponse> responses = PostOrders("YOUR_CLIENT_ID", orders);
            foreach (string orderId in responses.Keys)
            {
                KYSYOrderResponse r = responses[orderId];
                Utility.WriteLine(r.Result["ydcode"]);
            }
        }

        /// <summary>
        /// <para>url:https://openapi.ky-express.com/kyeopenapi/AppResourceService/WaybillInfoPrintNoYD_Multi</para>
        /// <para>参数：orders = A 数组(Array).</para>
        /// <para>参数：clientId = B</para>
        /// <para>参数：key = C</para>
        /// <para>返回内容： {"data":[{"msortcode":"...","deliversiteid":"...","clientID":"...","ydcode":"...","responseitems":[{"success":true,"remark":"下单成功"}]}],"status":"1","errCode":0000,"errMsg":"处理成功"}</para>
        /// </summary>
        /// <param name="clientId">账号</param>
        /// <param name="orders">订单数组（多条）</param>
        /// <returns></returns>
        public static Dictionary<string, KYSYOrderResponse> PostOrders(string clientId, JsonArray orders)
        {
            Dictionary<string, KYSYOrderResponse> responses = new Dictionary<string, KYSYOrderResponse>();
            JsonObject jsonParams = new JsonObject();
            jsonParams.Put("key", APPKEY);
            jsonParams.Put("clientID", clientId);
            jsonParams.Put("datas", orders);
            // Signing happens after clientID and datas are set, so the token covers the same
            // object that is serialized into the body two steps later.
            string token = SignRequest(jsonParams);

            MyWebClient client = new MyWebClient();
            client.RequestHeaders["kye"] = KYE;
            client.RequestHeaders["access-token"] = token;
            client.Encoding = Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            byte[] postData = Encoding.UTF8.GetBytes(jsonParams.ToString());
            // The endpoint comes from the KYSYServerUrl application setting, not from SERVER_URL.
            result.Text = client.Post(Properties.Settings.Default.KYSYServerUrl, postData, "application/json");
            result.Status = client.StatusCode;
            client = null;
            // Any status other than OK maps every order to a ResponseError with code 404, whatever
            // the actual status was.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                ResponseError error = ParseError(result.Text);
                // On success the reply text is parsed again by KYSYResponse, which calls
                // ParseError once more.
                if (error == null || error.Error.Equals("0000"))
                {
                    KYSYResponse apiResult = new KYSYResponse(result.Text);
                    // Entries are read only from a top-level "result" array. If that array is
                    // absent, the returned dictionary is empty, with no entry for any order.
                    if (apiResult.Result != null && apiResult.Result.Contains("result"))
                    {
                        JsonArray orderResponses = apiResult.Result["result"] as JsonArray;
                        for (int i = 0; i < orderResponses.Count; i++)
                        {
                            JsonObject subResponse = orderResponses[i] as JsonObject;
                            // The reply uses orderId while the request uses orderid. Entries are
                            // keyed by the reply's value, and a repeated id overwrites the earlier
                            // entry.
                            string orderId = (string)subResponse["orderId"];
                            KYSYOrderResponse orderResponse = new KYSYOrderResponse(subResponse);
                            orderResponse.OrderId = orderId;
                            orderResponse.WaybillCode = (string)subResponse["ydcode"];
                            responses[orderId] = orderResponse;
                        }
                    }
                }
                else
                {
                    // When an error is reported, every order in the request gets the same
                    // ResponseError, keyed by its orderid field.
                    for (int i = 0; i < orders.Count; i++)
                    {
                        JsonObject order = orders[i] as JsonObject;
                        string orderId = (string)order["orderid"];
                        KYSYOrderResponse orderResponse = new KYSYOrderResponse(error);
                        orderResponse.OrderId = orderId;
                        responses[orderId] = orderResponse;
                    }
                }
            }
            else
            {
                ResponseError error = new ResponseError();
                error.Error = "404";
                error.Message = "无法访问跨越服务";
                for (int i = 0; i < orders.Count; i++)
                {
                    JsonObject order = orders[i] as JsonObject;
                    string orderId = (string)order["orderid"];
                    // On this path the order id is only the dictionary key; OrderId on the
                    // response is not filled in.
                    responses[orderId] = new KYSYOrderResponse(error);
                }
            }
            return responses;
        }
        #endregion

        #region 查询超区
        /// <summary>
        /// <para>url:https://openapi.ky-express.com/kyeopenapi/AppResourceService/SuperAreaQueryInterface</para>
        /// 参数： addressData = [{"province":"...","city":"...","address":"...","CompanyNo":"..."}]、clientId、key
        /// 返回内容： {"errMsg":"操作成功","errCode":"0000","result":[{"message":"OK","glcode":"...","data":{"service_type":"04","province":"...","deliversiteid":"...","city":"...","msortcode":"...","address":"...","customercode":"..."},"status":"1"}],"status":"1"}
        /// </summary>
        /// <param name="clientId">账号</param>
        /// <param name="province">省</param>
        /// <param name="city">市</param>
        /// <param name="county">县（区）</param>
        /// <param name="address">详细地址</param>
        /// <returns></returns>
        public static JsonObject RequestSuperArea(string clientId, string province, string city, string county, string address)
        {
            JsonObject jsonParams = new JsonObject();
            jsonParams.Put("key", APPKEY);
            JsonObject addressData = new JsonObject();
            addressData.Put("province", province);
            addressData.Put("city", city);
            // County and detailed address are joined with no separator into one address field.
            // Only one address is sent per call.
            addressData.Put("address", county + address);
            addressData.Put("CompanyNo", clientId);
            JsonArray arrData = new JsonArray();
            arrData.Add(addressData);
            jsonParams.Put("addressData", arrData);
            string token = SignRequest(jsonParams);

            MyWebClient client = new MyWebClient();
            client.RequestHeaders["kye"] = KYE;
            client.RequestHeaders["access-token"] = token;
            client.Encoding = Encoding.UTF8;
            ResponseResult result = new ResponseResult();
            byte[] postData = Encoding.UTF8.GetBytes(jsonParams.ToString());
            result.Text = client.Post("https://openapi.ky-express.com/kyeopenapi/AppResourceService/SuperAreaQueryInterface", postData, "application/json");
            result.Status = client.StatusCode;
            client = null;
            // Returns null for a non-OK status, for a reply that does not start with '{' after
            // trimming, and for JSON that fails to parse. The reply's errCode is not checked here.
            if (result.Status.Equals(HttpStatusCode.OK) && result.Text.Trim().StartsWith("{"))
            {
                JsonObject jsonResult = new JsonObject();
                try
                {
                    jsonResult.Import(new JsonTextReader(new StringReader(result.Text)));
                    return jsonResult;
                }
                catch (System.Exception e)
                {
                    Utility.WriteLine(e.ToString());
                }
                return null;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 淘宝的解决方案

        /// <summary>
        /// Returns true when the single result's data.service_type is 01 or 11, and false for any
        /// other service type. It returns null when the request fails, when errCode is neither 0000
        /// nor 0, or when the result array does not hold exactly one entry. It also returns null on
        /// any exception, such as a missing data or service_type key.
        /// </summary>
        public static bool? CheckTBTradeReach(Trade trade)
        {
            try
            {
                // The trade's receiver state, city, district and address become the province,
                // city, county and address of the query.
                JsonObject response = RequestSuperArea("YOUR_CLIENT_ID", trade.ReceiverState, trade.ReceiverCity, trade.ReceiverDistrict, trade.ReceiverAddress);
                if (response != null && response.Contains("errCode") && response.Contains("result"))
                {
                    string errCode = response["errCode"].ToString();
                    if ("0000".Equals(errCode) || "0".Equals(errCode))
                    {
                        JsonArray results = response["result"] as JsonArray;
                        if (results.Count == 1)
                        {
                            JsonObject result = results.GetObject(0)["data"] as JsonObject;
                            return "01".Equals(result["service_type"].ToString()) || "11".Equals(result["service_type"].ToString());
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                Utility.WriteLine(exp.ToString());
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Holds either an error (IsError set, with ErrorCode and ErrorMessage) or a parsed Result
    /// object. Which fields are filled depends on the constructor used.
    /// </summary>
    public class KYSYResponse
    {
        #region 结果属性
        public bool IsError;
        public string ErrorCode;
        public string ErrorMessage;
        public JsonObject Result;
        #endregion

        #region 构造函数
        public KYSYResponse() { }
        /// <summary>
        /// Runs ParseError first. When it finds no error, the whole text is parsed into Result.
        /// Unparsable text becomes error T14, with the raw reply appended to the message. A null
        /// response gets code -1 from ParseError.
        /// </summary>
        public KYSYResponse(string response)
        {
            ResponseError error = KYSYUtil.ParseError(response);
            if (error != null)
            {
                ErrorCode = error.Error;
                ErrorMessage = error.Message;
                IsError = true;
            }
            else
            {
                Result = new JsonObject();
                try
                {
                    Result.Import(new JsonTextReader(new StringReader(response)));
                }
                catch (System.Exception)
                {
                    IsError = true;
                    ErrorCode = "T14";
                    ErrorMessage = "返回数据异常:" + response;
                }
            }
        }
        public KYSYResponse(ResponseError error)
        {
            ErrorCode = error.Error;
            ErrorMessage = error.Message;
            IsError = true;
        }
        /// <summary>
        /// Wraps an already parsed object, as PostOrders does for each per-order entry.
        /// </summary>
        public KYSYResponse(JsonObject result)
        {
            IsError = false;
            Result = result;
        }
        #endregion
    }

    /// <summary>
    /// Adds the order id and waybill code. PostOrders sets WaybillCode from each entry's ydcode.
    /// </summary>
    public class KYSYOrderResponse : KYSYResponse
    {
        #region 结果属性
        public string OrderId;
        public string WaybillCode;
        #endregion

        #region 构造函数
        public KYSYOrderResponse() { }
        public KYSYOrderResponse(string response) : base(response) { }
        public KYSYOrderResponse(ResponseError error) : base(error) { }
        public KYSYOrderResponse(JsonObject result) : base(result) { }
        #endregion

    }

}
