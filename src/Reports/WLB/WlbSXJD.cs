/*
 * Supplies one carrier's constant codes, display name and templates to WlbBase. It reports
 * IsLogistics as true, and ReBuildForm returns the form as received.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：顺心捷达（快运）
    /// </summary>
    public class WlbSXJD : WlbBase
    {
        public override string CpCode
        {
            get { return "CP471906"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13484485"; }
        }

        public override string Name
        {
            get { return "顺心捷达"; }
        }

        /// <summary>
        /// A true useTYMB180 selects the .cnt template, and false selects the .frx template.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressSXJD.cnt" : "rptExpressSXJD.frx";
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
