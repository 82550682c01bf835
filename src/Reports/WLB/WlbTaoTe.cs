/*
 * Describes one carrier to WlbBase with a fixed CpCode, CompanyCode, name and template names.
 * ReBuildForm performs no changes and returns the same form.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：淘特速递
    /// </summary>
    public class WlbTaoTe : WlbBase
    {
        public override string CpCode
        {
            get { return "CN7000001003876"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_30452995"; }
        }

        public override string Name
        {
            get { return "淘特速递"; }
        }

        /// <summary>
        /// A true useTYMB180 picks rptExpressTaoTe.cnt; false picks rptExpressTaoTe.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressTaoTe.cnt" : "rptExpressTaoTe.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
