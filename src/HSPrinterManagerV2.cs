/*
 * Keeps one static WebSocket connection to a local print agent on the loopback address, sends it
 * JSON commands and reacts to the JSON replies it pushes back. Callers run InitLibrary first to
 * create the socket and attach the handlers, then Connect or Send (Send reconnects on demand), and
 * Close or Dispose at the end. Before printing, RegisterPrintTask records each document ID with
 * its carrier code, page number and joined trade IDs in a shared, lock-guarded map. When a
 * notifyPrintResult message reports a registered document as printed successfully, the handler
 * marks the waybill and its trades as printed through the database managers and drops the entry.
 * Replies to getPrinters and getAgentInfo refresh the static printers list and Version.
 */
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WebSocketSharp;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 小红书打印组件提供了WebSocket通信方式提供打印服务,在文档打印成功后，可通过websocket返回一条打印成功的消息。
    /// 管理类封装了基本功能
    /// </summary>
    class HSPrinterManagerV2
    {
        /// <summary>
        /// Created once by InitLibrary and used by Connect, TestConnect, Send and Close; Dispose
        /// sets it back to null so that the next InitLibrary builds a fresh socket.
        /// </summary>
        private static WebSocket webSocket;
        /// <summary>
        /// Keeps this default until a getAgentInfo reply with status "success" overwrites it with
        /// the version the agent reports.
        /// </summary>
        public static string Version = "0.1.2";
        /// <summary>
        /// Replaced by a new list on each successful getPrinters reply, so it holds only the
        /// printers last reported as "enable"; a failed reply leaves the previous list in place.
        /// </summary>
        public static List<string> printers = new List<string>();
        /// <summary>
        /// Keyed by document ID; RegisterPrintTask adds entries and SavePrintStatus removes them
        /// once the agent confirms that the document printed.
        /// </summary>
        private static Dictionary<string, XhsWaybillCodePrintCache> waybillCodeMap = new Dictionary<string, XhsWaybillCodePrintCache>();
        private static object lockObj = new object();
        /// <summary>
        /// Serializes Send so that the connect-then-send steps of two callers cannot interleave on
        /// the shared socket.
        /// </summary>
        private static object lockSent = new object();

        #region 打印任务回调事件

        private static void webSocket_OnOpen(object sender, EventArgs e)
        {
            Console.WriteLine("webSocket_OnOpen");
        }

        /// <summary>
        /// Parses each incoming text frame as a JSON object and dispatches on its "cmd" field. Any
        /// exception during parsing or handling is logged and swallowed, so a malformed or
        /// unexpected reply never escapes the socket's event callback.
        /// </summary>
        private static void webSocket_OnMessage(object sender, MessageEventArgs e)
        {
            string result = e.Data;
            Console.WriteLine("onMessage:" + result);
            // The cheap brace check skips null, empty or non-object frames before the JSON parser
            // is run.
            if (!string.IsNullOrEmpty(result) && result.StartsWith("{") && result.EndsWith("}"))
            {
                try
                {
                    JsonObject jobj = new JsonObject();
                    jobj.Import(new JsonTextReader(new System.IO.StringReader(result)));
                    string cmd = Utility.GetStringValue(jobj["cmd"]);
                    if (!string.IsNullOrEmpty(cmd))
                    {
                        switch (cmd)
                        {
                            case "print":
                                {
                                    //返回打印服务接收成功
                                    string status = Utility.GetStringValue(jobj["status"]);
                                    // Here "success" only means that the agent accepted the task;
                                    // the confirmation that the paper actually printed arrives
                                    // separately as notifyPrintResult.
                                    if ("success".Equals(status))
                                    {
                                        //"status": "success",
                                        //"requestID": "123456",
                                        //"taskID": "测试打印任务1",
                                        //"previewURL": "https://xhs/wb_preview?task_id=测试打印任务1&access_token=TEST1"
                                        string previewURL = Utility.GetStringValue(jobj["previewURL"]);
                                        //快递助手web版不用直接打印，所以会返回这个url，如果直接打印返回不该字段。
                                        if(!string.IsNullOrEmpty(previewURL))
                                            Utility.OpenWebUrl(previewURL);
                                    }
                                    else
                                    {
                                        // Prefers "message", falls back to "msg", then picks one
                                        // of three user prompts: a generic log hint when both are
                                        // empty, a restart hint for the invalid-printer text, or
                                        // the agent's text itself.
                                        string message = Utility.GetStringValue(jobj["message"]);
                                        if (string.IsNullOrEmpty(message) && jobj.Contains("msg"))
                                        {
                                            message = Utility.GetStringValue(jobj["msg"]);
                                        }
                                        if (string.IsNullOrEmpty(message))
                                        {
                                            MessageBox.Show("打印失败：请查看打印组件日记（打开打印组件点【查看日记】）");
                                        }
                                        else if ("无效的打印机".Equals(message))
                                        {
                                            MessageBox.Show("打印失败：无效的打印机，请重启小红书打印组件再重试");
                                        }
                                        else
                                            MessageBox.Show("打印失败：" + message);
                                    }
                                    break;
                                }
                            case "notifyPrintResult":
                                {
                                    //{
                                    //    "cmd" : "notifyPrintResult",
                                    //    "taskStatus" : "printed",
                                    //    "printStatus" : [
                                    //        {
                                    //            "status" : "success/failed",
                                    //            "message" : "printing failed",
                                    //            "documentID" : "目标文档id"
                                    //    }
                                    //    ],
                                    //    "taskID" : "测试打印任务ID1",
                                    //    "userFeedback" : "{...}"
                                    //}
                                    if (jobj.Contains("taskStatus") && jobj.Contains("taskID"))
                                    {
                                        // Only the "printed" task status is acted on; any other
                                        // status leaves the registrations in the map, where a
                                        // later notification can still settle them.
                                        string taskStatus = Utility.GetStringValue(jobj["taskStatus"]);
                                        if ("printed".Equals(taskStatus))
                                        {
                                            string taskID = Utility.GetStringValue(jobj["taskID"]);
                                            JsonArray arr = jobj["printStatus"] as JsonArray;
                                            if (arr != null)
                                            {
                                                //有响应，但是不代表打印一定成功。针对发送到每个文档做成功还是失败的判断。
                                                for (int i = 0; i < arr.Count; i++)
                                                {
                                                    JsonObject jsobj = arr.GetObject(i);
                                                    string status = Utility.GetStringValue(jsobj["status"]);
                                                    if ("success".Equals(status))
                                                    {
                                                        string docID = (string)jsobj["documentID"];
                                                        // IDs that were never registered, or were already
                                                        // settled, are ignored, so confirmations for
                                                        // documents printed elsewhere never touch the
                                                        // database.
                                                        if (!string.IsNullOrEmpty(docID) && IsRegistered(docID))
                                                        {
                                                            SavePrintStatus(docID);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }
                            case "getPrinters":
                                {
                                    //返回getPrinters打印机。
                                    string status = Utility.GetStringValue(jobj["status"]);
                                    if ("success".Equals(status))
                                    {
                                        //"printers": [
                                        //      {
                                        //        "name": "打印机1",
                                        //        "type": "labelprinter/printer",
                                        //        "driver": "驱动类型",
                                        //        "status": "enable/disable"
                                        //      }
                                        //    ]
                                        printers = new List<string>();
                                        JsonArray arr = jobj["printers"] as JsonArray;
                                        // Keeps only printers whose status is "enable". Example: a
                                        // reply listing P1 as enable and P2 as disable yields
                                        // printers = [P1].
                                        for (int i = 0; i < arr.Count; i++)
                                        {
                                            JsonObject jsobj = arr.GetObject(i);
                                            string printerStatus = Utility.GetStringValue(jsobj["status"]);
                                            if ("enable".Equals(printerStatus))
                                            {
                                                printers.Add(Utility.GetStringValue(jsobj["name"]));
                                            }
                                        }
                                    }
                                    break;
                                }
                            case "getAgentInfo":
                                {
                                    string status = Utility.GetStringValue(jobj["status"]);
                                    if ("success".Equals(status))
                                    {
                                        Version = Utility.GetStringValue(jobj["version"]);
                                    }
                                    break;
                                }
                            // Any other cmd, including replies to getTaskStatus, is ignored.
                            default:
                                {
                                    break;
                                }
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
        /// Answers false when the map is null; the lock keeps the read consistent with concurrent
        /// registration and removal.
        /// </summary>
        private static bool IsRegistered(string docID)
        {
            lock (lockObj)
            {
                return waybillCodeMap != null && waybillCodeMap.ContainsKey(docID);
            }
        }

        /// <summary>
        /// Copies the registration reference under the lock, then runs the database updates outside
        /// it so slow writes do not block RegisterPrintTask. The entry is removed only after both
        /// updates; if one throws, the entry stays and the exception reaches the catch in
        /// webSocket_OnMessage.
        /// </summary>
        private static void SavePrintStatus(string docID)
        {
            XhsWaybillCodePrintCache cache = null;
            lock (lockObj)
            {
                if (waybillCodeMap.ContainsKey(docID))
                    cache = waybillCodeMap[docID];
            }
            if (cache != null)
            {
                List<string> wmsCodes = new List<string>();
                wmsCodes.Add(cache.WaybillCode);
                // Wrapped in a one-element list because UpdatePrinted takes a list of waybill
                // codes.
                WlbWaybillCodeV2Manager.UpdatePrinted(cache.CpCode, wmsCodes, cache.PageNo);
                // TradeIds is null or empty when registration got no list or only empty IDs, and
                // then the trade status update is skipped.
                if (!string.IsNullOrEmpty(cache.TradeIds))
                {
                    TradeStatusManager.SetPrintedExpress(cache.TradeIds, true);
                }
                lock (lockObj)
                {
                    // Remove returns false without throwing if the entry is already gone, so a
                    // duplicate confirmation racing this call does no harm.
                    waybillCodeMap.Remove(docID);
                }
            }
        }

        /// <summary>
        /// Only logs; nothing reconnects here, because Send reconnects lazily on its next call.
        /// </summary>
        private static void webSocket_OnClose(object sender, CloseEventArgs e)
        {
            Console.WriteLine("webSocket_OnClose");
        }

        private static void webSocket_OnError(object sender, ErrorEventArgs e)
        {
            Console.WriteLine("webSocket_OnError:" + e.Message);
        }

        /// <summary>
        /// 注册需要打印回执校验的打印任务；
        /// </summary>
        /// <param name="docID">快递单号或者电子面单号</param>
        /// <param name="cpCode">快递公司编码</param>
        /// <param name="pageNo">页码</param>
        /// <param name="tradeIds">订单ID列表</param>
        public static void RegisterPrintTask(string docID, string cpCode, int pageNo, List<string> tradeIds)
        {
            // Recreates the map if it is null, so registration works even after the map was
            // cleared to null.
            if(waybillCodeMap == null)
            {
                waybillCodeMap = new Dictionary<string, XhsWaybillCodePrintCache>();
            }
            // An empty or null docID registers nothing and reports nothing back.
            if (!string.IsNullOrEmpty(docID))
            {
                XhsWaybillCodePrintCache cache = new XhsWaybillCodePrintCache();
                cache.CpCode = cpCode;
                cache.WaybillCode = docID;
                cache.PageNo = pageNo;
                if (tradeIds != null)
                {
                    // Joins the non-empty IDs with commas. Example: ["T1", "", null, "T2"] gives
                    // "T1,T2"; a null list leaves TradeIds null.
                    StringBuilder sb = new StringBuilder();
                    foreach (string item in tradeIds)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            if (sb.Length > 0)
                                sb.Append(",");
                            sb.Append(item);
                        }
                    }
                    cache.TradeIds = sb.ToString();
                }
                lock (lockObj)
                {
                    // The indexer overwrites any earlier registration for the same docID instead
                    // of throwing, so re-registering replaces its carrier, page and trade data.
                    waybillCodeMap[docID] = cache;
                }
            }
        }

        /// <summary>
        /// 校验已注册的打印任务
        /// </summary>
        /// <param name="taskIDs"></param>
        /// <returns>返回需要校验的任务总数</returns>
        public static int CheckPrintTaskStatus(List<string> taskIDs)
        {
            // Only IDs still present in the map go into the request. Example: ["A", "B"] with only
            // A registered sends taskID ["A"] and returns 1. The count is returned whatever Send
            // reports.
            JsonArray arrTaskIDs = new JsonArray();
            foreach (string item in taskIDs)
            {
                if(waybillCodeMap != null && waybillCodeMap.ContainsKey(item))
                {
                    arrTaskIDs.Add(item);
                }
            }
            JsonObject jobject = new JsonObject();
            jobject.Put("cmd", "getTaskStatus");
            // Each request gets a fresh GUID in "N" format, 32 hex digits with no hyphens.
            jobject.Put("requestID", Guid.NewGuid().ToString("N"));
            jobject.Put("version", "1.0");
            jobject.Put("taskID", arrTaskIDs);
            Send(jobject.ToString());
            return arrTaskIDs.Count;
        }
        #endregion

        #region 核心功能

        /// <summary>
        /// 初始化打印组件链接状态回调接口
        /// </summary>
        public static void InitLibrary()
        {
            //create connector
            if (webSocket == null)
            {
                // Only the first call builds the socket and attaches the handlers; later calls do
                // nothing, so each handler is attached once. Constructing the socket does not
                // connect it; Connect, TestConnect and Send do that.
                webSocket = new WebSocket("ws://127.0.0.1:10818");
                //注册打印结果回调事件
                webSocket.OnOpen += webSocket_OnOpen;
                webSocket.OnMessage += webSocket_OnMessage;
                webSocket.OnError += webSocket_OnError;
                webSocket.OnClose += webSocket_OnClose;
            }
        }

        /// <summary>
        /// 建立打印组件链接
        /// </summary>
        public static bool Connect()
        {
            try
            {
                // Connects only when the socket exists and is not already alive, so repeated calls
                // do not reopen a live connection.
                if (webSocket != null && !webSocket.IsAlive)
                {
                    webSocket.Connect();
                }
                // Reports whether the connection is alive after the attempt; an exception from
                // connecting is logged and turned into false.
                return webSocket.IsAlive;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 建立打印组件链接
        /// </summary>
        public static bool TestConnect()
        {
            try
            {
                // Built as a literal JSON string. The agent's reply sets Version later in
                // webSocket_OnMessage, so a true result means the request was sent, not that
                // Version is already updated.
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
                    Console.WriteLine("小红书打印组件未启动");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// 发送打印指令
        /// </summary>
        /// <param name="cmd"></param>
        public static bool Send(string cmd)
        {
            // Returns true once the frame is handed to the socket; the agent's answer arrives
            // later through webSocket_OnMessage. False means no connection could be made or an
            // exception was logged.
            try
            {
                lock (lockSent)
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
                        Console.WriteLine("无法连接打印服务，请检查小红书打印组件是否已开启.");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 关闭打印组件链接
        /// </summary>
        public static bool Close()
        {
            try
            {
                // Closes only a live socket and still returns true when there was nothing to
                // close.
                if (webSocket != null && webSocket.IsAlive)
                {
                    webSocket.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        public static void Dispose()
        {
            Close();
            // After this, InitLibrary must run again before Connect, TestConnect or Send, because
            // they use the socket field.
            webSocket = null;
        }
        #endregion

        #region 测试代码

        /// <summary>
        /// Runs the whole flow once: init, connect, probe with getAgentInfo and, if the probe was
        /// sent, build and send a sample print command with one task, one document and two
        /// contents, a waybill template with encrypted data plus sender data and a custom page with
        /// order fields. The document is not registered, so its notifyPrintResult leaves the
        /// database untouched.
        /// </summary>
        public static void TestManager()
        {
            InitLibrary();
            Connect();
            bool result = TestConnect();
            if (result)
            {
                //打印测试
                //打印cmd
                JsonObject jcmd = new JsonObject();
                jcmd.Put("cmd", "print");
                jcmd.Put("requestID", "print:" + Guid.NewGuid().ToString("N"));
                jcmd.Put("version", "1.0");
                //打印任务列表
                JsonObject jtask = new JsonObject();
                // The task ID is formatted from three values as "a:b-c".
                jtask.Put("taskID", string.Format("{0}:{1}-{2}", "20210707", 1, 10));
                jtask.Put("printer", "Microsoft Print to PDF");
                // firstDocumentNumber and totalDocumentCount are both 1, matching the single
                // document in this task.
                jtask.Put("firstDocumentNumber", 1);
                jtask.Put("totalDocumentCount", 1);
                //打印文档列表
                JsonArray arrDoc = new JsonArray();
                JsonObject jDoc = new JsonObject();
                // This documentID is what notifyPrintResult echoes back and what
                // webSocket_OnMessage matches against the registration map.
                jDoc.Put("documentID", "YT3400065733272");
                //打印内容列表
                JsonArray arrContent = new JsonArray();
                //模板打印文档
                JsonObject jcontent = new JsonObject();
                jcontent.Put("ver", "waybill_print_xiaohongshu_secret");
                jcontent.Put("encryptedData", "AES:LjvUiUkemNqe3WyyuXNFuRA+pFaaTy7aqs/kvG/J0cKYz994oevUQLT6uV0mcuMeAAdJFxnxjwCCCQinQTxl3JmxYwXDMY1lWZvXYvGOfaUcikSOv7Uqy9+2mfXrneUyl7l+kxhWqATQzEHDDoTFOnFPfYemZXfhGctNCEspvuc2cht7elHUnA1sKTpLHhQuO+KAqjjIAT30GsfT0youaWcyruSnpVG2FnHVkAmAVKJuT0z5/h3/o4qv6v0neLjHNfyKXo8BR0WxpiPffanGaCd7+dMGXbaTRzaD7OoIq8Gw/XPDrMjL8k+i/1QfvdRq630vbx7W5BMx1FKzzeptJQoMpeDSiJTdvzEBHXbhE/RdGV27lbiPN4TkswqBDbaNLhulGd/XHIEvSbGlF+FD3lBV8hHpYKq1pOStddGnEs4oJ1pUqOIx9TOGs6eiMIJ/xHWAjltc46x6+ri7GatGwrfZ6dUXPsk5d3s5Ratz6srcxPqqGKZB2CVS304h5RcIw6juGogGthL6CCVdCEYk9fZHiPYlLCEebL92wPHVhFBKHzLd6jbFOV17T0DVzoos+nmxM88c3CS6ZTrhGL7IF8CPzTUB8HCyebWp3HzIso35zu+LiTmGmQB15yuOQVtE3cmNRQCGXx/q2SLUf3FJcnQ9GU33QpAQJ8KmJoEMd5YqAGycTEZPuwcoREjKcFWvvwymt+Ge6zfEQFA8iRQ8LkEnchX5umKnyUh/aZD6ZjBcv/QdwMmFSUeO9UszSWScLNKFfUpTUotkp/Veh6lerVn3/wEorKxYXMkhpW1V2EHnkgCrk0TsNOpOs1B9G8vaoizdrVdQDKOpFF92w009g8X9qbwBu0UjgYfvg9k8ODDLqieQSYKr4tZAZzHJsn590gOXjm+czVuSDmuxGSuD4G6QamoD0LIUuCL88WpcNil68HoNMk6apD0Ngb36Ey/SI0sDdZeKWtvtBjv+de+VIQ==");
                jcontent.Put("templateURL", "https://cloudprint.xiaohongshu.com/template/standard/15/1");

                JsonObject jdata = new JsonObject();
                JsonObject jtemplate = new JsonObject();
                JsonObject jsender = new JsonObject();
                JsonObject jaddress = new JsonObject();
                jaddress.Put("province", "广西壮族自治区");
                jaddress.Put("city", "南宁市");
                jaddress.Put("district", "西湖区");
                jaddress.Put("detail", "广西大学");
                jsender.Put("address", jaddress);
                jsender.Put("name", "示例商家");
                jsender.Put("mobile", "13800000000");
                jdata.Put("sender", jsender);
                // Extra template data goes under "addData", with the sender's address nested as
                // its own object inside the sender block.
                jcontent.Put("addData", jdata);
                arrContent.Add(jcontent);
                //商品/卖家备注套打页
                JsonObject customContent = new JsonObject();
                JsonObject customData = new JsonObject();
                //JSON string into page template
                //1.Each item of the data object indicates a predeﬁned column in the templat
                //2.OrderId: Order ID, 6936318053880895134.
                //3.OrderNote: remarks from the seller, 12345678910.
                //4.BuyerMessage: customer notes, 12345678910.
                //5.OrderWareExplain: shipping and pacing listing, Ware 1 ,Ware 2 ,Ware 3 .….
                //6.PageNo: page number, 1.
                customData.Put("OrderId", "6936318053880895134");
                customData.Put("OrderNote", "这个是卖家备注");
                customData.Put("BuyerMessage", "这个是买家留言");
                // The embedded newline places the second item on its own line in that template
                // column.
                customData.Put("OrderWareExplain", "这个物件说明\n第二行物品");
                customData.Put("PageNo", "1");
                customContent.Put("data", customData);
                customContent.Put("templateURL", "https://cloudprint.xiaohongshu.com/template/standard/163/2");
                arrContent.Add(customContent);
                //组合数据
                jDoc.Put("contents", arrContent);
                arrDoc.Add(jDoc);
                jtask.Put("documents", arrDoc);
                jcmd.Put("task", jtask);
                Send(jcmd.ToString());
            }
        }
        #endregion

        /// <summary>
        /// One pending registration, holding what SavePrintStatus needs to mark a waybill and its
        /// trades printed once the agent confirms it.
        /// </summary>
        private class XhsWaybillCodePrintCache
        {
            /// <summary>
            /// Carrier code passed to WlbWaybillCodeV2Manager.UpdatePrinted together with the
            /// waybill code.
            /// </summary>
            public string CpCode;
            public string WaybillCode;
            /// <summary>
            /// Comma-joined non-empty trade IDs, passed whole to
            /// TradeStatusManager.SetPrintedExpress.
            /// </summary>
            public string TradeIds;
            /// <summary>
            /// Page number passed to UpdatePrinted.
            /// </summary>
            public int PageNo;
        }
    }
}
