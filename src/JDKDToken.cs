/*
 * Holds connection and pickup settings (keys, session, customer, transport, pickup method and
 * region IDs) and serializes them to JSON with Jayrock.
 */
using System;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace Evmenia.DranoNo.Windows
{
    public class JDKDToken
    {
        public String AppKey;
        public String AppSecret;
        public String SessionKey;
        public String CustomerId;
        public String TransType;
        public String PickMethod;
        public int ProvinceId;
        public int CityId;
        public int CountyId;
        public int TownId;

        /// <summary>
        /// Exports the public fields through JsonConvert.Export. On any exception it logs through
        /// Utility.WriteLine and returns null instead of throwing.
        /// </summary>
        public string ToJson()
        {
            try
            {
                JsonTextWriter writer = new JsonTextWriter();
                JsonConvert.Export(this, writer);
                string json = writer.ToString();
                writer.Close();
                return json;
            }
            catch (Exception ex)
            {
                Utility.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the JSON text, so it can return null if serialization fails.
        /// </summary>
        public override string ToString()
        {
            return ToJson();
        }
    }
}
