// Stands in for the response classes of the Taobao open platform (TOP) SDK (Top.Api.Response):
// the fields of a call's "..._response" object, filled by TopJsonParser by their snake_case names.
using System.Collections.Generic;
using Top.Api.Domain;

namespace Top.Api.Response
{
    // Trades

    public class TradesSoldGetResponse : TopResponse
    {
        /// <summary>
        /// Only the trade list is kept here. The SDK's TradesSoldGetResponse also has TotalResults
        /// and HasNext, so paging code cannot read them from this stub.
        /// </summary>
        public List<Trade> Trades { get; set; }
    }

    public class TradesSoldQueryResponse : TopResponse
    {
        public List<string> TidList { get; set; }
    }

    public class TradeFullinfoGetResponse : TopResponse
    {
        public Trade Trade { get; set; }
    }

    /// <summary>
    /// This stub is empty. The SDK's TradeMemoUpdateResponse also holds a Trade for the updated
    /// order.
    /// </summary>
    public class TradeMemoUpdateResponse : TopResponse
    {
    }

    public class TradeOrderskuUpdateResponse : TopResponse
    {
    }

    public class TradeShippingaddressUpdateResponse : TopResponse
    {
    }

    public class FenxiaoOrdersGetResponse : TopResponse
    {
        /// <summary>
        /// Only the order list is kept here. The SDK's FenxiaoOrdersGetResponse also has
        /// TotalResults.
        /// </summary>
        public List<PurchaseOrder> PurchaseOrders { get; set; }
    }

    public class RefundsReceiveGetResponse : TopResponse
    {
        /// <summary>
        /// Only the refund list is kept here. The SDK's RefundsReceiveGetResponse also has
        /// TotalResults and HasNext.
        /// </summary>
        public List<Refund> Refunds { get; set; }
    }

    public class TopOaidDecryptResponse : TopResponse
    {
        public List<ReceiverDomain> ReceiverList { get; set; }

        public class ReceiverDomain
        {
            public string AddressDetail { get; set; }
            public string City { get; set; }
            public string Country { get; set; }
            public string District { get; set; }
            public string Matched { get; set; }
            public string Mobile { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
            public string State { get; set; }
            public string Tid { get; set; }
            public string Town { get; set; }
        }
    }

    public class TopOaidMergeResponse : TopResponse
    {
        public List<string> TidList { get; set; }
    }

    public class TopOnceTokenGetResponse : TopResponse
    {
        public string Token { get; set; }
    }

    public class TopSecretExtendResponse : TopResponse
    {
        public TopResultDomain Result { get; set; }

        public class TopResultDomain
        {
            public string SecretNo_ { get; set; }
        }
    }

    public class QimenTradeUserAddResponse : TopResponse
    {
    }

    // Shop and user

    public class UserSellerGetResponse : TopResponse
    {
        public UserDomain User { get; set; }

        public class UserDomain
        {
            public string Type { get; set; }
        }
    }

    public class UserOpenuidGetbynickResponse : TopResponse
    {
        public List<OpenUidInfoDomain> OpenUids { get; set; }

        public class OpenUidInfoDomain
        {
            public string BuyerOpenUid { get; set; }
        }
    }

    public class TmcUserCancelResponse : TopResponse
    {
        public bool IsSuccess { get; set; }
    }

    public class ShopGetResponse : TopResponse
    {
        public Shop Shop { get; set; }
    }

    public class SellercatsListGetResponse : TopResponse
    {
        public List<SellerCat> SellerCats { get; set; }
    }

    // Items and stock

    public class ItemsOnsaleGetResponse : TopResponse
    {
        public List<Item> Items { get; set; }
        public long TotalResults { get; set; }
    }

    public class ItemsInventoryGetResponse : TopResponse
    {
        public List<Item> Items { get; set; }
        public long TotalResults { get; set; }
    }

    public class ItemsCustomGetResponse : TopResponse
    {
        public List<Item> Items { get; set; }
    }

    public class SkusCustomGetResponse : TopResponse
    {
        public List<Sku> Skus { get; set; }
    }

    public class ItemGetResponse : TopResponse
    {
        public Item Item { get; set; }
    }

    public class ItemSkusGetResponse : TopResponse
    {
        public List<Sku> Skus { get; set; }
    }

    /// <summary>
    /// This stub is empty. The SDK's ItemQuantityUpdateResponse holds an Item for the updated
    /// listing.
    /// </summary>
    public class ItemQuantityUpdateResponse : TopResponse
    {
    }

    /// <summary>
    /// This stub is empty. The SDK's SkusQuantityUpdateResponse holds an Item for the listing whose
    /// SKUs were changed.
    /// </summary>
    public class SkusQuantityUpdateResponse : TopResponse
    {
    }

    /// <summary>
    /// This stub is empty. The SDK's ItemUpdateResponse holds an Item for the updated listing.
    /// </summary>
    public class ItemUpdateResponse : TopResponse
    {
    }

    public class AlibabaItemOperateUpshelfResponse : TopResponse
    {
    }

    public class FenxiaoProductsGetResponse : TopResponse
    {
        public List<FenxiaoProduct> Products { get; set; }
    }

    public class FenxiaoProductUpdateResponse : TopResponse
    {
    }

    public class FenxiaoProductSkuUpdateResponse : TopResponse
    {
    }

    public class FenxiaoOrderRemarkUpdateResponse : TopResponse
    {
    }

    // Shipping and areas

    public class LogisticsOnlineSendResponse : TopResponse
    {
        public ShippingDomain Shipping { get; set; }

        public class ShippingDomain
        {
            public bool IsSuccess { get; set; }
        }
    }

    public class AlibabaAscpLogisticsOfflineSendResponse : TopResponse
    {
        public ResultDomain Result { get; set; }

        public class ResultDomain
        {
            public bool Success { get; set; }
        }
    }

    public class AlibabaAscpLogisticsConsignResendResponse : TopResponse
    {
    }

    public class LogisticsAddressSearchResponse : TopResponse
    {
        public List<AddressResult> Addresses { get; set; }
    }

    public class LogisticsAddressReachableResponse : TopResponse
    {
        public List<AddressReachableResult> ReachableResultList { get; set; }
    }

    public class AreasGetResponse : TopResponse
    {
        public List<Area> Areas { get; set; }
    }

    // Refunds

    public class RefundMessagesGetResponse : TopResponse
    {
        public List<RefundMessage> RefundMessages { get; set; }
    }

    public class RefundMessageAddResponse : TopResponse
    {
    }

    // Cainiao e-waybills and cloud print

    public class CainiaoWaybillIiSearchResponse : TopResponse
    {
        public List<WaybillApplySubscriptionInfoDomain> WaybillApplySubscriptionCols { get; set; }

        public class WaybillApplySubscriptionInfoDomain
        {
            public List<WaybillBranchAccountDomain> BranchAccountCols { get; set; }
            public long CpType { get; set; }
        }

        public class WaybillBranchAccountDomain
        {
            public long AllocatedQuantity { get; set; }
            public string BranchCode { get; set; }
            public string BranchName { get; set; }
            public string BrandCode { get; set; }
            public long CancelQuantity { get; set; }
            public string CustomerCodeMap { get; set; }
            public long PrintQuantity { get; set; }
            public long Quantity { get; set; }
            public string SegmentCode { get; set; }
            public List<ServiceInfoDtoDomain> ServiceInfoCols { get; set; }
            public List<AddressDtoDomain> ShippAddressCols { get; set; }
        }

        public class AddressDtoDomain
        {
            public string City { get; set; }
            public string Detail { get; set; }
            public string District { get; set; }
            public string Province { get; set; }
            public string Town { get; set; }
            public string WaybillAddressId { get; set; }
        }

        /// <summary>A value-added service of a carrier; the program also builds its own lists of them.</summary>
        public class ServiceInfoDtoDomain
        {
            public bool Required { get; set; }
            public List<ServiceAttributeDtoDomain> ServiceAttributes { get; set; }
            public string ServiceCode { get; set; }
            public string ServiceName { get; set; }
        }

        public class ServiceAttributeDtoDomain
        {
            public string AttributeCode { get; set; }
            public string AttributeName { get; set; }
            /// <summary>"enum", "number", "string" or "boolean".</summary>
            public string AttributeType { get; set; }
            /// <summary>JSON text describing the allowed values.</summary>
            public string TypeDesc { get; set; }
        }
    }

    public class CainiaoWaybillIiGetResponse : TopResponse
    {
        public List<WaybillCloudPrintResponseDomain> Modules { get; set; }

        public class WaybillCloudPrintResponseDomain
        {
            public string ObjectId { get; set; }
            public string PrintData { get; set; }
            public string WaybillCode { get; set; }
        }
    }

    public class CainiaoWaybillIiUpdateResponse : TopResponse
    {
        public string PrintData { get; set; }
        public string WaybillCode { get; set; }
    }

    public class CainiaoWaybillIiCancelResponse : TopResponse
    {
        public bool CancelResult { get; set; }
    }

    public class CainiaoWaybillIiQueryByTradecodeResponse : TopResponse
    {
        public List<WaybillCloudPrintWithResultDescResponseDomain> Modules { get; set; }

        public class WaybillCloudPrintWithResultDescResponseDomain
        {
            public WaybillCloudPrintResponseDomain WaybillCloudPrintResponse { get; set; }
        }

        public class WaybillCloudPrintResponseDomain
        {
            public string PrintData { get; set; }
            public string WaybillCode { get; set; }
        }
    }

    public class CainiaoWaybillIiQueryByWaybillcodeResponse : TopResponse
    {
        public List<WaybillCloudPrintWithResultDescResponseDomain> Modules { get; set; }

        public class WaybillCloudPrintWithResultDescResponseDomain
        {
            public WaybillCloudPrintResponseDomain WaybillCloudPrintResponse { get; set; }
        }

        public class WaybillCloudPrintResponseDomain
        {
            public string PrintData { get; set; }
            public string WaybillCode { get; set; }
        }
    }

    public class CainiaoCloudprintStdtemplatesGetResponse : TopResponse
    {
        public CloudPrintBaseResultDomain Result { get; set; }

        public class CloudPrintBaseResultDomain
        {
            public List<StandardTemplateResultDomain> Datas { get; set; }
        }

        public class StandardTemplateResultDomain
        {
            public string CpCode { get; set; }
            public List<StandardTemplateDoDomain> StandardTemplates { get; set; }
        }

        public class StandardTemplateDoDomain
        {
            public string BrandCode { get; set; }
            public long StandardTemplateId { get; set; }
            public string StandardTemplateName { get; set; }
            public string StandardTemplateUrl { get; set; }
        }
    }

    public class CainiaoCloudprintMystdtemplatesGetResponse : TopResponse
    {
        public CloudPrintBaseResultDomain Result { get; set; }

        public class CloudPrintBaseResultDomain
        {
            public List<UserTemplateResultDomain> Datas { get; set; }
        }

        public class UserTemplateResultDomain
        {
            public string CpCode { get; set; }
            public List<UserTemplateDoDomain> UserStdTemplates { get; set; }
        }

        public class UserTemplateDoDomain
        {
            public string BrandCode { get; set; }
            public long UserStdTemplateId { get; set; }
            public string UserStdTemplateName { get; set; }
            public string UserStdTemplateUrl { get; set; }
        }
    }

    public class CainiaoCloudprintIsvtemplatesGetResponse : TopResponse
    {
        public CloudPrintBaseResultDomain Result { get; set; }

        public class CloudPrintBaseResultDomain
        {
            public List<IsvTemplateDoDomain> Datas { get; set; }
        }

        public class IsvTemplateDoDomain
        {
            public long IsvTemplateId { get; set; }
            public string IsvTemplateName { get; set; }
            public string IsvTemplateUrl { get; set; }
            public List<KeyResultDomain> Keys { get; set; }
        }

        public class KeyResultDomain
        {
            public string KeyName { get; set; }
        }
    }

    public class CainiaoCloudprintIsvResourcesGetResponse : TopResponse
    {
        public CloudPrintBaseResultDomain Result { get; set; }

        public class CloudPrintBaseResultDomain
        {
            public List<IsvResourceDoDomain> ResourceList { get; set; }
        }

        public class IsvResourceDoDomain
        {
            public string ResourceName { get; set; }
            public string ResourceUrl { get; set; }
        }
    }

    public class CainiaoCloudprintCustomaresGetResponse : TopResponse
    {
        public CloudPrintBaseResultDomain Result { get; set; }

        public class CloudPrintBaseResultDomain
        {
            public List<CustomAreaResultDomain> Datas { get; set; }
        }

        public class CustomAreaResultDomain
        {
            public string CustomAreaUrl { get; set; }
            public List<KeyResultDomain> Keys { get; set; }
        }

        public class KeyResultDomain
        {
            public string KeyName { get; set; }
        }
    }

    public class CainiaoCloudprintTemplatesMigrateResponse : TopResponse
    {
    }

    // Qianniu delivery (寄件)

    public class QianniuDeliveryCprenderResponse : TopResponse
    {
        public CpRenderResultDomain Model { get; set; }

        public class CpRenderResultDomain
        {
            public List<CpListDomain> CpList { get; set; }
        }

        public class CpListDomain
        {
            /// <summary>In fen.</summary>
            public long ActualPrice { get; set; }
            public string Channel { get; set; }
            public string CollectTime { get; set; }
            public string CpCode { get; set; }
            public string CpName { get; set; }
            public string Logo { get; set; }
            public List<PackageListDomain> PackageList { get; set; }
        }

        public class PackageListDomain
        {
            public string InvalidReason { get; set; }
            public string PackageId { get; set; }
            public AddressVODomain Receiver { get; set; }
            public bool Valid { get; set; }
            public long Weight { get; set; }
        }

        public class AddressVODomain
        {
            public string City { get; set; }
            public string Detail { get; set; }
            public string District { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
        }
    }

    public class QianniuDeliverySubmitResponse : TopResponse
    {
        public SubmitResultDomain Model { get; set; }
        public string ResErrMsg { get; set; }
        public bool Succ { get; set; }

        public class SubmitResultDomain
        {
            public string CpCode { get; set; }
            public List<PackageSubmitResultVODomain> PackageList { get; set; }
        }

        public class PackageSubmitResultVODomain
        {
            public string FailMsg { get; set; }
            public string MailNo { get; set; }
            public string PackageId { get; set; }
        }
    }

    public class QianniuDeliveryAgreementQueryResponse : TopResponse
    {
        public AgreementResultDomain Model { get; set; }

        public class AgreementResultDomain
        {
            public List<AgreementDomain> Agreement { get; set; }
            public bool IsSign { get; set; }
        }

        public class AgreementDomain
        {
            public string Title { get; set; }
            public long Type { get; set; }
            public string Url { get; set; }
        }
    }

    public class QianniuDeliveryAgreementSignResponse : TopResponse
    {
        public bool Model { get; set; }
    }

    public class QianniuDeliveryWaitpayQueryResponse : TopResponse
    {
        public ResultDomain Result { get; set; }

        public class ResultDomain
        {
            public WaitPayDomain Model { get; set; }
            public string ResErrMsg { get; set; }
            public string Success { get; set; }
        }

        public class WaitPayDomain
        {
            public bool NeedPay { get; set; }
            public List<DeliverOrderDetailResponseDomain> WaitPayList { get; set; }
        }

        public class DeliverOrderDetailResponseDomain
        {
            /// <summary>In fen.</summary>
            public long Fee { get; set; }
        }
    }

    public class QianniuDeliveryOrderPayResponse : TopResponse
    {
        public ResultDomain Result { get; set; }

        public class ResultDomain
        {
            public string ResErrMsg { get; set; }
            public string Success { get; set; }
        }
    }

    public class QianniuDeliveryOrderListResponse : TopResponse
    {
        public ResultDomain Result { get; set; }

        public class ResultDomain
        {
            public OrderListDomain Model { get; set; }
            public string ResErrMsg { get; set; }
        }

        public class OrderListDomain
        {
            public List<DeliverOrderDetailResponseDomain> Data { get; set; }
            public List<StatusCountDomain> TopBanner { get; set; }
            public long TotalCount { get; set; }
        }

        public class StatusCountDomain
        {
            public long Count { get; set; }
            public long Status { get; set; }
        }

        public class DeliverOrderDetailResponseDomain
        {
            public string CpCode { get; set; }
            public string CpName { get; set; }
            /// <summary>In fen.</summary>
            public long Fee { get; set; }
            public string MailNo { get; set; }
            /// <summary>Milliseconds since 1970.</summary>
            public long OrderTime { get; set; }
            public string PackageId { get; set; }
            /// <summary>"0" to "3".</summary>
            public string PayStatus { get; set; }
            public AddressVODomain Receiver { get; set; }
            public long Status { get; set; }
            public string StatusName { get; set; }
            /// <summary>In grams.</summary>
            public long Weight { get; set; }
        }

        public class AddressVODomain
        {
            public string City { get; set; }
            public string Detail { get; set; }
            public string District { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Province { get; set; }
        }
    }

    public class QianniuDeliveryOrderCancelResponse : TopResponse
    {
        public ResultDomain Result { get; set; }

        public class ResultDomain
        {
            public bool Model { get; set; }
            public string ResErrMsg { get; set; }
        }
    }
}
