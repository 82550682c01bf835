/*
 * Wraps the platform's logistics API calls: fetching waybill print data, cancelling a waybill,
 * listing shop netsites as branch accounts, listing standard and custom print templates, getting
 * an event id from a native library, and reporting queried orders in batches. Each request method
 * builds a Jayrock JsonObject, sends it through RequestApi with a method name, checks the HTTP
 * status, imports the body and runs ParseError before mapping the "data" object into entities.
 * Failures come back through an error string instead of exceptions. Four of the methods share a
 * token recovery path: on an error saying the access_token does not exist or has expired, they
 * refresh it with RefreshToken, store the new values through UpdateDYSessionKey, and call
 * themselves again with the new token.
 */
namespace Evmenia.DranoNo.Windows {
internal partial class DouYinUtil {

    /// <summary>
    /// Sends every tracking number in one logistics.waybillApply call and returns the response's
    /// waybill_infos array with any err_infos entries appended. errorMsg is null on success and
    /// otherwise holds a message. On an expired token, the result comes from one retry with a
    /// refreshed token.
    /// </summary>
    public static Jayrock.Json.JsonArray RequestWaybillPrintData(string accessToken, string logistics_code, System.Collections.Generic.List<string> waybillCodes, out string errorMsg) {
        Jayrock.Json.JsonObject jsonObject = new();
        Jayrock.Json.JsonArray jsonArrays = new();
        // Each tracking number becomes its own apply entry paired with the same logistics code. An
        // empty list sends an empty waybill_applies array.
        foreach (var waybillCode in waybillCodes)
        {
            Jayrock.Json.JsonObject waybillCodeObj = new();
            waybillCodeObj.Put("logistics_code", logistics_code);
            waybillCodeObj.Put("track_no", waybillCode);
            jsonArrays.Add(waybillCodeObj);
        }
        jsonObject.Put("waybill_applies", jsonArrays);

        // Starts as an empty array, so an HTTP failure or an error response still returns a
        // non-null, empty array.
        Jayrock.Json.JsonArray waybillInfos = new();
        errorMsg = null;
        Evmenia.DranoNo.Windows.Entities.ResponseResult result = RequestApi(jsonObject, "logistics.waybillApply", accessToken);
        // Any non-OK status skips parsing and goes to the else branch near the end, which builds a
        // "cannot reach service" message.
        if (result.Status.Equals(System.Net.HttpStatusCode.OK)) {
            Jayrock.Json.JsonObject jsonBack = new();
            try {
                // Import throws on a body that is not a JSON object, and the catch below turns
                // that into errorMsg.
                jsonBack.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(result.Text)));

                Evmenia.DranoNo.Windows.Entities.ResponseError error = DouYinUtil.ParseError(jsonBack);
                if (error == null) {
                    if (jsonBack.Contains("data")) {
                        Jayrock.Json.JsonObject dataObj = jsonBack["data"] as Jayrock.Json.JsonObject;
                        if (dataObj.Contains("waybill_infos")) {
                            // The as-cast yields null when waybill_infos is not an array. The null
                            // checks that follow cover that case.
                            waybillInfos = dataObj["waybill_infos"] as Jayrock.Json.JsonArray;
                        }
                        // Error entries are added to the same array as the successful ones, so
                        // callers get one mixed list. For example, 2 waybill_infos and 1 err_infos
                        // entry return an array of 3.
                        if (dataObj.Contains("err_infos")) {
                            Jayrock.Json.JsonArray err_infos = dataObj["err_infos"] as Jayrock.Json.JsonArray;
                            for (int j = 0; j < err_infos.Count; j++) {
                                // Recreates the array when the cast at the waybill_infos step
                                // produced null, so the error entries still have somewhere to go.
                                if (waybillInfos == null) {
                                    waybillInfos = new Jayrock.Json.JsonArray();
                                }
                                waybillInfos.Add(err_infos.GetObject(j));
                            }
                        }
                    }
                    // An empty result counts as a failure message even though the call and parse
                    // succeeded. The (empty or null) array is still returned.
                    if (waybillInfos == null || waybillInfos.Count <= 0) {
                        errorMsg = "下单异常，返回结果为空";
                    }
                } else {
                    errorMsg = error.Message;
                    // The token recovery path runs only when the server message contains one of
                    // these two access_token phrases. Any other error just returns error.Message.
                    if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) {
                        // Finds the stored status by the failing token. Without a status or a
                        // refresh token, the method falls through and keeps error.Message.
                        Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(11, accessToken);
                        if (status != null && !string.IsNullOrEmpty(status.RefreshToken)) {
                            // Refreshes only while SystemTime is still before RefreshExpires. Once
                            // that time has passed, the error is returned as is.
                            if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0) {
                                string refreshError = null;
                                DYToken dyToken = DouYinUtil.RefreshToken(status.Nick, status.RefreshToken, out refreshError);
                                if (dyToken != null) {
                                    status.SessionKey = dyToken.access_token;
                                    // The new expiry is SystemTime plus expires_in seconds. For
                                    // example, expires_in 3600 sets R2Expires one hour after
                                    // SystemTime.
                                    status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                    status.RefreshToken = dyToken.refresh_token;

                                    // Persists the new session key, refresh token and expiry.
                                    // RefreshExpires is passed through unchanged because the
                                    // refresh response does not update it here.
                                    DouYinUtil.UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                    accessToken = dyToken.access_token;
                                    // The retry's array and errorMsg replace this call's results
                                    // entirely. refreshError from the refresh attempt is not
                                    // surfaced.
                                    return DouYinUtil.RequestWaybillPrintData(accessToken, logistics_code, waybillCodes, out errorMsg);
                                }
                            }
                        }
                    }
                }
            } catch (System.Exception ex) {
                // Logs the full exception. Callers see only ex.Message and whatever waybillInfos
                // held at the time of the throw.
                Utility.WriteLine(ex.ToString());
                errorMsg = ex.Message;
            }
        } else {
            errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
        }
        return waybillInfos;
    }
    /// <summary>
    /// Cancels one waybill through logistics.cancelOrder and returns null on success or an error
    /// message. extend is forwarded to RequestApi and also decides whether the token refresh may
    /// run.
    /// </summary>
    public static string PostWaybillCancel(string accessToken, string logistics_code, string waybillCode, Jayrock.Json.JsonObject extend) {
        Jayrock.Json.JsonObject jsonObject = new();
        jsonObject.Put("logistics_code", logistics_code);
        jsonObject.Put("track_no", waybillCode);

        Jayrock.Json.JsonObject jsonBack2 = null;
        string errorMsg = null;
        Evmenia.DranoNo.Windows.Entities.ResponseResult result = DouYinUtil.RequestApi(jsonObject, "logistics.cancelOrder", accessToken, extend);
        if (result.Status.Equals(System.Net.HttpStatusCode.OK)) {
            Jayrock.Json.JsonObject jsonBack = new();
            try {
                jsonBack.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(result.Text)));

                Evmenia.DranoNo.Windows.Entities.ResponseError error = DouYinUtil.ParseError(jsonBack);
                if (error == null) {
                    if (jsonBack.Contains("data")) {
                        jsonBack2 = jsonBack["data"] as Jayrock.Json.JsonObject;
                        if (jsonBack2.Contains("cancel_result")) {
                            Jayrock.Json.JsonObject item = jsonBack2["cancel_result"] as Jayrock.Json.JsonObject;
                            // If "data" or "cancel_result" is absent, errorMsg stays null and the
                            // cancel counts as successful. Only an explicit false success gives
                            // the generic failure text.
                            bool success = DouYinUtil.GetBooleanValue(item["success"]);
                            if (!success) {
                                errorMsg = "未知的失败原因";
                            }
                        }
                    }
                } else {
                    errorMsg = error.Message;
                    if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) {
                        Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(11, accessToken);
                        if (status != null && !string.IsNullOrEmpty(status.RefreshToken)) {
                            // Unlike the other methods, the refresh-and-retry also requires extend
                            // to be null. Calls that pass extend just report the token error.
                            if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0 && extend == null) {
                                string refreshError = null;
                                DYToken dyToken = DouYinUtil.RefreshToken(status.Nick, status.RefreshToken, out refreshError);
                                if (dyToken != null) {
                                    status.SessionKey = dyToken.access_token;
                                    status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                    status.RefreshToken = dyToken.refresh_token;

                                    DouYinUtil.UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                    accessToken = dyToken.access_token;
                                    // The retry keeps the same extend, which is null by the
                                    // condition above.
                                    return DouYinUtil.PostWaybillCancel(accessToken, logistics_code, waybillCode, extend);
                                }
                            }
                        }
                    }

                    // Messages saying the waybill was already cancelled, cancelled successfully or
                    // cancelled twice are treated as success. This makes repeated cancels return
                    // null.
                    if (error.Message.Contains("已经取消过") || error.Message.Contains("已取消成功") || error.Message.Contains("重复取消")) {
                        errorMsg = null;
                    } else {
                        errorMsg = error.Message;
                    }
                }
            } catch (System.Exception ex) {
                Utility.WriteLine(ex.ToString());
                errorMsg = ex.Message;
            }
        } else {
            errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
        }
        // Null here means the cancel succeeded or the waybill was already cancelled.
        return errorMsg;
    }

    /// <summary>
    /// Builds a sample create payload with one sender and two orders, then calls PostWaybillCreate,
    /// ignoring its error message.
    /// </summary>
    internal static void TestPostWaybillCreate() {
        Jayrock.Json.JsonObject jsonObject = new();
        jsonObject.Put("logistics_code", "yuantong");

        Jayrock.Json.JsonObject senderObj = new();
        Jayrock.Json.JsonObject addressObj = new();
        addressObj.Put("country_code", "CHN");
        addressObj.Put("province_name", "浙江省");
        addressObj.Put("city_name", "杭州市");
        addressObj.Put("district_name", "西湖区");
        addressObj.Put("detail_address", "龙湖西溪天街蓝海引擎8楼（抖音测试账号，无需上门收件）");
        senderObj.Put("address", addressObj);
        Jayrock.Json.JsonObject contactObj = new();
        contactObj.Put("name", "测试发件人");
        contactObj.Put("mobile", "13800000000");
        senderObj.Put("contact", contactObj);
        jsonObject.Put("sender_info", senderObj);

        Jayrock.Json.JsonArray orderArrays = new Jayrock.Json.JsonArray();
        // Runs twice, and i is appended to the order id, so the two orders differ only in their
        // last digit and receiver details.
        for (int i = 0; i < 2; i++) {
            Jayrock.Json.JsonObject orderObj = new();
            orderObj.Put("order_id", "481513971017551822" + i);
            Jayrock.Json.JsonObject receiverObj = new();
            // Fresh address and contact objects are made each pass. Reusing one instance would
            // leave both orders pointing at the same object.
            addressObj = new Jayrock.Json.JsonObject();
            addressObj.Put("country_code", "CHN");
            if (i == 0) {
                addressObj.Put("province_name", "广西壮族自治区");
                addressObj.Put("city_name", "南宁市");
                addressObj.Put("district_name", "青秀区");
                addressObj.Put("detail_address", "示例路1号示例小区");
            } else {
                addressObj.Put("province_name", "云南省");
                addressObj.Put("city_name", "德宏傣族景颇族自治州");
                addressObj.Put("district_name", "瑞丽市");
                addressObj.Put("detail_address", "样板街2号样板花园");
            }
            receiverObj.Put("address", addressObj);
            contactObj = new Jayrock.Json.JsonObject();
            contactObj.Put("name", "测试收件人" + i);
            contactObj.Put("mobile", "13900000000");
            receiverObj.Put("contact", contactObj);
            orderObj.Put("receiver_info", receiverObj);

            Jayrock.Json.JsonArray itemArrays = new();
            Jayrock.Json.JsonObject itemObj = new();
            itemObj.Put("item_name", "女鞋 红色38码(1件)");
            itemObj.Put("item_count", 1);
            itemArrays.Add(itemObj);
            orderObj.Put("items", itemArrays);

            orderObj.Put("total_weight", "600");
            orderObj.Put("remark", "示例软件");
            orderArrays.Add(orderObj);
        }
        jsonObject.Put("order_infos", orderArrays);
        jsonObject.Put("user_id", 4463798);
        jsonObject.Put("order_channel", "54");
        string errorMsg;
        // errorMsg is not examined, so this helper only exercises the call path.
        DouYinUtil.PostWaybillCreate("YOUR_ACCESS_TOKEN", jsonObject, null, out errorMsg);
    }
    /// <summary>
    /// Builds a sample update payload for one tracking number, with sender, receiver and items,
    /// then calls PostWaybillUpdate, ignoring its error message.
    /// </summary>
    internal static void TestPostWaybillUpdate() {
        Jayrock.Json.JsonObject jsonObject = new();
        jsonObject.Put("logistics_code", "yuantong");
        jsonObject.Put("track_no", "YT9201981645771");

        Jayrock.Json.JsonObject senderObj = new();
        Jayrock.Json.JsonObject addressObj;
        Jayrock.Json.JsonObject contactObj;
        addressObj = new Jayrock.Json.JsonObject();
        addressObj.Put("country_code", "CHN");
        addressObj.Put("province_name", "浙江省");
        addressObj.Put("city_name", "杭州市");
        addressObj.Put("district_name", "西湖区");
        addressObj.Put("detail_address", "龙湖西溪天街蓝海引擎8楼（抖音测试账号，无需上门收件）");
        senderObj.Put("address", addressObj);
        contactObj = new Jayrock.Json.JsonObject();
        contactObj.Put("name", "测试发件人");
        contactObj.Put("mobile", "13800000000");
        senderObj.Put("contact", contactObj);
        jsonObject.Put("sender_info", senderObj);

        Jayrock.Json.JsonObject receiverObj = new();
        addressObj = new Jayrock.Json.JsonObject();
        addressObj.Put("country_code", "CHN");
        addressObj.Put("province_name", "广西壮族自治区");
        addressObj.Put("city_name", "南宁市");
        addressObj.Put("district_name", "青秀区");
        addressObj.Put("detail_address", "示例路1号示例小区");
        receiverObj.Put("address", addressObj);
        contactObj = new Jayrock.Json.JsonObject();
        contactObj.Put("name", "测试收件人");
        contactObj.Put("mobile", "13900000001");
        receiverObj.Put("contact", contactObj);
        jsonObject.Put("receiver_info", receiverObj);
        Jayrock.Json.JsonArray itemArrays = new();
        Jayrock.Json.JsonObject itemObj = new();
        itemObj.Put("item_name", "女鞋 红色38码(1件)");
        itemObj.Put("item_count", 1);
        itemArrays.Add(itemObj);
        jsonObject.Put("items", itemArrays);

        string errorMsg;
        DouYinUtil.PostWaybillUpdate("YOUR_ACCESS_TOKEN", jsonObject, null, out errorMsg);
    }

    /// <summary>
    /// Lists the shop's netsites for one logistics code and flattens them into DyBranchAccount
    /// entries. A parse failure mid-list returns the accounts built so far along with errorMsg.
    /// </summary>
    public static System.Collections.Generic.List<DyBranchAccount> RequestLogisticsSiteList(string accessToken, string cpCode, out string errorMsg) {
        errorMsg = null;
        System.Collections.Generic.List<DyBranchAccount> branchAccounts = new();
        Jayrock.Json.JsonObject jsonObject = new();
        jsonObject.Put("logistics_code", cpCode);
        Evmenia.DranoNo.Windows.Entities.ResponseResult result = DouYinUtil.RequestApi(jsonObject, "logistics.listShopNetsite", accessToken);
        if (result.Status.Equals(System.Net.HttpStatusCode.OK)) {
            Jayrock.Json.JsonObject jsonBack = new();
            try {
                jsonBack.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(result.Text)));

                Evmenia.DranoNo.Windows.Entities.ResponseError error = DouYinUtil.ParseError(jsonBack);
                if (error == null) {
                    if (jsonBack.Contains("data") && jsonBack.Contains("data")) {
                        Jayrock.Json.JsonObject data = jsonBack["data"] as Jayrock.Json.JsonObject;
                        // company_type is read once from "data" and applied to every account in
                        // the list.
                        int companyType = DouYinUtil.GetIntValue(data["company_type"]);
                        if (data.Contains("netsites")) {
                            Jayrock.Json.JsonArray sites = data["netsites"] as Jayrock.Json.JsonArray;
                            for (int i = 0; i < sites.Count; i++) {
                                Jayrock.Json.JsonObject siteItem = sites.GetObject(i);
                                string site_code = DouYinUtil.GetStringValue(siteItem["netsite_code"]);
                                string site_name = DouYinUtil.GetStringValue(siteItem["netsite_name"]);
                                string site_amount = DouYinUtil.GetStringValue(siteItem["amount"]);
                                // Produces one account per sender address, so a netsite with 3
                                // addresses yields 3 accounts sharing code, name and quantity. A
                                // netsite with no addresses yields none.
                                Jayrock.Json.JsonArray sender_address = siteItem["sender_address"] as Jayrock.Json.JsonArray;
                                for (int j = 0; j < sender_address.Count; j++) {
                                    Jayrock.Json.JsonObject owner = sender_address.GetObject(j);
                                    DyBranchAccount branchAccount = new();
                                    branchAccount.CpType = companyType;
                                    // Prefixed with "dy:", so netsite code "A01" becomes
                                    // BranchCode "dy:A01".
                                    branchAccount.BranchCode = "dy:" + site_code;
                                    branchAccount.BranchName = site_name;
                                    // When amount is null or empty, Quantity keeps its default and
                                    // CpType stays equal to company_type.
                                    if (!string.IsNullOrEmpty(site_amount)) {
                                        // long.Parse throws on non-numeric text. The outer catch
                                        // then ends the whole loop, keeping only the accounts
                                        // already added.
                                        branchAccount.Quantity = long.Parse(site_amount);
                                        // For example, company_type 2 with amount "-5" gives
                                        // Quantity -5 and CpType 1. Any other combination keeps
                                        // company_type.
                                        if (companyType == 2 && branchAccount.Quantity < 0) {
                                            branchAccount.CpType = 1;
                                        }
                                    }
                                    branchAccount.Province = DouYinUtil.GetStringValue(owner["province_name"]);
                                    branchAccount.City = DouYinUtil.GetStringValue(owner["city_name"]);
                                    branchAccount.District = DouYinUtil.GetStringValue(owner["district_name"]);
                                    branchAccount.Town = DouYinUtil.GetStringValue(owner["street_name"]);
                                    branchAccount.Detail = DouYinUtil.GetStringValue(owner["detail_address"]);
                                    branchAccounts.Add(branchAccount);
                                }
                            }
                        }
                    }
                } else {
                    if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) {
                        Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(11, accessToken);
                        if (status != null && !string.IsNullOrEmpty(status.RefreshToken)) {
                            if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0) {
                                // RefreshToken writes its own error into errorMsg. If it returns
                                // null, that text is overwritten by error.Message below.
                                DYToken dyToken = DouYinUtil.RefreshToken(status.Nick, status.RefreshToken, out errorMsg);
                                if (dyToken != null) {
                                    status.SessionKey = dyToken.access_token;
                                    status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                    status.RefreshToken = dyToken.refresh_token;

                                    DouYinUtil.UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                    // status.SessionKey now holds the refreshed token, so the
                                    // retry uses it, and its list and errorMsg are returned
                                    // directly.
                                    return DouYinUtil.RequestLogisticsSiteList(status.SessionKey, cpCode, out errorMsg);
                                }
                            }
                        }
                    }
                    errorMsg = error.Message;
                }
            } catch (System.Exception ex) {
                Utility.WriteLine(ex.ToString());
                errorMsg = "服务器响应异常：" + ex.Message;
            }
        } else {
            errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
        }
        return branchAccounts;
    }
    /// <summary>
    /// Lists standard print templates and keeps only those in the group whose logistics_code equals
    /// cpCode. Type is derived from template_type.
    /// </summary>
    public static System.Collections.Generic.List<DyTemplate> RequestStandardTemplateList(string accessToken, string cpCode, out string errorMsg) {
        errorMsg = null;
        System.Collections.Generic.List<DyTemplate> templates = new();
        // The request body is empty, and cpCode is not sent. All groups come back, and the filter
        // is applied locally below.
        Jayrock.Json.JsonObject jsonObject = new();
        Evmenia.DranoNo.Windows.Entities.ResponseResult result = DouYinUtil.RequestApi(jsonObject, "logistics.templateList", accessToken);
        if (result.Status.Equals(System.Net.HttpStatusCode.OK)) {
            Jayrock.Json.JsonObject jsonBack = new();
            try {
                jsonBack.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(result.Text)));

                Evmenia.DranoNo.Windows.Entities.ResponseError error = DouYinUtil.ParseError(jsonBack);
                if (error == null) {
                    if (jsonBack.Contains("data") && jsonBack.Contains("data")) {
                        Jayrock.Json.JsonObject data = jsonBack["data"] as Jayrock.Json.JsonObject;
                        if (data.Contains("template_data")) {
                            Jayrock.Json.JsonArray callbackData = data["template_data"] as Jayrock.Json.JsonArray;
                            for (int i = 0; i < callbackData.Count; i++) {
                                Jayrock.Json.JsonObject logisticItem = callbackData.GetObject(i);
                                string logistics_code = logisticItem["logistics_code"].ToString();
                                // Compares with string.Equals, which is exact and case-sensitive.
                                // A null cpCode throws here, and the catch reports it as a server
                                // response error.
                                if (cpCode.Equals(logistics_code)) {
                                    Jayrock.Json.JsonArray items = logisticItem["template_infos"] as Jayrock.Json.JsonArray;
                                    for (int j = 0; j < items.Count; j++) {
                                        Jayrock.Json.JsonObject item = items.GetObject(j);
                                        DyTemplate template = new();
                                        template.TemplateName = DouYinUtil.GetStringValue(item["template_name"]);
                                        template.TemplateId = DouYinUtil.GetStringValue(item["template_code"]);
                                        template.TemplateUrl = DouYinUtil.GetStringValue(item["template_url"]);
                                        int template_type = DouYinUtil.GetIntValue(item["template_type"]);
                                        // Offsets the server's template_type by 10. For example,
                                        // template_type 1 gives Type 11 and 2 gives Type 12.
                                        template.Type = 10 + template_type;
                                        templates.Add(template);
                                    }
                                }
                            }
                        }
                    }
                } else {
                    if (error.Message.Contains("access_token不存在") || error.Message.Contains("access_token已过期")) {
                        Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(11, accessToken);
                        if (status != null && !string.IsNullOrEmpty(status.RefreshToken)) {
                            if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0) {
                                DYToken dyToken = DouYinUtil.RefreshToken(status.Nick, status.RefreshToken, out errorMsg);
                                if (dyToken != null) {
                                    status.SessionKey = dyToken.access_token;
                                    status.R2Expires = AppCache.SystemTime.AddSeconds(dyToken.expires_in);
                                    status.RefreshToken = dyToken.refresh_token;

                                    DouYinUtil.UpdateDYSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                    return DouYinUtil.RequestStandardTemplateList(status.SessionKey, cpCode, out errorMsg);
                                }
                            }
                        }
                    }
                    errorMsg = error.Message;
                }
            } catch (System.Exception ex) {
                Utility.WriteLine(ex.ToString());
                errorMsg = "服务器响应异常：" + ex.Message;
            }
        } else {
            errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
        }
        return templates;
    }
    /// <summary>
    /// Lists custom templates for cpCode through logistics.customTemplateList. Unlike the standard
    /// list, it has no token refresh path, so a token error is returned as error.Message.
    /// </summary>
    public static System.Collections.Generic.List<DyTemplate> RequestCustomTemplateList(string accessToken, string cpCode, out string errorMsg) {
        errorMsg = null;
        System.Collections.Generic.List<DyTemplate> templates = new();
        Jayrock.Json.JsonObject jsonObject = new();
        jsonObject.Put("logistics_code", cpCode);
        Evmenia.DranoNo.Windows.Entities.ResponseResult result = DouYinUtil.RequestApi(jsonObject, "logistics.customTemplateList", accessToken);

        if (result.Status.Equals(System.Net.HttpStatusCode.OK)) {
            Jayrock.Json.JsonObject jsonBack = new();
            try {
                jsonBack.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(result.Text)));

                Evmenia.DranoNo.Windows.Entities.ResponseError error = DouYinUtil.ParseError(jsonBack);
                if (error == null) {
                    if (jsonBack.Contains("data") && jsonBack.Contains("data")) {
                        Jayrock.Json.JsonObject data = jsonBack["data"] as Jayrock.Json.JsonObject;
                        if (data.Contains("custom_template_data")) {
                            // Every group in custom_template_data is flattened into the result,
                            // with no local check of logistics_code.
                            Jayrock.Json.JsonArray callbackData = data["custom_template_data"] as Jayrock.Json.JsonArray;
                            for (int i = 0; i < callbackData.Count; i++) {
                                Jayrock.Json.JsonObject cItem = callbackData.GetObject(i);
                                Jayrock.Json.JsonArray items = cItem["custom_template_infos"] as Jayrock.Json.JsonArray;
                                for (int j = 0; j < items.Count; j++) {
                                    Jayrock.Json.JsonObject item = items.GetObject(j);
                                    DyTemplate template = new();
                                    template.TemplateName = DouYinUtil.GetStringValue(item["custom_template_name"]);
                                    template.TemplateId = DouYinUtil.GetStringValue(item["custom_template_code"]);
                                    template.ParentId = DouYinUtil.GetStringValue(item["parent_template_code"]);
                                    template.TemplateUrl = DouYinUtil.GetStringValue(item["custom_template_url"]);
                                    // The custom area URL is the same as the template URL for
                                    // these entries.
                                    template.CustomAreaUrl = template.TemplateUrl;
                                    // Every custom template gets the fixed Type 30, which keeps it
                                    // apart from standard templates, whose Type is 10 plus
                                    // template_type.
                                    template.Type = 30;
                                    templates.Add(template);
                                }
                            }
                        }
                    }
                } else {
                    errorMsg = error.Message;
                }
            } catch (System.Exception ex) {
                Utility.WriteLine(ex.ToString());
                errorMsg = "服务器响应异常：" + ex.Message;
            }
        } else {
            errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
        }
        return templates;
    }
    /// <summary>
    /// Same mapping as RequestCustomTemplateList but through logistics.getCustomTemplateList. It
    /// also reads custom_template_key_list to choose each template's WareExplain field.
    /// </summary>
    public static System.Collections.Generic.List<DyTemplate> RequestCustomTemplateListV2(string accessToken, string cpCode, out string errorMsg) {
        errorMsg = null;
        System.Collections.Generic.List<DyTemplate> templates = new();
        Jayrock.Json.JsonObject jsonObject = new();
        jsonObject.Put("logistics_code", cpCode);
        Evmenia.DranoNo.Windows.Entities.ResponseResult result = DouYinUtil.RequestApi(jsonObject, "logistics.getCustomTemplateList", accessToken);

        if (result.Status.Equals(System.Net.HttpStatusCode.OK)) {
            Jayrock.Json.JsonObject jsonBack = new();
            try {
                jsonBack.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(result.Text)));

                Evmenia.DranoNo.Windows.Entities.ResponseError error = DouYinUtil.ParseError(jsonBack);
                if (error == null) {
                    if (jsonBack.Contains("data") && jsonBack.Contains("data")) {
                        Jayrock.Json.JsonObject data = jsonBack["data"] as Jayrock.Json.JsonObject;
                        if (data.Contains("custom_template_data")) {
                            Jayrock.Json.JsonArray callbackData = data["custom_template_data"] as Jayrock.Json.JsonArray;
                            for (int i = 0; i < callbackData.Count; i++) {
                                Jayrock.Json.JsonObject cItem = callbackData.GetObject(i);
                                Jayrock.Json.JsonArray items = cItem["custom_template_infos"] as Jayrock.Json.JsonArray;
                                for (int j = 0; j < items.Count; j++) {
                                    Jayrock.Json.JsonObject item = items.GetObject(j);
                                    DyTemplate template = new();
                                    template.TemplateName = DouYinUtil.GetStringValue(item["custom_template_name"]);
                                    template.TemplateId = DouYinUtil.GetStringValue(item["custom_template_code"]);
                                    template.ParentId = DouYinUtil.GetStringValue(item["parent_template_code"]);
                                    template.TemplateUrl = DouYinUtil.GetStringValue(item["custom_template_url"]);
                                    template.CustomAreaUrl = template.TemplateUrl;
                                    template.Type = 30;
                                    // Default used when the key list is missing or no key both has
                                    // the prefix and passes the ExistsString check.
                                    template.WareExplain = "OrderWareExplain";
                                    if (item.Contains("custom_template_key_list")) {
                                        Jayrock.Json.JsonArray textKeys = item["custom_template_key_list"] as Jayrock.Json.JsonArray;
                                        for (int k = 0; k < textKeys.Count; k++) {
                                            string key = textKeys.GetString(k);
                                            // Keys are scanned in order, and the first one that
                                            // has the prefix and passes the ExistsString check
                                            // wins, because of the break.
                                            if (key.StartsWith("_data.OrderWareExplain")) {
                                                // 6 is the length of the "_data." prefix tested just
                                                // above, so only the field name after it is kept.
                                                string wareExplain = key.Substring(6);
                                                if (Utility.ExistsString("OrderWareExplain1,OrderWareExplain2,OrderWareExplain3,OrderWareExplain4,OrderWareExplain5,OrderWareExplain6,OrderWareExplain7,OrderWareExplain8,OrderWareExplain9,OrderWareExplain10,OrderWareExplain11", wareExplain)) {
                                                    template.WareExplain = wareExplain;//“_data.OrderWareExplain1”=>OrderWareExplain1
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    templates.Add(template);
                                }
                            }
                        }
                    }
                } else {
                    errorMsg = error.Message;
                }
            } catch (System.Exception ex) {
                Utility.WriteLine(ex.ToString());
                errorMsg = "服务器响应异常：" + ex.Message;
            }
        } else {
            errorMsg = "无法访问抖音服务：" + Utility.ParseError(result.Status).Error;
        }
        return templates;
    }

    /// <summary>
    /// Gets an event id from the native ecs functions for the current ticket's user. Returns an
    /// empty string when there is no ticket or user id, or when any native call throws.
    /// </summary>
    public static string RequestEscEventId() {
        string eventId = string.Empty;
        if (Utility.Ticket != null && !string.IsNullOrEmpty(Utility.Ticket.UserId)) {
            try {
                // Initialization runs on every call, before an id is requested.
                DouYinUtil.ecs_init(DouYinUtil.APPKEY);
                var newEventId = DouYinUtil.ecs_new_event_id("POST", DouYinUtil.API_URL, Utility.Ticket.UserId);
                System.Console.WriteLine("ecs_new_event_id:" + System.Runtime.InteropServices.Marshal.PtrToStringAnsi(newEventId));
                // The pointer is converted to a managed string before ecs_free_event_id, because
                // the native buffer is released by that call.
                eventId = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(newEventId);
                DouYinUtil.ecs_free_event_id(newEventId);
            } catch (System.Exception ex) {
                // Native failures are only logged, and eventId stays empty.
                Utility.WriteLine(ex.ToString());
            }
        }
        return eventId;
    }
    /// <summary>
    /// Collects the ids of trades from "DY" in the messages and reports them all under a single
    /// access token. Messages without a Trade are skipped.
    /// </summary>
    public static void ReportOrderQuery(System.Collections.Generic.List<Evmenia.DranoNo.Windows.Entities.ExpressMessage> ds, string operation, bool sensitive) {
        string accessToken = null;
        System.Collections.Generic.List<long> tids = new System.Collections.Generic.List<long>();
        foreach (Evmenia.DranoNo.Windows.Entities.ExpressMessage m in ds) {
            if (m.Trade != null && "DY".Equals(m.Trade.TradeFrom)) {
                tids.Add(m.Trade.Tid);
                // Lookups stop once a token is found, so the first seller with a usable status
                // supplies the token for every collected id.
                if (accessToken == null) {
                    Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(m.Trade.SellerNick);
                    // A status is usable only if its session key is longer than 10 characters.
                    if (status != null && status.SessionKey.Length > 10) {
                        // This overload checks RefreshExpires against SystemTime, while the Trade
                        // overload checks R2Expires.
                        if (status.RefreshExpires.CompareTo(AppCache.SystemTime) > 0) {
                            accessToken = status.SessionKey;
                        }
                    }
                }
            }
        }
        // Without a usable token, nothing is reported, even if ids were collected.
        if (accessToken != null) {
            DouYinUtil.ReportOrderQuery(accessToken, tids, operation, sensitive);
        }
    }
    /// <summary>
    /// Same collection as the ExpressMessage overload, but over Trade objects directly.
    /// </summary>
    public static void ReportOrderQuery(System.Collections.Generic.List<Top.Api.Domain.Trade> trades, string operation, bool sensitive) {
        string accessToken = null;
        System.Collections.Generic.List<long> tids = new System.Collections.Generic.List<long>();
        foreach (Top.Api.Domain.Trade trade in trades) {
            if ("DY".Equals(trade.TradeFrom)) {
                tids.Add(trade.Tid);
                if (accessToken == null) {
                    Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus status = AppCache.FindTaobaoStatus(trade.SellerNick);
                    if (status != null && status.SessionKey.Length > 10) {
                        // The key must still be valid by R2Expires, compared with SystemTime.
                        if (status.R2Expires.CompareTo(AppCache.SystemTime) > 0) {
                            accessToken = status.SessionKey;
                        }
                    }
                }
            }
        }
        if (accessToken != null) {
            DouYinUtil.ReportOrderQuery(accessToken, tids, operation, sensitive);
        }
    }
    /// <summary>
    /// Splits the ids into batches of at most 100 and sends each batch through ReportOrderQueryDo
    /// with the same token, operation and flag.
    /// </summary>
    public static void ReportOrderQuery(string accessToken, System.Collections.Generic.List<long> tids, string operation, bool sensitive) {
        System.Collections.Generic.List<long> subTids = new System.Collections.Generic.List<long>();
        foreach (long tid in tids) {
            subTids.Add(tid);
            // For example, 250 ids give calls with 100, 100 and then 50 ids.
            if (subTids.Count >= 100) {
                DouYinUtil.ReportOrderQueryDo(accessToken, subTids, operation, sensitive);
                // The same list instance is cleared and refilled, so each call receives a list
                // that is emptied once it returns.
                subTids.Clear();
            }
        }
        // Sends the final partial batch. An empty tids list makes no call at all.
        if (subTids.Count > 0) {
            DouYinUtil.ReportOrderQueryDo(accessToken, subTids, operation, sensitive);
        }
    }
}
}
