/*
 * Holds a request to use a shared waybill branch: the sharer and share number, a copy of the
 * branch and address fields, a quantity, a status and four counters. It converts to and from JSON
 * through Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 共享网点的使用申请
    /// </summary>
    public class PublishBranchApply
    {
        public long ApplyId { get; set; }
        /// <summary>
        /// 共享方的机构编号
        /// </summary>
        public string ParentId { get; set; }
        public long ShareId { get; set; }
        public int Platform { get; set; }
        public string ShopName { get; set; }
        public string CpCode { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
        public string Town { get; set; }
        public string Address { get; set; }
        public string Contact { get; set; }
        public string Phone { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Quantity and the counters are long, so counts above the int range fit.
        /// </summary>
        public long Quantity { get; set; }
        public int Status { get; set; }
        public long BYQuantity { get; set; }
        public long BYCancel { get; set; }
        public long SYQuantity { get; set; }
        public long SYCancel { get; set; }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static List<PublishBranchApply> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<PublishBranchApply>>(json);
        }
    }
}
