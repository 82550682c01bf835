/*
 * Holds stock quantities for one product in one warehouse, per property combination or SKU code,
 * read as a list from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 产品（或其一个 SKU / 属性组合）在一个仓库的库存
    /// </summary>
    public class Stock
    {
        public int ItemId { get; set; }
        public int WareHouseId { get; set; }
        /// <summary>
        /// The match is on exact text, so this must be the same XML string that Prop.ToXml writes.
        /// </summary>
        public string SpecProps { get; set; }
        public string SkuCode { get; set; }
        public double BeginNum { get; set; }
        public double EndNum { get; set; }

        public static List<Stock> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<Stock>>(json);
        }
    }
}
