using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using EbillSdk.BizData.Request;
using EbillSdk.Request;
using Xunit;

namespace Tests
{
    // The direct e-waybill couriers (J114-J121) through the program's own *Api classes against the couriers' stand-in,
    // with requests built the way the print dialogs build them, and the local print components (J127).
    public class CourierTests : IClassFixture<TestServer>, IClassFixture<TestCouriers>
    {
        readonly TestCouriers couriers;

        public CourierTests(TestCouriers couriers)
        {
            this.couriers = couriers;
        }

        // Pumps the window messages (workers report through them) until the condition holds, for at most 60 s.
        static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 1200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return done();
        }

        // DlgPrintYTO as FrmTakeOut opens it: 生成 posts the checked rows, shows the number on the row and keeps it with
        // its sorting mark and transfer centre in the local waybill table; 打印 prints the 130 label under YTO's own name
        // (not the message's earlier carrier).
        [Fact]
        public void YtoDialogCreatesTheWaybillOfACheckedRow()
        {
            string orderId = DateTime.Now.Ticks.ToString();
            ExpressMessage msg = new ExpressMessage
            {
                OrderId = orderId, SellerNick = "测试店", LogisticsCompany = "中通快递", SenderName = "张三", SenderMobile = "13800000000", SenderProvince = "上海市", SenderCity = "上海市",
                SenderTown = "青浦区", SenderAddress = "示例路1号", ReceiverName = "李四", ReceiverMobile = "13900000000", ReceiverProvince = "浙江省",
                ReceiverCity = "杭州市", ReceiverTown = "西湖区", ReceiverAddress = "文三路1号"
            };
            string pdf = YtoLabelPdf("{\"ClientId\":\"C2\",\"PartnerId\":\"P2\",\"Extend180\":false,\"Extend130\":true,\"WareExplain\":\"OrderWareExplain\"}", msg, row =>
            {
                Assert.StartsWith("YT", msg.ExpressCode);
                Assert.Equal(msg.ExpressCode, row.Cells["colMainNo"].Value);
                WlbWaybillCodeV2 kept = null;
                Assert.True(Wait(() => (kept = WlbWaybillCodeV2Manager.FindCodeByCode("YTO", msg.ExpressCode)) != null));
                Assert.Equal(orderId, kept.OrderId);
                Assert.Equal("浙江-杭州-西湖", kept.ShortAddress);
                Assert.Equal("浙江转运中心", kept.PackageCenterName);
            });
            if (pdf != null)
            {
                Assert.Equal("圆通速递", PdfText(pdf, "-x 0 -y 0 -W 120 -H 30"));
                Assert.Contains("收：李四13900000000", PdfText(pdf, ""));
            }
            UCExpressApi.UCExpressOrderCancelResponse again = UCExpressApi.OrderCancel("customer", "code", "U9001");
            Assert.True(again.IsError);
            Assert.Equal("S0013", again.ErrorCode);
        }

        // J114: DlgPrintYTO's default label (neither 130 nor 180), drawn in millimetres, prints its text where its frame
        // puts it: 下联 in the lower part's top row, between its frame at 83 mm (235 pt) and its first rule at 88 mm (249 pt),
        // right of the waybill number, and the receiver's province, city and district whole from the left of their row at
        // 23 mm (65 pt); its text at its size, so the 上联 line and the receiver's phone number read whole.
        [Fact]
        public void YtoDefaultLabelPrintsItsTextInItsFrame()
        {
            ExpressMessage msg = new ExpressMessage
            {
                OrderId = DateTime.Now.Ticks.ToString(), SellerNick = "测试店", SenderName = "张三", SenderOrgan = "测试店", SenderMobile = "13800000000", SenderProvince = "上海市",
                SenderCity = "上海市", SenderTown = "青浦区", SenderAddress = "示例路1号", ReceiverName = "李四", ReceiverMobile = "13900000000",
                ReceiverProvince = "浙江省", ReceiverCity = "杭州市", ReceiverTown = "西湖区", ReceiverAddress = "文三路1号", OrderWareExplain = "T恤 x1"
            };
            string pdf = YtoLabelPdf("{\"ClientId\":\"C2\",\"PartnerId\":\"P2\",\"Extend\":false,\"Extend180\":false,\"Extend130\":false,\"WareExplain\":\"OrderWareExplain\"}", msg, row => { });
            if (pdf != null)
            {
                Assert.StartsWith("下联：此联由收件人", PdfText(pdf, "-x 150 -y 235 -W 133 -H 14"));
                Assert.Contains("浙江省-杭州市-西湖区", PdfText(pdf, "-f 1 -l 1 -x 0 -y 60 -W 160 -H 20"));
                string text = PdfText(pdf, "");
                Assert.Contains("上联：此联由圆通速递留存", text);
                Assert.Contains("电话：13900000000", text);
            }
        }

        // J114: 销售出库 (FrmTakeOut) of two lines, the receiver in its note and 韵达快递 its carrier: 打印圆通电子面单 (or
        // 打印跨越电子面单, KYSY switched on) opens its dialog on the form's message; 生成 numbers it, and on closing the note
        // gets the number and the form the courier (跨越速运 by the program's own table, Taobao's list having no KYSY).
        [Theory]
        [InlineData("menuPrintYTO", "DlgPrintYTO", "下单成功", "YT", "圆通速递")]
        [InlineData("menuPrintKYSY", "DlgPrintKYSY", "取号成功", "57", "跨越速运")]
        public void TakeOutLabelGivesTheFormItsNumberAndCarrier(string menu, string dialogType, string created, string prefix, string name)
        {
            new SqliteHelper();
            // Signing in reloads the system settings: the couriers' stand-in's SFApiUrl is put back at the end.
            List<Evmenia.DranoNo.DataProviders.Entities.SystemSetting> settings = AppCache.SystemSettingList;
            BasicDataTests.SignIn("admin", "Admin@123");
            int[] ids = new[] { "圆通鞋", "圆通杯" }.Select(n => int.Parse(BasicDataTests.Post("ProductService", "Create", new Evmenia.DranoNo.DataProviders.Entities.Product { Name = n, Code = n, Unit = "件", Cost = 10, Price1 = 30, Enable = "1" }.ToJSONString()))).ToArray();
            BasicDataTests.SignIn("admin", "Admin@123");
            bool yto = UserSetting.YTOELogistics;
            string option = UserSetting.YTOELogisticsOption;
            bool kysy = UserSetting.KYSYELogistics;
            string kysyOption = UserSetting.KYSYELogisticsOption;
            List<Top.Api.Domain.LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            AppCache.LogisticsCompanyList = new List<Top.Api.Domain.LogisticsCompany> { new Top.Api.Domain.LogisticsCompany { Code = "YUNDA", Name = "韵达快递" }, new Top.Api.Domain.LogisticsCompany { Code = "YTO", Name = "圆通速递" } };
            UserSetting.YTOELogistics = true;
            UserSetting.YTOELogisticsOption = "{\"ClientId\":\"C2\",\"PartnerId\":\"P2\",\"Extend180\":false,\"Extend130\":true,\"WareExplain\":\"OrderWareExplain\"}";
            UserSetting.KYSYELogistics = true;
            UserSetting.KYSYELogisticsOption = "{\"ClientId\":\"C1\",\"MonthCardNo\":\"M1\",\"ServiceMode\":\"次日达\",\"WareKey\":\"\",\"Height\":\"210\"}";
            FrmTakeOut form = new FrmTakeOut(LORLARA.MMS.Components.Enumerations.FormType.SO, null, false);
            TextBox note = BasicDataTests.Find<TextBox>(form, "txtNode");
            ComboBox carrier = BasicDataTests.Find<ComboBox>(form, "cmbLogisticsCompany");
            string number = null, receiver = null;
            try
            {
                form.Show();
                foreach (int id in ids) StockFormTests.AddLine(form, AppCache.ProductList.Single(p => p.ItemId == id), 1, 30);
                note.Text = "李四 13900000000 浙江省杭州市西湖区文三路1号";
                carrier.Text = "韵达快递";
                bool closed = false;
                BasicDataTests.Run(() => { BasicDataTests.Item(form, menu).PerformClick(); closed = true; }, () => closed && note.Text.Contains("运单号:"), dialog =>
                {
                    if (dialog.GetType().Name != dialogType) return;
                    DataGridView grid = BasicDataTests.Find<DataGridView>(dialog, "grdTrades");
                    ((Button)dialog.Controls.Find("btnCreate", true)[0]).PerformClick();
                    Wait(() => created.Equals(grid.Rows[0].Cells["colResult"].Value));
                    number = grid.Rows[0].Cells["colMainNo"].Value as string;
                    receiver = ((ExpressMessage)grid.Rows[0].Tag).ReceiverName + " " + ((ExpressMessage)grid.Rows[0].Tag).ReceiverCity;
                    dialog.Close();
                });
            }
            finally
            {
                UserSetting.YTOELogistics = yto;
                UserSetting.YTOELogisticsOption = option;
                UserSetting.KYSYELogistics = kysy;
                UserSetting.KYSYELogisticsOption = kysyOption;
                AppCache.LogisticsCompanyList = companies;
                AppCache.SystemSettingList = settings;
            }
            Assert.Equal("李四 杭州市", receiver);
            Assert.StartsWith(prefix, number);
            Assert.EndsWith(" 运单号:" + number, note.Text);
            Assert.Equal(name, carrier.Text);
            form.Dispose();
        }

        // DlgPrintYTO as FrmTakeOut opens it on one message under the given option: 生成 on the ticked row, the row then
        // checked by the given action, and 打印; the document printed, or null where there is no PDF queue.
        static string YtoLabelPdf(string option, ExpressMessage msg, Action<DataGridViewRow> created)
        {
            new SqliteHelper();
            string saved = UserSetting.YTOELogisticsOption;
            UserSetting.YTOELogisticsOption = option;
            Evmenia.DranoNo.DataProviders.Entities.Users ticket = Utility.Ticket;
            Utility.Ticket = new Evmenia.DranoNo.DataProviders.Entities.Users { UserName = "admin", OrganId = "1" };
            DlgPrintYTO dlg = new DlgPrintYTO(new List<ExpressMessage> { msg });
            // The dialog's workers report on the window thread, as under Application.Run.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                dlg.Show();
                DataGridView grid = (DataGridView)dlg.Controls.Find("grdTrades", true)[0];
                DataGridViewRow row = grid.Rows[0];
                // Mono clears the current check box cell when the grid (EditOnEnter) starts editing it: the user leaves
                // it and ticks the header box again.
                grid.CurrentCell = row.Cells["colOrderId"];
                CheckBox all = (CheckBox)dlg.Controls.Find("chkHeader1", true)[0];
                all.Checked = false;
                all.Checked = true;
                ((Button)dlg.Controls.Find("btnCreate", true)[0]).PerformClick();

                Assert.True(Wait(() => "下单成功".Equals(row.Cells["colResult"].Value)), row.Cells["colResult"].Value as string);
                created(row);
                if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
                {
                    return null;
                }
                DateTime printed = DateTime.Now;
                ((Button)dlg.Controls.Find("btnPrint", true)[0]).PerformClick();
                return PrintedPdf(printed, msg.OrderId);
            }
            finally
            {
                dlg.Close();
                UserSetting.YTOELogisticsOption = saved;
                Utility.Ticket = ticket;
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        // J117: DlgPrintSTO on two trades of the order window (打印快递单 ▸ 申通快递, the STO account set), neither weighed,
        // the first given a YTO waybill before: 生成 posts both to STO, each on its own pool number; 打印 prints both labels under
        // STO's own name, with the receiver, address and order id in place.
        [Fact]
        public void StoDialogPostsTheWindowsTrades()
        {
            new SqliteHelper();
            List<Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus> shops = AppCache.TaobaoStatusList;
            List<Top.Api.Domain.LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            bool sto = UserSetting.STOELogistics;
            string option = UserSetting.STOELogisticsOption;
            Evmenia.DranoNo.DataProviders.Entities.Users ticket = Utility.Ticket;
            string nick = "申通店" + DateTime.Now.Ticks;
            AppCache.TaobaoStatusList = new List<Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus> { new Evmenia.DranoNo.DataProviders.Entities.TaobaoStatus { Nick = nick } };
            AppCache.LogisticsCompanyList = new List<Top.Api.Domain.LogisticsCompany> { new Top.Api.Domain.LogisticsCompany { Code = "STO", Name = "申通快递" }, new Top.Api.Domain.LogisticsCompany { Code = "YTO", Name = "圆通速递" } };
            UserSetting.STOELogistics = true;
            UserSetting.STOELogisticsOption = "{\"SiteName\":\"杭州网点\",\"CusName\":\"客户\",\"CusPwd\":\"pwd\"}";
            Utility.Ticket = new Evmenia.DranoNo.DataProviders.Entities.Users { UserName = "admin", OrganId = "1" };
            long tid = DateTime.Now.Ticks / 10000;
            string[] numbers = null;
            DateTime printed = DateTime.Now;
            TradeStatusManager.CreateTrade(nick, tid, "buyer", "2024-05-06 07:08:09", null);
            TradeStatusManager.SaveExpressInfo(tid, "YTO", "YT" + tid);
            UserSetting.ExpressTemplatePrinter.Remove("E-STO");
            try
            {
                FrmImportTaobaoOrder window = OrderPlatformTests.Window(nick, new List<Top.Api.Domain.Trade> { OrderPlatformTests.Local(nick, tid, null), OrderPlatformTests.Local(nick, tid + 1, null) });
                OrderPlatformTests.PrintWith(window, "申通快递", dialog =>
                {
                    DataGridView grid = (DataGridView)dialog.Controls.Find("grdTrades", true)[0];
                    ((Button)dialog.Controls.Find("btnCreate", true)[0]).PerformClick();
                    Wait(() => grid.Rows.Cast<DataGridViewRow>().All(r => "下单成功".Equals(r.Cells["colResult"].Value)));
                    numbers = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colMainNo"].Value as string).ToArray();
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                    {
                        ((Button)dialog.Controls.Find("btnPrint", true)[0]).PerformClick();
                    }
                    dialog.Close();
                });
                window.Dispose();
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                AppCache.LogisticsCompanyList = companies;
                UserSetting.STOELogistics = sto;
                UserSetting.STOELogisticsOption = option;
                Utility.Ticket = ticket;
            }
            Assert.Equal(2, numbers.Where(n => !string.IsNullOrEmpty(n)).Distinct().Count());
            Assert.Equal(numbers, new[] { tid, tid + 1 }.Select(t => TradeStatusManager.GetTrade(t).ExpressCode));
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
            {
                Assert.True(UserSetting.ExpressTemplatePrinter.ContainsKey("E-STO"));
                string pdf = PrintedPdf(printed, "订单号：" + (tid + 1));
                if (pdf != null)
                {
                    string text = PdfText(pdf, "");
                    Assert.Equal(2, text.Split(new[] { "申通快递" }, StringSplitOptions.None).Length - 1);
                    Assert.DoesNotContain("圆通速递", text);
                    Assert.Contains("收：张三13800138000", text);
                    Assert.Contains("浙江省杭州市西湖区文三路100号", text);
                    Assert.Contains("订单号：" + tid, text);
                }
            }
        }

        // 针式快递单 (FrmExpressInput, a tab per order): 打印全部 on the chosen template fetches the ZTO sheets' routing
        // marks first, then prints a page an order with its fields where the template puts them, remembers the
        // template's printer and marks the trades printed in the local flags.
        [Fact]
        public void DotMatrixSheetPrintsAndMarksTheTradePrinted()
        {
            // Printing needs a printer queue (CUPS, see README); without one there is nothing to print to.
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                return;
            }
            new SqliteHelper();
            List<Evmenia.DranoNo.DataProviders.Entities.ExpressTemplate> templates = AppCache.ExpressTemplateList;
            int defaultExpress = UserSetting.DefaultExpress;
            // The buyers' online status would be asked of Taobao's host: the preference is off here.
            bool wangWang = UserSetting.ShowWangWangStatus;
            UserSetting.ShowWangWangStatus = false;
            ExpressTemplateContent content = new ExpressTemplateContent { Width = 23f, Height = 12.7f, LabelSet = new List<ExpressLabel>() };
            content.LabelSet.Add(new ExpressLabel("ReceiverSite", "大头笔", "[大头笔]") { Font = new System.Drawing.Font("宋体", 12) });
            content.LabelSet.Add(new ExpressLabel("ReceiverName", "收件人", "[收件人]") { X = 13f, Y = 10f, Width = 6f, Height = 1f, Font = new System.Drawing.Font("宋体", 12) });
            content.LabelSet.Add(new ExpressLabel("ReceiverMobile", "收件人手机", "[收件人手机]") { X = 2f, Y = 10f, Font = new System.Drawing.Font("宋体", 12) });
            AppCache.ExpressTemplateList = new List<Evmenia.DranoNo.DataProviders.Entities.ExpressTemplate>
            {
                new Evmenia.DranoNo.DataProviders.Entities.ExpressTemplate { TemplateId = 9901, Name = "中通", OrganId = "", ApplyTo = "", Content = content.ToXmlString() }
            };
            UserSetting.DefaultExpress = 9901;
            UserSetting.ExpressTemplatePrinter.Remove("9901");
            long tid = DateTime.Now.Ticks / 10000;
            List<ExpressMessage> list = new List<ExpressMessage>();
            foreach (string name in new[] { "李四", "王五" })
            {
                list.Add(new ExpressMessage
                {
                    OrderId = (tid + list.Count).ToString(), LogisticsCompany = "ZTO", SenderName = "张三", SenderMobile = "13800000000", SenderProvince = "上海市",
                    SenderCity = "上海市", SenderTown = "青浦区", SenderAddress = "示例路1号", ReceiverName = name, ReceiverMobile = "1390000000" + list.Count,
                    ReceiverProvince = "浙江省", ReceiverCity = "杭州市", ReceiverTown = "西湖区", ReceiverAddress = "文三路1号",
                    Trade = new Top.Api.Domain.Trade { Tid = tid + list.Count, SellerNick = "PD:测试店", BuyerNick = "买家", Status = "WAIT_SELLER_SEND_GOODS", Created = "2024-05-06 07:08:09" }
                });
            }
            Evmenia.DranoNo.DataProviders.Entities.Users ticket = Utility.Ticket;
            Utility.Ticket = new Evmenia.DranoNo.DataProviders.Entities.Users { UserName = "admin", OrganId = "1" };
            FrmExpressInput form = new FrmExpressInput(list);
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                form.Show();
                TabControl tabs = (TabControl)form.Controls.Find("tabContainer", true)[0];
                Assert.True(Wait(() => tabs.TabCount == 2 && tabs.TabPages[0].Controls.Count == 1));
                DateTime printed = DateTime.Now;
                ((Button)form.Controls.Find("btnPrintAll", true)[0]).PerformClick();

                Assert.True(Wait(() => UserSetting.ExpressTemplatePrinter.ContainsKey("9901")));
                Assert.Equal(1, TradeStatusManager.GetTrade(tid).IsExpress);
                Assert.Equal(1, TradeStatusManager.GetTrade(tid + 1).IsExpress);
                // In points: the name's box at 13 cm, 10 cm (368, 283), the mobile at 2 cm, 10 cm (57, 283).
                string pdf = PrintedPdf(printed, "13900000001");
                if (pdf != null)
                {
                    Assert.Equal("李四", PdfText(pdf, "-f 1 -l 1 -x 360 -y 275 -W 180 -H 40"));
                    Assert.Equal("王五", PdfText(pdf, "-f 2 -l 2 -x 360 -y 275 -W 180 -H 40"));
                    Assert.Equal("13900000001", PdfText(pdf, "-f 2 -l 2 -x 50 -y 275 -W 180 -H 40"));
                }
            }
            finally
            {
                form.Close();
                SynchronizationContext.SetSynchronizationContext(context);
                UserSetting.ExpressTemplatePrinter.Remove("9901");
                Utility.Ticket = ticket;
                UserSetting.DefaultExpress = defaultExpress;
                UserSetting.ShowWangWangStatus = wangWang;
                AppCache.ExpressTemplateList = templates;
            }
        }

        // The PDD print component (DlgPrintPDDV2, scan-to-ship): it reports its version (from 1.2.31 the print data comes
        // encrypted), and a registered task's waybill is marked printed in the local table when its notice comes.
        [Fact]
        public void PddComponentNoticeMarksTheWaybillPrinted()
        {
            new SqliteHelper();
            string code = "PDD" + DateTime.Now.Ticks;
            WlbWaybillCodeV2Manager.SaveWlbWaybillCode(new List<WlbWaybillCodeV2> { new WlbWaybillCodeV2 { CP = "ZTO", WaybillCode = code, OrderId = code, SellerNick = "PD:测试店" } });
            PDDPrinterManager.InitLibrary();
            try
            {
                Assert.True(PDDPrinterManager.TestConnect());
                Assert.True(Wait(() => PDDPrinterManager.Version == "1.2.31"));
                Assert.True(PDDPrinterManager.IsEncryptVersion);

                PDDPrinterManager.RegisterPrintTask("T" + code, "ZTO", new List<string> { code }, null);
                Assert.True(PDDPrinterManager.Send("{\"cmd\":\"print\",\"requestID\":\"r1\",\"version\":\"1.0\",\"task\":{\"taskID\":\"T" + code
                    + "\",\"printer\":\"PDF\",\"preview\":false,\"documents\":[{\"documentID\":\"" + code + "\",\"contents\":[]}]}}"));

                Assert.True(Wait(() => WlbWaybillCodeV2Manager.FindCodeByCode("ZTO", code).PrintCount == 1));
                Assert.True(File.Exists(Path.Combine(couriers.Printed, "pdd", "T" + code + ".json")));
            }
            finally
            {
                PDDPrinterManager.Dispose();
                PDDPrinterManager.Version = "0.1.0.0";
            }
        }
        // DlgPrintYTO: an order gets a waybill number and sorting mark, its transfer centre is looked up, a cancel
        // succeeds once; a second cancel and a new order on the cancelled id are refused with YTO's notice.
        [Fact]
        public void YtoOrderIsNumberedAndCancelledOnce()
        {
            YTOOrderRequest order = new YTOOrderRequest { clientID = "C1", tradeNo = "9001", txLogisticID = "LP9001", orderType = 1, serviceType = 1 };
            order.sender = new YtoMember { name = "张三", mobile = "13800000000", prov = "上海市", city = "上海市", district = "青浦区", address = "示例路1号" };
            order.receiver = new YtoMember { name = "李四", mobile = "13900000000", prov = "浙江省", city = "杭州市", district = "西湖区", address = "文三路1号" };
            order.items = new List<YtoItem> { new YtoItem { itemName = "普通货品" } };

            YTOOrderResponse created = YTOApi.PostOrder(order, "C1", "P1");
            Assert.False(created.IsError, created.ErrorMessage);
            Assert.StartsWith("YT", created.Mailno);
            Assert.Equal("浙江-杭州-西湖", created.DestSite);
            YTOTransferCenterResponse center = YTOApi.RequestTransferCenter("浙江省", "杭州市", "西湖区");
            Assert.Equal("浙江转运中心", center.TransferCenterName);
            Assert.Equal(created.TransferCenterCode, center.TransferCenterCode);

            Assert.False(YTOApi.CancelOrder("9001", created.Mailno, "C1", "P1").IsError);
            YTOOrderResponse again = YTOApi.CancelOrder("9001", created.Mailno, "C1", "P1");
            Assert.True(again.IsError);
            Assert.Equal("订单已取消", again.ErrorMessage);
            Assert.True(YTOApi.PostOrder(order, "C1", "P1").IsError);
        }

        // DlgPrintZTO: order.submit gives number, mark and site; the cancel's s05 and a resubmit's s60 get the
        // program's own messages.
        [Fact]
        public void ZtoOrderIsNumberedAndCancelledOnce()
        {
            ZTOApi.ZTOToken token = ZTOApi.CreateToken("partner", "secret");
            ZTOApi.ZTOOrder order = new ZTOApi.ZTOOrder { id = "Z9001", tradeid = "Z9001", weight = "0.5", quantity = "1" };
            order.sender.name = "张三";
            order.sender.mobile = "13800000000";
            order.sender.city = "上海市,上海市,青浦区";
            order.sender.address = "示例路1号";
            order.receiver.name = "李四";
            order.receiver.mobile = "13900000000";
            order.receiver.city = "浙江省,杭州市,西湖区";
            order.receiver.address = "文三路1号";
            order.items.Add(new ZTOApi.ZTOItem { name = "迷你风扇", quantity = "1" });

            ZTOApi.ZTOOrderResponse created = ZTOApi.PostOrder(order, token);
            Assert.False(created.IsError, created.ErrorMessage);
            Assert.Equal("Z9001", created.orderid);
            Assert.Equal("浙江-杭州-西湖", created.mark);
            Assert.False(string.IsNullOrEmpty(created.mailno));

            Assert.False(ZTOApi.CancelOrder("Z9001", token).IsError);
            Assert.Equal("面单已取消，请勿重复操作", ZTOApi.CancelOrder("Z9001", token).ErrorMessage);
            Assert.Equal("订单已取消，不能再下单", ZTOApi.PostOrder(order, token).ErrorMessage);
        }

        // DlgPrintZTO: when the numbers ZTO gave can't be kept (another connection holds the local database), 生成 says
        // so once its worker ends instead of ending silently.
        [Fact]
        public void ZtoDialogSaysWhenItsNumbersCannotBeKept()
        {
            new SqliteHelper();
            string option = UserSetting.ZTOELogisticsOption;
            UserSetting.ZTOELogisticsOption = "{\"PartnerId\":\"p\",\"Password\":\"s\"}";
            Evmenia.DranoNo.DataProviders.Entities.Users ticket = Utility.Ticket;
            Utility.Ticket = new Evmenia.DranoNo.DataProviders.Entities.Users { UserName = "admin", OrganId = "1" };
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            DlgPrintZTO dlg = new DlgPrintZTO(new List<ExpressMessage> { new ExpressMessage
            {
                OrderId = DateTime.Now.Ticks.ToString(), SellerNick = "测试店", SenderName = "张三", SenderMobile = "13800000000", SenderProvince = "上海市", SenderCity = "上海市",
                SenderTown = "青浦区", SenderAddress = "示例路1号", ReceiverName = "李四", ReceiverMobile = "13900000000", ReceiverProvince = "浙江省", ReceiverCity = "杭州市",
                ReceiverTown = "西湖区", ReceiverAddress = "文三路1号"
            } });
            System.Data.SQLite.SQLiteConnection other = SqliteHelper.GetSQLiteConnection();
            try
            {
                dlg.Show();
                CheckBox all = BasicDataTests.Find<CheckBox>(dlg, "chkHeader1");
                all.Checked = false;
                all.Checked = true;
                other.Open();
                new System.Data.SQLite.SQLiteCommand("BEGIN IMMEDIATE", other).ExecuteNonQuery();
                BasicDataTests.boxes.Clear();
                BasicDataTests.Run(() => BasicDataTests.Click(dlg, "btnCreate"), () => BasicDataTests.boxes.Count > 0);
                Assert.Equal("下单成功", BasicDataTests.Find<DataGridView>(dlg, "grdTrades").Rows[0].Cells["colResult"].Value);
            }
            finally
            {
                other.Dispose();
                dlg.Close();
                UserSetting.ZTOELogisticsOption = option;
                Utility.Ticket = ticket;
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        // DlgPrintSTO: a number is drawn from the pool and the order posted on it; posting on it again, or on a number
        // never handed out, is refused with STO's codes read into the program's messages.
        [Fact]
        public void StoOrderIsPostedOnAPoolNumber()
        {
            STOApi.STOToken token = STOApi.CreateToken("客户", "pwd", "杭州网点");
            StoExpnosResponse pool = STOApi.RequestExpnos(token, 1);
            Assert.False(pool.IsError, pool.ErrorMessage);
            StoOrderPostData order = new StoOrderPostData
            {
                orderno = "S9001", billno = pool.Expnos[0], sendperson = "张三", sendtel = "13800000000", sendprovince = "上海市", sendcity = "上海市",
                sendarea = "青浦区", sendaddress = "示例路1号", receiveperson = "李四", receivetel = "13900000000", receiveprovince = "浙江省",
                receivecity = "杭州市", receivearea = "西湖区", receiveaddress = "文三路1号"
            };

            StoPostOrderResponse posted = STOApi.PostOrders(token, order);
            Assert.False(posted.IsError, posted.ErrorMessage);
            Assert.Equal(pool.Expnos[0], posted.expno);
            Assert.Equal("S9001", posted.orderno);
            Assert.Equal("浙江-杭州-西湖", posted.bigchar);

            Assert.Equal("运单编号已录单,不允许重复录入", STOApi.PostOrders(token, order).ErrorMessage);
            order.billno = "0";
            Assert.Equal("运单编号未发放,不允许录单", STOApi.PostOrders(token, order).ErrorMessage);
        }

        // The Kuaishou print component (DlgPrintKS, on /ks/printer): it lists this machine's printers, and the printed
        // notice of a registered task marks its trades printed in the local trade flags.
        [Fact]
        public void KuaishouComponentListsPrintersAndMarksTradesPrinted()
        {
            new SqliteHelper();
            long tid = DateTime.Now.Ticks / 10000;
            TradeStatusManager.CreateTrade("KS:测试店", tid, "买家", "2024-05-06 07:08:09", null);
            KSPrinterManager.InitLibrary();
            try
            {
                Assert.True(KSPrinterManager.Send("{\"cmd\":\"getPrinters\",\"requestID\":\"r1\",\"version\":\"1.0\"}"));
                Assert.True(Wait(() => KSPrinterManager.printers.Count == System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count));

                KSPrinterManager.RegisterPrintTask("K" + tid, "ZTO", new List<string> { "KS" + tid }, new List<string> { tid.ToString() });
                Assert.True(KSPrinterManager.Send("{\"cmd\":\"print\",\"requestID\":\"r2\",\"version\":\"1.0\",\"task\":{\"taskID\":\"K" + tid
                    + "\",\"printer\":\"PDF\",\"documents\":[{\"documentID\":\"KS" + tid + "\",\"contents\":[]}]}}"));

                Assert.True(Wait(() => TradeStatusManager.GetTrade(tid).IsExpress == 1));
            }
            finally
            {
                KSPrinterManager.Dispose();
            }
        }

        // The WeChat shop print component (DlgPrintWX): its protocol names the command "command" and answers a task list;
        // a task printed as page 3 (":P3") keeps that page number with its waybill.
        [Fact]
        public void WeChatComponentKeepsThePageOfAPrintedWaybill()
        {
            new SqliteHelper();
            string code = "WX" + DateTime.Now.Ticks;
            WlbWaybillCodeV2Manager.SaveWlbWaybillCode(new List<WlbWaybillCodeV2> { new WlbWaybillCodeV2 { CP = "YTO", WaybillCode = code, OrderId = code, SellerNick = "WX:测试店" } });
            WXPrinterManager.InitLibrary();
            try
            {
                WXPrinterManager.RegisterPrintTask(code + ":P3", "YTO", new List<string> { code }, null);
                Assert.True(WXPrinterManager.Send("{\"command\":\"print\",\"version\":\"2.0\",\"requestID\":\"r3\",\"taskList\":[{\"taskID\":\"" + code + ":P3\",\"printInfo\":\"\"}]}"));

                Assert.True(Wait(() => WlbWaybillCodeV2Manager.FindCodeByCode("YTO", code).PageNo == "3"));
            }
            finally
            {
                WXPrinterManager.Dispose();
            }
        }

        // DlgPrintYunda: each order of a batch gets its number and label data back, the label prints through the Yunda
        // print service; a cancel succeeds once and the query of a cancelled order says so.
        [Fact]
        public void YundaOrdersAreNumberedAndCancelledOnce()
        {
            List<YundaOrder> orders = new List<YundaOrder>();
            foreach (string id in new[] { "Y9001", "Y9002" })
            {
                orders.Add(new YundaOrder
                {
                    order_serial_no = id, khddh = id, weight = 0.5,
                    sender = new YundaOrderSender { name = "张三", city = "上海市,上海市,青浦区", address = "示例路1号", mobile = "13800000000" },
                    receiver = new YundaOrderReceiver { name = "李四", city = "浙江省,杭州市,西湖区", address = "文三路1号", mobile = "13900000000" },
                    items = new List<YundaOrderItem> { new YundaOrderItem { name = "书", number = 1 } }
                });
            }

            Dictionary<string, YundaOrderResponse> created = YundaApi.PostOrders(orders, "partner", "secret");
            Assert.Equal(1, created["Y9001"].Status);
            Assert.Equal(1, created["Y9002"].Status);
            Assert.NotEqual(created["Y9001"].MailNo, created["Y9002"].MailNo);
            // The stored label goes to the Yunda print service on this machine.
            Assert.Null(YundaApi.Print(created["Y9002"].PdfInfo, 9090));
            Assert.Contains(Directory.GetFiles(Path.Combine(couriers.Printed, "yunda")), f => File.ReadAllText(f).Contains(created["Y9002"].MailNo));

            Assert.Equal(1, YundaApi.CancelOrders(new List<string> { "Y9001" }, "partner", "secret")["Y9001"].Status);
            YundaOrderResponse again = YundaApi.CancelOrders(new List<string> { "Y9001" }, "partner", "secret")["Y9001"];
            Assert.Equal(0, again.Status);
            Assert.Equal("订单已取消", again.Message);
            Assert.Equal("订单已取消", YundaApi.RequestOrders(new List<string> { "Y9001" }, "partner", "secret")["Y9001"].Message);
        }

        // DlgPrintYunda under a comma-decimal culture, with a memo holding an ampersand: the order is taken, and its label
        // data keeps the weight with a decimal point and the memo as typed.
        [Fact]
        public void YundaOrderKeepsWeightAndMemoUnderACommaCulture()
        {
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                YundaOrder order = new YundaOrder
                {
                    order_serial_no = "Y9101", khddh = "Y9101", weight = 0.5, remark = "易碎 & 轻放",
                    receiver = new YundaOrderReceiver { name = "李四", city = "浙江省,杭州市,西湖区", address = "文三路1号", mobile = "13900000000" }
                };
                YundaOrderResponse created = YundaApi.PostOrders(new List<YundaOrder> { order }, "partner", "secret")["Y9101"];
                Assert.Equal(1, created.Status);
                System.Xml.Linq.XElement label = System.Xml.Linq.XElement.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(created.PdfInfo)));
                Assert.Equal("0.5", (string)label.Element("weight"));
                Assert.Equal("易碎 & 轻放", (string)label.Element("remark"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // DlgPrintHTKY: the BEST print request gives the number; its feedback cancel succeeds once.
        [Fact]
        public void HtkyOrderIsNumberedAndCancelledOnce()
        {
            EbillSdk.Client.IEbillClient client = HTKYApi.GetClient("partner", "secret");
            PrintDetail detail = new PrintDetail
            {
                txLogisticID = "H9001", sendMan = "张三", sendManPhone = "13800000000", sendProvince = "上海市", sendCity = "上海市", sendManAddress = "示例路1号",
                receiveMan = "李四", receiveManPhone = "13900000000", receiveProvince = "浙江省", receiveCity = "杭州市", receiveCounty = "西湖区",
                receiveManAddress = "文三路1号", itemName = "书", itemWeight = 0.5, itemCount = 1
            };
            IEbillRequest print = new EbillPrintRequest();
            print.SetBizDataObject(new PrintRequest { deliveryConfirm = "FALSE", EDIPrintDetailList = new List<PrintDetail> { detail } });

            HTKYApi.HTKYOrderResponse created = new HTKYApi.HTKYOrderResponse(client.DoExecute(print), "H9001");
            Assert.False(created.IsError, created.ErrorMessage);
            Assert.Equal("浙江-杭州-西湖", created.Data.markDestination);

            detail.mailNo = created.MailNo;
            IEbillRequest cancel = new PrintDeliveryCancelRequest();
            cancel.SetBizDataObject(new BillCodeFeedbackRequest { createPrintFeedbackList = new List<PrintDetail> { detail } });
            Assert.False(new HTKYApi.HTKYFeedbackResponse(client.DoExecute(cancel), "H9001", detail.mailNo).IsError);
            Assert.True(new HTKYApi.HTKYFeedbackResponse(client.DoExecute(cancel), "H9001", detail.mailNo).IsError);
        }

        // DlgPrintUC: the SOAP push gives number and destination; a cancel succeeds once, the second is refused.
        [Fact]
        public void UcOrderIsPushedAndCancelledOnce()
        {
            UCExpressApi.UCExpressOrderInfoPushRequest order = new UCExpressApi.UCExpressOrderInfoPushRequest
            {
                orderCode = "U9001", senderName = "张三", senderMobile = "13800000000", senderProvince = "上海市", senderCity = "上海市", senderCounty = "青浦区",
                senderAddress = "示例路1号", receiverName = "李四", receiverMobile = "13900000000", receiverProvince = "浙江省", receiverCity = "杭州市",
                receiverCounty = "西湖区", receiverAddress = "文三路1号", goodsWeight = 0.5
            };

            UCExpressApi.UCExpressOrderInfoPushResponse pushed = UCExpressApi.OrderInfoPush("customer", "code", order);
            Assert.False(pushed.IsError, pushed.ErrorMessage);
            Assert.Equal("浙江-杭州-西湖", pushed.destination);
            Assert.False(string.IsNullOrEmpty(pushed.billCode));

            Assert.Equal(pushed.billCode, UCExpressApi.OrderCancel("customer", "code", "U9001").billCode);
            UCExpressApi.UCExpressOrderCancelResponse again = UCExpressApi.OrderCancel("customer", "code", "U9001");
            Assert.True(again.IsError);
            Assert.Equal("S0013", again.ErrorCode);
        }

        // A document the cups-pdf queue wrote (to ~/PDF) since a time whose text holds the given text; null where there
        // is no such queue or no pdftotext.
        internal static string PrintedPdf(DateTime since, string holding)
        {
            string dir = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", "PDF");
            if (!Directory.Exists(dir) || !File.Exists("/usr/bin/pdftotext"))
            {
                return null;
            }
            for (int i = 0; i < 240; i++)
            {
                foreach (FileInfo pdf in new DirectoryInfo(dir).GetFiles("*.pdf"))
                {
                    if (pdf.LastWriteTime >= since.AddSeconds(-1) && PdfText(pdf.FullName, "").Contains(holding))
                    {
                        return pdf.FullName;
                    }
                }
                Thread.Sleep(250);
            }
            Assert.True(false, "no printed document holds " + holding);
            return null;
        }

        // Presses 打印 in the report preview a screen shows (the toolbar button Mono's PrintPreviewDialog calls Print) and
        // OK in the print dialog it opens, then closes the preview.
        internal static void PrintFromPreview(Form dialog)
        {
            if (dialog is PrintPreviewDialog)
            {
                ToolBar bar = dialog.Controls.OfType<ToolBar>().Single();
                ToolBarButton print = bar.Buttons.Cast<ToolBarButton>().Single(b => b.ToolTipText == "Print");
                typeof(ToolBar).GetMethod("OnButtonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(print) });
                dialog.Close();
            }
            else if (dialog.AcceptButton != null)
            {
                dialog.AcceptButton.PerformClick();
            }
        }

        // The text of a document without white space, as pdftotext reads it with the given options (-f/-l pages, -x -y
        // -W -H a region in points, -layout in rows).
        internal static string PdfText(string pdf, string options)
        {
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", options + " \"" + pdf + "\" -")
            {
                UseShellExecute = false, RedirectStandardOutput = true
            });
            string text = System.Text.RegularExpressions.Regex.Replace(p.StandardOutput.ReadToEnd(), @"\s", "");
            p.WaitForExit();
            return text;
        }

        // DlgPrintZTO, DlgPrintHTKY and DlgPrintUC as the order window opens them with two orders, the first one shipped
        // by another carrier before: 生成 numbers both rows, 打印 prints a label each on the courier's template, with
        // its own carrier, the receiver, the address and the order id.
        [Fact]
        public void DirectCourierDialogsNumberAndPrintTheirLabels()
        {
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                return;
            }
            new SqliteHelper();
            string[] options = { UserSetting.ZTOELogisticsOption, UserSetting.HTKYELogisticsOption, UserSetting.UCELogisticsOption };
            UserSetting.ZTOELogisticsOption = "{\"PartnerId\":\"p\",\"Password\":\"s\"}";
            UserSetting.HTKYELogisticsOption = "{\"ParternId\":\"p\",\"Password\":\"s\"}";
            UserSetting.UCELogisticsOption = "{\"CustomerId\":\"c\",\"Pwd\":\"k\"}";
            Evmenia.DranoNo.DataProviders.Entities.Users ticket = Utility.Ticket;
            Utility.Ticket = new Evmenia.DranoNo.DataProviders.Entities.Users { UserName = "admin", OrganId = "1" };
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                foreach (string carrier in new[] { "中通快递", "百世快递", "优速快递" })
                {
                    string id = DateTime.Now.Ticks.ToString();
                    List<ExpressMessage> list = new List<ExpressMessage>();
                    foreach (string name in new[] { "李四", "王五" })
                    {
                        list.Add(new ExpressMessage
                        {
                            OrderId = id + list.Count, LogisticsCompany = list.Count == 0 ? "圆通速递" : null, SenderName = "张三", SenderMobile = "13800000000",
                            SenderProvince = "上海市", SenderCity = "上海市", SenderTown = "青浦区", SenderAddress = "示例路1号", ReceiverName = name,
                            ReceiverMobile = "13900000000", ReceiverProvince = "浙江省", ReceiverCity = "杭州市", ReceiverTown = "西湖区", ReceiverAddress = "文三路1号"
                        });
                    }
                    Form dlg = carrier == "中通快递" ? new DlgPrintZTO(list) : carrier == "百世快递" ? (Form)new DlgPrintHTKY(list) : new DlgPrintUC(list);
                    string key = carrier == "中通快递" ? "E-ZTO" : carrier == "百世快递" ? "E-HTKY" : "E-UC";
                    UserSetting.ExpressTemplatePrinter.Remove(key);
                    try
                    {
                        dlg.Show();
                        DataGridView grid = (DataGridView)dlg.Controls.Find("grdTrades", true)[0];
                        grid.CurrentCell = grid.Rows[0].Cells["colOrderId"];
                        CheckBox all = (CheckBox)dlg.Controls.Find("chkHeader1", true)[0];
                        all.Checked = false;
                        all.Checked = true;
                        ((Button)dlg.Controls.Find("btnCreate", true)[0]).PerformClick();
                        Assert.True(Wait(() => grid.Rows.Cast<DataGridViewRow>().All(r => "下单成功".Equals(r.Cells["colResult"].Value))), carrier);
                        DateTime printed = DateTime.Now;
                        ((Button)dlg.Controls.Find("btnPrint", true)[0]).PerformClick();

                        Assert.True(Wait(() => UserSetting.ExpressTemplatePrinter.ContainsKey(key)), carrier);
                        string pdf = PrintedPdf(printed, "订单号：" + id + "1");
                        if (pdf != null)
                        {
                            string text = PdfText(pdf, "");
                            Assert.Contains("收：李四", text);
                            Assert.Contains("浙江省杭州市西湖区文三路1号", text);
                            Assert.Contains("订单号：" + id + "0", text);
                            Assert.Equal(2, text.Split(new[] { carrier }, StringSplitOptions.None).Length - 1);
                            Assert.DoesNotContain("圆通速递", text);
                        }
                    }
                    finally
                    {
                        dlg.Close();
                    }
                }
            }
            finally
            {
                UserSetting.ZTOELogisticsOption = options[0];
                UserSetting.HTKYELogisticsOption = options[1];
                UserSetting.UCELogisticsOption = options[2];
                Utility.Ticket = ticket;
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        // J113: DlgPrintSF as 销售出库 ▸ 打印顺丰电子面单 opens it, on two stock-outs of two lines each (the customer code and
        // check word SF gave set in 非菜鸟电子面单配置): 生成 has SF number both rows (OrderService) and keeps each number with
        // its order; 打印 prints both labels; the dialog reopened for the same stock-outs shows the numbers drawn before, prints
        // them again with the codes SF gave (not the cities the messages come with), and 生成 draws no second one.
        [Fact]
        public void SfDialogDrawsPrintsAndKeepsItsNumbers()
        {
            new SqliteHelper();
            // The local table outlives the runs, each of whose stand-ins issues SF1400000001 first.
            WlbWaybillCodeV2Manager.Clear("SF");
            string id = "SO" + DateTime.Now.Ticks % 10000000000, option = UserSetting.SFELogisticsOption;
            UserSetting.SFELogisticsOption = SfOption(id, null);
            UserSetting.ExpressTemplatePrinter.Remove("E-SF");
            // The screen's resolution, which the main window's paint gives the barcodes' sizes.
            DPIUtil.Dpi = new System.Drawing.Size(96, 96);
            string[] numbers = null;
            DateTime printed = DateTime.Now;
            List<ExpressMessage> orders = SfOrders(id), again = SfOrders(id);
            try
            {
                SfDialog(orders, (dlg, grid) =>
                {
                    BasicDataTests.Click(dlg, "btnCreate");
                    Assert.True(Wait(() => grid.Rows.Cast<DataGridViewRow>().All(r => "取号成功".Equals(r.Cells["colResult"].Value))), grid.Rows[0].Cells["colResult"].Value as string);
                    numbers = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colMainNo"].Value as string).ToArray();
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                    {
                        BasicDataTests.Click(dlg, "btnPrint");
                        Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("已打印", r.Cells["colResult"].Value));
                    }
                });
                Assert.Equal(2, numbers.Where(n => n != null && n.StartsWith("SF")).Distinct().Count());
                Assert.Equal(new[] { id + "1", id + "2" }, numbers.Select(n => WlbWaybillCodeV2Manager.FindCodeByCode("SF", n).OrderId));

                SfDialog(again, (dlg, grid) =>
                {
                    Assert.Equal(numbers, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colMainNo"].Value as string));
                    // No ticked row is without a number: 生成 only says so (请先勾选还没有运单号的订单), answered here.
                    BasicDataTests.Run(() => BasicDataTests.Click(dlg, "btnCreate"), () => true);
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0) BasicDataTests.Click(dlg, "btnPrint");
                });
                // The reprint has SF's origin and destination codes (the stand-in's numbered centers) as the first print, not the cities.
                Assert.All(orders, m => Assert.Matches(@"^\d+/\d+$", m.SenderSite + "/" + m.ReceiverSite));
                Assert.Equal(orders.Select(m => m.SenderSite + "/" + m.ReceiverSite), again.Select(m => m.SenderSite + "/" + m.ReceiverSite));
                Assert.All(new[] { id + "1", id + "2" }, o => Assert.Single(WlbWaybillCodeV2Manager.FindCodes("SF", o, string.Empty)));
            }
            finally
            {
                UserSetting.SFELogisticsOption = option;
            }
            string pdf = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0 ? PrintedPdf(printed, "订单号：" + id + "2") : null;
            if (pdf != null)
            {
                string text = PdfText(pdf, "");
                Assert.Contains("订单号：" + id + "1", text);
                Assert.Contains("收件：李四", text);
                Assert.Contains("13900000000", text);
                Assert.Contains("浙江省杭州市西湖区文三路1号", text);
                Assert.Contains("业务类型标准快递", text);
                Assert.Contains("月结账号：7551234567", text);
                Assert.Contains("T恤(2件)水杯(3件)", text);
                // Each number under both its barcodes.
                Assert.All(numbers, n => Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(text, n).Count));
            }
        }

        // DlgPrintSF with a check word other than the one SF gave the customer code: SF answers ERR, which the row shows,
        // and no number is kept.
        [Fact]
        public void SfDialogShowsSfsRefusal()
        {
            new SqliteHelper();
            string id = "SO" + DateTime.Now.Ticks, option = UserSetting.SFELogisticsOption;
            UserSetting.SFELogisticsOption = SfOption(id, "wrong");
            try
            {
                SfDialog(SfOrders(id).Take(1).ToList(), (dlg, grid) =>
                {
                    BasicDataTests.Click(dlg, "btnCreate");
                    Assert.True(Wait(() => "4001,校验码验证失败".Equals(grid.Rows[0].Cells["colResult"].Value)), grid.Rows[0].Cells["colResult"].Value as string);
                    Assert.Equal(string.Empty, grid.Rows[0].Cells["colMainNo"].Value ?? string.Empty);
                });
                Assert.Empty(WlbWaybillCodeV2Manager.FindCodes("SF", id + "1", string.Empty));
            }
            finally
            {
                UserSetting.SFELogisticsOption = option;
            }
        }

        // The SF setting of 非菜鸟电子面单配置 for a customer code SF opens here, with its check word or the given one.
        string SfOption(string code, string checkword)
        {
            using (System.Net.WebClient web = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                web.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                string issued = (string)Newtonsoft.Json.Linq.JObject.Parse(web.UploadString(couriers.Base + "/admin/sf", "custcode=" + code))["checkword"];
                checkword = checkword ?? issued;
            }
            return "{\"PartnerId\":\"" + code + "\",\"Pwd\":\"" + checkword + "\",\"Account\":\"7551234567\",\"Type\":\"1\",\"Height\":\"FM150\"}";
        }

        // Two stock-outs as 销售出库 hands them to the print dialog: the shop's sender, the customer's receiver, two lines.
        static List<ExpressMessage> SfOrders(string id)
        {
            return new[] { "1", "2" }.Select(n => new ExpressMessage
            {
                OrderId = id + n, AllOrderIds = id + n, SellerNick = "测试店", SenderSite = "上海", ReceiverSite = "杭州", SenderName = "张三", SenderOrgan = "测试店", SenderMobile = "13800000000", SenderProvince = "上海市",
                SenderCity = "上海市", SenderTown = "青浦区", SenderAddress = "示例路1号", SenderFullAddress = "上海市上海市青浦区示例路1号", ReceiverName = "李四",
                ReceiverMobile = "13900000000", ReceiverProvince = "浙江省", ReceiverCity = "杭州市", ReceiverTown = "西湖区", ReceiverAddress = "文三路1号",
                ReceiverFullAddress = "浙江省杭州市西湖区文三路1号", OrderWareExplain = "T恤(2件)\r\n水杯(3件)", OrderNum = "5", Weight = "1.5", PageNo = "1"
            }).ToList();
        }

        // Opens DlgPrintSF on the messages with its workers reporting on the window thread, does the action, closes it.
        static void SfDialog(List<ExpressMessage> list, Action<DlgPrintSF, DataGridView> act)
        {
            Evmenia.DranoNo.DataProviders.Entities.Users ticket = Utility.Ticket;
            Utility.Ticket = new Evmenia.DranoNo.DataProviders.Entities.Users { UserName = "admin", OrganId = "1" };
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            DlgPrintSF dlg = new DlgPrintSF(list);
            try
            {
                dlg.Show();
                act(dlg, BasicDataTests.Find<DataGridView>(dlg, "grdTrades"));
            }
            finally
            {
                dlg.Close();
                Utility.Ticket = ticket;
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        // DlgPrintKYSY as FrmTakeOut opens it (打印跨越电子面单) on two orders: without a customer code KY refuses them and each
        // row says why; with one, 生成 numbers both rows and keeps each number with its order, and 打印 prints a 210 label
        // each with the number, the sort code and the receiver.
        [Fact]
        public void KysyDialogNumbersAndPrintsTwoOrders()
        {
            new SqliteHelper();
            string option = UserSetting.KYSYELogisticsOption;
            Evmenia.DranoNo.DataProviders.Entities.Users ticket = Utility.Ticket;
            Utility.Ticket = new Evmenia.DranoNo.DataProviders.Entities.Users { UserName = "admin", OrganId = "1" };
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            string id = DateTime.Now.Ticks.ToString();
            List<ExpressMessage> list = new List<ExpressMessage>();
            foreach (string name in new[] { "李四", "王五" })
            {
                list.Add(new ExpressMessage
                {
                    OrderId = id + list.Count, SenderName = "张三", SenderMobile = "13800000000", SenderProvince = "上海市", SenderCity = "上海市", SenderTown = "青浦区",
                    SenderAddress = "示例路1号", ReceiverName = name, ReceiverMobile = "1390000000" + list.Count, ReceiverProvince = "浙江省", ReceiverCity = "杭州市",
                    ReceiverTown = "西湖区", ReceiverAddress = "文三路1号", ReceiverFullAddress = "浙江省杭州市西湖区文三路1号", SenderFullAddress = "上海市上海市青浦区示例路1号", Weight = "0.5"
                });
            }
            // Opens the dialog under the option and presses 生成 on both rows; the dialog once both rows have their result.
            Func<string, Form> create = clientId =>
            {
                UserSetting.KYSYELogisticsOption = "{\"ClientId\":\"" + clientId + "\",\"MonthCardNo\":\"M1\",\"ServiceMode\":\"次日达\",\"WareKey\":\"\",\"Height\":\"210\"}";
                Form dlg = new DlgPrintKYSY(list);
                dlg.Show();
                DataGridView grid = (DataGridView)dlg.Controls.Find("grdTrades", true)[0];
                ((Button)dlg.Controls.Find("btnCreate", true)[0]).PerformClick();
                Assert.True(Wait(() => grid.Rows.Cast<DataGridViewRow>().All(r => !"正在取号...".Equals(r.Cells["colResult"].Value) && ((Button)dlg.Controls.Find("btnCreate", true)[0]).Enabled)));
                return dlg;
            };
            try
            {
                using (Form refused = create(""))
                {
                    DataGridView grid = (DataGridView)refused.Controls.Find("grdTrades", true)[0];
                    Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("2001,客户编码不能为空", r.Cells["colResult"].Value));
                    Assert.All(list, m => Assert.True(string.IsNullOrEmpty(m.ExpressCode)));
                }
                using (Form dlg = create("C1"))
                {
                    DataGridView grid = (DataGridView)dlg.Controls.Find("grdTrades", true)[0];
                    Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("取号成功", r.Cells["colResult"].Value));
                    Assert.Equal(2, list.Select(m => m.ExpressCode).Where(c => c != null && c.StartsWith("57")).Distinct().Count());
                    Assert.All(list, m => Assert.Equal(m.OrderId, WlbWaybillCodeV2Manager.FindCodeByCode("KYSY", m.ExpressCode).OrderId));
                    Assert.Equal("浙江-杭州-西湖", list[1].ReceiverSite);
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                    {
                        DateTime printed = DateTime.Now;
                        ((Button)dlg.Controls.Find("btnPrint", true)[0]).PerformClick();
                        Assert.Equal("已打印", grid.Rows[1].Cells["colResult"].Value);
                        string pdf = PrintedPdf(printed, "订单号：" + id + "1");
                        if (pdf != null)
                        {
                            string text = PdfText(pdf, "");
                            Assert.Equal(2, text.Split(new[] { "跨越速运" }, StringSplitOptions.None).Length - 1);
                            Assert.Contains("收：李四13900000000", text);
                            Assert.Contains("收：王五13900000001", text);
                            Assert.All(list, m => Assert.Contains(m.ExpressCode, text));
                            Assert.Contains("浙江-杭州-西湖", text);
                            Assert.Contains("上海市上海市青浦区示例路1号", text);
                        }
                    }
                }
                // Reopened for the same orders as FrmTakeOut gives them (no number, the city as site): each kept number comes with its sort code.
                List<ExpressMessage> again = list.Select(m => new ExpressMessage { OrderId = m.OrderId, ReceiverSite = "杭州" }).ToList();
                using (Form dlg = new DlgPrintKYSY(again)) dlg.Show();
                Assert.Equal(list.Select(m => m.ExpressCode + m.ReceiverSite), again.Select(m => m.ExpressCode + m.ReceiverSite));
            }
            finally
            {
                UserSetting.KYSYELogisticsOption = option;
                Utility.Ticket = ticket;
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        // FrmExpressInput's routing marks on multi-copy sheets: TTKD's big mark per order and ZTO's mark.
        [Fact]
        public void SheetsGetTheCouriersRoutingMarks()
        {
            TTKDBigMarkRequest request = new TTKDBigMarkRequest();
            request.Address.Add(new TTKDAddress { OrderId = "T1", Province = "广东省", City = "广州市", Area = "天河区" });
            request.Address.Add(new TTKDAddress { OrderId = "T2", Province = "北京", City = "北京市", Area = "海淀区" });

            TTKDBigMarkResponse marks = TTKDApi.RequestBigMark(request);

            Assert.Equal("广东-广州-天河", marks.Data.Find(m => m.OrderId == "T1").BigMark);
            Assert.Equal("北京-北京-海淀", marks.Data.Find(m => m.OrderId == "T2").BigMark);
            Assert.Equal("浙江-杭州-西湖", ZTOApi.RequestMark("上海市", "上海市", "青浦区", "示例路1号", "浙江省", "杭州市", "西湖区", "文三路1号"));
        }
    }
}
