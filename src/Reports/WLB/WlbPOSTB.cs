/*
 * Supplies the carrier code, display name and report template names for the postal parcel carrier,
 * and returns the form unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbPOSTB : WlbBase
    {
        public override string CpCode
        {
            get { return "POSTB"; }
        }

        public override string Name
        {
            get { return "邮政快递包裹"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            // True selects the .cnt template, false the .frx one.
            return useTYMB180 ? "rptExpressPost.cnt" : "rptExpressPost.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
