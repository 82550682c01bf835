/*
 * Abstract per-carrier printer profile for electronic waybill printing in the WX family. Each
 * subclass supplies fixed codes, a report template, service types, pay methods, service info and a
 * form rewrite hook, and CreateInstance picks the subclass from a carrier code. Per-carrier
 * options are one section, keyed by Code, inside a single JSON string. That string comes from the
 * user setting WXELogisticsOption, or from the system setting of the same name when the user value
 * is empty. Options and UniformIdentity parse it lazily and cache the result in instance fields,
 * and SetDefaultServiceType writes a changed section back into the whole string and saves it.
 * GetPrintOption reads a separate JSON string into one static cache that ResetPrintOption clears.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Evmenia.DranoNo;

namespace Evmenia.DranoNo.Windows.Reports.WX
{
    /// <summary>
    /// 微信小店打印器的基类
    /// </summary>
    public abstract class WXBase
    {
        /// <summary>
        /// Cached section of the settings JSON for this carrier; it stays null until a section
        /// keyed by Code is found or a value is assigned through the Options setter.
        /// </summary>
        private Jayrock.Json.JsonObject options;
        /// <summary>
        /// Null means the flag has not been read yet; once it holds a value, the getter returns it
        /// without reading the settings again.
        /// </summary>
        private bool? uniformIdentity;
        /// <summary>
        /// Filled only as a side effect of reading UniformIdentity while the flag is true.
        /// </summary>
        private string uniformIdentityOtherShop;
        private long shopId;

        /// <summary>
        /// 物流公司编码
        /// </summary>
        public abstract string Code { get; }

        public abstract string Name { get; }

        /// <summary>
        /// 由打印映射到物流公司的物流公司编码(淘宝接口判断物流公司的编码)
        /// </summary>
        public abstract string WpCode { get; }

        /// <summary>
        /// 物流公司协同编码
        /// </summary>
        public abstract string CpCode { get; }

        /// <summary>
        /// 报表文件
        /// </summary>
        /// <returns></returns>
        public abstract string GetReportFile();

        public abstract Dictionary<string, string> ServiceTypes { get; }

        public abstract Dictionary<string, string> PayMethods { get; }

        /// <summary>
        /// 获取服务类型对象
        /// </summary>
        public abstract List<Top.Api.Response.CainiaoWaybillIiSearchResponse.ServiceInfoDtoDomain> ServiceInfos { get; }

        /// <summary>
        /// 重构单据内容
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public abstract Entities.ExpressMessage ReBuildForm(Entities.ExpressMessage form);

        /// <summary>
        /// 对象工厂
        /// </summary>
        /// <param name="code">物流公司编码</param>
        /// <returns></returns>
        public static WXBase CreateInstance(string code)
        {
            // Matching is exact and case-sensitive, and several codes share one class: EMS, EYB
            // and POSTB all yield WXEMS. Any unlisted code, null included, falls to default and
            // yields null, so callers must handle a null printer.
            switch (code)
            {
                case "ZTO":
                    return new WXZTO();
                case "YTO":
                    return new WXYTO();
                case "STO":
                    return new WXSTO();
                case "EMS":
                case "EYB":
                case "POSTB":
                    return new WXEMS();
                case "SF":
                    return new WXSF();
                case "YUNDA":
                    return new WXYUNDA();
                case "DBKD":
                    return new WXDBKD();
                case "JDKD":
                    return new WXJDKD();
                case "LB":
                case "LBEX":
                case "JTSD":
                    return new WXJTSD();
                case "CP570969":
                case "DISTRIBUTOR_13503931":
                    return new WXDN();
                case "ZJS":
                    return new WXZJS();
                case "KYSY":
                case "DISTRIBUTOR_13211725":
                    return new WXKYSY();
                case "CP449455":
                case "DISTRIBUTOR_13462882":
                    return new WXJGSD();
                case "2744832184_543":
                    return new WXYMDD();
                case "XFWL":
                    return new WXXFWL();
                default:
                    return null;
            }
        }

        public Jayrock.Json.JsonObject Options
        {
            get
            {
                // The settings string is fetched on every call but parsed only while the cache is
                // empty; once a section is cached, later edits to the settings string are not seen
                // by this instance.
                string value = UserSetting.WXELogisticsOption;
                if (string.IsNullOrEmpty(value))
                {
                    value = AppCache.GetSystemSettingValue("WXELogisticsOption", string.Empty);
                }

                // When the JSON has no object under Code (absent, or not an object so the as-cast
                // gives null), options stays null and the whole string is parsed again on the next
                // call.
                if (options == null && !string.IsNullOrEmpty(value))
                {
                    Jayrock.Json.JsonObject o = new Jayrock.Json.JsonObject();
                    try
                    {
                        o.Import(new Jayrock.Json.JsonTextReader(new StringReader(value)));

                        // For example, with Code "ZTO" and settings
                        // {"ZTO":{"DefaultServiceType":"X"}}, the inner object becomes the cache.
                        if (o.Contains(Code))
                        {
                            options = o[Code] as Jayrock.Json.JsonObject;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A malformed settings string is only logged, and the getter then returns
                        // null.
                        Utility.WriteLine(ex.ToString());
                    }
                }
                return options;
            }
            // Assigning replaces the in-memory cache only; nothing is persisted until
            // SetDefaultServiceType saves it.
            set { options = value; }
        }

        /// <summary>
        /// 是否激活通用打印标识的开关
        /// </summary>
        public bool UniformIdentity
        {
            get
            {
                if (!uniformIdentity.HasValue)
                {
                    string value = UserSetting.WXELogisticsOption;
                    if (string.IsNullOrEmpty(value))
                    {
                        value = AppCache.GetSystemSettingValue("WXELogisticsOption", string.Empty);
                    }

                    if (!string.IsNullOrEmpty(value))
                    {
                        Jayrock.Json.JsonObject o = new Jayrock.Json.JsonObject();
                        try
                        {
                            o.Import(new Jayrock.Json.JsonTextReader(new StringReader(value)));

                            // UniformIdentity, OtherShop and OwnerId are read from the top level
                            // of the JSON, not from the per-carrier section, so they are the same
                            // for every carrier of this family. If the key is absent, the flag
                            // stays unread, false is returned, and the next call parses again.
                            if (o.Contains("UniformIdentity"))
                            {
                                // A value bool.Parse cannot read throws, is logged in the catch
                                // below, and the getter returns false.
                                uniformIdentity = bool.Parse(o["UniformIdentity"].ToString());
                                if (uniformIdentity.Value)
                                {
                                    // OtherShop and OwnerId are loaded only when the flag is true;
                                    // otherwise UniformIdentityOtherShop keeps its current value
                                    // (null by default) and ShopId keeps 0 unless set elsewhere.
                                    if (o.Contains("OtherShop"))
                                    {
                                        UniformIdentityOtherShop = o["OtherShop"].ToString();
                                    }
                                    if (o.Contains("OwnerId"))
                                    {
                                        // OwnerId must be a whole number that fits in a long for
                                        // long.Parse to accept it.
                                        ShopId = long.Parse(o["OwnerId"].ToString());
                                    }
                                }

                                return uniformIdentity.Value;
                            }
                        }
                        catch (Exception ex)
                        {
                            Utility.WriteLine(ex.ToString());
                        }
                    }

                    // Reached when the settings are empty, lack the key, or fail to parse.
                    return false;
                }
                return uniformIdentity.Value;
            }
        }

        /// <summary>
        /// 默认的运单号对应的店铺昵称(方便拿到其他店铺获取电子面单用)
        /// </summary>
        public string UniformIdentityOtherShop
        {
            get { return uniformIdentityOtherShop; }
            set { uniformIdentityOtherShop = value; }
        }

        /// <summary>
        /// Owner id taken from the OwnerId setting when uniform identity is on; 0 until then.
        /// </summary>
        public long ShopId
        {
            get { return shopId; }
            set { shopId = value; }
        }

        /// <summary>
        /// 获取默认的服务类型
        /// </summary>
        public string DefaultServiceType
        {
            get
            {
                // Falls back to "STANDARD_EXPRESS" both when this carrier has no options section
                // and when its section lacks the key.
                if (Options != null)
                {
                    if (Options.Contains("DefaultServiceType"))
                    {
                        return Options["DefaultServiceType"].ToString();
                    }
                    else
                    {
                        return "STANDARD_EXPRESS";
                    }
                }
                else
                {
                    return "STANDARD_EXPRESS";
                }
            }
        }

        /// <summary>
        /// 设置默认的服务类型
        /// </summary>
        public void SetDefaultServiceType(string type)
        {
            // Going through the getter first loads any saved section, so its other keys survive; a
            // fresh object is created only when none exists.
            if (Options == null)
            {
                Options = new Jayrock.Json.JsonObject();
            }

            // The new type is put into Options before merging, so the section written below
            // already carries it.
            Options.Put("DefaultServiceType", type);

            // The whole settings string is parsed into a new object so sections of other carriers
            // and top-level keys such as UniformIdentity are kept; only the entry under Code is
            // replaced.
            Jayrock.Json.JsonObject o = new Jayrock.Json.JsonObject();
            try
            {
                string value = UserSetting.WXELogisticsOption;
                if (string.IsNullOrEmpty(value))
                {
                    value = AppCache.GetSystemSettingValue("WXELogisticsOption", string.Empty);
                }
                if (!string.IsNullOrEmpty(value))
                {
                    o.Import(new Jayrock.Json.JsonTextReader(new StringReader(value)));
                }
                o.Put(Code, Options);
                // This writes the user setting even when the value came from the system fallback,
                // so from then on the user value is the one read.
                UserSetting.WXELogisticsOption = o.ToString();
                UserSetting.SaveSettingValue("WXELogisticsOption", UserSetting.WXELogisticsOption);
            }
            catch (Exception ex)
            {
                // If saving fails, Options in memory still holds the new type, so
                // DefaultServiceType reports it for this instance.
                Utility.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Static, so it is shared by every WXBase instance of any subclass; XHSBase keeps its own
        /// separate cache.
        /// </summary>
        private static Jayrock.Json.JsonObject printOptions;

        /// <summary>
        /// 取打印机偏航设置信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetPrintOption(string name)
        {
            // An empty KSPrintOption returns null without touching the cache.
            if (!string.IsNullOrEmpty(UserSetting.KSPrintOption))
            {
                if (printOptions == null)
                {
                    // The cache is assigned before Import runs, so if parsing throws, the empty or
                    // partly filled object stays cached and lookups miss until ResetPrintOption is
                    // called.
                    printOptions = new Jayrock.Json.JsonObject();
                    try
                    {
                        printOptions.Import(new Jayrock.Json.JsonTextReader(new StringReader(UserSetting.KSPrintOption)));
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLine(ex.ToString());
                    }
                }

                if (printOptions.Contains(name))
                {
                    // The stored value for name is returned through a string cast.
                    return (string)printOptions[name];
                }
            }
            return null;
        }

        /// <summary>
        /// 重置打印机偏航设置信息
        /// </summary>
        public static void ResetPrintOption()
        {
            // The next GetPrintOption call then parses KSPrintOption again and picks up any edits
            // to it.
            printOptions = null;
        }
    }
}
