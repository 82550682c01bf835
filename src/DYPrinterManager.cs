/*
 * Drives a local print service over a WebSocket: it sends JSON commands and reacts to the JSON
 * replies the service pushes back. InitLibrary must run first to create the single shared socket
 * and attach its handlers; after that, Connect, TestConnect and Send open the connection on
 * demand, and Send holds lockSent around the connect-and-send step. Callers register each print
 * task ID with its waybill codes and trade IDs in a shared static map. When the service reports
 * that task as "printed", webSocket_OnMessage calls SavePrintStatus, which writes the printed
 * state to the database and removes the entry. Replies to getPrinters and getAppInfo overwrite the
 * static printers list and Version, and print failures are shown to the user in message boxes.
 */
using Jayrock.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WebSocketSharp;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 抖快递打印机管理器
    /// </summary>
    class DYPrinterManager
    {
        /// <summary>
        /// 抖快递打印组件当前版本
        /// </summary>
        public static string Version = "1.0.0.5";

        /// <summary>
        /// 打印机列表
        /// </summary>
        public static List<string> printers = new List<string>();


        /// <summary>
        /// InitLibrary creates this socket once and Dispose sets it to null, so every method in the
        /// class shares one connection.
        /// </summary>
        private static WebSocket webSocket;
        /// <summary>
        /// Maps a print task ID to its waybill codes and trade IDs. RegisterPrintTask adds entries
        /// and SavePrintStatus removes them once the service reports the task as printed. Writes
        /// take lockObj.
        /// </summary>
        private static Dictionary<string, WaybillCodeGroup> waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();

        private static void webSocket_OnOpen(object sender, EventArgs e)
        {
            Console.WriteLine("webSocket_OnOpen");
        }
        /// <summary>
        /// Guards writes to waybillCodeMap; reads and ContainsKey checks elsewhere run without it.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// Makes Send run one thread at a time, so two callers cannot both try to reconnect and
        /// send at once.
        /// </summary>
        private static object lockSent = new object();
        /// <summary>
        /// Handles every message the service pushes, on the socket's event thread. Any exception
        /// from parsing or from the database calls in SavePrintStatus is caught and logged below,
        /// so it never reaches the socket.
        /// </summary>
        private static void webSocket_OnMessage(object sender, MessageEventArgs e)
        {
            string msg = e.Data;
            Console.WriteLine("onMessage:" + msg);
            // Only text that starts with '{' and ends with '}' is parsed; anything else is dropped
            // without logging.
            if (!string.IsNullOrEmpty(msg) && msg.StartsWith("{") && msg.EndsWith("}"))
            {
                //解释消息通知出错误原因
                JsonObject json = new JsonObject();
                try
                {
                    json.Import(new JsonTextReader(new StringReader(msg)));
                    // The "cmd" field picks the branch. A command with no case here, such as
                    // replies to getAgentInfo or getTaskStatus, falls to default and is ignored.
                    string cmd = Utility.GetStringValue(json["cmd"]);
                    if (!string.IsNullOrEmpty(cmd))
                    {
                        switch (cmd)
                        {
                            case "print":
                                {
                                    string status = Utility.GetStringValue(json["status"]);
                                    // Any status other than exactly "success", a missing one
                                    // included, is treated as a failed print.
                                    if (!"success".Equals(status))
                                    {
                                        string errMsg = Utility.GetStringValue(json["message"]);
                                        // The error text is read from "message" and, if that is
                                        // empty, from "msg".
                                        if (string.IsNullOrEmpty(errMsg) && json.Contains("msg"))
                                            errMsg = Utility.GetStringValue(json["msg"]);
                                        if (string.IsNullOrEmpty(errMsg))
                                        {
                                            // With no error text at all, the user is pointed to
                                            // the print component's own log directory.
                                            MessageBox.Show("打印失败：请查看打印组件日记（打开打印组件点菜单：帮助--》打开日记目录）");
                                        }
                                        else if ("无效的打印机".Equals(errMsg))
                                        {
                                            MessageBox.Show("打印失败：无效的打印机，请重启抖店打印组件再重试");
                                        }
                                        else
                                        {
                                            MessageBox.Show("打印失败：" + errMsg);
                                        }
                                    }
                                }
                                break;
                            case "notifyPrintResult":
                                {
                                    // Notifications that lack either taskStatus or taskID are
                                    // ignored.
                                    if (json.Contains("taskStatus") && json.Contains("taskID"))
                                    {
                                        string taskStatus = Utility.GetStringValue(json["taskStatus"]);
                                        if ("failed".Equals(taskStatus))
                                        {
                                            //打印失败测试
                                            JsonArray printStatus = json["printStatus"] as JsonArray;
                                            // Only arrays with fewer than 10 entries are scanned,
                                            // and the break after the first failed entry with a
                                            // non-empty msg limits this to one message box per
                                            // notification.
                                            if (printStatus != null && printStatus.Count < 10)
                                            {
                                                for (int i = 0; i < printStatus.Count; i++)
                                                {
                                                    JsonObject status = printStatus.GetObject(i);
                                                    if ("failed".Equals(status["status"]))
                                                    {
                                                        String errMsg = (String)status["msg"];
                                                        if (!String.IsNullOrEmpty(errMsg))
                                                        {
                                                            MessageBox.Show("打印失败:" + errMsg);
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A preview URL wins over the printed status: if one
                                            // is present it is opened and no database update
                                            // happens, even when taskStatus is "printed".
                                            string previewURL = Utility.GetStringValue(json["previewURL"]);
                                            if (!string.IsNullOrEmpty(previewURL))
                                            {
                                                Utility.OpenWebUrl(previewURL);
                                            }
                                            else if ("printed".Equals(taskStatus))
                                            {
                                                string taskID = Utility.GetStringValue(json["taskID"]);
                                                // Only tasks registered in this process update the
                                                // database; printed notifications for unknown IDs
                                                // are ignored.
                                                if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                                                {
                                                    SavePrintStatus(taskID);
                                                }
                                            }
                                        }

                                    }
                                }
                                break;
                            case "getPrinters"://查询返回打印机列表
                                {
                                    string status = Utility.GetStringValue(json["status"]);
                                    if ("success".Equals(status))
                                    {
                                        // 获取可用的打印机
                                        printers = new List<string>();
                                        JsonArray printerList = json["printers"] as JsonArray;
                                        for (int i = 0; i < printerList.Count; i++)
                                        {
                                            JsonObject printer = printerList.GetObject(i);
                                            string printerStatus = Utility.GetStringValue(printer["status"]);
                                            if ("enable".Equals(printerStatus))
                                            {
                                                printers.Add(Utility.GetStringValue(printer["name"]));
                                            }
                                        }
                                    }
                                }
                                break;
                            case "getAppInfo":
                                {
                                    string status = Utility.GetStringValue(json["status"]);
                                    
                                    if ("success".Equals(status))
                                    {
                                        // On success Version takes whatever AppVersion holds, an
                                        // empty string included.
                                        Version = Utility.GetStringValue(json["AppVersion"]);
                                    }
                                }
                                break;
                            default:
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
        private static void webSocket_OnClose(object sender, CloseEventArgs e)
        {
            Console.WriteLine("webSocket_OnClose");
        }
        static void webSocket_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            Console.WriteLine("webSocket_OnError:" + e.Message);
        }

        /// <summary>
        /// Precondition: taskID is a key of waybillCodeMap, because the indexer below throws
        /// otherwise. The lookup and the database writes run outside lockObj; only the removal is
        /// locked.
        /// </summary>
        private static void SavePrintStatus(string taskID)
        {
            int copyCount = 0;
            // The pattern is 17 digits, a colon, then two numbers joined by a hyphen, and the
            // first number becomes the copy count. For example, a 17-digit prefix followed by
            // ":3-10" gives copyCount 3. Any other shape leaves copyCount at 0, which is still
            // passed to UpdatePrinted.
            Regex regex = new Regex("^\\d{17}:(\\d+)-(\\d+)$");
            Match match = regex.Match(taskID);
            if (match.Success)
            {
                copyCount = int.Parse(match.Groups[1].Value);
            }
            WaybillCodeGroup group = waybillCodeMap[taskID];
            // One UpdatePrinted call per dictionary key. Through the single-code overload of
            // RegisterPrintTask, that key is the cpCode.
            foreach (string shopId in group.WaybillCodes.Keys)
            {
                Dbase.WlbWaybillCodeV2Manager.UpdatePrinted(shopId, group.WaybillCodes[shopId], copyCount);
            }
            // TradeIds is null or empty when no trade IDs were given or all of them were empty,
            // and then the trade status is left alone.
            if (!string.IsNullOrEmpty(group.TradeIds))
            {
                Dbase.TradeStatusManager.SetPrintedExpress(group.TradeIds, true);
            }
            // The entry is removed only after the database writes succeed. If one of them throws,
            // the task stays registered and a later printed notification retries it.
            lock (lockObj)
            {
                waybillCodeMap.Remove(taskID);
            }
        }
        /// <summary>
        /// 登记一个打印任务
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="cpCode"></param>
        /// <param name="codes"></param>
        /// <param name="tradeIds">交易Id 用逗号分隔，可能为空或null</param>

        public static void RegisterPrintTask(String taskID, String cpCode, List<string> codes, List<string> tradeIds)
        {
            // Wraps the codes in a one-entry dictionary keyed by cpCode. The codes are copied into
            // a new list, so later changes to the caller's list do not affect the task.
            Dictionary<string, List<string>> maps = new Dictionary<string, List<string>>();
            maps[cpCode] = new List<string>();
            maps[cpCode].AddRange(codes);

            // The grouped overload does the actual registration.
            RegisterPrintTask(taskID, maps, tradeIds);
        }
        public static void RegisterPrintTask(String taskID, Dictionary<String, List<String>> waybillCodes, List<string> tradeIds)
        {
            // Rebuilds the map if it has been set to null, so registration works at any time.
            if (waybillCodeMap == null)
                waybillCodeMap = new Dictionary<string, WaybillCodeGroup>();
            // Null IDs are ignored, and so are IDs already registered: the first registration wins
            // until the task is reported as printed.
            if (taskID != null && !waybillCodeMap.ContainsKey(taskID))
            {
                WaybillCodeGroup group = new WaybillCodeGroup();
                // The caller's dictionary itself is stored, not a copy, so changes the caller
                // makes before the printed notification arrive are what SavePrintStatus sees.
                group.WaybillCodes = waybillCodes;
                if (tradeIds != null)
                {
                    // Joins the non-empty IDs with commas. For example, ["1", "", null, "2"]
                    // becomes "1,2". When tradeIds is null, TradeIds keeps its default value.
                    StringBuilder tidsB = new StringBuilder();
                    foreach (string tid in tradeIds)
                    {
                        if (!string.IsNullOrEmpty(tid))
                        {
                            if (tidsB.Length > 0)
                            {
                                tidsB.Append(",");
                            }
                            tidsB.Append(tid);
                        }
                    }
                    group.TradeIds = tidsB.ToString();
                }
                lock (lockObj)
                {
                    waybillCodeMap[taskID] = group;
                }
            }
        }
        /// <summary>
        /// Asks the service for the status of registered task IDs; IDs not in the map are left out
        /// of the request. It returns how many IDs were sent whether or not Send succeeded, and an
        /// empty array is still sent when that count is 0.
        /// </summary>
        public static int CheckPrintTaskStatus(List<String> taskIDs)
        {
            JsonArray jsonArray = new JsonArray();
            foreach (string taskID in taskIDs)
            {
                if (waybillCodeMap != null && waybillCodeMap.ContainsKey(taskID))
                {
                    jsonArray.Add(taskID);
                }
            }
            JsonObject options = new JsonObject();
            options.Put("cmd", "getTaskStatus");
            // Each request gets a fresh requestID: a GUID as 32 hex digits without hyphens.
            options.Put("requestID", Guid.NewGuid().ToString("N"));
            options.Put("version", "1.0");
            options.Put("taskID", jsonArray);
            Send(options.ToString());
            return jsonArray.Count;
        }

        /// <summary>
        /// Only the first call creates the socket and attaches the four handlers; later calls do
        /// nothing until Dispose clears the socket. It does not connect.
        /// </summary>
        public static void InitLibrary()
        {
            if (webSocket == null)
            {
                // The service is expected on the local loopback interface at port 13888.
                webSocket = new WebSocket("ws://127.0.0.1:13888");
                webSocket.OnOpen += new EventHandler(webSocket_OnOpen);
                webSocket.OnMessage += new EventHandler<MessageEventArgs>(webSocket_OnMessage);
                webSocket.OnError += new EventHandler<WebSocketSharp.ErrorEventArgs>(webSocket_OnError);
                webSocket.OnClose += new EventHandler<CloseEventArgs>(webSocket_OnClose);
            }
        }

        /// <summary>
        /// Connects only when the socket exists and is not yet open. It returns whether the socket
        /// is alive afterwards, and any exception is logged and yields false.
        /// </summary>
        public static bool Connect()
        {
            bool success = false;
            try
            {
                if (webSocket != null && !webSocket.IsAlive)
                {
                    webSocket.Connect();
                }
                success = webSocket.IsAlive;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            return success;
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <returns></returns>
        public static bool TestConnect()
        {
            // Sends a getAgentInfo probe as a hand-built JSON string. True means the probe was
            // sent, not that a reply came back.
            try
            {
                string packet = "{\"cmd\":\"getAgentInfo\",\"requestID\":\"" + Guid.NewGuid().ToString("N")+ "\",\"version\":\"1.0\"}";
                if (!webSocket.IsAlive)
                    webSocket.Connect();
                if (webSocket.IsAlive)
                {
                    webSocket.Send(packet);
                    return true;
                }
                else
                {
                    Console.WriteLine("抖店打印组件未启动");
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
        /// Reconnects first if the socket is closed, all inside lockSent. False means the service
        /// could not be reached or the send threw. Nothing is queued or retried, and the failure
        /// goes only to the console or the log.
        /// </summary>
        public static bool Send(string cmd)
        {
            lock (lockSent)
            {
                try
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
                        Console.WriteLine("无法连接打印服务，请检查抖店打印组件是否已开启.");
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
        /// Also returns true when there was nothing open to close.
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
        /// After this the socket and its handlers are gone, and InitLibrary must run again before
        /// any further send.
        /// </summary>
        public static void Dispose()
        {
            Close();
            webSocket = null;

        }

        /// <summary>
        /// 测试
        /// </summary>
        public static void TestManager()
        {
            // Runs the required order: create the socket, connect, then probe. The print request
            // is sent only if the probe went out.
            InitLibrary();
            Connect();
            bool connect = TestConnect();
            if (connect)
            {
                JsonObject options = new JsonObject();
                options.Put("cmd", "print");
                // Print request IDs carry a "print:" prefix in front of the GUID.
                options.Put("requestID", "print:" + Guid.NewGuid().ToString("N"));
                options.Put("version", "1.0");

                JsonObject task = new JsonObject();
                // The task ID format is "{0}:{1}-{2}", which gives "20210707:1-10". This ID is
                // never registered, and its 8-digit prefix does not match the pattern in
                // SavePrintStatus, so printing it changes nothing in the database.
                task.Put("taskID", string.Format("{0}:{1}-{2}", "20210707", 1, 10));
                task.Put("printer", "Microsoft Print to PDF");


                JsonArray docs = new JsonArray();
                // 第一个document
                JsonObject doc = new JsonObject();
                doc.Put("documentID", "YT3201981645771");
                // 一个document中的contents 可以有多面
                JsonArray contents = new JsonArray();
                // 快递面单
                JsonObject waybillContent = new JsonObject();
                // 获取shopKey 参考文档https://op.jinritemai.com/docs/guide-docs/131/56 获取 请使用自己的AppKey AppSecret
                string shopKeyParamStr = DouYinUtil.BindRequestParamsAsString(new JsonObject(), "logistics.getShopKey", "YOUR_APP_SECRET");
                // 以下参数为抖店平台提供的接口中返回的参数
                waybillContent.Put("params", shopKeyParamStr);
                // Fixed sample values for signature and encryptedData are sent unchanged.
                waybillContent.Put("signature", "OEgFXimur3WX/HYtgR1IorQnK636oc5Syz1n/WxjmrrzobZB/IyusEU8g5nTcmrVPQwTj96et1ycc7yWipHrQ8H90H/xFRkolXDq50gSydU85A/+oZ3duSdt+4sHUm5zIFpHLis4cXdQ3o9F3FJwaMPMGawyn11noBe5t/XIXPg1ZbZ5Gs75D/aavTISXOSuuxj4eydv4x1E7lf5JqdBSaF5SrB8d9PKPXCQIazyQUk6jDJWKoURWGAR1rkcy9zqZp3doiCI93gSqzRNNUUH8NPa9ex9Zf1qwnELLeS+2UvbcJWw3jnFT+EtqpKvZfuab8Ft1bOYMdNZQDl1r1SV6A==");
                waybillContent.Put("encryptedData", "7/PiudN25xWTVADJoVuNz7NmmeQjujEEZNQnw/8cfRrc5iTfzoq3wcKfUJOg++dS0fYtOI7mvNKt88jn2JYfCW4WGp7shnTYHfUsC8VrWhmYHn+QH7dJgFCiawsLy7nhET73Kbgxoxb9Gpos09+jWuZZbWWIITEhrEDNY9ZVD1M09XYEUqH1fuhnJzUNycGI8ZEnmO6K2SVjzLiZXlZ1JIn8laqb8ZrjJMQKkt9ZpJSQYRWYOAzJAL/QLnoxSvmJEbkevLI3XCDOKKDeO1/PrZsBLoxpOuWjGi563p8eVmVTSJbiGLzbMip6NGgy1dabSMbjzLmiKuQHe/Jhv5SrlMdQTd9qMuScgVA9JEoi8+ki4ie5k8cY7/Cq2hLEBjOjq/evbrkPVkKehcS8OUkXNszEXRK/ge9uBsmAv6asTnaOLdEAGGYk+xKRJM6lrslEVB1o4okDTBeBTBG9gDEM6U7/cLwNUXL1Ekzd6chmURA2ynMVrNWjuffbZrY/vXXr8hLGQXs+PBARGCglGjLKDm6bC5Nk98kLs2L+ml54NaYDe5ut9bdnpV/Wc8MjceeZ2tniAnFJY7Zs3ARpEGYImJ7qnsmBDJ5G4vp61tID0T0m/SwVrequp19Tvo/xk7ZMi6lhew0Rbrtoonx21yRxJX+epJVkyKHftxpo+G4rsPakMbMsPlqiLuWWZYy+NOYSywPtnV1jMoqBPEEf1Kr/x4tNcW9vnHViq3QGtjRDhXAGKuQlWoo47GCd3GU2TeP3Mh+JxPwfsaPDQNtbGuWpVw5MB32bJIUeTa7D15WNRgc77r91qDVWkNar4tgjrU/9IPgItlD9wQdzh9uCg2Eas8hB6z7dbuPomUVLt08dtkRjyrMaAq8/7WJXA3WyaEgCWrr0VN/8HnVHW47gnvOlkELdtg9jsP1+M7yR3VZMbpRCiGVhUhhqWT6IHR17OKgkY29QjTKv7ZtCmWs8+6o2KQA0Yb/BQLcQL6WIpbE6qOlLVEd2wDFR2g2nUtYs3ynFLwZ34LOD6ciRVHROb7RZ5DsISGK+VoG1JdoNF47oLkuAIwghWnWie67COJQNQZk6ln3WRi+bg+egnsoHoPZRmRvsIHVOwV4wsiAHlpZawUVz7mnwgH6JPRMIq3chBX4lIrRs3ftmXLReU9a6/GyAKa1qswCzSmtQpGbU01vGuqssE56pq4DM9E8pw2fbk6I1TAom1s1vk40cptCBoJiXte8P7Iot+Xh2ojj9QL9tQtKro+vs8NgNRDglWChUTMLLVAbpki4qAU7fadbdtd8PbsunhMJW1UfedPI8AKQTT1uAOae4YOnME53seUB84kMA8ZnPzkmLNAvLCRE+K+OtFly4x1TSXP6TarnDJpo49mQdct3d+ioJkVPW1QSRQEdwJn6fS4fd0SSdbKBhdweu+H6xPiCTDhszPEQ91sVa6LOoOHjK5TGdXXvssQZvWZucaPm/bBx6PzYTDY2v4Kg96gPrUu/ihSb9PwNU6Byca7srzll4PZZqM6GX+b7wPGUh2Uig9dE89EEDjs8o7eLuKrDvD4SoTMjKlq953Sj/r/joFXNhSSKORv89zcJfcbvHgGgKqw+n5jclrQS3Y4wziUIQj6QA/YWqnEdObdEyBUoEiAH9HNLujwxNQSixPqvSXcj5DUvyI0z+bn11C8tbcZ0ogzl1remNYuNipu3xHqv0JOuwEm7sjvm5YlnrpnRZHkATU1HGEq5EkDaiSm1gHRuG30poTHzdJDOmyBXNDbwcVzdtuNBpEFSVQRzAtGEv+P5X6lTuIMFLU1HYYOuB8NeZUfNB4p5pPURGnqniQ3eU43k+p/SeFzXwd/0xXgT1O33v4ruIkB2w1r7DI8+R7BYnE+GhCMIVk5q8ULd8Adujq3gLetYbyos8rhS1uyK8Pi7l5+Cj5fXBdAA+Yl4arBaX+hcUdikyRiWsyIHwyGk=");
                // The template must match the API that produced the waybill data.
                waybillContent.Put("templateURL", "https://sf3-ttcdn-tos.pstatp.com/obj/logistics-davinci/template/template_76.xml");//注意：此模板号跟具体请求接口有关
                JsonObject extConfig = new JsonObject();
                // printlogo is sent as the string "true", not as a JSON boolean.
                extConfig.Put("printlogo", "true");
                waybillContent.Put("config", extConfig);

                JsonObject addData = new JsonObject();
                // Sender information nests an address object and a contact object under
                // senderInfo, which goes inside addData.
                JsonObject senderInfo = new JsonObject();
                JsonObject senderInfoAddress = new JsonObject();
                senderInfoAddress.Put("countryCode", "CHN");
                senderInfoAddress.Put("provinceName", "广西壮族自治区");
                senderInfoAddress.Put("cityName", "南宁市");
                senderInfoAddress.Put("districtName", "西湖区");
                senderInfoAddress.Put("detailAddress", "示例路1号");
                senderInfo.Put("address", senderInfoAddress);

                JsonObject senderInfoContact = new JsonObject();
                senderInfoContact.Put("name", "示例发货人");
                senderInfoContact.Put("mobile", "13800000000");
                senderInfo.Put("contact", senderInfoContact);

                addData.Put("senderInfo", senderInfo);
                waybillContent.Put("addData", addData);
                contents.Add(waybillContent);

                // 打印自定义信息
                JsonObject customContent = new JsonObject();
                JsonObject data = new JsonObject();
                data.Put("orderId", "4815139710175518220");
                data.Put("remark", "备注测试");
                data.Put("productInfo", "女装A90 灰38 (1件)");
                customContent.Put("data", data);
                customContent.Put("templateURL", "https://sf3-ttcdn-tos.pstatp.com/obj/logistics-davinci/customerElements/C1gtvxygklr0ny_1624964747.xml");
                contents.Add(customContent);

                doc.Put("contents", contents);

                ///// doc加入docs
                docs.Add(doc);

                task.Put("documents", docs);

                options.Put("task", task);
                // The result of Send is ignored; failures show up only through the socket's reply
                // messages.
                Send(options.ToString());
            }
        }

    }
}
