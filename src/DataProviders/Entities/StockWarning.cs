/*
 * Describes a product, or one of its property combinations or SKUs, whose current stock is outside
 * its limits; Json.NET reads a list of them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 超出库存上下限的产品
    /// </summary>
    public class StockWarning
    {
        public int ItemId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string SpecProps { get; set; }
        public string SkuCode { get; set; }
        public double CurrStock { get; set; }
        /// <summary>
        /// Either limit may be null, so check HasValue before comparing it with CurrStock.
        /// </summary>
        public double? MinStock { get; set; }
        public double? MaxStock { get; set; }

        public static List<StockWarning> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<StockWarning>>(json);
        }
    }
}
