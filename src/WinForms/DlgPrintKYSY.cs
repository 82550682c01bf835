/*
 * Handles KY express waybills using the options saved in UserSetting.KYSYELogisticsOption.
 * CreateWaybills builds one JSON order per message, posts the whole batch in a single
 * KYSYUtil.PostOrders call, and matches the replies back by OrderId. A reply's sort code is stored
 * as ReceiverSite. Cancel does nothing remote and always succeeds. Print chooses the 210 or 136
 * template from the Height option and registers the messages directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using FastReport;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 跨越速运电子面单（直连跨越开放平台）：按 UserSetting.KYSYELogisticsOption 下单取号，
    /// 用 Reports/rptExpressKysy{136|210}[_组织].frx 打印
    /// </summary>
    public class DlgPrintKYSY : DlgPrintExpressBase
    {
        /// <summary>
        /// Parsed once in the constructor. If parsing fails it stays empty, and every Option lookup
        /// then returns "".
        /// </summary>
        private readonly JsonObject option = new JsonObject();

        public DlgPrintKYSY(List<ExpressMessage> ds)
            : base(ds)
        {
            Text = "跨越速运电子面单";
            try
            {
                option.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.KYSYELogisticsOption)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        protected override string CpCode
        {
            // Fixed code, so the remembered printer key is "E-KYSY".
            get { return "KYSY"; }
        }

        private string Option(string key)
        {
            // Returns "" for a missing key or a null value, so callers can test Length.
            return option.Contains(key) && option[key] != null ? option[key].ToString() : string.Empty;
        }

        protected override Dictionary<ExpressMessage, string> CreateWaybills(List<ExpressMessage> list)
        {
            // Every order goes into one array and one request.
            JsonArray orders = new JsonArray();
            foreach (ExpressMessage msg in list)
            {
                JsonObject order = new JsonObject();
                order.Put("orderid", msg.OrderId);
                order.Put("sendcompany", msg.SenderOrgan ?? string.Empty);
                order.Put("sendname", msg.SenderName ?? string.Empty);
                order.Put("sendphone", msg.SenderMobile ?? string.Empty);
                order.Put("sendtel", msg.SenderTel ?? string.Empty);
                order.Put("sendadd", msg.SenderProvince + msg.SenderCity + msg.SenderTown + msg.SenderAddress);
                order.Put("monthcardno", Option("MonthCardNo"));
                order.Put("sendnumber", "1");
                // An empty weight is sent as "1". Otherwise "KG" is stripped, so "3KG" becomes
                // "3".
                order.Put("weight", string.IsNullOrEmpty(msg.Weight) ? "1" : msg.Weight.Replace("KG", string.Empty).Trim());
                // Falls back to the fixed goods text when WareKey is empty.
                order.Put("sendthings", Option("WareKey").Length > 0 ? Option("WareKey") : "物品");
                order.Put("servicemode", Option("ServiceMode"));
                order.Put("paytype", "寄付");
                order.Put("remark", msg.OrderNote ?? string.Empty);
                order.Put("receiptname", msg.ReceiverName ?? string.Empty);
                order.Put("receiptphone", msg.ReceiverMobile ?? string.Empty);
                order.Put("receiptel", msg.ReceiverTel ?? string.Empty);
                order.Put("receipadd", msg.ReceiverProvince + msg.ReceiverCity + msg.ReceiverTown + msg.ReceiverAddress);
                order.Put("receipcompany", string.Empty);
                order.Put("orderChannel", "TB");
                orders.Add(order);
            }
            // Replies are keyed by OrderId, and the loop below looks each message up by that key.
            Dictionary<string, KYSYOrderResponse> responses = KYSYUtil.PostOrders(Option("ClientId"), orders);
            Dictionary<ExpressMessage, string> result = new Dictionary<ExpressMessage, string>();
            foreach (ExpressMessage msg in list)
            {
                KYSYOrderResponse response;
                if (!responses.TryGetValue(msg.OrderId, out response))
                {
                    result[msg] = "跨越速运未返回该订单";
                }
                else if (response.IsError || string.IsNullOrEmpty(response.WaybillCode))
                {
                    // An error reply shows code,message. A reply without an error but with no
                    // number gets its own message.
                    result[msg] = response.IsError ? response.ErrorCode + "," + response.ErrorMessage : "跨越速运未返回运单号";
                }
                else
                {
                    msg.ExpressCode = response.WaybillCode;
                    // 分拣码印在面单的目的站位置
                    if (response.Result != null && response.Result.Contains("msortcode"))
                    {
                        msg.ReceiverSite = Convert.ToString(response.Result["msortcode"]);
                    }
                    result[msg] = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Returning null makes the base clear the number and call UpdateCanceled, with no request
        /// to the carrier.
        /// </summary>
        protected override string CancelWaybill(ExpressMessage msg)
        {
            // 跨越速运的面单号未揽收即失效，只在本机作废
            return null;
        }

        protected override bool Print(List<ExpressMessage> list, string printer, bool preview)
        {
            // Uses the 210 template only when Height is exactly "210". Any other value uses 136,
            // and the organization's copy is preferred.
            string file = "rptExpressKysy" + ("210".Equals(Option("Height")) ? "210" : "136") + ".frx";
            string path = Application.StartupPath + "/Reports/" + file.Replace(".frx", "_" + Utility.Ticket.OrganId + ".frx");
            if (!System.IO.File.Exists(path))
            {
                path = Application.StartupPath + "/Reports/" + file;
            }
            if (!System.IO.File.Exists(path))
            {
                MessageBox.Show("无法加载报表文件：" + file);
                return false;
            }
            using (Report report = new Report())
            {
                report.Load(path);
                // Unlike the JD form, the messages themselves are the report data.
                report.RegisterData(list, "ExpressForm");
                try
                {
                    if (preview)
                    {
                        report.Show();
                    }
                    else
                    {
                        report.Prepare();
                        PrinterSettings settings = new PrinterSettings();
                        settings.PrinterName = printer;
                        report.PrintPrepared(settings);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown, and false is returned so nothing is marked printed.
                    MessageBox.Show("打印时错误：" + ex.Message);
                    return false;
                }
            }
            return true;
        }
    }
}
