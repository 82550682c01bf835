/*
 * Holds one SKU of a product with its own code, name, barcode, shelf, prices, weight, stock and
 * stock limits. It converts to and from JSON with Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 产品的 SKU
    /// </summary>
    public class SkuItem
    {
        public int ItemId { get; set; }
        public long SkuId { get; set; }
        public string SkuCode { get; set; }
        public string SkuName { get; set; }
        public string Barcode { get; set; }
        public string Shelf { get; set; }
        public double Cost { get; set; }
        public double Price1 { get; set; }
        public double Price2 { get; set; }
        public double Weight { get; set; }
        public double Stock { get; set; }
        /// <summary>
        /// Nullable limits let an unset bound differ from zero.
        /// </summary>
        public double? MinStock { get; set; }
        public double? MaxStock { get; set; }
        public string OrganId { get; set; }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static List<SkuItem> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<SkuItem>>(json);
        }
    }
}
