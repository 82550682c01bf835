/*
 * Describes one carrier for the KS express report: its fixed identifiers, display name and print
 * template, and the optional services its waybills offer. ServiceTypes and PayMethods start empty
 * and are cached per instance. ServiceInfos is rebuilt on every read. ReBuildForm returns the
 * given form unchanged.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.KS
{
    public class KSYTO : KSBase
    {
        public override string Code
        {
            get { return "YTO"; }
        }

        public override string Name
        {
            get { return "圆通速递"; }
        }

        public override string WpCode
        {
            get { return "YTO"; }
        }

        /// <summary>
        /// Returns Code, so CpCode always equals Code.
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }

        /// <summary>
        /// This template is shared with the other KS carriers shown here.
        /// </summary>
        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }
        private Dictionary<string, string> types;
        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                // Created on first read and cached, so this never returns null, and entries added
                // by a caller stay on this instance.
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }
        private Dictionary<string, string> payMethods;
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
        /// Each read returns a new three-entry list in the order cash on delivery, freight collect,
        /// insurance, so edits by a caller are not kept.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> serviceInfos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain item;
                item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // The service is optional, but TypeDesc makes its "value" attribute a required
                // number of at least 0. Amounts are in fen: for example 1999 means 19.99 yuan.
                item.Required = false;
                item.ServiceCode = "COD";
                item.ServiceName = "代收货款";
                item.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain serviceAttribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                serviceAttribute.AttributeCode = "value";
                serviceAttribute.AttributeName = "代收金额(单位:分)";
                serviceAttribute.AttributeType = "number";
                serviceAttribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(serviceAttribute);
                serviceInfos.Add(item);

                item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                // Freight collect is keyed "toPayment" for this carrier, where the other KS
                // carriers shown use FREIGHT_COLLECT. Code that matches services by ServiceCode
                // must allow for this.
                item.ServiceCode = "toPayment";
                item.ServiceName = "运费到付";
                item.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                serviceAttribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                serviceAttribute.AttributeCode = "value";
                serviceAttribute.AttributeName = "运费金额(单位:分)";
                serviceAttribute.AttributeType = "number";
                serviceAttribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(serviceAttribute);
                serviceInfos.Add(item);

                item = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                item.Required = false;
                item.ServiceCode = "SVC-INSURE";
                item.ServiceName = "保价";
                item.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                serviceAttribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                serviceAttribute.AttributeCode = "value";
                serviceAttribute.AttributeName = "保价金额(单位:分)";
                serviceAttribute.AttributeType = "number";
                serviceAttribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                item.ServiceAttributes.Add(serviceAttribute);
                serviceInfos.Add(item);

                return serviceInfos;
            }
        }

        /// <summary>
        /// The same form instance is returned with no carrier-specific edits.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
