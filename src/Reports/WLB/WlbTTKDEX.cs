/*
 * Provides this carrier's CpCode, name and template pair to the WlbBase flow, and passes forms
 * through unchanged. CompanyCode comes from WlbBase because it is not overridden here.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：天天快递
    /// </summary>
    public class WlbTTKDEX : WlbBase
    {
        public override string CpCode
        {
            get { return "TTKDEX"; }
        }

        public override string Name
        {
            get { return "天天快递"; }
        }

        /// <summary>
        /// A true flag returns rptExpressTtkd.cnt; false returns rptExpressTtkd.frx.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressTtkd.cnt" : "rptExpressTtkd.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
