/*
 * Supplies constant identifiers, a display name and a template pair for one carrier to the WlbBase
 * printing path. The form is returned unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：承诺达特快
    /// </summary>
    public class WlbYTCND : WlbBase
    {
        public override string CpCode
        {
            get { return "CP468398"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13469985"; }
        }

        public override string Name
        {
            get { return "承诺达特快"; }
        }

        /// <summary>
        /// The .cnt file is used when useTYMB180 is true, and the .frx file is used when it is
        /// false.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressYTCND.cnt" : "rptExpressYTCND.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
