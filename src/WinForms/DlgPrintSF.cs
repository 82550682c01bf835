/*
 * Issues SF Express waybills by posting one XML Order per message to SFApi, cancels them, and
 * prints them with a GDI report. All settings come from the JSON in
 * UserSetting.SFELogisticsOption, parsed once into option in the constructor. A parse failure is
 * only logged, leaving option empty, so every Option lookup returns an empty string and the
 * defaults apply. CreateWaybills fills ExtendData with product type, payment and added services,
 * and Print supplies the same defaults for messages that lack it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 顺丰电子面单（直连顺丰 BSP）：按 UserSetting.SFELogisticsOption 下单、取消，GDI 打印顺丰面单
    /// </summary>
    public class DlgPrintSF : DlgPrintExpressBase
    {
        private readonly JsonObject option = new JsonObject();

        public DlgPrintSF(List<ExpressMessage> ds)
            : base(ds)
        {
            Text = "顺丰电子面单";
            ShowPreview = false;
            try
            {
                option.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.SFELogisticsOption)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
        }

        protected override string CpCode
        {
            get { return "SF"; }
        }

        private string Option(string key)
        {
            // Returns an empty string for missing or null keys, so callers can test Length without
            // null checks.
            return option.Contains(key) && option[key] != null ? option[key].ToString() : string.Empty;
        }

        protected override Dictionary<ExpressMessage, string> CreateWaybills(List<ExpressMessage> list)
        {
            Dictionary<ExpressMessage, string> result = new Dictionary<ExpressMessage, string>();
            // Optional Sender object from the settings; each sender field below prefers it over
            // the message's own sender data.
            JsonObject sender = option.Contains("Sender") ? option["Sender"] as JsonObject : null;
            // Product type defaults to "1" when the setting is empty; Print applies the same
            // default to reprinted messages.
            string type = Option("Type").Length > 0 ? Option("Type") : "1";
            foreach (ExpressMessage msg in list)
            {
                XElement order = new XElement("Order",
                    new XAttribute("orderid", msg.OrderId),
                    new XAttribute("express_type", type),
                    new XAttribute("j_company", Sender(sender, "Company", msg.SenderOrgan)),
                    new XAttribute("j_contact", Sender(sender, "Name", msg.SenderName)),
                    new XAttribute("j_tel", Sender(sender, "Tel", msg.SenderTel)),
                    new XAttribute("j_mobile", Sender(sender, "Mobile", msg.SenderMobile)),
                    new XAttribute("j_province", Sender(sender, "Province", msg.SenderProvince)),
                    new XAttribute("j_city", Sender(sender, "City", msg.SenderCity)),
                    new XAttribute("j_county", Sender(sender, "Town", msg.SenderTown)),
                    new XAttribute("j_address", Sender(sender, "Address", msg.SenderAddress)),
                    new XAttribute("d_contact", msg.ReceiverName ?? string.Empty),
                    new XAttribute("d_tel", msg.ReceiverTel ?? string.Empty),
                    new XAttribute("d_mobile", msg.ReceiverMobile ?? string.Empty),
                    new XAttribute("d_province", msg.ReceiverProvince ?? string.Empty),
                    new XAttribute("d_city", msg.ReceiverCity ?? string.Empty),
                    new XAttribute("d_county", msg.ReceiverTown ?? string.Empty),
                    new XAttribute("d_address", msg.ReceiverAddress ?? string.Empty),
                    new XAttribute("parcel_quantity", "1"),
                    new XAttribute("pay_method", "1"),
                    new XAttribute("custid", Option("Account")),
                    new XAttribute("remark", Remark(msg)),
                    new XElement("Cargo", new XAttribute("name", Option("WareKey").Length > 0 ? Option("WareKey") : "物品")));
                string error;
                // Each message is posted separately, so a failure for one message does not stop
                // the rest.
                XElement response = SFApi.PostOrder(Option("PartnerId"), Option("Pwd"), order, out error);
                if (response != null)
                {
                    // Waybill number and origin/destination codes are read from attributes of the
                    // response element; a missing attribute casts to null.
                    msg.ExpressCode = (string)response.Attribute("mailno");
                    msg.SenderSite = (string)response.Attribute("origincode");
                    msg.ReceiverSite = (string)response.Attribute("destcode");
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data["express_type"] = type;
                    data["pay_method"] = "1";
                    data["addeds"] = new List<SFAddedService>();
                    msg.ExtendData = data;
                }
                // The error text from PostOrder is recorded for every message, whether or not a
                // response came back.
                result[msg] = error;
            }
            return result;
        }

        private static string Sender(JsonObject sender, string key, string fallback)
        {
            // A configured value wins only if it is non-empty, so an empty string in the settings
            // still falls back to the message's field, and a null fallback becomes an empty
            // string.
            if (sender != null && sender.Contains(key) && !string.IsNullOrEmpty(Convert.ToString(sender[key])))
            {
                return sender[key].ToString();
            }
            return fallback ?? string.Empty;
        }

        // 备注区：空白、买家留言、卖家备注、两者、自定义内容（"Custom:文字"）
        private string Remark(ExpressMessage msg)
        {
            string area = Option("Area");
            switch (area)
            {
                case "BuyerMessage":
                    return msg.BuyerMessage ?? string.Empty;
                case "OrderNote":
                    return msg.OrderNote ?? string.Empty;
                case "BuyerMessageOrderNote":
                    // Joins with a space and trims, so no stray space remains when only one part
                    // is present: a null message with note "Fragile" gives "Fragile".
                    return (msg.BuyerMessage + " " + msg.OrderNote).Trim();
                default:
                    // A missing Area gives an empty string here; "Custom:" is seven characters, so
                    // "Custom:Handle with care" yields "Handle with care".
                    return area.StartsWith("Custom:") ? area.Substring(7) : string.Empty;
            }
        }

        protected override string CancelWaybill(ExpressMessage msg)
        {
            SfOrderCancelResponse response = SFApi.CancelOrder(Option("PartnerId"), Option("Pwd"), msg.OrderId, msg.ExpressCode);
            // Null means success; otherwise the code and message are joined with a comma.
            return response.IsError ? response.ErrorCode + "," + response.ErrorMessage : null;
        }

        protected override bool Print(List<ExpressMessage> list, string printer, bool preview)
        {
            foreach (ExpressMessage msg in list)
            {
                // 以前取的号重打时没有产品和付款信息，按设置补上
                if (msg.ExtendData == null)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data["express_type"] = Option("Type").Length > 0 ? Option("Type") : "1";
                    data["pay_method"] = "1";
                    data["addeds"] = new List<SFAddedService>();
                    msg.ExtendData = data;
                }
            }
            // The extended report is chosen when Height is "FM210" or Extend210 is "True",
            // compared case-sensitively; both report types receive the account setting.
            CustomPrintSF report = "FM210".Equals(Option("Height")) || "True".Equals(Option("Extend210"))
                ? new CustomPrintSFExtend210(list, Option("Account"))
                : new CustomPrintSF(list, Option("Account"));
            return report.Print(printer);
        }
    }
}
