/*
 * Connects the app to a local print component over one shared WebSocket. InitLibrary must create
 * the socket and attach its four handlers first; until then Connect, Send and TestConnect can only
 * return false. Outgoing requests are JSON objects carrying a cmd, a requestID and a version, and
 * most go out through Send. Replies arrive on webSocket_OnMessage, which switches on cmd to show
 * print errors, refresh the printer list or version, or finish a task. RegisterPrintTask records
 * the waybill codes and trade IDs for a task ID, and a printed notice for that ID makes
 * SavePrintStatus write them and forget the task.
 */
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WebSocketSharp;

namespace Evmenia.DranoNo.Windows
{
    class KSPrinterManager
    {
        /// <summary>
        /// The one socket used by every method; it stays null until InitLibrary runs and becomes
        /// null again after Dispose.
        /// </summary>
        private static WebSocket webSocket;
        /// <summary>
        /// Starts at a fixed value and is overwritten by AppVersion whenever a successful
        /// getAppInfo reply arrives.
        /// </summary>
        public static string Version = "1.0.0.5";
        /// <summary>
        /// Names of the enabled printers from the latest successful getPrinters reply; empty until
        /// such a reply arrives.
        /// </summary>
        public static List<string> printers = new List<string>();

       /// <summary>
       /// Pending tasks keyed by task ID, each holding the waybill codes and joined trade IDs to
       /// mark once that task reports printed; guarded by lockObj.
       /// </summary>
       static Dictionary<string, WaybillCodeGroup> waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
        /// <summary>
        /// Guards waybillCodeMap, which callers write when registering tasks and the socket's
        /// message handler reads and removes from.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// Serializes Send, so only one caller at a time reconnects and writes to the socket.
        /// </summary>
        private static object lockSent = new object();
        private static void webSocket_OnOpen(object sender, EventArgs e)
        {
            Console.WriteLine("webSocket_OnOpen");
        }
        /// <summary>
        /// Handles every reply and notice from the print component, but acts only on text shaped
        /// like a JSON object and on the four cmd values in the switch; anything else is ignored.
        /// </summary>
        private static void webSocket_OnMessage(object sender, MessageEventArgs e)
        {
            string jsonStr = e.Data;
            Console.WriteLine("onMessage:" + jsonStr);
            // A cheap shape check before parsing: empty text, arrays and plain strings are dropped
            // without trying to parse them.
            if (!string.IsNullOrEmpty(jsonStr) && jsonStr.StartsWith("{") && jsonStr.EndsWith("}"))
            {
                //需要捕获异常
                JsonObject jsonData = new JsonObject();
                // Any failure while parsing or while reading fields below, such as a missing key
                // or a value of an unexpected type, lands in the catch and is only logged, so a
                // bad message just gets no reaction.
                try
                {
                    jsonData.Import(new JsonTextReader(new StringReader(jsonStr)));
                    string cmd = Utility.GetStringValue(jsonData["cmd"]);
                    // Messages without a cmd are ignored.
                    if (string.IsNullOrEmpty(cmd))
                    {
                        return;
                    }
                    switch (cmd)
                    {
                        // Reply to a print request: nothing happens on success, and any other
                        // status opens a message box with the reason.
                        case "print":
                            {
                                //打印返回结果
                                string status = Utility.GetStringValue(jsonData["status"]);
                                if (!"success".Equals(status))
                                {
                                    // The reason is read from message first, and from msg only
                                    // when message is empty and msg exists; with neither, the box
                                    // points the user to the print component's log directory.
                                    string message = Utility.GetStringValue(jsonData["message"]);
                                    if(string.IsNullOrEmpty(message) && jsonData.Contains("msg")){
                                        message = Utility.GetStringValue(jsonData["msg"]);
                                    }
                                    if (string.IsNullOrEmpty(message))
                                    {
                                        MessageBox.Show("打印失败：请查看打印组件日记（打开打印组件点菜单：帮助--》打开日记目录）");
                                    }
                                    else if ("无效的打印机".Equals(message))
                                    {
                                        // The invalid-printer reason gets its own text, which asks
                                        // the user to restart the print component and retry.
                                        MessageBox.Show("打印失败：无效的打印机，请重启快手打印组件再重试");
                                    }
                                    else
                                    {
                                        MessageBox.Show("打印失败：" + message);
                                    }
                                }
                            }
                            break;
                        // Asynchronous task status notice; it is acted on only when both
                        // taskStatus and taskID are present.
                        case "notifyPrintResult":
                            {
                                //通知打印状态
                                // {
                                //easyPrintTraceID: "20210514:3482-3491"
                                //printStatus: [ ]
                                //taskID: "20210514:3482-3491"
                                //taskStatus: "failed"
                                //}

                                if (jsonData.Contains("taskStatus") && jsonData.Contains("taskID"))
                                {
                                    string taskStatus = Utility.GetStringValue(jsonData["taskStatus"]);
                                    // A failed task shows at most one reason: the first
                                    // printStatus entry whose status is failed and whose msg is
                                    // non-empty. Lists with 10 or more entries are skipped
                                    // entirely, so no box is shown for them.
                                    if ("failed".Equals(taskStatus))
                                    {
                                        JsonArray printStatuss = jsonData["printStatus"] as JsonArray;
                                        if (printStatuss != null && printStatuss.Count < 10)
                                        {
                                            for (int i = 0; i < printStatuss.Count; i++)
                                            {
                                                JsonObject failedStatus = printStatuss.GetObject(i);
                                                if ("failed".Equals(failedStatus["status"]))
                                                {
                                                    string msg = (string)failedStatus["msg"];
                                                    if (!string.IsNullOrEmpty(msg))
                                                    {
                                                        MessageBox.Show("打印失败:" + msg);
                                                        // Leaves the loop after one message box, so a batch
                                                        // does not open one box per entry.
                                                        break;
                                                    }
                                                }

                                            }
                                        }
                                        // Exits the switch; the preview and printed handling below
                                        // applies only to statuses other than failed.
                                        break;
                                    }
                                    else
                                    {
                                        // A non-failed notice that carries a preview URL opens it
                                        // and stops there, so it is not also treated as printed.
                                        string previewURL = Utility.GetStringValue(jsonData["previewURL"]);
                                        if (!string.IsNullOrEmpty(previewURL))
                                        {
                                            Utility.OpenWebUrl(previewURL);
                                            break;
                                        }

                                        // Only a printed status for a task registered through
                                        // RegisterPrintTask writes anything; unregistered IDs,
                                        // such as the one TestManager sends, are ignored.
                                        if ("printed".Equals(taskStatus))
                                        {
                                            string taskID = Utility.GetStringValue(jsonData["taskID"]);
                                            if (IsRegistered(taskID))
                                            {
                                                SavePrintStatus(taskID);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "getPrinters":
                            {
                                string status = Utility.GetStringValue(jsonData["status"]);
                                if ("success".Equals(status))
                                {
                                    // A new list replaces the old one, so printers from earlier
                                    // replies are dropped; entries whose status is not enable are
                                    // left out.
                                    printers = new List<string>();
                                    JsonArray printerArray = jsonData["printers"] as JsonArray;
                                    for (int i = 0; i < printerArray.Count; i++)
                                    {
                                        JsonObject item = printerArray.GetObject(i);
                                        string itemStatus = Utility.GetStringValue(item["status"]);
                                        if ("enable".Equals(itemStatus))
                                        {
                                            printers.Add(Utility.GetStringValue(item["name"]));
                                        }
                                    }
                                }
                            }
                            break;
                        case "getAppInfo":
                            {
                                string status = Utility.GetStringValue(jsonData["status"]);
                                if ("success".Equals(status))
                                {
                                    Version = Utility.GetStringValue(jsonData["AppVersion"]);
                                }
                            }
                            break;
                   }  
                }
                catch (Exception ex)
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
        /// Checks under lockObj whether a task ID is still pending; returns false if it was never
        /// registered or if SavePrintStatus has already removed it.
        /// </summary>
        private static bool IsRegistered(string taskID)
        {
            lock (lockObj)
            {
                return waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID);
            }
        }
        /// <summary>
        /// Marks a registered task as printed and then forgets it. The caller checks IsRegistered
        /// first, because the dictionary lookup below throws for an unknown ID.
        /// </summary>
        private static void SavePrintStatus(string taskID)
        {
            int pagePrinted = 0;
            // The page count is the first number after the colon, read only when the ID is exactly
            // 17 digits, a colon and two dash-separated numbers. For a 17-digit prefix followed by
            // :3482-3491, pagePrinted is 3482; any other shape leaves it at 0.
            Regex r = new Regex(@"^\d{17}:(\d+)-(\d+)$");
            Match m=r.Match(taskID);
            if (m.Success) {
                pagePrinted = int.Parse(m.Groups[1].Value);
            }
            // The group is fetched under the lock but used outside it, so the update calls below
            // run without holding lockObj.
            WaybillCodeGroup group;
            lock (lockObj)
            {
                group = waybillCodeMap[taskID];
            }
            // Each carrier code key is passed to UpdatePrinted with its own list of waybill codes
            // and the same page count.
            foreach (string cp in group.WaybillCodes.Keys) {
               
                WlbWaybillCodeV2Manager.UpdatePrinted(cp, group.WaybillCodes[cp], pagePrinted);
            }
            // Trade IDs were joined with commas at registration; an empty or unassigned string
            // skips this call.
            if (!string.IsNullOrEmpty(group.TradeIds))
            {
                TradeStatusManager.SetPrintedExpress(group.TradeIds, true);
            }
            // The entry is removed last, so a repeated printed notice for the same ID finds
            // nothing and writes nothing again.
            lock (lockObj)
            {
                waybillCodeMap.Remove(taskID);
            }
        }
        /// <summary>
        /// Overload for a single carrier code that wraps codes in a one-entry dictionary; codes
        /// must not be null, because AddRange rejects null.
        /// </summary>
        public static void RegisterPrintTask(string taskID, string cpCode, List<string> codes, List<string> tradeIds)
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            dict[cpCode] = new List<string>();
            dict[cpCode].AddRange(codes);
            RegisterPrintTask(taskID, dict, tradeIds);
        }

        /// <summary>
        /// Stores a task's waybill codes and trade IDs under its task ID. A null ID or one that is
        /// already registered is ignored, so the first registration for an ID wins. The caller's
        /// dictionary is stored by reference, so later changes to it are seen when the task is
        /// saved.
        /// </summary>
        public static void RegisterPrintTask(string taskID, Dictionary<string, List<string>> waybillCodes, List<string> tradeIds)
        {
            if (waybillCodeMap == null)
            {
                waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
            }
            if (taskID != null && !waybillCodeMap.ContainsKey(taskID))
            {
                WaybillCodeGroup group = new WaybillCodeGroup();
                group.WaybillCodes = waybillCodes;
                if (tradeIds != null)
                {
                    // Trade IDs are joined with commas and null or empty entries are skipped: A,
                    // an empty entry and B give A,B. With a null list TradeIds is never assigned.
                    StringBuilder sb = new StringBuilder();
                    foreach(string stid in tradeIds){
                        if(!string.IsNullOrEmpty(stid)){
                            if(sb.Length>0){
                                sb.Append(",");
                            }
                            sb.Append(stid);
                        }
                    }
                    group.TradeIds = sb.ToString();
                }
                lock (lockObj)
                {
                    waybillCodeMap[taskID] = group;
                }
            }
        }

        /// <summary>
        /// Asks the print component for the status of the given task IDs that are still registered,
        /// and returns how many were included. The count is returned even when Send fails; with no
        /// registered IDs, an empty list is still sent and 0 is returned.
        /// </summary>
        public static int CheckPrintTaskStatus(List<string> taskIDs)
        {

            //查询一批任务ID
            JsonArray taskIdArray = new JsonArray();
            foreach (string taskID in taskIDs)
            {
                if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                {
                    taskIdArray.Add(taskID);
                }
            }
            //发送消息
            JsonObject res = new JsonObject();
            res.Put("cmd", "getTaskStatus");
            // Each request gets a new 32-character hex ID from the Guid's N format.
            res.Put("requestID", Guid.NewGuid().ToString("N"));
            res.Put("version", "1.0");
            res.Put("taskID", taskIdArray);
            Send(res.ToString());
            return taskIdArray.Count;
        }
        /// <summary>
        /// Creates the socket for the local print component on loopback port 16888 and attaches the
        /// handlers. Later calls do nothing while a socket exists, so handlers are never attached
        /// twice; after Dispose, a new socket is built.
        /// </summary>
        public static void InitLibrary()
        {
            //建立连接
            if (webSocket == null)
            {
                webSocket = new WebSocket("ws://127.0.0.1:16888/ks/printer");

                webSocket.OnOpen += webSocket_OnOpen;
                webSocket.OnMessage += webSocket_OnMessage;
                webSocket.OnError += webSocket_OnError;
                webSocket.OnClose += webSocket_OnClose;
            }
        }

        /// <summary>
        /// Connects only when the socket is not already alive, then reports whether it is alive.
        /// Without InitLibrary the IsAlive read throws, and the catch turns that into false.
        /// </summary>
        public static bool Connect()
        {
            try
            {
                if (webSocket != null && !webSocket.IsAlive)
                {
                    //建立连接
                    webSocket.Connect();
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
        /// Sends a getAgentInfo request built as a raw JSON string. True only means the text was
        /// handed to a live socket, not that a reply came back. Unlike Send, this method does not
        /// take lockSent.
        /// </summary>
        public static bool TestConnect()
        {
            try
            {
                String cmd = "{\"cmd\":\"getAgentInfo\",\"requestID\":\"" + Guid.NewGuid().ToString("N") + "\",\"version\":\"1.0\"}";
                if (!webSocket.IsAlive)
                {
                    //建立连接
                    webSocket.Connect();
                }
                if (webSocket.IsAlive)
                {
                    webSocket.Send(cmd);
                    return true;
                }
                else
                {
                    System.Console.WriteLine("抖店打印组件未启动");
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
        /// Every JSON request is sent through here. Under lockSent it reconnects if needed and then
        /// sends; it returns false when no connection can be made. Any exception, including one
        /// from a socket InitLibrary never created, is logged and turned into false.
        /// </summary>
        public static bool Send(string cmd)
        {
            lock (lockSent)
            {
                try
                {
                    if (!webSocket.IsAlive)
                    {
                        //建立连接
                        webSocket.Connect();
                    }
                    if (webSocket.IsAlive)
                    {
                        webSocket.Send(cmd);
                        return true;
                    }
                    else
                    {
                        System.Console.WriteLine("无法连接打印服务，请检查抖店打印组件是否已开启.");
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
        /// Closes only a live socket; returns true also when there was nothing to close, and false
        /// only when closing throws.
        /// </summary>
        public static bool Close()
        {
            try
            {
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
        /// <summary>
        /// Closes and drops the socket, so the next InitLibrary builds a new one and attaches its
        /// handlers.
        /// </summary>
        public static void Dispose()
        {
            Close();
            webSocket = null;
        }
        /// <summary>
        /// Manual check: connects and, if the agent request goes out, sends one sample print
        /// request with a fixed task ID, a printer name and a document holding a waybill content
        /// and a custom-data content. That task ID is never registered, so a printed notice for it
        /// changes nothing; the reply to the print goes to the print case above.
        /// </summary>
        public static void TestManager()
        {

            //建立连接
            InitLibrary();
            Connect();
            bool connected = TestConnect();
            if (connected)
            {
                JsonObject res = new JsonObject();

                res.Put("cmd", "print");
                // The print request ID has a print: prefix in front of the hex GUID.
                res.Put("requestID", "print:" +Guid.NewGuid().ToString("N"));
                res.Put("version", "1.0");
                JsonObject task = new JsonObject();
                task.Put("taskID", string.Format("{0}:{1}-{2}", "20210707", 1, 10));
                task.Put("printer", "Microsoft Print to PDF");
                JsonArray jsonArray_documents = new JsonArray();

                JsonObject document = new JsonObject();
                document.Put("documentID", "YT3201981645771");
                JsonArray jsonArray_contents = new JsonArray();

                JsonObject content_waybill = new JsonObject();
                content_waybill.Put("signature", "OEgFXimur3WX/HYtgR1IorQnK636oc5Syz1n/WxjmrrzobZB/IyusEU8g5nTcmrVPQwTj96et1ycc7yWipHrQ8H90H/xFRkolXDq50gSydU85A/+oZ3duSdt+4sHUm5zIFpHLis4cXdQ3o9F3FJwaMPMGawyn11noBe5t/XIXPg1ZbZ5Gs75D/aavTISXOSuuxj4eydv4x1E7lf5JqdBSaF5SrB8d9PKPXCQIazyQUk6jDJWKoURWGAR1rkcy9zqZp3doiCI93gSqzRNNUUH8NPa9ex9Zf1qwnELLeS+2UvbcJWw3jnFT+EtqpKvZfuab8Ft1bOYMdNZQDl1r1SV6A==");
                content_waybill.Put("encryptedData", "7/PiudN25xWTVADJoVuNz7NmmeQjujEEZNQnw/8cfRrc5iTfzoq3wcKfUJOg++dS0fYtOI7mvNKt88jn2JYfCW4WGp7shnTYHfUsC8VrWhmYHn+QH7dJgFCiawsLy7nhET73Kbgxoxb9Gpos09+jWuZZbWWIITEhrEDNY9ZVD1M09XYEUqH1fuhnJzUNycGI8ZEnmO6K2SVjzLiZXlZ1JIn8laqb8ZrjJMQKkt9ZpJSQYRWYOAzJAL/QLnoxSvmJEbkevLI3XCDOKKDeO1/PrZsBLoxpOuWjGi563p8eVmVTSJbiGLzbMip6NGgy1dabSMbjzLmiKuQHe/Jhv5SrlMdQTd9qMuScgVA9JEoi8+ki4ie5k8cY7/Cq2hLEBjOjq/evbrkPVkKehcS8OUkXNszEXRK/ge9uBsmAv6asTnaOLdEAGGYk+xKRJM6lrslEVB1o4okDTBeBTBG9gDEM6U7/cLwNUXL1Ekzd6chmURA2ynMVrNWjuffbZrY/vXXr8hLGQXs+PBARGCglGjLKDm6bC5Nk98kLs2L+ml54NaYDe5ut9bdnpV/Wc8MjceeZ2tniAnFJY7Zs3ARpEGYImJ7qnsmBDJ5G4vp61tID0T0m/SwVrequp19Tvo/xk7ZMi6lhew0Rbrtoonx21yRxJX+epJVkyKHftxpo+G4rsPakMbMsPlqiLuWWZYy+NOYSywPtnV1jMoqBPEEf1Kr/x4tNcW9vnHViq3QGtjRDhXAGKuQlWoo47GCd3GU2TeP3Mh+JxPwfsaPDQNtbGuWpVw5MB32bJIUeTa7D15WNRgc77r91qDVWkNar4tgjrU/9IPgItlD9wQdzh9uCg2Eas8hB6z7dbuPomUVLt08dtkRjyrMaAq8/7WJXA3WyaEgCWrr0VN/8HnVHW47gnvOlkELdtg9jsP1+M7yR3VZMbpRCiGVhUhhqWT6IHR17OKgkY29QjTKv7ZtCmWs8+6o2KQA0Yb/BQLcQL6WIpbE6qOlLVEd2wDFR2g2nUtYs3ynFLwZ34LOD6ciRVHROb7RZ5DsISGK+VoG1JdoNF47oLkuAIwghWnWie67COJQNQZk6ln3WRi+bg+egnsoHoPZRmRvsIHVOwV4wsiAHlpZawUVz7mnwgH6JPRMIq3chBX4lIrRs3ftmXLReU9a6/GyAKa1qswCzSmtQpGbU01vGuqssE56pq4DM9E8pw2fbk6I1TAom1s1vk40cptCBoJiXte8P7Iot+Xh2ojj9QL9tQtKro+vs8NgNRDglWChUTMLLVAbpki4qAU7fadbdtd8PbsunhMJW1UfedPI8AKQTT1uAOae4YOnME53seUB84kMA8ZnPzkmLNAvLCRE+K+OtFly4x1TSXP6TarnDJpo49mQdct3d+ioJkVPW1QSRQEdwJn6fS4fd0SSdbKBhdweu+H6xPiCTDhszPEQ91sVa6LOoOHjK5TGdXXvssQZvWZucaPm/bBx6PzYTDY2v4Kg96gPrUu/ihSb9PwNU6Byca7srzll4PZZqM6GX+b7wPGUh2Uig9dE89EEDjs8o7eLuKrDvD4SoTMjKlq953Sj/r/joFXNhSSKORv89zcJfcbvHgGgKqw+n5jclrQS3Y4wziUIQj6QA/YWqnEdObdEyBUoEiAH9HNLujwxNQSixPqvSXcj5DUvyI0z+bn11C8tbcZ0ogzl1remNYuNipu3xHqv0JOuwEm7sjvm5YlnrpnRZHkATU1HGEq5EkDaiSm1gHRuG30poTHzdJDOmyBXNDbwcVzdtuNBpEFSVQRzAtGEv+P5X6lTuIMFLU1HYYOuB8NeZUfNB4p5pPURGnqniQ3eU43k+p/SeFzXwd/0xXgT1O33v4ruIkB2w1r7DI8+R7BYnE+GhCMIVk5q8ULd8Adujq3gLetYbyos8rhS1uyK8Pi7l5+Cj5fXBdAA+Yl4arBaX+hcUdikyRiWsyIHwyGk=");
                content_waybill.Put("templateURL", "https://sf3-ttcdn-tos.pstatp.com/obj/logistics-davinci/template/template_76.xml");
                JsonObject content_waybill_config = new JsonObject();
                content_waybill_config.Put("printlogo", "true");
                content_waybill.Put("config", content_waybill_config);
                JsonObject content_waybill_addData = new JsonObject();
                JsonObject content_waybill_addData_senderInfo = new JsonObject();
                JsonObject content_waybill_addData_senderInfo_address = new JsonObject();
                content_waybill_addData_senderInfo_address.Put("countryCode", "CHN");
                content_waybill_addData_senderInfo_address.Put("provinceName", "广西壮族自治区");
                content_waybill_addData_senderInfo_address.Put("cityName", "南宁市");
                content_waybill_addData_senderInfo_address.Put("districtName", "西湖区");
                content_waybill_addData_senderInfo_address.Put("detailAddress", "广西大学");
                content_waybill_addData_senderInfo.Put("address", content_waybill_addData_senderInfo_address);
                JsonObject content_waybill_addData_senderInfo_contact = new JsonObject();
                content_waybill_addData_senderInfo_contact.Put("name", "示例发货人");
                content_waybill_addData_senderInfo_contact.Put("mobile", "13800000000");
                content_waybill_addData_senderInfo.Put("contact", content_waybill_addData_senderInfo_contact);
                content_waybill_addData.Put("senderInfo", content_waybill_addData_senderInfo);
                content_waybill.Put("addData", content_waybill_addData);
                jsonArray_contents.Add(content_waybill);
                JsonObject content_customer = new JsonObject();
                JsonObject content_customer_data = new JsonObject();
                content_customer_data.Put("orderId", "4815139710175518220");
                content_customer_data.Put("remark", "备注测试");
                content_customer_data.Put("productInfo", "女装A90 灰38 (1件)");
                content_customer.Put("data", content_customer_data);
                content_customer.Put("templateURL", "https://sf3-ttcdn-tos.pstatp.com/obj/logistics-davinci/customerElements/C1gtvxygklr0ny_1624964747.xml");
                jsonArray_contents.Add(content_customer);
                document.Put("contents", jsonArray_contents);
                jsonArray_documents.Add(document);
                task.Put("documents", jsonArray_documents);


                res.Put("task", task);
                // Goes through Send, so it waits on lockSent and may reconnect; the boolean result
                // is not checked here.
                Send(res.ToString());
            }
        }
    }

 
}
