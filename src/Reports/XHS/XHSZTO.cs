/*
 * Describes one express carrier for a platform's waybill printing: its codes, its report layout
 * file and the value-added services a waybill may request. ServiceTypes and PayMethods are empty
 * dictionaries created lazily and cached per instance, while ServiceInfos rebuilds its service
 * list on every read. ReBuildForm returns the form unchanged. CpCode reuses Code, so it is the
 * uppercase ZTO while WpCode is the lowercase zto.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.XHS
{
    public class XHSZTO : XHSBase
    {
        private Dictionary<string, string> types;
        private Dictionary<string, string> payMethods;

        public override string Code => "ZTO";

        public override string Name => "中通快递";

        public override string WpCode => "zto";

        public override string CpCode => Code;

        public override string GetReportFile()
        {
            return "rptExpressXhs.xml";
        }

        /// <summary>
        /// Built once per instance on first read and returned unchanged afterwards, so entries a
        /// caller adds remain.
        /// </summary>
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }

        public override Dictionary<string, string> PayMethods
        {
            get
            {
                if (payMethods == null)
                {
                    payMethods = new Dictionary<string, string>();
                }
                return payMethods;
            }
        }

        /// <summary>
        /// Returns a fresh list of seven optional services on each read, so callers may edit it
        /// without affecting later reads. Every service has Required set to false and exactly one
        /// attribute whose code is value. The insurance attribute takes a number; the other six
        /// take a boolean.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();

                service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-INSURE";
                service.ServiceName = "保价";
                service.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();

                // The insured amount, in yuan by its label. TypeDesc is a JSON rule saying the
                // value is a required number with a minimum of 0.
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "保价金额(单位:元)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                service.ServiceAttributes.Add(attr);
                list.Add(service);

                service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-VIP";
                service.ServiceName = "中通标快VIP";
                service.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();

                // Boolean attributes carry no TypeDesc, so the insurance amount is the only one
                // with a validation rule.
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "中通标快VIP";
                attr.AttributeType = "boolean";
                service.ServiceAttributes.Add(attr);
                list.Add(service);


                // SVC-TIMING-HIGH here and SVC-TIMING-STANDARD below follow the same
                // single-boolean pattern. A new service is added by copying one block and
                // appending it to list.
                service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-TIMING-HIGH";
                service.ServiceName = "特快飞快";
                service.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "特快飞快";
                attr.AttributeType = "boolean";
                service.ServiceAttributes.Add(attr);
                list.Add(service);

                service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-TIMING-STANDARD";
                service.ServiceName = "中通好快";
                service.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "中通好快";
                attr.AttributeType = "boolean";
                service.ServiceAttributes.Add(attr);
                list.Add(service);

                // STAR-CITY and STAR-COLD use the STAR- prefix rather than SVC-, while the last
                // service is SVC-STAR. The codes are not derived from the names, so each must be
                // kept exactly as written.
                service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "STAR-CITY";
                service.ServiceName = "同城";
                service.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "同城";
                attr.AttributeType = "boolean";
                service.ServiceAttributes.Add(attr);
                list.Add(service);

                service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "STAR-COLD";
                service.ServiceName = "冷链";
                service.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "冷链";
                attr.AttributeType = "boolean";
                service.ServiceAttributes.Add(attr);
                list.Add(service);

                service = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-STAR";
                service.ServiceName = "星联";
                service.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "星联";
                attr.AttributeType = "boolean";
                service.ServiceAttributes.Add(attr);
                list.Add(service);

                // The list keeps the order in which services were added, with insurance first and
                // SVC-STAR last.
                return list;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
