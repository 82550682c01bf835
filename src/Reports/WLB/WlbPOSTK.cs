/*
 * Gives WlbBase the constant codes, display name and template names for one carrier. ReBuildForm
 * returns the form unchanged.
 */
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：邮政国内标快
    /// </summary>
    public class WlbPOSTK : WlbBase
    {
        public override string CpCode
        {
            get { return "5000000007756"; }
        }

        /// <summary>
        /// The CompanyCode is the POST_ prefix followed by the same digits that CpCode returns.
        /// </summary>
        public override string CompanyCode
        {
            get { return "POST_5000000007756"; }
        }

        public override string Name
        {
            get { return "邮政国内标快"; }
        }

        /// <summary>
        /// A true flag picks the .cnt file and false picks the .frx file.
        /// </summary>
        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressPOSTK.cnt" : "rptExpressPOSTK.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
