/*
 * Describes the POSTB carrier for the DY report family. Code doubles as the carrier code, WpCode
 * gives a separate identifier, and the printout uses the shared DY express layout. One optional
 * value-added service is offered: insurance, with a single numeric attribute for the insured
 * amount in fen, minimum 0. ReBuildForm leaves forms untouched.
 */
using System.Collections.Generic;
using Top.Api.Response;
using System.Windows.Forms;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.DY
{
    public class DYPOSTB : DYBase
    {
        /// <summary>
        /// Created lazily by ServiceTypes and then kept, so entries callers add persist for this
        /// instance.
        /// </summary>
        private Dictionary<string,string> types;
        public override string Code
        {
            get
            {
                return "POSTB";
            }
           
        }
        public override string Name
        {
            get
            {
                return "邮政快递包裹";
            }
          
        }
        public override string WpCode
        {
            get
            {
                return "youzhengguonei";
            }
           
        }
        /// <summary>
        /// Returns Code, so the carrier code sent with waybill requests always matches the report
        /// code.
        /// </summary>
        public override string CpCode
        {
            get
            {
                return Code;
            }
            
        }
        public override string GetReportFile()
        {
            return "rptExpressDy.xml";
        }


        /// <summary>
        /// Starts empty: this carrier defines no service types of its own.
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

        /// <summary>
        /// Builds a new list on every read, so callers may change it without affecting later reads.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos
        {
            get
            {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                {
                    CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain service = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                    service.Required = false;
                    service.ServiceCode = "SVC-INSURE";
                    service.ServiceName = "保价服务";
                    service.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                    CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain at = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                    at.AttributeCode = "value";
                    at.AttributeName = "保价金额(单位:分)";
                    at.AttributeType = "number";
                    // Constraints for the attribute as JSON text: a required number no lower than
                    // 0.
                    at.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                    service.ServiceAttributes.Add(at);
                    list.Add(service);
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the same form object, unchanged.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
