using Newtonsoft.Json;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// Data of an STO request. ToString gives the JSON object of the derived class's public fields.
    /// </summary>
    public abstract class StoBaseRequestData
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
