using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using FastReport;
using Evmenia.DranoNo.Windows;
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.DataProviders;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// Carrier profile for the code QFKD. It supplies the display name, picks the .cnt report file
    /// when useTYMB180 is true and the .frx file otherwise, and passes forms through unchanged.
    /// </summary>
    public class WlbQFKD : WlbBase
    {
        public override string CpCode
        {
            get
            {
                return "QFKD";
            }
        }

        public override string Name
        {
            get
            {
                return "全峰快递";
            }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            if (useTYMB180)
            {
                return "rptExpressQfkd.cnt";
            }
            else
            {
                return "rptExpressQfkd.frx";
            }
        }

        /// <summary>
        /// Adds no label or barcode images, unlike WlbSTO, which renders them here.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
