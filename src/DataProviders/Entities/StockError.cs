/*
 * Recognizes the server reply for a form that was saved but failed audit on stock limits, and
 * reads its fields; any other reply gives null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 单据已保存但审核因库存上下限失败时的回复
    /// </summary>
    public class StockError
    {
        public string StockFormCode { get; set; }
        public string Message { get; set; }
        public string ProductName { get; set; }
        public double MinStock { get; set; }
        public double MaxStock { get; set; }
        public double CurrSock { get; set; }
        public double Request { get; set; }

        /// <summary>
        /// 回复不是审核失败（如成功时的单据编号列表）时返回 null
        /// </summary>
        public static StockError ParseJSON(string json)
        {
            // Text that does not start with a brace, such as a JSON array of form codes, is
            // rejected before parsing.
            if (json == null || !json.Trim().StartsWith("{"))
            {
                return null;
            }
            try
            {
                JObject obj = JObject.Parse(json);
                // A JSON object without StockFormCode is some other reply, so it also gives null.
                return obj["StockFormCode"] == null ? null : obj.ToObject<StockError>();
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
