// Stands in for the BEST (百世) e-waybill SDK (EbillSdk): a request's business data goes as JSON in the form
// field bizData, signed with the partner's password, to the URL the client is given; the JSON answer fills the
// response and, for a print request, a PrintResponse.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using EbillSdk.Request;
using EbillSdk.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EbillSdk.Client
{
    public interface IEbillClient
    {
        IEbillResponse DoExecute(IEbillRequest request);
    }

    public class DefaultEbillClient : IEbillClient
    {
        private readonly string url;
        private readonly string partnerId;
        private readonly string password;

        public DefaultEbillClient(string url, string partnerId, string password)
        {
            this.url = url;
            this.partnerId = partnerId;
            this.password = password;
        }

        public IEbillResponse DoExecute(IEbillRequest request)
        {
            EbillRequest req = (EbillRequest)request;
            string bizData = JsonConvert.SerializeObject(req.Data);
            string sign;
            using (MD5 md5 = MD5.Create())
            {
                sign = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(bizData + password))).Replace("-", "").ToLower();
            }
            Dictionary<string, string> form = new Dictionary<string, string>(req.Params);
            form["partnerID"] = partnerId;
            form["serviceType"] = req.ServiceType;
            form["bizData"] = bizData;
            form["sign"] = sign;
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> p in form)
            {
                body.Append(body.Length == 0 ? "" : "&").Append(p.Key).Append('=').Append(HttpUtility.UrlEncode(p.Value, Encoding.UTF8));
            }
            string text;
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded; charset=UTF-8";
                text = client.UploadString(url, body.ToString());
            }
            JObject json = JObject.Parse(text);
            EbillResponse response = new EbillResponse();
            response.ResponseContent = text;
            response.IsSuccess = "SUCCESS".Equals((string)json["result"], StringComparison.OrdinalIgnoreCase);
            response.ErrorCode = (string)json["errorCode"];
            response.ErrorDesc = (string)json["errorDescription"];
            if (req.ResponseType != null)
            {
                response.ResponseObject = json.ToObject(req.ResponseType);
            }
            return response;
        }
    }
}

namespace EbillSdk.Request
{
    public interface IEbillRequest
    {
        IDictionary<string, string> Params { get; }

        void SetBizDataObject(object bizData);
    }

    public abstract class EbillRequest : IEbillRequest
    {
        public IDictionary<string, string> Params { get; } = new Dictionary<string, string>();

        internal object Data { get; private set; }

        internal abstract string ServiceType { get; }

        internal virtual Type ResponseType => null;

        public void SetBizDataObject(object bizData)
        {
            Data = bizData;
        }
    }

    public class EbillPrintRequest : EbillRequest
    {
        internal override string ServiceType => "BillPrintRequest";

        internal override Type ResponseType => typeof(EbillSdk.BizData.Response.PrintResponse);
    }

    public class PrintDeliveryCancelRequest : EbillRequest
    {
        internal override string ServiceType => "PrintDeliveryCancel";
    }
}

namespace EbillSdk.Response
{
    public interface IEbillResponse
    {
        bool IsSuccess { get; }
        string ErrorCode { get; }
        string ErrorDesc { get; }
        string ResponseContent { get; }
        object ResponseObject { get; }
    }

    internal class EbillResponse : IEbillResponse
    {
        public bool IsSuccess { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorDesc { get; set; }
        public string ResponseContent { get; set; }
        public object ResponseObject { get; set; }
    }
}

namespace EbillSdk.BizData.Request
{
    public class PrintRequest
    {
        public string deliveryConfirm { get; set; }
        public List<PrintDetail> EDIPrintDetailList { get; set; }
    }

    public class BillCodeFeedbackRequest
    {
        public List<PrintDetail> createPrintFeedbackList { get; set; }
    }

    public class PrintDetail
    {
        public string txLogisticID { get; set; }
        public string mailNo { get; set; }
        public string sendMan { get; set; }
        public string sendManPhone { get; set; }
        public string sendManAddress { get; set; }
        public string sendProvince { get; set; }
        public string sendCity { get; set; }
        public string sendCounty { get; set; }
        public string receiveMan { get; set; }
        public string receiveManPhone { get; set; }
        public string receiveManAddress { get; set; }
        public string receiveProvince { get; set; }
        public string receiveCity { get; set; }
        public string receiveCounty { get; set; }
        public string itemName { get; set; }
        public double itemWeight { get; set; }
        public long itemCount { get; set; }
        public string remark { get; set; }
    }
}

namespace EbillSdk.BizData.Response
{
    public class PrintResponse
    {
        public string result { get; set; }
        public List<PrintDetail> EDIPrintDetailList { get; set; }
    }

    public class PrintDetail
    {
        public string mailNo { get; set; }
        public string markDestination { get; set; }
        public string pkgCode { get; set; }
        public string billProvideSiteCode { get; set; }
        public string billProvideSiteName { get; set; }
        public string sortingCode { get; set; }
    }
}
