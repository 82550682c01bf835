/*
 * Drives order and waybill windows end to end against a shared platforms fixture: each test seeds
 * a platform shop's data with Put, registers the shop with Shop, works the window through the
 * shared helpers (Find, Click, Run, Wait, Ok), then reads the platform's data back with Get or
 * checks the local database. Process-wide state such as AppCache lists and UserSetting values is
 * saved before a test changes it and put back in a finally block, so later tests see the values
 * they started with. Windows that also post to the backend run inside
 * OrderPlatformTests.WithBackend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json.Linq;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;
using static Tests.WaybillServiceTests;

namespace Tests
{
    // Order and waybill windows that reach the shops (J67, J75, J76, J78, J128, J130, J134), against the platforms'
    // stand-in (and the backend stand-in where the window also posts to it).
    [Collection("Platforms")]
    public class PlatformJobTests
    {
        /// <summary>
        /// One fixture instance is shared by every test in the "Platforms" collection, so the data
        /// each test Puts is keyed by a shop name no other test here uses.
        /// </summary>
        readonly TestPlatforms platforms;

        /// <summary>
        /// xUnit supplies the collection fixture through this constructor; the tests never create
        /// or dispose it themselves.
        /// </summary>
        public PlatformJobTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // A shipped trade of one line as the platform holds it.
        static object Shipped(string tid, string company, string outSid)
        {
            // The anonymous object is passed to Put as is; reading it back through Get, the tests
            // index trades by tid, e.g. ["trades"]["7501"]. The single order line's oid is the tid
            // with "1" appended, so Shipped("7501", …) gives oid "75011".
            return new
            {
                trades = new[]
                {
                    new
                    {
                        tid, status = "WAIT_BUYER_CONFIRM_GOODS", buyer_nick = "buyer" + tid, receiver_name = "张三", receiver_mobile = "13800138000", receiver_state = "浙江省",
                        receiver_city = "杭州市", receiver_district = "西湖区", receiver_address = "文三路100号", company_code = company, out_sid = outSid,
                        orders = new[] { new { oid = tid + "1", num_iid = "501", sku_id = "601", title = "T恤", outer_iid = "TX", outer_sku_id = "TX-R", num = 1, price = "10.00", status = "WAIT_BUYER_CONFIRM_GOODS" } }
                    }
                }
            };
        }

        // The carriers the dialogs offer, with their number formats; put back after.
        static void WithCarriers(Action act)
        {
            // The current list is kept so the finally block can restore it even if an assertion
            // inside act throws.
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            // Only YTO and ZTO are offered. Each RegMailNo demands the carrier's two letters
            // followed by exactly ten digits, so "ZT7501000002" fits ZTO while "YT7501000002" does
            // not.
            AppCache.LogisticsCompanyList = new List<LogisticsCompany>
            {
                new LogisticsCompany { Code = "YTO", Name = "圆通速递", RegMailNo = "^YT[0-9]{10}$" }, new LogisticsCompany { Code = "ZTO", Name = "中通快递", RegMailNo = "^ZT[0-9]{10}$" }
            };
            try
            {
                act();
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
            }
        }

        // J75: DlgChangeCompanyCode changes the carrier and number of a shipped Taobao trade on the platform; a
        // number not in the carrier's format is refused first.
        [Fact]
        public void CarrierAndNumberOfAShippedTradeAreChanged()
        {
            platforms.Put("TB", "tbresend", Shipped("7501", "YTO", "YT7501000001"));
            TaobaoStatus shop = platforms.Shop("TB", "tbresend", 0);
            WithCarriers(() =>
            {
                DlgChangeCompanyCode dialog = new DlgChangeCompanyCode { Trade = new Trade { Tid = 7501, SellerNick = shop.Nick, BuyerNick = "buyer7501", ReceiverName = "张三" }, CompanyCode = "YTO", ExpressCode = "YT7501000001" };
                dialog.Show();
                Find<ComboBox>(dialog, "cmbCompany").SelectedValue = "ZTO";
                Control code = Find<Control>(dialog, "txtExpressCode");
                // "YT7501000002" matches YTO's format, but ZTO is now selected, so the dialog must
                // refuse it and show exactly one message box.
                code.Text = "YT7501000002";
                // Cleared right before the click so a count of 1 can only come from this click.
                boxes.Clear();
                Run(() => Click(dialog, "btnOK"), () => boxes.Count == 1);
                // The refused attempt must leave the dialog without an OK result; the same dialog
                // is reused for the second try.
                Assert.False(Ok(dialog));
                code.Text = "ZT7501000002";
                Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
                Assert.Equal("ZTO", dialog.CompanyCode);
                dialog.Dispose();
            });
            // Read after WithCarriers returns, so the check runs with the original carrier list
            // already restored.
            JToken held = platforms.Get("TB", "tbresend")["trades"]["7501"];
            Assert.Equal("ZTO", (string)held["company_code"]);
            Assert.Equal("ZT7501000002", (string)held["out_sid"]);
        }
        // J76: DlgKsAppendWaybillCode adds a second waybill number to a shipped Kuaishou order; a number too short is
        // refused first.
        [Fact]
        public void KuaishouOrderGetsAnExtraWaybill()
        {
            // Kuaishou trades hold the carrier as the numeric id KuaiShouUtil gives for YTO, not
            // as the code "YTO", so the seeded trade uses that id as its company_code.
            platforms.Put("KS", "ksappend", Shipped("7601", KuaiShouUtil.GetLogisticsId("YTO").ToString(), "YT7601000001"));
            TaobaoStatus shop = platforms.Shop("KS", "ksappend", 12);
            WithCarriers(() =>
            {
                DlgKsAppendWaybillCode dialog = new DlgKsAppendWaybillCode { Trade = new Trade { Tid = 7601, SellerNick = shop.Nick, ReceiverName = "张三" } };
                dialog.Show();
                Find<ComboBox>(dialog, "cmbCompany").SelectedValue = "ZTO";
                Control code = Find<Control>(dialog, "txtExpressCode");
                // "ZT7601" has four digits after the prefix instead of ten, so it fails ZTO's
                // pattern.
                code.Text = "ZT7601";
                boxes.Clear();
                Run(() => Click(dialog, "btnOK"), () => boxes.Count == 1);
                Assert.False(Ok(dialog));
                code.Text = "ZT7601000002";
                Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
                dialog.Dispose();
            });
            JToken held = platforms.Get("KS", "ksappend")["trades"]["7601"];
            // Appending must leave the first waybill in out_sid untouched and add exactly one
            // entry to append_logistics.
            Assert.Equal("YT7601000001", (string)held["out_sid"]);
            Assert.Equal("ZT7601000002", (string)held["append_logistics"].Single()["expressNo"]);
        }
        // J78: DlgEditSkuProperty changes the SKU of a Taobao order line on the platform; a combination the item has
        // no SKU of changes only the local line, once confirmed.
        [Fact]
        public void SkuOfATaobaoOrderLineIsChanged()
        {
            // Builds one platform SKU whose colour value id is the SKU id itself: sku("7812",
            // "蓝色") gives properties_name "1627207:7812:颜色:蓝色;20509:28315:尺码:M" and outer_id
            // "TX-7812". Both SKUs share the size M.
            Func<string, string, object> sku = (id, colour) => new { sku_id = id, properties_name = "1627207:" + id + ":颜色:" + colour + ";20509:28315:尺码:M", quantity = 5, outer_id = "TX-" + id, status = "normal" };
            platforms.Put("TB", "tbsku", new
            {
                trades = new[] { new { tid = "7801", status = "WAIT_SELLER_SEND_GOODS", buyer_nick = "buyer7801", orders = new[] { new { oid = "78011", num_iid = "781", sku_id = "7811", title = "T恤", sku_properties_name = "颜色:红色;尺码:M", outer_sku_id = "TX-7811", num = 1, price = "10.00" } } } },
                items = new[] { new { num_iid = "781", title = "T恤", skus = new[] { sku("7811", "红色"), sku("7812", "蓝色") } } }
            });
            TaobaoStatus shop = platforms.Shop("TB", "tbsku", 0);
            // Each call builds a fresh local order on SKU 7811 and a fresh dialog, so the second
            // call does not start from the first call's edits.
            Func<string, Order> change = colour =>
            {
                Order order = new Order { Oid = 78011, NumIid = 781, Title = "T恤", SkuPropertiesName = "颜色:红色;尺码:M", SkuId = "7811", Num = 1 };
                DlgEditSkuProperty dialog = new DlgEditSkuProperty { Order = order, Nick = shop.Nick };
                // The property table is private, so it is read by reflection; a rename of
                // tbPropertyRows breaks this line at run time, not at compile time.
                XPTable.Models.TableModel rows = (XPTable.Models.TableModel)typeof(DlgEditSkuProperty).GetField("tbPropertyRows", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                // The two rows are the colour and size parsed from "颜色:红色;尺码:M"; the test waits
                // for them before editing.
                Run(dialog.Show, () => rows.Rows.Count == 2);
                // Cell 1 of row 0 holds the colour value; changing it is what selects the new SKU
                // combination.
                rows.Rows[0].Cells[1].Text = colour;
                Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
                dialog.Dispose();
                return order;
            };
            // No seeded SKU is green, so only the local order's properties change and the platform
            // line keeps sku_id 7811.
            Order local = change("绿色");
            Assert.Equal("颜色:绿色;尺码:M", local.SkuPropertiesName);
            Assert.Equal("7811", (string)platforms.Get("TB", "tbsku")["trades"]["7801"]["orders"][0]["sku_id"]);
            // Blue with size M matches SKU 7812, so the platform line takes that SKU id and its
            // outer id "TX-7812".
            Order remote = change("蓝色");
            Assert.Equal("颜色:蓝色;尺码:M", remote.SkuPropertiesName);
            JToken held = platforms.Get("TB", "tbsku")["trades"]["7801"]["orders"][0];
            Assert.Equal("7812", (string)held["sku_id"]);
            Assert.Equal("TX-7812", (string)held["outer_sku_id"]);
        }
        // J128: DlgPrintRearSetting (scan-to-ship's re-print) lists each Cainiao carrier in use with the locked
        // printer and the shop's cloud templates; OK without a template is refused, with one it keeps the carrier's
        // printer and template, which a second opening shows.
        [Fact]
        public void RearPrintSettingsKeepEachCarriersPrinterAndTemplate()
        {
            // The shop list and three settings are saved here and restored in the finally block;
            // the rear-print setting is also written back through SaveSettingValue so the restored
            // value is the one persisted.
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            string carriers = UserSetting.WlbELogistics, printer = UserSetting.DefaultPrinter, saved = UserSetting.ScanPrintRearSetting;
            // The cache is emptied so the only shop the dialog sees is the one Shop registers
            // next.
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            platforms.Put("TB", "tbrear", new { waybill_accounts = new[] { new { cp_code = "ZTO", branch_code = "B1", branch_name = "杭州网点", quantity = 10 } } });
            platforms.Shop("TB", "tbrear", 0);
            // Only ZTO is set as a carrier in use, so the table below has exactly one row, which
            // Single relies on.
            UserSetting.WlbELogistics = "ZTO";
            UserSetting.DefaultPrinter = "PDF";
            UserSetting.ScanPrintRearSetting = string.Empty;
            try
            {
                // The Cainiao tab's state lives in a private object, reached by reflection, whose
                // private fields templates and tbCpTemplateRows are read by name.
                Func<DlgPrintRearSetting, XPTable.Models.Row> open = d =>
                {
                    object cn = typeof(DlgPrintRearSetting).GetField("cnPrintRearSetting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d);
                    Func<string, object> field = name => cn.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cn);
                    // Shown once the shop's templates have come.
                    Run(d.Show, () => ((System.Collections.IList)field("templates")).Count > 0);
                    return ((XPTable.Models.TableModel)field("tbCpTemplateRows")).Rows.Cast<XPTable.Models.Row>().Single();
                };
                DlgPrintRearSetting dialog = new DlgPrintRearSetting();
                XPTable.Models.Row row = open(dialog);
                // Column 0 shows the carrier's name from the cached carrier list and column 1 the
                // default printer set above.
                Assert.Equal(new[] { "中通快递", "PDF" }, new[] { row.Cells[0].Text, row.Cells[1].Text });
                boxes.Clear();
                // No template is chosen yet, so OK must be refused with a single message box.
                Run(() => Click(dialog, "btnOK"), () => boxes.Count == 1);
                Assert.False(Ok(dialog));
                // The template picked in the row's drop-down: its editor keeps the template's id in the cell.
                row.Cells[2].Tag = "1000";
                // Called without Run, and the OK result is asserted immediately, so this accepted
                // click is expected to finish before Click returns.
                Click(dialog, "btnOK");
                Assert.True(Ok(dialog));
                dialog.Dispose();
                // The saved setting is JSON keyed first by tab ("CN") and then by carrier code,
                // each carrier holding its printer and template object.
                JObject setting = JObject.Parse(UserSetting.ScanPrintRearSetting);
                Assert.Equal("PDF", (string)setting["CN"]["ZTO"]["printer"]);
                Assert.Equal("ZTO标准模板", (string)setting["CN"]["ZTO"]["template"]["templateName"]);

                // A new dialog has to read the template back from the saved setting, which proves
                // it was stored, not just held by the first dialog.
                dialog = new DlgPrintRearSetting();
                Assert.Equal("ZTO标准模板", open(dialog).Cells[2].Text);
                dialog.Dispose();
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                UserSetting.WlbELogistics = carriers;
                UserSetting.DefaultPrinter = printer;
                // The assignment's value is also passed on, so the setting is restored both in
                // memory and in saved settings.
                UserSetting.SaveSettingValue("ScanPrintRearSetting", UserSetting.ScanPrintRearSetting = saved);
            }
        }
        // J128 on the Douyin tab: the template drop-down of a carrier the shop has no templates for offers none, also
        // right after another carrier's drop-down was opened, so no other carrier's template can be picked for it.
        [Fact]
        public void RearPrintSettingsOfferADouyinCarrierOnlyItsOwnTemplates()
        {
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            // Only DYELogistics is changed here, so only it is restored in the finally block.
            string carriers = UserSetting.DYELogistics;
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            // The account uses the code "zhongtong", which is the key the dialog's templateMap is
            // waited on, while the carriers in use are given as "ZTO,YTO".
            platforms.Put("DY", "dyrear", new { waybill_accounts = new[] { new { cp_code = "zhongtong", branch_code = "B1", branch_name = "杭州网点", quantity = 10 } } });
            platforms.Shop("DY", "dyrear", 11);
            UserSetting.DYELogistics = "ZTO,YTO";
            try
            {
                using (DlgPrintRearSetting dialog = new DlgPrintRearSetting())
                {
                    object dy = typeof(DlgPrintRearSetting).GetField("dyPrintRearSetting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    Func<string, object> field = name => dy.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dy);
                    // Showing the dialog loads templates asynchronously; the test waits until the
                    // map holds an entry for the only account seeded.
                    Run(dialog.Show, () => ((System.Collections.IDictionary)field("templateMap")).Contains("zhongtong"));
                    XPTable.Models.Row[] rows = ((XPTable.Models.TableModel)field("tbCpTemplateRows")).Rows.Cast<XPTable.Models.Row>().ToArray();
                    // Column 2 has a single editor shared by every row, which is why the row
                    // opened last must not inherit the items of the row opened before it.
                    XPTable.Editors.ComboBoxCellEditor editor = (XPTable.Editors.ComboBoxCellEditor)((XPTable.Models.ColumnModel)field("tbCpTemplateCols")).Columns[2].Editor;
                    // Editing a row's template cell (Ctrl+E) fills the column's one drop-down for that row's carrier.
                    Func<int, int> open = r =>
                    {
                        // The private BeginEditing handler is invoked directly with a null sender
                        // and event arguments naming cell 2 of row r, the same column the editor
                        // belongs to.
                        dy.GetType().GetMethod("grdCpTemplate_BeginEditing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dy, new object[] { null, new XPTable.Events.CellEditEventArgs(rows[r].Cells[2], editor, 2, r) });
                        return editor.Items.Count;
                    };
                    // Rows follow the order of the carriers in DYELogistics: ZTO first, then YTO.
                    Assert.Equal(new[] { "ZTO", "YTO" }, rows.Select(r => (string)r.Cells[0].Tag));
                    // ZTO's row is opened first so that YTO's row, opened second, follows a
                    // drop-down that already had items.
                    Assert.NotEqual(0, open(0));
                    Assert.Equal(0, open(1));
                }
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                UserSetting.SaveSettingValue("DYELogistics", UserSetting.DYELogistics = carriers);
            }
        }
        // J130: 分享网点管理's 新增 opens DlgPublishBranchAdd, which refuses to publish before a branch is found, then
        // lists the chosen shop's Cainiao branches and publishes one with its contact; FrmPublishBranch lists it.
        [Fact]
        public void OwnBranchIsPublished()
        {
            // The one account carries an address, which the list joins as province, city, district
            // and detail into a single cell.
            platforms.Put("TB", "tbshare", new { waybill_accounts = new[] { new { cp_code = "ZTO", branch_code = "B130", branch_name = "西湖网点", quantity = 50, address = new { province = "浙江省", city = "杭州市", district = "西湖区", detail = "文三路1号" } } } });
            TaobaoStatus shop = platforms.Shop("TB", "tbshare", 0);
            OrderPlatformTests.WithBackend(() =>
            {
                Main main = new Main();
                FrmPublishBranch list = new FrmPublishBranch(main);
                // Waits until the main window's status text starts with "共", read through Status.
                Run(list.Show, () => Status(main).StartsWith("共"));
                DataGridView grid = Find<DataGridView>(list, "grdBranchs");
                Form add = null;
                // The third argument receives the dialog the click opens; the test waits until the
                // list grid shows the published branch.
                Run(() => Click(list, "btnAdd"), () => grid.Rows.Count == 1, dialog =>
                {
                    add = dialog;
                    boxes.Clear();
                    // Pressed before any shop is chosen, so exactly one message box must result.
                    Click(dialog, "btnOK");
                    Assert.Single(boxes);
                    ComboBox shops = Find<ComboBox>(dialog, "cmbShop");
                    // FindIndex returns -1 when no option's Value equals the shop's nick, which
                    // would leave no shop selected and the site never loaded.
                    shops.SelectedIndex = shops.Items.Cast<Option>().ToList().FindIndex(o => o.Value == shop.Nick);
                    // Picking a shop loads its branches, so the wait ends once the site combo has
                    // an item selected.
                    Wait(() => Find<ComboBox>(dialog, "cmbSite").SelectedItem != null);
                    Find<Control>(dialog, "txtContact").Text = "李四";
                    Find<Control>(dialog, "txtPhone").Text = "0571-1";
                    Click(dialog, "btnOK");
                });
                // Only the first eight columns are compared; the fourth combines the carrier's
                // name in brackets with the branch name.
                Assert.Equal(new[] { "菜鸟", "ZTO", "B130", "[中通快递]西湖网点", shop.Nick, "浙江省杭州市西湖区文三路1号", "李四", "0571-1" },
                    grid.Rows[0].Cells.Cast<DataGridViewCell>().Take(8).Select(c => (string)c.Value));
                // Left undisposed by the program: under Mono a form finalized after its owner is gone brings the runner down.
                add.Dispose();
                list.Dispose();
                main.Dispose();
            });
        }
        // J67: DlgMultiLoadTrades downloads every enabled shop's orders into the local database, each shop's row
        // showing its progress; a shop whose authorization has lapsed is marked and the dialog stays open with its
        // buttons.
        [Fact]
        public void AllShopsAreDownloadedAndALapsedOneMarked()
        {
            // The remainder keeps tid between 6700000000 and 6799999999, and it changes with the
            // clock, so trades written to the local database by an earlier run at a different tick
            // do not share these ids. The KS trade uses tid + 1.
            long tid = 6700000000 + DateTime.Now.Ticks % 100000000;
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            try
            {
                foreach (string p in new[] { "DY", "KS" })
                {
                    // DY gets trade tid and KS trade tid + 1; each oid is the tid's digits with
                    // "1" appended as text, not added as a number.
                    platforms.Put(p, "multi", new { trades = new[] { new { tid = (p == "DY" ? tid : tid + 1).ToString(), status = "WAIT_SELLER_SEND_GOODS", buyer_nick = "buyer", receiver_name = "张三", orders = new[] { new { oid = (p == "DY" ? tid : tid + 1) + "1", num_iid = "501", sku_id = "601", title = "T恤", outer_sku_id = "TX-R", num = 1, price = "10.00" } } } } });
                }
                platforms.Shop("DY", "multi", 11);
                platforms.Shop("KS", "multi", 12);
                // A lapsed authorization: an expired token and none left to renew it with.
                TaobaoStatus lapsed = platforms.Shop("AL", "multi", 3);
                lapsed.SessionKey = "expired-token";
                lapsed.RefreshToken = null;
                OrderPlatformTests.WithBackend(() =>
                {
                    DlgMultiLoadTrades dialog = new DlgMultiLoadTrades();
                    Control buttons = (Control)typeof(DlgMultiLoadTrades).GetField("pnlButtonBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    // The test waits for the button bar to become visible, which happens here
                    // while the dialog stays open, so Ok is expected false.
                    Run(dialog.Show, () => buttons.Visible);
                    Assert.False(Ok(dialog));
                    XPTable.Models.TableModel rows = (XPTable.Models.TableModel)typeof(DlgMultiLoadTrades).GetField("tbShopRow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    // Rows are keyed by the shop nick in column 0, which has the form
                    // platform:name, and column 2 holds the shop's status text.
                    Assert.Equal("授权已失效，请重新授权", rows.Rows.Cast<XPTable.Models.Row>().Single(r => r.Cells[0].Text == "AL:multi").Cells[2].Text);
                    dialog.Dispose();
                });
            }
            finally
            {
                // The shop list is restored before the database checks, which only read rows the
                // dialog already wrote.
                AppCache.TaobaoStatusList = shops;
            }
            // The stored seller nick shows each trade came down through the shop of the matching
            // platform.
            Assert.Equal("DY:multi", Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTrade(tid).SellerNick);
            Assert.Equal("KS:multi", Evmenia.DranoNo.Windows.Dbase.TBTradeManager.GetTrade(tid + 1).SellerNick);
        }

        // J129: 公司(寄件人)资料 of a Taobao shop without one fills in and saves the shop's default sending address (send_def),
        // not the returns address listed before it.
        [Fact]
        public void SenderProfileTakesTheShopsSendingAddress()
        {
            // Builds one address; send_def and cancel_def are always opposite. The returns address
            // is listed first, so taking the first entry would give the wrong one.
            Func<string, bool, object> address = (addr, send) => new { contact_name = "李四", seller_company = "银狐店", province = "浙江省", city = "杭州市", country = "西湖区", addr, mobile_phone = "13900139000", send_def = send, cancel_def = !send };
            platforms.Put("TB", "tbsender", new { addresses = new[] { address("退货路1号", false), address("发货路2号", true) } });
            TaobaoStatus shop = platforms.Shop("TB", "tbsender", 0);
            List<ShopMail> mails = AppCache.ShopMailList;
            // An empty shop mail cache makes the shop one without a sender profile, which is what
            // triggers the dialog to fill it in.
            AppCache.ShopMailList = new List<ShopMail>();
            try
            {
                OrderPlatformTests.WithBackend(() =>
                {
                    DlgOrganInfo dialog = new DlgOrganInfo { Shop = shop.Nick };
                    // The dialog fills the profile by itself on showing; the wait ends once the
                    // cache holds the shop's mail.
                    Run(dialog.Show, () => AppCache.GetShopMail(shop.Nick) != null);
                    dialog.Dispose();
                    // The backend's stored address joins province, city, district and the street
                    // with '|'; the seeded district comes from the country field.
                    Assert.Equal("浙江省|杭州市|西湖区|发货路2号", ShopMail.ParseJSONArray(Post("ExpressService", "GetShopMailList")).Single(m => m.Shop == shop.Nick).Address);
                });
            }
            finally
            {
                AppCache.ShopMailList = mails;
            }
        }

        // J134: 淘宝寄件: DlgTbPost quotes the shop's carriers for two parcels; 寄件 first has the service agreement
        // signed (DlgTbPostAgreement), then sends both and records each trade's waybill; DlgTbPostList lists the
        // parcels, and one is cancelled through DlgTbPostCancel.
        [Fact]
        public void ParcelsAreSentListedAndOneCancelled()
        {
            // Same scheme as the download test: a tid from the clock and a second trade at tid +
            // 1.
            long tid = 7340000000 + DateTime.Now.Ticks % 100000000;
            platforms.Put("TB", "tbpost", new
            {
                trades = new[] { tid, tid + 1 }.Select(t => new { tid = t.ToString(), status = "WAIT_SELLER_SEND_GOODS", buyer_nick = "buyer", receiver_name = "张三" + (t - tid), receiver_mobile = "13800138000", receiver_state = "浙江省", receiver_city = "杭州市", receiver_district = "西湖区", receiver_address = "文三路100号" }),
                waybill_accounts = new[] { new { cp_code = "ZTO", branch_code = "B1", branch_name = "杭州网点", quantity = 10 } }
            });
            TaobaoStatus shop = platforms.Shop("TB", "tbpost", 0);
            List<ShopMail> mails = AppCache.ShopMailList;
            // Preset sender profile for the shop; sending parcels needs the sender's contact and
            // address.
            AppCache.ShopMailList = new List<ShopMail> { new ShopMail { Shop = shop.Nick, Name = "银狐店", ContactMan = "寄件人", ContactTel = "13900139000", Address = "浙江省|杭州市|西湖区|文三路1号" } };
            try
            {
                List<ExpressMessage> parcels = new[] { tid, tid + 1 }.Select(t => new ExpressMessage { SellerNick = shop.Nick, AllOrderIds = t.ToString(), Weight = "1.5KG", Trade = new Trade { Tid = t, Created = "2026-12-01 10:00:00", Modified = "2026-12-01 10:00:00" } }).ToList();
                DlgTbPost post = new DlgTbPost(parcels);
                XPTable.Models.Table quotes = Find<XPTable.Models.Table>(post, "grdItems");
                // One waybill account is seeded, so the quote table shows a single carrier row.
                Run(post.Show, () => quotes.TableModel.Rows.Count == 1);
                Assert.Equal("10元", quotes.TableModel.Rows[0].Cells[4].Text);
                // Selecting row 0 picks the quoted carrier that 寄件 sends with.
                quotes.TableModel.Selections.AddCell(0, 1);
                // The agreement is signed in its dialog; 寄件 again sends the parcels.
                Form signed = null;
                // The first 寄件 opens the agreement dialog rather than sending; the callback signs
                // it and the test waits until the callback has finished.
                Run(() => Click(post, "btnOK"), () => signed != null, agreement =>
                {
                    Click(agreement, "btnYes");
                    // The agreement is treated as signed once its DialogResult reads No; the test
                    // only waits for that value.
                    Wait(() => agreement.DialogResult == DialogResult.No);
                    signed = agreement;
                });
                signed.Dispose();
                // With the agreement signed, the second 寄件 sends both parcels and closes the
                // dialog with OK.
                Run(() => Click(post, "btnOK"), () => Ok(post));
                Assert.Equal(2, post.SuccessCount);
                post.Dispose();
            }
            finally
            {
                AppCache.ShopMailList = mails;
            }
            JObject held = platforms.Get("TB", "tbpost");
            // The first trade's waybill number is read from the local trade status, then used to
            // look up the platform's record of that waybill.
            string mailNo = Evmenia.DranoNo.Windows.Dbase.TradeStatusManager.GetTrade(tid).ExpressCode;
            Assert.Equal("issued", (string)held["waybills"][mailNo]["status"]);

            DlgTbPostList list = new DlgTbPostList(shop.Nick);
            DataGridView rows = Find<DataGridView>(list, "grdRecords");
            Run(list.Show, () => rows.Rows.Count == 2);
            DataGridViewRow row = rows.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == mailNo);
            // Columns 3, 5, 7, 8 and 9 hold receiver, full address, weight, price and status; the
            // address joins state, city, district and street without separators.
            Assert.Equal(new[] { "张三0", "浙江省杭州市西湖区文三路100号", "1.5KG", "10元", "待揽收" }, new[] { 3, 5, 7, 8, 9 }.Select(i => row.Cells[i].Value.ToString()));
            // Only the row of the first trade is left selected, so the cancel applies to that
            // parcel alone.
            rows.ClearSelection();
            row.Selected = true;
            Form cancelled = null;
            // The cancel button is reached through Item and clicked with PerformClick; the wait
            // ends once that row's status column reads "已取消".
            Run(() => Item(list, "btnCancel").PerformClick(), () => (string)rows.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == mailNo).Cells[9].Value == "已取消", cancel =>
            {
                cancelled = cancel;
                Click(cancel, "btnOK");
            });
            cancelled.Dispose();
            list.Dispose();
            // The platform's record of the same waybill must move from issued to cancelled.
            Assert.Equal("cancelled", (string)platforms.Get("TB", "tbpost")["waybills"][mailNo]["status"]);
        }
    }
}
