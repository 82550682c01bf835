/*
 * Supplies one carrier's fixed CpCode, CompanyCode, name and report templates to the WlbBase
 * printing path. The form passes through ReBuildForm unmodified.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：苏宁物流
    /// </summary>
    public class WlbSNWL : WlbBase
    {
        public override string CpCode
        {
            get { return "SNWL"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13452378"; }
        }

        public override string Name
        {
            get { return "苏宁物流"; }
        }

        /// <summary>
        /// With useTYMB180 set, rptExpressSNWL.cnt is used; without it, rptExpressSNWL.frx is used.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressSNWL.cnt" : "rptExpressSNWL.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
