/*
 * Report template for the EYB carrier code: it chooses its report file by the given flag and
 * returns the form unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbEYB : WlbBase
    {
        public override string CpCode => "EYB";

        public override string Name => "邮政电商标快";

        public override string GetReportFile(bool useTYMB180)
        {
            // The flag selects between the .frx and .cnt files of the same report name.
            if (!useTYMB180) return "rptExpressEms.frx";
            return "rptExpressEms.cnt";
        }

        public override Entities.ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
