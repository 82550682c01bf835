/*
 * Describes one freight carrier for the PDD report family. Code, WpCode and CpCode all return
 * "BESTQJT", the layout file is rptExpressPdd.xml, and ReBuildForm returns the form unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD {
    public class PDDBSKY : PDDBase {
        public override string Code {
            get {
                return "BESTQJT";
            }
        }

        public override string Name {
            get {
                return "百世快运";
            }
        }

        public override string WpCode {
            get {
                return "BESTQJT";
            }
        }

        public override string CpCode {
            get {
                return "BESTQJT";
            }
        }

        public override string GetReportFile() {
            return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form) {
            return form;
        }

        /// <summary>
        /// Overrides IsLogistics to true, which sets the logistics flag on this carrier for any
        /// PDDBase code that reads it.
        /// </summary>
        public override bool IsLogistics {
            get {
                return true;
            }
        }
    }
}
