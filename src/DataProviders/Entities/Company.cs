/*
 * Holds a trading partner, either a customer or a supplier, and converts it to and from JSON with
 * Json.NET. ToJSONString writes every public property under its own name, and ParseJSONArray reads
 * an array back, so the property names form the JSON contract.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmenia.DranoNo.DataProviders.Entities
{
    /// <summary>
    /// 往来单位（客户、供应商）
    /// </summary>
    public class Company
    {
        public string CompanyId { get; set; }
        /// <summary>
        /// 1 客户，2 供应商
        /// </summary>
        public int Type { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public string Contact { get; set; }
        public string Address { get; set; }
        public string Telphone { get; set; }
        public string FAX { get; set; }
        public string ZipCode { get; set; }
        public string Email { get; set; }
        public string Bank { get; set; }
        public string BankAccount { get; set; }
        public string Note { get; set; }
        public string OrganId { get; set; }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Expects a JSON array; an object or malformed text throws a Json.NET exception instead of
        /// giving an empty list.
        /// </summary>
        public static List<Company> ParseJSONArray(string json)
        {
            return JsonConvert.DeserializeObject<List<Company>>(json);
        }
    }
}
