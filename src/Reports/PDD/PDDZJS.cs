/*
 * Describes one carrier for the PDD express report through fixed codes, a display name and the
 * shared PDD template. ReBuildForm returns the form as given.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDZJS : PDDBase
    {
        public override string Code
        {
            get { return "ZJS"; }
        }

        public override string Name
        {
            get { return "宅急送"; }
        }

        public override string WpCode
        {
            get { return "ZJS"; }
        }

        public override string CpCode
        {
            // Returns Code, so the two stay equal.
            get { return Code; }
        }

        public override string GetReportFile()
        {
            return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
