/*
 * Calls the order platform's open API for five jobs: decrypting receiver fields of an order,
 * normalising virtual phone numbers and their extensions, looking up search indexes and order ids
 * by receiver name or phone, finding orders the platform will ship together, and reporting waybill
 * types. Each API call builds a form of type, data_type, access_token, client_id and timestamp,
 * adds a signature last, sends it through RequestApi, and parses the JSON reply. On error 10019 a
 * call marks the token expired in AppCache, refreshes it through the matching TaobaoStatus, saves
 * the new token and retries itself with it. Accounts come from AppCache.TaobaoStatusList, filtered
 * to platform 8.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using System.Collections.Specialized;
using Evmenia.DranoNo.Windows.Trans;
using System.Text.RegularExpressions;
using Top.Api.Domain;
using System.Net;
using System.Web;
using Top.Api.Util;
using System.IO;
using System.Data.SQLite;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows
{
    partial class PinDuoDuoUtil
    {
        /// <summary>
        /// Posts order_sn, decrypt_report_type and an optional request_id as JSON to a decrypt
        /// endpoint chosen by key, and returns one of three things. It returns the decrypted
        /// receiver value, a verification URL when a phone decrypt reports error 54001 with
        /// risk_info, or null for anything else, including a non-OK status, a parse error, an
        /// unknown key or a value that is still encrypted. Callers must tell a URL result apart
        /// from a decrypted phone.
        /// </summary>
        internal static string DecryptTradeByOPLB(string order_sn, string key, string request_id, int decrypt_report_type, string authToken)
        {
            string encryptVal = null;
            
            MyWebClient request = new MyWebClient();
            request.Encoding = Encoding.UTF8;
            request.Timeout = 3000;
            request.Gzip = false;
            // The verify token header is sent only when a token is passed, as on a retry after the
            // verification page.
            if (!string.IsNullOrEmpty(authToken))
            {
                request.RequestHeaders["X-PDD-VerifyAuthToken"] = authToken;
            }
            Fingerprint(request, null); 
            JsonObject rdPost = new JsonObject();
            rdPost.Put("order_sn", order_sn);
            rdPost.Put("decrypt_report_type", decrypt_report_type);
            if (request_id != null)
            {
                rdPost.Put("request_id", request_id);
            }

            ResponseResult result = new ResponseResult();
            // The key is appended to the end of the endpoint path. When ApiUrl points at the
            // development page, the key becomes the value of the type query parameter of that
            // page's decrypt page instead.
            string uri = ApiUrl.Replace("//pdd.proxy-host.example/ApiProxy.aspx", "//pdd.proxy-host.example/pdd/control/decrypt/v1/") + key;
            if (uri.Contains("quateria.aspx")) //开发站
            {
                uri = ApiUrl.Replace("quateria.aspx", "decrypt.aspx?type=") + key;
            }
            byte[] postData = Encoding.UTF8.GetBytes(rdPost.ToString());
            result.Text = request.Post(uri, postData, "application/json");
            result.Status = request.StatusCode;

            request = null;
            // With any non-OK status the method skips parsing and returns null.
            if (result.Status.Equals(HttpStatusCode.OK))
            {
                if (!string.IsNullOrEmpty(result.Text))
                {
                    // The body may be Base64-encoded JSON. Text that is not valid Base64 throws
                    // here and is kept unchanged, so plain JSON replies still parse below.
                    try
                    {
                        byte[] data = Convert.FromBase64String(result.Text);
                        result.Text = Encoding.UTF8.GetString(data);
                    }
                    catch (Exception)
                    {
                    }
                }

                JsonObject rdResult = new JsonObject();
                try
                {
                    // Any parse or lookup failure below is logged and the method returns null.
                    rdResult.Import(new JsonTextReader(new StringReader(result.Text)));
                    if (rdResult.Contains("error_msg") && !string.IsNullOrEmpty((string)rdResult["error_msg"]))
                    {
                        // A non-empty error_msg is logged. Unless the verification case below
                        // applies, the method falls through and returns null.
                        Utility.WriteLine((string)rdResult["error_msg"]);

                        //触发校验跳转
                        if ("receiverPhone".Equals(key) && rdResult.Contains("error_code") && "54001".Equals(rdResult["error_code"].ToString())
                            && rdResult.Contains("risk_info"))
                        {
                            string mall_id = rdResult["mall_id"].ToString();
                            string redirectUrl = REDIRECT_URL;;
                            // A slash is inserted only when the base ends with neither ".aspx" nor
                            // "/". A base ending in "/app" becomes "/app/?mall_id=7", and one
                            // ending in "page.aspx" becomes "page.aspx?mall_id=7".
                            if (!REDIRECT_URL.EndsWith(".aspx") && !REDIRECT_URL.EndsWith("/"))
                            {
                                redirectUrl += "/";
                            }
                            redirectUrl += "?mall_id=" + mall_id;
                            JsonObject rdRiskInfo = rdResult["risk_info"] as JsonObject;
                            string verifyAuthToken = rdRiskInfo["verify_auth_token"].ToString();
                            // Only the redirect URL is URL-encoded here. The mall id, client id
                            // and verify token are inserted as they are.
                            string url = string.Format("https://fuwu.pinduoduo.com/service-market/are-you-robot?mall_id={0}&client_id={1}" +
                                "&verifyAuthToken={2}&redirect_url={3}", mall_id, CLIENT_ID, verifyAuthToken, HttpUtility.UrlEncode(redirectUrl));
                            return url;
                        }

                    }
                    else if (rdResult.Contains("order_info"))
                    {
                        JsonObject result_order_info = rdResult["order_info"] as JsonObject;
                        string name = null;
                        // Only the three receiver keys map to a reply field. Any other key leaves
                        // name null, so the method returns null.
                        switch (key)
                        {
                            case "receiverPhone":
                                name = "receiver_phone";
                                break;
                            case "receiverName":
                                name = "receiver_name";
                                break;
                            case "receiverAddress":
                                name = "receiver_address";
                                break;
                        }
                        if (name != null && result_order_info.Contains(name))
                        {
                            encryptVal = result_order_info[name].ToString();
                            // An empty value, or one IsEncryptData still reports as encrypted,
                            // counts as not decrypted and yields null.
                            if (string.IsNullOrEmpty(encryptVal) || IsEncryptData(encryptVal))
                            {
                                encryptVal = null;
                            }
                            // For phones, a non-empty virtual_identify_number is appended after
                            // "#". A value V with extension 1234 becomes "V#1234", the same shape
                            // IsVirtualNumber produces.
                            if ("receiver_phone".Equals(name) && encryptVal != null)
                            {
                                if (result_order_info.Contains("virtual_identify_number"))
                                {
                                    string ext = (string)result_order_info["virtual_identify_number"];
                                    if (!string.IsNullOrEmpty(ext))
                                    {
                                        encryptVal = encryptVal + "#" + ext;
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
            return encryptVal;
        }

        /// <summary>
        /// Tries four patterns in order and, on the first match, rewrites mobile to "number#ext"
        /// and returns true. If none match, mobile is left unchanged and the method returns false.
        /// mobile must not be null, since Regex.Match rejects null input. The patterns are
        /// unanchored, so a match anywhere counts and any text around it is dropped.
        /// </summary>
        public static bool IsVirtualNumber(ref string mobile)
        {
            // Dollar-wrapped form of an 11-digit number starting with 1 and a 4-digit extension.
            // "$10000000000$#1234#" becomes "10000000000#1234".
            Regex r = new Regex(@"\$(1[0-9]{10})\$#([0-9]{4})#");
            Match m = r.Match(mobile);
            if (m.Success)
            {
                mobile = m.Groups[1] + "#" + m.Groups[2];
                return true;
            }
            // Plain form of the same number and extension. This pattern is tried after the wrapped
            // one, which already matched the wrapped text.
            r = new Regex(@"(1[0-9]{10})#([0-9]{4})");
            m = r.Match(mobile);
            if (m.Success)
            {
                mobile = m.Groups[1] + "#" + m.Groups[2];
                return true;
            }

            // Dollar-wrapped form of a 7-digit number with an 8-digit extension, rewritten to
            // "1234567#12345678".
            r = new Regex(@"\$([0-9]{7})\$#([0-9]{8})#");
            m = r.Match(mobile);
            if (m.Success)
            {
                mobile = m.Groups[1] + "#" + m.Groups[2];
                return true;
            }
            // Plain 7#8 form. It also matches inside longer digit runs because it is unanchored.
            r = new Regex(@"([0-9]{7})#([0-9]{8})");
            m = r.Match(mobile);
            if (m.Success)
            {
                mobile = m.Groups[1] + "#" + m.Groups[2];
                return true;
            }


            return false;
        }

        /// <summary>
        /// Strips a trailing 4-digit extension in square brackets from a name or address and
        /// returns true when one was removed. Null or empty input returns false and is left
        /// unchanged.
        /// </summary>
        public static bool ClearVirtualExtNumber(ref string addressOrName)
        {
            if (!string.IsNullOrEmpty(addressOrName))
            {
                // The leading group is optional. "Room 5[1234]" becomes "Room 5", and "[1234]"
                // alone becomes an empty string.
                Regex r = new Regex(@"(.+)?\[([0-9]{4})\]$");
                Match m = r.Match(addressOrName);
                if (m.Success)
                {
                    addressOrName = m.Groups[1].Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the text contains, anywhere, 6 digits, a hyphen and 15 digits. Null or any
        /// other text gives false.
        /// </summary>
        public static bool IsPddOrderSn(string orderSn)
        {
            if (orderSn != null)
            {
                Regex r = new Regex(@"([0-9]{6})-([0-9]{15})");
                Match m = r.Match(orderSn);
                if (m.Success)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries each platform-8 account whose session key is longer than 10 characters and whose
        /// R2Expires is later than AppCache.SystemTime. It stops at the first account that yields
        /// either search index or an error. Returns [name index, mobile index], and both stay null
        /// if no account qualifies.
        /// </summary>
        internal static string[] RequestSearchIndex(string name, string mobile, out string errMsg)
        {
            string[] result = new string[2];
            errMsg = null;
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                if (status.Platform == 8 && status.SessionKey.Length > 10)
                {
                    if (status.R2Expires.CompareTo(AppCache.SystemTime) > 0)
                    {
                        result = RequestSearchIndex(status.SessionKey, name, mobile, out errMsg);
                        // An error also stops the loop, so later accounts are not tried after the
                        // first failure.
                        if (result[0] != null || result[1] != null || errMsg != null)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the search batch API for search indexes of a name and a phone with one token.
        /// Returns [name index, mobile index], with null for any input that is empty, not found or
        /// not successful. errorMsg carries an authorization-expired message, the API error, or a
        /// transport or parse failure.
        /// </summary>
        [Obsolete]
        internal static string[] RequestSearchIndex(string accessToken, string name, string mobile, out string errorMsg)
        {
            errorMsg = null;
            string[] result = new string[2];

            // Tokens already marked expired fail at once without a request.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return result;
            }

            JsonArray logistics_list = new JsonArray();
            
            // Only non-empty inputs are sent. The name is sent with type "simple" and the phone
            // with type "phone".
            if (!string.IsNullOrEmpty(name))
            {
                JsonObject logisticsNamePost = new JsonObject();
                logisticsNamePost.Put("input", name);
                logisticsNamePost.Put("type", "simple");
                logistics_list.Add(logisticsNamePost);
            }
            if (!string.IsNullOrEmpty(mobile))
            {
                JsonObject logisticsPhonePost = new JsonObject();
                logisticsPhonePost.Put("input", mobile);
                logisticsPhonePost.Put("type", "phone");
                logistics_list.Add(logisticsPhonePost);
            }
            

            MyWebClient request = new MyWebClient();
            request.Encoding = Encoding.UTF8;


            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("type", "pdd.open.kms.search.batch.v2");
            postParam.Add("data_type", "JSON");
            postParam.Add("access_token", accessToken);
            postParam.Add("client_id", CLIENT_ID);
            postParam.Add("timestamp", Evmenia.DranoNo.Windows.Dbase.SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            postParam.Add("input_list", logistics_list.ToString());

            // The signature is added after every other parameter, so anything added afterwards
            // would not be covered by what SignRequest saw.
            postParam.Add("sign", SignRequest(postParam));

            ResponseResult result1 = new ResponseResult();
            result1.Text = RequestApi(request, postParam);
            result1.Status = request.StatusCode;

            request = null;

            if (result1.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject rdResult = new JsonObject();
                try
                {
                    rdResult.Import(new JsonTextReader(new StringReader(result1.Text)));
                    ResponseError error = ParseError(rdResult);
                    if (error == null)
                    {
                        if (rdResult.Contains("open_kms_search_batch_response"))
                        {
                            JsonObject open_kms_search_batch_response = rdResult["open_kms_search_batch_response"] as JsonObject;
                            if (open_kms_search_batch_response.Contains("search_text_list"))
                            {
                                JsonArray search_text_list = open_kms_search_batch_response["search_text_list"] as JsonArray;
                                for (int i = 0; i < search_text_list.Count; i++)
                                {
                                    JsonObject _result = search_text_list.GetObject(i);
                                    if (_result.Contains("search_text"))
                                    {
                                        // Entries without search_text or with success false are
                                        // skipped and leave their slot null.
                                        bool success = GetBooleanValue(_result["success"]);
                                        if (success)
                                        {
                                            string input = GetStringValue(_result["input"]);
                                            string search_text = GetStringValue(_result["search_text"]);
                                            // Results are matched back by the echoed input. If
                                            // name and mobile are equal, the index lands in the
                                            // name slot only.
                                            if (input.Equals(name))
                                            {
                                                result[0] = search_text;
                                            }
                                            else if (input.Equals(mobile))
                                            {
                                                result[1] = search_text;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // On 10019 the token is marked expired first, so later calls with it fail
                        // fast even if the refresh below does not happen.
                        if ("10019".Equals(error.Error))
                        {
                            //Session已失效，进行刷新
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus status = AppCache.FindTaobaoStatus(8, accessToken);
                            // A refresh is tried only when the account has a refresh token,
                            // RefreshExpires is still ahead and ValidRefreshToken allows the nick.
                            if (status != null && !string.IsNullOrEmpty(status.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
                                {
                                    if (ValidRefreshToken(status.Nick))
                                    {
                                        PddToken token = RefreshToken(status.Nick, status.RefreshToken, out errorMsg);
                                        if (token != null)
                                        {
                                            status.SessionKey = token.access_token;
                                            status.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                            status.RefreshToken = token.refresh_token;
                                            // The refreshed token, expiry and refresh token are
                                            // written to the in-memory status and persisted.
                                            // RefreshExpires is saved unchanged.
                                            UpdatePDSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                            accessToken = token.access_token;
                                            // The retry uses the new token. A retry that fails
                                            // with 10019 again goes through this refresh path once
                                            // more.
                                            return RequestSearchIndex(accessToken, name, mobile, out errorMsg);
                                        }
                                    }
                                }
                            }
                        }

                        // When the refresh is skipped or returns null, the API message overwrites
                        // any message RefreshToken set.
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
                // A non-OK HTTP status is turned into a readable message by Utility.ParseError.
                errorMsg = "无法访问拼多多服务：" + Utility.ParseError(result1.Status).Message;
            }
            return result;
        }

        /// <summary>
        /// Collects order ids matching a receiver from every platform-8 account whose refresh token
        /// is present and not past RefreshExpires, and whose session key is not marked expired. Ids
        /// from all accounts are concatenated, so duplicates are possible. Per-account errors are
        /// discarded. A null account list gives an empty list.
        /// </summary>
        internal static List<long> QueryTradeIdWithReceiver(string receiver_name, string receiver_phone)
        {
            List<long> result = new List<long>();
            if (AppCache.TaobaoStatusList == null)
            {
                return result;
            }
            foreach (TaobaoStatus status in AppCache.TaobaoStatusList)
            {
                if (status.Platform == 8 && !string.IsNullOrEmpty(status.RefreshToken))
                {
                    if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
                    {
                        string errorMsg = null;
                        if (!AppCache.IsExpiredSessionKey(status.SessionKey))
                        {
                            int post_type = 0;
                            string post_receiver = receiver_phone;
                            if (!string.IsNullOrEmpty(receiver_phone))
                            {
                                post_type = 0;
                                post_receiver = receiver_phone;
                            }
                            // When both name and phone are given, the name wins and the phone is
                            // not searched.
                            if (!string.IsNullOrEmpty(receiver_name))
                            {
                                post_type = 1;
                                post_receiver = receiver_name;
                            }
                            List<long> tradeIdList = RequestTidsByReceivers(status.SessionKey, post_type, post_receiver, out errorMsg);
                            result.AddRange(tradeIdList);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same receiver search for a single seller, whose token comes from Utility.GetSessionKey.
        /// The name takes precedence over the phone here as well.
        /// </summary>
        internal static List<long> QueryTradeIdWithReceiver(string sellerNick, string receiver_name, string receiver_phone, out string errorMsg)
        {
            string accessToken = Utility.GetSessionKey(sellerNick);
            int post_type = 0;
            string post_receiver = receiver_phone;
            if (!string.IsNullOrEmpty(receiver_phone))
            {
                post_type = 0;
                post_receiver = receiver_phone;
            }
            if (!string.IsNullOrEmpty(receiver_name))
            {
                post_type = 1;
                post_receiver = receiver_name;
            }
            List<long> tradeIdList = RequestTidsByReceivers(accessToken, post_type, post_receiver, out errorMsg);
            // A search that ends without error and finds nothing returns a list holding only -1.
            // On an error the list is returned as the API calls left it.
            if (errorMsg == null && tradeIdList.Count <= 0)
            {
                tradeIdList.Add(-1);
            }
            return tradeIdList;
        }

        /// <summary>
        /// Splits the receiver text on commas and searches each piece in turn, concatenating the
        /// ids. errMsg is overwritten by each piece, so only the last piece's error remains.
        /// </summary>
        internal static List<long> RequestTidsByReceivers(string accessToken, int post_type, string post_receiver, out string errMsg)
        {
            List<long> result = new List<long>();
            errMsg = null;
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = "授权已过期，请重新授权";
                return result;
            }
            // Empty or blank-only input gives no pieces, so no request is sent and the result is
            // empty.
            List<string> receiverList = SplitString(post_receiver);
            foreach(string receiver in receiverList)
            {
                // accessToken is passed by ref so a token refreshed for one piece is reused for
                // the following pieces.
                result.AddRange(RequestTidsByReceiver(ref accessToken, post_type, receiver, out errMsg));
            }
            return result;
        }

        /// <summary>
        /// Searches orders created in the last 90 days before AppCache.SystemTime for one receiver.
        /// It returns their ids parsed by ParseShortTid, and refreshes an expired token and retries
        /// the same way the search index call does.
        /// </summary>
        internal static List<long> RequestTidsByReceiver(ref string accessToken, int post_type, string post_receiver, out string errorMsg)
        {
            errorMsg = null;
            List<long> result = new List<long>();
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;

            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("type", "pdd.order.search.order");
            postParam.Add("data_type", "JSON");
            postParam.Add("access_token", accessToken);
            postParam.Add("client_id", CLIENT_ID);
            postParam.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            DateTime now = AppCache.SystemTime;
            postParam.Add("start_created_at", SqliteHelper.ParseTimeStamp(now.AddDays(-90)).ToString());
            postParam.Add("end_created_at", SqliteHelper.ParseTimeStamp(now).ToString());
            // post_type 0 filters by phone and 1 by name. Any other value sends no receiver
            // filter.
            if (post_type == 0)
            {
                postParam.Add("receiver_phone", post_receiver);
            }
            else if (post_type == 1)
            {
                postParam.Add("receiver_name", post_receiver);
            }

            postParam.Add("sign", SignRequest(postParam));

            ResponseResult resuslt = new ResponseResult();
            resuslt.Text = RequestApi(webClient, postParam);
            resuslt.Status = webClient.StatusCode;

            webClient = null;

            //解析返回结果
            if (resuslt.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject rdResult = new JsonObject();
                try
                {
                    rdResult.Import(new JsonTextReader(new StringReader(resuslt.Text)));
                    ResponseError error = ParseError(rdResult);
                    if (error == null)
                    {
                        if (rdResult.Contains("search_order_response"))
                        {
                            JsonObject search_order_response = rdResult["search_order_response"] as JsonObject;
                            if (search_order_response.Contains("order_sn_list"))
                            {
                                JsonArray order_list = search_order_response["order_sn_list"] as JsonArray;
                                for (int i = 0; i < order_list.Count; i++)
                                {
                                    // Each order number in the reply is turned into the long id
                                    // used locally.
                                    string tradeSn = order_list.GetString(i);
                                    result.Add(ParseShortTid(tradeSn));
                                }
                            }

                        }
                    }
                    else
                    {
                        // The refreshed token is written back through the ref parameter, so
                        // callers see it after the retry.
                        if ("10019".Equals(error.Error))
                        {
                            //Session已失效，进行刷新
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus status = AppCache.FindTaobaoStatus(8, accessToken);
                            if (status != null && !string.IsNullOrEmpty(status.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
                                {
                                    if (ValidRefreshToken(status.Nick))
                                    {
                                        PddToken token = RefreshToken(status.Nick, status.RefreshToken, out errorMsg);
                                        if (token != null)
                                        {
                                            status.SessionKey = token.access_token;
                                            status.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                            status.RefreshToken = token.refresh_token;
                                            UpdatePDSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                            accessToken = token.access_token;
                                            return RequestTidsByReceiver(ref accessToken, post_type, post_receiver, out errorMsg);
                                        }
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
                errorMsg = "无法访问拼多多服务：" + Utility.ParseError(resuslt.Status).Message;
            }
            return result;
        }

        /// <summary>
        /// Turns full-width commas into ASCII commas, splits on them and keeps pieces that are not
        /// blank. Kept pieces are not trimmed: "a， b,,  " gives "a" and " b".
        /// </summary>
        private static List<string> SplitString(string keys)
        {
            List<string> keyList = new List<string>();
            if (!string.IsNullOrEmpty(keys))
            {
                //全角逗号转参数逗号
                keys = keys.Replace("，", ",");
                string[] splitKeys = keys.Split(',');
                foreach (string key in splitKeys)
                {
                    if (key.Trim().Length > 0)
                    {
                        keyList.Add(key);
                    }
                }
            }
            return keyList;
        }

        /// <summary>
        /// Returns, as comma-joined id strings, groups of orders the platform would ship together.
        /// It first keeps "PD:" orders that are waiting to ship and have an address, and buckets
        /// them by seller. Inside a seller, orders are grouped by buyer. Only groups of two or more
        /// whose Oaid values are not all equal are sent to the merge check.
        /// </summary>
        public static List<string> CheckTradeMerge(List<Trade> trades)
        {
            List<string> result = new List<string>();

            Dictionary<string, List<Trade>> keyMap = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                string sellerNick = trade.SellerNick;
                // A null SellerNick or Status would throw here, so every order must have both set.
                if (sellerNick.StartsWith("PD:") && !string.IsNullOrEmpty(trade.ReceiverAddress) && trade.Status.Equals("WAIT_SELLER_SEND_GOODS"))
                {
                    if (!keyMap.ContainsKey(sellerNick))
                    {
                        keyMap[sellerNick] = new List<Trade>();
                    }
                    keyMap[sellerNick].Add(trade);
                }
            }

            foreach (string sellerNick in keyMap.Keys)
            {
                List<Trade> transTrades = new List<Trade>();
                List<Trade> rdTrades = keyMap[sellerNick];

                Dictionary<string, List<Trade>> mergeMap = new Dictionary<string, List<Trade>>();
                foreach (Trade trade in rdTrades)
                {
                    // BuyerOpenUid is the buyer key when present. Otherwise nick, mobile and city
                    // are concatenated, so two orders group together only if all three match.
                    string key = string.IsNullOrEmpty(trade.BuyerOpenUid) ? (trade.BuyerNick + trade.ReceiverMobile + trade.ReceiverCity) : trade.BuyerOpenUid;
                    if (!mergeMap.ContainsKey(key))
                    {
                        mergeMap[key] = new List<Trade>();
                    }
                    mergeMap[key].Add(trade);
                }

                foreach (string key in mergeMap.Keys)
                {
                    List<Trade> mergeTrades = mergeMap[key];
                    if (mergeTrades.Count > 1)
                    {
                        bool isNoMerge = true;
                        for (int i = 1; i < mergeTrades.Count; i++)
                        {
                            if (isNoMerge)
                            {
                                // Appending string.Empty turns a null Oaid into "", so null Oaids
                                // compare equal to each other and to empty ones.
                                string firstReceiverAddress = mergeTrades[i].Oaid + string.Empty;
                                string secondReceiverAddress = mergeTrades[0].Oaid + string.Empty;
                                if (!firstReceiverAddress.Equals(secondReceiverAddress))
                                {
                                    isNoMerge = false;
                                    break;
                                }
                            }
                        }
                        // isNoMerge turns false as soon as any order's Oaid differs from the first
                        // one's. Oaids A, A, B send all three orders; A, A sends none.
                        if (!isNoMerge)
                        {
                            transTrades.AddRange(mergeTrades);
                        }
                    }
                }

                if (transTrades.Count > 0)
                {
                    result.AddRange(CheckTradeMergeDo(transTrades));
                }
            }

            return result;
        }

        /// <summary>
        /// Splits the candidate orders into batches of at most 100, asks the merge API for each
        /// batch and concatenates the group strings. 250 orders give batches of 100, 100 and 50,
        /// and exactly 100 gives one batch. Errors from a batch are dropped, so a failing batch
        /// simply adds nothing.
        /// </summary>
        internal static List<string> CheckTradeMergeDo(List<Trade> canMergeTradeIdMap)
        {
            List<string> result = new List<string>();
            List<List<Trade>> transList = new List<List<Trade>>();
            if (canMergeTradeIdMap.Count < 100)
            {
                transList.Add(canMergeTradeIdMap);
            }
            else
            {
                List<Trade> transtrades = new List<Trade>();
                foreach (Trade trade in canMergeTradeIdMap)
                {
                    transtrades.Add(trade);
                    if (transtrades.Count >= 100)
                    {
                        transList.Add(transtrades);
                        transtrades = new List<Trade>();
                    }
                }
                if (transtrades.Count > 0)
                {
                    transList.Add(transtrades);
                }
            }
            foreach (List<Trade> trades in transList)
            {
                // The first order's seller picks the token for the whole batch. CheckTradeMerge
                // passes one seller's orders at a time, so all orders in a batch share it.
                string sellerNick = trades[0].SellerNick;
                string accessToken = Utility.GetSessionKey(sellerNick);
                string errorMsg;
                List<string> tempResult = RequestTradeMerge(ref accessToken, trades, out errorMsg);
                if (tempResult != null && tempResult.Count > 0)
                {
                    result.AddRange(tempResult);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the orders' numbers to the merge group API and returns one comma-joined string of
        /// short ids for each returned group with two or more orders. Single-order groups are left
        /// out.
        /// </summary>
        private static List<string> RequestTradeMerge(ref string accessToken, List<Trade> list, out string errMsg)
        {
            errMsg = null;
            List<string> result = new List<string>();

            JsonArray order_list = new JsonArray();
            foreach (Trade trade in list)
            {
                JsonObject orderPost = new JsonObject();
                // TradeMemo is what is sent as order_sn.
                orderPost.Put("order_sn", trade.TradeMemo);
                order_list.Add(orderPost);
            }

            MyWebClient request = new MyWebClient();
            request.Encoding = Encoding.UTF8;

            NameValueCollection postParam = new NameValueCollection();
            postParam.Add("type", "pdd.order.merge.ship.order.group");
            postParam.Add("data_type", "JSON");
            postParam.Add("access_token", accessToken);
            postParam.Add("client_id", CLIENT_ID);
            postParam.Add("timestamp", Evmenia.DranoNo.Windows.Dbase.SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            postParam.Add("order_list", order_list.ToString());

            postParam.Add("sign", SignRequest(postParam));

            ResponseResult resuslt = new ResponseResult();
            resuslt.Text = RequestApi(request, postParam);
            resuslt.Status = request.StatusCode;

            request = null;

            //解析返回结果
            if (resuslt.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject rdResult = new JsonObject();
                try
                {
                    rdResult.Import(new JsonTextReader(new StringReader(resuslt.Text)));
                    ResponseError error = ParseError(rdResult);
                    if (error == null)
                    {
                        JsonObject merge_ship_order_response = null;
                        if (rdResult.Contains("merge_ship_order_group_response"))
                        {
                            merge_ship_order_response = rdResult["merge_ship_order_group_response"] as JsonObject;
                        }

                        if (merge_ship_order_response != null && merge_ship_order_response.Contains("order_group_list"))
                        {
                            JsonArray order_list_array = merge_ship_order_response["order_group_list"] as JsonArray;
                            for (int i = 0; i < order_list_array.Count; i++)
                            {
                                JsonObject _result = order_list_array.GetObject(i);
                                JsonArray tradeArray = _result["order_sn_list"] as JsonArray;
                                // A group with one order number needs no merging and is skipped.
                                if (tradeArray.Count > 1)
                                {
                                    StringBuilder sb = new StringBuilder();
                                    foreach (string tid in tradeArray)
                                    {
                                        if (sb.Length > 0)
                                        {
                                            sb.Append(",");
                                        }
                                        // Order numbers ["a","b"] become
                                        // "ParseShortTid(a),ParseShortTid(b)".
                                        sb.Append(ParseShortTid(tid));
                                    }
                                    result.Add(sb.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        // On 10019 the token is refreshed, saved and the same order list retried
                        // through the ref token, as in the other calls.
                        if ("10019".Equals(error.Error))
                        {
                            //Session已失效，进行刷新
                            AppCache.AddExpiredSessionKey(accessToken);
                            TaobaoStatus status = AppCache.FindTaobaoStatus(8, accessToken);
                            if (status != null && !string.IsNullOrEmpty(status.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(status.RefreshExpires) < 0)
                                {
                                    if (ValidRefreshToken(status.Nick))
                                    {
                                        PddToken token = RefreshToken(status.Nick, status.RefreshToken, out errMsg);
                                        if (token != null)
                                        {
                                            status.SessionKey = token.access_token;
                                            status.R2Expires = AppCache.SystemTime.AddSeconds(token.expires_in);
                                            status.RefreshToken = token.refresh_token;
                                            UpdatePDSessionKey(status.UserId, status.SessionKey, status.RefreshToken, status.R2Expires, status.RefreshExpires);
                                            accessToken = token.access_token;
                                            return RequestTradeMerge(ref accessToken, list, out errMsg);
                                        }
                                    }
                                }
                            }
                        }

                        errMsg = error.Message;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errMsg = ex.Message;
                }
            }
            else
            {
                errMsg = "无法访问拼多多服务：" + Utility.ParseError(resuslt.Status).Message;
            }
            return result;
        }

        /// <summary>
        /// Groups "PD:" orders that have a TradeMemo by seller and reports each seller's order
        /// numbers through the token-based WaybillTypeReport overload, passing type through.
        /// </summary>
        public static void WaybillTypeReport(List<Trade> trades, int type)
        {
            Dictionary<string, List<Trade>> sellerNicks = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("PD:") && !string.IsNullOrEmpty(trade.TradeMemo))
                {
                    if (!sellerNicks.ContainsKey(trade.SellerNick))
                    {
                        sellerNicks[trade.SellerNick] = new List<Trade>();
                    }
                    sellerNicks[trade.SellerNick].Add(trade);
                }
            }

            foreach (string sellerNick in sellerNicks.Keys)
            {
                // Sellers with no matching account status are skipped without reporting.
                TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
                if (status != null)
                {
                    List<string> trade_no_list = new List<string>();
                    foreach (Trade trade in sellerNicks[sellerNick])
                    {
                        trade_no_list.Add(trade.TradeMemo);
                    }
                    if (trade_no_list.Count > 0)
                    {
                        string accessToken = status.SessionKey;
                        // The token is held in a local passed by ref, so a token the overload
                        // replaces does not change status.SessionKey here.
                        WaybillTypeReport(ref accessToken, trade_no_list, type);
                    }
                }
            }


        }
    }
}
