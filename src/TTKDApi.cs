/*
 * Sends a batch of recipient addresses to a remote waybill service and turns its reply into one
 * result per order. RequestBigMark serializes a TTKDBigMarkRequest through
 * TTKDAddress.ToJsonObject, signs that exact text with Sign, and posts it as form fields to
 * SERVER_URL. The reply text goes to TTKDBigMarkResponse.ParseResponse, which builds one
 * TTKDBigMarkItem per returned entry. A non-200 status or an unreadable reply does not throw; it
 * comes back as a response with IsError set and ErrorCode and ErrorMessage filled in.
 */
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Evmenia.DranoNo.Windows
{
    class TTKDApi
    {
        public const string APPKEY = "YOUR_APP_KEY";
        public const string APPSECRET = "YOUR_APP_SECRET";
        /// <summary>
        /// Read once from the application settings, when the class is first used; later changes to
        /// the setting do not reach this field.
        /// </summary>
        public static readonly string SERVER_URL = Properties.Settings.Default.TTKDServerUrl;

        /*
         分配天天快递的材料.

         ■ 服务代码: InterfacePlatform.Waybill_GetBigMark
         ■ 用途：分货引擎：输入目的地， 获取大头笔
         ■ 请求数据,类name=WaybillControl.CkWaybillCode, 类型=WaybillControl.CkWaybillCode
         ■ 响应数据,类name=WaybillControl.WaybillApiModel, 类型=WaybillControl.WaybillApiModel


        参数名	 类型	必填	 说明
        appKey	String	是	 由TTKD提供的合作方编码	P0000001
        serviceCode	String	是	服务代码	 
        params	JsonString	是	请求业务参数	JSON数据格式
        digest	String	是	数字签名	
        timestamp	long	否	时间戳	1343755417864

         */
        public static TTKDBigMarkResponse RequestBigMark(TTKDBigMarkRequest request)
        {
            string serviceCode = "InterfacePlatform.Waybill_GetBigMark";
            string data = request.ToJson();
            // The same data and timestamp values go into both the form fields and Sign, so the
            // digest covers exactly what is posted.
            long timestamp = Dbase.SqliteHelper.ParseTimeStamp(DateTime.Now);

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection postData = new NameValueCollection();
            postData.Add("appKey", APPKEY);
            postData.Add("serviceCode", serviceCode);
            postData.Add("params", data);
            postData.Add("timestamp", timestamp.ToString());
            postData.Add("digest", Sign(serviceCode, data, timestamp));//生成签名digest
            ResponseResult result = new ResponseResult();
            // StatusCode is read from the same client after Post, so these two calls must stay in
            // this order on one instance.
            result.Text = webClient.Post(SERVER_URL, postData);
            result.Status = webClient.StatusCode;
            webClient = null;

            TTKDBigMarkResponse response = null;
            // Only HTTP 200 leads to parsing. Any other status gives an error response whose
            // ErrorCode is the enum name, so a 404 gives "NotFound", and Data stays null.
            if (result.Status == System.Net.HttpStatusCode.OK)
            {
                response = TTKDBigMarkResponse.ParseResponse(result.Text);
            }
            else
            {
                response = new TTKDBigMarkResponse();
                response.IsError = true;
                response.ErrorCode = result.Status.ToString();
                response.ErrorMessage = "无法访问天天快递服务";
            }
            return response;
        }

        /// <summary>
        /// Builds one request with five sample orders, the last leaving Area null, and sends it
        /// through RequestBigMark; the returned response is not examined.
        /// </summary>
        public static void Test()
        {
            TTKDBigMarkRequest request = new TTKDBigMarkRequest();
            TTKDAddress address = new TTKDAddress();
            address.OrderId = "0000001";
            address.Province = "广东省";
            address.City = "广州市";
            address.Area = "天河区";
            request.Address.Add(address);

            TTKDAddress address1 = new TTKDAddress();
            address1.OrderId = "0000002";
            address1.Province = "广西";
            address1.City = "王林市";
            address1.Area = "玉州区";
            request.Address.Add(address1);

            TTKDAddress address2 = new TTKDAddress();
            address2.OrderId = "0000003";
            address2.Province = "北京";
            address2.City = "北京市";
            address2.Area = "海淀区";
            request.Address.Add(address2);

            TTKDAddress address3 = new TTKDAddress();
            address3.OrderId = "0000004";
            address3.Province = "海南省";
            address3.City = "海口市";
            address3.Area = "其他区";
            request.Address.Add(address3);


            TTKDAddress address4 = new TTKDAddress();
            address4.OrderId = "0000005";
            address4.Province = "海南省";
            address4.City = "海口市";
            address4.Area = null;
            request.Address.Add(address4);

            TTKDApi.RequestBigMark(request);
        }        

        /// <summary>
        /// 签名算法
        /// 
        /// 参与签名的字段包括appKey,serviceCode,data,timestamp以及appsecret。
        ///签名步骤
        ///拼接参数：按照appKey，serviceCode，data，timestamp和secretKey的顺序拼接成一个字符串。
        ///MD5加密：使用32位小写MD5加密（大小写不一致会导致加密后的密钥不一致）
        ///Base64编码：将加密的结果进行Base64编码
        /// 
        /// </summary>
        public static string Sign(string service, string data, long timestamp)
        {
            // The timestamp is concatenated as decimal text between the service name and the data.
            // A null data, which ToJson returns for a null Address list, adds nothing, since C#
            // string concatenation treats null as empty.
            string text = APPKEY + service + data + timestamp + APPSECRET;
            string sign = null;
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                // The 16-byte MD5 digest becomes 32 lowercase hex characters once BitConverter's
                // dashes are removed. Case matters because these characters, not the raw digest,
                // are what gets encoded next.
                string md5Str = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
                // Base64 of the 32 UTF-8 hex bytes, so every signature produced here is 44
                // characters long.
                sign = Convert.ToBase64String(Encoding.UTF8.GetBytes(md5Str));
            }
            catch
            {
            }
            // If anything in the try block throws, the exception is swallowed and null is returned
            // as the signature.
            return sign;
        }
    }

    /// <summary>
    /// 
    ///json格式：{"data":[{"key":"0000001","prov":"广州省","city":"广州市","area":"天河区"}]}
    ///key：订单号，必填
    ///prov：省，必填
    ///city：市，必填
    ///area：区，有则必填，没有则不用填。
    /// </summary>
    public class TTKDBigMarkRequest
    {
        /// <summary>
        /// Public and reassignable. If it is set to null, ToJson returns null; an empty list gives
        /// an object with an empty data array.
        /// </summary>
        public List<TTKDAddress> Address = new List<TTKDAddress>();

        /// <summary>
        /// Wraps one object per address, in list order, under a single "data" key.
        /// </summary>
        public string ToJson()
        {
            if (Address != null)
            {
                JsonArray data = new JsonArray();
                foreach (TTKDAddress item in Address)
                {
                    data.Add(item.ToJsonObject());
                }
                JsonObject json = new JsonObject();
                json.Put("data", data);
                return json.ToString();
            }
            return null;
        }
    }

    public class TTKDAddress
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderId;

        /// <summary>
        /// 所在省份
        /// </summary>
        public string Province;
        /// <summary>
        /// 所在市
        /// </summary>
        public string City;
        /// <summary>
        /// 所在区县
        /// </summary>
        public string Area;

        /// <summary>
        /// All four keys are written even when a field is null, so an address without a district
        /// still carries an area entry.
        /// </summary>
        public JsonObject ToJsonObject()
        {
            JsonObject json = new JsonObject();
            json.Put("key", OrderId);
            json.Put("prov", Province);
            json.Put("city", City);
            json.Put("area", Area);
            return json;
        }
    }
    
    /// <summary>
    /// Shared error fields; IsError false with null codes means the call succeeded.
    /// </summary>
    public abstract class TTKDBaseResponse
    {
        /// <summary>
        /// 该次请求是否出现错误
        /// </summary>
        public bool IsError;
        public string ErrorCode;
        public string ErrorMessage;
    }

    /// <summary>
    /// Waybill_GetBigMark 返回
    /// </summary>
    public class TTKDBigMarkResponse : TTKDBaseResponse
    {
        public List<TTKDBigMarkItem> Data;

        /// <summary>
        /// Turns every outcome into a response instead of throwing. Empty text gives code 15, and
        /// any exception while reading gives 16. A reply without "code" gives 17, a code other than
        /// "1000" gives 24 with the service's message, and "1000" fills Data.
        /// </summary>
        public static TTKDBigMarkResponse ParseResponse(string result)
        {
            TTKDBigMarkResponse response = new TTKDBigMarkResponse();
            if (!string.IsNullOrEmpty(result))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new System.IO.StringReader(result)));
                    if (json.Contains("code"))
                    {
                        string code = json["code"].ToString();
                        if ("1000".Equals(code))//接口返回成功状态码
                        {
                            // A "1000" reply without a data entry leaves Data null while IsError
                            // stays false, so callers must check Data for null.
                            if (json.Contains("data"))
                            {
                                response.Data = new List<TTKDBigMarkItem>();
                                // If data is present but is not an array, the as cast yields null
                                // and the Count access throws, which the catch reports as error
                                // 16.
                                JsonArray jsonArray = json["data"] as JsonArray;
                                for (int i = 0; i < jsonArray.Count; i++)
                                {
                                    response.Data.Add(TTKDBigMarkItem.ParseJson(jsonArray.GetObject(i)));
                                }
                            }
                        }
                        else
                        {
                            response.IsError = true;
                            response.ErrorCode = "24";
                            response.ErrorMessage = json["message"].ToString(); 
                        }
                    }
                    else
                    {
                        response.IsError = true;
                        response.ErrorCode = "17";
                        response.ErrorMessage = "响应异常:缺少code";
                    }
                }
                catch (Exception e)
                {
                    // The full exception goes to the log, while only its message reaches
                    // ErrorMessage.
                    Utility.WriteLine(e.ToString());
                    response.IsError = true;
                    response.ErrorCode = "16";
                    response.ErrorMessage = "响应异常:" + e.Message;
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
    }

    public class TTKDBigMarkItem
    {
        /// <summary>
        /// 客户订单号
        /// </summary>
        public string OrderId;

        /// <summary>
        /// 大头笔
        /// </summary>
        public string BigMark;

        /// <summary>
        /// 号段区域
        /// </summary>
        public string PackageArea;

        /// <summary>
        /// A key missing from the entry leaves the matching field null; a null entry yields an item
        /// with all three fields null.
        /// </summary>
        public static TTKDBigMarkItem ParseJson(JsonObject json)
        {
            TTKDBigMarkItem item = new TTKDBigMarkItem();
            if (json != null)
            {
                if (json.Contains("key"))
                {
                    item.OrderId = json["key"].ToString();
                }//结果集key
                if (json.Contains("result"))
                {
                    item.BigMark = json["result"].ToString();
                }//结果集result
                if (json.Contains("packageArea"))
                {
                    item.PackageArea = json["packageArea"].ToString();
                }//结果集packageArea
            }
            return item;
        }
    }
}
