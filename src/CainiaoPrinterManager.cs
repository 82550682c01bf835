using System;
using System.Collections.Generic;
using System.Text;
using WebSocketSharp;
using Jayrock.Json;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 菜鸟打印组件管理, 单例
    /// </summary>
    class CainiaoPrinterManager
    {
        /// <summary>
        /// Created once by InitLibrary; null before that and again after Dispose, so InitLibrary
        /// can then build a fresh one.
        /// </summary>
        private static WebSocket webSocket;
        /// <summary>
        /// Holds this default until a successful getAgentInfo reply overwrites it with the agent's
        /// reported version.
        /// </summary>
        public static String Version="0.1.0.0";
        /// <summary>
        /// Only logs; connection state is read from IsAlive on demand rather than tracked here.
        /// </summary>
        private static void webSocket_OnOpen(Object sender, EventArgs e)
        {
            Console.WriteLine("webSocket_OnOpen");
        }
        /// <summary>
        /// Replaced by a new list on each successful getPrinters reply, so code holding the old
        /// reference keeps the old names.
        /// </summary>
        public static List<String> printers = new List<string>();
        /// <summary>
        /// Handles every frame the agent sends, including replies to commands and pushed print
        /// results. Any exception while parsing or handling is caught and written out, so one
        /// malformed message only drops that message.
        /// </summary>
        private static void webSocket_OnMessage(Object sender, MessageEventArgs e)
        {
            string jsonValue = e.Data;
            Console.WriteLine("onMessage:" + jsonValue);
            // Only payloads that look like a JSON object are parsed; empty text or an array is
            // just logged.
            if (!String.IsNullOrEmpty(jsonValue) && jsonValue.StartsWith("{") && jsonValue.EndsWith("}"))
            {
                JsonObject obj = new JsonObject();
                try
                {
                    obj.Import(new JsonTextReader(new System.IO.StringReader(jsonValue)));
                    String cmd = Utility.GetStringValue(obj["cmd"]);
                    string status = Utility.GetStringValue(obj["status"]);
                    // Messages with no cmd field are ignored, as are cmd values not matched below.
                    if (!String.IsNullOrEmpty(cmd))
                    {
                        switch (cmd)
                        {
                            case "print":
                                // On success with a previewURL the agent rendered a preview, so
                                // the URL is opened and the task stays registered; without one the
                                // real print finished and its codes are saved.
                                if ("success".Equals(status))
                                {
                                    //print success
                                    String taskID = Utility.GetStringValue(obj["taskID"]);
                                    String previewURL=Utility.GetStringValue(obj["previewURL"]);
                                    if (!String.IsNullOrEmpty(previewURL))
                                    {
                                        Utility.OpenWebUrl(previewURL);
                                    }
                                    else
                                    {
                                        // An unregistered task ID is logged, not thrown, so prints
                                        // started elsewhere or already saved don't raise errors.
                                        if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                                        {
                                            SavePrintStatus(taskID);
                                        }
                                        else
                                        {
                                            Utility.LogErr("Not found print taskID:" + taskID);
                                        }
                                    }
                                }
                                else
                                {
                                    //print failed
                                    String message=Utility.GetStringValue(obj["message"]);
                                    // The agent may put the error text under either "message" or
                                    // "msg"; "msg" is read only when "message" gave nothing.
                                    if(String.IsNullOrEmpty(message) && obj.Contains("msg")){
                                        message=Utility.GetStringValue(obj["msg"]);
                                    }
                                    // Two known agent messages get a hint to restart the
                                    // component, any other text is shown as-is, and an empty
                                    // message points the user to the agent's log directory.
                                    if (String.IsNullOrEmpty(message))
                                    {
                                        MessageBox.Show("打印失败：" + "请查看打印组件日记（打开打印组件点菜单：帮助--》打开日记目录）");
                                    }else if ("无效的打印机".Equals(message))
                                    {
                                        MessageBox.Show("打印失败：" +"无效的打印机，请重启菜鸟打印组件再重试.");
                                    }else if ("无效的加密数据".Equals(message))
                                    {
                                        MessageBox.Show("打印失败：" +"无效的加密数据，请重启菜鸟打印组件再重试.");
                                    }else{
                                        MessageBox.Show("打印失败：" + message);
                                    }
                                }
                                break;
                            // Reply to CheckPrintTaskStatus: for each entry whose taskID is still
                            // registered, only the first detailStatus element decides. "success"
                            // saves the task and anything else logs its msg. Entries without
                            // taskID, unregistered tasks and empty detail arrays are skipped.
                            case "getTaskStatus":
                                if (obj.Contains("printStatus"))
                                {
                                    JsonArray statusArray = obj["printStatus"] as JsonArray;
                                    for (int i = 0; i < statusArray.Count; i++)
                                    {
                                        JsonObject statusObj = statusArray.GetObject(i);
                                        if (statusObj.Contains("taskID"))
                                        {
                                            String taskID = Utility.GetStringValue(statusObj["taskID"]);
                                            if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                                            {
                                                if (statusObj.Contains("detailStatus"))
                                                {
                                                    JsonArray detailArray = statusObj["detailStatus"] as JsonArray;
                                                    if (detailArray.Count > 0)
                                                    {
                                                        JsonObject detailObj = detailArray.GetObject(0);
                                                        if (detailObj.Contains("status"))
                                                        {
                                                            String ret = Utility.GetStringValue(detailObj["status"]);
                                                            if ("success".Equals(ret))
                                                            {
                                                                //打印成功,保存运单号
                                                                SavePrintStatus(taskID);

                                                            }else{
                                                                Utility.LogErr("taskID print faild:"+Utility.GetStringValue(detailObj["msg"]));
                                                            }
                                                        }
                                                    }
                                                }

                                              
                                            }
                                        }
                                    }
                                }break;
                            // Pushed by the agent when a task finishes; only taskStatus "printed"
                            // saves, and any other status leaves the task registered.
                            case "notifyPrintResult":
                                if (obj.Contains("taskStatus") && obj.Contains("taskID"))
                                {
                                    String taskStatus = Utility.GetStringValue(obj["taskStatus"]);
                                    if ("printed".Equals(taskStatus))
                                    {
                                        String taskID = Utility.GetStringValue(obj["taskID"]);
                                        // SavePrintStatus removes the task, so a later duplicate
                                        // notice (for instance after a print reply already saved
                                        // it) fails this check and the codes are updated once per
                                        // registration.
                                        if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                                        {
                                            SavePrintStatus(taskID);
                                        }
                                    }
                                }
                                break;
                            case "getPrinters":
                                if ("success".Equals(status))
                                {
                                    // A new list is built rather than clearing the old one;
                                    // printers whose status is anything but "enable" are left out.
                                    printers=new List<string>();
                                    JsonArray printerArray = obj["printers"] as JsonArray;
                                    for (int i = 0; i < printerArray.Count; i++)
                                    {
                                        JsonObject printer = printerArray.GetObject(i);
                                        string printerStatus = Utility.GetStringValue(printer["status"]);
                                        if ("enable".Equals(printerStatus))
                                        {
                                            printers.Add(Utility.GetStringValue(printer["name"]));
                                        }
                                    }
                                }
                                break;
                            // Reply to TestConnect's getAgentInfo; this is the only place Version
                            // changes.
                            case "getAgentInfo":
                                if ("success".Equals(status))
                                {
                                    Version = Utility.GetStringValue(obj["version"]);
                                }
                                break;
                        }
                    }

                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Callers check that taskID is registered before calling. Each carrier's codes are marked
        /// printed and the joined trade IDs flagged, and then the task is removed. For a taskID of
        /// the form "12345678901234567:42-7" the regex yields dataInfo 42; any other shape passes
        /// 0.
        /// </summary>
        private static void SavePrintStatus(String taskID)
        {
            int dataInfo = 0;
            // Pattern: exactly 17 digits, a colon, then two numbers joined by a hyphen; only the
            // first number is used.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\d{17}:(\d+)-(\d+)$");
            System.Text.RegularExpressions.Match match = regex.Match(taskID);
            if (match.Success)
            {
                dataInfo = int.Parse(match.Groups[1].Value);
            }
            WaybillCodeGroup group = waybillCodeMap[taskID];
            foreach (String cpCode in group.WaybillCodes.Keys)
            {
                List<String> codes = group.WaybillCodes[cpCode];
                WlbWaybillCodeV2Manager.UpdatePrinted(cpCode, codes,dataInfo);
            }
            // TradeIds is null when no trade list was registered and empty when every entry was
            // blank; both skip the trade update.
            if (!String.IsNullOrEmpty(group.TradeIds))
            {
                TradeStatusManager.SetPrintedExpress(group.TradeIds, true);
            }
            // Removal takes the same lock as the insert in RegisterPrintTask.
            lock (lockObj)
            {
                waybillCodeMap.Remove(taskID);
            }
        }

        /// <summary>
        /// Shared by RegisterPrintTask's insert and SavePrintStatus's removal on waybillCodeMap.
        /// </summary>
        static Object lockObj = new Object();
        /// <summary>
        /// Pending print tasks by task ID; an entry lives from RegisterPrintTask until
        /// SavePrintStatus removes it after a printed result.
        /// </summary>
        private static Dictionary<String, WaybillCodeGroup> waybillCodeMap=new Dictionary<string,WaybillCodeGroup>();
        /// <summary>
        /// Single-carrier form: copies codes into a new list under cpCode and hands a one-entry
        /// dictionary to the general overload.
        /// </summary>
        public static void RegisterPrintTask(string taskID, String cpCode, List<String> codes, List<String> tradeIds)
        {
            Dictionary<String, List<String>> waybillCodes = new Dictionary<string, List<string>>();
            waybillCodes[cpCode] = new List<string>();
            waybillCodes[cpCode].AddRange(codes);
            RegisterPrintTask(taskID, waybillCodes, tradeIds);
        }
        /// <summary>
        /// A null taskID is ignored, and so is an ID already registered: the first registration
        /// wins until it is saved. The waybillCodes dictionary is stored by reference, not copied.
        /// </summary>
        public static void RegisterPrintTask(string taskID, Dictionary<String, List<String>> waybillCodes, List<String> tradeIds)
        {
            if (waybillCodeMap == null)
            {
                waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
            }
            if (taskID != null)
            {
                if (!waybillCodeMap.ContainsKey(taskID))
                {

                    WaybillCodeGroup group = new WaybillCodeGroup();
                    group.WaybillCodes = waybillCodes;
                    // Joins non-empty trade IDs with commas, e.g. ["A", "", null, "B"] becomes
                    // "A,B"; a null list leaves TradeIds null.
                    if (tradeIds != null)
                    {
                        
                        StringBuilder sb = new StringBuilder();
                        foreach (String tid in tradeIds)
                        {
                            if (!String.IsNullOrEmpty(tid))
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(",");
                                }
                                sb.Append(tid);
                            }
                        }
                        group.TradeIds=sb.ToString();
                    }
                    lock (lockObj)
                    {
                        waybillCodeMap[taskID] = group;
                    }

                   
                }
            }
        }

        /// <summary>
        /// Asks the agent for the status of those IDs that are still registered and returns how
        /// many were asked. The answers arrive later through webSocket_OnMessage. The count does
        /// not reflect whether Send succeeded, and the request is sent even when the count is zero.
        /// </summary>
        public static int CheckPrintTaskStatus(List<String> taskIDs)
        {
            JsonArray taskId = new JsonArray();
            foreach (String taskID in taskIDs)
            {
                if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                {
                    taskId.Add(taskID);
                }
            }
            JsonObject obj = new JsonObject();
            obj.Put("cmd", "getTaskStatus");
            // A fresh GUID in "N" form (32 hex digits, no hyphens) gives each request its own ID.
            obj.Put("requestID", Guid.NewGuid().ToString("N"));
            obj.Put("version", "1.0");
            obj.Put("taskID", taskId);
            Send(obj.ToString());

            return taskId.Count;
        }

        /// <summary>
        /// Only logs; nothing reconnects here, but the next Send or TestConnect will try to.
        /// </summary>
        private static void webSocket_OnClose(Object sender, CloseEventArgs e)
        {
            Console.WriteLine("webSocket_OnClose");
        }

        /// <summary>
        /// Only logs the error text; the socket is left as it is.
        /// </summary>
        private static void webSocket_OnError(Object sender, ErrorEventArgs e)
        {
            Console.WriteLine("webSocket_OnError:"+e.Message);
        }

        /// <summary>
        /// Safe to call repeatedly: the socket and its four handlers are set up only when none
        /// exists. No connection is opened here.
        /// </summary>
        public static void InitLibrary()
        {
            if (webSocket == null)
            {
                //使用与打印完成状态推送一致的地址
                webSocket = new WebSocket("ws://127.0.0.1:13528");
                webSocket.OnOpen += new EventHandler(webSocket_OnOpen);
                webSocket.OnMessage += new EventHandler<MessageEventArgs>(webSocket_OnMessage);
                webSocket.OnError += new EventHandler<ErrorEventArgs>(webSocket_OnError);
                webSocket.OnClose += new EventHandler<CloseEventArgs>(webSocket_OnClose);
            }
            
        }

        #region public function

        /// <summary>
        /// Connects only when not already alive and reports IsAlive afterwards; any failure,
        /// including a missing socket, is caught and gives false.
        /// </summary>
        public static bool Connect()
        {
            try
            {
                if (webSocket != null)
                {
                    if (!webSocket.IsAlive)
                    {
                        webSocket.Connect();
                    }
                }
                return webSocket.IsAlive;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Sends getAgentInfo, connecting first if needed. True means the command was sent, not
        /// that a reply came back; the version arrives later in webSocket_OnMessage.
        /// </summary>
        public static bool TestConnect()
        {
            try
            {
                string cmd = "{\"cmd\":\"getAgentInfo\",\"requestID\":\"" + Guid.NewGuid().ToString("N") + "\",\"version\":\"1.0\"}";
                if (!webSocket.IsAlive)
                {
                    webSocket.Connect();
                }
                if (webSocket.IsAlive)
                {
                    webSocket.Send(cmd);
                    return true;
                }
                else
                {
                    Console.WriteLine("菜鸟服务组件未启动");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }
        public static bool IsEncryptVersion
        {
            get
            {
                System.Version current;
                if (System.Version.TryParse(Version, out current))
                    return current >= new System.Version(0, 4, 7, 0);
                return Version.CompareTo("0.4.7.0") >= 0;
            }
        }
        /// <summary>
        /// Makes the reconnect-then-send steps in Send run one caller at a time.
        /// </summary>
        private static object lockSent=new object();
        /// <summary>
        /// Connects on demand before sending. Returns false, logging the reason, when the agent
        /// can't be reached or the send throws.
        /// </summary>
        public static bool Send(string cmd)
        {
            lock (lockSent)
            {
                try
                {
                    if (!webSocket.IsAlive)
                    {
                        webSocket.Connect();
                    }
                    if (webSocket.IsAlive)
                    {
                        webSocket.Send(cmd);
                        return true;
                    }
                    else
                    {
                        Console.WriteLine("无法连接打印服务，请检查菜鸟打印组件是否已开启.");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Closes only a live socket but keeps the object, so a later Connect or Send can reopen
        /// it; returns true even when there is no socket.
        /// </summary>
        public static bool Close()
        {
            try
            {
                if (webSocket != null)
                {
                    if (webSocket.IsAlive)
                    {
                        webSocket.Close();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// After this, InitLibrary must be called again before any connect or send.
        /// </summary>
        public static void Dispose()
        {
            Close();
            webSocket = null;
        }
        #endregion
        #region test

        /// <summary>
        /// Manual check: connects and pings twice, then closes and shows whether TestConnect
        /// reconnects on its own before connecting explicitly.
        /// </summary>
        public static void TestManager()
        {
            InitLibrary();
            Connect();
            TestConnect();
            Connect();
            TestConnect();
            Close();
            MessageBox.Show("CainiaoPrinterManager.TestConnect()=" + TestConnect());
            Connect();
            MessageBox.Show("CainiaoPrinterManager.ReConnect()=" + TestConnect());
            Close();
            Dispose();
        }
        #endregion

    }
    /// <summary>
    /// What one print task covers: waybill codes grouped by carrier code, plus the trades to flag
    /// once it prints.
    /// </summary>
    public class WaybillCodeGroup
    {
        /// <summary>
        /// Comma-joined trade IDs built by RegisterPrintTask.
        /// </summary>
        public String TradeIds;
        /// <summary>
        /// Key:邮递公司的CPCode
        /// Values:快递单号的列表
        /// </summary>
        public Dictionary<String,List<String>> WaybillCodes=new Dictionary<string,List<string>>();
    }
}
