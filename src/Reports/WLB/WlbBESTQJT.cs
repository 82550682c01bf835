/*
 * Declares the Cainiao waybill printer for this carrier and marks it as a freight carrier through
 * IsLogistics. The useTYMB180 flag picks the .cnt layout when true and the .frx layout otherwise.
 * ReBuildForm returns the form unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：百世快运（快运）
    /// </summary>
    public class WlbBESTQJT : WlbBase
    {
        public override string CpCode
        {
            get { return "BESTQJT"; }
        }

        public override string Name
        {
            get { return "百世快运"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressBESTQJT.cnt" : "rptExpressBESTQJT.frx";
        }

        public override bool IsLogistics
        {
            get { return true; }
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
