namespace Evmenia.DranoNo.Windows.WinForms
{
    using Jayrock.Json;
    using Evmenia.DranoNo.DataProviders;
    using Evmenia.DranoNo.DataProviders.Entities;
    using Evmenia.DranoNo.Windows.Entities;
    using Evmenia.DranoNo.Windows.Reports.WLB;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web;
    using System.Web.Security;
    using System.Windows.Forms;
    using Top.Api;
    using Top.Api.Domain;
    using Top.Api.Request;
    using Top.Api.Response;
    using Top.Api.Util;
    using WaybillRequest = Top.Api.Request.CainiaoWaybillIiGetRequest;

    public partial class DlgPrintWLB : BasicForm
    {
        private void OrderCreate(List<DataGridViewRow> rows)
        {
            WaybillBranchAccount selectedItem = this.cmbSite.SelectedItem as WaybillBranchAccount;
            // Computed once for the whole batch. When true, it picks the template below and
            // replaces CpCode with a fixed code while dropping BrandCode, but only where BrandCode
            // is not "default".
            bool flag = selectedItem.CpCode.StartsWith("[新丰网]") || (selectedItem.CpCode.StartsWith("[超享]") && "FWSY".Equals(this.WlbServer.CpCode));
            int num = 0;
            Dictionary<string, List<ExpressMessage>> dictionary = new Dictionary<string, List<ExpressMessage>>();
            for (int j = 0; j < rows.Count; j++)
            {
                ExpressMessage tag = rows[j].Tag as ExpressMessage;
                string orderId = this.GetCellValue(rows[j].Cells["colOrderId"]);
                string mainNo = this.GetCellValue(rows[j].Cells["colMainNo"]);
                tag.OrderId = orderId;
                tag.ExpressCode = mainNo;
                tag.PackageId = this.PackageIdFilter(this.GetCellValue(rows[j].Cells["colPackageId"]));
                this.PushRowDataToForm(rows[j], tag);
                // Rows are grouped by sender name, mobile and telephone. A row with a package id
                // gets a running counter in its key, so each such row lands in a group of its own.
                // Rows without one still share a group with their sender.
                string key = tag.SenderName + "-" + tag.SenderMobile + "-" + tag.SenderTel;
                if (tag.PackageId.Length > 0)
                {
                    num++;
                    key = key + "-" + num;
                }
                // A fresh Guid makes every key unique, so for these carriers each row becomes its
                // own request and nothing is batched.
                if (("SF".Equals(this.WlbServer.ParentCpCode) && !flag) || "CP570969".Equals(this.WlbServer.CpCode))
                {
                    key = key + "-" + Guid.NewGuid().ToString("N");
                }
                if (!dictionary.ContainsKey(key))
                {
                    dictionary[key] = new List<ExpressMessage>();
                }
                dictionary[key].Add(tag);
            }
            // Every request uses the first shipping address of the selected branch, with only the
            // contact taken per order. Requires a selected branch with at least one address.
            WaybillAddress address = selectedItem.ShippAddressCols[0];
            List<ApplyNewRequestData> orders = new List<ApplyNewRequestData>();
            List<ApplyNewRequestData> list3 = new List<ApplyNewRequestData>();
            foreach (string str2 in dictionary.Keys)
            {
                orders.Add(new ApplyNewRequestData());
                foreach (ExpressMessage message2 in dictionary[str2])
                {
                    string str3 = message2.OrderId;
                    string expressCode = message2.ExpressCode;
                    TradeOrderInfoDtoDomain item = new TradeOrderInfoDtoDomain();
                    JsonObject root = new JsonObject();
                    // Entries are copied into a new object so that adding SVC-COD does not modify
                    // the row's ExtendData.
                    if ((message2.ExtendData != null) && (message2.ExtendData is JsonObject))
                    {
                        JsonObject object3 = message2.ExtendData as JsonObject;
                        foreach (string str4 in object3.Names)
                        {
                            root.Put(str4, object3[str4]);
                        }
                    }
                    string productCode = this.BuildProductType();
                    // The COD service is added only when the order has a payment amount. Matches
                    // "COD" or any "COD:" variant.
                    if ("COD".Equals(productCode) || productCode.StartsWith("COD:"))
                    {
                        if (!string.IsNullOrEmpty(message2.OrderPayment))
                        {
                            JsonObject obj3 = new JsonObject();
                            obj3.Put("value", message2.OrderPayment);
                            root.Put("SVC-COD", obj3);
                        }
                    }
                    if (root.Count > 0)
                    {
                        item.LogisticsServices = root.ToString();
                    }
                    item.ObjectId = str3;
                    // The request id must be at most 40 characters with no comma after the first
                    // position, so longer or merged ids are replaced by their MD5 hash. OrderId
                    // below keeps the raw value.
                    if ((item.ObjectId.Length > 40) || (item.ObjectId.IndexOf(",") > 0))
                    {
                        item.ObjectId = Utility.MD5Encode(str3, Encoding.UTF8);
                    }
                    item.OrderId = str3;
                    item.ShopName = message2.SellerNick;
                    if (item.ShopName.StartsWith("EX:微商打单助手("))
                    {
                        item.ShopName = "EX:微商打单助手";
                    }
                    WaybillRequest.OrderInfoDtoDomain domain5 = new WaybillRequest.OrderInfoDtoDomain();
                    string chanel = "TB";
                    TaobaoStatus status = AppCache.FindTaobaoStatus(message2.SellerNick);
                    // A real channel is reported only when this row's order id equals the full
                    // order id list and the trade has a positive Tid. Everything else is OTHERS.
                    // An unknown prefix with a colon is OTHERS, and a plain nick falls back to TB
                    // unless the status says platform 1.
                    if (str3.Equals(message2.AllOrderIds) && (message2.Trade != null) && (message2.Trade.Tid > 0L))
                    {
                        if (!string.IsNullOrEmpty(message2.SellerNick))
                        {
                            if (message2.SellerNick.StartsWith("JD:"))
                            {
                                chanel = "JD";
                            }
                            else if (message2.SellerNick.StartsWith("AL:"))
                            {
                                chanel = "1688";
                            }
                            else if (message2.SellerNick.StartsWith("AS:"))
                            {
                                chanel = "1688";
                            }
                            else if (message2.SellerNick.StartsWith("PD:"))
                            {
                                chanel = "PIN_DUO_DUO";
                            }
                            else if (message2.SellerNick.StartsWith("DY:"))
                            {
                                chanel = "DOU_YIN";
                            }
                            else if (message2.SellerNick.StartsWith("KS:"))
                            {
                                chanel = "KUAI_SHOU";
                            }
                            else if (message2.SellerNick.IndexOf(":") > 0)
                            {
                                chanel = "OTHERS";
                            }
                            else if ((status != null) && (status.Platform == 1))
                            {
                                chanel = "TM";
                            }
                        }
                    }
                    else
                    {
                        chanel = "OTHERS";
                    }
                    domain5.OrderChannelsType = chanel;
                    domain5.TradeOrderList = BuildFullOrderIdList(str3);
                    item.OrderInfo = domain5;
                    WaybillRequest.PackageInfoDtoDomain domain6 = new WaybillRequest.PackageInfoDtoDomain();
                    string packageId = message2.PackageId;
                    // The request needs a package id, so "-1" stands in when there is none.
                    // item.PackageId keeps the raw, possibly empty value.
                    domain6.Id = string.IsNullOrEmpty(packageId) ? "-1" : packageId;
                    item.PackageId = message2.PackageId;
                    List<WaybillRequest.ItemDomain> list5 = new List<WaybillRequest.ItemDomain>();
                    // One item per non-blank line, each with count 1. Names are cut to 128
                    // characters and at most 100 items are sent. With no lines, a single
                    // placeholder item is used.
                    string[] strArray2 = message2[this.wareExplainFormat].ToString().Split(new char[] { '\n' });
                    foreach (string str8 in strArray2)
                    {
                        if (str8.Trim().Length > 0)
                        {
                            WaybillRequest.ItemDomain domain9 = new WaybillRequest.ItemDomain {
                                Count = 1L,
                                Name = str8.Trim()
                            };
                            if (domain9.Name.Length > 128)
                            {
                                domain9.Name = domain9.Name.Substring(0, 128);
                            }
                            list5.Add(domain9);
                            if (list5.Count >= 100)
                            {
                                break;
                            }
                        }
                    }
                    if (list5.Count <= 0)
                    {
                        list5.Add(new WaybillRequest.ItemDomain {
                            Count = 1L,
                            Name = "其他货品"
                        });
                    }
                    domain6.Items = list5;
                    if (!string.IsNullOrEmpty(message2.Weight))
                    {
                        // "1.25KG" becomes 1250. The cast truncates, so anything under 0.001 gives
                        // 0 and no weight is sent.
                        long num2 = (long) (Utility.ParseDecimal(message2.Weight.Replace("KG", string.Empty).Trim()) * 1000M);
                        if (num2 > 0L)
                        {
                            domain6.Weight = new long?(num2);
                        }
                    }
                    if ("SF".Equals(this.WlbServer.ParentCpCode))
                    {
                        domain6.GoodsDescription = "普通货品";
                        if (!string.IsNullOrEmpty(UserSetting.GoodsDescription))
                        {
                            domain6.GoodsDescription = UserSetting.GoodsDescription;
                        }
                    }
                    item.PackageInfo = domain6;
                    WaybillRequest.RecipientInfoDtoDomain domain7 = new WaybillRequest.RecipientInfoDtoDomain();
                    WaybillRequest.AddressDtoDomain domain8 = new WaybillRequest.AddressDtoDomain {
                        Province = message2.ReceiverProvince,
                        City = message2.ReceiverCity,
                        District = message2.ReceiverTown,
                        Detail = message2.ReceiverAddress
                    };
                    domain7.Address = domain8;
                    domain7.Mobile = message2.ReceiverMobile;
                    domain7.Name = message2.ReceiverName;
                    domain7.Phone = message2.ReceiverTel;
                    item.Recipient = domain7;
                    // Masked contact details (containing '*') cannot be used directly. Passing
                    // oaid or caid plus the trade id lets the platform resolve the real recipient.
                    // Without an oaid, nothing is added.
                    if ((message2.Trade != null) && (((domain7.Mobile != null) && domain7.Mobile.Contains("*")) || ((domain7.Phone != null) && domain7.Phone.Contains("*"))))
                    {
                        if (!string.IsNullOrEmpty(message2.Trade.Oaid))
                        {
                            // For these seller prefixes the stored id may be either kind, and
                            // IsCaid decides which field it goes in. Sellers with any other prefix
                            // get no oaid, only the trade id.
                            if (message2.Trade.SellerNick.StartsWith("AS:") || message2.Trade.SellerNick.StartsWith("AL:"))
                            {
                                if (AlibabaUtil.IsCaid(message2.Trade.Oaid))
                                {
                                    domain7.Caid = message2.Trade.Oaid;
                                }
                                else
                                {
                                    domain7.Oaid = message2.Trade.Oaid;
                                }
                            }
                            else if (!message2.Trade.SellerNick.Contains(":"))
                            {
                                domain7.Oaid = message2.Trade.Oaid;
                            }
                            domain7.Tid = message2.Trade.Tid.ToString();
                            string receiverTown = message2.Trade.ReceiverTown;
                            // Town is set only for township-level names ending in 镇 or 乡. domain8
                            // is the same object as domain7.Address, so setting it here still
                            // reaches the request.
                            if (!string.IsNullOrEmpty(receiverTown) && (receiverTown.Trim().EndsWith("镇") || receiverTown.Trim().EndsWith("乡")))
                            {
                                domain8.Town = receiverTown;
                            }
                        }
                    }
                    if (this.cainiaoStdtemplateUrl != null)
                    {
                        item.TemplateUrl = this.cainiaoStdtemplateUrl;
                        if (this.WlbServer.CpCode.Equals("FWSY") && !flag)
                        {
                            item.TemplateUrl = "http://cloudprint.cainiao.com/template/standard/490207/7";
                        }
                    }
                    else
                    {
                        item.TemplateUrl = "http://cloudprint.cainiao.com/template/standard/290659/52";
                        if (this.WlbServer.CpCode.Equals("SF"))
                        {
                            item.TemplateUrl = "http://cloudprint.cainiao.com/template/standard/474750/10";
                        }
                        else if (this.WlbServer.CpCode.Equals("FWSY"))
                        {
                            item.TemplateUrl = "http://cloudprint.cainiao.com/template/standard/490207/7";
                        }
                    }
                    item.UserId = new long?(long.Parse(Utility.Ticket.OrganId));
                    if (status != null)
                    {
                        item.UserId = new long?(status.UserId);
                    }
                    else
                    {
                        item.UserId = new long?(Utility.ParseLong(this.sellerId));
                    }
                    string tidXML = null;
                    // These distribution orders carry the real upstream order in TradeAttr. Its
                    // oaid replaces any caid, its order number becomes the Tid, and its channel
                    // overrides the one chosen above.
                    if ((((message2.Trade != null) && (message2.Trade.SellerNick != null)) && (message2.Trade.BuyerNick != null)) && ((message2.Trade.SellerNick.StartsWith("AL:") && message2.Trade.BuyerNick.StartsWith("tb:")) && !string.IsNullOrEmpty(message2.Trade.TradeAttr)))
                    {
                        JsonObject obj5 = new JsonObject();
                        try
                        {
                            obj5.Import(new JsonTextReader(new StringReader(message2.Trade.TradeAttr)));
                            if (obj5.Contains("encryptOutOrderInfo"))
                            {
                                JsonObject obj6 = obj5["encryptOutOrderInfo"] as JsonObject;
                                if (obj6.Contains("oaid"))
                                {
                                    domain7.Caid = null;
                                    domain7.Oaid = (string) obj6["oaid"];
                                }
                                tidXML = (string) obj6["outPlatformOrderNo"];
                                domain7.Tid = tidXML;
                                string str11 = (string) obj6["outChannel"];
                                if ("tm".Equals(str11))
                                {
                                    domain5.OrderChannelsType = "TM";
                                }
                                else
                                {
                                    domain5.OrderChannelsType = "TB";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    // A row that already carries a mail number (more than 2 characters) gets a
                    // request of its own and is never batched. All other rows go into their sender
                    // group's current request.
                    if ((expressCode != null) && (expressCode.Length > 2))
                    {
                        ApplyNewRequestData data2 = new ApplyNewRequestData();
                        data2.CpCode = this.WlbServer.ParentCpCode;
                        data2.ProductCode = productCode;
                        if (!"default".Equals(this.WlbServer.BrandCode))
                        {
                            data2.BrandCode = this.WlbServer.BrandCode;
                            if (flag)
                            {
                                data2.CpCode = "LE09252050";
                                data2.BrandCode = null;
                            }
                        }
                        data2.CustomerCode = selectedItem.CustomerCode;
                        data2.Sender = BuildSenderInfo(address, message2.SenderName, message2.SenderMobile, message2.SenderTel);
                        item.MailNo = expressCode;
                        data2.TradeOrderInfoDtos.Add(item);
                        data2.NeedEncrypt = CainiaoPrinterManager.IsEncryptVersion;
                        list3.Add(data2);
                    }
                    else
                    {
                        // The last entry is always the current group's request, because one is
                        // added per group above and overflow requests are appended after it. For
                        // example, 23 rows in one group become requests of 10, 10 and 3.
                        ApplyNewRequestData data3 = orders[orders.Count - 1];
                        if (data3.TradeOrderInfoDtos.Count >= 10)
                        {
                            data3 = new ApplyNewRequestData();
                            orders.Add(data3);
                        }
                        // A new request starts without a Sender, so carrier, brand and product
                        // settings are filled in only by the first order added to it.
                        if (data3.Sender == null)
                        {
                            data3.Sender = BuildSenderInfo(address, message2.SenderName, message2.SenderMobile, message2.SenderTel);
                            data3.CustomerCode = selectedItem.CustomerCode;
                            data3.CpCode = this.WlbServer.ParentCpCode;
                            if (!"default".Equals(this.WlbServer.BrandCode))
                            {
                                data3.BrandCode = this.WlbServer.BrandCode;
                                if (flag)
                                {
                                    data3.CpCode = "LE09252050";
                                    data3.BrandCode = null;
                                }
                            }
                            // Batched requests get a ProductCode only on these branches, while
                            // pre-numbered requests always get one. For DBKD, STANDARD_EXPRESS is
                            // cleared and no product code is sent.
                            if ("SF".Equals(data3.BrandCode) || "LE04284890".Equals(data3.CpCode))
                            {
                                data3.ProductCode = productCode;
                                // int.Parse needs a numeric value in the pay method list. It is
                                // read only while the panel is shown.
                                if (this.pnlPayMethod.Visible && !string.IsNullOrEmpty(this.cmbPayMethod.SelectedValue.ToString()))
                                {
                                    JsonObject payMethodInfo = new JsonObject();
                                    payMethodInfo.Put("payMethod", int.Parse(this.cmbPayMethod.SelectedValue.ToString()));
                                    data3.ExtraInfo = payMethodInfo.ToString();
                                }
                            }
                            else if (!"JDKD".Equals(data3.BrandCode) && "DBKD".Equals(data3.CpCode))
                            {
                                data3.ProductCode = productCode;
                                if ("STANDARD_EXPRESS".Equals(data3.ProductCode))
                                {
                                    data3.ProductCode = null;
                                }
                            }
                            data3.NeedEncrypt = CainiaoPrinterManager.IsEncryptVersion;
                        }
                        data3.TradeOrderInfoDtos.Add(item);
                    }
                    // Results are keyed by order and package. A repeated key overwrites the
                    // earlier entry.
                    string key = BuildWaybillKey(str3, packageId);
                    WlbWaybillCodeV2 v2 = new WlbWaybillCodeV2();
                    v2.Branch = selectedItem.BranchCode;
                    v2.ProductType = this.GetProductTypeName();
                    v2.SellerNick = message2.SellerNick;
                    v2.OrderId = str3;
                    v2.PackageId = packageId;
                    v2.CP = this.WlbServer.CpCode;
                    v2.Province = message2.ReceiverProvince;
                    v2.City = message2.ReceiverCity;
                    v2.Town = message2.ReceiverTown;
                    v2.Address = message2.ReceiverAddress;
                    v2.Mobile = message2.ReceiverMobile;
                    if (string.IsNullOrEmpty(v2.Mobile))
                    {
                        v2.Mobile = message2.ReceiverTel;
                    }
                    v2.Name = message2.ReceiverName;
                    if (!string.IsNullOrEmpty(message2.Weight))
                    {
                        // Stored in the unit entered, not multiplied by 1000 as in the request.
                        v2.Weight = Utility.ParseDecimal(message2.Weight.Replace("KG", string.Empty).Trim());
                    }
                    v2.PrintConfig = message2[this.wareExplainFormat].ToString();
                    v2.Memo = message2.OrderNote;
                    if (!string.IsNullOrEmpty(tidXML))
                    {
                        v2.Memo = v2.Memo + ",淘宝加密分销" + tidXML;
                    }
                    this.wlbWaybillCodeV2Result[key] = v2;
                }
            }
            // Requests left empty are dropped; this happens when every row of a group had a mail
            // number. Batched requests are submitted before the pre-numbered ones.
            List<ApplyNewRequestData> list6 = new List<ApplyNewRequestData>();
            foreach (ApplyNewRequestData data4 in orders)
            {
                if (data4.TradeOrderInfoDtos.Count > 0)
                {
                    list6.Add(data4);
                    Utility.WriteLine("group " + list6.Count + ",count=" + data4.TradeOrderInfoDtos.Count);
                }
            }
            list6.AddRange(list3);
            if (list6.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
            }
            else
            {
                this.Submit(list6);
                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.ReportOrderSend(this.ExpressList, "菜鸟电子面单", "https://global.link.cainiao.com/");
                }
            }
        }

        private string PackageIdFilter(string pid)
        {
            if (string.IsNullOrEmpty(pid))
            {
                return string.Empty;
            }
            // Maps package labels to two-letter codes, for example "包裹1" becomes "BG1". Null or
            // empty input gives an empty string, which callers test by length.
            return pid.Replace("包裹", "BG").Replace("换货", "HH").Replace("补发", "BF").Replace("其他", "QT").Replace("子母件", "ZM");
        }

        private string BuildProductType()
        {
            // With nothing selected, STANDARD_EXPRESS is used.
            if (this.cmbServiceType.SelectedItem == null)
            {
                return "STANDARD_EXPRESS";
            }
            return this.cmbServiceType.SelectedValue.ToString();
        }

        private string GetProductTypeName()
        {
            if (this.cmbServiceType.SelectedItem != null)
            {
                return (this.cmbServiceType.SelectedItem as DranoNo.DataProviders.Entities.Option).Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns each id quoted and comma-joined, for example "a,b" becomes "\"a\",\"b\"". Empty
        /// input gives "\"0\"". Blank parts are skipped only when there is more than one part, and
        /// kept parts are not trimmed.
        /// </summary>
        public static string BuildFullOrderIds(string orderIds)
        {
            if (string.IsNullOrEmpty(orderIds))
            {
                return "\"0\"";
            }
            string[] strArray = orderIds.Split(new char[] { ',' });
            if (strArray.Length > 1)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string str in strArray)
                {
                    if (str.Trim().Length > 0)
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append(",");
                        }
                        builder.Append("\"" + str + "\"");
                    }
                }
                return builder.ToString();
            }
            return ("\"" + strArray[0] + "\"");
        }

        /// <summary>
        /// Same rules as BuildFullOrderIds, but returns a list with unquoted ids. Empty input gives
        /// a list holding "0".
        /// </summary>
        public static List<string> BuildFullOrderIdList(string orderIds)
        {
            List<string> list = new List<string>();
            if (string.IsNullOrEmpty(orderIds))
            {
                list.Add("0");
                return list;
            }
            string[] strArray = orderIds.Split(new char[] { ',' });
            if (strArray.Length > 1)
            {
                foreach (string str in strArray)
                {
                    if (str.Trim().Length > 0)
                    {
                        list.Add(str);
                    }
                }
                return list;
            }
            list.Add(strArray[0]);
            return list;
        }

        /// <summary>
        /// Returns a fragment with a leading comma, meant to be spliced into a JSON object. Returns
        /// an empty string unless a JsonArray is given.
        /// </summary>
        private string BuildServices(object services)
        {
            if ((services == null) || !(services is JsonArray))
            {
                return string.Empty;
            }
            return (",\"logistics_service_list\":" + services.ToString());
        }

        public static bool IsThreePlTiming(Trade trade)
        {
            if ((trade != null) && (trade.TradeAttr != null))
            {
                string tradeAttrValue = TopUtil.GetTradeAttrValue(trade.TradeAttr, "3plTiming");
                if (!string.IsNullOrEmpty(tradeAttrValue))
                {
                    Utility.WriteLine(trade.Tid + ":" + trade.TradeAttr);
                    // bool.Parse throws on anything other than true or false, in any letter case.
                    return bool.Parse(tradeAttrValue);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when the attribute is absent. Otherwise it returns the timing flag,
        /// deliveryCps and deliveryTime, in that order.
        /// </summary>
        public static object[] GetThreePlTimingAttr(Trade trade)
        {
            object[] objArray = null;
            if ((trade != null) && (trade.TradeAttr != null))
            {
                string tradeAttrValue = TopUtil.GetTradeAttrValue(trade.TradeAttr, "3plTiming");
                if (!string.IsNullOrEmpty(tradeAttrValue))
                {
                    return new object[] { bool.Parse(tradeAttrValue), TopUtil.GetTradeAttrValue(trade.TradeAttr, "deliveryCps"), TopUtil.GetTradeAttrValue(trade.TradeAttr, "deliveryTime") };
                }
            }
            return objArray;
        }

        /// <summary>
        /// The address comes from the branch, and name and phone numbers from the order. Null phone
        /// values are passed through unchanged.
        /// </summary>
        private static WaybillRequest.UserInfoDtoDomain BuildSenderInfo(WaybillAddress address, string senderName, string senderMobile, string senderTel)
        {
            WaybillRequest.UserInfoDtoDomain domain=new WaybillRequest.UserInfoDtoDomain();
            domain.Address = new WaybillRequest.AddressDtoDomain()
            {
                Province = address.Province,
                City = address.City,
                District = address.Area,
                Town = address.Town,
                Detail = address.AddressDetail
            };
            domain.Mobile = senderMobile;
            domain.Name = senderName;
            domain.Phone=senderTel;
            return domain;
        }

        private void Submit(List<ApplyNewRequestData> orders)
        {
            // CancelAsync only requests cancellation. The old worker may still be running while
            // the new one starts.
            if (this.requestWorker != null)
            {
                this.requestWorker.CancelAsync();
            }
            Utility.ShowProgressBar(this, 100, "正在准备...");
            this.requestWorker = new BackgroundWorker();
            this.requestWorker.WorkerSupportsCancellation = true;
            this.requestWorker.DoWork += new DoWorkEventHandler(this.requestWorker_DoWork);
            this.requestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.requestWorker_RunWorkerCompleted);
            this.requestWorker.WorkerReportsProgress = true;
            this.requestWorker.ProgressChanged += new ProgressChangedEventHandler(this.requestWorker_ProgressChanged);
            // The request list is passed as the work argument, and progress and results come back
            // through the handlers on the UI thread.
            this.requestWorker.RunWorkerAsync(orders);
        }
    }
}
