/*
 * Wraps several Pinduoduo open API calls: waybill-type reporting, value-added-service order sync
 * and search, incremental and single refund lookups, and refund agreement. Each call builds a
 * NameValueCollection, signs it with SignRequest, sends it through RequestApi on a MyWebClient,
 * and reads the HTTP status back from the client. JSON replies are parsed with Jayrock and checked
 * with ParseError. On error code "10019" several methods mark the token expired in AppCache,
 * refresh it, persist it with UpdatePDSessionKey and call themselves again with the new token.
 * Refund records are mapped into Refund entities with Taobao-style status strings, using null- and
 * zero-tolerant value converters.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Collections.Specialized;
using System.IO;
using Evmenia.DranoNo.Windows.Entities;
using Jayrock.Json;
using System.Collections.Generic;
using Top.Api.Domain;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.DataProviders.Entities;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 拼多多工具.
    /// </summary>
    partial class PinDuoDuoUtil
    {
        #region 拼多多 Api
        /// <summary>
        /// 物流信息类型上报接口
        /// 仅对开启隐私会面模式的交易单进行上报；非隐私面单交易单对接物流服务商，禁止上报物流信息
        /// </summary>
        /// <param name="accessToken">授权令牌</param>
        ///  <param name="tids">订单编号列表</param>
        ///   <param name="type">面单类型</param>
        /// <returns>错误信息</returns>
        public static string WaybillTypeReport(ref string accessToken, List<string> tids, int type)
        {
            // Splits the order numbers into batches of at most 100 per request; for example, 250
            // numbers become batches of 100, 100 and 50.
            List<List<string>> tidList = new List<List<string>>();
            // A list of 100 or fewer is used as is, with no copy, and an empty list still produces
            // one request with an empty order_sn_list.
            if (tids.Count <= 100)
            {
                tidList.Add(tids);
            }
            else
            {
                // The step of 100 makes i the start index of each batch: 0, 100, 200 and so on.
                for (int i = 0; i < tids.Count; i += 100)
                {
                    int batchSize = 100;
                    // Only the last batch can be shorter; with 250 numbers, at i = 200 the
                    // remaining count of 50 becomes the batch size.
                    if (tids.Count - i < 100)
                    {
                        batchSize = tids.Count - i;
                    }
                    List<string> batch = new List<string>();
                    // GetRange plus AddRange gives each batch its own list, separate from the
                    // caller's tids.
                    batch.AddRange(tids.GetRange(i, batchSize));
                    tidList.Add(batch);
                }
            }
            // Holds the last error seen across all batches; a later successful batch does not
            // clear it, so a non-null result means at least one batch failed.
            string errorMsg = null;
            // Set once a token refresh has been tried in this call, so later batches that hit the
            // same expired-token error only record the message.
            bool refreshed = false;
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            foreach (var list in tidList)
            {
                // The batch is sent as a JSON array string in the order_sn_list parameter.
                JsonArray orderSnArray = new JsonArray();
                foreach (var item in list)
                {
                    orderSnArray.Add(item);
                }
                NameValueCollection parameters = new NameValueCollection()
                {
                    { "type", "pdd.open.waybill.type.report" },
                    { "data_type", "JSON" },
                    { "access_token", accessToken },
                    { "client_id", CLIENT_ID },
                    { "timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString() },
                    { "order_sn_list", orderSnArray.ToString() },
                    { "waybill_type", type.ToString() },
                };
                // The signature is added last, after all other parameters.
                parameters.Add("sign", SignRequest(parameters));
                ResponseResult response = new ResponseResult();
                response.Text = RequestApi(wc, parameters);
                // The HTTP status is taken from the client after RequestApi returns, so it
                // reflects this request.
                response.Status = wc.StatusCode;
                if (response.Status.Equals(HttpStatusCode.OK))
                {
                    var json = new JsonObject();
                    try
                    {
                        // A malformed body throws here and is handled by the catch below as a
                        // server response error.
                        json.Import(new JsonTextReader(new StringReader(response.Text)));
                        // A null result means the reply carried no error object and the batch
                        // counts as reported.
                        var errorResponse = ParseError(json);
                        if (errorResponse != null)
                        {
                            if (!refreshed)
                            {
                                // Error code 10019 is the one treated as an expired access token
                                // and the only one that triggers a refresh.
                                if ("10019".Equals(errorResponse.Error))
                                {
                                    // The old token is recorded as expired in AppCache before any
                                    // refresh, so other callers that check IsExpiredSessionKey
                                    // reject it even if the refresh fails.
                                    AppCache.AddExpiredSessionKey(accessToken);
                                    // The shop status is looked up by platform constant and the
                                    // current token, because this method has no shop nick.
                                    TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(Constants.JXC_PLAT_8, accessToken);
                                    if (tbStatus != null && !string.IsNullOrEmpty(tbStatus.RefreshToken))
                                    {
                                        // A refresh is attempted only while the stored refresh
                                        // token is still before its RefreshExpires time.
                                        if (AppCache.SystemTime.CompareTo(tbStatus.RefreshExpires) < 0)
                                        {

                                            if (ValidRefreshToken(tbStatus.Nick))
                                            {
                                                string oldAccessToken = null;
                                                var tokenResult = RefreshToken(tbStatus.Nick, tbStatus.RefreshToken, out oldAccessToken);
                                                // The flag is set before the result is checked, so a
                                                // refresh that returns null is not attempted again
                                                // for the remaining batches.
                                                refreshed = true;
                                                if (tokenResult != null)
                                                {
                                                    tbStatus.SessionKey = tokenResult.access_token;
                                                    // The new expiry is the current system time plus
                                                    // expires_in seconds; for example, expires_in 86400
                                                    // gives a time one day ahead.
                                                    tbStatus.R2Expires = AppCache.SystemTime.AddSeconds(tokenResult.expires_in);
                                                    tbStatus.RefreshToken = tokenResult.refresh_token;
                                                    // Persists the new session key, refresh token and
                                                    // expiry times so the refreshed token survives
                                                    // beyond this call.
                                                    UpdatePDSessionKey(tbStatus.UserId, tbStatus.SessionKey, tbStatus.RefreshToken, tbStatus.R2Expires, tbStatus.RefreshExpires);
                                                    // Because accessToken is passed by ref, the caller
                                                    // also receives the new token.
                                                    accessToken = tokenResult.access_token;
                                                    // The recursive call starts over with the full tids
                                                    // list, so batches already sent before the failure
                                                    // are reported again, and its result replaces this
                                                    // call's.
                                                    return WaybillTypeReport(ref accessToken, tids, type);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Any other error, or a refresh that was skipped or failed, only
                            // records the message and moves on to the next batch.
                            errorMsg = errorResponse.Message;
                        }
                        continue;
                    }
                    catch (Exception e0)
                    {
                        Utility.WriteLine(e0.ToString());
                        // Parse or processing failures are turned into a message with a fixed
                        // prefix, and the loop continues with the next batch.
                        errorMsg = "服务器响应异常：" + e0.Message;
                        continue;
                    }
                }
                else
                {
                    // A non-200 status is converted into a message through Utility.ParseError, and
                    // the remaining batches are still sent.
                    errorMsg = "无法访问拼多多服务：" + Utility.ParseError(response.Status).Message;
                    continue;
                }
            }
            wc = null;
            return errorMsg;
        }

        /// <summary>
        /// 同步线下订单接口(无需授权CLIENT)
        /// </summary>
        /// <param name="mall_id">商家id</param>
        /// <param name="dtCreateTime">创建时间</param>
        /// <returns>错误信息</returns>
        public static string RequestVasOrderSync(long mall_id,DateTime dtCreateTime)
        {
            // Stays null when the sync succeeds or when the reply lacks vas_order_sync_response.
            string errorMsg = null;
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            // A short timeout is set on this call, unlike the other API calls here.
            wc.Timeout = 3000;

            // No access_token is sent for this call. In out_id the int literal is joined to a
            // string, so the digits are concatenated; mall_id 123 gives "20190925123".
            NameValueCollection parameters = new NameValueCollection()
                {
                    { "type", "pdd.vas.order.sync.noauth" },
                    { "data_type", "JSON" },
                    { "timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString() },
                    { "out_id",20190925+mall_id.ToString()},
                    { "sku_id","2360" },
                    { "mall_id",mall_id.ToString() }
                };

            // create_time is sent as ParseTimeStamp's value multiplied by 1000.
            long createTimeStamp = SqliteHelper.ParseTimeStamp(dtCreateTime) *1000;
            parameters.Add("create_time", createTimeStamp.ToString());
            // Dividing by 1000 undoes the scaling above, so time_length is the gap, in
            // ParseTimeStamp's units, between the creation time and the same time three calendar
            // months later; the length therefore varies with the months covered.
            long lengthTimeStamp = SqliteHelper.ParseTimeStamp(dtCreateTime.AddMonths(3)) - (createTimeStamp / 1000);
            parameters.Add("time_length", lengthTimeStamp.ToString());
            // client_id and then sign are appended last, so the signature covers every parameter
            // before it.
            parameters.Add("client_id", CLIENT_ID);
            parameters.Add("sign", SignRequest(parameters));
            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(wc, parameters);
            response.Status = wc.StatusCode;

            // The client is released before parsing because the body and status are already
            // captured in response.
            wc = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(response.Text)));
                    var errorResponse = ParseError(json);
                    if (errorResponse == null)
                    {
                        // A reply without vas_order_sync_response is neither logged nor reported,
                        // so the method returns null for it.
                        if(json.Contains("vas_order_sync_response"))
                        {
                            JsonObject jorder = json["vas_order_sync_response"] as JsonObject;
                            // The presence of order_sn in the sync response is what marks a
                            // successful sync; without it the whole object is logged and an error
                            // is returned.
                            if (jorder.Contains("order_sn"))
                            {
                                //同步成功
                                Utility.WriteLine(mall_id + ":" + jorder["order_sn"].ToString());
                            }
                            else
                            {
                                Utility.WriteLine(mall_id + ":" + jorder.ToString());
                                errorMsg = mall_id+":回流线下订单异常";
                            }

                        }
                    }
                    else
                    {
                        // API errors log the raw reply text with the mall id so the failing mall
                        // can be traced.
                        Utility.WriteLine(mall_id + ":" + response.Text);
                        errorMsg = errorResponse.Message;
                    }

                }
                catch (Exception e0)
                {
                    // Any exception while reading the reply becomes the returned message, without
                    // a prefix.
                    errorMsg = e0.Message;
                    Utility.WriteLine(mall_id + ":" + e0.ToString());
                }
                
            }
            else
            {
                // Non-200 responses produce a fixed message prefixed with the mall id, and the
                // status detail is not included.
                Utility.WriteLine(mall_id + ":" + "无法访问拼多多服务");
                errorMsg = mall_id + ":" + "无法访问拼多多服务";
            }

            return errorMsg;
        }
        /// <summary>
        /// Searches value-added-service orders for a mall, asking for page 1 with 20 entries and
        /// order_status "1". The reply is handled exactly as in RequestVasOrderSync, including the
        /// check for the vas_order_sync_response key; any other reply shape without an error object
        /// returns null.
        /// </summary>
        public static string RequestVasOrder(long mall_id)
        {
            string errorMsg = null;
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            // Uses the same short client timeout as RequestVasOrderSync.
            wc.Timeout = 3000;

            NameValueCollection parameters = new NameValueCollection()
                {
                    { "type", "pdd.vas.order.search" },
                    { "data_type", "JSON" },
                    { "timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString() },
                    { "order_status", "1"},
                    { "mall_id",mall_id.ToString() },
                    { "page", "1" },
                    { "page_size", "20" },
                    { "client_id", CLIENT_ID }
                };
            // Signed after all parameters, including client_id, are in the collection.
            parameters.Add("sign", SignRequest(parameters));
            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(wc, parameters);
            response.Status = wc.StatusCode;
            wc = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(response.Text)));
                    var errorResponse = ParseError(json);
                    if (errorResponse == null)
                    {
                        // Only a vas_order_sync_response key is inspected, so a reply under any
                        // other key is treated as having nothing to report.
                        if (json.Contains("vas_order_sync_response"))
                        {
                            JsonObject jorder = json["vas_order_sync_response"] as JsonObject;
                            if (jorder.Contains("order_sn"))
                            {
                                //同步成功
                                Utility.WriteLine(mall_id + ":" + jorder["order_sn"].ToString());
                            }
                            else
                            {
                                Utility.WriteLine(mall_id + ":" + jorder.ToString());
                                errorMsg = mall_id + ":回流线下订单异常";
                            }

                        }
                    }
                    else
                    {
                        // API errors log the raw reply with the mall id and return the API's
                        // message.
                        Utility.WriteLine(mall_id + ":" + response.Text);
                        errorMsg = errorResponse.Message;
                    }

                }
                catch (Exception e0)
                {
                    errorMsg = e0.Message;
                    Utility.WriteLine(mall_id + ":" + e0.ToString());
                }

            }
            else
            {
                Utility.WriteLine(mall_id + ":" + "无法访问拼多多服务");
                // An unreachable service is reported with the mall id and a fixed text.
                errorMsg = mall_id + ":" + "无法访问拼多多服务";
            }

            return errorMsg;
        }
        #endregion

        #region 拼多多淘宝退款
        /// <summary>
        /// 淘宝退款查询（增量接口）
        /// </summary>
        /// <param name="nick">店铺编号</param>
        /// <param name="accessToken"></param>
        /// <param name="start_updated_at">更新开始时间</param>
        /// <param name="reportProgress">反馈进度</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static List<Refund> RequestRefundList(string nick, string accessToken, DateTime start_updated_at, ReportRequestTradeProgress reportProgress, out string errorMsg)
        {
            // errorMsg is set only by a failing request; when the method returns with it set, the
            // returned list holds only windows that finished before the failure.
            errorMsg = null;
            // Declared outside both loops, so at most one refresh is tried for the whole call,
            // across all windows and pages.
            bool? refresh = null;// 一批次只允许刷新一次
            // Counts throttling retries for the whole call, capping them at 10 in total rather
            // than per window.
            int retryCnt = 0; //重试次数
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            List<Refund> refundsResult = new List<Refund>();
            // The end point is captured once, so time that passes during the run, including
            // throttling waits, is not covered.
            DateTime now = AppCache.SystemTime;
            // The range is cut into 30-minute windows; a start 95 minutes ago gives 95 / 30 =
            // 3.17, rounded up to 4 windows. A start at or after now gives zero or fewer windows,
            // and the result is an empty list.
            int csteps = (int)Math.Ceiling((now - start_updated_at).TotalMinutes / 30);
            // A page with fewer than 40 entries is treated as the last page of a window.
            int pageSize = 40;
            for (int step = 1; step <= csteps; step++)
            {
                // Window k starts 30 × (k − 1) minutes after start_updated_at, so the last window
                // may end after now.
                DateTime fromTime = start_updated_at.AddMinutes(30 * (step - 1));
                // Stops as soon as a window would start at or after the captured end time.
                if (fromTime.CompareTo(now) >= 0)
                {
                    break;
                }
                // Collects one window's refunds separately so that a window ending in an error can
                // be discarded as a whole.
                List<Refund> currRefunds = new List<Refund>();
                // Pages through one window; the loop ends on a short page or on any error.
                for (int pageNo = 1; pageNo < int.MaxValue; pageNo++)
                {
                    NameValueCollection parameters = new NameValueCollection()
                    {
                        { "type", "pdd.refund.list.increment.get" },
                        { "data_type", "JSON" },
                        { "timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString() },
                        { "start_updated_at", SqliteHelper.ParseTimeStamp(fromTime).ToString()},
                    };
                    // Each request covers exactly [fromTime, fromTime + 30 minutes].
                    var toTime = fromTime.AddMinutes(30);
                    parameters.Add("end_updated_at", SqliteHelper.ParseTimeStamp(toTime).ToString());
                    Utility.WriteLine(fromTime.ToString() + "至" + toTime.ToString());
                    parameters.Add("after_sales_status", "0");
                    parameters.Add("after_sales_type", "1");
                    parameters.Add("page", pageNo.ToString());
                    parameters.Add("page_size", pageSize.ToString());
                    parameters.Add("access_token", accessToken);
                    parameters.Add("client_id", CLIENT_ID);
                    // Each page builds a new collection with a fresh timestamp and is signed after
                    // all parameters are added.
                    parameters.Add("sign", SignRequest(parameters));
                    ResponseResult response = new ResponseResult();
                    response.Text = RequestApi(wc, parameters);
                    response.Status = wc.StatusCode;
                    if (response.Status.Equals(HttpStatusCode.OK))
                    {
                        var json = new JsonObject();
                        try
                        {
                            json.Import(new JsonTextReader(new StringReader(response.Text)));
                            var errorResponse = ParseError(json);
                            if (errorResponse == null)
                            {
                                if (json.Contains("refund_increment_get_response"))
                                {
                                    var jdata = json["refund_increment_get_response"] as JsonObject;
                                    if (jdata.Contains("refund_list"))
                                    {
                                        var jrefunds = jdata["refund_list"] as JsonArray;
                                        for (int i = 0; i < jrefunds.Count; i++)
                                        {
                                            // Entries that ParseTbRefund returns as null are
                                            // skipped, and ExistsRid keeps the first occurrence of
                                            // each RefundId within the window.
                                            Refund refund = ParseTbRefund(nick, jrefunds.GetObject(i));
                                            if (refund != null && !ExistsRid(currRefunds, refund.RefundId))
                                            {
                                                currRefunds.Add(refund);
                                            }
                                        }
                                        // A page holding exactly 40 entries leads to one more
                                        // request; an empty next page then ends the window.
                                        if (jrefunds.Count < pageSize)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Here token expiry is recognised by the message text, not by
                                // error code 10019, and only while no refresh has been tried yet.
                                if ("access_token已过期".Equals(errorResponse.Message) && !refresh.HasValue)
                                {
                                    // RefreshTokenOk can replace accessToken through ref, so later
                                    // pages and windows use the new token.
                                    refresh = RefreshTokenOk(nick, ref accessToken);
                                    if (refresh.HasValue && refresh.Value)
                                    {
                                        // Decrementing pageNo before continue makes the loop's
                                        // increment land on the same page, so that page is
                                        // requested again with the new token.
                                        pageNo--;
                                        continue;
                                    }
                                }
                                // Any other error, or a failed refresh, records the message and
                                // ends paging for this window.
                                errorMsg = errorResponse.Message;
                                break;
                            }
                        }
                        catch (Exception e0)
                        {
                            Utility.WriteLine(e0.ToString());
                            errorMsg = "异常中断：" + e0.Message;
                            break;
                        }
                    }
                    else
                    {
                        errorMsg = "无法访问拼多多服务：" + Utility.ParseError(response.Status).Message;
                        break;
                    }
                }
                // Only a window that finished without error is merged, so partial pages from a
                // failing window are dropped; ExistsRid also removes refunds already taken from
                // earlier windows.
                if (currRefunds.Count > 0 && errorMsg == null)
                {
                    foreach (var item in currRefunds)
                    {
                        if (!ExistsRid(refundsResult, item.RefundId))
                        {
                            refundsResult.Add(item);
                        }
                    }
                }
                //反馈进度
                if (reportProgress != null)
                {
                    // Progress is reported as (total windows, current window) after every window,
                    // including failed ones, so a retried window is reported twice.
                    reportProgress.Invoke(csteps, step);
                }
                if (errorMsg != null)
                {
                    // Only the throttling message is retried: the method waits 30 seconds, clears
                    // the error and decrements step so the loop's increment repeats the same
                    // window from page 1. Any other error stops the whole scan.
                    if ("调用过于频繁，请调整调用频率".Equals(errorMsg) && retryCnt < 10)
                    {
                        Thread.Sleep(30000);
                        errorMsg = null;
                        step--;
                        retryCnt += 1;
                        continue;
                    }
                    break;
                }
            }
            wc = null;
            if (refundsResult.Count > 0)
            {
                // Sorts by the Modified string; for the fixed-width "yyyy-MM-dd HH:mm:ss" form,
                // string order matches time order.
                refundsResult.Sort(modifiedCompare);
            }
            return refundsResult;
        }
        /// <summary>
        /// Fetches the after-sales record for one order and returns it with its amounts divided by
        /// 100. It returns null with errorMsg set on failure, and refreshes and retries once the
        /// API reports error code 10019.
        /// </summary>
        public static Refund RequestRefund(string nick, string accessToken, string order_sn, out string errorMsg)
        {
            errorMsg = null;
            Refund refund = null;
            // A token already marked expired in AppCache is rejected before any network call.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return null;
            }
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            NameValueCollection parameters = new NameValueCollection()
            {
                { "type", "pdd.refund.information.get" },
                { "data_type", "JSON" },
                { "timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString() },
                { "order_sn", order_sn },
                { "access_token", accessToken },
                { "client_id",CLIENT_ID},
            };
            parameters.Add("sign", SignRequest(parameters));
            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(wc, parameters);
            response.Status = wc.StatusCode;
            wc = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(response.Text)));
                    var errorResponse = ParseError(json);
                    if (errorResponse == null)
                    {
                        // Here the reply root itself is passed to ParseTbRefund, not a nested
                        // response object.
                        refund = ParseTbRefund(nick, json);
                        // Only this method divides Price, TotalFee and RefundFee by 100, for
                        // example "1990" becomes "19.9"; RequestRefundList returns them unscaled.
                        // A missing value is null, and double.Parse then throws into the catch
                        // below.
                        refund.Price = (double.Parse(refund.Price) / 100).ToString();
                        // TotalFee was already computed as Price × Num from the unscaled price, so
                        // dividing it by 100 equals the scaled price times the quantity.
                        refund.TotalFee = (double.Parse(refund.TotalFee) / 100).ToString();
                        refund.RefundFee = (double.Parse(refund.RefundFee) / 100).ToString();
                    }
                    else
                    {
                        if ("10019".Equals(errorResponse.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            // Unlike WaybillTypeReport and AgreeRefund, this method looks up the
                            // shop status by nick.
                            TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(nick);
                            if (tbStatus != null && !string.IsNullOrEmpty(tbStatus.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(tbStatus.RefreshExpires) < 0)
                                {
                                    if (ValidRefreshToken(nick))
                                    {
                                        string oldAccessToken = null;
                                        var tokenResult = RefreshToken(nick, tbStatus.RefreshToken, out oldAccessToken);
                                        if (tokenResult != null)
                                        {
                                            tbStatus.SessionKey = tokenResult.access_token;
                                            tbStatus.R2Expires = AppCache.SystemTime.AddSeconds(tokenResult.expires_in);
                                            tbStatus.RefreshToken = tokenResult.refresh_token;
                                            UpdatePDSessionKey(tbStatus.UserId, tbStatus.SessionKey, tbStatus.RefreshToken, tbStatus.R2Expires, tbStatus.RefreshExpires);
                                            accessToken = tokenResult.access_token;
                                            // The retry's refund and errorMsg replace this call's
                                            // results.
                                            Refund newRefund = RequestRefund(nick, accessToken, order_sn, out errorMsg);
                                            return newRefund;
                                        }
                                    }
                                }
                            }
                        }
                        // Reached when the error is not 10019 or when any refresh condition
                        // failed.
                        errorMsg = errorResponse.Message;
                    }
                }
                catch (Exception e0)
                {
                    Utility.WriteLine(e0.ToString());
                    errorMsg = "服务器响应异常：" + e0.Message;
                }
            }
            else
            {
                errorMsg = "无法访问拼多多服务：" + Utility.ParseError(response.Status).Message;
            }
            return refund;
        }
        /// <summary>
        /// Builds a Refund from one after-sales JSON object, accepting both the current field names
        /// and older ones such as outer_id, after_sales_reason, express_no and recreated_at.
        /// </summary>
        private static Refund ParseTbRefund(string nick, JsonObject json)
        {
            Refund refund = new Refund();
            // Ensures SellerNick carries the "PD:" prefix exactly once, whether or not the nick
            // passed in already has it.
            if (nick.StartsWith("PD:"))
            {
                refund.SellerNick = nick;
            }
            else
            {
                refund.SellerNick = "PD:" + nick;
            }
            refund.RefundId = GetLongValue(json["id"]);
            refund.Tid = ParseShortTid(GetStringValue(json["order_sn"]));
            // Oid is set to one more than Tid.
            refund.Oid = refund.Tid + 1;
            //售后状态
            int after_sales_status = GetIntValue(json["after_sales_status"]);
            // Maps Pinduoduo after-sales status codes onto Taobao-style status strings; a missing
            // status reads as 0 and, like any other unlisted code, becomes UNDEFINED.
            switch (after_sales_status)
            {
                case 2:
                case 3:
                case 21:
                    refund.Status = "WAIT_SELLER_AGREE";
                    break;
                case 4:
                case 18:
                case 27:
                case 31:
                    refund.Status = "WAIT_BUYER_PROCESS";
                    break;
                case 5:
                case 8:
                    refund.Status = "WAIT_PLATFORM_PROCESS";
                    break;
                case 7:
                case 15:
                case 22:
                    refund.Status = "WAIT_BUYER_RETURN_GOODS";
                    break;
                case 14:
                case 32:
                    refund.Status = "WAIT_SELLER_CONFIRM_GOODS";
                    break;
                case 6:
                    refund.Status = "SELLER_REFUSE_BUYER";
                    break;
                case 9:
                case 11:
                case 12:
                case 13:
                case 17:
                case 24:
                    refund.Status = "CLOSED";
                    break;
                case 10:
                case 16:
                case 25:
                    refund.Status = "SUCCESS";
                    break;
                default:
                    refund.Status = "UNDEFINED";
                    break;
            }
            //售后类型：退款类型 1:仅退款，退款不退货 2:退货退款 3:换货 4:补寄 5:维修
            int after_sales_type = GetIntValue(json["after_sales_type"]);
            // AlipayNo stores the raw after_sales_type, captured before the old-interface
            // adjustment below.
            refund.AlipayNo = after_sales_type.ToString();


            //订单状态：shipping_status
            if (json.Contains("shipping_status"))
            {
                // Order status is derived only when shipping_status is present: 0 means not
                // shipped, otherwise the result depends on whether the refund already succeeded.
                int shipping_status = GetIntValue(json["shipping_status"]);
                if (shipping_status == 0)
                {
                    refund.OrderStatus = "WAIT_SELLER_SEND_GOODS";
                }
                else if ("SUCCESS".Equals(refund.Status))
                {
                    refund.OrderStatus = "TRADE_FINISHED";
                }
                else
                {
                    refund.OrderStatus = "WAIT_BUYER_CONFIRM_GOODS";
                }
            }
            else
            {
                //老接口
                after_sales_type -= 1;
            }
             // Only types 1 and 4 count as no goods return; every other value, including 0 from a
             // missing field, sets HasGoodReturn to true.
             if ( after_sales_type == 1 || after_sales_type == 4)
            {
                //退款
                refund.HasGoodReturn = false;
            }
            else
            {
                //退货退款/换货/维修
                refund.HasGoodReturn = true;
            }
            refund.NumIid = GetLongValue(json["goods_id"]);
            refund.Title = GetStringValue(json["goods_name"]);
            refund.Price = GetStringValue(json["goods_price"]);
            refund.Num = GetLongValue(json["goods_number"]);
            refund.OuterId = GetStringValue(json["outer_goods_id"]);
            //老接口
            if (!string.IsNullOrEmpty((string)json["outer_id"]))
            {
                refund.OuterId = GetStringValue(json["outer_id"]);
            }
            // TotalFee is unit price times quantity; a price of "25" with a quantity of 3 gives
            // "75".
            refund.TotalFee = (Utility.ParseDouble(refund.Price) * refund.Num).ToString();
            refund.RefundFee = GetStringValue(json["refund_amount"]);
            //speed_refund_flag：1 极速退款
            if ("1".Equals(GetStringValue(json["speed_refund_flag"])))
            {
                // Desc is built as comma-separated parts in a fixed order: speed-refund flag,
                // after-sales type name, then remark.
                refund.Desc = "极速退款";
            }
            //退款方式
            string refund_method_name = null;
            // Uses the type after any old-interface adjustment, so codes outside 1 to 5 add no
            // type text.
            switch (after_sales_type)
            {
                case 1:
                    refund_method_name = "仅退款";
                    break;
                case 2:
                    refund_method_name = "退货退款";
                    break;
                case 3:
                    refund_method_name = "换货";
                    break;
                case 4:
                    refund_method_name = "补寄";
                    break;
                case 5:
                    refund_method_name = "维修";
                    break;
            }
            if (refund_method_name != null)
            {
                if (!string.IsNullOrEmpty(refund.Desc))
                {
                    refund.Desc += ",";
                }
                refund.Desc += ("售后类型:" + refund_method_name);
            }
            var remark = GetStringValue(json["remark"]);
            if (!string.IsNullOrEmpty(remark))
            {
                if (!string.IsNullOrEmpty(refund.Desc))
                {
                    refund.Desc += ",";
                }
                refund.Desc += ("说明:" + remark);
            }
            // BuyerNick receives the full order_sn string, not the buyer's name or the shortened
            // Tid.
            refund.BuyerNick = GetStringValue(json["order_sn"]);
            refund.Reason = GetStringValue(json["after_sale_reason"]);
            //老接口
            if (refund.Reason == null)
            {
                refund.Reason = GetStringValue(json["after_sales_reason"]);
            }
            refund.Sid = GetStringValue(json["tracking_number"]);
            //老接口
            if (refund.Sid == null)
            {
                refund.Sid = GetStringValue(json["express_no"]);
            }
            refund.CompanyName = GetStringValue(json["shipping_name"]);
            refund.ShippingType = "express";
            //user_shipping_status	售后用户物流状态 1:买家未收到货，2:买家已退货
            int user_shipping_status = GetIntValue(json["user_shipping_status"]);
            switch (user_shipping_status)
            {
                case 1:
                    refund.GoodStatus = "BUYER_NOT_RECEIVED";
                    break;
                case 2:
                    refund.GoodStatus = "BUYER_RETURNED_GOODS";
                    break;
                default:
                    refund.GoodStatus = "UNKNOWN";
                    break;
            }
             
            // Any tracking number overrides the user shipping status, forcing
            // BUYER_RETURNED_GOODS.
            if(!string.IsNullOrEmpty(refund.Sid))
            {
                refund.GoodStatus = "BUYER_RETURNED_GOODS";
            }
            //售后介入状态, 0:未申请, 1:申请中, 2:工单处理中, 3:处理完成, 4:撤销中, 5:已撤销
            int dispute_refund_status = GetIntValue(json["dispute_refund_status"]);
            // Dispute status 0, also produced when the field is missing, maps to CsStatus 1; every
            // other value maps to 2.
            if (dispute_refund_status == 0)
            {
                refund.CsStatus = 1;
            }
            else
            {
                refund.CsStatus = 2;
            }
            if (json.Contains("created_time"))
            {
                refund.Created = GetStringValue(json["created_time"]);
                // A value without ":" is taken as a numeric timestamp and reformatted; a value
                // that contains ":" is kept as sent.
                if (!refund.Created.Contains(":"))
                {
                    refund.Created = Utility.ParseDateTime(GetLongValue(json["created_time"])).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            else if (json.Contains("recreated_at"))
            {
                refund.Created = Utility.ParseDateTime(GetLongValue(json["recreated_at"])).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // Modified is never left null: a missing updated_time becomes the current system time,
            // which keeps the sort in RequestRefundList working.
            refund.Modified = GetStringValue(json["updated_time"]);
            if (refund.Modified == null)
            {
                refund.Modified = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else if (!refund.Modified.Contains(":"))
            {
                refund.Modified = Utility.ParseDateTime(GetLongValue(json["updated_time"])).ToString("yyyy-MM-dd HH:mm:ss");
            }
            return refund;
        }
        /// <summary>
        /// Sort comparison for Refund lists; a null Modified is replaced by a time ten years ahead
        /// so such entries sort last.
        /// </summary>
        private static int modifiedCompare(Refund a, Refund b)
        {
            string aModified = a.Modified == null ? DateTime.Now.AddYears(10).ToString("yyyy-MM-dd HH:mm:ss") : a.Modified;
            string bModified = b.Modified == null ? DateTime.Now.AddYears(10).ToString("yyyy-MM-dd HH:mm:ss") : b.Modified;
            return aModified.CompareTo(bModified);
        }
        /// <summary>
        /// Linear search by RefundId, so de-duplicating n refunds takes on the order of n²
        /// comparisons.
        /// </summary>
        private static bool ExistsRid(List<Refund> refundsResult, long rid)
        {
            foreach (var item in refundsResult)
            {
                if (item.RefundId.Equals(rid))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 售后回传
        /// </summary>
        public static string AgreeRefund(string accessToken, string tid, long refundId, string operatorName)
        {
            string errorMsg = null;
            // A token already marked expired in AppCache is rejected before any network call.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errorMsg = "授权已过期，请重新授权";
                return errorMsg;
            }

            var request = new JsonObject();
            request.Put("order_sn", tid);
            request.Put("after_sales_id", refundId.ToString());
            request.Put("operate_desc",operatorName+ " 同意退款");

            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;

            NameValueCollection parameters = new NameValueCollection()
                {
                    { "type", "pdd.refund.agree" },
                    { "data_type", "JSON" },
                    { "access_token", accessToken },
                    { "client_id", CLIENT_ID },
                    { "timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString() },
                    {"request",request.ToString() },
                };
            parameters.Add("sign", SignRequest(parameters));
            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(wc, parameters);
            response.Status = wc.StatusCode;
            wc = null;
            if (response.Status.Equals(HttpStatusCode.OK))
            {
                var json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(response.Text)));
                    var errorResponse = ParseError(json);
                    if(errorResponse == null)
                    {
                        // Success requires response.result.succ to be true; a reply without a
                        // "response" key leaves errorMsg null and counts as success.
                        if (json.Contains("response"))
                        {
                            var jresult = json["response"] as JsonObject;
                            // A missing result object gives a null info and a missing succ reads
                            // as false, so both report the fixed failure message; a non-boolean
                            // succ throws into the catch below.
                            var info = jresult["result"] as JsonObject;
                             
                             
                            if( GetBooleanValue(info["succ"]))
                            {
                                errorMsg = null;
                            }
                            else
                            {
                                errorMsg = "发货系统故障，请稍候重试";
                            }
                        }

                    }
                    else
                    {
                        if ("10019".Equals(errorResponse.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                            // As in WaybillTypeReport, the shop status is found by platform
                            // constant and the current token.
                            TaobaoStatus tbStatus = AppCache.FindTaobaoStatus(Constants.JXC_PLAT_8, accessToken);
                            if (tbStatus != null && !string.IsNullOrEmpty(tbStatus.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(tbStatus.RefreshExpires) < 0)
                                {
                                    if (ValidRefreshToken(tbStatus.Nick))
                                    {
                                        string oldAccessToken = null;
                                        var tokenResult = RefreshToken(tbStatus.Nick, tbStatus.RefreshToken, out oldAccessToken);
                                        if (tokenResult != null)
                                        {
                                            tbStatus.SessionKey = tokenResult.access_token;
                                            tbStatus.R2Expires = AppCache.SystemTime.AddSeconds(tokenResult.expires_in);
                                            tbStatus.RefreshToken = tokenResult.refresh_token;
                                            UpdatePDSessionKey(tbStatus.UserId, tbStatus.SessionKey, tbStatus.RefreshToken, tbStatus.R2Expires, tbStatus.RefreshExpires);
                                            accessToken = tokenResult.access_token;
                                            // The retry's result replaces this call's result.
                                            string errorMsg2 = AgreeRefund(accessToken, tid, refundId, operatorName);
                                            return errorMsg2;
                                        }
                                    }
                                }
                            }
                        }
                        errorMsg = errorResponse.Message;
                    }
                    
                }
                catch (Exception e0)
                {
                    Utility.WriteLine(e0.ToString());
                    errorMsg = "服务器响应异常：" + e0.Message;
                }
            }
            else
            {
                errorMsg = "无法访问拼多多服务：" + Utility.ParseError(response.Status).Message;
            }
            return errorMsg;
        }
        #endregion
        #region 数据转换工具
        /// <summary>
        /// Returns 0 for null or whitespace-only input; any other non-integer text makes int.Parse
        /// throw.
        /// </summary>
        public static int GetIntValue(Object val)
        {
            if (val == null || val.ToString().Trim().Length == 0)
            {
                return 0;
            }
            return int.Parse(val.ToString());
        }
        /// <summary>
        /// Same rule as GetIntValue but for long values, with 0 for null or blank input.
        /// </summary>
        public static long GetLongValue(Object val)
        {
            if (val == null || val.ToString().Trim().Length == 0)
            {
                return 0;
            }
            return long.Parse(val.ToString());
        }
        /// <summary>
        /// Returns false for null or blank input; otherwise only "true" or "false" in any letter
        /// case parse, and other text throws.
        /// </summary>
        public static bool GetBooleanValue(Object val)
        {
            if (val == null || val.ToString().Trim().Length == 0)
            {
                return false;
            }
            return bool.Parse(val.ToString());
        }
        /// <summary>
        /// Turns null and the empty string into null; whitespace-only text is returned unchanged,
        /// unlike the numeric helpers, which trim before checking.
        /// </summary>
        public static string GetStringValue(Object val)
        {
            if (val == null)
            {
                return null;
            }
            string str = val.ToString();
            if (str.Length == 0)
            {
                return null;
            }
            return str;
        }

        /// <summary>
        /// P/Invoke declarations for the native WinSecuritySDK.dll: init takes the app name
        /// marshalled as an ANSI string and uses the Cdecl convention, while get_pati uses the
        /// default convention and returns a raw pointer.
        /// </summary>
        internal class WinSecuritySDK
        {
            [DllImport("WinSecuritySDK.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "init")]
            public static extern void init([MarshalAs(UnmanagedType.LPStr)] string strAppName);
            [DllImport("WinSecuritySDK.dll", EntryPoint = "get_pati")]
            public static extern IntPtr get_pati();
        }
        #endregion
        /// <summary>
        /// 拼多多测试
        /// </summary>
        public static void Test(string accessToken)
        {
            // Sends a single refund-increment request with fixed literal parameters; the status
            // and reply are read but never returned or inspected.
            MyWebClient wc = new MyWebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            // The start and end times are identical, so the requested window has zero length.
            NameValueCollection parameters = new NameValueCollection()
                {
                    { "type", "pdd.refund.list.increment.get" },
                    { "data_type", "JSON" },
                    { "timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString() },
                    { "order_sn", "210814-120879903391403" },
                    { "start_updated_at", "1629337529"},
                    { "end_updated_at", "1629337529"},
                    { "after_sales_status", "0" },
                    { "after_sales_type", "1" },
                    { "page", "1" },
                    { "page_size", "10" },
                    { "access_token", accessToken },
                    { "client_id", CLIENT_ID },
                };
            parameters.Add("sign", SignRequest(parameters));
            ResponseResult response = new ResponseResult();
            response.Text = RequestApi(wc, parameters);
            response.Status = wc.StatusCode;

        }
        public partial class PddTemplate
        {
            /**模板ID*/
            private String templateId; //模板ID

            /**模板名称*/
            private String templateName;  //模板名称

            /**面单预览地址*/
            private String templateUrl; //面单预览地址

            /**自定义区域设置链接*/
            private String customAreaUrl;  //自定义区域设置链接
        }
    }
}
