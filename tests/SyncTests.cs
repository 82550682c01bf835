using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json.Linq;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // Jobs that reach a Taobao shop on the platforms' stand-in: the manual stock sync (J53), the seller memo (J70) and
    // the refunds download (J68).
    [Collection("Platforms")]
    public class SyncTests
    {
        readonly TestPlatforms platforms;

        public SyncTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // J53: FrmSynctotaobao's sync worker pushes a product's stock to the Taobao shop's items with its outer id, in
        // the form's default mode (real + virtual - locked); an item of SKUs can't take a product's one number.
        [Fact]
        public void StockSyncSetsTheQuantityOfTheShopsItemWithTheProductsCode()
        {
            platforms.Put("TB", "tbsync", new { items = new object[] { new { num_iid = "5301", outer_id = "P53", title = "T恤", num = 0, approve_status = "onsale" },
                new { num_iid = "5302", outer_id = "P53", title = "T恤", num = 4, approve_status = "onsale", skus = new[] { new { sku_id = "53021", outer_id = "P53-R", quantity = 4 } } } } });
            TaobaoStatus shop = platforms.Shop("TB", "tbsync", 0);
            FrmSynctotaobao form = new FrmSynctotaobao();
            typeof(FrmSynctotaobao).GetField("sotckExpress", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, 2);
            SyncStockEntity stock = new SyncStockEntity { ProductId = 53, OuterId = "P53", TotalNum = 10, TbVirtualNum = "2", TotalLockedNum = 3 };
            Dictionary<string, string> result = (Dictionary<string, string>)typeof(FrmSynctotaobao).GetMethod("SyncStockToTaobaoShop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { shop.Nick, stock });
            form.Dispose();
            Assert.Equal("成功,当前库存:9,失败:产品不匹配,", result["ROOT"]);
            JToken items = platforms.Get("TB", "tbsync")["items"];
            Assert.Equal(9, (int)items["5301"]["num"]);
            Assert.Equal(4, (int)items["5302"]["num"]);
        }

        // J70: DlgMemo sends the typed memo and the chosen flag of a trade; the platform then holds both, a 1688 shop's
        // flag in its own numbering (DlgMemo's 2 is 1688's 4).
        [Fact]
        public void MemoDialogSetsATradesMemoAndFlag()
        {
            Func<string, string, int, JToken> memo = (platform, tid, code) =>
            {
                platforms.Put(platform, "memo", new { trades = new[] { new { tid, status = "WAIT_SELLER_SEND_GOODS", orders = new[] { new { oid = tid + "1", num_iid = "501", num = 1, price = "10.00" } } } } });
                DlgMemo dialog = new DlgMemo { Nick = platforms.Shop(platform, "memo", code).Nick, TradeId = tid };
                dialog.Show();
                Find<Control>(dialog, "txtMemo").Text = "加急";
                Find<RadioButton>(dialog, "rdoFlag2").Checked = true;
                boxes.Clear();
                Run(() => Click(dialog, "btnOK"), () => Ok(dialog) || boxes.Count > 0);
                Assert.True(Ok(dialog), string.Join(",", boxes));
                dialog.Dispose();
                return platforms.Get(platform, "memo")["trades"][tid];
            };
            JToken held = memo("TB", "7051", 0);
            Assert.Equal("加急", (string)held["seller_memo"]);
            Assert.Equal(2, (int)held["seller_flag"]);
            held = memo("AL", "7052", 3);
            Assert.Equal("加急", (string)held["seller_memo"]);
            Assert.Equal(4, (int)held["seller_flag"]);
        }

        // J68: DlgMultiLoadRefunds fetches a Taobao shop's refunds through the RDS host's gzip file into the local
        // TbRefund table, the SKU's values after the title.
        [Fact]
        public void MultiLoadRefundsSavesATaobaoShopsRefundsLocally()
        {
            // A new refund each run: the local database outlives the run.
            long rid = 6800000000 + DateTime.Now.Ticks % 100000000;
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            platforms.Put("TB", "tbrefund", new { refunds = new[] { new { refund_id = rid.ToString(), tid = "6801", oid = "68011", num_iid = "501", num = 1, title = "T恤", sku = "601|颜色分类:红色", buyer_nick = "buyer6801",
                status = "WAIT_SELLER_AGREE", good_status = "BUYER_NOT_RECEIVED", has_good_return = false, refund_fee = "10.00", total_fee = "10.00", created = now, modified = now } } });
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            platforms.Shop("TB", "tbrefund", 0);
            Utility.RdsServerAddress = platforms.Base;
            try
            {
                DlgMultiLoadRefunds dialog = new DlgMultiLoadRefunds { ConfirmError = true };
                Run(dialog.Show, () => Ok(dialog));
                dialog.Dispose();
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                Utility.RdsServerAddress = null;
            }
            Refund refund = Assert.Single(TBRefundManager.GetRefundList("tbrefund", now, now, null, null, null, null, rid.ToString()));
            Assert.Equal(6801, refund.Tid);
            Assert.Equal("WAIT_SELLER_AGREE", refund.Status);
            Assert.Equal("T恤 红色", refund.Title);
            Assert.Equal(now, TBRefundManager.GetLastModified("tbrefund"));
        }
    }
}
