/*
 * Static helpers shared by the order windows for turning Taobao and other platform trades into
 * shipping and printing work. Trades feed helpers that list the child orders still waiting to
 * ship, check waybill numbers against a carrier's pattern, and ask whether a carrier reaches the
 * receiver. ExportToPrint turns a trade into an ExpressMessage, which PrintExpress routes by
 * carrier code and by the seller nick's platform prefix to a platform e-waybill, courier-specific
 * or template print window. That routing rests on GetELogisticsPlatform, which prefers the
 * seller's own platform and otherwise defers to FrmWSHelper. Product, carrier, shop and
 * reachability lookups go through AppCache, and reachability answers are cached per trade and
 * carrier.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Top.Api.Domain;
using Top.Api.Request;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;
using Evmenia.DranoNo.Windows.Reports.WLB;
using Evmenia.DranoNo.Windows.Reports.PDD;
using Evmenia.DranoNo.Windows.Reports.DY;
using Evmenia.DranoNo.Windows.Reports.KS;
using Evmenia.DranoNo.Windows.Reports.XHS;
using Evmenia.DranoNo.Windows.Reports.WX;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;

namespace Evmenia.DranoNo.Windows.WinForms
{
    /// <summary>
    /// 订单管理的公用方法（打印、扫描、合并、拆分等窗口共用）
    /// </summary>
    public partial class FrmImportTaobaoOrder
    {
        /// <summary>
        /// 淘宝地区表的本地缓存（BinaryFormatter 序列化的 List&lt;Area&gt;）
        /// </summary>
        public static string AreaMapDatPath
        {
            // The path is built from the startup folder, so it follows wherever the executable
            // runs from.
            get { return Application.StartupPath + "/Data/AreaMap.dat"; }
        }

        /// <summary>
        /// 到达网点的简称：县级市取区县名，否则取城市名，去掉末尾的“市”。
        /// </summary>
        public static string GetSiteName(string city, string town)
        {
            string site = city;
            // && binds tighter than ||, so the district wins when it is a non-empty name ending in
            // 市 or when the city is empty; e.g. city 苏州市 with town 昆山市 picks 昆山市, while city 杭州市
            // with town 西湖区 keeps 杭州市.
            if (!string.IsNullOrEmpty(town) && town.EndsWith("市") || string.IsNullOrEmpty(city))
            {
                site = town;
            }
            // Only names longer than two characters lose the trailing 市, so 昆山市 becomes 昆山 and 杭州市
            // becomes 杭州, but a two-character name ending in 市 is kept whole; a null site passes
            // through as null.
            if (site != null && site.Length > 2 && site.EndsWith("市"))
            {
                site = site.Substring(0, site.Length - 1);
            }
            return site;
        }

        /// <summary>
        /// 下载物流公司列表（taobao.logistics.companies.get，经 API 代理）；失败时返回 null。
        /// </summary>
        public static List<LogisticsCompany> LoadLogisticsCompanys()
        {
            LogisticsCompaniesGetRequest request = new LogisticsCompaniesGetRequest();
            // Only these four fields are requested from the API.
            request.Fields = "id,code,name,reg_mail_no";
            LogisticsCompaniesGetResponse response = new TopClient(Utility.TaoBaoMainAppkey, Utility.TaoBaoMainAppSecret).Request(request);
            // Every failure, whether a null response, an error or a missing list, collapses to
            // null, so callers must read null as no list rather than an empty one.
            if (response == null || response.IsError || response.LogisticsCompanies == null)
            {
                return null;
            }
            return response.LogisticsCompanies;
        }

        private static string ELogisticsCodes(string key, string userValue)
        {
            // A non-empty per-user setting overrides the system-wide value stored under key; when
            // both are empty the empty string is returned.
            return string.IsNullOrEmpty(userValue) ? AppCache.GetSystemSettingValue(key, string.Empty) : userValue;
        }

        /// <summary>
        /// 订单所在平台的电子面单优先：拼多多、抖店、快手、小红书、微信小店、1688 的店铺，
        /// 若其平台开通了该物流公司，则用本平台面单；否则按已开通的平台查找。
        /// </summary>
        public static int GetELogisticsPlatform(string cpCode, string sellerNick, string buyerNick)
        {
            // The nick's prefix names the shop's platform; each check needs both that prefix and
            // Utility.ExistsString accepting cpCode against the platform's configured list, and
            // the numbers returned are the case labels PrintExpress switches on.
            if (!string.IsNullOrEmpty(sellerNick))
            {
                if (sellerNick.StartsWith("PD:") && Utility.ExistsString(ELogisticsCodes("PDDELogistics", UserSetting.PDDELogistics), cpCode)) return 8;
                if (sellerNick.StartsWith("DY:") && Utility.ExistsString(ELogisticsCodes("DYELogistics", UserSetting.DYELogistics), cpCode)) return 11;
                if (sellerNick.StartsWith("KS:") && Utility.ExistsString(ELogisticsCodes("KSELogistics", UserSetting.KSELogistics), cpCode)) return 12;
                if (sellerNick.StartsWith("HS:") && Utility.ExistsString(ELogisticsCodes("HSELogistics", UserSetting.HSELogistics), cpCode)) return 13;
                if (sellerNick.StartsWith("WX:") && Utility.ExistsString(ELogisticsCodes("WXELogistics", UserSetting.WXELogistics), cpCode)) return 14;
                // Both AL: and AS: nicks share the ALELogistics list and map to platform 3.
                if ((sellerNick.StartsWith("AL:") || sellerNick.StartsWith("AS:")) && Utility.ExistsString(ELogisticsCodes("ALELogistics", UserSetting.ALELogistics), cpCode)) return 3;
                if (sellerNick.StartsWith("JD:") && Utility.ExistsString(ELogisticsCodes("JdAlphaELogistics", UserSetting.JdAlphaELogistics), cpCode)) return 2;
            }
            // A null or unprefixed nick, or a platform whose list does not accept the code, falls
            // through to the shared lookup by carrier code alone.
            return FrmWSHelper.GetELogisticsPlatform(cpCode);
        }

        /// <summary>
        /// 该物流公司开通了平台电子面单时，优先于快递公司自己的面单接口。
        /// </summary>
        public static bool UseElectronicWaybillPriority(string code, string sellerNick)
        {
            // Any positive platform number counts; the buyer nick is passed as null.
            return GetELogisticsPlatform(code, sellerNick, null) > 0;
        }

        /// <summary>
        /// 子订单已有物流信息（已发货后再关闭的子订单仍要发货/打印）。
        /// </summary>
        public static bool HasLogistics(Order order)
        {
            // Any one of carrier, waybill number or consign time being set is enough.
            return !string.IsNullOrEmpty(order.LogisticsCompany) || !string.IsNullOrEmpty(order.InvoiceNo) || !string.IsNullOrEmpty(order.ConsignTime);
        }

        private static bool IsWaitSend(Order order)
        {
            // An empty status counts as waiting, but a child whose refund has succeeded never
            // does, even if its status still reads WAIT_SELLER_SEND_GOODS.
            return (string.IsNullOrEmpty(order.Status) || "WAIT_SELLER_SEND_GOODS".Equals(order.Status))
                && !"SUCCESS".Equals(order.RefundStatus);
        }

        /// <summary>
        /// 待发货的子订单号，逗号分隔（微信小店为“商品ID\tSKU ID\t数量”）；没有时返回 null。
        /// </summary>
        public static string GetSubTid(Trade trade)
        {
            // Children are filtered through IsWaitSend; e.g. Oid 101 waiting, 102 refunded and 103
            // waiting yield "101,103".
            if (trade.Orders == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (Order order in trade.Orders)
            {
                if (!IsWaitSend(order))
                {
                    continue;
                }
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                // The WX format is chosen from the trade's TradeFrom, not the seller nick, and
                // writes tab-separated item ID, SKU ID and quantity per child, still comma-joined.
                if ("WX".Equals(trade.TradeFrom))
                {
                    sb.AppendFormat("{0}\t{1}\t{2}", order.NumIid, order.SkuId, order.Num);
                }
                else
                {
                    sb.Append(order.Oid);
                }
            }
            // Returning null rather than an empty string lets callers tell that nothing is left to
            // ship.
            return sb.Length > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// 按物流公司的运单号规则校验（多个运单号用逗号分隔）；没有规则时只要求不为空。
        /// </summary>
        public static bool CheckExpressCode(string company, string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }
            // The pattern is looked up once per call and applied to every comma-separated piece.
            string reg = AppCache.GetLogisticsRegMailNo(company);
            foreach (string one in code.Split(','))
            {
                // Each piece is trimmed before testing, and an empty piece always fails: "A1, A2"
                // can pass, but "A1," or "A1,,A2" returns false even when no pattern exists.
                if (one.Trim().Length == 0 || !string.IsNullOrEmpty(reg) && !Regex.IsMatch(one.Trim(), reg))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 物流公司是否可达收货地址（taobao.logistics.address.reachable，结果按订单缓存）。
        /// </summary>
        public static bool CheckOnlineLogisticsV2(Trade trade, string companyCode)
        {
            // A cached answer for this trade and carrier skips the remote call entirely.
            if (AppCache.ExistTradeReachable(trade.Tid, companyCode))
            {
                return AppCache.IsReachable(trade.Tid, companyCode);
            }
            // EYB and GDEMS are forced to partner ID 2; every other code takes its ID from the
            // cached company list.
            long partnerId = "EYB".Equals(companyCode) || "GDEMS".Equals(companyCode) ? 2 : AppCache.GetLogisticsCompanyId(companyCode);
            // An unknown carrier is treated as reachable and, unlike a real answer, is not cached.
            if (partnerId <= 0)
            {
                return true;
            }
            LogisticsAddressReachableRequest request = new LogisticsAddressReachableRequest();
            // Province, city and district are joined without spaces, then a space and the detailed
            // address from Utility.OutputReceiverAddress.
            request.Address = trade.ReceiverState + trade.ReceiverCity + trade.ReceiverDistrict + " " + Utility.OutputReceiverAddress(trade);
            request.ServiceType = 88L;
            request.PartnerIds = partnerId.ToString();
            TopClient client = new TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET);
            LogisticsAddressReachableResponse response = client.Request<LogisticsAddressReachableResponse>(request);
            // Errors and empty results also default to reachable without caching, so the next call
            // asks the API again.
            if (response == null || response.IsError || response.ReachableResultList == null || response.ReachableResultList.Count == 0)
            {
                return true;
            }
            AddressReachableResult result = response.ReachableResultList[0];
            // Only the first result is read, and only Reachable == 1 counts as reachable here.
            bool reached = result.Reachable == 1;
            // Result code 3, or an unreachable answer from partner 100 or 200734, is re-decided by
            // the older partner-list API; && binds tighter than ||, so the partner test applies
            // only when the first answer was not reachable.
            if (result.Reachable == 3 || !reached && (result.PartnerId == 100 || result.PartnerId == 200734))
            {
                reached = CheckOnlineLogisticsOld(trade, companyCode);
            }
            // From here both true and false outcomes are cached.
            AppCache.SetTradeReachable(trade.Tid, companyCode, reached);
            return reached;
        }

        /// <summary>
        /// 旧接口：收货地区的在线下单物流公司中是否有该公司（taobao.logistics.partners.get）。
        /// </summary>
        public static bool CheckOnlineLogisticsOld(Trade trade, string companyCode)
        {
            // Without an area ID this older check answers false, the opposite default to the V2
            // method's failures.
            string areaId = AppCache.GetAreaId(trade.ReceiverZip, trade.ReceiverState, trade.ReceiverCity, trade.ReceiverDistrict, true);
            if (string.IsNullOrEmpty(areaId))
            {
                return false;
            }
            LogisticsPartnersGetRequest request = new LogisticsPartnersGetRequest();
            request.ServiceType = "online";
            request.TargetId = areaId;
            LogisticsPartnersGetResponse response = new TopClient(Properties.Settings.Default.TopAppkey, Utility.TOP_APPSECRET).Request(request);
            // True only when the response is usable and some partner's CompanyCode equals
            // companyCode exactly; any API failure gives false.
            return response != null && !response.IsError && response.LogisticsPartners != null
                && response.LogisticsPartners.Exists(p => p.Partner != null && companyCode.Equals(p.Partner.CompanyCode));
        }

        /// <summary>
        /// 地址修改时，打码（含*）的字段不提交；姓名、地址、电话全是打码时不能修改。
        /// </summary>
        public static bool ClearMaskAddressField(TradeShippingaddressUpdateRequest req)
        {
            // Masked fields are set to null so they are left out of the request; the count covers
            // four fields: name, address, mobile and phone.
            int masked = 0;
            if (IsMasked(req.ReceiverName)) { req.ReceiverName = null; masked++; }
            if (IsMasked(req.ReceiverAddress)) { req.ReceiverAddress = null; masked++; }
            if (IsMasked(req.ReceiverMobile)) { req.ReceiverMobile = null; masked++; }
            if (IsMasked(req.ReceiverPhone)) { req.ReceiverPhone = null; masked++; }
            // False only when all four were masked; e.g. masked name, address and mobile with a
            // null phone counts 3 and still returns true.
            return masked < 4;
        }

        private static bool IsMasked(string value)
        {
            // Null or empty values are never treated as masked, so they stay as they are.
            return !string.IsNullOrEmpty(value) && value.IndexOf('*') >= 0;
        }

        /// <summary>
        /// 打印用的商品名：宝贝简称，其次本地商品名（按淘宝ID或商家编码、SKU编码），最后宝贝标题。
        /// </summary>
        public static string GetProductNameForPrint(long numIid, string title, string snapshot, string outerIid, string outerSkuId)
        {
            // A non-empty snapshot wins before any product lookup.
            if (!string.IsNullOrEmpty(snapshot))
            {
                return snapshot;
            }
            // The Taobao item ID is tried, then the outer item code; only if both miss does the
            // outer item plus SKU code lookup run, and the title is the last resort.
            Product product = GetProductByTaobaoIdOrOuterId(numIid, outerIid);
            if (product == null)
            {
                product = AppCache.GetProductByCode(outerIid, outerSkuId);
            }
            return product != null ? product.Name : title;
        }

        public static Product GetProductByTaobaoIdOrOuterId(long numIid, string outerId)
        {
            // The scan is linear and returns the first product whose TaobaoId matches; a
            // non-positive numIid or a null cache skips straight to the code lookup.
            if (numIid > 0 && AppCache.ProductList != null)
            {
                foreach (Product p in AppCache.ProductList)
                {
                    if (p.TaobaoId == numIid)
                    {
                        return p;
                    }
                }
            }
            return AppCache.GetProductByCode(outerId);
        }

        /// <summary>
        /// 退款状态文字：“无”表示没有退款；已发货的子订单退款为“售后”（排在最后）。
        /// </summary>
        public static string GetRefundStatusText(List<Order> orders)
        {
            List<string> texts = new List<string>();
            bool afterSale = false;
            if (orders != null)
            {
                foreach (Order order in orders)
                {
                    // A child counts as refunded when it has a refund status other than NO_REFUND
                    // or a positive refund ID; closed refunds are then dropped.
                    bool refund = !string.IsNullOrEmpty(order.RefundStatus) && !"NO_REFUND".Equals(order.RefundStatus) || order.RefundId > 0;
                    if (!refund || "CLOSED".Equals(order.RefundStatus))
                    {
                        continue;
                    }
                    // Refunds on children already shipped or finished only set the after-sale
                    // flag, so 售后 appears once and always last.
                    if ("WAIT_BUYER_CONFIRM_GOODS".Equals(order.Status) || "TRADE_BUYER_SIGNED".Equals(order.Status) || "TRADE_FINISHED".Equals(order.Status))
                    {
                        afterSale = true;
                        continue;
                    }
                    string text;
                    switch (order.RefundStatus)
                    {
                        case "SUCCESS": text = "退款成功"; break;
                        case "SELLER_REFUSE_BUYER": text = "拒绝退款"; break;
                        default: text = "退款中"; break;
                    }
                    // Texts are kept once each in first-seen order; e.g. children refunded
                    // SUCCESS, WAIT_SELLER_AGREE, SUCCESS plus one finished child with a refund
                    // give "退款成功,退款中,售后".
                    if (!texts.Contains(text))
                    {
                        texts.Add(text);
                    }
                }
            }
            if (afterSale)
            {
                texts.Add("售后");
            }
            // A null or empty list, or one with no live refunds, yields 无.
            return texts.Count > 0 ? string.Join(",", texts.ToArray()) : "无";
        }

        /// <summary>
        /// 把多个交易合成一个（一个时原样返回）。
        /// </summary>
        public static Trade MergeAllTrades(List<Trade> trades)
        {
            // A single trade comes back as the same instance; every other count is handed to
            // DlgMergeTrade.MergeTrades.
            return trades.Count == 1 ? trades[0] : DlgMergeTrade.MergeTrades(trades);
        }

        /// <summary>
        /// 同一店铺、同一买家、同一收货人和地址的交易合成一个，其余原样保留，按首次出现的顺序。
        /// </summary>
        public static IEnumerable<Trade> MergeSameBuyerAndReceiverTrades(List<Trade> trades)
        {
            List<Trade> result = new List<Trade>();
            // Each group from GroupByBuyer collapses to one trade, so groups of one pass through
            // unchanged and the output follows the group order.
            foreach (List<Trade> group in GroupByBuyer(trades))
            {
                result.Add(MergeAllTrades(group));
            }
            return result;
        }

        /// <summary>
        /// 子订单行：选择、标题、简称、商家编码、规格、单价、数量、折后金额、优惠、订单状态、退款状态、缺货提示、物流公司、运单号。
        /// </summary>
        public static object[] BuildOrderRowData(string tradeType, Order order)
        {
            string stockTip = string.Empty;
            // The product is matched by outer item and SKU code; no match gives 未匹配商品.
            Product product = AppCache.GetProductByCode(order.OuterIid, order.OuterSkuId);
            if (product == null)
            {
                stockTip = "未匹配商品";
            }
            else if (product.IsComponent != 1 && product.CurrStock < order.Num)
            {
                // Component products (IsComponent == 1) skip the stock check; otherwise e.g.
                // CurrStock 2 against Num 3 gives 缺货(库存2).
                stockTip = "缺货(库存" + product.CurrStock + ")";
            }
            // The array order must match the grid's column order: the leading false fills the
            // selection column, and the code column shows the SKU code when present, else the item
            // code.
            return new object[] {
                false,
                order.Title,
                order.Snapshot,
                string.IsNullOrEmpty(order.OuterSkuId) ? order.OuterIid : order.OuterSkuId,
                TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(tradeType)),
                order.Price,
                order.Num,
                order.Payment,
                order.DiscountFee,
                Utility.GetOrderStatusText(order.Status),
                GetRefundStatusText(new List<Order>(new Order[] { order })),
                stockTip,
                AppCache.GetLogisticsCompanyName(order.LogisticsCompany),
                order.InvoiceNo };
        }

        /// <summary>
        /// 组合商品按子商品价格（Price1×数量）的合计，用于按比例分摊金额。
        /// </summary>
        public static double GetComponentTotalMoney(List<Component> components)
        {
            // Missing products add nothing and an empty list totals 0; e.g. a part with Price1 10
            // and Count 2 plus one with Price1 5 and Count 1 gives 25.
            double total = 0;
            foreach (Component com in components)
            {
                Product product = AppCache.GetProduct(com.CompItemId);
                if (product != null)
                {
                    total += product.Price1 * com.Count;
                }
            }
            return total;
        }

        /// <summary>
        /// 卖家备注旗帜图标（0 无旗，1~5 红黄绿蓝紫）。
        /// </summary>
        public static Image GetFlag(long sellerFlag)
        {
            // Any value outside 1 to 5, negatives included, shows the no-flag image.
            switch (sellerFlag)
            {
                case 1: return Properties.Resources.op_memo_1;
                case 2: return Properties.Resources.op_memo_2;
                case 3: return Properties.Resources.op_memo_3;
                case 4: return Properties.Resources.op_memo_4;
                case 5: return Properties.Resources.op_memo_5;
                default: return Properties.Resources.op_memo_0;
            }
        }

        /// <summary>
        /// 云仓（物流宝、菜鸟仓）发货的订单，不能在本软件发货。
        /// </summary>
        public static bool IsCloudStorage(Trade trade)
        {
            // The forced flag decides alone; otherwise a single child with any store code marks
            // the whole trade.
            if (trade.IsForceWlb)
            {
                return true;
            }
            if (trade.Orders != null)
            {
                foreach (Order order in trade.Orders)
                {
                    if (!string.IsNullOrEmpty(order.StoreCode))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 交易转为快递单打印数据：收件人、寄件人（店铺寄件资料）、商品说明、金额、备注，以及已有的物流公司和运单号。
        /// </summary>
        public static ExpressMessage ExportToPrint(Trade trade, TopTradeLocal status)
        {
            ExpressMessage em = new ExpressMessage();
            em.Trade = trade;
            em.OrderId = trade.Tid.ToString();
            // AllOrderIds starts as this trade's own ID.
            em.AllOrderIds = em.OrderId;
            em.OrderNick = trade.BuyerNick;
            em.SellerNick = trade.SellerNick;
            em.ReceiverName = trade.ReceiverName;
            em.ReceiverProvince = trade.ReceiverState;
            em.ReceiverCity = trade.ReceiverCity;
            em.ReceiverTown = trade.ReceiverDistrict;
            em.ReceiverAddress = Utility.OutputReceiverAddress(trade);
            em.ReceiverZipcode = trade.ReceiverZip;
            em.ReceiverTel = trade.ReceiverPhone;
            em.ReceiverMobile = trade.ReceiverMobile;
            // The front part joins province, city and district with spaces, and the full address
            // adds the detailed address after another space.
            em.ReceiverForepartAdd = em.ReceiverProvince + " " + em.ReceiverCity + " " + em.ReceiverTown;
            em.ReceiverFullAddress = em.ReceiverForepartAdd + " " + em.ReceiverAddress;
            em.ReceiverSite = GetSiteName(em.ReceiverCity, em.ReceiverTown);
            // The seller's own shop mail is preferred, falling back to the main nick's; with
            // neither, every sender field stays unset.
            ShopMail sm = AppCache.GetShopMail(trade.SellerNick) ?? AppCache.GetShopMail(Utility.TaobaoMainNick);
            if (sm != null)
            {
                em.SenderName = sm.ContactMan;
                em.SenderOrgan = sm.Name;
                em.OrderShop = sm.Name;
                // The sender address is stored as up to four |-separated parts: province, city,
                // district and detail; Split returns at least one element, so addrs[0] exists even
                // for an empty address, and missing later parts leave their fields unset.
                string[] addrs = (sm.Address ?? string.Empty).Split('|');
                em.SenderProvince = addrs[0];
                if (addrs.Length >= 2) em.SenderCity = addrs[1];
                if (addrs.Length >= 3) em.SenderTown = addrs[2];
                if (addrs.Length >= 4) em.SenderAddress = addrs[3];
                em.SenderSite = GetSiteName(em.SenderCity, em.SenderTown);
                // Unlike the receiver's, the sender parts are joined without spaces.
                em.SenderForepartAdd = em.SenderProvince + em.SenderCity + em.SenderTown;
                em.SenderFullAddress = em.SenderForepartAdd + em.SenderAddress;
                em.SenderZipcode = sm.Postcode;
                em.SenderTel = sm.Tel;
                em.SenderMobile = sm.ContactTel;
            }
            StringBuilder wares = new StringBuilder();
            // A null Orders list is treated as empty, giving an empty ware text.
            foreach (Order order in trade.Orders ?? new List<Order>())
            {
                // && binds tighter than ||: a child is skipped when closed by Taobao, when closed
                // and never given logistics, or when its refund succeeded.
                if ("TRADE_CLOSED_BY_TAOBAO".Equals(order.Status) || "TRADE_CLOSED".Equals(order.Status) && !HasLogistics(order) || "SUCCESS".Equals(order.RefundStatus))
                {
                    continue;
                }
                // Each kept child adds "name sku ×num;", e.g. "T恤 红色 ×2;", with the name taken
                // from GetProductNameForPrint.
                wares.AppendFormat("{0} {1} ×{2};", GetProductNameForPrint(order.NumIid, order.Title, order.Snapshot, order.OuterIid, order.OuterSkuId),
                    TopUtil.GetSkuName(order.SkuPropertiesName, "fenxiao".Equals(trade.Type)), order.Num);
                if (UserSetting.OrderWareExplainBreak) wares.AppendLine();
            }
            // TrimEnd drops the trailing line break added when OrderWareExplainBreak is on.
            em.OrderWareExplain = wares.ToString().TrimEnd();
            em.OrderTitle = trade.Title;
            em.OrderNum = trade.Num.ToString();
            em.OrderMoney = trade.TotalFee;
            em.OrderPayment = trade.Payment;
            em.OrderPostFee = trade.PostFee;
            em.BuyerMessage = trade.BuyerMessage;
            em.OrderNote = trade.SellerMemo;
            em.InvoiceName = trade.InvoiceName;
            em.TradeType = trade.Type;
            em.PayedDate = trade.PayTime;
            // Weight is taken from AvailableConfirmFee and never left null.
            em.Weight = trade.AvailableConfirmFee ?? string.Empty;
            em.PageNo = "1";
            // A local status record supplies any carrier and waybill already assigned;
            // PrintExpress later clears that waybill when its carrier differs.
            if (status != null)
            {
                em.LogisticsCompany = AppCache.GetLogisticsCompanyName(status.ExpressCompany);
                em.ExpressCode = status.ExpressCode;
            }
            return em;
        }

        /// <summary>
        /// 京东订单的收件人是打码的：交给京东的面单窗口前，像扫描发货那样带敏感信息重新取单（JdUtil.GetTradeV2）换成明文
        /// </summary>
        private static List<ExpressMessage> DecryptJdReceivers(List<ExpressMessage> list)
        {
            foreach (ExpressMessage em in list)
            {
                string message;
                // Only JD: sellers are fetched again; a null trade, from another platform or a
                // failed fetch, leaves that entry as it was.
                Trade trade = em.SellerNick.StartsWith("JD:") ? JdUtil.GetTradeV2(em.Trade.Tid, em.SellerNick, true, out message) : null;
                if (trade == null) continue;
                // Entries are updated in place and the same list is returned, while
                // ReceiverForepartAdd keeps its earlier value.
                em.ReceiverName = trade.ReceiverName;
                em.ReceiverMobile = trade.ReceiverMobile;
                em.ReceiverTel = trade.ReceiverPhone;
                em.ReceiverAddress = Utility.OutputReceiverAddress(trade);
                em.ReceiverFullAddress = em.ReceiverForepartAdd + " " + em.ReceiverAddress;
            }
            return list;
        }

        /// <summary>
        /// 按物流公司把快递单交给对应的打印窗口：平台电子面单（菜鸟/1688/拼多多/抖店/快手/小红书/微信小店），
        /// 其次开通了自有面单接口的快递公司，其余用快递单模板打印。
        /// </summary>
        internal static void PrintExpress(Form owner, string code, List<ExpressMessage> list, string sellerNick)
        {
            // A waybill drawn before on another carrier is not this carrier's.
            list.ForEach(em => { if (em.LogisticsCompany != AppCache.GetLogisticsCompanyName(code)) em.ExpressCode = null; });
            // The window lists Taobao's carrier codes; the e-waybill setups and FrmTakeOut's menu keep a 快运 by its cp code
            // (中通快运 3108002701_1011, not DISTRIBUTOR_13222803) and 跨越速运 as KYSY: route by those, as FrmTakeOut does.
            WlbBase known = WlbBase.CreateInstance(code);
            // DISTRIBUTOR_13211725 maps to KYSY, a code whose WlbBase instance has IsLogistics set
            // uses that instance's CpCode, and any other code is kept as is.
            string type = "DISTRIBUTOR_13211725".Equals(code) ? "KYSY" : known != null && known.IsLogistics ? known.CpCode : code;
            // The cases below mirror the numbers GetELogisticsPlatform returns; 1 can only come
            // from the FrmWSHelper lookup, since no nick prefix returns it.
            int platform = GetELogisticsPlatform(type, sellerNick, null);
            Form dlg = null;
            switch (platform)
            {
                case 1:
                    WlbBase wlb = WlbBase.CreateInstance(type);
                    // The routed type builds the instance, and its IsLogistics flag picks between
                    // the two WLB windows; an unknown type leaves dlg null.
                    if (wlb != null) dlg = wlb.IsLogistics ? new DlgPrintWLBLogistics(wlb, list) : new DlgPrintWLB(wlb, list);
                    break;
                case 2:
                    JDAlphaBase alpha = JDAlphaBase.CreateInstance(code);
                    // JD windows receive receivers fetched again by DecryptJdReceivers before the
                    // dialog opens.
                    if (alpha != null) dlg = new DlgPrintJDAlpha(alpha, DecryptJdReceivers(list));
                    break;
                case 3:
                    WlbBase al = WlbBase.CreateInstance(code);
                    if (al != null) dlg = new DlgPrintAL(al, list);
                    break;
                case 8:
                    // As in case 1, the routed type builds the instance and IsLogistics picks the
                    // window.
                    PDDBase pdd = PDDBase.CreateInstance(type);
                    if (pdd != null) dlg = pdd.IsLogistics ? new DlgPrintPDDLogistics(pdd, list) : new DlgPrintPDDV2(pdd, list);
                    break;
                case 11:
                    DYBase dy = DYBase.CreateInstance(code);
                    if (dy != null) dlg = new DlgPrintDY(dy, list);
                    break;
                case 12:
                    KSBase ks = KSBase.CreateInstance(code);
                    if (ks != null) dlg = new DlgPrintKS(ks, list);
                    break;
                case 13:
                    XHSBase xhs = XHSBase.CreateInstance(code);
                    if (xhs != null) dlg = new DlgPrintXHS(xhs, list);
                    break;
                case 14:
                    WXBase wx = WXBase.CreateInstance(code);
                    if (wx != null) dlg = new DlgPrintWX(wx, list);
                    break;
                default:
                    // Without a platform e-waybill, a courier's own interface is used only when
                    // its user setting is on; KYSY is matched on the routed type, so
                    // DISTRIBUTOR_13211725 reaches it too.
                    if ("YTO".Equals(code) && UserSetting.YTOELogistics) dlg = new DlgPrintYTO(list);
                    else if ("ZTO".Equals(code) && UserSetting.ZTOELogistics) dlg = new DlgPrintZTO(list);
                    else if ("STO".Equals(code) && UserSetting.STOELogistics) dlg = new DlgPrintSTO(list);
                    else if ("YUNDA".Equals(code) && UserSetting.YundaELogistics) dlg = new DlgPrintYunda(list);
                    else if ("HTKY".Equals(code) && UserSetting.HTKYELogistics) dlg = new DlgPrintHTKY(list);
                    else if ("UC".Equals(code) && UserSetting.UCELogistics) dlg = new DlgPrintUC(list);
                    else if ("JDKD".Equals(code) && UserSetting.JDELogistics) dlg = new DlgPrintJDKD(DecryptJdReceivers(list));
                    else if ("SF".Equals(code) && UserSetting.SFELogistics) dlg = new DlgPrintSF(list);
                    else if ("KYSY".Equals(type) && UserSetting.KYSYELogistics) dlg = new DlgPrintKYSY(list);
                    else
                    {
                        list.ForEach(em => em.LogisticsCompany = code); // FrmExpressInput selects the carrier by its code
                        // Every remaining carrier falls back to template printing.
                        dlg = new FrmExpressInput(list);
                    }
                    break;
            }
            // A factory returning null for an unsupported code ends here with a message and no
            // dialog.
            if (dlg == null)
            {
                MessageBox.Show("暂时不支持该物流公司");
                return;
            }
            using (dlg)
            {
                // The dialog is modal to owner and disposed once it closes.
                dlg.ShowDialog(owner);
            }
        }
    }
}
