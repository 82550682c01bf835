/*
 * Drives a local print service over a WebSocket on the loopback address, port 9113. InitLibrary
 * creates the single shared socket and attaches its event handlers. Connect, TestConnect and Send
 * connect lazily and send JSON commands, and SendToPrint wraps print data in an order with a type,
 * a task key and parameters. Replies arrive asynchronously through webSocket_OnMessage rather than
 * as return values, so a true result only means the command was sent. After Dispose, InitLibrary
 * must run again before anything can be sent.
 */
using Jayrock.Json;
using System;
using System.Collections.Generic;
using System.IO;
using WebSocketSharp;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 京东电子面单打印封装类
    /// </summary>
    class JDPrinterManager
    {
        public static List<string> printers = new List<string>();
        private static Dictionary<string, JDWaybillCodeGroup> waybillCodeMap = new Dictionary<string, JDWaybillCodeGroup>();

        private static object lockObj = new object();
        private static object lockSent = new object();

        /// <summary>
        /// The one socket shared by every static method. It is null until InitLibrary runs and
        /// becomes null again after Dispose.
        /// </summary>
        private static WebSocket webSocket = null;

        /// <summary>
        /// Creates the socket only when none exists, so calling this again never attaches the
        /// handlers twice. It does not connect.
        /// </summary>
        public static void InitLibrary()
        {
            if (webSocket == null)
            {
                webSocket = new WebSocket("ws://127.0.0.1:9113");
                webSocket.OnOpen += webSocket_OnOpen;
                webSocket.OnMessage += webSocket_OnMessage;
                webSocket.OnError += webSocket_OnError;
                webSocket.OnClose += webSocket_OnClose;
            }
        }

        static void webSocket_OnOpen(object sender, EventArgs e)
        {
            Console.WriteLine("webSocket_OnOpen");
        }

        /// <summary>
        /// Only text that starts with { and ends with } is parsed; other messages are only echoed
        /// to the console. The code and success fields are read as strings through
        /// Utility.GetStringValue and compared with string literals such as "2" and "true". Parse
        /// failures are logged rather than propagated out of the handler.
        /// </summary>
        static void webSocket_OnMessage(object sender, MessageEventArgs e)
        {
            string recvmsg = e.Data;
            Console.WriteLine("onMessage:" + recvmsg);
            if (!string.IsNullOrEmpty(recvmsg) && recvmsg.StartsWith("{") && recvmsg.EndsWith("}"))
            {
                JsonObject data = new JsonObject();
                try
                {
                    data.Import(new JsonTextReader(new StringReader(recvmsg)));
                    string code = Utility.GetStringValue(data["code"]);
                    string success = Utility.GetStringValue(data["success"]);
                    if (!string.IsNullOrEmpty(code))
                    {
                        switch (code)
                        {
                            case "2":
                                if (!"true".Equals(success))
                                {
                                }
                                break;
                            case "8":
                                if (!"true".Equals(success))
                                {
                                }
                                break;
                            case "6":
                                if ("true".Equals(success))
                                {
                                }
                                break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                }
            }
        }

        static void webSocket_OnClose(object sender, CloseEventArgs e)
        {
            Console.WriteLine("webSocket_OnClose");
        }

        static void webSocket_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            Console.WriteLine("webSocket_OnError:" + e.Message);
        }

        /// <summary>
        /// Connects only if the socket exists and is not already open, then reports whether it is
        /// open. Before InitLibrary, the null socket raises an exception that the catch turns into
        /// false.
        /// </summary>
        public static bool Connect()
        {
            try
            {
                if (webSocket != null && !webSocket.IsAlive)
                {
                    webSocket.Connect();
                }
                return webSocket.IsAlive;
            }
            catch (System.Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// 检测连接状态
        /// </summary>
        /// <returns></returns>
        public static bool TestConnect()
        {
            // Sends a GET_Printers order as a liveness check; any reply comes back through
            // webSocket_OnMessage. Unlike Connect it has no null check, so an uninitialised socket
            // ends in the catch and returns false.
            try
            {
                string data = "{\"orderType\":\"GET_Printers\",\"parameters\":{}}";
                if (!webSocket.IsAlive)
                {
                    webSocket.Connect();
                }
                if (webSocket.IsAlive)
                {
                    webSocket.Send(data);
                    return true;
                }
                else
                {
                    Console.WriteLine("京东打印组件未启动");
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Holds lockSent across both the reconnect and the send, so concurrent callers cannot race
        /// to reconnect the shared socket or interleave their sends. Returns false if the socket
        /// cannot be opened or the send throws.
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
                        Console.WriteLine("无法连接打印服务，请检查京东打印组件是否已开启.");
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    Utility.WriteLine(ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// 面单模板打印核心数据接口
        /// </summary>
        /// <param name="taskId">打印任务ID</param>
        /// <param name="printJson">打印参数及数据</param>
        /// <param name="preview">是否预览</param>
        /// <returns></returns>
        public static bool SendToPrint(string taskId, JsonObject printJson, bool preview)
        {
            // Builds {orderType, key, parameters}, with orderType PRE_View for a preview and PRINT
            // otherwise. The order goes out through Send, so it shares Send's lock, its reconnect
            // and its false-on-failure result.
            JsonObject reqData = new JsonObject();
            if (preview)
            {
                reqData.Put("orderType", "PRE_View");
            }
            else
            {
                reqData.Put("orderType", "PRINT");
            }
            reqData.Put("key", taskId);
            reqData.Put("parameters", printJson);

            return Send(reqData.ToString());
        }

        /// <summary>
        /// Shows the call order a real print needs: InitLibrary, then Connect, then SendToPrint.
        /// printData is an array of opaque strings passed through unchanged, and customData is an
        /// array of per-order fields for the custom template.
        /// </summary>
        public static void TestPrint()
        {
            JsonObject printJson = new JsonObject();
            printJson.Put("printName", "Microsoft Print to PDF");
            printJson.Put("offsetTop", 0);
            printJson.Put("offsetLeft", 0);
            printJson.Put("tempUrl", "https://storage.360buyimg.com/print-tmpl/template-2fcfec4f-cb88-4275-b4b3-4d36ce2a94c4.1619443474180.txt");
            printJson.Put("customTempUrl", "https://storage.360buyimg.com/jdl-template/custom-082b02e9-a5c9-4971-b84b-fefa589f8de1.1621646908460.txt");
            printJson.Put("customTempUrl", "https://storage.360buyimg.com/jdl-template/custom-082b02e9-a5c9-4971-b84b-fefa589f8de1.1621649324991.txt");

            JsonArray printData = new JsonArray();
            string sampleData = ("/Z9UqyNHS9fRUt44WYxOZ4UnXKsc78VdsbvHzYSVbrn5O9K9DtcwSGr4P1tkGUbye7+9j+62y3LsGNdLeOeSgBa2pBx1kltNrRHRwGOruMyDf4Fl8uiJsdLDTAvqUqP1vmTh54LXT4kt23Fucc03gywfNwEHDUsfDe2tNmOaOUr4jDOEZeKxOcmu1shC5A/y2C3+srQkav19fvy0GwW9P7YksnejLTyOpQtjZcEQ+T5BHXhLdbM23BL+rEUkYK/d4SPVvHeYwuEXVWinVYTRjr1OfiAiNCkoCLbU6LL4rM6CTnOQUQ3me1Atz4Lejsz2PJ9fphYEaGa9LIm1MxAK0r6r+N4xz9WMS9UDdBRkfaTrbZYuA5p+CKDQG0MiTtWNrC2A8MdhGO2K3Jy2b5GnWWfb9kpnMmg0QMO3zIYZaMbkL/MQUaW/Xq3ho3d/FdbpVDKlsOU6OEkGMI0dEgOppwqoFCikjUMxBF3C0Jts7vKjJOhdBS6xTK3t6pO1NsOhF9M4COf5KNxKiCIlGHX0rIEw1JmeNsteID6dgRL/B6RJvATNK0aNwHh09MFxhGeklWmmFy6Cj/i2MuOcbUQuxNHrV7GAEitO8odOaynuMgtI8Wh4wjyCmaBt/334detYTgYsve9pm085rwxibcZj0twPMRWAPdfxiKlTmy3KT8M+Uyt8SOzZBos3YDG9K09ivCT9K8jsSwPli52MaGE63Yh+qHD+l97pm1JGW2n0tXphUpK7QkvpZobt5msjKPCH8yG8ELNnt/KpuUrXh1ZcFc5gqw6P1T48K3kjqdVWLSgD5chyLzgsKkawDdv940L5v3JoNxGKRw9Kc/A49o64oySLe0qWXteTaHt9LXMfMfCvcXT0gnm5UWxL4eTC93NWVkVzmZnc/BRWRqAKf1TtmLb9mU5q/yOJ/mdwF7FIMpVPuPmFQWfU3/orrMyEYCplIWLR2duRBpveXlC5tfJOS4tO8XTKKQlbHugKFDdLoHmovZo8cmu6+EPoRViO3w6I");
            printData.Add(sampleData);
            printJson.Put("printData", printData);

            JsonArray customData = new JsonArray();
            JsonObject customItem = new JsonObject();
            customItem.Put("orderNo", "185324215600");
            customItem.Put("OrderNick", "我爱中国520");
            customItem.Put("OrderWareExplain1", "iPhone苹果手机");
            customData.Add(customItem);
            printJson.Put("customData", customData);

            InitLibrary();
            Connect();
            // The task key takes the form of a 17-digit yyyyMMddHHmmssfff timestamp followed by
            // :1-1.
            var TaskGroupID = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            string taskId = string.Format("{0}:{1}-{2}", TaskGroupID, 1, 1);
            SendToPrint(taskId, printJson, false);
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        /// <returns></returns>
        public static bool Close()
        {
            // Closes only an open socket and keeps the instance, so Connect can reopen it. Returns
            // true even when there was nothing to close.
            try
            {
                if (webSocket != null && webSocket.IsAlive)
                {
                    webSocket.Close();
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
        /// Closes first and then drops the socket, so the next InitLibrary builds a new one with
        /// fresh handlers.
        /// </summary>
        public static void Dispose()
        {
            JDPrinterManager.Close();
            webSocket = null;
        }
    }

    /// <summary>
    /// Collects the waybill codes pushed for one group. Completed returns true only while the list
    /// holds no codes.
    /// </summary>
    class JDWaybillCodeGroup
    {
        private List<string> waybillCodeList = new List<string>();

        public void PushWaybillCode(string waybillCode)
        {
            waybillCodeList.Add(waybillCode);
        }

        public bool Completed()
        {
            return waybillCodeList.Count <= 0;
        }
    }
}
