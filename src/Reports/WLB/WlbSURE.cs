/*
 * Gives WlbBase this carrier's CpCode, name and template names, and returns forms unchanged.
 * CompanyCode is not overridden, so WlbBase's value applies.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：速尔快递
    /// </summary>
    public class WlbSURE : WlbBase
    {
        public override string CpCode
        {
            get { return "SURE"; }
        }

        public override string Name
        {
            get { return "速尔快递"; }
        }

        /// <summary>
        /// A true useTYMB180 gives rptExpressSure.cnt; false gives rptExpressSure.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressSure.cnt" : "rptExpressSure.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
