/*
 * Names a function module and lists its operations as Option items; ParseJSONArray reads a list of
 * modules from JSON, binding by property name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 功能模块（登录时读入 AppCache.ModuleList）
    /// </summary>
    public class Module
    {
        public string ModuleName { get; set; }

        /// <summary>
        /// 模块的操作权限：Value 为操作编号，Text 为名称（用户资料的权限选择框）
        /// </summary>
        public List<Option> Operations { get; set; }

        public static List<Module> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<Module>>(json);
        }
    }
}
