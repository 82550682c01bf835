/*
 * Holds one SKU record as plain mutable fields behind pass-through properties, plus a Clone that
 * copies them; no property checks or changes the value it stores.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    public class DistributionSku
    {
        #region 字段

        /// <summary>
        /// Stays 0 until ItemId is set.
        /// </summary>
        private long itemId;
        /// <summary>
        /// This and the other string fields start empty rather than null, but the setters store
        /// whatever they are given, so null can still be assigned later.
        /// </summary>
        private string outerId = string.Empty;
        private string skuOuterId = string.Empty;
        private string skuName = string.Empty;
        private string itemName = string.Empty;
        private string title = string.Empty;
        /// <summary>
        /// Starts at 0; the setter accepts any int, including negative values.
        /// </summary>
        private int num;
        private string shelf = string.Empty;
        /// <summary>
        /// Has no initializer, so a new instance returns null from SkuMap, unlike the other
        /// strings.
        /// </summary>
        private string skuMap;

        #endregion

        #region 构造方法

        #endregion

        #region 属性

        /// <summary>
        /// 宝贝数字ID
        /// </summary>
        public long ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        /// <summary>
        /// 商家编码
        /// </summary>
        public string OuterId
        {
            get { return outerId; }
            set { outerId = value; }
        }

        /// <summary>
        /// SKU商家编码
        /// </summary>
        public string SkuOuterId
        {
            get { return skuOuterId; }
            set { skuOuterId = value; }
        }


        /// <summary>
        /// SKU名称
        /// </summary>
        public string SkuName
        {
            get { return skuName; }
            set { skuName = value; }
        }


        /// <summary>
        /// 货品名称
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 商品数量
        /// </summary>
        public int Num
        {
            get { return num; }
            set { num = value; }
        }

        /// <summary>
        /// 货位
        /// </summary>
        public string Shelf
        {
            get { return shelf; }
            set { shelf = value; }
        }

        /// <summary>
        /// 属性映射关系
        /// </summary>
        public string SkuMap
        {
            get { return skuMap; }
            set { skuMap = value; }
        }


        #endregion

        #region 方法

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public DistributionSku Clone()
        {
            // MemberwiseClone copies every field shallowly; since all fields are value types or
            // immutable strings, setting a property on the copy never alters the original.
            return MemberwiseClone() as DistributionSku;
        }

        #endregion
    }
}
