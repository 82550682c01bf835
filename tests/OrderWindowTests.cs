/*
 * Drives the program's order window and its dialogs from code: each test sets the application's
 * static caches and user settings, builds the forms, fills controls looked up by name, clicks
 * buttons, and waits on conditions through Run and Pump until the outcome shows. OrderWindowTests
 * works against a TestServer fixture through SignIn and Post; OrderPlatformTests also seeds each
 * shop's platform data with platforms.Put and Shop, then reads back with platforms.Get what the
 * program sent there. Every shared static a test changes is saved first and put back in a finally
 * block, so later tests see the original values. Trade ids are drawn from the clock because the
 * local database persists from run to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;
using Evmenia.DranoNo.Windows.Reports.WX;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.Windows.WinForms.MyControl;
using Jayrock.Json;
using Newtonsoft.Json.Linq;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // The order window's dialogs (J71, J80, J82, J85) driven headless against the backend stand-in.
    public class OrderWindowTests : IClassFixture<TestServer>
    {
        // The carriers and provinces the dialogs offer, as the program downloads them; put back after.
        static void WithCarriers(Action act)
        {
            // The originals are saved before being replaced, because the dialogs read these lists
            // while act runs.
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            List<Area> areas = AppCache.AreaMap;
            // Two carriers are offered, so a template made for YTO can be shown not to price ZTO.
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "YTO", Name = "圆通速递" }, new LogisticsCompany { Code = "ZTO", Name = "中通快递" } };
            // Two provinces of Type 2 under ParentId 1; ticking index 0 in chkDestAreas picks 浙江省,
            // the first one listed, which the row text later confirms.
            AppCache.AreaMap = new List<Area> { new Area { Id = 330000, Name = "浙江省", ParentId = 1, Type = 2 }, new Area { Id = 320000, Name = "江苏省", ParentId = 1, Type = 2 } };
            try
            {
                act();
            }
            finally
            {
                // These run even when act throws, so a failing test does not leave its lists
                // behind.
                AppCache.LogisticsCompanyList = companies;
                AppCache.AreaMap = areas;
            }
        }

        // J85 (J80's freight): FrmDeliveryTemplate lists a template added in DlgDeliveryTemplate (新增), which then
        // prices a stock-out's freight; an edit changes the price, 删除 removes it.
        [Fact]
        public void FreightTemplateIsAddedPricedEditedAndDeleted()
        {
            SignIn("admin", "Admin@123");
            WithCarriers(() =>
            {
                // The Open condition reads main's status text and waits until it begins with 共,
                // the point at which the list has been filled.
                Main main = new Main();
                FrmDeliveryTemplate list = Open(new FrmDeliveryTemplate(main), f => Status(main).StartsWith("共"));
                ListView view = Find<ListView>(list, "listview1");
                // Evaluated afresh on each call so it sees the view after each reload;
                // SingleOrDefault gives null once the template is deleted and throws if the name
                // shows up twice.
                Func<ListViewItem> row = () => view.Items.Cast<ListViewItem>().SingleOrDefault(i => i.Text == "江浙圆通");
                // The click opens DlgDeliveryTemplate, the handler fills it in, and the wait ends
                // once the new row is listed.
                Run(() => Item(list, "btnAdd").PerformClick(), () => row() != null, dialog =>
                {
                    Find<Control>(dialog, "txtName").Text = "江浙圆通";
                    // Index 0 is YTO, the first carrier set in WithCarriers.
                    Find<CheckedListBox>(dialog, "chkCompanies").SetItemChecked(0, true);
                    Find<CheckedListBox>(dialog, "chkDestAreas").SetItemChecked(0, true);
                    // Pricing by weight is what makes the row's texts read in kg.
                    Find<RadioButton>(dialog, "rdoByWeigh").Checked = true;
                    // These figures read as: the first 1 kg costs 10, and each further 1 kg costs
                    // 5.
                    Find<Control>(dialog, "txtStartStandards").Text = "1";
                    Find<Control>(dialog, "txtStartFees").Text = "10";
                    Find<Control>(dialog, "txtAddStandards").Text = "1";
                    Find<Control>(dialog, "txtAddFees").Text = "5";
                    Click(dialog, "btnOK");
                });
                // Skip(1) drops the item's own text, the name; the next four are carrier, areas
                // (ending in a comma), the start fee and the added fee.
                Assert.Equal(new[] { "圆通速递", "浙江省,", "1kg内10元", "每增加1kg增加5元" }, row().SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(4).Select(c => c.Text));
                // 2.3 kg to Zhejiang: 10 + 2 steps of 5; no template for Jiangsu or for ZTO.
                Assert.Equal(20, DlgTakeOutTo.GetFreightCost(1, 2.3, "YTO", "浙江省"));
                // A province outside the template, or a carrier it does not name, prices to 0
                // rather than failing.
                Assert.Equal(0, DlgTakeOutTo.GetFreightCost(1, 2.3, "YTO", "江苏省"));
                Assert.Equal(0, DlgTakeOutTo.GetFreightCost(1, 2.3, "ZTO", "浙江省"));

                // The selected row tells 编辑 which template to open.
                row().Selected = true;
                // The wait ends once the fourth sub-item shows the new added fee of 6.
                Run(() => Item(list, "btnEdit").PerformClick(), () => row().SubItems[4].Text == "每增加1kg增加6元", dialog =>
                {
                    Find<Control>(dialog, "txtAddFees").Text = "6";
                    Click(dialog, "btnOK");
                });
                // The change is also checked at the backend, which now holds AddFees 6 for this
                // template.
                Assert.Equal(6, DeliveryTemplate.ParseJSONArray(Post("DeliveryTemplateService", "GetList")).Single(t => t.Name == "江浙圆通").AddFees);

                row().Selected = true;
                // No handler is passed, and the wait ends as soon as the row is gone from the
                // view.
                Run(() => Item(list, "btnDelete").PerformClick(), () => row() == null);
                // The backend list no longer holds the template either.
                Assert.DoesNotContain(DeliveryTemplate.ParseJSONArray(Post("DeliveryTemplateService", "GetList")), t => t.Name == "江浙圆通");
                // The child list is disposed before the Main it was opened on.
                list.Dispose();
                main.Dispose();
            });
        }

        // J82: the company a trade gets from dlgDefaultLogistics' rule (its Options as btnOK writes them): a carrier the
        // memo names wins unless the memo refuses it; else the rule's fixed carrier or the area map's.
        [Fact]
        public void LogisticsCompanyIsFilledFromMemoRuleOrAreaMap()
        {
            WithCarriers(() =>
            {
                // Saved so the finally block can restore the area rule list.
                List<AreaLogistics> areas = AppCache.AreaLogisticsMap;
                // One rule covers both provinces: AutoFillOption 0 with ZTO as the first carrier.
                AppCache.AreaLogisticsMap = new List<AreaLogistics> { new AreaLogistics { AreaName = "浙江省,江苏省", AutoFillOption = 0, FirstCompanyCode = "ZTO" } };
                try
                {
                    // Three rule objects: map defers to the area map, yto is a fixed YTO that
                    // still reads memos, and fixedYto is a fixed YTO with Buyer and Memo set to
                    // false.
                    JsonObject map = new JsonObject(), yto = new JsonObject(), fixedYto = new JsonObject();
                    map.Put("Type", "map");
                    yto.Put("Type", "fixed");
                    yto.Put("Value", "YTO");
                    fixedYto.Put("Type", "fixed");
                    fixedYto.Put("Value", "YTO");
                    fixedYto.Put("Buyer", false);
                    fixedYto.Put("Memo", false);
                    // The trade is in 广东省, so the area map has no say; the seller memo names 中通快递,
                    // and the result is ZTO despite the fixed YTO rule.
                    Assert.Equal("ZTO", dlgSelectLogistics.AutoFillCompany(new Trade { ReceiverState = "广东省", SellerMemo = "请发中通快递" }, yto, true));
                    // A buyer message naming 圆通 gives YTO even under the map rule.
                    Assert.Equal("YTO", dlgSelectLogistics.AutoFillCompany(new Trade { ReceiverState = "广东省", BuyerMessage = "圆通" }, map, true));
                    // With no memo at all, the fixed rule's YTO stands.
                    Assert.Equal("YTO", dlgSelectLogistics.AutoFillCompany(new Trade { ReceiverState = "广东省" }, yto, true));
                    // Refused in the memo: the area map's carrier for Zhejiang, none without the address or elsewhere.
                    Assert.Equal("ZTO", dlgSelectLogistics.AutoFillCompany(new Trade { ReceiverState = "浙江省", SellerMemo = "不要发圆通" }, map, true));
                    Assert.Null(dlgSelectLogistics.AutoFillCompany(new Trade { ReceiverState = "浙江省", SellerMemo = "不要发圆通" }, map, false));
                    // 广东省 is not in the rule's "浙江省,江苏省", so the address alone yields null.
                    Assert.Null(dlgSelectLogistics.MatchWithAddress(new Trade { ReceiverState = "广东省" }));
                    // A fixed rule that ignores memos.
                    Assert.Equal("YTO", dlgSelectLogistics.AutoFillCompany(new Trade { ReceiverState = "浙江省", SellerMemo = "发中通" }, fixedYto, true));
                }
                finally
                {
                    // Restored even when an assertion above fails.
                    AppCache.AreaLogisticsMap = areas;
                }
            });
        }

        /// <summary>
        /// Each trade has one line, with payment and total at 10 per piece and a post fee of 5;
        /// every line shares NumIid 501 and OuterIid TX, so lines differ only by the SKU passed in.
        /// </summary>
        static Trade NewTrade(long tid, string sku, long num, string memo)
        {
            return new Trade
            {
                Tid = tid, SellerNick = "银狐店", BuyerNick = "买家甲", ReceiverName = "张三", ReceiverState = "浙江省", ReceiverCity = "杭州市", ReceiverAddress = "文三路1号",
                Status = "WAIT_SELLER_SEND_GOODS", Num = num, Payment = (10 * num).ToString(), TotalFee = (10 * num).ToString(), PostFee = "5", SellerMemo = memo, PayTime = "2026-12-01 10:00:00",
                Orders = new List<Order> { new Order { Tid = tid, Oid = tid * 10, NumIid = 501, Title = "T恤", OuterIid = "TX", OuterSkuId = sku, SkuId = sku, Num = num, Payment = (10 * num).ToString(), TotalFee = (10 * num).ToString(), Status = "WAIT_SELLER_SEND_GOODS" } }
            };
        }

        // J71: in DlgMergeTrade the ticked trades become one (same lines added up, fees summed, memos joined), the
        // unticked one is reported as not merged; a single one-piece trade is refused.
        [Fact]
        public void MergeDialogMergesTheTickedTrades()
        {
            // Constructed for its constructor only, before the dialog is shown.
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            // Worked example: 9101 is R×1 with memo 加急, 9102 is R×2 with memo 送礼, and 9103 is B×1
            // with no memo.
            DlgMergeTrade dialog = new DlgMergeTrade { Trades = new List<Trade> { NewTrade(9101, "R", 1, "加急"), NewTrade(9102, "R", 2, "送礼"), NewTrade(9103, "B", 1, null) } };
            dialog.Show();
            ListView view = Find<ListView>(dialog, "listView1");
            Assert.Equal(3, view.Items.Count);
            // An item's text is the trade id, so every trade but 9103 is ticked.
            foreach (ListViewItem item in view.Items) item.Checked = item.Text != "9103";
            Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
            Trade merged = dialog.Result;
            // The merged trade keeps the first ticked trade's id and lists every merged id in
            // BuyerMemo.
            Assert.Equal(9101, merged.Tid);
            Assert.Equal("9101,9102", merged.BuyerMemo);
            Assert.Equal("加急,送礼", merged.SellerMemo);
            // Num is 1 + 2 = 3, Payment 10 + 20 = 30, and PostFee 5 + 5 = 10.
            Assert.Equal(3, merged.Num);
            Assert.Equal(30m, decimal.Parse(merged.Payment));
            Assert.Equal(10m, decimal.Parse(merged.PostFee));
            // Both ticked lines carry SKU R, so they combine into a single line of 3 pieces.
            Assert.Equal(3, Assert.Single(merged.Orders).Num);
            // The unticked 9103 is reported back as not merged.
            Assert.Equal(new List<long> { 9103 }, dialog.NotMergeTradeIds);
            dialog.Dispose();

            // Two trades of one piece each, with only the first of them ticked.
            dialog = new DlgMergeTrade { Trades = new List<Trade> { NewTrade(9104, "R", 1, null), NewTrade(9105, "R", 1, null) } };
            dialog.Show();
            Find<ListView>(dialog, "listView1").Items[0].Checked = true;
            Find<ListView>(dialog, "listView1").Items[1].Checked = false;
            // Emptied so that the count afterwards reflects only this click.
            boxes.Clear();
            // The wait ends on the message, not on Ok, because the dialog refuses to close with a
            // result.
            Run(() => Click(dialog, "btnOK"), () => boxes.Count == 1);
            Assert.False(Ok(dialog));
            dialog.Dispose();
        }

        // J80: DlgTakeOutTo turns a trade into a sales stock-out form at the backend (the product found by its
        // outer code), which takes the sold pieces out of the warehouse.
        [Fact]
        public void TakeOutTurnsTradeIntoSalesForm()
        {
            SignIn("admin", "Admin@123");
            // Post returns the new id as text, so it is parsed with int.Parse.
            int wh = int.Parse(Post("WareHouseService", "Create", new WareHouse { Name = "订单仓" }.ToJSONString()));
            int itemId = int.Parse(Post("ProductService", "Create", new Product { Name = "订单T恤", Code = "ORD-TX", Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()));
            SignIn("admin", "Admin@123");
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            // No SKU is given, so the line carries only the outer code set below.
            Trade trade = NewTrade(9201, null, 2, null);
            // This matches the Code of the product created above, which is how the dialog finds
            // the product.
            trade.Orders[0].OuterIid = "ORD-TX";
            trade.Orders[0].OuterSkuId = null;
            DlgTakeOutTo dialog = new DlgTakeOutTo { Trades = new List<Trade> { trade } };
            dialog.Show();
            // The warehouse is chosen by its id, through SelectedValue.
            Find<ComboBox>(dialog, "cmbWareHouse").SelectedValue = wh;
            // The result cell shows the outcome text, and its Tag holds the id of the form
            // created, which GetStockForm is given below.
            DataGridViewCell result = Find<DataGridView>(dialog, "grdTrades").Rows[0].Cells["colResult"];
            boxes.Clear();
            Run(() => Click(dialog, "btnOK"), () => boxes.Count == 1);
            Assert.StartsWith("成功", (string)result.Value);
            StockForm form = StockForm.ParseJSON(Post("StockService", "GetStockForm", result.Tag.ToString()));
            // 20.0 is the trade's payment, 10 × 2 pieces, and OrderSourceId is the trade id as
            // text.
            Assert.Equal(new object[] { 3, wh, "淘宝网店", "9201", 20.0 }, new object[] { form.SBCID, form.TargetWAID, form.Note1, form.OrderSourceId, form.Money });
            Assert.Equal(2, Assert.Single(form.Items).Num);
            // The product was just created with no stock, so taking out 2 pieces leaves a sum of
            // −2.
            Assert.Equal(-2, Stock.ParseJSONArray(Post("StockService", "GetStockList", itemId.ToString())).Sum(s => s.EndNum));
            dialog.Dispose();
        }

        // J65: FrmImportTaobaoOrder lists a shop's trades kept in the local database, those to ship apart from the
        // shipped ones, and those of the shop picked next.
        [Fact]
        public void OrderWindowListsLocalTradesByStateAndShop()
        {
            SignIn("admin", "Admin@123");
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            // Shop names carry the clock ticks so each run lists only its own trades; now comes
            // from the program's own clock.
            string a = "甲店" + DateTime.Now.Ticks, b = "WD:乙店" + DateTime.Now.Ticks, now = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            // The first shop listed is the one the window opens on.
            AppCache.TaobaoStatusList = new List<TaobaoStatus> { new TaobaoStatus { Nick = a }, new TaobaoStatus { Nick = b } };
            List<Trade> trades = new List<Trade> { NewTrade(9301, "R", 1, null), NewTrade(9302, "R", 2, null), NewTrade(9303, "B", 1, null) };
            trades.ForEach(t => { t.Created = t.Modified = t.PayTime = now; t.SellerNick = a; t.BuyerNick = "买家" + t.Tid; });
            // 9302 is already shipped, so it belongs in lvSended rather than lvWaitSended.
            trades[1].Status = "WAIT_BUYER_CONFIRM_GOODS";
            // 9303 belongs to the second shop, so it shows only after that shop is picked.
            trades[2].SellerNick = b;
            Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveTrades(trades);
            // The ids are read from each row's Trade tag and sorted, so the grid's own row order
            // does not matter.
            Func<FrmImportTaobaoOrder, string, long[]> listed = (f, grid) => Find<DataGridView>(f, grid).Rows.Cast<DataGridViewRow>().Select(r => ((Trade)r.Tag).Tid).OrderBy(t => t).ToArray();
            try
            {
                WithCarriers(() =>
                {
                    Main main = new Main();
                    // Open waits until the waiting grid holds at least one row.
                    FrmImportTaobaoOrder form = Open(new FrmImportTaobaoOrder(main), f => listed(f, "lvWaitSended").Length > 0);
                    // It opens on the main (first) shop.
                    Assert.Equal(new long[] { 9301 }, listed(form, "lvWaitSended"));
                    Assert.Equal(new long[] { 9302 }, listed(form, "lvSended"));
                    ((ToolStripComboBox)Item(form, "cmbShop")).SelectedItem = b;
                    // The wait ends only when the list holds exactly 9303.
                    Run(() => Item(form, "btnSearch").PerformClick(), () => listed(form, "lvWaitSended").SequenceEqual(new long[] { 9303 }));
                    Assert.Empty(listed(form, "lvSended"));
                    form.Dispose();
                    main.Dispose();
                });
            }
            finally
            {
                // The shop list is restored whatever happened above.
                AppCache.TaobaoStatusList = shops;
            }
        }

        // J69 with J65: the order window's search takes the fields ticked in 设置: with 卖家备注 ticked and 商品关键字
        // unticked there (OK), a memo word finds its trade and a product word none.
        [Fact]
        public void OrderSearchFollowsTheFieldsTickedInSettings()
        {
            SignIn("admin", "Admin@123");
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            // The filter setting is saved because the settings dialog below overwrites it.
            string shop = "搜索店" + DateTime.Now.Ticks, now = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"), filter = UserSetting.TradeSearchUIFilter1;
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            AppCache.TaobaoStatusList = new List<TaobaoStatus> { new TaobaoStatus { Nick = shop } };
            // Only 9321 has a memo, and both trades carry the title T恤.
            List<Trade> trades = new List<Trade> { NewTrade(9321, "R", 1, "加急顺丰"), NewTrade(9322, "B", 1, null) };
            trades.ForEach(t => { t.Created = t.Modified = t.PayTime = now; t.SellerNick = shop; });
            Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveTrades(trades);
            try
            {
                WithCarriers(() =>
                {
                    // No Main is passed here, and the wait is for both trades to be listed.
                    FrmImportTaobaoOrder form = Open(new FrmImportTaobaoOrder(null), f => Find<DataGridView>(f, "lvWaitSended").Rows.Count == 2);
                    ToolStripItem search = Item(form, "btnSearch");
                    bool closed = false;
                    // closed is set only once PerformClick returns, after the dialog has closed;
                    // the wait also needs 查询 enabled again.
                    Run(() => { Item(form, "btnSetting").PerformClick(); closed = true; }, () => closed && search.Enabled, dialog =>
                    {
                        Find<CheckBox>(dialog, "chkMemo").Checked = true;
                        Find<CheckBox>(dialog, "chkProduct").Checked = false;
                        Click(dialog, "btnOK");
                    });
                    // Types the word, runs the search, and waits for 查询 to be enabled again before
                    // reading the ids of the rows listed.
                    Func<string, long[]> found = word =>
                    {
                        Item(form, "txtSearch").Text = word;
                        Run(search.PerformClick, () => search.Enabled);
                        return Find<DataGridView>(form, "lvWaitSended").Rows.Cast<DataGridViewRow>().Select(r => ((Trade)r.Tag).Tid).ToArray();
                    };
                    // 加急 occurs only in 9321's seller memo.
                    Assert.Equal(new long[] { 9321 }, found("加急"));
                    // T恤 is in both titles, but with the product field unticked it matches neither
                    // trade.
                    Assert.Empty(found("T恤"));
                    form.Dispose();
                });
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                // The assignment inside the call restores the property and passes that same value
                // on to be stored.
                UserSetting.SaveSettingValue("TradeSearchUIFilter1", UserSetting.TradeSearchUIFilter1 = filter);
            }
        }
    }

    // The order window's jobs that reach the shops (J66, J72, J73): the platforms' stand-in, and the backend stand-in
    // for what the program keeps there.
    [Collection("Platforms")]
    public class OrderPlatformTests
    {
        /// <summary>
        /// The fixture of the "Platforms" collection, shared by the tests that use it.
        /// </summary>
        readonly TestPlatforms platforms;

        public OrderPlatformTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // A backend signed in (as FrmLogin posts it) beside the platforms' settings; put back after.
        internal static void WithBackend(Action act)
        {
            // The address and ticket are saved because the login below replaces the ticket and the
            // TestServer is created over the address.
            string address = Utility.HttpServerAddress;
            Users user = Utility.Ticket;
            TestServer server = new TestServer();
            try
            {
                // The user and the operations granted, as FrmLogin reads them from the reply.
                string[] lines = Post("SecurityService", "Login", "admin", Utility.EncryptString("Admin@123", "MD5")).Split('\n');
                Utility.Ticket = Users.ParseJSON(lines[0]);
                Utility.Ticket.OperationIds = Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(lines[8]);
                act();
            }
            finally
            {
                // The server is disposed before the saved address is written back.
                server.Dispose();
                Utility.HttpServerAddress = address;
                Utility.Ticket = user;
            }
        }

        // A paid trade of two lines (oids <tid>1, <tid>2) as the platform holds it.
        static object Held(string tid)
        {
            // tid is a string here, so tid + i concatenates: for tid "7351" the lines are 73511
            // and 73512, with SKUs 601 and 602 and outer SKU codes TX-1 and TX-2.
            return new
            {
                trades = new[]
                {
                    new
                    {
                        tid, status = "WAIT_SELLER_SEND_GOODS", buyer_nick = "buyer" + tid, receiver_name = "张三", receiver_mobile = "13800138000", receiver_state = "浙江省",
                        receiver_city = "杭州市", receiver_district = "西湖区", receiver_address = "文三路100号", post_fee = "5.00",
                        orders = new[] { 1, 2 }.Select(i => new { oid = tid + i, num_iid = "501", sku_id = "60" + i, title = "T恤", outer_iid = "TX", outer_sku_id = "TX-" + i, num = 1, price = "10.00" })
                    }
                }
            };
        }

        // Pumps the window messages until the condition holds (at most 60 s): waits inside a dialog the test drives.
        static bool Pump(Func<bool> done)
        {
            // The condition is tested before each round; 1200 rounds of 50 ms make the 60 s limit.
            for (int i = 0; i < 1200 && !done(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            // The final state is returned, so a caller can assert it or ignore it.
            return done();
        }

        // A paid trade of the shop to ship, as the window's download keeps it in the local database.
        internal static Trade Local(string nick, long tid, string from)
        {
            string now = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss");
            return new Trade
            {
                Tid = tid, SellerNick = nick, TradeFrom = from, BuyerNick = "buyer" + tid, ReceiverName = "张三", ReceiverMobile = "13800138000", ReceiverState = "浙江省",
                ReceiverCity = "杭州市", ReceiverDistrict = "西湖区", ReceiverAddress = "文三路100号", Status = "WAIT_SELLER_SEND_GOODS", Num = 1, Payment = "25", TotalFee = "20",
                PostFee = "5", Created = now, Modified = now, PayTime = now,
                Orders = new List<Order> { new Order { Tid = tid, Oid = tid * 10 + 1, NumIid = 501, Title = "T恤", Num = 1, Status = "WAIT_SELLER_SEND_GOODS" } }
            };
        }

        // Two paid trades of a JD shop: held in clear by the platform, kept locally as JD sends them, the receiver masked.
        List<Trade> JdTrades(string shop, string nick, long tid)
        {
            // The platform keeps both trades with the receiver in clear, while the local copies
            // below are masked.
            platforms.Put("JD", shop, Held(tid.ToString()));
            platforms.Put("JD", shop, Held((tid + 1).ToString()));
            List<Trade> trades = new List<Trade> { Local(nick, tid, "JD"), Local(nick, tid + 1, "JD") };
            // Masked as the platform sends them; tests that print expect the clear values on their
            // labels.
            trades.ForEach(t => { t.ReceiverName = "张*"; t.ReceiverMobile = "138****8000"; t.ReceiverAddress = "文三路100****"; });
            return trades;
        }

        // The order window on the shop's trades to ship (kept in the local database first), these trades selected.
        internal static FrmImportTaobaoOrder Window(string nick, List<Trade> trades)
        {
            // Saved before the window opens, so its first listing can include them.
            Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveTrades(trades);
            FrmImportTaobaoOrder window = new FrmImportTaobaoOrder(null);
            ToolStripItem search = Item(window, "btnSearch");
            DataGridView grid = Find<DataGridView>(window, "lvWaitSended");
            // It lists the main shop's first (查询 is off meanwhile).
            window.Show();
            // Lets the window handle its pending messages before the wait begins.
            Application.DoEvents();
            // An empty action: this only waits for 查询 to be enabled, after the main shop's trades
            // are listed.
            Run(() => { }, () => search.Enabled);
            ((ToolStripComboBox)Item(window, "cmbShop")).SelectedItem = nick;
            // A row is counted as this test's when its Trade tag has one of the given ids.
            Func<DataGridViewRow, bool> mine = r => trades.Any(t => t.Tid == ((Trade)r.Tag).Tid);
            // Waits until the search has finished and every given trade is listed.
            Run(search.PerformClick, () => search.Enabled && grid.Rows.Cast<DataGridViewRow>().Count(mine) == trades.Count);
            // Selects exactly this test's rows and deselects all others.
            foreach (DataGridViewRow row in grid.Rows) row.Selected = mine(row);
            return window;
        }

        // 打印快递单 ▸ the carrier, as the window lists its carriers; the window it opens is handed to dialog.
        internal static void PrintWith(FrmImportTaobaoOrder window, string carrier, Action<Form> dialog)
        {
            ToolStripDropDownButton button = (ToolStripDropDownButton)Item(window, "btnPrintExpress");
            // The drop-down's opening handler is called by reflection so that the carrier items
            // exist before one is picked by its text.
            typeof(FrmImportTaobaoOrder).GetMethod("btnPrintExpress_DropDownOpening", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(window, new object[] { button, EventArgs.Empty });
            // Single throws if the carrier is missing or listed twice.
            ToolStripItem item = button.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == carrier);
            bool closed = false;
            // closed turns true only when PerformClick returns, that is after the dialog it opened
            // has closed.
            Run(() => { item.PerformClick(); closed = true; }, () => closed, dialog);
        }

        // J77: 修改拼多多收货地址 from the window's menu with the receiver left as it is: the platform and the local trade get
        // the new district and address and keep the receiver's name and mobile; a one-character address is refused first.
        [Fact]
        public void PddAddressChangeKeepsTheReceiver()
        {
            // A platform order number unique to the run; the local trade carries it in TradeMemo.
            string sn = "260102-" + DateTime.Now.Ticks % 1000000000;
            platforms.Put("PD", "pdaddr", Held(sn));
            using (System.Net.WebClient web = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                // Gives the "PD" platform a province, a city and two districts, so cmbTown ends up
                // with two entries.
                web.UploadString(platforms.Base + "/admin/PD", "{\"addresses\":[{\"id\":33,\"region_name\":\"浙江省\",\"region_type\":1,\"parent_id\":1,\"is_enabled\":1},"
                    + "{\"id\":3301,\"region_name\":\"杭州市\",\"region_type\":2,\"parent_id\":33,\"is_enabled\":1},{\"id\":330106,\"region_name\":\"西湖区\",\"region_type\":3,\"parent_id\":3301,\"is_enabled\":1},"
                    + "{\"id\":330108,\"region_name\":\"滨江区\",\"region_type\":3,\"parent_id\":3301,\"is_enabled\":1}]}");
            }
            // The last argument is the platform code, as each call to Shop passes one.
            TaobaoStatus shop = platforms.Shop("PD", "pdaddr", 8);
            Trade trade = Local(shop.Nick, 7600000000 + DateTime.Now.Ticks % 100000000, "PD");
            // The platform's number is kept in TradeMemo, and the platform's record under sn is
            // what gets changed.
            trade.TradeMemo = sn;
            FrmImportTaobaoOrder window = Window(shop.Nick, new List<Trade> { trade });
            boxes.Clear();
            bool closed = false;
            Run(() => { Item(window, "menuPddAddress").PerformClick(); closed = true; }, () => closed, dialog =>
            {
                ComboBox town = Find<ComboBox>(dialog, "cmbTown");
                // Waits until both districts of the city are loaded.
                Pump(() => town.Items.Count == 2);
                // Items are Option objects, chosen by their text.
                town.SelectedItem = town.Items.Cast<Option>().Single(o => o.Text == "滨江区");
                // A one-character address is tried first, and the message it raises is counted in
                // boxes.
                Find<Control>(dialog, "txtAddress").Text = "江";
                Click(dialog, "btnOK");
                // The full address is then accepted.
                Find<Control>(dialog, "txtAddress").Text = "江南大道588号";
                Click(dialog, "btnOK");
            });
            // The refusal of the one-character address.
            Assert.Single(boxes);
            // The platform's record of the trade, read after the dialog has closed.
            JToken held = platforms.Get("PD", "pdaddr")["trades"][sn];
            Trade kept = Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTrade(trade.Tid);
            // Both the platform's and the local values must show the same name and mobile, with
            // the new district and address.
            foreach (string[] t in new[] { new[] { (string)held["receiver_name"], (string)held["receiver_mobile"], (string)held["receiver_district"], (string)held["receiver_address"] },
                new[] { kept.ReceiverName, kept.ReceiverMobile, kept.ReceiverDistrict, kept.ReceiverAddress } })
            {
                Assert.Equal(new[] { "张三", "13800138000", "滨江区", "江南大道588号" }, t);
            }
            window.Dispose();
        }

        // J121, J14: 打印快递单 ▸ a carrier without e-waybills (顺丰速运) opens the multi-copy sheet on that carrier for each
        // trade; the numbers typed there are kept with it (the page left through the express-info queue, the last on closing).
        [Fact]
        public void PrintMenuOpensTheSheetOnTheChosenCarrier()
        {
            // Platform code 0, the "TB" shop.
            TaobaoStatus shop = platforms.Shop("TB", "tbsheet", 0);
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            List<ExpressTemplate> templates = AppCache.ExpressTemplateList;
            bool wangWang = UserSetting.ShowWangWangStatus;
            Users ticket = Utility.Ticket;
            // A ticket with OrganId "1", in place of a login, for the window to read while this
            // test runs.
            Utility.Ticket = new Users { UserName = "admin", OrganId = "1" };
            // 顺丰速运 is one of the two carriers listed, so it appears in the print menu.
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "YTO", Name = "圆通速递" }, new LogisticsCompany { Code = "SF", Name = "顺丰速运" } };
            // With no express templates in the cache, the sheet is opened on empty lists.
            AppCache.ExpressTemplateList = new List<ExpressTemplate>();
            UserSetting.ShowWangWangStatus = false;
            // The ids run from 7800000000 to 7899999999, so each run takes new trades.
            long tid = 7800000000 + DateTime.Now.Ticks % 100000000;
            List<string> carriers = new List<string>();
            try
            {
                FrmImportTaobaoOrder window = Window(shop.Nick, new List<Trade> { Local(shop.Nick, tid, null), Local(shop.Nick, tid + 1, null) });
                PrintWith(window, "顺丰速运", sheet =>
                {
                    TabControl tabs = Find<TabControl>(sheet, "tabContainer");
                    // Waits for one tab per trade, with its form on the first.
                    Pump(() => tabs.TabCount == 2 && tabs.TabPages[0].Controls.Count == 1);
                    for (int i = 0; i < 2; i++)
                    {
                        // Each tab is selected before its form is read and filled.
                        tabs.SelectedIndex = i;
                        ExpressForm form = (ExpressForm)tabs.TabPages[i].Controls[0];
                        carriers.Add(form.LogisticsCompany.Code);
                        // The first trade gets SF followed by its id, and the second gets SF
                        // followed by its own id.
                        Find<Control>(form, "txtExpressCode").Text = "SF" + (tid + i);
                    }
                    sheet.Close();
                });
                window.Dispose();
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
                AppCache.ExpressTemplateList = templates;
                UserSetting.ShowWangWangStatus = wangWang;
                Utility.Ticket = ticket;
            }
            Assert.Equal(new[] { "SF", "SF" }, carriers);
            // Pumped because the numbers are saved after the sheet has closed; at most 60 s.
            Assert.True(Pump(() => Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.GetTrade(tid).ExpressCode == "SF" + tid));
            for (int i = 0; i < 2; i++)
            {
                Evmenia.DranoNo.Windows.Entities.TopTradeLocal kept = Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.GetTrade(tid + i);
                Assert.Equal(new[] { "SF", "SF" + (tid + i) }, new[] { kept.ExpressCompany, kept.ExpressCode });
            }
        }

        // J106, J113: 打印快递单 ▸ a carrier the shop's platform gives e-waybills for opens that platform's dialog on the
        // selected trades, a WeChat shop's DlgPrintWX and a JD shop's DlgPrintJDAlpha (though 1688 offers the carrier too);
        // 生成 draws a waybill for each of the two ticked trades; 打印 prints the JD ones on the carrier's own label, with
        // the receivers JD sends masked in clear.
        [Fact]
        public void PrintMenuDrawsTheShopsPlatformWaybills()
        {
            // All three settings are saved, then set to ZTO so that each platform's dialog has ZTO
            // to issue for.
            string[] settings = { UserSetting.WXELogistics, UserSetting.JdAlphaELogistics, UserSetting.ALELogistics };
            UserSetting.WXELogistics = UserSetting.JdAlphaELogistics = UserSetting.ALELogistics = "ZTO";
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "ZTO", Name = "中通快递" } };
            try
            {
                // Platform codes 14 and 2; Cp is each platform's own code for ZTO, which the
                // account below must carry.
                foreach (var p in new[] { new { P = "WX", Code = 14, Cp = WXBase.CreateInstance("ZTO").WpCode, Dialog = "DlgPrintWX" }, new { P = "JD", Code = 2, Cp = JDAlphaBase.CreateInstance("ZTO").AlphaCode, Dialog = "DlgPrintJDAlpha" } })
                {
                    // A waybill account at branch B1 with a quantity of 10.
                    platforms.Put(p.P, "print" + p.P, new { waybill_accounts = new[] { new { cp_code = p.Cp, branch_code = "B1", branch_name = "杭州网点", quantity = 10, address = new { province = "浙江省", city = "杭州市", district = "西湖区", detail = "文三路1号" } } } });
                    TaobaoStatus shop = platforms.Shop(p.P, "print" + p.P, p.Code);
                    long tid = 7900000000 + DateTime.Now.Ticks % 100000000;
                    // The "JD" trades come masked as JdTrades keeps them, while the "WX" ones are
                    // plain.
                    FrmImportTaobaoOrder window = Window(shop.Nick, p.P == "JD" ? JdTrades("print" + p.P, shop.Nick, tid) : new List<Trade> { Local(shop.Nick, tid, p.P), Local(shop.Nick, tid + 1, p.P) });
                    string opened = null;
                    string[] codes = null;
                    // −1 stays when no printer is installed, and the print checks are then
                    // skipped.
                    int printed = -1;
                    // Marks the time from which a printed PDF is looked for.
                    DateTime since = DateTime.Now;
                    PrintWith(window, "中通快递", dialog =>
                    {
                        opened = dialog.GetType().Name;
                        DataGridView grid = Find<DataGridView>(dialog, "grdTrades");
                        // Only rows that hold a number are counted.
                        Func<string[]> numbers = () => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colMainNo"].Value as string).Where(c => !string.IsNullOrEmpty(c)).ToArray();
                        Click(dialog, "btnCreate");
                        // Waits until both trades have a number.
                        Pump(() => numbers().Length == 2);
                        codes = numbers();
                        // The JD labels print on the carrier's template (a printer queue is needed, see README).
                        if (p.P == "JD" && System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                        {
                            Click(dialog, "btnPrint");
                            // Counts the rows marked 已打印.
                            printed = grid.Rows.Cast<DataGridViewRow>().Count(r => "已打印".Equals(r.Cells["colResult"].Value));
                        }
                        dialog.Close();
                    });
                    window.Dispose();
                    Assert.Equal(p.Dialog, opened);
                    // Two different numbers, one per trade.
                    Assert.Equal(2, codes.Distinct().Count());
                    // Each number is on record at the platform with status "issued".
                    Assert.All(codes, c => Assert.Equal("issued", (string)platforms.Get(p.P, "print" + p.P)["waybills"][c]["status"]));
                    if (printed >= 0)
                    {
                        Assert.Equal(2, printed);
                        // null when no PDF containing that text shows up after since, and the text
                        // checks are then skipped.
                        string pdf = CourierTests.PrintedPdf(since, "订单号：" + (tid + 1));
                        if (pdf != null)
                        {
                            string text = CourierTests.PdfText(pdf, "");
                            // Split gives one more piece than there are occurrences, so 2 means
                            // the carrier's name is printed once on each label.
                            Assert.Equal(2, text.Split(new[] { "中通快递" }, StringSplitOptions.None).Length - 1);
                            // The receiver prints in clear, even though the local trades are
                            // masked.
                            Assert.Contains("收：张三13800138000", text);
                            Assert.Contains("文三路100号", text);
                            Assert.Contains("订单号：" + tid, text);
                        }
                    }
                }
            }
            finally
            {
                UserSetting.WXELogistics = settings[0];
                UserSetting.JdAlphaELogistics = settings[1];
                UserSetting.ALELogistics = settings[2];
                AppCache.LogisticsCompanyList = companies;
            }
        }

        // J120: 打印快递单 ▸ 京东快递 opens DlgPrintJDKD on a JD shop's two trades (its 京东快递 customer code set up), the
        // first given YTO before. The receivers JD sends masked come in clear, so 生成 gets a JD number and site for each
        // from the shop's account at once; 打印 prints both on rptExpressJdkd.frx under the carrier's own name. The account
        // has a Taobao shop too, so 御城河 is told of the two orders handed to 京东 and keeps them with that shop.
        [Fact]
        public void JdExpressDialogNumbersAndPrintsAJdShopsTrades()
        {
            // An account with cp JDKD whose settle_account 010K1 matches the CustomerId set below;
            // its numbers start with prefix JDVA.
            platforms.Put("JD", "jdkd", new { waybill_accounts = new[] { new { cp_code = "JDKD", branch_code = "B1", settle_account = "010K1", quantity = 10, prefix = "JDVA" } } });
            TaobaoStatus shop = platforms.Shop("JD", "jdkd", 2);
            // A second shop with platform code 0 under the same account.
            platforms.Shop("TB", "jdkdtb", 0);
            // The account's first Taobao shop; the address the keep-alive reply gives the program.
            string nick = Utility.FirstTaobaoNick, ip = AppCache.IpAddress;
            // Set for the run and restored in finally.
            AppCache.IpAddress = "127.0.0.1";
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "YTO", Name = "圆通速递" }, new LogisticsCompany { Code = "JDKD", Name = "京东快递" } };
            List<ShopMail> mails = AppCache.ShopMailList;
            // The sender block of the JD shop; its address holds four parts separated by '|'.
            AppCache.ShopMailList = new List<ShopMail> { new ShopMail { Shop = shop.Nick, Name = "京东店", ContactMan = "寄件人", ContactTel = "13900139000", Address = "上海市|上海市|青浦区|示例路1号", Website = "" } };
            bool jd = UserSetting.JDELogistics;
            string option = UserSetting.JDELogisticsOption;
            UserSetting.JDELogistics = true;
            // The option is JSON keyed by the shop's nick, with the CustomerId that matches
            // settle_account.
            UserSetting.JDELogisticsOption = "{\"" + shop.Nick + "\":{\"CustomerId\":\"010K1\"}}";
            long tid = 7950000000 + DateTime.Now.Ticks % 10000000;
            List<Trade> trades = JdTrades("jdkd", shop.Nick, tid);
            // The first trade is given YTO beforehand; the label must still show 京东快递, and 圆通速递
            // must not appear.
            Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.CreateTrade(shop.Nick, tid, "buyer", trades[0].Created, trades[0].Modified);
            Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.SaveExpressCompany(tid, "YTO");
            string[] codes = null;
            int printed = -1;
            DateTime since = DateTime.Now;
            try
            {
                FrmImportTaobaoOrder window = Window(shop.Nick, trades);
                boxes.Clear();
                PrintWith(window, "京东快递", dialog =>
                {
                    DataGridView grid = Find<DataGridView>(dialog, "grdTrades");
                    Click(dialog, "btnCreate");
                    Pump(() => grid.Rows.Cast<DataGridViewRow>().All(r => "下单成功".Equals(r.Cells["colResult"].Value)));
                    codes = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colMainNo"].Value as string).ToArray();
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                    {
                        // Removed so that its presence after 打印 shows the print used the E-JDKD
                        // template.
                        UserSetting.ExpressTemplatePrinter.Remove("E-JDKD");
                        Click(dialog, "btnPrint");
                        // 1 when the print recorded a printer for the template, 0 when it did not.
                        printed = UserSetting.ExpressTemplatePrinter.ContainsKey("E-JDKD") ? 1 : 0;
                    }
                    dialog.Close();
                });
                window.Dispose();
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
                AppCache.ShopMailList = mails;
                UserSetting.JDELogistics = jd;
                UserSetting.JDELogisticsOption = option;
                AppCache.IpAddress = ip;
            }
            // Neither 生成 nor 打印 raised a message.
            Assert.Empty(boxes);
            // Both numbers come from the shop's account, so both carry the JDVA prefix.
            Assert.Equal(2, codes.Count(c => c != null && c.StartsWith("JDVA")));
            // Finds the log entry whose tradeIds is the two trade ids joined by a comma; with no
            // logs yet it searches an empty array and gives null.
            Func<JToken> sent = () => (platforms.Get("TB", nick)["security_logs"] ?? new JArray()).FirstOrDefault(l => (string)l["param"]["tradeIds"] == tid + "," + (tid + 1));
            // Pumped because the entry is sent some time after the dialog closes.
            Assert.True(Pump(() => sent() != null));
            // The method, the recipient and the URL field of the entry sent.
            Assert.Equal(new[] { "sendOrder", "京东", "https://api.jd.com/routerjson" }, new[] { (string)sent()["method"], (string)sent()["param"]["sendTo"], (string)sent()["param"]["url"] });
            // Both numbers are on record at the platform with status "issued".
            Assert.All(codes, c => Assert.Equal("issued", (string)platforms.Get("JD", "jdkd")["waybills"][c]["status"]));
            if (printed >= 0)
            {
                Assert.Equal(1, printed);
                string pdf = CourierTests.PrintedPdf(since, codes[1]);
                if (pdf != null)
                {
                    string text = CourierTests.PdfText(pdf, "");
                    Assert.Equal(2, text.Split(new[] { "京东快递" }, StringSplitOptions.None).Length - 1);
                    Assert.DoesNotContain("圆通速递", text);
                    Assert.Contains("收：张三13800138000", text);
                    Assert.Contains("文三路100号", text);
                    // The site name comes from the platform's reply to 生成.
                    Assert.Contains("西湖营业部", text);
                }
            }
        }

        // J108: 打印快递单 ▸ 中通快递 on a 1688 shop's two trades opens DlgPrintAL; J106: ▸ 中通快运 (Taobao's code
        // DISTRIBUTOR_13222803, set up as 3108002701_1011) on a Taobao shop's opens DlgPrintWLBLogistics, as FrmTakeOut's
        // menu does. 生成 draws their waybills and 打印 hands them to the Cainiao component (stubs/PrintHost), whose task
        // has a document per waybill with its print data; the trades are kept as printed.
        [Theory]
        [InlineData("AL", 3, "ZTO", "中通快递", "ZTO", "DlgPrintAL")]
        [InlineData("TB", 0, "DISTRIBUTOR_13222803", "中通快运", "3108002701_1011", "DlgPrintWLBLogistics")]
        public void PlatformWaybillsReachTheCainiaoComponent(string p, int platform, string code, string carrier, string cp, string opened)
        {
            // The account carries the code cp, which is the code the settings below are set to.
            platforms.Put(p, p.ToLower() + "print", new { waybill_accounts = new[] { new { cp_code = cp, branch_code = "B1", branch_name = "杭州网点", quantity = 10, address = new { province = "浙江省", city = "杭州市", district = "西湖区", detail = "文三路1号" } } } });
            TaobaoStatus shop = platforms.Shop(p, p.ToLower() + "print", platform);
            string[] settings = { UserSetting.ALELogistics, UserSetting.WlbELogistics };
            // Both settings get cp, so the same line serves the 1688 case and the Taobao case.
            UserSetting.ALELogistics = UserSetting.WlbELogistics = cp;
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = code, Name = carrier } };
            Users ticket = Utility.Ticket;
            // A ticket with OrganId "1" stands in place of a login while this test runs.
            Utility.Ticket = new Users { UserName = "admin", OrganId = "1" };
            long tid = 7970000000 + DateTime.Now.Ticks % 10000000;
            // A fresh temporary folder per run, named with a Guid; the task file is expected in
            // its cainiao subfolder.
            string printed = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "printed-" + Guid.NewGuid().ToString("N")), folder = System.IO.Path.Combine(printed, "cainiao");
            // The host is started under mono with the folder as its argument, and its output is
            // redirected so it can be read.
            System.Diagnostics.Process host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/PrintHost/bin/Debug/PrintHost.exe")) + "\" \"" + printed + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the host writes its first line, so nothing is printed before it has
            // started.
            host.StandardOutput.ReadLine();
            string[] codes = null;
            string shown = null;
            JObject task = null;
            try
            {
                FrmImportTaobaoOrder window = Window(shop.Nick, new List<Trade> { Local(shop.Nick, tid, p), Local(shop.Nick, tid + 1, p) });
                PrintWith(window, carrier, dialog =>
                {
                    shown = dialog.GetType().Name;
                    ComboBox templates = Find<ComboBox>(dialog, "cmbTemplate"), sites = Find<ComboBox>(dialog, "cmbSite");
                    DataGridView grid = Find<DataGridView>(dialog, "grdTrades");
                    Func<string[]> numbers = () => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colMainNo"].Value as string).Where(c => !string.IsNullOrEmpty(c)).ToArray();
                    // Waits until more than one template and at least one site are offered.
                    Pump(() => templates.Items.Count > 1 && sites.Items.Count > 0);
                    templates.SelectedIndex = 0;
                    Click(dialog, "btnCreate");
                    Pump(() => numbers().Length == 2);
                    codes = numbers();
                    Click(dialog, "btnPrint");
                    // Waits until a task file has been written to the folder.
                    Pump(() => System.IO.Directory.Exists(folder) && System.IO.Directory.GetFiles(folder).Length > 0);
                    dialog.Close();
                });
                window.Dispose();
                // Single requires exactly one task file.
                task = JObject.Parse(System.IO.File.ReadAllText(System.IO.Directory.GetFiles(folder).Single()));
            }
            finally
            {
                UserSetting.ALELogistics = settings[0];
                UserSetting.WlbELogistics = settings[1];
                AppCache.LogisticsCompanyList = companies;
                Utility.Ticket = ticket;
                // The host is stopped and awaited before the folder it writes to is deleted along
                // with its contents.
                host.Kill();
                host.WaitForExit();
                System.IO.Directory.Delete(printed, true);
            }
            Assert.Equal(opened, shown);
            // One document per waybill, in the same order as the grid's numbers.
            Assert.Equal(codes, task["documents"].Select(d => (string)d["documentID"]));
            Assert.Equal(codes, task["documents"].Select(d => (string)d["contents"][0]["data"]["waybillCode"]));
            // A positive FindTrade result is taken as the trade being kept as printed.
            Assert.All(new[] { tid, tid + 1 }, t => Assert.True(Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.FindTrade(t) > 0));
        }

        // J66: DlgLoadTrades, as the window's 下载本店订单 opens it, brings a Douyin shop's and a Taobao shop's (the RDS
        // relay's file) new trades into the local database; the next download starts from the last one's time.
        [Fact]
        public void LoadTradesDownloadsOneShopIntoTheLocalDatabase()
        {
            // Platform codes 11 and 0; each round uses its own shop and trade.
            foreach (var p in new[] { new { P = "DY", Code = 11 }, new { P = "TB", Code = 0 } })
            {
                long tid = 7200000000 + DateTime.Now.Ticks % 100000000;
                platforms.Put(p.P, p.P + "load", Held(tid.ToString()));
                TaobaoStatus shop = platforms.Shop(p.P, p.P + "load", p.Code);
                WithBackend(() =>
                {
                    // Pointed at the platforms' base address only while the dialog runs, then
                    // cleared.
                    Utility.RdsServerAddress = platforms.Base;
                    DlgLoadTrades dialog = new DlgLoadTrades { SellerNick = shop.Nick };
                    // The wait ends on success or once labError turns red.
                    Run(dialog.Show, () => Ok(dialog) || Find<Label>(dialog, "labError").ForeColor == System.Drawing.Color.Red);
                    Utility.RdsServerAddress = null;
                    // On failure the assertion shows labError's text.
                    Assert.True(Ok(dialog), Find<Label>(dialog, "labError").Text);
                    dialog.Dispose();
                });
                Trade trade = Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTrade(tid);
                Assert.Equal(shop.Nick, trade.SellerNick);
                Assert.Equal("WAIT_SELLER_SEND_GOODS", trade.Status);
                // Sorted so the order of the lines does not matter.
                Assert.Equal(new[] { "TX-1", "TX-2" }, trade.Orders.Select(o => o.OuterSkuId).OrderBy(c => c));
                // The shop's last modified time is now that of the trade just downloaded, which
                // the next download starts from.
                Assert.Equal((string)platforms.Get(p.P, p.P + "load")["trades"][tid.ToString()]["modified"], Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetLastModified(shop.Nick, false));
            }
        }

        // J72: DlgSplitSendWare ships the ticked line of a Taobao trade; the platform and the local database then
        // hold it partly shipped.
        [Fact]
        public void SplitSendShipsTheTickedLineOfATaobaoTrade()
        {
            platforms.Put("TB", "tbsplit", Held("7351"));
            TaobaoStatus shop = platforms.Shop("TB", "tbsplit", 0);
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            // The local Oids, 73510 + i, are the same 73511 and 73512.
            Trade trade = new Trade
            {
                Tid = 7351, SellerNick = shop.Nick, BuyerNick = "buyer7351", Status = "WAIT_SELLER_SEND_GOODS", Num = 2, Payment = "25", TotalFee = "20", PostFee = "5", Created = AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"),
                Orders = new[] { 1, 2 }.Select(i => new Order { Tid = 7351, Oid = 73510 + i, NumIid = 501, Title = "T恤", Num = 1, Status = "WAIT_SELLER_SEND_GOODS" }).ToList()
            };
            Evmenia.DranoNo.Windows.Dbase.TBTradeManager.SaveTrades(new List<Trade> { trade });
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            // YT7351000001 is YT followed by the ten digits 7351000001, so it passes the carrier's
            // pattern.
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "YTO", Name = "圆通速递", RegMailNo = "^YT[0-9]{10}$" } };
            try
            {
                // The trade as the window reads it from the local database.
                DlgSplitSendWare dialog = new DlgSplitSendWare { Trade = Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTrade(7351) };
                dialog.Show();
                DataGridView grid = Find<DataGridView>(dialog, "grdOrders");
                // Only the first line is ticked to ship.
                grid.Rows[0].Cells[0].Value = true;
                grid.Rows[1].Cells[0].Value = false;
                Find<Control>(dialog, "txtExpressCode").Text = "YT7351000001";
                boxes.Clear();
                // The wait ends on success or on the first message.
                Run(() => Click(dialog, "btnOK"), () => dialog.Success || boxes.Count > 0);
                // On failure the assertion shows labMessage's text.
                Assert.True(dialog.Success, ((Label)typeof(DlgSplitSendWare).GetField("labMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Text);
                dialog.Dispose();
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
            }
            JToken held = platforms.Get("TB", "tbsplit")["trades"]["7351"];
            // The platform has shipped the first line and still holds the second as waiting.
            Assert.Equal(new[] { "WAIT_BUYER_CONFIRM_GOODS", "WAIT_SELLER_SEND_GOODS" }, held["orders"].Select(o => (string)o["status"]));
            Assert.Equal("YT7351000001", (string)held["out_sid"]);
            // Locally the trade is now marked as partly shipped.
            Assert.Equal("SELLER_CONSIGNED_PART", Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTradeStatus(7351));
        }

        // J73, J101: a waybill scanned into DlgScanSendGoods (opened from the order window) finds its trade through the
        // print marks the backend holds, and the trade is shipped with that waybill: a 1688 shop's and a Dewu shop's.
        [Fact]
        public void ScanToShipShipsTheScannedWaybillsTrade()
        {
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            // Each tid lies between 7400000000 and 7499999999, ten digits, so "YT" + tid passes
            // ^YT[0-9]{10}$.
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "YTO", Name = "圆通速递", RegMailNo = "^YT[0-9]{10}$" } };
            try
            {
                WithBackend(() =>
                {
                    // Platform codes 3 and 15.
                    foreach (var p in new[] { new { P = "AL", Code = 3 }, new { P = "DW", Code = 15 } })
                    {
                        // A new trade each run: the local database outlives the run.
                        long tid = 7400000000 + DateTime.Now.Ticks % 100000000;
                        string waybill = "YT" + tid;
                        platforms.Put(p.P, "scan" + p.P, Held(tid.ToString()));
                        TaobaoStatus shop = platforms.Shop(p.P, "scan" + p.P, p.Code);
                        // The waybill printed for the trade, as the program uploads its print marks.
                        Assert.Null(DlgLoadTrades.SubmitUpdateStatus(new List<TopTradeStatus> { new TopTradeStatus { SellerNick = shop.Nick, TradeId = tid, IsExpress = 1, ExpressCompany = "YTO", ExpressCode = waybill, LastUpdate = DateTime.Now } }));
                        FrmImportTaobaoOrder window = new FrmImportTaobaoOrder(null);
                        // The dialog is given the order window as its owner.
                        DlgScanSendGoods dialog = new DlgScanSendGoods(window);
                        dialog.Show();
                        Control barcode = Find<Control>(dialog, "txtBarcode");
                        DataGridView grid = Find<DataGridView>(dialog, "lvWaitSended");
                        // The status cell of the single row; null while the grid has zero rows or
                        // several.
                        Func<string> result = () => grid.Rows.Count == 1 ? grid.Rows[0].Cells["dataGridViewTextBoxColumn5"].Value as string : null;
                        barcode.Text = waybill;
                        // The scanner's Enter.
                        Run(() => typeof(DlgScanSendGoods).GetMethod("txtBarcode_KeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dialog, new object[] { barcode, new KeyPressEventArgs('\r') }),
                            () => result() != null && result().StartsWith("发货"));
                        // The wait stopped on any text starting with 发货, so this checks that it
                        // was the success message.
                        Assert.Equal("发货成功", result());
                        Assert.Equal(tid, ((Trade)grid.Rows[0].Tag).Tid);
                        dialog.Dispose();
                        window.Dispose();
                        JToken held = platforms.Get(p.P, "scan" + p.P)["trades"][tid.ToString()];
                        // The platform holds the trade as shipped, with the scanned waybill as
                        // out_sid.
                        Assert.Equal("WAIT_BUYER_CONFIRM_GOODS", (string)held["status"]);
                        Assert.Equal(waybill, (string)held["out_sid"]);
                        // Locally the trade's IsSendWare flag is now 1.
                        Assert.Equal(1, Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.GetTrade(tid).IsSendWare);
                    }
                });
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
            }
        }
    }
}
