/*
 * Describes one carrier to the WlbBase waybill printing flow with fixed codes, a display name and
 * a template name. It reports IsLogistics as true, and ReBuildForm returns the form it is given
 * without changes.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：京东快运（快运）
    /// </summary>
    public class WlbJDKY : WlbBase
    {
        public override string CpCode
        {
            get { return "LE38288910"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_31481205"; }
        }

        public override string Name
        {
            get { return "京东快运"; }
        }

        /// <summary>
        /// A true useTYMB180 selects the .cnt template; false selects the .frx template, here
        /// rptExpressJDKY.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressJDKY.cnt" : "rptExpressJDKY.frx";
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
