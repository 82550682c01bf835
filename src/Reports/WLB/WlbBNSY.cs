/*
 * Describes one carrier for the WLB express report through its CpCode, CompanyCode, display name
 * and template choice. ReBuildForm passes the form back unchanged.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbBNSY : WlbBase
    {
        public override string CpCode
        {
            get
            {
                return "LE43020550";
            }
        }

        public override string CompanyCode
        {
            get
            {
                return "DISTRIBUTOR_31595153";
            }
        }

        public override string Name
        {
            get
            {
                return "笨鸟速运";
            }
        }
        /// <summary>
        /// The flag chooses the template: false gives the .frx file and true gives the .cnt file
        /// with the same base name.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (!useTYMB180)
            {
                return "rptExpressBNSY.frx";
            }
            else
            {
                return "rptExpressBNSY.cnt";
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
