/*
 * Holds the values that can be printed on an express shipping label for one order: receiver,
 * sender, order details, waybill data, print-time dates and free extension slots. Most of these
 * are string properties over fields that start as string.Empty. The static constructor builds
 * three shared label lists, ReceiverSet, SenderSet and OrderSet, and every key passed first to
 * ExpressLabel in them has a matching case in the string indexer. Code holding one of those keys
 * can therefore read or write the value by name, with written values converted by
 * Convert.ToString. Each instance records its date and time fields from AppCache.SystemTime when
 * it is created, fills Master lazily from Utility.Ticket, and Clone copies all of this into a
 * shallow duplicate.
 */
using System;
using Top.Api.Request;
using Top.Api.Domain;
using Top.Api.Response;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 快递打印消息
    /// </summary>
    public class ExpressMessage
    {
        #region 收件人

        /// <summary>
        /// Receiver fields start as string.Empty rather than null, except the two package-center
        /// fields further down. Reading an unset value through its property or the indexer
        /// therefore gives an empty string.
        /// </summary>
        private string receiverName = string.Empty;
        /// <summary>
        /// 收件人姓名
        /// </summary>
        public string ReceiverName { get { return receiverName; } set { receiverName = value; } }

        private string receiverOrgan = string.Empty;
        /// <summary>
        /// 收件人单位名称
        /// </summary>
        public string ReceiverOrgan { get { return receiverOrgan; } set { receiverOrgan = value; } }

        private string receiverSite = string.Empty;
        /// <summary>
        /// 收件目的站
        /// </summary>
        public string ReceiverSite { get { return receiverSite; } set { receiverSite = value; } }

        /// <summary>
        /// Has no entry in ReceiverSet and no case in the indexer. It can only be read or written
        /// through the ReceiverSiteCode property, not by key.
        /// </summary>
        private string receiverSiteCode = string.Empty;
        /// <summary>
        /// 收件目的站编码
        /// </summary>
        public string ReceiverSiteCode { get { return receiverSiteCode; } set { receiverSiteCode = value; } }

        /// <summary>
        /// Province, city and town are separate stored values. The class never splits one out of a
        /// combined address or joins them back together.
        /// </summary>
        private string receiverProvince = string.Empty;
        /// <summary>
        /// 收件人省份
        /// </summary>
        public string ReceiverProvince { get { return receiverProvince; } set { receiverProvince = value; } }

        private string receiverCity = string.Empty;
        /// <summary>
        /// 收件人城市
        /// </summary>
        public string ReceiverCity { get { return receiverCity; } set { receiverCity = value; } }

        private string receiverTown = string.Empty;
        /// <summary>
        /// 收件人县区
        /// </summary>
        public string ReceiverTown { get { return receiverTown; } set { receiverTown = value; } }

        private string receiverAddress = string.Empty;
        /// <summary>
        /// 收件人详细地址
        /// </summary>
        public string ReceiverAddress { get { return receiverAddress; } set { receiverAddress = value; } }

        /// <summary>
        /// Nothing here builds this from ReceiverProvince, ReceiverCity and ReceiverTown. It holds
        /// whatever the caller assigns, so keeping it consistent with the three parts is up to the
        /// code that fills the message.
        /// </summary>
        private string receiverForepartAdd = string.Empty;
        /// <summary>
        /// 省/市/县区
        /// </summary>
        public string ReceiverForepartAdd { get { return receiverForepartAdd; } set { receiverForepartAdd = value; } }

        /// <summary>
        /// Stored independently of ReceiverForepartAdd and ReceiverAddress; the class performs no
        /// concatenation to produce it.
        /// </summary>
        private string receiverFullAddress = string.Empty;
        /// <summary>
        /// 完整地址
        /// </summary>
        public string ReceiverFullAddress { get { return receiverFullAddress; } set { receiverFullAddress = value; } }

        /// <summary>
        /// Kept as plain text with no format or length check here.
        /// </summary>
        private string receiverZipcode = string.Empty;
        /// <summary>
        /// 邮编
        /// </summary>
        public string ReceiverZipcode { get { return receiverZipcode; } set { receiverZipcode = value; } }

        /// <summary>
        /// Tel and Mobile are separate keys in ReceiverSet and in the indexer. Neither falls back
        /// to the other when empty.
        /// </summary>
        private string receiverTel = string.Empty;
        /// <summary>
        /// 电话
        /// </summary>
        public string ReceiverTel { get { return receiverTel; } set { receiverTel = value; } }

        private string receiverMobile = string.Empty;
        /// <summary>
        /// 手机
        /// </summary>
        public string ReceiverMobile { get { return receiverMobile; } set { receiverMobile = value; } }

        /// <summary>
        /// Unlike the neighbouring receiver fields, this has no initializer and starts null. The
        /// indexer getter then returns null for "PackageCenterCode", the same result it gives for
        /// an unknown key. It has an indexer case but no entry in ReceiverSet.
        /// </summary>
        private string package_center_code;
        public string PackageCenterCode { get { return package_center_code; } set { package_center_code = value; } }

        /// <summary>
        /// Also starts null, and like the code above it is reachable by key but absent from
        /// ReceiverSet.
        /// </summary>
        private string package_center_name;
        public string PackageCenterName { get { return package_center_name; } set { package_center_name = value; } }

        #endregion

        #region 寄件人

        /// <summary>
        /// Sender fields mirror the receiver name, organ, site, site code, address parts and phone
        /// fields, with the same empty-string defaults. There are no sender package-center fields.
        /// </summary>
        private string senderName = string.Empty;
        /// <summary>
        /// 寄件人姓名
        /// </summary>
        public string SenderName { get { return senderName; } set { senderName = value; } }

        private string senderOrgan = string.Empty;
        /// <summary>
        /// 寄件人单位名称
        /// </summary>
        public string SenderOrgan { get { return senderOrgan; } set { senderOrgan = value; } }

        private string senderSite = string.Empty;
        /// <summary>
        /// 寄件始发站
        /// </summary>
        public string SenderSite { get { return senderSite; } set { senderSite = value; } }

        /// <summary>
        /// As on the receiver side, this has no label entry and no indexer case.
        /// </summary>
        private string senderSiteCode = string.Empty;
        /// <summary>
        /// 寄件始发站编码
        /// </summary>
        public string SenderSiteCode { get { return senderSiteCode; } set { senderSiteCode = value; } }

        private string senderProvince = string.Empty;
        /// <summary>
        /// 寄件人省份
        /// </summary>
        public string SenderProvince { get { return senderProvince; } set { senderProvince = value; } }

        private string senderCity = string.Empty;
        /// <summary>
        /// 寄件人城市
        /// </summary>
        public string SenderCity { get { return senderCity; } set { senderCity = value; } }

        private string senderTown = string.Empty;
        /// <summary>
        /// 寄件人县区
        /// </summary>
        public string SenderTown { get { return senderTown; } set { senderTown = value; } }

        private string senderAddress = string.Empty;
        /// <summary>
        /// 寄件人详细地址
        /// </summary>
        public string SenderAddress { get { return senderAddress; } set { senderAddress = value; } }

        /// <summary>
        /// As on the receiver side, no code here derives it from the sender province, city and town
        /// fields.
        /// </summary>
        private string senderForepartAdd = string.Empty;
        /// <summary>
        /// 省/市/县区
        /// </summary>
        public string SenderForepartAdd { get { return senderForepartAdd; } set { senderForepartAdd = value; } }

        /// <summary>
        /// Also stored as assigned, never assembled from the other sender address fields.
        /// </summary>
        private string senderFullAddress = string.Empty;
        /// <summary>
        /// 完整地址
        /// </summary>
        public string SenderFullAddress { get { return senderFullAddress; } set { senderFullAddress = value; } }

        private string senderZipcode = string.Empty;
        /// <summary>
        /// 邮编
        /// </summary>
        public string SenderZipcode { get { return senderZipcode; } set { senderZipcode = value; } }

        private string senderTel = string.Empty;
        /// <summary>
        /// 电话
        /// </summary>
        public string SenderTel { get { return senderTel; } set { senderTel = value; } }

        private string senderMobile = string.Empty;
        /// <summary>
        /// 手机
        /// </summary>
        public string SenderMobile { get { return senderMobile; } set { senderMobile = value; } }

        #endregion

        #region 订单

        /// <summary>
        /// Exposed by key as "OrderId". AllOrderIds, OriginalOrderId and PackageId below have no
        /// indexer case and no label entry, so they are reachable only through their properties.
        /// </summary>
        private string orderId = string.Empty;
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderId { get { return orderId; } set { orderId = value; } }

        /// <summary>
        /// No separator or format is imposed on the merged ids here; the string is kept exactly as
        /// assigned.
        /// </summary>
        private string allOrderIds = string.Empty;
        /// <summary>
        /// 所有订单号合并 
        /// </summary>
        public string AllOrderIds { get { return allOrderIds; } set { allOrderIds = value; } }

        private string originalOrderId = string.Empty;
        /// <summary>
        /// 源订单号 
        /// </summary>
        public string OriginalOrderId { get { return originalOrderId; } set { originalOrderId = value; } }

        /// <summary>
        /// Only settable and readable through PackageId; the indexer's default branch returns null
        /// for this key.
        /// </summary>
        private string packageId = string.Empty;
        /// <summary>
        /// 配货数据首次插入数据库的编号（B2B批发专用）
        /// </summary>
        public string PackageId { get { return packageId; } set { packageId = value; } }

        private string orderTitle = string.Empty;
        /// <summary>
        /// 订单标题
        /// </summary>
        public string OrderTitle { get { return orderTitle; } set { orderTitle = value; } }

        private string orderNick = string.Empty;
        /// <summary>
        /// 订单买家会员名
        /// </summary>
        public string OrderNick { get { return orderNick; } set { orderNick = value; } }

        private string sellerNick = string.Empty;
        /// <summary>
        /// 卖家会员名
        /// </summary>
        public string SellerNick { get { return sellerNick; } set { sellerNick = value; } }

        private string orderShop = string.Empty;
        /// <summary>
        /// 订单网店名称
        /// </summary>
        public string OrderShop { get { return orderShop; } set { orderShop = value; } }

        private string orderNote = string.Empty;
        /// <summary>
        /// 订单备注
        /// </summary>
        public string OrderNote { get { return orderNote; } set { orderNote = value; } }

        private string buyerMessage = string.Empty;
        /// <summary>
        /// 订单买家留言
        /// </summary>
        public string BuyerMessage { get { return buyerMessage; } set { buyerMessage = value; } }

        /// <summary>
        /// Counts and amounts in this region are strings, so no parsing, rounding or range check
        /// happens here. A decimal 12.5 written through the indexer is stored as its
        /// Convert.ToString text, which follows the current culture's decimal separator.
        /// </summary>
        private string orderNum = string.Empty;
        /// <summary>
        /// 订单物件数量
        /// </summary>
        public string OrderNum { get { return orderNum; } set { orderNum = value; } }

        /// <summary>
        /// OrderMoney, OrderPayment and OrderPostFee are stored independently. No arithmetic
        /// relates them in this class, so a caller must fill each one.
        /// </summary>
        private string orderMoney = string.Empty;
        /// <summary>
        /// 订单总金额（含邮费）
        /// </summary>
        public string OrderMoney { get { return orderMoney; } set { orderMoney = value; } }

        private string orderPayment = string.Empty;
        /// <summary>
        /// 订单总金额
        /// </summary>
        public string OrderPayment { get { return orderPayment; } set { orderPayment = value; } }

        private string orderPostFee = string.Empty;
        /// <summary>
        /// 订单邮资费
        /// </summary>
        public string OrderPostFee { get { return orderPostFee; } set { orderPostFee = value; } }

        private string invoiceName = string.Empty;
        /// <summary>
        /// 发票抬头
        /// </summary>
        public string InvoiceName { get { return invoiceName; } set { invoiceName = value; } }

        /// <summary>
        /// OrderWareExplain and each numbered variant are stored separately. Nothing here builds
        /// one from another, so every variant a label uses must be filled by the caller.
        /// </summary>
        private string orderWareExplain = string.Empty;
        /// <summary>
        /// 物件说明
        /// </summary>
        public string OrderWareExplain { get { return orderWareExplain; } set { orderWareExplain = value; } }

        private string orderWareExplain1 = string.Empty;
        /// <summary>
        /// 物件说明(编码+规格+数量)
        /// </summary>
        public string OrderWareExplain1 { get { return orderWareExplain1; } set { orderWareExplain1 = value; } }

        private string orderWareExplain2 = string.Empty;
        /// <summary>
        /// 物件说明(名称+规格+数量)
        /// </summary>
        public string OrderWareExplain2 { get { return orderWareExplain2; } set { orderWareExplain2 = value; } }

        private string orderWareExplain3 = string.Empty;
        /// <summary>
        /// 物件说明(编码+数量)
        /// </summary>
        public string OrderWareExplain3 { get { return orderWareExplain3; } set { orderWareExplain3 = value; } }

        private string orderWareExplain4 = string.Empty;
        /// <summary>
        /// 物件说明(规格+数量)
        /// </summary>
        public string OrderWareExplain4 { get { return orderWareExplain4; } set { orderWareExplain4 = value; } }

        private string orderWareExplain5 = string.Empty;
        /// <summary>
        /// 物件说明(名称+数量)
        /// </summary>
        public string OrderWareExplain5 { get { return orderWareExplain5; } set { orderWareExplain5 = value; } }

        private string orderWareExplain6 = string.Empty;
        /// <summary>
        /// 物件说明(编码+SKU本地名+数量)
        /// </summary>
        public string OrderWareExplain6 { get { return orderWareExplain6; } set { orderWareExplain6 = value; } }

        private string orderWareExplain7 = string.Empty;
        /// <summary>
        /// 物件说明(编码+规格+数量+货架)
        /// </summary>
        public string OrderWareExplain7 { get { return orderWareExplain7; } set { orderWareExplain7 = value; } }

        private string orderWareExplain8 = string.Empty;
        /// <summary>
        /// 物件说明(名称+SKU本地名+数量)
        /// </summary>
        public string OrderWareExplain8 { get { return orderWareExplain8; } set { orderWareExplain8 = value; } }

        private string orderWareExplain9 = string.Empty;
        /// <summary>
        /// 物件说明(编码+数量+货架)
        /// </summary>
        public string OrderWareExplain9 { get { return orderWareExplain9; } set { orderWareExplain9 = value; } }

        private string orderWareExplain10 = string.Empty;
        /// <summary>
        /// 物件说明(编码+名称+数量+货架)  
        /// </summary>
        public string OrderWareExplain10 { get { return orderWareExplain10; } set { orderWareExplain10 = value; } }

        /// <summary>
        /// Has an indexer case for "OrderWareExplain11" and is readable and writable by key.
        /// </summary>
        private string orderWareExplain11 = string.Empty;
        /// <summary>
        /// 物件说明(编码+数量)  
        /// </summary>
        public string OrderWareExplain11 { get { return orderWareExplain11; } set { orderWareExplain11 = value; } }

        private string tradeType = string.Empty;
        /// <summary>
        /// 订单类型
        /// </summary>
        public string TradeType { get { return tradeType; } set { tradeType = value; } }

        /// <summary>
        /// Static lists filled once by the static constructor and shared by every instance. Each
        /// entry's first argument is a key the indexer resolves, so a consumer can pair a label
        /// with its value through this[key]. The lists are public and can be changed, and any
        /// change is seen everywhere they are read.
        /// </summary>
        public static List<ExpressLabel> ReceiverSet;
        /// <summary>
        /// Besides the sender address and phone keys, this list carries "Master", the print
        /// operator's name resolved by the Master getter.
        /// </summary>
        public static List<ExpressLabel> SenderSet;
        /// <summary>
        /// Includes keys whose fields live in the waybill region, such as "ExpressCode", "Weight",
        /// "PayedDate", the Curr* keys and "PageNo".
        /// </summary>
        public static List<ExpressLabel> OrderSet;

        /// <summary>
        /// Runs once, before the type is first used, and the order of the Add calls fixes the order
        /// of each list. The CurrDate and CurrTime label texts take AppCache.SystemTime at that
        /// moment and are never refreshed. For example, a type first used at 09:15:00 keeps
        /// "当前时间(09:15:00)" as that label's text for the rest of the run, even though each
        /// instance's CurrTime value is read later.
        /// </summary>
        static ExpressMessage()
        {
            ReceiverSet = new List<ExpressLabel>();
            ReceiverSet.Add(new ExpressLabel("ReceiverName", "姓名", "收件人姓名"));
            ReceiverSet.Add(new ExpressLabel("ReceiverOrgan", "单位名称", "收件人单位名称"));
            ReceiverSet.Add(new ExpressLabel("ReceiverSite", "目的站", "收件目的站"));
            ReceiverSet.Add(new ExpressLabel("ReceiverProvince", "省份", "收件人省份"));
            ReceiverSet.Add(new ExpressLabel("ReceiverCity", "城市", "收件人城市"));
            ReceiverSet.Add(new ExpressLabel("ReceiverTown", "县区", "收件人县区"));
            ReceiverSet.Add(new ExpressLabel("ReceiverForepartAdd", "省/市/县区", "收件人省/市/县区"));
            ReceiverSet.Add(new ExpressLabel("ReceiverAddress", "街道地址", "收件人街道地址"));
            ReceiverSet.Add(new ExpressLabel("ReceiverFullAddress", "详细地址", "收件人详细地址"));
            ReceiverSet.Add(new ExpressLabel("ReceiverZipcode", "邮编", "收件地邮编"));
            ReceiverSet.Add(new ExpressLabel("ReceiverTel", "电话", "收件人电话"));
            ReceiverSet.Add(new ExpressLabel("ReceiverMobile", "手机", "收件人手机"));
            SenderSet = new List<ExpressLabel>();
            SenderSet.Add(new ExpressLabel("SenderName", "姓名", "寄件人姓名"));
            SenderSet.Add(new ExpressLabel("SenderOrgan", "单位名称", "寄件人单位名称"));
            SenderSet.Add(new ExpressLabel("SenderSite", "始发站", "寄件始发站"));
            SenderSet.Add(new ExpressLabel("SenderProvince", "省份", "寄件人省份"));
            SenderSet.Add(new ExpressLabel("SenderCity", "城市", "寄件人城市"));
            SenderSet.Add(new ExpressLabel("SenderTown", "县区", "寄件人县区"));
            // Here Address is added before ForepartAdd, while ReceiverSet adds ForepartAdd first.
            // Any consumer that shows the lists in order will show the two groups differently.
            SenderSet.Add(new ExpressLabel("SenderAddress", "街道地址", "寄件人街道地址"));
            SenderSet.Add(new ExpressLabel("SenderForepartAdd", "省/市/县区", "寄件人省/市/县区"));
            SenderSet.Add(new ExpressLabel("SenderFullAddress", "详细地址", "寄件人详细地址"));
            SenderSet.Add(new ExpressLabel("SenderZipcode", "邮编", "寄件地邮编"));
            SenderSet.Add(new ExpressLabel("SenderTel", "电话", "寄件人电话"));
            SenderSet.Add(new ExpressLabel("SenderMobile", "手机", "寄件人手机"));
            // The only sender entry whose value does not come from a plain field read; the indexer
            // returns it through the lazy Master getter.
            SenderSet.Add(new ExpressLabel("Master", "打单员"));
            OrderSet = new List<ExpressLabel>();
            OrderSet.Add(new ExpressLabel("OrderId", "订单号"));
            OrderSet.Add(new ExpressLabel("TradeType", "订单类型"));
            OrderSet.Add(new ExpressLabel("OrderTitle", "订单标题"));
            OrderSet.Add(new ExpressLabel("OrderNick", "买家会员名"));
            OrderSet.Add(new ExpressLabel("SellerNick", "卖家会员名"));
            OrderSet.Add(new ExpressLabel("OrderShop", "网店名称"));
            OrderSet.Add(new ExpressLabel("BuyerMessage", "买家留言"));
            OrderSet.Add(new ExpressLabel("OrderNote", "订单备注"));
            // The indexer matches on the key alone, so it does not matter that ExpressCode's field
            // sits in the waybill region.
            OrderSet.Add(new ExpressLabel("ExpressCode", "运单号"));
            OrderSet.Add(new ExpressLabel("InvoiceName", "发票抬头"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain", "物件说明(自动)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain1", "物件说明(编码+规格+数量)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain2", "物件说明(名称+规格+数量)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain3", "物件说明(编码+数量)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain4", "物件说明(规格+数量)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain5", "物件说明(名称+数量)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain6", "物件说明(编码+SKU本地名+数量)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain7", "物件说明(编码+规格+数量+货架)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain8", "物件说明(名称+SKU本地名+数量)"));
            OrderSet.Add(new ExpressLabel("OrderWareExplain9", "物件说明(编码+数量+货架)"));
            // OrderWareExplain11 is not added to this list, so it does not appear among these
            // labels even though the indexer handles it.
            OrderSet.Add(new ExpressLabel("OrderWareExplain10", "物件说明(编码+名称+数量+货架)"));
            OrderSet.Add(new ExpressLabel("OrderNum", "物件数量"));
            OrderSet.Add(new ExpressLabel("Weight", "重量"));
            OrderSet.Add(new ExpressLabel("OrderMoney", "总金额"));
            OrderSet.Add(new ExpressLabel("OrderPayment", "实付金额"));
            OrderSet.Add(new ExpressLabel("OrderPostFee", "总邮费"));
            // PayedDate is a stored string that starts empty and is filled by the caller. The
            // Curr* entries that follow default to the instance's creation time instead.
            OrderSet.Add(new ExpressLabel("PayedDate", "付款时间", "付款时间"));
            OrderSet.Add(new ExpressLabel("CurrYear", "当前日期-年"));
            OrderSet.Add(new ExpressLabel("CurrMonth", "当前日期-月"));
            OrderSet.Add(new ExpressLabel("CurrDay", "当前日期-日"));
            // The yyyy-MM-dd format zero-pads month and day and treats the hyphens as literal
            // characters, so the third month and second day appear as "03-02".
            OrderSet.Add(new ExpressLabel("CurrDate", "当前日期", "当前日期(" + AppCache.SystemTime.ToString("yyyy-MM-dd") + ")"));
            OrderSet.Add(new ExpressLabel("CurrTime", "当前时间", "当前时间(" + AppCache.SystemTime.ToString("HH:mm:ss") + ")"));
            // Each instance's PageNo starts at "1".
            OrderSet.Add(new ExpressLabel("PageNo", "页码"));
        }
        #endregion

        #region 快递信息

        /// <summary>
        /// Has no indexer case or label entry; only the LogisticsCompany property reaches it.
        /// </summary>
        private string logisticsCompany = string.Empty;
        /// <summary>
        /// 物流公司
        /// </summary>
        public string LogisticsCompany { get { return logisticsCompany; } set { logisticsCompany = value; } }

        /// <summary>
        /// The three Code128 properties below read this field. Assigning ExpressCode, directly or
        /// through the indexer key "ExpressCode", changes all three at once.
        /// </summary>
        private string expressCode = string.Empty;
        /// <summary>
        /// 运单号
        /// </summary>
        public string ExpressCode { get { return expressCode; } set { expressCode = value; } }
        private string expressCode128CodeA = string.Empty;
        private string expressCode128CodeB = string.Empty;
        private string expressCode128CodeC = string.Empty;
        /// <summary>
        /// Computed on every read by putting a fixed marker in front of expressCode. It has no
        /// setter and no indexer case. For ExpressCode "123456" this returns "&amp;A;123456", and
        /// an unset code gives just "&amp;A;".
        /// </summary>
        public string ExpressCode128CodeA { get { return "&A;" + expressCode; } }
        /// <summary>
        /// Same construction with the "&amp;B;" marker, so it always matches the current
        /// ExpressCode.
        /// </summary>
        public string ExpressCode128CodeB { get { return "&B;" + expressCode; } }
        /// <summary>
        /// Same construction with the "&amp;C;" marker; the code text after the marker is passed
        /// through unchanged.
        /// </summary>
        public string ExpressCode128CodeC { get { return "&C;" + expressCode; } }

        /// <summary>
        /// Stored as text and exposed both in OrderSet and in the indexer as "Weight".
        /// </summary>
        private string weight = string.Empty;
        /// <summary>
        /// 重量
        /// </summary>
        public string Weight { get { return weight; } set { weight = value; } }

        /// <summary>
        /// Has no indexer case or label entry, so a label keyed by name cannot show it.
        /// </summary>
        private string volume = string.Empty;
        /// <summary>
        /// 体积
        /// </summary>
        public string Volume { get { return volume; } set { volume = value; } }

        /// <summary>
        /// Defaults to "1" rather than empty, so a message printed without setting PageNo reads
        /// page 1. Like the other values it is text, so the indexer returns the string "1", not an
        /// integer.
        /// </summary>
        private string pageNo = "1";
        /// <summary>
        /// 打印页码
        /// </summary>
        public string PageNo { get { return pageNo; } set { pageNo = value; } }

        /// <summary>
        /// Has an indexer case but no label entry in any of the three lists.
        /// </summary>
        private string website = string.Empty;
        /// <summary>
        /// 官网
        /// </summary>
        public string Website { get { return website; } set { website = value; } }

        /// <summary>
        /// The only bool value here; it defaults to true and has no indexer case. This class itself
        /// never reads it.
        /// </summary>
        private bool autoSendWare = true;
        /// <summary>
        /// 是否自动发货
        /// </summary>
        public bool AutoSendWare { get { return autoSendWare; } set { autoSendWare = value; } }

        /// <summary>
        /// Field initializers run for each new instance, so CurrYear through CurrTime each read
        /// AppCache.SystemTime at construction, one read per field. Year.ToString gives the plain
        /// four-digit year.
        /// </summary>
        private string currYear = AppCache.SystemTime.Year.ToString();
        /// <summary>
        /// 当前日期-年
        /// </summary>
        public string CurrYear { get { return currYear; } set { currYear = value; } }

        /// <summary>
        /// Month.ToString is not padded, so March gives "3", whereas CurrDate writes "03".
        /// </summary>
        private string currMonth = AppCache.SystemTime.Month.ToString();
        /// <summary>
        /// 当前日期-月
        /// </summary>
        public string CurrMonth { get { return currMonth; } set { currMonth = value; } }

        /// <summary>
        /// Also unpadded: the fifth day gives "5" here but "05" inside CurrDate.
        /// </summary>
        private string currDay = AppCache.SystemTime.Day.ToString();
        /// <summary>
        /// 当前日期-日
        /// </summary>
        public string CurrDay { get { return currDay; } set { currDay = value; } }

        /// <summary>
        /// Held as text. Assigning CurrDate does not change CurrYear, CurrMonth or CurrDay, and the
        /// reverse holds too.
        /// </summary>
        private string currDate = AppCache.SystemTime.ToString("yyyy-MM-dd");
        /// <summary>
        /// 当前日期
        /// </summary>
        public string CurrDate { get { return currDate; } set { currDate = value; } }

        /// <summary>
        /// HH is the 24-hour clock, so 3 p.m. reads "15". A Clone keeps this value rather than
        /// taking a new time.
        /// </summary>
        private string currTime = AppCache.SystemTime.ToString("HH:mm:ss");
        /// <summary>
        /// 当前时间
        /// </summary>
        public string CurrTime { get { return currTime; } set { currTime = value; } }

        /// <summary>
        /// Unlike the Curr* fields, this starts empty and is never taken from AppCache.SystemTime.
        /// </summary>
        private string payedDate = string.Empty;
        /// <summary>
        /// 付款时间
        /// </summary>
        public string PayedDate { get { return payedDate; } set { payedDate = value; } }

        /// <summary>
        /// Holds the Top API trade object as given. Nothing in this class reads it to fill the
        /// string fields, and a Clone shares the same instance with the original.
        /// </summary>
        Top.Api.Domain.Trade trade;
        public Top.Api.Domain.Trade Trade
        {
            get { return trade; }
            set
            {
                trade = value;
            }
        }

        /// <summary>
        /// The four byte-array fields hold their bytes as assigned and none is reachable through
        /// the indexer. A Clone shares the same arrays, so changing bytes inside one array affects
        /// both messages.
        /// </summary>
        byte[] barcodeSmall;

        public byte[] BarcodeSmall
        {
            get { return barcodeSmall; }
            set { barcodeSmall = value; }
        }


        byte[] barcodeBig;

        public byte[] BarcodeBig
        {
            get { return barcodeBig; }
            set { barcodeBig = value; }
        }
        byte[] qrCode;

        public byte[] QRCode
        {
            get
            {
                return qrCode;
            }
            set
            {
                qrCode = value;
            }
        }

        byte[] shopQRCode;

        public byte[] ShopQRCode
        {
            get { return shopQRCode; }
            set { shopQRCode = value; }
        }

        /// <summary>
        /// Starts null, which the getter treats as not yet resolved.
        /// </summary>
        string master;
        public string Master
        {
            get
            {
                // Resolves only while master is null and a ticket exists. If Utility.Ticket is
                // null, the getter returns null and tries again on the next read.
                if (master == null && Utility.Ticket != null)
                {
                    // NickName is preferred, and a null or empty nickname falls back to UserName.
                    // If UserName is also null, master stays null and the lookup repeats on the
                    // next read.
                    if (!string.IsNullOrEmpty(Utility.Ticket.NickName))
                    {
                        master = Utility.Ticket.NickName;
                    }
                    else
                    {
                        master = Utility.Ticket.UserName;
                    }
                }
                return master;
            }
            // Assigning any non-null string, even an empty one, stops the lookup for good. The
            // indexer setter passes Convert.ToString(value), which turns a null object into an
            // empty string, so setting "Master" to null by key gives an empty name. Only the
            // property setter with null restores the lookup.
            set { master = value; }
        }


        #endregion

        #region 扩展

        /// <summary>
        /// Untyped slot that has no indexer key. Clone copies the reference, so the copy and the
        /// original share one object.
        /// </summary>
        private object extendData;
        /// <summary>
        /// 扩展数据
        /// </summary>
        public object ExtendData
        {
            get { return extendData; }
            set { extendData = value; }
        }

        /// <summary>
        /// Extend1 to Extend10 start null, unlike most strings here, so the indexer returns null
        /// for them until they are assigned. After any assignment through the indexer they hold at
        /// least an empty string.
        /// </summary>
        private string extend1;
        /// <summary>
        /// 扩展-1
        /// </summary>
        public string Extend1 { get { return extend1; } set { extend1 = value; } }

        private string extend2;
        /// <summary>
        /// 扩展-2
        /// </summary>
        public string Extend2 { get { return extend2; } set { extend2 = value; } }

        private string extend3;
        /// <summary>
        /// 扩展-3
        /// </summary>
        public string Extend3 { get { return extend3; } set { extend3 = value; } }

        private string extend4;
        /// <summary>
        /// 扩展-4
        /// </summary>
        public string Extend4 { get { return extend4; } set { extend4 = value; } }

        private string extend5;
        /// <summary>
        /// 扩展-5
        /// </summary>
        public string Extend5 { get { return extend5; } set { extend5 = value; } }

        private string extend6;
        /// <summary>
        /// 扩展-6
        /// </summary>
        public string Extend6 { get { return extend6; } set { extend6 = value; } }

        private string extend7;
        /// <summary>
        /// 扩展-7
        /// </summary>
        public string Extend7 { get { return extend7; } set { extend7 = value; } }

        private string extend8;
        /// <summary>
        /// 扩展-8
        /// </summary>
        public string Extend8 { get { return extend8; } set { extend8 = value; } }

        private string extend9;
        /// <summary>
        /// 扩展-9
        /// </summary>
        public string Extend9 { get { return extend9; } set { extend9 = value; } }

        private string extend10;
        /// <summary>
        /// 扩展-10
        /// </summary>
        public string Extend10 { get { return extend10; } set { extend10 = value; } }

        #endregion

        #region 索引器

        /// <summary>
        /// Maps a case-sensitive key to a property. Keys follow the property names exactly, so
        /// "receivername" falls to the default branch. Every case shown returns a string boxed as
        /// object.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                // Reading through the properties rather than the fields matters for Master, whose
                // getter may fill its value from Utility.Ticket during this call.
                switch (propertyName)
                {
                    case "ReceiverName": return ReceiverName;
                    case "ReceiverOrgan": return ReceiverOrgan;
                    case "ReceiverSite": return ReceiverSite;
                    case "ReceiverProvince": return ReceiverProvince;
                    case "ReceiverCity": return ReceiverCity;
                    case "ReceiverTown": return ReceiverTown;
                    case "ReceiverAddress": return ReceiverAddress;
                    case "ReceiverForepartAdd": return ReceiverForepartAdd;
                    case "ReceiverFullAddress": return ReceiverFullAddress;
                    case "ReceiverZipcode": return ReceiverZipcode;
                    case "ReceiverTel": return ReceiverTel;
                    case "ReceiverMobile": return ReceiverMobile;
                    case "PackageCenterCode": return PackageCenterCode;
                    case "PackageCenterName": return PackageCenterName;
                    case "SenderName": return SenderName;
                    case "SenderOrgan": return SenderOrgan;
                    case "SenderSite": return SenderSite;
                    case "SenderProvince": return SenderProvince;
                    case "SenderCity": return SenderCity;
                    case "SenderTown": return SenderTown;
                    case "SenderAddress": return SenderAddress;
                    case "SenderFullAddress": return SenderFullAddress;
                    case "SenderForepartAdd": return SenderForepartAdd;
                    case "SenderZipcode": return SenderZipcode;
                    case "SenderTel": return SenderTel;
                    case "SenderMobile": return SenderMobile;
                    case "Master": return Master; 
                    case "OrderId": return OrderId;
                    case "OrderTitle": return OrderTitle;
                    case "OrderNick": return OrderNick;
                    case "SellerNick": return SellerNick;
                    case "OrderShop": return OrderShop;
                    case "OrderNote": return OrderNote;
                    case "BuyerMessage": return BuyerMessage;
                    case "ExpressCode": return ExpressCode;
                    case "InvoiceName": return InvoiceName;
                    case "OrderNum": return OrderNum;
                    case "Weight": return Weight;
                    case "OrderMoney": return OrderMoney;
                    case "OrderPayment": return OrderPayment;
                    case "OrderPostFee": return OrderPostFee;
                    case "OrderWareExplain": return OrderWareExplain;
                    case "OrderWareExplain1": return OrderWareExplain1;
                    case "OrderWareExplain2": return OrderWareExplain2;
                    case "OrderWareExplain3": return OrderWareExplain3;
                    case "OrderWareExplain4": return OrderWareExplain4;
                    case "OrderWareExplain5": return OrderWareExplain5;
                    case "OrderWareExplain6": return OrderWareExplain6;
                    case "OrderWareExplain7": return OrderWareExplain7;
                    case "OrderWareExplain8": return OrderWareExplain8;
                    case "OrderWareExplain9": return OrderWareExplain9;
                    case "OrderWareExplain10": return OrderWareExplain10;
                    case "OrderWareExplain11": return OrderWareExplain11;
                    case "TradeType": return TradeType;
                    case "CurrYear": return CurrYear;
                    case "CurrMonth": return CurrMonth;
                    case "CurrDay": return CurrDay;
                    case "CurrDate": return CurrDate;
                    case "CurrTime": return CurrTime;
                    case "PayedDate": return PayedDate;
                    case "PageNo": return PageNo;
                    case "Website": return Website;
                    case "Extend1": return Extend1;
                    case "Extend2": return Extend2;
                    case "Extend3": return Extend3;
                    case "Extend4": return Extend4;
                    case "Extend5": return Extend5;
                    case "Extend6": return Extend6;
                    case "Extend7": return Extend7;
                    case "Extend8": return Extend8;
                    case "Extend9": return Extend9;
                    case "Extend10": return Extend10;
                    // Unknown keys return null, which a caller cannot tell apart from a known key
                    // whose field is still null, such as "PackageCenterCode" or "Extend1".
                    default: return null;
                }
            }
            // Every case converts with Convert.ToString. A null value stores an empty string, and
            // a number stores its culture-formatted text; setting "OrderNum" to the integer 3
            // stores "3".
            set
            {
                // A key that matches no case leaves the message unchanged and raises no exception.
                // Keys with only a getter case here, or with no case at all, cannot be written by
                // name.
                switch (propertyName)
                {
                    case "ReceiverName": ReceiverName = Convert.ToString(value); break;
                    case "ReceiverOrgan": ReceiverOrgan = Convert.ToString(value); break;
                    case "ReceiverSite": ReceiverSite = Convert.ToString(value); break;
                    case "ReceiverProvince": ReceiverProvince = Convert.ToString(value); break;
                    case "ReceiverCity": ReceiverCity = Convert.ToString(value); break;
                    case "ReceiverTown": ReceiverTown = Convert.ToString(value); break;
                    case "ReceiverAddress": ReceiverAddress = Convert.ToString(value); break;
                    case "ReceiverFullAddress": ReceiverFullAddress = Convert.ToString(value); break;
                    case "ReceiverForepartAdd": ReceiverForepartAdd = Convert.ToString(value); break;
                    case "ReceiverZipcode": ReceiverZipcode = Convert.ToString(value); break;
                    case "ReceiverTel": ReceiverTel = Convert.ToString(value); break;
                    case "ReceiverMobile": ReceiverMobile = Convert.ToString(value); break;
                    case "PackageCenterCode": PackageCenterCode = Convert.ToString(value); break;
                    case "PackageCenterName": PackageCenterName = Convert.ToString(value); break;
                    case "SenderName": SenderName = Convert.ToString(value); break;
                    case "SenderOrgan": SenderOrgan = Convert.ToString(value); break;
                    case "SenderSite": SenderSite = Convert.ToString(value); break;
                    case "SenderProvince": SenderProvince = Convert.ToString(value); break;
                    case "SenderCity": SenderCity = Convert.ToString(value); break;
                    case "SenderTown": SenderTown = Convert.ToString(value); break;
                    case "SenderAddress": SenderAddress = Convert.ToString(value); break;
                    case "SenderFullAddress": SenderFullAddress = Convert.ToString(value); break;
                    case "SenderForepartAdd": SenderForepartAdd = Convert.ToString(value); break;
                    case "SenderZipcode": SenderZipcode = Convert.ToString(value); break;
                    case "SenderTel": SenderTel = Convert.ToString(value); break;
                    case "SenderMobile": SenderMobile = Convert.ToString(value); break;
                    case "Master": Master = Convert.ToString(value); break;
                    case "OrderId": OrderId = Convert.ToString(value); break;
                    case "OrderTitle": OrderTitle = Convert.ToString(value); break;
                    case "OrderNick": OrderNick = Convert.ToString(value); break;
                    case "SellerNick": SellerNick = Convert.ToString(value); break;
                    case "OrderShop": OrderShop = Convert.ToString(value); break;
                    case "OrderNote": OrderNote = Convert.ToString(value); break;
                    case "BuyerMessage": BuyerMessage = Convert.ToString(value); break;
                    case "ExpressCode": ExpressCode = Convert.ToString(value); break;
                    case "InvoiceName": InvoiceName = Convert.ToString(value); break;
                    case "OrderNum": OrderNum = Convert.ToString(value); break;
                    case "Weight": Weight = Convert.ToString(value); break;
                    case "OrderMoney": OrderMoney = Convert.ToString(value); break;
                    case "OrderPayment": OrderPayment = Convert.ToString(value); break;
                    case "OrderPostFee": OrderPostFee = Convert.ToString(value); break;
                    case "OrderWareExplain": OrderWareExplain = Convert.ToString(value); break;
                    case "OrderWareExplain1": OrderWareExplain1 = Convert.ToString(value); break;
                    case "OrderWareExplain2": OrderWareExplain2 = Convert.ToString(value); break;
                    case "OrderWareExplain3": OrderWareExplain3 = Convert.ToString(value); break;
                    case "OrderWareExplain4": OrderWareExplain4 = Convert.ToString(value); break;
                    case "OrderWareExplain5": OrderWareExplain5 = Convert.ToString(value); break;
                    case "OrderWareExplain6": OrderWareExplain6 = Convert.ToString(value); break;
                    case "OrderWareExplain7": OrderWareExplain7 = Convert.ToString(value); break;
                    case "OrderWareExplain8": OrderWareExplain8 = Convert.ToString(value); break;
                    case "OrderWareExplain9": OrderWareExplain9 = Convert.ToString(value); break;
                    case "OrderWareExplain10": OrderWareExplain10 = Convert.ToString(value); break;
                    case "OrderWareExplain11": OrderWareExplain11 = Convert.ToString(value); break;
                    case "TradeType": TradeType = Convert.ToString(value); break;
                    case "CurrYear": CurrYear = Convert.ToString(value); break;
                    case "CurrMonth": CurrMonth = Convert.ToString(value); break;
                    case "CurrDay": CurrDay = Convert.ToString(value); break;
                    case "CurrDate": CurrDate = Convert.ToString(value); break;
                    case "CurrTime": CurrTime = Convert.ToString(value); break;
                    case "PayedDate": PayedDate = Convert.ToString(value); break;
                    case "PageNo": PageNo = Convert.ToString(value); break;
                    case "Website": Website = Convert.ToString(value); break;
                    case "Extend1": Extend1 = Convert.ToString(value); break;
                    case "Extend2": Extend2 = Convert.ToString(value); break;
                    case "Extend3": Extend3 = Convert.ToString(value); break;
                    case "Extend4": Extend4 = Convert.ToString(value); break;
                    case "Extend5": Extend5 = Convert.ToString(value); break;
                    case "Extend6": Extend6 = Convert.ToString(value); break;
                    case "Extend7": Extend7 = Convert.ToString(value); break;
                    case "Extend8": Extend8 = Convert.ToString(value); break;
                    case "Extend9": Extend9 = Convert.ToString(value); break; 
                    case "Extend10": Extend10 = Convert.ToString(value); break;
                }
            }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Strings and the bool carry over, and since strings
        /// are immutable, sharing them acts like copying. Trade, ExtendData and the byte arrays are
        /// shared references, while the Curr* values and any resolved Master are kept rather than
        /// recomputed. The static label lists belong to the type and are not involved.
        /// </summary>
        public ExpressMessage Clone()
        {
            // MemberwiseClone returns an object of the same runtime type, so the as cast yields a
            // non-null result, and for a subclass instance it is that subclass.
            ExpressMessage express = this.MemberwiseClone() as ExpressMessage;
            return express;
        }
    }
}
