/*
 * Describes one courier for the PDD report family, using the shared rptExpressPdd.xml layout and
 * returning forms unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD {
    public class PDDJTSD : PDDBase {
        public override string Code {
            get {
                return "LB";
            }
        }

        public override string Name {
            get {
                return "极兔速递";
            }
        }

        public override string WpCode {
            get {
                return "JTSD";
            }
        }

        /// <summary>
        /// CpCode reuses Code, so it yields "LB", while WpCode yields "JTSD"; the two codes are
        /// different strings.
        /// </summary>
        public override string CpCode {
            get {
                return this.Code;
            }
        }

        public override string GetReportFile() {
            return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form) {
            return form;
        }
    }
}
