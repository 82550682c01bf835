/*
 * Calls the Pinduoduo open platform for waybill lookups, waybill cancellation, logistics traces,
 * and batch decryption and encryption of trade receiver data. Each request method builds a form
 * parameter collection with the method type, JSON data type, a timestamp, the access token and
 * client id, then a sign. It posts through RequestApi, parses the JSON reply, and checks
 * ParseError. Decryption groups trades by shop, sends batches of 25 with that shop's session key,
 * and writes results back through ReplaceDataWithEncryptedKey. The ciphertext is parked in
 * ShopPick, Sid and Snapshot while the receiver fields get plain text. Error code 10019 records
 * the token as expired in AppCache, and later calls with that token return early.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Net;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using System.Linq;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;
using Evmenia.DranoNo.DataProviders;

namespace Evmenia.DranoNo.Windows
{
    /** 
     * 拼多多平台对接
     */
    partial class PinDuoDuoUtil
    {
        /// <summary>
        /// Looks up several waybills of one carrier in one call and returns the reply's "modules"
        /// array. It returns null with errMsg set when the token is known to be expired, when HTTP
        /// fails, when the platform returns an error or when parsing throws. It also returns null,
        /// with errMsg still null, when the reply lacks the response object or its modules.
        /// </summary>
        public static JsonArray RequestQueryWaybillBatch(string sellerNick, string accessToken, string wpCode, List<string> waybillCodeList, out string errMsg)
        {
            errMsg = null;
            JsonArray ret = null;
            // A token already recorded as expired is refused locally, so no request is sent until
            // the shop is authorised again.
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                errMsg = "授权已过期，请重新授权";
                return ret;
            }
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Timeout = 3000;
            NameValueCollection param = new NameValueCollection();
            param.Add("type", "pdd.waybill.query.by.waybillcode");
            param.Add("data_type", "JSON");
            param.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());

            // Each waybill becomes its own query item, all with the same wpCode, so a batch can
            // only cover one carrier.
            JsonArray paramList = new JsonArray();
            foreach (string wayCode in waybillCodeList)
            {
                JsonObject waybillGetRequest = new JsonObject();
                waybillGetRequest.Put("wp_code", wpCode);
                waybillGetRequest.Put("waybill_code", wayCode);
                // Every item gets a fresh random GUID in 32-digit "N" form as its object_id, so
                // repeated waybill codes still produce distinct items.
                waybillGetRequest.Put("object_id", Guid.NewGuid().ToString("N"));
                paramList.Add(waybillGetRequest);
            }

            param.Add("param_list", paramList.ToString());
            param.Add("access_token", accessToken);
            param.Add("client_id", GetClientId(sellerNick));
            // The sign is added last, so SignRequest receives every other parameter already in the
            // collection, using the shop-specific client secret.
            param.Add("sign", SignRequest(param, GetClientSecret(sellerNick)));

            ResponseResult res = new ResponseResult();
            res.Text = RequestApi(webClient, param);
            res.Status = webClient.StatusCode;
            // The client is no longer needed once the status is read; only the text and status
            // carried in res are used below.
            webClient = null;
            if (res.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonRes = new JsonObject();
                try
                {
                    jsonRes.Import(new JsonTextReader(new System.IO.StringReader(res.Text)));
                    ResponseError respErrObj = ParseError(jsonRes);
                    if (respErrObj == null)
                    {
                        if (jsonRes.Contains("pdd_waybill_query_by_waybillcode_response"))
                        {
                            JsonObject queryResponse = jsonRes["pdd_waybill_query_by_waybillcode_response"] as JsonObject;
                            if (queryResponse.Contains("modules"))
                            {
                                ret = queryResponse["modules"] as JsonArray;
                            }
                        }
                    }
                    else
                    {
                        // Error code 10019 marks this token as expired in AppCache, so later calls
                        // with it fail fast at the IsExpiredSessionKey check.
                        if ("10019".Equals(respErrObj.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        errMsg = respErrObj.Message;
                        Utility.WriteLine(respErrObj.Message);
                    }
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    Utility.WriteLine(e.ToString());
                }
            }
            else
            {
                errMsg = "无法访问拼多多服务";
            }
            return ret;
        }

        /// <summary>
        /// Obsolete wrapper that unpacks a WaybillCancelRequest into its carrier code and waybill
        /// code and delegates to the four-argument overload.
        /// </summary>
        [Obsolete]
        public static string RequestCancelWaybill(string sellerNick, string accessToken, WaybillCancelRequest req)
        {
            return RequestCancelWaybill(sellerNick, accessToken, req.wp_code, req.waybill_code);
        }

        /// <summary>
        /// Older cancel call that returns null on success and an error text otherwise. Unlike
        /// RequestCancelWaybillV2, it neither checks nor records expired tokens.
        /// </summary>
        [Obsolete]
        public static string RequestCancelWaybill(string sellerNick, string accessToken, string wpCode, string waybillCode)
        {
            string ret = null;
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Timeout = 3000;
            NameValueCollection param = new NameValueCollection();
            param.Add("type", "pdd.waybill.cancel");
            param.Add("data_type", "JSON");
            param.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            param.Add("wp_code", wpCode);
            param.Add("waybill_code", waybillCode);

            param.Add("access_token", accessToken);
            param.Add("client_id", GetClientId(sellerNick));
            param.Add("sign", SignRequest(param, GetClientSecret(sellerNick)));

            ResponseResult res = new ResponseResult();
            res.Text = RequestApi(webClient, param);
            res.Status = webClient.StatusCode;
            webClient = null;
            if (res.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonRes = new JsonObject();
                try
                {
                    jsonRes.Import(new JsonTextReader(new System.IO.StringReader(res.Text)));
                    ResponseError respErrObj = ParseError(jsonRes);
                    if (respErrObj == null)
                    {
                        if (jsonRes.Contains("pdd_waybill_cancel_response"))
                        {
                            JsonObject prepareResponse = jsonRes["pdd_waybill_cancel_response"] as JsonObject;
                            // A missing cancel_result, or one GetBooleanValue reads as false,
                            // counts as a failed cancel. A response without the wrapper object
                            // leaves ret null, which callers see as success.
                            if (!prepareResponse.Contains("cancel_result") || !GetBooleanValue(prepareResponse["cancel_result"]))
                            {
                                ret = "取消面单异常";
                            }
                        }
                    }
                    else if ("面单已取消".Equals(respErrObj.Message))
                    {
                        ret = null;
                    }
                    else
                    {
                        ret = respErrObj.Message;
                        Utility.WriteLine(respErrObj.Message);
                    }
                }
                catch (Exception e)
                {
                    ret = e.Message;
                    Utility.WriteLine(e.ToString());
                }
            }
            else
            {
                ret = "无法访问拼多多服务";
            }
            return ret;
        }

        /// <summary>
        /// Cancels one waybill and returns null on success or an error text. The extend object,
        /// when given, switches the request to the branch proxy endpoint instead of RequestApi. The
        /// timeout is 5000 here against 3000 in the other calls.
        /// </summary>
        public static string RequestCancelWaybillV2(string sellerNick, string accessToken, string wpCode, string waybillCode, JsonObject extend)
        {
            string ret = null;

            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                ret = "授权已过期，请重新授权";
                return ret;
            }

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            // This is a longer timeout than the 3000 used by the other requests in this class.
            webClient.Timeout = 5000;
            NameValueCollection param = new NameValueCollection();
            param.Add("type", "pdd.waybill.cancel");
            param.Add("data_type", "JSON");
            param.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            param.Add("wp_code", wpCode);
            param.Add("waybill_code", waybillCode);

            param.Add("access_token", accessToken);
            param.Add("client_id", GetClientId(sellerNick));
            param.Add("sign", SignRequest(param, GetClientSecret(sellerNick)));

            // 特殊情况
            if (extend != null)
            {
                // extend is appended after the sign has been computed, so the sign was built from
                // the parameters above without it.
                param.Add("extend", extend.ToString());
            }

            ResponseResult res = new ResponseResult();

            if (extend == null)
            {
                res.Text = RequestApi(webClient, param);
            }
            else
            {
                // With extend present the client is first prepared by Fingerprint and then posted
                // straight to PublishBranchApiProxy.
                Fingerprint(webClient, null);
                res.Text = webClient.Post(PublishBranchApiProxy, param);
            }

            res.Status = webClient.StatusCode;
            webClient = null;
            if (res.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonRes = new JsonObject();
                try
                {
                    jsonRes.Import(new JsonTextReader(new System.IO.StringReader(res.Text)));
                    ResponseError respErrObj = ParseError(jsonRes);
                    if (respErrObj == null)
                    {
                        if (jsonRes.Contains("pdd_waybill_cancel_response"))
                        {
                            JsonObject prepareResponse = jsonRes["pdd_waybill_cancel_response"] as JsonObject;
                            if (!prepareResponse.Contains("cancel_result") || !GetBooleanValue(prepareResponse["cancel_result"]))
                            {
                                ret = "取消面单异常";
                            }
                        }
                    }
                    else
                    {
                        // The expired-token record is kept even when the message below is the
                        // already-cancelled case, because the two checks are independent.
                        if ("10019".Equals(respErrObj.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        // An already-cancelled waybill ends as null, the same as a successful
                        // cancel.
                        if ("面单已取消".Equals(respErrObj.Message))
                        {
                            ret = null;
                        }
                        else
                        {
                            ret = respErrObj.Message;
                            Utility.WriteLine(respErrObj.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    ret = e.Message;
                    Utility.WriteLine(e.ToString());
                }
            }
            else
            {
                ret = "无法访问拼多多服务";
            }

            return ret;
        }

        /// <summary>
        /// Fetches the tracking history of one parcel and returns it as text, one line per trace
        /// entry. It uses the app-level CLIENT_ID and the single-argument SignRequest with no
        /// access token, so it is not tied to a shop. The caller's company code is mapped to the
        /// platform's code by GetLogisticsPddCode.
        /// </summary>
        internal static string RequestLogisticsTrace(string company_code, string mail_no)
        {
            StringBuilder msg = new StringBuilder();
            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Timeout = 3000;
            NameValueCollection param = new NameValueCollection();
            param.Add("type", "pdd.logistics.ordertrace.get");
            param.Add("data_type", "JSON");
            param.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());
            param.Add("company_code", GetLogisticsPddCode(company_code));
            param.Add("mail_no", mail_no);
            // The request asks for the cached trace through the "cache" flag.
            param.Add("cache", "true");
            param.Add("client_id", CLIENT_ID);
            param.Add("sign", SignRequest(param));

            ResponseResult res = new ResponseResult();
            res.Text = RequestApi(webClient, param);
            res.Status = webClient.StatusCode;
            webClient = null;
            if (res.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonRes = new JsonObject();
                try
                {
                    jsonRes.Import(new JsonTextReader(new System.IO.StringReader(res.Text)));
                    ResponseError respErrObj = ParseError(jsonRes);
                    if (respErrObj == null)
                    {
                        if (jsonRes.Contains("logistics_ordertrace_get_resposne"))
                        {
                            JsonObject traceResponse = jsonRes["logistics_ordertrace_get_resposne"] as JsonObject;
                            if (traceResponse.Contains("trace_list"))
                            {
                                JsonArray traceList = traceResponse["trace_list"] as JsonArray;
                                // Each trace entry adds a line of "status_time desc" ended by
                                // CRLF. For example, two entries give two lines in the order the
                                // platform listed them.
                                for (int i = 0; i < traceList.Count; i++)
                                {
                                    JsonObject traceObj = traceList.GetObject(i);
                                    msg.AppendFormat("{0} {1}\r\n", traceObj["status_time"], traceObj["desc"]);
                                }
                            }
                        }
                        // A successful reply with no trace entries, or one without the expected
                        // wrapper object, yields the fixed no-trace message instead of an empty
                        // string.
                        if (msg.Length <= 0)
                        {
                            msg = new StringBuilder("无物流流转信息");
                        }
                    }
                    else
                    {
                        msg = new StringBuilder(respErrObj.Message);
                        Utility.WriteLine(respErrObj.Message);
                    }
                }
                catch (Exception e)
                {
                    // After a parse or read exception only the log is written, so the method
                    // returns whatever lines were appended before the throw, possibly an empty
                    // string.
                    Utility.WriteLine(e.ToString());
                }
            }
            else
            {
                msg = new StringBuilder("无法访问拼多多服务");
            }
            return msg.ToString();
        }

        /// <summary>
        /// Restores readable receiver details for Pinduoduo trades, shown by a "PD:" seller nick,
        /// whose ReceiverName still looks encrypted. Trades with a three-part AreaId are filled
        /// locally. The rest are grouped per shop and sent in batches of at most 25 to
        /// DecryptMaskTradeDo. Trades are changed in place, and the list itself is not replaced.
        /// </summary>
        internal static void DecryptMaskTrades(ref List<Trade> trades)
        {
            Dictionary<string, List<Trade>> sellerNickmap = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("PD:") && IsEncryptData(trade.ReceiverName))
                {
                    // AreaId holding exactly three newline-separated parts is used as
                    // already-known plain text for name, mobile and address, in that order. Those
                    // trades need no API call. Two or four parts fall through to the API path.
                    if (!string.IsNullOrEmpty(trade.AreaId) && trade.AreaId.Contains("\n"))
                    {
                        string[] parts = trade.AreaId.Split('\n');
                        if (parts.Length == 3)
                        {
                            // Before each receiver field is overwritten, its encrypted value moves
                            // to its parking field: name to ShopPick, mobile to Sid, address to
                            // Snapshot. DecryptTrades and ReplaceDataWithEncryptedKey later look
                            // for the ciphertext in those fields.
                            trade.ShopPick = trade.ReceiverName;

                            trade.ReceiverName = parts[0];
                            // BuyerNick is kept equal to the receiver name after every replacement
                            // in this class.
                            trade.BuyerNick = trade.ReceiverName;

                            trade.Sid = trade.ReceiverMobile;

                            trade.ReceiverMobile = parts[1];

                            trade.Snapshot = trade.ReceiverAddress;

                            trade.ReceiverAddress = parts[2];

                            continue;
                        }
                    }

                    if (!sellerNickmap.ContainsKey(trade.SellerNick))
                    {
                        sellerNickmap[trade.SellerNick] = new List<Trade>();
                    }
                    sellerNickmap[trade.SellerNick].Add(trade);
                }
            }
            foreach (string sellerNick in sellerNickmap.Keys)
            {
                // Each shop needs its own session key, which is why trades are grouped by seller
                // nick first.
                TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
                if (status == null)
                {
                    // When no status is found for a shop, that shop is skipped and the remaining
                    // shops are still processed.
                    continue;
                }
                // Batches are capped at 25 trades. For example, 60 trades for one shop go out as
                // 25, 25 and then the remaining 10 after the loop.
                List<Trade> ts = new List<Trade>();
                foreach (Trade trade in sellerNickmap[sellerNick])
                {
                    ts.Add(trade);
                    if (ts.Count >= 25)
                    {
                        DecryptMaskTradeDo(status.SessionKey, ref ts);
                        // Clearing reuses the list for the next batch. The same list is passed by
                        // ref, so DecryptMaskTradeDo works on the current batch only.
                        ts.Clear();
                    }
                }
                if (ts.Count > 0)
                {
                    DecryptMaskTradeDo(status.SessionKey, ref ts);
                }
            }
        }

        /// <summary>
        /// Fully decrypts Pinduoduo trades whose ShopPick holds ciphertext while ReceiverMobile
        /// still shows a masked value containing "*". This is the state DecryptMaskTrades leaves
        /// behind. Trades are grouped per shop and sent in batches of 25 to DecryptTradeDo.
        /// </summary>
        internal static void DecryptTrades(ref List<Trade> trades)
        {
            Dictionary<string, List<Trade>> sellerNickmap = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("PD:") && IsEncryptData(trade.ShopPick) && trade.ReceiverMobile != null && trade.ReceiverMobile.Contains("*"))
                {
                    if (!sellerNickmap.ContainsKey(trade.SellerNick))
                    {
                        sellerNickmap[trade.SellerNick] = new List<Trade>();
                    }
                    sellerNickmap[trade.SellerNick].Add(trade);
                }
            }
            foreach (string sellerNick in sellerNickmap.Keys)
            {
                TaobaoStatus status = AppCache.FindTaobaoStatus(sellerNick);
                if (status == null)
                {
                    // A shop with no status in AppCache has no session key, so its trades are left
                    // untouched.
                    continue;
                }
                List<Trade> ts = new List<Trade>();
                foreach (Trade trade in sellerNickmap[sellerNick])
                {
                    ts.Add(trade);
                    if (ts.Count >= 25)
                    {
                        DecryptTradeDo(status.SessionKey, ref ts);
                        ts.Clear();
                    }
                }
                if (ts.Count > 0)
                {
                    DecryptTradeDo(status.SessionKey, ref ts);
                }
            }
        }

        /// <summary>
        /// Sends one batch to the full batch-decrypt API and writes the plain text back into the
        /// trades. Each trade contributes three items, ShopPick, Sid and Snapshot, all tagged with
        /// TradeMemo, so a batch of 25 trades sends 75 items. It returns silently on an expired
        /// token, HTTP failure, platform error or parse exception.
        /// </summary>
        internal static void DecryptTradeDo(string accessToken, ref List<Trade> trades)
        {
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                return;
            }

            JsonArray list = new JsonArray();
            List<string> tradememo_ls = new List<string>();
            foreach (Trade trade in trades)
            {
                tradememo_ls.Add(trade.TradeMemo);
                JsonObject data = new JsonObject();
                data.Put("data_tag", trade.TradeMemo);
                data.Put("encrypted_data", trade.ShopPick);
                list.Add(data);
                data = new JsonObject();
                data.Put("data_tag", trade.TradeMemo);
                data.Put("encrypted_data", trade.Sid);
                list.Add(data);
                data = new JsonObject();
                data.Put("data_tag", trade.TradeMemo);
                data.Put("encrypted_data", trade.Snapshot);
                list.Add(data);
            }

            // WaybillTypeReport runs before the decrypt request and takes the token by ref, so the
            // token used for the request below is whatever value it leaves.
            WaybillTypeReport(ref accessToken, tradememo_ls, 2);

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Timeout = 3000;
            NameValueCollection param = new NameValueCollection();
            param.Add("type", "pdd.open.decrypt.batch");
            param.Add("data_type", "JSON");
            param.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());

            param.Add("data_list", list.ToString());

            param.Add("access_token", accessToken);
            param.Add("client_id", CLIENT_ID);
            param.Add("sign", SignRequest(param));

            ResponseResult res = new ResponseResult();
            res.Text = RequestApi(webClient, param);
            res.Status = webClient.StatusCode;
            webClient = null;
            if (res.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonRes = new JsonObject();
                try
                {
                    jsonRes.Import(new JsonTextReader(new System.IO.StringReader(res.Text)));
                    ResponseError respErrObj = ParseError(jsonRes);
                    if (respErrObj == null)
                    {
                        JsonObject decData = null;
                        // Two reply wrapper names are accepted, and the KMS one is checked first.
                        // If neither is present nothing is written back.
                        if (jsonRes.Contains("open_kms_decrypt_batch_response"))
                        {
                            decData = jsonRes["open_kms_decrypt_batch_response"] as JsonObject;
                        }
                        else if (jsonRes.Contains("open_decrypt_batch_response"))
                        {
                            decData = jsonRes["open_decrypt_batch_response"] as JsonObject;
                        }
                        if (decData != null && decData.Contains("data_decrypt_list"))
                        {
                            JsonArray data_list = decData["data_decrypt_list"] as JsonArray;
                            for (int i = 0; i < data_list.Count; i++)
                            {
                                JsonObject data_obj = data_list.GetObject(i);
                                // Items without decrypted_data are skipped, so those trades keep
                                // their masked or encrypted values.
                                if (data_obj.Contains("decrypted_data"))
                                {
                                    // The encrypted string itself is the key that finds the owning
                                    // trade. Here it matches ShopPick, Sid or Snapshot, and the
                                    // matching receiver field then gets the plain text.
                                    ReplaceDataWithEncryptedKey(trades, (string)data_obj["encrypted_data"], (string)data_obj["decrypted_data"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        if ("10019".Equals(respErrObj.Error))
                        {
                            AppCache.AddExpiredSessionKey(accessToken);
                        }
                        Utility.WriteLine(respErrObj.Message);
                    }
                }
                catch (Exception e)
                {
                    Utility.WriteLine(e.ToString());
                }
            }
        }

        /// <summary>
        /// 解密客户分配的kms加密串，包括手机号，名称（黑名单字头匹配*），地址（黑名单字眼匹配*）多条数据
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="trades"></param>
        internal static void DecryptMaskTradeDo(string accessToken, ref List<Trade> trades)
        {
            if (AppCache.IsExpiredSessionKey(accessToken))
            {
                return;
            }

            // params
            JsonArray list = new JsonArray();
            foreach (Trade trade in trades)
            {
                if (IsEncryptData(trade.ReceiverName))
                {
                    JsonObject item = new JsonObject();
                    item.Put("data_tag", trade.TradeMemo);
                    item.Put("encrypted_data", trade.ReceiverName);
                    list.Add(item);
                }
                if (IsEncryptData(trade.ReceiverMobile))
                {
                    JsonObject item = new JsonObject();
                    item.Put("data_tag", trade.TradeMemo);
                    item.Put("encrypted_data", trade.ReceiverMobile);
                    list.Add(item);
                }
                if (IsEncryptData(trade.ReceiverAddress))
                {
                    JsonObject item = new JsonObject();
                    item.Put("data_tag", trade.TradeMemo);
                    item.Put("encrypted_data", trade.ReceiverAddress);
                    list.Add(item);
                }
            }

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Timeout = 3000;
            NameValueCollection param = new NameValueCollection();
            param.Add("type", "pdd.open.decrypt.mask.batch");
            param.Add("data_type", "JSON");
            param.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());

            param.Add("data_list", list.ToString());

            param.Add("access_token", accessToken);
            param.Add("client_id", CLIENT_ID);
            param.Add("sign", SignRequest(param));

            ResponseResult res = new ResponseResult();
            res.Text = RequestApi(webClient, param);
            res.Status = webClient.StatusCode;
            webClient = null;

            // A non-OK status ends the call with no log and no message, and the trades stay as
            // they were.
            if (!res.Status.Equals(HttpStatusCode.OK))
            {
                return;
            }

            JsonObject jsonRes = new JsonObject();
            try
            {
                jsonRes.Import(new JsonTextReader(new System.IO.StringReader(res.Text)));
                ResponseError respErrObj = ParseError(jsonRes);
                if (respErrObj == null)
                {
                    // 解析数据
                    JsonObject decData = null;
                    // As in DecryptTradeDo, the KMS wrapper name is tried before the mask-batch
                    // one.
                    if (jsonRes.Contains("open_kms_decrypt_batch_response"))
                    {
                        decData = jsonRes["open_kms_decrypt_batch_response"] as JsonObject;
                    } 
                    else if (jsonRes.Contains("open_decrypt_mask_batch_response"))
                    {
                        decData = jsonRes["open_decrypt_mask_batch_response"] as JsonObject;
                    }
                    if (decData != null && decData.Contains("data_decrypt_list"))
                    {
                        JsonArray data_list = decData["data_decrypt_list"] as JsonArray;
                        for (int i = 0; i < data_list.Count; i++)
                        {
                            JsonObject data_obj = data_list.GetObject(i);
                            if (data_obj.Contains("decrypted_data"))
                            {
                                // Here the ciphertext still sits in ReceiverName, ReceiverMobile
                                // or ReceiverAddress. The replacement writes the masked text there
                                // and moves the ciphertext into ShopPick, Sid or Snapshot.
                                ReplaceDataWithEncryptedKey(trades, (string)data_obj["encrypted_data"], (string)data_obj["decrypted_data"]);
                            }
                        }
                    }
                }
                else
                {
                    if ("10019".Equals(respErrObj.Error))
                    {
                        AppCache.AddExpiredSessionKey(accessToken);
                    }
                    Utility.WriteLine(respErrObj.Message);
                }
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Finds the first trade holding encrypted_data in one of six fields, replaces the matching
        /// value and stops. Only one trade is updated per returned item, even if another trade in
        /// the batch carries the same ciphertext. The three receiver fields are checked before the
        /// three parking fields.
        /// </summary>
        private static void ReplaceDataWithEncryptedKey(List<Trade> trades, string encrypted_data, string decrypted_data)
        {
            foreach (Trade trade in trades)
            {
                // Receiver field match: the receiver field takes the new value and the old value
                // moves into its parking field, ShopPick, Sid or Snapshot.
                if (encrypted_data.Equals(trade.ReceiverName))
                {
                    trade.ReceiverName = decrypted_data;
                    trade.BuyerNick = trade.ReceiverName;
                    trade.ShopPick = encrypted_data;
                    break;
                }
                else if (encrypted_data.Equals(trade.ReceiverMobile))
                {
                    string buyMessage = decrypted_data;
                    trade.ReceiverMobile = buyMessage;
                    trade.Sid = encrypted_data;
                    break;
                }
                else if (encrypted_data.Equals(trade.ReceiverAddress))
                {
                    trade.ReceiverAddress = decrypted_data;
                    trade.Snapshot = encrypted_data;
                    break;
                }
                else if (encrypted_data.Equals(trade.ShopPick))
                {
                    trade.ReceiverName = decrypted_data;
                    trade.BuyerNick = trade.ReceiverName;
                    break;
                }
                else if (encrypted_data.Equals(trade.Sid))
                {
                    string buyMessage = decrypted_data;
                    trade.ReceiverMobile = buyMessage;
                    break;
                }
                else if (encrypted_data.Equals(trade.Snapshot))
                {
                    trade.ReceiverAddress = decrypted_data;
                    break;
                }
            }
        }

        /// <summary>
        /// 匹配数据解密过程
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsEncryptData(string data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] != data[data.Length - 1])
            {
                return false;
            }
            char sep = data[0];
            string[] nums = data.Split(new char[] { sep }, StringSplitOptions.RemoveEmptyEntries);
            long dec;
            if (nums == null || nums.Length < 2 || !long.TryParse(nums[nums.Length - 1], out dec))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the InvoiceNo of the first order that has a non-empty LogisticsCompany. It
        /// returns null when no order has one. The returned InvoiceNo itself is not checked and may
        /// be empty.
        /// </summary>
        public static string GetTradeLogistics(Trade trade)
        {
            foreach (Order order in trade.Orders)
            {
                if (!string.IsNullOrEmpty(order.LogisticsCompany))
                {
                    return order.InvoiceNo;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends each trade's receiver name, mobile and address to the KMS batch-encrypt API, three
        /// items per trade, and writes the ciphertexts back into the trades. It has no
        /// expired-token check and does not record error 10019.
        /// </summary>
        internal static void EncryptTradeDo(string accessToken, ref List<Trade> trades)
        {
            JsonArray list = new JsonArray();
            foreach (Trade trade in trades)
            {
                JsonObject data = new JsonObject();
                data.Put("search", true);
                data.Put("data", trade.ReceiverName);
                data.Put("data", trade.ReceiverName);
                // The type is "phone" for the mobile and "simple" for the name and address, and
                // every item sets search to true.
                data.Put("type", "simple");
                list.Add(data);
                data = new JsonObject();
                data.Put("search", true);
                data.Put("data", trade.ReceiverMobile);
                data.Put("type", "phone");
                list.Add(data);
                data = new JsonObject();
                data.Put("search", true);
                data.Put("data", trade.ReceiverAddress);
                data.Put("type", "simple");
                list.Add(data);
            }

            MyWebClient webClient = new MyWebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Timeout = 3000;
            NameValueCollection param = new NameValueCollection();
            param.Add("type", "pdd.open.kms.encrypt.batch");
            param.Add("data_type", "JSON");
            param.Add("timestamp", SqliteHelper.ParseTimeStamp(AppCache.SystemTime).ToString());

            param.Add("data_list", list.ToString());

            param.Add("access_token", accessToken);
            param.Add("client_id", CLIENT_ID);
            param.Add("sign", SignRequest(param));

            ResponseResult res = new ResponseResult();
            res.Text = RequestApi(webClient, param);
            res.Status = webClient.StatusCode;
            webClient = null;
            if (res.Status.Equals(HttpStatusCode.OK))
            {
                JsonObject jsonRes = new JsonObject();
                try
                {
                    jsonRes.Import(new JsonTextReader(new System.IO.StringReader(res.Text)));
                    ResponseError respErrObj = ParseError(jsonRes);
                    if (respErrObj == null)
                    {
                        if (jsonRes.Contains("open_kms_encrypt_batch_response"))
                        {
                            JsonObject data = jsonRes["open_kms_encrypt_batch_response"] as JsonObject;
                            if (data.Contains("data_encrypt_list"))
                            {
                                JsonArray data_list = data["data_encrypt_list"] as JsonArray;
                                for (int i = 0; i < data_list.Count; i++)
                                {
                                    JsonObject data_obj = data_list.GetObject(i);
                                    // An item with a non-empty error_msg is only logged, and its
                                    // field keeps its plain value.
                                    if (data_obj.Contains("error_msg") && !string.IsNullOrEmpty((string)data_obj["error_msg"]))
                                    {
                                        Utility.WriteLine(data_obj.ToString());
                                    }
                                    else if (data_obj.Contains("data_encrypt"))
                                    {
                                        // The plain text sent at the same index i is the lookup
                                        // key, so this relies on the reply list following request
                                        // order. A receiver field match then stores the ciphertext
                                        // there and moves the plain text into the parking field,
                                        // through the same swap used for decryption.
                                        ReplaceDataWithEncryptedKey(trades, (string)list.GetObject(i)["data"], (string)data_obj["data_encrypt"]);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Utility.WriteLine(respErrObj.Message);
                    }
                }
                catch (Exception e)
                {
                    Utility.WriteLine(e.ToString());
                }
            }
        }
    }
}
