// Stands in for the JD SDK's 京东无界电子面单 (ldop.alpha) requests and responses the JD-alpha print dialog sends:
// the subscribed carriers and branches of a vendor, taking waybill numbers and giving them back.
using Jd.Api.Response;

namespace Jd.Api.Request
{
    public class LdopAlphaProviderSignSuccessRequest : JdRequest<LdopAlphaProviderSignSuccessResponse>
    {
        public override string ApiName => "jingdong.ldop.alpha.provider.sign.success";

        public string vendorCode { get; set; }
    }

    public class LdopAlphaWaybillReceiveRequest : JdRequest<LdopAlphaWaybillReceiveResponse>
    {
        public override string ApiName => "jingdong.ldop.alpha.waybill.receive";

        /// <summary>The waybill request as JSON.</summary>
        public string content { get; set; }
    }

    public class LdopAlphaWaybillUnbindRequest : JdRequest<LdopAlphaWaybillUnbindResponse>
    {
        public override string ApiName => "jingdong.ldop.alpha.waybill.unbind";

        public string content { get; set; }
    }
}

namespace Jd.Api.Response
{
    public class LdopAlphaProviderSignSuccessResponse : JdResponse
    {
        public string resultInfo { get; set; }
    }

    public class LdopAlphaWaybillReceiveResponse : JdResponse
    {
        public string resultInfo { get; set; }
    }

    public class LdopAlphaWaybillUnbindResponse : JdResponse
    {
        public string resultInfo { get; set; }
    }
}
