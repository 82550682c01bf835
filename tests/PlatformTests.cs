using System;
using System.Collections.Generic;
using System.Linq;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json.Linq;
using Top.Api.Domain;
using Xunit;

namespace Tests
{
    // The platform gateways as the order jobs call them (download J66/J67, single order and ship J73/J72, memo J70,
    // waybill change J75, PDD address J77, token exchange J87), against the platforms' stand-in.
    public class PlatformTests : IClassFixture<TestPlatforms>
    {
        readonly TestPlatforms platforms;

        public PlatformTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // A paid trade of one line, in the stand-in's (Taobao's) field names.
        static object Trade(long tid, string receiver = "张三")
        {
            return new
            {
                trades = new[]
                {
                    new
                    {
                        tid = tid.ToString(), buyer_nick = "buyer" + tid, receiver_name = receiver, receiver_mobile = "13800138000", receiver_state = "浙江省",
                        receiver_city = "杭州市", receiver_district = "西湖区", receiver_address = "文三路100号",
                        orders = new[] { new { num_iid = "501", sku_id = "601", title = "T恤", sku_properties_name = "颜色:红", outer_iid = "TX", outer_sku_id = "TX-R", num = 2, price = "10.00" } }
                    }
                }
            };
        }

        static string Since { get { return DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"); } }

        static string Now { get { return DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss"); } }

        string State(string platform, string shop, long tid)
        {
            return (string)platforms.Get(platform, shop)["trades"][tid.ToString()]["status"];
        }

        [Fact]
        public void Alibaba1688OrdersDownloadAndShip()
        {
            platforms.Put("AL", "al1", Trade(7001));
            TaobaoStatus shop = platforms.Shop("AL", "al1", 8);
            string error;
            List<Trade> trades = AlibabaUtil.RequestTradesV3(shop.Nick, shop.SessionKey, Since, Now, null, out error);
            Assert.Null(error);
            Trade trade = Assert.Single(trades);
            Assert.Equal(7001, trade.Tid);
            Assert.Equal("WAIT_SELLER_SEND_GOODS", trade.Status);
            Assert.Equal("张三", trade.ReceiverName);
            Assert.Equal(2, Assert.Single(trade.Orders).Num);

            trade = AlibabaUtil.GetTradeDetailV3(shop.Nick, shop.SessionKey, 7001);
            Assert.Null(AlibabaUtil.LogisticsOfflineSendV2(shop.SessionKey, 7001, FrmImportTaobaoOrder.GetSubTid(trade), "YTO", null, "YT100"));
            Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", State("AL", "al1", 7001));
        }
    }
}
