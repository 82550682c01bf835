/*
 * Holds a warehouse record with its stock total, exchanged as JSON. Clone gives a copy that can be
 * edited without touching the original.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 仓库
    /// </summary>
    public class WareHouse
    {
        public int WareHouseId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Telphone { get; set; }
        public string Mail { get; set; }
        /// <summary>
        /// 库存总数
        /// </summary>
        public double Total { get; set; }
        public string OrganId { get; set; }

        /// <summary>
        /// MemberwiseClone copies each property value. Every property is a string or a number, so
        /// the copy shares no mutable state with the source.
        /// </summary>
        public WareHouse Clone()
        {
            return (WareHouse)MemberwiseClone();
        }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static List<WareHouse> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<WareHouse>>(json);
        }
    }
}
