/*
 * Describes one carrier for the KS report family: code, waybill code and carrier code all resolve
 * to YUNDA, printing uses one fixed report file, and the form passes through unchanged.
 * ServiceTypes and PayMethods are built once per instance and then reused, while ServiceInfos
 * builds a fresh list of three optional value-added services on every read.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Jayrock.Json;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Reports.JDAlpha;

namespace Evmenia.DranoNo.Windows.Reports.KS
{
    public class KSYUNDA : KSBase
    {
        /// <summary>
        /// Lazy caches; the same dictionary instance is returned on every later read, so changes
        /// made by callers persist for this object.
        /// </summary>
        private Dictionary<string, string> types = null;
        private Dictionary<string, string> payMethods = null;
        public override string Code
        {
            get { return "YUNDA"; }
        }

        public override string Name
        {
            get { return "韵达快递"; }
        }

        public override string WpCode
        {
            get { return "YUNDA"; }
        }

        /// <summary>
        /// CpCode follows Code, so changing Code also changes it.
        /// </summary>
        public override string CpCode
        {
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressKs.xml";
        }

        public override Dictionary<string, string> ServiceTypes
        {
            get
            {
                if (types == null)
                {
                    types = new Dictionary<string, string>();
                    // Only one service type key, PT, is offered.
                    types["PT"] = "普通快递";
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
                    // Stays empty, so no pay methods are offered for this carrier.
                    payMethods = new Dictionary<string, string>();
                }

                return payMethods;
            }
        }

        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                // A new list is built on each read, so a caller can change it without affecting
                // later reads.
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> infos = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain info5 = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // Each entry is optional (Required false) and carries one attribute, value, whose
                // TypeDesc JSON marks it as a required number no lower than 0; the attribute names
                // give amounts in 分.
                info5.Required = false;
                info5.ServiceCode = "COD";
                info5.ServiceName = "代收货款";
                info5.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                var attr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "代收金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                info5.ServiceAttributes.Add(attr);
                infos.Add(info5);

                // info5 and attr are only reused as variables; each service gets newly created
                // objects, so the entries share no state.
                info5 = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                info5.Required = false;
                info5.ServiceCode = "DF";
                info5.ServiceName = "运费到付";
                info5.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "运费金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                info5.ServiceAttributes.Add(attr);
                infos.Add(info5);

                info5 = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                info5.Required = false;
                info5.ServiceCode = "INSURED";
                info5.ServiceName = "保价";
                info5.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "保价金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                info5.ServiceAttributes.Add(attr);
                infos.Add(info5);

                return infos;

            }
        }
        /// <summary>
        /// No carrier-specific changes are made; the same form object is returned.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            
            return form;
        }
    }
    
}
