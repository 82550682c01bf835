// Stands in for the express print components that run beside the program and drive a printer: the
// Cainiao, PDD, Douyin, Kuaishou, Xiaohongshu (v1, v2) and WeChat shop print components (WebSocket,
// JSON commands of the Cainiao print protocol) and the Yunda print service (HTTP printDirect.pdf).
// It lists this machine's printers, answers every print task as printed and keeps each task's
// documents as a file under <dataDir>/<component>/. Run as "mono PrintHost.exe <dataDir>".
using System;
using System.Collections.Specialized;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace PrintHost
{
    // One connection to a print component; the messages carry "cmd" ("command" for the WeChat shop).
    class Component : WebSocketBehavior
    {
        public string Name;
        public string Version;
        public string Notice = "notifyPrintResult";
        public bool PreviewInNotice;

        protected override void OnMessage(MessageEventArgs e)
        {
            JObject req;
            try
            {
                req = JObject.Parse(e.Data);
            }
            catch (JsonException)
            {
                return;
            }
            string key = req["command"] != null ? "command" : "cmd";
            string cmd = (string)req[key];
            JObject reply = new JObject { [key] = cmd, ["requestID"] = req["requestID"] ?? req["requetid"], ["status"] = "success" };
            switch (cmd)
            {
                case "getAgentInfo":
                case "getAppInfo":
                    reply["version"] = reply["AppVersion"] = Version;
                    break;
                case "getPrinters":
                    reply["defaultPrinter"] = new PrinterSettings().PrinterName;
                    // Every installed printer is reported with status enable, whatever its real
                    // state.
                    reply["printers"] = new JArray(PrinterSettings.InstalledPrinters.Cast<string>().Select(p => new JObject { ["name"] = p, ["status"] = "enable" }));
                    break;
                case "printerConfig":
                    // Only the printer name that was sent is echoed back, and no settings of the
                    // printer are read.
                    reply["printer"] = new JObject { ["name"] = req["printer"] };
                    break;
                case "getTaskStatus":
                    // A task counts as printed whenever its file exists under this component's
                    // folder. Tasks kept by an earlier run still report success, and unknown ones
                    // fail with 任务不存在.
                    reply["printStatus"] = new JArray(req["taskID"].Select(t =>
                    {
                        bool kept = File.Exists(TaskFile((string)t));
                        return new JObject
                        {
                            ["taskID"] = t,
                            ["detailStatus"] = new JArray(new JObject { ["status"] = kept ? "success" : "failed", ["msg"] = kept ? "" : "任务不存在" })
                        };
                    }));
                    break;
                case "print":
                    Print(req, reply);
                    return;
                default:
                    reply["status"] = "failed";
                    reply["msg"] = "不支持的命令:" + cmd;
                    break;
            }
            Send(reply.ToString(Formatting.None));
        }

        // Keeps the task, answers that it was taken and then that it was printed (or rendered, for a
        // preview, whose URL is the kept file).
        void Print(JObject req, JObject reply)
        {
            // For a taskList, each task is only saved to a file and answered with success. Nothing
            // reaches a printer, and no notice follows.
            if (req["taskList"] is JArray list)
            {
                reply["results"] = new JArray(list.Select(t =>
                {
                    Save((string)t["taskID"], t);
                    return new JObject { ["taskID"] = t["taskID"], ["success"] = true };
                }));
                Send(reply.ToString(Formatting.None));
                return;
            }
            JObject task = (JObject)req["task"];
            string taskID = (string)task["taskID"];
            string url = new Uri(Save(taskID, task)).AbsoluteUri;
            bool preview = (bool?)task["preview"] ?? false;
            reply["taskID"] = taskID;
            if (preview && !PreviewInNotice)
            {
                reply["previewURL"] = url;
            }
            Send(reply.ToString(Formatting.None));
            JObject notice = new JObject
            {
                ["cmd"] = Notice,
                ["requestID"] = reply["requestID"],
                ["taskID"] = taskID,
                ["printer"] = task["printer"],
                ["taskStatus"] = preview ? "rendered" : "printed",
                ["printStatus"] = new JArray(((JArray)task["documents"] ?? new JArray()).Select(d => new JObject { ["documentID"] = d["documentID"], ["status"] = "success", ["msg"] = "" }))
            };
            if (preview && PreviewInNotice)
            {
                notice["previewURL"] = url;
            }
            // The notice goes out right after the reply, with every document marked success,
            // although no printer was used.
            Send(notice.ToString(Formatting.None));
        }

        string TaskFile(string taskID)
        {
            return Path.Combine(Program.DataDir, Name, string.Concat((taskID ?? "").Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ':' ? '_' : c)) + ".json");
        }

        string Save(string taskID, JToken task)
        {
            string file = TaskFile(taskID);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, task.ToString(Formatting.Indented));
            Console.WriteLine(Name + " printed " + file);
            return file;
        }
    }

    static class Program
    {
        public static string DataDir;

        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: PrintHost.exe <dataDir>");
                Environment.Exit(2);
            }
            DataDir = Path.GetFullPath(args[0]);
            // name, port, path, version, notice name, whether a preview URL comes with the notice
            object[][] components =
            {
                new object[] { "cainiao", 13528, "/", "0.4.6.0", "notifyPrintResult", false },
                new object[] { "pdd", 5000, "/", "1.2.31", "PrintResultNotify", true },
                new object[] { "douyin", 13888, "/", "1.0.0.5", "notifyPrintResult", true },
                new object[] { "kuaishou", 16888, "/ks/printer", "1.0.0.5", "notifyPrintResult", true },
                new object[] { "xiaohongshu", 14528, "/", "1.0.0.5", "notifyPrintResult", false },
                new object[] { "xiaohongshu2", 10818, "/", "0.1.2", "notifyPrintResult", false },
                new object[] { "wxshop", 12705, "/", "1.0.0.0", "notifyPrintResult", false },
            };
            foreach (object[] c in components)
            {
                WebSocketServer server = new WebSocketServer(IPAddress.Loopback, (int)c[1]);
                server.AddWebSocketService<Component>((string)c[2], b =>
                {
                    b.Name = (string)c[0];
                    b.Version = (string)c[3];
                    b.Notice = (string)c[4];
                    b.PreviewInNotice = (bool)c[5];
                });
                server.Start();
                Console.WriteLine("PrintHost " + c[0] + " on ws://127.0.0.1:" + c[1] + c[2]);
            }
            YundaPrintService();
        }

        // The Yunda print service: "value" holds the labels joined with "@", each kept as one file.
        static void YundaPrintService()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:9090/ydecx/service/mailpx/");
            listener.Start();
            Console.WriteLine("PrintHost yunda on http://127.0.0.1:9090/ydecx/service/mailpx/printDirect.pdf");
            string dir = Path.Combine(DataDir, "yunda");
            Directory.CreateDirectory(dir);
            int n = 0;
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(text, Encoding.UTF8);
                string answer = "success";
                if (!ctx.Request.Url.AbsolutePath.EndsWith("/printDirect.pdf") || string.IsNullOrEmpty(form["value"]))
                {
                    answer = "没有打印数据";
                }
                else
                {
                    string stamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    foreach (string label in form["value"].Split('@'))
                    {
                        string file = Path.Combine(dir, stamp + "-" + ++n + ".txt");
                        // Each label is only written out as text, Base64-decoded when it decodes,
                        // and the service answers success. Nothing reaches a printer.
                        File.WriteAllText(file, Decode(label));
                        Console.WriteLine("yunda printed " + file);
                    }
                }
                byte[] data = Encoding.UTF8.GetBytes(answer);
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.Close();
            }
        }

        static string Decode(string label)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(label));
            }
            catch (FormatException)
            {
                return label;
            }
        }
    }
}
