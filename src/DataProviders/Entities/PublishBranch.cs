/*
 * Holds a shared waybill branch: its platform, shop, carrier code, branch code and name, address,
 * contact, note and ShareId. It converts to and from JSON with Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 共享（超享）的面单网点
    /// </summary>
    public class PublishBranch
    {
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
        /// ShareId is a long, so copies of it, such as PublishBranchApply.ShareId, must stay long.
        /// </summary>
        public long ShareId { get; set; }
        public string OrganId { get; set; }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static List<PublishBranch> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<PublishBranch>>(json);
        }
    }
}
