/*
 * Wraps an electronic waybill SDK client for one carrier: GetClient picks the server from the
 * partner ID, and the nested response classes turn an IEbillResponse into an error flag, an error
 * code, a readable error message and, for print calls, the first returned waybill detail. Test
 * shows the call order the SDK expects. First fill a PrintRequest with PrintDetail rows, then
 * attach it to an EbillPrintRequest through SetBizDataObject and run DoExecute on a client. Check
 * IsSuccess before casting ResponseObject to PrintResponse.
 */
using System;
using System.Security.Cryptography;
using EbillSdk.Client;
using EbillSdk.Response;
using EbillSdk.Request;
using EbillSdk.BizData.Request;
using EbillSdk.BizData.Response;

namespace Evmenia.DranoNo.Windows {
    class HTKYApi {
        #region 旧电子面单
        public const string DEV_SERVER_URL = "http://183.129.172.49/ems/api/process";
        /// <summary>
        /// Read once from application settings when the class is first used; every partner ID other
        /// than the test one is sent here.
        /// </summary>
        public static readonly string SERVER_URL = Properties.Settings.Default.HTKYServerUrl;

        /// <summary>
        /// Sends one sample print request as the test partner and writes the raw response text to
        /// the console. ResponseObject is cast to PrintResponse only inside the IsSuccess branch,
        /// because the cast is only meaningful for a successful reply.
        /// </summary>
        public static void Test() {
            PrintRequest request = new PrintRequest();
            request.deliveryConfirm = "FALSE";
            request.EDIPrintDetailList = new System.Collections.Generic.List<EbillSdk.BizData.Request.PrintDetail>();
            EbillSdk.BizData.Request.PrintDetail printDetail = new EbillSdk.BizData.Request.PrintDetail();
            printDetail.txLogisticID = "TP00000115216";
            printDetail.sendMan = "张三";
            printDetail.sendProvince = "广东省";
            printDetail.sendCity = "东莞市";
            printDetail.sendManAddress = "双榆树北路榆苑公寓1号楼";
            printDetail.sendManPhone = "1388888000";
            printDetail.receiveMan = "王二";
            printDetail.receiveProvince = "浙江";
            printDetail.receiveCity = "杭州";
            printDetail.receiveCounty = "西湖区";
            printDetail.receiveManAddress = "教工路1号";
            printDetail.receiveManPhone = "1399999000";
            printDetail.itemName = "书";
            printDetail.itemWeight = 10.1;
            printDetail.itemCount = 1;
            printDetail.remark = "remark";
            request.EDIPrintDetailList.Add(printDetail);

            IEbillRequest printR = new EbillPrintRequest();
            printR.SetBizDataObject(request);

            IEbillResponse responseResult = GetClient("TESTXML", "12345").DoExecute(printR); ;

            Console.WriteLine(responseResult.ResponseContent);

            bool isSuccess = responseResult.IsSuccess;
            if (isSuccess) {
                PrintResponse printResponse = (PrintResponse)responseResult.ResponseObject;
                string result = printResponse.result;
                System.Collections.Generic.List<EbillSdk.BizData.Response.PrintDetail> printDetailList = printResponse.EDIPrintDetailList;
            } else {
                String errorCode = responseResult.ErrorCode;
            }
        }
        #endregion

        /// <summary>
        /// The partner ID selects the endpoint: exactly "TESTXML" (case-sensitive) goes to
        /// DEV_SERVER_URL, and anything else, including null, goes to the configured SERVER_URL.
        /// </summary>
        public static IEbillClient GetClient(String parternId, String password) {
            return new DefaultEbillClient("TESTXML".Equals(parternId) ?DEV_SERVER_URL: SERVER_URL, parternId, password);
        }

        #region " 百世汇通 响应分析 "
        /// <summary>
        /// Base for parsed SDK replies: IsError and ErrorCode are copied from the SDK response, and
        /// the SDK's own error description, when it has one, is kept as the message.
        /// </summary>
        public abstract class HTKYResponse {
            public bool IsError;
            public string ErrorCode;

            private string errorMessage;
            /// <summary>
            /// Returns null whenever IsError is false or ErrorCode is empty, even after the setter
            /// was used. A stored description from the SDK or the setter wins; only when none is
            /// stored is the code mapped to fixed text, which is then cached in the field. Example:
            /// IsError true, code "B01", no description gives the B01 text; an unlisted code such
            /// as "X9" gives the unknown-error prefix followed by "X9".
            /// </summary>
            public string ErrorMessage {
                get {
                    if (!IsError) {
                        return null;
                    }
                    if (String.IsNullOrEmpty(ErrorCode)) {
                        return null;
                    }
                    if (errorMessage == null) {
                        switch (ErrorCode) {
                            case "S01":
                                errorMessage = "系统错误";
                                break;
                            case "S02":
                                errorMessage = "商家密码错误";
                                break;
                            case "S03":
                                errorMessage = "无法识别的ServiceType";
                                break;
                            case "B01":
                                errorMessage = "可用单号不足";
                                break;
                            case "B02":
                                errorMessage = "用户不存在";
                                break;
                            case "B10":
                                errorMessage = "获取电子面单超过个数限制";
                                break;
                            case "B99":
                                errorMessage = "msgId为空";
                                break;
                            default:
                                errorMessage = "未知错误:" + ErrorCode;
                                break;
                        }
                        return errorMessage;
                    }
                    return errorMessage;
                }
                set {
                    errorMessage = value;
                }
            }

            public HTKYResponse(EbillSdk.Response.IEbillResponse response) {
                IsError = !response.IsSuccess;
                ErrorCode = response.ErrorCode;
                errorMessage = response.ErrorDesc;
            }
        }

        /// <summary>
        /// 百世汇通电子面单响应
        /// </summary>
        public class HTKYOrderResponse : HTKYResponse {
            public EbillSdk.BizData.Response.PrintDetail Data;
            public String OrderId;
            public String MailNo;

            /// <summary>
            /// ResponseObject is cast to PrintResponse without a type check, so this class fits
            /// print replies only. Data and MailNo come from the first detail row and stay null
            /// when the list is missing or empty.
            /// </summary>
            public HTKYOrderResponse(EbillSdk.Response.IEbillResponse response, string orderId)
                : base(response) {
                OrderId = orderId;
                if (response.ResponseObject != null) {
                    PrintResponse printResponse = (PrintResponse)response.ResponseObject;
                    if (printResponse.EDIPrintDetailList != null) {
                        if (printResponse.EDIPrintDetailList.Count > 0) {
                            Data = printResponse.EDIPrintDetailList[0];
                            MailNo = Data.mailNo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 百世汇通回传接口响应
        /// </summary>
        public class HTKYFeedbackResponse : HTKYResponse {
            public string OrderId;
            public string MailNo;
            /// <summary>
            /// The two constructors differ only in whether MailNo is filled; neither reads
            /// ResponseObject, so this reply carries the base error state plus the IDs passed in.
            /// </summary>
            public HTKYFeedbackResponse(EbillSdk.Response.IEbillResponse response, string orderId)
                : base(response) {
                OrderId = orderId;
            }
            public HTKYFeedbackResponse(EbillSdk.Response.IEbillResponse response, string orderId, string mailNo)
                : base(response) {
                OrderId = orderId;
                MailNo = mailNo;
            }
        }
        #endregion
    }
}
