/*
 * Describes one carrier for the PDD express report through fixed codes, a display name and the
 * shared PDD template. ReBuildForm returns the caller's form unchanged.
 */
using Evmenia.DranoNo.DataProviders.Entities;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDJIUYE : PDDBase
    {
        public override string Code
        {
            get { return "DISTRIBUTOR_13323734"; }
        }

        public override string Name
        {
            get { return "九曳供应链"; }
        }

        public override string WpCode
        {
            get { return "JIUYE"; }
        }

        public override string CpCode
        {
            // CpCode is its own constant rather than Code, so for this carrier the two values
            // differ.
            get { return "2383545689_32"; }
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
