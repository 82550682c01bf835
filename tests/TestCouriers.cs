using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;

namespace Tests
{
    // Starts the couriers' stand-in (stubs/Couriers) on a free port with a data folder of its own and points the
    // courier address settings at it, each keeping its path as run does with the exe's .config. The *Api classes read
    // their address once, so only one class uses this fixture. It also starts the local print components and the
    // Yunda print service (stubs/PrintHost, on their fixed ports). Disposing stops both and removes the folder.
    public sealed class TestCouriers : IDisposable
    {
        readonly Process process, printHost;
        public readonly string Printed, Base;
        readonly List<SystemSetting> systemSettings = AppCache.SystemSettingList;
        readonly string dir = Path.Combine(Path.GetTempPath(), "couriers-" + Guid.NewGuid().ToString("N"));

        public TestCouriers()
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/Couriers/bin/Debug/Couriers.exe"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + dir + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();
            Base = "http://127.0.0.1:" + port;
            // SF's address is a backend system setting, read at each call.
            AppCache.SystemSettingList = new List<SystemSetting>(systemSettings ?? new List<SystemSetting>()) { new SystemSetting { SettingKey = "SFApiUrl", SettingValue = Base + "/bsp-oisp/sfexpressService" } };
            Printed = Path.Combine(dir, "printed");
            exe = Path.Combine(Path.GetDirectoryName(exe), "../../../PrintHost/bin/Debug/PrintHost.exe");
            printHost = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Printed + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Its last line at start says the Yunda print service listens.
            while (!printHost.StandardOutput.ReadLine().StartsWith("PrintHost yunda"))
            {
            }
            var settings = Evmenia.DranoNo.Windows.Properties.Settings.Default;
            foreach (string name in new[] { "YTOServerUrl", "YTOCancelServerUrl", "YTOTransferCenterUrl", "ZTOServerUrl", "ZTOMarkUrl", "STOServerUrl",
                "YundaServerUrl", "TTKDServerUrl", "HTKYServerUrl", "KYSYServerUrl", "银狐库存管理_UCExpressService_OrderInfService" })
            {
                settings[name] = new UriBuilder((string)settings[name]) { Scheme = "http", Host = "127.0.0.1", Port = port }.Uri.ToString();
            }
        }

        public void Dispose()
        {
            AppCache.SystemSettingList = systemSettings;
            foreach (Process p in new[] { process, printHost })
            {
                p.Kill();
                p.WaitForExit();
            }
            Directory.Delete(dir, true);
        }
    }
}
