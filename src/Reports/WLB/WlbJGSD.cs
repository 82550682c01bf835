/*
 * Describes one carrier for the WLB express report through its codes, display name and template
 * choice. It also switches on multi-package shipment. ReBuildForm returns the form unchanged.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbJGSD : WlbBase
    {
        public override string CpCode
        {
            get
            {
                return "CP449455";
            }
        }

        public override string CompanyCode
        {
            get
            {
                return "DISTRIBUTOR_13462882";
            }
        }

        public override string Name
        {
            get
            {
                return "京广速递";
            }
        }

        /// <summary>
        /// The flag picks the template: false returns the .frx file and true returns the .cnt file
        /// with the same base name.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (!useTYMB180)
            {
                return "rptExpressJGSD.frx";
            }
            else
            {
                return "rptExpressJGSD.cnt";
            }
        }
        
        /// <summary>
        /// Overridden to true. The other WLB carriers shown here keep whatever the base class
        /// returns.
        /// </summary>
        public override bool MultiPackagesShipment
        {
            get
            {
                return true;
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
