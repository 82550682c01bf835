/*
 * Holds one inbound or outbound record of a product: form number, code and type, direction,
 * warehouses, partner, handler, quantity, operator, time, and the SKU code or property
 * combination. Json.NET reads a list of them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 一个产品的一条出入库记录
    /// </summary>
    public class StockLog
    {
        public int SBID { get; set; }
        public string Code { get; set; }
        public int SBCID { get; set; }
        public string SBCName { get; set; }
        public int IOType { get; set; }
        public int OldWAID { get; set; }
        public int TargetWAID { get; set; }
        public string Company { get; set; }
        public string Master { get; set; }
        public double Num { get; set; }
        public string OperatorId { get; set; }
        public string OrganId { get; set; }
        public DateTime CreateDate { get; set; }
        public string SkuCode { get; set; }
        public string SpecProps { get; set; }

        public static List<StockLog> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<StockLog>>(json);
        }
    }
}
