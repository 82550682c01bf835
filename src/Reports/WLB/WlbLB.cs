/*
 * Describes one carrier for the WLB express report through its CpCode, display name and template
 * choice. CompanyCode is not overridden, so the base class value applies.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbLB : WlbBase
    {
        public override string CpCode
        {
            get
            {
                return "LB";
            }
        }

        public override string Name
        {
            get
            {
                return "龙邦速递";
            }
        }

        /// <summary>
        /// The flag picks the template: false returns the .frx file and true returns the .cnt file.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (!useTYMB180)
            {
                return "rptExpressLB.frx";
            }
            else
            {
                return "rptExpressLB.cnt";
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
