/*
 * Pairs a template number with its sale-property XML and reads a list of templates from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 产品模板（Content 为销售属性 XML）
    /// </summary>
    public class ProductTemplate
    {
        public int TemplateId { get; set; }
        public string Content { get; set; }

        public static List<ProductTemplate> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<ProductTemplate>>(json);
        }
    }
}
