/*
 * Describes one courier for the DY report family by overriding DYBase with fixed codes, a display
 * name, the report layout file, an empty service-type table and a list of optional value-added
 * services. ReBuildForm passes the form through unchanged. CpCode reuses Code, so both yield
 * "HTKY", while WpCode returns a different string.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.DY {
    public class DYHTKY : DYBase {
        /// <summary>
        /// Created on the first read of ServiceTypes and kept for the life of the instance. Every
        /// read returns the same dictionary, so entries a caller adds stay visible to later reads.
        /// </summary>
        private Dictionary<string, string> types = null;

        public override string Code {
            get {
                return "HTKY";
            }
        }

        public override string Name {
            get {
                return "百世快递";
            }
        }

        public override string WpCode {
            get {
                return "huitongkuaidi";
            }
        }

        public override string CpCode {
            get {
                return this.Code;
            }
        }

        public override string GetReportFile() {
            return "rptExpressDy.xml";
        }

        public override Dictionary<string, string> ServiceTypes {
            get {
                if (types == null) {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }

        /// <summary>
        /// Builds a new list with three services on every read, so changes a caller makes to the
        /// returned objects are lost on the next read.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos {
            get {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();

                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain service = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                // Required is false on all three services, so each one is offered but not
                // demanded. The two amount attributes state their unit, 分, in AttributeName.
                service.Required = false;
                service.ServiceCode = "SVC-INSURE";
                service.ServiceName = "保价服务";
                service.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attribute.AttributeCode = "value";
                attribute.AttributeName = "保价金额(单位:分)";
                attribute.AttributeType = "number";
                // TypeDesc is a JSON constraint string describing a required number with a minimum
                // of 0.
                attribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                service.ServiceAttributes.Add(attribute);
                list.Add(service);

                service = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-COD";
                service.ServiceName = "代收货款";
                service.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                attribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attribute.AttributeCode = "value";
                attribute.AttributeName = "代收金额(单位:分)";
                attribute.AttributeType = "number";
                attribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                service.ServiceAttributes.Add(attribute);
                list.Add(service);

                service = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-WBHOMEDELIVERY";
                service.ServiceName = "音尊达";
                service.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                // The third service's attribute is a string with no TypeDesc, unlike the two
                // amount attributes; its name tells the user the box may be left empty.
                attribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attribute.AttributeCode = "value";
                attribute.AttributeName = "音尊达(文本框空着就可以)";
                attribute.AttributeType = "string";
                service.ServiceAttributes.Add(attribute);
                list.Add(service);

                return list;
            }
        }

        /// <summary>
        /// Returns the same form object untouched, with no courier-specific adjustment.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form) {
            return form;
        }
    }
}
