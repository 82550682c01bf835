/*
 * Holds one item or SKU line's sold quantity, unit cost, total cost and sales amount as mutable
 * properties over private fields. Nothing here derives one value from another, so CostMoney is
 * stored as given and is not recomputed from Num and CostPrice.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    public class ProfitItem
    {
        private long itemId;
        private string name;
        private string code;
        private string skuId;
        private string skuCode;
        private string skuName;
        private double num;//出售数量
        private double costPrice;//进货单价(含运费折摊)
        private double costMoney;//进货金额
        private double money;//出售金额

        /// <summary>
        /// Every property passes straight through to its backing field, with no validation or
        /// rounding on set.
        /// </summary>
        public long ItemId { get => itemId; set => itemId = value; }
        public string Name { get => name; set => name = value; }
        public string Code { get => code; set => code = value; }
        public string SkuId { get => skuId; set => skuId = value; }
        public string SkuCode { get => skuCode; set => skuCode = value; }
        public string SkuName { get => skuName; set => skuName = value; }
        public double Num { get => num; set => num = value; }
        public double CostPrice { get => costPrice; set => costPrice = value; }
        public double CostMoney { get => costMoney; set => costMoney = value; }
        public double Money { get => money; set => money = value; }
    }
}
