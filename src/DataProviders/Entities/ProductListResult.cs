/*
 * Holds one page of products in Data plus a Records count, both filled by Json.NET.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 产品分页列表（Json.NET 读取）
    /// </summary>
    public class ProductListResult
    {
        public List<Product> Data { get; set; }
        public int Records { get; set; }
    }
}
