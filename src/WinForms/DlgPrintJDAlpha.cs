/*
 * Creates, cancels and prints JD waybills for the carrier given by a JDAlphaBase. The constructor
 * reads the JSON options once, from the user setting or else the system setting, and chooses the
 * shop whose session key every JdClient uses. CreateWaybills first looks up the signed service
 * record that matches the carrier's AlphaCode, then sends one request per order. ResultError turns
 * both transport errors and a non-zero statusCode into a message, or returns null on success.
 * Print loads the carrier's FastReport file, preferring a copy specific to the organization, and
 * feeds it the forms that ReBuildForm produces.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;
using Evmenia.DranoNo.Windows.Trans;
using FastReport;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 京东无界电子面单：用京东店铺授权按商家编码（JdAlphaELogisticsOption 的 VenderCode）取号、回收，
    /// 用该快递公司的 FastReport 面单（JDAlphaBase.GetReportFile）打印
    /// </summary>
    public class DlgPrintJDAlpha : DlgPrintExpressBase
    {
        /// <summary>
        /// Supplies the carrier's Name, CpCode, AlphaCode, report file and per-message print form.
        /// </summary>
        private readonly JDAlphaBase alphaServer;
        /// <summary>
        /// Parsed once in the constructor. If parsing fails it stays empty, and then VenderCode is
        /// empty.
        /// </summary>
        private readonly JsonObject option = new JsonObject();
        /// <summary>
        /// Resolved once in the constructor, so every create and cancel acts as the same shop.
        /// </summary>
        private readonly string sessionKey;

        public DlgPrintJDAlpha(JDAlphaBase alphaServer, List<ExpressMessage> ds)
            : base(ds)
        {
            this.alphaServer = alphaServer;
            Text = alphaServer.Name + "京东无界电子面单";
            // The user setting wins. The system setting is read only when the user's value is null
            // or empty.
            string value = UserSetting.JdAlphaELogisticsOption;
            if (string.IsNullOrEmpty(value))
            {
                value = AppCache.GetSystemSettingValue("JdAlphaELogisticsOption", string.Empty);
            }
            try
            {
                // A parse error is only logged, so the window still opens.
                option.Import(new JsonTextReader(new StringReader(value)));
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
            }
            // 统一面单用设置里的店铺，否则用订单所在的京东店铺
            string nick = ds.Count > 0 ? ds[0].SellerNick : null;
            // The first order's shop is used unless UniformIdentity is true and OtherShop is set.
            // Text other than true or false makes bool.Parse throw out of the constructor.
            if (option.Contains("UniformIdentity") && bool.Parse(option["UniformIdentity"].ToString()) && option.Contains("OtherShop"))
            {
                nick = option["OtherShop"].ToString();
            }
            sessionKey = Utility.GetSessionKey(nick);
        }

        protected override string CpCode
        {
            get { return alphaServer.CpCode; }
        }

        private string VenderCode
        {
            // Missing key gives an empty string, which is sent as vendorCode.
            get { return option.Contains("VenderCode") ? option["VenderCode"].ToString() : string.Empty; }
        }

        /// <summary>
        /// Null or empty text gives an empty object instead of throwing.
        /// </summary>
        private static JsonObject Parse(string text)
        {
            JsonObject o = new JsonObject();
            if (!string.IsNullOrEmpty(text))
            {
                o.Import(new JsonTextReader(new StringReader(text)));
            }
            return o;
        }

        // resultInfo 里 statusCode 为 0 表示成功
        private static string ResultError(Jd.Api.JdResponse rsp, string resultInfo, out JsonObject result)
        {
            result = null;
            if (rsp == null || rsp.IsError)
            {
                return rsp == null ? "京东接口无应答" : rsp.ErrCode + "," + (rsp.SubErrMsg ?? rsp.ErrMsg);
            }
            result = Parse(resultInfo);
            if (!"0".Equals(Convert.ToString(result["statusCode"])))
            {
                return Convert.ToString(result["statusMessage"]);
            }
            return null;
        }

        /// <summary>
        /// Null parts become empty strings, so every key is always present. The town is sent as
        /// countryName.
        /// </summary>
        private static JsonObject Address(string province, string city, string town, string address, string name, string tel, string mobile)
        {
            JsonObject o = new JsonObject();
            o.Put("provinceName", province ?? string.Empty);
            o.Put("cityName", city ?? string.Empty);
            o.Put("countryName", town ?? string.Empty);
            o.Put("address", address ?? string.Empty);
            o.Put("contact", name ?? string.Empty);
            o.Put("phone", tel ?? string.Empty);
            o.Put("mobile", mobile ?? string.Empty);
            return o;
        }

        protected override Dictionary<ExpressMessage, string> CreateWaybills(List<ExpressMessage> list)
        {
            Dictionary<ExpressMessage, string> result = new Dictionary<ExpressMessage, string>();
            // One client serves the whole batch.
            JdClient client = new JdClient(sessionKey);
            // 该快递公司已开通的网点
            Jd.Api.Request.LdopAlphaProviderSignSuccessRequest signReq = new Jd.Api.Request.LdopAlphaProviderSignSuccessRequest();
            signReq.vendorCode = VenderCode;
            Jd.Api.Response.LdopAlphaProviderSignSuccessResponse signRsp = client.Request(signReq);
            JsonObject signs;
            // If the signed-service lookup fails, its error is given to every message in the
            // batch.
            string error = ResultError(signRsp, signRsp == null ? null : signRsp.resultInfo, out signs);
            JsonObject branch = null;
            if (error == null)
            {
                JsonArray data = signs["data"] as JsonArray;
                // Stops at the first record whose providerCode equals AlphaCode, because the loop
                // condition tests branch == null.
                for (int i = 0; data != null && i < data.Count && branch == null; i++)
                {
                    JsonObject item = data.GetObject(i);
                    if (alphaServer.AlphaCode.Equals(Convert.ToString(item["providerCode"])))
                    {
                        branch = item;
                    }
                }
                if (branch == null)
                {
                    error = "尚未开通" + alphaServer.Name + "京东无界电子面单";
                }
            }
            // Every message gets an entry: the shared error, or its own result.
            foreach (ExpressMessage msg in list)
            {
                if (error != null)
                {
                    result[msg] = error;
                    continue;
                }
                JsonObject content = new JsonObject();
                // Asks for one waybill per order with no guarantee, volume 0 and shouldPayMoney 0.
                content.Put("waybillType", 1);
                content.Put("waybillCount", 1);
                content.Put("providerCode", alphaServer.AlphaCode);
                // Branch and settlement codes are copied from the matched sign record.
                content.Put("branchCode", branch["branchCode"]);
                content.Put("settlementCode", branch["settlementCode"]);
                content.Put("salePlatform", "0010001");
                content.Put("platformOrderNo", msg.OrderId);
                content.Put("vendorCode", VenderCode);
                content.Put("vendorName", msg.SellerNick);
                content.Put("vendorOrderCode", msg.OrderId);
                // Strips "KG" and parses the rest. For example, "2KG" is sent as 2.
                content.Put("weight", Utility.ParseDouble((msg.Weight ?? string.Empty).Replace("KG", string.Empty).Trim()));
                content.Put("volume", 0);
                content.Put("payType", 0);
                content.Put("goodsMoney", Utility.ParseDouble(msg.OrderPayment));
                content.Put("shouldPayMoney", 0);
                content.Put("needGuarantee", false);
                content.Put("guaranteeMoney", 0);
                content.Put("fromAddress", Address(msg.SenderProvince, msg.SenderCity, msg.SenderTown, msg.SenderAddress, msg.SenderName, msg.SenderTel, msg.SenderMobile));
                content.Put("toAddress", Address(msg.ReceiverProvince, msg.ReceiverCity, msg.ReceiverTown, msg.ReceiverAddress, msg.ReceiverName, msg.ReceiverTel, msg.ReceiverMobile));
                Jd.Api.Request.LdopAlphaWaybillReceiveRequest req = new Jd.Api.Request.LdopAlphaWaybillReceiveRequest();
                req.content = content.ToString();
                // One request per order, so a failure affects only that order.
                Jd.Api.Response.LdopAlphaWaybillReceiveResponse rsp = client.Request(req);
                JsonObject info;
                string err = ResultError(rsp, rsp == null ? null : rsp.resultInfo, out info);
                if (err == null)
                {
                    JsonObject data = info["data"] as JsonObject;
                    JsonArray codes = data == null ? null : data["waybillCodeList"] as JsonArray;
                    if (codes != null && codes.Count > 0)
                    {
                        // Only the first code is kept, matching waybillCount 1.
                        msg.ExpressCode = Convert.ToString(codes[0]);
                    }
                    else
                    {
                        err = "京东未返回运单号";
                    }
                }
                result[msg] = err;
            }
            return result;
        }

        protected override string CancelWaybill(ExpressMessage msg)
        {
            JsonObject content = new JsonObject();
            content.Put("providerCode", alphaServer.AlphaCode);
            content.Put("waybillCode", msg.ExpressCode);
            content.Put("platformOrderNo", msg.OrderId);
            content.Put("operatorName", Utility.Ticket.UserName);
            // The operator time comes from AppCache.SystemTime, formatted to the second.
            content.Put("operatorTime", AppCache.SystemTime.ToString("yyyy-MM-dd HH:mm:ss"));
            Jd.Api.Request.LdopAlphaWaybillUnbindRequest req = new Jd.Api.Request.LdopAlphaWaybillUnbindRequest();
            req.content = content.ToString();
            // Uses a new client for each cancel, because the base calls this once per message.
            Jd.Api.Response.LdopAlphaWaybillUnbindResponse rsp = new JdClient(sessionKey).Request(req);
            JsonObject info;
            return ResultError(rsp, rsp == null ? null : rsp.resultInfo, out info);
        }

        protected override bool Print(List<ExpressMessage> list, string printer, bool preview)
        {
            string file = alphaServer.GetReportFile();
            // Tries the organization's copy first. For example, "a.frx" becomes "a_" + OrganId +
            // ".frx", and the plain file is used when that copy does not exist.
            string path = Application.StartupPath + "/Reports/" + file.Replace(".frx", "_" + Utility.Ticket.OrganId + ".frx");
            if (!File.Exists(path))
            {
                path = Application.StartupPath + "/Reports/" + file;
            }
            if (!File.Exists(path))
            {
                MessageBox.Show("无法加载报表文件：" + file);
                return false;
            }
            List<ExpressMessage> forms = new List<ExpressMessage>();
            foreach (ExpressMessage msg in list)
            {
                // The report is fed the forms from ReBuildForm, not the messages themselves.
                forms.Add(alphaServer.ReBuildForm(msg));
            }
            using (Report report = new Report())
            {
                report.Load(path);
                // Templates read the data under the name "ExpressForm".
                report.RegisterData(forms, "ExpressForm");
                try
                {
                    if (preview)
                    {
                        report.Show();
                    }
                    else
                    {
                        // A real print prepares the report and sends it to the chosen printer. A
                        // preview only shows it.
                        report.Prepare();
                        PrinterSettings settings = new PrinterSettings();
                        settings.PrinterName = printer;
                        report.PrintPrepared(settings);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("打印时错误：" + ex.Message);
                    return false;
                }
            }
            return true;
        }
    }
}
