/*
 * Supplies this carrier's CpCode, name and templates to WlbBase and leaves forms unchanged.
 * CompanyCode is not overridden here, so WlbBase's value applies.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：中通快递
    /// </summary>
    public class WlbZTO : WlbBase
    {
        public override string CpCode
        {
            get { return "ZTO"; }
        }

        public override string Name
        {
            get { return "中通快递"; }
        }

        /// <summary>
        /// A true flag gives rptExpressZto.cnt; false gives rptExpressZto.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressZto.cnt" : "rptExpressZto.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
