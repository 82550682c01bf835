/*
 * Holds one row of sales statistics, keyed by a date or group name in DateRate, with decimal
 * totals for quantity, money, cost, freight, taxes and profit. Json.NET reads a list of rows, and
 * no figure is computed here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 销售统计的一行（按日期、客户或经办人）
    /// </summary>
    public class SaleStats
    {
        /// <summary>
        /// 日期或分组名称
        /// </summary>
        public string DateRate { get; set; }
        public decimal TotalNum { get; set; }
        public decimal TotalMoney { get; set; }
        public decimal TotalCost { get; set; }
        public decimal Freight { get; set; }
        public decimal FreightCost { get; set; }
        public decimal Taxes { get; set; }
        public decimal GrossProfit { get; set; }
        public decimal GrossProfitRate { get; set; }
        public decimal Profit { get; set; }

        public static List<SaleStats> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<SaleStats>>(json);
        }
    }
}
