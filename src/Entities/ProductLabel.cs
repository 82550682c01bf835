/*
 * Carries the values printed on one product or SKU label, including two prices and optional SKU
 * code and name. Clone gives a copy that can be changed independently.
 */
namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// 打印的产品（或 SKU）标签
    /// </summary>
    public class ProductLabel
    {
        public int ItemId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string Unit { get; set; }
        public string Barcode { get; set; }
        public string Shelf { get; set; }
        public double Weight { get; set; }
        /// <summary>
        /// 类别名称
        /// </summary>
        public string Category { get; set; }
        public string Note { get; set; }
        public double Price1 { get; set; }
        public double Price2 { get; set; }
        public string SkuCode { get; set; }
        public string SkuName { get; set; }

        public ProductLabel Clone()
        {
            // Every property is a string or a number, so this shallow copy can be edited without
            // changing the original.
            return (ProductLabel)MemberwiseClone();
        }
    }
}
