/*
 * Describes one postal parcel service for the XHS report family: fixed codes, the
 * rptExpressXhs.xml layout, an empty service-type table, two pay methods and one optional
 * insurance service. CpCode reuses Code ("POSTB"), and ReBuildForm returns the form unchanged.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.XHS {
    public class XHSPOSTB : XHSBase {
        private Dictionary<string, string> types = null;
        private Dictionary<string, string> payMethods = null;

        public override string Code {
            get {
                return "POSTB";
            }
        }

        public override string Name {
            get {
                return "邮政快递包裹";
            }
        }

        public override string WpCode {
            get {
                return "youzhengguonei";
            }
        }

        public override string CpCode {
            get {
                return this.Code;
            }
        }

        public override string GetReportFile() {
            return "rptExpressXhs.xml";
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
        /// Fills the table only when it is first created, mapping key "1" to 寄付 and key "2" to 到付.
        /// Later reads return the same dictionary, so if a caller removes these entries they are
        /// not restored.
        /// </summary>
        public override Dictionary<string, string> PayMethods {
            get {
                if (payMethods == null) {
                    payMethods = new Dictionary<string, string>();
                    payMethods["1"] = "寄付";
                    payMethods["2"] = "到付";
                }
                return payMethods;
            }
        }

        /// <summary>
        /// Builds a fresh one-item list on each read. The single service is optional, and its one
        /// attribute, code "value", is labelled in 元, whereas DYHTKY labels its amounts in 分.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos {
            get {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain service = new CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain();
                service.Required = false;
                service.ServiceCode = "SVC-INSURE";
                service.ServiceName = "保价";
                service.ServiceAttributes = new List<CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain>();
                CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain attribute = new CainiaoWaybillIiSearchResponse.ServiceAttributeDtoDomain();
                attribute.AttributeCode = "value";
                attribute.AttributeName = "保价金额(单位:元)";
                attribute.AttributeType = "number";
                // The constraint string marks the value as a required number no lower than 0.
                attribute.TypeDesc = "{\"min\":0,\"required\":true,\"type\":\"number\"}";
                service.ServiceAttributes.Add(attribute);
                list.Add(service);
                return list;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form) {
            return form;
        }
    }
}
