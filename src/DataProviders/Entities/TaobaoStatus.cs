/*
 * Holds one shop's authorization record with its app credentials, per-user access list and sync
 * settings, and turns JSON text into one record or a list of records through Newtonsoft.Json with
 * default settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 店铺及其授权（各平台共用）
    /// </summary>
    public class TaobaoStatus
    {
        public string Nick { get; set; }
        public string SessionKey { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// 授权到期时间
        /// </summary>
        public DateTime R2Expires { get; set; }
        public DateTime RefreshExpires { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// 平台编号
        /// </summary>
        public int Platform { get; set; }
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        /// <summary>
        /// 可使用本店铺的用户名，逗号分隔；空为所有用户
        /// </summary>
        public string Permission { get; set; }
        /// <summary>
        /// "1" 同步库存
        /// </summary>
        public string SyncStock { get; set; }
        public int SyncBaseNum { get; set; }
        /// <summary>
        /// 软件到期日期
        /// </summary>
        public DateTime InvalidateDate { get; set; }
        public DateTime LastAccessTime { get; set; }
        /// <summary>
        /// "1" 分销店铺
        /// </summary>
        public string Fenxiao { get; set; }

        /// <summary>
        /// Properties are matched by name. The JSON literal null gives back null, and malformed
        /// text throws a Newtonsoft exception instead of returning a partial record.
        /// </summary>
        public static TaobaoStatus ParseJSON(string json)
        {
            return JsonConvert.DeserializeObject<TaobaoStatus>(json);
        }

        /// <summary>
        /// A JSON array of shop objects becomes a list in the same order. A property missing from
        /// an element keeps its default, such as DateTime.MinValue for the dates and 0 for
        /// Platform.
        /// </summary>
        public static List<TaobaoStatus> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<TaobaoStatus>>(json);
        }
    }
}
