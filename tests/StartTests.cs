using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Xunit;
using static Tests.BasicDataTests;

namespace Tests
{
    // Start-up as Program runs it: FrmLogin against the backend stand-in, then Main with its Welcome page.
    public class StartTests : IClassFixture<TestServer>
    {
        // Types the administrator's name and the password into FrmLogin and clicks OK. An error box
        // (Utility.ShowError's "操作失败") is noted and closed, then the login window is closed.
        static DialogResult SignIn(string password, out string error)
        {
            Utility.Ticket = null;
            string address = Utility.HttpServerAddress;
            FrmLogin login = new FrmLogin();
            // The constructor reads the setting; the test server's address stays.
            Utility.HttpServerAddress = address;
            string shown = null;
            int ticks = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != login && f.Text == "操作失败");
                if (box != null)
                {
                    shown = box.Text;
                    box.Close();
                }
                else if (shown != null || ++ticks > 150)
                {
                    login.Close();
                }
            };
            login.Shown += delegate
            {
                login.Controls.Find("txtUserName", true)[0].Text = "admin";
                login.Controls.Find("txtPassword", true)[0].Text = password;
                ((Button)login.Controls.Find("btnOK", true)[0]).PerformClick();
                timer.Start();
            };
            DialogResult result = login.ShowDialog();
            timer.Dispose();
            error = shown;
            return result;
        }

        [Fact]
        public void RightPasswordSignsIn()
        {
            string error;
            Assert.Equal(DialogResult.OK, SignIn("Admin@123", out error));
            Assert.Null(error);
            Assert.Equal("admin", Utility.Ticket.UserName);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            string error;
            Assert.NotEqual(DialogResult.OK, SignIn("Admin@124", out error));
            Assert.Equal("操作失败", error);
        }

        // 注册 (FrmLogin's link; FrmLogin_Load hides it): FrmRegister registers a new user name and hands it back to
        // FrmLogin, where it signs in as an account of its own, without a shop; the name registered again is refused
        // with the backend's error.
        [Fact]
        public void NewUserRegistersAndSignsIn()
        {
            string address = Utility.HttpServerAddress;
            FrmLogin login = new FrmLogin();
            Utility.HttpServerAddress = address;
            login.Show();
            foreach (bool again in new[] { false, true })
            {
                boxes.Clear();
                Form register = null;
                Run(() => typeof(FrmLogin).GetMethod("btnRegister_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(login, new object[] { null, null }), () => register != null && !register.Visible, dialog =>
                {
                    register = dialog;
                    // Its designer names no control: they are found by field.
                    Func<string, Control> field = name => (Control)typeof(FrmRegister).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    field("txtUserName").Text = "新店主";
                    field("txtPassword").Text = field("txtPassword2").Text = "abc123";
                    field("txtMobile").Text = "13800138000";
                    ((Button)field("btnOK")).PerformClick();
                    if (again)
                    {
                        WaybillServiceTests.Wait(() => boxes.Count == 1);
                        dialog.Close();
                    }
                });
                register.Dispose();
                Assert.Equal(again ? "操作失败" : "", boxes.Single());
            }
            Assert.Equal("新店主", Find<Control>(login, "txtUserName").Text);

            Find<Control>(login, "txtPassword").Text = "abc123";
            Run(() => Click(login, "btnOK"), () => login.DialogResult == DialogResult.OK);
            login.Dispose();
            Assert.Equal("新店主", Utility.Ticket.UserName);
            Assert.Equal(new[] { "新店主" }, ((System.Collections.IList)Cache("UserList")).Cast<Users>().Select(u => u.UserName));
            Assert.Empty((System.Collections.IList)Cache("TaobaoStatusList"));
        }

        // Main as Program opens it after FrmLogin: Welcome is shown and the background load ends (Main enabled);
        // closing it signs out on a worker that then ends the application.
        [Fact]
        public void MainOpensWithWelcomeAfterSignIn()
        {
            string error;
            Assert.Equal(DialogResult.OK, SignIn("Admin@123", out error));
            Utility.MainWindow = new Main();
            Main main = Utility.MainWindow;
            bool welcome = false;
            int ticks = 0;
            SignOutWatch watch = new SignOutWatch();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                if (main.Enabled || ++ticks > 150)
                {
                    timer.Stop();
                    welcome = main.Enabled && main.MdiChildren.OfType<Welcome>().Any(f => f.Visible);
                    watch.Close(main);
                }
            };
            ManualResetEvent exited = new ManualResetEvent(false);
            EventHandler onExit = delegate { exited.Set(); };
            Application.ApplicationExit += onExit;
            timer.Start();
            Application.Run(main);
            timer.Dispose();
            bool ended = exited.WaitOne(60000) && watch.Ended.WaitOne(60000);
            Application.ApplicationExit -= onExit;
            // The quit message the exit posts is taken here, not by the next test's window.
            Application.DoEvents();
            Assert.True(welcome);
            Assert.True(ended);
        }

        // Closes Main as the user does: its sign-out worker ends with Application.Exit, whose quit message has to be taken
        // before the next test's window opens. The worker reports its end to the context it started on, and that comes
        // after the message is posted: Ended is set then.
        internal sealed class SignOutWatch : SynchronizationContext
        {
            internal readonly ManualResetEvent Ended = new ManualResetEvent(false);

            internal void Close(Form main)
            {
                SynchronizationContext context = Current;
                SetSynchronizationContext(this);
                main.Close();
                SetSynchronizationContext(context);
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                Ended.Set();
            }
        }
    }
}
