/*
 * Holds one key/value setting, both kept as text, and reads one setting or a list from JSON; any
 * typed use must parse SettingValue.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 系统设置项
    /// </summary>
    public class SystemSetting
    {
        public string SettingKey { get; set; }
        public string SettingValue { get; set; }

        public static SystemSetting ParseJSON(string json)
        {
            return JsonConvert.DeserializeObject<SystemSetting>(json);
        }

        public static List<SystemSetting> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<SystemSetting>>(json);
        }
    }
}
