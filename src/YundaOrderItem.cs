/*
 * Serializes one parcel item for an order's items list, with name and remark wrapped by
 * Utility.FormatXmlCDATA.
 */
using Evmenia.DranoNo.Windows.Trans;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 物品
    /// </summary>
    public class YundaOrderItem
    {
        /// <summary>
        /// 物品名称
        /// </summary>
        public string name;
        /// <summary>
        /// 件数
        /// </summary>
        public int number;
        /// <summary>
        /// 物品备注
        /// </summary>
        public string remark;

        /// <summary>
        /// number is written as a plain integer, so a zero or negative count is sent unchanged.
        /// </summary>
        public string ToXml()
        {
            return (string.Format(
                "<item><name>{0}</name><number>{1}</number><remark>{2}</remark></item>"
                , Utility.FormatXmlCDATA(name)
                , number
                ,Utility.FormatXmlCDATA(remark)));
        }
    }
}
