using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Xunit;

namespace Tests
{
    // Basic data and system management (J11, J18-J31, J41): each screen is driven headless against the backend
    // stand-in, its buttons clicked, its workers' replies taken on the message loop.
    public class BasicDataTests : IClassFixture<TestServer>
    {
        // Captions of the message boxes met while Run pumps; each is answered OK.
        static readonly List<string> boxes = new List<string>();

        // Does act, then runs the message loop until done holds (at most 20 s), answering message boxes.
        static void Run(Action act, Func<bool> done)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    boxes.Add(box.Text);
                    box.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            act();
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            timer.Dispose();
            Assert.True(done());
        }

        static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static void Click(Control form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        // FrmLogin as the user signs in.
        static void SignIn(string user, string password)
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
        static T Open<T>(T form, Func<T, bool> loaded) where T : Form
        {
            Run(form.Show, () => loaded(form));
            return form;
        }

        // The status line Main shows for the open list ("共 N 个对象" once loaded).
        static string Status(Main main)
        {
            return ((ToolStripItem)typeof(Main).GetField("stsFormStatus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main)).Text;
        }

        static bool Ok(Form form)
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
            Run(() => Find<ToolStrip>(list, "toolStrip1").Items["btnDelete"].PerformClick(), () => view.Items.Count == count);
            Assert.DoesNotContain(view.Items.Cast<ListViewItem>(), i => i.Text == "北仓");
            list.Dispose();
            main.Dispose();
        }
    }
}
