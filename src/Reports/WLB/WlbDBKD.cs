/*
 * Declares the Cainiao waybill printer for this carrier. It chooses the .cnt layout when
 * useTYMB180 is true and the .frx layout otherwise, and it leaves the form unchanged. It also
 * exposes a fixed product table for choosing the service type.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Windows.Entities;

namespace Evmenia.DranoNo.Windows.Reports.WLB
{
    /// <summary>
    /// 菜鸟电子面单：德邦快递
    /// </summary>
    public class WlbDBKD : WlbBase
    {
        /// <summary>
        /// 产品类型（编码 → 名称），打印对话框的服务类型下拉框用
        /// </summary>
        public static readonly Dictionary<string, string> productMap = new Dictionary<string, string>
        {
            { "PACKAGE", "标准快递" },
            { "DEAP", "特准快件" },
            { "TZKJC", "特快专递" },
            { "TKDR", "特快当日" },
            { "HKDJC", "特快次日" },
            { "WXJTH", "微小件特惠" },
            { "ZYSCZD", "泡货特惠" },
            { "DSZH", "重货特惠" },
            { "NZBRH", "重包入户" },
            { "YTYDS", "T3精准大票" },
            { "RCP", "大件快递360" },
            { "XJTK", "小件特快" },
            { "DJTK", "大件特快" },
            { "XJBK", "小件标快" },
            { "DJBK", "大件标快" },
            { "XJTH", "小件特惠" },
            { "DJTH", "大件特惠" },
        };

        public override string CpCode
        {
            get { return "DBKD"; }
        }

        public override string Name
        {
            get { return "德邦快递"; }
        }

        public override string GetReportFile(bool useTYMB180)
        {
            return useTYMB180 ? "rptExpressDBKD.cnt" : "rptExpressDBKD.frx";
        }

        public override ExpressMessage ReBuildForm(ExpressMessage form)
        {
            return form;
        }
    }
}
