/*
 * Plain data for one goods line of a sales receipt: codes, names, quantity, price, amounts,
 * discount, shelf and picture URL. Money is not computed from Num and Price here, so each amount
 * holds whatever the code filling it set.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 销售小票的一行商品
    /// </summary>
    public class ReceiptFormDetail
    {
        public string Code { get; set; }
        public string OutCode { get; set; }
        public string Name { get; set; }
        public string LocalName { get; set; }
        public string SkuName { get; set; }
        public string SkuOutCode { get; set; }
        public string SpecProps { get; set; }
        public double Num { get; set; }
        public double Price { get; set; }
        public double Money { get; set; }
        public double DiscountFee { get; set; }
        public double DiscountMoney { get; set; }
        public string Shelf { get; set; }
        public string PicUrl { get; set; }
    }
}
