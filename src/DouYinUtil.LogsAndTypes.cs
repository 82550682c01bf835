/*
 * Assembles order audit reports as JSON and sends them to a remote API in the background. It also
 * holds small data types for tokens, branch accounts, templates and queued log tasks, plus loose
 * value-conversion helpers. The entry point ReportOrderSend(List<ExpressMessage>) keeps only "DY"
 * trades and picks one access token. It then splits the order ids into batches of 100 for
 * ReportOrderSendDo. ReportOrderQueryDo, ReportOrderSendDo and ReportOrderSecurityEventDo each
 * build a payload from AppCache, Utility.Ticket and HardwareInfo and wrap it in a DYLogTask for
 * AsyncExcute. AsyncExcute queues the task on the thread pool, where ThreadAsyncExcute calls
 * RequestApi and only logs the outcome.
 */
using System;
using System.Net;
using System.Collections.Generic;

using System.Security.Cryptography;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Entities;
using System.Threading;

namespace Evmenia.DranoNo.Windows
{
    partial class DouYinUtil
    {
        public static void ReportOrderQueryDo(string accessToken, List<long> tids, string operation, bool sensitive) {
            JsonArray arr_shop_ids = new JsonArray();
            foreach (DataProviders.Entities.TaobaoStatus status in AppCache.TaobaoStatusList) {
                // The shop list holds every cached status with Platform 11 whose RefreshExpires is
                // still in the future, not just the shop that owns accessToken. Expiry is checked
                // against the local clock DateTime.Now.
                if (status.Platform == 11 && DateTime.Now.CompareTo(status.RefreshExpires) < 0) {
                    arr_shop_ids.Add(status.UserId.ToString());
                }
            }
            // With no live shop at all, the method returns and sends no report.
            if (arr_shop_ids.Count <= 0) return;

            JsonArray arr_orderids = new JsonArray();
            foreach (long orderid in tids) {
                arr_orderids.Add(orderid.ToString());
            }
            JsonArray identityInfoList = new JsonArray();
            {
                JsonObject orderid = new JsonObject();
                orderid.Put("name", "order_id");
                orderid.Put("encrypted", false);
                identityInfoList.Add(orderid);

                JsonObject city = new JsonObject();
                city.Put("name", "city");
                city.Put("encrypted", false);
                identityInfoList.Add(city);

                // Which sensitive codes are sent depends on the sensitive flag. With sensitive
                // true the list is 1, 2, 4, 7 and address, postTel and postReceiver are added as
                // encrypted identity fields. With false, only 7 is sent and only order_id and city
                // are identified.
                JsonArray sendata = new JsonArray();
                if (sensitive) {
                    //敏感数据列表
                    sendata.Add("1");//收货人姓名脱敏
                    sendata.Add("2");//收货人电话脱敏
                    sendata.Add("4");//收货人地址脱敏

                    JsonObject address = new JsonObject();
                    address.Put("name", "address");
                    address.Put("encrypted", true);
                    identityInfoList.Add(address);

                    JsonObject postTel = new JsonObject();
                    postTel.Put("name", "postTel");
                    postTel.Put("encrypted", true);
                    identityInfoList.Add(postTel);

                    JsonObject postReceiver = new JsonObject();
                    postReceiver.Put("name", "postReceiver");
                    postReceiver.Put("encrypted", true);
                    identityInfoList.Add(postReceiver);
                }
                sendata.Add("7");//收货地址四级地区脱敏

                JsonObject json = new JsonObject();
                json["account_id"] = Utility.Ticket.OrganId + "_" + Utility.Ticket.UserId;//操作员ID
                json["account_type"] = 1;//账户类型：1表示使用平台账户体系
                json["app_key"] = DouYinUtil.APPKEY;//application在平台注册的key
                json["shop_ids"] = arr_shop_ids;//商铺ids
                json["order_ids"] = arr_orderids;//订单id列表
                json["operation"] = operation;//操作类型：查看、复制、首次打印、重复打印、导出
                // operate_time is the ParseTimeStamp value divided by 1000, while event_time below
                // carries the undivided value.
                json["operate_time"] = Utility.ParseTimeStamp(DateTime.Now)/1000;//事件发生时间
                json["url"] = "https://www.shop-portal.example/orderdetail.do";//页面url
                json["identifyInfoList"] = identityInfoList;//识别信息列表
                json["sensitive_data_list"] = sendata;//查看的敏感数据对象
                json["mac"] = "no";//设备的mac地址
                json["device_type"] = "Windows";//设备型号：如手机型号
                json["device_id"] = "" + HardwareInfo.GetSID();//设备的id
                json["ip"] = "" + AppCache.IpAddress;//设备的ip地址

                JsonObject request = new JsonObject();
                // params holds the serialized text of the inner object, so the inner JSON travels
                // as a string inside the outer request.
                request["params"] = json.ToString();
                request["event_time"] = Utility.ParseTimeStamp(DateTime.Now);
                
                // The call returns as soon as the task is queued, so a caller never sees whether
                // the report reached the server.
                AsyncExcute(new DYLogTask() { method = "antispam.orderQuery", accessToken = accessToken, data = request });
            }
        }

        public static void ReportOrderSend(List<ExpressMessage> ds, string sendChannel, string realURL) {
            string accessToken = null;
            List<long> tids = new List<long>();
            foreach (ExpressMessage item in ds) {
                // Items with no Trade, or with a TradeFrom other than "DY", add no id and cannot
                // supply the token.
                if (item.Trade != null && "DY".Equals(item.Trade.TradeFrom)) {
                    tids.Add(item.Trade.Tid);
                    // The token comes from the first DY trade whose seller has a cached status
                    // with a SessionKey longer than 10 characters and RefreshExpires after
                    // AppCache.SystemTime. Once found, it is kept for all later ids, even those of
                    // other sellers.
                    if (accessToken == null) {
                        DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(item.Trade.SellerNick);
                        if (status != null && status.SessionKey.Length > 10 && status.RefreshExpires.CompareTo(AppCache.SystemTime) > 0) {
                            accessToken = status.SessionKey;
                        }
                    }
                }
            }
            // If no trade yields a usable token, the collected ids are dropped and nothing is
            // reported.
            if (accessToken != null) {
                ReportOrderSend(accessToken, tids, sendChannel, realURL);
            }
        }

        /// <summary>
        /// Splits ids into batches of at most 100. For example, 250 ids give calls with 100, 100
        /// and 50 ids, and an empty list gives no call.
        /// </summary>
        public static void ReportOrderSend(string accessToken, List<long> tids, string sendChannel, string realURL) {
            List<long> list = new List<long>();
            foreach (long tid in tids) {
                list.Add(tid);
                if (list.Count >= 100) {
                    ReportOrderSendDo(accessToken, list, sendChannel, realURL);
                    // Reusing the list is possible because ReportOrderSendDo copies the ids into
                    // its own JsonArray before it returns.
                    list.Clear();
                }
            }
            if (list.Count > 0) {
                ReportOrderSendDo(accessToken, list, sendChannel, realURL);
            }
        }
        /// <summary>
        /// 物流发货接口(LogisticsSend)
        /// </summary>
        /// <param name="accessToken">accessToken</param>
        /// <param name="tids">订单列表</param>
        public static void ReportOrderSendDo(string accessToken, List<long> tids,string sendChannel, string realURL) {
            // Uses the same live-shop filter as ReportOrderQueryDo, so a batch sent while no shop
            // is live is silently skipped.
            JsonArray arr_shop_ids = new JsonArray();
            foreach (DataProviders.Entities.TaobaoStatus status in AppCache.TaobaoStatusList) {
                if (status.Platform == 11 && DateTime.Now.CompareTo(status.RefreshExpires) < 0) {
                    arr_shop_ids.Add(status.UserId.ToString());
                }
            }
            if (arr_shop_ids.Count <= 0) return;
            JsonArray arr_orderids = new JsonArray();
            foreach (long orderid in tids) {
                arr_orderids.Add(orderid.ToString());
            }
            // Unlike the query report, every identity field here, including productName, is marked
            // as not encrypted.
            JsonArray identityInfoList = new JsonArray();
            {
                JsonObject orderid = new JsonObject();
                orderid.Put("name", "order_id");
                orderid.Put("encrypted", false);
                identityInfoList.Add(orderid);

                JsonObject city = new JsonObject();
                city.Put("name", "city");
                city.Put("encrypted", false);
                identityInfoList.Add(city);

                JsonObject address = new JsonObject();
                address.Put("name", "address");
                address.Put("encrypted", false);
                identityInfoList.Add(address);

                JsonObject postTel = new JsonObject();
                postTel.Put("name", "postTel");
                postTel.Put("encrypted", false);
                identityInfoList.Add(postTel);

                JsonObject postReceiver = new JsonObject();
                postReceiver.Put("name", "postReceiver");
                postReceiver.Put("encrypted", false);
                identityInfoList.Add(postReceiver);

                JsonObject productName = new JsonObject();
                productName.Put("name", "productName");
                productName.Put("encrypted", false);
                identityInfoList.Add(productName);

                JsonArray sendata = new JsonArray();
                // The send report always lists codes 1, 2 and 7, with no sensitive switch.
                sendata.Add("1");//收货人姓名脱敏
                sendata.Add("2");//收货人电话脱敏
                sendata.Add("7");//收货地址四级地区脱敏

                JsonArray sendTo = new JsonArray();
                // sendType bundles the page URL passed by the caller, fixed API name and reason,
                // and the identity list, and is written to the payload as "sendto".
                JsonObject sendType = new JsonObject();
                sendType.Put("realURL", realURL);
                sendType.Put("apiName", "下单");
                sendType.Put("sendReason", "物流");
                sendType.Put("identifyInfoList", identityInfoList);
                sendTo.Add(postReceiver);

                JsonObject json = new JsonObject();
                json["account_id"] = Utility.Ticket.OrganId + "_" + Utility.Ticket.UserId;//操作员ID
                json["app_key"] = APPKEY;//application在平台注册的key
                json["shop_ids"] = arr_shop_ids;//商铺ids
                json["order_ids"] = arr_orderids;//订单id列表
                json["operation"] = "send";//操作类型：查看、复制、首次打印、重复打印、导出
                // The timestamp is divided by 1000 here, as in ReportOrderQueryDo.
                json["operate_time"] = Utility.ParseTimeStamp(AppCache.SystemTime)/1000;//事件发生时间
                json["url"] = "https://www.shop-portal.example/ordersend.do";//页面url
                json["send_channel"] = sendChannel;
                json["sendto"] = sendType;
                json["sensitive_data_list"] = sendata;//查看的敏感数据对象
                json["mac"] = "no";//设备的mac地址
                json["device_type"] = "Windows";//设备型号：如手机型号
                json["device_id"] = "" + HardwareInfo.GetSID();//设备的id
                json["ip"] = "" + AppCache.IpAddress;//设备的ip地址

                JsonObject request = new JsonObject();
                request["params"] = json.ToString();
                request["event_time"] =Utility.ParseTimeStamp(AppCache.SystemTime)/1000;

                AsyncExcute(new DYLogTask() { method = "antispam.orderSend", accessToken = accessToken, data = request });
            }
        }

        /// <summary>
        /// 订单安全事件上报
        /// </summary>
        public static void ReportOrderSecurityEventDo(string accessToken, string eventId, string shopId, List<long> tids, int operationType, bool sensitive) {
            // The caller supplies the shop id directly, so there is no live-shop check or early
            // return here. An empty tids list still sends an event with no order ids.
            JsonArray arr_orderids = new JsonArray();
            foreach (long orderid in tids) {
                arr_orderids.Add(orderid.ToString());
            }
            JsonArray identityInfoList = new JsonArray();
            {
                JsonObject orderid = new JsonObject();
                orderid.Put("name", "order_id");
                orderid.Put("encrypted", false);
                identityInfoList.Add(orderid);
                JsonObject city = new JsonObject();
                city.Put("name", "city");
                city.Put("encrypted", false);
                identityInfoList.Add(city);
                
                if (sensitive) {
                    JsonObject address = new JsonObject();
                    address.Put("name", "address");
                    address.Put("encrypted", true);
                    identityInfoList.Add(address);

                    JsonObject postTel = new JsonObject();
                    postTel.Put("name", "postTel");
                    postTel.Put("encrypted", true);
                    identityInfoList.Add(postTel);

                    JsonObject postReceiver = new JsonObject();
                    postReceiver.Put("name", "postReceiver");
                    postReceiver.Put("encrypted", true);
                    identityInfoList.Add(postReceiver);
                }
                
                // The request carries a batch array, but this method always puts exactly one event
                // into it.
                JsonArray events = new JsonArray();
                JsonObject jsonEvent = new JsonObject();
                jsonEvent["event_id"] = eventId;//事件ID
                jsonEvent["account_id"] = Utility.Ticket.OrganId + "_" + Utility.Ticket.UserId;//操作员ID
                // account_type here is the string "main_account", whereas the query report sends
                // the number 1.
                jsonEvent["account_type"] = "main_account";//账户类型
                jsonEvent["order_related_shop_id"] = shopId;//商铺ids
                jsonEvent["order_ids"] = arr_orderids;//订单id列表
                jsonEvent["operation_type"] = operationType;//操作类型：查看、复制、首次打印、重复打印、导出
                jsonEvent["operate_time"] = Utility.ParseTimeStamp(AppCache.SystemTime)/1000;//事件发生时间
                jsonEvent["url"] = "https://www.shop-portal.example/orderdetail.do";//页面url
                jsonEvent["referer"] = "https://www.shop-portal.example/do.aspx";//页面url
                jsonEvent["identify_info_list"] = identityInfoList;//识别信息列表
                jsonEvent["device_type"] = "Windows";//设备型号：如手机型号
                jsonEvent["device_id"] = "" + HardwareInfo.GetSID();//设备的id
                jsonEvent["ip"] = "" + AppCache.IpAddress;//设备的ip地址
                events.Add(jsonEvent);

                JsonObject request = new JsonObject();
                request["events"] = events;
                // event_type is fixed at 1 for every event this method reports.
                request["event_type"] = 1;
                AsyncExcute(new DYLogTask() { method = "security.batchReportOrderSecurityEvent", accessToken = accessToken, data = request });
            }
        }

        #region 异步请求
        /// <summary>
        /// Any exception from queueing is caught and logged, so callers never see a failure to
        /// schedule the report.
        /// </summary>
        public static void AsyncExcute(DYLogTask task) {
            try {
                ThreadPool.QueueUserWorkItem(ThreadAsyncExcute, task);
            } catch (Exception ex) {
                Utility.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Runs on a thread-pool thread with the DYLogTask passed as state. On HTTP 200 the
        /// response text is logged, otherwise the method name and the ParseError message are
        /// logged, and nothing is retried.
        /// </summary>
        protected static void ThreadAsyncExcute(object data) {
            DYLogTask task = data as DYLogTask;

            ResponseResult results = RequestApi(task.data, task.method, task.accessToken);
            if (results.Status.Equals(HttpStatusCode.OK)) {
                Utility.WriteLine( results.Text);
            } else {
                Utility.WriteLine(task.method + ":" + Utility.ParseError(results.Status).Error);
            }
        }
        #endregion

        #region
        /// <summary>
        /// Holds an authorization result. expires_in and refresh_expires_in start at seven and
        /// fourteen days in seconds, and Parse overwrites only the keys that are present.
        /// </summary>
        public class DYToken
        {
            public string access_token;
            public int expires_in = 604800;//7 天的秒数
            public string refresh_token;
            public int refresh_expires_in = 1209600;//14 天的秒数
            public string shop_id;
            public string shop_name;
            public static DYToken Parse(JsonObject json) {
                DYToken t = new DYToken();
                if (json.Contains("access_token")) {
                    t.access_token = json["access_token"].ToString();
                }
                if (json.Contains("expires_in")) {
                    // int.Parse throws on a non-numeric expires_in. Inside Parse(string) that
                    // exception is caught and reported as an error message.
                    t.expires_in = int.Parse(json["expires_in"].ToString());
                }
                if (json.Contains("refresh_token")) {
                    t.refresh_token = json["refresh_token"].ToString();
                }
                if (json.Contains("shop_id")) {
                    t.shop_id = json["shop_id"].ToString();
                }
                if (json.Contains("shop_name")) {
                    t.shop_name = json["shop_name"].ToString();
                }
                return t;
            }
            /// <summary>
            /// Reads the "data" object of a response into a token. When no token is produced, the
            /// error message is taken from the first of message, a non-empty sub_msg, or msg. If
            /// none of these exists, the error message includes the raw text.
            /// </summary>
            public static DYToken Parse(string text, out string errorMsg) {
                errorMsg = null;
                DYToken ret = null;
                JsonObject json = new JsonObject();
                try {
                    json.Import(new JsonTextReader(new System.IO.StringReader(text)));
                    
                    if (json.Contains("data")) {
                        // If "data" is not an object, the cast yields null and Parse(JsonObject)
                        // throws. The catch below then sets errorMsg and leaves ret null.
                        ret = Parse(json["data"] as JsonObject);
                    }
                    // A DYToken with an empty access_token can still be returned together with a
                    // non-null errorMsg, so callers should test errorMsg or the token rather than
                    // only the return value.
                    if (ret == null || string.IsNullOrEmpty(ret.access_token)) {
                        if (json.Contains("message")) {
                            errorMsg = "授权失败："+json["message"];
                        } else if (json.Contains("sub_msg") && json["sub_msg"].ToString().Length > 0) {
                            errorMsg = "授权失败："+ json["sub_msg"];
                        } else if (json.Contains("msg")) {
                            errorMsg = "授权失败："+json["msg"];
                        } else{
                            errorMsg = "授权失败，缺少返回结果："+text;
                        }
                    }
                } catch (Exception ex) {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "授权失败：" + ex.Message;
                }
                return ret;
            }

        }

        public class DyBranchAccount {
            public string BranchCode;
            public string BranchName;
            public long Quantity;
            public string Province;
            public string City;
            public string District;
            public string Town;
            public string Detail;
            private string branchAddress;
            public int CpType = 1;
            public string SessionKey;
            public long ApplyId;
            public long ShareId;
            public string ParentId;
            public string ShopName;

            /// <summary>
            /// The address is built once from City, District and Detail, then cached. For example,
            /// City "A", District "B", Detail "C" give "ABC". Province and Town are not included,
            /// and later changes to the parts do not refresh it unless the setter is given null.
            /// </summary>
            public string BranchAddress {
                get {
                    if (branchAddress == null) {
                        branchAddress = City + District + Detail;
                    }
                    return branchAddress;
                }
                set {
                    branchAddress = value;
                }
            }

            public override string ToString() {
                return BranchAddress;
            }
        }

        /// <summary>
        /// A template starts with Type 11 and the explain key "OrderWareExplain" until the caller
        /// sets other values.
        /// </summary>
        public class DyTemplate
        {
            private string templateId;
            private string parentId;
            private string templateName;
            private string templateUrl;
            private string customAreaUrl;
            private string wareExplain = "OrderWareExplain";
            private int type = 11;
            public string TemplateId { get => templateId; set => templateId = value; }
            public string ParentId { get => parentId; set => parentId = value; }
            public string TemplateName { get => templateName; set => templateName = value; }
            public string TemplateUrl { get => templateUrl; set => templateUrl = value; }
            public string CustomAreaUrl { get => customAreaUrl; set => customAreaUrl = value; }
            public string WareExplain {
                get {
                    // Only a Type 2 template with a URL starting "file:" derives its explain key
                    // from the file. It returns null when the file is missing or names no known
                    // key, and ignores any stored wareExplain.
                    if (type == 2 && TemplateUrl.StartsWith("file:")) {
                        return GetExplainFormat();
                    }
                    return wareExplain;
                }
                set {
                    wareExplain = value;
                }
            }
            public int Type { get => type; set => type = value; }

            private string GetExplainFormat() {
                String format = null;
                String filePath = TemplateUrl.Remove(0, 8);
                try {
                    if (System.IO.File.Exists(filePath)) {
                        System.Collections.Generic.Dictionary<string, string> dict = new Dictionary<string, string>();
                        dict["CP_OrderWareExplain"] = "物件说明(自动)";
                        dict["CP_OrderWareExplain1"] = "物件说明(编码+规格+数量)";
                        dict["CP_OrderWareExplain2"] = "物件说明(名称+规格+数量)";
                        dict["CP_OrderWareExplain3"] = "物件说明(编码+数量)";
                        dict["CP_OrderWareExplain4"] = "物件说明(规格+数量)";
                        dict["CP_OrderWareExplain5"] = "物件说明(名称+数量)";
                        dict["CP_OrderWareExplain6"] = "物件说明(编码+SKU本地名+数量)";
                        dict["CP_OrderWareExplain7"] = "物件说明(编码+规格+数量+货架)";
                        dict["CP_OrderWareExplain8"] = "物件说明(名称+SKU本地名+数量)";
                        dict["CP_OrderWareExplain9"] = "物件说明(编码+数量+货架)";
                        dict["CP_OrderWareExplain10"] = "物件说明(编码+名称+数量+货架)";

                        string text = Utility.ReadTextFile(filePath);
                        if (!String.IsNullOrEmpty(text)) {
                            foreach (var item in dict.Keys) {
                                // Each key is searched with its surrounding quotes, so a quoted
                                // "CP_OrderWareExplain1" does not match the shorter key
                                // "CP_OrderWareExplain". Only an occurrence after the first
                                // character of the text counts.
                                var str = "\"" + item + "\"";
                                if (text.IndexOf(str) > 0) {
                                    // The first matching key loses its "CP_" prefix. For example,
                                    // "CP_OrderWareExplain3" yields "OrderWareExplain3", and the
                                    // loop stops there.
                                    format = item.Remove(0, 3);
                                    break;
                                }
                            }
                        }
                        text = null;
                    }
                } catch (Exception ex) {
                    Utility.WriteLine(ex.ToString());
                }
                return format;
            }

            /// <summary>
            /// A memberwise copy; since every field is a string or an int, changing the copy's
            /// properties does not affect the original.
            /// </summary>
            public DyTemplate Clone() {
                return this.MemberwiseClone() as DyTemplate;
            }

            public override string ToString() {
                return TemplateName;
            }
        }

        /// <summary>
        /// Describes one queued report: the API method name, the token to call it with, and the
        /// request body.
        /// </summary>
        public class DYLogTask
        {
            public DYLogTask() { }
            public DYLogTask(string method, string access_token) {
                this.method = method;
                this.accessToken = access_token;
            }
            public DYLogTask(string method, string access_token, JsonObject data) {
                this.method = method;
                this.accessToken = access_token;
                this.data = data;
            }

            public string method;

            public string accessToken;

            /// <summary>
            /// data defaults to an empty object, so a task built with the parameterless or
            /// two-argument constructor still has a body.
            /// </summary>
            public JsonObject data = new JsonObject();
        }
        #endregion
        #region utility
        /// <summary>
        /// Null, empty or whitespace-only input gives 0. Any other text is parsed as written, so
        /// "12" gives 12 and "abc" throws a FormatException.
        /// </summary>
        public static int GetIntValue(object val) {
            if (val != null && val.ToString().Trim().Length > 0) {
                return int.Parse(val.ToString());
            }
            return 0;
        }
        public static long GetLongValue(object val) {
            if (val != null && val.ToString().Trim().Length > 0) {
                return long.Parse(val.ToString());
            }
            return 0;
        }
        /// <summary>
        /// Blank input gives false. Otherwise bool.Parse accepts "true" or "false" in any letter
        /// case and throws on anything else.
        /// </summary>
        public static bool GetBooleanValue(object val) {
            if (val != null && val.ToString().Trim().Length > 0) {
                return bool.Parse(val.ToString());
            }
            return false;
        }
        /// <summary>
        /// Null and empty strings both become null, but whitespace-only text is returned unchanged.
        /// </summary>
        public static string GetStringValue(object val) {
            if (val != null) {
                string str = val.ToString();
                if (str.Length > 0)
                    return str;
            }
            return null;
        }

        public delegate void ReportRequestTradeProgress(int total, int index);
        #endregion
    }
}
