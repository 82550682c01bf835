using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;
using Evmenia.DranoNo.Windows.Reports.WX;
using Evmenia.DranoNo.Windows.WinForms;
using Jayrock.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The platforms' e-waybills (J108-J113) as the print dialogs get and cancel them: two numbers drawn on the shop's
    // waybill account come in sequence, the account's quantity falls by two, and the cancel of the first is recorded.
    [Collection("Platforms")]
    public class EWaybillTests
    {
        readonly TestPlatforms platforms;

        public EWaybillTests(TestPlatforms platforms)
        {
            this.platforms = platforms;
        }

        // The shop with a waybill account of 10 numbers at carrier cp.
        TaobaoStatus Shop(string p, string shop, int code, string cp)
        {
            platforms.Put(p, shop, new { waybill_accounts = new[] { new { cp_code = cp, branch_code = "B1", branch_name = "杭州网点", quantity = 10, address = new { province = "浙江省", city = "杭州市", district = "西湖区", detail = "文三路1号" } } } });
            return platforms.Shop(p, shop, code);
        }

        static JsonObject J(string json)
        {
            JsonObject o = new JsonObject();
            o.Import(new JsonTextReader(new StringReader(json)));
            return o;
        }

        // Two numbers in sequence; after the first is cancelled: 9 left (10 - 2 + 1 given back), one cancel recorded.
        void AssertIssuedAndCancelled(string p, string shop, string first, string second)
        {
            Assert.True(long.Parse(first.Substring(first.Length - 10)) < long.Parse(second.Substring(second.Length - 10)));
            JObject held = platforms.Get(p, shop);
            JToken account = held["waybill_accounts"][0];
            Assert.Equal(2, (int)account["allocated_quantity"]);
            Assert.Equal(9, (int)account["quantity"]);
            Assert.Equal(1, (int)account["cancel_quantity"]);
            Assert.Equal("cancelled", (string)held["waybills"][first]["status"]);
            Assert.Equal("issued", (string)held["waybills"][second]["status"]);
        }

        [Fact]
        public void PinduoduoWaybillIsDrawnAndCancelled()
        {
            TaobaoStatus shop = Shop("PD", "pdw", 8, "ZTO");
            PinDuoDuoUtil.WaybillApplyNewRequest req = new PinDuoDuoUtil.WaybillApplyNewRequest { wp_code = "ZTO", sender = new PinDuoDuoUtil.WaybillUserInfo { name = "寄件人", mobile = "13800138000", address = new PinDuoDuoUtil.WaybillAddress { province = "浙江省", city = "杭州市", district = "西湖区", detail = "文三路1号" } } };
            foreach (string tid in new[] { "231213-1", "231213-2" })
            {
                req.trade_order_info_dtos.Add(new PinDuoDuoUtil.TradeOrderInfoDto { object_id = tid, order_info = new PinDuoDuoUtil.WaybillOrderInfo { order_channels_type = "PDD", trade_order_list = new List<string> { tid } }, package_info = new PinDuoDuoUtil.WaybillPackageInfo { id = tid }, recipient = req.sender, user_id = shop.UserId });
            }
            string error;
            JsonArray modules = PinDuoDuoUtil.RequestWaybillBatch(shop.Nick, shop.SessionKey, req, null, out error);
            Assert.Null(error);
            string[] codes = modules.Cast<JsonObject>().Select(m => (string)m["waybill_code"]).ToArray();
            Assert.Null(PinDuoDuoUtil.RequestCancelWaybillV2(shop.Nick, shop.SessionKey, "ZTO", codes[0], null));
            AssertIssuedAndCancelled("PD", "pdw", codes[0], codes[1]);
        }

        [Fact]
        public void DouyinWaybillIsDrawnAndCancelled()
        {
            TaobaoStatus shop = Shop("DY", "dyw", 11, "zhongtong");
            JsonObject data = J("{\"logistics_code\":\"zhongtong\",\"sender_info\":{\"contact\":{\"name\":\"寄件人\"}},\"order_infos\":[{\"order_id\":\"9001\",\"receiver_info\":{}},{\"order_id\":\"9002\",\"receiver_info\":{}}]}");
            string error;
            JsonArray infos = DouYinUtil.PostWaybillCreate(shop.SessionKey, data, null, out error);
            Assert.Null(error);
            string[] codes = infos.Cast<JsonObject>().Select(m => (string)m["track_no"]).ToArray();
            Assert.Null(DouYinUtil.PostWaybillCancel(shop.SessionKey, "zhongtong", codes[0], null));
            AssertIssuedAndCancelled("DY", "dyw", codes[0], codes[1]);
        }

        [Fact]
        public void KuaishouWaybillIsDrawnAndCancelled()
        {
            TaobaoStatus shop = Shop("KS", "ksw", 12, "ZTO");
            JsonArray datas = new JsonArray();
            datas.Add(J("{\"expressCompanyCode\":\"ZTO\",\"requestId\":\"r1\",\"tradeOrderCode\":\"9101\",\"netSiteCode\":\"B1\"}"));
            datas.Add(J("{\"expressCompanyCode\":\"ZTO\",\"requestId\":\"r2\",\"tradeOrderCode\":\"9102\",\"netSiteCode\":\"B1\"}"));
            string error;
            JsonArray results = KuaiShouUtil.WaybillCreate(shop.SessionKey, datas, null, out error);
            Assert.Null(error);
            string[] codes = results.Cast<JsonObject>().Select(m => (string)((JsonArray)m["data"]).GetObject(0)["waybillCode"]).ToArray();
            Assert.Null(KuaiShouUtil.WaybillCancel(shop.SessionKey, "ZTO", codes[0], null));
            AssertIssuedAndCancelled("KS", "ksw", codes[0], codes[1]);
        }

        [Fact]
        public void XiaohongshuWaybillIsDrawnAndCancelled()
        {
            TaobaoStatus shop = Shop("HS", "hsw", 13, "ZTO");
            JsonObject req = J("{\"cpCode\":\"ZTO\",\"sender\":{\"name\":\"寄件人\"},\"tradeOrderInfoList\":[{\"objectId\":\"1\",\"orderInfo\":{\"tradeOrderList\":[\"P9201\"]},\"recipient\":{}},{\"objectId\":\"2\",\"orderInfo\":{\"tradeOrderList\":[\"P9202\"]},\"recipient\":{}}]}");
            string error;
            JsonArray list = XiaoHongShuUtil.WaybillCreate(shop.SessionKey, req, null, out error);
            Assert.Null(error);
            string[] codes = list.Cast<JsonObject>().Select(m => (string)m["waybillCode"]).ToArray();
            Assert.Null(XiaoHongShuUtil.WaybillCancel(shop.SessionKey, "ZTO", codes[0], 0, null));
            AssertIssuedAndCancelled("HS", "hsw", codes[0], codes[1]);
        }

        [Fact]
        public void Alibaba1688WaybillIsDrawnAndCancelled()
        {
            TaobaoStatus shop = Shop("AL", "alw", 3, "ZTO");
            JsonObject req = J("{\"cpCode\":\"ZTO\",\"sender\":{\"name\":\"寄件人\"},\"tradeOrderInfoDTOs\":[{\"objectId\":\"1\",\"orderInfo\":{\"tradeOrderList\":[\"9301\"]},\"recipient\":{}},{\"objectId\":\"2\",\"orderInfo\":{\"tradeOrderList\":[\"9302\"]},\"recipient\":{}}]}");
            ResponseError error;
            JsonArray modules = AlibabaUtil.RequestWaybillApplyNew(shop.SessionKey, req, out error);
            Assert.NotNull(modules);
            string[] codes = modules.Cast<JsonObject>().Select(m => (string)m["waybillCode"]).ToArray();
            string cancelError;
            Assert.True(AlibabaUtil.RequestWaybillCancel(shop.SessionKey, J("{\"cpCode\":\"ZTO\",\"waybillCode\":\"" + codes[0] + "\"}"), out cancelError), cancelError);
            AssertIssuedAndCancelled("AL", "alw", codes[0], codes[1]);
        }

        // DlgPrintWX and DlgPrintJDAlpha (J113) as their 生成 and 取消 buttons run them on the checked rows.
        static List<ExpressMessage> Orders(string nick, string first, string second)
        {
            return new[] { first, second }.Select(id => new ExpressMessage { SellerNick = nick, OrderId = id, ReceiverName = "张三", ReceiverMobile = "13800138000", ReceiverProvince = "浙江省", ReceiverCity = "杭州市", ReceiverTown = "西湖区", ReceiverAddress = "文三路100号" }).ToList();
        }

        static void DrawAndCancelFirst(DlgPrintExpressBase dlg, List<ExpressMessage> list)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            Dictionary<ExpressMessage, string> errors = (Dictionary<ExpressMessage, string>)dlg.GetType().GetMethod("CreateWaybills", flags).Invoke(dlg, new object[] { list });
            Assert.All(errors.Values, Assert.Null);
            Assert.Null(dlg.GetType().GetMethod("CancelWaybill", flags).Invoke(dlg, new object[] { list[0] }));
        }

        [Fact]
        public void WeChatShopWaybillIsDrawnAndCancelled()
        {
            WXBase wx = WXBase.CreateInstance("ZTO");
            TaobaoStatus shop = Shop("WX", "wxw", 14, wx.WpCode);
            List<ExpressMessage> list = Orders(shop.Nick, "9401", "9402");
            using (DlgPrintWX dlg = new DlgPrintWX(wx, list))
            {
                DrawAndCancelFirst(dlg, list);
            }
            AssertIssuedAndCancelled("WX", "wxw", list[0].ExpressCode, list[1].ExpressCode);
        }

        [Fact]
        public void JdAlphaWaybillIsDrawnAndCancelled()
        {
            JDAlphaBase alpha = JDAlphaBase.CreateInstance("ZTO");
            TaobaoStatus shop = Shop("JD", "jdw", 2, alpha.AlphaCode);
            List<ExpressMessage> list = Orders(shop.Nick, "9501", "9502");
            using (DlgPrintJDAlpha dlg = new DlgPrintJDAlpha(alpha, list))
            {
                DrawAndCancelFirst(dlg, list);
            }
            AssertIssuedAndCancelled("JD", "jdw", list[0].ExpressCode, list[1].ExpressCode);
        }

        // J108, J110-J112: the print dialogs of 1688, Douyin, Kuaishou and Xiaohongshu, opened on two trades of a shop with
        // a waybill account, list the platform's print templates for the carrier (the designer entry last) and, for
        // 1688, the account's branch and sending address from its subscription.
        [Fact]
        public void PrintDialogsListThePlatformsTemplates()
        {
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            // The trades as the order window hands them to 打印快递单.
            System.Func<TaobaoStatus, List<ExpressMessage>> orders = shop => new[] { 9601L, 9602L }.Select(tid => FrmImportTaobaoOrder.ExportToPrint(new Top.Api.Domain.Trade
            {
                Tid = tid, SellerNick = shop.Nick, BuyerNick = "买家" + tid, ReceiverName = "张三", ReceiverMobile = "13800138000", ReceiverState = "浙江省", ReceiverCity = "杭州市",
                ReceiverDistrict = "西湖区", ReceiverAddress = "文三路100号", Num = 1, Status = "WAIT_SELLER_SEND_GOODS",
                Orders = new List<Top.Api.Domain.Order> { new Top.Api.Domain.Order { Tid = tid, Oid = tid * 10, Title = "T恤", Num = 1, Status = "WAIT_SELLER_SEND_GOODS" } }
            }, null)).ToList();
            System.Windows.Forms.Form[] dialogs =
            {
                new DlgPrintAL(Evmenia.DranoNo.Windows.Reports.WLB.WlbBase.CreateInstance("ZTO"), orders(Shop("AL", "alt", 3, "ZTO"))),
                new DlgPrintDY(Evmenia.DranoNo.Windows.Reports.DY.DYBase.CreateInstance("ZTO"), orders(Shop("DY", "dyt", 11, "zhongtong"))),
                new DlgPrintKS(Evmenia.DranoNo.Windows.Reports.KS.KSBase.CreateInstance("ZTO"), orders(Shop("KS", "kst", 12, "ZTO"))),
                new DlgPrintXHS(Evmenia.DranoNo.Windows.Reports.XHS.XHSBase.CreateInstance("ZTO"), orders(Shop("HS", "hst", 13, "zto"))),
            };
            // The platforms' print components (stubs/PrintHost), which the dialogs look for on opening.
            string printed = Path.Combine(Path.GetTempPath(), "printed-" + System.Guid.NewGuid().ToString("N"));
            System.Diagnostics.Process host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/PrintHost/bin/Debug/PrintHost.exe")) + "\" \"" + printed + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            host.StandardOutput.ReadLine();
            try
            {
            foreach (System.Windows.Forms.Form dialog in dialogs)
            {
                System.Windows.Forms.ComboBox templates = (System.Windows.Forms.ComboBox)dialog.Controls.Find("cmbTemplate", true)[0];
                BasicDataTests.Run(dialog.Show, () => templates.Items.Count > 1);
                Assert.Contains(templates.Items.Cast<object>(), t => templates.GetItemText(t).ToLower().Contains("zto") || templates.GetItemText(t).Contains("zhongtong"));
                if (dialog is DlgPrintAL)
                {
                    System.Windows.Forms.ComboBox sites = (System.Windows.Forms.ComboBox)dialog.Controls.Find("cmbSite", true)[0];
                    BasicDataTests.Run(() => { }, () => sites.Items.Count > 0);
                    Assert.Contains("文三路1号", sites.GetItemText(sites.Items[0]));
                }
                dialog.Dispose();
            }
            }
            finally
            {
                host.Kill();
                host.WaitForExit();
                Directory.Delete(printed, true);
            }
        }

        // The platforms' print components (stubs/PrintHost) for act, given the folder they keep their tasks in.
        static void WithPrintHost(System.Action<string> act)
        {
            string printed = Path.Combine(Path.GetTempPath(), "printed-" + System.Guid.NewGuid().ToString("N"));
            System.Diagnostics.Process host = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/PrintHost/bin/Debug/PrintHost.exe")) + "\" \"" + printed + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Its last line at start says the Yunda print service, started after the components, listens.
            while (!host.StandardOutput.ReadLine().StartsWith("PrintHost yunda"))
            {
            }
            try
            {
                act(printed);
            }
            finally
            {
                host.Kill();
                host.WaitForExit();
                Directory.Delete(printed, true);
            }
        }

        // A trade to ship (weighed) of each shop given, as the order window hands them to 打印快递单.
        static List<ExpressMessage> Trades(params TaobaoStatus[] shops)
        {
            long first = System.DateTime.Now.Ticks % 100000000 * 10 + 1;
            return shops.Select((shop, i) => FrmImportTaobaoOrder.ExportToPrint(new Top.Api.Domain.Trade
            {
                Tid = first + i, SellerNick = shop.Nick, TradeFrom = shop.Nick.Split(':')[0], BuyerNick = "买家" + i, ReceiverName = "张三", ReceiverMobile = "13800138000", ReceiverState = "浙江省",
                ReceiverCity = "杭州市", ReceiverDistrict = "西湖区", ReceiverAddress = "文三路100号", AvailableConfirmFee = "0.5", Num = 1, Status = "WAIT_SELLER_SEND_GOODS",
                Orders = new List<Top.Api.Domain.Order> { new Top.Api.Domain.Order { Tid = first + i, Oid = (first + i) * 10, Title = "T恤", Num = 1, Status = "WAIT_SELLER_SEND_GOODS" } }
            }, null)).ToList();
        }

        // A print dialog opened on the trades (answer has the windows it opens meanwhile) draws their waybills (生成面单) and
        // prints them (打印) until the component's notice marks them printed; the component's one task, whose documents are
        // the waybills.
        static JObject DrawAndPrint(System.Windows.Forms.Form dialog, string cp, string folder, System.Action<System.Windows.Forms.Form> answer = null)
        {
            System.Windows.Forms.ComboBox templates = BasicDataTests.Find<System.Windows.Forms.ComboBox>(dialog, "cmbTemplate");
            System.Windows.Forms.DataGridView grid = BasicDataTests.Find<System.Windows.Forms.DataGridView>(dialog, "grdTrades");
            // The trades, the templates and the branches each come from a worker of their own: wait for all of them.
            System.Func<bool> idle = () => dialog.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Select(f => f.GetValue(dialog)).OfType<System.ComponentModel.BackgroundWorker>().All(w => !w.IsBusy);
            BasicDataTests.Run(dialog.Show, () => templates.Items.Count > 1 && grid.Rows.Count > 0 && idle(), answer);
            System.Func<string[]> codes = () => grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => (string)r.Cells["colMainNo"].Value).ToArray();
            BasicDataTests.Run(() => BasicDataTests.Click(dialog, "btnCreate"), () => codes().All(c => !string.IsNullOrEmpty(c)));
            System.DateTime start = System.DateTime.Now.AddSeconds(-1);
            BasicDataTests.Run(() => BasicDataTests.Click(dialog, "btnPrint"), () => codes().All(c => Evmenia.DranoNo.Windows.Dbase.WlbWaybillCodeV2Manager.FindCodeByCode(cp, c).Printed > start));
            JObject task = JObject.Parse(File.ReadAllText(Directory.GetFiles(folder).Single()));
            Assert.Equal(codes(), task["documents"].Select(d => (string)d["documentID"]));
            return task;
        }

        // J112: DlgPrintXHS on two trades of a Xiaohongshu shop (weighed, as the order window hands them over) draws their
        // waybills (生成面单) and prints them (打印): the print component's notice marks the waybills printed, and its task
        // has a document per waybill carrying the print data the platform gives for it.
        [Fact]
        public void XiaohongshuLabelsArePrinted()
        {
            TaobaoStatus shop = Shop("HS", "hsp", 13, "zto");
            WithPrintHost(printed =>
            {
                using (DlgPrintXHS dialog = new DlgPrintXHS(Evmenia.DranoNo.Windows.Reports.XHS.XHSBase.CreateInstance("ZTO"), Trades(shop, shop)))
                {
                    JObject task = DrawAndPrint(dialog, "ZTO", Path.Combine(printed, "xiaohongshu"));
                    foreach (JToken document in task["documents"])
                    {
                        string error;
                        JsonObject issued = XiaoHongShuUtil.WaybillQuery(shop.SessionKey, "zto", (string)document["documentID"], 1, out error);
                        Assert.Equal((string)JObject.Parse((string)issued["printData"])["encryptedData"], (string)document["contents"][0]["encryptedData"]);
                    }
                }
            });
        }

        // J110: DlgPrintDY prints the two trades' waybills with the print data Douyin gives for them (logistics.waybillApply):
        // each document carries its encrypted data and signature.
        [Fact]
        public void DouyinLabelsArePrinted()
        {
            TaobaoStatus shop = Shop("DY", "dyp", 11, "zhongtong");
            WithPrintHost(printed =>
            {
                using (DlgPrintDY dialog = new DlgPrintDY(Evmenia.DranoNo.Windows.Reports.DY.DYBase.CreateInstance("ZTO"), Trades(shop, shop)))
                {
                    JObject task = DrawAndPrint(dialog, "ZTO", Path.Combine(printed, "douyin"));
                    string error;
                    JsonArray issued = DouYinUtil.RequestWaybillPrintData(shop.SessionKey, "zhongtong", task["documents"].Select(d => (string)d["documentID"]).ToList(), out error);
                    Assert.Null(error);
                    Assert.Equal(2, issued.Count);
                    foreach (JsonObject w in issued)
                    {
                        JToken content = task["documents"].Single(d => (string)d["documentID"] == (string)w["track_no"])["contents"][0];
                        Assert.Equal((string)w["print_data"], (string)content["encryptedData"]);
                        Assert.Equal((string)w["sign"], (string)content["signature"]);
                    }
                }
            });
        }

        // J110: DlgPrintDY on one trade copied into two packages (复制 2份, which draws their waybills): 取消 with both rows
        // checked cancels both packages' waybills.
        [Fact]
        public void DouyinPackagesOfOneTradeAreBothCancelled()
        {
            TaobaoStatus shop = Shop("DY", "dyc", 11, "zhongtong");
            WithPrintHost(printed =>
            {
                using (DlgPrintDY dialog = new DlgPrintDY(Evmenia.DranoNo.Windows.Reports.DY.DYBase.CreateInstance("ZTO"), Trades(shop)))
                {
                    System.Windows.Forms.ComboBox templates = BasicDataTests.Find<System.Windows.Forms.ComboBox>(dialog, "cmbTemplate");
                    System.Windows.Forms.DataGridView grid = BasicDataTests.Find<System.Windows.Forms.DataGridView>(dialog, "grdTrades");
                    System.Func<string[]> codes = () => grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => (string)r.Cells["colMainNo"].Value).ToArray();
                    BasicDataTests.Run(dialog.Show, () => templates.Items.Count > 1 && grid.Rows.Count > 0);
                    BasicDataTests.Run(() => BasicDataTests.Item(dialog, "menuCopy2").PerformClick(), () => codes().Length == 2 && codes().All(c => !string.IsNullOrEmpty(c)));
                    string[] drawn = codes();
                    Assert.NotEqual(drawn[0], drawn[1]);
                    BasicDataTests.Run(() => BasicDataTests.Click(dialog, "btnCancel"), () => codes().All(string.IsNullOrEmpty));
                    JObject held = platforms.Get("DY", "dyc");
                    Assert.All(drawn, c => Assert.Equal("cancelled", (string)held["waybills"][c]["status"]));
                }
            });
        }

        // J109: DlgPrintPDDV2 finds the print component current (no notice to update it), so it asks PDD for encrypted print
        // data and prints each waybill with the data PDD gives for it.
        [Fact]
        public void PinduoduoLabelsArePrinted()
        {
            TaobaoStatus shop = Shop("PD", "pdp", 8, "ZTO");
            WithPrintHost(printed =>
            {
                // The component's version, which the dialog reads once PDD's templates are in, as after an earlier print: the
                // dialog asks for it on opening, but the platform's answers here may come first.
                PDDPrinterManager.InitLibrary();
                PDDPrinterManager.TestConnect();
                BasicDataTests.Run(() => { }, () => PDDPrinterManager.Version != "0.1.0.0");
                BasicDataTests.boxes.Clear();
                try
                {
                    using (DlgPrintPDDV2 dialog = new DlgPrintPDDV2(Evmenia.DranoNo.Windows.Reports.PDD.PDDBase.CreateInstance("ZTO"), Trades(shop, shop)))
                    {
                        JObject task = DrawAndPrint(dialog, "ZTO", Path.Combine(printed, "pdd"));
                        Assert.Empty(BasicDataTests.boxes);
                        foreach (JToken document in task["documents"])
                        {
                            string error;
                            JsonObject issued = PinDuoDuoUtil.RequestQueryWaybill(shop.Nick, shop.SessionKey, "ZTO", (string)document["documentID"], out error);
                            Assert.Equal((string)J((string)issued["print_data"])["encryptedData"], (string)document["contents"][0]["encryptedData"]);
                        }
                    }
                }
                finally
                {
                    PDDPrinterManager.Dispose();
                    PDDPrinterManager.Version = "0.1.0.0";
                }
            });
        }

        // J111: DlgPrintKS on a Kuaishou trade whose receiver gives a landline and no mobile: 生成面单 draws its waybill and
        // keeps it with the landline.
        [Fact]
        public void KuaishouLandlineOnlyTradeGetsItsWaybill()
        {
            TaobaoStatus shop = Shop("KS", "ksm", 12, "ZTO");
            List<ExpressMessage> list = Trades(shop);
            list[0].Trade.ReceiverPhone = list[0].ReceiverTel = "0571-88886666";
            list[0].Trade.ReceiverMobile = list[0].ReceiverMobile = null;
            WithPrintHost(printed =>
            {
                using (DlgPrintKS dialog = new DlgPrintKS(Evmenia.DranoNo.Windows.Reports.KS.KSBase.CreateInstance("ZTO"), list))
                {
                    System.Windows.Forms.ComboBox templates = BasicDataTests.Find<System.Windows.Forms.ComboBox>(dialog, "cmbTemplate");
                    System.Windows.Forms.DataGridView grid = BasicDataTests.Find<System.Windows.Forms.DataGridView>(dialog, "grdTrades");
                    string code = null;
                    BasicDataTests.Run(dialog.Show, () => templates.Items.Count > 1 && grid.Rows.Count > 0);
                    BasicDataTests.Run(() => BasicDataTests.Click(dialog, "btnCreate"), () => !string.IsNullOrEmpty(code = (string)grid.Rows[0].Cells["colMainNo"].Value));
                    Assert.Equal("0571-88886666", (string)platforms.Get("KS", "ksm")["waybills"][code]["recipient"]["telephone"]);
                }
            });
        }

        // J103: DlgPrintKS printing a Kuaishou and a Douyin trade reports them to their platforms, each shop keeping what
        // was reported: Kuaishou gets the printed order through the backend's KuaiShouApi.aspx (open.security.log.order);
        // Douyin the waybill's trace (trace.batchRecord) and the printed order (antispam.orderQuery).
        [Fact]
        public void PrintedTradesAreReportedToTheirPlatforms()
        {
            TaobaoStatus ks = Shop("KS", "ksl", 12, "ZTO"), dy = platforms.Shop("DY", "dyl", 11);
            string ip = AppCache.IpAddress;
            // The address the keep-alive reply gives the program.
            AppCache.IpAddress = "127.0.0.1";
            try
            {
                OrderPlatformTests.WithBackend(() => WithPrintHost(printed =>
                {
                    BasicDataTests.Post("SecurityService", "SetSettingValue", "KuaiShouApiProxyUrl", platforms.Base + "/ks");
                    List<ExpressMessage> list = Trades(ks, dy);
                    using (DlgPrintKS dialog = new DlgPrintKS(Evmenia.DranoNo.Windows.Reports.KS.KSBase.CreateInstance("ZTO"), list))
                    {
                        // The question whether to print the Douyin trade on Kuaishou's waybill: 继续打印.
                        DrawAndPrint(dialog, "ZTO", Path.Combine(printed, "kuaishou"), q => { if (q is DlgQuestionS1) BasicDataTests.Click(q, "btnOne"); });
                    }
                    System.Func<string, string, JToken[]> logs = (p, shop) => (platforms.Get(p, shop)["security_logs"] ?? new JArray()).ToArray();
                    BasicDataTests.Run(() => { }, () => logs("KS", "ksl").Length == 1 && logs("DY", "dyl").Length == 2);
                    Assert.Equal("open.security.log.order", (string)logs("KS", "ksl")[0]["method"]);
                    Assert.Equal(new JArray(list[0].Trade.Tid), logs("KS", "ksl")[0]["param"]["orderIds"]);
                    JToken[] dyLogs = logs("DY", "dyl");
                    Assert.Equal(list[1].Trade.Tid.ToString(), (string)dyLogs.Single(l => (string)l["method"] == "trace.batchRecord")["param"]["trace_list"][0]["order_id"]);
                    Assert.Equal(new JArray(list[1].Trade.Tid.ToString()), JObject.Parse((string)dyLogs.Single(l => (string)l["method"] == "antispam.orderQuery")["param"]["params"])["order_ids"]);
                }));
            }
            finally
            {
                AppCache.IpAddress = ip;
            }
        }
    }
}
