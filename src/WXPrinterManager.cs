/*
 * Talks to a local print component over one static WebSocket and records which waybills and trades
 * have printed. Callers run InitLibrary to create the socket and attach its handlers, then
 * Connect, TestConnect or Send, each of which connects on demand. RegisterPrintTask stores a
 * task's waybill codes and trade IDs under its task ID in waybillCodeMap. When the component
 * reports a successful print for a registered ID, webSocket_OnMessage hands it to SavePrintStatus,
 * which updates the database and drops the entry. lockObj guards the map, lockSent serializes
 * sends, and Dispose discards the socket so InitLibrary can build a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Jayrock.Json;
using WebSocketSharp;

namespace Evmenia.DranoNo.Windows {
    class WXPrinterManager {
        public static String Version = "1.0.0.0";
        public static List<String> printers = new List<String>();

        /// <summary>
        /// Null until InitLibrary runs and again after Dispose; while it is null, Connect,
        /// TestConnect and Send catch the resulting exception and return false.
        /// </summary>
        private static WebSocket webSocket;
        /// <summary>
        /// Pending print tasks by task ID, each holding waybill codes grouped under their outer
        /// dictionary key plus the comma-joined trade IDs; entries leave the map only through
        /// SavePrintStatus.
        /// </summary>
        private static Dictionary<string, WaybillCodeGroup> waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();


        /// <summary>
        /// Guards reads and writes of waybillCodeMap.
        /// </summary>
        private static Object lockObj = new Object();
        /// <summary>
        /// Serializes Send so that one caller's connect-and-send steps do not interleave with
        /// another's.
        /// </summary>
        private static Object lockSent = new Object();

        private static void webSocket_OnOpen(object sender, EventArgs e) {
            Console.WriteLine("webSocket_OnOpen");
        }

        /// <summary>
        /// Handles replies from the print component; text that is empty or not framed as a JSON
        /// object is only written to the console.
        /// </summary>
        private static void webSocket_OnMessage(object sender, MessageEventArgs e) {
            String result = e.Data;
            Console.WriteLine("onMessage:" + result);
            if (!String.IsNullOrEmpty(result) && result.StartsWith("{") && result.EndsWith("}")) {
                JsonObject response = new JsonObject();
                try {
                    // Any parse or field error below, such as a results value that is not an
                    // array, is caught and logged rather than escaping the handler.
                    response.Import(new JsonTextReader(new StringReader(result)));
                    string commandResponse = Utility.GetStringValue(response["command"]);
                    if (!String.IsNullOrEmpty(commandResponse)) {
                        // Only print and preview replies are acted on; any other command value is
                        // ignored.
                        switch (commandResponse) {
                            //打印任务执行状态通知
                            case "print":
                                if (response.Contains("results")) {
                                    // Only the last failing task's reason is kept, so a batch with
                                    // several failures shows a single message box.
                                    string failureReasonMsg = null;
                                    JsonArray resultsArr = response["results"] as JsonArray;
                                    for (int i = 0; i < resultsArr.Count; i++) {
                                        JsonObject taskResult = resultsArr.GetObject(i);
                                        bool success = Utility.GetBooleanValue(taskResult["success"]);
                                        if (success) {
                                            string taskID = Utility.GetStringValue(taskResult["taskID"]);
                                            // Successes for task IDs that were never registered,
                                            // or that were already saved, are skipped.
                                            if (IsRegistered(taskID)) {
                                                SavePrintStatus(taskID);
                                            }
                                        } else {
                                            failureReasonMsg = Utility.GetStringValue(taskResult["failureReason"]);
                                        }
                                    }
                                    // The box appears only if at least one task in this reply
                                    // failed.
                                    if (failureReasonMsg != null) {
                                        MessageBox.Show("打印失败：" + failureReasonMsg);
                                    }
                                }
                                break;
                            //获取模板预览响应结果
                            case "preview":
                                string previewUrl = Utility.GetStringValue(response["previewUrl"]);
                                // Nothing is opened when the URL is empty.
                                if (!String.IsNullOrEmpty(previewUrl)) {
                                    Utility.OpenWebUrl(previewUrl);
                                }
                                break;
                        }
                    }
                } catch (Exception ex) {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        private static void webSocket_OnClose(object sender, CloseEventArgs e) {
            Console.WriteLine("webSocket_OnClose");
        }

        private static void webSocket_OnError(object sender, WebSocketSharp.ErrorEventArgs e) {
            Console.WriteLine("webSocket_OnError:" + e.Message);
        }

        /// <summary>
        /// A task that has already been saved has been removed from the map, so it counts as
        /// unregistered here.
        /// </summary>
        private static bool IsRegistered(string taskID) {
            lock (lockObj) {
                return waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID);
            }
        }

        /// <summary>
        /// 保存打印状态
        /// </summary>
        /// <param name="taskID"></param>
        private static void SavePrintStatus(String taskID) {
            // The page defaults to 0 and is read from a task ID ending in ":P" plus digits; e.g.
            // "ABC:P3" gives 3, while "ABC-3" keeps 0.
            int page = 0;
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^.+:P(\d+)$");
            System.Text.RegularExpressions.Match match = regex.Match(taskID);
            if (match.Success) {
                page = int.Parse(match.Groups[1].Value);
            }
            WaybillCodeGroup group;
            lock (lockObj) {
                // Called only after IsRegistered; the indexer throws if the entry was removed in
                // between.
                group = waybillCodeMap[taskID];
            }
            // The database updates run outside the lock; each outer key is passed with its own
            // code list and the parsed page.
            foreach (var mediaCode in group.WaybillCodes.Keys) {
                Dbase.WlbWaybillCodeV2Manager.UpdatePrinted(mediaCode, group.WaybillCodes[mediaCode], page);
            }
            if (!String.IsNullOrEmpty(group.TradeIds)) {
                Dbase.TradeStatusManager.SetPrintedExpress(group.TradeIds, true);
            }
            // The entry is removed last, so a repeated success report for the same ID is
            // afterwards skipped by IsRegistered.
            lock (lockObj) {
                waybillCodeMap.Remove(taskID);
            }
        }

        /// <summary>
        /// 注册打印任务
        /// </summary>
        /// <param name="taskID">调用方生成的本次请求的任务ID</param>
        /// <param name="codes">运单号</param>
        /// <param name="tradeIds">订单D</param>
        public static void RegisterPrintTask(String taskID, string cpCode, List<String> codes, List<string> tradeIds) {
            // Wraps the single carrier code and its waybills into the dictionary form; e.g. cpCode
            // "X" with codes [a, b] becomes { X: [a, b] }.
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            dic[cpCode] = new List<string>();
            dic[cpCode].AddRange(codes);
            RegisterPrintTask(taskID, dic, tradeIds);
        }

        /// <summary>
        /// 注册打印任务
        /// </summary>
        /// <param name="taskID">调用方生成的本次请求的任务ID</param>
        /// <param name="waybillCodes">运单号</param>
        /// <param name="tradeIds">订单D</param>
        public static void RegisterPrintTask(String taskID, Dictionary<string, List<string>> waybillCodes, List<string> tradeIds) {
            if (waybillCodeMap == null) {
                waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
            }
            // A null task ID is ignored, and the first registration of an ID wins; later calls
            // with the same ID change nothing.
            if (taskID != null && !waybillCodeMap.ContainsKey(taskID)) {
                WaybillCodeGroup group = new WaybillCodeGroup { WaybillCodes = waybillCodes };
                if (tradeIds != null) {
                    // Trade IDs are joined with commas and empty ones are skipped, e.g. ["7", "",
                    // "9"] becomes "7,9"; with a null list, TradeIds is not assigned.
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (var tradeId in tradeIds) {
                        if (!String.IsNullOrEmpty(tradeId)) {
                            if (sb.Length > 0) {
                                sb.Append(",");
                            }
                            sb.Append(tradeId);
                        }
                    }
                    group.TradeIds = sb.ToString();
                }

                lock (lockObj) {
                    waybillCodeMap[taskID] = group;
                }
            }
        }

        /// <summary>
        /// 检查是否有打印任务
        /// </summary>
        /// <param name="taskIDs"></param>
        public static int CheckPrintTaskStatus(List<string> taskIDs) {
            // Only IDs still waiting in the map go into the request; saved or unknown IDs are
            // dropped.
            JsonArray taskArr = new JsonArray();
            foreach (string taskID in taskIDs) {
                if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID)) {
                    taskArr.Add(taskID);
                }
            }
            JsonObject printRequest = new JsonObject();
            printRequest.Put("command", "getTaskStatus");
            printRequest.Put("requestID", Guid.NewGuid().ToString("N"));
            printRequest.Put("version", "1.0");
            printRequest.Put("taskID", taskArr);
            // The request is sent even when the array is empty, and the result of Send is not
            // checked.
            Send(printRequest.ToString());
            // The count is the number of tasks still pending; e.g. three IDs of which one was
            // already saved return 2.
            return taskArr.Count;
        }


        public static void InitLibrary() {
            // The socket is created and wired only once, so each handler is attached a single
            // time; this method does not connect.
            if (webSocket == null) {
                webSocket = new WebSocket("ws://127.0.0.1:12705");
                webSocket.OnOpen += webSocket_OnOpen;

                webSocket.OnMessage += webSocket_OnMessage;

                webSocket.OnError += webSocket_OnError;

                webSocket.OnClose += webSocket_OnClose;
            }
        }

        public static bool Connect() {
            try {
                if (webSocket != null && !webSocket.IsAlive) {
                    webSocket.Connect();
                }
                // Returns the live state after any connect attempt; exceptions from connecting are
                // logged and reported as false.
                return webSocket.IsAlive;
            } catch (Exception ex) {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 测试组件是否可连接
        /// </summary>
        /// <returns></returns>
        public static bool TestConnect() {
            try {
                // Builds a getAppInfo probe with a fresh requestID; true means the probe was sent,
                // not that a reply arrived.
                String request = "{\"command\":\"getAppInfo\",\"requestID\":\"" + Guid.NewGuid().ToString("N") + "\"}";
                if (!webSocket.IsAlive) {
                    webSocket.Connect();
                }
                if (webSocket.IsAlive) {
                    webSocket.Send(request);
                    return true;
                }
                Console.WriteLine("微信小店打印组件未启动");
                return false;
            } catch (Exception ex) {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        public static bool Send(string cmd) {
            lock (lockSent) {
                try {
                    // Reconnects on demand, so a dropped connection is retried on every send; the
                    // lock keeps one caller's check, connect and send together.
                    if (!webSocket.IsAlive) {
                        webSocket.Connect();
                    }
                    if (webSocket.IsAlive) {
                        webSocket.Send(cmd);
                        return true;
                    }
                    Console.WriteLine("无法连接打印服务，请检查微信小店打印组件是否已开启.");
                    return false;
                } catch (Exception ex) {
                    Utility.WriteLine(ex.ToString());
                    return false;
                }
            }
        }

        public static bool Close() {
            try {
                // A socket that is not open is left alone, and this still counts as success.
                if (webSocket != null && webSocket.IsAlive) {
                    webSocket.Close();
                }
                return true;
            } catch (Exception ex) {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        public static void Dispose() {
            WXPrinterManager.Close();
            // Clearing the field lets InitLibrary create and wire a new socket; the task map is
            // kept as it is.
            webSocket = null;
        }

        /// <summary>
        /// Builds and sends one sample print request: a single task with a fixed printer, page
        /// counts, encoded print data, sample sender data and a local custom template.
        /// </summary>
        public static void TestManager() {
            InitLibrary();
            Connect();
            bool exist = TestConnect();
            if (exist) {
                // Only built when the probe could be sent.
                JsonObject printRequest = new JsonObject();
                printRequest.Put("command", "print");
                printRequest.Put("version", "2.0");
                printRequest.Put("requestID", "print:" + Guid.NewGuid().ToString("N"));
                printRequest.Put("printType", 1);
                //设置打印机
                printRequest.Put("printer", "Microsoft Print to PDF");

                // 待打印任务数组，并且待打印任务数可以大于1，同时可多份打印。
                JsonObject task = new JsonObject();
                // 30位字符，通常用于表示运单号，保证唯一性。
                task.Put("taskID", string.Format("{0}:{1}-{2}", "20210707", 1, 10));
                // 打印张数对象
                JsonObject printNum = new JsonObject();
                // 页码
                printNum.Put("curNum", 1);
                // 此任务总共几页
                printNum.Put("sumNum", 1);
                task.Put("printNum", printNum);
                // 打印数据，此数据样例为经过base64加密+encodeURIComponent转义过的电子面单数据，调用方请按照模板文档的数据要求进行传值
                task.Put("printInfo", "JTdCJTIycHJpbnREYXRhJTIyJTNBJTdCJTIyd2F5YmlsbElkJTIyJTNBJTIyMzEyMjc4NjE1MjI1OTQ3JTIyJTJDJTIycHJpbnRUaW1lJTIyJTNBJTIyMjAyNCUyRjAxJTJGMjQlMjAxMSUzQTUwJTIyJTJDJTIyc2VydmljZXMlMjIlM0ElNUIlNUQlMkMlMjJyZWNlaXZlck5hbWUlMjIlM0ElMjIlRTklOTklODgqJTIyJTJDJTIycmVjZWl2ZXJQaG9uZSUyMiUzQSUyMjEzNioqKio0Mjc0JTIyJTJDJTIycmVjZWl2ZXJBZGRyZXNzJTIyJTNBJTIyJUU1JUE0JUE5JUU2JUI0JUE1JUU1JUI4JTgyJUU1JUE0JUE5JUU2JUI0JUE1JUU1JUI4JTgyJUU3JUJBJUEyJUU2JUExJUE1JUU1JThDJUJBJUU4JUE1JUJGJUU2JUIyJUJEJUU4JUExJTk3JUU5JTgxJTkzJUU5JTk3JUJCJUU2JUI2JTlCJUU1JTlCJUFEMTIlRTUlOEYlQjclRTYlQTUlQkMxJUU1JThEJTk1JUU1JTg1JTgzMjAzJTIyJTJDJTIyc2VuZGVyTmFtZSUyMiUzQSUyMiVFOSU5MyVCNiVFNyU4QiU5MCVFNiVCNSU4QiVFOCVBRiU5NSUyMiUyQyUyMnNlbmRlclBob25lJTIyJTNBJTIyMTM3NTgyOTExMTElMjIlMkMlMjJzZW5kZXJBZGRyZXNzJTIyJTNBJTIyJUU1JUI5JUJGJUU0JUI4JTlDJUU3JTlDJTgxJUU2JUI3JUIxJUU1JTlDJUIzJUU1JUI4JTgyJUU5JUJFJTk5JUU1JUIyJTk3JUU1JThDJUJBJUU1JTlEJTgyJUU3JTk0JUIwJUU4JUExJTk3JUU5JTgxJTkzJTIwJUU0JUI4JThBJUU5JTlCJUFBJUU1JUI4JTgyJUU1JTlDJUJBJTIwJUU1JThEJThFJUU1JTg1JUI0JUU1JUI3JUE1JUU0JUI4JTlBJUU1JTlCJUFEQTIlRTYlQTAlOEIyMTAlMjIlMkMlMjJzaXRlQ29kZSUyMiUzQSUyMjUxODY5NCUyMiUyQyUyMmV3YXliaWxsT3JkZXJJZCUyMiUzQSUyMjM5NTQ3OTcwMzc4NjQ1Mzc2NjQlMjIlMkMlMjJzaG9ydEFkZHJlc3MlMjIlM0ElMjIxNDBBJTIwRjA3NS0wMCUyMDE0JTIyJTJDJTIyYmFnQWRkciUyMiUzQSUyMiVFNiVCNyVCMSVFNSU5QyVCMy0lRTklOTUlQkYlRTclQkElQkYlMjIlMkMlMjJtYXJrJTIyJTNBJTIyMTQwQSUyMiUyQyUyMnl1bmRhWXptJTIyJTNBJTIyOUJYJTIyJTJDJTIyeXVuZGFJbm5lcnByb3ZpbmNlJTIyJTNBJTIyJTIyJTJDJTIyeXVuZGFNZHR5cGUlMjIlM0ElMjIlRTklQTklQkYlMjIlMkMlMjJ5dW5kYU1kamMlMjIlM0ElMjIlMjIlMkMlMjJ5em0lMjIlM0ElMjIlMjIlMkMlMjJmaW5hbEFkZHJlc3MlMjIlM0ElMjIlMjIlMkMlMjJwcmludEluZm8lMjIlM0ElMjIlMjIlMkMlMjJwcm9kdWN0Q250JTIyJTNBMSUyQyUyMnN0b3JlTmFtZSUyMiUzQSUyMiVFNSVCMCU4RiVFNSVBNCVBOSVFNiU5NSVCMCVFNyVBMCU4MSVFNiU5NyU5NyVFOCU4OCVCMCVFNSVCQSU5NyUyMiUyQyUyMmN1c3RvbWVyTm90ZXMlMjIlM0ElMjIlMjIlMkMlMjJtZXJjaGFudE5vdGVzJTIyJTNBJTIyJTIyJTJDJTIyb3JkZXJJZCUyMiUzQSUyMjM3MTcxMDEyNTk4NDk4NjExMjAlMjIlMkMlMjJwcm9kdWN0SW5mb3NXaXRoUGFyYW1BbmRTa3UlMjIlM0ElNUIlMjIlRTUlQjAlOEYlRTUlQTQlQTklRTQlQkUlQkYlRTYlOTAlQkElRTUlQkMlOEYlRTYlODklOEIlRTYlOUMlQkElRTglQTElQTUlRTUlODUlODklRTclODElQUYlMjAlMjAlRTMlODAlOTAlRTUlODYlQjclRTYlOUElOTYlRTQlQjglODklRTglODklQjIlRTMlODAlOTElRTclOEUlQUYlRTUlQkQlQTIlRTglQTElQTUlRTUlODUlODklRTclODElQUYlMjAxOTU5OTQxMDc1JTIwMSVFNCVCQiVCNiUyMiU1RCUyQyUyMnByb2R1Y3RJbmZvc1dpdGhQYXJhbSUyMiUzQSU1QiUyMiVFNSVCMCU4RiVFNSVBNCVBOSVFNCVCRSVCRiVFNiU5MCVCQSVFNSVCQyU4RiVFNiU4OSU4QiVFNiU5QyVCQSVFOCVBMSVBNSVFNSU4NSU4OSVFNyU4MSVBRiUyMCUyMCVFMyU4MCU5MCVFNSU4NiVCNyVFNiU5QSU5NiVFNCVCOCU4OSVFOCU4OSVCMiVFMyU4MCU5MSVFNyU4RSVBRiVFNSVCRCVBMiVFOCVBMSVBNSVFNSU4NSU4OSVFNyU4MSVBRiUyMDElRTQlQkIlQjYlMjIlNUQlMkMlMjJwcm9kdWN0SW5mb3NPbmx5JTIyJTNBJTVCJTIyJUU1JUIwJThGJUU1JUE0JUE5JUU0JUJFJUJGJUU2JTkwJUJBJUU1JUJDJThGJUU2JTg5JThCJUU2JTlDJUJBJUU4JUExJUE1JUU1JTg1JTg5JUU3JTgxJUFGJTIwMSVFNCVCQiVCNiUyMiU1RCUyQyUyMnN1bVByb2R1Y3RDbnQlMjIlM0ExJTdEJTJDJTIydGVtcGxhdGUlMjIlM0ElN0IlMjJ0ZW1wbGF0ZUlkJTIyJTNBJTIyNjYyMDUzMjM2NiUyMiUyQyUyMnRlbXBsYXRlTmFtZSUyMiUzQSUyMiVFOSU5RiVCNSVFOCVCRSVCRSVFNiVBOCVBMSVFNiU5RCVCRiUyMiUyQyUyMnRlbXBsYXRlRGVzYyUyMiUzQSUyMiVFNCVCOCU4MCVFOCU4MSU5NCVFNSU4RCU5NSVFNiVBMCU4NyVFNSU4NyU4NiVFNiVBOCVBMSVFNiU5RCVCRiUyMiUyQyUyMnRlbXBsYXRlVHlwZSUyMiUzQSUyMnNpbmdsZSUyMiUyQyUyMm9wdGlvbkxpc3QlMjIlM0ElN0IlMjJoYXNHb29kSW5mbyUyMiUzQWZhbHNlJTJDJTIyaGFzT3JkZXJJZCUyMiUzQWZhbHNlJTJDJTIyaGFzT3JkZXJUaW1lJTIyJTNBZmFsc2UlMkMlMjJoYXNCdXllck1lc3NhZ2UlMjIlM0FmYWxzZSUyQyUyMmhhc1NlbGxlclN0b3JlTmFtZSUyMiUzQWZhbHNlJTJDJTIyaGFzU2VsbGVyTm90ZSUyMiUzQWZhbHNlJTdEJTJDJTIyb3B0aW9ucyUyMiUzQSU1QiU3QiUyMm9wdGlvbklkJTIyJTNBMCUyQyUyMmZvbnRTaXplJTIyJTNBMCUyQyUyMmlzQm9sZCUyMiUzQWZhbHNlJTJDJTIyaXNPcGVuJTIyJTNBdHJ1ZSU3RCUyQyU3QiUyMm9wdGlvbklkJTIyJTNBMSUyQyUyMmZvbnRTaXplJTIyJTNBMSUyQyUyMmlzQm9sZCUyMiUzQWZhbHNlJTJDJTIyaXNPcGVuJTIyJTNBdHJ1ZSU3RCUyQyU3QiUyMm9wdGlvbklkJTIyJTNBMiUyQyUyMmZvbnRTaXplJTIyJTNBMCUyQyUyMmlzQm9sZCUyMiUzQWZhbHNlJTJDJTIyaXNPcGVuJTIyJTNBZmFsc2UlN0QlMkMlN0IlMjJvcHRpb25JZCUyMiUzQTMlMkMlMjJmb250U2l6ZSUyMiUzQTAlMkMlMjJpc0JvbGQlMjIlM0FmYWxzZSUyQyUyMmlzT3BlbiUyMiUzQWZhbHNlJTdEJTJDJTdCJTIyb3B0aW9uSWQlMjIlM0E0JTJDJTIyZm9udFNpemUlMjIlM0EwJTJDJTIyaXNCb2xkJTIyJTNBZmFsc2UlMkMlMjJpc09wZW4lMjIlM0F0cnVlJTdEJTJDJTdCJTIyb3B0aW9uSWQlMjIlM0E1JTJDJTIyZm9udFNpemUlMjIlM0EwJTJDJTIyaXNCb2xkJTIyJTNBZmFsc2UlMkMlMjJpc09wZW4lMjIlM0FmYWxzZSU3RCUyQyU3QiUyMm9wdGlvbklkJTIyJTNBNiUyQyUyMmZvbnRTaXplJTIyJTNBMCUyQyUyMmlzQm9sZCUyMiUzQWZhbHNlJTJDJTIyaXNPcGVuJTIyJTNBZmFsc2UlN0QlMkMlN0IlMjJvcHRpb25JZCUyMiUzQTclMkMlMjJmb250U2l6ZSUyMiUzQTAlMkMlMjJpc0JvbGQlMjIlM0FmYWxzZSUyQyUyMmlzT3BlbiUyMiUzQXRydWUlN0QlNUQlMkMlMjJjb2RlJTIyJTNBMCUyQyUyMmNyZWF0ZVRpbWUlMjIlM0ElMjIxNzAwODEyOTQwJTIyJTJDJTIydXBkYXRlVGltZSUyMiUzQSUyMjE3MDA4MjE1MDUlMjIlMkMlMjJpc0RlZmF1bHQlMjIlM0FmYWxzZSUyQyUyMmRlbGl2ZXJ5SWQlMjIlM0ElMjJZVU5EQSUyMiUyQyUyMnRlbXBsYXRlVXJsJTIyJTNBJTIyaHR0cHMlM0ElMkYlMkZtbWVjLXNob3AtMTI1ODM0NDcwNy5jb3MuYXAtc2hhbmdoYWkubXlxY2xvdWQuY29tJTJGc2hvcCUyRnB1YmxpYyUyRjIwMjMtMTAtMzAlMkYzMDBlYzhiMi1kNmM3LTQxNjctYTY2MS05M2FlNDczYjVmNzEuaHRtbCUyMiUyQyUyMmN1c3RvbUNvbmZpZyUyMiUzQSU3QiUyMndpZHRoJTIyJTNBNjU2JTJDJTIyaGVpZ2h0JTIyJTNBMzIwJTJDJTIybGVmdCUyMiUzQTYwJTJDJTIydG9wJTIyJTNBOTA0JTdEJTJDJTIyd2lkdGglMjIlM0E3NiUyQyUyMmhlaWdodCUyMiUzQTEzMCU3RCU3RA==");

                JsonObject sender = new JsonObject();
                JsonObject siteInfo = new JsonObject();
                siteInfo.Put("provinceName", "广西壮族自治区");
                siteInfo.Put("cityName", "南宁市");
                siteInfo.Put("countyName", "西湖区");
                siteInfo.Put("detailInfo", "广西大学");
                sender.Put("address", siteInfo);
                sender.Put("userName", "示例发货人");
                sender.Put("telNumber", "13800000000");

                JsonObject extendData = new JsonObject();
                extendData.Put("sender", sender);
                // The sender object travels inside extendData on the task rather than at the top
                // level of the request.
                task.Put("extendData", extendData);


                JsonObject customInfo = new JsonObject();
                customInfo.Put("templateUrl", "file:///D:\\工作空间\\我的项目\\淘宝平台\\库存管理\\代码\\Evmenia.DranoNo.Windows\\bin\\Debug\\Reports\\rptExpressWx.xml");
                JsonObject data = new JsonObject();
                data.Put("CP_OrderWareExplain", "小天便携式手机补光灯 红色(1件)");
                customInfo.Put("data", data);
                task.Put("customInfo", customInfo);

                JsonArray taskList = new JsonArray();
                taskList.Add(task);
                printRequest.Put("taskList", taskList);

                // Goes through Send, so this request is serialized with other sends under
                // lockSent.
                Send(printRequest.ToString());
            }
        }
    }
}
