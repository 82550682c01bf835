/*
 * Lists the express companies whose branches can be shared, and tells whether a given company code
 * is one of them.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 超享电子面单：可分享网点的快递公司
    /// </summary>
    public static class PublishBranchUtil
    {
        /// <summary>
        /// 可分享的快递公司（Value 为公司编码，Text 为名称）
        /// </summary>
        public static List<Option> LogisticsOptionList
        {
            get
            {
                // A new list is built on every read, so a caller can change the list it gets
                // without affecting later reads.
                return new List<Option>
                {
                    new Option("ZTO", "中通快递"),
                    new Option("YTO", "圆通速递"),
                    new Option("STO", "申通快递"),
                    new Option("YUNDA", "韵达快递"),
                    new Option("LB", "极兔速递"),
                    new Option("HTKY", "百世快递"),
                    new Option("EYB", "邮政电商标快"),
                    new Option("POSTB", "邮政快递包裹"),
                };
            }
        }

        /// <summary>
        /// 该公司编码的网点能否分享
        /// </summary>
        public static bool ContainsCode(string companyCode)
        {
            // Rebuilds the list on each call and looks for an entry whose Value equals the code. A
            // code that is not listed, such as "SF", gives false.
            return LogisticsOptionList.Exists(o => o.Value == companyCode);
        }
    }
}
