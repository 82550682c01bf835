/*
 * Holds one page of forms in Data plus a Records count, both filled by Json.NET.
 */
using System.Collections.Generic;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 单据分页列表（Json.NET 读取）
    /// </summary>
    public class StockFormListResult
    {
        public List<StockForm> Data { get; set; }
        public int Records { get; set; }
    }
}
