/*
 * Reports named user actions to the native HchSafe.dll library, pairing each action with the
 * session id from HardwareInfo.GetSID and the TopAppkey setting. Report runs synchronously and
 * swallows every exception, and ReportAsync runs it on a new thread. A native status of 3 leads to
 * SetupAlipay, which starts aliedit.exe with /S the first time only.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;

namespace Evmenia.DranoNo.Windows
{
    class HckSafeUtils
    {
        //3.3.3 主动操作上报接口 V2
        [DllImport("HchSafe.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int SyncReportActionV2(byte[] strSessionId, byte[] strAppId, byte[] strAction);

        public static void Report(string action)
        {
            try
            {
                // Each string is sent as UTF-8 bytes with an explicit trailing NUL, because the
                // native side receives raw byte arrays, not marshalled strings.
                byte[] sid = UTF8Encoding.UTF8.GetBytes(HardwareInfo.GetSID() + "\0");
                byte[] appKey = UTF8Encoding.UTF8.GetBytes(Properties.Settings.Default.TopAppkey + "\0");
                byte[] actionBuffer = UTF8Encoding.UTF8.GetBytes(action + "\0");
                int status = SyncReportActionV2(sid, appKey, actionBuffer);
                Console.WriteLine("HckSafeReport(" + action + ") " + (status == 0 ? "ok" : "error"));
                if (status == 3)
                {
                    SetupAlipay(action);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        public static void ReportAsync(string action)
        {
            ParameterizedThreadStart ts = new ParameterizedThreadStart(ReportMethod);
            // Starts a new thread per call. IsBackground is left false, so process exit waits for
            // a pending report.
            Thread thread = new Thread(ts);
            thread.Start(action);
        }

        private static void ReportMethod(object action)
        {
            Report((string)action);
        }

        static bool m_bSetupOnce = false;
        private static void SetupAlipay(string action)
        {
            if (m_bSetupOnce)
            {
                return;
            }
            // The flag is set before the launch, so a failed Process.Start is not retried on later
            // status-3 reports.
            m_bSetupOnce = true;
            try
            {
                Process.Start("aliedit.exe", " /S");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
