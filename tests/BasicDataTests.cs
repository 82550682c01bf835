using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.Components.Enumerations;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Evmenia.DranoNo.Windows.WinForms.PropertyControl;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    // Basic data and system management (J11, J18-J31, J41): each screen is driven headless against the backend
    // stand-in, its buttons clicked, its workers' replies taken on the message loop. StockFormTests and ReportTests
    // drive their screens with the same few functions.
    public class BasicDataTests : IClassFixture<TestServer>
    {
        // Captions of the message boxes met while Run pumps; each is answered OK (or Yes).
        internal static readonly List<string> boxes = new List<string>();

        // Does act, then runs the message loop until done holds (at most 60 s), answering message boxes; any other
        // window opened meanwhile (a dialog the screen shows) is handed to dialog.
        internal static void Run(Action act, Func<bool> done, Action<Form> dialog = null)
        {
            List<Form> before = Application.OpenForms.Cast<Form>().ToList(), seen = before.ToList();
            DateTime end = DateTime.Now.AddSeconds(60);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // A dialog still open at the end is closed, so that act returns and the test fails.
                if (DateTime.Now > end)
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).Where(f => f.Modal).ToList()) form.Close();
                }
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !seen.Contains(f)).ToList())
                {
                    seen.Add(form);
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        boxes.Add(form.Text);
                        Button yes = form.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.OK || b.DialogResult == DialogResult.Yes);
                        if (yes != null) yes.PerformClick(); else form.DialogResult = DialogResult.OK;
                    }
                    else if (dialog != null)
                    {
                        // After this tick, so that the boxes the dialog shows are answered by the next ones.
                        form.BeginInvoke(dialog, form);
                    }
                }
            };
            timer.Start();
            act();
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            timer.Dispose();
            Assert.True(done());
        }

        internal static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        // A tool-strip button or menu item of a screen, by its field name.
        internal static ToolStripItem Item(Control form, string name)
        {
            return (ToolStripItem)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        internal static void Click(Control form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        // FrmLogin as the user signs in.
        internal static void SignIn(string user, string password)
        {
            string address = Utility.HttpServerAddress;
            FrmLogin login = new FrmLogin();
            Utility.HttpServerAddress = address;
            login.Show();
            Find<Control>(login, "txtUserName").Text = user;
            Find<Control>(login, "txtPassword").Text = password;
            Run(() => Click(login, "btnOK"), () => login.DialogResult == DialogResult.OK);
            login.Dispose();
        }

        // Shows a form and waits until its list has loaded.
        internal static T Open<T>(T form, Func<T, bool> loaded) where T : Form
        {
            Run(form.Show, () => loaded(form));
            return form;
        }

        // The status line Main shows for the open list ("共 N 个对象" once loaded).
        internal static string Status(Main main)
        {
            return ((ToolStripItem)typeof(Main).GetField("stsFormStatus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main)).Text;
        }

        internal static bool Ok(Form form)
        {
            return form.DialogResult == DialogResult.OK;
        }

        // J23: FrmWareHouse lists the warehouses; a new one from FrmWareHouseAdd, edited in FrmWareHouseEdit, then
        // deleted after the confirmation.
        [Fact]
        public void WareHouseIsAddedEditedAndDeleted()
        {
            SignIn("admin", "Admin@123");
            Main main = new Main();
            FrmWareHouse list = Open(new FrmWareHouse(main), f => Status(main).StartsWith("共"));
            ListView view = Find<ListView>(list, "listview1");
            int count = view.Items.Count;

            FrmWareHouseAdd add = new FrmWareHouseAdd(list);
            add.Show();
            Find<Control>(add, "txtCode").Text = "WH9";
            Find<Control>(add, "txtName").Text = "北仓";
            Run(() => Click(add, "btnOK"), () => Ok(add) && view.Items.Count == count + 1);
            ListViewItem row = view.Items.Cast<ListViewItem>().Single(i => i.Text == "北仓");
            Assert.Equal("WH9", row.SubItems[1].Text);

            FrmWareHouseEdit edit = new FrmWareHouseEdit(list, (WareHouse)row.Tag);
            edit.Show();
            Find<Control>(edit, "txtAddress").Text = "北京路1号";
            Run(() => Click(edit, "btnOK"), () => Ok(edit) && view.Items.Cast<ListViewItem>().Any(i => i.SubItems[2].Text == "北京路1号"));

            view.Items.Cast<ListViewItem>().Single(i => i.Text == "北仓").Selected = true;
            Run(() => Item(list, "btnDelete").PerformClick(), () => view.Items.Count == count);
            Assert.DoesNotContain(view.Items.Cast<ListViewItem>(), i => i.Text == "北仓");
            list.Dispose();
            main.Dispose();
        }

        // 仓库资料 ▸ 导入 (DlgImportExcel): 下载模板 saves the backend's warehouse template where the save dialog says; filled
        // with two warehouses under its header row, it imports back through the same dialog and the list shows them.
        [Fact]
        public void WareHouseTemplateDownloadsAndImportsBack()
        {
            SignIn("admin", "Admin@123");
            Main main = new Main();
            FrmWareHouse list = Open(new FrmWareHouse(main), f => Status(main).StartsWith("共"));
            ListView view = Find<ListView>(list, "listview1");
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "warehouse-" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(folder, "模板文件.xlsx");
            boxes.Clear();
            // Mono's save dialog opens in the folder it last showed (~/.mono/mwf_config), which may be a desktop folder
            // that this machine lacks and that then refuses the save: it opens in the file's own empty folder instead.
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", folder });
            Run(() => Item(list, "itemFromExcel").PerformClick(), () => view.Items.Cast<ListViewItem>().Count(i => i.Text.StartsWith("模板仓")) == 2, dialog =>
            {
                if (dialog is DlgImportExcel)
                {
                    typeof(DlgImportExcel).GetMethod("btnTemplate_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, null });
                    // Saved, and its 下载成功 question answered.
                    WaybillServiceTests.Wait(() => boxes.Count == 1);
                    using (ExcelPackage excel = new ExcelPackage(new FileInfo(file)))
                    {
                        ExcelWorksheet sheet = excel.Workbook.Worksheets[1];
                        Dictionary<string, int> columns = Enumerable.Range(1, sheet.Dimension.End.Column).ToDictionary(c => sheet.Cells[1, c].Text);
                        sheet.Cells[2, columns["仓库编号"]].Value = "WH21";
                        sheet.Cells[2, columns["仓库名称"]].Value = "模板仓一";
                        sheet.Cells[3, columns["仓库编号"]].Value = "WH22";
                        sheet.Cells[3, columns["仓库名称"]].Value = "模板仓二";
                        sheet.Cells[3, columns["地址"]].Value = "南京路2号";
                        excel.Save();
                    }
                    Find<TextBox>(dialog, "txtFile").Text = file;
                    Click(dialog, "btnNext1");
                    Click(dialog, "btnNext2");
                    Click(dialog, "btnNext3");
                    WaybillServiceTests.Wait(() => Find<Button>(dialog, "btnOK").Visible);
                    Click(dialog, "btnOK");
                }
                else if (dialog.GetType().Name == "DialogForm")
                {
                    // Mono's save dialog: the file name typed, then 保存.
                    FileDialog save = (FileDialog)dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(save)).Text = file;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(save)).PerformClick();
                }
            });
            Directory.Delete(folder, true);
            Assert.Equal("南京路2号", view.Items.Cast<ListViewItem>().Single(i => i.Text == "模板仓二").SubItems[2].Text);
            list.Dispose();
            main.Dispose();
        }

        // AppCache is internal: what the screens keep there is read through reflection.
        internal static object Cache(string name)
        {
            return typeof(Utility).Assembly.GetType("Evmenia.DranoNo.Windows.AppCache").GetProperty(name).GetValue(null);
        }

        // J30: a supplier added in FrmCompanyAdd shows in FrmCompany's supplier grid, an edit is kept by the backend
        // (FrmCompany.LoadCompanyList, as the company combos load it), and a delete removes it.
        [Fact]
        public void SupplierIsAddedEditedAndDeleted()
        {
            SignIn("admin", "Admin@123");
            Main main = new Main();
            FrmCompany list = Open(new FrmCompany(main), f => Status(main).StartsWith("共"));
            Find<TabControl>(list, "tabControl1").SelectedIndex = 1;
            XPTable.Models.Table grid = Find<XPTable.Models.Table>(list, "grdSupplier");
            int count = grid.TableModel.Rows.Count;

            FrmCompanyAdd add = new FrmCompanyAdd(list) { Type = 2 };
            add.Show();
            Find<Control>(add, "txtFullName").Text = "义乌小商品厂";
            Find<Control>(add, "txtMobile").Text = "13800000000";
            Find<Control>(add, "txtCity").Text = "金华市";
            Run(() => Click(add, "btnOK"), () => Ok(add));
            Assert.Equal(count + 1, grid.TableModel.Rows.Count);
            Company company = (Company)grid.TableModel.Rows.Cast<XPTable.Models.Row>().Single(r => ((Company)r.Tag).FullName == "义乌小商品厂").Tag;

            FrmCompanyEdit edit = new FrmCompanyEdit(list) { Type = 2, Company = company };
            edit.Show();
            Find<Control>(edit, "txtNote").Text = "月结";
            Run(() => Click(edit, "btnOK"), () => Ok(edit));
            Company saved = Company.ParseJSONArray(FrmCompany.LoadCompanyList(2).Text).Single(c => c.CompanyId == company.CompanyId);
            Assert.Equal("月结", saved.Note);
            Assert.Equal(new[] { "", "13800000000" }, FrmCompanyBasic.SplitPhone(saved.Telphone));
            Assert.DoesNotContain(Company.ParseJSONArray(FrmCompany.LoadCompanyList(1).Text), c => c.CompanyId == company.CompanyId);

            int index = grid.TableModel.Rows.Cast<XPTable.Models.Row>().ToList().FindIndex(r => r.Tag == company);
            grid.TableModel.Selections.AddCell(index, 1);
            Run(() => Item(list, "btnDelete").PerformClick(), () => grid.TableModel.Rows.Count == count);
            Assert.DoesNotContain(Company.ParseJSONArray(FrmCompany.LoadCompanyList(3).Text), c => c.CompanyId == company.CompanyId);
            list.Dispose();
            main.Dispose();
        }

        // J28: in the category page of FrmBasicDataTabHolder a category is added under the top level, a child under
        // it, the child renamed in FrmProductCategoryEdit, then deleted.
        [Fact]
        public void CategoryTreeTakesAddRenameAndDelete()
        {
            SignIn("admin", "Admin@123");
            Main main = new Main();
            FrmBasicDataTabHolder holder = Open(new FrmBasicDataTabHolder(main), f => Status(main).StartsWith("共"));
            TabProductCategory tab = Find<TabProductCategory>(holder, "ctlCategory");
            TreeView tree = Find<TreeView>(tab, "treeView1");
            Run(() => holder.SelectTab("tabCategory"), () => tree.Nodes.Count == 1);

            FrmProductCategoryAdd add = new FrmProductCategoryAdd(tab, CategoryType.Category, "产品类别 - 新增", null, null, new ProductCategory { ParentId = 1, ParentName = "[顶层类别]" });
            add.Show();
            Find<Control>(add, "txtName").Text = "服装";
            Run(() => Click(add, "btnOK"), () => add.IsDisposed && tree.Nodes[0].Nodes.Cast<TreeNode>().Any(n => n.Text == "服装"));
            TreeNode top = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "服装");

            add = new FrmProductCategoryAdd(tab, CategoryType.Category, "产品类别 - 新增", null, null, new ProductCategory { ParentId = (int)top.Tag, ParentName = "服装" });
            add.Show();
            Find<Control>(add, "txtName").Text = "T恤";
            Run(() => Click(add, "btnOK"), () => add.IsDisposed && tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "服装").Nodes.Count == 1);

            ProductCategory child = ((List<ProductCategory>)Cache("ProductCategoryList")).Single(c => c.CategoryName == "T恤");
            FrmProductCategoryEdit edit = new FrmProductCategoryEdit(tab, CategoryType.Category, "产品类别 - 编辑", null, null, child);
            edit.Show();
            Find<Control>(edit, "txtName").Text = "短袖T恤";
            Run(() => Click(edit, "btnOK"), () => edit.IsDisposed && tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "服装").Nodes.Cast<TreeNode>().Any(n => n.Text == "短袖T恤"));

            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "服装").Nodes[0];
            Run(() => Item(tab, "btnDelete").PerformClick(),
                () => !((List<ProductCategory>)Cache("ProductCategoryList")).Any(c => c.CategoryName == "短袖T恤") && tree.Nodes.Count == 1);
            holder.Dispose();
            main.Dispose();
        }

        // A category filter (TabProductList, FrmStocktake) takes in the categories under the chosen one, and no other.
        [Fact]
        public void CategoryIsChildOnlyOfItsAncestors()
        {
            List<ProductCategory> categories = AppCache.ProductCategoryList;
            AppCache.ProductCategoryList = new List<ProductCategory> { new ProductCategory { CategoryId = 40, Path = "0-1-31-40" } };
            try
            {
                Assert.True(AppCache.IsChildCategory(40, 31));
                Assert.False(AppCache.IsChildCategory(40, 3));
            }
            finally
            {
                AppCache.ProductCategoryList = categories;
            }
        }

        // J29: a brand added through FrmBrandCategoryAdd is listed by TabBrandCategory and leaves it on delete.
        [Fact]
        public void BrandIsAddedAndDeleted()
        {
            SignIn("admin", "Admin@123");
            Main main = new Main();
            FrmBasicDataTabHolder holder = Open(new FrmBasicDataTabHolder(main), f => Status(main).StartsWith("共"));
            TabBrandCategory tab = Find<TabBrandCategory>(holder, "ctlBrand");
            ListView brands = Find<ListView>(tab, "lstBrands");
            Run(() => holder.SelectTab("tabBrand"), () => Status(main).StartsWith("共") && Cache("ProductBrandList") != null);
            int count = brands.Items.Count;

            // as TabBrandCategory's 新增 opens it
            FrmBrandCategoryAdd add = new FrmBrandCategoryAdd(tab, (CategoryType)2, "产品品牌 - 新增", "上级", "品牌名称", new ProductCategory { ParentId = 2, ParentName = "产品品牌" });
            add.Show();
            Assert.Equal("产品品牌", Find<Control>(add, "txtParent").Text);
            Find<Control>(add, "txtName").Text = "银狐";
            Run(() => Click(add, "btnOK"), () => add.IsDisposed && brands.Items.Count == count + 1);
            Assert.Contains((List<ProductCategory>)Cache("ProductBrandList"), b => b.CategoryName == "银狐" && b.ParentId == 2);

            brands.Items.Cast<ListViewItem>().Single(i => i.Text == "银狐").Selected = true;
            Run(() => Item(tab, "btnDelete").PerformClick(), () => brands.Items.Count == count);
            holder.Dispose();
            main.Dispose();
        }

        // Sets a new password in FrmResetPassword (old one too when a user changes their own) and clicks OK.
        static FrmResetPassword ResetPassword(bool reset, string old, string password)
        {
            FrmResetPassword dialog = new FrmResetPassword(Utility.Ticket.UserId, Utility.Ticket.UserName, reset);
            dialog.Show();
            Find<Control>(dialog, "txtOldPassword").Text = old;
            Find<Control>(dialog, "txtPassword").Text = password;
            Find<Control>(dialog, "txtConfirm").Text = password;
            boxes.Clear();
            Run(() => Click(dialog, "btnOK"), () => boxes.Count > 0);
            return dialog;
        }

        // J20, J21, J11: FrmUserAdd creates a user with one operation ticked, FrmUsers lists it, FrmUserEdit changes
        // the nickname; the new user signs in, is refused a password change with a wrong old password, changes it
        // with the right one and signs in with the new one.
        [Fact]
        public void UserIsCreatedEditedAndChangesOwnPassword()
        {
            SignIn("admin", "Admin@123");
            Main main = new Main();
            FrmUsers list = Open(new FrmUsers(main), f => Status(main).StartsWith("共"));
            ListView users = Find<ListView>(list, "lstUsers");

            FrmUserAdd add = new FrmUserAdd();
            add.Show();
            Find<Control>(add, "txtName").Text = "clerk01";
            Find<Control>(add, "txtPassword").Text = "Clerk@2024";
            Find<Control>(add, "txtEmail").Text = "clerk01@example.com";
            Panel module = (Panel)Find<Panel>(add, "pnlProps").Controls[0];
            CheckboxPlus operation = (CheckboxPlus)Find<Panel>(module, "pnlBox").Controls[0];
            operation.Checked = true;
            Run(() => Click(add, "btnOK"), () => Ok(add));

            Run(() => Item(list, "btnRefresh").PerformClick(), () => users.Items.Cast<ListViewItem>().Any(i => i.Text == "clerk01"));
            Users user = (Users)users.Items.Cast<ListViewItem>().Single(i => i.Text == "clerk01").Tag;
            Assert.Equal(new List<int> { int.Parse(operation.Value) }, user.OperationIds);

            FrmUserEdit edit = new FrmUserEdit(user);
            edit.Show();
            Assert.True(((CheckboxPlus)Find<Panel>((Panel)Find<Panel>(edit, "pnlProps").Controls[0], "pnlBox").Controls[0]).Checked);
            Find<Control>(edit, "txtNickname").Text = "小王";
            Run(() => Click(edit, "btnOK"), () => Ok(edit));

            SignIn("clerk01", "Clerk@2024");
            Assert.Equal("小王", Utility.Ticket.NickName);
            Assert.False(Ok(ResetPassword(false, "Wrong@2024", "Own#20256")));
            Assert.Equal("操作失败", boxes.Single());
            Assert.True(Ok(ResetPassword(false, "Clerk@2024", "Own#20256")));
            SignIn("clerk01", "Own#20256");
            Assert.Equal("clerk01", Utility.Ticket.UserName);
            list.Dispose();
            main.Dispose();
        }

        // J21 (reset) and J20 (user log): a user manager resets another user's password without the old one; an
        // operation the program reports (Utility.ReportUserLog, as the stock sync does) shows in FrmUserLog.
        [Fact]
        public void ManagerResetsPasswordAndTheUserLogLists()
        {
            SignIn("admin", "Admin@123");
            FrmUserAdd add = new FrmUserAdd();
            add.Show();
            Find<Control>(add, "txtName").Text = "clerk02";
            Find<Control>(add, "txtPassword").Text = "Clerk@2024";
            Find<Control>(add, "txtEmail").Text = "clerk02@example.com";
            Run(() => Click(add, "btnOK"), () => Ok(add));

            Utility.ReportUserLog("12", "库存管理", "1206", "手动同步库存", "T001:5");
            Main main = new Main();
            FrmUserLog log = Open(new FrmUserLog(main), f => Status(main).StartsWith("共"));
            ListViewItem row = Find<ListView>(log, "lstLogs").Items[0];
            Assert.Equal(new[] { "admin", "库存管理", "手动同步库存", "T001:5" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(c => c.Text));

            // FrmUsers lists it; FrmUserEdit's 重设密码 opens FrmResetPassword for it.
            FrmUsers list = Open(new FrmUsers(main), f => Find<ListView>(f, "lstUsers").Items.Count > 1);
            Users clerk = (Users)Find<ListView>(list, "lstUsers").Items.Cast<ListViewItem>().Single(i => i.Text == "clerk02").Tag;
            FrmResetPassword dialog = new FrmResetPassword(clerk.UserId, clerk.UserName, true);
            dialog.Show();
            Assert.False(Find<Control>(dialog, "txtOldPassword").Visible);
            Find<Control>(dialog, "txtPassword").Text = "Reset#2025";
            Find<Control>(dialog, "txtConfirm").Text = "Reset#2025";
            Run(() => Click(dialog, "btnOK"), () => Ok(dialog));
            SignIn("clerk02", "Reset#2025");
            Assert.Equal("clerk02", Utility.Ticket.UserName);
            list.Dispose();
            log.Dispose();
            main.Dispose();
        }

        // J18: FrmSetting posts a system setting (自动审核) to the backend and saves a user preference (Enter as Tab)
        // to the user's file; both are back after signing in again, and are put back.
        [Fact]
        public void SystemSettingAndPreferenceOutliveSignIn()
        {
            SignIn("admin", "Admin@123");
            bool audit = Utility.AutoAudit;
            FrmSetting setting = new FrmSetting("tabSystem");
            setting.Show();
            bool tab = Find<CheckBox>(setting, "chkTabKey").Checked;
            Run(() => { Find<CheckBox>(setting, "chkAutoAudit").Checked = !audit; Find<CheckBox>(setting, "chkTabKey").Checked = !tab; }, () => Utility.AutoAudit != audit);
            setting.Dispose();

            SignIn("admin", "Admin@123");
            Assert.Equal(!audit, Utility.AutoAudit);
            setting = new FrmSetting("tabUser");
            setting.Show();
            Assert.Equal(!audit, Find<CheckBox>(setting, "chkAutoAudit").Checked);
            Assert.Equal(!tab, Find<CheckBox>(setting, "chkTabKey").Checked);
            Run(() => { Find<CheckBox>(setting, "chkAutoAudit").Checked = audit; Find<CheckBox>(setting, "chkTabKey").Checked = tab; }, () => Utility.AutoAudit == audit);
            setting.Dispose();
        }

        // J19: FrmMultiShop lists the shops with the expiry the backend keeps for a Taobao shop (platform-only
        // shops show it as unknown); a second shop is removed after the confirmation, and stays removed.
        [Fact]
        public void MultiShopShowsExpiryAndRemovesAShop()
        {
            SignIn("admin", "Admin@123");
            string expires = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss");
            // The shops as the add-shop dialog registers them (SecurityService.CreateTaobaoStatus3).
            foreach (string[] shop in new[] { new[] { "1001", "银狐旗舰店", "0" }, new[] { "1002", "DY:抖店", "11" } })
            {
                Evmenia.DranoNo.Windows.Trans.MyWebClient client = new Evmenia.DranoNo.Windows.Trans.MyWebClient();
                client.Post(Utility.GetHttpServerAddress(), new System.Collections.Specialized.NameValueCollection
                {
                    { "service", "SecurityService" }, { "action", "CreateTaobaoStatus3" }, { "param1", shop[0] }, { "param2", shop[1] },
                    { "param3", "token" }, { "param4", "refresh" }, { "param5", expires }, { "param6", expires }, { "param7", shop[2] }
                });
            }
            SignIn("admin", "Admin@123");
            FrmMultiShop form = new FrmMultiShop();
            XPTable.Models.Table grid = Find<XPTable.Models.Table>(form, "grdShops");
            Open(form, f => grid.TableModel.Rows.Count == 2 && grid.TableModel.Rows.Cast<XPTable.Models.Row>().All(r => r.Cells[3].Text != "读取中..."));
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), grid.TableModel.Rows[0].Cells[3].Text);
            Assert.Equal("抖店", grid.TableModel.Rows[1].Cells[2].Text);
            Assert.Equal("未知(以服务市场为准)", grid.TableModel.Rows[1].Cells[3].Text);

            grid.TableModel.Selections.AddCell(1, 1);
            Run(() => Item(form, "btnDelete").PerformClick(), () => grid.TableModel.Rows.Count == 1);
            form.Dispose();
            SignIn("admin", "Admin@123");
            Assert.Equal("银狐旗舰店", ((System.Collections.IList)Cache("TaobaoStatusList")).Cast<TaobaoStatus>().Single().Nick);
        }

        // Posts a service call as the screens do and returns the reply text.
        internal static string Post(string service, string action, params string[] args)
        {
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection { { "service", service }, { "action", action } };
            for (int i = 0; i < args.Length; i++) values.Add("param" + (i + 1), args[i]);
            return new Evmenia.DranoNo.Windows.Trans.MyWebClient { Encoding = System.Text.Encoding.UTF8 }.Post(Utility.GetHttpServerAddress(), values);
        }

        // Adds top-level categories through the category page, as J28 does.
        static void AddCategories(FrmBasicDataTabHolder holder, params string[] names)
        {
            TabProductCategory tab = Find<TabProductCategory>(holder, "ctlCategory");
            Run(() => holder.SelectTab("tabCategory"), () => Find<TreeView>(tab, "treeView1").Nodes.Count == 1);
            foreach (string name in names)
            {
                FrmProductCategoryAdd add = new FrmProductCategoryAdd(tab, CategoryType.Category, "产品类别 - 新增", null, null, new ProductCategory { ParentId = 1, ParentName = "[顶层类别]" });
                add.Show();
                Find<Control>(add, "txtName").Text = name;
                Run(() => Click(add, "btnOK"), () => add.IsDisposed && ((List<ProductCategory>)Cache("ProductCategoryList")).Any(c => c.CategoryName == name));
            }
            holder.SelectTab("tabProduct");
        }

        // J24, J25, J26, J41: in TabProductList a product is added (新增), copied with the same code after the
        // duplicate question (复制), edited (编辑), both moved to another category picked in DlgSelectCategory
        // (移动到), then deleted; the backend holds none of them after.
        [Fact]
        public void ProductIsAddedCopiedEditedMovedAndDeleted()
        {
            SignIn("admin", "Admin@123");
            Main main = new Main();
            FrmBasicDataTabHolder holder = Open(new FrmBasicDataTabHolder(main), f => Status(main).StartsWith("共"));
            AddCategories(holder, "鞋类", "包类");
            TabProductList tab = Find<TabProductList>(holder, "ctlProduct");
            XPTable.Models.Table grid = Find<XPTable.Models.Table>(tab, "tbProducts");
            Func<string, XPTable.Models.Row> row = name => grid.TableModel.Rows.Cast<XPTable.Models.Row>().SingleOrDefault(r => ((Product)r.Tag).Name == name);
            Action<string[]> select = names =>
            {
                grid.TableModel.Selections.Clear();
                foreach (string name in names) grid.TableModel.Selections.AddCell(row(name).Index, 2);
            };

            Run(() => Item(tab, "btnAdd").PerformClick(), () => row("运动鞋") != null, f =>
            {
                Find<Control>(f, "txtName").Text = "运动鞋";
                Find<Control>(f, "txtCode").Text = "S01";
                Find<Control>(f, "txtCost").Text = "50";
                Find<Control>(f, "txtPrice1").Text = "99";
                Click(f, "btnOK");
            });
            Product shoe = (Product)row("运动鞋").Tag;
            Assert.Equal("S01", row("运动鞋").Cells[1].Text);

            select(new[] { "运动鞋" });
            boxes.Clear();
            Run(() => Item(tab, "btnCopy").PerformClick(), () => row("运动鞋(副本)") != null, f => Click(f, "btnOK"));
            Assert.Equal("系统提示", boxes.Single());
            Product copy = (Product)row("运动鞋(副本)").Tag;
            Assert.Equal(new object[] { "S01", 50.0, 99.0 }, new object[] { copy.Code, copy.Cost, copy.Price1 });

            select(new[] { "运动鞋" });
            Run(() => Item(tab, "btnEdit").PerformClick(), () => ((Product)row("运动鞋").Tag).Price1 == 129, f =>
            {
                Find<Control>(f, "txtPrice1").Text = "129";
                Click(f, "btnOK");
            });

            int bags = ((List<ProductCategory>)Cache("ProductCategoryList")).Single(c => c.CategoryName == "包类").CategoryId;
            select(new[] { "运动鞋", "运动鞋(副本)" });
            boxes.Clear();
            Run(() => Item(tab, "btnMoveto").PerformClick(), () => copy.CategoryId == bags && boxes.Count == 1, f =>
            {
                TreeView tree = Find<TreeView>(f, "treeView1");
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "包类");
                Click(f, "btnOK");
            });
            List<Product> held = ((ProductListResult)Newtonsoft.Json.JsonConvert.DeserializeObject(Post("ProductService", "GetProductListIncludeSku", Utility.Ticket.OrganId, "0", "1"), typeof(ProductListResult))).Data;
            Assert.Equal(new[] { bags, bags }, held.Where(p => p.Code == "S01").Select(p => p.CategoryId));
            Assert.Equal(129, held.Single(p => p.ItemId == ((Product)row("运动鞋").Tag).ItemId).Price1);

            select(new[] { "运动鞋", "运动鞋(副本)" });
            Run(() => Item(tab, "btnDelete").PerformClick(), () => row("运动鞋") == null && row("运动鞋(副本)") == null);
            held = ((ProductListResult)Newtonsoft.Json.JsonConvert.DeserializeObject(Post("ProductService", "GetProductListIncludeSku", Utility.Ticket.OrganId, "0", "1"), typeof(ProductListResult))).Data;
            Assert.DoesNotContain(held, p => p.Code == "S01");
            holder.Dispose();
            main.Dispose();
        }

        // J31: a custom area added in DlgCustomArea (from FrmCustomAreas' 新增) is kept in the local database, listed,
        // edited through 编辑, and removed by 删除 after the confirmation.
        [Fact]
        public void CustomAreaIsAddedEditedAndDeleted()
        {
            SignIn("admin", "Admin@123");
            new Evmenia.DranoNo.Windows.Dbase.SqliteHelper();
            string title = "江浙沪" + DateTime.Now.Ticks;
            Main main = new Main();
            FrmCustomAreas form = Open(new FrmCustomAreas(main), f => Status(main).StartsWith("共"));
            ListView areas = Find<ListView>(form, "lstAreas");
            Func<ListViewItem> row = () => areas.Items.Cast<ListViewItem>().SingleOrDefault(i => i.Text == title);

            Run(() => Item(form, "btnAdd").PerformClick(), () => row() != null, dialog =>
            {
                Find<Control>(dialog, "txtTitle").Text = title;
                Find<Control>(dialog, "txtAreaNames").Text = "浙江省,江苏省";
                Click(dialog, "btnOK");
            });
            Assert.Equal("浙江省,江苏省", row().SubItems[1].Text);

            row().Selected = true;
            Run(() => Item(form, "btnEdit").PerformClick(), () => row().SubItems[1].Text == "浙江省,江苏省,上海", dialog =>
            {
                Find<Control>(dialog, "txtAreaNames").Text = "浙江省,江苏省,上海";
                Click(dialog, "btnOK");
            });

            row().Selected = true;
            Run(() => Item(form, "btnDelete").PerformClick(), () => row() == null);
            form.Dispose();
            main.Dispose();
        }
}
}
