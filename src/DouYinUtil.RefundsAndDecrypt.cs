/*
 * Fetches after-sale (refund) records from the Douyin shop API and maps each item into a Refund.
 * It also sends a seller's agreement on an after-sale, and decrypts the encrypted receiver name,
 * mobile and address on trades. Every remote call goes through RequestApi with an access token.
 * When the error message says the token is missing or expired, each path looks up the account's
 * TaobaoStatus, refreshes with the stored refresh token, saves the new tokens through
 * UpdateDYSessionKey, and retries. Decryption runs in two passes that share trade fields. The
 * first pass moves the cipher text into ShopPick, Sid and Snapshot and puts plaintext in the
 * receiver fields. The second pass later sends those stored ciphers to order.batchDecrypt and
 * writes full plaintext back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using System.IO;
using Top.Api.Domain;
using Top.Api.Request;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Top.Api;

namespace Evmenia.DranoNo.Windows
{
    partial class DouYinUtil
    {
        #region 售后管理
        /// <summary>
        /// Pages through afterSale.List for the window from start_update_time to the current
        /// AppCache.SystemTime, 40 items per page. With firstLoad it filters and orders by apply
        /// time; otherwise it filters and orders by update time. Refunds are collected without
        /// duplicate RefundIds. If paging stops on an error, errorMsg is set, but the refunds
        /// gathered so far are still returned.
        /// </summary>
        public static List<Refund> RequestAfterSaleList(string nick, string accessToken, DateTime start_update_time,bool firstLoad,ReportRequestTradeProgress reportProgress,out string errorMsg) {
            errorMsg = null;
            // Stays null until a refresh has been tried, then holds the result, so an "expired"
            // error triggers at most one refresh per call; the "access_token不存在" (token does not
            // exist) check is not gated by it.
            bool? refreshToken = null;
            List<Refund> refundsResult = new List<Refund>();
            // Remains -1 until a page reports a positive total; only that first positive total is
            // kept.
            int totalCount = -1;

            JsonObject sp = new JsonObject();
            // Captured once so every page request uses the same upper bound even if paging takes a
            // while.
            DateTime endUpdateTime = AppCache.SystemTime;
            JsonArray orderByArry = new JsonArray();
            if (firstLoad)
            {
                // Both bounds are sent as ParseTimeStamp's value divided by 1000, e.g.
                // 1,700,000,000,000 becomes 1,700,000,000.
                sp.Put("start_time", Utility.ParseTimeStamp(start_update_time) / 1000);
                sp.Put("end_time", Utility.ParseTimeStamp(endUpdateTime) / 1000);
                orderByArry.Add("apply_time asc");
            }
            else
            {
                sp.Put("update_start_time", Utility.ParseTimeStamp(start_update_time)/1000);
                sp.Put("update_end_time", Utility.ParseTimeStamp(endUpdateTime) / 1000);
                orderByArry.Add("update_time asc");
            }
            Utility.WriteLine("RequestafterSaleList nick:" + nick + ",start_time=" + start_update_time + ",end_time=" + endUpdateTime);
            // The ascending sort on the same time field used in the filter keeps page order
            // stable, and lastModified then shows how far paging got.
            sp.Put("order_by", orderByArry);
            sp.Put("size", 40);
            // At most 1250 pages × 40 = 50,000 records, the same ceiling the progress report
            // clamps to.
            for (int p = 0; p < 1250; p++)
            {
                // The same sp object is reused, so only the page number changes between requests;
                // pages are zero-based.
                sp.Put("page", p);
                ResponseResult r = RequestApi(sp, "afterSale.List", accessToken);
                if(r.Status.Equals(System.Net.HttpStatusCode.OK)){
                    JsonObject json = new JsonObject();
                    try
                    {
                        json.Import(new JsonTextReader(new StringReader(r.Text)));
                        ResponseError e = ParseError(json);

                        if (e == null)
                        {
                            // A response without data moves on to the next page instead of ending
                            // the loop.
                            if (!json.Contains("data"))
                            {
                                continue;
                            }
                            JsonObject scroll = json["data"] as JsonObject;
                            // A total is read only while no positive total is known; later pages
                            // cannot change it.
                            if (scroll.Contains("total") && totalCount <= 0)
                            {
                                totalCount = Utility.ParseInt(scroll["total"].ToString());
                            }
                            // A zero or missing total on the first page ends paging with an empty
                            // result and no error.
                            if (totalCount <= 0)
                            {
                                break;
                            }
                            if (!scroll.Contains("items"))
                            {
                                continue;
                            }
                            JsonArray trades = scroll["items"] as JsonArray;
                            // Raw item count of this page; a count below 40 marks the last page at
                            // the check further down.
                            int thisTradeCount = trades.Count;
                            string lastModified = null;
                            for (int i = 0; i < trades.Count; i++)
                            {
                                Refund refundsBody = ParseTbRefund(nick,trades.GetObject(i));
                                // Items that failed to parse (RefundId 0) or already seen on an
                                // earlier page are dropped, so the list has one entry per
                                // RefundId.
                                if (refundsBody != null && refundsBody.RefundId > 0 && !ExistsRid(refundsResult, refundsBody.RefundId))
                                {
                                    refundsResult.Add(refundsBody);
                                    if (reportProgress != null)
                                    {
                                        // Clamped to the 50,000 that the page limit can deliver,
                                        // e.g. a reported total of 62,000 is reported as 50,000.
                                        int totalResults = totalCount;
                                        if (totalResults > 50000)
                                        {
                                            totalResults = 50000;
                                        }
                                        reportProgress(totalResults, refundsResult.Count);
                                    }
                                    // lastModified only feeds the log line below; it tracks the
                                    // time field that matches the sort order.
                                    if (firstLoad)
                                    {
                                        lastModified = refundsBody.Created;
                                    }
                                    else
                                    {
                                        lastModified = refundsBody.Modified;
                                    }
                                }
                            }
                            Utility.WriteLine("p=" + p + " " + (firstLoad ? "created" : "modified") + "=" + lastModified + " count=" + trades.Count + " finish=" + refundsResult.Count + " total=" + totalCount);
                            // Paging continues only after a full page while fewer than the total
                            // are collected; e.g. total 95 gives 40 and 80 after pages 0 and 1,
                            // then page 2 returns 15 and the loop breaks.
                            if (thisTradeCount >= 40 && refundsResult.Count < totalCount)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // Token problems are recognised only by the text of the error message.
                            if (e.Message.Contains("access_token不存在") || (e.Message.Contains("access_token已过期") && !refreshToken.HasValue))
                            {
                                // RefreshTokenOk may replace accessToken through ref, so the
                                // retried page uses the new token.
                                refreshToken = RefreshTokenOk(nick, ref accessToken);
                                if (refreshToken.HasValue && refreshToken.Value)
                                {
                                    // 重试本页
                                    p--;
                                    continue;
                                }
                            }
                            // Reached for any other API error or when the refresh fails; paging
                            // stops with this message.
                            errorMsg = e.Message;
                        }
                        // A successful page that does not meet the continue condition also ends
                        // the loop here, as does any error path.
                        break;

                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                        // A parse or mapping exception aborts the remaining pages; refunds already
                        // collected are still returned.
                        errorMsg = "异常中断：" + ex.Message;
                        break;
                    }
                }else{
                    // A non-200 HTTP status stops paging, with the message built from the status
                    // code.
                    errorMsg = "无法访问抖音服务：" + Utility.ParseError(r.Status).Error;
                    // 服务器异常，请稍后重试
                    break;
                }
            }
            return refundsResult;
        }
        #endregion
        #region 售后退货管理
        /// <summary>
        /// Fetches the first page (up to 40) of after-sales for one order id and maps them like the
        /// list call. On a token error it refreshes and returns the result of calling itself again
        /// with the new token. Other errors leave errorMsg set and return what was parsed.
        /// </summary>
        public static List<Refund> RequestAfterSale(string nick, string accessToken, string tid, out string errorMsg) {
            errorMsg = null;
            List<Refund> result = new List<Refund>();
            JsonObject sp = new JsonObject();
            sp.Put("order_id", tid);
            sp.Put("page", 0);
            sp.Put("size", 40);
            ResponseResult r = RequestApi(sp, "afterSale.List", accessToken);
            if (r.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError e = ParseError(json);

                    if (e == null)
                    {
                        if (json.Contains("data"))
                        {
                            JsonObject data = json["data"] as JsonObject;
                            if (data.Contains("items"))
                            {
                                JsonArray items = data["items"] as JsonArray;
                                for (int i = 0; i < items.Count; i++)
                                {
                                    Refund refund = ParseTbRefund(nick, items.GetObject(i));

                                    if (refund != null && refund.RefundId > 0 && !ExistsRid(result, refund.RefundId))
                                    {
                                        result.Add(refund);
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        if (e.Message.Contains("access_token不存在") || e.Message.Contains("access_token已过期"))
                        {
                            TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                // A refresh is tried only while the current time is before the
                                // stored refresh-token expiry.
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    DYToken token = RefreshToken(nick, ts.RefreshToken,out err);
                                    if (token != null)
                                    {
                                        ts.SessionKey = token.access_token;
                                        // The access-token expiry becomes now plus expires_in
                                        // seconds, e.g. 3600 gives one hour after SystemTime;
                                        // RefreshExpires is kept unchanged.
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds((int)token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        // Saving the new tokens lets later calls that look up this
                                        // account use them.
                                        UpdateDYSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                        return RequestAfterSale(nick, accessToken, tid,out err);
                                    }
                                }
                            }
                        }
                        errorMsg = e.Message;
                    }

                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    errorMsg ="服务器响应异常：" + ex.Message;
                }
            }
            else
            {
                errorMsg = "无法访问抖音服务：" + Utility.ParseError(r.Status).Error;
                // 服务器异常，请稍后重试
            }
            return result;
        }

        /// <summary>
        /// Maps one afterSale.List item to a Refund. It always returns a Refund object. When
        /// aftersale_info is absent, only SellerNick is set and RefundId stays 0, and both callers
        /// then discard the item through their RefundId &gt; 0 check.
        /// </summary>
        private static Refund ParseTbRefund(string nick,JsonObject json)
        {
            Refund refundsBody = new Refund();
            // Ensures the seller nick carries the "DY:" prefix exactly once, e.g. "shop" becomes
            // "DY:shop" and "DY:shop" stays as is.
            if (nick.StartsWith("DY:"))
            {
                refundsBody.SellerNick = nick;
            }
            else
            {
                refundsBody.SellerNick = "DY:" + nick;
            }
            if (json.Contains("aftersale_info"))
            {
                JsonObject info = json["aftersale_info"] as JsonObject;
                refundsBody.RefundId = GetLongValue(info["aftersale_id"]);
                refundsBody.Tid = GetLongValue(info["related_id"]);
                // The buyer nick is filled with the related order id as text.
                refundsBody.BuyerNick = refundsBody.Tid.ToString();
                int status = GetIntValue(info["aftersale_status"]);
                // The numeric status is converted through ParseRefundStatusV2, but the raw number
                // is still used for the status 11 check below.
                string sr = ParseRefundStatusV2(status.ToString());
                refundsBody.Status = sr;
                int afterType = GetIntValue(info["aftersale_type"]);
                // AlipayNo carries the raw after-sale type number as text.
                refundsBody.AlipayNo = afterType.ToString();
                // Types 1, 2, 6 and 7 are treated as involving no goods return; every other value,
                // including 0 from a missing field, counts as a return.
                if (afterType == 1 || afterType == 2 || afterType == 6|| afterType ==7)
                {
                    refundsBody.HasGoodReturn = false;
                }
                else
                {
                    refundsBody.HasGoodReturn = true;
                }
                // Timestamps are converted with Utility.ParseDateTime and stored as "yyyy-MM-dd
                // HH:mm:ss" strings.
                refundsBody.Created = Utility.ParseDateTime(GetLongValue(info["apply_time"])).ToString("yyyy-MM-dd HH:mm:ss");
                refundsBody.Modified = Utility.ParseDateTime(GetLongValue(info["update_time"])).ToString("yyyy-MM-dd HH:mm:ss");
                long timeoutStamp = GetLongValue(info["status_deadline"]);
                // The reminder timeout object is created only for a positive deadline; otherwise
                // RefundRemindTimeout is left unset.
                if (timeoutStamp > 0)
                {
                    refundsBody.RefundRemindTimeout = new RefundRemindTimeout();
                    refundsBody.RefundRemindTimeout.ExistTimeout = true;
                    refundsBody.RefundRemindTimeout.Timeout = Utility.ParseDateTime(timeoutStamp).ToString("yyyy-MM-dd HH:mm:ss");
                }
                refundsBody.Sid = GetStringValue(info["return_logistics_code"]);
                refundsBody.CompanyName = GetStringValue(info["return_logistics_company_name"]);
                refundsBody.ShippingType = "express";

                // GoodStatus is set only in two cases: no goods received, or goods received while
                // the status is 11, split by whether a return tracking number exists. Any other
                // received state leaves it unset.
                int gotPkg = GetIntValue(info["got_pkg"]);
                if (gotPkg < 1)
                {
                    // 是否收到货 0：未收到货，1：已收到货
                    refundsBody.GoodStatus = "BUYER_NOT_RECEIVED";
                }
                else if (status == 11)
                {
                    // 11：买家退货中
                    if (string.IsNullOrEmpty(refundsBody.Sid))
                    {
                        refundsBody.GoodStatus = "BUYER_RECEIVED";
                    }
                    else
                    {
                        refundsBody.GoodStatus = "BUYER_RETURNED_GOODS";
                    }
                }

                // text_part sits beside aftersale_info in the item. Desc starts with the
                // after-sale type label.
                if (json.Contains("text_part")) { 
                    JsonObject textPart = json["text_part"] as JsonObject;
                    refundsBody.Reason = GetStringValue(textPart["reason_text"]);
                    refundsBody.Desc = "售后类型:" + GetStringValue(textPart["aftersale_type_text"]);
                }
                // A remark is appended to Desc with a comma separator only when Desc already has
                // text.
                string remark = GetStringValue(info["remark"]);
                if (!string.IsNullOrEmpty(remark))
                {
                    if (!string.IsNullOrEmpty(refundsBody.Desc))
                    {
                        refundsBody.Desc += ",";
                    }
                    refundsBody.Desc += "备注:"+remark;
                }

                // CsStatus is 1 when arbitrate_status is 0. Otherwise it is 2, and Desc notes that
                // platform customer service has stepped in, joined with "--".
                int arbitrateStatus = GetIntValue(info["arbitrate_status"]);
                if (arbitrateStatus == 0)
                {
                    refundsBody.CsStatus = 1;
                }
                else
                {
                    refundsBody.CsStatus = 2;
                    if (!string.IsNullOrEmpty(refundsBody.Desc))
                    {
                        refundsBody.Desc += "--";
                    }
                    refundsBody.Desc += "平台客服已介入";
                }
                 
                // Amounts come as integers in cents and are divided by 100, e.g. refund_amount
                // 1999 becomes "19.99".
                refundsBody.RefundFee = (GetIntValue(info["refund_amount"]) / 100F).ToString();

                if (json.Contains("order_info"))
                {
                    JsonObject order = json["order_info"] as JsonObject;
                    // Only the first related order is used, even if the after-sale covers several.
                    order = (order["related_order_info"] as JsonArray).GetObject(0);
                    refundsBody.Oid = GetLongValue(order["sku_order_id"]);
                    refundsBody.NumIid = GetLongValue(order["product_id"]);
                    refundsBody.Title = GetStringValue(order["product_name"]);
                    double totalPrice = GetIntValue(order["pay_amount"]) / 100F;
                    refundsBody.TotalFee = totalPrice.ToString();
                    refundsBody.Num = GetLongValue(order["aftersale_item_num"]);
                    refundsBody.Price = (GetIntValue(order["price"]) / 100F).ToString();
                    refundsBody.OuterId = GetStringValue(json["shop_sku_code"]);
                    // Spec values are joined by spaces and appended to the title in parentheses,
                    // e.g. title "Shirt" with values "Red" and "XL" becomes "Shirt(Red XL)".
                    if (order.Contains("sku_spec")) {
                        JsonArray sku_specArry = order["sku_spec"] as JsonArray;
                        if (sku_specArry != null && sku_specArry.Count > 0)
                        {
                            StringBuilder attr = new StringBuilder();
                            for (int i = 0; i < sku_specArry.Count; i++)
                            {
                                JsonObject spec = sku_specArry.GetObject(i);
                                if (attr.Length > 0)
                                {
                                    attr.Append(" ");
                                }
                                attr.Append(spec["value"]);
                            }
                            refundsBody.Title += "(" + attr + ")";
                        }
                    }
                    refundsBody.OrderStatus = ParseStatus(order["order_status"].ToString());
                }
            }
            return refundsBody;
        }

        /// <summary>
        /// Linear scan used for de-duplication by RefundId; each call costs time proportional to
        /// the refunds collected so far.
        /// </summary>
        private static bool ExistsRid(List<Refund> refundsResult, long rid)
        {
            foreach (Refund refund in refundsResult)
            {
                if (refund.RefundId.Equals(rid))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
        #region 卖家同意退款
        /// <summary>
        /// Sends afterSale.operate for one after-sale, with type 111 when goods are returned and
        /// 201 otherwise, and updateTime passed through unchanged. It returns null on success, or
        /// an error text: the API message, the exception message, or the HTTP status message. On a
        /// token error it refreshes and returns the result of calling itself again.
        /// </summary>
        public static string AgreeRefund(string accessToken,long aftersaleId,bool hasGoodReturn,long updateTime,string operatorName) {
            JsonObject sp = new JsonObject();
            if (hasGoodReturn)
            {
                sp.Put("type", 111);
            }
            else
            {
                sp.Put("type", 201);
            }
            JsonArray itemsArry = new JsonArray();
            JsonObject item = new JsonObject();
            item.Put("aftersale_id", aftersaleId);
            item.Put("remark", operatorName + " 同意退款");
            item.Put("update_time", updateTime);
            itemsArry.Add(item);
            sp.Put("items", itemsArry);
            ResponseResult r = RequestApi(sp, "afterSale.operate", accessToken);
            if (r.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError e = ParseError(json);
                    if (e == null)
                    {
                        // 通过
                        return null;
                    }
                    else
                    {
                        if (e.Message.Contains("access_token不存在") || e.Message.Contains("access_token已过期"))
                        {
                            // No nick is passed in, so the account is looked up by the current
                            // access token.
                            TaobaoStatus ts = AppCache.FindTaobaoStatus(11, accessToken);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    DYToken token = RefreshToken(ts.Nick, ts.RefreshToken, out err);
                                    if (token != null)
                                    {
                                        ts.SessionKey = token.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds((int)token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        UpdateDYSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                        return AgreeRefund(accessToken,aftersaleId,hasGoodReturn, updateTime,operatorName);
                                    }
                                }
                            }
                        }
                        // Returned for non-token errors and when the refresh could not run or
                        // failed.
                        return e.Message;
                    }

                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    // Parse failures are reported to the caller as the exception message rather
                    // than thrown.
                    return ex.Message;
                }
            }
            else
            {
                return "无法访问抖音服务：" + Utility.ParseError(r.Status).Error;
                // 服务器异常，请稍后重试
            }
        }
        #endregion
        #region 解密手机号

        /// <summary>
        /// ~EncryptData~original_order_id
        /// or
        /// #EncryptData#op_order_id
        /// or
        /// $EncryptData$op_order_id
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsEncryptData(string data) {
            const char PREFIX_PRE_AFTER = '#';
            const char PREFIX_PRE_POST = '$';
            // Anything shorter than 44 characters is rejected before the structure is checked.
            if (data == null || data.Length < 44)
            {
                return false;
            }
            // The first character is the delimiter and must also close the string.
            if (data[0] != data[data.Length - 1])
            {
                return false;
            }
            char p = data[0];
            // Splitting on the delimiter drops empty pieces; the last piece must parse as a long.
            // E.g. "#" + 40 characters + "#12#" splits into the 40-character piece and "12", so o
            // = 12.
            string[] ou = data.Split(new char[] { p }, StringSplitOptions.RemoveEmptyEntries);
            if (ou == null || ou.Length < 2 || !long.TryParse(ou[ou.Length - 1], out long o))
            {
                return false;
            }
            // Only '#' and '$' pass; any other delimiter, including '~', yields false. The string
            // must also have two or three pieces and a positive trailing number.
            if (p == PREFIX_PRE_AFTER || p == PREFIX_PRE_POST)
            {
                if (ou.Length == 2 || ou.Length == 3)
                {
                    if (o > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        [Obsolete]
        public static string GetReceiverIndex(string data) {
            // For input that IsEncryptData accepts, returns one piece between the delimiters;
            // anything else is returned unchanged.
            const char PREFIX_POSTPOSITIVE = '~';
            if (IsEncryptData(data))
            {
                char p = data[0];
                string[] ou = data.Split(new char[] { p }, StringSplitOptions.RemoveEmptyEntries);
                // Because IsEncryptData accepts only '#' and '$', this '~' branch is never taken,
                // and accepted input returns the first piece.
                if (p.Equals(PREFIX_POSTPOSITIVE))
                {
                    return ou[1];
                }
                else
                {
                    return ou[0];
                }
            }
            return data;
        }

        /// <summary>
        /// Writes one decrypted value into the first trade whose Tid matches, identified by
        /// comparing the cipher text with the trade's fields. A match in ReceiverName,
        /// ReceiverMobile or ReceiverAddress replaces the field and stores the cipher in ShopPick,
        /// Sid or Snapshot. A match in those stored fields only refreshes the plaintext. The final
        /// break means only the first trade with that Tid is examined, even when nothing matches.
        /// </summary>
        private static void ReplaceDataWithEncryptedKey(List<Trade> trades, long tid,string encrypted_data, string decrypted_data)
        {
            foreach (Trade trade in trades)
            {
                if (trade.Tid.Equals(tid))
                {
                    if (encrypted_data.Equals(trade.ReceiverName))
                    {
                        trade.ReceiverName = decrypted_data;
                        trade.BuyerNick = trade.ReceiverName;
                        // Storing the cipher here is what lets DecryptTrades find and re-decrypt
                        // this value later.
                        trade.ShopPick = encrypted_data;
                        break;
                    }
                    else if (encrypted_data.Equals(trade.ReceiverMobile))
                    {
                        string mobileOu = decrypted_data;
                        trade.ReceiverMobile = mobileOu;
                        trade.Sid = encrypted_data;
                        break;
                    }
                    else if (encrypted_data.Equals(trade.ReceiverAddress))
                    {
                        trade.ReceiverAddress = decrypted_data;
                        trade.Snapshot = encrypted_data;
                        if (tid == 4854235135321875894)
                        {
                            Utility.WriteLine(encrypted_data);
                        }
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
                        string mobileOu = decrypted_data;
                        trade.ReceiverMobile = mobileOu;
                        break;
                    }
                    else if (encrypted_data.Equals(trade.Snapshot))
                    {
                        trade.ReceiverAddress = decrypted_data;
                        break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Handles DY trades whose ReceiverName is still encrypted. If AreaId carries three
        /// newline-separated lines, those are used directly as name, mobile and address, and the
        /// ciphers are stored in ShopPick, Sid and Snapshot without any API call. Other trades are
        /// grouped by seller nick and sent to DecryptMaskTradeDo in batches of 16. Nicks without a
        /// TaobaoStatus are skipped.
        /// </summary>
        internal static void DecryptMaskTrades(ref List<Trade> trades)
        {
            Dictionary<string, List<Trade>> dnickTrades = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("DY:"))
                {
                    if (trade.Tid == 6920394343686936020)
                    {
                        Utility.WriteLine(trade.AreaId);
                    }
                    if (IsEncryptData(trade.ReceiverName))
                    {
                        if (!string.IsNullOrEmpty(trade.AreaId) && trade.AreaId.Contains("\n"))
                        {
                            // E.g. "name\nmobile\naddress" splits into exactly three parts; any
                            // other count falls through to the API path.
                            string[] addr = trade.AreaId.Split(new char[] { '\n' });
                            if (addr.Length == 3)
                            {
                                trade.ShopPick = trade.ReceiverName;
                                trade.ReceiverName = addr[0];
                                trade.BuyerNick = trade.ReceiverName;
                                trade.Sid = trade.ReceiverMobile;
                                trade.ReceiverMobile = addr[1];
                                trade.Snapshot = trade.ReceiverAddress;
                                trade.ReceiverAddress = addr[2];
                                // Locally resolved trades are not added to the API batches.
                                continue;
                            }
                        }
                        if (!dnickTrades.ContainsKey(trade.SellerNick))
                        {
                            dnickTrades[trade.SellerNick] = new List<Trade>();
                        }
                        dnickTrades[trade.SellerNick].Add(trade);
                    }
                }
            }
            foreach (string nick in dnickTrades.Keys)
            {
                TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                if (ts == null)
                {
                    continue;
                }
                List<Trade> dTrades = new List<Trade>();
                foreach (Trade trade in dnickTrades[nick])
                {
                    dTrades.Add(trade);
                    // Batches hold 16 trades, e.g. 35 trades go out as 16, 16 and 3.
                    if (dTrades.Count >= 16)
                    {
                        DecryptMaskTradeDo(ts.Nick, ts.SessionKey, ref dTrades);
                        // The batch list is reused after each call, so the callee must finish with
                        // it before returning.
                        dTrades.Clear();
                    }
                }
                if (dTrades.Count > 0)
                {
                    DecryptMaskTradeDo(ts.Nick, ts.SessionKey, ref dTrades);
                }
            }
        }
        /// <summary>
        /// Builds one cipher_infos entry for each of name, mobile and address that is still
        /// encrypted, so at most 48 entries for 16 trades, each tagged with the Tid. It calls
        /// order.batchSensitive and maps each returned decrypt_text back through
        /// ReplaceDataWithEncryptedKey. HTTP failures are ignored, and other API errors are only
        /// logged.
        /// </summary>
        internal static void DecryptMaskTradeDo(string nick,string accessToken, ref List<Trade> trades) {
            JsonArray cipher_infos = new JsonArray();
            foreach(Trade trade in trades){
                if (IsEncryptData(trade.ReceiverName))
                {
                    JsonObject item = new JsonObject();
                    item.Put("auth_id", trade.Tid.ToString());
                    item.Put("cipher_text", trade.ReceiverName);
                    cipher_infos.Add(item);
                }
                if (IsEncryptData(trade.ReceiverMobile))
                {
                    JsonObject item = new JsonObject();
                    item.Put("auth_id", trade.Tid.ToString());
                    item.Put("cipher_text", trade.ReceiverMobile);
                    cipher_infos.Add(item);
                }
                if (IsEncryptData(trade.ReceiverAddress))
                {
                    JsonObject item = new JsonObject();
                    item.Put("auth_id", trade.Tid.ToString());
                    item.Put("cipher_text", trade.ReceiverAddress);
                    cipher_infos.Add(item);
                }
            }
            JsonObject sp = new JsonObject();
            sp.Put("cipher_infos", cipher_infos);

            ResponseResult r = RequestApi(sp, "order.batchSensitive", accessToken);
            if (r.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError e = ParseError(json);
                    if (e == null)
                    {
                        JsonObject data = null;
                        if (json.Contains("data"))
                        {
                            data = json["data"] as JsonObject;
                        }
                        if (data != null && data.Contains("decrypt_infos"))
                        {
                            JsonArray decItems = data["decrypt_infos"] as JsonArray;
                            for (int i = 0; i < decItems.Count; i++)
                            {
                                JsonObject decItem = decItems.GetObject(i);
                                if (decItem.Contains("decrypt_text"))
                                {
                                    // auth_id echoes the Tid sent as a string, and is parsed back
                                    // to find the trade.
                                    long tid = long.Parse((string)decItem["auth_id"]);
                                    // The returned cipher_text selects which field receives the
                                    // plaintext.
                                    ReplaceDataWithEncryptedKey(trades, tid, (string)decItem["cipher_text"], (string)decItem["decrypt_text"]);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (e.Message.Contains("access_token不存在") || e.Message.Contains("access_token已过期"))
                        {
                            TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    DYToken token = RefreshToken(nick, ts.RefreshToken, out err);
                                    if (token != null)
                                    {
                                        ts.SessionKey = token.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds((int)token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        UpdateDYSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                        // The retry rebuilds the request from the same trades;
                                        // fields already replaced are no longer encrypted and are
                                        // not sent again.
                                        DecryptMaskTradeDo(nick, accessToken, ref trades);
                                    }
                                }
                            }
                        }
                        // The error text is logged even when the retry above has run.
                        Utility.WriteLine(e.Message);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }
        /// <summary>
        /// 解密抖店交易的收货人信息
        /// </summary>
        /// <param name="trades"></param>
        internal static void DecryptTrades(ref List<Trade> trades)
        {
            // Selects DY trades that hold a stored cipher in ShopPick and whose mobile still
            // contains '*', i.e. trades left with masked plaintext by the first pass. They are
            // then grouped by seller nick and batched by 16 exactly like DecryptMaskTrades.
            Dictionary<string, List<Trade>> dnickTrades = new Dictionary<string, List<Trade>>();
            foreach (Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("DY:"))
                {
                    if (IsEncryptData(trade.ShopPick) && trade.ReceiverMobile != null && trade.ReceiverMobile.Contains("*"))
                    {
                        if (!dnickTrades.ContainsKey(trade.SellerNick))
                        {
                            dnickTrades[trade.SellerNick] = new List<Trade>();
                        }
                        dnickTrades[trade.SellerNick].Add(trade);
                    }
                }
            }
            foreach (string nick in dnickTrades.Keys)
            {
                TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
                if (ts == null)
                {
                    continue;
                }
                List<Trade> dTrades = new List<Trade>();
                foreach (Trade trade in dnickTrades[nick])
                {
                    dTrades.Add(trade);
                    if (dTrades.Count >= 16)
                    {
                        DecryptTradeDo(ts.Nick, ts.SessionKey, ref dTrades);
                        dTrades.Clear();
                    }
                }
                if (dTrades.Count > 0)
                {
                    DecryptTradeDo(ts.Nick, ts.SessionKey, ref dTrades);
                }
            }
        }

        /// <summary>
        /// Sends the stored ciphers from ShopPick, Sid and Snapshot to order.batchDecrypt, with
        /// event, shop and organ headers. Results land through the ShopPick, Sid and Snapshot
        /// branches of ReplaceDataWithEncryptedKey. After a successful response with decrypt_infos,
        /// every Tid in the batch is reported as viewed, whether or not its values came back.
        /// </summary>
        internal static void DecryptTradeDo(string nick,string accessToken, ref List<Trade> trades) {
            TaobaoStatus ts = AppCache.FindTaobaoStatus(nick);
            JsonArray cipher_infos = new JsonArray();
            foreach (Trade trade in trades)
            {
                if (IsEncryptData(trade.ShopPick))
                {
                    JsonObject item = new JsonObject();
                    item.Put("auth_id", trade.Tid.ToString());
                    item.Put("cipher_text", trade.ShopPick);
                    cipher_infos.Add(item);
                }
                if (IsEncryptData(trade.Sid))
                {
                    JsonObject item = new JsonObject();
                    item.Put("auth_id", trade.Tid.ToString());
                    item.Put("cipher_text", trade.Sid);
                    cipher_infos.Add(item);
                }
                if (IsEncryptData(trade.Snapshot))
                {
                    JsonObject item = new JsonObject();
                    item.Put("auth_id", trade.Tid.ToString());
                    item.Put("cipher_text", trade.Snapshot);
                    cipher_infos.Add(item);
                }
            }
            JsonObject sp = new JsonObject();
            sp.Put("cipher_infos", cipher_infos);
            Dictionary<string, string> customHeaders = new Dictionary<string, string>();
            // The event id is fetched once, so the same id appears in the request header and in
            // the security-event report below.
            string eventId = RequestEscEventId();
            customHeaders["doudian-event-id"] =eventId;
            if (ts != null)
            {
                // Shop id falls back to "0" when no account is found for the nick.
                customHeaders["doudian-shop-id"] = ts.UserId.ToString();
            }
            else
            {
                customHeaders["doudian-shop-id"] = "0";
            }
            customHeaders["doudian-organ-id"] = Utility.Ticket.OrganId;
            ResponseResult r = RequestApi(sp, "order.batchDecrypt", accessToken, null, customHeaders);
            if (r.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(r.Text)));
                    ResponseError e = ParseError(json);
                    if (e == null)
                    {
                        JsonObject data = null;
                        if (json.Contains("data"))
                        {
                            data = json["data"] as JsonObject;
                        }
                        if (data != null && data.Contains("decrypt_infos"))
                        {
                            JsonArray decItems = data["decrypt_infos"] as JsonArray;
                            for (int i = 0; i < decItems.Count; i++)
                            {
                                JsonObject decItem = decItems.GetObject(i);
                                if (decItem.Contains("decrypt_text"))
                                {
                                    long tid = long.Parse((string)decItem["auth_id"]);
                                    ReplaceDataWithEncryptedKey(trades, tid, (string)decItem["cipher_text"], (string)decItem["decrypt_text"]);
                                }
                            }
                            // Collects every trade in the batch, not only those with a
                            // decrypt_text.
                            List<long> tradeTids = new List<long>();
                            foreach (Trade trade in trades)
                            {
                                tradeTids.Add(trade.Tid);
                            }
                            ReportOrderQuery(accessToken, tradeTids, "view_order", true);
                            // The shop id reported is the same header value sent with the decrypt
                            // request.
                            ReportOrderSecurityEventDo(accessToken, eventId, customHeaders["doudian-shop-id"], tradeTids, 6, true);
                        }
                    }
                    else
                    {
                        if (e.Message.Contains("access_token不存在") || e.Message.Contains("access_token已过期"))
                        {
                            // Uses the account found at the start of this call; without one, no
                            // refresh is attempted.
                            if (ts != null && !string.IsNullOrEmpty(ts.RefreshToken))
                            {
                                if (AppCache.SystemTime.CompareTo(ts.RefreshExpires) < 0)
                                {
                                    string err = null;
                                    DYToken token = RefreshToken(nick, ts.RefreshToken, out err);
                                    if (token != null)
                                    {
                                        ts.SessionKey = token.access_token;
                                        ts.R2Expires = AppCache.SystemTime.AddSeconds((int)token.expires_in);
                                        ts.RefreshToken = token.refresh_token;
                                        UpdateDYSessionKey(ts.UserId, ts.SessionKey, ts.RefreshToken, ts.R2Expires, ts.RefreshExpires);
                                        accessToken = token.access_token;
                                        // The retry starts a new call, which requests a fresh
                                        // event id.
                                        DecryptTradeDo(nick, accessToken, ref trades);
                                    }
                                }
                            }
                        }
                        // The error text is logged even when the retry above has run.
                        Utility.WriteLine(e.Message);
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }
        #endregion
    }
}
