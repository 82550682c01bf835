/*
 * Registers one carrier with WlbBase through fixed codes, a name and templates. It reports
 * IsLogistics as true, and ReBuildForm leaves the form as it was given.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：韵达快运（快运）
    /// </summary>
    public class WlbYUNDAKY : WlbBase
    {
        public override string CpCode
        {
            get { return "CN7000001021040"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13421750"; }
        }

        public override string Name
        {
            get { return "韵达快运"; }
        }

        /// <summary>
        /// A true flag returns rptExpressYUNDAKY.cnt; false returns rptExpressYUNDAKY.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressYUNDAKY.cnt" : "rptExpressYUNDAKY.frx";
        }

        public override bool IsLogistics
        {
            get { return true; }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
