using System;
using System.Collections.Generic;
using System.Text;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Trans;
using System.IO;
using Jayrock.Json;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Holds only static members, so every field below is process-wide. That state is shared by all
    /// callers and by the callbacks the logging methods queue on the thread pool.
    /// </summary>
    class JdUtil
    {
        /// <summary>
        /// The byte values follow declaration order: WEAK is 0, REGULAR 1 and LARGE 2.
        /// IsEncryptData compares the first byte of a ciphertext against them. 1 and 2 select the
        /// layout with a two-byte key id length, and 0 selects the fixed-length layout. Reordering
        /// or inserting members would change which leading bytes are accepted.
        /// </summary>
        public enum CipherType : byte
        {
            /// <summary>
            /// Value 0: ExtractKeyId skips a second header byte and then reads a key id of
            /// DEFAULT_KEYID_LEN bytes.
            /// </summary>
            WEAK,
            REGULAR,
            LARGE,
        }
        /// <summary>
        /// Maps a numeric carrier id from JD order data to a short carrier code. It is written only
        /// by the static constructor, then read by GetLogisticsCode and scanned in reverse by
        /// GetLogisticsId.
        /// </summary>
        private static Dictionary<long, string> logisticsMap = new Dictionary<long,string>();
        /// <summary>
        /// Key id length for the weak layout in ExtractKeyId, which needs at least this many bytes
        /// after the two header bytes. With 16, a weak ciphertext must be at least 18 bytes long.
        /// </summary>
        public const int DEFAULT_KEYID_LEN = 16;
        /// <summary>
        /// Cache of sale attributes per category id, created on first use by either SKU-name parser
        /// and never cleared. A category whose fetch or parse fails is not stored, so the next SKU
        /// in that category triggers another request.
        /// </summary>
        private static Dictionary<long, List<CategoryAttr>> CategoryAttrMap;
        /// <summary>
        /// Stays null until the first audit upload runs, which then fills it from the JdLogProxyUrl
        /// setting or the default endpoint. It keeps that value for the rest of the process, so a
        /// later change to the setting is not picked up.
        /// </summary>
        private static string logServerUrl = null;
        /// <summary>
        /// Runs once, before the first use of any JdUtil member, so both logistics lookups always
        /// see the full table.
        /// </summary>
        static JdUtil()
        {
            // Every code in this table appears under exactly one id, which keeps the reverse scan
            // in GetLogisticsId unambiguous. Adding a second id for an existing code would make
            // that scan return whichever key the dictionary enumerates first.
            logisticsMap[470]= "STO";
            logisticsMap[467]= "SF";
            logisticsMap[465]= "EMS";
            logisticsMap[463]= "YTO";
            logisticsMap[1499] = "ZTO";
            logisticsMap[1409] = "ZJS";
            logisticsMap[1549]= "YCT";
            logisticsMap[1327]= "YUNDA";
            logisticsMap[2094]= "FAST";
            logisticsMap[2096] = "FEDEX";
            logisticsMap[2100] = "UAPEX";
            logisticsMap[2105] = "SURE";
            logisticsMap[2009]= "TTKDEX";
            logisticsMap[1747] = "UC";
            logisticsMap[1748] = "HTKY";
            logisticsMap[2016] = "QFKD";
            logisticsMap[2460] = "CNEX";
            logisticsMap[2462] = "HOAU";
            logisticsMap[2087] = "JDKD";
            logisticsMap[2130] = "DBL";
            logisticsMap[2465] = "GTO";
            logisticsMap[2461] = "XB";
            logisticsMap[2170] = "POSTB";
            logisticsMap[2171] = "POST";
            logisticsMap[3044] = "QRT";
            logisticsMap[3046] = "DBKD";
            logisticsMap[3668] = "DISTRIBUTOR_1710055";
            logisticsMap[5419] = "CRE";
            logisticsMap[4832] = "DISTRIBUTOR_12017865";
            logisticsMap[313214] = "BJRFD-001";
            logisticsMap[323141] = "AIR";
            logisticsMap[599866] = "DISTRIBUTOR_13211725";
            logisticsMap[731302] = "DISTRIBUTOR_13421750";
            logisticsMap[740588] = "DISTRIBUTOR_13323734";
            logisticsMap[881232] = "ZYKD";
            logisticsMap[1325880] = "2744832184_543";
            // Id 1274 holds the same "OTHER" code that GetLogisticsCode falls back to, and it is
            // also the id GetLogisticsId returns when nothing matches. Unknown carriers therefore
            // round-trip between the two lookups.
            logisticsMap[1274] = "OTHER";
        }
        /// <summary>
        /// Turns a carrier id into its code; an id missing from the table yields "OTHER" rather
        /// than null. For example, 470 gives "STO", while 999 gives "OTHER".
        /// </summary>
        public static string GetLogisticsCode(long id)
        {
            // ContainsKey followed by the indexer is two lookups, but nothing writes to the table
            // after the static constructor, so a key found here is still present for the read.
            if (logisticsMap.ContainsKey(id))
                return logisticsMap[id];

            return "OTHER";
        }

        /// <summary>
        /// Reverse lookup from carrier code to id, used when a code has to be turned back into a JD
        /// carrier id. Matching is exact and case-sensitive, so "sto" is not found and falls
        /// through to 1274.
        /// </summary>
        public static long GetLogisticsId(string code)
        {
            // Two alternative codes are first folded onto table codes: "EYB" resolves like "EMS"
            // (id 465) and "FWSY" like "SF" (id 467). A null code passes both checks unchanged and
            // ends at the fallback.
            if ("EYB".Equals(code))
            {
                code = "EMS";
            }
            if ("FWSY".Equals(code))
            {
                code = "SF";
            }
            // A linear scan over the few dozen entries. It compares the stored code with Equals,
            // so a null code never matches and simply reaches the fallback.
            foreach (long id in logisticsMap.Keys)
            {
                if (logisticsMap[id].Equals(code))
                {
                    return id;
                }
            }
            // The fallback id is the one stored under "OTHER", so
            // GetLogisticsCode(GetLogisticsId("XYZ")) gives "OTHER".
            return 1274;
        }

        #region 其他API

        /// <summary>
        /// 京东获取登录店铺信息
        /// </summary>
        /// <returns></returns>
        public static Top.Api.Domain.Shop RequestJdShopInfo(string nick, string session, bool dataPush)
        {
            // Fetches the logged-in vendor's info and maps the shop name to Title and the vendor
            // id to Sid. A null result means the vendor call itself failed or returned an error.
            // When dataPush is set and a vendor id came back, the session is also registered with
            // the proxy through AddToYunDingDataPush.
            JdClient client = new JdClient(session);
            Jd.Api.Request.SellerVenderInfoGetRequest req = new Jd.Api.Request.SellerVenderInfoGetRequest();

            Jd.Api.Response.SellerVenderInfoGetResponse rsp = client.Request<Jd.Api.Response.SellerVenderInfoGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                Top.Api.Domain.Shop shop = new Top.Api.Domain.Shop();
                JsonObject json = new JsonObject();
                try
                {
                    // A parse failure is caught below and the Shop is still returned, possibly
                    // with neither Title nor Sid set. A non-null result therefore does not
                    // guarantee a vendor id.
                    json.Import(new JsonTextReader(new StringReader(rsp.venderInfoResult)));
                    if (json.Contains("shop_name"))
                        shop.Title = json["shop_name"].ToString();
                    if (json.Contains("vender_id"))
                    {
                        // The push registration below sits inside this branch because it needs the
                        // vendor id; without vender_id no push is attempted.
                        shop.Sid = Utility.ParseLong(json["vender_id"].ToString());
                        if (dataPush)
                        {
                            // The error string the push returns is discarded, so a failed
                            // registration neither changes the returned shop nor shows up here.
                            AddToYunDingDataPush(session, shop.Sid.ToString(), true);
                        }
                    }
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
                return shop;
            }

            return null;
        }

        /// <summary>
        /// Posts the vendor id and session to the portal proxy. It returns null for HTTP 200 and
        /// the status name otherwise, for example "NotFound". The body of a 200 reply is only
        /// logged and parsed, and nothing in it is turned into an error.
        /// </summary>
        private static string AddToYunDingDataPush(string session, string venderId, bool retry)
        {
            string error = null;
            MyWebClient client = new MyWebClient();
            client.Encoding = Encoding.UTF8;
            String json = "{\"venderId\": \"" + venderId + "\",\"session\": \"" + session + "\"}";
            ResponseResult result = new ResponseResult();

            // The target is derived from JdClient.PortalProxyUrl1 by replacing either page name
            // with jd/hufu_out.aspx. A base ending in .../jdapi.aspx becomes
            // .../jd/hufu_out.aspx?method=yundingdatapush. A base containing neither name is used
            // unchanged, with only the query appended.
            String tempurl = JdClient.PortalProxyUrl1.Replace("jdapi.aspx", "jd/hufu_out.aspx").Replace("allapi.aspx", "jd/hufu_out.aspx");
            tempurl = tempurl + "?method=yundingdatapush";
            result.Text = client.Post(tempurl, json);

            // StatusCode is read from the same client right after Post, so the two calls must stay
            // on one instance and in this order.
            result.Status = client.StatusCode;
            client = null;
            if (result.Status.Equals(System.Net.HttpStatusCode.OK))
            {
                Utility.WriteLine("AddToYunDingDataPush:" + result.Text);
                JsonObject ret = new JsonObject();
                try
                {
                    // The reply is parsed only so that malformed JSON shows up in the log; the
                    // parsed object is never read and cannot change the null return.
                    ret.Import(new JsonTextReader(new StringReader(result.Text)));
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            else
            {
                // HttpStatusCode.ToString yields the enum name, so the caller gets text such as
                // "Forbidden" rather than a number.
                error = result.Status.ToString();
            }
            return error;
        }

        /// <summary>
        /// 根据商品编号获取Json格式商品
        /// </summary>
        /// <param name="numIid">numIid</param>
        /// <param name="fields">列表</param>
        /// <returns>Json格式商品</returns>
        public static JsonObject GetWare(long numIid, string nick, string fields)
        {
            // Looks up the session key for the shop nick and requests one ware with the given
            // fields. It returns the ware as a JsonObject, or null when the call errs, the ware
            // payload is empty or the payload does not parse, so callers cannot tell these cases
            // apart.
            Jd.Api.Request.WareGetRequest req = new Jd.Api.Request.WareGetRequest();
            req.fields = fields;
            req.wareId = numIid.ToString();
            JdClient client = new JdClient(Utility.GetSessionKey(nick));
            Jd.Api.Response.WareGetResponse rsp = client.Request<Jd.Api.Response.WareGetResponse>(req);
            if (rsp != null && !rsp.IsError && rsp.ware != null)
            {
                JsonObject wareJson = new JsonObject();
                try
                {
                    wareJson.Import(new JsonTextReader(new StringReader(rsp.ware)));
                    return wareJson;
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Same flow as GetWare, but for a single SKU id and the sku payload of the response. Any
        /// failure is reported only as a null return.
        /// </summary>
        public static JsonObject GetSku(long skuId, string nick, string fields)
        {
            Jd.Api.Request.WareSkuGetRequest req = new Jd.Api.Request.WareSkuGetRequest();
            req.fields = fields;
            req.skuId = skuId.ToString();
            JdClient client = new JdClient(Utility.GetSessionKey(nick));
            Jd.Api.Response.WareSkuGetResponse rsp = client.Request<Jd.Api.Response.WareSkuGetResponse>(req);
            if (rsp != null && !rsp.IsError && rsp.sku != null)
            {
                JsonObject wareJson = new JsonObject();
                try
                {
                    wareJson.Import(new JsonTextReader(new StringReader(rsp.sku)));
                    return wareJson;
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Older order lookup through the pop order call. The whole response envelope is parsed and
        /// the order is then handed to the camelCase parser, ParseTradeFromJdV2. Any missing layer
        /// or parse error ends in null.
        /// </summary>
        [Obsolete]
        public static Top.Api.Domain.Trade GetTrade(long orderId, string nick, string fields)
        {
            Jd.Api.Request.PopOrderGetRequest req = new Jd.Api.Request.PopOrderGetRequest();
            req.orderId = orderId.ToString();
            req.optionalFields = fields;
            JdClient client = new JdClient(Utility.GetSessionKey(nick));
            Jd.Api.Response.PopOrderGetResponse rsp = client.Request<Jd.Api.Response.PopOrderGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rsp.Body)));
                    // The order sits two levels below the envelope root. If the outer key is
                    // missing or is not an object, the chained lookup throws, and the catch turns
                    // that into a null return.
                    JsonObject orderJson = (json["jingdong_pop_order_get_responce"] as JsonObject)["orderDetailInfo"] as JsonObject;
                    if (orderJson != null && orderJson.Contains("orderInfo"))
                    {
                        return ParseTradeFromJdV2(nick, orderJson["orderInfo"] as JsonObject);
                    }
                    return null;
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches one order through the HuFu order call, maps it with ParseTradeFromJdV2 and, when
        /// needSensitive is set, overwrites the receiver fields with decrypted values. On success
        /// error is null. A failed call, an empty reply or a non-"0000" code returns null with
        /// error set.
        /// </summary>
        public static Top.Api.Domain.Trade GetTradeV2(long orderId, string nick, bool needSensitive, out string error)
        {
            error = null;
            String session = Utility.GetSessionKey(nick);
            JsonObject paramObj = new JsonObject();
            // The shop session travels in the JSON body as token; PostHufuApi receives the
            // serialized text of this object.
            paramObj.Put("token", session);
            paramObj.Put("app_key", "YOUR_JD_APP_KEY");
            paramObj.Put("order_id", orderId);
            JDCloudSDK.Evmenia.HuFuResult result = JDCloudSDK.Evmenia.HuFuTools.PostHufuApi("jingdong.hufu.order.popOrderGet", paramObj.ToString());
            // A non-null Error is treated as a failed call and its Message becomes error;
            // otherwise Result carries the JSON reply text.
            if (result.Error == null)
            {
                if (string.IsNullOrEmpty(result.Result))
                {
                    // An empty reply is reported with a fixed message text and a null trade.
                    error = "订单查询失败";
                    return null;
                }
                JsonObject json = new JsonObject();
                Top.Api.Domain.Trade trade = null;
                try
                {
                    json.Import(new JsonTextReader(new StringReader(result.Result)));
                    // The code must be the string "0000". Any other value, including a numeric 0
                    // or a non-string "0000", fails string.Equals and is reported with the msg
                    // text. A reply with no code key at all counts as success.
                    if (json.Contains("code") && !"0000".Equals(json["code"]))
                    {
                        error = (String)json["msg"];
                        return null;
                    }
                    // Without orderInfo the method returns null while error stays null, so callers
                    // must test the trade, not only error, to detect a missing order.
                    if (json.Contains("orderInfo"))
                    {
                        trade = ParseTradeFromJdV2(nick, json["orderInfo"] as JsonObject);
                        if (needSensitive)
                        {
                            // A failed decryption still returns the parsed trade. In that case
                            // error holds the sensitive-data message while the receiver fields
                            // keep the masked values from the order reply.
                            JDOrderSensitiveInfo info = GetOrderSensitiveInfo(session, orderId, out error);
                            if (info != null)
                            {
                                // Name, phones and buyer nick are copied before the address. If
                                // receiver_address is null and the Replace below throws, these
                                // fields are already filled when the catch returns the trade.
                                trade.ReceiverMobile = info.receiver_mobile;
                                trade.ReceiverPhone = info.receiver_telephone;
                                trade.ReceiverName = info.receiver_name;
                                trade.BuyerNick = info.pin;
                                // Removes the province, city and district prefix built from the
                                // parsed trade. Address 浙江杭州西湖区文三路 with 浙江, 杭州 and 西湖区 becomes
                                // 文三路. Null parts concatenate as empty strings, and Replace
                                // removes every occurrence, not only the leading one.
                                trade.ReceiverAddress = info.receiver_address.Replace(trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict, string.Empty);
                            }
                        }
                    }
                    return trade;
                }
                catch (Exception e1)
                {
                    // A parse or decryption exception is logged, and the trade built so far
                    // (possibly null) is returned with error left as it was at that moment.
                    Utility.WriteLine(e1.ToString());
                }
                return trade;
            }
            error = result.Error.Message;
            return null;
        }


        /// <summary>
        /// Asks the sensitive-data call for one order and returns the first decoded entry. It
        /// returns null on a transport error, an empty reply, a non-"0000" code or a reply without
        /// entries. error is set only in the first three cases.
        /// </summary>
        public static JDOrderSensitiveInfo GetOrderSensitiveInfo(String session, long orderId, out string error)
        {
            error = null;
            JsonObject paramObj = new JsonObject();
            paramObj.Put("token", session);
            // The field is named orders_nos, but only a single id is sent here, so at most one
            // entry is expected back.
            paramObj.Put("orders_nos", orderId.ToString());
            JDCloudSDK.Evmenia.HuFuResult result = JDCloudSDK.Evmenia.HuFuTools.PostHufuApi("jingdong.hufu.order.getSensitiveData", paramObj.ToString());
            if (result.Error == null)
            {
                if (string.IsNullOrEmpty(result.Result))
                {
                    error = "订单查询失败";
                    return null;
                }
                // ParseOrderSensitiveInfos sets error only for a bad code. An empty or missing
                // list leaves error null, so a null result with null error means no entry came
                // back for this order.
                List<JDOrderSensitiveInfo> infos = ParseOrderSensitiveInfos(result.Result, out error);
                if (error == null && infos != null && infos.Count > 0)
                {
                    return infos[0];
                }
            }
            else
            {
                error = result.Error.Message;
            }
            return null;
        }


        /// <summary>
        /// Collects order remarks changed in the time window, page by page, into a map from order
        /// id to a pair: the flag as a boxed int, then the remark text. Whatever was gathered
        /// before a failure is returned; the result is never null.
        /// </summary>
        public static Dictionary<long, Object[]> GetRemarksByModifyTime(String sessionKey, String startTime, String endTime)
        {
            Dictionary<long, Object[]> remarks = new Dictionary<long, Object[]>();
            // The bound is only a formality; paging ends at one of the breaks below: an error
            // response, an empty result, a parse failure or a short page.
            for (int page = 1; page < int.MaxValue; page ++)
            {
                Jd.Api.Request.PopOrderGetRemarkByModifyTimeRequest req = new Jd.Api.Request.PopOrderGetRemarkByModifyTimeRequest();
                req.startTime = startTime;
                req.endTime = endTime;
                req.sortTime = 1;
                req.page = page;
                // A new client is created for every page, always with the same session key.
                JdClient client = new JdClient(sessionKey);
                Jd.Api.Response.PopOrderGetRemarkByModifyTimeResponse rsp = client.Request<Jd.Api.Response.PopOrderGetRemarkByModifyTimeResponse>(req);
                if (rsp != null && !rsp.IsError)
                {
                    if (!string.IsNullOrEmpty(rsp.getremarkbymodifytimeResult))
                    {
                        JsonObject json = new JsonObject();
                        try
                        {
                            json.Import(new JsonTextReader(new StringReader(rsp.getremarkbymodifytimeResult)));
                            // If remarkList is absent, the cast yields null and reading Length
                            // throws. The catch then ends paging and keeps the remarks already
                            // collected.
                            JsonArray remarkArr = json["remarkList"] as JsonArray;
                            for (int i = 0; i < remarkArr.Length; i++)
                            {
                                JsonObject remarkJson = remarkArr.GetObject(i);
                                if (remarkJson.Contains("orderId"))
                                {
                                    // Entries without orderId are skipped; a missing flag defaults
                                    // to 0, and a missing remark becomes null.
                                    Int64 orderId = Utility.ParseLong(remarkJson["orderId"].ToString());
                                    int flag = 0;
                                    if (remarkJson.Contains("flag"))
                                    {
                                        flag = Utility.ParseInt(remarkJson["flag"].ToString());
                                    }
                                    String remark = (String)remarkJson["remark"];
                                    // A later page overwrites an earlier entry for the same order
                                    // id, so each order keeps the last remark seen in page order.
                                    remarks[orderId] = new object[] { flag, remark };
                                }
                            }
                            // Pages are treated as holding 100 remarks: 100 entries on page 3 lead
                            // to a request for page 4, while 37 entries stop the loop. A last page
                            // of exactly 100 costs one more request, which then comes back short
                            // or empty.
                            if (remarkArr.Length < 100)
                            {
                                break;
                            }
                        }
                        catch (Exception e1)
                        {
                            Utility.WriteLine(e1.ToString());
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                    
                }
                else
                {
                    break;
                }
            }
            return remarks;
        }

        /// <summary>
        /// Parses a snake_case order list reply into trades with ParseTradeFromJd and reports the
        /// server's order_total through totalCount.
        /// </summary>
        [Obsolete]
        public static List<Top.Api.Domain.Trade> ParseTrades(string nick, string response, out int totalCount)
        {
            totalCount = 0;
            // Null or empty input returns null and leaves totalCount 0. A reply without
            // order_info_list also returns null, while a reply with an empty list returns an empty
            // list.
            if (response == null || response.Length <= 0)
            {
                return null;
            }
            List<Top.Api.Domain.Trade> trades = null;
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(response)));
                // A non-integer total makes Int32.Parse throw. The catch logs it, and trades stays
                // null because the list is only created afterwards.
                if (json.Contains("order_total"))
                    totalCount = Int32.Parse(json["order_total"].ToString());
                if (json.Contains("order_info_list"))
                {
                    trades = new List<Top.Api.Domain.Trade>();
                    JsonArray orders = json["order_info_list"] as JsonArray;
                    for (int i = 0; i < orders.Count; i++)
                    {
                        // Orders the parser cannot build come back null and are skipped. The list
                        // can therefore be shorter than the array while totalCount still reports
                        // the server total.
                        Top.Api.Domain.Trade trade = ParseTradeFromJd(nick, orders[i] as JsonObject);
                        if (trade != null)
                            trades.Add(trade);
                    }
                }
            }
            catch (Exception e1)
            {
                Utility.WriteLine(e1.ToString());
            }
            return trades;
        }

        /// <summary>
        /// Maps one snake_case JD order onto a Top trade with one Order per item, deriving status,
        /// invoice name, fees and per-item discounts. Any exception, for example a missing pay_type
        /// or a non-numeric id, is logged and the whole trade is returned as null.
        /// </summary>
        [Obsolete]
        public static Top.Api.Domain.Trade ParseTradeFromJd(string nick, JsonObject json)
        {
            try
            {
                Top.Api.Domain.Trade trade = new Top.Api.Domain.Trade();
                trade.TradeFrom = "JD";
                // The "JD:" prefix is added only when it is missing. BuildJdTids, BuildJdNicks and
                // both decrypt methods pick JD trades by this prefix.
                if (nick.StartsWith("JD:"))
                {
                    trade.SellerNick = nick;
                }
                else
                {
                    trade.SellerNick = "JD:" + nick;
                }
                trade.Type = "sop";
                // GetLongValue turns a blank id into 0 but throws on non-numeric text, which drops
                // the whole trade through the outer catch.
                trade.Tid = GetLongValue(json["order_id"]);
                //JD支付方式(0) 货到付款(1)
                String payType = GetStringValue(json["pay_type"]);
                // pay_type must be present, because StartsWith on a null value throws and the
                // trade is lost. A value beginning "1-" marks cash on delivery; anything else
                // keeps "sop".
                if (payType.StartsWith("1-"))
                {
                    trade.Type = "cod";
                }
                // store_order is copied as given; only a missing or empty value falls back to
                // "express".
                String shipType = GetStringValue(json["store_order"]);
                if (!string.IsNullOrEmpty(shipType))
                {
                    trade.ShippingType = shipType;
                }
                else
                {
                    trade.ShippingType = "express";
                }

                //		          String	WAIT_SELLER_STOCK_OUT	等待出库
                //WAIT_GOODS_RECEIVE_CONFIRM	等待确认收货
                //FINISHED_L[0]	            订单完成
                //TRADE_CANCELED	            取消状态（删除状态，未确认订单，等待付款状态等）
                //LOCKED	                    已锁定
                //WAIT_SELLER_DELIVERY          等待发货(先货后款)

                String status = GetStringValue(json["order_state"]);
                // Known order states are mapped onto Top status names. Both waiting-for-stock-out
                // and waiting-for-delivery, as well as LOCKED, become WAIT_SELLER_SEND_GOODS. Any
                // other state, including null, is copied unchanged.
                switch (status)
                {
                    case "WAIT_SELLER_STOCK_OUT":
                    case "WAIT_SELLER_DELIVERY":
                        trade.Status = "WAIT_SELLER_SEND_GOODS";
                        break;
                    case "WAIT_GOODS_RECEIVE_CONFIRM":
                        trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                        break;
                    case "FINISHED_L":
                        trade.Status = "TRADE_FINISHED";
                        break;
                    case "TRADE_CANCELED":
                        trade.Status = "TRADE_CLOSED";
                        break;
                    case "LOCKED":
                        trade.Status = "WAIT_SELLER_SEND_GOODS";
                        break;
                    default:
                        trade.Status = status;
                        break;
                }

                String invoiceInfo = GetStringValue(json["invoice_info"]);
                // A null value or the exact no-invoice text skips invoice handling. Otherwise the
                // title is the text after its label up to the first semicolon:
                // "发票抬头:ABC;发票内容:办公用品" gives "ABC" here, and the next step turns it into
                // "ABC(办公用品)".
                if (invoiceInfo != null && !"不需要开具发票".Equals(invoiceInfo))
                {
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"发票抬头:(.+?);");
                    System.Text.RegularExpressions.Match match = reg.Match(invoiceInfo);
                    if (match.Success)
                    {
                        trade.InvoiceName = match.Groups[1].Value;
                    }
                    // The content pattern stops at a semicolon or the end of the text. If only the
                    // content matches, InvoiceName becomes "(content)", because a null title
                    // concatenates as an empty string.
                    reg = new System.Text.RegularExpressions.Regex(@"发票内容:(.+?)(;|$)");
                    match = reg.Match(invoiceInfo);
                    if (match.Success)
                    {
                        trade.InvoiceName = trade.InvoiceName + "(" + match.Groups[1].Value + ")";
                    }
                }
                String buyerMessage = GetStringValue(json["order_remark"]);
                // HasBuyerMessage is set only together with a non-empty message, so both stay at
                // their defaults when the remark is empty.
                if (!string.IsNullOrEmpty(buyerMessage))
                {
                    trade.BuyerMessage = buyerMessage;
                    trade.HasBuyerMessage = true;
                }

                trade.Created = GetStringValue(json["order_start_time"]);
                // This parser reads no payment time, so PayTime always equals the creation time.
                trade.PayTime = trade.Created;
                trade.EndTime = GetStringValue(json["order_end_time"]);
                trade.Modified = GetStringValue(json["modified"]);
                String sellerMemo = GetStringValue(json["vender_remark"]);
                if (!string.IsNullOrEmpty(sellerMemo))
                {
                    trade.SellerMemo = sellerMemo;
                }
                trade.BuyerNick = GetStringValue(json["pin"]);
                // Waybill and logistics id are read once here and applied to every item below.
                String invoiceNo = GetStringValue(json["waybill"]);
                String logisticsId = GetStringValue(json["logistics_id"]);
                if (json.Contains("consignee_info"))
                {
                    JsonObject consignee_info = json["consignee_info"] as JsonObject;
                    trade.ReceiverName = GetStringValue(consignee_info["fullname"]);
                    trade.ReceiverPhone = GetStringValue(consignee_info["telephone"]);
                    trade.ReceiverMobile = GetStringValue(consignee_info["mobile"]);
                    trade.ReceiverState = GetStringValue(consignee_info["province"]);
                    // A trailing 市 is dropped from the province, so 北京市 becomes 北京. The shortened
                    // form is also what the address stripping below concatenates.
                    if (trade.ReceiverState != null && trade.ReceiverState.EndsWith("市"))
                        trade.ReceiverState = trade.ReceiverState.Remove(trade.ReceiverState.Length - 1);
                    trade.ReceiverCity = GetStringValue(consignee_info["city"]);
                    trade.ReceiverDistrict = GetStringValue(consignee_info["county"]);
                    trade.ReceiverAddress = GetStringValue(consignee_info["full_address"]);
                    if (trade.ReceiverAddress != null)
                    {
                        // Removes every occurrence of province+city+district from the full
                        // address, leaving the street part when the address starts with exactly
                        // that text.
                        trade.ReceiverAddress = trade.ReceiverAddress.Replace(trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict, string.Empty);
                    }
                }
                if (trade.Tid == 57434424719L)
                {
                    Utility.WriteLine(json.ToString());
                }
                // totalDiscountFee collects the amounts of coupons without a SKU, and
                // giftDiscountFeeMap holds per-SKU amounts. A second coupon for the same SKU
                // replaces the first amount rather than adding to it.
                double totalDiscountFee = 0;
                Dictionary<string, double> giftDiscountFeeMap = new Dictionary<string, double>();
                if (json.Contains("coupon_detail_list"))
                {
                    JsonArray couponDetailArray = json["coupon_detail_list"] as JsonArray;
                    if (couponDetailArray.Count > 0)
                    {
                        trade.PromotionDetails = new List<Top.Api.Domain.PromotionDetail>();
                        for (int i = 0; i < couponDetailArray.Count; i++)
                        {
                            JsonObject couponObj = couponDetailArray.GetObject(i);
                            String subTid = GetStringValue(couponObj["order_id"]);
                            // Coupons without their own order id are ignored completely, neither
                            // listed nor summed.
                            if (!string.IsNullOrEmpty(subTid))
                            {
                                Top.Api.Domain.PromotionDetail promotion = new Top.Api.Domain.PromotionDetail();
                                promotion.Tid = trade.Tid;
                                // The id is the trade id, a literal 0 and the array index: trade
                                // 123456 with coupon index 2 gives 12345602. The index counts
                                // skipped coupons too.
                                promotion.Id = long.Parse(trade.Tid + "0" + i);
                                promotion.GiftItemId = GetStringValue(couponObj["sku_id"]);
                                promotion.DiscountFee = GetStringValue(couponObj["coupon_price"]);
                                promotion.PromotionName = GetStringValue(couponObj["coupon_type"]);
                                if (promotion.PromotionName != null)
                                {
                                    //34京豆
                                    //39优惠券
                                    //52运费优惠
                                    string ptype = null;
                                    // The type is the text before the first hyphen, and the name
                                    // keeps the rest: "52-xyz" gives type "52" and name "xyz". A
                                    // name with no hyphen, or one that starts with a hyphen,
                                    // leaves the type null.
                                    int index = promotion.PromotionName.IndexOf("-");
                                    if (index > 0)
                                    {
                                        ptype = promotion.PromotionName.Substring(0, index);
                                        promotion.PromotionName = promotion.PromotionName.Substring(index + 1);
                                    }

                                    // The three listed types are kept out of both sums, while a
                                    // coupon with a null type is counted. Example: type 39 for
                                    // 5.00 without a SKU adds nothing, but an unmarked coupon for
                                    // 10.00 without a SKU raises totalDiscountFee to 10.
                                    if (!"34".Equals(ptype) && !"39".Equals(ptype) && !"52".Equals(ptype))
                                    {
                                        if (string.IsNullOrEmpty(promotion.GiftItemId))
                                        {
                                            totalDiscountFee += Utility.ParseDouble(promotion.DiscountFee);
                                        }
                                        else
                                        {
                                            giftDiscountFeeMap[promotion.GiftItemId] = Utility.ParseDouble(promotion.DiscountFee);
                                        }
                                    }
                                }
                                // Only coupons without a SKU go into PromotionDetails, and the
                                // excluded types are listed too. The listed amounts therefore need
                                // not add up to DiscountFee.
                                if (string.IsNullOrEmpty(promotion.GiftItemId))
                                    trade.PromotionDetails.Add(promotion);
                            }
                        }
                    }
                }
                trade.TotalFee = GetStringValue(json["order_total_price"]);
                trade.PostFee = GetStringValue(json["freight_price"]);
                // Payment is the seller price plus freight, re-formatted as a number: 88.5 and 10
                // give "98.5". It does not use order_total_price.
                double tp = Utility.ParseDouble(GetStringValue(json["order_seller_price"])) + Utility.ParseDouble(trade.PostFee);
                trade.Payment = tp.ToString();
                trade.DiscountFee = totalDiscountFee.ToString();
                if (json.Contains("item_info_list"))
                {
                    trade.Orders = new List<Top.Api.Domain.Order>();
                    JsonArray orderArr = json["item_info_list"] as JsonArray;

                    for (int i = 0; i < orderArr.Count; i++)
                    {
                        JsonObject o = orderArr.GetObject(i);
                        Top.Api.Domain.Order order = new Top.Api.Domain.Order();
                        order.Tid = trade.Tid;
                        // Item ids are built like promotion ids: trade 123456 and item index 1
                        // give 12345601, so items of one trade get distinct ids.
                        order.Oid = long.Parse(trade.Tid + "0" + i);
                        order.SellerNick = trade.SellerNick;
                        order.Status = trade.Status;
                        if (!string.IsNullOrEmpty(logisticsId))
                        {
                            // Only the first id of a pipe-separated list is used: "470|463"
                            // becomes 470, which maps to "STO" before AppCache turns that code
                            // into a company name. The variable is overwritten on the first item,
                            // so later items reuse the split value.
                            if (logisticsId.IndexOf("|")>0)
                                logisticsId = logisticsId.Split('|')[0];
                            // long.Parse throws on a non-numeric id, and the whole trade is then
                            // dropped by the outer catch.
                            order.LogisticsCompany = AppCache.GetLogisticsCompanyName(GetLogisticsCode(long.Parse(logisticsId)));
                        }
                        if (!string.IsNullOrEmpty(invoiceNo))
                        {
                            // A pipe-separated waybill list is also cut to its first entry, and
                            // every item gets the same number.
                            if (invoiceNo.IndexOf("|") > 0)
                                invoiceNo = invoiceNo.Split('|')[0];
                            order.InvoiceNo = invoiceNo;
                        }
                        order.SkuId = GetStringValue(o["sku_id"]);
                        String outerSkuId = GetStringValue(o["outer_sku_id"]);
                        if (!string.IsNullOrEmpty(outerSkuId))
                        {
                            order.OuterSkuId = outerSkuId;
                        }
                        order.Title = GetStringValue(o["sku_name"]);
                        order.NumIid = GetLongValue(o["ware_id"]);
                        order.Price = GetStringValue(o["jd_price"]);
                        order.Num = GetLongValue(o["item_total"]);
                        String productNo = GetStringValue(o["product_no"]);
                        if (!string.IsNullOrEmpty(productNo))
                        {
                            order.OuterIid = productNo;
                        }
                        // FindCodes is indexed at 0 and 1, so it must return at least two entries.
                        // Index 0 is the outer code used when product_no is empty; index 1 is a
                        // JSON object of SKU properties.
                        string[] skuProperties = ProductReferenceManager.FindCodes(trade.SellerNick, order.NumIid, order.SkuId);
                        if (string.IsNullOrEmpty(order.OuterIid))
                        {
                            order.OuterIid = skuProperties[0];
                        }
                        String jsonSkuProperties = skuProperties[1];
                        if (!string.IsNullOrEmpty(jsonSkuProperties))
                        {
                            // Flattens the properties into name:value pairs joined by semicolons:
                            // {"Color":"Red","Size":"L"} gives "Color:Red;Size:L", in the order
                            // Names yields them.
                            StringBuilder sb = new StringBuilder();
                            JsonObject jp = new JsonObject();
                            try
                            {
                                jp.Import(new JsonTextReader(new StringReader(jsonSkuProperties)));
                                foreach (string jk in jp.Names)
                                {
                                    if (sb.Length > 0) sb.Append(";");
                                    sb.AppendFormat("{0}:{1}", jk, jp[jk].ToString());
                                }
                                order.SkuPropertiesName = sb.ToString();
                            }
                            catch (Exception e1)
                            {
                                // A malformed properties string only leaves SkuPropertiesName
                                // unset; the item is still added below.
                                Utility.WriteLine(e1.ToString());
                            }
                        }
                        // A locked order marks every item as awaiting seller refund approval, on
                        // top of the mapped trade status.
                        if("LOCKED".Equals(status)){
                            order.RefundStatus = "WAIT_SELLER_AGREE";
                        }
                        order.DiscountFee = "0";
                        if (!string.IsNullOrEmpty(order.SkuId) && giftDiscountFeeMap.ContainsKey(order.SkuId))
                        {
                            order.DiscountFee = giftDiscountFeeMap[order.SkuId].ToString();
                            
                        }
                        // The item total is price times quantity minus the SKU coupon, if any: 25
                        // × 2 − 5 gives "45". The value is kept as text because Order fields are
                        // strings.
                        order.TotalFee = (Utility.ParseDouble(order.Price) * order.Num - Utility.ParseDouble(order.DiscountFee)).ToString();
                        order.Payment = order.TotalFee;
                        // The order-level discount is shared out by the item's share of the order
                        // total, rounded to two places: 45 / 100 × 10 gives "4.5". The guard skips
                        // this when the order total is zero or missing, so no division by zero
                        // occurs.
                        if (Utility.ParseDouble(trade.TotalFee) > 0)
                            order.PartMjzDiscount = Math.Round(Utility.ParseDouble(order.TotalFee) / Utility.ParseDouble(trade.TotalFee) * Utility.ParseDouble(trade.DiscountFee), 2).ToString();
                        order.OrderFrom = trade.TradeFrom;
                        trade.Orders.Add(order);
                        // The trade-level title, item id and price come from the first item only;
                        // later items do not change them.
                        if (trade.Orders.Count == 1)
                        {
                            trade.NumIid = order.NumIid;
                            trade.Price = order.Price;
                            trade.Title = order.Title;
                            trade.PicPath = order.PicPath;
                        }
                    }
                }
                return trade;
            }
            catch (Exception e1)
            {
                Utility.WriteLine(e1.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same flow as ParseTrades for the camelCase reply: the total comes from orderTotal and
        /// the orders from orderInfoList, each parsed by ParseTradeFromJdV2.
        /// </summary>
        [Obsolete]
        public static List<Top.Api.Domain.Trade> ParseTradesV2(string nick, string response, out int totalCount)
        {
            totalCount = 0;
            if (response == null || response.Length <= 0)
            {
                return null;
            }
            List<Top.Api.Domain.Trade> trades = null;
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(response)));
                if (json.Contains("orderTotal"))
                    totalCount = Int32.Parse(json["orderTotal"].ToString());
                if (json.Contains("orderInfoList"))
                {
                    trades = new List<Top.Api.Domain.Trade>();
                    JsonArray orders = json["orderInfoList"] as JsonArray;
                    for (int i = 0; i < orders.Count; i++)
                    {
                        Top.Api.Domain.Trade trade = ParseTradeFromJdV2(nick, orders[i] as JsonObject);
                        if (trade != null)
                            trades.Add(trade);
                    }
                }
            }
            catch (Exception e1)
            {
                Utility.WriteLine(e1.ToString());
            }
            return trades;
        }


        /// <summary>
        /// Current list parser. It checks the reply code, reports the count from num and maps each
        /// entry of orderInfoList with ParseTradeFromJdV2. It returns null with error set when the
        /// code is not "0000", and null with error null for empty input or a reply without
        /// orderInfoList.
        /// </summary>
        public static List<Top.Api.Domain.Trade> ParseTradesV3(string nick, string response, out int totalCount, out string error)
        {
            totalCount = 0;
            error = null;
            if (response == null || response.Length <= 0)
            {
                return null;
            }
            List<Top.Api.Domain.Trade> trades = null;
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(response)));
                // The code check follows the same rule as GetTradeV2: only the string "0000"
                // counts as success, and a reply without code is accepted.
                if (json.Contains("code") && !"0000".Equals(json["code"]))
                {
                    error = (String)json["msg"];
                    return null;
                }
                // The count here comes from "num". A reply without it leaves totalCount 0 even
                // when orders are present.
                if (json.Contains("num"))
                    totalCount = Int32.Parse(json["num"].ToString());
                if (json.Contains("orderInfoList"))
                {
                    trades = new List<Top.Api.Domain.Trade>();
                    JsonArray orders = json["orderInfoList"] as JsonArray;
                    for (int i = 0; i < orders.Count; i++)
                    {
                        // Orders that fail to parse come back null and are skipped. An exception
                        // outside the parser ends the loop, and the list built so far is returned.
                        Top.Api.Domain.Trade trade = ParseTradeFromJdV2(nick, (JsonObject)orders.GetObject(i));
                        if (trade != null)
                            trades.Add(trade);
                    }
                }
            }
            catch (Exception e1)
            {
                Utility.WriteLine(e1.ToString());
            }
            return trades;
        }

        /// <summary>
        /// Decodes a sensitive-data reply into one JDOrderSensitiveInfo per entry of
        /// orderSensitiveInfo.orderList. error is set only for a non-"0000" code. An empty reply, a
        /// missing list or a parse error all return null or a partial list with error left null.
        /// </summary>
        public static List<JDOrderSensitiveInfo> ParseOrderSensitiveInfos(string response, out string error)
        {
            error = null;
            if (response == null || response.Length <= 0)
            {
                return null;
            }
            List<JDOrderSensitiveInfo> infos = null;
            JsonObject json = new JsonObject();
            try
            {
                json.Import(new JsonTextReader(new StringReader(response)));
                if (json.Contains("code") && !"0000".Equals(json["code"]))
                {
                    error = (String)json["msg"];
                    return null;
                }
                if (json.Contains("orderSensitiveInfo"))
                {
                    // Without orderSensitiveInfo, or without orderList inside it, the method
                    // returns null with error null. DecryptTrade turns that combination into an
                    // exception, while DecryptTradeMobile only logs it.
                    JsonObject orderSensitiveInfo = json["orderSensitiveInfo"] as JsonObject;
                    if (orderSensitiveInfo.Contains("orderList"))
                    {
                        infos = new List<JDOrderSensitiveInfo>();
                        JsonArray orders = orderSensitiveInfo["orderList"] as JsonArray;
                        for (int i = 0; i < orders.Count; i++)
                        {
                            JsonObject info = orders.GetObject(i);
                            JDOrderSensitiveInfo orderInfo = new JDOrderSensitiveInfo();
                            // The casts require string values. A number or other non-string in any
                            // of these fields throws InvalidCastException, and the catch returns
                            // the entries gathered before it. A missing field casts to null
                            // without throwing.
                            orderInfo.orders_no = (String)info["orders_no"];
                            orderInfo.pin = (String)info["pin"];
                            orderInfo.receiver_name = (String)info["receiver_name"];
                            orderInfo.receiver_mobile = (String)info["receiver_mobile"];
                            orderInfo.receiver_telephone = (String)info["receiver_telephone"];
                            orderInfo.receiver_province = (String)info["receiver_province"];
                            orderInfo.receiver_city = (String)info["receiver_city"];
                            orderInfo.receiver_district = (String)info["receiver_district"];
                            orderInfo.receiver_address = (String)info["receiver_address"];
                            infos.Add(orderInfo);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                Utility.WriteLine(e1.ToString());
            }
            return infos;
        }

        /// <summary>
        /// Maps one camelCase JD order onto a Top trade with one Order per item. It is used by
        /// GetTrade, GetTradeV2, ParseTradesV2 and ParseTradesV3. Compared with ParseTradeFromJd it
        /// adds a payment time, tax code, fallback invoice title, cash-on-delivery amount and
        /// summed quantity. LOCKED orders are classified by whether they carry a logistics id.
        /// </summary>
        public static Top.Api.Domain.Trade ParseTradeFromJdV2(string nick, JsonObject json)
        {
            try
            {
                Top.Api.Domain.Trade trade = new Top.Api.Domain.Trade();
                trade.TradeFrom = "JD";
                if (nick.StartsWith("JD:"))
                {
                    trade.SellerNick = nick;
                }
                else
                {
                    trade.SellerNick = "JD:" + nick;
                }
                trade.Type = "sop";
                //JD支付方式(0) 货到付款(1)
                trade.Tid = GetLongValue(json["orderId"]);
                String payType = GetStringValue(json["payType"]);
                // As in the older parser, payType must be present. A value beginning "1-" switches
                // the type to "cod".
                if (payType.StartsWith("1-"))
                {
                    trade.Type = "cod";
                }
                String shipType = GetStringValue(json["storeOrder"]);
                if (!string.IsNullOrEmpty(shipType))
                {
                    trade.ShippingType = shipType;
                }
                else
                {
                    trade.ShippingType = "express";
                }
                String invoiceNo = GetStringValue(json["waybill"]);
                // The logistics id is read before the status switch because the LOCKED case
                // depends on whether one is present.
                String logisticsId = GetStringValue(json["logisticsId"]);

                //		          String	WAIT_SELLER_STOCK_OUT	等待出库
                //WAIT_GOODS_RECEIVE_CONFIRM	等待确认收货
                //FINISHED_L[0]	            订单完成
                //TRADE_CANCELED	            取消状态（删除状态，未确认订单，等待付款状态等）
                //LOCKED	                    已锁定
                //WAIT_SELLER_DELIVERY          等待发货(先货后款)

                String status = GetStringValue(json["orderState"]);
                switch (status)
                {
                    case "WAIT_SELLER_STOCK_OUT":
                    case "WAIT_SELLER_DELIVERY":
                        trade.Status = "WAIT_SELLER_SEND_GOODS";
                        break;
                    case "WAIT_GOODS_RECEIVE_CONFIRM":
                        trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                        break;
                    case "FINISHED_L":
                        trade.Status = "TRADE_FINISHED";
                        break;
                    case "TRADE_CANCELED":
                        trade.Status = "TRADE_CLOSED";
                        break;
                    // A locked order with a logistics id counts as shipped, and one without as
                    // still waiting to ship. In both cases every item later gets refund status
                    // WAIT_SELLER_AGREE.
                    case "LOCKED":
                        if (string.IsNullOrEmpty(logisticsId))
                        {
                            trade.Status = "WAIT_SELLER_SEND_GOODS";
                        }else
                            trade.Status = "WAIT_BUYER_CONFIRM_GOODS";
                        break;
                    default:
                        trade.Status = status;
                        break;
                }

                String invoiceInfo = GetStringValue(json["invoiceInfo"]);
                if (invoiceInfo != null && !"不需要开具发票".Equals(invoiceInfo))
                {
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"发票抬头:(.+?);");
                    System.Text.RegularExpressions.Match match = reg.Match(invoiceInfo);
                    if (match.Success)
                    {
                        trade.InvoiceName = match.Groups[1].Value;
                    }
                    reg = new System.Text.RegularExpressions.Regex(@"发票内容:(.+?)(;|$)");
                    match = reg.Match(invoiceInfo);
                    if (match.Success)
                    {
                        // A content of 明细 adds nothing: "发票抬头:ABC;发票内容:明细" gives "ABC", while
                        // "发票内容:办公用品" would give "ABC(办公用品)".
                        if (!"明细".Equals(match.Groups[1].Value.Trim()))
                        {
                            trade.InvoiceName = trade.InvoiceName + "(" + match.Groups[1].Value + ")";
                        }
                    }
                    // Only when neither pattern produced a name is the title taken from
                    // invoiceEasyInfo. It still requires invoiceInfo to be present and to differ
                    // from the no-invoice text.
                    if (string.IsNullOrEmpty(trade.InvoiceName) && json.Contains("invoiceEasyInfo"))
                    {
                        JsonObject invoiceEasyInfo = json["invoiceEasyInfo"] as JsonObject;
                        if (invoiceEasyInfo.Contains("invoiceTitle"))
                        {
                            trade.InvoiceName = GetStringValue(invoiceEasyInfo["invoiceTitle"]);
                        }
                    }
                }
                String invoiceCode = GetStringValue(json["invoiceCode"]);
                if (!string.IsNullOrEmpty(invoiceCode))
                {
                    // A non-empty tax code is stored as a one-field JSON object: code ABC123 gives
                    // {"buyerTaxNO":"ABC123"}. The code is inserted into the text exactly as
                    // received.
                    trade.TradeAttr = "{\"buyerTaxNO\":\"" + invoiceCode + "\"}";
                }
                String buyerMessage = GetStringValue(json["orderRemark"]);
                if (!string.IsNullOrEmpty(buyerMessage))
                {
                    trade.BuyerMessage = buyerMessage;
                    trade.HasBuyerMessage = true;
                }


                trade.Created = GetStringValue(json["orderStartTime"]);

                String paymentTime = GetStringValue(json["paymentConfirmTime"]);
                // An empty payment time, or one starting with 0001-01-01 (the minimum date),
                // counts as unpaid text, so PayTime falls back to the creation time.
                if (string.IsNullOrEmpty(paymentTime) || paymentTime.StartsWith("0001-01-01"))
                {
                    trade.PayTime = trade.Created;
                }
                else
                {
                    trade.PayTime = paymentTime;
                }
                trade.EndTime = GetStringValue(json["orderEndTime"]);
                trade.Modified = GetStringValue(json["modified"]);
                String sellerMemo = GetStringValue(json["venderRemark"]);
                if (!string.IsNullOrEmpty(sellerMemo))
                {
                    trade.SellerMemo = sellerMemo;
                }
                trade.BuyerNick = GetStringValue(json["pin"]);
                if (json.Contains("consigneeInfo"))
                {
                    JsonObject consignee_info = json["consigneeInfo"] as JsonObject;
                    trade.ReceiverName = GetStringValue(consignee_info["fullname"]);
                    trade.ReceiverPhone = GetStringValue(consignee_info["telephone"]);
                    trade.ReceiverMobile = GetStringValue(consignee_info["mobile"]);
                    // Only the mobile is normalised to an empty string; the telephone can still be
                    // null when the reply lacks it.
                    if (trade.ReceiverMobile == null)
                    {
                        trade.ReceiverMobile = string.Empty;
                    }
                    trade.ReceiverState = GetStringValue(consignee_info["province"]);
                    if (trade.ReceiverState != null && trade.ReceiverState.EndsWith("市"))
                        trade.ReceiverState = trade.ReceiverState.Remove(trade.ReceiverState.Length - 1);
                    trade.ReceiverCity = GetStringValue(consignee_info["city"]);
                    trade.ReceiverDistrict = GetStringValue(consignee_info["county"]);
                    trade.ReceiverAddress = GetStringValue(consignee_info["fullAddress"]);
                    if (trade.ReceiverAddress != null)
                    {
                        trade.ReceiverAddress = trade.ReceiverAddress.Replace(trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict, string.Empty);
                    }
                }
                // Coupons follow the same rules as in ParseTradeFromJd: SKU coupons go to
                // giftDiscountFeeMap, unmarked coupons without a SKU add to totalDiscountFee, and
                // types 34, 39 and 52 add to neither.
                double totalDiscountFee = 0;
                Dictionary<string, double> giftDiscountFeeMap = new Dictionary<string, double>();
                if (json.Contains("couponDetailList"))
                {
                    JsonArray couponDetailArray = json["couponDetailList"] as JsonArray;
                    if (couponDetailArray.Count > 0)
                    {
                        trade.PromotionDetails = new List<Top.Api.Domain.PromotionDetail>();
                        for (int i = 0; i < couponDetailArray.Count; i++)
                        {
                            JsonObject couponObj = couponDetailArray.GetObject(i);
                            String subTid = GetStringValue(couponObj["orderId"]);
                            if (!string.IsNullOrEmpty(subTid))
                            {
                                Top.Api.Domain.PromotionDetail promotion = new Top.Api.Domain.PromotionDetail();
                                promotion.Tid = trade.Tid;
                                // The trade id, a literal 0 and the coupon index: trade 123456
                                // with index 3 gives 12345603.
                                promotion.Id = long.Parse(trade.Tid + "0" + i);
                                promotion.GiftItemId = GetStringValue(couponObj["skuId"]);
                                promotion.DiscountFee = GetStringValue(couponObj["couponPrice"]);
                                promotion.PromotionName = GetStringValue(couponObj["couponType"]);
                                if (promotion.PromotionName != null)
                                {
                                    //34京豆
                                    //39优惠券
                                    //52运费优惠
                                    string ptype = null;
                                    int index = promotion.PromotionName.IndexOf("-");
                                    if (index > 0)
                                    {
                                        ptype = promotion.PromotionName.Substring(0, index);
                                        promotion.PromotionName = promotion.PromotionName.Substring(index + 1);
                                    }

                                    // The three excluded types are still listed in
                                    // PromotionDetails when they carry no SKU, but they never
                                    // change DiscountFee or an item's discount.
                                    if (!"34".Equals(ptype) && !"39".Equals(ptype) && !"52".Equals(ptype))
                                    {
                                        if (string.IsNullOrEmpty(promotion.GiftItemId))
                                        {
                                            totalDiscountFee += Utility.ParseDouble(promotion.DiscountFee);
                                        }
                                        else
                                        {
                                            giftDiscountFeeMap[promotion.GiftItemId] = Utility.ParseDouble(promotion.DiscountFee);
                                        }
                                    }
                                }
                                if (string.IsNullOrEmpty(promotion.GiftItemId))
                                    trade.PromotionDetails.Add(promotion);
                            }
                        }
                    }
                }

                trade.TotalFee = GetStringValue(json["orderTotalPrice"]);
                trade.PostFee = GetStringValue(json["freightPrice"]);

                // orderPayment is stored as SellerCodFee after a round trip through double, so
                // "12.50" is stored as "12.5".
                double orderPayment = Utility.ParseDouble(GetStringValue(json["orderPayment"])); //商家应弥补京东的金额
                trade.SellerCodFee = orderPayment.ToString();
                double orderSellerPrice = Utility.ParseDouble(GetStringValue(json["orderSellerPrice"])); //商品实付(商品价格x数量 - 优惠券 + 算上运费的折扣)
                double jdDiscount = Utility.ParseDouble(GetStringValue(json["sellerDiscount"]));
                // Payment is orderSellerPrice plus freight: 120 and 8 give "128". orderTotalPrice
                // only feeds TotalFee and the discount share below.
                double tp = orderSellerPrice + Utility.ParseDouble(trade.PostFee);
                trade.Payment = tp.ToString();
                trade.DiscountFee = totalDiscountFee.ToString();
                if (json.Contains("itemInfoList"))
                {
                    trade.Orders = new List<Top.Api.Domain.Order>();
                    JsonArray orderArr = json["itemInfoList"] as JsonArray;

                    for (int i = 0; i < orderArr.Count; i++)
                    {
                        JsonObject o = orderArr.GetObject(i);
                        Top.Api.Domain.Order order = new Top.Api.Domain.Order();
                        order.Tid = trade.Tid;
                        order.Oid = long.Parse(trade.Tid + "0" + i);
                        order.SellerNick = trade.SellerNick;
                        order.Status = trade.Status;
                        if (!string.IsNullOrEmpty(logisticsId))
                        {
                            // The first id of a pipe list is used, and the split value carries
                            // over to later items. A non-numeric id makes long.Parse throw and
                            // drops the whole trade.
                            if (logisticsId.IndexOf("|") > 0)
                                logisticsId = logisticsId.Split('|')[0];
                            order.LogisticsCompany = AppCache.GetLogisticsCompanyName(GetLogisticsCode(long.Parse(logisticsId)));
                        }
                        if (!string.IsNullOrEmpty(invoiceNo))
                        {
                            if (invoiceNo.IndexOf("|") > 0)
                                invoiceNo = invoiceNo.Split('|')[0];
                            order.InvoiceNo = invoiceNo;
                        }
                        order.SkuId = GetStringValue(o["skuId"]);
                        String outerSkuId = GetStringValue(o["outerSkuId"]);
                        if (!string.IsNullOrEmpty(outerSkuId))
                        {
                            order.OuterSkuId = outerSkuId;
                        }
                        order.Title = GetStringValue(o["skuName"]);
                        order.NumIid = GetLongValue(o["wareId"]);
                        order.Price = GetStringValue(o["jdPrice"]);
                        order.Num = GetLongValue(o["itemTotal"]);
                        String productNo = GetStringValue(o["productNo"]);
                        if (!string.IsNullOrEmpty(productNo))
                        {
                            order.OuterIid = productNo;
                        }
                        // FindCodes must return at least two entries. Index 0 fills OuterIid only
                        // when productNo was empty, and index 1 is flattened into
                        // SkuPropertiesName.
                        string[] skuProperties = ProductReferenceManager.FindCodes(trade.SellerNick, order.NumIid, order.SkuId);
                        if (string.IsNullOrEmpty(order.OuterIid))
                        {
                            order.OuterIid = skuProperties[0];
                        }
                        String jsonSkuProperties = skuProperties[1];
                        if (!string.IsNullOrEmpty(jsonSkuProperties))
                        {
                            StringBuilder sb = new StringBuilder();
                            JsonObject jp = new JsonObject();
                            try
                            {
                                jp.Import(new JsonTextReader(new StringReader(jsonSkuProperties)));
                                foreach (string jk in jp.Names)
                                {
                                    if (sb.Length > 0) sb.Append(";");
                                    sb.AppendFormat("{0}:{1}", jk, jp[jk].ToString());
                                }
                                order.SkuPropertiesName = sb.ToString();
                            }
                            catch(Exception e1)
                            {
                                Utility.WriteLine(e1.ToString());
                            }
                        }
                        if ("LOCKED".Equals(status))
                        {
                            order.RefundStatus = "WAIT_SELLER_AGREE";
                        }
                        order.DiscountFee = "0";
                        if (!string.IsNullOrEmpty(order.SkuId) && giftDiscountFeeMap.ContainsKey(order.SkuId))
                        {
                            order.DiscountFee = giftDiscountFeeMap[order.SkuId].ToString();
                        }
                        // Item total = price × quantity − SKU coupon: 30 × 3 − 0 gives "90", and
                        // that text also becomes the item's Payment.
                        order.TotalFee = (Utility.ParseDouble(order.Price) * order.Num - Utility.ParseDouble(order.DiscountFee)).ToString();
                        order.Payment = order.TotalFee;
                        // With a trade total of 200 and DiscountFee 20, the 90 item above gets a
                        // share of 90 / 200 × 20 = 9. A zero total skips the share, which avoids a
                        // division by zero.
                        if (Utility.ParseDouble(trade.TotalFee) > 0)
                            order.PartMjzDiscount = Math.Round(Utility.ParseDouble(order.TotalFee) / Utility.ParseDouble(trade.TotalFee) * Utility.ParseDouble(trade.DiscountFee), 2).ToString();
                        order.OrderFrom = trade.TradeFrom;
                        trade.Orders.Add(order);
                        // The trade quantity sums the item quantities: items of 2 and 3 add 5 to
                        // Num.
                        trade.Num += order.Num;
                        // The first item alone supplies the trade's item id, price and title.
                        if (trade.Orders.Count == 1)
                        {
                            trade.NumIid = order.NumIid;
                            trade.Price = order.Price;
                            trade.Title = order.Title;
                            trade.PicPath = order.PicPath;
                        }
                    }
                }
                return trade;
            }
            catch (Exception e1)
            {
                Utility.WriteLine(e1.ToString());
                return null;
            }
        }
        #endregion

        #region 京Ｅ单

        /// <summary>
        /// Scans the carrier list of the seller for the entry named 京东快递 and returns its id. It
        /// returns 0 on an error response, a parse failure or no match; if several entries match,
        /// the last one wins.
        /// </summary>
        [Obsolete]
        public static long GetJDKDELogisticsId(string sessionKey)
        {
            long CompanyValue = 0;
            Jd.Api.Request.DeliveryLogisticsGetRequest req = new Jd.Api.Request.DeliveryLogisticsGetRequest();
            req.optionalFields = "logistics_id,logistics_name";
            JdClient client = new JdClient(sessionKey);
            Jd.Api.Response.DeliveryLogisticsGetResponse rsp = client.Request<Jd.Api.Response.DeliveryLogisticsGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rsp.Body)));
                    // The envelope is unwrapped by reassigning json. A missing layer makes the
                    // next Contains throw, and the catch leaves the result at 0.
                    json = json["delivery_logistics_get_response"] as JsonObject;
                    if (json.Contains("logistics_companies"))
                    {
                        json = json["logistics_companies"] as JsonObject;
                        if (json.Contains("logistics_list"))
                        {
                            JsonArray companies = json["logistics_list"] as JsonArray;
                            if (companies.Count > 0)
                            {
                                for (int i = 0; i < companies.Count; i++)
                                {
                                    JsonObject o = companies[i] as JsonObject;
                                    if ("京东快递".Equals(o["logistics_name"].ToString()))
                                    {
                                        CompanyValue = long.Parse(o["logistics_id"].ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            return CompanyValue;
        }

        /// <summary>
        /// Top level of the four-step region lookup: provinces, then GetCitys, GetCountys and
        /// GetTowns, each called with the parent's areaId. The client is created without a session.
        /// The result is never null: errors give an empty list, and a parse error midway returns
        /// the areas read before it.
        /// </summary>
        public static List<Jd.Api.Domain.Area> GetProvinces()
        {
            List<Jd.Api.Domain.Area> data = new List<Jd.Api.Domain.Area>();

            Jd.Api.Request.AreasProvinceGetRequest req = new Jd.Api.Request.AreasProvinceGetRequest();
            
            JdClient client = new JdClient();
            Jd.Api.Response.AreasProvinceGetResponse rsp = client.Request<Jd.Api.Response.AreasProvinceGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rsp.baseAreaServiceResponse)));
                    if (json.Contains("data"))
                    {
                        JsonArray areas = json["data"] as JsonArray;
                        if (areas.Count > 0)
                        {
                            for (int i = 0; i < areas.Count; i++)
                            {
                                JsonObject areaJson = areas[i] as JsonObject;
                                Jd.Api.Domain.Area area = new Jd.Api.Domain.Area();
                                // Entries without areaId are skipped. The other fields are
                                // optional and keep their defaults when absent.
                                if (areaJson.Contains("areaId"))
                                {
                                    // int.Parse of the value's text throws for a fractional or
                                    // non-numeric id. The catch then stops the whole list at that
                                    // entry.
                                    area.areaId = int.Parse(areaJson["areaId"].ToString());
                                    if (areaJson.Contains("areaName"))
                                        area.areaName = areaJson["areaName"].ToString();
                                    if (areaJson.Contains("level"))
                                        area.level = int.Parse(areaJson["level"].ToString());
                                    if (areaJson.Contains("parentId"))
                                        area.parentId = int.Parse(areaJson["parentId"].ToString());
                                    if (areaJson.Contains("status"))
                                        area.status = int.Parse(areaJson["status"].ToString());

                                    data.Add(area);
                                }
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            return data;
        }

        /// <summary>
        /// Same parsing as GetProvinces, for the cities whose parent is the given province areaId.
        /// </summary>
        public static List<Jd.Api.Domain.Area> GetCitys(int parentId)
        {
            List<Jd.Api.Domain.Area> data = new List<Jd.Api.Domain.Area>();

            Jd.Api.Request.AreasCityGetRequest req = new Jd.Api.Request.AreasCityGetRequest();
            req.parentId = parentId;
            JdClient client = new JdClient();
            Jd.Api.Response.AreasCityGetResponse rsp = client.Request<Jd.Api.Response.AreasCityGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rsp.baseAreaServiceResponse)));
                    if (json.Contains("data"))
                    {
                        JsonArray areas = json["data"] as JsonArray;
                        if (areas.Count > 0)
                        {
                            for (int i = 0; i < areas.Count; i++)
                            {
                                JsonObject areaJson = areas[i] as JsonObject;
                                Jd.Api.Domain.Area area = new Jd.Api.Domain.Area();
                                if (areaJson.Contains("areaId"))
                                {
                                    area.areaId = int.Parse(areaJson["areaId"].ToString());
                                    if (areaJson.Contains("areaName"))
                                        area.areaName = areaJson["areaName"].ToString();
                                    if (areaJson.Contains("level"))
                                        area.level = int.Parse(areaJson["level"].ToString());
                                    if (areaJson.Contains("parentId"))
                                        area.parentId = int.Parse(areaJson["parentId"].ToString());
                                    if (areaJson.Contains("status"))
                                        area.status = int.Parse(areaJson["status"].ToString());

                                    data.Add(area);
                                }
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            return data;
        }

        /// <summary>
        /// Same parsing as GetProvinces, for the counties under the given city areaId.
        /// </summary>
        public static List<Jd.Api.Domain.Area> GetCountys(int parentId)
        {
            List<Jd.Api.Domain.Area> data = new List<Jd.Api.Domain.Area>();

            Jd.Api.Request.AreasCountyGetRequest req = new Jd.Api.Request.AreasCountyGetRequest();
            req.parentId = parentId;
            JdClient client = new JdClient();
            Jd.Api.Response.AreasCountyGetResponse rsp = client.Request<Jd.Api.Response.AreasCountyGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rsp.baseAreaServiceResponse)));
                    if (json.Contains("data"))
                    {
                        JsonArray areas = json["data"] as JsonArray;
                        if (areas.Count > 0)
                        {
                            for (int i = 0; i < areas.Count; i++)
                            {
                                JsonObject areaJson = areas[i] as JsonObject;
                                Jd.Api.Domain.Area area = new Jd.Api.Domain.Area();
                                if (areaJson.Contains("areaId"))
                                {
                                    area.areaId = int.Parse(areaJson["areaId"].ToString());
                                    if (areaJson.Contains("areaName"))
                                        area.areaName = areaJson["areaName"].ToString();
                                    if (areaJson.Contains("level"))
                                        area.level = int.Parse(areaJson["level"].ToString());
                                    if (areaJson.Contains("parentId"))
                                        area.parentId = int.Parse(areaJson["parentId"].ToString());
                                    if (areaJson.Contains("status"))
                                        area.status = int.Parse(areaJson["status"].ToString());

                                    data.Add(area);
                                }
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            return data;
        }

        /// <summary>
        /// Same parsing as GetProvinces, for the towns under the given county areaId. Together the
        /// four levels yield the province, city, county and town ids that CheckRoadRange reads from
        /// the token.
        /// </summary>
        public static List<Jd.Api.Domain.Area> GetTowns(int parentId)
        {
            List<Jd.Api.Domain.Area> data = new List<Jd.Api.Domain.Area>();

            Jd.Api.Request.AreasTownGetRequest req = new Jd.Api.Request.AreasTownGetRequest();
            req.parentId = parentId;
            JdClient client = new JdClient();
            Jd.Api.Response.AreasTownGetResponse rsp = client.Request<Jd.Api.Response.AreasTownGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rsp.baseAreaServiceResponse)));
                    if (json.Contains("data"))
                    {
                        JsonArray areas = json["data"] as JsonArray;
                        if (areas.Count > 0)
                        {
                            for (int i = 0; i < areas.Count; i++)
                            {
                                JsonObject areaJson = areas[i] as JsonObject;
                                Jd.Api.Domain.Area area = new Jd.Api.Domain.Area();
                                if (areaJson.Contains("areaId"))
                                {
                                    area.areaId = int.Parse(areaJson["areaId"].ToString());
                                    if (areaJson.Contains("areaName"))
                                        area.areaName = areaJson["areaName"].ToString();
                                    if (areaJson.Contains("level"))
                                        area.level = int.Parse(areaJson["level"].ToString());
                                    if (areaJson.Contains("parentId"))
                                        area.parentId = int.Parse(areaJson["parentId"].ToString());
                                    if (areaJson.Contains("status"))
                                        area.status = int.Parse(areaJson["status"].ToString());

                                    data.Add(area);
                                }
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            return data;
        }


        /// <summary>
        /// Requests count waybill codes for the token's customer code. The caller sees one of two
        /// outcomes: a non-empty list with error null, or an empty list with the generic failure
        /// text. That text is set by the last check whatever message was stored before it.
        /// </summary>
        public static List<string> GetWaybillcodes(int count, JDKDToken token, ref string error)
        {
            error = null;
            List<string> data = new List<string>();

            Jd.Api.Request.EtmsWaybillcodeGetRequest req = new Jd.Api.Request.EtmsWaybillcodeGetRequest();
            req.preNum = count.ToString();
            req.customerCode = token.CustomerId;;
            req.orderType = 0;
            JdClient client = null;
            // A token without its own app key calls with the default app and only the session key.
            // Otherwise the token's app key, secret and session are all used.
            if (string.IsNullOrEmpty(token.AppKey))
            {
                client = new JdClient(token.SessionKey);
            }
            else
            {
                client = new JdClient(token.AppKey, token.AppSecret, token.SessionKey);
            }

            Jd.Api.Response.EtmsWaybillcodeGetResponse rsp = client.Request<Jd.Api.Response.EtmsWaybillcodeGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    // The codes are in deliveryIdList inside resultInfo, read as strings in reply
                    // order.
                    json.Import(new JsonTextReader(new StringReader(rsp.resultInfo)));
                    if (json.Contains("deliveryIdList"))
                    {
                        JsonArray deliveryIds = json["deliveryIdList"] as JsonArray;
                        for (int i = 0; i < deliveryIds.Count; i++)
                        {
                            data.Add(deliveryIds.GetString(i));
                        }
                    }
                    // When no code came back, the reply's message is kept, or the whole raw
                    // resultInfo if there is no message. The final check below then replaces that
                    // text.
                    if (data.Count <= 0)
                    {
                        if (json.Contains("message"))
                        {
                            error = json["message"].ToString();
                        }
                        else
                        {
                            error = "未知错误：" + rsp.resultInfo;
                        }
                    }
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            else if (rsp == null)
            {
                error = "无法访问京东电子面单服务";
            }else
            {
                error = rsp.ErrMsg;
            }
            // Any empty result ends with this generic message, including error responses and parse
            // failures. With at least one code, error stays null.
            if (data.Count <= 0)
            {
                error = "无法申请京东电子面单";
            }
            return data;
        }

        /// <summary>
        /// Asks whether the receiving address is within delivery range for the token's customer and
        /// sender region. It returns the parsed result object, or null. error is set only when the
        /// response is null or an error; a parse failure returns null with error null.
        /// </summary>
        public static JsonObject CheckRoadRange(JDKDToken token, String salePlat, String orderId, String receiveAddress, ref string error)
        {
            error = null;
            JsonObject json = null;
            Jd.Api.Request.EtmsRangeCheckRequest req = new Jd.Api.Request.EtmsRangeCheckRequest();
            req.salePlat = salePlat;
            req.customerCode = token.CustomerId;
            req.orderId = orderId;
            req.goodsType = "1";
            // Sender province, city, county and town come from the token as numbers turned into
            // text, matching the ids from the area lookups above.
            req.senderProvinceId = token.ProvinceId.ToString();
            req.senderCityId = token.CityId.ToString();
            req.senderCountyId = token.CountyId.ToString();
            req.senderTownId = token.TownId.ToString();
            req.receiveAddress = receiveAddress;
            JdClient client = null;
            if (string.IsNullOrEmpty(token.AppKey))
            {
                client = new JdClient(token.SessionKey);
            }
            else
            {
                client = new JdClient(token.AppKey, token.AppSecret, token.SessionKey);
            }
            Jd.Api.Response.EtmsRangeCheckResponse rsp = client.Request<Jd.Api.Response.EtmsRangeCheckResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject ret = new JsonObject();
                try
                {
                    ret.Import(new JsonTextReader(new StringReader(rsp.resultInfo)));
                    // json is assigned only after a successful import, so a partly read reply
                    // never escapes.
                    json = ret;
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            else if (rsp == null)
            {
                error = "无法访问京东电子面单服务";
            }
            else
            {
                error = rsp.ErrMsg;
            }
            return json;
        }

        /// <summary>
        /// Returns the vendor id of the session's shop as text. It returns null when the call
        /// fails, the reply lacks vender_id or the JSON does not parse. It uses the same vendor
        /// call as RequestJdShopInfo but skips the push registration.
        /// </summary>
        public static string RequestVenderCode(string sessionKey)
        {
            string venderId = null;
            Jd.Api.Request.SellerVenderInfoGetRequest req = new Jd.Api.Request.SellerVenderInfoGetRequest();
            JdClient client = new JdClient(sessionKey);
            Jd.Api.Response.SellerVenderInfoGetResponse rsp = client.Request<Jd.Api.Response.SellerVenderInfoGetResponse>(req);
            if (rsp != null && !rsp.IsError)
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(rsp.venderInfoResult)));
                    if (json.Contains("vender_id"))
                        venderId = json["vender_id"].ToString();
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                }
            }
            return venderId;
        }


        #endregion

        #region 京东商品同步优化

        /// <summary>
        /// Builds product references for everything changed since modified. It first lists one
        /// reference per SKU, with SkuId set to the SKU id, then one per ware, with SkuId "ALL" and
        /// the item number as Code. Wares are paged in modification order up to the current system
        /// time.
        /// </summary>
        public static List<ProductReference> RequestNewWareListV2(string sellerNick, string sessionKey, DateTime modified)
        {

            // SKUs are fetched first. Deleted SKUs are removed from the local reference store
            // inside that call before any ware is read.
            List<Jd.Api.Domain.Sku> skuList = RequesttNewWareSkusMapV2(sellerNick, sessionKey, modified);
            // 20 is only the starting page size; the reply's pageSize replaces it, and the
            // short-page test below uses that value.
            int pageSize = 20;
            List<Jd.Api.Domain.Ware> waresList = new List<Jd.Api.Domain.Ware>();
            Jd.Api.Request.WareReadSearchWare4ValidRequest req = new Jd.Api.Request.WareReadSearchWare4ValidRequest();
            req.field = "wareId,wareStatus,itemNum,modified";
            req.startModifiedTime = modified;
            req.endModifiedTime = AppCache.SystemTime;
            req.orderField = "modified";
            req.orderType = "asc";
            JdClient client = new JdClient(sessionKey);
            // At most 249 pages are read; ware changes beyond that window are not returned.
            for (int page = 1; page < 250; page++)
            {
                req.pageNo = page;
                Jd.Api.Response.WareReadSearchWare4ValidResponse rsp = client.Request<Jd.Api.Response.WareReadSearchWare4ValidResponse>(req);
                // A failed page is skipped and the next page is requested, so an error does not
                // end the loop.
                if (rsp != null && !rsp.IsError)
                {
                    JsonObject json = new JsonObject();
                    // Unlike most parsers here, this import has no try, so malformed page JSON
                    // propagates to the caller and no references are returned.
                    json.Import(new JsonTextReader(new StringReader(rsp.page)));
                    if (json != null)
                    {
                        if (json.Contains("pageSize"))
                            pageSize = int.Parse(json["pageSize"].ToString());
                        if (json.Contains("data"))
                        {
                            JsonArray datas = json["data"] as JsonArray;
                            for (int i = 0; i < datas.Count; i++)
                            {
                                JsonObject o = datas.GetObject(i);
                                long wareId = GetLongValue(o["wareId"]);
                                GetStringValue(o["wareStatus"]);
                                Jd.Api.Domain.Ware ware = new Jd.Api.Domain.Ware();
                                ware.wareId = wareId;
                                ware.itemNum = GetStringValue(o["itemNum"]);
                                ware.modified = GetStringValue(o["modified"]);
                                waresList.Add(ware);
                            }
                            // A page shorter than the reply's page size is the last one.
                            if (datas.Count < pageSize)
                            {
                                break;
                            }
                        }
                    }

                }
            }

            List<ProductReference> pfList = new List<ProductReference>();
            foreach (Jd.Api.Domain.Sku sku in skuList)
            {
                ProductReference reference = new ProductReference();
                reference.SellerNick = sellerNick;
                // The ware id text must be numeric; long.Parse throws otherwise, and the exception
                // reaches the caller.
                reference.ItemId = long.Parse(sku.wareId);
                // The modified value is read as milliseconds since 1970 by GetDateTimeValue.
                reference.Modified = GetDateTimeValue(sku.modified);
                reference.SkuId = sku.skuId.ToString();
                if (!string.IsNullOrEmpty(sku.outerId))
                {
                    reference.SkuCode = sku.outerId;
                }

                if (!string.IsNullOrEmpty(sku.saleAttrs))
                {
                    // saleAttrs holds the resolved attribute-name JSON from the category lookup.
                    // It stays empty, and SkuName stays unset, when no attribute could be named.
                    reference.SkuName = sku.saleAttrs;
                }
                pfList.Add(reference);
            }

            foreach (Jd.Api.Domain.Ware ware in waresList)
            {
                ProductReference reference = new ProductReference();
                reference.SellerNick = sellerNick;
                reference.ItemId = ware.wareId;
                if (!string.IsNullOrEmpty(ware.itemNum))
                {
                    reference.Code = ware.itemNum;
                }
                reference.Modified = GetDateTimeValue(ware.modified);
                // "ALL" marks a ware-level reference rather than a single SKU.
                reference.SkuId = "ALL";
                pfList.Add(reference);
            }
            return pfList;
        }

        /// <summary>
        /// Fetches SKUs for a known ware list in batches of 10 ids and adds the non-deleted ones to
        /// skuMap under their ware id. SKU names are resolved from the ware's category. It returns
        /// null, or an error text when a batch kept failing with no response or error code 66.
        /// </summary>
        [Obsolete]
        public static string RequesttNewWareSkusMap(string sessionKey, ref Dictionary<long, List<Jd.Api.Domain.Sku>> skuMap, List<Jd.Api.Domain.Ware> wares)
        {
            string error = null;
            JdClient client = new JdClient(sessionKey);
            Jd.Api.Request.WaresListGetRequest req = new Jd.Api.Request.WaresListGetRequest();
            req.fields = "ware_id,skus,property_alias";
            // Batch count rounds up: 23 wares give (22 / 10) + 1 = 3 batches of 10, 10 and 3. An
            // empty list still gives one batch and sends a request with an empty id list.
            int totalPage = (wares.Count - 1) / 10 + 1;
            Dictionary<int, int> requestMap = new Dictionary<int, int>();
            for (int i = 0; i < totalPage; i++)
            {
                if (!requestMap.ContainsKey(i))
                    requestMap[i] = 0;
                // requestMap counts attempts per batch index, so the retry below can cap each
                // batch at three tries.
                requestMap[i] = requestMap[i] + 1;
                int remain = wares.Count - i * 10;
                // The last batch takes only the remainder: with 23 wares, batch 2 starts at 20 and
                // takes 3.
                List<Jd.Api.Domain.Ware> wareList = wares.GetRange(i * 10, remain >= 10 ? 10 : remain);
                StringBuilder wareIds = new StringBuilder();
                foreach (Jd.Api.Domain.Ware ware in wareList)
                {
                    if (wareIds.Length > 0)
                        wareIds.Append(",");
                    wareIds.Append(ware.wareId.ToString());
                }
                req.wareIds = wareIds.ToString();
                Jd.Api.Response.WaresListGetResponse rsp = client.Request<Jd.Api.Response.WaresListGetResponse>(req);
                if (rsp != null && !rsp.IsError)
                {
                    try
                    {
                        JsonArray productList = new JsonArray();
                        productList.Import(new JsonTextReader(new StringReader(rsp.wares)));
                        for (int pi = 0; pi < productList.Count; pi++)
                        {
                            JsonObject o = productList.GetObject(pi);
                            long wareId = GetLongValue(o["ware_id"]);
                            String property_alias = GetStringValue(o["property_alias"]);
                            string[] propertyAliasArr = null;
                            if (property_alias != null)
                            {
                                // property_alias is split on '^' into entries that the name parser
                                // matches by their id:value prefix.
                                propertyAliasArr = property_alias.Split('^');
                            }
                            // The matching input ware supplies the category id; returned wares
                            // missing from the input list are ignored.
                            Jd.Api.Domain.Ware ware = FindWare(wares, wareId);
                            if (ware != null)
                            {
                                JsonArray skuArray = o["skus"] as JsonArray;
                                for (int si = 0; si < skuArray.Count; si++)
                                {
                                    JsonObject skuObj = skuArray.GetObject(si);
                                    Jd.Api.Domain.Sku sku = new Jd.Api.Domain.Sku();
                                    sku.wareId = wareId.ToString();
                                    sku.skuId = GetLongValue(skuObj["sku_id"]);
                                    sku.status = GetStringValue(skuObj["status"]);
                                    // SKUs whose status begins with DEL are left out. A missing
                                    // status counts as live.
                                    if (sku.status == null || !sku.status.StartsWith("DEL"))
                                    {
                                        sku.modified = GetStringValue(skuObj["modified"]);
                                        sku.outerId = GetStringValue(skuObj["outer_id"]);
                                        sku.attributes = GetStringValue(skuObj["attributes"]);
                                        sku.stockNum = GetStringValue(skuObj["stock_num"]);
                                        sku.jdPrice = GetStringValue(skuObj["jd_price"]);
                                        if (!string.IsNullOrEmpty(sku.attributes))
                                        {
                                            // Names are resolved only for SKUs with attributes;
                                            // others keep saleAttrs empty.
                                            ParseSkuNameFromCategoryArtts(sessionKey, sku, ware.cid, propertyAliasArr);
                                        }
                                        if (!skuMap.ContainsKey(wareId))
                                            skuMap[wareId] = new List<Jd.Api.Domain.Sku>();
                                        skuMap[wareId].Add(sku);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        Utility.WriteLine(e1.ToString());
                    }
                }
                else if (rsp == null || (rsp != null && "66".Equals(rsp.ErrCode)))
                {
                    if (requestMap[i] < 3)
                    {
                        // Decrementing i makes the loop repeat the same batch. After three
                        // attempts the error is recorded and the loop moves on, so error reflects
                        // the last batch that exhausted its retries.
                        i--;
                    }
                    else
                    {
                        if (rsp == null)
                        {
                            error = "无法访问京东接口";
                        }
                        else
                        {
                            error = rsp.ErrCode + ":" + rsp.ErrMsg;
                        }
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Pages through SKUs changed since modified, 30 per page in modification order up to the
        /// current system time. SKUs with status "4" are removed from the local reference store;
        /// the others are returned with resolved attribute names, each SKU id once.
        /// </summary>
        public static List<Jd.Api.Domain.Sku> RequesttNewWareSkusMapV2(string sellerNick, string sessionKey, DateTime modified)
        {
            List<Jd.Api.Domain.Sku> skuList = new List<Jd.Api.Domain.Sku>();
            JdClient client = new JdClient(sessionKey);
            int pageSize = 30;

            Jd.Api.Request.SkuReadSearchSkuListRequest req = new Jd.Api.Request.SkuReadSearchSkuListRequest();
            req.field = "wareId,skuId,status,categoryId,saleAttrs,outerId,modified";
            req.orderFiled = "modified";
            req.orderType = "asc";
            req.startModifiedTime = modified;
            req.endModifiedTime = AppCache.SystemTime;
            req.pageSize = pageSize;

            // 50000 / 30 + 1 = 1667, so pages 1 to 1666 are read, at most 49980 SKUs.
            int maxPage = 50000 / pageSize + 1;
            for (int page = 1; page < maxPage; page++)
            {
                req.pageNo = page;
                Jd.Api.Response.SkuReadSearchSkuListResponse rsp = client.Request<Jd.Api.Response.SkuReadSearchSkuListResponse>(req);
                // A missing response or error code 66 gets exactly one immediate retry of the same
                // page.
                if (rsp == null || (rsp != null && "66".Equals(rsp.ErrCode)))
                {
                    rsp = client.Request<Jd.Api.Response.SkuReadSearchSkuListResponse>(req);
                }
                if (rsp != null && !rsp.IsError)
                {
                    try
                    {
                        JsonObject json = new JsonObject();
                        json.Import(new JsonTextReader(new StringReader(rsp.page)));
                        if (json != null)
                        {
                            if (json.Contains("totalItem"))
                            {
                                long items = GetLongValue(json["totalItem"]);
                                // If the server reports more than 50000 changed SKUs, paging
                                // stops. On page 1 the list is then still empty.
                                if (items > 50000)
                                {
                                    break;
                                }
                            }
                            if (json.Contains("data"))
                            {
                                JsonArray datas = json["data"] as JsonArray;
                                for (int i = 0; i < datas.Count; i++)
                                {
                                    JsonObject o = datas.GetObject(i);
                                    Jd.Api.Domain.Sku sku = new Jd.Api.Domain.Sku();
                                    sku.wareId = GetStringValue(o["wareId"]);
                                    long wareId = long.Parse(sku.wareId);

                                    sku.skuId = GetLongValue(o["skuId"]);
                                    sku.status = GetStringValue(o["status"]);
                                    // Status "4" deletes the SKU from the local reference store
                                    // and does not return it.
                                    if ("4".Equals(sku.status))
                                    {
                                        ProductReferenceManager.DeleteSku(sellerNick, sku.skuId);
                                    }
                                    else
                                    {
                                        sku.modified = GetStringValue(o["modified"]);
                                        sku.outerId = GetStringValue(o["outerId"]);
                                        sku.modified = GetStringValue(o["modified"]);
                                        long categoryId = GetLongValue(o["categoryId"]);
                                        string saleAttrs = GetStringValue(o["saleAttrs"]);
                                        if (!string.IsNullOrEmpty(saleAttrs))
                                        {
                                            // Attribute names come from
                                            // ParseSkuNameFromCategoryArttsV2. A category fetch
                                            // may happen here, once per new category id.
                                            ParseSkuNameFromCategoryArttsV2(sessionKey, sku, categoryId, saleAttrs);
                                        }
                                        // Duplicate SKU ids across pages are dropped. The check is
                                        // a linear scan, so the cost grows with the square of the
                                        // list size.
                                        if (!ExistsSku(skuList, sku.skuId))
                                            skuList.Add(sku);
                                    }
                                }
                                // A page with fewer than 30 rows is the last.
                                if (datas.Count < pageSize)
                                {
                                    break;
                                }
                            }
                        }


                    }
                    catch (Exception e1)
                    {
                        // A parse error only loses the rest of that page. The short-page check is
                        // skipped, so the next page is still requested.
                        Utility.WriteLine(e1.ToString());
                    }
                }
                else
                {
                    // Any error left after the retry ends paging and returns what was collected;
                    // an error reply also logs its body and page number.
                    if (rsp == null)
                    {
                        break;
                    }
                    else
                    {
                        Utility.WriteLine(rsp.Body + " page:" + req.pageNo);
                        break;
                    }
                }
            }
            return skuList;
        }

        /// <summary>
        /// Resolves a SKU's "attrId:valueId" pairs, separated by '^', into a JSON object of
        /// attribute name to value, using an alias where one exists. The result is stored in
        /// sku.saleAttrs. The category's attributes are fetched once and cached in CategoryAttrMap.
        /// </summary>
        private static void ParseSkuNameFromCategoryArtts(string sessionKey, Jd.Api.Domain.Sku sku, long cid, string[] propertyAliasArr)
        {
            // The shared cache is created on first use by whichever parser runs first, and both
            // parsers store the same fields in it.
            if (CategoryAttrMap == null)
            {
                CategoryAttrMap = new Dictionary<long, List<CategoryAttr>>();
            }

            // A category is requested only when it is not cached yet. The request asks for
            // attribute id, name and value list with attributeType "4".
            if (!CategoryAttrMap.ContainsKey(cid))
            {
                Jd.Api.Request.CategoryReadFindAttrsByCategoryIdRequest req = new Jd.Api.Request.CategoryReadFindAttrsByCategoryIdRequest();

                req.cid = cid;
                req.attributeType = "4";
                req.field = "categoryAttrId,attName,attrValueList";
                JdClient client = new JdClient(sessionKey);
                Jd.Api.Response.CategoryReadFindAttrsByCategoryIdResponse rsp = client.Request<Jd.Api.Response.CategoryReadFindAttrsByCategoryIdResponse>(req);
                if (rsp != null && !rsp.IsError)
                {
                    List<CategoryAttr> categoryAttrs = new List<CategoryAttr>();
                    try
                    {
                        JsonArray productList = new JsonArray();
                        productList.Import(new JsonTextReader(new StringReader(rsp.categoryAttrs)));
                        for (int i = 0; i < productList.Count; i++)
                        {
                            JsonObject o = productList.GetObject(i);
                            CategoryAttr attr = new CategoryAttr();
                            attr.categoryAttrId = GetLongValue(o["categoryAttrId"]);
                            attr.attName = GetStringValue(o["attName"]);
                            if (o.Contains("attrValueList"))
                            {
                                attr.attrValueList = new Dictionary<long, string>();
                                JsonArray attrValueList = o["attrValueList"] as JsonArray;
                                for (int j = 0; j < attrValueList.Count; j++)
                                {
                                    JsonObject o2 = attrValueList.GetObject(j);
                                    attr.attrValueList[GetLongValue(o2["attrValueId"])] = GetStringValue(o2["attrValueFeatureValue"]);
                                }
                            }
                            categoryAttrs.Add(attr);
                        }
                        // The list is cached only after the whole reply has parsed. A failure
                        // leaves the category out, so the next SKU of that category retries the
                        // request.
                        CategoryAttrMap[cid] = categoryAttrs;
                    }
                    catch (Exception e1)
                    {
                        Utility.WriteLine(e1.ToString());
                    }
                }
            }
            // If the category is still absent after a failed fetch, the SKU is left unnamed.
            if (CategoryAttrMap.ContainsKey(cid))
            {
                JsonObject attrNames = new JsonObject();
                // The attributes come as id:value pairs joined by '^', for example
                // "100:200^101:300". Pieces that do not split into exactly two parts are skipped.
                string[] attrArray = sku.attributes.Split('^');
                foreach (string attr in attrArray)
                {
                    string[] attrkv = attr.Split(':');
                    if (attrkv.Length == 2)
                    {
                        CategoryAttr categoryAttr = null;
                        foreach (CategoryAttr ca in CategoryAttrMap[cid])
                        {
                            // The id text must be numeric; long.Parse throws otherwise, and the
                            // caller's catch handles it.
                            if (ca.categoryAttrId == long.Parse(attrkv[0]))
                            {
                                categoryAttr = ca;
                                break;
                            }
                        }
                        if (categoryAttr != null)
                        {
                            string alias = null;
                            if (propertyAliasArr != null && propertyAliasArr.Length > 0)
                            {
                                string[] propertyAlias = sku.attributes.Split('^');
                                foreach (string pa in propertyAliasArr)
                                {
                                    if (pa.StartsWith(attr))
                                    {
                                        // The alias is what follows "id:value:" in the matching
                                        // property_alias entry: attribute "100:200" with entry
                                        // "100:200:Red" gives "Red".
                                        alias = pa.Substring(attr.Length + 1);
                                        break;
                                    }
                                }
                            }
                            // An alias wins over the category's own value name; a value id the
                            // category does not list adds nothing.
                            if (alias != null)
                            {
                                attrNames.Put(categoryAttr.attName, alias);
                            }
                            else if (categoryAttr.attrValueList.ContainsKey(long.Parse(attrkv[1])))
                            {
                                attrNames.Put(categoryAttr.attName, categoryAttr.attrValueList[long.Parse(attrkv[1])]);
                            }
                        }
                    }
                }
                // saleAttrs is written only when at least one attribute was named. Example:
                // attName Color with value name Red gives {"Color":"Red"}.
                if (attrNames.Count > 0)
                {
                    sku.saleAttrs = attrNames.ToString();
                }
            }
        }

        /// <summary>
        /// Variant of the name resolver for the saleAttrs JSON array of the newer SKU search. It
        /// shares CategoryAttrMap and the same one-time category fetch, and stores the resolved
        /// name-to-value object in sku.saleAttrs.
        /// </summary>
        private static void ParseSkuNameFromCategoryArttsV2(string sessionKey, Jd.Api.Domain.Sku sku, long cid, string saleAttrs)
        {
            if (CategoryAttrMap == null)
            {
                CategoryAttrMap = new Dictionary<long, List<CategoryAttr>>();
            }

            if (!CategoryAttrMap.ContainsKey(cid))
            {
                Jd.Api.Request.CategoryReadFindAttrsByCategoryIdRequest req = new Jd.Api.Request.CategoryReadFindAttrsByCategoryIdRequest();

                req.cid = cid;
                req.attributeType = "4";
                req.field = "categoryAttrId,attName,attrValueList";
                JdClient client = new JdClient(sessionKey);
                Jd.Api.Response.CategoryReadFindAttrsByCategoryIdResponse rsp = client.Request<Jd.Api.Response.CategoryReadFindAttrsByCategoryIdResponse>(req);
                if (rsp != null && !rsp.IsError)
                {
                    List<CategoryAttr> categoryAttrs = new List<CategoryAttr>();
                    try
                    {
                        JsonArray productList = new JsonArray();
                        productList.Import(new JsonTextReader(new StringReader(rsp.categoryAttrs)));
                        for (int i = 0; i < productList.Count; i++)
                        {
                            JsonObject o = productList.GetObject(i);
                            CategoryAttr attr = new CategoryAttr();
                            attr.categoryAttrId = GetLongValue(o["categoryAttrId"]);
                            attr.attName = GetStringValue(o["attName"]);
                            if (o.Contains("attrValueList"))
                            {
                                attr.attrValueList = new Dictionary<long, string>();
                                JsonArray attrValueList = o["attrValueList"] as JsonArray;
                                for (int j = 0; j < attrValueList.Count; j++)
                                {
                                    JsonObject o2 = attrValueList.GetObject(j);
                                    attr.attrValueList[GetLongValue(o2["attrValueId"])] = GetStringValue(o2["attrValueFeatureValue"]);
                                }
                            }
                            categoryAttrs.Add(attr);
                        }
                        CategoryAttrMap[cid] = categoryAttrs;
                    }
                    catch (Exception e1)
                    {
                        Utility.WriteLine(e1.ToString());
                    }
                }
            }
            if (CategoryAttrMap.ContainsKey(cid))
            {
                JsonObject attrNames = new JsonObject();
                JsonArray attrArray = new JsonArray();
                // The array is parsed without a try here, so malformed saleAttrs throws to the
                // calling page loop, which logs it and loses the rest of that page.
                attrArray.Import(new JsonTextReader(new StringReader(saleAttrs)));
                for (int i = 0; i < attrArray.Count; i++)
                {
                    JsonObject attr = attrArray.GetObject(i);
                    long attrId = GetLongValue(attr["attrId"]);
                    JsonArray valueArray = attr["attrValues"] as JsonArray;
                    // Only the first value id is used: [{"attrId":"100","attrValues":["200"]}]
                    // looks up value 200 of attribute 100.
                    long attrValue = Utility.ParseLong(valueArray.GetString(0));
                    String aliasValue = null;
                    if (attr.Contains("attrValueAlias"))
                    {
                        JsonArray aliasArray = attr["attrValueAlias"] as JsonArray;
                        // Only the first alias is used, and it takes priority over the category's
                        // value name.
                        aliasValue = aliasArray.GetString(0);
                    }
                    CategoryAttr categoryAttr = null;
                    foreach (CategoryAttr ca in CategoryAttrMap[cid])
                    {
                        if (ca.categoryAttrId == attrId)
                        {
                            categoryAttr = ca;
                            break;
                        }
                    }
                    if (categoryAttr != null)
                    {
                        if (aliasValue != null)
                        {
                            attrNames.Put(categoryAttr.attName, aliasValue);
                        }
                        else if (categoryAttr.attrValueList.ContainsKey(attrValue))
                        {
                            attrNames.Put(categoryAttr.attName, categoryAttr.attrValueList[attrValue]);
                        }
                    }
                }
                if (attrNames.Count > 0)
                {
                    // Example: attribute 100 named Color with alias Red gives {"Color":"Red"}.
                    // With nothing resolved, saleAttrs keeps its earlier value, which is null for
                    // the new SKUs built by both callers.
                    sku.saleAttrs = attrNames.ToString();
                }
            }
        }

        /// <summary>
        /// Linear scan returning the first ware with the id, or null.
        /// </summary>
        private static Jd.Api.Domain.Ware FindWare(List<Jd.Api.Domain.Ware> wares, long wareId)
        {
            foreach (Jd.Api.Domain.Ware ware in wares)
            {
                if (ware.wareId == wareId)
                {
                    return ware;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the SKUs of one ware, at most three pages of 30 (90 SKUs). SKUs with status "4"
        /// are skipped, and each SKU id appears once. Unlike the sync above, these SKUs are not
        /// deleted from the local store, and price, stock and barcode are filled in as well.
        /// </summary>
        public static List<Jd.Api.Domain.Sku> RequesttWareSkusV2(string sessionKey, long wareId)
        {
            List<Jd.Api.Domain.Sku> skuList = new List<Jd.Api.Domain.Sku>();
            Dictionary<long, Jd.Api.Domain.Sku> skuMap = new Dictionary<long, Jd.Api.Domain.Sku>();
            JdClient client = new JdClient(sessionKey);
            int pageSize = 30;

            
            for (int pageNo = 1; pageNo <= 3; pageNo ++)
            {

                Jd.Api.Request.SkuReadSearchSkuListRequest req = new Jd.Api.Request.SkuReadSearchSkuListRequest();
                req.field = "wareId,skuId,status,categoryId,saleAttrs,jdPrice,outerId,barCode,stockNum,modified";
                req.wareId = wareId.ToString();
                // The status filter text is passed to the search as given.
                req.skuStatuValue = "1,2"; 
                req.pageSize = pageSize;
                req.pageNo = pageNo;

                Jd.Api.Response.SkuReadSearchSkuListResponse rsp = client.Request<Jd.Api.Response.SkuReadSearchSkuListResponse>(req);
                // A missing response or error code 66 gets one immediate retry.
                if (rsp == null || (rsp != null && "66".Equals(rsp.ErrCode)))
                {
                    rsp = client.Request<Jd.Api.Response.SkuReadSearchSkuListResponse>(req);
                }
                // A page that still fails is skipped silently and the loop moves to the next page
                // number.
                if (rsp != null && !rsp.IsError)
                {
                    try
                    {
                        JsonObject json = new JsonObject();
                        json.Import(new JsonTextReader(new StringReader(rsp.page)));
                        if (json != null)
                        {
                            if (json.Contains("data"))
                            {
                                JsonArray datas = json["data"] as JsonArray;
                                for (int i = 0; i < datas.Count; i++)
                                {
                                    JsonObject o = datas.GetObject(i);
                                    Jd.Api.Domain.Sku sku = new Jd.Api.Domain.Sku();
                                    sku.wareId = wareId.ToString();

                                    sku.skuId = GetLongValue(o["skuId"]);
                                    sku.status = GetStringValue(o["status"]);
                                    
                                    if (!"4".Equals(sku.status))
                                    {
                                        sku.modified = GetStringValue(o["modified"]);
                                        sku.outerId = GetStringValue(o["outerId"]);
                                        sku.stockNum = GetStringValue(o["stockNum"]);
                                        sku.jdPrice = GetStringValue(o["jdPrice"]);
                                        sku.barCode = GetStringValue(o["barCode"]);
                                        sku.modified = GetStringValue(o["modified"]);
                                        long categoryId = GetLongValue(o["categoryId"]);
                                        string saleAttrs = GetStringValue(o["saleAttrs"]);
                                        if (!string.IsNullOrEmpty(saleAttrs))
                                        {
                                            ParseSkuNameFromCategoryArttsV2(sessionKey, sku, categoryId, saleAttrs);
                                        }

                                        if(!ExistsSku(skuList, sku.skuId))
                                            skuList.Add(sku);
                                    }
                                }
                                // A short page ends the loop before the three-page cap.
                                if (datas.Count < pageSize)
                                {
                                    break;
                                }
                            }
                        }

                    }
                    catch (Exception e1)
                    {
                        Utility.WriteLine(e1.ToString());
                    }
                }
            }
            return skuList;
        }

        /// <summary>
        /// Linear check by SKU id, used to keep the lists free of duplicates; each call scans the
        /// whole list.
        /// </summary>
        private static bool ExistsSku(List<Jd.Api.Domain.Sku> skuList, long skuId)
        {
            foreach (Jd.Api.Domain.Sku sku in skuList)
            {
                if (sku.skuId == skuId)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion


        /// <summary>
        /// 京东ISV检测日志（京东登录日志）
        /// </summary>
        /// <param name="error"></param>
        public static void AsyncISVLoginLog(string error)
        {
            // Queues a login audit upload and returns at once. Success is sent as "1" with a fixed
            // success message, failure as "0" with the error text. The upload itself runs in
            // ThreadAsyncUploadIsvLogExcute, where failures are only logged.
            Jd.Api.Request.IsvUploadLoginLogRequest req = new Jd.Api.Request.IsvUploadLoginLogRequest();
            req.result = error == null ? "1" : "0";
            req.userIp = AppCache.IpAddress;
            req.appName = "银狐库存管家";
            req.josAppKey = "YOUR_JD_APP_KEY";
            // The shop ids are the JD shop nicks of the current session list, joined by commas.
            req.jdId = GetJdShops();//京东商铺ID
            req.deviceId = HardwareInfo.GetSID();
            req.userId = Utility.Ticket.UserId;
            req.message = error == null ? "成功" : error;
            // The ParseTimeStamp value of the system time, multiplied by 1000, is sent as text.
            req.timeStamp = (SqliteHelper.ParseTimeStamp(AppCache.SystemTime)*1000).ToString();

            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ThreadAsyncUploadIsvLogExcute<Jd.Api.Response.IsvUploadLoginLogResponse>), req);
        }

        /// <summary>
        /// Joins the nicks of every status entry with Platform 2, with "JD:" removed, separated by
        /// commas. With no such entry it returns an empty string.
        /// </summary>
        private static string GetJdShops()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TaobaoStatus ts in AppCache.TaobaoStatusList)
            {
                if (ts.Platform == 2)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(ts.Nick.Replace("JD:", string.Empty));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 京东ISV检测日志（京东操作日志）（7时，京东ISV代扫描报单）
        /// </summary>
        /// <param name="operation">操作：7时，京东ISV代扫描报单， 7 为批量 8为单个</param>
        public static void AsyncISVOrderInfoLog(string nicks, List<Top.Api.Domain.Trade> trades, string operation)
        {
            // Splits the trades into chunks of 100 and queues one order audit upload per chunk,
            // all with the same nicks. 250 trades give chunks of 100, 100 and 50.
            int max = 100;
            List<string> tidPackages = new List<string>();
            // An empty list still yields one package "0" from BuildJdTids, which passes the
            // non-empty check and is uploaded.
            if (trades.Count <= max)
            {
                tidPackages.Add(BuildJdTids(trades));
            }
            else
            {
                int tradeCount = 0;
                while (tradeCount < trades.Count)
                {
                    int size = max;
                    if (trades.Count - tradeCount < max)
                        size = trades.Count - tradeCount;
                    List<Top.Api.Domain.Trade> tmpTrades = new List<Top.Api.Domain.Trade>();
                    tmpTrades.AddRange(trades.GetRange(tradeCount, size));
                    tidPackages.Add(BuildJdTids(tmpTrades));
                    // The offset advances by the full chunk size; the last chunk was already
                    // shortened to the remainder, so the loop ends right after it.
                    tradeCount = tradeCount + max;
                }
            }
            foreach (string tidPackage in tidPackages)
            {
                // A chunk containing no JD trade gives an empty id string, and the four-argument
                // overload drops it.
                AsyncISVOrderInfoLog(nicks, null, tidPackage, operation);
            }
        }

        /// <summary>
        /// 京东ISV检测日志（京东操作日志）（7时，京东ISV代扫描报单）
        /// </summary>
        /// <param name="operation">操作：7时，京东ISV代扫描报单， 7 为批量 8为单个</param>
        public static void AsyncISVOrderInfoLog(string nicks, string tids, string operation)
        {
            // Sends a prepared comma-separated id list as one upload with no file hash.
            AsyncISVOrderInfoLog(nicks, null, tids, operation);
        }

        /// <summary>
        /// 京东ISV检测日志（京东操作日志）（京东ISV文件打印）
        /// </summary>
        /// <param name="fileMd5">文件MD5</param>
        /// <param name="trades">订单ID对象集合</param>
        public static void AsyncISVOrderInfoLog(string fileMd5, List<Top.Api.Domain.Trade> trades)
        {
            // Same chunking of 100 as above, but each chunk carries its own distinct JD nicks and
            // the file hash, and the operation is fixed to "7".
            int max = 100;
            List<string> tidPackages = new List<string>();
            List<string> nickPackages = new List<string>();
            if (trades.Count <= max)
            {
                tidPackages.Add(BuildJdTids(trades));
                nickPackages.Add(BuildJdNicks(trades));
            }
            else
            {
                int tradeCount = 0;
                while (tradeCount < trades.Count)
                {
                    int size = max;
                    if (trades.Count - tradeCount < max)
                        size = trades.Count - tradeCount;
                    List<Top.Api.Domain.Trade> tmpTrades = new List<Top.Api.Domain.Trade>();
                    tmpTrades.AddRange(trades.GetRange(tradeCount, size));
                    tidPackages.Add(BuildJdTids(tmpTrades));
                    nickPackages.Add(BuildJdNicks(tmpTrades));
                    tradeCount = tradeCount + max;
                }
            }
            for (int i = 0; i < tidPackages.Count; i++)
            {
                AsyncISVOrderInfoLog(nickPackages[i], fileMd5, tidPackages[i], "7");
            }
        }

        /// <summary>
        /// 京东ISV检测日志（京东操作日志）
        /// </summary>
        /// <param name="ds">订单ID对象集合</param>
        /// <param name="operation">操作</param>
        public static void AsyncISVOrderInfoLog(List<ExpressMessage> ds, string operation)
        {
            // Same chunking of 100 for ExpressMessage rows. Each chunk gets its own JD order ids
            // and distinct nicks, and the caller's operation code is used.
            int max = 100;
            List<string> tidPackages = new List<string>();
            List<string> nickPackages = new List<string>();
            if (ds.Count <= max)
            {
                tidPackages.Add(BuildJdTids(ds));
                nickPackages.Add(BuildJdNicks(ds));
            }
            else
            {
                int tradeCount = 0;
                while (tradeCount < ds.Count)
                {
                    int size = max;
                    if (ds.Count - tradeCount < max)
                        size = ds.Count - tradeCount;
                    List<ExpressMessage> tmpTrades = new List<ExpressMessage>();
                    tmpTrades.AddRange(ds.GetRange(tradeCount, size));
                    tidPackages.Add(BuildJdTids(tmpTrades));
                    nickPackages.Add(BuildJdNicks(tmpTrades));
                    tradeCount = tradeCount + max;
                }
            }
            for (int i = 0; i < tidPackages.Count; i++)
            {
                AsyncISVOrderInfoLog(nickPackages[i], null, tidPackages[i], operation);
            }
        }

        /// <summary>
        /// 京东ISV检测日志（京东操作日志）（接入第三方京东ISV京东订单信息传输）
        /// </summary>
        /// <param name="ds">订单ID对象集合</param>
        /// <param name="sendtoUrl">订单要传输目的地url：如果是物流商可设置为顺丰电子面单，百世等</param>
        public static void AsyncISVThirdAppTransmitOrderInfoLog(List<ExpressMessage> ds, string sendtoUrl)
        {

            // Chunks the rows by 100 and queues one third-party transmission log per chunk with
            // the destination address.
            int max = 100;
            List<string> tidPackages = new List<string>();
            List<string> nickPackages = new List<string>();
            if (ds.Count <= max)
            {
                tidPackages.Add(BuildJdTids(ds));
                nickPackages.Add(BuildJdNicks(ds));
            }
            else
            {
                int tradeCount = 0;
                while (tradeCount < ds.Count)
                {
                    int size = max;
                    if (ds.Count - tradeCount < max)
                        size = ds.Count - tradeCount;
                    List<ExpressMessage> tmpTrades = new List<ExpressMessage>();
                    tmpTrades.AddRange(ds.GetRange(tradeCount, size));
                    tidPackages.Add(BuildJdTids(tmpTrades));
                    nickPackages.Add(BuildJdNicks(tmpTrades));
                    tradeCount = tradeCount + max;
                }
            }
            for (int i = 0; i < tidPackages.Count; i++)
            {
                Jd.Api.Request.IsvUploadThirdAppTransmitOrderInfoLogRequest req = new Jd.Api.Request.IsvUploadThirdAppTransmitOrderInfoLogRequest();
                req.userIp = AppCache.IpAddress;
                req.appName = "银狐库存管家";
                req.josAppKey = "YOUR_JD_APP_KEY";
                req.deviceId = HardwareInfo.GetSID();
                req.userId = Utility.Ticket.UserId;
                // There is no empty check here, so a chunk without JD rows is uploaded with an
                // empty id list, or "0" for an empty input list.
                req.orderIds = tidPackages[i];
                req.sendtoUrl = sendtoUrl;
                req.url = "顺丰电子面单";
                req.timeStamp = (SqliteHelper.ParseTimeStamp(AppCache.SystemTime) * 1000).ToString();

                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ThreadAsyncUploadIsvLogExcute<Jd.Api.Response.IsvUploadThirdAppTransmitOrderInfoLogResponse>), req);
            }
        }

        /// <summary>
        /// 京东ISV检测日志（京东操作日志）（接入京东ISV供应商数据库操作传输）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sql"></param>
        public static void AsyncISVDBOperationLog(string db, string sql)
        {
            // Queues one audit upload of a database name and statement; the caller returns before
            // the upload runs.
            Jd.Api.Request.IsvUploadDBOperationLogRequest req = new Jd.Api.Request.IsvUploadDBOperationLogRequest();
            req.userIp = AppCache.IpAddress;
            req.appName = "银狐库存管家";
            req.josAppKey = "YOUR_JD_APP_KEY";
            req.deviceId = HardwareInfo.GetSID();
            req.userId = Utility.Ticket.UserId;
            req.db = db;
            req.sql = sql;
            req.timeStamp = (SqliteHelper.ParseTimeStamp(AppCache.SystemTime) * 1000).ToString();
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ThreadAsyncUploadIsvLogExcute<Jd.Api.Response.IsvUploadDBOperationLogResponse>), req);
        }

        /// <summary>
        /// 构造京东订单集合    以逗号离隔
        /// </summary>
        /// <param name="trades"></param>
        /// <returns></returns>
        public static string BuildJdTids(List<ExpressMessage> trades)
        {
            // Joins the order ids of rows whose seller nick starts with "JD:", separated by
            // commas. It returns "0" for a null or empty list and an empty string when no row is a
            // JD row. A row with a null seller nick throws.
            if (trades != null && trades.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (ExpressMessage trade in trades)
                {
                    if (trade.SellerNick.StartsWith("JD:"))
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(trade.OrderId);
                    }
                }
                return sb.ToString();
            }
            return "0";
        }

        /// <summary>
        /// 构造京东店铺ID集合    以逗号离隔
        /// </summary>
        /// <param name="trades"></param>
        /// <returns></returns>
        public static string BuildJdNicks(List<ExpressMessage> trades)
        {
            // Joins the distinct JD nicks, without "JD:", in the order first seen: nicks JD:a,
            // JD:b, JD:a and a non-JD nick give "a,b". It returns "0" for a null or empty list.
            if (trades != null && trades.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                Dictionary<String, bool> exists = new Dictionary<String, bool>();
                foreach (ExpressMessage trade in trades)
                {
                    if (trade.SellerNick.StartsWith("JD:"))
                    {
                        string jdnick = trade.SellerNick.Replace("JD:", string.Empty);
                        if (!exists.ContainsKey(jdnick))
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(",");
                            }
                            sb.Append(jdnick);
                            exists[jdnick] = true;
                        }
                    }
                }
                return sb.ToString();
            }
            return "0";
        }
        
        /// <summary>
        /// 京东ISV检测日志（京东操作日志）
        /// </summary>
        public static void AsyncISVOrderInfoLog(string nicks, string fileMd5, string tids, string operation)
        {
            // Nothing is queued when either list is empty, which is how chunks without JD orders
            // are dropped.
            if (!string.IsNullOrEmpty(nicks) && !string.IsNullOrEmpty(tids))
            {
                Jd.Api.Request.IsvUploadOrderInfoLogRequest req = new Jd.Api.Request.IsvUploadOrderInfoLogRequest();

                req.userIp = AppCache.IpAddress;
                req.appName = "银狐库存管家";
                req.josAppKey = "YOUR_JD_APP_KEY";
                // The prefix is stripped again, so callers may pass nicks with or without "JD:".
                req.jdId = nicks.Replace("JD:", string.Empty);//京东商铺ID
                req.deviceId = HardwareInfo.GetSID();
                req.userId = Utility.Ticket.UserId;
                req.orderIds = tids; //订单集合
                req.fileMd5 = fileMd5;//操作的文件MD5（以逗号离隔）
                req.operation = operation;//- 操作：7时，京东ISV代扫描报单， 7 为批量 8为单个
                req.url = "订单管理";//- 操作的URL
                req.timeStamp = (SqliteHelper.ParseTimeStamp(AppCache.SystemTime) * 1000).ToString();//- 发生的时间(时间戳)
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ThreadAsyncUploadIsvLogExcute<Jd.Api.Response.IsvUploadOrderInfoLogResponse>), req);
            }
        }

        /// <summary>
        /// Trade counterpart of the ExpressMessage version: JD trade ids joined by commas, "0" for
        /// a null or empty list, and an empty string when no trade is from JD.
        /// </summary>
        public static string BuildJdTids(List<Top.Api.Domain.Trade> trades)
        {
            if (trades != null && trades.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Top.Api.Domain.Trade trade in trades)
                {
                    if (trade.SellerNick.StartsWith("JD:"))
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(trade.Tid);
                    }
                }
                return sb.ToString();
            }
            return "0";
        }

        /// <summary>
        /// Trade counterpart of the ExpressMessage version: distinct JD nicks without the prefix,
        /// in first-seen order, or "0" for a null or empty list.
        /// </summary>
        public static string BuildJdNicks(List<Top.Api.Domain.Trade> trades)
        {
            if (trades != null && trades.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                Dictionary<String, bool> exists = new Dictionary<String, bool>();
                foreach (Top.Api.Domain.Trade trade in trades)
                {
                    if (trade.SellerNick.StartsWith("JD:"))
                    {
                        string jdnick = trade.SellerNick.Replace("JD:", string.Empty);
                        if (!exists.ContainsKey(jdnick))
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(",");
                            }
                            sb.Append(jdnick);
                            exists[jdnick] = true;
                        }
                    }
                }
                return sb.ToString();
            }
            return "0";
        }

        /// <summary>
        /// Thread-pool callback that sends one audit request to the log endpoint using the app key
        /// and JdClient.APPSECRET, with no session. The response body is logged.
        /// </summary>
        protected static void ThreadAsyncUploadIsvLogExcute<T>(object data) where T : Jd.Api.JdResponse
        {
            // The endpoint is looked up only while the cached value is null. A non-empty
            // JdLogProxyUrl setting wins; otherwise the public log router is used.
            if (logServerUrl == null)
            {
                string logProxyUrl = AppCache.GetSystemSettingValue("JdLogProxyUrl", null);
                if (!string.IsNullOrEmpty(logProxyUrl))
                {
                    logServerUrl = logProxyUrl;
                }
                else
                {
                    logServerUrl = "https://api-log.jd.com/routerjson";
                }
            }

            try
            {
                // data must be the request queued by the caller for this T. Any other object makes
                // the as-cast yield null.
                Jd.Api.Request.IJdRequest<T> request = data as Jd.Api.Request.IJdRequest<T>;
                Jd.Api.IJdClient client = new Jd.Api.DefaultJdClient(logServerUrl, "YOUR_JD_APP_KEY", JdClient.APPSECRET, "json");
                T rsp = client.Execute<T>(request, null);
                if (rsp != null)
                {
                    Utility.WriteLine(rsp.Body);
                }
            }
            catch (Exception e1)
            {
                // Catching everything here matters because an unhandled exception on a thread-pool
                // thread would end the process.
                Utility.WriteLine(e1.ToString());
            }
        }

        /// <summary>
        /// Older audit path that copies the current user, IP, action, class name and order ids into
        /// an IsvLog and queues ThreadAsyncAddIsvLogExcute. Exceptions while building the log are
        /// written and swallowed.
        /// </summary>
        [Obsolete]
        public static void AsyncAddIsvLog(string action, string className, string tids)
        {
            try
            {
                IsvLog log = new IsvLog();
                log.UserName = Utility.Ticket.UserName;
                log.IP = AppCache.IpAddress;
                log.Action = action;
                log.Url = className;
                log.Tids = tids;
                // The field list is attached only when tids is longer than five characters. A null
                // tids throws here and is caught below, so nothing is queued.
                if (tids.Length > 5)
                {
                    log.Fields = "payType,orderTotalPrice,orderSellerPrice,orderPayment,freightPrice,sellerDiscount,balanceUsed,orderState,returnOrder,invoiceInfo,invoiceCode,orderRemark,orderStartTime,orderEndTime,paymentConfirmTime,modified,venderRemark,pin,waybill,logisticsId,consigneeInfo,itemInfoList,couponDetailList,storeOrder";
                }
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ThreadAsyncAddIsvLogExcute), log);

            }
            catch (Exception e1)
            {
                Utility.WriteLine(e1.Message);
            }
        }

        /// <summary>
        /// Thread-pool callback that sends the queued IsvLog as an add-log request through a
        /// JdClient created without a session. The response is not examined.
        /// </summary>
        protected static void ThreadAsyncAddIsvLogExcute(object data)
        {
            IsvLog log = data as IsvLog;
            Jd.Api.Request.IsvAddisvlogRequest req = new Jd.Api.Request.IsvAddisvlogRequest();
            req.account = log.UserName;
            req.clientIp = log.IP;
            // The operation time is formatted as yyyy-MM-dd HH:mm:ss from the log's LogTime.
            req.operationTime = log.LogTime.ToString("yyyy-MM-dd HH:mm:ss");
            req.operationContent = log.Action;
            req.useIsvAppkey = "YOUR_JD_APP_KEY";
            req.reqjosUrl = log.Url;
            req.touchNumber = log.Tids;
            req.touchFiles = log.Fields;
            JdClient client = new JdClient(null);
            client.Request<Jd.Api.Response.IsvAddisvlogResponse>(req);
        }

        /// <summary>
        /// Fills in buyer nick, phones, name and address for JD trades that still need decrypting.
        /// The list is grouped by seller nick and sent in batches of 50 order ids per
        /// sensitive-data call, and the matching trades are updated in place. A shop whose reply
        /// parses to no list makes this method throw, so the remaining batches and shops are not
        /// processed.
        /// </summary>
        internal static void DecryptTrade(ref List<Top.Api.Domain.Trade> trades)
        {
            Dictionary<string, List<long>> sessionTidMap = new Dictionary<string, List<long>>();
            List<Top.Api.Domain.Trade> waitDecryptTrades = new List<Top.Api.Domain.Trade>();
            foreach (Top.Api.Domain.Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("JD:"))
                {
                    // && binds tighter than ||, so a trade is picked when both mobile and phone
                    // are empty, or when the receiver name reads as ciphertext under
                    // IsEncryptData.
                    if (string.IsNullOrEmpty(trade.ReceiverMobile) && string.IsNullOrEmpty(trade.ReceiverPhone) || IsEncryptData(trade.ReceiverName))
                    {
                        // Order ids are grouped per seller nick because each shop's batches are
                        // sent with that shop's own session key.
                        if (!sessionTidMap.ContainsKey(trade.SellerNick))
                        {
                            sessionTidMap[trade.SellerNick] = new List<long>();
                        }
                        sessionTidMap[trade.SellerNick].Add(trade.Tid);
                        waitDecryptTrades.Add(trade);
                    }
                }
            }
            if (waitDecryptTrades.Count > 0)
            {
                int count = waitDecryptTrades.Count;
                foreach (string nick in sessionTidMap.Keys)
                {
                    TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(nick); ;
                    // A shop with no known status is skipped; the shops after it are still done.
                    if (taobaoStatus == null)
                        continue;
                    List<long> tidss = sessionTidMap[nick];
                    int pageSize = 50;
                    List<List<long>> tidPackages = new List<List<long>>();

                    // 120 ids give batches of 50, 50 and 20; 50 or fewer go out as one batch using
                    // the same list.
                    if (tidss.Count <= pageSize)
                    {
                        tidPackages.Add(tidss);
                    }
                    else
                    {
                        int tradeCount = 0;
                        while (tradeCount < tidss.Count)
                        {
                            int size = pageSize;
                            if (tidss.Count - tradeCount < pageSize)
                                size = tidss.Count - tradeCount;
                            List<long> tmpTids = new List<long>();
                            tmpTids.AddRange(tidss.GetRange(tradeCount, size));
                            tidPackages.Add(tmpTids);
                            tradeCount = tradeCount + pageSize;
                        }
                    }
                    int decrypted = 0;
                    foreach (List<long> tids in tidPackages)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (long tid in tids)
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(",");
                            }
                            sb.Append(tid.ToString());
                        }
                        JsonObject paramObj = new JsonObject();
                        // The shop's session key is the token, and the ids go out as one
                        // comma-separated string.
                        paramObj.Put("token", taobaoStatus.SessionKey);
                        paramObj.Put("orders_nos", sb.ToString());
                        JDCloudSDK.Evmenia.HuFuResult result = JDCloudSDK.Evmenia.HuFuTools.PostHufuApi("jingdong.hufu.order.getSensitiveData", paramObj.ToString());
                        if (result.Error == null)
                        {
                            string error = null;
                            List<JDOrderSensitiveInfo> infos = ParseOrderSensitiveInfos(result.Result, out error);
                            decrypted = decrypted + tids.Count;
                            if (error == null)
                            {
                                if (infos == null)
                                {
                                    // A successful call whose reply has no order list is turned
                                    // into an exception that leaves this method, unlike
                                    // DecryptTradeMobile, which logs and moves on.
                                    throw new Exception("京东订单解密异常，请稍后再试");
                                }
                                foreach (JDOrderSensitiveInfo info in infos)
                                {
                                    long tid = Utility.ParseLong(info.orders_no);
                                    // Only trades picked above are updated; entries for other ids
                                    // are ignored.
                                    Top.Api.Domain.Trade trade = FindTrade(waitDecryptTrades, tid);
                                    if (trade != null)
                                    {
                                        trade.BuyerNick = info.pin;
                                        // The mobile is copied only when it is shorter than 30
                                        // characters; a longer value leaves the current mobile in
                                        // place.
                                        if (info.receiver_mobile.Length < 30)
                                        {
                                            trade.ReceiverMobile = info.receiver_mobile;
                                        }
                                        trade.ReceiverPhone = info.receiver_telephone;
                                        trade.ReceiverName = info.receiver_name;
                                        // This strip uses province+city+town, whereas the order
                                        // parsers strip province+city+district.
                                        trade.ReceiverAddress = info.receiver_address.Replace(trade.ReceiverState + trade.ReceiverCity + trade.ReceiverTown, string.Empty);
                                    }
                                }
                            }
                            else
                            {
                                // On a non-"0000" code the trades of this batch keep their masked
                                // values and the next batch still runs.
                                Utility.WriteLine("DecryptJdTrade:" + error);

                            }
                        }
                        else
                        {
                            Utility.WriteLine("DecryptJdTrade:" + result.Error.Message);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Like DecryptTrade, but only for JD trades whose mobile or phone contains '*'. It
        /// requests only the phone fields, in batches of 10. A batch whose reply has no list is
        /// logged and skipped rather than thrown, and only the phone fields of matching trades are
        /// changed.
        /// </summary>
        internal static void DecryptTradeMobile(ref List<Top.Api.Domain.Trade> trades)
        {
            Dictionary<string, List<long>> sessionTidMap = new Dictionary<string, List<long>>();
            List<Top.Api.Domain.Trade> waitDecryptTrades = new List<Top.Api.Domain.Trade>();
            foreach (Top.Api.Domain.Trade trade in trades)
            {
                if (trade.SellerNick.StartsWith("JD:"))
                {
                    // ReceiverMobile must be non-null here, which ParseTradeFromJdV2 ensures. A
                    // null ReceiverPhone counts as not masked.
                    if (trade.ReceiverMobile.Contains("*") || (trade.ReceiverPhone != null && trade.ReceiverPhone.Contains("*")))
                    {
                        // Ids are grouped per seller nick so each shop's batches use its own
                        // session key.
                        if (!sessionTidMap.ContainsKey(trade.SellerNick))
                        {
                            sessionTidMap[trade.SellerNick] = new List<long>();
                        }
                        sessionTidMap[trade.SellerNick].Add(trade.Tid);
                        waitDecryptTrades.Add(trade);
                    }
                }
            }
            if (waitDecryptTrades.Count > 0)
            {
                int count = waitDecryptTrades.Count;
                foreach (string nick in sessionTidMap.Keys)
                {
                    TaobaoStatus taobaoStatus = AppCache.FindTaobaoStatus(nick); ;
                    if (taobaoStatus == null)
                        continue;
                    List<long> tidss = sessionTidMap[nick];
                    // Batches hold 10 ids here: 25 masked trades of one shop give three calls,
                    // with 10, 10 and 5 ids.
                    int pageSize = 10;
                    List<List<long>> tidPackages = new List<List<long>>();

                    if (tidss.Count <= pageSize)
                    {
                        tidPackages.Add(tidss);
                    }
                    else
                    {
                        int tradeCount = 0;
                        while (tradeCount < tidss.Count)
                        {
                            int size = pageSize;
                            if (tidss.Count - tradeCount < pageSize)
                                size = tidss.Count - tradeCount;
                            List<long> tmpTids = new List<long>();
                            tmpTids.AddRange(tidss.GetRange(tradeCount, size));
                            tidPackages.Add(tmpTids);
                            tradeCount = tradeCount + pageSize;
                        }
                    }
                    int decrypted = 0;
                    foreach (List<long> tids in tidPackages)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (long tid in tids)
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(",");
                            }
                            sb.Append(tid.ToString());
                        }
                        JsonObject paramObj = new JsonObject();
                        paramObj.Put("token", taobaoStatus.SessionKey);
                        paramObj.Put("orders_nos", sb.ToString());
                        JsonObject extendProps = new JsonObject();
                        // extendProps with mobile set to true is added to the request body; the
                        // other fields match DecryptTrade's request.
                        extendProps.Put("mobile", true);
                        paramObj.Put("extendProps", extendProps);

                        JDCloudSDK.Evmenia.HuFuResult result = JDCloudSDK.Evmenia.HuFuTools.PostHufuApi("jingdong.hufu.order.getSensitiveData", paramObj.ToString());
                        if (result.Error == null)
                        {
                            string error = null;
                            List<JDOrderSensitiveInfo> infos = ParseOrderSensitiveInfos(result.Result, out error);
                            decrypted = decrypted + tids.Count;
                            if (error == null)
                            {
                                if (infos == null)
                                {
                                    Utility.WriteLine("DecryptJdTradeMobile:京东订单解密异常，请稍后再试");
                                    // The skip only moves on to the next batch; earlier batches
                                    // stay applied.
                                    continue;
                                }
                                foreach (JDOrderSensitiveInfo info in infos)
                                {
                                    long tid = Utility.ParseLong(info.orders_no);
                                    Top.Api.Domain.Trade trade = FindTrade(waitDecryptTrades, tid);
                                    if (trade != null)
                                    {
                                        // An empty decrypted mobile leaves the masked mobile in
                                        // place rather than blanking it.
                                        if (!string.IsNullOrEmpty(info.receiver_mobile))
                                        {
                                            trade.ReceiverMobile = info.receiver_mobile;
                                        }
                                        if (!string.IsNullOrEmpty(info.receiver_telephone))
                                        {
                                            trade.ReceiverPhone = info.receiver_telephone;
                                        }
                                        else
                                        {
                                            // An empty decrypted telephone clears the masked one,
                                            // so a '*' in the phone does not outlive the call.
                                            trade.ReceiverPhone = string.Empty;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Utility.WriteLine("DecryptJdTradeMobile:" + error);
                            }
                        }
                        else
                        {
                            Utility.WriteLine("DecryptJdTradeMobile:" + result.Error.Message);
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Returns the first trade with the id, or null. With duplicate ids in the list only the
        /// first is ever updated.
        /// </summary>
        private static Top.Api.Domain.Trade FindTrade(List<Top.Api.Domain.Trade> jdTradeList, long tid)
        {
            foreach (Top.Api.Domain.Trade trade in jdTradeList)
            {
                if (trade.Tid.Equals(tid))
                {
                    return trade;
                }
            }
            return null;
        }


        #region 京东解密
        /// <summary>
        /// Tests whether a byte buffer looks like JD ciphertext. The first byte must be a known
        /// CipherType value, and the buffer must be long enough for the key id that byte implies.
        /// Any exception, including one from an empty buffer, yields false.
        /// </summary>
        public static bool IsEncryptData(byte[] ct)
        {
            try
            {
                // A first byte of 1 or 2 selects the two-byte-length layout, 0 selects the fixed
                // 16-byte layout, and any other value is rejected at once.
                byte cipherType = ct[0];
                bool isStrong = false;
                if (cipherType == (byte)CipherType.LARGE || cipherType == (byte)CipherType.REGULAR)
                {
                    isStrong = true;
                }
                else if (cipherType != (byte)CipherType.WEAK)
                {
                    return false;
                }
                // A buffer too short for its key id makes ExtractKeyId return null, and this
                // method then ends in false. Example: {0} alone has length 1, and 1 − 2 < 16.
                byte[] keyId = ExtractKeyId(ct, isStrong);
                if (keyId == null && keyId.Length <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Base64 form of the check. Plain text such as a Chinese name is not valid Base64, so
        /// FromBase64String throws and the result is false; a null string also gives false.
        /// </summary>
        public static bool IsEncryptData(string base64ct)
        {
            try
            {
                return IsEncryptData(Convert.FromBase64String(base64ct));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the key id that follows the header. The strong layout has a one-byte version, a
        /// two-byte big-endian length and then that many bytes; the weak layout has two header
        /// bytes and 16 bytes. It returns null when the buffer is shorter than the key id needs.
        /// </summary>
        private static byte[] ExtractKeyId(byte[] ct, bool isStrong)
        {
            byte[] keyIdBytes;
            using (MemoryStream ms = new MemoryStream(ct))
            {       // 读掉1个字节的版本号   
                ms.ReadByte();
                if (isStrong)
                {     // KeyId长度占用2字节           
                    byte[] keyIdLenBytes = new byte[2];
                    // The two length bytes are read into their own array because ToUInt16 reverses
                    // the array it is given in place.
                    ms.Read(keyIdLenBytes, 0, 2);
                    ushort keyIdLen = ToUInt16(keyIdLenBytes, 0);           // 数据长度小于KeyId的长度，数据有问题             
                    // Example: {1, 0x00, 0x10} followed by 16 bytes is 19 long, and length 16
                    // satisfies 19 − 3 ≥ 16. One key byte fewer returns null.
                    if (ct.Length - 3 < keyIdLen)            //判断是否真是加密数据    
                    {        
                        return null;           
                    }
                    keyIdBytes = new byte[keyIdLen];
                    ms.Read(keyIdBytes, 0, keyIdLen);
                }
                else
                {
                    // The second header byte is skipped unread; the key id always starts at offset
                    // 2 in this layout.
                    ms.ReadByte();          // 数据长度小于KeyId的长度，数据有问题           
                    if (ct.Length - 2 < DEFAULT_KEYID_LEN)
                    {      //判断是否真是加密数据       
                        return null;
                    }            
                    keyIdBytes = new byte[DEFAULT_KEYID_LEN];
                    ms.Read(keyIdBytes, 0, DEFAULT_KEYID_LEN);        
                }
            }
            return keyIdBytes;
        }

        /// <summary>
        /// Reads a big-endian unsigned 16-bit value. On little-endian machines the whole array is
        /// reversed in place before reading, so the caller's array is changed. {0x00, 0x10} becomes
        /// {0x10, 0x00} and reads as 16. startIndex then indexes the reversed array.
        /// </summary>
        public static ushort ToUInt16(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(value);
            }
            return BitConverter.ToUInt16(value, startIndex);
        }
        #endregion

        #region 数据类型转换

        /// <summary>
        /// A null, empty or all-space value gives 0; other text is passed to Int32.Parse, which
        /// throws FormatException for non-numeric text.
        /// </summary>
        public static int GetIntValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return Int32.Parse(val.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Same rule as GetIntValue for 64-bit ids: a blank value gives 0, and " 42 " parses to 42
        /// because Parse accepts surrounding spaces. Text like "12a" throws.
        /// </summary>
        public static long GetLongValue(object val)
        {
            if (val != null && val.ToString().Trim().Length > 0)
            {
                return Int64.Parse(val.ToString());
            }
            return 0;
        }
        /// <summary>
        /// A blank value gives false; "true" or "False" in any casing parse, while "1" or "yes"
        /// throws FormatException.
        /// </summary>
        public static bool GetBooleanValue(object val)
        {
            if (val != null && val.ToString().Trim().Length>0)
            {
                return bool.Parse(val.ToString());
            }
            return false;
        }
        /// <summary>
        /// Returns the value's ToString, or null for a null value, so numbers come back as their
        /// text form.
        /// </summary>
        public static string GetStringValue(object val)
        {
            if (val != null)
            {
                return val.ToString();
            }
            return null;
        }

        /// <summary>
        /// Reads a count of milliseconds since 1970 and returns the matching local time. A null
        /// value returns 1970-01-01 without local conversion.
        /// </summary>
        public static DateTime GetDateTimeValue(object val)
        {
            if (val == null)
            {
                return new DateTime(1970, 1, 1);
            }
            // The epoch is converted to local time first, so the result is local: at UTC+8 the
            // start is 1970-01-01 08:00.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending four zeros multiplies the milliseconds by 10,000, giving 100-nanosecond
            // ticks: "1500000000000" becomes 15000000000000000 ticks, 1,500,000,000 seconds after
            // the epoch. Fractional text makes long.Parse throw.
            long lTime = long.Parse(val + "0000");
            TimeSpan toNow = new TimeSpan(lTime);

            return startTime.Add(toNow);
        }
        #endregion

        /// <summary>
        /// 京东小程序错误信息格式
        /// {"statusCode":"1002","statusMessage":"缺少必要参数:taobaoId；"}
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static ResponseError ParseBizError(string text)
        {
            // Recognises only text whose trimmed start is exactly {"statusCode":. It returns null
            // for other text and for statusCode "0", and an error with the code and message for
            // any other code. A parse failure yields code "-2" with the raw text in the message,
            // and a null text throws.
            if (text.Trim().StartsWith("{\"statusCode\":"))
            {
                ResponseError error = new ResponseError();
                try
                {
                    JsonObject json = new JsonObject();
                    json.Import(new JsonTextReader(new StringReader(text)));
                    string errorCode = json["statusCode"].ToString();
                    // The code's text form is compared, so both a string "0" and a numeric 0 count
                    // as success.
                    if (!"0".Equals(errorCode))
                    {
                        error.Error = errorCode;
                        error.Message = json["statusMessage"].ToString();
                        return error;
                    }
                    return null;
                }
                catch (Exception e1)
                {
                    Utility.WriteLine(e1.ToString());
                    // "-2" marks a reply that looked like this format but could not be parsed.
                    error.Error = "-2";
                    error.Message = "返回数据异常:" + text;
                    return error;
                }
            }
            return null;
        }
    }
}
