// Stands in for the request classes of the Taobao open platform (TOP) SDK (Top.Api.Request): each
// is its parameters; BaseTopRequest names the API method after the class and sends what was set.
using System.Collections.Generic;
using Top.Api.Response;

namespace Top.Api.Request
{
    // Trades

    public class TradesSoldQueryRequest : BaseTopRequest<TradesSoldQueryResponse>
    {
        public string OrderType { get; set; }
        public List<OrderQueryDomain> QueryList_ { get; set; }
        public string Scene { get; set; }

        public class OrderQueryDomain
        {
            public string ReceiverMobile { get; set; }
            public string ReceiverName { get; set; }
            public string ReceiverPhone { get; set; }
        }
    }

    /// <summary>
    /// The SDK class overrides GetApiName, GetParameters and Validate, and its Validate throws when
    /// Fields or Tid is missing. This stub class declares only the parameters, with no such check
    /// of its own.
    /// </summary>
    public class TradeFullinfoGetRequest : BaseTopRequest<TradeFullinfoGetResponse>
    {
        public string Fields { get; set; }
        public string IncludeOaid { get; set; }
        public long? Tid { get; set; }
    }

    /// <summary>
    /// The SDK's Validate requires Tid for a memo update. This class declares no check, so a null
    /// Tid is not rejected here.
    /// </summary>
    public class TradeMemoUpdateRequest : BaseTopRequest<TradeMemoUpdateResponse>
    {
        public long? Flag { get; set; }
        public string Memo { get; set; }
        public bool? Reset { get; set; }
        public long? Tid { get; set; }
    }

    public class TradeOrderskuUpdateRequest : BaseTopRequest<TradeOrderskuUpdateResponse>
    {
        public long? Oid { get; set; }
        public long? SkuId { get; set; }
    }

    public class TradeShippingaddressUpdateRequest : BaseTopRequest<TradeShippingaddressUpdateResponse>
    {
        public string ReceiverAddress { get; set; }
        public string ReceiverCity { get; set; }
        public string ReceiverDistrict { get; set; }
        public string ReceiverMobile { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverPhone { get; set; }
        public string ReceiverState { get; set; }
        public string ReceiverZip { get; set; }
        public long? Tid { get; set; }
    }

    public class TopOaidDecryptRequest : BaseTopRequest<TopOaidDecryptResponse>
    {
        public List<ReceiverQueryDomain> QueryList_ { get; set; }

        public class ReceiverQueryDomain
        {
            public string Oaid { get; set; }
            public string Scene { get; set; }
            public string Tid { get; set; }
        }
    }

    public class TopOaidMergeRequest : BaseTopRequest<TopOaidMergeResponse>
    {
        public List<OrderMergeDomain> MergeList_ { get; set; }

        public class OrderMergeDomain
        {
            public string Oaid { get; set; }
            public string Tid { get; set; }
        }
    }

    public class TopOnceTokenGetRequest : BaseTopRequest<TopOnceTokenGetResponse>
    {
        public string SecToken { get; set; }
    }

    public class TopSecretExtendRequest : BaseTopRequest<TopSecretExtendResponse>
    {
        public SecretNoExtendRequestDomain ExtendRequest_ { get; set; }

        public class SecretNoExtendRequestDomain
        {
            public long? ExtendDays { get; set; }
            public string Oaid { get; set; }
            public long? OrderId { get; set; }
            public string Scene { get; set; }
        }
    }

    public class QimenTradeUserAddRequest : BaseTopRequest<QimenTradeUserAddResponse>
    {
        public string Memo { get; set; }
    }

    // Shop and user

    public class UserSellerGetRequest : BaseTopRequest<UserSellerGetResponse>
    {
        /// <summary>
        /// The SDK requires Fields for this call, but nothing in this class rejects a null value.
        /// </summary>
        public string Fields { get; set; }
    }

    public class UserOpenuidGetbynickRequest : BaseTopRequest<UserOpenuidGetbynickResponse>
    {
        public string BuyerNicks { get; set; }
    }

    public class TmcUserCancelRequest : BaseTopRequest<TmcUserCancelResponse>
    {
        public string Nick { get; set; }
    }

    /// <summary>
    /// The SDK's Validate requires both Fields and Nick. This class declares neither check.
    /// </summary>
    public class ShopGetRequest : BaseTopRequest<ShopGetResponse>
    {
        public string Fields { get; set; }
        public string Nick { get; set; }
    }

    public class SellercatsListGetRequest : BaseTopRequest<SellercatsListGetResponse>
    {
        public string Nick { get; set; }
    }

    // Items and stock

    public class ItemsOnsaleGetRequest : BaseTopRequest<ItemsOnsaleGetResponse>
    {
        /// <summary>
        /// Fields is required by the SDK's Validate, and this class does not check it.
        /// </summary>
        public string Fields { get; set; }
        public long? PageNo { get; set; }
        public long? PageSize { get; set; }
        public string Q { get; set; }
        public string SellerCids { get; set; }
    }

    public class ItemsInventoryGetRequest : BaseTopRequest<ItemsInventoryGetResponse>
    {
        public string Banner { get; set; }
        public string Fields { get; set; }
        public long? PageNo { get; set; }
        public long? PageSize { get; set; }
        public string Q { get; set; }
        public string SellerCids { get; set; }
    }

    public class ItemsCustomGetRequest : BaseTopRequest<ItemsCustomGetResponse>
    {
        public string Fields { get; set; }
        public string OuterId { get; set; }
    }

    public class SkusCustomGetRequest : BaseTopRequest<SkusCustomGetResponse>
    {
        public string Fields { get; set; }
        public string OuterId { get; set; }
    }

    public class ItemGetRequest : BaseTopRequest<ItemGetResponse>
    {
        public string Fields { get; set; }
        public long? NumIid { get; set; }
    }

    public class ItemSkusGetRequest : BaseTopRequest<ItemSkusGetResponse>
    {
        public string Fields { get; set; }
        public string NumIids { get; set; }
    }

    /// <summary>
    /// The SDK's Validate requires NumIid and Quantity. This class declares no check, so null
    /// values are not refused here.
    /// </summary>
    public class ItemQuantityUpdateRequest : BaseTopRequest<ItemQuantityUpdateResponse>
    {
        public long? NumIid { get; set; }
        public long? Quantity { get; set; }
        public long? SkuId { get; set; }
        public long? Type { get; set; }
    }

    public class SkusQuantityUpdateRequest : BaseTopRequest<SkusQuantityUpdateResponse>
    {
        public long? NumIid { get; set; }
        public string SkuidQuantities { get; set; }
        public long? Type { get; set; }
    }

    public class ItemUpdateRequest : BaseTopRequest<ItemUpdateResponse>
    {
        public long? Num { get; set; }
        public long? NumIid { get; set; }
    }

    public class AlibabaItemOperateUpshelfRequest : BaseTopRequest<AlibabaItemOperateUpshelfResponse>
    {
        public long? ItemId { get; set; }
        public long? Quantity { get; set; }
    }

    public class FenxiaoProductsGetRequest : BaseTopRequest<FenxiaoProductsGetResponse>
    {
        public string Fields { get; set; }
        public string IsAuthz { get; set; }
        public string OuterId { get; set; }
        public long? PageSize { get; set; }
        public string SkuNumber { get; set; }
    }

    public class FenxiaoProductUpdateRequest : BaseTopRequest<FenxiaoProductUpdateResponse>
    {
        public long? Pid { get; set; }
        public long? Quantity { get; set; }
        public string Status { get; set; }
    }

    public class FenxiaoProductSkuUpdateRequest : BaseTopRequest<FenxiaoProductSkuUpdateResponse>
    {
        public long? ProductId { get; set; }
        public string Properties { get; set; }
        public long? Quantity { get; set; }
    }

    public class FenxiaoOrderRemarkUpdateRequest : BaseTopRequest<FenxiaoOrderRemarkUpdateResponse>
    {
        public long? PurchaseOrderId { get; set; }
        public string SupplierMemo { get; set; }
        public long? SupplierMemoFlag { get; set; }
    }

    // Shipping and areas

    public class LogisticsOnlineSendRequest : BaseTopRequest<LogisticsOnlineSendResponse>
    {
        public string CompanyCode { get; set; }
        public long? IsSplit { get; set; }
        public string OutSid { get; set; }
        public string SubTid { get; set; }
        public long? Tid { get; set; }
    }

    public class AlibabaAscpLogisticsOfflineSendRequest : BaseTopRequest<AlibabaAscpLogisticsOfflineSendResponse>
    {
        public List<TopConsignPkgRequestDomain> ConsignPkgs_ { get; set; }
        public string SubTid { get; set; }
        public string Tid { get; set; }

        public class TopConsignPkgRequestDomain
        {
            public string CompanyCode { get; set; }
            public string OutSid { get; set; }
        }
    }

    public class AlibabaAscpLogisticsConsignResendRequest : BaseTopRequest<AlibabaAscpLogisticsConsignResendResponse>
    {
        public List<TopConsignPkgRequestDomain> ConsignPkgs_ { get; set; }
        public string Tid { get; set; }

        public class TopConsignPkgRequestDomain
        {
            public string CompanyCode { get; set; }
            public string OutSid { get; set; }
        }
    }

    public class LogisticsAddressSearchRequest : BaseTopRequest<LogisticsAddressSearchResponse>
    {
        public string Rdef { get; set; }
    }

    public class LogisticsAddressReachableRequest : BaseTopRequest<LogisticsAddressReachableResponse>
    {
        public string Address { get; set; }
        public string PartnerIds { get; set; }
        public long? ServiceType { get; set; }
    }

    public class AreasGetRequest : BaseTopRequest<AreasGetResponse>
    {
        /// <summary>
        /// The SDK requires Fields for the areas call, and this class does not check it.
        /// </summary>
        public string Fields { get; set; }
    }

    // Refunds

    public class RefundMessagesGetRequest : BaseTopRequest<RefundMessagesGetResponse>
    {
        public string Fields { get; set; }
        public long? PageNo { get; set; }
        public long? PageSize { get; set; }
        public long? RefundId { get; set; }
        public string RefundPhase { get; set; }
    }

    /// <summary>
    /// The SDK's Validate requires Content and RefundId. No such check is declared in this class.
    /// </summary>
    public class RefundMessageAddRequest : BaseTopRequest<RefundMessageAddResponse>
    {
        public string Content { get; set; }
        public long? RefundId { get; set; }
    }

    // Cainiao e-waybills and cloud print

    public class CainiaoWaybillIiSearchRequest : BaseTopRequest<CainiaoWaybillIiSearchResponse>
    {
        public string CpCode { get; set; }
    }

    public class CainiaoWaybillIiGetRequest : BaseTopRequest<CainiaoWaybillIiGetResponse>
    {
        public WaybillCloudPrintApplyNewRequestDomain ParamWaybillCloudPrintApplyNewRequest_ { get; set; }

        public class WaybillCloudPrintApplyNewRequestDomain
        {
            public string BrandCode { get; set; }
            public string CpCode { get; set; }
            public string CustomerCode { get; set; }
            public string ExtraInfo { get; set; }
            public bool? NeedEncrypt { get; set; }
            public string ProductCode { get; set; }
            public UserInfoDtoDomain Sender { get; set; }
            public List<TradeOrderInfoDtoDomain> TradeOrderInfoDtos { get; set; }
        }

        public class UserInfoDtoDomain
        {
            public AddressDtoDomain Address { get; set; }
            public string Mobile { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
        }

        public class AddressDtoDomain
        {
            public string City { get; set; }
            public string Detail { get; set; }
            public string District { get; set; }
            public string Province { get; set; }
            public string Town { get; set; }
        }

        public class TradeOrderInfoDtoDomain
        {
            public string LogisticsServices { get; set; }
            public string ObjectId { get; set; }
            public OrderInfoDtoDomain OrderInfo { get; set; }
            public PackageInfoDtoDomain PackageInfo { get; set; }
            public RecipientInfoDtoDomain Recipient { get; set; }
            public string ShopName { get; set; }
            public string TemplateUrl { get; set; }
            public long? UserId { get; set; }
        }

        public class OrderInfoDtoDomain
        {
            public string OrderChannelsType { get; set; }
            public List<string> TradeOrderList { get; set; }
        }

        public class PackageInfoDtoDomain
        {
            public string GoodsDescription { get; set; }
            public string Id { get; set; }
            public List<ItemDomain> Items { get; set; }
            public long? Weight { get; set; }
        }

        public class ItemDomain
        {
            public long? Count { get; set; }
            public string Name { get; set; }
        }

        public class RecipientInfoDtoDomain
        {
            public AddressDtoDomain Address { get; set; }
            public string Caid { get; set; }
            public string Mobile { get; set; }
            public string Name { get; set; }
            public string Oaid { get; set; }
            public string Phone { get; set; }
            public string Tid { get; set; }
        }
    }

    public class CainiaoWaybillIiUpdateRequest : BaseTopRequest<CainiaoWaybillIiUpdateResponse>
    {
        public WaybillCloudPrintUpdateRequestDomain ParamWaybillCloudPrintUpdateRequest_ { get; set; }

        public class WaybillCloudPrintUpdateRequestDomain
        {
            public string CpCode { get; set; }
            public string LogisticsServices { get; set; }
            public string ObjectId { get; set; }
            public PackageInfoDtoDomain PackageInfo { get; set; }
            public UserInfoDtoDomain Recipient { get; set; }
            public UserInfoDtoDomain Sender { get; set; }
            public string WaybillCode { get; set; }
        }

        public class UserInfoDtoDomain
        {
            public AddressDtoDomain Address { get; set; }
            public string Caid { get; set; }
            public string Mobile { get; set; }
            public string Name { get; set; }
            public string Oaid { get; set; }
            public string Phone { get; set; }
        }

        public class AddressDtoDomain
        {
            public string City { get; set; }
            public string Detail { get; set; }
            public string District { get; set; }
            public string Province { get; set; }
            public string Town { get; set; }
        }

        public class PackageInfoDtoDomain
        {
            public List<ItemDomain> Items { get; set; }
            public long? Weight { get; set; }
        }

        public class ItemDomain
        {
            public long? Count { get; set; }
            public string Name { get; set; }
        }
    }

    /// <summary>
    /// The SDK's Validate requires CpCode and WaybillCode before a cancel is sent. This class
    /// declares only the two properties.
    /// </summary>
    public class CainiaoWaybillIiCancelRequest : BaseTopRequest<CainiaoWaybillIiCancelResponse>
    {
        public string CpCode { get; set; }
        public string WaybillCode { get; set; }
    }

    public class CainiaoWaybillIiQueryByTradecodeRequest : BaseTopRequest<CainiaoWaybillIiQueryByTradecodeResponse>
    {
        public List<WaybillDetailQueryByBizSubCodeRequestDomain> ParamList_ { get; set; }

        public class WaybillDetailQueryByBizSubCodeRequestDomain
        {
            public string BizSubCode { get; set; }
            public string ObjectId { get; set; }
        }
    }

    public class CainiaoWaybillIiQueryByWaybillcodeRequest : BaseTopRequest<CainiaoWaybillIiQueryByWaybillcodeResponse>
    {
        public List<WaybillDetailQueryByWaybillCodeRequestDomain> ParamList_ { get; set; }

        public class WaybillDetailQueryByWaybillCodeRequestDomain
        {
            public string CpCode { get; set; }
            public string ObjectId { get; set; }
            public string WaybillCode { get; set; }
        }
    }

    public class CainiaoCloudprintStdtemplatesGetRequest : BaseTopRequest<CainiaoCloudprintStdtemplatesGetResponse>
    {
    }

    public class CainiaoCloudprintMystdtemplatesGetRequest : BaseTopRequest<CainiaoCloudprintMystdtemplatesGetResponse>
    {
    }

    public class CainiaoCloudprintIsvtemplatesGetRequest : BaseTopRequest<CainiaoCloudprintIsvtemplatesGetResponse>
    {
    }

    public class CainiaoCloudprintIsvResourcesGetRequest : BaseTopRequest<CainiaoCloudprintIsvResourcesGetResponse>
    {
        public string IsvResourceType { get; set; }
    }

    public class CainiaoCloudprintCustomaresGetRequest : BaseTopRequest<CainiaoCloudprintCustomaresGetResponse>
    {
        public long? TemplateId { get; set; }
    }

    public class CainiaoCloudprintTemplatesMigrateRequest : BaseTopRequest<CainiaoCloudprintTemplatesMigrateResponse>
    {
        public string CustomAreaContent { get; set; }
        public string CustomAreaName { get; set; }
        public long? TempalteId { get; set; }
    }

    // Qianniu delivery (寄件)

    public class QianniuDeliveryCprenderRequest : BaseTopRequest<QianniuDeliveryCprenderResponse>
    {
        public CpRenderTopRequestDomain CpRenderTopRequest_ { get; set; }

        public class CpRenderTopRequestDomain
        {
            public string Channel { get; set; }
            public List<PackageVODomain> PackageList { get; set; }
            public AddressVODomain Sender { get; set; }
        }

        public class AddressVODomain
        {
            public string City { get; set; }
            public string Detail { get; set; }
            public string District { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Province { get; set; }
            public string Town { get; set; }
        }

        public class PackageVODomain
        {
            public string PackageId { get; set; }
            public long? Weight { get; set; }
        }
    }

    public class QianniuDeliverySubmitRequest : BaseTopRequest<QianniuDeliverySubmitResponse>
    {
        public CpSubmitTopRequestDomain CpSubmitTopRequest_ { get; set; }

        public class CpSubmitTopRequestDomain
        {
            public string Channel { get; set; }
            public string CpCode { get; set; }
            public List<PackageVODomain> PackageList { get; set; }
            public AddressVODomain Sender { get; set; }
        }

        public class AddressVODomain
        {
            public string City { get; set; }
            public string Detail { get; set; }
            public string District { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Province { get; set; }
            public string Town { get; set; }
        }

        public class PackageVODomain
        {
            public string PackageId { get; set; }
            public long? Weight { get; set; }
        }
    }

    public class QianniuDeliveryAgreementQueryRequest : BaseTopRequest<QianniuDeliveryAgreementQueryResponse>
    {
        public AgreementQueryTopRequestDomain AgreementQueryTopRequest_ { get; set; }

        public class AgreementQueryTopRequestDomain
        {
            public string Channel { get; set; }
            public string Client { get; set; }
        }
    }

    public class QianniuDeliveryAgreementSignRequest : BaseTopRequest<QianniuDeliveryAgreementSignResponse>
    {
    }

    public class QianniuDeliveryWaitpayQueryRequest : BaseTopRequest<QianniuDeliveryWaitpayQueryResponse>
    {
    }

    public class QianniuDeliveryOrderPayRequest : BaseTopRequest<QianniuDeliveryOrderPayResponse>
    {
    }

    public class QianniuDeliveryOrderListRequest : BaseTopRequest<QianniuDeliveryOrderListResponse>
    {
        public DeliveryOrderListTopRequestDomain ParamDeliveryOrderListTopRequest_ { get; set; }

        public class DeliveryOrderListTopRequestDomain
        {
            public long? PageNo { get; set; }
            public long? PageSize { get; set; }
            public long? Status { get; set; }
        }
    }

    public class QianniuDeliveryOrderCancelRequest : BaseTopRequest<QianniuDeliveryOrderCancelResponse>
    {
        public CpCancelTopRequestDomain ParamCpCancelTopRequest_ { get; set; }

        public class CpCancelTopRequestDomain
        {
            public string CpCode { get; set; }
            public string MailNo { get; set; }
            public string Reason { get; set; }
            public string ReasonCode { get; set; }
            public string Remark { get; set; }
        }
    }
}
