/*
 * Plain data holder for one order's waybill reply: identifiers, an error text, timing, route and
 * sort-center fields, and two hide flags. It has no logic of its own, so nothing ties the error
 * text to the other fields.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 京东快递下单（ldop.waybill.receive）返回的面单信息，按订单号保存待打印
    /// </summary>
    public class JDKDOrderResponse
    {
        public string orderId { get; set; }
        public string deliveryId { get; set; }
        public string error { get; set; }
        public string promiseTimeType { get; set; }
        public string collectionMoney { get; set; }
        public int aging { get; set; }
        public string agingName { get; set; }
        public string road { get; set; }
        public string slideNo { get; set; }
        public int siteId { get; set; }
        public string siteName { get; set; }
        public int siteType { get; set; }
        public int sourceSortCenterId { get; set; }
        public string sourceSortCenterName { get; set; }
        public string sourceCrossCode { get; set; }
        public string sourceTabletrolleyCode { get; set; }
        public int targetSortCenterId { get; set; }
        public string targetSortCenterName { get; set; }
        public string targetTabletrolleyCode { get; set; }
        /// <summary>
        /// This and isHideContractNumbers are ints, not bools, so they keep whatever number the
        /// reply carried.
        /// </summary>
        public int isHideName { get; set; }
        public int isHideContractNumbers { get; set; }
    }
}
