/*
 * Builds waybill-number requests from the chosen grid rows of the print dialog and starts a
 * background worker that sends them. OrderCreate copies each row's cells into its ExpressMessage
 * and groups the messages by sender. It then turns each message into a trade-order item carrying
 * channel, goods lines, weight, recipient, template and user id. Items that already hold an
 * express code get a request of their own, while the rest fill grouped requests of at most ten
 * items. A WlbWaybillCodeV2 record per order and package key goes into wlbWaybillCodeV2Result, and
 * Submit hands the combined request list to requestWorker.
 */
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
        /// <summary>
        /// Each row's Tag must be an ExpressMessage and the site combo must have a selection. Row
        /// cells overwrite the message's OrderId, ExpressCode and PackageId before any grouping.
        /// Submit is called only if at least one request ends up with items; otherwise a message
        /// box is shown.
        /// </summary>
        private void OrderCreate(List<DataGridViewRow> rows)
        {
            WaybillBranchAccount selectedItem = this.cmbSite.SelectedItem as WaybillBranchAccount;
            // True when the site's CpCode starts with the first fixed prefix, or with the second
            // prefix while the server CpCode is "FWSY". When true, requests get a fixed CpCode and
            // no BrandCode, and the FWSY template override below is skipped.
            bool useFixedCpCode = selectedItem.CpCode.StartsWith("[新丰网]") || (selectedItem.CpCode.StartsWith("[超享]") && "FWSY".Equals(this.WlbServer.CpCode));
            // Counts rows with a package id across the whole loop, so each such row gets a
            // distinct key suffix ("-1", "-2", …) and never shares a group with another row.
            int packageCount = 0;
            Dictionary<string, List<ExpressMessage>> groups = new Dictionary<string, List<ExpressMessage>>();
            for (int j = 0; j < rows.Count; j++)
            {
                ExpressMessage tag = rows[j].Tag as ExpressMessage;
                string orderId = this.GetCellValue(rows[j].Cells["colOrderId"]);
                string mainNo = this.GetCellValue(rows[j].Cells["colMainNo"]);
                tag.OrderId = orderId;
                tag.ExpressCode = mainNo;
                tag.PackageId = this.PackageIdFilter(this.GetCellValue(rows[j].Cells["colPackageId"]));
                this.PushRowDataToForm(rows[j], tag);
                // Rows whose sender name, mobile and tel all match share a key and so a group. For
                // example, two rows from sender "A" with mobile "138" and no tel both map to
                // "A-138-".
                string key = tag.SenderName + "-" + tag.SenderMobile + "-" + tag.SenderTel;
                if (tag.PackageId.Length > 0)
                {
                    packageCount++;
                    key = key + "-" + packageCount;
                }
                // For an "SF" parent code without the fixed code, or for server CpCode "CP570969",
                // a new GUID is appended to every key. Each row then forms its own group and so
                // its own request.
                if (("SF".Equals(this.WlbServer.ParentCpCode) && !useFixedCpCode) || "CP570969".Equals(this.WlbServer.CpCode))
                {
                    key = key + "-" + Guid.NewGuid().ToString("N");
                }
                if (!groups.ContainsKey(key))
                {
                    groups[key] = new List<ExpressMessage>();
                }
                groups[key].Add(tag);
            }
            // The sender address always comes from the first shipping address of the selected
            // site, so that collection must not be empty.
            WaybillAddress address = selectedItem.ShippAddressCols[0];
            // The last entry of orders is the grouped request currently being filled.
            // numberedOrders holds one request per message that already carries an express code.
            List<ApplyNewRequestData> orders = new List<ApplyNewRequestData>();
            List<ApplyNewRequestData> numberedOrders = new List<ApplyNewRequestData>();
            foreach (string groupKey in groups.Keys)
            {
                // Every sender group opens a fresh request, so grouped requests never mix groups.
                // A request can stay empty if all its messages were numbered; the filter after the
                // loop drops it.
                orders.Add(new ApplyNewRequestData());
                foreach (ExpressMessage message in groups[groupKey])
                {
                    string orderId = message.OrderId;
                    string expressCode = message.ExpressCode;
                    TradeOrderInfoDtoDomain item = new TradeOrderInfoDtoDomain();
                    // Collects logistics services for the item: every name of ExtendData, when
                    // that is a JsonObject, plus an optional COD entry.
                    JsonObject root = new JsonObject();
                    if ((message.ExtendData != null) && (message.ExtendData is JsonObject))
                    {
                        JsonObject extendData = message.ExtendData as JsonObject;
                        foreach (string name in extendData.Names)
                        {
                            root.Put(name, extendData[name]);
                        }
                    }
                    string productCode = this.BuildProductType();
                    // A product code of "COD" or one starting with "COD:" adds "SVC-COD" with the
                    // order payment as "value". An empty payment adds nothing.
                    if ("COD".Equals(productCode) || productCode.StartsWith("COD:"))
                    {
                        if (!string.IsNullOrEmpty(message.OrderPayment))
                        {
                            JsonObject codService = new JsonObject();
                            codService.Put("value", message.OrderPayment);
                            root.Put("SVC-COD", codService);
                        }
                    }
                    // LogisticsServices stays unset when no service was collected.
                    if (root.Count > 0)
                    {
                        item.LogisticsServices = root.ToString();
                    }
                    item.ObjectId = orderId;
                    // The object id is replaced by an MD5 of the order id when it is longer than
                    // 40 characters or has a comma after its first character. For example, a
                    // merged "111,222" is hashed, while OrderId keeps the full string.
                    if ((item.ObjectId.Length > 40) || (item.ObjectId.IndexOf(",") > 0))
                    {
                        item.ObjectId = Utility.MD5Encode(orderId, Encoding.UTF8);
                    }
                    item.OrderId = orderId;
                    item.ShopName = message.SellerNick;
                    // Shop names starting with this prefix are cut down to the bare prefix,
                    // dropping whatever follows the opening parenthesis.
                    if (item.ShopName.StartsWith("EX:微商打单助手("))
                    {
                        item.ShopName = "EX:微商打单助手";
                    }
                    WaybillRequest.OrderInfoDtoDomain orderInfo = new WaybillRequest.OrderInfoDtoDomain();
                    // Channel defaults to "TB". The prefix mapping is used only when the order id
                    // equals AllOrderIds and the trade has a positive Tid; otherwise the channel
                    // is "OTHERS".
                    string chanel = "TB";
                    TaobaoStatus status = AppCache.FindTaobaoStatus(message.SellerNick);
                    if (orderId.Equals(message.AllOrderIds) && (message.Trade != null) && (message.Trade.Tid > 0L))
                    {
                        if (!string.IsNullOrEmpty(message.SellerNick))
                        {
                            // Prefixes are checked in order. "AL:" and "AS:" both give "1688". Any
                            // other colon past the first character gives "OTHERS". A nick with no
                            // colon gives "TM" when the cached status has Platform 1, and
                            // otherwise keeps "TB", as does an empty nick.
                            if (message.SellerNick.StartsWith("JD:"))
                            {
                                chanel = "JD";
                            }
                            else if (message.SellerNick.StartsWith("AL:"))
                            {
                                chanel = "1688";
                            }
                            else if (message.SellerNick.StartsWith("AS:"))
                            {
                                chanel = "1688";
                            }
                            else if (message.SellerNick.StartsWith("PD:"))
                            {
                                chanel = "PIN_DUO_DUO";
                            }
                            else if (message.SellerNick.StartsWith("DY:"))
                            {
                                chanel = "DOU_YIN";
                            }
                            else if (message.SellerNick.StartsWith("KS:"))
                            {
                                chanel = "KUAI_SHOU";
                            }
                            else if (message.SellerNick.IndexOf(":") > 0)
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
                    orderInfo.OrderChannelsType = chanel;
                    // For example, "111,222" becomes the two-entry list "111", "222", and an empty
                    // id becomes the single entry "0".
                    orderInfo.TradeOrderList = BuildFullOrderIdList(orderId);
                    item.OrderInfo = orderInfo;
                    WaybillRequest.PackageInfoDtoDomain packageInfo = new WaybillRequest.PackageInfoDtoDomain();
                    string packageId = message.PackageId;
                    // The request sends "-1" for an empty package id, while item.PackageId and the
                    // result key below keep the raw, possibly empty, value.
                    packageInfo.Id = string.IsNullOrEmpty(packageId) ? "-1" : packageId;
                    item.PackageId = message.PackageId;
                    List<WaybillRequest.ItemDomain> items = new List<WaybillRequest.ItemDomain>();
                    // Goods lines come from the message text selected by wareExplainFormat, one
                    // item per non-blank line. Each is trimmed, cut to 128 characters and given
                    // count 1, and collection stops at 100 items. For example, "A\n\n B" gives
                    // items "A" and "B".
                    string[] lines = message[this.wareExplainFormat].ToString().Split(new char[] { '\n' });
                    foreach (string line in lines)
                    {
                        if (line.Trim().Length > 0)
                        {
                            WaybillRequest.ItemDomain packageItem = new WaybillRequest.ItemDomain {
                                Count = 1L,
                                Name = line.Trim()
                            };
                            if (packageItem.Name.Length > 128)
                            {
                                packageItem.Name = packageItem.Name.Substring(0, 128);
                            }
                            items.Add(packageItem);
                            if (items.Count >= 100)
                            {
                                break;
                            }
                        }
                    }
                    // Without any goods line, one placeholder item is sent so the list is never
                    // empty.
                    if (items.Count <= 0)
                    {
                        items.Add(new WaybillRequest.ItemDomain {
                            Count = 1L,
                            Name = "其他货品"
                        });
                    }
                    packageInfo.Items = items;
                    if (!string.IsNullOrEmpty(message.Weight))
                    {
                        // Weight text such as "1.25KG" is parsed as 1.25 and converted to 1250
                        // grams. The cast drops any fraction of a gram, and a result of zero or
                        // less leaves Weight unset.
                        long grams = (long) (Utility.ParseDecimal(message.Weight.Replace("KG", string.Empty).Trim()) * 1000M);
                        if (grams > 0L)
                        {
                            packageInfo.Weight = new long?(grams);
                        }
                    }
                    // For an "SF" parent code a goods description is always sent: the fixed
                    // default, or the user setting when that is non-empty.
                    if ("SF".Equals(this.WlbServer.ParentCpCode))
                    {
                        packageInfo.GoodsDescription = "普通货品";
                        if (!string.IsNullOrEmpty(UserSetting.GoodsDescription))
                        {
                            packageInfo.GoodsDescription = UserSetting.GoodsDescription;
                        }
                    }
                    item.PackageInfo = packageInfo;
                    WaybillRequest.RecipientInfoDtoDomain recipient = new WaybillRequest.RecipientInfoDtoDomain();
                    WaybillRequest.AddressDtoDomain recipientAddress = new WaybillRequest.AddressDtoDomain {
                        Province = message.ReceiverProvince,
                        City = message.ReceiverCity,
                        District = message.ReceiverTown,
                        Detail = message.ReceiverAddress
                    };
                    recipient.Address = recipientAddress;
                    recipient.Mobile = message.ReceiverMobile;
                    recipient.Name = message.ReceiverName;
                    recipient.Phone = message.ReceiverTel;
                    item.Recipient = recipient;
                    // When the trade's recipient mobile or phone contains '*' and the trade has an
                    // Oaid, that id is attached. For "AS:" and "AL:" sellers it goes to Caid if
                    // AlibabaUtil.IsCaid accepts it, else to Oaid. For sellers without a colon it
                    // goes to Oaid, and other prefixed sellers get neither. Tid is set in all
                    // these cases.
                    if ((message.Trade != null) && (((recipient.Mobile != null) && recipient.Mobile.Contains("*")) || ((recipient.Phone != null) && recipient.Phone.Contains("*"))))
                    {
                        if (!string.IsNullOrEmpty(message.Trade.Oaid))
                        {
                            if (message.Trade.SellerNick.StartsWith("AS:") || message.Trade.SellerNick.StartsWith("AL:"))
                            {
                                if (AlibabaUtil.IsCaid(message.Trade.Oaid))
                                {
                                    recipient.Caid = message.Trade.Oaid;
                                }
                                else
                                {
                                    recipient.Oaid = message.Trade.Oaid;
                                }
                            }
                            else if (!message.Trade.SellerNick.Contains(":"))
                            {
                                recipient.Oaid = message.Trade.Oaid;
                            }
                            recipient.Tid = message.Trade.Tid.ToString();
                            string receiverTown = message.Trade.ReceiverTown;
                            // Town is set only for township-level names ending in 镇 or 乡. recipientAddress
                            // is the same object as recipient.Address, so setting it here still
                            // reaches the request.
                            if (!string.IsNullOrEmpty(receiverTown) && (receiverTown.Trim().EndsWith("镇") || receiverTown.Trim().EndsWith("乡")))
                            {
                                recipientAddress.Town = receiverTown;
                            }
                        }
                    }
                    // A configured standard template is used when present, except that FWSY
                    // without the fixed code uses its own template. Without one, the template is
                    // picked by the server CpCode: SF, FWSY, or a general default.
                    if (this.cainiaoStdtemplateUrl != null)
                    {
                        item.TemplateUrl = this.cainiaoStdtemplateUrl;
                        if (this.WlbServer.CpCode.Equals("FWSY") && !useFixedCpCode)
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
                    // The user id comes from the cached seller status when one was found,
                    // otherwise from parsing sellerId.
                    if (status != null)
                    {
                        item.UserId = new long?(status.UserId);
                    }
                    else
                    {
                        item.UserId = new long?(Utility.ParseLong(this.sellerId));
                    }
                    string tidXML = null;
                    // For an "AL:" seller with a "tb:" buyer and non-empty TradeAttr, the JSON's
                    // "encryptOutOrderInfo" takes over. Its oaid replaces any Caid, and its
                    // outPlatformOrderNo becomes the Tid and the memo suffix below. Its outChannel
                    // sets the channel to "TM" for "tm", else "TB", overriding the mapping above.
                    if ((((message.Trade != null) && (message.Trade.SellerNick != null)) && (message.Trade.BuyerNick != null)) && ((message.Trade.SellerNick.StartsWith("AL:") && message.Trade.BuyerNick.StartsWith("tb:")) && !string.IsNullOrEmpty(message.Trade.TradeAttr)))
                    {
                        JsonObject tradeAttr = new JsonObject();
                        try
                        {
                            tradeAttr.Import(new JsonTextReader(new StringReader(message.Trade.TradeAttr)));
                            if (tradeAttr.Contains("encryptOutOrderInfo"))
                            {
                                JsonObject outOrderInfo = tradeAttr["encryptOutOrderInfo"] as JsonObject;
                                if (outOrderInfo.Contains("oaid"))
                                {
                                    recipient.Caid = null;
                                    recipient.Oaid = (string) outOrderInfo["oaid"];
                                }
                                tidXML = (string) outOrderInfo["outPlatformOrderNo"];
                                recipient.Tid = tidXML;
                                string outChannel = (string) outOrderInfo["outChannel"];
                                if ("tm".Equals(outChannel))
                                {
                                    orderInfo.OrderChannelsType = "TM";
                                }
                                else
                                {
                                    orderInfo.OrderChannelsType = "TB";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    // An express code longer than two characters is sent as MailNo in a request of
                    // its own. Unlike grouped requests, such a request always carries the product
                    // code.
                    if ((expressCode != null) && (expressCode.Length > 2))
                    {
                        ApplyNewRequestData numberedOrder = new ApplyNewRequestData();
                        numberedOrder.CpCode = this.WlbServer.ParentCpCode;
                        numberedOrder.ProductCode = productCode;
                        // BrandCode is copied unless it is "default". The fixed-code case then
                        // replaces CpCode and clears BrandCode again.
                        if (!"default".Equals(this.WlbServer.BrandCode))
                        {
                            numberedOrder.BrandCode = this.WlbServer.BrandCode;
                            if (useFixedCpCode)
                            {
                                numberedOrder.CpCode = "LE09252050";
                                numberedOrder.BrandCode = null;
                            }
                        }
                        numberedOrder.CustomerCode = selectedItem.CustomerCode;
                        numberedOrder.Sender = BuildSenderInfo(address, message.SenderName, message.SenderMobile, message.SenderTel);
                        item.MailNo = expressCode;
                        numberedOrder.TradeOrderInfoDtos.Add(item);
                        numberedOrder.NeedEncrypt = CainiaoPrinterManager.IsEncryptVersion;
                        numberedOrders.Add(numberedOrder);
                    }
                    else
                    {
                        // Fills the current grouped request. Once it holds ten items a new one is
                        // opened for the same group, so a group of 23 messages yields requests of
                        // 10, 10 and 3.
                        ApplyNewRequestData groupOrder = orders[orders.Count - 1];
                        if (groupOrder.TradeOrderInfoDtos.Count >= 10)
                        {
                            groupOrder = new ApplyNewRequestData();
                            orders.Add(groupOrder);
                        }
                        // Sender, customer, CpCode and brand are set only when a request gets its
                        // first item. This holds because every item in one request shares the
                        // sender key.
                        if (groupOrder.Sender == null)
                        {
                            groupOrder.Sender = BuildSenderInfo(address, message.SenderName, message.SenderMobile, message.SenderTel);
                            groupOrder.CustomerCode = selectedItem.CustomerCode;
                            groupOrder.CpCode = this.WlbServer.ParentCpCode;
                            if (!"default".Equals(this.WlbServer.BrandCode))
                            {
                                groupOrder.BrandCode = this.WlbServer.BrandCode;
                                if (useFixedCpCode)
                                {
                                    groupOrder.CpCode = "LE09252050";
                                    groupOrder.BrandCode = null;
                                }
                            }
                            // Product code is sent only for brand "SF" or CpCode "LE04284890".
                            // There a visible pay-method panel with a non-empty selection also
                            // adds ExtraInfo such as {"payMethod":1}, and the selection must parse
                            // as an int.
                            if ("SF".Equals(groupOrder.BrandCode) || "LE04284890".Equals(groupOrder.CpCode))
                            {
                                groupOrder.ProductCode = productCode;
                                if (this.pnlPayMethod.Visible && !string.IsNullOrEmpty(this.cmbPayMethod.SelectedValue.ToString()))
                                {
                                    JsonObject payMethodInfo = new JsonObject();
                                    payMethodInfo.Put("payMethod", int.Parse(this.cmbPayMethod.SelectedValue.ToString()));
                                    groupOrder.ExtraInfo = payMethodInfo.ToString();
                                }
                            }
                            else if (!"JDKD".Equals(groupOrder.BrandCode) && "DBKD".Equals(groupOrder.CpCode))
                            {
                                groupOrder.ProductCode = productCode;
                                if ("STANDARD_EXPRESS".Equals(groupOrder.ProductCode))
                                {
                                    groupOrder.ProductCode = null;
                                }
                            }
                            groupOrder.NeedEncrypt = CainiaoPrinterManager.IsEncryptVersion;
                        }
                        groupOrder.TradeOrderInfoDtos.Add(item);
                    }
                    // Every message gets a result record, whether numbered or grouped. A second
                    // message with the same order and package key replaces the first.
                    string key = BuildWaybillKey(orderId, packageId);
                    WlbWaybillCodeV2 waybillCode = new WlbWaybillCodeV2();
                    waybillCode.Branch = selectedItem.BranchCode;
                    waybillCode.ProductType = this.GetProductTypeName();
                    waybillCode.SellerNick = message.SellerNick;
                    waybillCode.OrderId = orderId;
                    waybillCode.PackageId = packageId;
                    waybillCode.CP = this.WlbServer.CpCode;
                    waybillCode.Province = message.ReceiverProvince;
                    waybillCode.City = message.ReceiverCity;
                    waybillCode.Town = message.ReceiverTown;
                    waybillCode.Address = message.ReceiverAddress;
                    waybillCode.Mobile = message.ReceiverMobile;
                    // When the mobile is empty, the tel takes its place in the stored record.
                    if (string.IsNullOrEmpty(waybillCode.Mobile))
                    {
                        waybillCode.Mobile = message.ReceiverTel;
                    }
                    waybillCode.Name = message.ReceiverName;
                    if (!string.IsNullOrEmpty(message.Weight))
                    {
                        // The record keeps the weight in the original unit, without the gram
                        // conversion used in the request.
                        waybillCode.Weight = Utility.ParseDecimal(message.Weight.Replace("KG", string.Empty).Trim());
                    }
                    waybillCode.PrintConfig = message[this.wareExplainFormat].ToString();
                    waybillCode.Memo = message.OrderNote;
                    // The out-platform order number from the trade attributes is appended to the
                    // memo after a fixed label.
                    if (!string.IsNullOrEmpty(tidXML))
                    {
                        waybillCode.Memo = waybillCode.Memo + ",淘宝加密分销" + tidXML;
                    }
                    this.wlbWaybillCodeV2Result[key] = waybillCode;
                }
            }
            // Non-empty grouped requests come first in creation order, followed by all numbered
            // requests; the log line shows each group's position and item count.
            List<ApplyNewRequestData> submitOrders = new List<ApplyNewRequestData>();
            foreach (ApplyNewRequestData order in orders)
            {
                if (order.TradeOrderInfoDtos.Count > 0)
                {
                    submitOrders.Add(order);
                    Utility.WriteLine("group " + submitOrders.Count + ",count=" + order.TradeOrderInfoDtos.Count);
                }
            }
            submitOrders.AddRange(numberedOrders);
            if (submitOrders.Count <= 0)
            {
                MessageBox.Show("没有可打印的订单数据");
            }
            else
            {
                // Submit only starts the worker, so the report below runs right after the start
                // and before any response has arrived.
                this.Submit(submitOrders);
                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.ReportOrderSend(this.ExpressList, "菜鸟电子面单", "https://global.link.cainiao.com/");
                }
            }
        }

        /// <summary>
        /// An empty or null id becomes the empty string. Otherwise five fixed words are replaced by
        /// two-letter codes (BG, HH, BF, QT, ZM), and the rest of the text is left as it is.
        /// </summary>
        private string PackageIdFilter(string pid)
        {
            if (string.IsNullOrEmpty(pid))
            {
                return string.Empty;
            }
            return pid.Replace("包裹", "BG").Replace("换货", "HH").Replace("补发", "BF").Replace("其他", "QT").Replace("子母件", "ZM");
        }

        /// <summary>
        /// The selected service value is used both as the request product code and for the COD
        /// check. When nothing is selected, "STANDARD_EXPRESS" is used.
        /// </summary>
        private string BuildProductType()
        {
            if (this.cmbServiceType.SelectedItem == null)
            {
                return "STANDARD_EXPRESS";
            }
            return this.cmbServiceType.SelectedValue.ToString();
        }

        /// <summary>
        /// The display text of the selected Option, or an empty string when nothing is selected; it
        /// is stored as the record's product type.
        /// </summary>
        private string GetProductTypeName()
        {
            if (this.cmbServiceType.SelectedItem != null)
            {
                return (this.cmbServiceType.SelectedItem as DranoNo.DataProviders.Entities.Option).Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the ids as quoted, comma-joined text. An empty input gives "\"0\"". Blank parts
        /// are dropped, but kept parts are not trimmed, so "1,, 2" gives "\"1\",\" 2\"". A single
        /// id is quoted as it stands.
        /// </summary>
        public static string BuildFullOrderIds(string orderIds)
        {
            if (string.IsNullOrEmpty(orderIds))
            {
                return "\"0\"";
            }
            string[] ids = orderIds.Split(new char[] { ',' });
            if (ids.Length > 1)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string id in ids)
                {
                    if (id.Trim().Length > 0)
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append(",");
                        }
                        builder.Append("\"" + id + "\"");
                    }
                }
                return builder.ToString();
            }
            return ("\"" + ids[0] + "\"");
        }

        /// <summary>
        /// Follows the same rules as BuildFullOrderIds but returns unquoted entries: an empty input
        /// gives one entry "0", blank parts are dropped and kept parts are not trimmed.
        /// </summary>
        public static List<string> BuildFullOrderIdList(string orderIds)
        {
            List<string> list = new List<string>();
            if (string.IsNullOrEmpty(orderIds))
            {
                list.Add("0");
                return list;
            }
            string[] ids = orderIds.Split(new char[] { ',' });
            if (ids.Length > 1)
            {
                foreach (string id in ids)
                {
                    if (id.Trim().Length > 0)
                    {
                        list.Add(id);
                    }
                }
                return list;
            }
            list.Add(ids[0]);
            return list;
        }

        /// <summary>
        /// Returns a fragment that begins with a comma so it can be appended inside a JSON object
        /// body. Anything other than a JsonArray yields an empty string.
        /// </summary>
        private string BuildServices(object services)
        {
            if ((services == null) || !(services is JsonArray))
            {
                return string.Empty;
            }
            return (",\"logistics_service_list\":" + services.ToString());
        }

        /// <summary>
        /// Reads the "3plTiming" trade attribute through TopUtil and returns false when there is no
        /// trade, no attributes or an empty value. A present value must parse as a boolean ("true"
        /// or "false"), otherwise bool.Parse throws.
        /// </summary>
        public static bool IsThreePlTiming(Trade trade)
        {
            if ((trade != null) && (trade.TradeAttr != null))
            {
                string tradeAttrValue = TopUtil.GetTradeAttrValue(trade.TradeAttr, "3plTiming");
                if (!string.IsNullOrEmpty(tradeAttrValue))
                {
                    Utility.WriteLine(trade.Tid + ":" + trade.TradeAttr);
                    return bool.Parse(tradeAttrValue);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when the "3plTiming" attribute is absent. Otherwise it returns the parsed
        /// flag followed by the raw "deliveryCps" and "deliveryTime" attribute strings.
        /// </summary>
        public static object[] GetThreePlTimingAttr(Trade trade)
        {
            object[] result = null;
            if ((trade != null) && (trade.TradeAttr != null))
            {
                string tradeAttrValue = TopUtil.GetTradeAttrValue(trade.TradeAttr, "3plTiming");
                if (!string.IsNullOrEmpty(tradeAttrValue))
                {
                    return new object[] { bool.Parse(tradeAttrValue), TopUtil.GetTradeAttrValue(trade.TradeAttr, "deliveryCps"), TopUtil.GetTradeAttrValue(trade.TradeAttr, "deliveryTime") };
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a new sender object for each call. The address comes from the site address, with
        /// Area mapped to District, and the name and numbers come from the message.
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

        /// <summary>
        /// Any running worker is only asked to cancel and is not waited for. The new worker
        /// supports cancellation and progress, and the request list is passed as its argument to
        /// requestWorker_DoWork.
        /// </summary>
        private void Submit(List<ApplyNewRequestData> orders)
        {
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
            this.requestWorker.RunWorkerAsync(orders);
        }
    }
}
