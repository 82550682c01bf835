/*
 * Describes one carrier for the WLB report family with a fixed CpCode, CompanyCode and name. The
 * report template depends on the useTYMB180 flag, and forms pass through unchanged.
 */
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using ThoughtWorks.QRCode.Codec;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbAne56 : WlbBase
    {
        public override string CpCode
        {
            get { return "2608021499_235"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_12017865"; }
        }

        public override string Name
        {
            get { return "安能快递"; }
        }

        /// <summary>
        /// false selects the .frx template, and true selects the .cnt file of the same base name.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if (!useTYMB180)
            {
                return "rptExpressAne56.frx";
            }
            else
            {
                return "rptExpressAne56.cnt";
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
