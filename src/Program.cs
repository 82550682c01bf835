using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.WinForms;
using Top.Api.Request;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The current Windows identity is only used for the administrator check that decides
            // how the updater is launched.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            Application.EnableVisualStyles();

            //判断程序是否以管理员身份运行
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            bool isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            try
            {
                // WinForms requires the exception mode and the text-rendering default to be set
                // before any window is created, so both calls come before the login form is built.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                Application.SetCompatibleTextRenderingDefault(false);
                // The update.do marker makes startup stop here: the updater is launched and this
                // process exits without showing the login dialog.
                if (File.Exists(Application.StartupPath + "\\update.do"))
                {
                    // An already elevated process starts the updater directly; otherwise
                    // ProcessStartWithAdmin is used.
                    if (isAdmin)
                    {
                        Utility.ProcessStart(Application.StartupPath + "\\EvmeniaUpdater.exe");
                    }
                    else
                    {
                        Utility.ProcessStartWithAdmin(Application.StartupPath + "\\EvmeniaUpdater.exe");
                    }
                    Application.Exit();
                    return;
                }
                // Without the marker, an existing updater is still launched, but startup continues
                // to the login dialog.
                if (File.Exists(Application.StartupPath + "\\EvmeniaUpdater.exe"))
                {
                    if (isAdmin)
                    {
                        Utility.ProcessStart(Application.StartupPath + "\\EvmeniaUpdater.exe");
                    }
                    else
                    {
                        Utility.ProcessStartWithAdmin(Application.StartupPath + "\\EvmeniaUpdater.exe");
                    }
                }
                // The count includes this process, so a value of 2 means one other copy is already
                // running; declining the prompt exits.
                if (MainAppRunCount() > 1)
                {
                    if (!Utility.ShowQuestionDialog("银狐库存管家已在运行，是否要运行多个窗口？"))
                    {
                        Application.Exit();
                        return;
                    }
                }

                SqliteHelper helper = new SqliteHelper();
                FrmLogin frm = new FrmLogin();
                if (args != null && args.Length > 0)
                {
                    Regex reg = new Regex("dranono://(.+)$");
                    Match match = reg.Match(args[0]);
                    if (match.Success)
                    {
                        string value = match.Groups[1].Value.Trim();
                        if (value.EndsWith("/"))
                        {
                            value = value.Substring(0, value.Length - 1);
                        }
                        try
                        {
                            // URL decoding turns '+' into spaces, so spaces are turned back into
                            // '+' before the text is passed to DESDecrypt.
                            value = Utility.DESDecrypt(UrlDecoder.UrlDecode(value, System.Text.Encoding.UTF8).Replace(" ", "+"));
                        }
                        catch (FormatException)
                        {
                            // After this message, value still holds the undecrypted text. It is
                            // split below, and the login fields are filled only if that text
                            // happens to split into six parts.
                            MessageBox.Show("无法自动登录");
                        }
                        string[] segments = value.Split('|');
                        // Only a payload of exactly six '|'-separated fields is used, and only
                        // fields 3 and 4 are read. For example, "a|b|c|user|pw|f" fills the user
                        // name "user" and the password "pw".
                        if (segments.Length == 6)
                        {
                            frm.DefaultUserName = segments[3];
                            frm.DefaultPassword = segments[4];
                        }
                    }
                }
                // The main window is created only after the login dialog returns OK; any other
                // result exits.
                DialogResult result = frm.ShowDialog();
                if (result.Equals(DialogResult.OK))
                {
                    Utility.MainWindow = new WinForms.Main();
                    Application.Run(Utility.MainWindow);
                }
                else
                {
                    Application.Exit();
                }
            }
            catch (System.Drawing.Printing.InvalidPrinterException)
            {
                MessageBox.Show("操作失败，无可用打印机");
            }
            catch (SocketException)
            {
                MessageBox.Show("网络中断，可能是网络不太稳定，请重试操作");
            }
            catch (ArgumentException exp)
            {
                Utility.WriteLine(exp.ToString());
                // An ArgumentException whose message contains "ImageAnimator" turns
                // ShowWangWangStatus off instead of being reported. Any other ArgumentException is
                // logged and passed to SendErrorReport.
                if (exp.Message.IndexOf("ImageAnimator") > 0)
                {
                    UserSetting.ShowWangWangStatus = false;
                }
                else
                {
                    FrmErrorReport.SendErrorReport(exp.ToString());
                }
            }
            catch (Exception exp)
            {
                // The general branch also persists the ShowWangWangStatus change through
                // SaveSettingValue. Any other exception opens the error report dialog.
                if (exp.Message.IndexOf("ImageAnimator") > 0)
                {
                    UserSetting.ShowWangWangStatus = false;
                    UserSetting.SaveSettingValue("ShowWangWangStatus", UserSetting.ShowWangWangStatus);
                }
                else
                {
                    FrmErrorReport report = new FrmErrorReport();
                    report.Exp = exp;
                    report.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Handles UI-thread exceptions that WinForms catches because of CatchException mode.
        /// ExternalException instances are dropped silently; every other exception opens a modal
        /// error report.
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Exception exception = e.Exception;
            if (exception != null)
            {
                if (exception is System.Runtime.InteropServices.ExternalException)
                {
                    return;
                }
                FrmErrorReport report = new FrmErrorReport();
                report.Exp = exception;
                report.ShowDialog();
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so a non-Exception value becomes null and is
            // ignored, just like ExternalException.
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                if (ex is System.Runtime.InteropServices.ExternalException)
                {
                    return;
                }
                FrmErrorReport report = new FrmErrorReport();
                report.Exp = ex;
                report.ShowDialog();
            }
        }

        /// <summary>
        /// Counts running processes whose name, lowercased and given ".exe", equals the fixed
        /// executable name.
        /// </summary>
        static int MainAppRunCount()
        {
            int count = 0;
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                // Mono reads the name only now: a process that has exited since the listing throws.
                try
                {
                    if ("银狐库存管理.exe".Equals(p.ProcessName.ToLower() + ".exe"))
                    {
                        count++;
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
            return count;
        }
    }
}
