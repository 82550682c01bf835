/*
 * Saves trades through the local database managers and reads them back. TBTradeManager keeps the
 * whole trade with its lines and promotions, TradeStatusManager keeps a separate row of flags per
 * trade id, and ProductReferenceManager keeps item codes per shop, item and SKU. Each test
 * constructs a SqliteHelper first and keys its rows on the current millisecond, so reruns against
 * the same database file use new ids.
 */
using System;
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Domain;
using Xunit;

namespace Tests
{
    // The local database created at start-up (J1) keeps the imported trades and each trade's processing flags.
    public class LocalDatabaseTests
    {
        [Fact]
        public void SavedTradeAndItsFlagsReadBack()
        {
            // Constructed only for what its constructor does; the object itself is not kept.
            new SqliteHelper();
            // Ticks / 10000 is a count of milliseconds, so each run gets a new trade id.
            long tid = DateTime.Now.Ticks / 10000;
            Trade trade = new Trade
            {
                Tid = tid, SellerNick = "测试店", BuyerNick = "买家", Status = "WAIT_SELLER_SEND_GOODS", Type = "fixed",
                Created = "2024-05-06 07:08:09", HasPostFee = true, Payment = "12.50", ReceiverName = "张三",
                Orders = new List<Order> { new Order { Oid = tid + 1, Tid = tid, Title = "商品", Num = 2, Price = "6.25", OuterSkuId = "SKU-1" } },
                PromotionDetails = new List<PromotionDetail> { new PromotionDetail { PromotionName = "满减", DiscountFee = "1.00" } }
            };

            TBTradeManager.SaveTrades(new List<Trade> { trade });
            Trade saved = TBTradeManager.GetTrade(tid);

            Assert.Equal("张三", saved.ReceiverName);
            Assert.True(saved.HasPostFee);
            Assert.Equal("SKU-1", saved.Orders[0].OuterSkuId);
            Assert.Equal("满减", saved.PromotionDetails[0].PromotionName);

            // A positive return is taken as the flags row having been created.
            Assert.True(TradeStatusManager.CreateTrade("测试店", tid, "买家", trade.Created, null) > 0);
            TopTradeLocal flags = TradeStatusManager.GetTrade(tid);
            Assert.Equal("测试店", flags.SellerNick);
            // The Created text of the trade is parsed into CreateTime.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), flags.CreateTime);
        }

        // The item codes kept beside a shop's platform items (DlgLoadTrades) are no longer found once the item is
        // deleted.
        [Fact]
        public void DeletedProductReferenceIsNotFound()
        {
            new SqliteHelper();
            long itemId = DateTime.Now.Ticks / 10000;
            ProductReferenceManager.SaveProductReferences(new List<ProductReference> { new ProductReference { SellerNick = "测试店", ItemId = itemId, Code = "TX", SkuId = "601", SkuCode = "TX-R", Modified = DateTime.Now } });
            // FindCodes gives the item code first and then the SKU code.
            Assert.Equal(new[] { "TX", "TX-R" }, ProductReferenceManager.FindCodes("测试店", itemId, "601"));

            Assert.True(ProductReferenceManager.Delete("测试店", itemId));
            // After the delete both entries come back null, which is what new string[2] holds.
            Assert.Equal(new string[2], ProductReferenceManager.FindCodes("测试店", itemId, "601"));
        }
    }
}
