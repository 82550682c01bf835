/*
 * Holds one goods line of a form: the item, quantity, price and money, cost, discount and tax
 * figures, the SKU or property combination, and a Group number that joins lines of the same
 * product. Json.NET reads a list of lines.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 单据的一行商品
    /// </summary>
    public class StockFormDetail
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public int IsComponent { get; set; }
        public double Num { get; set; }
        public double Price { get; set; }
        public double Money { get; set; }
        public double Cost { get; set; }
        public double DiscountRate { get; set; }
        public double DiscountPrice { get; set; }
        public double DiscountValue { get; set; }
        public double DiscountMoney { get; set; }
        /// <summary>
        /// 税额
        /// </summary>
        public double DiscountPM { get; set; }
        public string Note { get; set; }
        public string Note1 { get; set; }
        public string SkuCode { get; set; }
        /// <summary>
        /// Stock matches this text exactly, so it must be the XML that Prop.ToXml writes.
        /// </summary>
        public string SpecProps { get; set; }
        /// <summary>
        /// 同一产品的行同组；普通行为 -1，不与别的行合并
        /// </summary>
        public int Group { get; set; } = -1;
        public int SerialId { get; set; }
        public double StockNum { get; set; }
        public string OrganId { get; set; }

        public static List<StockFormDetail> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<StockFormDetail>>(json);
        }
    }
}
