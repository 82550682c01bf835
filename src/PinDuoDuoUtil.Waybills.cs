/*
 * Wraps the Pinduoduo waybill and cloud-print API calls that list printable logistics branches,
 * fetch standard and custom-area print templates, apply for encrypted waybills one at a time or in
 * batch, update them, and look one up by waybill code. Most public methods follow the same path.
 * They first refuse a token already cached as expired. Then they build a form post with type,
 * data_type, timestamp, the call's own parameters, access_token and client_id, sign it with the
 * seller's secret, send it and walk the JSON reply. The shared AppCache expired-token set is read
 * before each such call and is added to when the service answers error 10019, so later calls with
 * that token stop before any network use. Failures come back as a null result plus an error text
 * or ResponseError, not as thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Trans;
using System.Net;
using System.IO;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using System.Collections.Specialized;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 拼多多相关服务。
    /// </summary>
    partial class PinDuoDuoUtil
    {
        /// <summary>
        /// 电子面单可打印渠道查询。
        /// </summary>
        public static List<PddBranchAccount> RequestWaybillSearch(string sellerNick, string accessToken, string wpCode, out ResponseError error)
        {
            // Both outputs start null. A successful reply with no subscriptions also leaves
            // branches null, so the caller can tell success from failure only by whether error is
            // set.
            error = null;
            List<PddBranchAccount> branches = null;

            // A token that an earlier 10019 reply marked as expired is refused here without a
            // network call. The caller gets the same 10019 code the service would have sent.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                error = new ResponseError { Error = "10019", Message = "access_token已过期" };
                return branches;
            }

            // A new client is made for every call. Its StatusCode is read after RequestApi, so the
            // same instance must be passed to RequestApi and then queried.
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            // The lookup and query calls use 3000 here; the batch apply and V2 update calls use
            // 5000.
            client.Timeout = 3000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.waybill.search");
            postValues.Add("data_type", "JSON");
            // The timestamp comes from the app's cached AppCache.SystemTime converted by
            // SqliteHelper.ParseTimeStamp, not from the local clock read at this moment.
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            postValues.Add("wp_code", wpCode);
            postValues.Add("access_token", accessToken);
            // client_id and the secret passed to SignRequest both test the same nick prefix, so
            // they always come from one matching credential pair.
            postValues.Add("client_id", GetClientId(sellerNick));
            // sign is added last because SignRequest works over the collection as it stands at
            // this point. A field added after this line is not part of the signed input.
            postValues.Add("sign", SignRequest(postValues, GetClientSecret(sellerNick)));

            // rr only carries the reply text and status from the request to the parsing step
            // below.
            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(client, postValues);
            rr.Status = client.StatusCode;
            client = null;
            // Only a 200 status leads to parsing. Any other status reported by the client becomes
            // the fixed BadRequest error below.
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    // Reply text that is not valid JSON throws here and is turned into an
                    // Exception error by the catch.
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    // ParseError returns null when the reply has no service error. A non-null
                    // result skips all parsing and goes to the else branch.
                    error = ParseError(json);
                    if (error == null)
                    {
                        // Each level is checked with Contains. A reply missing any of these keys
                        // leaves branches null and error null, which looks like a success with
                        // nothing found.
                        if (json.Contains("pdd_waybill_search_response"))
                        {
                            // An `as` cast gives null when the value has another JSON type. The
                            // next Contains call would then throw, and the catch reports it as an
                            // Exception error.
                            JsonObject jo1 = json["pdd_waybill_search_response"] as JsonObject;
                            if (jo1.Contains("waybill_apply_subscription_cols"))
                            {
                                JsonArray rArray = jo1["waybill_apply_subscription_cols"] as JsonArray;
                                // Only the first subscription entry is read. Its wp_type is
                                // stamped on every branch produced below.
                                if (rArray.Count > 0)
                                {
                                    // The list exists from here on. So a subscription with no
                                    // branch accounts, or with accounts that have no addresses,
                                    // yields an empty list rather than null.
                                    branches = new List<PddBranchAccount>();
                                    JsonObject jo3 = rArray.GetObject(0);
                                    int wpType = GetIntValue(jo3["wp_type"]);
                                    if (jo3.Contains("branch_account_cols"))
                                    {
                                        JsonArray jArray2 = jo3["branch_account_cols"] as JsonArray;
                                        for (int j = 0; j < jArray2.Count; j++)
                                        {
                                            JsonObject jo4 = jArray2.GetObject(j);
                                            // Missing keys fall back to branch code "0", an empty
                                            // name and a quantity of 0. The code later gets a
                                            // "pdd:" prefix, so a missing code ends up as "pdd:0".
                                            string branchCode = "0";
                                            if (jo4.Contains("branch_code"))
                                            {
                                                branchCode = GetStringValue(jo4["branch_code"]);
                                            }
                                            string branchName = string.Empty;
                                            if (jo4.Contains("branch_name"))
                                            {
                                                branchName = GetStringValue(jo4["branch_name"]);
                                            }

                                            long quantity = 0;
                                            if (jo4.Contains("quantity"))
                                            {
                                                quantity = GetLongValue(jo4["quantity"]);
                                            }
                                            // One service list is built per branch account and
                                            // shared by reference with every address entry made
                                            // from that account.
                                            List<ServiceInfo> colls = new List<ServiceInfo>();
                                            if (jo4.Contains("service_info_cols"))
                                            {
                                                JsonArray jArray3 = jo4["service_info_cols"] as JsonArray;
                                                for (int k = 0; k < jArray3.Count; k++)
                                                {
                                                    JsonObject jo5 = jArray3.GetObject(k);
                                                    ServiceInfo info = new ServiceInfo();
                                                    // Each service field is optional, and an absent key
                                                    // leaves ServiceInfo's own default in place.
                                                    if (jo5.Contains("required"))
                                                    {
                                                        info.Required = GetBooleanValue(jo5["required"]);
                                                    }
                                                    if (jo5.Contains("service_code"))
                                                    {
                                                        info.ServiceCode = GetStringValue(jo5["service_code"]);
                                                    }
                                                    if (jo5.Contains("service_name"))
                                                    {
                                                        info.ServiceName = GetStringValue(jo5["service_name"]);
                                                    }
                                                    // ServiceAttributes is only replaced with a new list
                                                    // when the key is present; otherwise it keeps
                                                    // whatever ServiceInfo starts with.
                                                    if (jo5.Contains("service_attributes"))
                                                    {
                                                        JsonArray jArray4 = jo5["service_attributes"] as JsonArray;
                                                        info.ServiceAttributes = new List<ServiceAttribute>();
                                                        for (int l = 0; l < jArray4.Count; l++)
                                                        {
                                                            JsonObject jo6 = jArray4.GetObject(l);
                                                            ServiceAttribute att = new ServiceAttribute();
                                                            if (jo6.Contains("attribute_code"))
                                                            {
                                                                att.AttributeCode = GetStringValue(jo6["attribute_code"]);
                                                            }
                                                            if (jo6.Contains("attribute_name"))
                                                            {
                                                                att.AttributeName = GetStringValue(jo6["attribute_name"]);
                                                            }
                                                            if (jo6.Contains("attribute_type"))
                                                            {
                                                                att.AttributeType = GetStringValue(jo6["attribute_type"]);
                                                            }
                                                            if (jo6.Contains("type_desc"))
                                                            {
                                                                att.TypeDesc = GetStringValue(jo6["type_desc"]);
                                                            }
                                                            info.ServiceAttributes.Add(att);
                                                        }
                                                    }
                                                    colls.Add(info);
                                                }
                                            }
                                            // One PddBranchAccount is made per shipping address.
                                            // An account with two addresses gives two entries with
                                            // the same code, name, quantity and service list that
                                            // differ only in address. An account without
                                            // shipp_address_cols adds nothing.
                                            if (jo4.Contains("shipp_address_cols"))
                                            {
                                                JsonArray jArray5 = jo4["shipp_address_cols"] as JsonArray;
                                                for (int m = 0; m < jArray5.Count; m++)
                                                {
                                                    JsonObject jo7 = jArray5.GetObject(m);
                                                    PddBranchAccount branch = new PddBranchAccount();
                                                    branch.WpType = wpType;
                                                    // The branch code is prefixed with "pdd:", so
                                                    // branch_code "A1" becomes BranchCode "pdd:A1".
                                                    branch.BranchCode = "pdd:" + branchCode;
                                                    branch.BranchName = branchName;
                                                    branch.Quantity = quantity;
                                                    // The address fields are read without Contains
                                                    // checks. What a missing key gives depends on the
                                                    // JsonObject indexer and GetStringValue.
                                                    branch.Province = GetStringValue(jo7["province"]);
                                                    branch.City = GetStringValue(jo7["city"]);
                                                    branch.District = GetStringValue(jo7["district"]);
                                                    branch.Detail = GetStringValue(jo7["detail"]);
                                                    // All entries from one account hold the same list
                                                    // instance, so changing the contents of one entry's
                                                    // ServiceInfoCols changes them for all of its
                                                    // siblings.
                                                    branch.ServiceInfoCols = colls;
                                                    branches.Add(branch);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Error 10019 adds the token to the expired set. The check at the top of
                        // this method and of the other request methods then stops further calls
                        // with it.
                        if ("10019".Equals(error.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        // error keeps the parsed service error for the caller; only its message is
                        // written out here.
                        Utility.WriteLine(error.Message);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while parsing or walking the reply becomes error code
                    // "Exception". branches may already hold some entries at this point and is
                    // still returned alongside the error.
                    error = new ResponseError { Error = "Exception", Message = ex.Message };
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                // A non-200 status gives a fixed BadRequest error, and branches stays null.
                error = new ResponseError { Error = "BadRequest", Message = "无法访问拼多多服务" };
            }

            return branches;
        }

        /// <summary>
        /// 获取已授权的物流公司电子面单模板列表。
        /// </summary>
        public static List<PddTemplate> RequestStdTemplates(string sellerNick, string accessToken, string wpCode, out string errMsg)
        {
            // This method reports failure as text in errMsg instead of a ResponseError. A null
            // errMsg means success.
            errMsg = null;
            List<PddTemplate> templates = null;

            // The expiry message names the seller nick, so the caller can show which authorization
            // needs renewing.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = sellerNick + " 授权已过期，请重新授权";
                return templates;
            }

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 3000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.cloudprint.stdtemplates.get");
            postValues.Add("data_type", "JSON");
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            postValues.Add("wp_code", wpCode);
            postValues.Add("access_token", accessToken);
            postValues.Add("client_id", GetClientId(sellerNick));
            // Signed over type, data_type, timestamp, wp_code, access_token and client_id, in the
            // order they were added.
            postValues.Add("sign", SignRequest(postValues, GetClientSecret(sellerNick)));

            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(client, postValues);
            rr.Status = client.StatusCode;
            client = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    // serror is local. Only its Message reaches the caller, and its code is used
                    // only for the 10019 check.
                    ResponseError serror = ParseError(json);
                    if (serror == null)
                    {
                        if (json.Contains("pdd_cloudprint_stdtemplates_get_response"))
                        {
                            JsonObject jo1 = json["pdd_cloudprint_stdtemplates_get_response"] as JsonObject;
                            if (jo1.Contains("result"))
                            {
                                JsonObject jo2 = jo1["result"] as JsonObject;
                                if (jo2.Contains("datas"))
                                {
                                    // The list is created as soon as datas is present, so an empty
                                    // datas array gives an empty list and not null.
                                    templates = new List<PddTemplate>();
                                    JsonArray jArray2 = jo2["datas"] as JsonArray;
                                    if (jArray2.Count > 0)
                                    {
                                        // Only the first datas entry's standard_templates array is
                                        // read. A missing or wrongly typed value there makes the
                                        // Count call throw into the catch.
                                        JsonArray jArray3 = jArray2.GetObject(0)["standard_templates"] as JsonArray;
                                        for (int j = 0; j < jArray3.Count; j++)
                                        {
                                            JsonObject jo3 = jArray3.GetObject(j);
                                            PddTemplate temp = new PddTemplate();
                                            temp.TemplateName = GetStringValue(jo3["standard_template_name"]);
                                            temp.TemplateId = GetStringValue(jo3["standard_template_id"]);
                                            //NOLEXPRESS（无忧配送服务，物流公司的帐号）物流公司取不到
                                            if (!string.IsNullOrEmpty(temp.TemplateId))
                                            {
                                                // The URL and type are read only for templates that
                                                // passed the ID check. A template with an empty or
                                                // missing ID is dropped entirely.
                                                temp.TemplateUrl = GetStringValue(jo3["standard_template_url"]);
                                                // Type holds standard_waybill_type here. The
                                                // custom-area lookup puts its own derived number
                                                // into the same field.
                                                temp.Type = GetIntValue(jo3["standard_waybill_type"]);
                                                templates.Add(temp);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A 10019 reply marks the token expired, so later calls stop at the expiry
                        // check without any network use.
                        if ("10019".Equals(serror.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = serror.Message;
                        Utility.WriteLine(serror.Message);
                    }
                }
                catch (Exception ex)
                {
                    // The exception message goes to the caller. templates may already hold some
                    // entries and is still returned.
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                // A non-200 status leaves templates null and reports a fixed message.
                errMsg = "无法访问拼多多服务";
            }
            
            return templates;
        }

        /// <summary>
        /// 根据标准模板ID，查询可用于自定义区域
        /// </summary>
        public static List<PddTemplate> RequestCustomaresTemplates(string sellerNick, string accessToken, string wpCode, string stdTemplateId, out string errMsg)
        {
            // The same contract as the standard-template lookup: a null errMsg means success, and
            // templates may be null, empty or filled.
            errMsg = null;
            List<PddTemplate> templates = null;

            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = sellerNick + " 授权已过期，请重新授权";
                return templates;
            }

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 3000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.cloudprint.customares.get");
            postValues.Add("data_type", "JSON");
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            // The standard template id is sent as template_id. The custom areas returned belong to
            // that template.
            postValues.Add("template_id", stdTemplateId.ToString());
            postValues.Add("access_token", accessToken);
            postValues.Add("client_id", GetClientId(sellerNick));
            postValues.Add("sign", SignRequest(postValues, GetClientSecret(sellerNick)));

            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(client, postValues);
            rr.Status = client.StatusCode;
            client = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    ResponseError serror = ParseError(json);
                    if (serror == null)
                    {
                        if (json.Contains("pdd_cloudprint_customares_get_response"))
                        {
                            JsonObject jo1 = json["pdd_cloudprint_customares_get_response"] as JsonObject;
                            if (jo1.Contains("result"))
                            {
                                JsonObject jo2 = jo1["result"] as JsonObject;
                                if (jo2.Contains("datas"))
                                {
                                    // As above, the list exists once datas is present, so an empty
                                    // array yields an empty list.
                                    templates = new List<PddTemplate>();
                                    JsonArray jArray3 = jo2["datas"] as JsonArray;
                                    if (jArray3.Count > 0)
                                    {
                                        // Every datas element becomes one PddTemplate, in reply
                                        // order.
                                        for (int j = 0; j < jArray3.Count; j++)
                                        {
                                            JsonObject jo3 = jArray3.GetObject(j);
                                            PddTemplate temp = new PddTemplate();
                                            temp.TemplateId = GetStringValue(jo3["custom_area_id"]);
                                            temp.TemplateName = GetStringValue(jo3["custom_area_name"]);
                                            temp.TemplateUrl = GetStringValue(jo3["custom_area_url"]);
                                            // The custom-area URL is kept in both TemplateUrl and
                                            // CustomAreaUrl, so either field gives the same value.
                                            temp.CustomAreaUrl = temp.TemplateUrl; //保存自定义区域URL
                                            // Type is the standard template id plus 100. For
                                            // example, stdTemplateId "7" gives Type 107, which
                                            // differs from the value the standard-template lookup
                                            // stores for that same template.
                                            temp.Type = Utility.ParseInt(stdTemplateId) + 100;
                                            //从keys中取得商品名称的字段名称
                                            temp.WareExplain = "OrderWareExplain";
                                            // WareExplain starts as "OrderWareExplain" and is
                                            // replaced only when a key name passes the checks
                                            // below. A template with no keys array keeps that
                                            // default.
                                            if (jo3.Contains("keys"))
                                            {
                                                JsonArray jArray4 = jo3["keys"] as JsonArray;
                                                for (int k = 0; k < jArray4.Count; k++)
                                                {
                                                    JsonObject jo4 = jArray4.GetObject(k);
                                                    if (jo4.Contains("key_name"))
                                                    {
                                                        // The key name is trimmed so that surrounding
                                                        // whitespace cannot defeat the prefix test.
                                                        string keyName = jo4["key_name"].ToString().Trim();
                                                        // Only key names beginning with
                                                        // "data.CP_OrderWareExplain" are considered. Every
                                                        // other key is ignored.
                                                        if (keyName.StartsWith("data.CP_OrderWareExplain"))
                                                        {
                                                            // Substring(8) drops the 8-character "data.CP_"
                                                            // prefix, so "data.CP_OrderWareExplain3" becomes
                                                            // "OrderWareExplain3".
                                                            string key = keyName.Substring(8);
                                                            // The stripped name is tested with
                                                            // Utility.ExistsString against the comma-separated
                                                            // list OrderWareExplain1 to OrderWareExplain11. If
                                                            // several keys pass, the last one in keys wins.
                                                            if (Utility.ExistsString("OrderWareExplain1,OrderWareExplain2,OrderWareExplain3,OrderWareExplain4,OrderWareExplain5,OrderWareExplain6,OrderWareExplain7,OrderWareExplain8,OrderWareExplain9,OrderWareExplain10,OrderWareExplain11", key))
                                                            {
                                                                temp.WareExplain = key;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // A template is added whether or not a matching key
                                            // was found.
                                            templates.Add(temp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("10019".Equals(serror.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        // The service message goes to the caller, and templates stays null because
                        // the parse branch never ran.
                        errMsg = serror.Message;
                        Utility.WriteLine(serror.Message);
                    }
                }
                catch (Exception ex)
                {
                    // The exception text goes to the caller. templates may be partly filled if the
                    // failure came mid-loop.
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errMsg = "无法访问拼多多服务";
            }

            return templates;
        }

        /// <summary>
        /// Nicks beginning with "无店:" use the NOSHOP credentials, and all others use the regular
        /// ones. A null nick throws on StartsWith before any request is built.
        /// </summary>
        private static string GetClientId(string sellerNick)
        {
            if (!sellerNick.StartsWith("无店:"))
            {
                return CLIENT_ID;
            }
            else
            {
                return NOSHOP_CLIENT_ID;
            }
        }

        /// <summary>
        /// This must follow the same prefix rule as GetClientId. Otherwise the request would be
        /// signed with a secret that does not belong to the client_id sent.
        /// </summary>
        private static string GetClientSecret(string sellerNick)
        {
            if (!sellerNick.StartsWith("无店:"))
            {
                return CLIENT_SECRET;
            }
            else
            {
                return NOSHOP_CLIENT_SECRET;
            }
        }

        /// <summary>
        /// Maps each listed logistics code to a fixed integer. Any other code, including null,
        /// falls to the default and gives 0.
        /// </summary>
        private static int GetStdTemplateId(string wpCode)
        {
            switch (wpCode)
            {
                case "STO":
                    return 1;
                case "YTO":
                    return 2;
                case "TT":
                    return 3;
                case "HT":
                    return 4;
                case "YUNDA":
                    return 6;
                case "ZTO":
                    return 7;
                case "YZXB":
                    return 12;
                case "AIR":
                    return 14;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 请求物流公司加密面单信息接口。
        /// </summary>
        public static JsonObject RequestWaybill(string sellerNick, string accessToken, WaybillApplyNewRequest request, out string errMsg)
        {
            // Returns only the first module of the apply reply, or null on failure or when there
            // are no modules.
            errMsg = null;
            JsonObject temp = null;

            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                // This expiry message has no seller nick in it, unlike the template lookups.
                errMsg = "授权已过期，请重新授权";
                return temp;
            }

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 3000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.waybill.get");
            postValues.Add("data_type", "JSON");
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            // The whole apply request is serialized by its ToString into one form field, and that
            // field is part of the signed input.
            postValues.Add("param_waybill_cloud_print_apply_new_request", request.ToString());
            postValues.Add("access_token", accessToken);
            postValues.Add("client_id", GetClientId(sellerNick));
            postValues.Add("sign", SignRequest(postValues, GetClientSecret(sellerNick)));

            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(client, postValues);
            rr.Status = client.StatusCode;
            client = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    ResponseError serror = ParseError(json);
                    if (serror == null)
                    {
                        if (json.Contains("pdd_waybill_get_response"))
                        {
                            JsonObject jo1 = json["pdd_waybill_get_response"] as JsonObject;
                            if (jo1.Contains("modules"))
                            {
                                JsonArray jArray2 = jo1["modules"] as JsonArray;
                                if (jArray2.Count > 0)
                                {
                                    // Only the first module is returned and any others are
                                    // ignored. An empty modules array leaves temp null with no
                                    // errMsg, which is a silent empty result.
                                    temp = jArray2.GetObject(0);
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("10019".Equals(serror.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = serror.Message;
                        Utility.WriteLine(serror.Message);
                    }
                }
                catch (Exception ex)
                {
                    // A parse or cast failure reports the exception text, and temp stays whatever
                    // it was when the failure happened.
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errMsg = "无法访问拼多多服务";
            }

            return temp;
        }

        /// <summary>
        /// Sends the same pdd.waybill.get call as RequestWaybill but returns the whole modules
        /// array. It can also send an extra extend field through a different endpoint.
        /// </summary>
        public static JsonArray RequestWaybillBatch(string sellerNick, string accessToken, WaybillApplyNewRequest request, JsonObject extend, out string errMsg)
        {
            errMsg = null;
            JsonArray temp = null;

            // A null or empty token is also refused here, before the cache lookup, with the same
            // expiry message.
            if (string.IsNullOrEmpty(accessToken) || AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = "授权已过期，请重新授权";
                return temp;
            }

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            // This longer timeout gives a batch apply more time than the single-item calls.
            client.Timeout = 5000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.waybill.get");
            postValues.Add("data_type", "JSON");
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            postValues.Add("param_waybill_cloud_print_apply_new_request", request.ToString());
            postValues.Add("access_token", accessToken);
            postValues.Add("client_id", GetClientId(sellerNick));
            // The signature is taken before extend is added, so extend is not part of the signed
            // input.
            string sign = SignRequest(postValues, GetClientSecret(sellerNick));
            postValues.Add("sign", sign);
            // extend is sent as its JSON text and only when the caller supplies it.
            if (extend != null)
            {
                postValues.Add("extend", extend.ToString());
            }

            ResponseResult rr = new ResponseResult();
            // Without extend the form goes through RequestApi. With extend, Fingerprint(client,
            // null) prepares the client and the form is posted to PublishBranchApiProxy instead.
            if (extend == null)
            {
                rr.Text = RequestApi(client, postValues);
            }
            else
            {
                Fingerprint(client, null);
                rr.Text = client.Post(PublishBranchApiProxy, postValues);
            }
            // The status is read from the same client on both paths, so either route feeds the
            // same OK check below.
            rr.Status = client.StatusCode;
            client = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    ResponseError serror = ParseError(json);
                    if (serror == null)
                    {
                        if (json.Contains("pdd_waybill_get_response"))
                        {
                            JsonObject jo1 = json["pdd_waybill_get_response"] as JsonObject;
                            if (jo1.Contains("modules"))
                            {
                                JsonArray jArray2 = jo1["modules"] as JsonArray;
                                // The modules array is returned as it is without checking its
                                // count, so an empty array comes back empty rather than as null.
                                temp = jArray2;
                            }
                        }
                    }
                    else
                    {
                        // A 10019 reply marks the token expired for every later call that uses it.
                        if ("10019".Equals(serror.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = serror.Message;
                        Utility.WriteLine(serror.Message);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errMsg = "无法访问拼多多服务";
            }

            // null means the token was refused, the status was not OK, an error or exception
            // occurred, or the reply had no modules.
            return temp;
        }

        /// <summary>
        /// 请求物流公司加密面单信息接口（更新旧订单）。
        /// 建议上层调用使用 V2版本。
        /// </summary>
        [Obsolete]
        public static JsonObject RequestUpdateWaybill(string sellerNick, string accessToken, WaybillApplyUpdateRequest request, out string errMsg)
        {
            // This method goes straight to building the request with no expiry-cache lookup.
            // Service errors are passed back only as message text, and a 10019 code does not mark
            // the token.
            errMsg = null;
            JsonObject temp = null;

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 3000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.waybill.update");
            postValues.Add("data_type", "JSON");
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            // The update request is serialized into one form field, under a different parameter
            // name than the apply call uses.
            postValues.Add("param_waybill_cloud_print_update_request", request.ToString());
            postValues.Add("access_token", accessToken);
            postValues.Add("client_id", GetClientId(sellerNick));
            postValues.Add("sign", SignRequest(postValues, GetClientSecret(sellerNick)));

            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(client, postValues);
            rr.Status = client.StatusCode;
            client = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    ResponseError serror = ParseError(json);
                    if (serror == null)
                    {
                        if (json.Contains("pdd_waybill_update_response"))
                        {
                            // The whole update response object is returned and not one module from
                            // it.
                            temp = json["pdd_waybill_update_response"] as JsonObject;
                        }
                    }
                    else
                    {
                        // Only the message reaches the caller, and the token's cached state is
                        // left unchanged.
                        errMsg = serror.Message;
                        Utility.WriteLine(serror.Message);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errMsg = "无法访问拼多多服务";
            }

            return temp;
        }

        /// <summary>
        /// 请求物流公司加密面单信息接口（更新旧订单）V2.
        /// </summary>
        public static JsonObject RequestUpdateWaybillV2(string sellerNick, string accessToken, WaybillApplyUpdateRequest request, JsonObject extend, out string errMsg)
        {
            // V2 adds the empty-token and expiry checks, the 10019 marking and the optional extend
            // routing that the older update method lacks.
            errMsg = null;
            JsonObject temp = null;

            if (string.IsNullOrEmpty(accessToken) || AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = "授权已过期，请重新授权";
                return temp;
            }

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            // The same longer timeout as the batch apply, which uses the same proxy route when
            // extend is given.
            client.Timeout = 5000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.waybill.update");
            postValues.Add("data_type", "JSON");
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            postValues.Add("param_waybill_cloud_print_update_request", request.ToString());
            postValues.Add("access_token", accessToken);
            postValues.Add("client_id", GetClientId(sellerNick));
            // Signed before extend is added, exactly as in the batch apply.
            postValues.Add("sign", SignRequest(postValues, GetClientSecret(sellerNick)));
            if (extend != null)
            {
                postValues.Add("extend", extend.ToString());
            }

            ResponseResult rr = new ResponseResult();
            // Without extend the call uses RequestApi; with extend it uses Fingerprint and a
            // direct post to PublishBranchApiProxy.
            if (extend == null)
            {
                rr.Text = RequestApi(client, postValues);
            }
            else
            {
                Fingerprint(client, null);
                rr.Text = client.Post(PublishBranchApiProxy, postValues);
            }

            rr.Status = client.StatusCode;
            client = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    ResponseError serror = ParseError(json);
                    if (serror == null)
                    {
                        if (json.Contains("pdd_waybill_update_response"))
                        {
                            // On success the caller gets the update response object. A reply
                            // without that key gives null with no errMsg.
                            temp = json["pdd_waybill_update_response"] as JsonObject;
                        }
                    }
                    else
                    {
                        if ("10019".Equals(serror.Error))
                        {
                            // The token is marked expired so that later calls stop at the check at
                            // the top.
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = serror.Message;
                        Utility.WriteLine(serror.Message);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errMsg = "无法访问拼多多服务";
            }

            return temp;
        }

        /// <summary>
        /// 请求物流公司加密面单信息接口（根据面单号查找可打印信息）。
        /// 参数：
        ///  wpCode:物流公司code。
        ///       pdd_cloudprint_stdtemplates_get_response 接口取回可用的WpCode列表。
        ///       
        ///  waybillCode:物流公司面单号。
        ///       面单码可通过平台发货/查看可用面单码接口返回得到。
        ///  
        /// 返回：
        ///  物流公司加密面单信息。
        /// </summary>
        public static JsonObject RequestQueryWaybill(string sellerNick, string accessToken, string wpCode, string waybillCode, out string errMsg)
        {
            // Looks up the print data for one existing waybill code and returns the first module's
            // waybill_cloud_print_response.
            errMsg = null;
            JsonObject temp = null;

            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = "授权已过期，请重新授权";
                return temp;
            }

            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            client.Timeout = 3000;
            NameValueCollection postValues = new NameValueCollection();
            postValues.Add("type", "pdd.waybill.query.by.waybillcode");
            postValues.Add("data_type", "JSON");
            postValues.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            // The query is sent as a one-entry param_list array holding wp_code, waybill_code and
            // object_id.
            JsonObject jo1 = new JsonObject();
            jo1.Put("wp_code", wpCode); //物流公司code。 pdd.cloudprint.stdtemplates.get 接口取回可用的WpCode列表。
            jo1.Put("waybill_code", waybillCode); //物流公司面单号。 面单码可通过平台发货/查看可用面单码接口返回得到
            // object_id is a new GUID in "N" format, which is 32 hex digits without hyphens, so it
            // differs on every call.
            jo1.Put("object_id", Guid.NewGuid().ToString("N"));
            JsonArray jArray1 = new JsonArray();
            jArray1.Add(jo1);
            // The array is serialized to JSON text before signing, so param_list is part of the
            // signed input.
            postValues.Add("param_list", jArray1.ToString());
            postValues.Add("access_token", accessToken);
            postValues.Add("client_id", GetClientId(sellerNick));
            postValues.Add("sign", SignRequest(postValues, GetClientSecret(sellerNick)));

            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(client, postValues);
            rr.Status = client.StatusCode;
            client = null;
            if (rr.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new Jayrock.Json.JsonTextReader(new StringReader(rr.Text)));
                    ResponseError serror = ParseError(json);
                    if (serror == null)
                    {
                        if (json.Contains("pdd_waybill_query_by_waybillcode_response"))
                        {
                            JsonObject jo2 = json["pdd_waybill_query_by_waybillcode_response"] as JsonObject;
                            if (jo2.Contains("modules"))
                            {
                                JsonArray jArray2 = jo2["modules"] as JsonArray;
                                if (jArray2.Count > 0)
                                {
                                    // Only the first module's waybill_cloud_print_response is
                                    // returned. An empty modules array leaves temp null with no
                                    // errMsg.
                                    temp = jArray2.GetObject(0)["waybill_cloud_print_response"] as JsonObject;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A 10019 reply marks the token expired, as in the other request methods.
                        if ("10019".Equals(serror.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = serror.Message;
                        Utility.WriteLine(serror.Message);
                    }
                }
                catch (Exception ex)
                {
                    // A parse or cast failure reports the exception text, and temp stays null.
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                // A non-200 status gives the same fixed message as every other method here.
                errMsg = "无法访问拼多多服务";
            }

            return temp;
        }

    }
}
