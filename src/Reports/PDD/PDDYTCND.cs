/*
 * Describes one carrier for the PDD report family. It uses the shared rptExpressPdd.xml template
 * and passes forms through unchanged.
 */
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDYTCND : PDDBase
    {
        public override string Code
        {
            get { return "DISTRIBUTOR_13469985"; }
        }

        public override string Name
        {
            get {
                return "承诺达特快";
            }
        }

        public override string WpCode
        {
            get { return "OTP"; }
        }

        /// <summary>
        /// Unlike PDDHTKY, CpCode is its own literal rather than a copy of Code, so Code, WpCode
        /// and CpCode all differ.
        /// </summary>
        public override string CpCode
        {
            get { return "CP468398"; }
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
