/*
 * Holds one product's sales profit figures, with ProductId and its name in Product, every amount
 * as decimal. Json.NET reads a list of them, and this class computes none of the values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 按产品统计的销售利润
    /// </summary>
    public class SaleProfit
    {
        public int ProductId { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string Product { get; set; }
        public decimal TotalNum { get; set; }
        public decimal TotalMoney { get; set; }
        public decimal TotalCost { get; set; }
        public decimal Freight { get; set; }
        public decimal Taxes { get; set; }
        public decimal GrossProfit { get; set; }
        public decimal GrossProfitRate { get; set; }
        public decimal Profit { get; set; }

        public static List<SaleProfit> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<SaleProfit>>(json);
        }
    }
}
