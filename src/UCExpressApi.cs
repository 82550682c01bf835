/*
 * Client for an express-order web service reached through the OrderInfService proxy, offering
 * push, edit, cancel and search of orders. Each request class serializes itself to JSON through
 * UCExpressBaseRequest. The static methods write customerId onto the request, send it (wrapped as
 * a one-element JSON array except for search) and pass the reply string to a response constructor.
 * UCExpressResponse turns that string into either an error state or, through the subclass
 * ParseResult, result fields. A transport exception becomes a response with ErrorCode "404". The
 * Test methods call the service with fixed values and discard the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.Web.Services;
using Evmenia.DranoNo.Windows.UCExpressService;
using Jayrock.Json.Conversion;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows
{
    /**
     * 
     * 优速快递API
     * 
     *
     * 接口： OrderInfPush.asmx
     * 
     */

    class UCExpressApi
    {
        /// <summary>
        /// Base for request payloads. Subclasses only declare public fields, and the whole object
        /// is serialized here.
        /// </summary>
        public abstract class UCExpressBaseRequest
        {
            public string ToJson()
            {
                try
                {
                    // Exports this instance, as its concrete subclass, into the writer; the text
                    // is read out before the writer is closed.
                    JsonTextWriter writer = new JsonTextWriter();
                    JsonConvert.Export(this, writer);
                    string result = writer.ToString();
                    writer.Close();
                    return result;
                }
                catch (Exception e)
                {
                    // Failures are logged and reported as null, and ToString then returns the same
                    // null.
                    Utility.WriteLine(e.ToString());
                    return null;
                }
            }

            /// <summary>
            /// The service methods build their payload with ToString, so changing this changes what
            /// is sent. When ToJson returns null, "[" + null + "]" becomes "[]".
            /// </summary>
            public override string ToString()
            {
                return ToJson();
            }
        }

        /// <summary>
        /// Payload for push and edit. Unset numeric fields stay 0 and gpFlag stays false, bindFlag
        /// starts as "1", and items holds one UCExpressOrderItem object, not a collection.
        /// </summary>
        public class UCExpressOrderInfoPushRequest : UCExpressBaseRequest
        {
            /// <summary>
            /// 优速物流og396编号
            /// </summary>
            public string orderCode;
            /// <summary>
            /// 面单号
            /// </summary>
            public string billCode;
            /// <summary>
            /// 合作账户 
            /// </summary>
            public string customerId;
            /// <summary>
            /// 是否将订单信息与面单号进行绑定(1.绑定 ，2.不绑定) 默认2不绑定
            /// </summary>
            public string bindFlag = "1";
            /// <summary>
            /// 寄件方（发货方） 人名
            /// </summary>
            public string senderName;
            /// <summary>
            /// 寄件方（发货方） 邮编
            /// </summary>
            public string senderPostcode;
            /// <summary>
            /// 寄件方（发货方） 电话
            /// </summary>
            public string senderPhone;
            /// <summary>
            /// 寄件方（发货方） 手机
            /// </summary>
            public string senderMobile;
            /// <summary>
            /// 寄件方（发货方） 省份
            /// </summary>
            public string senderProvince;
            /// <summary>
            /// 寄件方（发货方） 城市
            /// </summary>
            public string senderCity;
            /// <summary>
            /// 寄件方（发货方） 地区县
            /// </summary>
            public string senderCounty;
            /// <summary>
            /// 寄件方（发货方） 地址
            /// </summary>
            public string senderAddress;
            /// <summary>
            /// 收件方（配送方） 人名
            /// </summary>
            public string receiverName;
            /// <summary>
            /// 收件方（配送方） 邮编
            /// </summary>
            public string receiverPostcode;
            /// <summary>
            /// 收件方（配送方） 电话
            /// </summary>
            public string receiverPhone;
            /// <summary>
            /// 收件方（配送方） 手机
            /// </summary>
            public string receiverMobile;
            /// <summary>
            /// 收件方（配送方） 省份
            /// </summary>
            public string receiverProvince;
            /// <summary>
            /// 收件方（配送方） 城市
            /// </summary>
            public string receiverCity;
            /// <summary>
            /// 收件方（配送方） 地区县
            /// </summary>
            public string receiverCounty;
            /// <summary>
            /// 收件方（配送方） 地址
            /// </summary>
            public string receiverAddress;
            /// <summary>
            /// 貨物揀貨開始時間 格式：yyyy-MM-dd HH:mm:ss
            /// </summary>
            public string gotBeginTime;
            /// <summary>
            /// 貨物揀貨結束時間 格式：yyyy-MM-dd HH:mm:ss
            /// </summary>
            public string gotEndTime;
            /// <summary>
            /// 订单总体积
            /// </summary>
            public int goodsValue;
            /// <summary>
            /// 订单理论总价值 
            /// </summary>
            public int itemsValue;
            /// <summary>
            /// true 高扬标识 false 电商标识
            /// </summary>
            public bool gpFlag;
            /// <summary>
            /// 目前订单货物的品名
            /// </summary>
            public string goodsName;
            /// <summary>
            /// 目前个站点该字段无用
            /// </summary>
            public string goodsRemark;
            /// <summary>
            /// 订单中包含货物总重量
            /// </summary>
            public double goodsWeight;
            /// <summary>
            /// 订单中明细重量
            /// </summary>
            public UCExpressOrderItem items;
            /// <summary>
            /// 标识是否是统仓统配订单（1.统仓统配 ，2.村村通 ） 默认为2
            /// </summary>
            public string orderFlag;
            /// <summary>
            /// 订单保价金额
            /// </summary>
            public int insuranceValue;
        }

        /// <summary>
        /// One order line. It has no ToJson of its own and reaches the service only through the
        /// items field of a push request.
        /// </summary>
        public class UCExpressOrderItem
        {
            /// <summary>
            /// 序号
            /// </summary>
            public int itemNo;
            /// <summary>
            /// 名称
            /// </summary>
            public string itemName;
            /// <summary>
            /// 数量
            /// </summary>
            public int qty;
            /// <summary>
            /// 备注(选填)
            /// </summary>
            public string remark;
            /// <summary>
            /// 产品价值（选填）
            /// </summary>
            public int itemValue;
            /// <summary>
            /// 服务价格(选填)
            /// </summary>
            public int serviceValue;
            /// <summary>
            /// 物流总价 (选填)
            /// </summary>
            public int totalValue;
        }

        /// <summary>
        /// Payload for cancel. OrderCancel overwrites customerId, so only orderCode and billCode
        /// come from the caller.
        /// </summary>
        public class UCExpressOrderCancelRequest : UCExpressBaseRequest
        {
            /// <summary>
            /// 优速物流og396编号
            /// </summary>
            public string orderCode;
            /// <summary>
            /// 面单号
            /// </summary>
            public string billCode;
            /// <summary>
            /// 合作账户 
            /// </summary>
            public string customerId;
        }

        /// <summary>
        /// Payload for search: the order code, plus the customer id that OrderSearch overwrites.
        /// </summary>
        public class UCExpressOrderSearchRequest : UCExpressBaseRequest
        {
            /// <summary>
            /// 优速物流og396编号,合作账户不可查看他人订单
            /// </summary>
            public string orderCode;
            /// <summary>
            /// 合作账户 
            /// </summary>
            public string customerId;
        }

        /// <summary>
        /// Shared parsing and error model for service replies. The string constructor decides
        /// IsError from the reply and then either records errorCode or calls ParseResult. The
        /// parameterless constructor builds error replies directly, as the static methods do on
        /// exceptions.
        /// </summary>
        public abstract class UCExpressResponse
        {
            /// <summary>
            /// 是否异常
            /// </summary>
            public bool IsError;
            /// <summary>
            /// 错误编码
            /// </summary>
            public string ErrorCode;

            /// <summary>
            /// Holds either a message set by a caller or the text last chosen by the getter for a
            /// known code.
            /// </summary>
            private string errorMessage;
            /// <summary>
            /// 错误消息
            /// </summary>
            public string ErrorMessage
            {
                get
                {
                    // Returns nothing unless IsError is true and ErrorCode is non-empty, even if a
                    // message was assigned. A message set while IsError is false stays hidden
                    // until both hold.
                    if (!IsError || string.IsNullOrEmpty(ErrorCode))
                    {
                        return null;
                    }
                    // Known service codes replace the stored message on every read. Codes outside
                    // the table, such as "T14" and "404" set in this file, keep the assigned text:
                    // for ErrorCode "404" the getter returns the exception text given at
                    // construction.
                    switch (ErrorCode)
                    {
                        case "S0001":
                            errorMessage = "非法的商户ID";
                            break;
                        case "S0002":
                            errorMessage = "身份识别码不正确";
                            break;
                        case "S0003":
                            errorMessage = "转换请求参数对象失败";
                            break;
                        case "S0004":
                            errorMessage = "非法的数据类型";
                            break;
                        case "S0005":
                            errorMessage = "没有足够的单号";
                            break;
                        case "S0006":
                            errorMessage = "推送记录不能大于1000";
                            break;
                        case "S0008":
                            errorMessage = "订单编号已录单,不允许重复录入";
                            break;
                        case "S0010":
                            errorMessage = "请填写需要推送过来的数据";
                            break;
                        case "S0011":
                            errorMessage = "撤销订单数量大于100";
                            break;
                        case "S0012":
                            errorMessage = "参数有误";
                            break;
                        case "S0013":
                            errorMessage = "订单撤销失败";
                            break;
                        case "S0014":
                            errorMessage = "含有无法解析字符";
                            break;
                        case "S0015":
                            errorMessage = "推送数据中必须要有订单编号";
                            break;
                        case "S0018":
                            errorMessage = "客户ID必须要填写";
                            break;
                        case "S0019":
                            errorMessage = "寄件人必须要填写";
                            break;
                        case "S0020":
                            errorMessage = "寄件人手机必须要填写";
                            break;
                        case "S0021":
                            errorMessage = "收件人必须要填写";
                            break;
                        case "S0022":
                            errorMessage = "收件人手机必须要填写";
                            break;
                        case "S0026":
                            errorMessage = "收件省份必须要填写";
                            break;
                        case "S0027":
                            errorMessage = "收件城市必须要填写";
                            break;
                        case "S0028":
                            errorMessage = "收件地区必须要填写";
                            break;
                        case "S0029":
                            errorMessage = "收件地址必须要填写";
                            break;
                        case "S0030":
                            errorMessage = "寄件省份必须要填写";
                            break;
                        case "S0031":
                            errorMessage = "寄件城市必须要填写";
                            break;
                        case "S0032":
                            errorMessage = "寄件地区必须要填写";
                            break;
                        case "S0033":
                            errorMessage = "寄件地址必须要填写";
                            break;
                        case "S9999":
                            errorMessage = "其他异常";
                            break;
                    }
                    return this.errorMessage;
                }
                // The setter only stores the value. For a known code, the next read replaces it.
                set
                {
                    this.errorMessage = value;
                }
            }

            /// <summary>
            /// Used with object initializers to build error replies without parsing.
            /// </summary>
            public UCExpressResponse() { }

            public UCExpressResponse(string response)
            {
                // A null or empty reply becomes error T14 with a fixed message, and ParseResult is
                // not called.
                if (string.IsNullOrEmpty(response))
                {
                    IsError = true;
                    ErrorCode = "T14";
                    ErrorMessage = "返回数据为空";
                    return;
                }

                //尝试清理响应数据中的[]字符，使得该数据可以被解析为一个对象而不是数组
                if (response.Trim().StartsWith("["))
                {
                    // Strips one leading '[' and then the last character of the already-trimmed
                    // remainder. For example, "  [{...}] " becomes "{...}".
                    response = response.Trim().Remove(0, 1);
                    response = response.Remove(response.Length - 1, 1);
                }
                JsonObject json = new JsonObject();
                try
                {
                    // Any parse failure here, and any exception thrown by a subclass ParseResult,
                    // lands in the catch below.
                    json.Import(new JsonTextReader(new System.IO.StringReader(response)));
                    // IsError starts false, so a reply without isSuccess counts as success and
                    // goes to ParseResult.
                    if (json.Contains("isSuccess"))
                    {
                        // Only the exact string "F" marks an error; any other value counts as
                        // success.
                        IsError = json["isSuccess"].ToString().Equals("F");
                    }
                    if (IsError)
                    {
                        // An error reply without errorCode leaves ErrorCode null, so ErrorMessage
                        // returns null for it.
                        if (json.Contains("errorCode"))
                        {
                            ErrorCode = json["errorCode"].ToString();
                        }
                    }
                    else
                    {
                        // ParseResult is a virtual call made from this base constructor, so it
                        // runs before the subclass constructor body. Overrides must rely only on
                        // the JSON passed in.
                        ParseResult(json);
                    }
                }
                catch (Exception)
                {
                    // The unparsed reply is appended to the message. T14 is not in the getter's
                    // table, so this text is what ErrorMessage returns.
                    IsError = true;
                    ErrorCode = "T14";
                    ErrorMessage = "返回数据异常:" + response;
                }
            }

            /// <summary>
            /// Called only for successful replies, with the parsed object; implementations copy the
            /// members they need.
            /// </summary>
            public abstract void ParseResult(JsonObject result);
        }

        /// <summary>
        /// Result type for push, edit and search. OrderSearch returns this type too, so a search
        /// reply fills the same three fields.
        /// </summary>
        public class UCExpressOrderInfoPushResponse : UCExpressResponse
        {
            /// <summary>
            /// 优速物流og396编号
            /// </summary>
            public string orderCode;
            /// <summary>
            /// 面单号
            /// </summary>
            public string billCode;
            /// <summary>
            /// 返回目的地详细（暂定）
            /// </summary>
            public string destination;

            public UCExpressOrderInfoPushResponse() 
            {
            }

            public UCExpressOrderInfoPushResponse(string response)
                : base(response)
            {
            }

            /// <summary>
            /// Each member is copied only when present, so absent ones stay null. Values are taken
            /// through ToString on the JSON value.
            /// </summary>
            public override void ParseResult(JsonObject json)
            {
                if (json.Contains("orderCode"))
                {
                    this.orderCode = json["orderCode"].ToString();
                }
                if (json.Contains("billCode"))
                {
                    this.billCode = json["billCode"].ToString();
                }
                if (json.Contains("destination"))
                {
                    this.destination = json["destination"].ToString();
                }
            }
        }

        /// <summary>
        /// Result of cancel; only orderCode and billCode are parsed.
        /// </summary>
        public class UCExpressOrderCancelResponse : UCExpressResponse
        {
            /// <summary>
            /// 优速物流og396编号
            /// </summary>
            public string orderCode;
            /// <summary>
            /// 面单号
            /// </summary>
            public string billCode;

            public UCExpressOrderCancelResponse() 
            {
            }

            public UCExpressOrderCancelResponse(string response)
                : base(response)
            {
            }

            public override void ParseResult(JsonObject json)
            {
                if (json.Contains("orderCode"))
                {
                    this.orderCode = json["orderCode"].ToString();
                }
                if (json.Contains("billCode"))
                {
                    this.billCode = json["billCode"].ToString();
                }
            }
        }

        /// <summary>
        /// Sends a new order. customerId is written onto the request, overriding any value it
        /// carried. The request JSON is wrapped in brackets so the service receives a one-element
        /// array.
        /// </summary>
        public static UCExpressOrderInfoPushResponse OrderInfoPush(string customerId, string validateCode, UCExpressOrderInfoPushRequest request)
        {
            request.customerId = customerId;
            OrderInfService service = new OrderInfService();
            try
            {
                String response = service.OrderInfoPush(customerId, validateCode, "[" + request.ToString() + "]", "2", "UTF-8");
                return new UCExpressOrderInfoPushResponse(response);
            }
            catch (Exception ex)
            {
                // Any exception inside the try, from the proxy call or the response construction,
                // becomes an error response with code "404" and the exception text.
                return new UCExpressOrderInfoPushResponse() { IsError = true, ErrorCode = "404", ErrorMessage = "无法访问优速服务:" + ex.ToString() };
            }
        }

        /// <summary>
        /// Builds a push request with fixed sender, receiver and weight values and sends it with
        /// fixed credentials; the response is discarded.
        /// </summary>
        public static void TestOrderInfoPush()
        {
            UCExpressOrderInfoPushRequest request = new UCExpressOrderInfoPushRequest();
            //合作账户
            request.customerId = "CUSTOMER_ID";
            //订单编号
            request.orderCode = "5962000102";
            //寄件人
            request.senderName = "张三";
            //寄件人
            request.senderPostcode = "632510";
            //寄件人
            request.senderPhone = "022-00000000";
            //寄件人
            request.senderMobile = "13800000000";
            //寄件人
            request.senderProvince = "广东省";
            //寄件人
            request.senderCity = "深圳市";
            //寄件人
            request.senderCounty = "宝安区";
            //寄件人
            request.senderAddress = "示例路1号";
            //收件人
            request.receiverName = "大";
            //收件人
            request.receiverPostcode = "632511";
            //收件人
            request.receiverPhone = "020-00000000";
            //收件人
            request.receiverMobile = "13800000000";
            //收件人
            request.receiverProvince = "广东省";
            //收件人
            request.receiverCity = "广州市";
            //收件人
            request.receiverCounty = "天河区";
            //收件人
            request.receiverAddress = "示例路2号";
            //订单中包含货物总重量
            request.goodsWeight = 3.5;

            OrderInfoPush("CUSTOMER_ID", "VALIDATE_CODE", request);
        }

        /// <summary>
        /// Cancels an order with the same wrapping and error handling as OrderInfoPush, parsing the
        /// reply as UCExpressOrderCancelResponse.
        /// </summary>
        public static UCExpressOrderCancelResponse OrderCancel(string customerId, string validateCode, UCExpressOrderCancelRequest request)
        {
            request.customerId = customerId;
            OrderInfService service = new OrderInfService();
            try
            {
                string response = service.OrderInfoCancel(customerId, validateCode, "[" + request.ToString() + "]", "2", "UTF-8");
                return new UCExpressOrderCancelResponse(response);
            }
            catch (Exception ex)
            {
                return new UCExpressOrderCancelResponse() { IsError = true, ErrorCode = "404", ErrorMessage = "无法访问优速服务:" + ex.ToString() };
            }
        }

        /// <summary>
        /// Builds the cancel request from the order code alone, so billCode stays null.
        /// </summary>
        public static UCExpressOrderCancelResponse OrderCancel(string customerId, string validateCode, string orderCode)
        {
            UCExpressOrderCancelRequest request = new UCExpressOrderCancelRequest();
            request.customerId = customerId;
            request.orderCode = orderCode;
            return OrderCancel(customerId, validateCode, request);
        }

        /// <summary>
        /// Sends a cancel for a fixed order code and discards the response.
        /// </summary>
        public static void TestOrderCancel()
        {
            UCExpressOrderCancelRequest request = new UCExpressOrderCancelRequest();
            //合作账户
            request.customerId = "CUSTOMER_ID";
            //订单编号
            request.orderCode = "5962000102";
            //撤销订单
            OrderCancel("CUSTOMER_ID", "VALIDATE_CODE", request);
        }

        /// <summary>
        /// Builds a search request from the order code and forwards it to the overload that takes a
        /// request.
        /// </summary>
        public static UCExpressOrderInfoPushResponse OrderSearch(string customerId, string validateCode, string orderCode)
        {
            UCExpressOrderSearchRequest request = new UCExpressOrderSearchRequest();
            request.customerId = customerId;
            request.orderCode = orderCode;
            return OrderSearch(customerId, validateCode, request);
        }

        public static UCExpressOrderInfoPushResponse OrderSearch(string customerId, string validateCode, UCExpressOrderSearchRequest request)
        {
            request.customerId = customerId;
            OrderInfService service = new OrderInfService();
            try
            {
                // Unlike push, edit and cancel, search sends a bare JSON object, not one wrapped
                // in brackets.
                String response = service.OrderInfoSearch(customerId, validateCode, request.ToString(), "2", "UTF-8");
                return new UCExpressOrderInfoPushResponse(response);
            }
            catch (Exception ex)
            {
                return new UCExpressOrderInfoPushResponse() { IsError = true, ErrorCode = "404", ErrorMessage = "无法访问优速服务:" + ex.ToString() };
            }
        }

        public static void TestOrderSearch()
        {
            UCExpressOrderSearchRequest request = new UCExpressOrderSearchRequest();
            //合作账户
            request.customerId = "CUSTOMER_ID";
            //订单编号
            request.orderCode = "5962000102";
            //查询订单
            OrderSearch("CUSTOMER_ID", "VALIDATE_CODE", request);
        }

        /// <summary>
        /// Edits an existing order. It matches OrderInfoPush except for the proxy method called.
        /// </summary>
        public static UCExpressOrderInfoPushResponse OrderInfoEdit(string customerId, string validateCode, UCExpressOrderInfoPushRequest request)
        {
            request.customerId = customerId;
            OrderInfService service = new OrderInfService();
            try
            {
                String response = service.OrderInfoEdit(customerId, validateCode, "[" + request.ToString() + "]", "2", "UTF-8");
                return new UCExpressOrderInfoPushResponse(response);
            }
            catch (Exception ex)
            {
                return new UCExpressOrderInfoPushResponse() { IsError = true, ErrorCode = "404", ErrorMessage = "无法访问优速服务:" + ex.ToString() };
            }
        }

        /// <summary>
        /// Uses the same fixed values as TestOrderInfoPush except the receiver mobile and address,
        /// sends them through OrderInfoEdit and discards the response.
        /// </summary>
        public static void TestOrderInfoEdit()
        {
            UCExpressOrderInfoPushRequest request = new UCExpressOrderInfoPushRequest();
            //合作账户
            request.customerId = "CUSTOMER_ID";
            //订单编号
            request.orderCode = "5962000102";
            //寄件人
            request.senderName = "张三";
            //寄件人
            request.senderPostcode = "632510";
            //寄件人
            request.senderPhone = "022-00000000";
            //寄件人
            request.senderMobile = "13800000000";
            //寄件人
            request.senderProvince = "广东省";
            //寄件人
            request.senderCity = "深圳市";
            //寄件人
            request.senderCounty = "宝安区";
            //寄件人
            request.senderAddress = "示例路1号";
            //收件人
            request.receiverName = "大";
            //收件人
            request.receiverPostcode = "632511";
            //收件人
            request.receiverPhone = "020-00000000";
            //收件人
            request.receiverMobile = "13999999999";
            //收件人
            request.receiverProvince = "广东省";
            //收件人
            request.receiverCity = "广州市";
            //收件人
            request.receiverCounty = "天河区";
            //收件人
            request.receiverAddress = "示例路9号";
            //订单中包含货物总重量
            request.goodsWeight = 3.5;

            OrderInfoEdit("CUSTOMER_ID", "VALIDATE_CODE", request);
        }
    }
}
