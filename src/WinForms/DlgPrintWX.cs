/*
 * Issues WeChat Channels store e-waybills, cancels them, and prints them through the store's local
 * print component. The constructor resolves the shop id sent with every call: it comes from the
 * server when that has a uniform identity and a positive ShopId, otherwise from the cached status
 * of the first message's seller, and with neither it stays null. CreateWaybills looks up the first
 * account, then pre-creates and creates one waybill per message, storing its e-waybill order id
 * and print info in waybills. CancelWaybill and Print read only that dictionary, so they work only
 * for waybills created by this dialog instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.WX;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 微信小店电子面单：用店铺的电子面单账号（第一个可用网点）预取号、取号、取消，
    /// 把取号返回的打印信息交给微信小店打印组件（WXPrinterManager）打印
    /// </summary>
    public class DlgPrintWX : DlgPrintExpressBase
    {
        private readonly WXBase wxServer;
        private readonly string shopId;
        // 取号时记下的微信电子面单单号和打印信息，按运单号
        private readonly Dictionary<string, string[]> waybills = new Dictionary<string, string[]>();

        public DlgPrintWX(WXBase wxServer, List<ExpressMessage> ds)
            : base(ds)
        {
            this.wxServer = wxServer;
            Text = wxServer.Name + "微信小店电子面单";
            if (wxServer.UniformIdentity && wxServer.ShopId > 0)
            {
                shopId = wxServer.ShopId.ToString();
            }
            else if (ds.Count > 0)
            {
                TaobaoStatus status = AppCache.FindTaobaoStatus(ds[0].SellerNick);
                // A seller with no cached status gets an empty shop id.
                shopId = status == null ? string.Empty : status.UserId.ToString();
            }
        }

        protected override string CpCode
        {
            get { return wxServer.CpCode; }
        }

        // 调用接口，出错时返回 null 并给出原因
        private JsonObject Request(string path, JsonObject body, out string error)
        {
            // Checks run in order: HTTP status, then JSON parsing, then the API's own error. Error
            // stays null only when all three pass and the parsed response is returned.
            error = null;
            NameValueCollection nvc = new NameValueCollection();
            // Every request passes the shop id under "shopid".
            nvc.Add("shopid", shopId);
            ResponseResult result = WXUtil.RequestApi(path, nvc, body);
            if (!result.Status.Equals(HttpStatusCode.OK))
            {
                error = "微信小店接口访问失败：" + result.Status;
                return null;
            }
            JsonObject response = new JsonObject();
            try
            {
                response.Import(new JsonTextReader(new StringReader(result.Text)));
            }
            catch (Exception ex)
            {
                error = "微信小店返回数据异常：" + ex.Message;
                return null;
            }
            ResponseError err = WXUtil.ParseError(response);
            if (err != null)
            {
                error = err.Message;
                return null;
            }
            return response;
        }

        private static JsonObject Address(string name, string mobile, string province, string city, string county, string address)
        {
            // Null fields become empty strings so the JSON carries every key.
            JsonObject o = new JsonObject();
            o.Put("name", name ?? string.Empty);
            o.Put("mobile", mobile ?? string.Empty);
            o.Put("province", province ?? string.Empty);
            o.Put("city", city ?? string.Empty);
            o.Put("county", county ?? string.Empty);
            o.Put("address", address ?? string.Empty);
            return o;
        }

        protected override Dictionary<ExpressMessage, string> CreateWaybills(List<ExpressMessage> list)
        {
            Dictionary<ExpressMessage, string> result = new Dictionary<ExpressMessage, string>();
            // 该快递公司第一个可用的电子面单账号
            JsonObject query = new JsonObject();
            query.Put("delivery_id", wxServer.WpCode);
            query.Put("need_balance", true);
            // Asks for up to 100 accounts, although only the first returned one is used.
            query.Put("limit", 100);
            string error;
            JsonObject accounts = Request("/channels/ec/logistics/ewaybill/biz/account/get", query, out error);
            JsonObject account = null;
            JsonArray accountList = accounts == null ? null : accounts["account_list"] as JsonArray;
            // The loop stops at the first entry; a missing or empty account_list leaves account
            // null.
            for (int i = 0; accountList != null && i < accountList.Count && account == null; i++)
            {
                account = accountList.GetObject(i);
            }
            // A failed request keeps its own message; otherwise a missing account means the
            // service is not opened. Either way every message gets the same error and no orders
            // are sent.
            if (error == null && account == null)
            {
                error = "尚未开通" + wxServer.Name + "微信小店电子面单";
            }
            foreach (ExpressMessage msg in list)
            {
                if (error != null)
                {
                    result[msg] = error;
                    continue;
                }
                JsonObject order = new JsonObject();
                order.Put("delivery_id", wxServer.WpCode);
                // The site code comes from the chosen account's site_info object.
                order.Put("site_code", (account["site_info"] as JsonObject)["site_code"]);
                order.Put("ewaybill_acct_id", account["acct_id"]);
                // The mobile number falls back to the landline when empty, for sender and receiver
                // alike.
                order.Put("sender", Address(msg.SenderName, string.IsNullOrEmpty(msg.SenderMobile) ? msg.SenderTel : msg.SenderMobile, msg.SenderProvince, msg.SenderCity, msg.SenderTown, msg.SenderAddress));
                order.Put("receiver", Address(msg.ReceiverName, string.IsNullOrEmpty(msg.ReceiverMobile) ? msg.ReceiverTel : msg.ReceiverMobile, msg.ReceiverProvince, msg.ReceiverCity, msg.ReceiverTown, msg.ReceiverAddress));
                JsonObject goods = new JsonObject();
                // Goods are sent as a single line with count 1, using the order's ware description
                // or a generic name.
                goods.Put("good_name", string.IsNullOrEmpty(msg.OrderWareExplain) ? "商品" : msg.OrderWareExplain.Trim());
                goods.Put("good_count", 1);
                JsonArray goodsList = new JsonArray();
                goodsList.Add(goods);
                JsonObject ecOrder = new JsonObject();
                // Prefers the original order id and falls back to OrderId.
                ecOrder.Put("ec_order_id", string.IsNullOrEmpty(msg.OriginalOrderId) ? msg.OrderId : msg.OriginalOrderId);
                ecOrder.Put("goods_list", goodsList);
                JsonArray ecOrders = new JsonArray();
                ecOrders.Add(ecOrder);
                order.Put("ec_order_list", ecOrders);
                order.Put("shop_id", shopId);
                string err;
                JsonObject pre = Request("/channels/ec/logistics/ewaybill/biz/order/precreate", order, out err);
                if (pre != null)
                {
                    // The pre-create id is added to the same order body, which create then
                    // resends.
                    order.Put("ewaybill_order_id", pre["ewaybill_order_id"]);
                    JsonObject created = Request("/channels/ec/logistics/ewaybill/biz/order/create", order, out err);
                    if (created != null)
                    {
                        msg.ExpressCode = Convert.ToString(created["waybill_id"]);
                        // Index 0 holds the e-waybill order id needed for cancellation; index 1
                        // holds the print info passed to the print component.
                        waybills[msg.ExpressCode] = new string[] { Convert.ToString(pre["ewaybill_order_id"]), Convert.ToString(created["print_info"]) };
                    }
                }
                // err holds the last failure: if pre-create fails, create is skipped, and after
                // two successes err is null.
                result[msg] = err;
            }
            return result;
        }

        protected override string CancelWaybill(ExpressMessage msg)
        {
            string[] info;
            // Waybills not created in this dialog instance, such as those from an earlier session,
            // have no stored order id and cannot be cancelled here.
            if (!waybills.TryGetValue(msg.ExpressCode, out info))
            {
                return "请在取号的窗口里取消该面单";
            }
            JsonObject body = new JsonObject();
            body.Put("ewaybill_order_id", info[0]);
            body.Put("delivery_id", wxServer.WpCode);
            body.Put("waybill_id", msg.ExpressCode);
            string error;
            // Only the error matters; the response body is discarded.
            Request("/channels/ec/logistics/ewaybill/biz/order/cancel", body, out error);
            return error;
        }

        protected override bool Print(List<ExpressMessage> list, string printer, bool preview)
        {
            WXPrinterManager.InitLibrary();
            // On failure the user is shown the install dialog and nothing is printed.
            if (!WXPrinterManager.Connect() || !WXPrinterManager.TestConnect())
            {
                MessageBox.Show("检测失败，请先安装并打开微信小店打印组件.");
                new DlgInstallWxPrint().ShowDialog(this);
                return false;
            }
            JsonArray tasks = new JsonArray();
            for (int i = 0; i < list.Count; i++)
            {
                string[] info;
                // One message without stored print info aborts the whole batch before any command
                // is sent.
                if (!waybills.TryGetValue(list[i].ExpressCode, out info))
                {
                    MessageBox.Show("运单号 " + list[i].ExpressCode + " 没有打印信息，请取消后重新生成面单");
                    return false;
                }
                JsonObject task = new JsonObject();
                task.Put("taskID", list[i].ExpressCode);
                task.Put("printInfo", info[1]);
                JsonObject printNum = new JsonObject();
                // Positions are 1-based over the batch: three messages give 1/3, 2/3 and 3/3.
                printNum.Put("curNum", i + 1);
                printNum.Put("sumNum", list.Count);
                task.Put("printNum", printNum);
                tasks.Add(task);
                // Tasks are registered only for real printing and only for messages with a trade,
                // using the waybill number as the task id together with the trade's Tid.
                if (!preview && list[i].Trade != null)
                {
                    WXPrinterManager.RegisterPrintTask(list[i].ExpressCode, CpCode, new List<string> { list[i].ExpressCode }, new List<string> { list[i].Trade.Tid.ToString() });
                }
            }
            JsonObject cmd = new JsonObject();
            cmd.Put("command", preview ? "preview" : "print");
            cmd.Put("version", "2.0");
            // Each command gets a fresh request id, formatted as 32 hex digits without hyphens.
            cmd.Put("requestID", Guid.NewGuid().ToString("N"));
            cmd.Put("printer", printer);
            cmd.Put("taskList", tasks);
            return WXPrinterManager.Send(cmd.ToString());
        }
    }
}
