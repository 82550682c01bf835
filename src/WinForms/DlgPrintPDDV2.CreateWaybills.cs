/*
 * Turns selected grid rows into PinDuoDuoUtil waybill requests, sends them on a background worker,
 * and writes the issued codes back to the grid, the stored code records and trade status.
 * OrderCreate groups rows by sender and builds one trade order entry per row. New entries go into
 * requests of at most ten, each row that already holds a code gets a request of its own, and
 * pddWaybillCodeV2Result gets one record per order and package key. Submit starts requestWorker,
 * whose DoWork updates or creates waybills, fills in those records and saves the issued ones. Each
 * outcome reaches requestWorker_ProgressChanged on the starting thread as a key, error and code
 * triple, and requestWorker_RunWorkerCompleted then stores the chosen branch and closes the
 * progress bar.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;
using Jayrock.Json;
using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.DataProviders.Entities;
namespace Evmenia.DranoNo.Windows.WinForms
{
    public partial class DlgPrintPDDV2 : BasicForm
    {
        #region 订单号创建

        /// <summary>
        /// Builds and submits waybill requests for the given rows. Every row must carry an
        /// ExpressMessage in its Tag, because the DTO is read from there and written to without a
        /// null check.
        /// </summary>
        private void OrderCreate(List<DataGridViewRow> rows)
        {
            // The branch account selected in cmbSite supplies the sender address for every request
            // and the Branch saved with each record.
            PinDuoDuoUtil.PddBranchAccount account = this.cmbSite.SelectedItem as PinDuoDuoUtil.PddBranchAccount;

            // Counter that gives each row with a package id a group of its own.
            int packageIndex = 0;

            // Rows that share a sender key end up in the same requests, so one request never mixes
            // senders.
            var groups = new Dictionary<string, List<ExpressMessage>>();
            for (int i = 0; i < rows.Count; i++)
            {
                ExpressMessage dto = rows[i].Tag as ExpressMessage;
                string orderId = GetCellValue(rows[i].Cells["colOrderId"]);
                string waybillCode = GetCellValue(rows[i].Cells["colMainNo"]);

                // The grid cells take precedence: order id, existing code and package id are
                // copied onto the DTO before the request is built from it.
                dto.OrderId = orderId;
                dto.ExpressCode = waybillCode;

                // PackageIdFilter turns a null or empty cell into an empty string, so PackageId is
                // never null below and BuildWaybillKey can trim it.
                dto.PackageId = PackageIdFilter(GetCellValue(rows[i].Cells["colPackageId"]));
                PushRowDataToForm(rows[i], dto);

                string senderKey = dto.SenderName + "-" + dto.SenderMobile + "-" + dto.SenderTel;

                // A row with a package id gets a key no other row shares, since packageIndex rises
                // by one per such row. Two package rows from the same sender land in groups ending
                // "-1" and "-2", while rows without a package id and with the same sender share
                // one group.
                if (dto.PackageId.Length > 0)
                {
                    //使用不同的包裹
                    packageIndex ++;
                    senderKey = senderKey + senderKey + "-" + packageIndex.ToString();
                }

                if (!groups.ContainsKey(senderKey))
                {
                    groups[senderKey] = new List<ExpressMessage>();
                }
                groups[senderKey].Add(dto);
            }

            var reqs = new List<PinDuoDuoUtil.WaybillApplyNewRequest>();
            var reqs2 = new List<PinDuoDuoUtil.WaybillApplyNewRequest>();

            // Each group opens a fresh request. If every row of a group already has a code, that
            // request stays empty and is dropped before submission.
            foreach (var key in groups.Keys)
            {
                reqs.Add(new PinDuoDuoUtil.WaybillApplyNewRequest());
                foreach (var dto in groups[key])
                {
                    string orderId = dto.OrderId;
                    string waybillCode = dto.ExpressCode;



                    var newTradeOrderInfoDto = new PinDuoDuoUtil.TradeOrderInfoDto();

                    // Collected service options are sent in logistics_services only when at least
                    // one was added.
                    var logisticsServices = new JsonObject();
                    // For the "SF" and "JDKD" codes, the value selected in cmbServiceType is sent
                    // under the option name each one uses.
                    if (PddServer.Code.Equals("SF"))
                    {
                        var obj = new JsonObject();
                        obj.Put("value", cmbServiceType.SelectedValue);
                        logisticsServices.Put("TIMED-DELIVERY", obj);
                    } 
                    else if (PddServer.Code.Equals("JDKD"))
                    {
                        var obj = new JsonObject();
                        obj.Put("value", cmbServiceType.SelectedValue);    
                        logisticsServices.Put("PRODUCT_TYPE", obj);
                    }
                    
                    // Every name in ExtendData is copied in and replaces an option of the same
                    // name set just above.
                    if (dto.ExtendData != null && dto.ExtendData is Jayrock.Json.JsonObject)
                    {
                        var eobj = dto.ExtendData as Jayrock.Json.JsonObject;

                        foreach (var vkey in eobj.Names)
                        {
                            logisticsServices.Put(vkey, eobj[vkey]);
                        }
                    }

                    if (logisticsServices.Count > 0)
                    {
                        newTradeOrderInfoDto.logistics_services = logisticsServices;
                    }
                    // order_id always keeps the raw id, while object_id may become its digest.
                    // DoWork matches returned entries back to their rows by object_id, so both
                    // sides must agree on this value.
                    newTradeOrderInfoDto.object_id = orderId;
                    //object_id 长度限制32，拼接小订单不符合要求，需要进行MD5编码
                    if (newTradeOrderInfoDto.object_id.Length > 32 || newTradeOrderInfoDto.object_id.IndexOf(",") > 0)
                    {
                        newTradeOrderInfoDto.object_id = Utility.MD5Encode(orderId, Encoding.UTF8);
                    }
                    newTradeOrderInfoDto.order_id = orderId;

                    var orderInfo = new PinDuoDuoUtil.WaybillOrderInfo();

                    // The channel defaults to "PDD". Only a row whose order id equals AllOrderIds
                    // and whose trade has a positive Tid is classified by seller prefix, and such
                    // a row with an empty seller nick stays "PDD". All other rows become "OTHERS".
                    string order_channels_type = "PDD";

                    var tbstatus = AppCache.FindTaobaoStatus(dto.SellerNick);
                    if (orderId.Equals(dto.AllOrderIds) && dto.Trade != null && dto.Trade.Tid > 0)
                    {
                        if (!string.IsNullOrEmpty(dto.SellerNick))
                        {
                            // Prefix rule: "JD:shop" gives "JD". "AB:shop" falls to "OTHERS"
                            // because it has a colon after its first character. "shop", with no
                            // colon, gives "TB".
                            if (dto.SellerNick.StartsWith("PD:"))
                            {
                                order_channels_type = "PDD";
                            }
                            else if (dto.SellerNick.StartsWith("JD:"))
                            {
                                order_channels_type = "JD";
                            }
                            else if (dto.SellerNick.StartsWith("AL:"))
                            {
                                order_channels_type = "ALBB";
                            }
                            else if (dto.SellerNick.StartsWith("DY:"))
                            {
                                order_channels_type = "DY";
                            }
                            else if (dto.SellerNick.IndexOf(":") > 0)
                            {
                                order_channels_type = "OTHERS";
                            }
                            else
                            {
                                order_channels_type = "TB";
                            }
                        }
                    }
                    else
                    {
                        order_channels_type = "OTHERS";
                    }

                    orderInfo.order_channels_type = order_channels_type;

                    // BuildFullOrderIdList splits a comma-joined id into its parts, so a merged
                    // order lists each sub-order.
                    orderInfo.trade_order_list = BuildFullOrderIdList(orderId);

                    newTradeOrderInfoDto.order_info = orderInfo;

                    var newPackageInfo = new PinDuoDuoUtil.WaybillPackageInfo();
                    // An empty package id is sent as "-1" inside package_info, while package_id
                    // below keeps the empty value.
                    string rpid = dto.PackageId;
                    newPackageInfo.id = string.IsNullOrEmpty(rpid) ? "-1" : rpid;
                    var goods = new List<PinDuoDuoUtil.WaybillPackageItem>();
                    // Item names come from the ware text, one per non-blank line. Each is trimmed,
                    // cut to 64 characters and given count 1, and at most 100 are kept.
                    string[] wareList = dto[wareExplainFormat].ToString().Split(new char[] { '\n' });

                    foreach (var ware in wareList)
                    {
                        if (ware.Trim().Length > 0)
                        {
                            var tmpItem = new PinDuoDuoUtil.WaybillPackageItem();
                            tmpItem.count = 1;
                            tmpItem.name = ware.Trim();

                            if (tmpItem.name.Length > 64)
                            {
                                tmpItem.name = tmpItem.name.Substring(0, 64);
                            }
                            goods.Add(tmpItem);
                            if (goods.Count >= 100)
                            {
                                //最大明细数量为100
                                break;
                            }
                        }
                    }
                    // The request always carries at least one item; the fixed placeholder is used
                    // when the ware text had no usable line.
                    if (goods.Count <= 0)
                    {
                        var tmpItem = new PinDuoDuoUtil.WaybillPackageItem();
                        tmpItem.count = 1;
                        tmpItem.name = "普通货品";
                        goods.Add(tmpItem);
                    }

                    newPackageInfo.items = goods;

                    // Weight text in kilograms becomes whole grams, so "1.25KG" gives 1250. A
                    // fraction of a gram is dropped by the cast, and a result of zero or below
                    // leaves weight unset.
                    if (!string.IsNullOrEmpty(dto.Weight))
                    {
                        //商品重量单位kg，精确到小数点后三位。
                        long weight = (long)(Utility.ParseDecimal(dto.Weight.Replace("KG", string.Empty).Trim()) * 1000);
                        if (weight > 0)
                        {
                            newPackageInfo.weight = weight;
                        }
                    }
                    // For "SF" a goods description is always sent, taken from UserSetting when one
                    // is set.
                    if ("SF".Equals(PddServer.Code))
                    {
                        newPackageInfo.goods_description = "普通货品";
                        if (!string.IsNullOrEmpty(UserSetting.GoodsDescription))
                        {
                            newPackageInfo.goods_description = UserSetting.GoodsDescription;
                        }
                    }
                    newTradeOrderInfoDto.package_info = newPackageInfo;
                    newTradeOrderInfoDto.package_id = rpid;

                    //收件人
                    var newRecipient = new PinDuoDuoUtil.WaybillUserInfo();
                    var newWaybillAddress = new PinDuoDuoUtil.WaybillAddress();

                    newWaybillAddress.province = dto.ReceiverProvince;
                    newWaybillAddress.city = dto.ReceiverCity;
                    newWaybillAddress.district = dto.ReceiverTown;
                    newWaybillAddress.detail = dto.ReceiverAddress;
                    newRecipient.address = newWaybillAddress;

                    newRecipient.mobile = dto.ReceiverMobile;
                    newRecipient.name = dto.ReceiverName;
                    // Phone is sent only when there is no mobile.
                    if (string.IsNullOrEmpty(newRecipient.mobile))
                    {
                        newRecipient.phone = dto.ReceiverTel;
                    }

                    newTradeOrderInfoDto.recipient = newRecipient;

                    // When the recipient values contain "*", the trade's ShopPick and Sid replace
                    // name and mobile. The masked value is kept in the mask fields only when
                    // extend is set. The address detail is replaced by Snapshot whenever both are
                    // present, masked or not, and town is then filled from the trade.
                    if (dto.Trade != null)
                    {
                        if (newRecipient.name.Contains("*") && !string.IsNullOrEmpty(dto.Trade.ShopPick))
                        {
                            if (this.extend != null)
                            {
                                newRecipient.mask_name = newRecipient.name;
                            }
                            newRecipient.name = dto.Trade.ShopPick;
                        }
                        if (newRecipient.mobile.Contains("*") && !string.IsNullOrEmpty(dto.Trade.Sid))
                        {
                            if (this.extend != null)
                            {
                                newRecipient.mask_mobile = newRecipient.mobile;
                            }
                            newRecipient.mobile = dto.Trade.Sid;
                        }

                        if (!string.IsNullOrEmpty(newWaybillAddress.detail) && !string.IsNullOrEmpty(dto.Trade.Snapshot))
                        {
                            if (this.extend != null)
                            {
                                newWaybillAddress.mask_detail = newWaybillAddress.detail;
                            }
                            newWaybillAddress.detail = dto.Trade.Snapshot;

                            string snapTown = dto.Trade.ReceiverTown;
                            if (!string.IsNullOrEmpty(snapTown))
                            {
                                newWaybillAddress.town = snapTown;
                            }
                        }
                    }

                    // The loaded standard template URL is used when present, otherwise a fixed
                    // default.
                    if (pddStdtemplateUrl != null)
                    {
                        newTradeOrderInfoDto.template_url = pddStdtemplateUrl;
                    }
                    else
                    {
                        newTradeOrderInfoDto.template_url = "http://pinduoduoimg.yangkeduo.com/msfe/2019-02-28/f1b646fd3c9a1b58490cb03acc53894e.xml";
                    }

                    // user_id comes from the cached status UserId for "PD:" sellers found in
                    // AppCache, otherwise from this.sellerId parsed as a long. The trade attribute
                    // block below can still override it.
                    newTradeOrderInfoDto.user_id = 0;
                    if (tbstatus != null && dto.SellerNick.StartsWith("PD:"))
                    {
                        newTradeOrderInfoDto.user_id = tbstatus.UserId;
                    }
                    else
                    {
                        newTradeOrderInfoDto.user_id = Utility.ParseLong(this.sellerId);
                    }
                    newTradeOrderInfoDto.shop_name = dto.SellerNick;
                    // A shop name that begins with this prefix and an opening parenthesis is cut
                    // back to the prefix alone, dropping the bracketed part.
                    if (newTradeOrderInfoDto.shop_name.StartsWith("EX:微商打单助手("))
                    {
                        newTradeOrderInfoDto.shop_name = "EX:微商打单助手";
                    }
                    // Set only when the trade attributes supply an outside order number. It is
                    // then appended to the record memo below.
                    string sellOrderId = null;
                    // For an "AL:" seller with a "pd:" buyer, the TradeAttr JSON may carry
                    // encryptOutOrderInfo. Its values replace the recipient name, mobile, address
                    // detail and trade order list, and also user_id when outShopId parses above
                    // zero. The channel is then set to "PDD".
                    if (dto.Trade != null 
                        && dto.Trade.SellerNick != null
                        && dto.Trade.BuyerNick != null
                        && dto.Trade.SellerNick.StartsWith("AL:")
                        && dto.Trade.BuyerNick.StartsWith("pd:")
                        && !string.IsNullOrEmpty(dto.Trade.TradeAttr))
                    {
                        var tradeAttr = new JsonObject();
                        // A parse or cast failure is only logged. Fields assigned before the
                        // failure stay assigned, and the request is still sent.
                        try
                        {
                            tradeAttr.Import(new JsonTextReader(new System.IO.StringReader(dto.Trade.TradeAttr)));
                            if (tradeAttr.Contains("encryptOutOrderInfo"))
                            {
                                var encryptOutOrderInfo = tradeAttr["encryptOutOrderInfo"] as JsonObject;
                                newRecipient.name = (string)encryptOutOrderInfo["encryptReceiverName"];
                                newRecipient.mobile = (string)encryptOutOrderInfo["encryptReceiverMobile"];
                                newWaybillAddress.detail = (string)encryptOutOrderInfo["encryptReceiverAddress"];
                                if (encryptOutOrderInfo.Contains("outShopId"))
                                {
                                    long shopId = Utility.ParseLong((string)encryptOutOrderInfo["outShopId"]);
                                    if (shopId > 0)
                                    {
                                        newTradeOrderInfoDto.user_id = shopId;
                                    }
                                }
                                sellOrderId = (string)encryptOutOrderInfo["outPlatformOrderNo"];
                                orderInfo.trade_order_list = BuildFullOrderIdList(sellOrderId);
                                order_channels_type = "PDD";
                                orderInfo.order_channels_type = order_channels_type;
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }
                    // A code longer than two characters means the row already has a waybill. Such
                    // a row gets its own single-entry request with waybill_code set, which DoWork
                    // treats as a candidate for update rather than creation.
                    if (waybillCode != null && waybillCode.Length > 2)
                    {
                        var req = new PinDuoDuoUtil.WaybillApplyNewRequest();
                        req.wp_code = PddServer.WpCode;
                        req.waybill_code = waybillCode;
                        req.sender = BuildSenderInfo(account, dto);
                        req.trade_order_info_dtos.Add(newTradeOrderInfoDto);
                        req.need_encrypt = PDDPrinterManager.IsEncryptVersion;

                        //原单号
                        reqs2.Add(req);
                    }
                    else
                    {
                        // New entries go into the group's latest request, which is replaced by a
                        // fresh one once it holds ten: 23 rows in one group give requests of 10,
                        // 10 and 3. Sender, wp_code and the encryption flag come from the first
                        // row placed in each request.
                        var req = reqs[reqs.Count - 1];
                        if (req.trade_order_info_dtos.Count >= 10)
                        {
                            req = new PinDuoDuoUtil.WaybillApplyNewRequest();
                            reqs.Add(req);
                        }
                        if (req.sender == null)
                        {
                            req.sender = BuildSenderInfo(account, dto);
                            req.wp_code = PddServer.WpCode;
                            req.need_encrypt = PDDPrinterManager.IsEncryptVersion;
                        }
                        req.trade_order_info_dtos.Add(newTradeOrderInfoDto);
                    }

                    // The record is keyed by trimmed order id and package id. DoWork later sets
                    // WaybillCode and ApplyId on this same object and saves it.
                    var waybillKey = BuildWaybillKey(orderId, rpid);
                    var wptTyp = new Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2();
                    wptTyp.Branch = account.BranchCode;
                    wptTyp.ProductType = GetProductTypeName();
                    wptTyp.SellerNick = dto.SellerNick;

                    wptTyp.OrderId = orderId;
                    wptTyp.PackageId = rpid;

                    wptTyp.CP = PddServer.CpCode;

                    wptTyp.Province = dto.ReceiverProvince;
                    wptTyp.City = dto.ReceiverCity;
                    wptTyp.Town = dto.ReceiverTown;
                    wptTyp.Address = dto.ReceiverAddress;
                    wptTyp.Mobile = dto.ReceiverMobile;
                    // The record keeps the receiver values as the row had them, not the
                    // replacements sent in the request.
                    if (string.IsNullOrEmpty(wptTyp.Mobile))
                    {
                        wptTyp.Mobile = dto.ReceiverTel;
                    }
                    wptTyp.Name = dto.ReceiverName;

                    // The record stores the weight as a decimal in kilograms, unlike the gram
                    // value sent in the request.
                    if (!string.IsNullOrEmpty(dto.Weight))
                    {
                        //商品重量单位kg，精确到小数点后三位。
                        wptTyp.Weight = Utility.ParseDecimal(dto.Weight.Replace("KG", string.Empty).Trim());
                    }

                    // PrintConfig keeps the full ware text, including lines beyond the 100 items
                    // and names longer than 64 characters.
                    wptTyp.PrintConfig = dto[wareExplainFormat].ToString();

                    wptTyp.Memo = dto.OrderNote;
                    if (!string.IsNullOrEmpty(sellOrderId))
                    {
                        wptTyp.Memo +=  ",拼多多加密分销" + sellOrderId;
                    }
                    // A later row with the same key replaces the record stored here.
                    pddWaybillCodeV2Result[waybillKey] = wptTyp;
                }
            }


            {
                // Batched requests with at least one entry come first, then the single requests
                // for rows that already had codes.
                var allReqs = new List<PinDuoDuoUtil.WaybillApplyNewRequest>();

                foreach (var req in reqs)
                {
                    if (req.trade_order_info_dtos.Count > 0)
                    {
                        allReqs.Add(req);
                        Utility.WriteLine("group " + allReqs.Count + ",count=" + req.trade_order_info_dtos.Count);
                    }
                }
                allReqs.AddRange(reqs2);

                // When no request has an entry, nothing is submitted and the user is told.
                if (allReqs.Count <= 0)
                {
                    System.Windows.Forms.MessageBox.Show("没有可打印的订单数据");
                    return;
                }
                // Submit only starts the worker and returns at once, so the report below runs
                // while requests are still in progress and does not wait for any result.
                this.Submit(allReqs);

                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.ReportOrderSend(this.ExpressList, "拼多多电子面单", "https://gw-api.pinduoduo.com/api/router");
                }
            }
        }

        /// <summary>
        /// 创建发件人
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        private static PinDuoDuoUtil.WaybillUserInfo BuildSenderInfo(PinDuoDuoUtil.PddBranchAccount account, ExpressMessage form)
        {
            // The sender address always comes from the branch account, while name, mobile and
            // phone come from the row.
            var newWaybillAddress = new PinDuoDuoUtil.WaybillAddress();

            newWaybillAddress.province = account.Province;
            newWaybillAddress.city = account.City;
            newWaybillAddress.district = account.District;
            newWaybillAddress.detail = account.Detail;

            return new PinDuoDuoUtil.WaybillUserInfo()
            {
                address = newWaybillAddress,
                mobile = form.SenderMobile,
                name = form.SenderName,
                phone = form.SenderTel
            };
        }

        /// <summary>
        /// Maps the Chinese package labels to two-letter codes, so "包裹2" becomes "BG2". Other text
        /// passes through unchanged, and null or empty input gives an empty string.
        /// </summary>
        private string PackageIdFilter(string pid)
        {
            if (string.IsNullOrEmpty(pid))
            {
                return string.Empty;
            }
            return pid.Replace("包裹", "BG").Replace("换货", "HH").Replace("补发", "BF").Replace("其他", "QT");
        }

        /// <summary>
        /// Returns the Text of the item selected in cmbServiceType, which must be an Option for the
        /// cast to succeed. A fixed default name is returned when nothing is selected.
        /// </summary>
        private string GetProductTypeName()
        {
            if (cmbServiceType.SelectedItem != null)
            {
                return ((Option)cmbServiceType.SelectedItem).Text;
            }
            return "标准快递";
        }

        /// <summary>
        /// 构建全量订单列表
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public static string BuildFullOrderIds(string orderIds)
        {
            // Returns the ids as quoted, comma-joined text: "a,,b" gives "\"a\",\"b\"", with blank
            // parts dropped. Empty input gives "\"0\"", and a single id is quoted as it is,
            // untrimmed.
            if (string.IsNullOrEmpty(orderIds))
            {
                return "\"0\"";
            }
            var ids = orderIds.Split(new char[] { ',' });
            if (ids.Length > 1)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var id in ids)
                {
                    if (id.Trim().Length > 0)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(",");
                        }
                        sb.Append("\"" + id + "\"");
                    }
                }
                return sb.ToString();
            }
            else
            {
                return "\"" + ids[0] + "\"";
            }
        }

        /// <summary>
        /// Splits the same way as BuildFullOrderIds but returns a list: "123,456" gives two
        /// entries. Blank parts are skipped but the kept parts are not trimmed, and null or empty
        /// input gives a single "0".
        /// </summary>
        public static List<string> BuildFullOrderIdList(string orderIds)
        {
            var list = new List<string>();

            if (string.IsNullOrEmpty(orderIds))
            {
                list.Add("0");
                return list;
            }

            var ids = orderIds.Split(new char[] { ',' });
            if (ids.Length > 1)
            {
                foreach (var id in ids)
                {
                    if (id.Trim().Length > 0)
                    {
                        list.Add(id);
                    }
                }
                return list;
            }
            else
            {
                list.Add(ids[0]);
                return list;
            }
        }

        /// <summary>
        /// Turns a JsonArray into a logistics_service_list member with a leading comma, so it can
        /// be appended after another JSON member. Any other value gives an empty string.
        /// </summary>
        private string BuildServices(object services)
        {
            //{"logistics_service_list":[{"service_code":"SPEED","service_value":"标准快件","service_option":[]}]}
            if (services != null && services is Jayrock.Json.JsonArray)
            {
                return ",\"logistics_service_list\":" + services.ToString();
            }
            return String.Empty;
        }
        #endregion

        /// <summary>
        /// Starts a new BackgroundWorker for the requests. CancelAsync only flags a running worker
        /// before the field is pointed at the new one. Handlers are attached before RunWorkerAsync
        /// so that no event is missed.
        /// </summary>
        private void Submit(List<PinDuoDuoUtil.WaybillApplyNewRequest> orders)
        {
            if (requestWorker != null)
            {
                requestWorker.CancelAsync();
            }

            Utility.ShowProgressBar(this, 100, "正在准备...");
            requestWorker = new System.ComponentModel.BackgroundWorker();
            requestWorker.WorkerSupportsCancellation = true;
            requestWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(requestWorker_DoWork);
            requestWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(requestWorker_RunWorkerCompleted);
            requestWorker.WorkerReportsProgress = true;
            requestWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(requestWorker_ProgressChanged);


            requestWorker.RunWorkerAsync(orders);
        }


        /// <summary>
        /// Results reach the form only through ReportProgress, whose state is an object array
        /// holding the waybill key, the error message or null, and the waybill code or null.
        /// </summary>
        private void requestWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var orgOrders = e.Argument as List<PinDuoDuoUtil.WaybillApplyNewRequest>;

            var bgWorker = sender as System.ComponentModel.BackgroundWorker;

            var wlbCodes = new List<Evmenia.DranoNo.Windows.Entities.WlbWaybillCodeV2>();

            // ind counts requests from 1, and progress is ind*100/count: with 4 requests, the
            // second reports 50.
            int ind = 1;

            try
            {
            foreach (var order in orgOrders)
            {
                string waybillCode = null;

                bool orderCreate = true;

                // Only requests built for rows that already had a code carry waybill_code. They
                // hold a single entry, so entry 0 describes the whole request.
                if (!string.IsNullOrEmpty(order.waybill_code))
                {
                    waybillCode = order.waybill_code;
                    string orderId = order.trade_order_info_dtos[0].order_id;
                    string packageId = order.trade_order_info_dtos[0].package_id;
                    var wlbWaybill = WlbWaybillCodeV2Manager.FindCode(orderId, packageId);

                    // A new code is requested when no stored record exists, when the stored code
                    // or carrier differs, or when the carrier code is "SF". Otherwise the existing
                    // waybill is updated in place.
                    if (wlbWaybill == null
                        || !waybillCode.Equals(wlbWaybill.WaybillCode)
                        || !PddServer.CpCode.Equals(wlbWaybill.CP)
                        )
                    {
                        //单号发生变化，需要重新生成
                        orderCreate = true;
                    }
                    else if(PddServer.CpCode.Equals("SF"))
                    {
                        //新版顺丰单号无法修改
                        orderCreate = true;
                    }
                    else
                    {
                        var updateOrder = new PinDuoDuoUtil.WaybillApplyUpdateRequest();

                        updateOrder.wp_code = order.wp_code;
                        updateOrder.waybill_code = order.waybill_code;
                        updateOrder.sender = order.sender;
                        updateOrder.package_info = order.trade_order_info_dtos[0].package_info;
                        updateOrder.recipient = order.trade_order_info_dtos[0].recipient;
                        updateOrder.template_url = order.trade_order_info_dtos[0].template_url;
                        updateOrder.object_id = order.trade_order_info_dtos[0].object_id;

                        var respKey = BuildWaybillKey(orderId, packageId);

                        string requestMessage = null;
                        // The update path reports failure through requestMessage. It counts as
                        // successful only when no message came back and a response object exists.
                        var resp = PinDuoDuoUtil.RequestUpdateWaybillV2(this.sellerNick, this.accessToken, updateOrder, this.extend, out requestMessage);

                        if (requestMessage == null && resp != null)
                        {
                            this.waybillResponses[respKey] = resp;

                            // A parent waybill code, when present, is used instead of the entry's
                            // own code, the same rule as in the create path below.
                            string parentCode = PinDuoDuoUtil.GetStringValue(resp["parent_waybill_code"]);

                            if (!string.IsNullOrEmpty(parentCode))
                            {
                                waybillCode = parentCode;
                            }
                            else
                            {
                                waybillCode = PinDuoDuoUtil.GetStringValue(resp["waybill_code"]);
                            }

                            // This record was stored by OrderCreate under the same key.
                            var wlbCode = this.pddWaybillCodeV2Result[respKey];
                            wlbCode.WaybillCode = waybillCode;

                            if (this.extend != null)
                            {
                                // ApplyId must parse as a long from extend. long.Parse throws
                                // otherwise, and the exception ends the loop after the finally
                                // block has run.
                                wlbCode.ApplyId = long.Parse(this.extend["ApplyId"].ToString());
                            }

                            // A code already in the list is not added twice.
                            if (!WlbWaybillCodeV2Manager.IsExists(wlbCodes, wlbCode.WaybillCode))
                            {
                                wlbCodes.Add(wlbCode);
                            }

                            orderCreate = false;

                            bgWorker.ReportProgress((int)(ind * 100.0f / orgOrders.Count)
                                , new object[] { respKey, null, waybillCode });
                        }
                        else
                        {
                            // This one message is treated as "code not known for this account", so
                            // a new code is requested instead. Any other failure is shown on the
                            // row and no creation is tried.
                            if ("没有该运单号或者运单号不是该授权商家取号的运单号".Equals(requestMessage))
                            {
                                orderCreate = true;
                            }
                            else
                            {
                                bgWorker.ReportProgress((int)(ind * 100.0f / orgOrders.Count)
                                 , new object[] { respKey, requestMessage, waybillCode });
                                orderCreate = false;
                            }
                        }
                    }
                }

                // Reached for every new batch, and for existing codes that could not be updated.
                if (orderCreate)
                {
                    //执行订单创建
                    string requestMessage = null;
                    var waybillCodeList =
                        PinDuoDuoUtil.RequestWaybillBatch(sellerNick, accessToken, order, this.extend, out requestMessage);

                    // The listed messages are treated as caused by a single entry in a batch. A
                    // batch with more than one entry is retried with one entry per request.
                    // Successes are gathered into a fresh array and each failure is reported under
                    // its own key. A single-entry batch keeps its error.
                    if (requestMessage != null)
                    {
                        //单个订单服务范围问题处理
                        if (requestMessage.Contains("#dab")
                            || requestMessage.Contains("服务范围")
                            || requestMessage.Contains("疫情")
                            || requestMessage.Contains("暂不提供寄递服务")
                            || requestMessage.Contains("存在交叉")
                            || requestMessage.Contains("省市区详细地址不能为空")
                            || requestMessage.Contains("含有虚拟号码")
                            || requestMessage.Contains("联系方式只能为数字")
                            || requestMessage.Contains("该手机号为虚拟号")
                            || requestMessage.Contains("收件人地址为明文时")
                            || requestMessage.Contains("服务质量较差")
                            || requestMessage.Contains("更换其他快递")
                            || requestMessage.Contains("进村单")
                            || requestMessage.EndsWith("-NTP"))
                        {
                            if (order.trade_order_info_dtos.Count > 1)
                            {
                                waybillCodeList = new JsonArray();

                                foreach (var dto in order.trade_order_info_dtos)
                                {
                                    var req = new PinDuoDuoUtil.WaybillApplyNewRequest();
                                    req.wp_code = order.wp_code;
                                    req.need_encrypt = order.need_encrypt;
                                    req.sender = order.sender;
                                    req.trade_order_info_dtos = new List<PinDuoDuoUtil.TradeOrderInfoDto>();
                                    req.trade_order_info_dtos.Add(dto);

                                    var waybillCodeList2 =
                                        PinDuoDuoUtil.RequestWaybillBatch(sellerNick, accessToken, req, this.extend, out requestMessage);

                                    if (requestMessage == null && waybillCodeList2 != null && waybillCodeList2.Count > 0)
                                    {
                                        waybillCodeList.Add(waybillCodeList2.GetObject(0));
                                    }
                                    else
                                    {
                                        var itemKey = BuildWaybillKey(dto.order_id, dto.package_id);

                                        bgWorker.ReportProgress((int)(ind * 100.0f / orgOrders.Count)
                                      , new object[] { itemKey, requestMessage, null });
                                    }
                                }
                                // Clearing the message lets the gathered successes be handled
                                // below. If every retry failed, the array stays empty and neither
                                // branch below runs, since those failures were already reported.
                                requestMessage = null;
                            }
                        }

                    }

                    // Each returned object is matched to its entry through object_id, and objects
                    // with no matching entry are skipped.
                    if (requestMessage == null && waybillCodeList != null && waybillCodeList.Count > 0)
                    {
                        for (int j = 0; j < waybillCodeList.Count; j++)
                        {
                            var jBaseObj = waybillCodeList.GetObject(j);
                            var obj_id = PinDuoDuoUtil.GetStringValue(jBaseObj["object_id"]);

                            var dto = FindTradeOrderInfoDto(order.trade_order_info_dtos, obj_id);
                            if (dto != null)
                            {
                                var itemKey = BuildWaybillKey(dto.order_id, dto.package_id);
                                this.waybillResponses[itemKey] = jBaseObj;

                                string parentCode = PinDuoDuoUtil.GetStringValue(jBaseObj["parent_waybill_code"]);

                                if (!string.IsNullOrEmpty(parentCode))
                                {
                                    waybillCode = parentCode;
                                }
                                else
                                {
                                    waybillCode = PinDuoDuoUtil.GetStringValue(jBaseObj["waybill_code"]);
                                }

                                var wlbCode = this.pddWaybillCodeV2Result[itemKey];
                                wlbCode.WaybillCode = waybillCode;

                                if (this.extend != null)
                                {
                                    wlbCode.ApplyId = long.Parse(this.extend["ApplyId"].ToString());
                                }

                                if (!WlbWaybillCodeV2Manager.IsExists(wlbCodes, wlbCode.WaybillCode))
                                {
                                    wlbCodes.Add(wlbCode);
                                }
                                bgWorker.ReportProgress((int)(ind * 100.0f / orgOrders.Count)
                                      , new object[] { itemKey, null, waybillCode });
                            }
                        }

                    }
                    else if (requestMessage != null)
                    {
                        // The whole batch failed, so the same error is shown on every row in it.
                        foreach (var tradeOrderInfoDto in order.trade_order_info_dtos)
                        {
                            var itemKey = BuildWaybillKey(tradeOrderInfoDto.order_id, tradeOrderInfoDto.package_id);

                            bgWorker.ReportProgress((int)(ind * 100.0f / orgOrders.Count)
                                      , new object[] { itemKey, requestMessage, null });
                        }
                    }
                }

                // Advanced once per request, whatever the outcome.
                ind++;
            }
            }
            finally
            {
            // Only successfully issued codes reach this list. They are saved in a single call
            // after the requests have run, or after a request throws.
            if (wlbCodes.Count > 0)
            {
                WlbWaybillCodeV2Manager.SaveWlbWaybillCode(wlbCodes);

                // The same list of issued codes is also passed to DouYinUtil and KuaiShouUtil when
                // Utility reports the matching flag.
                if (Utility.IsJoinInDY())
                {
                    DouYinUtil.TraceBatchRecord(wlbCodes, "PRINT");
                }
                if (Utility.IsJoinInKS())
                {
                    KuaiShouUtil.LogSendOrder(wlbCodes, "https://open.pinduoduo.com/");
                }
            }
            }
            // Reached only when no exception escaped. Otherwise BackgroundWorker passes the
            // exception to RunWorkerCompleted as e.Error.
            e.Result = true;
        }

        /// <summary>
        /// Returns the first entry whose object_id equals the given value, or null. The comparison
        /// is exact, so it must be given the possibly hashed object_id as sent.
        /// </summary>
        private PinDuoDuoUtil.TradeOrderInfoDto FindTradeOrderInfoDto(List<PinDuoDuoUtil.TradeOrderInfoDto> list, string object_id)
        {
            foreach (var dto in list)
            {
                if (dto.object_id.Equals(object_id))
                {
                    return dto;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits a key built by BuildWaybillKey back into order id and package id.
        /// </summary>
        private static string[] ParseWaybillKey(string key)
        {
            return key.Split(new char[] { '\t' });
        }

        /// <summary>
        /// Joins the trimmed order and package ids with a tab, so " 123 " and "BG1" give
        /// "123\tBG1". An empty package id still leaves the trailing tab, so parsing yields two
        /// parts. Both arguments must be non-null.
        /// </summary>
        private static string BuildWaybillKey(string orderId, string packageId)
        {
            return orderId.Trim() + "\t" + packageId.Trim();
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started the worker, so grid cells and
        /// the progress bar can be changed here. The row is located by the order and package id
        /// parsed from the key.
        /// </summary>
        private void requestWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            object[] args = e.UserState as object[];

            var ss = ParseWaybillKey(args[0] as string);
            string orderId = ss[0];
            string packageId = ss[1];
            string errorMessage = args[1] as String;
            string expressCode = args[2] as String;


            //查找对应的项目
            DataGridViewRow findRow = FindRow(orderId, packageId);

            // A key with no matching row still advances the progress bar but raises no event.
            if (findRow != null)
            {
                // An error message turns the result cell red and leaves the code cell as it was.
                if (errorMessage != null)
                {
                    findRow.Cells["colResult"].Value = errorMessage;
                    findRow.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    findRow.Cells["colResult"].Value = "下单成功";
                    findRow.Cells["colMainNo"].Value = expressCode;
                    findRow.Cells["colResult"].Style.ForeColor = System.Drawing.Color.Blue;

                    // Trade status and express info are saved only for a non-empty code.
                    if (!string.IsNullOrEmpty(expressCode))
                    {
                        findRow.Cells["colMainNo"].Value = expressCode;

                        if (findRow.Tag != null)
                        {
                            var dto = findRow.Tag as ExpressMessage;

                            dto.ExpressCode = expressCode;

                            // Express info needs a stored trade with a positive Tid and a seller
                            // nick. It goes either to the related ids listed in BuyerMemo or to
                            // the trade itself.
                            if (dto.Trade != null && dto.Trade.Tid > 0 && !string.IsNullOrEmpty(dto.Trade.SellerNick))
                            {
                                if (!string.IsNullOrEmpty(dto.Trade.BuyerMemo))
                                {
                                    // BuyerMemo holds comma-separated related trade ids. Each id
                                    // is given a trade record if it has none, and gets the express
                                    // info. Empty entries are skipped; every other entry must parse as a long.
                                    var tids = dto.Trade.BuyerMemo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (var tid in tids)
                                    {
                                        long relTid = long.Parse(tid);
                                        if (TradeStatusManager.FindTrade(relTid) <= 0)
                                        {
                                            TradeStatusManager.CreateTrade(dto.Trade.SellerNick, relTid, dto.Trade.BuyerNick, dto.Trade.Created, dto.Trade.Modified);
                                        }
                                        TradeStatusManager.SaveExpressInfo(relTid, PddServer.Code, expressCode);

                                        if (Utility.IsTBTrade(dto.Trade.SellerNick))
                                        {
                                            Main.PushTBTradeTraceToQueue(relTid.ToString(), dto.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                        }
                                        this.SuccessCount = 1;
                                    }
                                }
                                else
                                {
                                    // Without BuyerMemo, the trade's own Tid gets the same record
                                    // creation, express info and queue push.
                                    if (TradeStatusManager.FindTrade(dto.Trade.Tid) <= 0)
                                    {
                                        TradeStatusManager.CreateTrade(dto.Trade.SellerNick, dto.Trade.Tid, dto.Trade.BuyerNick, dto.Trade.Created, dto.Trade.Modified);
                                    }
                                    TradeStatusManager.SaveExpressInfo(dto.Trade.Tid, PddServer.Code, expressCode);

                                    if (Utility.IsTBTrade(dto.Trade.SellerNick))
                                    {
                                        Main.PushTBTradeTraceToQueue(dto.Trade.Tid.ToString(), dto.Trade.SellerNick, "QIMEN_ERP_CHECK");
                                    }
                                    this.SuccessCount = 1;
                                }



                                // For a "PD:" seller whose TradeMemo is a PinDuoDuo order number,
                                // the code text is split on commas and reported against that
                                // number.
                                if (dto.Trade.SellerNick.StartsWith("PD:") && PinDuoDuoUtil.IsPddOrderSn(dto.Trade.TradeMemo))
                                {
                                    var codes = expressCode.Trim().Split(new char[] { ',' });
                                    ReportRelationLogistics(dto.Trade.TradeMemo, PddServer.Code, codes);
                                }
                            }
                            else if (PinDuoDuoUtil.IsPddOrderSn(orderId))
                            {
                                var codes = expressCode.Trim().Split(new char[] { ',' });
                                ReportRelationLogistics(orderId, PddServer.Code, codes);
                            }
                        }
                    }
                }

                // The event fires for failures too, with the row's DTO, the code and the error.
                if (this.onWaybillCreatedEvent != null)
                {
                    onWaybillCreatedEvent(findRow.Tag as ExpressMessage, expressCode, errorMessage);
                }
            }

            // The bar shows the percentage computed in DoWork.
            Utility.SetProgressBar(this, e.ProgressPercentage, "下单中，已完成 " + e.ProgressPercentage + " %...");
        }

        private void requestWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // If the dialog was closed while requests ran, the branch setting is not saved and no
            // error is shown.
            if (this.IsDisposed)
            {
                return;
            }
            // The chosen branch address is stored in UserSetting under "P-" plus the carrier code
            // and persisted as text.
            PinDuoDuoUtil.PddBranchAccount account = this.cmbSite.SelectedItem as PinDuoDuoUtil.PddBranchAccount;
            if (account != null)
            {
                UserSetting.DefaultELogisticsBranch["P-" + pddServer.Code] = account.BranchAddress;

                UserSetting.SaveSettingValue("DefaultELogisticsBranch", UserSetting.DefaultELogisticsBranchToString());
            }
            Utility.CancelProgressBar(this);
            // An exception from DoWork arrives here and is logged and shown. Codes issued before
            // it were already saved in the finally block.
            if (e.Error != null)
            {
                Utility.WriteLine(e.Error.ToString());
                MessageBox.Show(e.Error.Message);
            }
        }
    }
}
