/*
 * Declares the Cainiao waybill printer for this carrier. CpCode is "HTKY", useTYMB180 selects the
 * .cnt layout instead of the .frx one, and the form passes through unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：百世快递
    /// </summary>
    public class WlbHTKY : WlbBase
    {
        public override string CpCode
        {
            get { return "HTKY"; }
        }

        public override string Name
        {
            get { return "百世快递"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressHtky.cnt" : "rptExpressHtky.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
