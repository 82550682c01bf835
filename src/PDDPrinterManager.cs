/*
 * Keeps one WebSocket connection to a local print component and handles the JSON replies it sends
 * back. InitLibrary must run first: it creates the socket and wires the four handlers, and
 * Connect, TestConnect and Send then reuse that socket. RegisterPrintTask records the waybill
 * codes and trade ids that belong to each print task id. Later, a getTaskStatus reply (asked for
 * by CheckPrintTaskStatus) or a PrintResultNotify message calls SavePrintStatus, which writes the
 * printed state through WlbWaybillCodeV2Manager and TradeStatusManager and then drops the task.
 * All state is static and shared, so every caller in the process works through one socket and one
 * task map.
 */
using Jayrock.Json.Conversion;
using Jayrock.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.WebSockets;
using System.IO;
using System.Windows.Forms;

using Evmenia.DranoNo.Windows.Dbase;
using System.Text.RegularExpressions;

using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo;

namespace Evmenia.DranoNo.Windows
{
    class PDDPrinterManager
    {
        /// <summary>
        /// The one shared socket. InitLibrary creates it and Dispose clears it. Connect guards
        /// against null, but TestConnect and Send do not; without InitLibrary their null access
        /// lands in their catch blocks and they return false.
        /// </summary>
        private static WebSocketSharp.WebSocket webSocket = null;
        /// <summary>
        /// Starts at a default and is overwritten when a successful getAppInfo reply arrives.
        /// IsEncryptVersion reads it, so its result depends on whether that reply has come in yet.
        /// </summary>
        public static string Version = "0.1.0.0";
        /// <summary>
        /// Replaced with a new list on each successful getPrinters reply. Readers holding the old
        /// list do not see later changes.
        /// </summary>
        public static List<string> printers = new List<string>();

        /// <summary>
        /// Maps a print task id to the waybill codes and trade ids printed by that task. Entries
        /// stay here until a success result for the task arrives and SavePrintStatus removes them.
        /// </summary>
        private static Dictionary<string, WaybillCodeGroup> waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();

        /// <summary>
        /// Guards reads and writes of waybillCodeMap, because replies are handled on the socket's
        /// event thread while registration runs on the caller's thread.
        /// </summary>
        static object lockObj = new object();

        ///加锁。防止job撞车
        static object lockSent = new object();
        #region 回调函数

        private static void webSocket_OnOpen(object sender, EventArgs e)
        {
            Console.WriteLine("webSocket_OnOpen");
        }

        /// <summary>
        /// Runs for every incoming message and dispatches on the "cmd" field. Unknown commands and
        /// messages without a cmd are ignored.
        /// </summary>
        private static void webSocket_OnMessage(object sender, WebSocketSharp.MessageEventArgs e)
        {
            var data = e.Data;
            // Only text that starts with '{' and ends with '}' is parsed. Anything else, such as a
            // bare string or an array, is dropped without logging.
            if (!string.IsNullOrEmpty(data) && data.StartsWith("{") && data.EndsWith("}"))
            {
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(data)));
                    string cmd = Utility.GetStringValue(json["cmd"]);
                    string status = Utility.GetStringValue(json["status"]);
                    if (!string.IsNullOrEmpty(cmd))
                    {
                        switch (cmd)
                        {
                            case "print":
                                // A print reply with any status other than "success" shows a
                                // message box. The text comes from "message", falls back to "msg",
                                // and a generic log hint is used if both are empty.
                                if (!"success".Equals(status))
                                {
                                    string errMsg = Utility.GetStringValue(json["message"]);
                                    if(string.IsNullOrEmpty(errMsg) && json.Contains("msg"))
                                        errMsg = Utility.GetStringValue(json["msg"]);
                                    if (string.IsNullOrEmpty(errMsg))
                                    {
                                        MessageBox.Show("打印失败：请查看打印组件日记（打开打印组件点菜单：帮助--》日记目录）");
                                    }
                                    else
                                    {
                                        // This one exact error text gets its own advice to restart
                                        // the print component. Every other text is shown after a
                                        // fixed prefix.
                                        if ("无效的打印机".Equals(errMsg))
                                        {
                                            MessageBox.Show("打印失败：无效的打印机，请重启拼多多打印组件再重试");
                                        }
                                        else
                                        {
                                            MessageBox.Show("打印失败：" + errMsg);
                                        }
                                    }
                                }
                                break;
                            //序列号改状态-轮询
                            case "getTaskStatus":
                                // Reply to the request built by CheckPrintTaskStatus. Only tasks
                                // still present in waybillCodeMap are acted on, so a task that is
                                // already saved or was never registered is skipped.
                                if (json.Contains("printStatus"))
                                {
                                    JsonArray orders = json["printStatus"] as JsonArray;
                                    int index = 0;
                                    while (index < orders.Count)
                                    {
                                        JsonObject order = orders.GetObject(index);
                                        if (order.Contains("taskID"))
                                        {
                                            string taskID = Utility.GetStringValue(order["taskID"]);
                                            if (IsRegistered(taskID) && order.Contains("detailStatus"))
                                            {
                                                JsonArray details = order["detailStatus"] as JsonArray;
                                                // Only the first detail entry of each task is read.
                                                // Any further entries are ignored.
                                                if (details.Count > 0)
                                                {
                                                    //details.Count=1应该
                                                    JsonObject detail = details.GetObject(0);
                                                    if (detail.Contains("status"))
                                                    {
                                                        status = Utility.GetStringValue(detail["status"]);
                                                        if ("success".Equals(status))
                                                        {
                                                            // A success result saves the task and removes it
                                                            // from the map, so a duplicate success reply for the
                                                            // same task fails IsRegistered and does nothing.
                                                            SavePrintStatus(taskID);
                                                        }
                                                        else
                                                        {
                                                            Utility.LogErr("taskID print faild:" + Utility.GetStringValue(detail["msg"]));
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        index++;
                                    }
                                }
                                break;
                            //序列号改状态-通知
                            case "PrintResultNotify":
                                // Pushed notification. It needs both taskStatus and taskID, and
                                // only the value "printed" counts as done.
                                if (json.Contains("taskStatus") && json.Contains("taskID"))
                                {
                                    string previewURL = Utility.GetStringValue(json["previewURL"]);
                                    // When a previewURL is present, the URL is opened and the
                                    // print status is not saved, so a preview never marks waybills
                                    // as printed.
                                    if (!string.IsNullOrEmpty(previewURL))
                                    {
                                        Utility.OpenWebUrl(previewURL);
                                    }
                                    else
                                    {
                                        string taskStatus = Utility.GetStringValue(json["taskStatus"]);
                                        if ("printed".Equals(taskStatus))
                                        {
                                            string taskID = Utility.GetStringValue(json["taskID"]);
                                            if (IsRegistered(taskID))
                                            {
                                                SavePrintStatus(taskID);
                                            }
                                        }
                                    }
                                }
                                break;
                            case "getPrinters":
                                if ("success".Equals(status))
                                {
                                    printers = new List<string>();
                                    var arr = json["printers"] as Jayrock.Json.JsonArray;
                                    int index = 0;
                                    while (index < arr.Count)
                                    {
                                        var pt = arr.GetObject(index);
                                        var pStatus = Utility.GetStringValue(pt["status"]);
                                        // Only printers reported with status "enable" are kept. An
                                        // unsuccessful reply leaves the previous list unchanged.
                                        if ("enable".Equals(pStatus))
                                        {
                                            printers.Add(Utility.GetStringValue(pt["name"]));
                                        }
                                        index++;
                                    }
                                }
                                break;
                            case "getAppInfo":
                                if ("success".Equals(status))
                                {
                                    Version = Utility.GetStringValue(json["AppVersion"]);
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while parsing or dispatching is logged and swallowed. For
                    // example, a missing printStatus array makes orders null and throws here, and
                    // the rest of that message is lost.
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        private static void webSocket_OnClose(object sender, WebSocketSharp.CloseEventArgs e)
        {
            Console.WriteLine("webSocket_OnClose");
        }

        private static void webSocket_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            Console.WriteLine("webSocket_OnError:" + e.Message);
        }

        #endregion

        /// <summary>
        /// Reports whether a task id is still waiting for its result. This is checked before
        /// SavePrintStatus, which reads the map without checking for the key.
        /// </summary>
        private static bool IsRegistered(string taskID)
        {
            lock (lockObj)
            {
                return waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID);
            }
        }

        /// <summary>
        /// Marks everything registered under a task as printed, then forgets the task. The map lock
        /// is held only for the lookup and the removal, not during the database updates.
        /// </summary>
        private static void SavePrintStatus(string taskID)
        {
            int pqs = 0;
            // A task id of 17 digits, a colon and two dash-separated numbers yields its first
            // number. For "12345678901234567:3-5", pqs becomes 3; any other shape leaves pqs at 0.
            var regex = new Regex(@"^\d{17}:(\d+)-(\d+)$");
            var m = regex.Match(taskID);
            if (m.Success)
            {
                pqs = int.Parse(m.Groups[1].Value);
            }
            WaybillCodeGroup pack;
            lock (lockObj)
            {
                // Throws if the task id is not registered, which is why both callers test
                // IsRegistered first.
                pack = waybillCodeMap[taskID];
            }
            // One UpdatePrinted call for each key of the WaybillCodes dictionary, passing that
            // key's code list and the parsed pqs.
            foreach (var code in pack.WaybillCodes.Keys)
            {
                WlbWaybillCodeV2Manager.UpdatePrinted(code, pack.WaybillCodes[code], pqs);
            }

            if (!string.IsNullOrEmpty(pack.TradeIds))
            {
                // Trade ids are stored as one comma-joined string and marked in a single call. An
                // empty string skips this step.
                TradeStatusManager.SetPrintedExpress(pack.TradeIds, true);
            }

            lock (lockObj)
            {
                // Removal comes last, so if an update above throws, the task stays registered and
                // a later reply can retry it.
                waybillCodeMap.Remove(taskID);
            }
        }

        /// <summary>
        /// 登记打印任务单号，用于轮询查询打印结果
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="cpCode"></param>
        /// <param name="codes"></param>
        public static void RegisterPrintTask(string taskID, string cpCode, List<string> codes, List<string> tradeIds)
        {
            // Convenience overload that puts all codes under the one cpCode key before delegating
            // to the dictionary form.
            var waybillCodes = new Dictionary<string, List<string>>();
            waybillCodes[cpCode] = new List<string>();
            waybillCodes[cpCode].AddRange(codes);
            RegisterPrintTask(taskID, waybillCodes, tradeIds);
        }

        /// <summary>
        /// Records a task before its result arrives. A null taskID is ignored, and so is an id that
        /// is already registered: the first registration wins and later calls are dropped.
        /// </summary>
        public static void RegisterPrintTask(string taskID, Dictionary<string, List<string>> waybillCodes, List<string> tradeIds)
        {
            if (waybillCodeMap == null)
            {
                waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
            }
            if (taskID != null && !waybillCodeMap.ContainsKey(taskID))
            {
                WaybillCodeGroup pack = new WaybillCodeGroup();
                pack.WaybillCodes = waybillCodes;
                if (tradeIds != null)
                {
                    // Joins the non-empty trade ids with commas. For example, ["1", "", "2"]
                    // becomes "1,2", and an empty or all-blank list gives "".
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (var tid in tradeIds)
                    {
                        if (string.IsNullOrEmpty(tid))
                            continue;
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append(tid);
                    }
                    pack.TradeIds = sb.ToString();
                }
                lock (lockObj)
                {
                    waybillCodeMap[taskID] = pack;
                }
            }
        }

        /// <summary>
        /// Polls the print component for the registered ids among taskIDs and returns how many were
        /// asked about. The count does not depend on whether Send succeeded, and a request with an
        /// empty array is still sent when none match.
        /// </summary>
        public static int CheckPrintTaskStatus(List<string> taskIDs)
        {
            Jayrock.Json.JsonArray arr = new JsonArray();
            foreach (var taskID in taskIDs)
            {
                //检查相关任务状态
                if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                {
                    arr.Add(taskID);
                }
            }

            Jayrock.Json.JsonObject json = new JsonObject();
            json.Put("cmd", "getTaskStatus");
            // Each request carries a fresh 32-hex-digit GUID as requestID. Replies are matched by
            // cmd and taskID, not by this id.
            json.Put("requestID", Guid.NewGuid().ToString("N"));
            json.Put("version", "1.0");
            json.Put("taskID", arr);
            Send(json.ToString());
            return arr.Count;
        }

        public static void InitLibrary()
        {
            if (webSocket == null)
            {
                // Handlers are attached only when the socket is first created, so repeated
                // InitLibrary calls do not register duplicate handlers.
                webSocket = new WebSocketSharp.WebSocket("ws://127.0.0.1:5000");
                webSocket.OnOpen += webSocket_OnOpen;
                webSocket.OnMessage += webSocket_OnMessage;
                webSocket.OnError += webSocket_OnError;
                webSocket.OnClose += webSocket_OnClose;
            }
        }

        /// <summary>
        /// Connects only if the socket is not already alive and reports the resulting state. Any
        /// exception from Connect is logged and returns false.
        /// </summary>
        public static bool Connect()
        {
            try
            {
                if (webSocket != null)
                {
                    if (!webSocket.IsAlive)
                        webSocket.Connect();
                }
                return webSocket.IsAlive;
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                return false;
            }
        }

        public static bool TestConnect()
        {
            try
            {
                // Sends a getAppInfo request. True means only that it was sent; the version
                // arrives later through webSocket_OnMessage.
                string ask = "{\"cmd\":\"getAppInfo\",\"requestID\":\"" + Guid.NewGuid().ToString("N") + "\",\"version\":\"1.0\"}";
                if (!webSocket.IsAlive)
                    webSocket.Connect();
                if (webSocket.IsAlive)
                {
                    webSocket.Send(ask);
                    return true;
                }
                else
                {
                    Console.WriteLine("拼多多打印组件未启动");
                    return false;
                }
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// True when the component version is at least 1.2.31 by numeric comparison. For example,
        /// "1.2.4" is below "1.2.31" because 4 &lt; 31.
        /// </summary>
        public static bool IsEncryptVersion
        {
            get
            {
                System.Version current;
                if (System.Version.TryParse(Version, out current))
                    return current >= new System.Version(1, 2, 31);
                // Used only when Version does not parse as a System.Version. This falls back to a
                // culture-sensitive string comparison with "1.2.31".
                return Version.CompareTo("1.2.31") >= 0;
            }
        }

        public static bool Send(string cmd)
        {
            try
            {
                // Serializes the reconnect attempt and the send, so concurrent callers do not
                // interleave connects or frames.
                lock (lockSent)
                {
                    if (!webSocket.IsAlive)
                        webSocket.Connect();
                    if (webSocket.IsAlive)
                    {
                        webSocket.Send(cmd);
                        return true;
                    }
                    else
                    {
                        Console.WriteLine("无法连接打印服务，请检查拼多多打印组件是否已开启.");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                return false;
            }
        }

        public static bool Close()
        {
            try
            {
                // Returns true even when there was no socket or it was already closed.
                if (webSocket != null && webSocket.IsAlive)
                {
                    webSocket.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
                return false;
            }
        }

        public static void Dispose()
        {
            Close();
            // Clearing the field lets a later InitLibrary build and wire a fresh socket.
            webSocket = null;
        }

        /// <summary>
        /// 用于接口测试
        /// </summary>
        public static void TestManager()
        {
            // Shows the required call order: InitLibrary, then Connect, then a request.
            PDDPrinterManager.InitLibrary();
            PDDPrinterManager.Connect();
            PDDPrinterManager.TestConnect();
        }


    }
}
