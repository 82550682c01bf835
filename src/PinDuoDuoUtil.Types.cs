/*
 * Holds the data types used for waybill requests: print templates, branch accounts with their
 * services, and the request bodies with their nested user, address, order and package parts. Each
 * request part has a ToJson that puts its fields into a Jayrock JsonObject. Nested parts are
 * passed to Put as objects, and some fields are left out when they are null or zero. PddTemplate
 * can also read a local template file to find which ware-explain format it uses.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Resources;


using Evmenia.DranoNo.Windows.Dbase;
using Evmenia.DranoNo.Windows.Entities;
using Jayrock.Json;
using Jayrock.Json.Conversion;

namespace Evmenia.DranoNo.Windows
{
    partial class PinDuoDuoUtil
    {
        public partial class PddTemplate
        {
            /// <summary>
            /// Default format name, returned unless the template is a local custom one.
            /// </summary>
            private string wareExplain = "OrderWareExplain";

            /// <summary>
            /// 1. 标准电子面单 2. 自定义电子面单
            /// </summary>
            private int type=1;

            public string TemplateId
            {
                get { return templateId; }
                set { templateId = value; }
            }
            public string TemplateName
            {
                get { return templateName; }
                set { templateName = value; }
            }
            public string TemplateUrl
            {
                get { return templateUrl; }
                set { templateUrl = value; }
            }
            public string CustomAreaUrl
            {
                get { return customAreaUrl; }
                set { customAreaUrl = value; }
            }

            /// <summary>
            /// For a custom template (Type 2) whose URL starts with "file:", the format is read
            /// from the file on every access. If no known format is found there, the result is null
            /// rather than the default field.
            /// </summary>
            public string WareExplain
            {
                get
                {
                    if(this.Type==2 && TemplateUrl.StartsWith("file:"))
                    {
                        //自定义电子面单可以选择物件说明格式
                        return GetExplainFormat();
                    }

                    return wareExplain;
                }
                set { wareExplain = value; }
            }
            public int Type
            {
                get { return type; }
                set { type = value; }
            }

            /// <summary>
            /// Finds the first known format name that appears, in quotes, in the template file
            /// text. It returns that name without its "CP_" prefix, or null if the file is missing,
            /// unreadable or has no match.
            /// </summary>
            private string GetExplainFormat()
            {
                string result = null;
                string file = TemplateUrl.Remove(0, 8);
                try
                {
                    if (System.IO.File.Exists(file))
                    {
                        Dictionary<string, string> formats = new Dictionary<string, string>();
                        formats["CP_OrderWareExplain"] = "物件说明(自动)";
                        formats["CP_OrderWareExplain1"] = "物件说明(编码+规格+数量)";
                        formats["CP_OrderWareExplain2"] = "物件说明(名称+规格+数量)";
                        formats["CP_OrderWareExplain3"] = "物件说明(编码+数量)";
                        formats["CP_OrderWareExplain4"] = "物件说明(规格+数量)";
                        formats["CP_OrderWareExplain5"] = "物件说明(名称+数量)";
                        formats["CP_OrderWareExplain6"] = "物件说明(编码+SKU本地名+数量)";
                        formats["CP_OrderWareExplain7"] = "物件说明(编码+规格+数量+货架)";
                        formats["CP_OrderWareExplain8"] = "物件说明(名称+SKU本地名+数量)";
                        formats["CP_OrderWareExplain9"] = "物件说明(编码+数量+货架)";
                        formats["CP_OrderWareExplain10"] = "物件说明(编码+名称+数量+货架)";
                        string text = Utility.ReadTextFile(file);
                        if (!string.IsNullOrEmpty(text))
                        {
                            foreach(string formatName in formats.Keys)
                            {
                                // Matching the quoted name keeps "CP_OrderWareExplain1" from
                                // matching inside "CP_OrderWareExplain10". A match at position 0
                                // is not counted.
                                int p = text.IndexOf("\"" + formatName + "\"");
                                if (p > 0)
                                {
                                    // For example, "CP_OrderWareExplain3" becomes
                                    // "OrderWareExplain3".
                                    result = formatName.Remove(0, 3);//去掉CP_
                                    break;
                                }
                            }
                        }
                        text = null;
                    }
                }
                catch (Exception e)
                {
                    Utility.WriteLine(e.ToString());
                }
                return result;
            }

            public override string ToString()
            {
                return this.TemplateName;
            }


            public PddTemplate Clone()
            {
                // Shallow copy: reference-type fields are shared with the original.
                return this.MemberwiseClone() as PddTemplate;
            }
        }

        public class PddBranchAccount
        {
            public string BranchCode = null;
            public string BranchName = null;
            public long Quantity = 0;
            public string Province = null;
            public string City = null;
            public string District = null;
            public string Detail = null;
            /// <summary>
            /// 省市区+详细地址
            /// </summary>
            private string branchAddress = null;
            public string SessionKey = null;
            public long ApplyId = 0;
            public long ShareId = 0;
            public string ParentId = null;
            public string ShopName = null;
            public List<ServiceInfo> ServiceInfoCols = null;

            /// <summary>
            /// Computed once from City + District + Detail and cached; Province is not part of it.
            /// Null parts join as empty: City "A", District null, Detail "C" gives "AC". Setting
            /// null forces a new computation on the next read.
            /// </summary>
            public string BranchAddress
            {
                get
                {
                    if (branchAddress == null)
                    {
                        branchAddress = this.City + this.District + this.Detail;
                    }
                    return branchAddress;
                }
                set { branchAddress = value; }
            }

            public override string ToString()
            {
                return this.BranchAddress;
            }
            /// <summary>
            /// Defaults to 1 unless a caller sets it.
            /// </summary>
            public int WpType = 1;
        }

        public class ServiceInfo
        {
            public bool Required = false;
            public List<ServiceAttribute> ServiceAttributes = null;
            public string ServiceCode = null;
            public string ServiceDesc = null;
            public string ServiceName = null;
        }

        public class ServiceAttribute
        {
            public string AttributeCode = null;
            public string AttributeName = null;
            public string AttributeType = null;
            public string TypeDesc = null;
        }

        public class WaybillApplyNewRequest
        {
            public string wp_code;
            public WaybillUserInfo sender;
            public string waybill_code;
            public bool need_encrypt;
            public List<TradeOrderInfoDto> trade_order_info_dtos = new List<TradeOrderInfoDto>();

            /// <summary>
            /// Writes wp_code, sender, the order list and need_encrypt. waybill_code is never
            /// written here.
            /// </summary>
            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();
                json.Put("wp_code", wp_code);
                json.Put("sender", sender);
                if (trade_order_info_dtos != null)
                {
                    // Each TradeOrderInfoDto is added as an object. A null list omits the key,
                    // while an empty list writes an empty array.
                    Jayrock.Json.JsonArray jcols = new JsonArray();
                    foreach (var t in trade_order_info_dtos)
                    {
                        jcols.Add(t);
                    }
                    json.Put("trade_order_info_dtos", jcols);
                }
                json.Put("need_encrypt", need_encrypt);

                return json;
            }

            public override string ToString()
            {
                return this.ToJson().ToString();
            }
        }

        public class WaybillApplyUpdateRequest
        {
            public string wp_code;
            public WaybillUserInfo sender;
            public WaybillPackageInfo package_info;
            public WaybillUserInfo recipient;
            public string template_url;
            public string waybill_code;
            public string object_id;

            /// <summary>
            /// Writes all seven fields, including nulls.
            /// </summary>
            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();
                json.Put("wp_code", wp_code);
                json.Put("sender", sender);
                json.Put("package_info", package_info);
                json.Put("recipient", recipient);
                json.Put("template_url", template_url);
                json.Put("waybill_code", waybill_code);
                json.Put("object_id", object_id);
                return json;
            }

            public override string ToString()
            {
                return this.ToJson().ToString();
            }
        }

        public class WaybillUserInfo
        {
            public string name;
            public string mask_name;
            public string phone;
            public string mobile;
            public string mask_mobile;
            public WaybillAddress address;

            /// <summary>
            /// Writes every field, including null ones.
            /// </summary>
            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();
                json.Put("name", name);
                json.Put("phone", phone);
                json.Put("mobile", mobile);
                json.Put("address", address);
                json.Put("mask_name", mask_name);
                json.Put("mask_mobile", mask_mobile);
                return json;
            }
        }

        public class WaybillAddress
        {
            public string province;
            public string city;
            public string district;
            public string town;
            public string detail;
            public string mask_detail;

            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();
                json.Put("province", province);
                json.Put("city", city);
                json.Put("district", district);
                json.Put("town", town);
                json.Put("detail", detail);
                json.Put("mask_detail", mask_detail);
                return json;
            }
        }

        public class TradeOrderInfoDto
        {
            public JsonObject logistics_services;
            public string object_id;
            public string order_id;
            public string package_id;
            public WaybillOrderInfo order_info;
            public WaybillPackageInfo package_info;
            public WaybillUserInfo recipient;
            public string template_url;
            public long user_id;
            public string shop_name;

            /// <summary>
            /// order_id and package_id are not written. logistics_services and shop_name appear
            /// only when non-null, while the other fields are always written.
            /// </summary>
            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();

                if (logistics_services != null)
                    json.Put("logistics_services", logistics_services);

                json.Put("object_id", object_id);
                json.Put("order_info", order_info);
                json.Put("package_info", package_info);
                json.Put("recipient", recipient);
                json.Put("template_url", template_url);
                json.Put("user_id", user_id);

                if (shop_name != null)
                {
                    json.Put("shop_name", shop_name);
                }

                return json;
            }
        }

        public class WaybillOrderInfo
        {
            public string order_channels_type;
            public List<string> trade_order_list;

            /// <summary>
            /// trade_order_list is omitted when null.
            /// </summary>
            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();
                json.Put("order_channels_type", order_channels_type);
                if (trade_order_list != null)
                {
                    var jcols = new JsonArray();
                    foreach (var s in trade_order_list)
                    {
                        jcols.Add(s);
                    }

                    json.Put("trade_order_list", jcols);
                }
                return json;
            }
        }

        public class WaybillPackageInfo
        {
            public string id;
            public List<WaybillPackageItem> items;
            public long volume;
            public long weight;
            public string goods_description;
            public string packaging_description;
            public int total_packages_count = 1;//一个订单需要子母件面单数量

            /// <summary>
            /// Optional fields are left out when they are zero or null. For example, weight 0 omits
            /// "weight". total_packages_count defaults to 1, so it is written unless it is set to 0
            /// or below.
            /// </summary>
            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();
                json.Put("id", id);

                if (items != null)
                {
                    Jayrock.Json.JsonArray jcols = new JsonArray();
                    foreach (var t in items)
                    {
                        jcols.Add(t);
                    }
                    json.Put("items", jcols);
                }

                if (volume > 0) json.Put("volume", volume);
                if (weight > 0) json.Put("weight", weight);
                if (goods_description != null) json.Put("goods_description", goods_description);
                if (packaging_description != null) json.Put("packaging_description", packaging_description);
                if (total_packages_count > 0) json.Put("total_packages_count", total_packages_count);

                return json;
            }
        }

        public class WaybillPackageItem
        {
            public int count;
            public string name;

            /// <summary>
            /// Writes count and name as they are, with no checks.
            /// </summary>
            public JsonObject ToJson()
            {
                JsonObject json = new JsonObject();
                json.Put("count", count);
                json.Put("name", name);
                return json;
            }
        }

        /// <summary>
        /// Carrier code and waybill code only. It has no ToJson of its own.
        /// </summary>
        public class WaybillCancelRequest
        {
            public string wp_code;
            public string waybill_code;
        }

        /// <summary>
        /// Progress callback that receives the total count and the current index.
        /// </summary>
        public delegate void ReportRequestTradeProgress(int total, int index);
    }
}
