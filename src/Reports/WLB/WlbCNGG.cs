/*
 * Declares the Cainiao waybill printer for this carrier. CompanyCode is overridden with a value
 * different from CpCode, so lookups by either code must use the matching one. The useTYMB180 flag
 * picks the .cnt or .frx layout, and the form is printed unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：菜鸟裹裹
    /// </summary>
    public class WlbCNGG : WlbBase
    {
        public override string CpCode
        {
            get { return "LE10576340"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_30505049"; }
        }

        public override string Name
        {
            get { return "菜鸟裹裹"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressCNGG.cnt" : "rptExpressCNGG.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
