/*
 * Holds one carrier's freight totals and reads a list of them from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 按物流公司统计的运费
    /// </summary>
    public class FreightStats
    {
        public string Company { get; set; }
        public int Count { get; set; }
        public decimal TotalNum { get; set; }
        public decimal TotalMoney { get; set; }
        public decimal Freight { get; set; }
        public decimal FreightCost { get; set; }
        /// <summary>
        /// Money fields are decimal, so totals carry no binary floating-point rounding.
        /// </summary>
        public decimal Profit { get; set; }

        public static List<FreightStats> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<FreightStats>>(json);
        }
    }
}
