using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Top.Api.Domain;
using WebSocketSharp;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // The reference data a fresh start downloads from Taobao (J83, J84), a shop added in 多店铺管理 (J87) and the
    // decryption of masked receivers (J86).
    [Collection("Platforms")]
    public class ReferenceDataTests
    {
        readonly TestPlatforms platforms;

        public ReferenceDataTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        // J84: DlgLogisticsCompany downloads the carriers when none are cached; the ticked ones are those the order
        // window offers, none ticked is refused, all ticked means no limit.
        [Fact]
        public void LogisticsCompaniesAreDownloadedAndTicked()
        {
            List<LogisticsCompany> cached = AppCache.LogisticsCompanyList;
            string enabled = UserSetting.EnableLogisticeCompanyList;
            AppCache.LogisticsCompanyList = null;
            try
            {
                DlgLogisticsCompany dialog = new DlgLogisticsCompany();
                CheckedListBox list = Field<CheckedListBox>(dialog, "lstCompany");
                Run(dialog.Show, () => list.Items.Count > 0);
                Assert.Contains("中通快递", list.Items.Cast<string>());
                Assert.Contains("圆通速递", list.Items.Cast<string>());
                for (int i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, false);
                boxes.Clear();
                Run(() => Field<Button>(dialog, "btnOK").PerformClick(), () => boxes.Count == 1);
                Assert.False(Ok(dialog));
                foreach (string name in new[] { "中通快递", "圆通速递" }) list.SetItemChecked(list.Items.IndexOf(name), true);
                Field<Button>(dialog, "btnOK").PerformClick();
                Assert.True(Ok(dialog));
                // Of the downloaded carriers (other settings may add their own after them).
                Assert.Equal(new[] { "ZTO", "YTO" }, AppCache.EnableLogisticsCompanyList.Select(c => c.Code).Where(c => AppCache.LogisticsCompanyList.Any(l => l.Code == c)));
                dialog.Dispose();

                dialog = new DlgLogisticsCompany();
                dialog.Show();
                Field<Button>(dialog, "btnAll").PerformClick();
                Field<Button>(dialog, "btnOK").PerformClick();
                Assert.True(AppCache.LogisticsCompanyList.All(l => AppCache.EnableLogisticsCompanyList.Contains(l)));
                dialog.Dispose();
            }
            finally
            {
                AppCache.LogisticsCompanyList = cached;
                UserSetting.EnableLogisticeCompanyList = enabled;
            }
        }

        // J83: DlgSelectArea downloads the provinces when no area map is kept, turns the ticked ones and the words into
        // the order window's filter, saves a custom area through DlgCustomArea and shows it ticked the next time.
        [Fact]
        public void AreaFilterIsChosenAndSavedAsCustomArea()
        {
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            List<Area> cached = AppCache.AreaMap;
            AppCache.AreaMap = null;
            File.Delete(FrmImportTaobaoOrder.AreaMapDatPath);
            // A new set each run: the local database outlives a run.
            string title = "江浙" + System.DateTime.Now.Ticks, names = "江苏省,浙江省;排除(西湖," + title + ")";
            try
            {
                DlgSelectArea dialog = new DlgSelectArea();
                CheckedListBox list = Field<CheckedListBox>(dialog, "chkList");
                Run(dialog.Show, () => list.Items.Contains("浙江省"));
                Assert.Equal(31, list.Items.OfType<string>().Count(n => n != "全部地区"));
                Assert.True(File.Exists(FrmImportTaobaoOrder.AreaMapDatPath));
                boxes.Clear();
                Run(() => Field<Button>(dialog, "btnOK").PerformClick(), () => boxes.Count == 1);
                Assert.False(Ok(dialog));

                list.SetItemChecked(list.Items.IndexOf("浙江省"), true);
                list.SetItemChecked(list.Items.IndexOf("江苏省"), true);
                Field<ComboBox>(dialog, "cmbInclude").SelectedValue = "排除";
                Field<TextBox>(dialog, "txtInclude").Text = "西湖，" + title;
                Run(() => typeof(DlgSelectArea).GetMethod("btnCustom_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, null }),
                    () => list.Items.Count > 0 && list.Items[1] is Evmenia.DranoNo.Windows.Entities.CustomArea, custom =>
                    {
                        custom.Controls.Find("txtTitle", true)[0].Text = title;
                        ((Button)custom.Controls.Find("btnOK", true)[0]).PerformClick();
                    });
                Field<Button>(dialog, "btnOK").PerformClick();
                Assert.True(Ok(dialog));
                Assert.Equal(names, dialog.AreaNames);
                dialog.Dispose();

                dialog = new DlgSelectArea { AreaNames = names };
                dialog.Show();
                list = Field<CheckedListBox>(dialog, "chkList");
                // The saved set is ticked in place of its provinces.
                Assert.Contains("[" + title + "]", list.CheckedItems.Cast<object>().Select(i => i.ToString()));
                Assert.Empty(list.CheckedItems.OfType<string>());
                dialog.Dispose();
            }
            finally
            {
                AppCache.AreaMap = cached;
            }
        }

        // J87: DlgAddShop adds a WeChat shop with the code its authorization gave: the backend exchanges it at the
        // platform and registers the shop; a code given for another shop is refused.
        [Fact]
        public void WeChatShopIsAddedWithItsAuthorizationCode()
        {
            string address = Utility.HttpServerAddress;
            Users user = Utility.Ticket;
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            List<SystemSetting> settings = AppCache.SystemSettingList;
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            TestServer server = new TestServer();
            try
            {
                SignIn("admin", "Admin@123");
                Post("SecurityService", "SetSettingValue", "WXApiProxyUrl", platforms.Base + "/wx");
                foreach (string code in new[] { "wxother1", "wxshop01" })
                {
                    DlgAddShop dialog = new DlgAddShop();
                    dialog.Show();
                    Find<ComboBox>(dialog, "cmbPlatform").SelectedValue = "WX";
                    Find<Control>(dialog, "txtNick").Text = "wxshop01";
                    Find<Control>(dialog, "txtAuthCode").Text = code;
                    boxes.Clear();
                    Run(() => Click(dialog, "btnOK"), () => Ok(dialog) || boxes.Count > 0);
                    Assert.Equal(code == "wxshop01", Ok(dialog));
                    dialog.Dispose();
                }
                // Registered at the backend: the next sign-in lists it.
                SignIn("admin", "Admin@123");
                Assert.Equal(14, Assert.Single(AppCache.TaobaoStatusList, s => s.Nick.StartsWith("WX:wxshop01|")).Platform);
            }
            finally
            {
                server.Dispose();
                Utility.HttpServerAddress = address;
                Utility.Ticket = user;
                AppCache.TaobaoStatusList = shops;
                // Signing in took the backend's settings; the platforms' gateways read theirs when first used.
                AppCache.SystemSettingList = settings;
            }
        }

        // J86: two Douyin trades come with their receivers encrypted; downloaded, stored and listed masked by the order
        // window, they are decrypted through DlgDyOrderDecrypt's web page, whose part the test plays on
        // the program's WebSocket server: ready, each receiver decrypted by Douyin with the shop's MC token and sent back,
        // close. A reply the dialog cannot read is shown as an error and changes nothing.
        [Fact]
        public void DouyinReceiversAreDecryptedThroughTheWebPage()
        {
            long first = System.DateTime.Now.Ticks % 100000000 * 10 + 1;
            long[] tids = { first, first + 1 };
            platforms.Put("DY", "dydecrypt", new
            {
                trades = tids.Select((tid, i) => new
                {
                    tid = tid.ToString(), oaid = "oa" + tid, receiver_name = "李四" + i, receiver_mobile = "1390000000" + i, receiver_state = "浙江省", receiver_city = "杭州市",
                    receiver_district = "西湖区", receiver_address = "文三路" + i + "号", orders = new[] { new { num_iid = "501", title = "T恤", num = 1, price = "10.00" } }
                })
            });
            TaobaoStatus shop = platforms.Shop("DY", "dydecrypt", 11);
            string error;
            TBTradeManager.SaveTrades(DouYinUtil.RequestTradesV2(shop.Nick, shop.SessionKey, System.DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"), System.DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss"), null, out error));
            // The order window lists them as it reads them from the local database.
            FrmImportTaobaoOrder window = OrderPlatformTests.Window(shop.Nick, tids.Select(TBTradeManager.GetTrade).ToList());
            List<Trade> trades = Find<DataGridView>(window, "lvWaitSended").Rows.Cast<DataGridViewRow>().Select(r => (Trade)r.Tag).Where(t => tids.Contains(t.Tid)).OrderBy(t => t.Tid).ToList();
            window.Dispose();
            Assert.Equal(new[] { "139****0000", "139****0001" }, trades.Select(t => t.ReceiverMobile));

            DlgDyOrderDecrypt dialog = new DlgDyOrderDecrypt(trades);
            Assert.Equal(2, DlgDyOrderDecrypt.TradeListSize);
            dialog.Show();
            // The button starts the server and opens the page's address, which no browser takes here (Mono's Process.Start
            // opens no URL).
            Field<Button>(dialog, "btnDecrypt").PerformClick();
            string address = Field<TextBox>(dialog, "txtPage").Text;
            List<string> received = new List<string>();
            using (WebSocket page = new WebSocket("ws://127.0.0.1:8593/" + address.Substring(address.IndexOf("sessionId=") + 10)))
            {
                page.OnMessage += (sender, e) => { lock (received) received.Add(e.Data); };
                page.Connect();
                page.Send("ready");
                Run(() => { }, () => received.Count == 1);
                page.Send("{\"dy_client_decrypt_response\":{\"orderId\":\"x\",\"receiver\":\"13900000000\"}}");
                Run(() => { }, () => Field<Label>(dialog, "labProgressMsg").Text.StartsWith("返回数据异常"));
                foreach (JToken trade in JObject.Parse(received[0])["dy_client_decrypt_request"]["trades"])
                {
                    NameValueCollection form = new NameValueCollection { { "token", (string)trade["token"] }, { "order_id", (string)trade["orderId"] } };
                    JObject data = (JObject)JObject.Parse(Encoding.UTF8.GetString(new WebClient().UploadValues(platforms.Base + "/dy/mc/decrypt", form)))["data"];
                    string region = string.Join(" ", new[] { "province", "city", "town", "street" }.Select(n => (string)data["post_addr"][n]["name"]).Where(n => !string.IsNullOrEmpty(n)));
                    string receiver = data["post_tel"] + " " + data["post_receiver"] + " " + region + " " + data["post_addr"]["detail"];
                    page.Send(new JObject { ["dy_client_decrypt_response"] = new JObject { ["orderId"] = trade["orderId"], ["receiver"] = receiver } }.ToString(Formatting.None));
                }
                Run(() => { }, () => received.Count == 3);
                Assert.Equal(2, (int)JObject.Parse(received[2])["feedback"]["finishCount"]);
                page.Send("close");
                Run(() => { }, () => Ok(dialog));
            }
            dialog.Close();
            dialog.Dispose();
            Assert.Equal(new[] { "13900000000 李四0 文三路0号", "13900000001 李四1 文三路1号" }, trades.Select(t => t.ReceiverMobile + " " + t.ReceiverName + " " + t.ReceiverAddress));
        }
    }
}