/*
 * Gives WlbBase this carrier's CpCode, name and template pair, and returns forms unchanged.
 * CompanyCode is inherited from WlbBase.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：宅急送
    /// </summary>
    public class WlbZJS : WlbBase
    {
        public override string CpCode
        {
            get { return "ZJS"; }
        }

        public override string Name
        {
            get { return "宅急送"; }
        }

        /// <summary>
        /// A true useTYMB180 selects rptExpressZjs.cnt; false selects rptExpressZjs.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressZjs.cnt" : "rptExpressZjs.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
