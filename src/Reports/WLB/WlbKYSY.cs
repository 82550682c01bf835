/*
 * Describes one carrier to the WlbBase printing flow with a fixed CpCode, CompanyCode, display
 * name and template pair. ReBuildForm hands the form back untouched, so the caller's data is
 * printed as built.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：跨越速运
    /// </summary>
    public class WlbKYSY : WlbBase
    {
        public override string CpCode
        {
            get { return "CN7000001003751"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13211725"; }
        }

        public override string Name
        {
            get { return "跨越速运"; }
        }

        /// <summary>
        /// A true flag yields rptExpressKYSY.cnt; false yields rptExpressKYSY.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressKYSY.cnt" : "rptExpressKYSY.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
