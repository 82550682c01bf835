/*
 * Declares the Cainiao waybill printer for this carrier. CpCode and CompanyCode are different
 * values, the useTYMB180 flag picks the .cnt or .frx layout, and ReBuildForm returns the form
 * untouched. A fixed product table supplies the choices for the service type.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：京东快递
    /// </summary>
    public class WlbJDKD : WlbBase
    {
        /// <summary>
        /// 产品类型（编码 → 名称），打印对话框的服务类型下拉框用
        /// </summary>
        public static readonly Dictionary<string, string> productMap = new Dictionary<string, string>
        {
            { "ed-m-0059", "电商特惠" },
            { "ed-m-0019", "特惠小件" },
            { "ed-m-0001", "特惠送" },
            { "ed-m-0002", "特快送" },
            { "LL-HD-M", "生鲜惠达" },
            { "LL-SD-M", "生鲜特快" },
            { "ed-m-0012", "特惠包裹" },
            { "fr-m-0017", "特惠专配" },
            { "fr-m-0004", "特快重货" },
            { "fr-m-0001", "特快零担" },
            { "fr-m-0002", "特惠重货" },
            { "ed-m-0017", "函速达" },
            { "ll-m-0015", "冷链专送" },
            { "md-m-0005", "医药专送" },
        };

        /// <summary>
        /// Differs from CompanyCode below, so code that compares against one of them must use the
        /// matching property.
        /// </summary>
        public override string CpCode
        {
            get { return "LE04284890"; }
        }

        public override string CompanyCode
        {
            get { return "JDKD"; }
        }

        public override string Name
        {
            get { return "京东快递"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressJDKD.cnt" : "rptExpressJDKD.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
