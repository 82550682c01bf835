// The web-service proxy for the UC (优速) e-waybill service OrderInfService, generated from its WSDL as the Web
// Reference "UCExpressService": each call is a SOAP request to the URL in
// the setting 银狐库存管理_UCExpressService_OrderInfService and returns the service's answer text.
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Evmenia.DranoNo.Windows.UCExpressService
{
    [WebServiceBinding(Name = "OrderInfServiceSoapBinding")]
    public class OrderInfService : SoapHttpClientProtocol
    {
        public OrderInfService()
        {
            Url = Properties.Settings.Default.银狐库存管理_UCExpressService_OrderInfService;
        }

        [SoapDocumentMethod]
        public string OrderInfoPush(string customerId, string validateCode, string jsonBody, string dataType, string charset)
        {
            return (string)Invoke("OrderInfoPush", new object[] { customerId, validateCode, jsonBody, dataType, charset })[0];
        }

        [SoapDocumentMethod]
        public string OrderInfoCancel(string customerId, string validateCode, string jsonBody, string dataType, string charset)
        {
            return (string)Invoke("OrderInfoCancel", new object[] { customerId, validateCode, jsonBody, dataType, charset })[0];
        }

        [SoapDocumentMethod]
        public string OrderInfoSearch(string customerId, string validateCode, string jsonBody, string dataType, string charset)
        {
            return (string)Invoke("OrderInfoSearch", new object[] { customerId, validateCode, jsonBody, dataType, charset })[0];
        }

        [SoapDocumentMethod]
        public string OrderInfoEdit(string customerId, string validateCode, string jsonBody, string dataType, string charset)
        {
            return (string)Invoke("OrderInfoEdit", new object[] { customerId, validateCode, jsonBody, dataType, charset })[0];
        }
    }
}
