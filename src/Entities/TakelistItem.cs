/*
 * One picking-list line: item and SKU codes and names, and a whole-number quantity held as a long.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 面单上的配货清单行（ExpressMessage.ExtendData 为 List&lt;TakelistItem&gt;）
    /// </summary>
    public class TakelistItem
    {
        public string Code { get; set; }
        public string SkuCode { get; set; }
        public string Name { get; set; }
        public string SkuName { get; set; }
        public long Num { get; set; }
    }
}
