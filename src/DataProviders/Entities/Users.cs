/*
 * Holds a user record with its permission ids and moves it as JSON. Every list assigned through
 * OperationIds is sorted in place, which lets lookups rely on ascending order.
 */
using System.Collections.Generic;
using Evmenia.DranoNo.Components.Enumerations;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 用户
    /// </summary>
    public class Users
    {
        private List<int> operationIds;

        public string UserId { get; set; }
        public string UserName { get; set; }
        public string NickName { get; set; }
        public string OrganId { get; set; }
        /// <summary>
        /// MD5 后的密码
        /// </summary>
        public string Password { get; set; }
        public string RegEmail { get; set; }
        public string Note { get; set; }
        public UserStatus Status { get; set; }

        /// <summary>
        /// 操作权限，升序（Utility.CheckOperation 二分查找）
        /// </summary>
        public List<int> OperationIds
        {
            get { return operationIds; }
            set
            {
                // The field keeps the caller's own list, so the caller sees the sorted order too,
                // and null is stored as null.
                operationIds = value;
                if (value != null)
                {
                    // Sorting happens only on assignment. Adding through the getter afterwards
                    // does not re-sort: Add(5) on [1, 9] leaves [1, 9, 5].
                    value.Sort();
                }
            }
        }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static Users ParseJSON(string json)
        {
            return JsonConvert.DeserializeObject<Users>(json);
        }

        public static List<Users> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<Users>>(json);
        }
    }
}
