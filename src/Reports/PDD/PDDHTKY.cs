/*
 * Describes one carrier for the PDD report family. Code is HTKY, WpCode differs from it, and
 * CpCode mirrors Code. It uses the shared rptExpressPdd.xml template and a pass-through
 * ReBuildForm.
 */
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDHTKY : PDDBase
    {
        public override string Code
        {
            get { return "HTKY"; }
        }

        public override string Name
        {
            get { return "百世快递"; }
        }

        public override string WpCode
        {
            get { return "HT"; }
        }

        public override string CpCode
        {
            get { return this.Code; }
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
