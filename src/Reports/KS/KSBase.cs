/*
 * Base for Kuaishou waybill printers. Besides the abstract per-carrier contract, it reads one
 * shared JSON settings string, taking the user value first and the system value as fallback. From
 * that string each carrier gets its own options object, a default service type and a flag for
 * using another shop's waybill account. SetDefaultServiceType merges changes back into the whole
 * JSON and saves it. Print options use a separate process-wide cache, and CreateInstance maps
 * carrier codes, including aliases, to new printer objects.
 */
using System;
using System.Collections.Generic;
using Top.Api.Response;
using Evmenia.DranoNo.Windows.Entities;
using Jayrock.Json;

namespace Evmenia.DranoNo.Windows.Reports.KS
{
    /// <summary>
    /// 快手电子面单打印器的基类
    /// </summary>
    public abstract class KSBase
    {
        public abstract string Code { get; }
        public abstract string Name { get; }
        public abstract string WpCode { get; }
        public abstract string CpCode { get; }
        public abstract string GetReportFile();
        public abstract Dictionary<string, string> ServiceTypes { get; }
        public abstract Dictionary<string, string> PayMethods { get; }
        public abstract List<CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos { get; }
        public abstract ExpressMessage ReBuildForm(ExpressMessage form);

        /// <summary>
        /// Cached per instance: the settings entry stored under this printer's Code.
        /// SetDefaultServiceType edits this same object in place.
        /// </summary>
        private JsonObject options;
        /// <summary>
        /// Null means not read yet. It stays null when the key is absent or reading fails, so the
        /// next read parses the settings again.
        /// </summary>
        private bool? uniformIdentity;

        // 用户设置优先，为空时取系统设置
        private static string OptionJson()
        {
            string json = UserSetting.KSELogisticsOption;
            if (string.IsNullOrEmpty(json))
            {
                json = AppCache.GetSystemSettingValue("KSELogisticsOption", string.Empty);
            }
            return json;
        }

        /// <summary>
        /// 本快递公司的选项（设置 JSON 中键为 Code 的对象）
        /// </summary>
        public JsonObject Options
        {
            get
            {
                string json = OptionJson();
                // Parsing is repeated until an object is found. With no entry for Code, or an
                // entry that is not a JSON object, this returns null and parses again on the next
                // read. Parse errors are logged and also give null.
                if (options == null && !string.IsNullOrEmpty(json))
                {
                    JsonObject o = new JsonObject();
                    try
                    {
                        o.Import(new JsonTextReader(new System.IO.StringReader(json)));
                        if (o.Contains(Code))
                        {
                            options = o[Code] as JsonObject;
                        }
                    }
                    catch (Exception e)
                    {
                        Utility.WriteLine(e.ToString());
                    }
                }
                return options;
            }
            set
            {
                options = value;
            }
        }

        /// <summary>
        /// 统一使用其他店铺的面单账号（DlgELogisticsKS 保存 UniformIdentity、OtherShop、OwnerId）
        /// </summary>
        public bool UniformIdentity
        {
            get
            {
                // The first read that finds the flag true also fills UniformIdentityOtherShop and
                // ShopId. Read this property before reading those two.
                if (uniformIdentity == null)
                {
                    string json = OptionJson();
                    if (!string.IsNullOrEmpty(json))
                    {
                        JsonObject o = new JsonObject();
                        try
                        {
                            o.Import(new JsonTextReader(new System.IO.StringReader(json)));
                            if (o.Contains("UniformIdentity"))
                            {
                                // Text other than true or false, in any letter case, throws here.
                                // The exception is logged below, the cache stays unset and the
                                // result is false.
                                uniformIdentity = bool.Parse(o["UniformIdentity"].ToString());
                                if (uniformIdentity.Value)
                                {
                                    if (o.Contains("OtherShop"))
                                    {
                                        UniformIdentityOtherShop = o["OtherShop"].ToString();
                                    }
                                    if (o.Contains("OwnerId"))
                                    {
                                        // OwnerId must be the text of a whole number that fits in
                                        // a long.
                                        ShopId = long.Parse(o["OwnerId"].ToString());
                                    }
                                }
                                return uniformIdentity.Value;
                            }
                        }
                        catch (Exception e)
                        {
                            Utility.WriteLine(e.ToString());
                        }
                    }
                    return false;
                }
                return uniformIdentity.Value;
            }
        }

        /// <summary>
        /// Set by the UniformIdentity getter when the flag is true and OtherShop is present. Until
        /// then it is null, unless it is set directly.
        /// </summary>
        public string UniformIdentityOtherShop { get; set; }

        /// <summary>
        /// Set the same way from OwnerId, and 0 until then.
        /// </summary>
        public long ShopId { get; set; }

        public string DefaultServiceType
        {
            get
            {
                if (Options != null && Options.Contains("DefaultServiceType"))
                {
                    return Options["DefaultServiceType"].ToString();
                }
                // Used when this carrier has no options or its options lack the key.
                return "STANDARD_EXPRESS";
            }
        }

        /// <summary>
        /// 把本快递公司的默认服务类型合并进整个设置 JSON 并保存为用户设置
        /// </summary>
        public void SetDefaultServiceType(string type)
        {
            // Example with Code ZTO: settings {"ZTO":{"A":1},"UniformIdentity":true} and type "X"
            // are saved as {"ZTO":{"A":1,"DefaultServiceType":"X"},"UniformIdentity":true}.
            // Entries under other keys are kept.
            if (Options == null)
            {
                Options = new JsonObject();
            }
            Options.Put("DefaultServiceType", type);
            JsonObject o = new JsonObject();
            // The full JSON is read again so that the saved user value keeps every other entry. If
            // only the system value existed, the merged result becomes the user value. On failure
            // the change stays in the in-memory Options but is not saved.
            try
            {
                string json = OptionJson();
                if (!string.IsNullOrEmpty(json))
                {
                    o.Import(new JsonTextReader(new System.IO.StringReader(json)));
                }
                o.Put(Code, Options);
                UserSetting.KSELogisticsOption = o.ToString();
                UserSetting.SaveSettingValue("KSELogisticsOption", UserSetting.KSELogisticsOption);
            }
            catch (Exception e)
            {
                Utility.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Parsed once per process and shared by all printers. Later changes to
        /// UserSetting.KSPrintOption do not reach this cache.
        /// </summary>
        private static JsonObject printOptions;

        /// <summary>
        /// 快手打印选项（UserSetting.KSPrintOption，如 IsvClientCode），没有时返回 null
        /// </summary>
        public static string GetPrintOption(string name)
        {
            if (!string.IsNullOrEmpty(UserSetting.KSPrintOption))
            {
                if (printOptions == null)
                {
                    printOptions = new JsonObject();
                    try
                    {
                        // If parsing fails, the object is still kept as the cache, so later
                        // lookups just miss and return null.
                        printOptions.Import(new JsonTextReader(new System.IO.StringReader(UserSetting.KSPrintOption)));
                    }
                    catch (Exception e)
                    {
                        Utility.WriteLine(e.ToString());
                    }
                }
                if (printOptions.Contains(name))
                {
                    // The value is cast, not converted, so the entry must be a JSON string.
                    return (string)printOptions[name];
                }
            }
            return null;
        }

        /// <summary>
        /// 按快递公司编码取得打印器，未知编码返回 null
        /// </summary>
        public static KSBase CreateInstance(string code)
        {
            // Several codes map to one printer; for example, LB, LBEX and JTSD all give KSJTSD.
            // Unknown codes and null give null.
            switch (code)
            {
                case "ZTO":
                    return new KSZTO();
                case "YTO":
                    return new KSYTO();
                case "STO":
                    return new KSSTO();
                case "EYB":
                    return new KSEYB();
                case "SF":
                    return new KSSF();
                case "YUNDA":
                    return new KSYUNDA();
                case "DBKD":
                    return new KSDBKD();
                case "ZJS":
                    return new KSZJS();
                case "ZYKD":
                    return new KSZYKD();
                case "FWSY":
                    return new KSFWSY();
                case "LB":
                case "LBEX":
                case "JTSD":
                    return new KSJTSD();
                case "CP449455":
                case "DISTRIBUTOR_13462882":
                    return new KSJGSD();
                case "CP570969":
                case "DISTRIBUTOR_13503931":
                    return new KSDN();
                case "LE43020550":
                case "DISTRIBUTOR_31595153":
                    return new KSBNSY();
                default:
                    return null;
            }
        }
    }
}
