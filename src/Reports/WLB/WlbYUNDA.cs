/*
 * Describes one express carrier for the WlbBase printing scheme: a fixed carrier code, a display
 * name and a choice between two print templates.
 */
using System.Windows.Forms;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.Windows.Entities;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 韵达快递
    /// </summary>
    public class WlbYUNDA : WlbBase
    {
        public override string CpCode
        {
            get { return "YUNDA"; }
        }

        public override string Name
        {
            get { return "韵达快递"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            // False picks the .frx template and true picks the .cnt one.
            if (!useTYMB180)
            {
                return "rptExpressYunda.frx";
            }
            else
            {
                return "rptExpressYunda.cnt";
            }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            // Returns the same instance unchanged, so this carrier adds or alters no fields.
            return form;
        }

    }
}
