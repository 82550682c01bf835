// Stands in for the JD SDK's requests and responses (Jd.Api.Request, Jd.Api.Response) that the program sends:
// a request names its API method and carries its parameters as properties; a response's members hold the
// matching parts of the answer as text.
using System;
using Jd.Api.Response;

namespace Jd.Api.Request
{
    public class AreasProvinceGetRequest : JdRequest<AreasProvinceGetResponse>
    {
        public override string ApiName => "jingdong.areas.province.get";
    }

    public class AreasCityGetRequest : JdRequest<AreasCityGetResponse>
    {
        public override string ApiName => "jingdong.areas.city.get";

        public int? parentId { get; set; }
    }

    public class AreasCountyGetRequest : JdRequest<AreasCountyGetResponse>
    {
        public override string ApiName => "jingdong.areas.county.get";

        public int? parentId { get; set; }
    }

    public class AreasTownGetRequest : JdRequest<AreasTownGetResponse>
    {
        public override string ApiName => "jingdong.areas.town.get";

        public int? parentId { get; set; }
    }

    public class SellerVenderInfoGetRequest : JdRequest<SellerVenderInfoGetResponse>
    {
        public override string ApiName => "jingdong.seller.vender.info.get";
    }

    public class VenderShipaddressQueryRequest : JdRequest<VenderShipaddressQueryResponse>
    {
        public override string ApiName => "jingdong.vender.shipaddress.query";
    }

    public class PopOrderGetRemarkByModifyTimeRequest : JdRequest<PopOrderGetRemarkByModifyTimeResponse>
    {
        public override string ApiName => "jingdong.pop.order.getRemarkByModifyTime";

        public string startTime { get; set; }
        public string endTime { get; set; }
        public int? sortTime { get; set; }
        public int? page { get; set; }
    }

    public class PopOrderGetRequest : JdRequest<PopOrderGetResponse>
    {
        public override string ApiName => "jingdong.pop.order.get";

        public string orderId { get; set; }
        public string optionalFields { get; set; }
    }

    public class OrderVenderRemarkUpdateRequest : JdRequest<OrderVenderRemarkUpdateResponse>
    {
        public override string ApiName => "jingdong.order.venderRemark.update";

        public string orderId { get; set; }
        public string flag { get; set; }
        public string remark { get; set; }
    }

    public class OrderSopOutstorageRequest : JdRequest<OrderSopOutstorageResponse>
    {
        public override string ApiName => "jingdong.order.sop.outstorage";

        public string orderId { get; set; }
        public string logisticsId { get; set; }
        public string waybill { get; set; }
    }

    public class OrderSopWaybillUpdateRequest : JdRequest<OrderSopWaybillUpdateResponse>
    {
        public override string ApiName => "jingdong.order.sop.waybill.update";

        public string orderId { get; set; }
        public string logisticsId { get; set; }
        public string waybill { get; set; }
    }

    public class DeliveryLogisticsGetRequest : JdRequest<DeliveryLogisticsGetResponse>
    {
        public override string ApiName => "jingdong.delivery.logistics.get";

        public string optionalFields { get; set; }
    }

    public class WareReadSearchWare4ValidRequest : JdRequest<WareReadSearchWare4ValidResponse>
    {
        public override string ApiName => "jingdong.ware.read.searchWare4Valid";

        public string field { get; set; }
        public string itemNum { get; set; }
        public string wareStatusValue { get; set; }
        public DateTime? startModifiedTime { get; set; }
        public DateTime? endModifiedTime { get; set; }
        public string orderField { get; set; }
        public string orderType { get; set; }
        public int? pageNo { get; set; }
        public int? pageSize { get; set; }
    }

    public class SkuReadSearchSkuListRequest : JdRequest<SkuReadSearchSkuListResponse>
    {
        public override string ApiName => "jingdong.sku.read.searchSkuList";

        public string field { get; set; }
        public string wareId { get; set; }
        public string skuStatuValue { get; set; }
        public DateTime? startModifiedTime { get; set; }
        public DateTime? endModifiedTime { get; set; }
        public string orderFiled { get; set; }
        public string orderType { get; set; }
        public int? pageNo { get; set; }
        public int? pageSize { get; set; }
    }

    public class CategoryReadFindAttrsByCategoryIdRequest : JdRequest<CategoryReadFindAttrsByCategoryIdResponse>
    {
        public override string ApiName => "jingdong.category.read.findAttrsByCategoryId";

        public long? cid { get; set; }
        public string attributeType { get; set; }
        public string field { get; set; }
    }

    public class WareGetRequest : JdRequest<WareGetResponse>
    {
        public override string ApiName => "jingdong.ware.get";

        public string wareId { get; set; }
        public string fields { get; set; }
    }

    public class WareSkuGetRequest : JdRequest<WareSkuGetResponse>
    {
        public override string ApiName => "jingdong.ware.sku.get";

        public string skuId { get; set; }
        public string fields { get; set; }
    }

    public class WaresListGetRequest : JdRequest<WaresListGetResponse>
    {
        public override string ApiName => "jingdong.wares.list.get";

        public string wareIds { get; set; }
        public string fields { get; set; }
    }

    public class SkuStockUpdateRequest : JdRequest<SkuStockUpdateResponse>
    {
        public override string ApiName => "jingdong.sku.stock.update";

        public string skuId { get; set; }
        public string outerId { get; set; }
        public string quantity { get; set; }
    }

    public class VasSubscribeGetRequest : JdRequest<VasSubscribeGetResponse>
    {
        public override string ApiName => "jingdong.vas.subscribe.get";

        public string userName { get; set; }
    }

    public class EtmsWaybillcodeGetRequest : JdRequest<EtmsWaybillcodeGetResponse>
    {
        public override string ApiName => "jingdong.etms.waybillcode.get";

        public string preNum { get; set; }
        public string customerCode { get; set; }
        public int? orderType { get; set; }
    }

    public class EtmsRangeCheckRequest : JdRequest<EtmsRangeCheckResponse>
    {
        public override string ApiName => "jingdong.etms.range.check";

        public string salePlat { get; set; }
        public string customerCode { get; set; }
        public string orderId { get; set; }
        public string goodsType { get; set; }
        public string senderProvinceId { get; set; }
        public string senderCityId { get; set; }
        public string senderCountyId { get; set; }
        public string senderTownId { get; set; }
        public string receiveAddress { get; set; }
    }

    public class LdopWaybillReceiveRequest : JdRequest<LdopWaybillReceiveResponse>
    {
        public override string ApiName => "jingdong.ldop.waybill.receive";

        public string salePlat { get; set; }
        public string customerCode { get; set; }
        public string orderId { get; set; }
        public string thrOrderId { get; set; }
        public string senderName { get; set; }
        public string senderAddress { get; set; }
        public string senderTel { get; set; }
        public string senderMobile { get; set; }
        public string senderPostcode { get; set; }
        public string receiveName { get; set; }
        public string receiveAddress { get; set; }
        public string province { get; set; }
        public string city { get; set; }
        public string county { get; set; }
        public string receiveTel { get; set; }
        public string receiveMobile { get; set; }
        public string postcode { get; set; }
        public int? packageCount { get; set; }
        public double? weight { get; set; }
        public int? vloumn { get; set; }
        public string description { get; set; }
        public string remark { get; set; }
        public string goods { get; set; }
        public int? goodsCount { get; set; }
        public int? collectionValue { get; set; }
        public double? collectionMoney { get; set; }
        public int? promiseTimeType { get; set; }
        public string extendField3 { get; set; }
    }

    public class IsvUploadLoginLogRequest : JdRequest<IsvUploadLoginLogResponse>
    {
        public override string ApiName => "jingdong.isv.uploadLoginLog";

        public string userIp { get; set; }
        public string appName { get; set; }
        public string josAppKey { get; set; }
        public string jdId { get; set; }
        public string deviceId { get; set; }
        public string userId { get; set; }
        public string result { get; set; }
        public string message { get; set; }
        public string timeStamp { get; set; }
    }

    public class IsvUploadOrderInfoLogRequest : JdRequest<IsvUploadOrderInfoLogResponse>
    {
        public override string ApiName => "jingdong.isv.uploadOrderInfoLog";

        public string userIp { get; set; }
        public string appName { get; set; }
        public string josAppKey { get; set; }
        public string jdId { get; set; }
        public string deviceId { get; set; }
        public string userId { get; set; }
        public string orderIds { get; set; }
        public string fileMd5 { get; set; }
        public string operation { get; set; }
        public string url { get; set; }
        public string timeStamp { get; set; }
    }

    public class IsvUploadThirdAppTransmitOrderInfoLogRequest : JdRequest<IsvUploadThirdAppTransmitOrderInfoLogResponse>
    {
        public override string ApiName => "jingdong.isv.uploadThirdAppTransmitOrderInfoLog";

        public string userIp { get; set; }
        public string appName { get; set; }
        public string josAppKey { get; set; }
        public string deviceId { get; set; }
        public string userId { get; set; }
        public string orderIds { get; set; }
        public string sendtoUrl { get; set; }
        public string url { get; set; }
        public string timeStamp { get; set; }
    }

    public class IsvUploadDBOperationLogRequest : JdRequest<IsvUploadDBOperationLogResponse>
    {
        public override string ApiName => "jingdong.isv.uploadDBOperationLog";

        public string userIp { get; set; }
        public string appName { get; set; }
        public string josAppKey { get; set; }
        public string deviceId { get; set; }
        public string userId { get; set; }
        public string db { get; set; }
        public string sql { get; set; }
        public string timeStamp { get; set; }
    }

    public class IsvAddisvlogRequest : JdRequest<IsvAddisvlogResponse>
    {
        public override string ApiName => "jingdong.isv.addisvlog";

        public string account { get; set; }
        public string clientIp { get; set; }
        public string operationTime { get; set; }
        public string operationContent { get; set; }
        public string reqjosUrl { get; set; }
        public string touchFiles { get; set; }
        public string touchNumber { get; set; }
        public string useIsvAppkey { get; set; }
    }
}

namespace Jd.Api.Response
{
    public class AreasProvinceGetResponse : JdResponse
    {
        public string baseAreaServiceResponse { get; set; }
    }

    public class AreasCityGetResponse : JdResponse
    {
        public string baseAreaServiceResponse { get; set; }
    }

    public class AreasCountyGetResponse : JdResponse
    {
        public string baseAreaServiceResponse { get; set; }
    }

    public class AreasTownGetResponse : JdResponse
    {
        public string baseAreaServiceResponse { get; set; }
    }

    public class SellerVenderInfoGetResponse : JdResponse
    {
        public string venderInfoResult { get; set; }
    }

    public class VenderShipaddressQueryResponse : JdResponse
    {
        public string returnAddressResult { get; set; }
    }

    public class PopOrderGetRemarkByModifyTimeResponse : JdResponse
    {
        public string getremarkbymodifytimeResult { get; set; }
    }

    /// <summary>
    /// Declares no member of its own, so the order that jingdong.pop.order.get answers with has no
    /// property here to land in, unlike the SDK's response, which carries the order's details.
    /// </summary>
    public class PopOrderGetResponse : JdResponse { }

    public class OrderVenderRemarkUpdateResponse : JdResponse { }

    public class OrderSopOutstorageResponse : JdResponse { }

    public class OrderSopWaybillUpdateResponse : JdResponse { }

    public class DeliveryLogisticsGetResponse : JdResponse { }

    public class WareReadSearchWare4ValidResponse : JdResponse
    {
        public string page { get; set; }
    }

    public class SkuReadSearchSkuListResponse : JdResponse
    {
        public string page { get; set; }
    }

    public class CategoryReadFindAttrsByCategoryIdResponse : JdResponse
    {
        public string categoryAttrs { get; set; }
    }

    public class WareGetResponse : JdResponse
    {
        public string ware { get; set; }
    }

    public class WareSkuGetResponse : JdResponse
    {
        public string sku { get; set; }
    }

    public class WaresListGetResponse : JdResponse
    {
        public string wares { get; set; }
    }

    public class SkuStockUpdateResponse : JdResponse { }

    public class VasSubscribeGetResponse : JdResponse
    {
        public string ArticleUserSubscribe { get; set; }
    }

    public class EtmsWaybillcodeGetResponse : JdResponse
    {
        public string resultInfo { get; set; }
    }

    public class EtmsRangeCheckResponse : JdResponse
    {
        public string resultInfo { get; set; }
    }

    public class LdopWaybillReceiveResponse : JdResponse
    {
        public string receiveorderinfoResult { get; set; }
    }

    public class IsvUploadLoginLogResponse : JdResponse { }

    public class IsvUploadOrderInfoLogResponse : JdResponse { }

    public class IsvUploadThirdAppTransmitOrderInfoLogResponse : JdResponse { }

    public class IsvUploadDBOperationLogResponse : JdResponse { }

    public class IsvAddisvlogResponse : JdResponse { }
}
