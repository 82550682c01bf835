/*
 * Moves marketplace order, refund and receiver data through the platform's open API and through a
 * signed form post to a decryption service, writing the results back onto the caller's Trade and
 * Refund objects. Encrypted buyer and receiver fields are batched in an EncryptedContainer, posted
 * with an MD5 signature built by SignTopRequest, and copied back by matching seller nick and id.
 * Receiver decryption, receiver search, merge checks, once-tokens, secret-number extension and
 * open-uid lookup each build a TopClient from the app key, the app secret and, where needed, a
 * shop session key found through AppCache. Several calls store "[NONE]" as a shop's session key on
 * error code "27", and later length checks in this class then treat that shop as no longer
 * authorized. The remaining helpers parse SKU text, read and write keys in the JSON TradeAttr
 * string, work out a last-ship time per trade and copy an Order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;
using Jayrock.Json;
using System.Security.Cryptography;
using System.Collections.Specialized;
using System.Text;
using Top.Api.Security;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Properties;
using System.Net;
using System.Text.RegularExpressions;

namespace Evmenia.DranoNo.Windows
{
    class TopUtil
    {
        /// <summary>
        /// Collects the encrypted fields of the given trades into one container and sends it for
        /// decryption in chunks, so the Trade objects in the list are updated in place and the list
        /// itself is never replaced.
        /// </summary>
        internal static void DecryptTrades(ref List<Trade> trades)
        {
            int maxExecuteTimes = 1000;//大于3000要超时
            // One container is reused for every chunk; it maps each seller nick to the trades
            // collected for it.
            EncryptedContainer bag = new EncryptedContainer();
            for (int i = 0; i < trades.Count; i++)
            {
                //临时分销单要处理
                bool isFenXiao = trades[i].SellerNick.IndexOf(":") <= 0 && !("TRADE_CLOSED_BY_TAOBAO".Equals(trades[i].Status));
                // Trades whose seller nick contains ":" after its first character, or whose status
                // is "TRADE_CLOSED_BY_TAOBAO", are skipped. For example, "shop" passes (IndexOf is
                // -1), while "shop:sub" is skipped (IndexOf is 4).
                if (isFenXiao)
                {
                    // The entry keeps a reference to the original trade, which is how the
                    // decrypted values later find their way back to it.
                    EncryptedData data = new EncryptedData();
                    data.id = trades[i].Tid;
                    data.trade = trades[i];
                    // A field is copied only if SecurityClient recognizes it as encrypted data of
                    // the given kind, so plain values are neither sent nor overwritten; only the
                    // mobile number is checked with the "phone" kind.
                    if (!string.IsNullOrEmpty(trades[i].BuyerNick) && SecurityClient.IsEncryptData(trades[i].BuyerNick, "simple"))        //加密字符串必须是“2:”开始，以“==”结尾，加密算法简单替换
                    {
                        data.buyer_nick = trades[i].BuyerNick;
                    }
                    if (!string.IsNullOrEmpty(trades[i].ReceiverName) && SecurityClient.IsEncryptData(trades[i].ReceiverName, "simple"))
                    {
                        data.receiver_name = trades[i].ReceiverName;
                    }
                    if (!string.IsNullOrEmpty(trades[i].ReceiverMobile) && SecurityClient.IsEncryptData(trades[i].ReceiverMobile, "phone"))     //加密字符串必须是1xx开始，以“==”结尾，加密算法RSAPhone
                    {
                        data.receiver_mobile = trades[i].ReceiverMobile;
                    }
                    if (!string.IsNullOrEmpty(trades[i].ReceiverPhone) && SecurityClient.IsEncryptData(trades[i].ReceiverPhone, "simple"))
                    {
                        data.receiver_phone = trades[i].ReceiverPhone;
                    }
                    if (!string.IsNullOrEmpty(trades[i].ReceiverAddress) && SecurityClient.IsEncryptData(trades[i].ReceiverAddress, "simple"))
                    {
                        data.receiver_address = trades[i].ReceiverAddress;
                    }
                    if (!string.IsNullOrEmpty(trades[i].BuyerEmail) && SecurityClient.IsEncryptData(trades[i].BuyerEmail, "simple"))
                    {
                        data.buyer_email = trades[i].BuyerEmail;
                    }
                    if (!string.IsNullOrEmpty(trades[i].BuyerAlipayNo) && SecurityClient.IsEncryptData(trades[i].BuyerAlipayNo, "simple"))
                    {
                        data.buyer_alipay_no = trades[i].BuyerAlipayNo;
                    }
                    if (!string.IsNullOrEmpty(trades[i].EncryptAlipayId) && SecurityClient.IsEncryptData(trades[i].EncryptAlipayId, "simple"))
                    {
                        data.encrypt_alipay_id = trades[i].EncryptAlipayId;
                    }
                    // The entry is added only if at least one field was copied, as decided by
                    // IsEmpty, so trades with no encrypted data are never posted.
                    if (!data.IsEmpty())
                    {
                        bag.AddData(trades[i].SellerNick, data);
                    }
                    // Once the row count reaches 1000, this chunk is sent and the seller map is
                    // cleared so that the next trades start a new chunk.
                    if (bag.RowCount >= maxExecuteTimes)
                    {
                        RequestDecryptTradeDo(bag);
                        bag.DataSet.Clear();
                    }
                }
            }
            // Sends whatever the last partial chunk holds; a list that never reached 1000 rows is
            // sent only here.
            if (bag.RowCount > 0)
            {
                RequestDecryptTradeDo(bag);
            }
        }

        /// <summary>
        /// Posts the container's JSON to the decryption page and, on an HTTP 200 with a non-empty
        /// body, copies each non-empty decrypted field onto the Trade referenced by the matching
        /// entry in the container that was sent.
        /// </summary>
        public static void RequestDecryptTradeDo(EncryptedContainer container)
        {
            // An empty seller map causes no request at all.
            if (container.DataSet.Count > 0)
            {
                MyWebClient myWebClient = new MyWebClient();
                myWebClient.Encoding = Encoding.UTF8;
                NameValueCollection nvc = new NameValueCollection();
                // The signature is computed while the collection holds only "json", so the "sign"
                // value covers the JSON and nothing else.
                nvc.Add("json", container.ToJson());
                // The "md5" method puts the app secret both before and after the concatenated
                // key/value text before hashing.
                nvc.Add("sign", SignTopRequest(nvc, Utility.TOP_APPSECRET, "md5"));
                ResponseResult resultExist = new ResponseResult();
                // The body is kept as text and the status code is read from the client after the
                // call; both are checked before anything is parsed.
                resultExist.Text = myWebClient.Post(Utility.RdsServerAddress + "/Decryptor.aspx", nvc);
                resultExist.Status = myWebClient.StatusCode;
                myWebClient = null;
                // On any other status, or an empty body, the trades keep their encrypted values
                // and no error is reported to the caller.
                if (resultExist.Status.Equals(HttpStatusCode.OK) && !string.IsNullOrEmpty(resultExist.Text))
                {
                    EncryptedContainer result = EncryptedContainer.ParseJson(resultExist.Text.Trim());
                    if (result != null)
                    {
                        // The loop walks the sellers that were sent, not those returned, and looks
                        // each one up in the parsed result by the same nick.
                        foreach (string sellerNick in container.DataSet.Keys)
                        {
                            EncryptedDomain sellerData = result.DataSet[sellerNick];
                            // Only ids that the service sent back are visited; trades missing from
                            // the response stay as they were.
                            foreach (long tid in sellerData.DataList.Keys)
                            {
                                EncryptedData tradeData = sellerData.DataList[tid];
                                //更新trade
                                Trade trade = null;
                                // The returned id is matched against the sent container, because
                                // that container (not the response) holds the reference to the
                                // live Trade.
                                if (container.DataSet.ContainsKey(sellerNick) && container.DataSet[sellerNick].DataList.ContainsKey(tid))
                                {
                                    trade = container.DataSet[sellerNick].DataList[tid].trade;
                                }
                                if (trade != null)
                                {
                                    // A decrypted value replaces a field only when it is
                                    // non-empty, so a blank in the response never erases data.
                                    if (!string.IsNullOrEmpty(tradeData.buyer_nick))
                                    {
                                        trade.BuyerNick = tradeData.buyer_nick;
                                    }
                                    if (!string.IsNullOrEmpty(tradeData.receiver_name))
                                    {
                                        trade.ReceiverName = tradeData.receiver_name;
                                    }
                                    if (!string.IsNullOrEmpty(tradeData.receiver_mobile))
                                    {
                                        trade.ReceiverMobile = tradeData.receiver_mobile;
                                    }
                                    if (!string.IsNullOrEmpty(tradeData.receiver_phone))
                                    {
                                        trade.ReceiverPhone = tradeData.receiver_phone;
                                    }
                                    if (!string.IsNullOrEmpty(tradeData.receiver_address))
                                    {
                                        trade.ReceiverAddress = tradeData.receiver_address;
                                    }
                                    if (!string.IsNullOrEmpty(tradeData.buyer_email))
                                    {
                                        trade.BuyerEmail = tradeData.buyer_email;
                                    }
                                    if (!string.IsNullOrEmpty(tradeData.buyer_alipay_no))
                                    {
                                        trade.BuyerAlipayNo = tradeData.buyer_alipay_no;
                                    }
                                    if (!string.IsNullOrEmpty(tradeData.encrypt_alipay_id))
                                    {
                                        // The decrypted alipay id goes into the numeric AlipayId
                                        // property through Utility.ParseLong, not back into
                                        // EncryptAlipayId.
                                        trade.AlipayId = Utility.ParseLong(tradeData.encrypt_alipay_id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Decrypts receiver details by OAID for one shop in requests of up to 20 trades and writes
        /// name, phones and address parts onto those trades. Returns null when no request fails,
        /// otherwise an error text, and stops at the first failed request.
        /// </summary>
        internal static String DecryptTradeWithOaid(string sellerNick, ref List<Trade> trades, string scene)
        {
            string errorMsg = null;
            List<List<Top.Api.Domain.Trade>> groupTids = new List<List<Top.Api.Domain.Trade>>();
            // Lists under 20 are sent as a single group that is the caller's own list; longer
            // lists are cut into groups of 20, so 45 trades become groups of 20, 20 and 5.
            if (trades.Count < 20)
            {
                groupTids.Add(trades);
            }
            else
            {
                List<Top.Api.Domain.Trade> groups = new List<Top.Api.Domain.Trade>();
                foreach (Top.Api.Domain.Trade trade in trades)
                {
                    groups.Add(trade);
                    if (groups.Count >= 20)
                    {
                        groupTids.Add(groups);
                        groups = new List<Top.Api.Domain.Trade>();
                    }
                }
                if (groups.Count > 0)
                {
                    groupTids.Add(groups);
                }
            }
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
            // A missing status or a session key shorter than 10 characters (such as "[NONE]") ends
            // the call before any request, returning the expired-authorization message.
            if (taobaoStatus == null || taobaoStatus.SessionKey.Length < 10)
            {
                return "店铺 " + sellerNick + " 授权已失效";
            }
            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET, taobaoStatus.SessionKey);
            // All groups share one client built with this shop's session key.
            foreach (List<Trade> group in groupTids)
            {
                List<TopOaidDecryptRequest.ReceiverQueryDomain> param = new List<TopOaidDecryptRequest.ReceiverQueryDomain>();
                foreach (Trade trade in group)
                {
                    TopOaidDecryptRequest.ReceiverQueryDomain domain = new TopOaidDecryptRequest.ReceiverQueryDomain();
                    domain.Tid = trade.Tid.ToString(); domain.Oaid = trade.Oaid; domain.Scene = scene;
                    param.Add(domain);
                }
                TopOaidDecryptRequest req = new TopOaidDecryptRequest(); req.QueryList_ = param;
                TopOaidDecryptResponse rsp = client.Request(req);
                // A null response matches neither branch, so that group is skipped silently and
                // the loop goes on.
                if (rsp != null && !rsp.IsError)
                {
                    if (rsp.ReceiverList != null)
                    {
                        System.Text.StringBuilder tids = new System.Text.StringBuilder();                        
                        foreach (TopOaidDecryptResponse.ReceiverDomain re in rsp.ReceiverList)
                        {
                            // Each returned receiver is tied back to its trade by parsing its Tid
                            // and searching the current group; a Tid not in the group is ignored.
                            Trade tmp = FindTrade(group, long.Parse(re.Tid));
                            if (tmp != null)
                            {
                                tmp.ReceiverName = re.Name; tmp.ReceiverPhone = re.Phone; tmp.ReceiverMobile = re.Mobile;
                                tmp.ReceiverCountry = re.Country; tmp.ReceiverState = re.State; tmp.ReceiverCity = re.City;
                                tmp.ReceiverDistrict = re.District; tmp.ReceiverTown = re.Town; tmp.ReceiverAddress = re.AddressDetail;
                                string matched = re.Matched;
                                if(tids.Length>0){tids.Append(",");}
                                tids.Append(re.Tid);
                            }
                        }
                        // The remark lists the scene and the comma-joined tids that were updated,
                        // and one user-log entry is written per successful group.
                        string remark = string.Format("场景{0}({1})", scene, tids);
                        Utility.ReportUserLog("14", "订单管理", "1407", "解密订单", remark);
                    }
                }
                else if (rsp != null)
                {
                    // Error code "27" maps to the same expired-authorization message as the early
                    // return; any other error is reported as sub-message and message.
                    if ("27".Equals(rsp.ErrCode))
                    {
                        errorMsg = "店铺 " + sellerNick + " 授权已失效";
                    }
                    else
                    {
                        errorMsg = rsp.SubErrMsg + "(" + rsp.ErrMsg + ")";
                    }
                    Utility.WriteLine(rsp.Body);
                    // The first API error stops the loop, so groups after it are never sent and
                    // their trades stay undecrypted.
                    break;
                }
            }
            return errorMsg;
        }

        /// <summary>
        /// Linear search by Tid that returns the first match or null; each group holds at most 20
        /// trades, so one scan per receiver stays short.
        /// </summary>
        private static Trade FindTrade(List<Trade> list, long tid)
        {
            foreach (Trade trade in list)
            {
                if (trade.Tid.Equals(tid))
                {
                    return trade;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every cached shop for trade ids whose receiver matches any of the
        /// comma-separated names, mobiles or phones, and concatenates the ids from all shops into
        /// one list.
        /// </summary>
        internal static List<long> QueryTradeIdWithReceiver(string name, string mobile, string phone, string scene, Dictionary<string, bool> isFenXiaoShopMaps)
        {
            List<long> tids = new List<long>();
            // No cached shop list means an empty result, without the -1 marker.
            if (AppCache.TaobaoStatusList == null) {return tids;}
            // The query groups are built once and reused for every shop's regular-order search.
            List<List<TradesSoldQueryRequest.OrderQueryDomain>> groups = BuildTradeIdQueryList(name, mobile, phone);
            foreach (TaobaoStatus taobaoStatus in AppCache.TaobaoStatusList)
            {
                // Only shops with Platform below 2 and a session key longer than 10 characters are
                // searched; other shops add nothing.
                if (taobaoStatus.Platform < 2 && taobaoStatus.SessionKey.Length > 10)
                {
                    string errorMsg = null;
                    // 普通订单
                    List<long> tmpTids = QueryTradeIdWithReceiver(taobaoStatus.Nick, groups, scene, 1, out errorMsg);
                    // 分销订单
                    if(isFenXiaoShopMaps!=null && isFenXiaoShopMaps.ContainsKey(taobaoStatus.Nick)){
                        // Shops listed in the map are also searched with scene "1002" and order
                        // type 2; this rebuilds the groups from the raw strings, and the error
                        // texts of both searches are discarded.
                        tmpTids.AddRange(QueryTradeIdWithReceiver(taobaoStatus.Nick, name, mobile, phone, "1002", 2, out errorMsg));
                    }
                    // tmpTids may hold the -1 marker, so the combined list can contain -1 once per
                    // query that was run.
                    tids.AddRange(tmpTids);
                }
            }
            return tids;
        }
        /// <summary>
        /// Turns the split names, mobiles and phones into query entries with one field set each,
        /// packed in that order into groups of at most 20 that may mix kinds. For example, 15 names
        /// and 10 mobiles give a first group of 15 names plus 5 mobiles and a second group of 5
        /// mobiles.
        /// </summary>
        private static List<List<TradesSoldQueryRequest.OrderQueryDomain>> BuildTradeIdQueryList(string name, string mobile, string phone)
        {
            List<string> nameGroup = SplitString(name);
            List<string> mobileGroup = SplitString(mobile);
            List<string> phoneGroup = SplitString(phone);

            List<List<TradesSoldQueryRequest.OrderQueryDomain>> groups = new List<List<TradesSoldQueryRequest.OrderQueryDomain>>();
            List<TradesSoldQueryRequest.OrderQueryDomain> group = new List<TradesSoldQueryRequest.OrderQueryDomain>();
            // The same group keeps filling across the three loops, so it is closed only when it
            // reaches 20 or at the end.
            foreach (string rName in nameGroup)
            {
                TradesSoldQueryRequest.OrderQueryDomain domain = new TradesSoldQueryRequest.OrderQueryDomain();
                domain.ReceiverName = rName;
                group.Add(domain);
                if (group.Count >= 20)
                {
                    groups.Add(group);
                    group = new List<TradesSoldQueryRequest.OrderQueryDomain>();
                }
            }
            foreach (string rMobile in mobileGroup)
            {
                TradesSoldQueryRequest.OrderQueryDomain domain = new TradesSoldQueryRequest.OrderQueryDomain();
                domain.ReceiverMobile = rMobile;
                group.Add(domain);
                if (group.Count >= 20)
                {
                    groups.Add(group);
                    group = new List<TradesSoldQueryRequest.OrderQueryDomain>();
                }
            }
            foreach (string rPhone in phoneGroup)
            {
                TradesSoldQueryRequest.OrderQueryDomain domain = new TradesSoldQueryRequest.OrderQueryDomain();
                domain.ReceiverPhone = rPhone;
                group.Add(domain);
                if (group.Count >= 20)
                {
                    groups.Add(group);
                    group = new List<TradesSoldQueryRequest.OrderQueryDomain>();
                }
            }
            // The last partial group is kept; if all three inputs are empty the result is an empty
            // list of groups.
            if (group.Count > 0)
            {
                groups.Add(group);
            }
            return groups;
        }

        /// <summary>
        /// Convenience overload that builds the query groups from the raw strings and runs the
        /// grouped search for one shop.
        /// </summary>
        internal static List<long> QueryTradeIdWithReceiver(string sellerNick, string name, string mobile, string phone, string scene, int orderType, out string errorMsg)
        {
            List<List<TradesSoldQueryRequest.OrderQueryDomain>> groups = BuildTradeIdQueryList(name, mobile, phone);
            return QueryTradeIdWithReceiver(sellerNick,groups, scene, orderType, out errorMsg);
        }
        /// <summary>
        /// Sends one sold-trade query per group for one shop and returns the distinct trade ids
        /// found. The error text is set only by an API error response, and in that case the
        /// remaining groups are not queried.
        /// </summary>
        internal static List<long> QueryTradeIdWithReceiver(string sellerNick, List<List<TradesSoldQueryRequest.OrderQueryDomain>> groups, string scene, int orderType, out string errorMsg)
        {
            errorMsg = null;
            List<long> tids = new List<long>();
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
            // An unknown shop or a short session key returns an empty list with no error text and
            // without the -1 marker, unlike a search that ran and found nothing.
            if (taobaoStatus == null || taobaoStatus.SessionKey.Length < 10)
            {
                return tids;
            }
            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET, taobaoStatus.SessionKey);
            foreach (List<TradesSoldQueryRequest.OrderQueryDomain> group in groups)
            {
                TradesSoldQueryRequest req = new TradesSoldQueryRequest();
                req.QueryList_ = group;
                req.Scene = scene;
                req.OrderType = orderType.ToString();
                TradesSoldQueryResponse rsp = client.Request(req);
                if (rsp != null && !rsp.IsError)
                {
                    if (rsp.TidList != null)
                    {
                        // Ids are parsed as long and added only once, even when several groups or
                        // entries match the same trade.
                        foreach (string strTid in rsp.TidList)
                        {
                            long tid = long.Parse(strTid);
                            if (!tids.Contains(tid))
                            {
                                tids.Add(tid);
                            }
                        }
                    }
                }
                else if (rsp != null)
                {
                    // The error text is the sub-code directly followed by the sub-message, with no
                    // separator.
                    errorMsg = rsp.SubErrCode + rsp.SubErrMsg;
                    if ("27".Equals(rsp.ErrCode))
                    {
                        // On code "27" this status object gets "[NONE]" as its session key; being
                        // six characters long, it fails the length checks in this class, so later
                        // calls skip or reject this shop.
                        taobaoStatus.SessionKey = "[NONE]";
                    }
                    Utility.WriteLine(rsp.Body);
                    // After a failed group the ids already found are still returned along with the
                    // error text.
                    break;
                }
            }
            // -1 is added only when no error text was set and nothing was found, which includes
            // the case where there were no groups to send.
            if (errorMsg == null && tids.Count <= 0)
            {
                tids.Add(-1);//没找到设置一个-1，用于区分是搜索过的。
            }
            return tids;
        }
        /// <summary>
        /// Splits a keyword string on ASCII and full-width commas and drops parts that are empty or
        /// whitespace only. Kept parts are not trimmed, so "a， b" yields "a" and " b" with its
        /// leading space.
        /// </summary>
        private static List<string> SplitString(string keys)
        {
            List<string> items = new List<string>();
            if (!string.IsNullOrEmpty(keys))
            {
                // The full-width comma is first turned into ",", so both separators can be mixed
                // in one string.
                keys = keys.Replace("，", ",");
                string[] tmp = keys.Split(',');
                foreach (string part in tmp)
                {
                    if (part.Trim().Length > 0)
                    {
                        items.Add(part);
                    }
                }
            }
            return items;
        }
        /// <summary>
        /// Finds groups of open trades that the API reports as mergeable and returns each group as
        /// a comma-joined tid string. Candidates are first narrowed locally to buyers with more
        /// than one waiting trade whose OAIDs are not all equal.
        /// </summary>
        public static List<string> CheckTopTradeMerge(List<Trade> trades)
        {
            List<string> tidGroups = new List<string>();
            List<Trade> canMergeTradeIdMap = new List<Trade>();
            Dictionary<string, List<Trade>> tidListMap = new Dictionary<string, List<Trade>>();
            string sellerNick;
            foreach (Top.Api.Domain.Trade trade in trades)
            {
                sellerNick = trade.SellerNick;
                // Only trades whose seller nick has no ":" and that carry an OAID take part.
                if (!sellerNick.Contains(":") && !string.IsNullOrEmpty(trade.Oaid))
                {
                    // Only trades waiting to ship or partly shipped are considered; trades in any
                    // other status are never merge candidates.
                    if (trade.Status.Equals("WAIT_SELLER_SEND_GOODS") || trade.Status.Equals("SELLER_CONSIGNED_PART"))
                    {
                        if (!tidListMap.ContainsKey(sellerNick))
                        {
                            tidListMap[sellerNick] = new List<Trade>();
                        }
                        tidListMap[sellerNick].Add(trade);
                    }
                }
            }
            List<Trade> groups, tempGroups;
            Dictionary<string, List<Trade>> tempGroupsMap;
            string userNick;
            foreach (string sellerKey in tidListMap.Keys)
            {
                canMergeTradeIdMap = new List<Trade>();
                groups = tidListMap[sellerKey];
                tempGroupsMap = new Dictionary<string, List<Trade>>();
                // Within one seller, trades are grouped by buyer: the open uid when present,
                // otherwise the buyer nick.
                foreach (Trade trade in groups)
                {
                    //过滤同一个买家的不同订单
                    userNick = string.IsNullOrEmpty(trade.BuyerOpenUid) ? trade.BuyerNick : trade.BuyerOpenUid;
                    //修正分销规则
                    if ("fenxiao".Equals(trade.Type))
                    {
                        // For "fenxiao" trades the key also carries the receiver mobile and
                        // address, so one buyer's trades to different receivers fall into
                        // different groups.
                        userNick = userNick + trade.ReceiverMobile + trade.ReceiverAddress;
                    }
                    if (!tempGroupsMap.ContainsKey(userNick))
                    {
                        tempGroupsMap[userNick] = new List<Trade>();
                    }
                    tempGroupsMap[userNick].Add(trade);
                }
                foreach (string userKey in tempGroupsMap.Keys)
                {
                    tempGroups = tempGroupsMap[userKey];
                    // A buyer with a single trade has nothing to merge and is skipped.
                    if (tempGroups.Count > 1)
                    {
                        bool empty = true;
                        // Every later trade's OAID is compared with the first one's, and the loop
                        // stops at the first difference. With OAIDs A, A, B the third one differs
                        // and the group is kept; with A, A it is skipped.
                        for (int i = 1; i < tempGroups.Count; i++)
                        {
                            if (empty)
                            {
                                string firstK = tempGroups[i].Oaid + string.Empty;
                                string firstV = tempGroups[0].Oaid + string.Empty;
                                if (!firstK.Equals(firstV))
                                {
                                    empty = false;
                                    break;
                                }
                            }
                        }
                        // The flag is false only when some OAID differs, so only buyer groups with
                        // mixed OAIDs are sent to the API.
                        if (!empty)
                        {
                            canMergeTradeIdMap.AddRange(tempGroups);
                        }
                    }
                }
                // Candidates are sent per seller, so every call to the merge check holds trades of
                // a single shop.
                if (canMergeTradeIdMap.Count > 0)
                {
                    tidGroups.AddRange(CheckTopTradeMergeDo(canMergeTradeIdMap));
                }
            }
            return tidGroups;
        }
        /// <summary>
        /// Sends candidate trades to the OAID merge API in batches of up to 100 and keeps each
        /// returned entry that holds more than one tid.
        /// </summary>
        internal static List<string> CheckTopTradeMergeDo(List<Trade> canMergeTradeIdMap)
        {
            List<string> tidGroups = new List<string>();
            List<List<Trade>> groupTids = new List<List<Trade>>();
            // Same batching rule as the decryption groups: under 100 is one batch, otherwise
            // batches of 100 plus a remainder, so 250 trades become 100, 100 and 50.
            if (canMergeTradeIdMap.Count < 100)
            {
                groupTids.Add(canMergeTradeIdMap);
            }
            else
            {
                List<Trade> groups = new List<Trade>();
                foreach (Trade trade in canMergeTradeIdMap)
                {
                    groups.Add(trade);
                    if (groups.Count >= 100)
                    {
                        groupTids.Add(groups);
                        groups = new List<Trade>();
                    }
                }
                if (groups.Count > 0)
                {
                    groupTids.Add(groups);
                }
            }
            foreach (List<Trade> group in groupTids)
            {
                TopOaidMergeRequest req = new TopOaidMergeRequest();
                List<TopOaidMergeRequest.OrderMergeDomain> mergeList = new List<TopOaidMergeRequest.OrderMergeDomain>();
                foreach (Trade trade in group)
                {
                    TopOaidMergeRequest.OrderMergeDomain tmp = new TopOaidMergeRequest.OrderMergeDomain();
                    tmp.Tid = trade.Tid.ToString(); tmp.Oaid = trade.Oaid;
                    mergeList.Add(tmp);
                }
                req.MergeList_ = mergeList;
                // The session key comes from Utility.GetSessionKey for the first trade's seller,
                // which holds for the whole batch because the caller passes a single seller's
                // trades.
                TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET, Utility.GetSessionKey(group[0].SellerNick));
                TopOaidMergeResponse rsp = client.Request(req);
                if (rsp != null && !rsp.IsError)
                {
                    if (rsp.TidList != null)
                    {
                        foreach (string tg in rsp.TidList)
                        {
                            // Entries without a comma name a single trade, so they are dropped and
                            // only real merge groups are returned.
                            if (tg.Contains(","))
                            {
                                tidGroups.Add(tg);
                            }
                        }
                    }
                }
                else if (rsp != null)
                {
                    Utility.WriteLine(rsp.Body);
                    // The first error response ends the loop; groups found in earlier batches are
                    // still returned.
                    break;
                }
            }
            return tidGroups;
        }

        /// <summary>
        /// True when any single merge group contains both tids according to Utility.ExistsString;
        /// two tids found in different groups give false.
        /// </summary>
        internal static bool IsInMergeTid(List<string> topMergeIdGroups, string tidA, string tidB)
        {
            foreach (string group in topMergeIdGroups)
            {
                if (Utility.ExistsString(group, tidA) && Utility.ExistsString(group, tidB))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first merge group string containing the tid, or null when none does.
        /// </summary>
        internal static string IsInMergeTid(List<string> topMergeIdGroups, string tid)
        {
            foreach (string group in topMergeIdGroups)
            {
                if (Utility.ExistsString(group, tid))
                {
                    return group;
                }
            }
            return null;
        }
        /// <summary>
        /// Exchanges a secToken for a once-token using the shop's session key. Returns null when
        /// the shop is unauthorized, when the API reports an error, or when no token comes back;
        /// the error text is set only in the first two cases.
        /// </summary>
        internal static string RequestTopOnceToken(string sellerNick, string secToken, out string errorMsg)
        {
            errorMsg = null;
            string onceToken = null;
            TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(sellerNick);
            if (taobaoStatus == null || taobaoStatus.SessionKey.Length < 10)
            {
                errorMsg = "店铺 " + sellerNick + " 授权已失效";
                return null;
            }
            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET, taobaoStatus.SessionKey);
            TopOnceTokenGetRequest req = new TopOnceTokenGetRequest();
            // The secToken is URL-encoded with UrlEncoder before it is put on the request.
            req.SecToken = UrlEncoder.Encode(secToken);
            TopOnceTokenGetResponse rsp = client.Request(req);
            if (rsp != null && !rsp.IsError)
            {
                if (rsp.Token != null)
                {
                    onceToken = rsp.Token;
                }
            }
            else if (rsp != null)
            {
                errorMsg = rsp.SubErrCode + rsp.SubErrMsg;
                if ("27".Equals(rsp.ErrCode))
                {
                    // Error code "27" invalidates the cached session key the same way the receiver
                    // search does.
                    taobaoStatus.SessionKey = "[NONE]";
                }
                Utility.WriteLine(rsp.Body);
            }
            return onceToken;
        }
        /// <summary>
        /// Asks the API to extend a secret number for one order and OAID by the given number of
        /// days and returns the secret number from the result, or null. Unlike the shop-based calls
        /// it takes a session key directly and checks neither its length nor its status.
        /// </summary>
        internal static string RequestSecretExtend(string sessionKey, long orderId, string oaid, string scene, int extendDays, out string errorMsg)
        {
            errorMsg = null;
            string secreNo = null;
            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET, sessionKey);
            TopSecretExtendRequest req = new TopSecretExtendRequest();
            TopSecretExtendRequest.SecretNoExtendRequestDomain request = new TopSecretExtendRequest.SecretNoExtendRequestDomain();
            request.ExtendDays = extendDays;
            request.Oaid = oaid;
            request.OrderId = orderId;
            request.Scene = scene;
            req.ExtendRequest_ = request;
            TopSecretExtendResponse rsp = client.Request(req);
            if (rsp != null && !rsp.IsError)
            {
                if (rsp.Result != null)
                {
                    secreNo = rsp.Result.SecretNo_;
                    // The full response body is logged on success as well as on error.
                    Utility.WriteLine(rsp.Body);
                }
            }
            else if (rsp != null)
            {
                errorMsg = rsp.SubErrCode + rsp.SubErrMsg;
                Utility.WriteLine(rsp.Body);
            }
            return secreNo;
        }
        /// <summary>
        /// Looks up a buyer's open uid by nick and returns the first uid in the response, or null
        /// when the list is empty or the call fails.
        /// </summary>
        internal static string RequestOpenUidByNick(string buyerNick, out string errorMsg)
        {
            errorMsg = null;
            string buyerOpenUid = null;
            // This client is built without a session key, so the lookup runs with the app key and
            // secret only.
            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET);
            UserOpenuidGetbynickRequest req = new UserOpenuidGetbynickRequest();
            req.BuyerNicks = buyerNick;
            UserOpenuidGetbynickResponse rsp = client.Request(req);
            if (rsp != null && !rsp.IsError)
            {
                if (rsp.OpenUids != null && rsp.OpenUids.Count > 0)
                {
                    buyerOpenUid = rsp.OpenUids[0].BuyerOpenUid;
                }
            }
            else if (rsp != null)
            {
                errorMsg = rsp.SubErrCode + rsp.SubErrMsg;
                Utility.WriteLine(rsp.Body);
            }
            return buyerOpenUid;
        }
        /// <summary>
        /// Refund counterpart of DecryptTrades: only the buyer nick is collected, chunks flush at
        /// 1000 rows, and the Refund objects are updated in place.
        /// </summary>
        public static void DecryptRefund(ref List<Refund> refunds)
        {
            int maxExecuteTimes = 1000;//大于3000要超时
            EncryptedContainer bag = new EncryptedContainer();
            for (int i = 0; i < refunds.Count; i++)
            {
                //临时分销单要处理
                bool isFenXiao = refunds[i].SellerNick.IndexOf(":") <= 0;
                // Unlike the trade version there is no status filter; only seller nicks with ":"
                // after their first character are skipped.
                if (isFenXiao)
                {
                    EncryptedData data = new EncryptedData();
                    // The refund id fills the id slot, so the entry is keyed by refund id rather
                    // than trade id when results are matched.
                    data.id = refunds[i].RefundId;
                    data.refund = refunds[i];
                    if (!string.IsNullOrEmpty(refunds[i].BuyerNick) && SecurityClient.IsEncryptData(refunds[i].BuyerNick, "simple"))        //加密字符串必须是“2:”开始，以“==”结尾，加密算法简单替换
                    {
                        data.buyer_nick = refunds[i].BuyerNick;
                    }
                    if (!data.IsEmpty())
                    {
                        bag.AddData(refunds[i].SellerNick, data);
                    }
                    if (bag.RowCount >= maxExecuteTimes)
                    {
                        RequestDecryptRefundDo(bag);
                        bag.DataSet.Clear();
                    }
                }
            }
            if (bag.RowCount > 0)
            {
                RequestDecryptRefundDo(bag);
            }
        }

        /// <summary>
        /// Posts and signs the container exactly as the trade version does, but copies back only
        /// the buyer nick onto the Refund referenced by each matching entry.
        /// </summary>
        public static void RequestDecryptRefundDo(EncryptedContainer container)
        {
            if (container.DataSet.Count > 0)
            {
                MyWebClient myWebClient = new MyWebClient();
                myWebClient.Encoding = Encoding.UTF8;
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("json", container.ToJson());
                nvc.Add("sign", SignTopRequest(nvc, Utility.TOP_APPSECRET, "md5"));
                ResponseResult resultExist = new ResponseResult();
                resultExist.Text = myWebClient.Post(Utility.RdsServerAddress + "/Decryptor.aspx", nvc);
                resultExist.Status = myWebClient.StatusCode;
                myWebClient = null;
                if (resultExist.Status.Equals(HttpStatusCode.OK) && !string.IsNullOrEmpty(resultExist.Text))
                {
                    EncryptedContainer result = EncryptedContainer.ParseJson(resultExist.Text.Trim());
                    if (result != null)
                    {
                        foreach (string sellerNick in container.DataSet.Keys)
                        {
                            EncryptedDomain sellerData = result.DataSet[sellerNick];
                            // The long keys visited here are the refund ids stored by
                            // DecryptRefund, although the loop variable is named tid.
                            foreach (long tid in sellerData.DataList.Keys)
                            {
                                EncryptedData tradeData = sellerData.DataList[tid];
                                //更新trade
                                Refund trade = null;
                                if (container.DataSet.ContainsKey(sellerNick) && container.DataSet[sellerNick].DataList.ContainsKey(tid))
                                {
                                    trade = container.DataSet[sellerNick].DataList[tid].refund;
                                }
                                if (trade != null)
                                {
                                    if (!string.IsNullOrEmpty(tradeData.buyer_nick))
                                    {
                                        trade.BuyerNick = tradeData.buyer_nick;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True only when the whole string is 11 digits starting with 1, a hyphen, then 3 to 5
        /// digits; "12345678901-123" matches, while a plain 11-digit number or a longer extension
        /// does not.
        /// </summary>
        public static bool IsVirtualNumber(string mobile)
        {
            // The pattern is anchored at both ends, so nothing may come before or after the number
            // and extension.
            Regex virtualRegex = new Regex("^(1[0-9]{10})-([0-9]{3,5})$");
            Match m = virtualRegex.Match(mobile);
            if (m.Success)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 签名生成算法
        /// </summary>
        /// <param name="nvc">请求参数集合</param>
        /// <param name="secret">签名密钥</param>
        /// <returns>签名</returns>
        internal static string SignTopRequest(NameValueCollection nvc, string secret, string signMethod)
        {
            // Copies the form fields into a dictionary; a key added more than once yields its
            // values joined by commas, as NameValueCollection does.
            IDictionary<string, string> parameters = new Dictionary<string, string>();

            foreach (var k in nvc.AllKeys)
            {
                parameters[k] = nvc[k];
            }
            return SignTopRequest(parameters, null, secret, signMethod);
        }

        /// <summary>
        /// 签名生成的通用算法
        /// </summary>
        /// <param name="parameters">要排序的Key/Value集合</param>
        /// <param name="secret">签名密钥</param>
        /// <returns>签名</returns>
        internal static string SignTopRequest(IDictionary<string, string> parameters, string secret, string signMethod)
        {
            // Same signature without a body part.
            return SignTopRequest(parameters, null, secret, signMethod);
        }

        /// <summary>
        /// 签名生成的通用算法
        /// </summary>
        /// <param name="parameters">要排序的Key/Value集合</param>
        /// <param name="secret">签名密钥</param>
        /// <returns>签名</returns>
        internal static string SignTopRequest(IDictionary<string, string> parameters, string body, string secret, string signMethod)
        {
            // 第一步：把字典按Key的字母顺序排序
            IDictionary<string, string> sortedParams = new SortedDictionary<string, string>(parameters, StringComparer.Ordinal);
            IEnumerator<KeyValuePair<string, string>> dem = sortedParams.GetEnumerator();

            // 第二步：把所有参数名和参数值串在一起
            StringBuilder query = new StringBuilder();
            // With "md5" the secret goes first here and again at the end, so the hashed text is
            // secret, then each key and value in ordinal key order, then the body, then the
            // secret.
            if ("md5".Equals(signMethod))
            {
                query.Append(secret);
            }
            while (dem.MoveNext())
            {
                string key = dem.Current.Key;
                string value = dem.Current.Value;
                // Pairs with an empty key or an empty value are left out of the signed text
                // completely.
                if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    query.Append(key).Append(value);
                }
            }
            // A body, when given, follows all the key/value pairs and comes before the closing
            // secret.
            if (!string.IsNullOrEmpty(body))
            {
                query.Append(body);
            }

            // 第三步：使用MD5/HMAC加密
            byte[] bytes;
            // With "hmac" the secret is used only as the HMAC-MD5 key and never appears in the
            // signed text.
            if ("hmac".Equals(signMethod))
            {
                HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(secret));
                bytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));
            }
            else
            {
                // Any method other than "md5" or "hmac" also lands here, but without the leading
                // secret, since the prefix is added only for "md5".
                query.Append(secret);
                MD5 md5 = MD5.Create();
                bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));
            }
            // 第四步：把二进制转化为大写的十六进制
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < bytes.Length; i++)
            {
                // Each byte becomes two uppercase hex digits, so an MD5 signature is always 32
                // characters long.
                result.Append(bytes[i].ToString("X2"));
            }
            return result.ToString();
        }
        /// <summary>
        /// Builds a display name from SKU property text by taking the value after the first colon
        /// in each ";"-separated item. "Color:Red;Size:L" gives "Red L " with a trailing space, and
        /// an empty input gives an empty string.
        /// </summary>
        public static string GetSkuName(string skus, bool isFenXiao)
        {
            if (string.IsNullOrEmpty(skus))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            string[] each = new string[] { skus };
            // The text is split only when a ";" appears after its first character; otherwise the
            // whole string is treated as one item.
            if (skus.IndexOf(";") > 0)
            {
                each = skus.Split(';');
            }
            foreach (string eachSku in each)
            {
                string[] keys = eachSku.Split(':');
                // An item with no ASCII colon is retried with the full-width colon "：".
                if (keys.Length <= 1)
                {
                    keys = eachSku.Split('：');
                }
                if (keys.Length <= 1)
                {
                    // If any item has no colon of either kind, the original text is returned
                    // unchanged, and values already collected from earlier items are dropped.
                    return skus;
                }
                // Only the part after the first colon is used, so "a:b:c" contributes just "b" to
                // the name.
                sb.AppendFormat("{0} ", EscapeProps(keys[1]));
            }
            return sb.ToString();
        }
        public static string EscapeProps(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            // Turns only these uppercase percent codes back into their characters and removes line
            // feeds; lowercase forms such as "%3a" are left as they are.
            return input
                .Replace("%3A", ":")
                .Replace("%3B", ";")
                .Replace("%3D", "=")
                .Replace("%3C", "<")
                .Replace("%3E", ">")
                .Replace("%7E", "~")
                .Replace("%60", "`")
                .Replace("%5E", "^")
                .Replace("\n", string.Empty)
                .Replace("%24", "$");
        }
        /// <summary>
        /// Reads one top-level key from the JSON TradeAttr text and returns its value as a string,
        /// or null when the text is empty, is not wrapped in braces, lacks the key, or fails to
        /// parse.
        /// </summary>
        public static string GetTradeAttrValue(string tradeAttr, string name)
        {
            if (string.IsNullOrEmpty(tradeAttr)) {
                return null;
            }
            // The plain-text Contains check avoids parsing strings that cannot hold the key; a
            // match inside some other value still goes on to the real key lookup.
            if (tradeAttr.StartsWith("{") && tradeAttr.EndsWith("}") && tradeAttr.Contains(name)){
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new System.IO.StringReader(tradeAttr)));
                    if (json.Contains(name))
                    {
                        return json[name].ToString();
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return null;
                }                
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Parses the existing TradeAttr when it looks like a JSON object, then puts the name and
        /// value into it and returns the object; an empty or non-object string starts a fresh
        /// object holding only the new key.
        /// </summary>
        public static JsonObject SetTradeAttrValue(string tradeAttr, string name, string value)
        {
            JsonObject json = new JsonObject();
            if (!string.IsNullOrEmpty(tradeAttr) && tradeAttr.StartsWith("{") && tradeAttr.EndsWith("}"))
            {
                try
                {
                    json.Import(new JsonTextReader(new System.IO.StringReader(tradeAttr)));
                }
                catch (Exception ex)
                {
                    // A parse failure is only logged, and the name and value are still put into
                    // the object.
                    Utility.WriteLine(ex.ToString());
                }
            }
            json.Put(name, value);
            return json;
        }

        /// <summary>
        /// Puts the value straight into the given object and returns that same object, without
        /// copying it.
        /// </summary>
        public static JsonObject SetTradeAttrValue(JsonObject tradeAttr, string name, string value)
        {
            tradeAttr.Put(name, value);
            return tradeAttr;
        }
        /// <summary>
        /// 测试TopSessionKey是否可用，True可用，False不可用，null未知
        /// </summary>
        /// <param name="nick"></param>
        /// <returns></returns>
        internal static Boolean? TestSessionKey(string nick, string sessionKey)
        {
            // Keys of 10 characters or fewer, "[NONE]" included, are rejected without any request.
            if (sessionKey.Length <= 10) { return false; }
            UserSellerGetRequest req = new UserSellerGetRequest();
            req.Fields = "user_id";
            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET, sessionKey);
            UserSellerGetResponse rsp = client.Request(req);
            // The result starts as true, so only error code "27" makes it false; any other API
            // error is logged and still returns true, and a null response returns null.
            Boolean result = true;
            if (rsp != null && !rsp.IsError)
            {
                result = true;
            }
            else if (rsp != null)
            {
                if ("27".Equals(rsp.ErrCode))
                {
                    result = false;
                }
                else
                {
                    Utility.WriteLine("TestTopAppSessionKey Faild:{0},{1},{2},{3}", rsp.ErrCode, rsp.ErrMsg, rsp.SubErrCode, rsp.SubErrMsg);
                }
            }
            else { return null; }
            return result;
        }

        /**
        * 解析最后发货时间
        */
        public static void ProcessLastShipTime(List<Trade> list)
        {
            // Fills a "last_ship_time" entry in each trade's TradeAttr and marks certain trades
            // with an "ExtraFee-" shipping type. The outer try means an exception outside the
            // inner one is logged and ends processing for the rest of the list.
            try
            {
                foreach (Trade item in list)
                {
                    // A trade with no PayTime gets no ship time, but it still goes through the
                    // shipping-type check below.
                    if (item.PayTime != null)
                    {
                        DateTime? shipTime = null;
                        // First source: a "deliveryTime" key in TradeAttr, copied over as
                        // last_ship_time in the same format.
                        if (item.TradeAttr != null && item.TradeAttr.Contains("\"deliveryTime\""))
                        {
                            JsonObject json = new JsonObject();
                            try
                            {
                                json.Import(new JsonTextReader(new System.IO.StringReader(item.TradeAttr)));
                                if (json.Contains("deliveryTime"))
                                {
                                    // If this parse throws, the exception is logged, shipTime
                                    // stays null and the fallbacks below are tried.
                                    shipTime = DateTime.ParseExact(json["deliveryTime"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                                    json.Put("last_ship_time", shipTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                                    item.TradeAttr = json.ToString();
                                }
                            }
                            catch (Exception exc)
                            {
                                Utility.WriteLine(exc.ToString());
                            }
                        }
                        // Second source: an EstConTime text that matches the pattern, taken as a
                        // number of days after PayTime.
                        if (!shipTime.HasValue && item.EstConTime != null)
                        {
                            // The captured group holds the number of days, so a text containing
                            // "付款后3天内" gives PayTime plus 3 days.
                            Regex regex = new Regex("付款后(\\d+)天内");
                            Match match = regex.Match(item.EstConTime);
                            if (match.Success)
                            {
                                string days = match.Groups[1].Value;
                                shipTime = (AppendDays(item.PayTime, int.Parse(days)));
                                JsonObject json = SetTradeAttrValue(item.TradeAttr, "last_ship_time", shipTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                                item.TradeAttr = json.ToString();
                            }
                        }
                        // Third source: a 10-character date-only SendTime joined with the time
                        // part of a 19-character PayTime.
                        if (!shipTime.HasValue)
                        {
                            if (item.SendTime != null && item.SendTime.Length == 10)
                            {
                                if (item.PayTime != null && item.PayTime.Length == 19)
                                {
                                    // Substring(10) keeps the space and "HH:mm:ss", so the joined
                                    // text matches the full date-time format.
                                    shipTime = DateTime.ParseExact(item.SendTime + item.PayTime.Substring(10), "yyyy-MM-dd HH:mm:ss", null);
                                    JsonObject json = SetTradeAttrValue(item.TradeAttr, "last_ship_time", shipTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                                    item.TradeAttr = json.ToString();
                                }
                            }
                        }
                    }
                    // Independently of the ship time, the first non-null WhiteDeliveryCps in the
                    // logistics infos is picked up when the agreement meets all of the checks
                    // below.
                    String whiteDeliveryCps = null;
                    if (item.LogisticsAgreement != null && item.LogisticsAgreement.AsdpAds != null && item.LogisticsAgreement.LogisticsServiceMsg != null)
                    {
                        // AsdpAds must contain "209" or "218" according to Utility.ExistsString,
                        // and the service message must contain "自选快递" or "加价发".
                        if (Utility.ExistsString(item.LogisticsAgreement.AsdpAds, "209") || Utility.ExistsString(item.LogisticsAgreement.AsdpAds, "218"))
                        {
                            if (item.LogisticsAgreement.LogisticsServiceMsg.Contains("自选快递") || item.LogisticsAgreement.LogisticsServiceMsg.Contains("加价发"))
                            {
                                if (item.LogisticsInfos != null)
                                {
                                    foreach (LogisticsInfo info in item.LogisticsInfos)
                                    {
                                        if (info.WhiteDeliveryCps != null)
                                        {
                                            whiteDeliveryCps = info.WhiteDeliveryCps;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A value that was found replaces ShippingType with "ExtraFee-" followed by
                    // that value; otherwise ShippingType is left unchanged.
                    if (!string.IsNullOrEmpty(whiteDeliveryCps))
                    {
                        item.ShippingType = "ExtraFee-" + whiteDeliveryCps;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// PayTime must be exactly in "yyyy-MM-dd HH:mm:ss" form, or ParseExact throws and the
        /// outer handler in ProcessLastShipTime catches it.
        /// </summary>
        private static DateTime AppendDays(string payTimeStr, int days)
        {
            return DateTime.ParseExact(payTimeStr, "yyyy-MM-dd HH:mm:ss", null).AddDays(days);
        }

        /// <summary>
        /// Cancels the message-service subscription for a nick using only the app credentials and
        /// logs the response body. Returns IsSuccess for a non-error response and false for an
        /// error or a null response.
        /// </summary>
        internal static bool RequestTmcCancel(string nick)
        {
            TopClient client = new TopClient(Settings.Default.TopAppkey, Utility.TOP_APPSECRET);
            TmcUserCancelRequest req = new TmcUserCancelRequest();
            req.Nick = nick;
            TmcUserCancelResponse response = client.Request(req);
            if (response != null)
            {
                Utility.WriteLine("RequestTmcCancel " + nick + ":" + response.Body);
                if (!response.IsError)
                {
                    return response.IsSuccess;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new Order that carries over only the properties listed below; any other Order
        /// property keeps its default value in the new object.
        /// </summary>
        public static Order ClongOrder(Order order)
        {
           return  new Order()
	        {
                Tid = order.Tid,
		        Oid = order.Oid,
		        Title = order.Title,
		        Price = order.Price,
		        Num = order.Num,
		         NumIid = order.NumIid,
		         OuterIid = order.OuterIid,
		         OuterSkuId = order.OuterSkuId,
		         SkuId = order.SkuId,
		         SkuPropertiesName = order.SkuPropertiesName,
		         TotalFee = order.TotalFee,
		         Payment = order.Payment,
		         DiscountFee = order.DiscountFee,
		         AdjustFee = order.AdjustFee,
                 PartMjzDiscount = order.PartMjzDiscount,
		         Status = order.Status,
		         RefundId = order.RefundId,
		         RefundStatus = order.RefundStatus,
		         Snapshot = order.Snapshot,
		         Iid = order.Iid,
		         LogisticsCompany = order.LogisticsCompany,
		         InvoiceNo = order.InvoiceNo,
                 PicPath = order.PicPath
	        };
        }
    }
}
