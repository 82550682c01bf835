/*
 * Describes one part of a kit product: the kit, the part product, the part's SKU code or property
 * combination, and the quantity. ParseJSONArray reads a list of parts from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 套件的一个组成件
    /// </summary>
    public class Component
    {
        /// <summary>
        /// 套件编号
        /// </summary>
        public int ItemId { get; set; }
        /// <summary>
        /// 组成件（产品）编号
        /// </summary>
        public int CompItemId { get; set; }
        public string SkuCode { get; set; }
        public string SpecProps { get; set; }
        /// <summary>
        /// Count is a double, so fractional part quantities are kept.
        /// </summary>
        public double Count { get; set; }
        public string OrganId { get; set; }

        public static List<Component> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<Component>>(json);
        }
    }
}
