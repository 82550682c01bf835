/*
 * Declares the Cainiao waybill printer for this carrier. CpCode is "GTO", the useTYMB180 flag
 * chooses the .cnt layout over the .frx one, and the form is printed unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：国通快递
    /// </summary>
    public class WlbGTO : WlbBase
    {
        public override string CpCode
        {
            get { return "GTO"; }
        }

        public override string Name
        {
            get { return "国通快递"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressGto.cnt" : "rptExpressGto.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
