using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.WinForms;
using Xunit;

namespace Tests
{
    // The program's start from a link, its per-user settings, the 微商 helper's parsers, Excel files, the HTTP
    // transport and the shared helpers (J1, J16, J135, J139, J141, J144).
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
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Main main = Application.OpenForms.OfType<Main>().FirstOrDefault();
                // Another copy of the program running on this machine makes Main ask first: run this one too.
                Form ask = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "系统提示");
                ask?.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.Yes).PerformClick();
                if (main != null && main.Enabled || ++ticks > 150)
                {
                    timer.Stop();
                    signedIn = Utility.Ticket?.UserName;
                    (main ?? (Form)Application.OpenForms.OfType<FrmLogin>().FirstOrDefault())?.Close();
                }
            };
            ManualResetEvent exited = new ManualResetEvent(false);
            EventHandler onExit = delegate { exited.Set(); };
            Application.ApplicationExit += onExit;
            timer.Start();
            try
            {
                program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { link } });
                exited.WaitOne(10000);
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
    }
}
