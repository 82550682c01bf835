/*
 * Holds a shop's sender details, with Clone for a copy and Json.NET conversion to and from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 店铺的寄件人信息
    /// </summary>
    public class ShopMail
    {
        /// <summary>
        /// 店铺昵称
        /// </summary>
        public string Shop { get; set; }
        public string Name { get; set; }
        public string ContactMan { get; set; }
        public string ContactTel { get; set; }
        public string Tel { get; set; }
        /// <summary>
        /// "省|市|区|详细地址"
        /// </summary>
        public string Address { get; set; }
        public string Postcode { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }

        public ShopMail Clone()
        {
            // Every property is a string, so the memberwise copy is independent: setting a
            // property on the copy leaves the original unchanged.
            return (ShopMail)MemberwiseClone();
        }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static List<ShopMail> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<ShopMail>>(json);
        }
    }
}
