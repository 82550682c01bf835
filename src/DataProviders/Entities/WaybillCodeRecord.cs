/*
 * Holds a waybill code awaiting recycling, with its branch, cancel date and goods or error text. A
 * list of such records is parsed from a JSON array.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 待回收的电子面单号
    /// </summary>
    public class WaybillCodeRecord
    {
        public string WaybillCode { get; set; }
        public string BranchCode { get; set; }
        public DateTime CancelDate { get; set; }
        /// <summary>
        /// 商品；回收失败时为错误信息
        /// </summary>
        public string Goods { get; set; }

        public static List<WaybillCodeRecord> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<WaybillCodeRecord>>(json);
        }
    }
}
