/*
 * Tests system and order-window settings by driving the program's dialogs against the backend
 * fixture and the local SQLite database. Each test signs in, shows a window, sets controls it
 * finds by name and clicks its buttons. It then checks the dialog's result, the message boxes
 * gathered in boxes, the cache or the saved user settings. Run is given an action and a condition
 * the test then waits on. Tests that change shared state (the shop cache, UserSetting values, the
 * ticket) save it first and put it back in a finally block, since later tests in the run read the
 * same statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.WinForms;
using Top.Api.Domain;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // System and order-window settings (J22, J69, J133, J136), each through its own window against the backend
    // stand-in and the local database.
    public class SystemJobTests : IClassFixture<TestServer>
    {
        // J22: 系统重建 refuses a wrong password and keeps the data; with the user's own it clears the products.
        [Fact]
        public void RebuildClearsTheBusinessDataWithTheUsersPassword()
        {
            SignIn("admin", "Admin@123");
            // A product exists before the rebuild, so the empty list at the end shows the rebuild
            // removed it.
            Post("ProductService", "Create", new Product { Name = "重建品", Code = "RB1", Unit = "件", Enable = "1" }.ToJSONString());
            FrmReBuild dialog = new FrmReBuild();
            dialog.Show();
            Find<CheckBox>(dialog, "chkConfirm").Checked = true;
            Find<Control>(dialog, "txtPassword").Text = "Admin@124";
            // Cleared so the count below covers only the boxes this click raises.
            boxes.Clear();
            // The confirmation, then the backend's refusal.
            Run(() => Click(dialog, "btnOK"), () => boxes.Count == 2);
            // A wrong password leaves the dialog without OK, so the data is still there.
            Assert.False(Ok(dialog));
            Find<Control>(dialog, "txtPassword").Text = "Admin@123";
            Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
            dialog.Dispose();
            // Signing in again reloads the cache from the backend; the cached product list is read
            // from that reload.
            SignIn("admin", "Admin@123");
            Assert.Empty((List<Product>)Cache("ProductList"));
        }

        // J69: dlgTradeSearchFilter sends a shop setting to the backend as it is ticked and keeps the merge option,
        // the default shop and the search fields on OK; a second opening shows them.
        [Fact]
        public void TradeSearchSettingsAreKept()
        {
            SignIn("admin", "Admin@123");
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            // The three settings the dialog writes, kept so the finally block can put them back.
            string merge = UserSetting.MergeTradesOption, shop = UserSetting.DefaultShop, filter = UserSetting.TradeSearchUIFilter1;
            // The dialog's shop list comes from this cache, so exactly one known shop is offered;
            // an empty Permission is given explicitly.
            AppCache.TaobaoStatusList = new List<TaobaoStatus> { new TaobaoStatus { Nick = "缓存店", Permission = "" } };
            try
            {
                dlgTradeSearchFilter dialog = new dlgTradeSearchFilter();
                dialog.Show();
                // On by default: turned off, the backend's reply puts the setting in the cache.
                Run(() => Find<CheckBox>(dialog, "chkTBOfflineSend").Checked = false, () => !Utility.ApplyTBOfflineSend);
                // Index 2 is the option the second opening must show as 自动合并.
                Find<ComboBox>(dialog, "cmbMergeTradesOption").SelectedIndex = 2;
                Find<ComboBox>(dialog, "cmbShop").SelectedItem = "缓存店";
                // Flipped from whatever it starts as, so the second opening proves a saved change
                // rather than a default.
                Find<CheckBox>(dialog, "chkMobile").Checked = !Find<CheckBox>(dialog, "chkMobile").Checked;
                bool mobile = Find<CheckBox>(dialog, "chkMobile").Checked;
                Click(dialog, "btnOK");
                Assert.True(Ok(dialog));
                dialog.Dispose();

                // A fresh instance reads its state back from UserSetting only.
                dialog = new dlgTradeSearchFilter();
                dialog.Show();
                Assert.False(Find<CheckBox>(dialog, "chkTBOfflineSend").Checked);
                Assert.Equal("自动合并", Find<ComboBox>(dialog, "cmbMergeTradesOption").Text);
                Assert.Equal("缓存店", Find<ComboBox>(dialog, "cmbShop").SelectedItem);
                Assert.Equal(mobile, Find<CheckBox>(dialog, "chkMobile").Checked);
                dialog.Dispose();
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                // The assignment inside the call sets the in-memory value and saves the same value
                // in one step.
                UserSetting.SaveSettingValue("MergeTradesOption", UserSetting.MergeTradesOption = merge);
                UserSetting.SaveSettingValue("DefaultShop", UserSetting.DefaultShop = shop);
                UserSetting.SaveSettingValue("TradeSearchUIFilter1", UserSetting.TradeSearchUIFilter1 = filter);
            }
        }

        // J69: a default shop no longer enabled shows no shop selected; OK still closes and keeps it.
        [Fact]
        public void TradeSearchSettingsConfirmWithADefaultShopNoLongerEnabled()
        {
            SignIn("admin", "Admin@123");
            List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
            string shop = UserSetting.DefaultShop, filter = UserSetting.TradeSearchUIFilter1;
            AppCache.TaobaoStatusList = new List<TaobaoStatus> { new TaobaoStatus { Nick = "缓存店", Permission = "" } };
            // A nick absent from the cache, so the combo has nothing to select.
            UserSetting.DefaultShop = "停用店";
            try
            {
                dlgTradeSearchFilter dialog = new dlgTradeSearchFilter();
                dialog.Show();
                Assert.Null(Find<ComboBox>(dialog, "cmbShop").SelectedItem);
                Click(dialog, "btnOK");
                // Only closing is checked here, not which result it closed with.
                Assert.NotEqual(DialogResult.None, dialog.DialogResult);
                // OK does not overwrite the stored default with the empty selection.
                Assert.Equal("停用店", UserSetting.DefaultShop);
                dialog.Dispose();
            }
            finally
            {
                AppCache.TaobaoStatusList = shops;
                UserSetting.SaveSettingValue("DefaultShop", UserSetting.DefaultShop = shop);
                UserSetting.SaveSettingValue("TradeSearchUIFilter1", UserSetting.TradeSearchUIFilter1 = filter);
            }
        }

        // J133: 电子面单对账表 lists the waybills drawn on this computer that are in use, or the cancelled ones only,
        // and by number.
        [Fact]
        public void ReconciliationListsTheWaybillsDrawnHere()
        {
            SignIn("admin", "Admin@123");
            // Opens the local database the waybill records are written to.
            new SqliteHelper();
            // Tick-based codes are new each run, because the local database keeps rows from
            // earlier runs; the +1 keeps the two distinct even within one tick.
            string first = "ZT" + DateTime.Now.Ticks, second = "ZT" + (DateTime.Now.Ticks + 1);
            WlbWaybillCodeV2Manager.SaveWlbWaybillCode(new[] { first, second }.Select(c => new WlbWaybillCodeV2 { CP = "ZTO", WaybillCode = c, SellerNick = "EX:微商打单助手", OrderId = "O" + c, Name = "张三" }).ToList());
            // Only the second code is marked cancelled, so the two filters below split the pair.
            WlbWaybillCodeV2Manager.UpdateCanceled("ZTO", new List<string> { second });
            Main main = new Main();
            FrmWLBWaybillLog form = new FrmWLBWaybillLog(main);
            form.Show();
            DataGridView grid = Find<DataGridView>(form, "grdCodes");
            // Keeps only this test's two codes, since the grid also lists other rows in the
            // database.
            Func<string[]> codes = () => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["colWaybillCode"].Value).Where(c => c == first || c == second).ToArray();
            Click(form, "btnQuery");
            Assert.Equal(new[] { first }, codes());
            Find<CheckBox>(form, "chkOnlyCanceled").Checked = true;
            Click(form, "btnQuery");
            Assert.Equal(new[] { second }, codes());
            // The cancelled-only box is still ticked, and the first code is not cancelled, so this
            // query must return neither.
            Find<Control>(form, "txtWaybillCode").Text = first;
            Click(form, "btnQuery");
            Assert.Empty(codes());
            form.Dispose();
            main.Dispose();
        }

        // J136: DlgLockPrinter locks an installed printer (none chosen is refused), and DlgPrinterOffset keeps its
        // offset in millimetres (saved in centimetres) for the next opening.
        [Fact]
        public void PrinterIsLockedAndItsOffsetKept()
        {
            Users ticket = Utility.Ticket;
            // A new user name each run, so the settings file this user saves starts empty and is
            // deleted afterwards.
            Utility.Ticket = new Users { UserName = "偏移" + Guid.NewGuid().ToString("N") };
            try
            {
                DlgLockPrinter lockPrinter = new DlgLockPrinter();
                lockPrinter.Show();
                ListBox printers = Find<ListBox>(lockPrinter, "lstPrinter");
                // No printer chosen, so OK must raise exactly one box and not close.
                printers.ClearSelected();
                boxes.Clear();
                Run(() => Click(lockPrinter, "btnOK"), () => boxes.Count == 1);
                Assert.False(Ok(lockPrinter));
                // The installed printer whose name starts with PDF; the lock is then checked as
                // the default printer PDF.
                printers.SelectedIndex = printers.Items.Cast<string>().ToList().FindIndex(p => p.StartsWith("PDF"));
                Run(() => Click(lockPrinter, "btnOK"), () => Ok(lockPrinter));
                lockPrinter.Dispose();
                Assert.Equal("PDF", UserSetting.DefaultPrinter);

                DlgPrinterOffset offset = new DlgPrinterOffset(UserSetting.DefaultPrinter);
                offset.Show();
                // Entered in millimetres: 1.5 mm is saved as 0.15 cm, as asserted after the
                // reload.
                Find<NumericUpDown>(offset, "numLeft").Value = 1.5m;
                Find<NumericUpDown>(offset, "numTop").Value = -2m;
                Click(offset, "btnOK");
                Assert.True(Ok(offset));
                offset.Dispose();
                // The in-memory offsets are emptied before Load, so the value below can only come
                // from the saved file.
                UserSetting.ExpressExcursionSet = new Dictionary<string, System.Drawing.PointF>();
                UserSetting.Load();
                Assert.Equal(0.15f, UserSetting.ExpressExcursionLeft("PDF"));
                // Reopened, the dialog turns the stored 0.15 cm back into 1.5 mm.
                offset = new DlgPrinterOffset("PDF");
                Assert.Equal(1.5m, Find<NumericUpDown>(offset, "numLeft").Value);
                Assert.Equal(-2m, Find<NumericUpDown>(offset, "numTop").Value);
                offset.Dispose();
            }
            finally
            {
                // Removes the settings file saved under the throwaway user name.
                System.IO.File.Delete(Application.StartupPath + @"\Data\" + Utility.Ticket.UserName + ".user.confing");
                UserSetting.DefaultPrinter = string.Empty;
                UserSetting.ExpressExcursionSet = new Dictionary<string, System.Drawing.PointF>();
                Utility.Ticket = ticket;
            }
        }
    }
}
