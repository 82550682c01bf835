/*
 * Wraps several Pinduoduo open-platform calls for orders, logistics and goods: attaching extra
 * tracking numbers, updating order notes and addresses, fetching the logistics area list,
 * recommending carriers for a city, reading a goods listing and setting stock. Each call follows
 * the same path. It rejects a token already marked expired, builds a NameValueCollection of
 * parameters and signs it last. It then sends the request through RequestApi on a MyWebClient and
 * parses the JSON reply with ParseError before reading the endpoint's own response object. The
 * logistics upload, note update and address update react to error code 10019 by marking the token
 * expired, refreshing it when the stored refresh token allows, persisting the new token and
 * calling themselves again. Carrier recommendations are cached per city in a shared dictionary,
 * and the area list is cached in a data file under the application folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Top.Api.Domain;
using Jayrock.Json;
using System.Net;
using Evmenia.DranoNo.Windows.Dbase;
using System.IO;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
/**
 * 拼多多协助函数
 */
namespace Evmenia.DranoNo.Windows
{
    /**
     * 拼多多协助函数
     */
    partial class PinDuoDuoUtil
    {
        /// <summary>
        /// Sends extra tracking numbers for order tid, each tagged with the shipping id looked up
        /// from company_code, and returns null on success or a user-facing message otherwise.
        /// Unlike the other calls here, it signs with the client id and secret looked up for
        /// sellerNick rather than CLIENT_ID. An empty tracking_numbers list still sends a request,
        /// carrying an empty array.
        /// </summary>
        public static String UploadRelationLogistics(String sellerNick, String accessToken, String tid, String company_code, List<String> tracking_numbers)
        {
            String errorMessage = null;
            // A token already recorded as expired returns the "authorization expired, please
            // reauthorize" message at once, without any network call.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMessage = "授权已过期，请重新授权";
                return errorMessage;
            }
            JsonArray trackList = new JsonArray();
            // Blank entries are dropped and the rest are trimmed, so ["SF1", " ", " SF2 "] yields
            // two entries, SF1 and SF2. GetLogisticsId is called once per kept entry with the same
            // company_code, so every entry carries the same shipping_id.
            foreach (String tno in tracking_numbers)
            {
                if (tno.Trim().Length > 0)
                {
                    JsonObject track = new JsonObject();
                    track.Put("shipping_id", GetLogisticsId(company_code));
                    track.Put("tracking_number", tno.Trim());

                    trackList.Add(track);
                }
            }

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection _params = new NameValueCollection();
            _params.Add("type", "pdd.order.upload.relation.logistics");
            _params.Add("data_type", "JSON");
            _params.Add("access_token", accessToken);
            // The timestamp comes from AppCache.SystemTime rather than the local clock, converted
            // through SqliteHelper.ParseTimeStamp.
            _params.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            _params.Add("order_sn", tid);
            _params.Add("extra_track_list", trackList.ToString());
            _params.Add("client_id", GetClientId(sellerNick));
            // The signature is added after every other parameter because it is computed from the
            // collection as it stands at this call; a parameter added afterwards would not be part
            // of what was signed.
            _params.Add("sign", SignRequest(_params, GetClientSecret(sellerNick)));
            ResponseResult rr = new ResponseResult();
            // The status code is read from the client after RequestApi returns, so it belongs to
            // this request; the client reference is then dropped.
            rr.Text = RequestApi(wc, _params);
            rr.Status = wc.StatusCode;
            wc = null;
            // Only HTTP 200 goes on to parsing. Any other status yields "cannot reach Pinduoduo
            // service:" followed by the text that Utility.ParseError gives for the status.
            if (Equals(rr.Status, HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rr.Text)));
                    // ParseError gives null when the reply carries no platform error, so a null
                    // here means the endpoint's own response object can be read.
                    ResponseError error = ParseError(json);
                    if (error == null)
                    {
                        // If the expected response key is absent, the message stays null, which
                        // callers read as success. When the key is present, an is_success of false
                        // becomes the "shipping system fault, please retry later" message.
                        if (json.Contains("logistics_online_send_response"))
                        {
                            JsonObject res = json["logistics_online_send_response"] as JsonObject;
                            if (GetBooleanValue(res["is_success"]))
                            {
                                errorMessage = null;
                            }
                            else
                            {
                                errorMessage = "发货系统故障，请稍候重试";
                            }
                        }
                    }
                    else
                    {
                        // Error code 10019 is the only case that triggers a refresh. The token is
                        // first added to the expired set so later calls with it return early, and
                        // then the stored account status for this token is looked up to find a
                        // refresh token.
                        if ("10019".Equals(error.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            // The lookup uses the provider and the failing token itself. Without a
                            // matching status or a non-empty refresh token, the platform's error
                            // message is returned.
                            TaobaoStatus ts = AppCache.FindTaobaoStatus((int)InvoiceProvider.PinDuoDuo, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                // A refresh is attempted only while the system time is still
                                // before RefreshExpires and ValidRefreshToken accepts the account
                                // nick; otherwise the platform's error message is returned.
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0 && ValidRefreshToken(ts.Nick))
                                {
                                    string message;
                                    PddToken token = RefreshToken(ts.Nick, ts.RefreshToken, out message);
                                    if (token != null)
                                    {
                                        // The new access and refresh tokens replace the cached
                                        // ones, and R2Expires is set to now plus expires_in
                                        // seconds, so an expires_in of 86400 puts it one day
                                        // ahead. RefreshExpires is passed on unchanged, and
                                        // UpdatePDSessionKey persists all values before the retry.
                                        ts.SessionKey = token.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                        // The retry uses the fresh token, which is not in the
                                        // expired set, so it runs the full request again and its
                                        // result is returned directly.
                                        return UploadRelationLogistics(sellerNick, accessToken, tid, company_code, tracking_numbers);        
                                    }
                                }
                            }
                        }
                        // Reached when the code is not 10019, and also when a refresh was not
                        // possible or RefreshToken returned null. The refresh message is discarded
                        // and the platform error message is returned.
                        errorMessage = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from parsing or reading the reply is logged in full and
                    // reported as "server response error:" plus the exception message.
                    Utility.WriteLine(ex.ToString());
                    errorMessage = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMessage = "无法访问拼多多服务："+Utility.ParseError(rr.Status).Message;
            }

            return errorMessage;
        }

        /// <summary>
        /// Replaces the seller note on order tid and, when flag is positive, also sets the coloured
        /// tag; returns null on success or a message. It signs with CLIENT_ID through the
        /// single-argument SignRequest.
        /// </summary>
        public static string UpdateNote(String accessToken, String tid,int flag, string note)
        {
            String errorMessage = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMessage = "授权已过期，请重新授权";
                return errorMessage;
            }
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection _params = new NameValueCollection();
            _params.Add("type", "pdd.order.note.update");
            _params.Add("data_type", "JSON");
            _params.Add("access_token", accessToken);
            _params.Add("client_id", CLIENT_ID);
            _params.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            _params.Add("order_sn", tid);
            // A null or empty note is sent as a single space, so the note parameter always carries
            // a non-empty value. The retry after a token refresh receives this already-replaced
            // value.
            if (string.IsNullOrEmpty(note))
            {
                note = " ";
            }
            _params.Add("note", note);
            // A flag of 0 or below sends no tag parameters at all. A positive flag sends both the
            // number and its name, so 3 sends tag "3" with tag_name 绿色 (green).
            if (flag > 0)
            {
                _params.Add("tag", flag.ToString());
                _params.Add("tag_name", GetFlagName(flag));
            }
            _params.Add("sign", SignRequest(_params));
            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(wc, _params);
            rr.Status = wc.StatusCode;
            wc = null;
            if (Equals(rr.Status, HttpStatusCode.OK))
            {
                JsonObject obj = new JsonObject();
                try
                {
                    obj.Import(new JsonTextReader(new StringReader(rr.Text)));
                    ResponseError error = ParseError(obj);
                    if (error == null)
                    {
                        // This endpoint reports success under "response" in a "success" field. A
                        // false value gives the "system fault, please retry later" message, while
                        // a missing "response" key leaves the result null.
                        if (obj.Contains("response"))
                        {
                            JsonObject res = obj["response"] as JsonObject;
                            if (GetBooleanValue(res["success"]))
                            {
                                errorMessage = null;
                            }
                            else
                            {
                                errorMessage = "系统故障，请稍候重试";
                            }
                        }
                    }
                    else
                    {
                        // Uses the same refresh-and-retry sequence as the logistics upload: mark
                        // the token expired, find the stored status, refresh while the refresh
                        // token is still in date, persist, and call again with the new token.
                        if ("10019".Equals(error.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts = AppCache.FindTaobaoStatus((int)InvoiceProvider.PinDuoDuo, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0 && ValidRefreshToken(ts.Nick))
                                {
                                    string message;
                                    PddToken token = RefreshToken(ts.Nick, ts.RefreshToken, out message);
                                    if (token != null)
                                    {
                                        ts.SessionKey = token.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                        return UpdateNote(accessToken, tid,flag, note);
                                    }
                                }
                            }
                        }
                        errorMessage = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMessage = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMessage = "无法访问拼多多服务："+Utility.ParseError(rr.Status).Message;
            }

            return errorMessage;
        }

        /// <summary>
        /// Maps tag numbers 1 to 5 to the colour names red, yellow, green, blue and purple. Any
        /// other value, such as 0 or 6, returns the name for "other".
        /// </summary>
        private static string GetFlagName(int flag)
        {
            switch (flag)
            {
                case 1:
                    return "红色";
                case 2:
                    return "黄色";
                case 3:
                    return "绿色";
                case 4:
                    return "蓝色";
                case 5:
                    return "紫色";
                default:
                    return "其他";
            }
        }

        /// <summary>
        /// Returns the logistics address list as a JsonArray, using the cached file when it can and
        /// otherwise fetching from the platform. Returns null when neither source yields data, with
        /// errorMsg set only when the request or the parsing failed. No access token is needed.
        /// </summary>
        public static JsonArray RequestAreaMap(out string errorMsg)
        {
            errorMsg = null;
            JsonArray areaMap = null;
            // The cache file is Data\PddAreaMap.dat under the application's startup folder.
            String filePath = Application.StartupPath + "\\Data\\PddAreaMap.dat";
            FileInfo fi = new FileInfo(filePath);
            if (fi.Exists)
            {
                // The file is used for under 90 days after its last write: a file written 30 days
                // ago is read, while one written 100 days ago is ignored and fetched again. The
                // age is measured with DateTime.Now, not AppCache.SystemTime.
                if ((DateTime.Now - fi.LastWriteTime).TotalDays < 90)
                {
                    // The system setting UpdatePddAreaCache, taken as "0" when absent, must be "0"
                    // for the file to be used; any other value forces a fresh download on every
                    // call.
                    if (AppCache.GetSystemSettingValue("UpdatePddAreaCache", "0").Equals("0"))
                    {
                        try
                        {
                            string text = Utility.ReadTextFile(filePath);
                            if (!string.IsNullOrEmpty(text))
                            {
                                areaMap = new JsonArray();
                                areaMap.Import(new JsonTextReader(new StringReader(text)));
                                Utility.WriteLine(@"loaded PddAreaMap from File.");
                            }
                            // An empty array counts as having no cache, so a file holding "[]"
                            // also leads to a download.
                            if (areaMap == null || areaMap.Count < 1)
                            {
                                areaMap = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure to read or parse the file is logged and then falls through
                            // to the network request instead of being reported to the caller.
                            Utility.WriteLine(ex.ToString());
                            areaMap = null;
                        }
                    }
                }
            }

            if (areaMap == null)
            {
                // Reached when the file is missing or too old, when the setting forces a refresh,
                // or when the cached content was empty or unreadable.
                MyWebClient wc = new MyWebClient();
                wc.Encoding = Encoding.UTF8;
                NameValueCollection _params = new NameValueCollection();
                _params.Add("type", "pdd.logistics.address.get");
                _params.Add("data_type", "JSON");
                _params.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
                _params.Add("client_id", CLIENT_ID);
                // No access_token is added here, so the signed set holds only the type, data
                // format, timestamp and client id.
                _params.Add("sign", SignRequest(_params));
                ResponseResult rr = new ResponseResult();
                rr.Text = RequestApi(wc, _params);
                rr.Status = wc.StatusCode;
                wc = null;
                if (Equals(rr.Status, HttpStatusCode.OK))
                {
                    JsonObject obj = new JsonObject();

                    try
                    {
                        obj.Import(new JsonTextReader(new StringReader(rr.Text)));
                        ResponseError error = ParseError(obj);
                        if (error == null)
                        {
                            // If the response key or the list is missing, both areaMap and
                            // errorMsg stay null, so the caller gets null with no message.
                            if (obj.Contains("logistics_address_get_response"))
                            {
                                JsonObject res = obj["logistics_address_get_response"] as JsonObject;
                                if (res.Contains("logistics_address_list"))
                                {
                                    // The downloaded list is written back to the same file. This
                                    // also resets its last-write time and so starts a new 90-day
                                    // window.
                                    areaMap = res["logistics_address_list"] as JsonArray;
                                    //保存到文件
                                    Utility.WriteTextFile(filePath, areaMap.ToString());
                                    Utility.WriteLine(filePath+" Save success");
                                }
                            }
                        }
                        else
                        {
                            // A platform error is passed through as is. This method makes no 10019
                            // check because it sends no token.
                            errorMsg = error.Message;
                        }
                    }
                    catch (Exception ex) 
                    {
                        Utility.WriteLine(ex.ToString());
                        errorMsg = "服务器响应异常：" + ex.Message;
                    }
                }
                else
                {
                    errorMsg = "无法访问拼多多服务："+Utility.ParseError(rr.Status).Message;
                }
            }

            return areaMap;
        }

        /// <summary>
        /// Changes the shipping address of order_sn. The province, city and town names and ids are
        /// always sent, while address, receiver_name and receiver_phone are added only when
        /// non-empty. Returns null on success or a message.
        /// </summary>
        public static string UpdateAddress(string accessToken, string order_sn, string province, long province_id, string city, long city_id, string town, long town_id, string address,string receiver_name,string receiver_phone)
        {
            String errorMessage = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMessage = "授权已过期，请重新授权";
                return errorMessage;
            }
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;

            NameValueCollection _params = new NameValueCollection();
            _params.Add("type", "pdd.order.update.address");
            _params.Add("data_type", "JSON");
            _params.Add("access_token", accessToken);
            _params.Add("client_id", CLIENT_ID);
            _params.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            _params.Add("order_sn", order_sn);
            _params.Add("province", province);
            _params.Add("province_id", province_id.ToString());
            _params.Add("city", city);
            _params.Add("city_id", city_id.ToString());
            _params.Add("town", town);
            _params.Add("town_id", town_id.ToString());
            // An empty or null value for any of these three fields is not sent at all.
            if (!string.IsNullOrEmpty(address))
            {
                _params.Add("address", address);
            }
            if (!string.IsNullOrEmpty(receiver_name))
            {
                _params.Add("receiver_name", receiver_name);
            }
            if (!string.IsNullOrEmpty(receiver_phone))
            {
                _params.Add("receiver_phone", receiver_phone);
            }
            _params.Add("sign", SignRequest(_params));
            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(wc, _params);
            rr.Status = wc.StatusCode;
            wc = null;
            if (Equals(rr.Status, HttpStatusCode.OK))
            {
                JsonObject obj = new JsonObject();
                try
                {
                    obj.Import(new JsonTextReader(new StringReader(rr.Text)));
                    ResponseError error = ParseError(obj);
                    if (error == null)
                    {
                        if (obj.Contains("response"))
                        {
                            JsonObject res = obj["response"] as JsonObject;
                            if (GetBooleanValue(res["success"]))
                            {
                                errorMessage = null;
                            }
                            else
                            {
                                errorMessage = "系统故障，请稍候重试";
                            }
                        }
                    }
                    else
                    {
                        // Uses the same 10019 handling; the retry passes every original argument
                        // along with the new token.
                        if ("10019".Equals(error.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts = AppCache.FindTaobaoStatus((int)InvoiceProvider.PinDuoDuo, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0 && ValidRefreshToken(ts.Nick))
                                {
                                    string message;
                                    PddToken token = RefreshToken(ts.Nick, ts.RefreshToken, out message);
                                    if (token != null)
                                    {
                                        ts.SessionKey = token.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                        return UpdateAddress(accessToken, order_sn, province, province_id, city, city_id, town, town_id, address,receiver_name,receiver_phone);
                                    }
                                }
                            }
                        }
                        errorMessage = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMessage = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMessage = "无法访问拼多多服务："+Utility.ParseError(rr.Status).Message;
            }

            return errorMessage;
        }

        /// <summary>
        /// Stores the carrier string for cityId in the shared map, creating the map on first use.
        /// The lock stops two callers from each creating a map and stops writes from overlapping. A
        /// later call for the same city overwrites the earlier value.
        /// </summary>
        public static void SetTradeRecommendCompanys(String cityId, string companys)
        {
            lock (recommendCompanyLocker)
            {
                if (tradeRecommendCompanyMap == null)
                {
                    tradeRecommendCompanyMap = new Dictionary<String, String>();
                }
                tradeRecommendCompanyMap[cityId] = companys;
            }
        }

        /// <summary>
        /// Returns true once any value, null included, has been stored for cityId.
        /// </summary>
        public static Boolean ExistTradeRecommendCompanys(String cityId)
        {
            return tradeRecommendCompanyMap != null && tradeRecommendCompanyMap.ContainsKey(cityId);
        }

        /// <summary>
        /// Returns the cached string, or null when the map or the key is absent. A null result
        /// therefore does not tell an uncached city apart from one cached as null.
        /// </summary>
        public static string GetRecommendCompanysWithCache(String cityId)
        {
            if (tradeRecommendCompanyMap != null && tradeRecommendCompanyMap.ContainsKey(cityId))
            {
                return tradeRecommendCompanyMap[cityId];
            }
            return null;
        }

        /// <summary>
        /// Looks in the cache first: a cached city returns its stored value with no request.
        /// Otherwise the platform is asked, and the result is stored only when no error came back.
        /// A successful reply with no recommendation gives null, and that null is cached, so later
        /// calls return null for that city without asking again.
        /// </summary>
        internal static string GetRecommendCompanys(string accessToken, string cityId)
        {
            if (ExistTradeRecommendCompanys(cityId))
            {
                return GetRecommendCompanysWithCache(cityId);
            }
            else
            {
                String error = null;
                // A failure of any kind leaves the cache untouched, so the next call for the city
                // sends the request again.
                string companys = GetRecommendCompanys(accessToken, cityId, out error);
                if (error == null)
                {
                    SetTradeRecommendCompanys(cityId, companys);
                }
                return companys;
            }
        }

        /// <summary>
        /// Asks the platform which carriers it recommends for one city and returns their names
        /// joined by "/". Returns null when there is no result or an error occurs.
        /// </summary>
        internal static string GetRecommendCompanys(string accessToken, string cityId, out string errorMsg)
        {
            StringBuilder builder = null;
            errorMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            NameValueCollection _params = new NameValueCollection();
            _params.Add("type", "pdd.logistics.available.company.recommend");
            _params.Add("data_type", "JSON");
            _params.Add("access_token", accessToken);
            _params.Add("client_id", CLIENT_ID);
            _params.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            JsonArray cityIdArray = new JsonArray();
            // cityId must parse as a 64-bit integer, or Convert.ToInt64 throws before any request
            // is made. The id is sent as a one-element JSON array, so "310100" becomes [310100].
            cityIdArray.Add(Convert.ToInt64(cityId));
            _params.Add("city_id", cityIdArray.ToString());
            _params.Add("sign", SignRequest(_params));
            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(wc, _params);
            rr.Status = wc.StatusCode;
            wc = null;
            if (Equals(rr.Status, HttpStatusCode.OK))
            {
                JsonObject obj = new JsonObject();

                try
                {
                    obj.Import(new JsonTextReader(new StringReader(rr.Text)));
                    ResponseError error = ParseError(obj);
                    if (error == null)
                    {
                        if (obj.Contains("response"))
                        {
                            JsonObject res = obj["response"] as JsonObject;
                            if (res.Contains("result"))
                            {
                                JsonArray results = res["result"] as JsonArray;
                                // Only the first result object is read. Its company_id array is
                                // mapped through GetLogisticsName, and ids with no known name are
                                // skipped, so ids resolving to A, no name and B give "A/B".
                                if (results.Count > 0)
                                {
                                    JsonArray companyIdArray = results.GetObject(0)["company_id"] as JsonArray;
                                    builder = new StringBuilder();
                                    for (int i = 0; i < companyIdArray.Count; i++)
                                    {
                                        String name = GetLogisticsName(companyIdArray.GetInt32(i));
                                        if (!string.IsNullOrEmpty(name))
                                        {
                                            if (builder.Length > 0)
                                            {
                                                builder.Append("/");
                                            }
                                            builder.Append(name);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // On 10019 the token is marked expired and, when possible, refreshed and
                        // persisted for later calls. This call itself still ends with the
                        // platform's error message and a null result.
                        if ("10019".Equals(error.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus ts = AppCache.FindTaobaoStatus((int)InvoiceProvider.PinDuoDuo, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0 && ValidRefreshToken(ts.Nick))
                                {
                                    String message;
                                    PddToken token = RefreshToken(ts.Nick, ts.RefreshToken, out message);
                                    if (token != null)
                                    {
                                        ts.SessionKey = token.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        UpdatePDSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                    }
                                }
                            }
                        }
                        errorMsg = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg = "服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问拼多多服务："+Utility.ParseError(rr.Status).Message;
            }

            // The builder is created only when at least one result exists. A reply with an empty
            // result array therefore returns null, while a first result whose ids all lack names
            // returns an empty string.
            if (builder != null)
            {
                return builder.ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up goods by outer goods id and/or SKU outer id and returns at most one Item, built
        /// from the first goods entry on page 1. The returned list is never null and is empty on
        /// any failure. Unlike the order calls, a 10019 error here only marks the token expired and
        /// makes no refresh attempt.
        /// </summary>
        public static List<Item> RequestGoods(String accessToken,string outerId, string skuOuterId, Int32 pageSize, out String errMsg)
        {
            errMsg = null;
            List<Item> items = new List<Item>();

            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = "授权已过期，请重新授权";
                return items;
            }

            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            // A timeout is set here and in UpdateQuantity; the order calls above set none.
            wc.Timeout = 3000;
            NameValueCollection _params = new NameValueCollection();
            _params.Add("type", "pdd.goods.list.get");
            _params.Add("data_type", "JSON");
            _params.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            // Each filter is sent only when non-empty. With both empty, the request carries no
            // filter and the first goods entry listed is taken.
            if (!string.IsNullOrEmpty(outerId))
            {
                _params.Add("outer_goods_id", outerId);
            }
            if (!string.IsNullOrEmpty(skuOuterId))
            {
                _params.Add("outer_id", skuOuterId);
            }

            // The page is fixed at 1, so goods beyond the first page are never fetched.
            _params.Add("page_size", pageSize.ToString());
            _params.Add("page", "1");
            _params.Add("access_token", accessToken);
            _params.Add("client_id", CLIENT_ID);
            _params.Add("sign",SignRequest(_params));
            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(wc, _params);
            rr.Status = wc.StatusCode;
            wc = null;
            if (Equals(rr.Status, HttpStatusCode.OK))
            {
                JsonObject obj = new JsonObject();

                try
                {
                    obj.Import(new JsonTextReader(new StringReader(rr.Text)));
                    ResponseError error = ParseError(obj);
                    if (error == null)
                    {
                        if (obj.Contains("goods_list_get_response"))
                        {
                            JsonObject response = obj["goods_list_get_response"] as JsonObject;
                            if (response.Contains("goods_list"))
                            {
                                JsonArray goods_list = response["goods_list"] as JsonArray;
                                if (goods_list.Count > 0)
                                {
                                    // Only the first goods entry is read even when pageSize allows
                                    // more, so items ends with zero or one element.
                                    JsonObject goods = goods_list.GetObject(0);
                                    long goods_id = GetLongValue(goods["goods_id"]);
                                    Item item = new Item();

                                    String outer_goods_id = null;

                                    if (goods.Contains("sku_list"))
                                    {
                                        JsonArray sku_list = goods["sku_list"] as JsonArray;
                                        if (sku_list.Count > 0)
                                        {
                                            List<Sku> skus = new List<Sku>();
                                            for (int i = 0; i < sku_list.Count; i++)
                                            {
                                                JsonObject sku_obj = sku_list.GetObject(i);
                                                Sku sku = new Sku();
                                                sku.NumIid = goods_id;
                                                sku.SkuId = GetLongValue(sku_obj["sku_id"]);
                                                // The spec text is wrapped as a one-key JSON string
                                                // under the key 规格属性 (specification attribute), with
                                                // double quotes removed so the string stays well
                                                // formed; spec "Red XL" becomes {"规格属性":"Red XL"}. A
                                                // SKU with an empty spec leaves PropertiesName
                                                // unset.
                                                string speval = GetStringValue(sku_obj["spec"]);
                                                if (!string.IsNullOrEmpty(speval))
                                                {
                                                    sku.PropertiesName = "{\"规格属性\":\"" + speval.Replace("\"", string.Empty) + "\"}";
                                                }
                                                sku.Quantity = GetLongValue(sku_obj["sku_quantity"]);
                                                sku.OuterId = GetStringValue(sku_obj["outer_id"]);
                                                skus.Add(sku);
                                                // The item's outer id is taken from the first SKU
                                                // that yields a non-null value. A goods entry with
                                                // no SKUs ends with a null OuterId and no Skus list.
                                                if (outer_goods_id == null)
                                                {
                                                    outer_goods_id = GetStringValue(sku_obj["outer_goods_id"]);
                                                }
                                                
                                            }
                                            if (skus.Count > 0)
                                            {
                                                item.Skus = skus;
                                            }
                                        }
                                    }
                                    item.NumIid = goods_id;
                                    item.OuterId = outer_goods_id;
                                    item.Title = GetStringValue(goods["goods_name"]);
                                    item.PicUrl = GetStringValue(goods["thumb_url"]);
                                    item.Num = GetLongValue(goods["goods_quantity"]);
                                    // An is_onsale value of "1" maps to onsale; anything else maps
                                    // to instock.
                                    item.ApproveStatus = "1".Equals(goods["is_onsale"].ToString()) ? "onsale" : "instock";
                                    items.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        if("10019".Equals(error.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = error.Message;
                        Utility.WriteLine(error.Message);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are reported here with the bare message, without the "server
                    // response error" prefix that the order calls use.
                    errMsg = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                // A non-200 status returns a fixed message without the status detail that the
                // order calls add.
                errMsg = "无法访问拼多多服务";
            }

            return items;
        }

        /// <summary>
        /// Sets the stock of goodsId to quantity, addressing the SKU by skuId when it is positive
        /// and by skuCode otherwise. Returns null on success or a message. update_type is always
        /// sent as "1".
        /// </summary>
        public static string UpdateQuantity(string accessToken, long goodsId, string skuCode, long skuId, long quantity)
        {
            String errorMessage = null;

            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMessage = "授权已过期，请重新授权";
                return errorMessage;
            }

            //向平台发送请求
            MyWebClient wc = new MyWebClient();
            wc.Encoding = Encoding.UTF8;
            wc.Timeout = 3000;
            NameValueCollection _params = new NameValueCollection();
            _params.Add("type", "pdd.goods.quantity.update");
            _params.Add("data_type", "JSON");
            _params.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            _params.Add("goods_id", goodsId.ToString());
            // With a skuId of 0 or below, skuCode is sent as outer_id exactly as given.
            if (skuId > 0L)
            {
                _params.Add("sku_id", skuId.ToString());
            }
            else
            {
                _params.Add("outer_id", skuCode);
            }
            _params.Add("quantity", quantity.ToString());
            _params.Add("update_type", "1");
            _params.Add("access_token", accessToken);
            _params.Add("client_id", CLIENT_ID);
            _params.Add("sign", SignRequest(_params));
            ResponseResult rr = new ResponseResult();
            rr.Text = RequestApi(wc, _params);
            rr.Status = wc.StatusCode;
            wc = null;
            if (Equals(rr.Status, HttpStatusCode.OK))
            {
                JsonObject obj = new JsonObject();

                try
                {
                    obj.Import(new JsonTextReader(new StringReader(rr.Text)));
                    ResponseError error = ParseError(obj);
                    if (error == null)
                    {
                        if (obj.Contains("goods_quantity_update_response"))
                        {
                            JsonObject response = obj["goods_quantity_update_response"] as JsonObject;
                            // Success is assumed unless is_success is present and false. A missing
                            // response key or a missing field also returns null.
                            if (response.Contains("is_success"))
                            {
                                bool isSuccess = GetBooleanValue(response["is_success"]);
                                if (!isSuccess)
                                {
                                    errorMessage = "更新库存失败";
                                }
                            }
                        }
                    }
                    else
                    {
                        // A 10019 error only marks the token expired and makes no refresh attempt,
                        // so every later call with this token returns early until a new token is
                        // supplied.
                        if ("10019".Equals(error.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errorMessage = error.Message;
                        Utility.WriteLine(error.Message);
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    Utility.WriteLine(ex.ToString());
                }
            }
            else
            {
                errorMessage = "无法访问拼多多服务";
            }

            return errorMessage;
        }
    }
}
