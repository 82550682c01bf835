/*
 * Describes one courier for the WX report family with the rptExpressWx.xml layout, no service
 * types, no pay methods and no value-added services. Forms pass through unchanged, and CpCode
 * reuses Code, so both yield "YTO".
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;
using Top.Api.Response;

namespace Evmenia.DranoNo.Windows.Reports.WX {
    public class WXYTO : WXBase {
        /// <summary>
        /// Each dictionary is created empty on the first read of its property and then reused by
        /// the instance, so entries a caller adds persist across reads.
        /// </summary>
        private Dictionary<string, string> types = null;
        private Dictionary<string, string> payMethods = null;

        public override string Code {
            get {
                return "YTO";
            }
        }

        public override string Name {
            get {
                return "圆通速递";
            }
        }

        public override string WpCode {
            get {
                return "YTO";
            }
        }

        public override string CpCode {
            get {
                return this.Code;
            }
        }

        public override string GetReportFile() {
            return "rptExpressWx.xml";
        }

        public override Dictionary<string, string> ServiceTypes {
            get {
                if (types == null) {
                    types = new Dictionary<string, string>();
                }
                return types;
            }
        }

        public override Dictionary<string, string> PayMethods {
            get {
                if (payMethods == null) {
                    payMethods = new Dictionary<string, string>();
                }
                return payMethods;
            }
        }

        /// <summary>
        /// Returns a new empty list on each read, so anything a caller adds is dropped by the next
        /// read.
        /// </summary>
        public override List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos {
            get {
                List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> list = new List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain>();
                return list;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form) {
            return form;
        }
    }
}
