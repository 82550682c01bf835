/*
 * Carries one order's processing flags and their times, with a local record id, and moves them as
 * JSON. A record serializes to a string, and a JSON array parses back into a list. The property
 * names match the TopTrade table columns created in SqliteHelper, which keeps these times as
 * integer seconds.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 订单的处理标记（打单、小票、发货、出库），在各电脑间同步
    /// </summary>
    public class TopTradeStatus
    {
        public int RecordId { get; set; }
        public string SellerNick { get; set; }
        public long TradeId { get; set; }
        public string BuyerNick { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ModifyTime { get; set; }
        public int IsExpress { get; set; }
        public DateTime ExpressTime { get; set; }
        public int IsReceipt { get; set; }
        public DateTime ReceiptTime { get; set; }
        public int IsSendWare { get; set; }
        public DateTime SendWareTime { get; set; }
        public string ExpressCompany { get; set; }
        public string ExpressCode { get; set; }
        public int IsTakeOut { get; set; }
        public DateTime TakeOutTime { get; set; }
        public int StockFormId { get; set; }
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Default Newtonsoft settings write every public property, including flags left at 0 and
        /// times left at DateTime.MinValue.
        /// </summary>
        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Elements missing a property keep that property's default, so an absent flag reads as 0.
        /// </summary>
        public static List<TopTradeStatus> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<TopTradeStatus>>(json);
        }
    }
}
