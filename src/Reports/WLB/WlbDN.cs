/*
 * Declares the Cainiao waybill printer for this carrier. It has separate CpCode and CompanyCode
 * values, which must not be swapped. The useTYMB180 flag picks the .cnt or .frx layout, and
 * ReBuildForm returns the form untouched.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：丹鸟
    /// </summary>
    public class WlbDN : WlbBase
    {
        public override string CpCode
        {
            get { return "CP570969"; }
        }

        public override string CompanyCode
        {
            get { return "DISTRIBUTOR_13503931"; }
        }

        public override string Name
        {
            get { return "丹鸟"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressDN.cnt" : "rptExpressDN.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
