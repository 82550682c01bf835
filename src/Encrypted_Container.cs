/*
 * Holds records grouped by shop, each keyed by a long id, and converts the whole set to and from a
 * compact JSON array using Jayrock. AddData fills EncryptedContainer's per-shop EncryptedDomain
 * map. EncryptedDomain.ToJsonObject and EncryptedData.ToJsonObject write short keys, and ParseJson
 * reads the same keys back into new objects. Only id and the eight string fields travel through
 * the JSON form. Empty strings are dropped on write and come back as null, and the trade and
 * refund references are never written.
 */
using System;
using System.Collections.Generic;
using Top.Api.Domain;

namespace Evmenia.DranoNo.Windows
{
    class EncryptedContainer
    {
        /// <summary>
        /// Keyed by shop string. AddData and ParseJson both set each stored EncryptedDomain's Shop
        /// to the same key.
        /// </summary>
        public Dictionary<string,EncryptedDomain> DataSet = new Dictionary<string,EncryptedDomain>();      

        /// <summary>
        /// Creates the shop's domain the first time that shop is seen, then stores the record under
        /// data.id. A second record with the same id for that shop replaces the first.
        /// </summary>
        public void AddData(string shop, EncryptedData data)
        {
            if (!DataSet.ContainsKey(shop))
            {
                DataSet[shop]=new EncryptedDomain();
            }
            DataSet[shop].Shop = shop;
            DataSet[shop].DataList[data.id] = data;
        }

        /// <summary>
        /// Total records across all shops, recomputed on each read. For shop A with 2 records and
        /// shop B with 3, it returns 5.
        /// </summary>
        public int RowCount
        {
            get
            {
                int count = 0;
                foreach (string shop in DataSet.Keys)
                {
                    count += DataSet[shop].DataList.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Emits one JSON object per shop, in the dictionary's key enumeration order, wrapped in a
        /// single array.
        /// </summary>
        public string ToJson() {
            Jayrock.Json.JsonArray domains = new Jayrock.Json.JsonArray();
            foreach(string shop in DataSet.Keys){
                domains.Add(DataSet[shop].ToJsonObject());
            }
            return domains.ToString();
        }

        public override string ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// Returns null unless txt begins with '[' and ends with ']' exactly, with no whitespace
        /// trimming. It also returns null after logging any exception raised while parsing.
        /// </summary>
        public static EncryptedContainer ParseJson(string txt) {
            if (txt.StartsWith("[") && txt.EndsWith("]"))
            {
                Jayrock.Json.JsonArray jarray = new Jayrock.Json.JsonArray();
                try
                {
                    jarray.Import(new Jayrock.Json.JsonTextReader(new System.IO.StringReader(txt)));
                    EncryptedContainer container = new EncryptedContainer();
                    for (int i = 0; i < jarray.Count; i++)
                    {
                        // Each array element must be an object with an "sp" key. Otherwise the
                        // cast or lookup throws and the whole parse returns null.
                        Jayrock.Json.JsonObject item = jarray[i] as Jayrock.Json.JsonObject;
                        EncryptedDomain domain = new EncryptedDomain();
                        domain.Shop = item["sp"].ToString();
                        // A shop without "lt" still gets an entry, with an empty record map.
                        if (item.Contains("lt"))
                        {
                            Jayrock.Json.JsonArray dataArray = item["lt"] as Jayrock.Json.JsonArray;
                            for (int j = 0; j < dataArray.Count; j++)
                            {
                                Jayrock.Json.JsonObject dataJson = dataArray[j] as Jayrock.Json.JsonObject;
                                EncryptedData data = new EncryptedData();
                                // A record without "id" keeps id 0, so several such records in one
                                // shop collapse into a single entry keyed 0.
                                if (dataJson.Contains("id")) data.id = long.Parse(dataJson["id"].ToString());
                                if (dataJson.Contains("bn")) data.buyer_nick = (string)dataJson["bn"];
                                if (dataJson.Contains("rn")) data.receiver_name = (string)dataJson["rn"];
                                if (dataJson.Contains("rm")) data.receiver_mobile = (string)dataJson["rm"];
                                if (dataJson.Contains("rp")) data.receiver_phone = (string)dataJson["rp"];
                                if (dataJson.Contains("ra")) data.receiver_address = (string)dataJson["ra"];
                                if (dataJson.Contains("be")) data.buyer_email = (string)dataJson["be"];
                                if (dataJson.Contains("ba")) data.buyer_alipay_no = (string)dataJson["ba"];
                                if (dataJson.Contains("ai")) data.encrypt_alipay_id = (string)dataJson["ai"];
                                domain.DataList[data.id] = data;
                            }
                        }
                        // A shop repeated in the array replaces the earlier domain rather than
                        // merging its records.
                        container.DataSet[domain.Shop] = domain;
                    }
                    return container;
                }
                catch (System.Exception e)
                {
                    Utility.WriteLine(e.ToString());
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Groups one shop's records by their id.
    /// </summary>
    class EncryptedDomain{
        public string Shop;
        public Dictionary<long, EncryptedData> DataList=new Dictionary<long,EncryptedData>();
        /// <summary>
        /// Returns null when no record has the given id.
        /// </summary>
        public EncryptedData Find(long tid) {
            if (DataList.ContainsKey(tid)) {
                return DataList[tid];
            }
            return null;
        }

        /// <summary>
        /// Writes "sp" for the shop and "lt" as an array of the records' objects, which is the
        /// shape ParseJson expects.
        /// </summary>
        public Jayrock.Json.JsonObject ToJsonObject() {
            Jayrock.Json.JsonObject json = new Jayrock.Json.JsonObject();
            json.Put("sp", Shop);
            Jayrock.Json.JsonArray records = new Jayrock.Json.JsonArray();
            foreach (long tid in DataList.Keys) {
                records.Add(DataList[tid].ToJsonObject());
            }
            json.Put("lt", records);
            return json;
        }

        public string ToJson() {
            return ToJsonObject().ToString();
        }

        public override string ToString() {
            return ToJson();
        }
    }

    class EncryptedData {
        public long id;
        public string buyer_nick;
        public string receiver_name;
        public string receiver_mobile;
        public string receiver_phone;
        public string receiver_address;

        public string buyer_email;
        public string buyer_alipay_no;
        public string encrypt_alipay_id;

        public Trade trade;
        public Refund refund;

        /// <summary>
        /// True only when all eight string fields are null or empty. It does not look at id, trade
        /// or refund.
        /// </summary>
        public bool IsEmpty() {
            return string.IsNullOrEmpty(buyer_nick)
                && string.IsNullOrEmpty(receiver_name)
                && string.IsNullOrEmpty(receiver_mobile)
                && string.IsNullOrEmpty(receiver_phone)
                && string.IsNullOrEmpty(receiver_address)
                && string.IsNullOrEmpty(buyer_email)
                && string.IsNullOrEmpty(buyer_alipay_no)
                && string.IsNullOrEmpty(encrypt_alipay_id);
        }

        /// <summary>
        /// Always writes id. Each string field is written under its short key only when it is
        /// non-empty, matching the keys ParseJson reads.
        /// </summary>
        public Jayrock.Json.JsonObject ToJsonObject() {
            Jayrock.Json.JsonObject data = new Jayrock.Json.JsonObject();
            data.Put("id", id);
            if (!string.IsNullOrEmpty(buyer_nick)) data.Put("bn", buyer_nick);
            if (!string.IsNullOrEmpty(receiver_name)) data.Put("rn", receiver_name);
            if (!string.IsNullOrEmpty(receiver_mobile)) data.Put("rm", receiver_mobile);
            if (!string.IsNullOrEmpty(receiver_phone)) data.Put("rp", receiver_phone);
            if (!string.IsNullOrEmpty(receiver_address)) data.Put("ra", receiver_address);
            if (!string.IsNullOrEmpty(buyer_email)) data.Put("be", buyer_email);
            if (!string.IsNullOrEmpty(buyer_alipay_no)) data.Put("ba", buyer_alipay_no);
            if (!string.IsNullOrEmpty(encrypt_alipay_id)) data.Put("ai", encrypt_alipay_id);
            return data;
        }

        public string ToJson() {
            return ToJsonObject().ToString();
        }

        public override string ToString()
        {
            return ToJson();
        }
    }
}
