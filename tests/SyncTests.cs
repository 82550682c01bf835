using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.WinForms;
using LORLARA.MMS.Components.Enumerations;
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

        // J53: 手动同步库存, opened as its menu opens it, shows the products' stock as it opens (no 刷新); 全选 and 同步 then
        // set the Taobao shop's item with the product's outer id to it, in the form's default mode (real + virtual -
        // locked); an item of SKUs can't take a product's one number.
        [Fact]
        public void StockSyncShowsTheStockOnOpenAndSetsTheShopsItemWithTheProductsCode()
        {
            platforms.Put("TB", "tbsync", new { items = new object[] { new { num_iid = "5301", outer_id = "P53", title = "T恤", num = 0, approve_status = "onsale" },
                new { num_iid = "5302", outer_id = "P53", title = "T恤", num = 4, approve_status = "onsale", skus = new[] { new { sku_id = "53021", outer_id = "P53-R", quantity = 4 } } } } });
            WithShop("tbsync", false, () =>
            {
                int item = int.Parse(Post("ProductService", "Create", new Product { Name = "同步T恤", Code = "P53", Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()));
                return new List<StockFormDetail> { new StockFormDetail { ItemId = item, Num = 10, Price = 10, Money = 100 } };
            }, "P53", row => row.SubItems[3].Text == "10", (sync, row) =>
            {
                Click(sync, "btnSelectAll");
                Run(() => Item(sync, "btnSync").PerformClick(), () => row.SubItems.Count > 7 && row.SubItems[7].Text.EndsWith(","));
                Assert.Equal("成功,当前库存:10,失败:产品不匹配,", row.SubItems[7].Text);
            });
            JToken items = platforms.Get("TB", "tbsync")["items"];
            Assert.Equal(10, (int)items["5301"]["num"]);
            Assert.Equal(4, (int)items["5302"]["num"]);
        }

        // J53 in SKU mode: 全选 ticks the products and with them their SKU rows, so 同步 sets each SKU of the shop's item
        // to its SKU's stock.
        [Fact]
        public void StockSyncInSkuModeSetsEachSkuOfTheSelectedProducts()
        {
            platforms.Put("TB", "tbskusync", new { items = new object[] { new { num_iid = "5303", outer_id = "P54", title = "卫衣", num = 0, approve_status = "onsale",
                skus = new[] { new { sku_id = "53031", outer_id = "P54-R", quantity = 0 }, new { sku_id = "53032", outer_id = "P54-B", quantity = 0 } } } } });
            WithShop("tbskusync", true, () =>
            {
                Product product = new Product { Name = "同步卫衣", Code = "P54", Unit = "件", Cost = 10, Price1 = 30, Enable = "1", SkuMode = 1,
                    SkuItems = new List<SkuItem> { new SkuItem { SkuCode = "P54-R", SkuName = "红色", Cost = 10 }, new SkuItem { SkuCode = "P54-B", SkuName = "蓝色", Cost = 10 } } };
                int item = int.Parse(Post("ProductService", "Create", product.ToJSONString()));
                return new List<StockFormDetail> { new StockFormDetail { ItemId = item, SkuCode = "P54-R", Num = 3, Price = 10, Money = 30 }, new StockFormDetail { ItemId = item, SkuCode = "P54-B", Num = 5, Price = 10, Money = 50 } };
            }, "P54", row => row.Items.Count == 2 && row.Items[1].SubItems[3].Text == "5", (sync, row) =>
            {
                Click(sync, "btnSelectAll");
                Run(() => Item(sync, "btnSync").PerformClick(), () => Item(sync, "btnRefresh").Enabled);
            });
            JToken skus = platforms.Get("TB", "tbskusync")["items"]["5303"]["skus"];
            Assert.Equal(new[] { "P54-R:3", "P54-B:5" }, skus.Select(s => (string)s["outer_id"] + ":" + (int)s["quantity"]));
        }

        // The backend as README sets it up (the platforms' settings, the Taobao shop with its token, SKU mode or not), the
        // lines made put in stock by a purchase-in, signed in; 手动同步库存 opened as its menu opens it, its product row
        // of this code handed to act once loaded holds.
        void WithShop(string nick, bool skuMode, Func<List<StockFormDetail>> lines, string code, Func<TreeListViewItem, bool> loaded, Action<FrmSynctotaobao, TreeListViewItem> act)
        {
            string address = Utility.HttpServerAddress;
            Users user = Utility.Ticket;
            List<SystemSetting> settings = AppCache.SystemSettingList;
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            string api = Utility.ApiServerAddress;
            TaobaoStatus shop = platforms.Shop("TB", nick, 0);
            TestServer server = new TestServer();
            try
            {
                SignIn("admin", "Admin@123");
                foreach (SystemSetting setting in settings) Post("SecurityService", "SetSettingValue", setting.SettingKey, setting.SettingValue);
                Post("SecurityService", "SetSettingValue", "SkuMode", skuMode ? "1" : "0");
                Post("SecurityService", "CreateTaobaoStatus3", shop.UserId.ToString(), shop.Nick, shop.SessionKey, "", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"), "0");
                StockForm form = new StockForm { Code = "PI", SBCID = (int)FormType.PI, IOType = 1, TradeType = 1, CreateDate = DateTime.Now, TargetWAID = 1, Items = lines() };
                Post("StockService", "CreateStockFormWithGzipV2", GZipWrapper.Compress(form.ToJSONString(), Encoding.UTF8));
                SignIn("admin", "Admin@123");

                Main main = new Main();
                Run(main.Show, () => main.Enabled);
                TreeListViewItem row = null;
                Run(() => Welcome.ShowFrmSynctotaobao(main), () => (row = main.MdiChildren.OfType<FrmSynctotaobao>().SelectMany(f => Find<TreeListView>(f, "treeListView1").Items).FirstOrDefault(i => i.SubItems[1].Text == code)) != null && loaded(row));
                act(main.MdiChildren.OfType<FrmSynctotaobao>().Single(), row);
                main.Dispose();
            }
            finally
            {
                server.Dispose();
                Utility.HttpServerAddress = address;
                Utility.Ticket = user;
                AppCache.SystemSettingList = settings;
                AppCache.TaobaoStatusList = shops;
                Utility.ApiServerAddress = api;
            }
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

        // J68: a shop whose download fails (a Xiaohongshu shop whose authorization has lapsed) is marked on its row, the
        // shops after it are still downloaded, and the dialog stays open.
        [Fact]
        public void MultiLoadRefundsGoesOnPastAShopThatFails()
        {
            long rid = 6800000000 + DateTime.Now.Ticks % 100000000;
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            platforms.Put("TB", "tbrefund2", new { refunds = new[] { new { refund_id = rid.ToString(), tid = "6802", oid = "68021", num_iid = "501", num = 1, title = "T恤", sku = "601|颜色分类:红色", buyer_nick = "buyer6802",
                status = "WAIT_SELLER_AGREE", good_status = "BUYER_NOT_RECEIVED", has_good_return = false, refund_fee = "10.00", total_fee = "10.00", created = now, modified = now } } });
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            TaobaoStatus lapsed = platforms.Shop("HS", "hsrefund2", 13);
            AppCache.AddExpiredSessionKey(lapsed.SessionKey);
            platforms.Shop("TB", "tbrefund2", 0);
            Utility.RdsServerAddress = platforms.Base;
            try
            {
                DlgMultiLoadRefunds dialog = new DlgMultiLoadRefunds { ConfirmError = true };
                XPTable.Models.TableModel rows = (XPTable.Models.TableModel)typeof(DlgMultiLoadRefunds).GetField("tbShopRow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                FieldInfo running = typeof(DlgMultiLoadRefunds).GetField("onRunning", BindingFlags.NonPublic | BindingFlags.Instance);
                Run(dialog.Show, () => Ok(dialog) || rows.Rows[1].Cells[2].Text == "完成");
                Run(() => { }, () => !(bool)running.GetValue(dialog));
                Assert.False(Ok(dialog));
                Assert.Equal(System.Drawing.Color.Red, rows.Rows[0].Cells[2].ForeColor);
                dialog.Dispose();
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                Utility.RdsServerAddress = null;
            }
            Assert.Single(TBRefundManager.GetRefundList("tbrefund2", now, now, null, null, null, null, rid.ToString()));
        }
    }
}
