/*
 * Holds one node of a category or brand tree, linked by ParentId and by a Path of ids from the
 * root, and converts nodes to and from JSON with Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 产品类别或品牌
    /// </summary>
    public class ProductCategory
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// For a first-level node, ParentId is the tree's root number, which is the CategoryType
        /// value.
        /// </summary>
        public int ParentId { get; set; }
        public string ParentName { get; set; }
        public int TemplateId { get; set; }
        public string OrganId { get; set; }
        /// <summary>
        /// 从根起的编号路径，如 "0-3-17"
        /// </summary>
        public string Path { get; set; }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static List<ProductCategory> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<ProductCategory>>(json);
        }
    }
}
