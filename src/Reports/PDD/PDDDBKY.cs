/*
 * Defines one freight carrier for a platform's waybill reports: its platform and carrier codes,
 * its report layout file, IsLogistics set to true, and a ReBuildForm that returns the form
 * unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.PDD
{
    public class PDDDBKY : PDDBase
    {
        public override string Code => "DISTRIBUTOR_13327526";

        public override string Name => "德邦快运";

        public override string WpCode => "DEBANGWULIU";

        public override string CpCode => "CN7000001009020";

        public override string GetReportFile()
        {
            return "rptExpressPdd.xml";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }

        public override bool IsLogistics => true;
    }
}
