using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.WinForms;
using Xunit;
using static Tests.BasicDataTests;
using ShopMail = Evmenia.DranoNo.DataProviders.Entities.ShopMail;

namespace Tests
{
    // The program's start from a link (J1), per-user settings (J16), the picking list, receipt template and sender
    // profile (J122, J124, J129), the 微商 helper's parser (J135), Excel files (J139), the shared prompts (J140) and
    // the HTTP transport (J141).
    public class ToolsTests : IClassFixture<TestServer>
    {
        // Program.Main started from a dranono:// link (the shop's web page hands over user and MD5 password, DES-encrypted
        // and URL-encoded, '+' left as it is): FrmLogin signs in by itself and Main opens for that user.
        [Fact]
        public void LinkStartSignsInByItself()
        {
            Type program = typeof(Utility).Assembly.GetType("Evmenia.DranoNo.Windows.Program");
            var settings = Evmenia.DranoNo.Windows.Properties.Settings.Default;
            string address = settings.HttpServerAddress;
            settings["HttpServerAddress"] = Utility.HttpServerAddress;
            string secret = Utility.DESEncrypt("1|web|0|admin|" + Utility.EncryptString("Admin@123", "MD5") + "|x");
            string link = "dranono://" + secret.Replace("/", "%2F").Replace("=", "%3D") + "/";
            string signedIn = null;
            int ticks = 0;
            StartTests.SignOutWatch watch = new StartTests.SignOutWatch();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Main main = Application.OpenForms.OfType<Main>().FirstOrDefault();
                // Another copy of the program running on this machine makes Main ask first: run this one too.
                Form ask = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "系统提示");
                if (ask != null)
                {
                    ask.DialogResult = DialogResult.Yes;
                }
                if (main != null && main.Enabled || ++ticks > 150)
                {
                    timer.Stop();
                    signedIn = Utility.Ticket?.UserName;
                    if (main != null) watch.Close(main); else Application.OpenForms.OfType<FrmLogin>().FirstOrDefault()?.Close();
                }
            };
            ManualResetEvent exited = new ManualResetEvent(false);
            EventHandler onExit = delegate { exited.Set(); };
            Application.ApplicationExit += onExit;
            timer.Start();
            try
            {
                program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { link } });
                exited.WaitOne(60000);
                watch.Ended.WaitOne(60000);
                Application.DoEvents();
            }
            finally
            {
                timer.Dispose();
                Application.ApplicationExit -= onExit;
                settings["HttpServerAddress"] = address;
                Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
                    program.GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
                AppDomain.CurrentDomain.UnhandledException -= (UnhandledExceptionEventHandler)Delegate.CreateDelegate(typeof(UnhandledExceptionEventHandler),
                    program.GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static));
            }
            Assert.Equal("admin", signedIn);
        }

        // UserSetting keeps each user's preferences in Data\<user>.user.confing, every value DES-encrypted: what Save
        // writes, Load reads back (printer offsets, the courier account options, a printer per template), and one value
        // set and saved alone, as the forms do with SaveSettingValue, reads back with the rest.
        [Fact]
        public void UserSettingsReadBackFromTheirEncryptedFile()
        {
            Users ticket = Utility.Ticket;
            Utility.Ticket = new Users { UserName = "设置" + Guid.NewGuid().ToString("N") };
            string file = Application.StartupPath + @"\Data\" + Utility.Ticket.UserName + ".user.confing";
            try
            {
                UserSetting.DefaultPrinter = "PDF";
                UserSetting.ExpressExcursionSet = new Dictionary<string, PointF> { ["PDF"] = new PointF(1.5f, -2f) };
                UserSetting.YTOELogisticsOption = "{\"ClientId\":\"K10101\"}";
                UserSetting.ExpressTemplatePrinter = new Dictionary<string, string> { ["E-YTO"] = "Preview" };
                UserSetting.Save();
                Assert.DoesNotContain("K10101", File.ReadAllText(file));
                UserSetting.DefaultPrinter = "";
                UserSetting.ExpressExcursionSet = new Dictionary<string, PointF>();

                UserSetting.Load();
                Assert.Equal("PDF", UserSetting.DefaultPrinter);
                Assert.Equal(1.5f, UserSetting.ExpressExcursionLeft("PDF"));
                Assert.Equal(-2f, UserSetting.ExpressExcursionTop("PDF"));
                Assert.Equal("{\"ClientId\":\"K10101\"}", UserSetting.YTOELogisticsOption);
                Assert.Equal("Preview", UserSetting.ExpressTemplatePrinter["E-YTO"]);

                UserSetting.DefaultPrinter = "Preview";
                UserSetting.SaveSettingValue("DefaultPrinter", UserSetting.DefaultPrinter);
                UserSetting.DefaultPrinter = "";
                UserSetting.Load();
                Assert.Equal("Preview", UserSetting.DefaultPrinter);
                Assert.Equal("Preview", UserSetting.ExpressTemplatePrinter["E-YTO"]);
            }
            finally
            {
                File.Delete(file);
                UserSetting.Load();
                UserSetting.ExpressExcursionSet = new Dictionary<string, PointF>();
                Utility.Ticket = ticket;
            }
        }

        // 微商打单助手: without an area map the window first downloads the one the backend serves (ExpressService.
        // WSAreaMap), then pasted chat text is parsed into an order with the receiver's name, mobile, province, city,
        // district and street, the sender and the goods line found by a keyword.
        [Fact]
        public void PastedChatTextBecomesAnOrder()
        {
            SignIn("admin", "Admin@123");
            string data = Application.StartupPath + @"\Data\";
            File.Delete(data + "WsAreaMap.dat");
            FrmWSHelper form = new FrmWSHelper(null);
            try
            {
                form.Show();
                Assert.True(Wait(() => form.Controls.Find("btnParse", true)[0].Enabled));
                Assert.True(File.Exists(data + "WsAreaMap.dat"));
                form.Controls.Find("txtContent", true)[0].Text = "收货人：李四 13900000000\r\n浙江省杭州市西湖区文三路1号\r\n贵妃芒5斤\r\n发件人：王五 13700000000";
                ((Button)form.Controls.Find("btnParse", true)[0]).PerformClick();

                ExpressMessage order = (ExpressMessage)((DataGridView)form.Controls.Find("grdOrders", true)[0]).Rows[0].Tag;
                Assert.Equal("李四", order.ReceiverName);
                Assert.Equal("13900000000", order.ReceiverMobile);
                Assert.Equal(new[] { "浙江省", "杭州市", "西湖区" }, new[] { order.ReceiverProvince, order.ReceiverCity, order.ReceiverTown });
                Assert.Equal("文三路1号", order.ReceiverAddress);
                Assert.Equal("贵妃芒5斤", order.OrderWareExplain);
                Assert.Equal("王五", order.SenderName);
                Assert.Equal("13700000000", order.SenderMobile);
            }
            finally
            {
                form.Close();
                File.Delete(data + "WsAreaMap.dat");
            }
        }

        // Excel export and the import wizard: a table exported as .xls (and as CSV, text cells kept as text) is read
        // back by DlgImportExcel; its columns map to the fields by caption, and each row goes to the caller's import
        // handler, whose failure shows on the row.
        [Fact]
        public void ExportedWorkbookImportsThroughTheWizard()
        {
            string dir = Path.Combine(Path.GetTempPath(), "excel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            DataTable table = new DataTable("客户");
            table.Columns.Add("名称", typeof(string));
            table.Columns.Add("电话", typeof(string));
            table.Columns.Add("数量", typeof(double));
            table.Rows.Add("张三", "0571-88888888", 2d);
            table.Rows.Add("李四", "13800000000", 1.5d);
            table.Rows.Add("王五", "13900000000", 3d);
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            ExcelManager.ExportExcelWithMyXls(ds, Path.Combine(dir, "客户.xls"));
            ExcelManager.ExportToCSV(table, Path.Combine(dir, "客户.csv"));
            Assert.Equal(new[] { "\"名称\",\"电话\",\"数量\"", "\"\t张三\",\"\t0571-88888888\",2" }, File.ReadAllLines(Path.Combine(dir, "客户.csv")).Take(2));

            List<string> imported = new List<string>();
            ImportCompletedEventArgs done = null;
            DlgImportExcel dlg = new DlgImportExcel();
            dlg.DestFields = new List<ImportField> { new ImportField("Name", "名称", true), new ImportField("Mobile", "电话"), new ImportField("Num", "数量") };
            dlg.OnImport += (sender, e) =>
            {
                imported.Add(string.Join("|", e.DataRow.ItemArray));
                e.IsError = "王五".Equals(e.DataRow["Name"]);
                e.ErrorMsg = e.IsError ? "重名" : null;
            };
            dlg.OnImportCompleted += (sender, e) => done = e;
            // The dialog's workers report on the window thread, as under Application.Run.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                dlg.Show();
                dlg.Controls.Find("txtFile", true)[0].Text = Path.Combine(dir, "客户.xls");
                foreach (string button in new[] { "btnNext1", "btnNext2", "btnNext3" })
                {
                    ((Button)dlg.Controls.Find(button, true)[0]).PerformClick();
                }
                Assert.True(Wait(() => done != null));

                Assert.Equal(new[] { "0|张三|0571-88888888|2", "0|李四|13800000000|1.5", "0|王五|13900000000|3" }, imported);
                Assert.Equal(3, done.Total);
                Assert.Equal(2, done.Success);
                Assert.Equal("失败:重名", ((DataGridView)dlg.Controls.Find("grdPreview", true)[0]).Rows[2].Cells[0].Value);
            }
            finally
            {
                dlg.Close();
                Directory.Delete(dir, true);
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        // The transport of every backend call (MyWebClient.Post): a url-encoded form, a User-Agent naming the client
        // version, this machine's id and the signed-in user, gzip asked for and a gzip reply decoded; an HTTP error
        // reply shows as BadRequest, which the callers turn into their own error.
        [Fact]
        public void PostSendsTheFormAndReadsAGzipReply()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string agent = null, accept = null, form = null;
            Thread serve = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    agent = ctx.Request.UserAgent;
                    accept = ctx.Request.Headers["Accept-Encoding"];
                    form = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    if (ctx.Request.Url.AbsolutePath == "/missing")
                    {
                        ctx.Response.StatusCode = 404;
                    }
                    else
                    {
                        ctx.Response.AddHeader("Content-Encoding", "gzip");
                        using (GZipStream gzip = new GZipStream(ctx.Response.OutputStream, CompressionMode.Compress))
                        {
                            byte[] bytes = Encoding.UTF8.GetBytes("{\"订单\":\"已发货\"}");
                            gzip.Write(bytes, 0, bytes.Length);
                        }
                    }
                    ctx.Response.Close();
                }
            }) { IsBackground = true };
            serve.Start();
            Users ticket = Utility.Ticket;
            Utility.Ticket = new Users { UserId = "7", UserName = "admin" };
            try
            {
                MyWebClient client = new MyWebClient { Encoding = Encoding.UTF8 };
                string text = client.Post("http://127.0.0.1:" + port + "/do.aspx", new NameValueCollection { { "service", "TradeService" }, { "param1", "订单 1&2=3" }, { "param2", null } });

                Assert.Equal(HttpStatusCode.OK, client.StatusCode);
                Assert.Equal("{\"订单\":\"已发货\"}", text);
                Assert.Contains("gzip", accept);
                Assert.Matches("^DranoNo/[^/]+/" + HardwareInfo.GetSID() + "/7$", agent);
                Assert.Equal(new[] { "service=TradeService", "param1=订单 1&2=3" }, form.Split('&').Select(WebUtility.UrlDecode));

                MyWebClient failing = new MyWebClient();
                failing.Post("http://127.0.0.1:" + port + "/missing", new NameValueCollection { { "a", "1" } });
                Assert.Equal(HttpStatusCode.BadRequest, failing.StatusCode);
            }
            finally
            {
                Utility.Ticket = ticket;
                listener.Stop();
            }
        }

        // The shared prompts: the one-value dialog of the bulk edits keeps the caller's value until a value passing its
        // check (a cost: "num+", no sign) is confirmed; the import question hands back "same for the rest" with either
        // answer.
        [Fact]
        public void PromptsHandBackOnlyConfirmedAnswers()
        {
            DlgSetProductValue value = new DlgSetProductValue { FieldName = "成本价", Value = "0", RegexMatch = "num+" };
            DlgQuestion question = new DlgQuestion("编码为“T001”的产品资料已经存在，是否覆盖？");
            try
            {
                value.Show();
                Control box = value.Controls.Find("txtValue", true)[0];
                Button ok = (Button)value.Controls.Find("btnOK", true)[0];
                box.Text = "-5";
                ok.PerformClick();
                Assert.Equal("0", value.Value);
                Assert.NotEqual(DialogResult.OK, value.DialogResult);
                box.Text = "12.5";
                ok.PerformClick();
                Assert.Equal(DialogResult.OK, value.DialogResult);
                Assert.Equal("12.5", value.Value);

                question.Show();
                ((CheckBox)question.Controls.Find("chkSoOn", true)[0]).Checked = true;
                ((Button)question.Controls.Find("btnNo", true)[0]).PerformClick();
                Assert.Equal(DialogResult.No, question.DialogResult);
                Assert.True(question.SoOn);
            }
            finally
            {
                value.Close();
                question.Close();
            }
        }

        // 发货单模板设计 (Main.ShowReceiptDesigner): the shared template of the chosen paper type is copied once for the
        // company and the designer opens on that copy; a later call keeps the company's edits.
        [Fact]
        public void ReceiptDesignerEditsTheCompanysCopyOfThePaperTypesTemplate()
        {
            Users ticket = Utility.Ticket;
            string paper = UserSetting.ReceiptPaperType;
            Utility.Ticket = new Users { UserName = "admin", OrganId = Guid.NewGuid().ToString("N") };
            UserSetting.ReceiptPaperType = "Thermal130";
            // The templates are installed beside the exe.
            string reports = Application.StartupPath + "/Reports/", shared = reports + "rptReceiptThermal130.frx";
            string copy = reports + "rptReceiptThermal130_" + Utility.Ticket.OrganId + ".frx";
            List<string> opened = new List<string>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (FrmCustomDesigner designer in Application.OpenForms.OfType<FrmCustomDesigner>().ToList())
                {
                    opened.Add(designer.Text);
                    designer.Close();
                }
            };
            timer.Start();
            try
            {
                Main.ShowReceiptDesigner(null);
                Assert.Equal(File.ReadAllText(shared), File.ReadAllText(copy));
                File.AppendAllText(copy, "<!-- 已修改 -->");
                Main.ShowReceiptDesigner(null);

                Assert.EndsWith("<!-- 已修改 -->", File.ReadAllText(copy));
                Assert.Equal(new[] { "报表模板设计 - " + Path.GetFileName(copy), "报表模板设计 - " + Path.GetFileName(copy) }, opened);
            }
            finally
            {
                timer.Dispose();
                File.Delete(copy);
                UserSetting.ReceiptPaperType = paper;
                Utility.Ticket = ticket;
            }
        }

        // 快递单模板设计 (J123): 新增 without a background picture opens the designer on the new size, where a label added
        // with 新增标签 is saved with the template; the template reopens (编辑) with its label, and 复制 saves a copy of
        // the same size and label.
        [Fact]
        public void ExpressTemplateIsAddedReopenedAndCopied()
        {
            SignIn("admin", "Admin@123");
            List<ExpressTemplate> cached = AppCache.ExpressTemplateList;
            AppCache.ExpressTemplateList = null;
            Main main = new Main();
            // The dialogs shown, disposed at the end: Mono's finalizer fails on the designer's tool strip.
            List<Form> shown = new List<Form>();
            try
            {
                FrmExpressTemplate list = Open(new FrmExpressTemplate(main), f => Status(main).StartsWith("共"));
                string name = "针式" + DateTime.Now.Ticks;
                Func<List<ExpressTemplateContent>> saved = () => ExpressTemplate.ParseJSONArray(Post("ExpressService", "GetTemplateList"))
                    .Where(t => t.Name.StartsWith(name)).Select(t => ExpressTemplateContent.ParseXml(t.Content)).ToList();
                string phase = "新增", reopened = null;
                // In the designer: add a label and save (新增), read its labels (编辑), save as it is (复制).
                Action<Form> designer = dialog =>
                {
                    shown.Add(dialog);
                    if (dialog is DlgEMSAttr)
                    {
                        Find<Control>(dialog, "txtName").Text = name;
                        Click(dialog, "btnOK");
                    }
                    else if (dialog is DlgLabelAttr)
                    {
                        Find<Control>(dialog, "txtValue").Text = "易碎品";
                        Click(dialog, "btnOK");
                    }
                    else if (dialog is FrmExpressDesign design && phase == "编辑")
                    {
                        reopened = string.Join(",", Find<Panel>(design, "pnlBody").Controls.OfType<Label>().Select(l => l.Text));
                        design.Close();
                    }
                    else if (dialog is FrmExpressDesign added)
                    {
                        if (phase == "新增")
                        {
                            Item(added, "btnAddLabel").PerformClick();
                        }
                        Item(added, "btnSave").PerformClick();
                        System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 100 };
                        close.Tick += delegate
                        {
                            if (added.SaveSuccess)
                            {
                                close.Dispose();
                                added.Close();
                            }
                        };
                        close.Start();
                    }
                };
                Run(() => Item(list, "btnAdd").PerformClick(), () => saved().Count == 1, designer);
                phase = "编辑";
                Find<ListView>(list, "listview1").Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
                Run(() => Item(list, "btnEdit").PerformClick(), () => reopened != null, designer);
                phase = "复制";
                Run(() => Item(list, "btnCopy").PerformClick(), () => saved().Count == 2, designer);

                Assert.Equal("易碎品", reopened);
                foreach (ExpressTemplateContent content in saved())
                {
                    Assert.Equal(new[] { 23f, 12.7f }, new[] { content.Width, content.Height });
                    Assert.Equal("易碎品", Assert.Single(content.LabelSet).Text);
                }
                list.Dispose();
            }
            finally
            {
                shown.ForEach(f => f.Dispose());
                main.Dispose();
                AppCache.ExpressTemplateList = cached;
            }
        }

        // 配货单 (FrmExpressInput ▸ 配货单): N orders a sheet, printed through the picking-list template on the chosen
        // printer; the dialog closes only once printing went through, and its options are kept for the next time.
        [Fact]
        public void PickingListPrintsAndItsOptionsAreKept()
        {
            // Printing needs a printer queue (CUPS, see README); without one there is nothing to print to.
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
            {
                return;
            }
            Users ticket = Utility.Ticket;
            string option = UserSetting.DistributionOption;
            Utility.Ticket = new Users { UserName = "admin", OrganId = Guid.NewGuid().ToString("N") };
            UserSetting.DistributionOption = string.Empty;
                        List<ExpressMessage> list = new List<ExpressMessage>();
            foreach (long tid in new long[] { 501, 502 })
            {
                list.Add(new ExpressMessage
                {
                    Trade = new Top.Api.Domain.Trade
                    {
                        Tid = tid, BuyerNick = "买家" + tid, ReceiverName = "收件人", ReceiverCity = "杭州市", Status = "WAIT_SELLER_SEND_GOODS",
                        Orders = new List<Top.Api.Domain.Order> { new Top.Api.Domain.Order { NumIid = 9, OuterIid = "T001", OuterSkuId = "T001-R", Title = "纯棉T恤", Num = tid - 500, SkuPropertiesName = "颜色:红色", Status = "WAIT_SELLER_SEND_GOODS" } }
                    }
                });
            }
            DlgDistributionOption dlg = new DlgDistributionOption { ExpressList = list };
            string printer = null;
            dlg.Shown += delegate
            {
                dlg.Controls.Find("cmbSize", true)[0].Text = "1";
                printer = ((ComboBox)dlg.Controls.Find("lstPrinter", true)[0]).Text;
                ((Button)dlg.Controls.Find("btnOK", true)[0]).PerformClick();
            };
            DateTime started = DateTime.Now;
            try
            {
                // A failed print shows an error box and leaves the dialog open.
                Assert.Equal(DialogResult.OK, RunModal(dlg));
                // A sheet an order: the goods line and the buyer on it.
                string pdf = CourierTests.PrintedPdf(started, "买家502");
                if (pdf != null)
                {
                    Assert.Contains("T001纯棉T恤红色2", CourierTests.PdfText(pdf, "-layout -f 2 -l 2"));
                    // The sheet's number (编号) whole on the order's row, not wrapped over the next one.
                    Assert.Matches(@"订单-?\d+买家502收件人杭州市502第2页", CourierTests.PdfText(pdf, "-layout -f 2 -l 2"));
                }
                Assert.Equal("{\"Size\":1,\"TitleFormat\":\"{OuterId} {SpecProp}\",\"ShowMemo\":true,\"Explode\":true,\"Printer\":\"" + printer + "\"}",
                    UserSetting.DistributionOption);
            }
            finally
            {
                UserSetting.DistributionOption = option;
                Utility.Ticket = ticket;
            }
        }

        // 寄件方资料 (DlgOrganInfo): a shop's sender is saved to the backend with its address in four parts; the backend's
        // list and the dialog opened again show it as saved.
        [Fact]
        public void SenderProfileIsSavedAndShownAgain()
        {
            MyWebClient client = new MyWebClient { Encoding = Encoding.UTF8 };
            string login = client.Post(Utility.GetHttpServerAddress(), new NameValueCollection { { "service", "SecurityService" }, { "action", "Login" }, { "param1", "admin" }, { "param2", Utility.EncryptString("Admin@123", "MD5") } });
            Utility.Ticket = Users.ParseJSON(login.Split('\n')[0]);
            List<ShopMail> cached = AppCache.ShopMailList;
            string shop = "PD:店" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string[] boxes = { "txtContactMan", "txtMobile", "txtProvince", "txtCity", "txtTown", "txtAddress" };
            string[] typed = { "张三", "13800000000", "浙江省", "杭州市", "西湖区", "文三路1号" };
            try
            {
                DlgOrganInfo first = new DlgOrganInfo { Shop = shop };
                first.Shown += delegate
                {
                    for (int i = 0; i < boxes.Length; i++)
                    {
                        first.Controls.Find(boxes[i], true)[0].Text = typed[i];
                    }
                    ((Button)first.Controls.Find("btnOK", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.OK, RunModal(first));

                string list = client.Post(Utility.GetHttpServerAddress(), new NameValueCollection { { "service", "ExpressService" }, { "action", "GetShopMailList" } });
                ShopMail saved = ShopMail.ParseJSONArray(list).Single(m => m.Shop == shop);
                Assert.Equal("浙江省|杭州市|西湖区|文三路1号", saved.Address);
                Assert.Equal("13800000000", saved.ContactTel);

                DlgOrganInfo again = new DlgOrganInfo { Shop = shop };
                string[] shown = null;
                again.Shown += delegate
                {
                    shown = boxes.Select(b => again.Controls.Find(b, true)[0].Text).ToArray();
                    again.Close();
                };
                RunModal(again);
                Assert.Equal(typed, shown);
            }
            finally
            {
                AppCache.ShopMailList = cached;
                Utility.Ticket = null;
            }
        }

        // Shows a dialog modally; a message box it opens is closed, and so is the dialog after 10 s.
        static DialogResult RunModal(Form dialog)
        {
            int ticks = 0;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Modal).ToList().ForEach(f => f.Close());
                    if (++ticks > 50)
                    {
                        dialog.Close();
                    }
                };
                timer.Start();
                return dialog.ShowDialog();
            }
        }

        static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 1200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return done();
        }

        // An .xls header whose first cell is blank: each value is read under the header of its own sheet column.
        [Fact]
        public void XlsImportKeepsValuesUnderTheirHeaderPastABlankOne()
        {
            string file = Path.Combine(Path.GetTempPath(), "blank-" + Guid.NewGuid().ToString("N") + ".xls");
            DataTable table = new DataTable("客户");
            table.Columns.Add(" ");
            table.Columns.Add("名称");
            table.Columns.Add("电话");
            table.Rows.Add("备注", "张三", "13800000000");
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            try
            {
                ExcelManager.ExportExcelWithMyXls(ds, file);
                DataTable read = ExcelManager.ImportExcel(file).Tables[0];
                Assert.Equal(new[] { "名称", "电话" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(new object[] { "张三", "13800000000" }, read.Rows[0].ItemArray);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // An .xlsx header with a blank cell and a name written three times: every named column is read, the repeats
        // numbered, each value under the header of its own sheet column.
        [Fact]
        public void XlsxImportKeepsRepeatedHeadersAndSkipsABlankOne()
        {
            string file = Path.Combine(Path.GetTempPath(), "repeat-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (OfficeOpenXml.ExcelPackage excel = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
                {
                    OfficeOpenXml.ExcelWorksheet sheet = excel.Workbook.Worksheets.Add("商品");
                    string[] header = { "名称", null, "颜色", "颜色", "颜色" };
                    string[] row = { "T恤", "备注", "红", "蓝", "白" };
                    for (int i = 0; i < header.Length; i++)
                    {
                        sheet.Cells[1, i + 1].Value = header[i];
                        sheet.Cells[2, i + 1].Value = row[i];
                    }
                    excel.Save();
                }
                DataTable read = ExcelManager.ImportExcel(file).Tables[0];
                Assert.Equal(new[] { "名称", "颜色", "颜色1", "颜色2" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(new object[] { "T恤", "红", "蓝", "白" }, read.Rows[0].ItemArray);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // An .xlsx sheet of more than 65535 data rows is read to its last row.
        [Fact]
        public void XlsxImportReadsPastRow65536()
        {
            string file = Path.Combine(Path.GetTempPath(), "rows-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (OfficeOpenXml.ExcelPackage excel = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
                {
                    OfficeOpenXml.ExcelWorksheet sheet = excel.Workbook.Worksheets.Add("订单");
                    sheet.Cells[1, 1].Value = "单号";
                    sheet.Cells[70001, 1].Value = "T70000";
                    excel.Save();
                }
                DataSet ds = null;
                Thread reader = new Thread(() => ds = ExcelManager.ImportExcel(file)) { IsBackground = true };
                reader.Start();
                bool ended = reader.Join(60000);
                if (!ended)
                {
                    reader.Abort();
                }
                Assert.True(ended);
                Assert.Equal(70000, ds.Tables[0].Rows.Count);
                Assert.Equal("T70000", ds.Tables[0].Rows[69999][0]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
