/*
 * Calls each shop platform's gateway helpers the way the order jobs do, then checks both what they
 * return and what the platforms' test service recorded afterwards. A test usually puts trades,
 * refunds or waybill accounts into a named shop with platforms.Put, takes that shop's TaobaoStatus
 * (nick, session key) from platforms.Shop, makes the calls, and reads the shop's state back
 * through Held or platforms.Get. Trade builds the order whose figures most asserts lean on. The
 * helpers under test return an error text that is null on success, so most steps assert null, and
 * the refusal tests assert the opposite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json.Linq;
using Evmenia.DranoNo.Windows.Trans;
using Jayrock.Json;
using Jd.Api.Request;
using JDCloudSDK.Evmenia;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // The platform gateways as the order jobs call them (download J66/J67, single order and ship J73/J72, memo J70,
    // waybill change J75, PDD address J77, token exchange J87), against the platforms' stand-in.
    [Collection("Platforms")]
    public class PlatformTests
    {
        /// <summary>
        /// The fixture shared across the "Platforms" collection, so what a test puts into it
        /// outlives the test. Each test here therefore uses shop names of its own (al1, dy2,
        /// hs-renew), or repeats a name only across different platforms.
        /// </summary>
        readonly TestPlatforms platforms;

        public PlatformTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // A paid trade of one line or more (sku 601, 602 ...), 2 × 10.00 each plus 5.00 post, in the stand-in's
        // (Taobao's) field names.
        static object Trade(string tid, string status = "WAIT_SELLER_SEND_GOODS", int lines = 1)
        {
            // One trade whose lines all carry num_iid 501, outer ids TX/TX-R, num 2 and price
            // 10.00. For a single line the payment is 2 × 10.00 + 5.00 post = 25.00, which is the
            // 25m that the download tests assert.
            return new
            {
                trades = new[]
                {
                    new
                    {
                        // A line's oid is "8", then the tid's last four characters, then the line
                        // number. For tid "7002" with two lines this gives "870021" and "870022",
                        // and sku_id gives 601 and 602, which are the ids the split test ships. A
                        // tid shorter than four characters makes Substring throw.
                        tid, status, buyer_nick = "buyer" + tid, receiver_name = "张三", receiver_mobile = "13800138000", receiver_state = "浙江省",
                        receiver_city = "杭州市", receiver_district = "西湖区", receiver_address = "文三路100号", post_fee = "5.00",
                        orders = Enumerable.Range(1, lines).Select(i => new { oid = "8" + tid.Substring(tid.Length - 4) + i, num_iid = "501", sku_id = "60" + i, title = "T恤", sku_properties_name = "颜色:红", outer_iid = "TX", outer_sku_id = "TX-R", num = 2, price = "10.00" })
                    }
                }
            };
        }

        /// <summary>
        /// The start of the download window, an hour back, in the text form the range-taking
        /// downloads accept.
        /// </summary>
        static string Since { get { return DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"); } }

        /// <summary>
        /// The end of the window: one minute past the clock, in the same text form as Since.
        /// </summary>
        static string Now { get { return DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss"); } }

        JToken Held(string platform, string shop, object tid)
        {
            // The service keeps a shop's trades keyed by tid text. ToString lets numeric tids
            // (7001) and string ids ("P7401", "E…") find the same entry.
            return platforms.Get(platform, shop)["trades"][tid.ToString()];
        }

        [Fact]
        public void Alibaba1688OrdersShipAndMemo()
        {
            platforms.Put("AL", "al1", Trade("7001"));
            // The shop's TaobaoStatus, whose Nick and SessionKey feed every later call of this
            // test.
            TaobaoStatus shop = platforms.Shop("AL", "al1", 8);
            string error;
            List<Trade> trades = AlibabaUtil.RequestTradesV3(shop.Nick, shop.SessionKey, Since, Now, null, out error);
            Assert.Null(error);
            Trade trade = Assert.Single(trades);
            // The 25 comes from Trade's single line: 2 × 10.00 plus 5.00 post.
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Equal(7001, trade.Tid);
            Assert.Equal("WAIT_SELLER_SEND_GOODS", trade.Status);
            Assert.Equal("张三", trade.ReceiverName);
            Assert.Equal(2, Assert.Single(trade.Orders).Num);

            trade = AlibabaUtil.GetTradeDetailV3(shop.Nick, shop.SessionKey, 7001);
            // The sub-trade ids are derived from the detail just fetched. A null result means the
            // service took the shipment, which the held status below confirms.
            Assert.Null(AlibabaUtil.LogisticsOfflineSendV2(shop.SessionKey, 7001, FrmImportTaobaoOrder.GetSubTid(trade), "YTO", null, "YT100"));
            // J70: DlgMemo's flag 2 is the 1688 icon 4.
            Assert.Null(AlibabaUtil.UpdateMemo(shop.SessionKey, 7001, 4, "加急"));
            // Shipping moved the held trade to WAIT_BUYER_CONFIRM_GOODS, and the memo call stored
            // both its text and the flag value 4.
            JToken held = Held("AL", "al1", 7001);
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("加急", (string)held["seller_memo"]);
            Assert.Equal(4, (int)held["seller_flag"]);
        }

        [Fact]
        public void AscpTokenExchangeOrdersAndShip()
        {
            // J87: the pasted code is exchanged for a token, read as DlgAddShop reads it.
            platforms.Put("AS", "as1", Trade("7101"));
            // The token comes from the code exchange itself rather than from platforms.Shop, so
            // the calls below pass its access_token directly.
            TBOauthResult token = AlibabaASCPUtil.ParseOAuthJson(AlibabaASCPUtil.RequestToken("as1").Text.Trim());
            Assert.StartsWith("as1", token.taobao_user_nick);
            string error;
            // With no TaobaoStatus here, the nick is written out as the platform code and the shop
            // name.
            Trade trade = Assert.Single(AlibabaASCPUtil.RequestTradesV2("AS:as1", token.access_token, Since, Now, null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Null(error);
            Assert.Equal(7101, trade.Tid);
            Assert.Equal("张三", trade.ReceiverName);
            trade = AlibabaASCPUtil.GetTradeDetail("AS:as1", token.access_token, 7101);
            Assert.Null(AlibabaASCPUtil.LogisticsOfflineSend(token.access_token, 7101, FrmImportTaobaoOrder.GetSubTid(trade), "YTO", "YT200"));
            // An offline shipment is recorded as the held trade's out_sid.
            Assert.Equal("YT200", (string)Held("AS", "as1", 7101)["out_sid"]);
        }

        [Fact]
        public void DouyinOrdersShipChangeWaybillAndMemo()
        {
            platforms.Put("DY", "dy1", Trade("7201"));
            TaobaoStatus shop = platforms.Shop("DY", "dy1", 11);
            string error, status;
            Trade trade = Assert.Single(DouYinUtil.RequestTradesV2(shop.Nick, shop.SessionKey, Since, Now, null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Null(error);
            Assert.Equal(7201, trade.Tid);
            Assert.Equal("WAIT_SELLER_SEND_GOODS", trade.Status);
            Assert.Equal(2, Assert.Single(trade.Orders).Num);
            // The single-order call reads back the same trade by its numeric tid.
            Assert.Equal(7201, DouYinUtil.RequestTradeV2(shop.Nick, shop.SessionKey, 7201, out error).Tid);
            // An amount of 1999 cents comes through as 19.99, the order's line too.
            platforms.Put("DY", "dy1", new { trades = new[] { new { tid = "7204", orders = new[] { new { num_iid = "501", price = "19.99" } } } } });
            Trade odd = DouYinUtil.RequestTradeV2(shop.Nick, shop.SessionKey, 7204, out error);
            Assert.Equal(new[] { "19.99", "19.99" }, new[] { odd.Payment, Assert.Single(odd.Orders).Payment });
            // No refund is open on 7201, so the check answers false and still reports the trade's
            // status through the out parameter.
            Assert.False(DouYinUtil.HasWaitProcessRefundV2(shop.Nick, shop.SessionKey, 7201, out status, out error));
            Assert.Equal("WAIT_SELLER_SEND_GOODS", status);
            Assert.Null(DouYinUtil.PostLogisticsAdd(shop.SessionKey, 7201, "YTO", "YT300"));
            // J73 holds back an order with an after-sale open.
            platforms.Put("DY", "dy1", new { trades = new[] { new { tid = "7203", orders = new[] { new { oid = "872031", num_iid = "501", refund_status = "WAIT_SELLER_AGREE" } } } } });
            Assert.True(DouYinUtil.HasWaitProcessRefundV2(shop.Nick, shop.SessionKey, 7203, out status, out error));
            // The edit replaces the waybill, so the held out_sid ends as ZT300 and not YT300.
            Assert.Null(DouYinUtil.PostLogisticsEdit(shop.SessionKey, 7201, "ZTO", "ZT300"));
            Assert.Null(DouYinUtil.PostOrderRemarkAdd(shop.SessionKey, 7201, 2, "加急"));
            JToken held = Held("DY", "dy1", 7201);
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("ZT300", (string)held["out_sid"]);
            Assert.Equal("加急", (string)held["seller_memo"]);
        }

        [Fact]
        public void KuaishouOrdersShipChangeWaybillAndMemo()
        {
            platforms.Put("KS", "ks1", Trade("7301"));
            TaobaoStatus shop = platforms.Shop("KS", "ks1", 12);
            string error;
            // Kuaishou's download takes a DateTime start and no end, unlike the string ranges of
            // the Alibaba, Douyin and YouZan calls.
            Trade trade = Assert.Single(KuaiShouUtil.RequestTradesV2(shop.Nick, shop.SessionKey, DateTime.Now.AddHours(-1), null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Null(error);
            Assert.Equal(7301, trade.Tid);
            Assert.Equal("张三", KuaiShouUtil.RequestTradeV2(shop.Nick, shop.SessionKey, 7301, out error).ReceiverName);
            Assert.Null(KuaiShouUtil.GoodsDeliver(shop.Nick, shop.SessionKey, 7301, "YTO", "YT400"));
            Assert.Null(KuaiShouUtil.LogisticsUpdate(shop.Nick, shop.SessionKey, 7301, "ZTO", "ZT400"));
            Assert.Null(KuaiShouUtil.AddNote(shop.Nick, shop.SessionKey, 7301, 1, "加急"));
            JToken held = Held("KS", "ks1", 7301);
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("ZT400", (string)held["out_sid"]);
            Assert.Equal("加急", (string)held["seller_memo"]);
            // A price of 1999 fen reads back as 19.99.
            JObject priced = JObject.FromObject(Trade("7302"));
            priced["trades"][0]["orders"][0]["price"] = "19.99";
            platforms.Put("KS", "ks2", priced);
            TaobaoStatus shop2 = platforms.Shop("KS", "ks2", 12);
            Assert.Equal("19.99", Assert.Single(KuaiShouUtil.RequestTradeV2(shop2.Nick, shop2.SessionKey, 7302, out error).Orders).Price);
        }

        [Fact]
        public void XiaohongshuOrdersShipChangeWaybillAndMemo()
        {
            platforms.Put("HS", "hs1", Trade("P7401"));
            TaobaoStatus shop = platforms.Shop("HS", "hs1", 13);
            string error;
            // Xiaohongshu also takes a DateTime start, together with a boolean passed as true
            // here.
            Trade trade = Assert.Single(XiaoHongShuUtil.RequestTrades(shop.Nick, shop.SessionKey, DateTime.Now.AddHours(-1), true, null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Null(error);
            // The platform's order id "P7401" is not numeric, and the download carries it in
            // TradeMemo. The ship, waybill and memo calls below all take trade.TradeMemo as the
            // order id.
            Assert.Equal("P7401", trade.TradeMemo);
            trade = XiaoHongShuUtil.RequestTrade(shop.Nick, shop.SessionKey, "P7401", out error);
            Assert.Null(XiaoHongShuUtil.PostDeliver(shop.SessionKey, trade.TradeMemo, null, "YTO", "YT500"));
            Assert.Null(XiaoHongShuUtil.ModifyExpressInfo(shop.SessionKey, trade.TradeMemo, "ZTO", "ZT500"));
            Assert.Null(XiaoHongShuUtil.ModifySellerMarkInfo(shop.SessionKey, trade.TradeMemo, 2, "加急"));
            JToken held = Held("HS", "hs1", "P7401");
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("ZT500", (string)held["out_sid"]);
            Assert.Equal("加急", (string)held["seller_memo"]);
        }

        // J73/J72/J70 and the receiver decrypt: a Xiaohongshu call refused for an access token the platform no longer
        // knows renews it with the shop's refresh token and is made again with the new one.
        [Fact]
        public void XiaohongshuCallsGoThroughAfterRenewingALapsedToken()
        {
            platforms.Put("HS", "hs-renew", Trade("P7403"));
            TaobaoStatus shop = platforms.Shop("HS", "hs-renew", 13);
            // Each lapse() puts a fresh random key, unknown to the platform, into the shop and
            // returns it. Every call handed lapse() must therefore renew with the shop's refresh
            // token before it can succeed.
            Func<string> lapse = () => shop.SessionKey = "lapsed" + Guid.NewGuid().ToString("N");
            string error;
            // With ?. a null trade reaches the assert as null and fails there, instead of
            // throwing.
            Assert.Equal("P7403", XiaoHongShuUtil.RequestTrade(shop.Nick, lapse(), "P7403", out error)?.TradeMemo);
            Assert.Null(XiaoHongShuUtil.ModifySellerMarkInfo(lapse(), "P7403", 2, "加急"));
            Assert.Null(XiaoHongShuUtil.PostDeliver(lapse(), "P7403", null, "YTO", "YT510"));
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)Held("HS", "hs-renew", "P7403")["status"]);
            // A downloaded receiver name in the platform's ciphertext, masked first and then decrypted.
            string cipher = "~" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("张三")) + "~" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N") + "~1~~";
            List<Trade> trades = new List<Trade> { new Trade { SellerNick = shop.Nick, TradeMemo = "P7403", ReceiverName = cipher, ReceiverMobile = "138****8000" } };
            // Called only for its effect on the shop's key. DecryptMaskTrades gets no key
            // argument, so it too meets a lapsed token.
            lapse();
            XiaoHongShuUtil.DecryptMaskTrades(ref trades);
            // Masking keeps the first character and stars the rest.
            Assert.Equal("张*", trades[0].ReceiverName);
            lapse();
            XiaoHongShuUtil.DecryptTrades(ref trades, "2");
            Assert.Equal("张三", trades[0].ReceiverName);
            // The version-2 custom templates keep a design described "订单号", which the version-1 list leaves out.
            platforms.Put("HS", "hs-renew", new { waybill_accounts = new[] { new { cp_code = "zto", branch_code = "B1" } }, custom_templates = new[] { new { cpCode = "zto", id = 7, templateName = "单号模板", templateDesc = "订单号" } } });
            Assert.Equal("单号模板", Assert.Single(XiaoHongShuUtil.RequestCustomTemplatesV2(lapse(), "zto", null, out error)).TemplateName);
        }

        [Fact]
        public void YouzanOrdersShipAndMemo()
        {
            // A YouZan id: "E", the year, and then digits. The download reads the trailing digits
            // as Tid 7501 and keeps the whole id in AlipayNo.
            string tid = "E" + DateTime.Now.Year + "0000000000000007501";
            platforms.Put("YZ", "yz1", Trade(tid));
            TaobaoStatus shop = platforms.Shop("YZ", "yz1", 6);
            string error;
            Trade trade = Assert.Single(YouZanUtil.RequestTradesV4(shop.Nick, shop.SessionKey, Since, Now, null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Null(error);
            Assert.Equal(7501, trade.Tid);
            Assert.Equal(tid, trade.AlipayNo);
            trade = YouZanUtil.RequestTradeV4(shop.Nick, shop.SessionKey, tid, out error);
            // Shipping takes the full id from AlipayNo. UpdateMemo takes the id before the session
            // key, unlike the other calls.
            Assert.Null(YouZanUtil.PostDeliver(shop.SessionKey, trade.AlipayNo, null, "YTO", "YT600"));
            Assert.Null(YouZanUtil.UpdateMemo(tid, shop.SessionKey, 1, "加急"));
            JToken held = Held("YZ", "yz1", tid);
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("加急", (string)held["seller_memo"]);
        }

        [Fact]
        public void WeidianOrdersShipChangeWaybillAndMemo()
        {
            platforms.Put("WD", "wd1", Trade("7601"));
            TaobaoStatus shop = platforms.Shop("WD", "wd1", 5);
            string error;
            // Weidian downloads in two steps: the ids changed since the start, then the trades for
            // those ids.
            Dictionary<long, string> ids = WeiDianUtil.RequestTradeIds(shop.SessionKey, Since, null, out error);
            Assert.Null(error);
            Trade trade = Assert.Single(WeiDianUtil.RequestTrades(shop.Nick, shop.SessionKey, ids, null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Equal(7601, trade.Tid);
            Assert.Equal("张三", trade.ReceiverName);
            // GetLogisticsId turns a carrier code into Weidian's numeric id, which the call takes
            // as text.
            Assert.Null(WeiDianUtil.PostDeliver(shop.SessionKey, "7601", WeiDianUtil.GetLogisticsId("YTO").ToString(), "YT700", null));
            Assert.Null(WeiDianUtil.ModifyDeliver(shop.SessionKey, "7601", WeiDianUtil.GetLogisticsId("ZTO").ToString(), "ZT700", null));
            Assert.Null(WeiDianUtil.ModifyNote(shop.SessionKey, "7601", 1, "加急"));
            JToken held = Held("WD", "wd1", 7601);
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("ZT700", (string)held["out_sid"]);
            Assert.Equal("加急", (string)held["seller_memo"]);
        }

        [Fact]
        public void Zhe800OrdersAndShip()
        {
            platforms.Put("ZH", "zh1", Trade("7701"));
            TaobaoStatus shop = platforms.Shop("ZH", "zh1", 7);
            string error;
            Trade trade = Assert.Single(Zhe800Util.RequestTrades(shop.Nick, shop.SessionKey, Since, Now, null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Null(error);
            Assert.Equal(7701, trade.Tid);
            Assert.Equal("张三", Zhe800Util.RequestTrade(shop.Nick, shop.SessionKey, 7701, out error).ReceiverName);
            // Zhe800 ships by carrier name, from GetLogisticsName, rather than by code.
            Assert.Null(Zhe800Util.PostDeliver(shop.SessionKey, "7701", Zhe800Util.GetLogisticsName("YTO"), "YT800"));
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)Held("ZH", "zh1", 7701)["status"]);
        }

        [Fact]
        public void DewuOrdersAndMemo()
        {
            platforms.Put("DW", "dw1", Trade("7801"));
            TaobaoStatus shop = platforms.Shop("DW", "dw1", 15);
            string error;
            Trade trade = Assert.Single(DeWuUtil.RequestTrades(shop.Nick, shop.SessionKey, DateTime.Now.AddHours(-1), true, null, out error));
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Null(error);
            Assert.Equal(7801, trade.Tid);
            // The tag value 1 only has to leave seller_flag non-zero; the test does not fix the
            // stored value.
            Assert.Null(DeWuUtil.PostOrderTag(shop.Nick, shop.SessionKey, "7801", 1));
            Assert.Null(DeWuUtil.PostOrderRemark(shop.Nick, shop.SessionKey, "7801", "加急"));
            JToken held = Held("DW", "dw1", 7801);
            Assert.Equal("加急", (string)held["seller_memo"]);
            Assert.NotEqual(0, (int)held["seller_flag"]);
        }

        // JD: the download as DlgLoadTrades pages it through the HuFu gateway, the single order with its receiver in
        // the clear, shipping as DlgScanSendGoods and the memo as DlgMemo send them, the memo read back as remarks.
        [Fact]
        public void JdOrdersShipAndMemo()
        {
            platforms.Put("JD", "jd1", Trade("8101"));
            TaobaoStatus shop = platforms.Shop("JD", "jd1", 2);
            // The search body is built as DlgLoadTrades pages it: first page, 40 per page, ending
            // at AppCache.SystemTime and not at Now.
            JsonObject search = new JsonObject();
            search.Put("token", shop.SessionKey);
            search.Put("app_key", "YOUR_JD_APP_KEY");
            search.Put("start_date", Since);
            search.Put("end_date", AppCache.SystemTime);
            search.Put("page", "1");
            search.Put("page_size", "40");
            int total;
            string error;
            HuFuResult result = HuFuTools.PostHufuApi("jingdong.hufu.order.popOrderSearch", search.ToString());
            Assert.Null(result.Error);
            // The gateway's raw result is parsed into trades, with total receiving the count the
            // search reports.
            Trade trade = Assert.Single(JdUtil.ParseTradesV3(shop.Nick, result.Result, out total, out error));
            Assert.Null(error);
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Equal(8101, trade.Tid);
            Assert.Equal(2, Assert.Single(trade.Orders).Num);
            // GetTradeV2 with true is the single-order fetch whose receiver name comes back
            // unmasked.
            trade = JdUtil.GetTradeV2(8101, shop.Nick, true, out error);
            Assert.Null(error);
            Assert.Equal("张三", trade.ReceiverName);
            JdClient client = new JdClient(shop.SessionKey);
            Assert.False(client.Request(new OrderSopOutstorageRequest { orderId = "8101", logisticsId = JdUtil.GetLogisticsId("YTO").ToString(), waybill = "YT810" }).IsError);
            Assert.False(client.Request(new OrderVenderRemarkUpdateRequest { orderId = "8101", flag = "1", remark = "加急" }).IsError);
            // The remarks are keyed by tid, and the tid's entry holds the memo text at index 1.
            Assert.Equal("加急", JdUtil.GetRemarksByModifyTime(shop.SessionKey, Since, Now)[8101][1]);
            JToken held = Held("JD", "jd1", 8101);
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("YT810", (string)held["out_sid"]);
        }

        // JD's ISV audit log of a database operation names the database and the statement run on it.
        [Fact]
        public void JdDbOperationLogCarriesDbAndSql()
        {
            // The log is sent asynchronously. The check polls the service's JD admin state until
            // an entry with both values appears, and ?? stands in an empty array while isv_logs is
            // still absent.
            JdUtil.AsyncISVDBOperationLog("db1", "select 1");
            WaybillServiceTests.Wait(() => (JObject.Parse(new System.Net.WebClient().DownloadString(platforms.Base + "/admin/JD"))["isv_logs"] ?? new JArray())
                .Any(l => (string)l["db"] == "db1" && (string)l["sql"] == "select 1"));
        }

        [Fact]
        public void WeChatShopOrdersShipChangeWaybillAndMemo()
        {
            platforms.Put("WX", "wx1", Trade("8201"));
            TaobaoStatus shop = platforms.Shop("WX", "wx1", 14);
            string error;
            // WeChat's download is keyed by the shop's UserId as text rather than by the session
            // key.
            List<Trade> trades = WXUtil.RequestTrades(shop.Nick, shop.UserId.ToString(), DateTime.Now.AddHours(-1), null, out error);
            Assert.Null(error);
            Trade trade = Assert.Single(trades);
            Assert.Equal(25m, decimal.Parse(trade.Payment));
            Assert.Equal(8201, trade.Tid);
            Assert.Equal(2, Assert.Single(trade.Orders).Num);
            // Downloaded masked; printing decodes the receiver.
            WXUtil.DecryptTrades(ref trades);
            Assert.Equal("张三", trade.ReceiverName);
            Assert.Null(WXUtil.PostDeliver(shop.Nick, "8201", null, "YTO", "YT820"));
            Assert.Null(WXUtil.ModifyDeliverInfo(shop.Nick, "8201", null, "ZTO", "ZT820"));
            Assert.Null(WXUtil.UpdateMerchantNote(shop.UserId.ToString(), "8201", "加急"));
            JToken held = Held("WX", "wx1", 8201);
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
            Assert.Equal("ZT820", (string)held["out_sid"]);
            Assert.Equal("加急", (string)held["seller_memo"]);
        }

        // J70 memo, J75 waybill change (redelivery 2) and J77 address change of a shipped PDD order.
        [Fact]
        public void PinduoduoMemoWaybillChangeAndAddress()
        {
            // A Pinduoduo order id that is already shipped, so the calls below change an order in
            // WAIT_BUYER_CONFIRM_GOODS.
            platforms.Put("PD", "pd1", Trade("231213-0000007901", "WAIT_BUYER_CONFIRM_GOODS"));
            TaobaoStatus shop = platforms.Shop("PD", "pd1", 8);
            Assert.Null(PinDuoDuoUtil.UpdateNote(shop.SessionKey, "231213-0000007901", 1, "加急"));
            // The final argument 2 sends the new waybill as a redelivery. The held out_sid becomes
            // ZT900.
            Assert.Null(PinDuoDuoUtil.LogisticsOnlineSend(shop.SessionKey, "231213-0000007901", "ZTO", "ZT900", 2));
            // The address goes as province, city and district names, each followed by its region
            // code, then the street, receiver and mobile.
            Assert.Null(PinDuoDuoUtil.UpdateAddress(shop.SessionKey, "231213-0000007901", "浙江省", 330000, "杭州市", 330100, "滨江区", 330108, "江南大道1号", "李四", "13900139000"));
            JToken held = Held("PD", "pd1", "231213-0000007901");
            Assert.Equal("加急", (string)held["seller_memo"]);
            Assert.Equal("ZT900", (string)held["out_sid"]);
            Assert.Equal("李四", (string)held["receiver_name"]);
            Assert.Equal("滨江区", (string)held["receiver_district"]);
            // Three lines and 5.00 post, no discount: the trade's discount stays 0.
            platforms.Put("PD", "pd3", Trade("231213-0000007903", "WAIT_SELLER_SEND_GOODS", 3));
            TaobaoStatus shop3 = platforms.Shop("PD", "pd3", 8);
            string key = shop3.SessionKey, error;
            // The key goes by ref, so the call can hand back a renewed session key through it.
            Assert.Equal(0d, Utility.ParseDouble(PinDuoDuoUtil.RequestTrade(shop3.Nick, ref key, "231213-0000007903", out error).DiscountFee));
        }

        // J81: DlgRefundMessage's list and post requests through the program's TOP client.
        [Fact]
        public void TaobaoRefundMessagesListAndPost()
        {
            platforms.Put("TB", "tb1", new { refunds = new[] { new { refund_id = "9101", tid = "9100", status = "WAIT_SELLER_AGREE", messages = new[] { new { id = 1, content = "请退款", owner_nick = "买家", owner_role = 1, message_type = "TEXT", created = "2026-12-01 10:00:00" } } } } });
            TaobaoStatus shop = platforms.Shop("TB", "tb1", 0);
            // The client is built from the app key, secret and session key that Utility resolves
            // for the shop's nick.
            TopClient client = new TopClient(Utility.GetTaobaoAppKey(shop.Nick), Utility.GetTaoBaoAppSecret(shop.Nick), Utility.GetSessionKey(shop.Nick));
            RefundMessagesGetResponse list = client.Request(new RefundMessagesGetRequest { Fields = "owner_role,owner_nick,message_type,content,picture_urls,created", RefundId = 9101, RefundPhase = "onsale", PageNo = 1, PageSize = 100 });
            Assert.False(list.IsError, list.ErrMsg);
            Assert.Equal("请退款", Assert.Single(list.RefundMessages).Content);
            Assert.False(client.Request(new RefundMessageAddRequest { RefundId = 9101, Content = "已同意" }).IsError);
            // The stored message list now holds the original message at index 0 and the posted one
            // at index 1.
            Assert.Equal("已同意", (string)platforms.Get("TB", "tb1")["refunds"]["9101"]["messages"][1]["content"]);
        }

        // J87: the pasted code exchanged as DlgAddShop does, the token read with its parser, the shop checked by name.
        [Fact]
        public void AddShopExchangesTheCodeForTheShopsToken()
        {
            string error;
            // Each line exchanges a code named after a shop, parses the token with that platform's
            // parser, and expects the shop's nick or title back. Some of them make one more
            // shop-info call with the token first.
            Assert.Equal("tb9", TBOauthResult.ParseJson(DlgTaobaoAuthorizeCS.CheckAuthCode("tb9", Utility.GetTaobaoAppKey("tb9"), Utility.TOP_APPSECRET).Text.Trim()).taobao_user_nick);
            Assert.StartsWith("al9", AlibabaUtil.ParseOAuthJson(AlibabaUtil.RequestToken("al9").Text.Trim()).taobao_user_nick);
            Assert.Equal("dy9", DouYinUtil.DYToken.Parse(DlgDYAuthorizeCS.CheckAuthCode("dy9").Text.Trim(), out error).shop_name);
            Assert.Equal("ks9", KuaiShouUtil.RequestShopInfo(null, KSToken.Parse(DlgKSAuthorizeCS.CheckAuthCode("ks9").Text.Trim(), out error).access_token).Title);
            Assert.Equal("yz9", YouZanUtil.RequestShopInfo(null, YouZanToken.Parse(DlgYZAuthorizeCS.CheckAuthCode("yz9").Text.Trim(), out error).access_token).Title);
            Assert.Equal("pd9", PinDuoDuoUtil.RequestShopInfo(null, PddToken.Parse(DlgPDAuthorizeCS.CheckAuthCode("pd9").Text.Trim(), out error).access_token).Title);
            Assert.Equal("zh9", Zhe800Token.Parse(DlgZHAuthorizeCS.CheckAuthCode("zh9").Text.Trim(), out error).user_nick);
            Assert.Equal("hs9", XiaoHongShuUtil.XhsToken.Parse(DlgHSAuthorizeCS.CheckAuthCode("hs9").Text.Trim(), out error).sellerName);
            Assert.Equal("wd9", WeiDianToken.Parse(DlgWDAuthorizeCS.CheckAuthCode("wd9").Text.Trim(), out error).shop_name);
            Assert.Equal("jd9", JdUtil.RequestJdShopInfo("jd9", DlgJDAuthorizeCS.ParseJson(DlgJDAuthorizeCS.CheckAuthCode("jd9").Text.Trim()).access_token, false).Title);
        }

        // J67/J88: the session test before a download tells a live token from a dead one on each platform.
        [Fact]
        public void SessionTestTellsLiveTokensFromDeadOnes()
        {
            // Each platform gets one live and one dead shop. The platform code is the assert
            // message, so a failure names the platform.
            foreach (string p in new[] { "AL", "AS", "DY", "KS", "HS", "YZ", "WD", "ZH", "DW", "JD", "WX" })
            {
                TaobaoStatus live = platforms.Shop(p, "live", 0), dead = platforms.Shop(p, "dead", 0);
                // A lapsed authorization: no refresh token left to renew it with.
                dead.RefreshToken = null;
                Assert.True(Utility.TestTopAppSessionKey(live.Nick, live.SessionKey), p);
                // The dead shop is tested with a key that it was never issued.
                Assert.False(Utility.TestTopAppSessionKey(dead.Nick, "expired-token"), p);
            }
        }

        // J72: a split shipment sends only the chosen lines (as DlgSplitSendWare passes them); the trade waits on the rest.
        [Fact]
        public void SplitShippingShipsOnlyTheChosenLines()
        {
            // Two-line trades are used so that shipping the first line leaves the second waiting.
            platforms.Put("AL", "al2", Trade("7002", lines: 2));
            Assert.Null(AlibabaUtil.LogisticsOfflineSendV2(platforms.Shop("AL", "al2", 3).SessionKey, 7002, "870021", "YTO", null, "YT102"));
            platforms.Put("DY", "dy2", Trade("7202", lines: 2));
            Assert.Null(DouYinUtil.PostlogisticsAddMultiPack(platforms.Shop("DY", "dy2", 11).SessionKey, 7202, "872021:2", "YTO", "YT302"));
            platforms.Put("WD", "wd2", Trade("7602", lines: 2));
            // Weidian names the line by item and sku: 501 with sku 601, which is Trade's first
            // line.
            List<WeiDianUtil.SplitdeliverItem> items = new List<WeiDianUtil.SplitdeliverItem> { new WeiDianUtil.SplitdeliverItem { item_id = "501", item_sku_id = "601" } };
            Assert.Null(WeiDianUtil.PostSplitDeliver(platforms.Shop("WD", "wd2", 5).SessionKey, "7602", items, WeiDianUtil.GetLogisticsId("YTO").ToString(), "YT702", null));
            // Each trade stays WAIT_SELLER_SEND_GOODS as a whole, while only its first line has
            // moved on.
            foreach (JToken trade in new[] { Held("AL", "al2", 7002), Held("DY", "dy2", 7202), Held("WD", "wd2", 7602) })
            {
                Assert.Equal("WAIT_SELLER_SEND_GOODS", (string)trade["status"]);
                Assert.Equal(new[] { "WAIT_BUYER_CONFIRM_GOODS", "WAIT_SELLER_SEND_GOODS" }, trade["orders"].Select(o => (string)o["status"]));
            }
        }

        // J66/J67: a download refused for a lapsed token reports an error (so the shop's download mark stays), no trades.
        [Fact]
        public void DownloadWithALapsedTokenReportsAnError()
        {
            // No shop holds this key, so every download below must come back empty and fill its
            // own slot of errors.
            const string key = "lapsed-token";
            // The DateTime start for the Kuaishou, Xiaohongshu and Dewu downloads; the others take
            // the Since text.
            DateTime since = DateTime.Now.AddHours(-1);
            string[] errors = new string[9];
            Assert.Empty(AlibabaUtil.RequestTradesV3("AL:x", key, Since, Now, null, out errors[0]));
            Assert.Empty(AlibabaASCPUtil.RequestTradesV2("AS:x", key, Since, Now, null, out errors[1]));
            Assert.Empty(DouYinUtil.RequestTradesV2("DY:x", key, Since, Now, null, out errors[2]));
            Assert.Empty(KuaiShouUtil.RequestTradesV2("KS:x", key, since, null, out errors[3]));
            Assert.Empty(XiaoHongShuUtil.RequestTrades("HS:x", key, since, true, null, out errors[4]));
            Assert.Empty(YouZanUtil.RequestTradesV4("YZ:x", key, Since, Now, null, out errors[5]));
            Assert.Empty(WeiDianUtil.RequestTradeIds(key, Since, null, out errors[6]));
            Assert.Empty(Zhe800Util.RequestTrades("ZH:x", key, Since, Now, null, out errors[7]));
            Assert.Empty(DeWuUtil.RequestTrades("DW:x", key, since, true, null, out errors[8]));
            Assert.All(errors, Assert.NotNull);
        }

        // J66: DlgLoadTrades brings each shop's new trades into the local database, which the order window lists: 件数 (a
        // trade's Num) of Xiaohongshu, JD and Kuaishou trades is the sum of their lines; a YouZan trade ("E..." id) keeps
        // the lines the platform numbers.
        [Fact]
        public void DownloadedTradesCountTheirItemsAndKeepTheirLines()
        {
            // New trades each run: the local database outlives the run.
            long n = DateTime.Now.Ticks % 100000000;
            // A trade with one line per entry of lines, each entry being that line's num. The
            // lines have no oid, so the YouZan case checks what the platform numbers.
            Func<string, int[], object> trade = (tid, lines) => new
            {
                trades = new[]
                {
                    new
                    {
                        tid, buyer_nick = "buyer" + n, receiver_name = "张三", receiver_mobile = "13800138000", receiver_state = "浙江省", receiver_city = "杭州市", receiver_district = "西湖区", receiver_address = "文三路100号",
                        orders = lines.Select((num, i) => new { num_iid = "501", sku_id = "60" + i, title = "T恤", outer_sku_id = "TX-" + i, num, price = "10.00" })
                    }
                }
            };
            // "E", the year, "1" and then n padded to 15 digits. Substring(5) strips the "E" and a
            // four-digit year; for example, n 12345678 leaves 1000000012345678, the local tid read
            // below.
            string yz = "E" + DateTime.Now.Year + "1" + n.ToString("D15");
            // For each platform: the platform code, the value passed to platforms.Shop, the trade
            // id, and the line quantities. The quantities give 件数 1+1=2, 1+2=3, 3 and 1+1=2.
            object[][] shops =
            {
                new object[] { "HS", 13, "P" + (7700000000 + n), new[] { 1, 1 } }, new object[] { "JD", 2, (7800000000 + n).ToString(), new[] { 1, 2 } },
                new object[] { "KS", 12, (7900000000 + n).ToString(), new[] { 3 } }, new object[] { "YZ", 6, yz, new[] { 1, 1 } }
            };
            // A backend is signed in for the dialog, and the cache is put back afterwards. The
            // local trades checked below outlive it.
            ImportTests.WithBackend(() =>
            {
                foreach (object[] s in shops)
                {
                    platforms.Put((string)s[0], "download", trade((string)s[2], (int[])s[3]));
                    DlgLoadTrades dialog = new DlgLoadTrades { SellerNick = platforms.Shop((string)s[0], "download", (int)s[1]).Nick };
                    // The dialog runs until it closes OK or turns its error label red, and the
                    // label's text becomes the assert message.
                    Run(dialog.Show, () => Ok(dialog) || Find<System.Windows.Forms.Label>(dialog, "labError").ForeColor == System.Drawing.Color.Red);
                    Assert.True(Ok(dialog), Find<System.Windows.Forms.Label>(dialog, "labError").Text);
                    dialog.Dispose();
                }
            });
            // Numeric tids are looked up directly: Xiaohongshu's "P…" is looked up without its P,
            // and the expected counts are the line sums 2, 3 and 3.
            Assert.Equal(new long[] { 2, 3, 3 }, new[] { 7700000000 + n, 7800000000 + n, 7900000000 + n }.Select(tid => Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTrade(tid).Num));
            Trade held = Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTrade(long.Parse(yz.Substring(5)));
            Assert.Equal(2, held.Num);
            // Two distinct oids show that the two YouZan lines were kept apart rather than merged.
            Assert.Equal(2, held.Orders.Select(o => o.Oid).Distinct().Count());
        }

        // J72/J73: shipping a closed trade is refused with the platform's message, so the order isn't marked shipped.
        [Fact]
        public void ShippingAClosedTradeIsRefused()
        {
            string yz = "E" + DateTime.Now.Year + "0000000000000007902";
            // Every platform gets a closed trade under one shared shop name, "closed". Xiaohongshu
            // and YouZan need their own id forms.
            foreach (string p in new[] { "AL", "AS", "DY", "KS", "HS", "YZ", "WD", "ZH" })
            {
                platforms.Put(p, "closed", Trade(p == "HS" ? "P7902" : p == "YZ" ? yz : "7902", "TRADE_CLOSED"));
            }
            // A non-null result is the platform's refusal message. Alibaba gets no sub-trade ids
            // here, only the carrier and waybill.
            Assert.NotNull(AlibabaUtil.LogisticsOfflineSendV2(platforms.Shop("AL", "closed", 3).SessionKey, 7902, null, "YTO", null, "YT1"));
            Assert.NotNull(AlibabaASCPUtil.LogisticsOfflineSend(platforms.Shop("AS", "closed", 10).SessionKey, 7902, null, "YTO", "YT1"));
            Assert.NotNull(DouYinUtil.PostLogisticsAdd(platforms.Shop("DY", "closed", 11).SessionKey, 7902, "YTO", "YT1"));
            TaobaoStatus ks = platforms.Shop("KS", "closed", 12);
            Assert.NotNull(KuaiShouUtil.GoodsDeliver(ks.Nick, ks.SessionKey, 7902, "YTO", "YT1"));
            Assert.NotNull(XiaoHongShuUtil.PostDeliver(platforms.Shop("HS", "closed", 13).SessionKey, "P7902", null, "YTO", "YT1"));
            Assert.NotNull(YouZanUtil.PostDeliver(platforms.Shop("YZ", "closed", 6).SessionKey, yz, null, "YTO", "YT1"));
            Assert.NotNull(WeiDianUtil.PostDeliver(platforms.Shop("WD", "closed", 5).SessionKey, "7902", WeiDianUtil.GetLogisticsId("YTO").ToString(), "YT1", null));
            Assert.NotNull(Zhe800Util.PostDeliver(platforms.Shop("ZH", "closed", 7).SessionKey, "7902", Zhe800Util.GetLogisticsName("YTO"), "YT1"));
        }

        // J66/J67: a Zhe800 download whose second page can't be had reports an error (so the shop's download mark stays).
        [Fact]
        public void Zhe800DownloadFailingOnALaterPageReportsAnError()
        {
            // 51 trades, 7711 to 7761, so with pages of 50 a second page is needed for the last
            // one.
            platforms.Put("ZH", "zh51", new { trades = Enumerable.Range(7711, 51).Select(i => JObject.FromObject(Trade(i.ToString()))["trades"][0]) });
            TaobaoStatus shop = platforms.Shop("ZH", "zh51", 7);
            string api = Zhe800Util.API_URL, error;
            try
            {
                // The service goes away once the first page of 50 is in.
                List<Trade> trades = Zhe800Util.RequestTrades(shop.Nick, shop.SessionKey, Since, Now, (total, index) => { if (index == 50) Zhe800Util.API_URL = "http://127.0.0.1:1"; }, out error);
                Assert.Equal(50, trades.Count);
            }
            finally
            {
                // The endpoint is static, so it is put back even when an assert throws, and later
                // Zhe800 calls reach the service again.
                Zhe800Util.API_URL = api;
            }
            // The 50 trades already downloaded come back with an error as well, which is what
            // keeps the shop's download mark.
            Assert.NotNull(error);
        }

        // Dewu shows the receiver address masked; decrypting the order's delivery_address puts the address into the trade.
        [Fact]
        public void DewuDecryptWritesTheAddress()
        {
            platforms.Put("DW", "dwdecrypt", Trade("7811"));
            TaobaoStatus shop = platforms.Shop("DW", "dwdecrypt", 15);
            string error;
            Trade trade = Assert.Single(DeWuUtil.RequestTrades(shop.Nick, shop.SessionKey, DateTime.Now.AddHours(-1), true, null, out error));
            // The downloaded address is masked and does not yet equal the plain text.
            Assert.NotEqual("文三路100号", trade.ReceiverAddress);
            // A null result means the decrypt succeeded, and it writes the plain address into the
            // trade passed by ref.
            Assert.Null(DeWuUtil.DecryptTradeDo(shop.Nick, shop.SessionKey, ref trade));
            Assert.Equal("文三路100号", trade.ReceiverAddress);
        }

        // Dewu's e-waybill check answers for the carrier asked about, not for any carrier the shop has.
        [Fact]
        public void DewuWaybillSubscribeIsByCarrier()
        {
            // The shop's only waybill account is for SF.
            platforms.Put("DW", "dwsheet", new { waybill_accounts = new[] { new { cp_code = "SF", branch_code = "B1", quantity = 10 } } });
            TaobaoStatus shop = platforms.Shop("DW", "dwsheet", 15);
            string error;
            Assert.True(DeWuUtil.RequestWaybillSubscribe(shop.Nick, shop.SessionKey, "SF", out error));
            // False for a carrier the shop has no account with is an answer, not a failure, so
            // error stays null.
            Assert.False(DeWuUtil.RequestWaybillSubscribe(shop.Nick, shop.SessionKey, "YT", out error));
            Assert.Null(error);
        }
    }
}
