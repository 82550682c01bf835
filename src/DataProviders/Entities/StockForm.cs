/*
 * Holds an inbound, outbound or transfer form with its header fields, money, tax, freight,
 * discount and audit flag, plus its detail lines in Items. It converts to and from JSON through
 * Json.NET. ToJSONString also writes Items, so a form and its lines travel as one object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 出入库单据
    /// </summary>
    public class StockForm
    {
        public int SBID { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// 单据类型（FormType 的数值）
        /// </summary>
        public int SBCID { get; set; }
        public string SBCName { get; set; }
        public string OrganId { get; set; }
        public int TradeType { get; set; }
        /// <summary>
        /// 1 入库，2 出库，3 调拨
        /// </summary>
        public int IOType { get; set; }
        /// <summary>
        /// yyyyMM
        /// </summary>
        public int Month { get; set; }
        public DateTime CreateDate { get; set; }
        public int OldWAID { get; set; }
        public int TargetWAID { get; set; }
        public string Company { get; set; }
        public string Master { get; set; }
        public string Reason { get; set; }
        public string Note { get; set; }
        public string Note1 { get; set; }
        public string Note2 { get; set; }
        public string OrderSource { get; set; }
        public string OrderSourceId { get; set; }
        public double Money { get; set; }
        public double TaxRate { get; set; }
        public double Freight { get; set; }
        public double FreightCost { get; set; }
        public double Discount { get; set; }
        public string LogisticsCompany { get; set; }
        public string OperatorId { get; set; }
        /// <summary>
        /// Num is a double, so fractional quantities pass through unchanged.
        /// </summary>
        public double Num { get; set; }
        /// <summary>
        /// "1" 已审核
        /// </summary>
        public string IsAudit { get; set; }
        public List<StockFormDetail> Items { get; set; }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static StockForm ParseJSON(string json)
        {
            // Reads a single form object; ParseJSONArray expects an array, and each of the two
            // throws when given the other shape.
            return JsonConvert.DeserializeObject<StockForm>(json);
        }

        public static List<StockForm> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<StockForm>>(json);
        }
    }
}
