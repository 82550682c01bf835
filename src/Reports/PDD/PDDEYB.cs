/*
 * Describes the EYB carrier for the PDD report family: fixed codes, a display name, the PDD layout
 * file, and a ReBuildForm that returns the express message unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDEYB : PDDBase
    {
        public override string Code
        {
            get { return "EYB"; }
        }

        public override string Name
        {
            get { return "邮政电商标快"; }
        }

        public override string WpCode
        {
            get { return "YZDSBK"; }
        }

        public override string CpCode
        {
            // A literal equal to Code, rather than a read of Code.
            get { return "EYB"; }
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
