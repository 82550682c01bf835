// Stands in for the TOP SDK's logistics company, logistics partner and distribution order requests
// (taobao.logistics.companies.get, taobao.logistics.partners.get, taobao.fenxiao.orders.get) the order window uses.
using System.Collections.Generic;
using Top.Api.Domain;
using Top.Api.Response;

namespace Top.Api.Request
{
    /// <summary>
    /// Only the parameter is declared here. The SDK class also overrides GetApiName, GetParameters
    /// and Validate itself.
    /// </summary>
    public class LogisticsCompaniesGetRequest : BaseTopRequest<LogisticsCompaniesGetResponse>
    {
        public string Fields { get; set; }
    }

    public class LogisticsPartnersGetRequest : BaseTopRequest<LogisticsPartnersGetResponse>
    {
        public string ServiceType { get; set; }
        public string TargetId { get; set; }
    }

    public class FenxiaoOrdersGetRequest : BaseTopRequest<FenxiaoOrdersGetResponse>
    {
        public long? PurchaseOrderId { get; set; }
    }
}

namespace Top.Api.Response
{
    public class LogisticsCompaniesGetResponse : TopResponse
    {
        public List<LogisticsCompany> LogisticsCompanies { get; set; }
    }

    public class LogisticsPartnersGetResponse : TopResponse
    {
        public List<LogisticsPartner> LogisticsPartners { get; set; }
    }
}

namespace Top.Api.Domain
{
    public class PartnerDetail
    {
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
    }
}
