/*
 * Describes a freight carrier for the WLB report family: fixed codes, a layout chosen by the
 * useTYMB180 flag, IsLogistics set to true and a ReBuildForm that returns the form unchanged.
 */
namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    public  class WlbZTOKY : WlbBase
    {
        public override string CpCode
        {
            get { return "3108002701_1011"; }
        }

        public override string CompanyCode
        { get { return "DISTRIBUTOR_13222803"; } }

        public override string Name
        { get { return "中通快运"; } }

        public override string GetReportFile(bool useTYMB180)
        {
            // False selects the .frx layout, true the .cnt one.
            if (!useTYMB180)
                return "rptExpressZTOKY.frx";
            else
                return "rptExpressZTOKY.cnt";
        }

        public override bool IsLogistics
        {
            get { return true; }
        }

        public override Evmenia.DranoNo.Windows.Entities.ExpressMessage  ReBuildForm(Evmenia.DranoNo.Windows.Entities.ExpressMessage form)
        {
            return form;
        }

    }
}
