using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Web;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Dbase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Starts the platforms' stand-in (stubs/Platforms) on a free port with a data folder of its own and gives the
    // program the system settings that point its platform gateways at it, as the backend serves them at sign-in
    // (`Platforms.exe --settings <port>`). The gateways read these settings once, when first used, so every test
    // class of them joins the collection "Platforms" and shares this fixture. Shops are put in through the stand-in's
    // admin calls and made known to the program as login fills AppCache.TaobaoStatusList; disposing stops it and puts
    // back what it changed.
    [CollectionDefinition("Platforms")]
    public class PlatformsCollection : ICollectionFixture<TestPlatforms>
    {
    }

    public sealed class TestPlatforms : IDisposable
    {
        readonly Process process;
        readonly string dir = Path.Combine(Path.GetTempPath(), "platforms-" + Guid.NewGuid().ToString("N"));
        readonly List<SystemSetting> settings = AppCache.SystemSettingList;
        readonly List<TaobaoStatus> shops = AppCache.TaobaoStatusList;
        readonly string address = Utility.HttpServerAddress;
        readonly Users user = Utility.Ticket;
        readonly long timeEquation = AppCache.TimeEquationMs;
        public readonly string Base;

        public TestPlatforms()
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/Platforms/bin/Debug/Platforms.exe"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Base = "http://127.0.0.1:" + port;
            Process p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --settings " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            string json = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // The backend's reply lists {SettingKey, SettingValue}; the program reads it with SystemSetting's parser.
            JArray list = new JArray(JObject.Parse(json).Properties().Select(x => new JObject { ["SettingKey"] = x.Name, ["SettingValue"] = x.Value }));
            AppCache.SystemSettingList = SystemSetting.ParseJSONArray(list.ToString());
            // 御城河's reports (YchSDK) read their address once, when first used: a courier test may have used them before.
            typeof(YchSDK).TypeInitializer.Invoke(null, null);
            AppCache.TaobaoStatusList = new List<TaobaoStatus>();
            // The local database the program opens at start-up (J1): shipping records the new state there.
            new SqliteHelper();
            // The signed-in user, as FrmLogin reads the first line of the login reply (memos name the operator).
            Utility.Ticket = Users.ParseJSON("{\"UserId\":\"1\",\"UserName\":\"admin\"}");
            // The backend address the RDS host follows; no backend runs here, so the reports some calls post to it fail.
            Utility.HttpServerAddress = Base + "/do.aspx";
            // The TOP proxy, as the keep-alive reply's ApiHost sets it.
            Utility.ApiServerAddress = Base + "/apiproxy.aspx";
            // The program's clock (AppCache.SystemTime) follows the backend's, set at start less 2 s for transit; the
            // stand-in's is this machine's, so windows that end at SystemTime see what it just made.
            AppCache.TimeEquationMs = 0;
            // JD's HuFu gateway, the appSetting HuFuServerUrl (build.sh run rewrites it in the exe's .config). Under Mono the
            // program's use of System.Web puts in its configuration system, which keeps one AppSettings collection: the
            // setting goes into that.
            HttpUtility.UrlEncode(" ");
            NameValueCollection app = ConfigurationManager.AppSettings;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, false);
            app["HuFuServerUrl"] = Base + "/jd/hufu_out.aspx";
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + dir + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Its one line on stdout says it listens.
            process.StandardOutput.ReadLine();
        }

        string Send(string path, string body)
        {
            using (WebClient web = new WebClient { Encoding = Encoding.UTF8 })
            {
                return body == null ? web.DownloadString(Base + path) : web.UploadString(Base + path, body);
            }
        }

        // POST /admin/<P>/<shop>: the shop's trades, refunds, items (Taobao's field names).
        public void Put(string platform, string shop, object data)
        {
            Send("/admin/" + platform + "/" + Uri.EscapeDataString(shop), JsonConvert.SerializeObject(data));
        }

        // GET /admin/<P>/<shop>: the shop as the platform now holds it.
        public JObject Get(string platform, string shop)
        {
            return JObject.Parse(Send("/admin/" + platform + "/" + Uri.EscapeDataString(shop), null));
        }

        // A token issued to the shop and the shop record the program keeps for it ("<P>:<shop>", a Taobao shop by its
        // bare nick), read through the program's parser of the backend's shop list.
        public TaobaoStatus Shop(string platform, string shop, int code)
        {
            JObject t = JObject.Parse(Send("/admin/" + platform + "/" + Uri.EscapeDataString(shop) + "/token", string.Empty));
            string record = new JArray(new JObject
            {
                ["Nick"] = platform == "TB" ? shop : platform + ":" + shop, ["SessionKey"] = t["access_token"], ["RefreshToken"] = t["refresh_token"], ["UserId"] = t["shop_id"],
                ["Platform"] = code, ["AppKey"] = "", ["AppSecret"] = "", ["Permission"] = "", ["R2Expires"] = DateTime.Now.AddDays(1), ["RefreshExpires"] = DateTime.Now.AddDays(30), ["InvalidateDate"] = DateTime.Today
            }).ToString();
            TaobaoStatus status = TaobaoStatus.ParseJSONArray(record)[0];
            AppCache.TaobaoStatusList.Add(status);
            return status;
        }

        public void Dispose()
        {
            AppCache.SystemSettingList = settings;
            typeof(YchSDK).TypeInitializer.Invoke(null, null);
            AppCache.TaobaoStatusList = shops;
            Utility.HttpServerAddress = address;
            Utility.Ticket = user;
            AppCache.TimeEquationMs = timeEquation;
            Utility.ApiServerAddress = null;
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dir, true);
            ConfigurationManager.AppSettings.Remove("HuFuServerUrl");
        }
    }
}
