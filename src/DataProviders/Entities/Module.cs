using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 功能模块（登录时读入 AppCache.ModuleList）
    /// </summary>
    public class Module
    {
        public static List<Module> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<Module>>(json);
        }
    }
}
