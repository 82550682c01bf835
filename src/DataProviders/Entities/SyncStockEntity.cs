/*
 * Gathers what is needed to push one product's stock to its online store listing: ids, a kit flag,
 * a single-SKU flag, quantities per key, totals and the virtual stock text. Stocks has no initial
 * value.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 一个待同步到网店的产品库存
    /// </summary>
    public class SyncStockEntity
    {
        public int ProductId { get; set; }
        public string OuterId { get; set; }
        public long TaobaoId { get; set; }
        public int IsComponent { get; set; }
        public bool OneSku { get; set; }
        /// <summary>
        /// 属性组合或 SKU 编码对应的各项数量
        /// </summary>
        public Dictionary<string, double[]> Stocks { get; set; }
        public double TotalNum { get; set; }
        public double TotalLockedNum { get; set; }
        /// <summary>
        /// 虚拟库存（界面文本）
        /// </summary>
        public string TbVirtualNum { get; set; }
    }
}
