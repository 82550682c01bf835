/*
 * Connects to a local print agent over a WebSocket and sends JSON commands to it. It also tracks
 * which waybill codes and trades belong to each submitted print task, so they can be marked
 * printed once the agent confirms. InitLibrary must run first, since it creates the socket and
 * wires the event handlers. Connect, TestConnect and Send then open the link on demand. All
 * replies arrive asynchronously in webSocket_OnMessage, which dispatches on the "cmd" field to
 * update the printer list, the agent version, user-facing error dialogs or the database. Tasks are
 * added to the pending map by RegisterPrintTask and taken out by SavePrintStatus when a "printed"
 * notification arrives.
 */
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WebSocketSharp;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// All state is static, so the whole process shares one socket, one printer list and one
    /// pending-task map.
    /// </summary>
    class HSPrinterManager
    {
        /// <summary>
        /// Starts with a built-in value and is overwritten with the agent's own version whenever a
        /// successful getAgentInfo reply arrives.
        /// </summary>
        public static string Version = "1.0.0.5";
        /// <summary>
        /// Holds only printers reported with status "enable". Each successful getPrinters reply
        /// assigns a new list here instead of clearing this one, so code still holding the earlier
        /// list keeps seeing the old names.
        /// </summary>
        public static List<String> printers = new List<string>();
        static WebSocket webSocket;
        /// <summary>
        /// Maps a print task ID to the waybill codes and trade IDs it prints. Entries are added by
        /// RegisterPrintTask and removed by SavePrintStatus after the agent reports the task
        /// printed.
        /// </summary>
        static Dictionary<string, WaybillCodeGroup> waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
        /// <summary>
        /// Guards writes to waybillCodeMap, which can come from the caller's thread and from the
        /// socket's message callback.
        /// </summary>
        static Object lockObj = new Object();
        /// <summary>
        /// Serializes Send, so that a reconnect and the frame that follows it are not interleaved
        /// with another caller's send.
        /// </summary>
        static Object lockSent = new Object();

        private static void webSocket_OnOpen(object sender, EventArgs e)
        {
            Console.WriteLine("webSocket_OnOpen");
        }

        private static void webSocket_OnMessage(object sender, MessageEventArgs e)
        {
            // Only payloads that start with "{" and end with "}" are parsed. Anything else is
            // logged to the console and ignored, and parse or lookup errors are caught and written
            // to the log.
            string result = e.Data;
            Console.WriteLine("onMessage:" + result);
            if (!string.IsNullOrEmpty(result) && result.StartsWith("{") && result.EndsWith("}"))
            {
                try
                {
                    JsonObject json = new JsonObject();
                    json.Import(new JsonTextReader(new System.IO.StringReader(result)));
                    // The branches below cover four commands: print, notifyPrintResult,
                    // getPrinters and getAgentInfo. Any other cmd value is ignored.
                    string cmd = Utility.GetStringValue(json["cmd"]);
                    if (!string.IsNullOrEmpty(cmd))
                    {
                        if (cmd == "print")
                        {
                            // A "print" reply acknowledges the submitted job. On success it may
                            // carry a preview URL to open; otherwise an error text is taken from
                            // "message", falling back to "msg".
                            string status = Utility.GetStringValue(json["status"]);
                            if ("success".Equals(status))
                            {
                                string previewURL = Utility.GetStringValue(json["previewURL"]);
                                if (!string.IsNullOrEmpty(previewURL))
                                {
                                    Utility.OpenWebUrl(previewURL);
                                }
                            }
                            else
                            {
                                string message = Utility.GetStringValue(json["message"]);
                                if (string.IsNullOrEmpty(message) && json.Contains("msg"))
                                {
                                    message = Utility.GetStringValue(json["msg"]);
                                }
                                if (string.IsNullOrEmpty(message))
                                {
                                    MessageBox.Show("打印失败：请查看打印组件日记（打开打印组件点菜单：帮助--》打开日记目录）");
                                }
                                else
                                {
                                    // One specific invalid-printer message gets its own dialog
                                    // asking the user to restart the agent. Any other text is
                                    // shown after a generic failure prefix.
                                    if ("无效的打印机".Equals(message))
                                    {
                                        MessageBox.Show("打印失败：无效的打印机，请重启小红书打印组件再重试");
                                    }
                                    else
                                    {
                                        MessageBox.Show("打印失败：" + message);
                                    }
                                }
                            }
                        }else if (cmd == "notifyPrintResult")
                        {
                            // Both taskStatus and taskID must be present, otherwise the
                            // notification is ignored.
                            if (json.Contains("taskStatus") && json.Contains("taskID"))
                            {
                                string taskStatus = Utility.GetStringValue(json["taskStatus"]);
                                if ("failed".Equals(taskStatus))
                                {
                                    JsonArray printStatusArray = json["printStatus"] as JsonArray;
                                    // Per-document results are only inspected when there are fewer
                                    // than 10 of them. Only the first failed entry with a
                                    // non-empty msg is shown, and the method returns at once, so a
                                    // batch with several failures produces a single dialog.
                                    if (printStatusArray != null && printStatusArray.Count < 10)
                                    {
                                        for (int i = 0; i < printStatusArray.Count; i++)
                                        {
                                            JsonObject printStatusJson = printStatusArray.GetObject(i);
                                            if ("failed".Equals(printStatusJson["status"]))
                                            {
                                                String value = (string)printStatusJson["msg"];
                                                if (!string.IsNullOrEmpty(value))
                                                {
                                                    MessageBox.Show("打印失败:" + value);
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if ("printed".Equals(taskStatus))
                                {
                                    // Only tasks registered through RegisterPrintTask are saved. A
                                    // "printed" notice for an unknown task ID, such as the one
                                    // TestManager submits, changes nothing.
                                    String taskID = Utility.GetStringValue(json["taskID"]);
                                    if (waybillCodeMap != null)
                                    {
                                        if (waybillCodeMap.ContainsKey(taskID))
                                        {
                                            SavePrintStatus(taskID);
                                        }
                                    }
                                }
                            }
                           
                        }else if (cmd == "getPrinters")
                        {
                            // Rebuilds the printer list from scratch, keeping just the names of
                            // entries whose status is "enable".
                            string status = Utility.GetStringValue(json["status"]);
                            if ("success".Equals(status))
                            {
                                printers = new List<string>();
                                JsonArray printerArray = json["printers"] as JsonArray;
                                for (int i = 0; i < printerArray.Count; i++)
                                {
                                    JsonObject printerJson = printerArray.GetObject(i);
                                    string printerStatus = Utility.GetStringValue(printerJson["status"]);
                                    if ("enable".Equals(printerStatus))
                                    {
                                        printers.Add(Utility.GetStringValue(printerJson["name"]));
                                    }
                                }
                            }
                        } else if (cmd == "getAgentInfo")
                        {
                            string status = Utility.GetStringValue(json["status"]);
                            if ("success".Equals(status))
                            {
                                Version = Utility.GetStringValue(json["version"]);
                            }
                        }
                    }

                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        private static void webSocket_OnClose(object sender, CloseEventArgs e)
        {
            Console.WriteLine("webSocket_OnClose");
        }

        private static void webSocket_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            Console.WriteLine("webSocket_OnError:" + e.Message);
        }

        /// <summary>
        /// Marks every waybill code of a finished task as printed, flags its trades as printed, and
        /// then drops the task from the pending map. The caller must already have checked that
        /// taskID is in the map. The start offset comes from task IDs shaped as 17 digits, a colon
        /// and two dash-separated numbers. For example, "12345678901234567:5-10" yields start 5.
        /// Any other shape leaves start at 0.
        /// </summary>
        private static void SavePrintStatus(String taskID)
        {
            int start = 0;
            Regex regex = new Regex(@"^\d{17}:(\d+)-(\d+)$");
            Match m = regex.Match(taskID);
            if (m.Success)
            {
                start = int.Parse(m.Groups[1].Value);
            }
            WaybillCodeGroup waybillCodeGroup = waybillCodeMap[taskID];
            // Each carrier code is updated separately with its own list of waybill codes, using
            // the same start offset.
            foreach (string cpCode in waybillCodeGroup.WaybillCodes.Keys)
            {
                WlbWaybillCodeV2Manager.UpdatePrinted(cpCode, waybillCodeGroup.WaybillCodes[cpCode], start);
            }
            if (!string.IsNullOrEmpty(waybillCodeGroup.TradeIds))
            {
                TradeStatusManager.SetPrintedExpress(waybillCodeGroup.TradeIds, true);
            }
            // Removal happens only after the database updates. If an update throws, the entry
            // stays pending and the exception is caught and logged in webSocket_OnMessage.
            lock (lockObj)
            {
                waybillCodeMap.Remove(taskID);
            }
        }

        /// <summary>
        /// Convenience overload for a task with a single carrier code. It copies the codes into a
        /// one-entry dictionary keyed by cpCode and then registers it like the multi-carrier form.
        /// </summary>
        public static void RegisterPrintTask(String taskID, String cpCode, List<string> codes, List<string> tradeIds)
        {
            Dictionary<string, List<string>> waybillCodes = new Dictionary<string, List<string>>();
            waybillCodes[cpCode] = new List<string>();
            waybillCodes[cpCode].AddRange(codes);
            RegisterPrintTask(taskID, waybillCodes, tradeIds);
        }

        /// <summary>
        /// Records which waybill codes and trades a task covers, so a later "printed" notification
        /// can persist them. A null taskID is ignored. A task ID already in the map is also
        /// ignored, so the first registration wins. The waybillCodes dictionary is stored by
        /// reference, not copied.
        /// </summary>
        public static void RegisterPrintTask(String taskID, Dictionary<string, List<string>> waybillCodes, List<string> tradeIds)
        {
            if (waybillCodeMap == null)
            {
                waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
            }
            if (taskID != null && !waybillCodeMap.ContainsKey(taskID))
            {
                WaybillCodeGroup waybillCodeGroup = new WaybillCodeGroup();
                waybillCodeGroup.WaybillCodes = waybillCodes;
                // Joins the non-empty trade IDs with commas, for example ["A", "", null, "B"]
                // becomes "A,B". When tradeIds is null, TradeIds is left unset. In both that case
                // and the all-empty case, SavePrintStatus skips the trade update.
                if(tradeIds!=null)
                {
                    StringBuilder tradeIdStr = new StringBuilder();
                    foreach (string tradeId in tradeIds)
                    {
                        if (!string.IsNullOrEmpty(tradeId))
                        {
                            if (tradeIdStr.Length > 0)
                            {
                                tradeIdStr.Append(",");
                            }
                            tradeIdStr.Append(tradeId);
                        }
                    }
                    waybillCodeGroup.TradeIds = tradeIdStr.ToString();
                }
                lock (lockObj)
                {
                    waybillCodeMap[taskID] = waybillCodeGroup;
                }
            }
        }

        /// <summary>
        /// Asks the agent for the status of those given task IDs that are still pending here, and
        /// returns how many it included. For example, 3 IDs of which 2 are registered send a
        /// two-element array and return 2. The request is sent even when the array is empty. The
        /// return value counts IDs, not whether Send succeeded.
        /// </summary>
        public static int CheckPrintTaskStatus(List<String> taskIDs)
        {
            JsonArray taskIDArray = new JsonArray();
            foreach (string taskID in taskIDs)
            {
                if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                {
                    taskIDArray.Add(taskID);
                }
            }
            JsonObject json = new JsonObject();
            json.Put("cmd", "getTaskStatus");
            // Every request carries a fresh dash-free GUID as its requestID.
            json.Put("requestID", Guid.NewGuid().ToString("N"));
            json.Put("version", "1.0");
            json.Put("taskID", taskIDArray);
            Send(json.ToString());
            return taskIDArray.Count;
        }

        /// <summary>
        /// Creates the socket for the fixed local agent port and attaches the handlers only once.
        /// Later calls do nothing until Dispose clears the socket.
        /// </summary>
        public static void InitLibrary()
        {
            //初始化
            if (webSocket == null)
            {
                webSocket = new WebSocket("ws://127.0.0.1:14528");
                webSocket.OnOpen += webSocket_OnOpen;
                webSocket.OnMessage += webSocket_OnMessage;
                webSocket.OnError += webSocket_OnError;
                webSocket.OnClose += webSocket_OnClose;
            }
        }

        /// <summary>
        /// Opens the connection if it is not already alive and reports whether it is alive
        /// afterwards. If InitLibrary has not run, the null socket makes the call throw; the
        /// exception is logged and false is returned.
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
        /// Ensures a connection and sends a getAgentInfo request. A true result means only that the
        /// request was sent; the agent's version arrives later through webSocket_OnMessage.
        /// </summary>
        public static bool TestConnect()
        {
            try
            {
                string testCmd = "{\"cmd\":\"getAgentInfo\",\"requestID\":\"" + Guid.NewGuid().ToString("N") + "\",\"version\":\"1.0\"}";
                if (!webSocket.IsAlive)
                {
                    webSocket.Connect();
                }
                if (webSocket.IsAlive)
                {
                    webSocket.Send(testCmd);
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
        /// Sends a raw JSON command, connecting first when the socket is not alive. It returns
        /// false, without throwing, when no connection can be made or the send fails. Replies are
        /// not awaited here.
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
                    Console.WriteLine("无法连接打印服务，请检查小红书打印组件是否已开启.");
                    return false;
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns true even when there is no socket or it is already closed. Only an exception
        /// thrown by the close yields false.
        /// </summary>
        public static bool Close()
        {
            try
            {
                //关闭连接
                if (webSocket != null)
                {
                    if (webSocket.IsAlive)
                    {
                        webSocket.Close();
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// After this, InitLibrary has to run again before any connect or send, because the socket
        /// reference is cleared.
        /// </summary>
        public static void Dispose()
        {
            Close();
            webSocket = null;
        }

        /// <summary>
        /// Runs the whole sequence once as a smoke test: init, connect, probe, then submit a sample
        /// print job. The job is sent only if the probe could be sent. Its task ID is never
        /// registered, so no database state changes when it completes.
        /// </summary>
        public static void TestManager()
        {
            InitLibrary();
            Connect();
            bool connected = TestConnect();
            if (connected)
            {
                JsonObject waybillPrintJson = new JsonObject();
                waybillPrintJson.Put("cmd", "print");
                // Print requests use a "print:" prefix in front of the GUID in their requestID.
                waybillPrintJson.Put("requestID", "print:" + Guid.NewGuid().ToString("N"));
                waybillPrintJson.Put("version", "1.0");
                JsonObject taskJson = new JsonObject();
                taskJson.Put("taskID", string.Format("{0}:{1}-{2}", "20210707", 1, 10));
                taskJson.Put("printer", "Microsoft Print to PDF");
                // The task describes a single document, so both the first document number and the
                // total count are 1.
                taskJson.Put("firstDocumentNumber", 1);
                taskJson.Put("totalDocumentCount", 1);
                JsonArray documentJsonArray = new JsonArray();
                JsonObject docJson = new JsonObject();
                docJson.Put("documentID", "YT7437351458976");
                // A document's contents are layered in order: first the waybill content with its
                // encrypted data, signature, template and added sender data, then a custom content
                // with item, order and memo arrays drawn from a second template.
                JsonArray contentJsonArray = new JsonArray();
                JsonObject waybillContentJson = new JsonObject();
                waybillContentJson.Put("ver", "waybill_print_xiaohongshu_secret");
                waybillContentJson.Put("encryptedData", "AES:DTqwa4Jcu6uPlUpnjBJ0PXI59KFw16QDENY6G8e27nuu1N9ovmjmqKkxZVFO/nxpI/qUQHUcR6AA8u3kxiDIn39m3Cote2og2AM8EHqigfUTzlli3Pzpc5ErH3MTJSbUk8B7R80s9lHQjKQK45O4IH2dYbLdMbkSK3tJVTsKixJlYhpy7L8E8pWogC7zvCWUx0iC/an66nObqeTPEAjUUYpgNw0APhKHrp72d40KIn4RrIBofWRpZLRz4Uotk2oiesIgWek27Gn+Ejhk3lmcesN/HLskNDFpTfFWDlr5ALeMnPW7vBpBK6PWe2nZ+BXZKrvBHDdN0T68B3BjxjI5yLK9/ykco/i5kJeQF0YFfYg8oAQw8oZc+SooMj/X7Hpb7LYctGuxrMrDYMvgKrZNcBUMM9u+YMY5wdSBka3d1IDnyCId7Icixo2u/O2ADERsTtclMlnDTfX8I9dMkOftC3WSxUc2a3IWQ1YfY2IliGIFIZeeVftpJ8i4nW+ou8NToJYZk056bGK7N2TsM8HRfHmXifJHfxr+ZXGvLh2rflBZUQ6J4G+Et652DIvtFNfcLLkk2BenIKb+55mQjGx/y0yaW9Xxzx/fjXyuUILfukJu/7niPurpLmFSkgHl7JBcz69cGSGAO4e/sTsTVzIeULngHoQcHXqEOF4CVLAkxaupD58Tgau3yoXpqe/gNQGVbOhNxMLoJcDUwdZCDQHQH3o/r6MQN0afAGQVuwfBK+EYI7a9hsYXbThfoV4l9aH78PTpWzOeK6Fmr1SY8lOGAf2WhEvaTZqihlnWUqMow5t/jA4v+t91mcukyyU5aJj6J4GmomaQjImuX3sYq4ptNktPVGi/ejn7LMzvV3SN3ctr5eFkMS/QIzI/pTCpGlQ/+HZ/5iOskjstMicu94UvOJFAc0LdHSb9md5s+QRAM/ZAfTYkxxFFiJrUY4MlRkmywochESv+a6s5boHYB4D+xEUyaYvRq7TWWfBoK8T+qEyBqVGpoT0s5qO8QSw2q1+HIPMTYl+Fk5rPWMrf7IYkKp7WTXiZJrhOyZgwNDUHxDldM5dTwOnLlllRkuWZgDMtRFwVYvfnux8Rm2DaChulp6OSamp3+zA8lwHXzxLujmO+nTagy9gvFbGTAtsDLaUM6GYu4OVk+AI3mSiXnR8D+/MioQPUzEn6QDYvQ0AGWJQuRNLdvpVi0CgzJi3BBTEHXsaLxm6GAxEOIrzsfsKWoNSjMALHgz9LRRQ47qyF5xKu2Cj4oiaLPmQAN2tuGCO4IcRvLWpC6nZSWkYpluAblMdJXY5rY6ZHFQyghBfWwKAlyV/VsTVO98aLF0fbu20I/YmkX80yDCCaERT57bBj9vwu5mY5clpQAlg2eT/co2lXhJNhiPSoSFxb5LEhYD5diCVeYIfUU3uoNpVRruK7VYdv6EIxy1AFpOgQdfeNS+L+MszV5DXG+30SM5/F7+ondf3ks5AISnKkdxTuOufhhGJLG5scH1eaXxPHqrHi/L0fckXqMRUrLOsosK2bJEXsL/C11K9YkMpHXlzu5dI6H92oFasUj+6hY9DjPOdGO26X1FHRbWdZH85OpAJTuIFLxoD1yxWnXsaIRsvB9/1KFszEdpvpbx/kAsXOdbnraIGHKzWB/cwEm1y16AvL607de+b9NjkaYWOZNZoyeJ23GhuhlkScGBxMnzxNs8DwaSh1aXZZnv/Pi7pra6WHBLx2SFc+Ph86wGeN8fe7kHL65D4MZ8JjgsJxSzKyEr0fwgoj0JG1wsNHnvVSnJfuQ8pByaUQOtHa6DsGRneL4DjkHLujJFc2hhOAOIueHtibKT8D21P5orU4SrV2hmspod0SLmICl6OWNxaVzkHotoRTmA==");
                waybillContentJson.Put("signature", "MD:HHbPIl9El58eIqshJwMUnQ==");
                waybillContentJson.Put("templateURL", "https://cloudprint.cainiao.com/template/standard/644703/24");
                JsonObject addDataJson = new JsonObject();
                JsonObject senderJson = new JsonObject();
                JsonObject addrJson = new JsonObject();
                addrJson.Put("province", "广西壮族自治区");
                addrJson.Put("city", "南宁市");
                addrJson.Put("district", "西湖区");
                addrJson.Put("detail", "示例路1号");
                senderJson.Put("address", addrJson);
                senderJson.Put("name", "示例店铺");
                senderJson.Put("mobile", "13800000000");
                addDataJson.Put("sender", senderJson);
                waybillContentJson.Put("addData", addDataJson);
                contentJsonArray.Add(waybillContentJson);

                JsonObject customContentJson = new JsonObject();
                JsonObject dataJson = new JsonObject();
                JsonArray item = new JsonArray();
                item.Add("iphone14 红色 256G/1");
                item.Add("iphone14 黑色 256G/1");
                dataJson.Put("item", item);
                JsonArray order = new JsonArray();
                order.Add("P680942792256239451");
                dataJson.Put("order", order);
                JsonArray buyerMemo = new JsonArray();
                buyerMemo.Add("买家：打包注意点,尽快送达");
                dataJson.Put("buyerMemo", buyerMemo);
                JsonArray sellerMemo = new JsonArray();
                sellerMemo.Add("卖家：请及时签收");
                dataJson.Put("sellerMemo", sellerMemo);
                customContentJson.Put("data", dataJson);
                customContentJson.Put("templateURL", "https://cloudprint.cainiao.com/template/standard/630003/4");
                contentJsonArray.Add(customContentJson);

                docJson.Put("contents", contentJsonArray);
                documentJsonArray.Add(docJson);
                taskJson.Put("documents", documentJsonArray);
                waybillPrintJson.Put("task", taskJson);
                // The result arrives as a "print" reply and possibly a later notifyPrintResult,
                // both handled in webSocket_OnMessage.
                Send(waybillPrintJson.ToString());
            }
        }
    }
    
}
