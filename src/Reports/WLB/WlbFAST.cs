/*
 * Supplies the carrier code, display name and report template for one WlbBase carrier, and leaves
 * express forms unchanged.
 */
using System.Xml.Serialization;

using Evmenia.DranoNo.Windows.Entities;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Drawing.Design;
using Evmenia.DranoNo.Windows.Dbase;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public class WlbFAST : WlbBase
    {
        public override string CpCode
        {
            get { return "FAST"; }
        }

        public override string Name
        {
            get { return "快捷快递"; }
        }

        /// <summary>
        /// The flag picks between the .cnt and .frx versions of the same report file.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            if(useTYMB180)
                return "rptExpressKj.cnt";

            return "rptExpressKj.frx";
        }

        /// <summary>
        /// Returns the same instance with no changes.
        /// </summary>
        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
