/*
 * Describes one carrier to the KSBase reporting layer: its fixed codes and name, the shared KS
 * layout, product types read from SFApi.productMap, three payment choices and two optional waybill
 * services. ServiceTypes and PayMethods are resolved once per instance and reused after that.
 * ServiceInfos builds a new list on each read, and ReBuildForm leaves the form unchanged.
 */
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Top.Api.Util;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.Windows.Trans;


namespace Evmenia.DranoNo.Windows.Reports.KS
{
    public class KSSF : KSBase
    {
        /// <summary>
        /// Holds the reference read from SFApi.productMap on first access, so any edit made through
        /// ServiceTypes acts on that same dictionary object.
        /// </summary>
        private Dictionary<string, string> types;
        /// <summary>
        /// Lazily filled cache behind PayMethods.
        /// </summary>
        private Dictionary<string, string> payMethods;
        public override string Code
        {
            get
            {
                return "SF";
            }
        }

        public override string Name
        {
            get
            {
                return "顺丰速递";
            }
        }
        public override string WpCode
        {
            get
            {
                return "SF";
            }
        }
        /// <summary>
        /// Reuses Code, so the carrier and CP codes always match.
        /// </summary>
        public override string CpCode
        {
            get
            {
                return this.Code;
            }
        }

        /// <summary>
        /// Same layout file as KSDBKD.
        /// </summary>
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
                    // If productMap is still null at this point, the field stays null and the next
                    // read tries again.
                    types = SFApi.productMap; 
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
                    // Numbering here is 1 sender, 2 receiver, 3 third party; KSDBKD numbers the
                    // first two the other way round.
                    payMethods["1"] = "寄方付";
                    payMethods["2"] = "收方付(到付)";
                    payMethods["3"] = "第三方付";
                }
                return payMethods;
            }
        }
        /// <summary>
        /// A new list is built on each read. Its order is COD, then insurance, and unlike KSDBKD
        /// there is no freight-collect entry.
        /// </summary>
        public override List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                //代收货款
                business.Required = false;
                business.ServiceCode = "COD";
                business.ServiceName = "代收货款";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "代收金额(单位:分)";
                attr.AttributeType = "number";
                // The rule requires a number of at least 0, and the label gives the unit as fen (1
                // yuan = 100 fen).
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                business.ServiceAttributes.Add(attr);
                list.Add(business);

                //保价
                business = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                business.Required = false;
                business.ServiceCode = "SVC-INSURE";
                business.ServiceName = "保价";
                business.ServiceAttributes = new List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attr = new Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attr.AttributeCode = "value";
                attr.AttributeName = "保价金额(单位:分)";
                attr.AttributeType = "number";
                attr.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                business.ServiceAttributes.Add(attr);
                // Insurance uses the same one-attribute "value" shape and fen unit as COD.
                list.Add(business);




                return list;
            }
        }
        public override Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form)
        {
            
            // The form is returned as it is.
            return form;
        }
    }
}
