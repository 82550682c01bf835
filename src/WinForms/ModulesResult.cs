/*
 * Holds the module list and operation ids that ParseJSON fills from JSON, matching properties by
 * name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Evmenia.DranoNo.DataProviders.Entities;

namespace Evmenia.DranoNo.Windows.WinForms
{
    public class ModulesResult
    {
        List<Module> modules;
        List<int> operationIds;

        public List<Module> Modules
        {
            get { return modules; }
            set { modules = value; }
        }

        public List<int> OperationIds
        {
            get
            {
                return operationIds;
            }
            set
            {
                operationIds = value;
            }
        }

        public static ModulesResult ParseJSON(string json)
        {
            // The "as" cast yields null instead of throwing when the result is not a
            // ModulesResult, and JSON "null" also gives null.
            return JsonConvert.DeserializeObject(json, typeof(ModulesResult)) as ModulesResult;
        }
    }
}
