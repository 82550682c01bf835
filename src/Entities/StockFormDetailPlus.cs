using Evmenia.DranoNo.Windows;

namespace Evmenia.DranoNo.Windows.Entities
{
    /// <summary>
    /// Adds printed text fields to the stock detail row. ProductCode, Model and Unit start as empty
    /// strings, so templates get "" rather than null; Shelf starts null.
    /// </summary>
    public class StockFormDetailPlus : Evmenia.DranoNo.DataProviders.Entities.StockFormDetail
    {
        /// <summary>
        /// 商品编号
        /// </summary>
        private string productCode = string.Empty;
        /// <summary>
        /// 商品编号
        /// </summary>
        public string ProductCode
        {
            get { return productCode; }
            set { productCode = value; }
        }
        /// <summary>
        /// 型号/规格
        /// </summary>
        private string model = string.Empty;
        /// <summary>
        /// 型号/规格
        /// </summary>
        public string Model
        {
            get { return model; }
            set { model = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        private string unit = string.Empty;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        /// <summary>
        /// 货位
        /// </summary>
        private string shelf;
        /// <summary>
        /// 货位
        /// </summary>
        public string Shelf
        {
            get { return shelf; }
            set { shelf = value; }
        }
    }
}
