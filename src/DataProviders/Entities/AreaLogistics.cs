/*
 * Holds a region's default logistics setting and reads a list of them from JSON with Json.NET;
 * properties bind by name, so renaming one leaves it unfilled.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 地区默认物流
    /// </summary>
    public class AreaLogistics
    {
        public string AreaName { get; set; }
        public int AutoFillOption { get; set; }
        public string FirstCompanyCode { get; set; }
        public string SecondCompanyCode { get; set; }

        public static List<AreaLogistics> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<AreaLogistics>>(json);
        }
    }
}
