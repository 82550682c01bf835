// Stands in for the domain classes of the Taobao open platform (TOP) SDK (Top.Api.Domain): plain
// values the JSON parser fills by their snake_case names. The program also uses them as its order
// model for every platform, so the string fields stay plain settable strings.
using System;
using System.Collections.Generic;

namespace Top.Api.Domain
{
    /// <summary>
    /// Unlike the SDK's Trade, which derives from TopObject and names each property for the parser
    /// with an XmlElement attribute such as adjust_fee, this class derives from nothing and carries
    /// no attributes. It also holds only part of the SDK's trade fields.
    /// </summary>
    public class Trade
    {
        public string AdjustFee { get; set; }
        public long AlipayId { get; set; }
        public string AlipayNo { get; set; }
        public string AlipayUrl { get; set; }
        public string AlipayWarnMsg { get; set; }
        public string AreaId { get; set; }
        public string AvailableConfirmFee { get; set; }
        public string BuyerAlipayNo { get; set; }
        public string BuyerArea { get; set; }
        public string BuyerCodFee { get; set; }
        public string BuyerEmail { get; set; }
        public long BuyerFlag { get; set; }
        public string BuyerMemo { get; set; }
        public string BuyerMessage { get; set; }
        public string BuyerNick { get; set; }
        public long BuyerObtainPointFee { get; set; }
        public string BuyerOpenUid { get; set; }
        public bool BuyerRate { get; set; }
        public bool CanRate { get; set; }
        public string CodFee { get; set; }
        public string CodStatus { get; set; }
        public string CommissionFee { get; set; }
        public string ConsignTime { get; set; }
        public string Created { get; set; }
        public string CreditCardFee { get; set; }
        public string DiscountFee { get; set; }
        public string EncryptAlipayId { get; set; }
        public string EndTime { get; set; }
        public string EstConTime { get; set; }
        public string ExpressAgencyFee { get; set; }
        public bool HasBuyerMessage { get; set; }
        public bool HasPostFee { get; set; }
        public bool HasYfx { get; set; }
        public string InvoiceName { get; set; }
        public bool Is3D { get; set; }
        public bool IsBrandSale { get; set; }
        public bool IsForceWlb { get; set; }
        public bool IsLgtype { get; set; }
        public string LgAging { get; set; }
        public string LgAgingType { get; set; }
        public LogisticsAgreementDomain LogisticsAgreement { get; set; }
        public List<LogisticsInfo> LogisticsInfos { get; set; }
        public string Modified { get; set; }
        public long Num { get; set; }
        public long NumIid { get; set; }
        public string Oaid { get; set; }
        /// <summary>
        /// The SDK marks this list with XmlArray and XmlArrayItem names, and this stub does not.
        /// Like every list here, it is null until something sets it, not an empty list.
        /// </summary>
        public List<Order> Orders { get; set; }
        public string PayTime { get; set; }
        public string Payment { get; set; }
        public string PicPath { get; set; }
        public long PointFee { get; set; }
        public string PostFee { get; set; }
        public string Price { get; set; }
        public string Promotion { get; set; }
        public List<PromotionDetail> PromotionDetails { get; set; }
        public long RealPointFee { get; set; }
        public string ReceivedPayment { get; set; }
        public string ReceiverAddress { get; set; }
        public string ReceiverCity { get; set; }
        public string ReceiverCountry { get; set; }
        public string ReceiverDistrict { get; set; }
        public string ReceiverMobile { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverPhone { get; set; }
        public string ReceiverState { get; set; }
        public string ReceiverTown { get; set; }
        public string ReceiverZip { get; set; }
        public string SellerAlipayNo { get; set; }
        public string SellerCodFee { get; set; }
        public string SellerEmail { get; set; }
        public long SellerFlag { get; set; }
        public string SellerMemo { get; set; }
        public string SellerMobile { get; set; }
        public string SellerName { get; set; }
        public string SellerNick { get; set; }
        public string SellerPhone { get; set; }
        public bool SellerRate { get; set; }
        public string SendTime { get; set; }
        public List<LogisticsTag> ServiceTags { get; set; }
        public string ShippingType { get; set; }
        public string ShopPick { get; set; }
        public string Sid { get; set; }
        public string Snapshot { get; set; }
        public string SnapshotUrl { get; set; }
        public string Status { get; set; }
        public long Tid { get; set; }
        public string TimeoutActionTime { get; set; }
        public string Title { get; set; }
        public string TotalFee { get; set; }
        public string TradeAttr { get; set; }
        public string TradeFrom { get; set; }
        public string TradeMemo { get; set; }
        public string Type { get; set; }
        public string YfxFee { get; set; }

        public class LogisticsAgreementDomain
        {
            public string AsdpAds { get; set; }
            public string LogisticsServiceMsg { get; set; }
        }
    }

    /// <summary>
    /// As with Trade, there is no TopObject base and no XmlElement mapping, and only part of the
    /// SDK's order fields is kept.
    /// </summary>
    public class Order
    {
        public string AdjustFee { get; set; }
        public bool BuyerRate { get; set; }
        public long Cid { get; set; }
        public string ConsignTime { get; set; }
        public string DiscountFee { get; set; }
        public string DivideOrderFee { get; set; }
        public string EndTime { get; set; }
        public string Iid { get; set; }
        public string InvoiceNo { get; set; }
        public bool IsDaixiao { get; set; }
        public bool IsOversold { get; set; }
        public long ItemMealId { get; set; }
        public string ItemMealName { get; set; }
        public string LogisticsCompany { get; set; }
        /// <summary>Not in TOP: true for a line the user added by hand (kept in TbOrder).</summary>
        public bool Manual { get; set; }
        public long Num { get; set; }
        public long NumIid { get; set; }
        public long Oid { get; set; }
        public string OrderFrom { get; set; }
        public string OuterIid { get; set; }
        public string OuterSkuId { get; set; }
        public string PartMjzDiscount { get; set; }
        public string Payment { get; set; }
        public string PicPath { get; set; }
        public string Price { get; set; }
        public long RefundId { get; set; }
        public string RefundStatus { get; set; }
        public string SellerNick { get; set; }
        public bool SellerRate { get; set; }
        public string SellerType { get; set; }
        /// <summary>Not in TOP: who ships the line (kept in TbOrder).</summary>
        public string Shipper { get; set; }
        public string SkuId { get; set; }
        public string SkuPropertiesName { get; set; }
        public string Snapshot { get; set; }
        public string Status { get; set; }
        public string StoreCode { get; set; }
        public long Tid { get; set; }
        public string Title { get; set; }
        public string TotalFee { get; set; }
    }

    /// <summary>
    /// Holds only part of the SDK's refund fields, with no TopObject base or XmlElement names. The
    /// long and bool properties read 0 and false when nothing sets them.
    /// </summary>
    public class Refund
    {
        public long AdvanceStatus { get; set; }
        public string AlipayNo { get; set; }
        public string CompanyName { get; set; }
        public string Created { get; set; }
        public long CsStatus { get; set; }
        public string Desc { get; set; }
        public string GoodReturnTime { get; set; }
        public string GoodStatus { get; set; }
        public bool HasGoodReturn { get; set; }
        public string Modified { get; set; }
        public long Num { get; set; }
        public long NumIid { get; set; }
        public long Oid { get; set; }
        public string OperationContraint { get; set; }
        public string OrderStatus { get; set; }
        public string OuterId { get; set; }
        public string Payment { get; set; }
        public string Price { get; set; }
        public string Reason { get; set; }
        public string RefundFee { get; set; }
        public long RefundId { get; set; }
        public RefundRemindTimeout RefundRemindTimeout { get; set; }
        public string SellerNick { get; set; }
        public string ShippingType { get; set; }
        public string Sid { get; set; }
        public string Sku { get; set; }
        public string Status { get; set; }
        public long Tid { get; set; }
        public string Title { get; set; }
        public string TotalFee { get; set; }
        public string BuyerNick { get; set; }
    }

    public class RefundRemindTimeout
    {
        public bool ExistTimeout { get; set; }
        public string Timeout { get; set; }
    }

    /// <summary>
    /// A subset of the SDK's item fields with no attribute mapping. Skus stays null, not empty,
    /// when nothing fills it.
    /// </summary>
    public class Item
    {
        public string ApproveStatus { get; set; }
        public string Barcode { get; set; }
        public string Created { get; set; }
        public string DelistTime { get; set; }
        public string DetailUrl { get; set; }
        public string Iid { get; set; }
        /// <summary>Not in TOP: the import screens' search text for the item.</summary>
        public string InputStr { get; set; }
        public long IsFenxiao { get; set; }
        public string ItemWeight { get; set; }
        public string Modified { get; set; }
        public string Nick { get; set; }
        public long Num { get; set; }
        public long NumIid { get; set; }
        public string OuterId { get; set; }
        public string PicUrl { get; set; }
        public string PostFee { get; set; }
        public string Price { get; set; }
        /// <summary>Not in TOP: the local product an import updates (0 creates one).</summary>
        public long ProductId { get; set; }
        public string PropertyAlias { get; set; }
        public string PropsName { get; set; }
        public string SellerCids { get; set; }
        public List<Sku> Skus { get; set; }
        public string Title { get; set; }
    }

    public class Sku
    {
        public string Barcode { get; set; }
        public string Iid { get; set; }
        public long NumIid { get; set; }
        public string OuterId { get; set; }
        public string Price { get; set; }
        public string Properties { get; set; }
        public string PropertiesName { get; set; }
        public long Quantity { get; set; }
        public string SkuFeature { get; set; }
        public long SkuId { get; set; }
        public string Status { get; set; }
    }

    public class PromotionDetail
    {
        public string DiscountFee { get; set; }
        public string GiftItemId { get; set; }
        public string GiftItemName { get; set; }
        public string GiftItemNum { get; set; }
        public long Id { get; set; }
        public string PromotionId { get; set; }
        public string PromotionName { get; set; }
        public long Tid { get; set; }
    }

    public class LogisticsInfo
    {
        public string WhiteDeliveryCps { get; set; }
    }

    public class LogisticsTag
    {
        public List<LogisticServiceTag> LogisticServiceTagList { get; set; }
    }

    public class LogisticServiceTag
    {
        public string ServiceTag { get; set; }
        public string ServiceType { get; set; }
    }

    public class LogisticsPartner
    {
        public PartnerDetail Partner { get; set; }
    }

    public class LogisticsCompany
    {
        public string Code { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public string RegMailNo { get; set; }
    }

    [Serializable]
    public class Area
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long ParentId { get; set; }
        public long Type { get; set; }
    }

    public class Shop
    {
        public string Nick { get; set; }
        public string PicPath { get; set; }
        public long Sid { get; set; }
        public string Title { get; set; }
    }

    public class SellerCat
    {
        public long Cid { get; set; }
        public string Name { get; set; }
        public long ParentCid { get; set; }
    }

    public class AddressResult
    {
        public string Addr { get; set; }
        public string City { get; set; }
        public long ContactId { get; set; }
        public string ContactName { get; set; }
        public string Country { get; set; }
        public string Memo { get; set; }
        public string MobilePhone { get; set; }
        public string Phone { get; set; }
        public string Province { get; set; }
        public string SellerCompany { get; set; }
        public string ZipCode { get; set; }
    }

    public class AddressReachableResult
    {
        public long PartnerId { get; set; }
        public long Reachable { get; set; }
    }

    public class RefundMessage
    {
        public string Content { get; set; }
        public string Created { get; set; }
        public string MessageType { get; set; }
        public string OwnerNick { get; set; }
        public string OwnerRole { get; set; }
        public List<PicUrl> PicUrls { get; set; }
    }

    public class PicUrl
    {
        public string Url { get; set; }
    }

    public class FenxiaoProduct
    {
        public long Pid { get; set; }
        public List<FenxiaoSku> Skus { get; set; }
    }

    public class FenxiaoSku
    {
        public string Name { get; set; }
        public string OuterId { get; set; }
        public string Properties { get; set; }
    }

    /// <summary>
    /// Like the other classes here, this one has no TopObject base or XmlElement names. Receiver
    /// and SubPurchaseOrders stay null until they are set.
    /// </summary>
    public class PurchaseOrder
    {
        public string AlipayNo { get; set; }
        public string Created { get; set; }
        public string DistributorPayment { get; set; }
        public string DistributorUsername { get; set; }
        public long Id { get; set; }
        public string LogisticsCompanyName { get; set; }
        public string LogisticsId { get; set; }
        public string Memo { get; set; }
        public string Modified { get; set; }
        public string PayTime { get; set; }
        public string PostFee { get; set; }
        public ReceiverDomain Receiver { get; set; }
        public string Shipping { get; set; }
        public string Status { get; set; }
        public List<SubPurchaseOrder> SubPurchaseOrders { get; set; }
        public long SupplierFlag { get; set; }
        public string SupplierMemo { get; set; }
        public string TotalFee { get; set; }

        public class ReceiverDomain
        {
            public string Address { get; set; }
            public string City { get; set; }
            public string District { get; set; }
            public string MobilePhone { get; set; }
            public string Name { get; set; }
            public string Oaid { get; set; }
            public string Phone { get; set; }
            public string State { get; set; }
            public string Zip { get; set; }
        }
    }

    public class SubPurchaseOrder
    {
        public string DistributorPayment { get; set; }
        public long FenxiaoId { get; set; }
        public long ItemId { get; set; }
        public string ItemOuterId { get; set; }
        public long Num { get; set; }
        public string Price { get; set; }
        public long SkuId { get; set; }
        public string SkuOuterId { get; set; }
        public string SkuProperties { get; set; }
        public string Status { get; set; }
        public string Title { get; set; }
        public string TotalFee { get; set; }
    }

    public class WaybillBranchAccount
    {
        public long AllocatedQuantity { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public long CancelQuantity { get; set; }
        public string CpCode { get; set; }
        public long PrintQuantity { get; set; }
        public long Quantity { get; set; }
        public long SellerId { get; set; }
        public List<WaybillAddress> ShippAddressCols { get; set; }
    }

    public class WaybillAddress
    {
        public string AddressDetail { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Town { get; set; }
    }
}
