/*
 * Registers one carrier with WlbBase through constant codes, a display name and a template pair.
 * It reports IsLogistics as true and leaves the form unchanged in ReBuildForm.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：申通快运（快运）
    /// </summary>
    public class WlbSTKY : WlbBase
    {
        public override string CpCode
        {
            get { return "CN7000001028572"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13509344"; }
        }

        public override string Name
        {
            get { return "申通快运"; }
        }

        /// <summary>
        /// The .cnt template is chosen when useTYMB180 is true; otherwise the .frx template is
        /// chosen.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressSTKY.cnt" : "rptExpressSTKY.frx";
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
