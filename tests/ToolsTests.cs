using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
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
    }
}
