using System.Collections.Generic;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 顺丰产品类型（express_type）
    /// </summary>
    public static class SFApi
    {
        /// <summary>
        /// 产品类型编码 → 名称，按下拉框中的顺序
        /// </summary>
        public static readonly Dictionary<string, string> productMap = new Dictionary<string, string>
        {
            { "1", "标准快递" },
            { "2", "顺丰标快陆运" },
            { "3", "电商特惠" },
            { "7", "电商速配" },
            { "13", "物流普运" },
            { "28", "电商专配" },
        };

        /// <summary>
        /// 产品类型名称；未知编码原样返回
        /// </summary>
        public static string GetProductName(string expressType)
        {
            string name;
            if (expressType != null && productMap.TryGetValue(expressType, out name))
            {
                return name;
            }
            return expressType;
        }
    }
}
