using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.WinForms;
using Jayrock.Json;
using Top.Api.Domain;
using Top.Api.Response;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // The print dialogs' option windows (J125-J127) and the shared "超享" branches and their waybill records
    // (J131, J132), against the backend stand-in and the local print components.
    public class WaybillServiceTests : IClassFixture<TestServer>
    {
        // Pumps the window messages until the condition holds, for at most 60 s; for the steps inside a modal
        // dialog, where BasicDataTests.Run waits outside it.
        internal static void Wait(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(60); !done() && DateTime.Now < end; Thread.Sleep(10))
            {
                Application.DoEvents();
            }
            Assert.True(done());
        }

        // J125: the Cainiao template options of DlgPrintWLB's 设计 button: for 1688 its 设计模板 opens the custom
        // templates the backend keeps, where one is deleted; the print options are kept when it closes (the
        // task grouping can't be turned off).
        [Fact]
        public void CloudTemplateOptionsAreKeptAndA1688TemplateDeleted()
        {
            SignIn("admin", "Admin@123");
            Post("ExpressService", "CreateCustomTemplate", "AL", "ZTO", "1", "1001", "http://127.0.0.1/std/1001", "中通自定义", "0", "");
            int limit = UserSetting.CNPrintLimit;
            string goods = UserSetting.GoodsDescription;
            CaiNiaoPrintSetting template = new CaiNiaoPrintSetting();
            DlgCaiNiaoDesigner designer = new DlgCaiNiaoDesigner { CpCode = "ZTO", CpName = "中通快递", Template = template, TemplateFile = "wlb_test.cnt", AppKey = "AL", Printer = "PDF" };
            designer.Show();
            Find<CheckBox>(designer, "chkOrderWareExplainBreak").Checked = false;
            Find<NumericUpDown>(designer, "txtCNPrintLimit").Value = 20;
            Find<Control>(designer, "txtGoodsDescription").Text = "衣服";
            boxes.Clear();
            Run(() => Find<CheckBox>(designer, "chkCNPrintLimit").Checked = false, () => boxes.Count == 1);
            Assert.True(Find<CheckBox>(designer, "chkCNPrintLimit").Checked);
            int left = -1;
            Form templates = null;
            Run(() => Click(designer, "btnSave"), () => left == 0, list =>
            {
                templates = list;
                ListView view = Find<ListView>(list, "listview1");
                Wait(() => view.Items.Count == 1);
                view.Items[0].Selected = true;
                Item(list, "btnDelete").PerformClick();
                Wait(() => view.Items.Count == 0);
                left = 0;
                list.Close();
            });
            // The dialogs the program shows modally are left undisposed; under Mono a form finalized after its owner
            // is gone brings the runner down, so the tests dispose them.
            templates.Dispose();
            Assert.True(designer.HadDesignTemplate);
            Assert.DoesNotContain("中通自定义", Post("ExpressService", "GetCustomTemplateList", "AL", "", "-1"));
            designer.Close();
            string file = Application.StartupPath + "/Reports/wlb_test_" + Utility.Ticket.OrganId + ".cnt";
            try
            {
                Assert.False(CaiNiaoPrintSetting.ImportFrom(file).OrderWareExplainBreak);
                UserSetting.CNPrintLimit = 0;
                UserSetting.GoodsDescription = string.Empty;
                UserSetting.Load();
                Assert.Equal(20, UserSetting.CNPrintLimit);
                Assert.Equal("衣服", UserSetting.GoodsDescription);
            }
            finally
            {
                File.Delete(file);
                UserSetting.SaveSettingValue("CNPrintLimit", UserSetting.CNPrintLimit = limit);
                UserSetting.SaveSettingValue("GoodsDescription", UserSetting.GoodsDescription = goods);
            }
        }

        // J126: DlgWLBLogisticsService shows a waybill line's required service (cash on delivery, at the line's
        // amount), adds an optional one from its menu, refuses an amount that is not a number, and returns the
        // chosen services as their config and text, which a second opening shows again.
        [Fact]
        public void LogisticsServicesOfALineAreChosenAndShownAgain()
        {
            List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> services = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>
            {
                new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain { ServiceCode = "SVC-COD", ServiceName = "代收货款", Required = true, ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>
                    { new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain { AttributeCode = "value", AttributeName = "代收金额", AttributeType = "number", TypeDesc = "{\"required\":true}" } } },
                new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain { ServiceCode = "SVC-INSURE", ServiceName = "保价", ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>
                    { new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain { AttributeCode = "value", AttributeName = "保价金额", AttributeType = "enum", TypeDesc = "{\"desc\":{\"500\":\"保500元\",\"1000\":\"保1000元\"}}" } } }
            };
            // The controls of the service rows (each row's panel is tagged with its service).
            Func<Form, IEnumerable<Control>> rows = d => Find<Panel>(d, "pnlBody").Controls.Cast<Control>().Where(r => r.Tag != null).SelectMany(r => r.Controls.Cast<Control>());
            DlgWLBLogisticsService dialog = new DlgWLBLogisticsService(services, null) { CpName = "中通", Money = 88 };
            dialog.Show();
            TextBox amount = rows(dialog).OfType<TextBox>().Single();
            Assert.Equal("88", amount.Text);
            ContextMenuStrip menu = (ContextMenuStrip)typeof(DlgWLBLogisticsService).GetField("menuService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "保价").PerformClick();
            ComboBox insure = rows(dialog).OfType<ComboBox>().Single();
            insure.SelectedIndex = insure.Items.Cast<Option>().ToList().FindIndex(o => o.Value == "1000");
            amount.Text = "八十";
            Click(dialog, "btnOK");
            Assert.False(Ok(dialog));
            amount.Text = "88";
            Click(dialog, "btnOK");
            Assert.True(Ok(dialog));
            Assert.Equal("代收金额:88;保1000元", dialog.ServiceText);
            JsonObject config = dialog.ServiceConfig;
            dialog.Dispose();
            Assert.Equal("88", DlgWLBLogisticsService.GetAttibuteValue(config, "SVC-COD", "value"));

            dialog = new DlgWLBLogisticsService(services, config);
            dialog.Show();
            Assert.Equal("保1000元", rows(dialog).OfType<ComboBox>().Single().Text);
            dialog.Dispose();
        }
        // J127: DlgInstallCaiNiaoPrint, as the Cainiao print dialogs open it when no print component answers, stays
        // open while none does and closes itself once the component (stubs/PrintHost) runs.
        [Fact]
        public void InstallCheckClosesOnceThePrintComponentAnswers()
        {
            DlgInstallCaiNiaoPrint dialog = new DlgInstallCaiNiaoPrint();
            dialog.Show();
            // Its timer's check, with no component.
            typeof(DlgInstallCaiNiaoPrint).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
            Assert.True(dialog.Visible);
            string dir = Path.Combine(Path.GetTempPath(), "printed-" + Guid.NewGuid().ToString("N"));
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/PrintHost/bin/Debug/PrintHost.exe"));
            using (Process host = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + dir + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    Run(() => { }, () => dialog.IsDisposed);
                }
                finally
                {
                    CainiaoPrinterManager.Dispose();
                    host.Kill();
                    host.WaitForExit();
                    Directory.Delete(dir, true);
                }
            }
        }

        // J131: a shared branch in the chosen area is applied for in DlgPublishBranchApplyAdd (from 我申请的网点's
        // 新增), which then lists the application as waiting; stopping one not yet approved is refused.
        [Fact]
        public void SharedBranchIsAppliedForAndListed()
        {
            SignIn("admin", "Admin@123");
            Post("RdsService", "AddPublishBranch", new PublishBranch { Platform = 1, CpCode = "ZTO", BranchCode = "B31", BranchName = "西湖网点", ShopName = "分享店", Province = "浙江省", City = "杭州市", Town = "西湖区", Address = "文三路1号", Contact = "李四", Phone = "0571-1" }.ToJSONString());
            List<Area> areas = AppCache.AreaMap;
            AppCache.AreaMap = new List<Area> { new Area { Id = 330000, Name = "浙江省", ParentId = 1, Type = 2 }, new Area { Id = 330100, Name = "杭州市", ParentId = 330000, Type = 3 }, new Area { Id = 330106, Name = "西湖区", ParentId = 330100, Type = 4 } };
            try
            {
                Main main = new Main();
                FrmPublishBranchMy list = new FrmPublishBranchMy(main);
                // No application yet: the introduction is shown, and closed.
                List<Form> shown = new List<Form>();
                Run(list.Show, () => Status(main).StartsWith("共"), intro => { if (intro == list) return; shown.Add(intro); intro.Close(); });
                ListView view = Find<ListView>(list, "listview1");
                Run(() => Item(list, "btnAdd").PerformClick(), () => view.Items.Count == 1, dialog =>
                {
                    shown.Add(dialog);
                    Wait(() => Find<ComboBox>(dialog, "cmbSite").SelectedItem != null);
                    Find<Control>(dialog, "txtContact").Text = "王五";
                    Find<Control>(dialog, "txtPhone").Text = "13800138000";
                    Click(dialog, "btnOK");
                });
                Assert.Equal(new[] { "B31", "西湖网点", "分享店", "杭州市西湖区文三路1号", "王五", "13800138000", "申请中" }, view.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(7).Select(c => c.Text));
                view.Items[0].Selected = true;
                boxes.Clear();
                Run(() => Item(list, "btnStop").PerformClick(), () => boxes.Count == 1);
                Assert.Equal(0, PublishBranchApply.ParseJSONArray(Post("RdsService", "GetMyPublishBranchApplyList")).Single().Status);
                shown.ForEach(f => f.Dispose());
                list.Dispose();
                main.Dispose();
            }
            finally
            {
                AppCache.AreaMap = areas;
            }
        }

        // 我申请的网点's 充值记录 (DlgRechargeRecord) lists the recharge records the backend was given for the chosen
        // application, and none, without an error, for an application without any.
        [Fact]
        public void RechargeRecordsOfAnApplicationAreListed()
        {
            string address = Utility.HttpServerAddress;
            SynchronizationContext context = SynchronizationContext.Current;
            string seed = "{\"RechargeRecords\":[{\"ApplyId\":1,\"CreateTime\":\"2026-03-01 10:00:00\",\"Quantity\":1000,\"Operator\":\"李四\",\"Note\":\"首充\"},"
                + "{\"ApplyId\":1,\"CreateTime\":\"2026-03-08 09:30:00\",\"Quantity\":500,\"Operator\":\"李四\",\"Note\":\"补充\"}]}";
            try
            {
                using (new TestServer(seed))
                {
                    SignIn("admin", "Admin@123");
                    Post("RdsService", "AddPublishBranch", new PublishBranch { Platform = 1, CpCode = "ZTO", BranchCode = "B41", BranchName = "滨江网点", ShopName = "分享店", City = "杭州市", Town = "滨江区", Address = "江南大道1号" }.ToJSONString());
                    foreach (string contact in new[] { "王五", "赵六" })
                    {
                        Post("RdsService", "AddPublishBranchApply", new PublishBranchApply { ShareId = 1, Platform = 1, CpCode = "ZTO", BranchCode = "B41", BranchName = "滨江网点", Contact = contact }.ToJSONString());
                    }
                    Main main = new Main();
                    FrmPublishBranchMy list = Open(new FrmPublishBranchMy(main), f => Status(main).StartsWith("共"));
                    ListView view = Find<ListView>(list, "listview1");
                    Replies replies = new Replies();
                    Dictionary<string, string[]> shown = new Dictionary<string, string[]>();
                    foreach (string contact in new[] { "王五", "赵六" })
                    {
                        view.Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == contact).Selected = true;
                        boxes.Clear();
                        // The dialog's worker reports to this context, which counts the replies run.
                        WindowsFormsSynchronizationContext.AutoInstall = false;
                        SynchronizationContext.SetSynchronizationContext(replies);
                        int before = replies.Done;
                        Form records = null;
                        Run(() => Item(list, "btnRecharge").PerformClick(), () => shown.ContainsKey(contact), dialog =>
                        {
                            Wait(() => replies.Done > before);
                            shown[contact] = Find<DataGridView>(dialog, "grdRecords").Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
                            records = dialog;
                            dialog.Close();
                        });
                        records.Dispose();
                        Assert.Empty(boxes);
                    }
                    Assert.Equal(new[] { "2026-03-01 10:00:00|1000|李四|首充", "2026-03-08 09:30:00|500|李四|补充" }, shown["王五"]);
                    Assert.Empty(shown["赵六"]);
                    list.Dispose();
                    main.Dispose();
                }
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = true;
                SynchronizationContext.SetSynchronizationContext(context);
                Utility.HttpServerAddress = address;
            }
        }

        // The window thread's context, counting the replies posted to it once each has run. Windows Forms puts its own
        // back as each control is made unless AutoInstall is off.
        sealed class Replies : SynchronizationContext
        {
            readonly SynchronizationContext window = Current;
            internal int Done;

            public override void Post(SendOrPostCallback d, object state)
            {
                window.Post(s => { d(s); Done++; }, state);
            }
        }

        // J132: 面单记录查询 lists the numbers this computer took on shared branches; its 派发的单号 page recycles
        // numbers through DlgRecycleWaybill (none typed is refused, a number recycled twice is reported so).
        [Fact]
        public void WaybillRecordsAreListedAndNumbersRecycled()
        {
            SignIn("admin", "Admin@123");
            new SqliteHelper();
            string first = "ZT" + DateTime.Now.Ticks, second = "ZT" + (DateTime.Now.Ticks + 1);
            WlbWaybillCodeV2Manager.SaveWlbWaybillCode(new[] { first, second }.Select(c => new WlbWaybillCodeV2 { CP = "ZTO", WaybillCode = c, SellerNick = "EX:微商打单助手", OrderId = "O" + c, ApplyId = 9 }).ToList());
            List<LogisticsCompany> companies = AppCache.LogisticsCompanyList;
            AppCache.LogisticsCompanyList = new List<LogisticsCompany> { new LogisticsCompany { Code = "ZTO", Name = "中通快递" } };
            try
            {
                Main main = new Main();
                FrmWaybillCodeRecordHolder holder = new FrmWaybillCodeRecordHolder(main);
                holder.Show();
                holder.BindData();
                Assert.Subset(new HashSet<string>(Find<DataGridView>(holder, "grdCodes").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["colWaybillCode"].Value)), new HashSet<string> { first, second });
                Find<TabControl>(holder, "tabHolder").SelectedIndex = 1;
                List<string> results = new List<string>();
                Form recycle = null;
                Run(() => Click(holder, "btnRecycle"), () => results.Count == 2, dialog =>
                {
                    recycle = dialog;
                    DataGridView grid = Find<DataGridView>(dialog, "grdRecords");
                    Func<string> result = () => string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colResult"].Value).Distinct());
                    boxes.Clear();
                    Click(dialog, "btnSubmit");
                    Assert.Single(boxes);
                    Find<Control>(dialog, "txtWaybillCode").Text = first + "\r\n" + second;
                    foreach (string expected in new[] { "回收成功", "该单号已回收" })
                    {
                        Click(dialog, "btnSubmit");
                        Wait(() => result() == expected);
                        results.Add(expected);
                    }
                    dialog.Close();
                });
                recycle.Dispose();
                holder.Dispose();
                main.Dispose();
            }
            finally
            {
                AppCache.LogisticsCompanyList = companies;
            }
        }
    }
}
