/*
 * Calls static helpers of FrmImportTaobaoOrder directly on trades built in code, with no window
 * shown: merging trades that share a buyer and address, listing the line ids still to ship, and
 * checking waybill numbers against a carrier's pattern. NewTrade gives each trade one line whose
 * Oid is tid × 10, so trade 5's line is 50.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.WinForms;
using Top.Api.Domain;
using Xunit;

namespace Tests
{
    // The order window's statics that scan-to-ship (J73), split shipping (J72) and stock-out forms (J80) rest on.
    public class OrderStaticsTests
    {
        private static Trade NewTrade(long tid, string buyer, string address, long num)
        {
            return new Trade
            {
                Tid = tid, SellerNick = "测试店", BuyerNick = buyer, ReceiverName = "张三", ReceiverMobile = "13800000000", ReceiverState = "浙江省",
                ReceiverCity = "杭州市", ReceiverDistrict = "西湖区", ReceiverAddress = address, Num = num, Status = "WAIT_SELLER_SEND_GOODS",
                Payment = "10", TotalFee = "10", PostFee = "0", AlipayNo = string.Empty, TradeMemo = string.Empty,
                Orders = new List<Order> { new Order { Tid = tid, Oid = tid * 10, NumIid = tid, Title = "商品" + tid, Num = num, Payment = "10", TotalFee = "10", Status = "WAIT_SELLER_SEND_GOODS" } }
            };
        }

        [Fact]
        public void SameBuyerAndAddressTradesAreMergedForOneShipment()
        {
            // Trades 1 and 3 share buyer and address; trade 2 differs in both.
            List<Trade> trades = new List<Trade> { NewTrade(1, "甲", "文三路1号", 1), NewTrade(2, "乙", "文三路2号", 1), NewTrade(3, "甲", "文三路1号", 2) };

            List<Trade> result = new List<Trade>(FrmImportTaobaoOrder.MergeSameBuyerAndReceiverTrades(trades));

            Assert.Equal(2, result.Count);
            Assert.Equal(1, result[0].Tid);
            // Worked example: Num 1 + 2 = 3, and trade 3's line is added to trade 1's, giving two
            // lines.
            Assert.Equal(3, result[0].Num);
            Assert.Equal(2, result[0].Orders.Count);
            // The ids of the merged trades end up in BuyerMemo, joined by commas.
            Assert.Equal("1,3", result[0].BuyerMemo);
            // A trade with no partner is passed through as the same instance.
            Assert.Same(trades[1], result[1]);
        }

        [Fact]
        public void SubTidListsOnlyTheLinesStillToShip()
        {
            Trade trade = NewTrade(5, "甲", "文三路1号", 1);
            trade.Orders.Add(new Order { Oid = 51, Num = 1, Status = "WAIT_SELLER_SEND_GOODS", RefundStatus = "SUCCESS" });
            trade.Orders.Add(new Order { Oid = 52, Num = 1, Status = "WAIT_BUYER_CONFIRM_GOODS" });
            trade.Orders.Add(new Order { Oid = 53, Num = 2, Status = "WAIT_SELLER_SEND_GOODS", RefundStatus = "NO_REFUND" });

            Assert.Equal("50,53", FrmImportTaobaoOrder.GetSubTid(trade));

            // For a "WX" trade the result is tid, SkuId and Num joined by tabs: 5, 77 and 1.
            trade.TradeFrom = "WX";
            trade.Orders.RemoveRange(1, 3);
            trade.Orders[0].SkuId = "77";
            Assert.Equal("5\t77\t1", FrmImportTaobaoOrder.GetSubTid(trade));
        }

        [Fact]
        public void WaybillNumbersFollowTheCarrierRule()
        {
            // AppCache is internal: the carrier list the program downloads is set through reflection.
            typeof(FrmImportTaobaoOrder).Assembly.GetType("Evmenia.DranoNo.Windows.AppCache").GetProperty("LogisticsCompanyList")
                .SetValue(null, new List<LogisticsCompany> { new LogisticsCompany { Code = "YTO", Name = "圆通速递", RegMailNo = "^YT[0-9]{10}$" } });

            Assert.True(FrmImportTaobaoOrder.CheckExpressCode("YTO", "YT1234567890"));
            // Several numbers separated by commas are each checked against the pattern.
            Assert.True(FrmImportTaobaoOrder.CheckExpressCode("YTO", "YT1234567890,YT0987654321"));
            Assert.False(FrmImportTaobaoOrder.CheckExpressCode("YTO", "1234567890"));
            // For a carrier that is not in the list, a code such as A-1 is accepted while an empty
            // code is refused.
            Assert.True(FrmImportTaobaoOrder.CheckExpressCode("OTHER", "A-1"));
            Assert.False(FrmImportTaobaoOrder.CheckExpressCode("OTHER", ""));
        }
    }
}
