/*
 * Describes one distributor-type carrier for the WLB report family, with fixed CP and company
 * codes and a form that passes through unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB {
    public class WlbPADTF : WlbBase {
        public override string CpCode {
            get {
                return "CP446881";
            }
        }

        public override string CompanyCode {
            get {
                return "DISTRIBUTOR_13468071";
            }
        }

        public override string Name {
            get {
                return "平安达腾飞";
            }
        }

        /// <summary>
        /// Chooses the layout by the flag: false gives rptExpressPADTF.frx and true gives
        /// rptExpressPADTF.cnt.
        /// </summary>
        public override string GetReportFile(bool useTYMB180) {
            if (!useTYMB180) {
                return "rptExpressPADTF.frx";
            }
            return "rptExpressPADTF.cnt";
        }

        /// <summary>
        /// Returns true, declaring that a shipment for this carrier may span several packages.
        /// </summary>
        public override bool MultiPackagesShipment {
            get {
                return true;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form) {
            return form;
        }
    }
}
